/*
 * Supplies fixed command-name strings, each equal to its identifier, plus a three-entry table of
 * connection-type labels.
 */
namespace Interface_plug
{
    public class PerformAction_CMD
    {
        public const string Unload_Page = "Unload_Page";
        public const string Load_Page = "Load_Page";
        public const string Change_Device = "Change_Device";
        public const string Recall_Device_Setting = "Recall_Device_Setting";
        public const string Load_Device_Setting = "Load_Device_Setting";
        public const string Connect_State = "Connect_State";
        public const string Current_Preset = "Current_Preset";
        public const string Main_Waitting_Visibility = "Main_Waitting_Visibility";
        public const string Change_Dev_Name = "Change_Dev_Name";
        public const string Change_Dev_IP = "Change_Dev_IP";
        public const string Change_Dev_ID = "Change_Dev_ID";
        public const string Language_Change = "Language_Change";

        /// <summary>
        /// Labels are looked up by position, so inserting or reordering entries shifts what each
        /// index means; the field is not readonly, so it or its elements can be replaced at
        /// runtime.
        /// </summary>
        public static string[] Connect_Type = new string[3] { "LAN", "Dante", "Serial Port" };
    }
}

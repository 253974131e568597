/*
 * Looks up interface text by key in either an English or a Chinese table, chosen by setting
 * Language. English is used until Language is set to "zh-cn". GetString reads only the table
 * chosen last and returns the key itself when that table lacks it.
 */
using System.Collections.Generic;

namespace Library_For_All
{
    /// <summary>
    /// 界面文字 en-us / zh-cn
    /// </summary>
    public static class LocalizationXamlManager
    {
        /// <summary>
        /// Both tables hold the same keys. A key added to only one of them shows as its own key
        /// name while the other language is chosen.
        /// </summary>
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            { "DC48_Warning", "Turning on +48V phantom power may damage devices that do not need it. Continue?" },
            { "Clear_DCA_Group_Warning", "Clear all DCA group assignments?" },
            { "Clear_Mute_Group_Warning", "Clear all mute group assignments?" },
            { "Output", "Output" },
            { "Pre", "Pre" },
            { "Post", "Post" },
            { "User_Key", "User Key " },
            { "Meter_IN", "IN" },
            { "Meter_BUS", "BUS" },
            { "Meter_FX", "FX" },
            { "Meter_TB", "TB" },
            { "Meter_MTX", "MTX" },
            { "Meter_L", "L" },
            { "Meter_OSC", "OSC" },
            { "Meter_R", "R" },
        };

        private static readonly Dictionary<string, string> Chinese = new Dictionary<string, string>
        {
            { "DC48_Warning", "打开+48V幻象电源可能损坏不需要它的设备，是否继续？" },
            { "Clear_DCA_Group_Warning", "清除所有DCA编组？" },
            { "Clear_Mute_Group_Warning", "清除所有静音编组？" },
            { "Output", "输出" },
            { "Pre", "推子前" },
            { "Post", "推子后" },
            { "User_Key", "用户键" },
            { "Meter_IN", "输入" },
            { "Meter_BUS", "母线" },
            { "Meter_FX", "效果" },
            { "Meter_TB", "对讲" },
            { "Meter_MTX", "矩阵" },
            { "Meter_L", "左" },
            { "Meter_OSC", "振荡器" },
            { "Meter_R", "右" },
        };

        private static Dictionary<string, string> Current = English;

        public static string Language
        {
            // The getter compares table references, so it reports only these two codes.
            get { return Current == Chinese ? "zh-cn" : "en-us"; }
            // The comparison is exact and case-sensitive, so any other value selects English,
            // including null and "zh-CN".
            set { Current = value == "zh-cn" ? Chinese : English; }
        }

        public static string GetString(string key)
        {
            // For example, under "en-us" GetString("Pre") gives "Pre", and GetString("Unknown")
            // gives "Unknown" in either language.
            return Current.TryGetValue(key, out string text) ? text : key;
        }
    }
}

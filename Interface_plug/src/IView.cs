/*
 * Contract for plug-in views: app ids, action dispatch with loose arguments, and setting queries.
 */
namespace Interface_plug
{
    public interface IView
    {
        int[] Appids { get; set; }
        void PerformAction(params object[] Data_Params);
        //返回板块所有的参数
        object Return_Device_All_Setting();
        //获取默认的参数
        object Get_Default_Setting(int Appid);
    }
}

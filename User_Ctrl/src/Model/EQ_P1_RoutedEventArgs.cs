using System.Windows;

using User_Ctrl.EQ_Ctrl_P;

namespace User_Ctrl.Model
{
    /// <summary>
    /// Raised by the EQ_Ctrl_P1_V1 band controls. Change_Type is "F", "Q", "G", "E" or "T";
    /// EQ_NUM is the band.
    /// </summary>
    public class EQ_P1_RoutedEventArgs : RoutedEventArgs
    {
        public string Change_Type;
        public int EQ_NUM;
        public EQ_Parameter EQ_P = new EQ_Parameter();

        public EQ_P1_RoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}

using System.Windows;

using User_Ctrl.EQ_Ctrl_P;

namespace User_Ctrl.Model
{
    /// <summary>
    /// Raised by the EQ_Ctrl_P2_V1 high/low filter controls. Change_Type is "F", "T" or "C";
    /// HOL is "H" or "L".
    /// </summary>
    public class EQ_P2_RoutedEventArgs : RoutedEventArgs
    {
        public string Change_Type;
        public string HOL;
        public EQ_Parameter EQ_P = new EQ_Parameter();

        public EQ_P2_RoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}

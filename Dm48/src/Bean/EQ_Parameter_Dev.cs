/*
 * Builds a base EQ_Parameter, not an EQ_Parameter_Dev, with its frequency, Q and gain lists set
 * from the Const_P tables.
 */
using Dm48.ViewModel;

namespace Dm48.Bean
{
    public class EQ_Parameter_Dev : User_Ctrl.EQ_Ctrl_P.EQ_Parameter
    {
        static public User_Ctrl.EQ_Ctrl_P.EQ_Parameter GetNewEQ_Parameter()
        {
            return new User_Ctrl.EQ_Ctrl_P.EQ_Parameter
            {
                Set_F_List = Const_P.FreqTable,
                Set_Q_List = Const_P.QVFactorTable,
                Set_G_List = Const_P.EqGain
            };
        }
    }
}

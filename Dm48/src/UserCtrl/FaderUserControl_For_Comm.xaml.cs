/*
 * Code-behind for a user control; the constructor only loads its XAML and adds no state.
 */
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// FaderUserControl_For_Comm.xaml 的交互逻辑
    /// </summary>
    public partial class FaderUserControl_For_Comm : UserControl
    {
        public FaderUserControl_For_Comm()
        {
            InitializeComponent();
        }
    }
}

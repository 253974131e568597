/*
 * Plain code-behind: the constructor loads the XAML content and adds no behavior.
 */
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Mute_Group_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class Mute_Group_Ctrl : UserControl
    {
        public Mute_Group_Ctrl()
        {
            InitializeComponent();
        }
    }
}

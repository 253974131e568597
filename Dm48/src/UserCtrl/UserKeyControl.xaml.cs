/*
 * Code-behind for a WPF user control; its constructor loads the layout from the XAML file.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// UserKeyControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserKeyControl : UserControl
    {
        public UserKeyControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control, built from its XAML markup by the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// UserLayControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserLayControl : UserControl
    {
        public UserLayControl()
        {
            InitializeComponent();
        }

    }
}

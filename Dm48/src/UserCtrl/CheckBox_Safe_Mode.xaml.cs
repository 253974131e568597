/*
 * Code-behind for a XAML-only user control; the constructor only builds the declared layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// CheckBox_Safe_Mode.xaml 的交互逻辑
    /// </summary>
    public partial class CheckBox_Safe_Mode : UserControl
    {
        public CheckBox_Safe_Mode()
        {
            InitializeComponent();
        }
    }
}

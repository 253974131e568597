/*
 * Code-behind for a WPF user control whose constructor builds its element tree from the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// SysItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class SysItemControl : UserControl
    {
        public SysItemControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control; building one loads the layout declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// SpinnerUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpinnerUserControl : UserControl
    {
        public SpinnerUserControl()
        {
            InitializeComponent();
        }


    }
}

/*
 * User control code-behind whose only work is loading the XAML in its constructor.
 */
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// NumNameControl.xaml 的交互逻辑
    /// </summary>
    public partial class NumNameControl : UserControl
    {
        public NumNameControl()
        {
            InitializeComponent();
        }

       
    }
}

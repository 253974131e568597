/*
 * Code-behind for a XAML-only user control; the constructor only builds the declared layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// DigitalControl.xaml 的交互逻辑
    /// </summary>
    public partial class DigitalControl : UserControl
    {
        public DigitalControl()
        {
            InitializeComponent();
        }
    }
}

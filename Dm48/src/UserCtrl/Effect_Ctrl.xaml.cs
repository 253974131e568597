using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Effect_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class Effect_Ctrl : UserControl
    {
        public Effect_Ctrl()
        {
            // Builds the XAML layout: the parameter name over its knob.
            InitializeComponent();
        }
    }
}

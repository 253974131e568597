/*
 * Code-behind for the Digital_Gain_Ctrl1 control; the constructor only builds its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Digital_Gain_Ctrl1.xaml 的交互逻辑
    /// </summary>
    public partial class Digital_Gain_Ctrl1 : UserControl
    {
        public Digital_Gain_Ctrl1()
        {
            InitializeComponent();
        }
    }
}

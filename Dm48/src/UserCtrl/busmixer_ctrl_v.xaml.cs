/*
 * A user control with no behaviour in code; its constructor just loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// BusMixer_Ctrl_V.xaml 的交互逻辑
    /// </summary>
    public partial class BusMixer_Ctrl_V : UserControl
    {
        public BusMixer_Ctrl_V()
        {
            InitializeComponent();
        }
    }
}

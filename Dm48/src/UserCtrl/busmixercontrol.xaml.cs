/*
 * A user control whose code only loads its markup; it holds no state or handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// BusMixerControl.xaml 的交互逻辑
    /// </summary>
    public partial class BusMixerControl : UserControl
    {
        public BusMixerControl()
        {
            InitializeComponent();
        }
    }
}

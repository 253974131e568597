/*
 * A user control with no logic of its own; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// BusMixer_Ctrl1.xaml 的交互逻辑
    /// </summary>
    public partial class BusMixer_Ctrl1 : UserControl
    {
        public BusMixer_Ctrl1()
        {
            InitializeComponent();
        }
    }
}

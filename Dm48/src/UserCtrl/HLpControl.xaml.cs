/*
 * Code-behind for a user control whose constructor just loads its XAML layout.
 */
using System.Windows.Controls;

namespace Dm48.UserCtrl {
    /// <summary>
    /// HLpControl.xaml 的交互逻辑
    /// </summary>
    public partial class HLpControl : UserControl
    {
        public HLpControl()
        {
            InitializeComponent();
        }
    }
}

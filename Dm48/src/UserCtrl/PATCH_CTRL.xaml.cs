using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// PATCH_CTRL.xaml 的交互逻辑
    /// </summary>
    public partial class PATCH_CTRL : UserControl
    {
        /// <summary>
        /// Only loads its XAML: the channel name over its source list.
        /// </summary>
        public PATCH_CTRL()
        {
            InitializeComponent();
        }
    }
}

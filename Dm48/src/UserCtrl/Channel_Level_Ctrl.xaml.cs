/*
 * Code-behind for a user control whose layout comes entirely from its XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Channel_Level_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class Channel_Level_Ctrl : UserControl
    {
        public Channel_Level_Ctrl()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// TopTextSpinner.xaml 的交互逻辑
    /// </summary>
    public partial class TopTextSpinner : UserControl
    {
        public TopTextSpinner()
        {
            // Builds the element tree from the compiled markup.
            InitializeComponent();
        }
    }
}

/*
 * WPF page code-behind whose content comes entirely from its XAML markup.
 */
using Dm48;
using System.Windows;
using System.Windows.Controls;

namespace Dm48.View
{
    /// <summary>
    /// GeqPage.xaml 的交互逻辑
    /// </summary>
    public partial class GeqPage : Page
    {
        public GeqPage()
        {
            // Named XAML elements stay null until this call.
            InitializeComponent();

        }
    }
}

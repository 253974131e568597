/*
 * Plain user control that only loads its XAML; its button click handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
namespace User_Ctrl
{
    /// <summary>
    /// Test_G.xaml 的交互逻辑
    /// </summary>
    public partial class Test_G : UserControl
    {
        public Test_G()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}

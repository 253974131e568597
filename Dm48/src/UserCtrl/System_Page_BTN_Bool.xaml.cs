/*
 * Code-behind for a WPF user control whose layout is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// System_Page_BTN_Bool.xaml 的交互逻辑
    /// </summary>
    public partial class System_Page_BTN_Bool : UserControl
    {
        public System_Page_BTN_Bool()
        {
            // Must run before any named XAML element is used.
            InitializeComponent();
        }




    }
}

/*
 * Creates 16 user-key startup toggles in two rows of eight. Each is bound two-way to
 * User_Key_Startup[n] for its pressed state and to User_Key_Startup_Visibility[n] for its
 * visibility. The container grid's DataContext is bound to User_Key_Startup_DataContext, so the
 * per-button bindings resolve against that object rather than the page's context. Labels are
 * rebuilt from a localized prefix when the page loads and on each Language_Change message.
 */
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using User_Ctrl;

namespace Dm48.View
{
    /// <summary>
    /// SystemPage.xaml 的交互逻辑
    /// </summary>
    public partial class SystemPage : Page
    {
        /// <summary>
        /// Kept in creation order, so list position i matches the tag, the binding index and the
        /// 1-based number shown on the label.
        /// </summary>
        private List<Dm48.UserCtrl.System_Page_BTN_Bool> BBS = new List<Dm48.UserCtrl.System_Page_BTN_Bool>();
        public SystemPage()
        {
            InitializeComponent();
            InitPage();
            // Registered after InitPage so the handler always finds the full list.
            Messenger_Comm.Register("Language_Change", Language_Change);
        }
        private void Language_Change()
        {
            for(int i=0;i<BBS.Count;i++)
            {
                // Position 3, for example, gets the localized "User_Key" text followed by "4".
                BBS[i].BB.Content = Library_For_All.LocalizationXamlManager.GetString("User_Key") + (i + 1).ToString();
            }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Language_Change();
        }
        private void System_Viewer_GotFocus(object sender, MouseEventArgs e)
        {
            ScrollViewer sc = sender as ScrollViewer;
            sc.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        private void System_Viewer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewer sc = sender as ScrollViewer;
            sc.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        private void InitPage()
        {
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    Dm48.UserCtrl.System_Page_BTN_Bool BB = new UserCtrl.System_Page_BTN_Bool();
                    string st = "";
                    int numb = j * 8 + i;
                    BB.BB.Tag = numb;
                    // An English placeholder that Page_Loaded replaces through Language_Change.
                    st = "User Key " + (numb + 1).ToString();
                    BB.BB.Content = st;
                    Binding myBinding = new Binding("User_Key_Startup[" + numb.ToString() + "]") { Mode = BindingMode.TwoWay };
                    BB.BB.SetBinding(Button_bool.Is_PressProperty, myBinding);
                    Binding myBinding1 = new Binding("User_Key_Startup_Visibility[" + numb.ToString() + "]"){ Mode = BindingMode.TwoWay};
                    // Binds the wrapper's visibility, not the inner button's, so a hidden key
                    // removes the whole cell.
                    BB.SetBinding(Button_bool.VisibilityProperty, myBinding1);
                    Grid.SetColumn(BB, i);
                    // Rows 1 and 2 take the buttons, and row 0 is not used by them.
                    Grid.SetRow(BB, j + 1);
                    BB.HorizontalAlignment = HorizontalAlignment.Center;
                    BB.VerticalAlignment = VerticalAlignment.Center;
                    BB.Width = 75;
                    BB.Height = 35;
                    User_Key_Startup_Grid.Children.Add(BB);
                    BBS.Add(BB);
                }
            }
            // This binding resolves against the page's inherited data context and then becomes the
            // context for all 16 buttons.
            Binding myBinding2 = new Binding("User_Key_Startup_DataContext")
            { Mode = BindingMode.TwoWay };
            User_Key_Startup_Grid.SetBinding(DataContextProperty, myBinding2);
        }
    }
}

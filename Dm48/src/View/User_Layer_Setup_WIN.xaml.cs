/*
 * Fills the window's selector with four user-layer names and builds a two-row, eight-column grid
 * of sixteen channel controls. Each control's selector has its SelectedIndex two-way bound to one
 * slot of Channel_Select_Indexs on the window's data context. Depending on the current device's
 * Appid, the trailing channels are hidden.
 */
using Dm48.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Dm48.UserCtrl;

namespace Dm48.View
{
    /// <summary>
    /// User_Layer_Setup_WIN.xaml 的交互逻辑
    /// </summary>
    public partial class User_Layer_Setup_WIN : Window
    {
        private MainViewModel MVM { get { return MainViewModel.VM; } }
        public static User_Layer_Setup_WIN WIN = null;
        public User_Layer_Setup_WIN()
        {
            InitializeComponent();
            CB.ItemsSource = new string[]
            {
                "User Layer1",
                "User Layer2",
                "User Layer3",
                "User Layer4",
            };
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 8; i++)
                {
                    User_Layer_Setup_Ctrl Ctrl = new User_Layer_Setup_Ctrl(MVM.Current_Dev.SAMPLING_RATE,MVM.Current_Dev.Appid);
                    // The "#00" format pads to two digits, so index 0 is labelled "CH01" and index
                    // 15 is labelled "CH16".
                    Ctrl.Channel_Name_TB.Text = "CH" + (j * 8 + i + 1).ToString("#00");
                    Ctrl.Channel_Select_CB.Tag = j * 8 + i;
                    // The binding has no Source, so the path resolves against the inherited
                    // DataContext. Slot n, from 0 to 15, matches the Tag set just above.
                    Binding binding = new Binding("Channel_Select_Indexs[" + (j * 8 + i).ToString() + "]");
                    binding.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(Ctrl.Channel_Select_CB, Selector.SelectedIndexProperty, binding);
                    Grid.SetColumn(Ctrl, i);
                    Grid.SetRow(Ctrl, j);
                    Ctrl.Margin = new Thickness(5);
                    Channel_Select_Grid.Children.Add(Ctrl);
                    // For Appid 93, indices 12–15 are collapsed, leaving CH01–CH12 visible.
                    if (MVM.Current_Dev.Appid == 93)
                    {
                        if (j * 8 + i > 11)
                        {
                            Ctrl.Visibility = Visibility.Collapsed;
                        }
                    }
                    // For these three Appids, indices 8–15 are collapsed, leaving only the first
                    // row, CH01–CH08, visible.
                    if (MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                    {
                        if (j * 8 + i > 7)
                        {
                            Ctrl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
    }
}

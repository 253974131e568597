/*
 * Builds a grid of copy-channel toggle buttons and relabels or hides them when messenger
 * notifications arrive. InitPage creates each button and binds its label, pressed state and
 * enabled state two-way to the same index of Copy_Channels_Names, Copy_Channels and
 * Copy_Channels_Enable on the inherited data context. The two handlers are registered only after
 * InitPage has filled the list, and they read the current device through the shared view model
 * each time they run.
 */
using static Library_For_All.Communication_Class.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using User_Ctrl;

namespace Dm48.View
{
    /// <summary>
    /// PresetPage.xaml 的交互逻辑
    /// </summary>
    public partial class PresetPage : Page
    {
        private ViewModel.MainViewModel MVM => ViewModel.MainViewModel.VM;
        /// <summary>
        /// Holds the buttons in creation order, so position i here is binding index i and label
        /// index i in the handlers below.
        /// </summary>
        private List<Button_bool> Copy_Channel_BTN = new List<Button_bool>();
        public PresetPage()
        {
            InitializeComponent();
            InitPage();

            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
        }
        private void Device_Type_Change()
        {
            // For app id 50, every button is shown and labelled from Copy_Channel_STR, and then
            // the last one is collapsed. Indexing is in range because InitPage never creates more
            // buttons than Copy_Channel_STR has entries. The list must not be empty, or the
            // last-button lookup fails.
            if(MVM.Current_Dev.Appid == 50)
            {
                for(int i =0;i<Copy_Channel_BTN.Count;i++)
                {
                    Copy_Channel_BTN[i].Visibility = Visibility.Visible;
                    Copy_Channel_BTN[i].Content = Dm48.Bean.Const_P.Copy_Channel_STR[i];
                }
                Copy_Channel_BTN[Copy_Channel_BTN.Count - 1].Visibility = Visibility.Collapsed;
            }
            else if(MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                for (int i = 0; i < Copy_Channel_BTN.Count; i++)
                {
                    // For these four app ids, only the first 40 buttons are shown, so
                    // DM24_12_Copy_Channel_STR needs at least that many entries. Hidden keeps the
                    // remaining cells in the layout, unlike Collapsed. Other app ids leave the
                    // buttons unchanged.
                    if (i < 40)
                    {
                        Copy_Channel_BTN[i].Visibility = Visibility.Visible;
                        Copy_Channel_BTN[i].Content = Dm48.Bean.Const_P.DM24_12_Copy_Channel_STR[i];
                    }
                    else
                    {
                        Copy_Channel_BTN[i].Visibility = Visibility.Hidden;
                    }
                }
            }
        }
        private void Change_Sample_Rate()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                // A sampling rate of 0 hides FX_B on app id 50. On other devices its visibility is
                // left as it is.
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    FX_B.Visibility = Visibility.Collapsed;
                }
                else
                {
                    FX_B.Visibility = Visibility.Visible;
                }
            }
        }
        private void InitPage()
        {
            int index = 0;
            // Fills up to 5 rows of 16 columns, which is 80 buttons. Once index reaches the label
            // count, each remaining inner loop breaks at once. Without a break, index equals
            // i*16+j, so i=2, j=3 gives index 35 and the placeholder "CH36".
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    if (index >= Dm48.Bean.Const_P.Copy_Channel_STR.Count)
                        break;
                    Button_bool BB = new Button_bool() { Content = "CH" + (i*16+j+1).ToString("#00") };
                    Copy_Channel_BTN.Add(BB);
                    BB.No_Press_Color = Press_Brush.No_Press_Color;
                    // The Content binding replaces the "CH" placeholder once the data context
                    // supplies names.
                    Binding BGNBinding = new Binding("Copy_Channels_Names["+index.ToString()+"]") { Mode = BindingMode.TwoWay };
                    BB.SetBinding(Button_bool.ContentProperty, BGNBinding);
                    Binding SVBinding = new Binding("Copy_Channels[" + index.ToString() + "]")
                    { Mode = BindingMode.TwoWay };
                    BB.SetBinding(Button_bool.Is_PressProperty, SVBinding);
                    Binding ENBinding = new Binding("Copy_Channels_Enable[" + index.ToString() + "]")
                    { Mode = BindingMode.TwoWay };
                    BB.SetBinding(IsEnabledProperty, ENBinding);
                    BB.Margin = new Thickness(5,20,5,20);
                    Grid.SetColumn(BB, j);
                    Grid.SetRow(BB, i);
                    // Copies the button's Send_Bool into Is_Press, which the two-way binding
                    // writes back to Copy_Channels at this button's index.
                    BB.Click_Change += (sender, e) =>
                    {
                        BB.Is_Press = BB.Send_Bool;
                    };
                    Copy_Channel_Grid.Children.Add(BB);
                    index++;
                }
            }
        }


        /// <summary>
        /// Shows the scroll bar only when needed while the viewer has focus; the next handler hides
        /// it when the mouse leaves.
        /// </summary>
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
    }
}

/*
 * Builds a page of 94 bus mixer strips on Channel_Local_Grid_Another and shows or hides them when
 * two messenger notifications arrive. Init_Page creates each strip, binds it to one entry of
 * Channel_DataContents and stores it in LBMC in the same order, so LBMC[k] shows
 * Channel_DataContents[k]. Device_Type_Change and Change_Sample_Rate then choose which strips are
 * visible from the Appid and SAMPLING_RATE of MVM.Current_Dev.
 */
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Dm48.View
{
    /// <summary>
    /// CtrlRoomPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CtrlRoomPage : Page
    {
        /// <summary>
        /// Reads the shared MainViewModel.VM on every access rather than caching it.
        /// </summary>
        ViewModel.MainViewModel MVM => ViewModel.MainViewModel.VM;
        /// <summary>
        /// Strips in creation order; each index equals the Channel_DataContents index that strip is
        /// bound to.
        /// </summary>
        List<UserCtrl.BusMixer_Ctrl1> LBMC = new List<UserCtrl.BusMixer_Ctrl1>();
        public CtrlRoomPage()
        {
            InitializeComponent();

            // Runs before the handlers are registered, so LBMC already holds all 94 strips before
            // either message can index into it, including LBMC[66] and LBMC[67].
            Init_Page();

            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
        }

        private void Device_Type_Change()
        {
            // Appid 50 shows every strip; 94, 114 and 127 keep indices 0-49; 93 keeps 0-53; any
            // other Appid leaves visibility unchanged. Hidden keeps each strip's grid cell
            // reserved, so the layout does not shift.
            if (MVM.Current_Dev.Appid == 50)
            {
                for (int i = 0; i < LBMC.Count; i++)
                {
                    LBMC[i].Visibility = Visibility.Visible;
                }
            }

            else if (MVM.Current_Dev.Appid == 94 ||
                MVM.Current_Dev.Appid == 114 ||
                MVM.Current_Dev.Appid == 127)
            {
                for (int i = 0; i < LBMC.Count; i++)
                {
                    if (i < 50)
                        LBMC[i].Visibility = Visibility.Visible;
                    else
                        LBMC[i].Visibility = Visibility.Hidden;
                }
            }
            else if (MVM.Current_Dev.Appid == 93)
            {
                for (int i = 0; i < LBMC.Count; i++)
                {
                    if (i < 54)
                        LBMC[i].Visibility = Visibility.Visible;
                    else
                        LBMC[i].Visibility = Visibility.Hidden;
                }
            }

        }

        private void Change_Sample_Rate()
        {
            // Only Appid 50 is affected: SAMPLING_RATE 0 shows strips 66 and 67, and any other
            // value hides them. Device_Type_Change for Appid 50 also makes them visible, so their
            // final state follows whichever message was handled last.
            if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    LBMC[66].Visibility = Visibility.Visible;
                    LBMC[67].Visibility = Visibility.Visible;

                }
                else
                {
                    LBMC[66].Visibility = Visibility.Hidden;
                    LBMC[67].Visibility = Visibility.Hidden;
                }
            }
        }

        void Init_Page()
        {
            int num = 0;
            // Rows 0-4 take 14 strips and rows 5-7 take 11, which is 103 cells capped at 94
            // strips. Once num reaches 94, each remaining inner loop breaks on its first pass, so
            // row 7 gets only columns 0 and 1.
            for (int j = 0; j < 8; j++)
            {
                for (int i = 0; i < (j < 5? 14: 11); i++)
                {
                    if (num > 93)
                    {
                        break;
                    }
                    UserCtrl.BusMixer_Ctrl1 BMC = new UserCtrl.BusMixer_Ctrl1();
                    LBMC.Add(BMC);
                    BMC.Channel_ON_OFF_BTN.Tag = "Solo";
                    Binding binding = new Binding("Channel_Names")
                    {
                        Mode = BindingMode.TwoWay
                    };
                    BindingOperations.SetBinding(BMC.Channel_Name_TB, TextBlock.TextProperty, binding);
                    Binding binding_1 = new Binding("Channel_Solo")
                    {
                        Mode = BindingMode.TwoWay,
                        Converter = new Library_For_All.Bool_To_STR_Converter6()
                    };
                    BindingOperations.SetBinding(BMC.Channel_ON_OFF_BTN, ContentProperty, binding_1);

                    Binding binding_2 = new Binding("Channel_Solo")
                    {
                        Mode = BindingMode.TwoWay,

                    };
                    // Channel_Solo drives both the button's text (through the converter) and its
                    // pressed state.
                    BindingOperations.SetBinding(BMC.Channel_ON_OFF_BTN, User_Ctrl.Button_bool.Is_PressProperty, binding_2);
                    
                    // Yields the same value as num. Rows below 5 give j*14+i, so row 2 column 3 is
                    // 31; later rows give 70+(j-5)*11+i, so row 6 column 4 is 85. This DataContext
                    // binding resolves against the page's inherited DataContext, and the name and
                    // solo bindings then resolve against this channel entry.
                    Binding binding_3 = new Binding("Channel_DataContents[" + ((j < 5)? (j * 14 + i): (70 + (j - 5) * 11 + i)) + "]")
                    {
                        Mode = BindingMode.TwoWay,
                    };
                    BindingOperations.SetBinding(BMC, DataContextProperty, binding_3);

                    // A click goes to the strip's Bool_P_Change_Command, which reads the "Solo" tag.
                    EventCommand Solo_Command = new EventCommand { CommandParameter = BMC.Channel_ON_OFF_BTN };
                    BindingOperations.SetBinding(Solo_Command, EventCommand.CommandProperty, new Binding("Bool_P_Change_Command"));
                    EventTriggerCollection Solo_Triggers = new EventTriggerCollection { new System.Windows.Interactivity.EventTrigger { EventName = "Click_Change" } };
                    Solo_Triggers[0].Actions.Add(Solo_Command);
                    // Each button gets its own trigger collection, and its action passes the
                    // button itself as the command parameter.
                    BMC.Channel_ON_OFF_BTN.SetValue(UIBehaviors.AttachedTriggersProperty, Solo_Triggers);
                    
                    BMC.Margin = new Thickness(15, 0, 15, 5);
                    // The grid cell follows the loop indices, so rows 5-7 use only columns 0-10.
                    Grid.SetColumn(BMC, i);
                    Grid.SetRow(BMC, j);
                    Channel_Local_Grid_Another.Children.Add(BMC);
                    num++;
                }
            }

        }

    }

}

/*
 * Builds the DCA and mute group page in code: sixteen DCA group tiles, eight mute group tiles, a
 * grid of DCA channel buttons, a matching grid of mute channel buttons and eight mute group on
 * switches. Each control is wired by bindings to paths on the page's DataContext or on an item it
 * indexes. InitPage creates the controls and keeps the DCA tiles and both sets of channel buttons
 * in lists. Two messenger handlers later walk those lists to fit them to the current device:
 * Device_Type_Change shows, hides and relabels them by Appid, and Change_Sample_Rate toggles FX_B.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using global::Dm48.Bean;
using global::Dm48.UserCtrl;
using global::Dm48.ViewModel;
using static Library_For_All.Communication_Class.Messenger;
using Library_For_All;
using Microsoft.Expression.Interactivity.Core;
using User_Ctrl;

namespace Dm48.View
{
    public partial class DcaGroupSetPage : Page
    {
        /// <summary>
        /// Only the sixteen DCA tiles are kept here; mute tiles are not stored, so
        /// Device_Type_Change never hides them.
        /// </summary>
        private System.Collections.Generic.List<Dm48.UserCtrl.NumNameControl> DCA_Group_L = new List<NumNameControl>();
        /// <summary>
        /// This list and Mute_Channel_BTN are filled by loops with the same bounds, so both end up
        /// the same length; Device_Type_Change relies on that when it indexes Mute_Channel_BTN with
        /// DCA_Channel_BTN's count.
        /// </summary>
        private System.Collections.Generic.List<User_Ctrl.Button_bool> DCA_Channel_BTN = new List<Button_bool>();
        private System.Collections.Generic.List<User_Ctrl.Button_bool> Mute_Channel_BTN = new List<Button_bool>();
        private Dm48.ViewModel.MainViewModel MVM
        {
            get
            {
                return global::Dm48.ViewModel.MainViewModel.VM;
            }
        }
        public DcaGroupSetPage()
        {
            this.InitializeComponent();
            this.InitPage();
            // Registered only after InitPage has run, because both handlers index the lists and
            // controls it builds.
            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
        }
        /// <summary>
        /// Appid 50 shows every tile and button, the four other listed Appids show a reduced set,
        /// and any other Appid leaves the controls as they are.
        /// </summary>
        private void Device_Type_Change()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                for (int i = 0; i < DCA_Group_L.Count; i++)
                {
                    DCA_Group_L[i].Visibility = System.Windows.Visibility.Visible;
                }
                for (int i = 0; i < DCA_Channel_BTN.Count; i++)
                {
                    DCA_Channel_BTN[i].Visibility = System.Windows.Visibility.Visible;
                    Mute_Channel_BTN[i].Visibility = System.Windows.Visibility.Visible;
                }
                // Labels are written directly onto Content of both button sets, name k going to
                // button k in each grid.
                for (int i = 0; i < Const_P.DCA_Mute_Channel_Names.Count; i++)
                {
                    DCA_Channel_BTN[i].Content = Const_P.DCA_Mute_Channel_Names[i];
                    Mute_Channel_BTN[i].Content = Const_P.DCA_Mute_Channel_Names[i];
                }
            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                // Worked case: Appid 94, 114 or 127 gives 8, so tiles 0 to 7 stay and 8 to 15
                // collapse; Appid 93 gives 12 and keeps tiles 0 to 11.
                int group_count = (MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127) ? 8 : 12;
                for (int i = 0; i < DCA_Group_L.Count; i++)
                {
                    DCA_Group_L[i].Visibility = i < group_count ? Visibility.Visible : Visibility.Collapsed;
                }
                for (int i = 0; i < DCA_Channel_BTN.Count; i++)
                {
                    // Only buttons 0 to 39 stay, which is the first five rows of eight in each
                    // grid.
                    DCA_Channel_BTN[i].Visibility = i < 40 ? Visibility.Visible : Visibility.Collapsed;
                    Mute_Channel_BTN[i].Visibility = i < 40 ? Visibility.Visible : Visibility.Collapsed;
                }
                for (int i = 0; i < Const_P.DM_24_12_DCA_Mute_Channel_Names.Count; i++)
                {
                    DCA_Channel_BTN[i].Content = Const_P.DM_24_12_DCA_Mute_Channel_Names[i];
                    Mute_Channel_BTN[i].Content = Const_P.DM_24_12_DCA_Mute_Channel_Names[i];
                }
            }
        }
        /// <summary>
        /// Only Appid 50 is handled: SAMPLING_RATE 0 collapses FX_B and any other value shows it;
        /// for other devices FX_B keeps its current state.
        /// </summary>
        private void Change_Sample_Rate()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    FX_B.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    FX_B.Visibility = System.Windows.Visibility.Visible;
                }
            }


        }
        /// <summary>
        /// NumNameControl has no content of its own. Each gets a select button (the group's
        /// standard name, pressed while the group is the one shown) and a rename button (its
        /// name), bound to the DCA_Class or Mute_Group_Class in its DataContext.
        /// </summary>
        private static void Fill_Group_Control(NumNameControl Ctrl)
        {
            Button_bool Select_BTN = new Button_bool();
            // The paths resolve against the tile's DataContext, which the panel inherits as the
            // tile's Content. DCA and mute tiles get the same paths, so both item types need these
            // property names for the buttons to fill.
            BindingOperations.SetBinding(Select_BTN, ContentControl.ContentProperty, new Binding("Channel_Stand_Names") { Mode = BindingMode.OneWay });
            // One-way: the button reflects Is_Select, but a press does not write to it; the bound
            // command is the way to change the selection.
            BindingOperations.SetBinding(Select_BTN, Button_bool.Is_PressProperty, new Binding("Is_Select") { Mode = BindingMode.OneWay });
            BindingOperations.SetBinding(Select_BTN, Button.CommandProperty, new Binding("DCA_Channel_Select_Change_Command"));
            Button Name_BTN = new Button();
            BindingOperations.SetBinding(Name_BTN, ContentControl.ContentProperty, new Binding("Channel_Names") { Mode = BindingMode.OneWay });
            BindingOperations.SetBinding(Name_BTN, Button.CommandProperty, new Binding("DCA_Channel_Name_Change_Command"));
            StackPanel Panel = new StackPanel();
            Panel.Children.Add(Select_BTN);
            Panel.Children.Add(Name_BTN);
            Ctrl.Content = Panel;
        }
        private void InitPage()
        {
            int dca_count = 0;

            // The binding on DataContext is itself evaluated against the parent's DataContext, so
            // DCA_ClassS is looked up on the page's DataContext.
            for (int i = 0; i < 16; i++)
            {
                Dm48.UserCtrl.NumNameControl dca = new NumNameControl();
                this.DCA_Group_L.Add(dca);
                dca.Tag = i;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("DCA_ClassS[" + i.ToString() + "]");
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                System.Windows.Data.BindingOperations.SetBinding(dca, System.Windows.FrameworkElement.DataContextProperty, binding);
                Fill_Group_Control(dca);
                System.Windows.Controls.Grid.SetColumn(dca, 0);
                // Tiles 0 to 7 fill rows 0 to 7 of DCA_Select_Left and tiles 8 to 15 reuse rows 0
                // to 7 of DCA_Select_Right; for example, tile 11 lands in row 3 on the right.
                System.Windows.Controls.Grid.SetRow(dca, ((i < 8) ? i : (i - 8)));
                dca.Margin = new System.Windows.Thickness(15, 5, 15, 5);
                if (i < 8)
                    this.DCA_Select_Left.Children.Add(dca);
                else
                    this.DCA_Select_Right.Children.Add(dca);

            }
            // Up to 80 buttons in a 10 by 8 grid, cut off at the length of
            // Const_P.DCA_Mute_Channel_Names. Button k sits at row k / 8, column k % 8, so button
            // 13 is row 1, column 5.
            dca_count = 0;
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // break leaves only the inner loop, but each remaining outer pass stops at
                    // once, so no further buttons are made.
                    if (dca_count >= Const_P.DCA_Mute_Channel_Names.Count)
                        break;
                    Button_bool BB = new Button_bool();
                    DCA_Channel_BTN.Add(BB);
                    BB.No_Press_Color = Color_B.Background;
                    // Press state and label come from entry k of DCA_Channel_Select and
                    // DCA_Channel_Name, and Is_Editor_DCA enables or disables the whole grid.
                    System.Windows.Data.Binding binding = new System.Windows.Data.Binding("DCA_Channel_Select[" + dca_count.ToString() + "]");
                    binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(BB, Button_bool.Is_PressProperty, binding);
                    System.Windows.Data.Binding binding2 = new System.Windows.Data.Binding("DCA_Channel_Name[" + dca_count.ToString() + "]");
                    binding2.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(BB, System.Windows.Controls.ContentControl.ContentProperty, binding2);
                    System.Windows.Data.Binding binding3 = new System.Windows.Data.Binding("Is_Editor_DCA");
                    binding3.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(BB, System.Windows.UIElement.IsEnabledProperty, binding3);
                    BB.Click_Change += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
                    {
                        // Copies Send_Bool into Is_Press; through the two-way binding, that value
                        // is written to DCA_Channel_Select[k].
                        BB.Is_Press = BB.Send_Bool;
                    });
                    System.Windows.Controls.Grid.SetColumn(BB, j);
                    System.Windows.Controls.Grid.SetRow(BB, i);
                    BB.Margin = new System.Windows.Thickness(5);
                    this.DCA_Set_Grid.Children.Add(BB);
                    dca_count++;
                }
            }

            // Eight mute tiles, built like the DCA tiles but from Mute_ClassS[i], in rows 0 to 7
            // of Mute_Select.
            for (int i = 0; i < 8; i++)
            {
                Dm48.UserCtrl.NumNameControl mute = new NumNameControl();
                mute.Tag = i;
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Mute_ClassS[" + i.ToString() + "]");
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                System.Windows.Data.BindingOperations.SetBinding(mute, System.Windows.FrameworkElement.DataContextProperty, binding);
                Fill_Group_Control(mute);
                System.Windows.Controls.Grid.SetColumn(mute, 0);
                System.Windows.Controls.Grid.SetRow(mute, i);
                mute.Margin = new System.Windows.Thickness(15, 5, 15, 5);
                this.Mute_Select.Children.Add(mute);

            }

            // Same layout and limit as the DCA grid. The press state goes to Mute_Group_Select[k],
            // the label reuses DCA_Channel_Name[k], and Is_Editor_Mute gates this grid separately.
            dca_count = 0;
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (dca_count >= Const_P.DCA_Mute_Channel_Names.Count)
                        break;
                    Button_bool BB = new Button_bool();
                    Mute_Channel_BTN.Add(BB);
                    BB.No_Press_Color = Color_B.Background;
                    BB.Click_Change += new System.Windows.RoutedEventHandler((object sender, System.Windows.RoutedEventArgs e) =>
                    {
                        BB.Is_Press = BB.Send_Bool;
                    });
                    System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Mute_Group_Select[" + dca_count.ToString() + "]");
                    binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.Binding binding2 = new System.Windows.Data.Binding("DCA_Channel_Name[" + dca_count.ToString() + "]");
                    binding2.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(BB, System.Windows.Controls.ContentControl.ContentProperty, binding2);
                    System.Windows.Data.Binding binding3 = new System.Windows.Data.Binding("Is_Editor_Mute");
                    binding3.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(BB, System.Windows.UIElement.IsEnabledProperty, binding3);
                    System.Windows.Data.BindingOperations.SetBinding(BB, Button_bool.Is_PressProperty, binding);
                    System.Windows.Controls.Grid.SetColumn(BB, j);
                    System.Windows.Controls.Grid.SetRow(BB, i);
                    BB.Margin = new System.Windows.Thickness(5);
                    this.Mute_Set_Grid.Children.Add(BB);
                    dca_count++;
                }
            }


            // One on switch per mute group in rows 0 to 7 of Active_Grid; the caption counts from
            // 1, so switch 0 reads Mute Group 1.
            for (int i = 0; i < 8; i++)
            {
                Dm48.UserCtrl.Mute_Group_Active_Btn dca = new Dm48.UserCtrl.Mute_Group_Active_Btn();
                Button_bool BCR = dca.BTN;
                BCR.Content = "Mute Group " + (i + 1).ToString() + "\r\n          On";
                BCR.Tag = i;
                BCR.No_Press_Color = Color_B.Background;

                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Active");
                binding.Mode = System.Windows.Data.BindingMode.TwoWay;
                // The "Active" path has no index: it resolves against BCR's own DataContext, which
                // the next binding sets to Mute_ClassS[i], so it reads that group's Active
                // property.
                System.Windows.Data.BindingOperations.SetBinding(BCR, Button_bool.Is_PressProperty, binding);

                System.Windows.Data.Binding bindin2 = new System.Windows.Data.Binding("Mute_ClassS[" + i.ToString() + "]");
                bindin2.Mode = System.Windows.Data.BindingMode.TwoWay;

                System.Windows.Data.BindingOperations.SetBinding(BCR, System.Windows.FrameworkElement.DataContextProperty, bindin2);
                // A click switches the group through Mute_Group_Class.Active_Change(sender, e).
                CallMethodAction Active_Action = new CallMethodAction { MethodName = "Active_Change" };
                // An empty Binding makes the target the button's DataContext itself, so the call
                // goes to the Mute_ClassS[i] item rather than the page.
                System.Windows.Data.BindingOperations.SetBinding(Active_Action, CallMethodAction.TargetObjectProperty, new System.Windows.Data.Binding());
                EventTriggerCollection Active_Triggers = new EventTriggerCollection();
                Active_Triggers.Add(new System.Windows.Interactivity.EventTrigger { EventName = "Click_Change" });
                Active_Triggers[0].Actions.Add(Active_Action);
                BCR.SetValue(UIBehaviors.AttachedTriggersProperty, Active_Triggers);
                System.Windows.Controls.Grid.SetRow(dca, i);
                dca.Margin = new System.Windows.Thickness(15);
                this.Active_Grid.Children.Add(dca);

            }
        }
    }
}

/*
 * Builds the channel page's assignment controls in code and keeps one button label in step with
 * the connected device. The constructor fills two grids with oscillator assignment toggles and one
 * grid with DCA and mute group buttons. The first assignment grid holds 16 channel and 24
 * bus/matrix buttons, the second holds 24 channel and 14 bus/matrix buttons. Each button's pressed
 * state is bound by path into its inherited DataContext, and a Click_Change event trigger runs a
 * bound view-model command. Device type and language messages, registered at the end of the
 * constructor, rerun the Pre/Post label choice.
 */
namespace Dm48.View
{
    using Dm48.ViewModel;
    using Library_For_All;
    using static Library_For_All.Communication_Class;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using User_Ctrl;

    /// <summary>
    /// Interaction logic for ChannelPage.xaml
    /// </summary>
    public partial class ChannelPage : Page
    {
        /// <summary>
        /// Expression-bodied, so each use reads MainViewModel.VM afresh instead of a copy taken at
        /// construction.
        /// </summary>
        private MainViewModel MVM => MainViewModel.VM;

        /// <summary>
        /// Item text of the value boxes whose console value is a plain byte (pre-amp, gate,
        /// compressor, side chain, oscillator level): index n shows "n".
        /// </summary>
        public static readonly string[] Raw_Values = Enumerable.Range(0, 256).Select(n => n.ToString()).ToArray();

        /// <summary>
        /// Item text of the oscillator frequency box: SOscillator_Freq indexes Const_P.SOscillator_adjst_Freq_Dou.
        /// </summary>
        public static readonly string[] SOscillator_Freq_STR = Dm48.Bean.Const_P.SOscillator_adjst_Freq_Dou.Select(f => f + "Hz").ToArray();

        public ChannelPage()
        {
            // Must run first: it creates the named elements (Strip_Fader, the assignment grids,
            // DCA_Mute_Group_Grid, Post_Btn) that the rest of the constructor uses.
            InitializeComponent();

            // Channel_Value_Change and Channel_Name_Change_ACT read the fader's Tag as its place in
            // the fader bank, which for this page is the selected fader.
            BindingOperations.SetBinding(Strip_Fader.FUC, TagProperty, new Binding("Select_Channel_Num") { Source = GainViewModel.GVM });

            // First grid: sixteen input toggles. The label counts from CH17 while the Tag and the
            // bound TB_OSC_Assign_Inputs index count from 0, so cnt 0 shows "CH17" and binds index
            // 0.
            for (var cnt = 0; cnt < 16; cnt++)
            {
                Button_bool click_ch = new Button_bool();

                click_ch.Tag = cnt;
                click_ch.FontSize = 8;
                click_ch.Content = "CH" + ((cnt + 17).ToString());

                // No Source is given, so the path resolves against the button's inherited
                // DataContext. TwoWay lets a press write the flag back.
                Binding assignInput_ch = new Binding("TB_OSC_Assign_Inputs[" + cnt + "]")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(click_ch, Button_bool.Is_PressProperty, assignInput_ch);

                // cnt % 4 and cnt / 4 fill the grid four across, starting at row 2; e.g. cnt 6
                // lands in column 2, row 3, and cnt 15 in column 3, row 5.
                Grid.SetColumn(click_ch, cnt % 4);
                Grid.SetRow(click_ch, cnt / 4 + 2);
                click_ch.Margin = new Thickness(3, 1, 3, 1);

                Assign_OSC_Set_Grid.Children.Add(click_ch);

                // The button itself is the command parameter, so the handler can read its Tag to
                // learn which input was clicked.
                EventCommand clcik_assignInput_ch_Command = new EventCommand();
                clcik_assignInput_ch_Command.CommandParameter = click_ch;

                Binding assignInputClickCommand_ch = new Binding("TB_OSC_Assign_Inputs_Click_Command")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(clcik_assignInput_ch_Command, EventCommand.CommandProperty, assignInputClickCommand_ch);

                // One trigger per button: the Button_bool Click_Change event fires the command
                // action added here.
                EventTriggerCollection events_ch = new EventTriggerCollection();
                events_ch.Add(new System.Windows.Interactivity.EventTrigger());
                events_ch[0].EventName = "Click_Change";
                events_ch[0].Actions.Add(clcik_assignInput_ch_Command);
                click_ch.SetValue(UIBehaviors.AttachedTriggersProperty, events_ch);


            }
            // Bus and matrix toggles in rows 9 to 14. cnt 0–15 give BUS1–BUS16 with index cnt. cnt
            // 16–23 skip four entries and use index cnt + 4; e.g. cnt 16 gives "MTX1", Tag 20 and
            // Level_DataContent[20].Level_On.
            for (var cnt = 0; cnt < 24; cnt++)
            {
                Button_bool toggle_bus = new Button_bool();

                toggle_bus.FontSize = 8;
                toggle_bus.Tag = cnt < 16 ? cnt : (cnt + 4);
                toggle_bus.Content = cnt < 16 ? "BUS" + (cnt + 1).ToString() : "MTX" + ((cnt - 15).ToString());

                Binding output_bus = new Binding("Level_DataContent[" + (cnt < 16 ? cnt : (cnt + 4)) + "].Level_On")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(toggle_bus, Button_bool.Is_PressProperty, output_bus);

                Grid.SetColumn(toggle_bus, cnt % 4);
                Grid.SetRow(toggle_bus, cnt / 4 + 9);
                toggle_bus.Margin = new Thickness(3, 1, 3, 1);

                Assign_OSC_Set_Grid.Children.Add(toggle_bus);

                EventCommand clcik_assignOutput_bus_Command = new EventCommand();
                // Same command pattern as the inputs, but bound to the output click command with
                // this toggle as parameter.
                clcik_assignOutput_bus_Command.CommandParameter = toggle_bus;

                Binding assignOutputClickCommand_bus = new Binding("TB_OSC_Assign_Outputs_Click_Command")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(clcik_assignOutput_bus_Command, EventCommand.CommandProperty, assignOutputClickCommand_bus);

                EventTriggerCollection events_bus = new EventTriggerCollection();
                events_bus.Add(new System.Windows.Interactivity.EventTrigger());
                events_bus[0].EventName = "Click_Change";
                events_bus[0].Actions.Add(clcik_assignOutput_bus_Command);
                toggle_bus.SetValue(UIBehaviors.AttachedTriggersProperty, events_bus);
            }
            // Second grid (Assign_OSC_Set_Grid_24_12): twenty-four input toggles CH1–CH24, where
            // the label number is index + 1. They fill rows 2 to 7 and use the same bindings and
            // command as the first grid.
            for (var cnt = 0; cnt < 24; cnt++)
            {
                Button_bool click_ch = new Button_bool();

                click_ch.Tag = cnt;
                click_ch.FontSize = 8;
                click_ch.Content = "CH" + (cnt + 1).ToString();

                Binding assignInput_ch = new Binding("TB_OSC_Assign_Inputs[" + cnt + "]")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(click_ch, Button_bool.Is_PressProperty, assignInput_ch);

                Grid.SetColumn(click_ch, cnt % 4);
                Grid.SetRow(click_ch, cnt / 4 + 2);
                click_ch.Margin = new Thickness(3, 1, 3, 1);

                Assign_OSC_Set_Grid_24_12.Children.Add(click_ch);

                EventCommand clcik_assignInput_ch_Command = new EventCommand();
                clcik_assignInput_ch_Command.CommandParameter = click_ch;

                Binding assignInputClickCommand_ch = new Binding("TB_OSC_Assign_Inputs_Click_Command")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(clcik_assignInput_ch_Command, EventCommand.CommandProperty, assignInputClickCommand_ch);

                EventTriggerCollection events_ch = new EventTriggerCollection();
                events_ch.Add(new System.Windows.Interactivity.EventTrigger());
                events_ch[0].EventName = "Click_Change";
                events_ch[0].Actions.Add(clcik_assignInput_ch_Command);
                click_ch.SetValue(UIBehaviors.AttachedTriggersProperty, events_ch);
            }

            // Fourteen output toggles in rows 11 to 14. cnt 0–7 show BUS1–BUS8 and cnt 8–13 show
            // MTX1–MTX6. The bound Level_DataContent index is cnt (0–13), while the Tag is cnt + 2
            // (2–15); e.g. cnt 8 shows "MTX1", binds index 8 and carries Tag 10.
            for (var cnt = 0; cnt < 14; cnt++)
            {
                Button_bool toggle_bus = new Button_bool();

                toggle_bus.FontSize = 8;
                toggle_bus.Tag = (2 + cnt);
                toggle_bus.Content = cnt < 8 ? "BUS" + ((cnt + 1).ToString()) : "MTX" + ((cnt - 7).ToString());

                Binding output_bus = new Binding("Level_DataContent[" + (cnt) + "].Level_On")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(toggle_bus, Button_bool.Is_PressProperty, output_bus);

                Grid.SetColumn(toggle_bus, cnt % 4);
                Grid.SetRow(toggle_bus, cnt / 4 + 11);
                toggle_bus.Margin = new Thickness(3, 1, 3, 1);

                Assign_OSC_Set_Grid_24_12.Children.Add(toggle_bus);

                EventCommand clcik_assignOutput_bus_Command = new EventCommand();
                clcik_assignOutput_bus_Command.CommandParameter = toggle_bus;

                Binding assignOutputClickCommand_bus = new Binding("TB_OSC_Assign_Outputs_Click_Command")
                {
                    Mode = BindingMode.TwoWay
                };
                System.Windows.Data.BindingOperations.SetBinding(clcik_assignOutput_bus_Command, EventCommand.CommandProperty, assignOutputClickCommand_bus);

                EventTriggerCollection events_bus = new EventTriggerCollection();
                events_bus.Add(new System.Windows.Interactivity.EventTrigger());
                events_bus[0].EventName = "Click_Change";
                events_bus[0].Actions.Add(clcik_assignOutput_bus_Command);
                toggle_bus.SetValue(UIBehaviors.AttachedTriggersProperty, events_bus);
            }

            // DCA 1-16 and mute groups 1-8 of this strip. Group_Bool_Btn_Click reads the Tag as
            // "D_n" / "M_n" and the button from the click's event args, so no parameter is set.
            for (var cnt = 0; cnt < 24; cnt++)
            {
                // cnt 0–15 are DCA 1–16 and cnt 16–23 are mute groups 1–8; e.g. cnt 18 gives Group
                // 2, Tag "M_2", label "MUTE3" and MuteGroup_Is_Mute[2].
                bool Is_DCA = cnt < 16;
                int Group = Is_DCA ? cnt : cnt - 16;
                Button_bool group_btn = new Button_bool();
                group_btn.Tag = (Is_DCA ? "D_" : "M_") + Group;
                group_btn.FontSize = 8;
                group_btn.Content = (Is_DCA ? "DCA" : "MUTE") + (Group + 1);
                group_btn.Margin = new Thickness(3, 1, 3, 1);
                // OneWay: the button shows the group flag but never writes it back, so only the
                // command changes the view-model state.
                BindingOperations.SetBinding(group_btn, Button_bool.Is_PressProperty, new Binding((Is_DCA ? "DCAGroup_Is_DCA[" : "MuteGroup_Is_Mute[") + Group + "]") { Mode = BindingMode.OneWay });
                // Only DCA buttons get a visibility binding; mute buttons stay visible.
                if (Is_DCA) BindingOperations.SetBinding(group_btn, VisibilityProperty, new Binding("DCA_Visibilities[" + Group + "]"));
                DCA_Mute_Group_Grid.Children.Add(group_btn);

                EventCommand group_Command = new EventCommand();
                BindingOperations.SetBinding(group_Command, EventCommand.CommandProperty, new Binding("Group_Bool_Btn_ChangeCommand"));
                EventTriggerCollection events_group = new EventTriggerCollection();
                events_group.Add(new System.Windows.Interactivity.EventTrigger());
                events_group[0].EventName = "Click_Change";
                events_group[0].Actions.Add(group_Command);
                group_btn.SetValue(UIBehaviors.AttachedTriggersProperty, events_group);
            }

            // Both messages rerun the same label choice, so the Pre/Post text follows both the
            // connected model and the current language. They are registered last, after every
            // control exists.
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Register("Device_Type_Change", new Action(Device_Type_Change));
            Library_For_All.Communication_Class.Messenger.Messenger_Comm.Register("Language_Change", new Action(Language_Change));
        }

        /// <summary>
        /// Looks up the label text again so it appears in the newly chosen language.
        /// </summary>
        void Language_Change()
        {
            // Appid 50 labels the button "Pre"; 93, 94, 114 and 127 label it "Post". Any other
            // Appid leaves the current content as it is.
            if (MVM.Current_Dev.Appid==50)
                Post_Btn.Content = LocalizationXamlManager.GetString("Pre");
            if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                Post_Btn.Content = LocalizationXamlManager.GetString("Post");
        }

        /// <summary>
        /// Same choice as Language_Change, run when the device type changes.
        /// </summary>
        void Device_Type_Change()
        {
            if (MVM.Current_Dev.Appid==50)
                Post_Btn.Content = LocalizationXamlManager.GetString("Pre");
            if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                Post_Btn.Content = LocalizationXamlManager.GetString("Post");
        }
    }
}

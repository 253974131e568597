/*
 * Builds the page's two grids of BusMixer_Ctrl_V strips in code when the page is constructed. The
 * first grid holds 53 strips, each showing the element of Channel_Data_DataContext at its own
 * index. The second grid holds 68 strips bound the same way into Channel_Data_DataContext_Another,
 * showing each channel's main-assign state, gain, name and selection. Each strip's Bus_Ctrl gets a
 * Value_Change trigger that runs a command taken from the strip's data item, passing the strip
 * itself as parameter. This is how user changes reach the view model.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dm48.ViewModel;
using Dm48.UserCtrl;
using Library_For_All;
using System.Xml.Serialization;
using System.Windows.Threading;
using System.Windows.Interactivity;



namespace Dm48.View
{
    /// <summary>
    /// BusMixerPage.xaml 的交互逻辑
    /// </summary>
    public partial class BusMixerPage : Page
    {
        /// <summary>
        /// Reads the shared MainViewModel.VM instance each time it is accessed.
        /// </summary>
        private MainViewModel MVM { get { return MainViewModel.VM; } }

        public BusMixerPage()
        {
            // The grids named in XAML exist only after InitializeComponent, so Init_Page has to
            // run after it.
            InitializeComponent();

            Init_Page();
        }

        private void Init_Page() 
        {
            //Channel Page Channel
            for (int i = 0; i < 5; i++)
            {
                // Row i, column j maps to index i*12+j. For example, row 2, column 3 is index 27,
                // used both as the strip's Tag and as the collection index below.
                for (int j = 0; j < 12; j++)
                {
                    // break leaves only the inner loop, but row 4 is the last row, so this ends
                    // the grid. Row 4 gets columns 0-4 (indices 48-52), giving 53 strips in all.
                    if (i == 4 && j > 4)
                        break;

                    BusMixer_Ctrl_V New_Ctrl = new BusMixer_Ctrl_V();
                    New_Ctrl.Tag = i * 12 + j;

                    // The On button's caption comes from Level_On through Bool_To_STR_Converter6,
                    // so the button text follows the bool.
                    Binding B1 = new Binding("Level_On");
                    B1.Mode = BindingMode.TwoWay;
                    B1.Converter = new Bool_To_STR_Converter6();
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl.Is_ON_BTN, Button.ContentProperty, B1);

                    // The rest shows the send (a Level_Class) of one source strip to the selected
                    // bus. Is_ON and Is_POST are two way only because BusMixer_Ctrl writes back
                    // the value it shows; a change goes through Level_Change_Command below.
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Gain_Num_Property, new Binding("Level_Gain_Num") { Mode = BindingMode.OneWay, FallbackValue = 0 });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_ON_Property, new Binding("Level_On") { Mode = BindingMode.TwoWay });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_POST_Property, new Binding("Level_POST") { Mode = BindingMode.TwoWay });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl.Is_Post_BTN, Button.ContentProperty, new Binding("Level_POST_STR") { Mode = BindingMode.OneWay });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_POST_Visibility_Property, new Binding("Level_POST_Set_Visibility") { Mode = BindingMode.OneWay });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Channel_Name_Property, new Binding("Parent_Channel.Channel_Stand_Names") { Mode = BindingMode.OneWay });
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_SelectProperty, new Binding("BUS_Select") { Mode = BindingMode.OneWay });
                    // This binding sits on the strip itself, not on its inner Bus_Ctrl, so it
                    // hides or shows the whole strip.
                    BindingOperations.SetBinding(New_Ctrl, VisibilityProperty, new Binding("Level_Set_Visibility") { Mode = BindingMode.OneWay });

                    // A Binding on DataContext resolves against the context inherited from the
                    // page, so this indexer path is looked up on the page's view model. All the
                    // bindings above then resolve against the element it returns.
                    Binding B2 = new Binding("Channel_Data_DataContext[" + (i * 12 + j).ToString() + "]");
                    B2.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl, DataContextProperty, B2);

                    // As in the grid below: Value_Change runs the send's Level_Change_Command
                    // with the whole control.
                    EventCommand E1 = new EventCommand();
                    E1.CommandParameter = New_Ctrl;
                    BindingOperations.SetBinding(E1, EventCommand.CommandProperty, new Binding("Level_Change_Command") { Mode = BindingMode.OneWay });
                    EventTriggerCollection E_TC1 = new EventTriggerCollection();
                    E_TC1.Add(new System.Windows.Interactivity.EventTrigger());
                    E_TC1[0].EventName = "Value_Change";
                    E_TC1[0].Actions.Add(E1);
                    New_Ctrl.Bus_Ctrl.SetValue(UIBehaviors.AttachedTriggersProperty, E_TC1);

                    // Placement uses the same i and j, so the strip at row 4, column 0 shows index
                    // 48.
                    Grid.SetColumn(New_Ctrl, j);
                    Grid.SetRow(New_Ctrl, i);
                    New_Ctrl.Margin = new Thickness(18, 10, 18, 10);

                    Channel_Local_Grid.Children.Add(New_Ctrl);
                }
            }

            //Channel Page Main and Bus
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    // Same layout rule with six rows. Row 5 stops after column 7, so indices 60-67
                    // close the grid and it holds 68 strips.
                    if (i == 5 && j > 7)
                        break;

                    BusMixer_Ctrl_V New_Ctrl = new BusMixer_Ctrl_V();
                    // The post button is hidden on these strips; Hidden, unlike Collapsed, keeps
                    // its space in the layout.
                    New_Ctrl.Bus_Ctrl.Is_Post_BTN.Visibility = Visibility.Hidden;
                    New_Ctrl.Bus_Ctrl.Is_ON_BTN.Tag = "MainAss";

                    // Is_MainAss feeds both the On button's caption (through the converter) and
                    // the control's Is_ON state, so both follow the same flag.
                    Binding B1 = new Binding("Is_MainAss");
                    B1.Mode = BindingMode.TwoWay;
                    B1.Converter = new Bool_To_STR_Converter6();
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl.Is_ON_BTN, Button.ContentProperty, B1);

                    Binding B2 = new Binding("Is_MainAss");
                    B2.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_ON_Property, B2);


                    // Unlike the first grid, gain, name and selection here are bound two way
                    // straight to the item's channel properties.
                    Binding B3 = new Binding("Channel_Show_Gain_Num");
                    B3.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Gain_Num_Property, B3);

                    Binding B4 = new Binding("Channel_Stand_Names");
                    B4.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Channel_Name_Property, B4);

                    Binding B5 = new Binding("Channel_Select");
                    B5.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl.Bus_Ctrl, BusMixer_Ctrl.Is_SelectProperty, B5);


                    Binding B6 = new Binding("BUS_Is_Main_Visibility");
                    B6.Mode = BindingMode.TwoWay;
                    // ComboBox.VisibilityProperty is the inherited UIElement.VisibilityProperty,
                    // so this hides or shows the whole strip, as in the first grid.
                    BindingOperations.SetBinding(New_Ctrl, ComboBox.VisibilityProperty, B6);

                    EventCommand E1 = new EventCommand();

                    E1.CommandParameter = New_Ctrl;
                    // Value_Change on these strips runs BUS_Mix_Main_Command from the strip's data
                    // item, again with the strip itself as parameter.
                    Binding B7 = new Binding("BUS_Mix_Main_Command");
                    B7.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(E1, EventCommand.CommandProperty, B7);

                    EventTriggerCollection E_TC1 = new EventTriggerCollection();
                    E_TC1.Add(new System.Windows.Interactivity.EventTrigger());
                    E_TC1[0].EventName = "Value_Change";
                    E_TC1[0].Actions.Add(E1);

                    New_Ctrl.Bus_Ctrl.SetValue(UIBehaviors.AttachedTriggersProperty, E_TC1);


                    New_Ctrl.Tag = i * 12 + j;

                    // Uses the same i*12+j as the Tag; for example, row 5, column 7 reads element
                    // 67.
                    Binding B8 = new Binding("Channel_Data_DataContext_Another[" + (i * 12 + j).ToString() + "]");
                    B8.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(New_Ctrl, BusMixer_Ctrl_V.DataContextProperty, B8);

                    Grid.SetColumn(New_Ctrl, j);
                    Grid.SetRow(New_Ctrl, i);
                    New_Ctrl.Margin = new Thickness(18, 5, 18, 5);

                    Channel_Local_Grid_Another.Children.Add(New_Ctrl);
                }
            }
        }
    }
}

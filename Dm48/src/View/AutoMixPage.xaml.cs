/*
 * Builds the auto-mix page in code: it fills two grids with channel controls and binds each one by
 * index to the page's DataContext. The first grid holds 16 channel toggle buttons in 2 rows of 8,
 * and the second holds 48 three-way selectors in 6 rows of 8. Each control gets attached event
 * triggers that call a method on the DataContext when the control changes. The selector item lists
 * are refilled in the current language when the page loads and whenever a "Language_Change"
 * message arrives.
 */
namespace Dm48.View {
    /// <summary>
    /// AutoMixPage.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixPage : System.Windows.Controls.Page {
        
        /// <summary>
        /// Keeps only the 48 selector controls from the second grid, so that Language_Change can
        /// replace their item lists later; the toggle buttons are not tracked.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Dm48.UserCtrl.BusMixer_Ctrl1> BMC_List = new System.Collections.ObjectModel.ObservableCollection<Dm48.UserCtrl.BusMixer_Ctrl1>();
        public AutoMixPage() {
            this.InitializeComponent();
            for (int i = 0; (i < 2); i++) {
                for (int j = 0; (j < 8); j++) {
                    Dm48.UserCtrl.BusMixer_Ctrl1 bmc = new Dm48.UserCtrl.BusMixer_Ctrl1();
                    // The Tag is 1-based text while the binding index below is 0-based: row 1,
                    // column 2 gives Tag "11" but binds element 10.
                    bmc.Channel_ON_OFF_BTN.Tag = ((i * 8) 
                                + (j + 1)).ToString();
                    System.Windows.Data.Binding bdID_Name = new System.Windows.Data.Binding("Parent_Dev.Channel_DataS[" + (i * 8 + j) + "].Channel_Names");
                    bdID_Name.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(bmc.Channel_Name_TB, System.Windows.Controls.TextBlock.TextProperty, bdID_Name);
                    // The same Local_Input element drives both the pressed state here and, through
                    // the converter below, the button text, so the two stay in step.
                    System.Windows.Data.Binding bdIsPress = new System.Windows.Data.Binding("Local_Input[" + (i * 8 + j) + "]");
                    bdIsPress.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(bmc.Channel_ON_OFF_BTN, User_Ctrl.Button_bool.Is_PressProperty, bdIsPress);
                    System.Windows.Data.Binding bdContent = new System.Windows.Data.Binding("Local_Input[" + (i * 8 + j) + "]");
                    bdContent.Mode = System.Windows.Data.BindingMode.TwoWay; bdContent.Converter = new Library_For_All.Bool_To_STR_Converter6();
                    System.Windows.Data.BindingOperations.SetBinding(bmc.Channel_ON_OFF_BTN, System.Windows.Controls.ContentControl.ContentProperty, bdContent);
                    Microsoft.Expression.Interactivity.Core.CallMethodAction ob = new Microsoft.Expression.Interactivity.Core.CallMethodAction(); ob.MethodName = "Local_Input_Change";
                    // An empty Binding makes the target the inherited DataContext, so a
                    // Click_Change event calls Local_Input_Change on that object rather than on
                    // the page.
                    System.Windows.Data.BindingOperations.SetBinding(ob, Microsoft.Expression.Interactivity.Core.CallMethodAction.TargetObjectProperty, new System.Windows.Data.Binding());
                    Library_For_All.EventTriggerCollection ec = new Library_For_All.EventTriggerCollection();
                    ec.Add(new System.Windows.Interactivity.EventTrigger());
                    ec[0].EventName = "Click_Change";
                    ec[0].Actions.Add(ob);
                    // The triggers are set through the attached property because these controls
                    // are created in code and have no XAML of their own.
                    bmc.Channel_ON_OFF_BTN.SetValue(Library_For_All.UIBehaviors.AttachedTriggersProperty, ec);
                    bmc.Margin = new System.Windows.Thickness(15, 5, 15, 5);
                    System.Windows.Controls.Grid.SetColumn(bmc, j);
                    System.Windows.Controls.Grid.SetRow(bmc, i);
                    Channel_Select_Grid.Children.Add(bmc);
                }
            }

            for (int i = 0; (i < 6); i++) {
                for (int j = 0; (j < 8); j++) {
                    Dm48.UserCtrl.BusMixer_Ctrl1 bmc = new Dm48.UserCtrl.BusMixer_Ctrl1();
                    bmc.Channel_ON_OFF_BTN.Tag = ((i * 8) 
                                + (j + 1)).ToString();
                    // The toggle button is hidden on this grid, and the selector is shown in its
                    // place.
                    bmc.Channel_ON_OFF_BTN.Visibility = System.Windows.Visibility.Hidden;
                    bmc.CBX.Visibility = System.Windows.Visibility.Visible;bmc.CBX.ItemsSource = new string[] {
                                "OFF",
                                "Priority",
                                "DUCK",};
                    // Unlike the button's Tag, this Tag is a 0-based integer equal to the binding
                    // index: row 2, column 0 gives 16.
                    bmc.CBX.Tag = ((i * 8) 
                                + j);
                    System.Windows.Data.Binding bdVISIBILITY = new System.Windows.Data.Binding("DUCK_Select_Visibility[" + (i * 8 + j) + "]");
                    bdVISIBILITY.Mode = System.Windows.Data.BindingMode.TwoWay;
                    // TextBlock.VisibilityProperty is the inherited UIElement property, so the
                    // DUCK_Select_Visibility element shows or hides the whole control, not just
                    // its text.
                    System.Windows.Data.BindingOperations.SetBinding(bmc, System.Windows.Controls.TextBlock.VisibilityProperty, bdVISIBILITY);
                    System.Windows.Data.Binding bdShow_Num = new System.Windows.Data.Binding("DUCK_Select[" + (i * 8 + j) + "]");
                    bdShow_Num.Mode = System.Windows.Data.BindingMode.TwoWay;
                    // The selected position is read from and written back to the matching
                    // DUCK_Select element, and Value_Change then calls DUCK_Select_Change on the
                    // DataContext.
                    System.Windows.Data.BindingOperations.SetBinding(bmc.CBX, User_Ctrl.Combobox_V1.Show_Num_Property, bdShow_Num);
                    System.Windows.Data.Binding bdID_Name = new System.Windows.Data.Binding("Parent_Dev.Channel_DataS[" + (i * 8 + j) + "].Channel_Names");
                    bdID_Name.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(bmc.Channel_Name_TB, System.Windows.Controls.TextBlock.TextProperty, bdID_Name);
                    Microsoft.Expression.Interactivity.Core.CallMethodAction mtd = new Microsoft.Expression.Interactivity.Core.CallMethodAction(); mtd.MethodName = "DUCK_Select_Change";
                    System.Windows.Data.BindingOperations.SetBinding(mtd, Microsoft.Expression.Interactivity.Core.CallMethodAction.TargetObjectProperty, new System.Windows.Data.Binding());
                    Library_For_All.EventTriggerCollection ec = new Library_For_All.EventTriggerCollection();
                    ec.Add(new System.Windows.Interactivity.EventTrigger());
                    ec[0].EventName = "Value_Change";
                    ec[0].Actions.Add(mtd);
                    bmc.CBX.SetValue(Library_For_All.UIBehaviors.AttachedTriggersProperty, ec);
                    bmc.Margin = new System.Windows.Thickness(15, 5, 15, 5);
                    System.Windows.Controls.Grid.SetColumn(bmc, j);
                    System.Windows.Controls.Grid.SetRow(bmc, i);
                    Channel_Select_duck_Grid.Children.Add(bmc);
                    BMC_List.Add(bmc);
                }
            }
            // The handler is registered after the grids are built, so BMC_List is already full by
            // the time any message can refill it.
            Library_For_All.Communication_Class.Messenger.Messenger_Comm.Register("Language_Change", Language_Change);
        }

        /// <summary>
        /// A value of 0 gives the English list and 1 the Chinese list; any other value leaves the
        /// current lists unchanged. Both lists keep the same item order, so a selected position
        /// keeps its meaning when the language changes.
        /// </summary>
        private void Language_Change() {
            for(int i=0;i<BMC_List.Count;i++){
                if(Dm48.ViewModel.System_ViewModel.VM.Language_Num==0){
                    BMC_List[i].CBX.ItemsSource = new string[] {
                                "OFF",
                                "Priority",
                                "DUCK",};
                }
                else
                {
                    if(Dm48.ViewModel.System_ViewModel.VM.Language_Num== 1)
                    {
                        BMC_List[i].CBX.ItemsSource = new string[] {
                                "关闭",
                                "优先",
                                "闪避",};
                    }
                }
            }
        }
        /// <summary>
        /// The constructor always starts with the English items, so the current language setting is
        /// applied again here when the page loads.
        /// </summary>
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            Language_Change();
        }
    }
}

/*
 * Builds the digital gain page in code: two rows of sixteen controls in an input grid and the same
 * in an output grid, one input and one output control per channel. Both controls for channel k
 * share the item Channel_DataContents[k] as their DataContext. The input control binds its button
 * label, on state and slider value to that item's Digital_Input_* properties, and the output
 * control binds them to its Digital_Output_* properties. Every slider uses the same static
 * Digital_Gain_STR list as its items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using global::Dm48.UserCtrl;
using global::Dm48.ViewModel;
using User_Ctrl;

namespace Dm48.View
{
    public partial class DigitalGainPage : Page
    {
        public DigitalGainPage()
        {
            this.InitializeComponent();
            this.InitPage();
        }
        private void InitPage()
        {
            // Channel index k = i * 16 + j, so i = 1, j = 3 gives k = 19, tagged IN_19 and OUT_19
            // and placed at row 1, column 3 of each grid; 32 channels in total.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    Dm48.UserCtrl.Digital_Gain_Ctrl1 Input = new Digital_Gain_Ctrl1();

                    Input.Tag = "IN_" + (i * 16 + j).ToString();
                    Input.Slider_Ctrl.ItemsSource = Digital_Page_ViewModel.Digital_Gain_STR;
                    System.Windows.Data.Binding binding = new System.Windows.Data.Binding("Digital_Input_Channel_Names");
                    binding.Mode = System.Windows.Data.BindingMode.TwoWay;

                    // Bindings on the inner button and slider have no source of their own, so they
                    // resolve through the control's DataContext. Setting that a few lines below is
                    // fine, because bindings re-evaluate when DataContext changes.
                    System.Windows.Data.BindingOperations.SetBinding(Input.Channel_ON_OFF_BTN, System.Windows.Controls.ContentControl.ContentProperty, binding);

                    System.Windows.Data.Binding binding2 = new System.Windows.Data.Binding("Digital_Input_Num");
                    binding2.Mode = System.Windows.Data.BindingMode.TwoWay;

                    // Two-way, so a change of Show_Num on the slider is written to
                    // Digital_Input_Num of the channel item.
                    System.Windows.Data.BindingOperations.SetBinding(Input.Slider_Ctrl, Slider_ArcSegment.Show_Num_Property, binding2);

                    System.Windows.Data.Binding binding3 = new System.Windows.Data.Binding("Digital_Input_On_OFF");
                    binding3.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(Input.Channel_ON_OFF_BTN, Button_bool.Is_PressProperty, binding3);

                    System.Windows.Data.Binding dataContext = new System.Windows.Data.Binding("Channel_DataContents[" + (i * 16 + j).ToString() + "]");
                    dataContext.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(Input, System.Windows.FrameworkElement.DataContextProperty, dataContext);

                    System.Windows.Controls.Grid.SetColumn(Input, j);
                    System.Windows.Controls.Grid.SetRow(Input, i);
                    Input.Margin = new System.Windows.Thickness(15, 5, 15, 5);

                    this.Input_Ctrl_Grid.Children.Add(Input);


                    Dm48.UserCtrl.Digital_Gain_Ctrl1 Output = new Digital_Gain_Ctrl1();
                    Output.Tag = "OUT_" + (i * 16 + j).ToString();
                    Output.Slider_Ctrl.ItemsSource = Digital_Page_ViewModel.Digital_Gain_STR;
                    System.Windows.Data.Binding binding4 = new System.Windows.Data.Binding("Digital_Output_Channel_Names");
                    binding4.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(Output.Channel_ON_OFF_BTN, System.Windows.Controls.ContentControl.ContentProperty, binding4);

                    System.Windows.Data.Binding binding5 = new System.Windows.Data.Binding("Digital_Output_Num");
                    binding5.Mode = System.Windows.Data.BindingMode.TwoWay;

                    System.Windows.Data.BindingOperations.SetBinding(Output.Slider_Ctrl, Slider_ArcSegment.Show_Num_Property, binding5);


                    System.Windows.Data.Binding binding6 = new System.Windows.Data.Binding("Digital_Output_On_OFF");
                    binding6.Mode = System.Windows.Data.BindingMode.TwoWay;

                    System.Windows.Data.BindingOperations.SetBinding(Output.Channel_ON_OFF_BTN, Button_bool.Is_PressProperty, binding6);

                    // Same item as the input control for this channel, so input and output
                    // settings for channel k live in one object.
                    System.Windows.Data.Binding dataContext2 = new System.Windows.Data.Binding("Channel_DataContents[" + (i * 16 + j).ToString() + "]");
                    dataContext2.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(Output, System.Windows.FrameworkElement.DataContextProperty, dataContext2);
                    System.Windows.Controls.Grid.SetColumn(Output, j);
                    System.Windows.Controls.Grid.SetRow(Output, i);
                    Output.Margin = new System.Windows.Thickness(15, 5, 15, 5);
                    this.Output_Ctrl_Grid.Children.Add(Output);

                }
            }

        }
    }
}

/*
 * Builds the effect page in code: twelve Effect_Ctrl controls in four rows of three, each bound to
 * one entry of Effect_Ctrl_DataContext on the page's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dm48.UserCtrl;
using Dm48.ViewModel;

namespace Dm48.View
{
    public partial class Effect_Page : Page
    {
        public Effect_Page()
        {
            this.InitializeComponent();
            int index = 0;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Dm48.UserCtrl.Effect_Ctrl effect_Ctrl = new Effect_Ctrl();
                    // index counts row by row, so it equals i * 3 + j; row 2, column 1 gets entry
                    // 7.
                    System.Windows.Data.Binding dataContext = new System.Windows.Data.Binding("Effect_Ctrl_DataContext[" + index.ToString() + "]");
                    dataContext.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(effect_Ctrl, System.Windows.FrameworkElement.DataContextProperty, dataContext);
                    // Ctrl_Visibility resolves through the control's own DataContext, so each
                    // entry decides whether its control is shown.
                    System.Windows.Data.Binding dataContext2 = new System.Windows.Data.Binding("Ctrl_Visibility");
                    dataContext2.Mode = System.Windows.Data.BindingMode.TwoWay;
                    System.Windows.Data.BindingOperations.SetBinding(effect_Ctrl, System.Windows.UIElement.VisibilityProperty, dataContext2);
                    System.Windows.Controls.Grid.SetColumn(effect_Ctrl, j);
                    System.Windows.Controls.Grid.SetRow(effect_Ctrl, i);
                    effect_Ctrl.Margin = new System.Windows.Thickness(1 ,2 , 1, 2);
                    this.Effect_CtrlS_Grid.Children.Add(effect_Ctrl);
                    index++;


                }
            }

        }
        /// <summary>
        /// A static instance created with the view model as its DataContext, so its indexed paths
        /// resolve against Effect_Page_ViewModel.VM.
        /// </summary>
        public static Effect_Page EP = new Effect_Page() { DataContext = Dm48.ViewModel.Effect_Page_ViewModel.VM };

    
}
}

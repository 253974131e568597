/*
 * Fills the window's Set_Grid with 56 PATCH_CTRL controls in 7 rows of 8. Each control's
 * DataContext is bound two-way to its own element of the indexed PATCH_CTRL_DataContext, and its
 * Visibility is bound to PATCH_CTRL_Vis.
 */
using Dm48.UserCtrl;
using Dm48.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dm48.View
{
    /// <summary>
    /// PATCH_Win.xaml 的交互逻辑
    /// </summary>
    public partial class PATCH_Win : Window
    {
        public static PATCH_Win PW = null;


        private MainViewModel MVM { get { return MainViewModel.VM; } }
        List<PATCH_CTRL> PATCH_CTRLs = new List<PATCH_CTRL>();
        public PATCH_Win()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it adds to Set_Grid, which exists only once
            // the XAML is loaded.
            InitPage();
        }

        private void InitPage()
        {
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    PATCH_CTRL sp = new PATCH_CTRL();
                    // Row-major index shared by Tag and the binding path; row 2, column 3 gives
                    // 2*8+3 = 19.
                    sp.Tag = i*8+j;
                    Binding myBinding = new Binding("PATCH_CTRL_DataContext[" + (i * 8 + j) + "]");
                    myBinding.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(sp, DataContextProperty, myBinding);
                    // With no explicit source, PATCH_CTRL_Vis resolves against this control's own
                    // DataContext, the indexed element bound above.
                    Binding Inst_Sockertss_vis = new Binding("PATCH_CTRL_Vis");
                    Inst_Sockertss_vis.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(sp, VisibilityProperty, Inst_Sockertss_vis);
                    sp.Margin = new Thickness(10, 5, 10, 5);
                    Grid.SetColumn(sp, j);
                    Grid.SetRow(sp, i);
                    // Controls are added in creation order, so each one's list position equals its
                    // Tag.
                    PATCH_CTRLs.Add(sp);
                    sp.Visibility = Visibility.Hidden;
                    Set_Grid.Children.Add(sp);
                }

            }
        }
    }
}

/*
 * Builds a gain page of fader controls bound by index into the page's data context, then reacts to
 * layer buttons. Pressing a button tells the GainViewModel which layer to show and sets which
 * meter parts the first sixteen faders display. Init_Page must run after InitializeComponent,
 * because it fills Gain_Grid1, Gain_Grid2 and Gain_Base_Grid from the markup. LF_For_FX holds only
 * the sixteen faders made in the first loop, so BTN_Press_Change never touches the two extra
 * faders in Gain_Base_Grid. What gets hidden depends on MainViewModel.VM.Current_Dev.Appid and on
 * whether the pressed layer is built in or a user layer.
 */
using Dm48.UserCtrl;
using Dm48.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Dm48.View
{
    /// <summary>
    /// GainPage.xaml 的互動邏輯
    /// </summary>
    public partial class GainPage : Page
    {
        /// <summary>
        /// 當前使用的主視圖。
        /// </summary>
        MainViewModel MVM { get => MainViewModel.VM; }
        /// <summary>
        /// 用於 FX 轉接的 FUC 串列。
        /// </summary>
        List<FaderUserControl_For_Comm> LF_For_FX = new List<FaderUserControl_For_Comm>();
        /// <summary>
        /// GainPage 頁面建構子。
        /// </summary>
        public GainPage()
        {
            InitializeComponent();

            Init_Page();
        }
        /// <summary>
        /// 頁面初始化方法。
        /// </summary>
        private void Init_Page()
        {
            // cc is the running channel index shared by the first and third loops, so the two
            // extra faders continue at 16 and 17 after the sixteen placed in the grids.
            int cc = 0;

            for (int ff = 0; ff < 16; ff++)
            {
                FaderUserControl_For_Comm f = new FaderUserControl_For_Comm();

                // Tag holds the zero-based channel index on the inner FUC, and the binding path
                // uses the same index; for example, fader 3 binds Channel_DataContext[3].
                f.FUC.Tag = cc;
                Binding bf = new Binding($"Channel_DataContext[{cc}]");

                bf.Mode = BindingMode.TwoWay;

                // The binding sets the DataContext of the inner FUC, so FUC receives one channel
                // item while the path itself is read from the data context it inherits.
                BindingOperations.SetBinding(f.FUC, DataContextProperty, bf);

                LF_For_FX.Add(f);

                // Faders 0–7 fill columns 0–7 of Gain_Grid1, and faders 8–15 restart at columns
                // 0–7 of Gain_Grid2; for example, ff = 10 gives column 2 of the second grid.
                Grid.SetColumn(f, ff < 8 ? cc : cc - 8);
                Grid.SetRow(f, 0);
                f.Margin = new Thickness(1);

                if (ff < 8)
                    Gain_Grid1.Children.Add(f);
                else
                    Gain_Grid2.Children.Add(f);

                cc++;
            }

            // A dark cover border goes into each of the same sixteen cells; because it is added
            // after the faders it is drawn above the fader in its cell, and its Visibility follows
            // Channel_Is_Show[ii].
            for (int ii = 0; ii < 16; ii++)
            {
                Border border1 = new Border
                {
                    Background = new SolidColorBrush(Color.FromRgb(51, 51, 51))
                };

                Binding bb = new Binding($"Channel_Is_Show[{ii}]");

                bb.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(border1, VisibilityProperty, bb);

                Grid.SetColumn(border1, ii < 8 ? ii : ii - 8);
                Grid.SetRow(border1, 0);

                if (ii < 8)
                    Gain_Grid1.Children.Add(border1);
                else
                    Gain_Grid2.Children.Add(border1);
            }

            // Two more faders, channels 16 and 17, go to columns 17 and 18 of Gain_Base_Grid; they
            // are not added to LF_For_FX, so layer changes leave their meters as they are.
            for (int kk = 0; kk < 2; kk++)
            {
                FaderUserControl_For_Comm f = new FaderUserControl_For_Comm();

                f.FUC.Tag = cc;
                Binding bf = new Binding($"Channel_DataContext[{cc}]");

                bf.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(f.FUC, DataContextProperty, bf);

                Grid.SetColumn(f, cc + 1);
                Grid.SetRow(f, 0);
                f.Margin = new Thickness(1);

                Gain_Base_Grid.Children.Add(f);

                cc++;
            }
        }
        /// <summary>
        /// 按鈕按了會切換視窗內的不同小視窗
        /// </summary>
        private void BTN_Press_Change(object sender, RoutedEventArgs e)
        {
            // The page's DataContext must be a GainViewModel and the button Tag a numeric string;
            // the number picks the layer, 0–6 for built-in layers and 7 or higher for user layers.
            GainViewModel VM = (GainViewModel)this.DataContext;
            User_Ctrl.Button_bool bbb = (User_Ctrl.Button_bool)sender;
            int getvar = int.Parse((string)bbb.Tag);

            // Only the pressed layer button shows pressed; the view model shows that layer.
            foreach (User_Ctrl.Button_bool b in ((Panel)bbb.Parent).Children) b.Is_Press = b == bbb;
            VM.Type_Select_Change(getvar);

            // All three meter parts of the sixteen listed faders are first reset to visible, so
            // the collapses below reflect only the new layer and nothing stays hidden from the
            // previous one.
            foreach (FaderUserControl_For_Comm f in LF_For_FX)
            {
                f.FUC.Meter_Grid.Visibility = Visibility.Visible;
            }

            foreach (FaderUserControl_For_Comm f in LF_For_FX)
            {
                f.FUC.Marks_Grid.Visibility = Visibility.Visible;
            }

            foreach (FaderUserControl_For_Comm f in LF_For_FX)
            {
                f.FUC.GR_Meter_Grid.Visibility = Visibility.Visible;
            }

            // Built-in layers hide parts by device and layer number; for example, Appid 114 with
            // layer 5 collapses Marks_Grid and GR_Meter_Grid but keeps Meter_Grid.
            if (getvar < 7)
            {// 操作用按鈕按下狀況下，各自看自己需關掉哪些 Function。
                if (MVM.Current_Dev.Appid == 50)
                {
                    if (getvar == 4)
                    {
                        foreach (FaderUserControl_For_Comm f in LF_For_FX)
                        {
                            f.FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else if (MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                {
                    if (getvar == 2)
                    {
                        foreach (FaderUserControl_For_Comm f in LF_For_FX)
                        {
                            f.FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }

                    if (getvar == 5)
                    {
                        foreach (FaderUserControl_For_Comm f in LF_For_FX)
                        {
                            f.FUC.Marks_Grid.Visibility = Visibility.Collapsed;
                        }

                        foreach (FaderUserControl_For_Comm f in LF_For_FX)
                        {
                            f.FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94  )
                {
                    if (getvar == 2)
                    {
                        foreach (FaderUserControl_For_Comm f in LF_For_FX)
                        {
                            f.FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }
                }

                #region 通用項目_會有差異的
                // Layer 6 collapses Meter_Grid and GR_Meter_Grid on every device, after the
                // device-specific checks above.
                if (getvar == 6)
                {
                    foreach (FaderUserControl_For_Comm f in LF_For_FX)
                    {
                        f.FUC.Meter_Grid.Visibility = Visibility.Collapsed;
                    }
                    foreach (FaderUserControl_For_Comm f in LF_For_FX)
                    {
                        f.FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                    }
                }
                #endregion
            }
            else
            {
                // A user layer maps to User_Layer[getvar - 7], so Tag "8" reads User_Layer[1]; the
                // array gives one value per fader and must hold at least 16 entries.
                int[] gett = MVM.Current_Dev.User_Layer[getvar - 7];

                if (MVM.Current_Dev.Appid == 50)
                {
                    for (int yy = 0; yy < 16; yy++)
                    {
                        // On Appid 50, only faders whose assigned value falls in 64–67 lose their
                        // GR meter; other faders keep all three parts.
                        if (gett[yy] >= 64 && gett[yy] <= 67)
                        {
                            LF_For_FX[yy].FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                {
                    for (int yy = 0; yy < 16; yy++)
                    {
                        // On these devices the range is 24–25 instead; any other Appid leaves
                        // every part visible.
                        if (gett[yy] >= 24 && gett[yy] <= 25)
                        {
                            LF_For_FX[yy].FUC.GR_Meter_Grid.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
    }
}

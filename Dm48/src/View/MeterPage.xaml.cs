/*
 * Builds a meter page for 48 channels, 16 buses, 4 FX, four extra meters and 8 matrix outputs.
 * Each meter's DataContext binds to a consecutive entry of Meter_Channel_DataContents. Groups are
 * then shown or hidden when the device or sampling rate changes. InitPage must finish before
 * either messenger handler runs, because both index into the CHMCS, BUSMCS, FXMCS and MTXMCS lists
 * it fills. Device_Type_Change sets channels 25–48, buses 9–16 and matrix 7–8. On Appid 50 only
 * Change_Sample_Rate reveals FX3 and FX4, so on that device the two handlers together decide the
 * full set.
 */
using Dm48.UserCtrl;
using Dm48.ViewModel;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dm48.View
{
    public partial class MeterPage : Page
    {
        /// <summary>
        /// 當前使用的主視圖。
        /// </summary>
        MainViewModel MVM { get => MainViewModel.VM; }
        /// <summary>
        /// Fader 串列。
        /// </summary>
        List<Meter_Ctrl1> CHMCS = new List<Meter_Ctrl1>();
        /// <summary>
        /// FX 串列。
        /// </summary>
        List<Meter_Ctrl1> FXMCS = new List<Meter_Ctrl1>();
        /// <summary>
        /// MTX 串列。
        /// </summary>
        List<Meter_Ctrl1> MTXMCS = new List<Meter_Ctrl1>();
        /// <summary>
        /// Bus 串列。
        /// </summary>
        List<Meter_Ctrl1> BUSMCS = new List<Meter_Ctrl1>();
        /// <summary>
        /// MeterPage 頁面建構子。
        /// </summary>
        public MeterPage()
        {
            InitializeComponent();

            // InitPage runs after InitializeComponent because it adds meters to Meter_Local_Grid
            // and MTX_G from the markup.
            InitPage();

            // Both handlers are registered by message key on DM_Messenger_Comm and read
            // MainViewModel.VM.Current_Dev each time they run, so they follow whichever device is
            // current then.
            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
        }
        /// <summary>
        /// 儀器的類別被切換的時候，需要重設各自的【Meter 數量】。
        /// </summary>
        private void Device_Type_Change()
        {
            // Appid 50 makes visible again the groups that other devices hide, but leaves FX3 and
            // FX4 to Change_Sample_Rate.
            if (MVM.Current_Dev.Appid == 50)
            {
                #region 恢復值的必要
                for (int jj = 0; jj < 8; jj++)
                {
                    BUSMCS[8 + jj].Visibility = System.Windows.Visibility.Visible;
                }

                MTXMCS[6].Visibility = System.Windows.Visibility.Visible;
                MTXMCS[7].Visibility = System.Windows.Visibility.Visible;
                for (int jj = 24; jj < 48; jj++)
                {
                    CHMCS[jj].Visibility = System.Windows.Visibility.Visible;
                }
                #endregion
            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127 )
            {
                FXMCS[2].Visibility = System.Windows.Visibility.Collapsed;
                FXMCS[3].Visibility = System.Windows.Visibility.Collapsed;
                for (int jj = 0; jj < 8; jj++)
                {
                    BUSMCS[8 + jj].Visibility = System.Windows.Visibility.Collapsed;
                }

                MTXMCS[6].Visibility = System.Windows.Visibility.Collapsed;
                MTXMCS[7].Visibility = System.Windows.Visibility.Collapsed;
                for (int jj = 24; jj < 48; jj++)
                {
                    CHMCS[jj].Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// sampling rate 被切換的時候，需要重設各自的【Meter 數量】。
        /// </summary>
        private void Change_Sample_Rate()
        {
            // Only Appid 50 reacts: SAMPLING_RATE 0 shows FX3 and FX4 (FXMCS[2] and [3]), and any
            // other value collapses them; other devices keep what Device_Type_Change set.
            if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    FXMCS[2].Visibility = System.Windows.Visibility.Visible;
                    FXMCS[3].Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    FXMCS[2].Visibility = System.Windows.Visibility.Collapsed;
                    FXMCS[3].Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// 頁面初始化，用於一開始的 Meter 建置。
        /// </summary>
        private void InitPage()
        {
            // cd is the running index into Meter_Channel_DataContents across all four loops:
            // channels take 0–47, buses and FX take 48–67, the extra four take 68–71 and matrix
            // takes 72–79.
            int cd = 0;

            for (int ij = 0; ij < 2; ij++)
            {
                for (int r = 0; r < 32; r++)
                {
                    // The break stops the second row after 16 meters, giving 48 channel meters:
                    // names 1–32 in columns 0–31 of the first row and 33–48 in columns 0–15 of the
                    // second.
                    if (cd > 47)
                    {
                        break;
                    }

                    Meter_Ctrl1 meter_Ctrl2 = new Meter_Ctrl1
                    {
                        Channel_Name = ((ij * 32) + r + 1).ToString()
                    };
                    // Channel_Meter resolves against the meter's own DataContext, which the next
                    // binding sets to one channel item; that DataContext binding itself reads the
                    // inherited page context.
                    Binding data_Meter2 = new Binding("Channel_Meter");

                    data_Meter2.Mode = BindingMode.TwoWay;

                    BindingOperations.SetBinding(meter_Ctrl2, Meter_Ctrl1.Value_Property, data_Meter2);

                    Binding data_index2 = new Binding($"Meter_Channel_DataContents[{cd++}]");

                    data_index2.Mode = BindingMode.TwoWay;
                    BindingOperations.SetBinding(meter_Ctrl2, DataContextProperty, data_index2);

                    meter_Ctrl2.Width = 45d;
                    meter_Ctrl2.Margin = new System.Windows.Thickness(0d, 1d, 0d, 1d);
                    Grid.SetColumn(meter_Ctrl2, r);
                    // The condition groups as (ij + ij) == 0, giving grid row 1 for ij = 0 and row
                    // 3 for ij = 1.
                    Grid.SetRow(meter_Ctrl2, ij + ij == 0 ? 1 : 3);
                    CHMCS.Add(meter_Ctrl2);
                    Meter_Local_Grid.Children.Add(meter_Ctrl2);
                }
            }

            // Indices 0–15 become buses named 1–16, and 16–19 become FX1–FX4 through i - 15, all
            // in row 6, columns 0–19. List position therefore matches what the handlers use; for
            // example, FXMCS[2] is FX3.
            for (int i = 0; i < 20; i++)
            {
                Meter_Ctrl1 meter_Ctrl1 = new Meter_Ctrl1
                {
                    Channel_Name = i > 15 ? $"FX{i - 15}" : (i + 1).ToString()
                };

                if (i > 15)
                {
                    FXMCS.Add(meter_Ctrl1);
                }
                else
                {
                    BUSMCS.Add(meter_Ctrl1);
                }

                Binding data_Meter1 = new Binding("Channel_Meter");

                data_Meter1.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(meter_Ctrl1, Meter_Ctrl1.Value_Property, data_Meter1);

                Binding data_index1 = new Binding($"Meter_Channel_DataContents[{cd++}]");

                data_index1.Mode = BindingMode.TwoWay;
                BindingOperations.SetBinding(meter_Ctrl1, DataContextProperty, data_index1);

                meter_Ctrl1.Margin = new System.Windows.Thickness(1d);
                Grid.SetColumn(meter_Ctrl1, i);
                Grid.SetRow(meter_Ctrl1, 6);
                Meter_Local_Grid.Children.Add(meter_Ctrl1);
            }

            // The four extra meters take their value from Another_Meter[j] on their item instead
            // of Channel_Meter. They sit in columns 20–23 of row 6 and are kept in no list, so
            // neither handler changes them.
            string[] strings = new string[] { "TB", "OSC", "L", "R" };

            for (int j = 0; j < 4; j++)
            {
                Meter_Ctrl1 meter_Ctrl = new Meter_Ctrl1
                {
                    Channel_Name = strings[j]
                };
                Binding data_another_Meter = new Binding($"Another_Meter[{j}]");

                data_another_Meter.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(meter_Ctrl, Meter_Ctrl1.Value_Property, data_another_Meter);

                Binding data_index = new Binding($"Meter_Channel_DataContents[{cd++}]");

                data_index.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(meter_Ctrl, DataContextProperty, data_index);

                meter_Ctrl.Margin = new System.Windows.Thickness(1d);
                Grid.SetColumn(meter_Ctrl, j + 20);
                Grid.SetRow(meter_Ctrl, 6);
                Meter_Local_Grid.Children.Add(meter_Ctrl);
            }

            // Matrix meters named 1–8 go into MTX_G row 1, columns 0–7; MTXMCS[6] and [7] are the
            // two the device handler toggles.
            for (int i = 0; i < 8; i++)
            {
                Meter_Ctrl1 meter_Ctrl = new Meter_Ctrl1
                {
                    Channel_Name = (i + 1).ToString()
                };
                Binding data_Meter = new Binding("Channel_Meter");

                data_Meter.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(meter_Ctrl, Meter_Ctrl1.Value_Property, data_Meter);

                Binding data_index = new Binding($"Meter_Channel_DataContents[{cd++}]");

                data_index.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(meter_Ctrl, DataContextProperty, data_index);

                meter_Ctrl.Margin = new System.Windows.Thickness(1d);
                Grid.SetColumn(meter_Ctrl, i);
                Grid.SetRow(meter_Ctrl, 1);
                MTXMCS.Add(meter_Ctrl);
                MTX_G.Children.Add(meter_Ctrl);
            }
        }
    }
}

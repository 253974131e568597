/*
 * Handles the device side of the main view model: applying page and channel change messages on
 * timer ticks, showing sample-rate dependent settings, refreshing text after a language change,
 * opening the search panel and connecting to the chosen mixer. Selecting a device sets Current_Dev
 * and calls Change_Current_Dev, which closes the old client, rebuilds the pages, opens a new TCP
 * client and, once the connection is seen, asks for the device settings and starts the ACK timer.
 * Bytes from that client go to Data_Handler, which collects them into Rec_Sort_D and passes each
 * complete frame to Handler_D, one at a time and in order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using Dm48.Bean;
using static Dm48.Bean.Send_Datas;
using Dm48.View;
using Library_For_All;
using static Library_For_All.Communication_Class;
using static Library_For_All.Common_enum;
using System.Media;
using System.Security.Cryptography;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Timers;

namespace Dm48.ViewModel
{
    public partial class MainViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// 页面切换命令接收定时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Change_Timers_Event(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Only the bytes stored at the moment of the tick are handled; the field is then
            // cleared and the timer stopped, so nothing more happens until it is restarted.
            if (Last_Page_Change_Byte != null)
            {
                // A local reference is handled, and the field is set to null only after
                // Handel_Page_Change returns.
                byte[] temp_byte = Last_Page_Change_Byte;
                Handel_Page_Change(temp_byte);
                Last_Page_Change_Byte = null;
                Page_Change_Timers.Stop();
                //由于修改增益，引起的页面变化 踏板的速度有点快，所以需要延时一下再显示
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(30);
                    Dispatcher_BeginInvoke.Make_Action(() =>
                    {
                        // Only page types 0, 1, 2, 11 and 14 redraw the current channel; other
                        // pages stay as they are.
                        if ((Page_Type == 1 || Page_Type == 0 || Page_Type == 2 || Page_Type == 14) || Page_Type == 11)
                            Channel_Show_By_Dev_Num(Current_Device_Channel_Num);
                    });
                });

            }

        }
        /// <summary>
        /// 通道改变定时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Channel_Change_Timers_Event(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Same pattern as the page timer: handle the stored bytes once, clear them, stop the
            // timer.
            if (Last_Channel_Change_Byte != null)
            {
                byte[] temp_byte = Last_Channel_Change_Byte;
                Handel_Channel_Change(temp_byte);
                Last_Channel_Change_Byte = null;
                Channel_Change_Timers.Stop();
            }

        }

        private void Change_Sample_Rate()
        {
            if (Current_Dev == null) return;
            // Only devices with Appid 50 are affected; any other device leaves visibility
            // untouched.
            if (Current_Dev.Appid == 50)
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    for (int i = 0; i < Current_Dev.Channel_DataS.Length; i++)
                    {

                        // For channels whose Channel_Local is below 48, entries 18 and 19 of
                        // Level_DataContent are shown only when SAMPLING_RATE is 0, and collapsed
                        // for any other rate.
                        if (Current_Dev.Channel_DataS[i].Channel_Local < 48)
                        {
                            if (Current_Dev.SAMPLING_RATE == 0)
                            {
                                Current_Dev.Channel_DataS[i].Level_DataContent[18].Level_Set_Visibility = Visibility.Visible;
                                Current_Dev.Channel_DataS[i].Level_DataContent[19].Level_Set_Visibility = Visibility.Visible;
                            }
                            else
                            {
                                Current_Dev.Channel_DataS[i].Level_DataContent[18].Level_Set_Visibility = Visibility.Collapsed;
                                Current_Dev.Channel_DataS[i].Level_DataContent[19].Level_Set_Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                });

            }

        }

        /// <summary>
        /// 语言改变
        /// </summary>
        private void Language_Change()
        {

            // Raising State_State makes its bindings read the state text again, then each channel
            // and DCA channel refreshes its own text on the UI thread.
            OnPropertyChanged("State_State");
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                if (Current_Dev == null) return;
                for (int i = 0; i < Current_Dev.Channel_DataS.Length; i++)
                {
                    Current_Dev.Channel_DataS[i].Language_Change();
                }
                for (int i = 0; i < Current_Dev.DCA_Channel_DataS.Length; i++)
                {
                    Current_Dev.DCA_Channel_DataS[i].Language_Change();
                }
            });
        }
        private void Device_Search()
        {
            // Returns early when the panel already has star width, so the property is not set
            // again.
            if (Device_Search_P_Width == new GridLength(1, GridUnitType.Star)) return;
            Device_Search_P_Width = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
        }
        private void Close_Search()
        {
            Device_Search_P_Width = new System.Windows.GridLength(0);
        }
        /// <summary>
        /// Starts a new search: forgets the mixers heard so far and lists, after one second of
        /// listening, those that announce themselves again (TCP_Get_Name_Over).
        /// </summary>
        private void Refresh_Device()
        {
            // Device_Select_Index is set to -1 before the collection is cleared; -1 is the value
            // Select_Device_Change treats as no selection.
            Refresh_Btn_Enable = false;
            Seaching_Border_Visibility = Visibility.Visible;
            Device_Select_Index = -1;
            Devices_Collection.Clear();
            TCP_Model_IPs.Clear();
            TCP_Model_Over_Timer.Start();
        }
        /// <summary>
        /// 丢失连接 当设备重启
        /// </summary>
        public void Lost_Connect()
        {
            // State_State 2 is the same value the disconnect handler sets; 1 is set when a
            // connection succeeds.
            Is_Connect = false;
            State_State = 2;
        }
        /// <summary>
        /// 准备开始read设备设定值
        /// </summary>
        private void Ready_For_Reading_Dev_Setting()
        {
            // The pack count and buffer are reset before the timer starts, so a new read does not
            // build on an earlier one.
            Total_Pack_Count = 0;
            Device_Setting_Byte_Datas = null;
            Reading_Setting_Timer.Start();
        }

        /// <summary>
        /// 改变页面DataContext
        /// </summary>
        private void Change_Channel_Page_DataContext()
        {
            try
            {
                // Any exception, for example when the DataContext is not a Channel_Page_ViewModel,
                // is caught below, and then the DataContext is not replaced either.
                Channel_Page_ViewModel channel_Page_ViewModel = (Channel_Page_ViewModel)chPage.DataContext;
                if (channel_Page_ViewModel != null && channel_Page_ViewModel.Parent_Device.Appid == Current_Dev.Appid && channel_Page_ViewModel.Parent_Device.Devid == Current_Dev.Devid)
                {
                    if (channel_Page_ViewModel.Is_Link)
                    {
                        //判断当前选择的Channel是奇数还是偶数通道，如果是设备当前通道是偶数则复制Channel+1，反之则复制Channel-1
                        int local_num = (int)Math.Floor(channel_Page_ViewModel.Channel_Local / 2.0);
                        // Example: Channel_Local 5 gives local_num 2, odd channel 5 and even
                        // channel 4, so Copy_Link is called on channel 4 with channel 5;
                        // Channel_Local 4 takes the else branch and calls it on channel 5 with
                        // channel 4.
                        int Jishu_Channel = local_num * 2 + 1;
                        int Oushu_Channel = local_num * 2;
                        if (channel_Page_ViewModel.Channel_Local == Jishu_Channel)
                        {
                            //如果是基数通道 则把 偶数通道copy到奇数通道。
                            Current_Dev.Get_Channel_Data_By_Dev_Num(Oushu_Channel).Copy_Link(Current_Dev.Get_Channel_Data_By_Dev_Num(Jishu_Channel));
                        }
                        else
                        {
                            Current_Dev.Get_Channel_Data_By_Dev_Num(Jishu_Channel).Copy_Link(Current_Dev.Get_Channel_Data_By_Dev_Num(Oushu_Channel));
                        }


                    }

                }
                // Whether linked or not, the page then shows the channel selected in
                // GainViewModel.
                chPage.DataContext = GainViewModel.GVM.Get_Channel_Data(GainViewModel.GVM.Select_Channel_Type, GainViewModel.GVM.Select_Channel_Num);
            }
            catch (Exception)
            {
            }

        }

        private void Select_Device_Change()
        {
            // -1 means no selection, which also keeps the indexer from going out of range.
            if (Device_Select_Index == -1) return;

            Current_Dev = Devices_Collection[Device_Select_Index];
            Change_Current_Dev();
        }

        /// <summary>
        /// 改变当前设备
        /// 当设备被选择 或者 设备类型被改变时使用
        /// </summary>
        public void Change_Current_Dev()
        {
            // The previous client is closed before a new one is assigned to the shared static
            // TCPCC.
            if (TCP_Comm_Client.TCPCC != null) TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            if (Current_Page_Tag == 6) ChangeContentPage(Current_Page_Tag); 
            Console.WriteLine("Waitting_Visibility 1 Visible");
            Updata_Page_DataContext();
            Messenger.DM_Messenger_Comm.Notify("Device_Type_Change");
            //更新显示GEQ的颜色数组

            GEQ_Gain_Data_Items.Clear();
            // One empty collection is made for each entry of the first GPVM's Gain_Num.
            for (int i = 0; i < Current_Dev.GPVMs[0].Gain_Num.Count; i++)
            {
                GEQ_Gain_Data_Items.Add(new ObservableCollection<int>());
            }

            // The ACK timer is stopped and its count reset here, and started again only after the
            // connection is confirmed.
            SD.ACK_Timer.Stop();//重製ack计数器
            SD.ACK_Count = 0;
            // Cloud devices stop here: no TCP client is made and the waiting indicator is not
            // shown.
            if (Current_Dev.Device_state == Library_For_All.Common_enum.Device_State.Cloud) return;
            Waitting_Visibility = Visibility.Visible;
            // IPAddress.Parse throws a FormatException if IP_STR is not a valid address.
            TCP_Comm_Client.TCPCC = new TCP_Comm_Client(IPAddress.Parse(Current_Dev.IP_STR), TCP_Port);
            TCP_Comm_Client.TCPCC.Rec_Data_Handle += Data_Handler;
            //tcp连接成功事件
            TCP_Comm_Client.TCPCC.Connect_Handle_Event += (TCP_Comm_Client T) =>
            {
                // State 1 and Is_Connect true mark a live link, and the search panel is collapsed
                // on the UI thread.
                State_State = 1;
                Is_Connect = true;
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    Device_Search_P_Width = new System.Windows.GridLength(0);
                });
            };
            //连接失败事件
            TCP_Comm_Client.TCPCC.DisConnect_Event += () =>
            {


                // On disconnect the user is told the device is offline, Current_Dev is replaced by
                // a fresh Device with the same Appid, the selection is cleared and the pages are
                // rebuilt.
                State_State = 2;
                Is_Connect = false;
                Dispatcher_BeginInvoke.Make_Action(() =>
                   {
                       //连接失败
                       Tips_Win tips_Win = new Tips_Win("Device Offline", 1);
                       tips_Win.ShowDialog();
                       Current_Dev = new Device(Current_Dev.Appid);
                       Device_Select_Index = -1;
                       if (Current_Page_Tag == 6)
                       {
                           ChangeContentPage(Current_Page_Tag); 
                       }
                       Updata_Page_DataContext();
                       Messenger.DM_Messenger_Comm.Notify("Device_Type_Change");
                   });
            };

            TCP_Comm_Client.TCPCC.TCP_BeginConnect();
            // Connect_State is polled once a second, at most three times; the first success reads
            // the device settings and starts the ACK timer on the UI thread, and after three
            // failed checks nothing more is done here.
            Task.Factory.StartNew(() =>
           {
               for (int i = 0; i < 3; i++)
               {
                   System.Threading.Thread.Sleep(1000);
                   if (TCP_Comm_Client.TCPCC.Connect_State())
                   {
                       Dispatcher_BeginInvoke.Make_Action(() =>
                       {
                           SD.Read_Device_Set();
                           SD.ACK_Timer.Start();
                       });
                       return;
                   }
               }
           });

        }
        /// <summary>
        /// 数据处理线程
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="Rec_Data"></param>
        private void Data_Handler(string IP, byte[] Rec_Data)
        {
                // A frame starts with 0x01 0x20 0x03, bytes 3 and 4 give its total length high
                // byte first, and its last byte is 0x40; for example 0x00 0x0A means a 10-byte
                // frame whose tenth byte must be 0x40.
                foreach (Byte Item in Rec_Data)
                {
                    Rec_Sort_D.Add(Item);
                    // A header byte that does not match clears the buffer, and that byte is
                    // dropped rather than tried as the start of a new frame.
                    if (Rec_Sort_D.Count == 1 && Rec_Sort_D[0] != 0x01) { Rec_Sort_D.Clear(); }
                    if (Rec_Sort_D.Count == 2 && Rec_Sort_D[1] != 0x20) { Rec_Sort_D.Clear(); }
                    if (Rec_Sort_D.Count == 3 && Rec_Sort_D[2] != 0x03) { Rec_Sort_D.Clear(); }
                    //判断数据是否完整
                    if (Rec_Sort_D.Count > 5)
                    {
                        int length = Rec_Sort_D[3] * 256 + Rec_Sort_D[4];
                        if (Rec_Sort_D.Count == length && Rec_Sort_D[length - 1] == 0x40)
                        {
                            Byte[] Rec_06 = Rec_Sort_D.ToArray();
                            // Waiting for the previous task keeps frames handled in arrival order,
                            // one at a time, but blocks this receiving loop until it ends.
                            if (Handler_Task != null) Handler_Task.Wait();
                            // Rec_06 is an array built from the buffer, so clearing Rec_Sort_D
                            // afterwards does not change the frame being handled.
                            Handler_Task = Task.Factory.StartNew((object t) =>
                            {
                                Handler_D(IP, Rec_06);
                            }, Rec_06);
                            Rec_Sort_D.Clear();
                        }
                        else if (Rec_Sort_D.Count >= length && (length == 0 || Rec_Sort_D[length - 1] != 0x40))
                        {
                            // Reached when the declared length is 0, or the buffer has reached
                            // that length without 0x40 in the last place, so the whole frame is
                            // thrown away.
                            Rec_Sort_D.Clear();
                        }
                    }

                }
        }

    }
}

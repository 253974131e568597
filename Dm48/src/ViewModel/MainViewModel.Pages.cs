/*
 * Handles page navigation in the main window and applies data from the mixer to the channel view
 * models. ChangeFramePage is the entry point for navigation. It commits the page being left and
 * marks the selected page button. It then either opens one of three modal dialogs, or closes them
 * and passes the position to ChangeContentPage and ChangeVisual, which must agree on which
 * positions use the mid area. Fre_Refresh and Gain_Refresh empty the Fre_Byte and Gain_Byte
 * queues, keep the newest report for each channel and EQ index, and pass changed values to the
 * Hander_ methods, which apply them on the dispatcher. Hander_Device_Setting_Datas unpacks a full
 * settings dump in a fixed block order, refreshes the pages and then checks the firmware major
 * version.
 */
using Dm48.Bean;
using Dm48.ViewModel;
using Dm48.View;
using System.Windows;
using System.Windows.Controls;
using Library_For_All;
using static Library_For_All.Communication_Class;
using static Library_For_All.Communication_Class.Messenger;
using static Dm48.Bean.Send_Datas;
using System.Collections.Generic;
using System.Timers;
using System;

namespace Dm48.ViewModel
{
    public partial class MainViewModel: Ctrl_PropertyChanged
    {

        /// <summary>
        /// Positions below 10 are pages with a selection button, and 11, 13 and 14 open dialogs.
        /// Every other position closes any open dialog and swaps the shown page, so a page below 10
        /// takes both the button path and the swap path. Position 12 leaves the full-window area
        /// empty because GetPage has no page for it.
        /// </summary>
        public void ChangeFramePage(int pos)
        {
            // The main window takes focus off the page being left, so an edit in progress there
            // is committed first.
            DM_Messenger_Comm.Notify("Lost_Focus");

            // When the user leaves the channel page on a linked channel, the pair partner is
            // brought in line before the page changes. The Appid and Devid check skips this when
            // the channel page still holds a channel of a device that is no longer current.
            if (Current_Page_Tag == 0)
            {
                Channel_Page_ViewModel CPVM = (Channel_Page_ViewModel)chPage.DataContext;
                if (CPVM != null)
                {
                    if(CPVM.Parent_Device.Appid == Current_Dev.Appid && CPVM.Parent_Device.Devid == Current_Dev.Devid)
                    {
                        if (CPVM.Is_Link)
                        {
                            // Linked channels pair as 2n and 2n+1. For example, Channel_Local 5
                            // gives BasePos 2, MinPos 4 and MaxPos 5. Because 5 is MaxPos, channel
                            // 4's Copy_Link is called with channel 5. For Channel_Local 4 the call
                            // is made on channel 5 with channel 4.
                            int BasePos = (int)Math.Floor(CPVM.Channel_Local / 2.0d);
                            int MaxPos = BasePos * 2 + 1;
                            int MinPos = BasePos * 2;
                            if (CPVM.Channel_Local == MaxPos)
                            {
                                Current_Dev.Get_Channel_Data_By_Dev_Num(MinPos).Copy_Link(Current_Dev.Get_Channel_Data_By_Dev_Num(MaxPos));
                            }
                            else
                            {
                                Current_Dev.Get_Channel_Data_By_Dev_Num(MaxPos).Copy_Link(Current_Dev.Get_Channel_Data_By_Dev_Num(MinPos));
                            }
                        }
                    }
                }
            }
            // Current_Page_Tag changes only for button pages, so dialogs and position 10 leave it
            // naming the page last shown with a button.
            if (pos < 10)
            {
                Current_Page_Tag = pos;
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    // Every flag is cleared and only the one for pos is set, so exactly one button
                    // ends up selected. pos must be below Page_BTN_Select.Count.
                    for (int i = 0; i < Page_BTN_Select.Count; i++)
                    {
                        Page_BTN_Select[i] = false;
                    }
                    Page_BTN_Select[pos] = true;
                });
            }
               
            if(pos == 13)
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    // If the dialog is already open, this refresh is the only effect of the
                    // request.
                    PATCH_Win_ViewModel.VM.Refersh_Data(Patch_Num);
                    // The static PW field acts as the open-dialog guard. ShowDialog blocks until
                    // the window closes, and then the field is cleared so the next request builds
                    // a new window.
                    if(PATCH_Win.PW == null)
                    {
                        PATCH_Win.PW = new PATCH_Win();
                        PATCH_Win.PW.DataContext = PATCH_Win_ViewModel.VM;
                        PATCH_Win_ViewModel.VM.Refersh_Data(Patch_Num);
                        PATCH_Win.PW.ShowDialog();
                        PATCH_Win.PW = null;
                    }
                });
            }
            else if(pos == 14)
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    if(SAFE_MODE_WIN.Win == null)
                    {
                        SAFE_MODE_WIN.Win = new SAFE_MODE_WIN();
                        SAFE_MODE_WIN.Win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        // Each new safe-mode window starts at channel index 0.
                        SAFE_MODE_WIN_ViewModel.VM.Channel_Index = 0;
                        SAFE_MODE_WIN.Win.DataContext = SAFE_MODE_WIN_ViewModel.VM;
                        SAFE_MODE_WIN.Win.ShowDialog();
                        SAFE_MODE_WIN.Win = null;
                    }
                });
            }
            else if(pos == 11)
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    if (User_Layer_Setup_WIN.WIN == null)
                    {
                        User_Layer_Setup_WIN.WIN = new User_Layer_Setup_WIN();
                        User_Layer_Setup_WIN.WIN.DataContext = User_Layer_Setup_WIN_ViewModel.VM;
                        User_Layer_Setup_WIN.WIN.ShowDialog();
                        // Once the dialog has closed, the gain view re-applies its current
                        // channel-type selection.
                        GainViewModel.GVM.Type_Select_Change(GainViewModel.GVM.Select_Channel_Type);
                        User_Layer_Setup_WIN.WIN = null;
                    }
                });
            }
            else
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    // Going to a regular page closes any dialog still open and clears its static
                    // field, so the guards above allow it to be opened again.
                    if (PATCH_Win.PW != null)
                    {
                        PATCH_Win.PW.Close();
                        PATCH_Win.PW = null;
                    }
                    if (User_Layer_Setup_WIN.WIN != null)
                    {
                        User_Layer_Setup_WIN.WIN.Close();
                        User_Layer_Setup_WIN.WIN = null;
                    }
                    if (SAFE_MODE_WIN.Win != null)
                    {
                        SAFE_MODE_WIN.Win.Close();
                        SAFE_MODE_WIN.Win = null;
                    }
                });
                // The area and the visibility are both chosen from the same position, so the page
                // lands in the area that is made visible.
                ChangeContentPage(pos);
                ChangeVisual(pos);
            }
            
            
        }
        /// <summary>
        /// The page shown for each position. Positions 0, 3, 4, 5, 8 and 10 go above the fader
        /// bank (MidPage), the others fill the window (AllPage); 11, 13 and 14 are dialogs.
        /// 0 is the channel page (ChangeFramePage reads chPage for tag 0); 3 GEQ and 4 bus mixer
        /// are also the mixer's own page numbers for them; 6 is the auto-mixer, whose view model
        /// belongs to the device, so it is fetched again when the device changes
        /// (Change_Current_Dev). No page is left for 10.
        /// </summary>
        private Page GetPage(int pos)
        {
            switch (pos)
            {
                case 0: return chPage;
                case 1: return Meter_page_V1;
                case 2: return systemPage;
                case 3: return geqPage;
                case 4: return busMixerPage;
                case 5: return dcaGroupSetPage;
                case 6:
                    autoMixPage.DataContext = Current_Dev.AMPVN;
                    return autoMixPage;
                case 7: return presetPage;
                case 8: return roomPage;
                case 9: return digGainPage;
                default: return null;
            }
        }

        public void ChangeContentPage(int pos)
        {
            // GetPage can return null (10, 12 or unknown positions), and the null is stored, which
            // leaves that area empty.
            Page NP = GetPage(pos);
            switch (pos)
            {
                // This case list must stay identical to the one in ChangeVisual. Otherwise a page
                // is put into an area that is hidden.
                case 0:
                case 3:
                case 4:
                case 5:
                case 8:
                case 10:
                    MidPage = NP;
                    break;
                default:
                    AllPage = NP;
                    break;
            }
        }

        public void ChangeVisual(int pos)
        {
            // Mid positions show the mid area and the bottom area below it and hide the
            // full-window area. All other positions do the reverse.
            switch (pos)
            {
                case 0:
                case 3:
                case 4:
                case 5:
                case 8:
                case 10:
                    BotVisual = Visibility.Visible;
                    MidVisual = Visibility.Visible;
                    AllVisual = Visibility.Hidden;
                    break;
                default:
                    BotVisual = Visibility.Hidden;
                    MidVisual =  Visibility.Hidden;
                    AllVisual = Visibility.Visible;
                    break;
            }
        }



        private void Fre_Refresh(object sender, ElapsedEventArgs e)
        {
            // Stopped first, so no further Elapsed event starts while this pass runs.
            Fre_Timers.Stop();
            List<byte[]> List_BS = new List<byte[]>();
            // Take the queued reports and empty the queue under the lock the receive thread adds
            // with, so a report that arrives during this pass waits for the next one.
            List<byte[]> Queued;
            lock (Fre_Byte) { Queued = new List<byte[]>(Fre_Byte); Fre_Byte.Clear(); }
            // With nothing queued, return; the timer stays stopped until something restarts it.
            if (Queued.Count == 0) return;
            // The snapshot is walked from its end, and the first report seen for each key of byte
            // 11 (channel) and byte 12 (EQ index) is kept. For example, queued A(1,2), B(1,2),
            // C(3,0) are visited as C, B, A. C and B are kept and A is dropped.
            for (int i = 0; i < Queued.Count;i++)
            {
               
                byte[] BS = Queued[Queued.Count - 1 - i];
                bool going = true;
                for (int j = 0; j < List_BS.Count; j++)
                {
                    // The inner loop keeps going after a match; the flag only records that the key
                    // was already taken.
                    if (List_BS[j][11] == BS[11] && List_BS[j][12] == BS[12]) going = false;
                    
                }
                if (going)
                {
                    List_BS.Add(BS);
                    Console.WriteLine("長度{0}", List_BS.Count.ToString());
                }
            }

            for (int j = 0; j < List_BS.Count;j++)
            {
                // Bytes 13 and 14 form a big-endian frequency index: 0x01, 0x2C gives 1*256 + 44 =
                // 300. A report equal to the stored F_Index is skipped, so it posts no work to the
                // dispatcher.
                if (Get_Channel_Data_By_Dev_Num(List_BS[j][11]).Show_EQS[List_BS[j][12]].F_Index == List_BS[j][13]* 256 + List_BS[j][14])
                {
                    continue;
                }
                else
                {
                    Hander_Fre_Data(List_BS[j]);
                }
            }
            
        }
        private void Gain_Refresh(object sender, ElapsedEventArgs e)
        {
            Gain_Timers.Stop();
            List<byte[]> List_BS = new List<byte[]>();
            // Taken and emptied under the lock, as in Fre_Refresh.
            List<byte[]> Queued;
            lock (Gain_Byte) { Queued = new List<byte[]>(Gain_Byte); Gain_Byte.Clear(); }
            if (Queued.Count == 0) return;
            // This is the same newest-first reduction by channel and EQ index as in Fre_Refresh.
            for (int i = 0; i < Queued.Count; i++)
            {
                
                byte[] BS = Queued[Queued.Count - 1 - i];
                bool going = true;
                for (int j = 0; j < List_BS.Count; j++)
                {
                    if (List_BS[j][11] == BS[11] && List_BS[j][12] == BS[12]) going = false;
                    
                }
                if (going)
                {
                    List_BS.Add(BS);
                    Console.WriteLine("長度{0}", List_BS.Count.ToString());
                }
            }

            for (int j = 0; j < List_BS.Count; j++)
            {
                // The gain index is the single byte 13, compared with the stored G_Index.
                if (Get_Channel_Data_By_Dev_Num(List_BS[j][11]).Show_EQS[List_BS[j][12]].G_Index == List_BS[j][13])
                {
                    continue;
                }
                else
                {
                    Hander_Gain_Data(List_BS[j]);
                }
            }
        }
        /// <summary>
        /// Channel of the current device with the mixer's channel number Dev_Num.
        /// </summary>
        public Channel_Page_ViewModel Get_Channel_Data_By_Dev_Num(int Dev_Num)
        {
            return Current_Dev.Get_Channel_Data_By_Dev_Num(Dev_Num);
        }
        void Hander_Fre_Data(byte[] BS)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                // The report reads from offset 11 as channel number, EQ index, then the value. C#
                // evaluates BS[pos++] * 256 before the second BS[pos++], so byte 13 is the high
                // byte and byte 14 the low byte.
                int pos = 11;
                int DevNum = BS[pos++];
                int ChanNum = BS[pos++];
                Get_Channel_Data_By_Dev_Num(DevNum).Show_EQS[ChanNum].Set_Freq_By_Index((int)(BS[pos++] * 256) + BS[pos++]);
            });
        }
        void Hander_Gain_Data(byte[] BS)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                int pos = 11;
                int DevNum = BS[pos++];
                int ChanNum = BS[pos++];
                // A gain report carries one index byte at offset 13.
                Get_Channel_Data_By_Dev_Num(DevNum).Show_EQS[ChanNum].Set_Gain_By_Index((int)BS[pos++]);
                Console.WriteLine("EQ通道{0} 增益{1}", ChanNum.ToString(), BS[13].ToString());

            });
        }
        public void Hander_Device_Setting_Datas(byte[][] Setting_Datas)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                // Entry 0 of Setting_Datas is not read here. Each Release call reads its own
                // blocks from Data_Num and advances it by ref, so this call order must match the
                // block order of the dump. Reordering or dropping a call shifts every later
                // section onto the wrong data.
                int Data_Num = 1;
                Channel_Release_First_Path(Setting_Datas, ref Data_Num);
                Effect_Release(Setting_Datas, ref Data_Num);
                GEQ_Release(Setting_Datas, ref Data_Num);
                MuteGroup_Release(Setting_Datas, ref Data_Num);
                DCAGroup_Release(Setting_Datas, ref Data_Num);
                Patch_Release(Setting_Datas, ref Data_Num);
                Custom_Layer_Release(Setting_Datas, ref Data_Num);
                System__Release(Setting_Datas, ref Data_Num);
               
                // Dumps from Appid 114 and 127 carry two more single-channel blocks after the
                // system section.
                if (Current_Dev.Appid == 114 || Current_Dev.Appid == 127)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        Single_Channel_Release(Setting_Datas[Data_Num++]);
                    }
                }
                // With the data in place, the waiting overlay is hidden and the pages are told
                // through the messenger to reload. The DCA and mute pages are passed the group
                // each one currently shows.
                Waitting_Visibility = Visibility.Collapsed;
                Console.WriteLine("Waitting_Visibility 3 Collapsed");
                DM_Messenger_Comm.Notify("Change_Sample_Rate");
                DM_Messenger_Comm.Notify("System_Page_Refresh");
                DM_Messenger_Comm.Notify("DCA_Change_Channel", DCA_Mute_Group_Page_ViewModel.VM.Current_Num);
                DM_Messenger_Comm.Notify("Mute_Change_Group", DCA_Mute_Group_Page_ViewModel.VM.Current_Mute_Num);
                DM_Messenger_Comm.Notify("Refresh_User_Layer_Win");
                DM_Messenger_Comm.Notify("Effect_Refresh");

                // The current channel is shown again from the new data, and the gain and GEQ views
                // then refresh their derived state from it.
                Channel_Show_By_Dev_Num(Current_Device_Channel_Num);
                GainViewModel.GVM.Current_Channel_Data.Refresh_Level_BUS_Set_Visibility();
               
                GainViewModel.GVM.Current_Channel_Data.Refresh_Link_Model();
                GainViewModel.GVM.Refresh();
                GainViewModel.GVM.Current_Channel_Data.Refresh_PATCH();
                GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF_Refresh();
                GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Value_Change_Refresh();
                GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
                GainViewModel.GVM.Current_Channel_Data.Refresh_EQ_HL_ON_BTN_Visibility();
                GainViewModel.GVM.Current_Channel_Data.Refresh_HL_EQ_Visibility();

                if (Is_Connect)
                {
                    // Only the major number is checked: "V3.1" becomes "3.1", splits to "3" and
                    // parses to 3. A major part that is not an integer makes int.Parse throw
                    // inside this dispatcher action.
                    string ver = Current_Dev.VERSION.Replace("V", "");
                    string strV = ver.Split('.')[0];
                    int version = int.Parse(strV);
                    
                    // Appid 93 needs major 3 or higher and Appid 114 needs 2 or higher; other
                    // devices are not checked. When the version is too old, the user is told, the
                    // ACK timer is stopped and the TCP link is closed.
                    if (Current_Dev.Appid == 93)
                    {
                        if (version < 3)
                        {
                            MessageBox.Show("The device firmware version is too low.");
                            SD.ACK_Timer.Stop();
                            if (TCP_Comm_Client.TCPCC != null) TCP_Comm_Client.TCPCC.TCP_Close();
                        }
                    }
                    else if (Current_Dev.Appid == 114)
                    {
                        if (version < 2)
                        {
                            MessageBox.Show("The device firmware version is too low.");
                            SD.ACK_Timer.Stop();
                            if (TCP_Comm_Client.TCPCC != null) TCP_Comm_Client.TCPCC.TCP_Close();
                        }
                    }
                }

            });
        }

    }
}

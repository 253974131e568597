/*
 * Keeps the control-room page's 94 bound slots filled with the current device's channel objects,
 * and republishes the device on request. The constructor fills the slots with placeholders and
 * subscribes to two messages: "Rest_Ctrl_Room_Page" runs Refersh_Page directly, while
 * "Language_Change" first empties every slot and then runs the same refresh. Refersh_Page reads
 * MainViewModel.VM.Current_Dev and lays out, in order, its channels, its main and TBOSC channels
 * and its DCA channels, following the layout its Appid selects. It then sets Ctrl_Room and
 * Ctrl_Room_Another and raises a change for MVM, so bindings that go through it read the device
 * again.
 */
using Dm48.Bean;
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class;
using NAudio.CoreAudioApi;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Dm48.ViewModel
{
    public class Ctrl_Room_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// MVM always reads the shared MainViewModel.VM, and the setter discards its value;
        /// Refresh_Ctrl_Room raises the change for it.
        /// </summary>
        public MainViewModel MVM { get { return MainViewModel.VM; } set { } }

        public ObservableCollection<Object> Channel_DataContents { get { return _Channel_DataContents; } set { _Channel_DataContents=value; OnPropertyChanged("Channel_DataContents"); } }
        private ObservableCollection<Object> _Channel_DataContents = new ObservableCollection<object>();



        public Object Ctrl_Room_Another { get { return _Ctrl_Room_Another; }set { _Ctrl_Room_Another=value;OnPropertyChanged("Ctrl_Room_Another"); } }
        public Object Ctrl_Room { get { return _Ctrl_Room; } set { _Ctrl_Room=value;OnPropertyChanged("Ctrl_Room"); } }
        private Object _Ctrl_Room = new Object();
        private Object _Ctrl_Room_Another = new Object();
        /// <summary>
        /// Ctrl_Room_VM
        /// </summary>
        public Ctrl_Room_ViewModel()
        {
           // 94 slots is the Appid 50 layout: 76 channels, main, TBOSC and 16 DCA channels (76 + 2
           // + 16). Refersh_Page writes by index, so the slots must exist before it runs.
           for(int i=0;i< 94; i++)
            {
                _Channel_DataContents.Add(new Object());
            }
            Messenger.DM_Messenger_Comm.Register("Rest_Ctrl_Room_Page", Refersh_Page);
            Messenger.Messenger_Comm.Register("Language_Change", Language_Change);
        }
        private void Language_Change()
        {
            // Each slot is set to null before the refresh, so every slot is replaced twice and
            // bound items see a change even when the same channel object is put back.
            for (int i = 0; i < Channel_DataContents.Count; i++)
                      Channel_DataContents[i] = null;
      Refersh_Page();
        }

        public static Ctrl_Room_ViewModel CRVM = new Ctrl_Room_ViewModel();
        /// <summary>
        /// 轉發屬性
        /// </summary>
        public void Refresh_Ctrl_Room()
        {
            OnPropertyChanged("MVM");
        }

  
        /// <summary>
        /// 刷新頁面
        /// </summary>
        private void Refersh_Page()
        {
            
                    Dispatcher_BeginInvoke.Make_Action(() =>
                    {
                        if (MVM.Current_Dev.Appid == 50)
                        {
                            int k = 0;
                            // Only the first 76 device channels are kept, so after this loop k is
                            // 76 when the device has at least that many. Main and TBOSC then take
                            // slots 76 and 77, and the 16 DCA channels take 78 to 93.
                            for (int i = 0; i < MVM.Current_Dev.Channel_DataS.Length; i++)
                            {
                                if (i < 76)
                                    this.Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i));
                            }
                            {
                                Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.Main_Channel_Num));
                                Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.TBOSC_Channel_Num));
                                for (int j = 0; j < 16; j++)
                                {
                                    Channel_DataContents[k++] = (MVM.Current_Dev.DCA_Channel_DataS[j]);
                                }
                            }
                            this.Ctrl_Room = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.TBOSC_Channel_Num);
                            this.Ctrl_Room_Another = MVM.Current_Dev;
                        }
                        else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94||MVM.Current_Dev.Appid==114||MVM.Current_Dev.Appid==127)
                        {
                            int k = 0;
                            // The last len device channels are not listed: 2 for Appid 93 and 94,
                            // 4 for 114 and 127. Slots past the final k keep their earlier
                            // content.
                            int len=2;
                            if (MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127) len = 4;
                            for (int i = 0; i < MVM.Current_Dev.Channel_DataS.Length-len; i++)
                            {
                                this.Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i));
                            }
                            {
                                Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.Main_Channel_Num));
                                Channel_DataContents[k++] = (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.TBOSC_Channel_Num));
                                for (int j = 0; j < MVM.Current_Dev.DCA_Channel_DataS.Length; j++)
                                {
                                    Channel_DataContents[k++] = (MVM.Current_Dev.DCA_Channel_DataS[j]);
                                }
                            }
                            // Here the featured channel is device channel 0, whereas the Appid 50
                            // branch uses the TBOSC channel.
                            this.Ctrl_Room = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(0);
                            this.Ctrl_Room_Another = MVM.Current_Dev;
                        }
                        // Runs for every Appid, including ones neither branch handles, where the
                        // slots are left as they were.
                        Refresh_Ctrl_Room();
                    });
                        }
    }
}

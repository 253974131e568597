/*
 * Keeps the 80 meter slots that the meter views bind to. It fills each slot with one of the
 * current device's channel objects, with the device itself, or with null, and it routes incoming
 * meter frames into those objects. On a messenger signal, Rest_Meter_Page picks a slot layout by
 * Appid and sampling rate, then builds Meter_Channel_DataContents from Meter_DataContents.
 * Meter_Release reads frame bytes into each channel's meter properties and into the device's extra
 * meters. Both do their work through Dispatcher_BeginInvoke, and every slot write goes by index,
 * so the 80 entries that the constructor adds must exist first.
 */
using Dm48.Bean;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.ObjectModel;

namespace Dm48.ViewModel
{
    public class Meter_Page_ViewModel_V1 : Ctrl_PropertyChanged
    {

        /// <summary>
        /// Reads through to the shared MainViewModel, so Current_Dev is whichever device is current
        /// at the moment of each call.
        /// </summary>
        public MainViewModel MVM
        {
            get { return MainViewModel.VM; }
            set { }
        }

        public ObservableCollection<object> Meter_DataContents
        {
            get
            {
                return _Meter_DataContents;
            }
            set
            {
                _Meter_DataContents = value;
                OnPropertyChanged("Meter_DataContents");
            }
        }
        public object Btn_DataContext
        {
            get
            {
                return _Btn_DataContext;
            }
            set
            {
                _Btn_DataContext = value;
                OnPropertyChanged("Btn_DataContext");
            }
        }
        public object _Btn_DataContext = new object();
        private ObservableCollection<object> _Meter_DataContents=new ObservableCollection<object>();
        /// <summary>
        /// The old meter page (MeterPage): 0-67 as Meter_DataContents, 68-71 the device (TB, OSC,
        /// L, R), 72-79 the matrix entries 70-77 of Meter_DataContents.
        /// </summary>
        public ObservableCollection<object> Meter_Channel_DataContents { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Creating this static instance runs the constructor, which registers the relayout handler
        /// with the messengers.
        /// </summary>
        public static Meter_Page_ViewModel_V1 VM = new Meter_Page_ViewModel_V1();
        public Meter_Page_ViewModel_V1()
        {
            // Both collections get 80 placeholders because every later write replaces an entry by
            // index; with fewer entries, the writes up to index 79 would throw.
            for (int i = 0; i < 80; i++)
            {
                _Meter_DataContents.Add(new object());
                Meter_Channel_DataContents.Add(new object());
            }
            // The same handler answers the page-reset message on both messengers, so either one
            // can trigger a relayout.
            DM_Messenger_Comm.Register("Rest_Meter_Page_V1", Rest_Meter_Page);
            Messenger_Comm.Register("Rest_Meter_Page_V1", Rest_Meter_Page);
            // The settings were read (or the rate changed): FX meters follow SAMPLING_RATE.
            DM_Messenger_Comm.Register("Change_Sample_Rate", Rest_Meter_Page);
        }

        private void Change_Sample_Rate()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
               // At SAMPLING_RATE 0 every FX channel keeps its slot; at any other rate, an FX
               // channel whose Channel_Type_Num is above 2 leaves its slot null.
               if(MVM.Current_Dev.SAMPLING_RATE==0)
                {
                    int I = 0;
                    for (int i = 0; i < 68; i++)
                    {
                        Meter_DataContents[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        I++;
                    }
                    Meter_DataContents[I++] = MVM.Current_Dev;
                    Meter_DataContents[I++]=MVM.Current_Dev;
                    for(int i=68; i<76; i++)
                    {
                            Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                    }
                    Meter_DataContents[I++] =MVM.Current_Dev;
                    Meter_DataContents[I++] =MVM.Current_Dev;

                    Btn_DataContext = MVM.Current_Dev;
                }
               else
                {
                    int I = 0;
                    for (int i = 0; i < 68; i++)
                    {
                        Meter_DataContents[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        if (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).CT == Dm48.Bean.Channel_Type.FX)
                        {
                            if (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Type_Num > 2)
                            {
                                // A null slot leaves that meter with no data context.
                                Meter_DataContents[i] = null;
                            }
                        }
                        I++;
                    }
                    Meter_DataContents[I++] = MVM.Current_Dev;
                    Meter_DataContents[I++] = MVM.Current_Dev;
                    for (int i = 68; i < 76; i++)
                    {
                        Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        if (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).CT == Dm48.Bean.Channel_Type.FX)
                        {
                            if (MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Type_Num > 2)
                            {
                                Meter_DataContents[I - 1] = null;
                            }
                        }
                    }
                    Meter_DataContents[I++] = MVM.Current_Dev;
                    Meter_DataContents[I++] = MVM.Current_Dev;

                    Btn_DataContext = MVM.Current_Dev;
                }
            }
        }

        public void Refresh_Ctrl_Room()
        {
            OnPropertyChanged("MVM");
            OnPropertyChanged("Meter_DataContents");
        }


        private void Rest_Meter_Page()
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                // For any other Appid, the layout below spreads 40 channels over the same 80 slots
                // and pads the unused slots with null.
                if (MVM.Current_Dev.Appid == 50)
                {
                    Change_Sample_Rate();
                }
                else
                {
                    int I = 0;
                    // Slots 0-47 take channels 0-23, followed by 24 nulls.
                    for (int i = 0; i < 48; i++)
                    {
                        if (i < 24)
                        {
                            Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        }
                        else
                        {
                            Meter_DataContents[I++] = null;
                        }
                    }
                    // Slots 48-63 take channels 26-33 (i + 26), followed by 8 nulls.
                    for (int i = 0; i < 16; i++)
                    {
                        if (i < 8)
                        {
                            Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i + 24 + 2);
                        }
                        else
                        {
                            Meter_DataContents[I++] = null;
                        }
                    }
                    // Slots 64-67 take channels 24 and 25, followed by 2 nulls.
                    for (int i = 0; i < 4; i++)
                    {
                        if (i < 2)
                        {
                            Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i + 24);
                        }
                        else
                        {
                            Meter_DataContents[I++] = null;
                        }
                    }

                    Meter_DataContents[I++] = MVM.Current_Dev;
                    Meter_DataContents[I++] = MVM.Current_Dev;
                    for (int i = 0; i < 8; i++)
                    {
                        if (i < 6)
                        {
                            Meter_DataContents[I++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i + 24 + 2 + 8);
                        }
                        else
                        {
                            Meter_DataContents[I++] = null;
                        }
                    }

                    Meter_DataContents[I++] = MVM.Current_Dev;
                    Meter_DataContents[I++] = MVM.Current_Dev;

                    Btn_DataContext = MVM.Current_Dev;
                }

                // Runs after either layout, so it reads the slots just written; i - 2 makes slot
                // 72 take Meter_DataContents[70].
                for (int i = 0; i < 80; i++)
                {
                    Meter_Channel_DataContents[i] = i < 68 ? Meter_DataContents[i] : i < 72 ? MVM.Current_Dev : Meter_DataContents[i - 2];
                }

                // Raises change for MVM and Meter_DataContents so bindings re-read them after the
                // relayout.
                Refresh_Ctrl_Room();
            });
        }

        /// <summary>
        /// A CMD_METER frame (layout at Send_Datas.CMD_METER): levels, gain reduction and gate of
        /// each device channel, then the device-level meters.
        /// </summary>
        public void Meter_Release(byte[] BS)
        {
            // The frame is parsed on the dispatcher after this method returns; the lambda keeps
            // the same array, so any change made to BS before then is what gets read.
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                Device D = MVM.Current_Dev;
                // The byte at Payload_Index is the channel count n; after it, each channel takes 3
                // bytes: level, gain reduction and gate flag.
                int n = BS[Send_Datas.Payload_Index];
                int Index = Send_Datas.Payload_Index + 1;
                // Stops after n channels, or when a triple would reach the last byte of BS, so a
                // short frame fills only the channels it carries. With n = 2, the device part
                // starts at Payload_Index + 7.
                for (int ch = 0; ch < n && Index + 2 < BS.Length - 1; ch++, Index += 3)
                {
                    Channel_Page_ViewModel C = D.Get_Channel_Data_By_Dev_Num(ch);
                    // A channel number with no object is skipped, but Index still moves on by 3,
                    // which keeps later channels aligned.
                    if (C == null) continue;
                    C.Channel_Meter = C.Channel_Meter1 = BS[Index];
                    C.Channel_GRMeter = BS[Index + 1];
                    C.Is_GATE_B_ON = BS[Index + 2] != 0;
                }
                // The device part needs 8 more bytes before the last byte; without them, the
                // channel meters set above stay and the device meters are left unchanged.
                if (Index + 8 > BS.Length - 1) return;
                for (int i = 0; i < 4; i++) D.Another_Meter[i] = BS[Index++];
                for (int i = 0; i < 2; i++) D.GR_Another_Meter[i] = BS[Index++];
                for (int i = 0; i < 2; i++) D.MainLR_Gate_On[i] = BS[Index++] != 0;
                // The faders of the TB/OSC strip (TB, OSC) and the main strip (L, R) show the device part.
                D.TB_CPV.Channel_Meter = D.Another_Meter[0];
                D.TB_CPV.Channel_Meter1 = D.Another_Meter[1];
                D.Main_CPV.Channel_Meter = D.Another_Meter[2];
                D.Main_CPV.Channel_Meter1 = D.Another_Meter[3];
                // The main strip shows the larger of the two gain-reduction values; for example,
                // 12 and 30 give 30.
                D.Main_CPV.Channel_GRMeter = System.Math.Max(D.GR_Another_Meter[0], D.GR_Another_Meter[1]);
            });
        }
    }
}

/*
 * Backs the graphic-EQ page. It exposes the selected GEQ slot, the output that slot is assigned to
 * and that slot's band gains for binding, and it drives a real-time analyser from the sound card.
 * Audio captured by WaveIn is mixed to mono, run through NAudio's FFT and queued in LLP on the
 * capture thread. A 150 ms timer then pushes only the newest frame into RTA_Data on the
 * dispatcher. Selecting a slot copies gains to its paired slot when the pair is linked, rebinds
 * the gain view and sends channel and page messages to the device. Messenger events reset the page
 * or swap the slot labels when the device type or sample rate changes.
 */
using Dm48.Bean;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using NAudio.Wave;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.Windows.Controls;
using User_Ctrl;

namespace Dm48.ViewModel
{
    public class GEQ_Page_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Shared instance used by other code; building it registers the messenger handlers and
        /// creates the WaveIn capture device.
        /// </summary>
        public static GEQ_Page_ViewModel GEQPVM = new GEQ_Page_ViewModel();

        /// <summary>
        /// Set to the current device by Rest_GEQ_Page.
        /// </summary>
        public object Current_Device_DataContext
        {
            get { return _Current_Device_DataContext; }
            set
            {
                _Current_Device_DataContext = value;
                OnPropertyChanged("Current_Device_DataContext");
            }
        }
        /// <summary>
        /// Builds the label of the output feeding each GEQ slot and returns the one at the selected
        /// index. Each OUTPUT_GEQx_y code assigns a pair of slots to a pair of outputs, so slots
        /// i*2 and i*2+1 get consecutive odd and even numbers.
        /// </summary>
        public string GEQ_Assign
        {
            get
            {
                
                string r = "";
                // Appid 50 has eight slots built from four pair codes: below 8 is a bus pair, 8 to
                // 11 a matrix pair, and 12 and above the main pair. For example, code 3 gives
                // BUS7/BUS8 and code 9 gives MTX3/MTX4.
                if (MVM.Current_Dev.Appid == 50)
                {
                    // 8舞台
                    string[] stage_STR = new string[8];
                    int[] stage_Int = new int[] { MVM.Current_Dev.OUTPUT_GEQ1_2, MVM.Current_Dev.OUTPUT_GEQ3_4, MVM.Current_Dev.OUTPUT_GEQ5_6, MVM.Current_Dev.OUTPUT_GEQ7_8 };
                    for (int i = 0; i < stage_Int.Length; i++)
                    {
                        if (stage_Int[i] < 8)
                        {
                            stage_STR[i * 2] = "BUS" + ((stage_Int[i] * 2) + 1).ToString();
                            stage_STR[i * 2 + 1] = "BUS" + ((stage_Int[i] * 2) + 2).ToString();
                        }
                        else if (stage_Int[i] < 12)
                        {
                            stage_STR[i * 2] = "MTX" + (((stage_Int[i] - 8) * 2) + 1).ToString();
                            stage_STR[i * 2 + 1] = "MTX" + (((stage_Int[i] - 8) * 2) + 2).ToString();
                        }
                        else
                        {
                            stage_STR[i * 2] = "MAIN-L";
                            stage_STR[i * 2 + 1] = "MAIN-R";
                        }
                    }
                    r = stage_STR[_GEQ_Select_Index];

                }
                else
                {
                    // 4舞台

                    string[] stage_STR = new string[4];
                    // Other devices have four slots built from two pair codes, with a different
                    // order: below 4 is a bus pair, 4 is main, and 5 and above is a matrix pair,
                    // so code 6 gives MTX3/MTX4.
                    if (MVM.Current_Dev.OUTPUT_GEQ1_2 < 4)
                    {
                        stage_STR[0] = "BUS" + ((MVM.Current_Dev.OUTPUT_GEQ1_2 * 2) + 1).ToString();
                        stage_STR[1] = "BUS" + ((MVM.Current_Dev.OUTPUT_GEQ1_2 * 2) + 2).ToString();
                    }
                    else if (MVM.Current_Dev.OUTPUT_GEQ1_2 < 5)
                    {
                        stage_STR[0] = "MAIN-L";
                        stage_STR[1] = "MAIN-R";
                    }
                    else
                    {
                        stage_STR[0] = "MTX" + (((MVM.Current_Dev.OUTPUT_GEQ1_2 - 5) * 2) + 1).ToString();
                        stage_STR[1] = "MTX" + (((MVM.Current_Dev.OUTPUT_GEQ1_2 - 5) * 2) + 2).ToString();
                    }
                    
                    if (MVM.Current_Dev.OUTPUT_GEQ3_4 < 4)
                    {
                        stage_STR[2] = "BUS" + ((MVM.Current_Dev.OUTPUT_GEQ3_4 * 2) + 1).ToString();
                        stage_STR[3] = "BUS" + ((MVM.Current_Dev.OUTPUT_GEQ3_4 * 2) + 2).ToString();
                    }
                    else if (MVM.Current_Dev.OUTPUT_GEQ3_4 < 5)
                    {
                        stage_STR[2] = "MAIN-L";
                        stage_STR[3] = "MAIN-R";
                    }
                    else
                    {
                        stage_STR[2] = "MTX" + (((MVM.Current_Dev.OUTPUT_GEQ3_4 - 5) * 2) + 1).ToString();
                        stage_STR[3] = "MTX" + (((MVM.Current_Dev.OUTPUT_GEQ3_4 - 5) * 2) + 2).ToString();
                    }
                    
                    r = stage_STR[_GEQ_Select_Index] ;
                }
                return r;
            }
            // The setter ignores the value and only raises a change notification, so any
            // assignment makes bindings re-read the computed label.
            set
            {
                OnPropertyChanged("GEQ_Assign");
            }
        }
        /// <summary>
        /// Uses the same slot-to-output mapping as GEQ_Assign. It yields the device's local channel
        /// number for the bus or matrix, looked up by type and 1-based number, or Main_Channel_Num
        /// for the main pair. GEQ_Select_Value_Change sends this value to the device.
        /// </summary>
        public int GEQ_Assign_Num {
            get
            {
                int r = 0;
                if (MVM.Current_Dev.Appid == 50)
                {
                    // 8舞台
                    int[] stage = new int[8];
                    int[] stage_Int = new int[] {MVM.Current_Dev.OUTPUT_GEQ1_2, MVM.Current_Dev.OUTPUT_GEQ3_4, MVM.Current_Dev.OUTPUT_GEQ5_6, MVM.Current_Dev.OUTPUT_GEQ7_8 };
                    for (int i = 0; i < stage_Int.Length; i++)
                    {
                        if (stage_Int[i] < 8)
                        {
                            stage[i*2] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, ((stage_Int[i] * 2) + 1)).Channel_Local;
                            stage[i*2 + 1] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, (stage_Int[i] * 2) + 2).Channel_Local;
                        }
                        else if (stage_Int[i] < 12)
                        {
                            stage[i * 2] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX, (((stage_Int[i] - 8) * 2) + 1)).Channel_Local;
                            stage[i * 2 + 1] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX,(((stage_Int[i] - 8) * 2) + 2)).Channel_Local;
                        }
                        else
                        {
                            // Both sides of the main pair map to the single Main_Channel_Num.
                            stage[i * 2] = MVM.Current_Dev.Main_Channel_Num;
                            stage[i * 2 + 1] = MVM.Current_Dev.Main_Channel_Num;
                        }
                    }
                    r = stage[ _GEQ_Select_Index];
                }
                else
                {
                    // 4舞台
                    int[] stage = new int[4];
                    // As in GEQ_Assign, below 4 are buses, 4 is main, and 5 and above are
                    // matrices.
                    if (MVM.Current_Dev.OUTPUT_GEQ1_2 < 4)
                    {
                        stage[0] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, ((MVM.Current_Dev.OUTPUT_GEQ1_2 * 2) + 1)).Channel_Local;
                        stage[1] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, (MVM.Current_Dev.OUTPUT_GEQ1_2 * 2) + 2).Channel_Local;
                    }
                    else if (MVM.Current_Dev.OUTPUT_GEQ1_2 < 5)
                    {
                        stage[0] = MVM.Current_Dev.Main_Channel_Num;
                        stage[1] = MVM.Current_Dev.Main_Channel_Num;
                    }
                    else
                    {
                        stage[0] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX, (((MVM.Current_Dev.OUTPUT_GEQ1_2 - 5) * 2) + 1)).Channel_Local;
                        stage[1] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX, (((MVM.Current_Dev.OUTPUT_GEQ1_2 - 5) * 2) + 2)).Channel_Local;
                    }
                    if (MVM.Current_Dev.OUTPUT_GEQ3_4 < 4)
                    {
                        stage[2] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, ((MVM.Current_Dev.OUTPUT_GEQ3_4 * 2) + 1)).Channel_Local;
                        stage[3] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.BUS, (MVM.Current_Dev.OUTPUT_GEQ3_4 * 2) + 2).Channel_Local;
                    }
                    else if (MVM.Current_Dev.OUTPUT_GEQ3_4 < 5)
                    {
                        stage[2] = MVM.Current_Dev.Main_Channel_Num;
                        stage[3] = MVM.Current_Dev.Main_Channel_Num;
                    }
                    else
                    {
                        stage[2] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX, (((MVM.Current_Dev.OUTPUT_GEQ3_4 - 5) * 2) + 1)).Channel_Local;
                        stage[3] = MVM.Current_Dev.Get_Channel_By_ChannelType_Num(Channel_Type.MTX, (((MVM.Current_Dev.OUTPUT_GEQ3_4 - 5) * 2) + 2)).Channel_Local;
                    }
                    r = stage[_GEQ_Select_Index];
                }
                return r;
            }
        }
        /// <summary>
        /// Only stores the flag; starting or stopping capture happens in RTA_ON_OFF_Refresh. The
        /// setter also asks the gain page's current channel to refresh its RTA state.
        /// </summary>
        public bool RTA_ON_OFF
        {
            get { return _RTA_ON_OFF; }
            set
            {
                _RTA_ON_OFF = value;
                OnPropertyChanged("RTA_ON_OFF");
                GainViewModel.GVM.Current_Channel_Data.Refresh_RTA_ON();
            }
        }
        /// <summary>
        /// Read by the display timer and by the RTA and Hold handlers to decide whether RTA_Data is
        /// left frozen or blanked.
        /// </summary>
        public bool Hold_ON_OFF
        {
            get { return _Hold_ON_OFF; }
            set
            {
                _Hold_ON_OFF = value;
                OnPropertyChanged("Hold_ON_OFF");
            }
        }

        /// <summary>
        /// Every device lookup goes through MVM.Current_Dev at call time, so results follow
        /// whichever device is current.
        /// </summary>
        private MainViewModel MVM { get { return MainViewModel.VM; } }
        private object _Current_Device_DataContext = new object();
        private bool _RTA_ON_OFF = false;
        private bool _Hold_ON_OFF = false;
        
        public ObservableCollection<string> GEQ_Select_Items
        {
            get { return _GEQ_Select_Items; }
            set
            {
                _GEQ_Select_Items = value;
                OnPropertyChanged("GEQ_Select_Items");
            }
        }
        /// <summary>
        /// Spectrum shown by the analyser. The timer replaces it with a whole new collection rather
        /// than editing it, and each assignment also asks the gain page's current channel to
        /// refresh its RTA data.
        /// </summary>
        public ObservableCollection<double> RTA_Data
        {
            get { return _RTA_Data; }
            set
            {
                _RTA_Data = value;
                OnPropertyChanged("RTA_Data");
                GainViewModel.GVM.Current_Channel_Data.Refresh_RTA_Data();
            }
        }
        public object GEQ_Gain_DataContext
        {
            get { return _GEQ_Gain_DataContext; }
            set
            {
                _GEQ_Gain_DataContext = value;
                OnPropertyChanged("GEQ_Gain_DataContext");
            }
        }
        /// <summary>
        /// Band gains of the selected slot, read live from GPVMs[Data_Num]. The setter discards the
        /// value and only notifies; the other methods raise this notification after rebinding or
        /// replacing the gains.
        /// </summary>
        public ObservableCollection<int> Gain_FFT
        {
            get { return MVM.Current_Dev.GPVMs[Data_Num].Gain_Num; }
            set
            {
                OnPropertyChanged("Gain_FFT");
            }
        }
        /// <summary>
        /// Changing the index also announces GEQ_Assign, because that label is computed from the
        /// index.
        /// </summary>
        public int GEQ_Select_Index
        {
            get { return _GEQ_Select_Index; }
            set
            {
                _GEQ_Select_Index = value;
                OnPropertyChanged("GEQ_Assign");
                OnPropertyChanged("GEQ_Select_Index");
                
            }
        }
        private int _GEQ_Select_Index = 0;

        /// <summary>
        /// Same value as GEQ_Select_Index, used as the index into GPVMs.
        /// </summary>
        public int Data_Num
        {
            get { return _GEQ_Select_Index; }
        }



        private object _GEQ_Gain_DataContext = new object();
        private ObservableCollection<double> _RTA_Data = new ObservableCollection<double>();
        /// <summary>
        /// Starts with the default labels; Change_Sample_Rate swaps in other label sets.
        /// </summary>
        private ObservableCollection<string> _GEQ_Select_Items = Const_P.GEQ_Selects_STR;
        public WaveIn waveSource = null;
        private System.Threading.Tasks.Task T;
        /// <summary>
        /// Holds frames from the capture callback until the display timer takes them. All access is
        /// under lock (LLP) because the callback, the timer and the dispatcher run on different
        /// threads.
        /// </summary>
        private List<ObservableCollection<double>> LLP = new List<ObservableCollection<double>>();
        private Timer Show_RTA_T = new Timer(150);
        /// <summary>
        /// Filled with 4096 zeros and used to blank the display when the analyser stops or Hold is
        /// released.
        /// </summary>
        private ObservableCollection<double> Rest_LP = new ObservableCollection<double>();
        public GEQ_Page_ViewModel() 
        {
            DM_Messenger_Comm.Register("Rest_GEQ_Page", Rest_GEQ_Page);
            DM_Messenger_Comm.Register("Audio_Geq_Items_Refresh", () => OnPropertyChanged("GEQ_Assign"));
            // Both sample-rate and device-type changes reselect the slot labels through
            // Change_Sample_Rate.
            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Change_Sample_Rate);
            waveSource = new WaveIn();
            // waveSource_DataAvailable depends on this 16-bit stereo layout: it reads two bytes
            // per sample and splits alternate samples into two channels.
            waveSource.WaveFormat = new WaveFormat(44100, 16, 2); // 16-bit PCM
            waveSource.DataAvailable += waveSource_DataAvailable;
            for (int i = 0; i < 4096; i++)
            {
                Rest_LP.Add(0);
            }
            
            Show_RTA_T.Elapsed += (s,e) => 
            {
                // While Hold is on, the last frame shown stays frozen and new frames are discarded
                // until Hold is released.
                if (Hold_ON_OFF) { lock (LLP) LLP.Clear(); return; }
                // Only the newest queued frame is shown and the rest are dropped. At most one
                // update reaches the UI every 150 ms, however many buffers arrived.
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    

                    lock (LLP)
                    {
                        if (LLP.Count > 0)
                        {
                            RTA_Data = LLP[LLP.Count - 1];
                        }
                        LLP.Clear();
                    }
                });
            };
        }

        
        /// <summary>
        /// Turns one capture buffer into a magnitude spectrum and queues it for the display timer.
        /// </summary>
        void waveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            // Reads each pair of bytes as one 16-bit sample; the integer division leaves out an
            // odd trailing byte.
            var validSamples = Enumerable.Range(0, e.BytesRecorded / 2).Select(i => BitConverter.ToInt16(e.Buffer, i * 2)).ToArray();

            float[] AllSamples = new float[validSamples.Length];
            for (int i = 0; i < validSamples.Length; i++)
            {
                AllSamples[i] = validSamples[i];
            }
            // Returns here, so nothing is queued for an empty buffer.
            if (AllSamples.Length == 0) return;
            // Calculate the average sample for each combined sample index of the stereo samples
            float[][] Channel_Samples =
             Enumerable.Range(0, 2).Select(channel =>
                        Enumerable.Range(0, AllSamples.Length / 2).Select(i => AllSamples[channel + i * 2]).ToArray())
                      .ToArray();
            // Averages left and right of each frame into one mono sample; for example, 100 and 300
            // give 200.
            var samples = Enumerable.Range(0, AllSamples.Length / 2).Select(index =>
                                    Enumerable.Range(0, 2).Select(channel => Channel_Samples[channel][index]).Average())
                             .ToArray();


            // Pads to the next power of two for the FFT: 4410 frames gives log2 of about 12.1, so
            // n is 13 and there are 8192 points. n is also passed to the FFT as its exponent.
            float n = (float)Math.Ceiling(Math.Log(samples.Length, 2));
            var paddedAudio = new float[(int)Math.Pow(2, n)];
            Array.Copy(samples, paddedAudio, samples.Length);

            var complex = paddedAudio.Select(v => new NAudio.Dsp.Complex { X = v }).ToArray();
            NAudio.Dsp.FastFourierTransform.FFT(false, (int)n, complex);

            // Keeps the first half of the bins as magnitudes, scaled by 0.005 below. For 8192
            // points that is 4096 values, the same length as Rest_LP.
            var half = complex.Take(complex.Length / 2).ToArray();
            var y = half.Select(v => Math.Sqrt((v.X * v.X) + (v.Y * v.Y))).ToArray();
            int hz = 940 / (waveSource.WaveFormat.SampleRate / paddedAudio.Length);

            
            var dd = new ObservableCollection<double>();
            for (int i = 0; i < y.Length; i++)
            {
                dd.Add(y[i] * 0.005);
            }

            // Queued under the lock it shares with the timer.
            lock (LLP) LLP.Add(dd);
        }
        /// <summary>
        /// Chooses the slot label set from the device type and from whether SAMPLING_RATE is 0;
        /// Appids not listed here keep the current labels.
        /// </summary>
        private void Change_Sample_Rate()
        {
            if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    GEQ_Select_Items = Const_P.DM24_12_GEQ_Selects_STR;
                }
                else
                {
                    GEQ_Select_Items = Const_P.DM24_12_GEQ_Selects_STR_96K;
                }
            }
            else if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    GEQ_Select_Items = Const_P.GEQ_Selects_STR;
                }
                else
                {
                    GEQ_Select_Items = Const_P.GEQ_Selects_STR_96K;
                }
            }
            // If the index has become -1, the page is reset to slot 0.
            if (GEQ_Select_Index == -1) Rest_GEQ_Page();
        }
        public void Rest_GEQ_Page()
        {
            // Runs on the dispatcher. It selects slot 0, binds the gain view to that slot and the
            // device view to the current device, then announces the gains and the assigned label.
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                GEQ_Select_Index = 0;
                // Data_Num reads the index just set, so this binds GPVMs[0].
                GEQ_Gain_DataContext = MVM.Current_Dev.GPVMs[Data_Num];
                Current_Device_DataContext = MVM.Current_Dev;
                OnPropertyChanged("Gain_FFT");
                OnPropertyChanged("GEQ_Assign");
            });
        }
        /// <summary>
        /// After confirmation, a connected device is sent the flat command. Offline, every band of
        /// the selected slot is set to 30 locally by replacing its gain collection, and Gain_FFT is
        /// announced so the sliders re-read it.
        /// </summary>
        public void Flat_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("Are you sure flat this channel GEQ?", "WARNING", System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {
                if (MainViewModel.Is_Connect)
                {
                    Send_Datas.SD.Send_GEQ_Falt();
                }
                else
                {
                    ObservableCollection<int> old_collection = new ObservableCollection<int>();
                    for (int i =0;i< MVM.Current_Dev.GPVMs[Data_Num].Gain_Num.Count; i++)
                    {
                        old_collection.Add(30);
                    }
                    MVM.Current_Dev.GPVMs[Data_Num].Gain_Num = old_collection;
                    OnPropertyChanged("Gain_FFT");
                }
            }
        }
        public void RTA_ON_OFF_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Copies the button's Send_Bool into Is_Press before refreshing capture.
            Button_bool o = (Button_bool)sender;
            o.Is_Press = o.Send_Bool;
            RTA_ON_OFF_Refresh();
        }
        public void RTA_ON_OFF_Refresh()
        {
            // Starts a background task only when no earlier one is still running. The task reads
            // RTA_ON_OFF after its 100 ms wait, so it acts on the latest value even if the flag
            // changed during the wait.
            if (T == null || T.IsCompleted)
            {
                T = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(100);
                    try
                    {
                        if (RTA_ON_OFF)
                        {
                            waveSource.StartRecording();
                            Show_RTA_T.Start();
                        }
                        else
                        {
                            waveSource.StopRecording();
                            Show_RTA_T.Stop();
                            // Stopping blanks the display unless Hold is keeping the last frame.
                            if (!Hold_ON_OFF) RTA_Data = Rest_LP;
                        }
                    }
                    catch (Exception) { }

                });
            }
        }
        public void Hold_ON_OFF_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button_bool o = (Button_bool)sender;
            o.Is_Press = o.Send_Bool;
            // When Hold_ON_OFF reads false here, the display is blanked with zeros; otherwise the
            // current frame stays as it is.
            if(!Hold_ON_OFF) RTA_Data = Rest_LP;
        }
        /// <summary>
        /// Handles a slot selection; the sender's Send_Num carries the new index and is read
        /// through dynamic.
        /// </summary>
        public void GEQ_Select_Value_Change(object sender, System.Windows.RoutedEventArgs e)
        {
            object select_item = sender;
            int index_old = GEQ_Select_Index;
            GEQ_Select_Index = (int)((dynamic)select_item).Send_Num;

   
            // Finds the other slot in the old slot's pair. Index 5 is in pair 2, whose slots are 4
            // and 5, so its partner is 4; index 4 gives 5.
            int G_Ch = (int)Math.Floor((double)index_old / 2);
            int G_Ch_Odd = (G_Ch * 2) + 1;
            int G_Ch_Doub = G_Ch * 2;
            int GEQ_Index_Update = (G_Ch_Odd == index_old) ? G_Ch_Doub : G_Ch_Odd;


            // When the pair's flag in System_GEQ_Collection_Main is set, the old slot's gains are
            // copied band by band into its partner so both sides match. This happens before the
            // view is rebound to the new slot.
            if (MVM.Current_Dev.System_GEQ_Collection_Main[(int)Math.Floor((double)index_old / 2)])
            {
                for (int i = 0; i < MVM.Current_Dev.GPVMs[index_old].Gain_Num.Count; i++)
                    MVM.Current_Dev.GPVMs[GEQ_Index_Update].Gain_Num[i] = MVM.Current_Dev.GPVMs[index_old].Gain_Num[i];
            }
            GEQ_Gain_DataContext = MVM.Current_Dev.GPVMs[Data_Num];
            OnPropertyChanged("Gain_FFT");

            // Both values are read after the index change, so the device is told the channel and
            // index of the newly selected slot.
            int Assign_Num = GEQ_Assign_Num;
            int Select_Index = GEQ_Select_Index;

            // The channel change is sent first, followed by the page change for page 3 with the
            // new slot index.
            Send_Datas.SD.Send_Bytes_Change_Channel(Assign_Num);
            Send_Datas.SD.Send_Bytes_Change_Page(3, Select_Index, 0);
        }
        /// <summary>
        /// Rebinds the gain view and the label to the current slot without changing the index or
        /// sending anything to the device.
        /// </summary>
        public void GEQ_Select_Value_Change_Refresh()
        {
            GEQ_Gain_DataContext = MVM.Current_Dev.GPVMs[Data_Num];
            OnPropertyChanged("Gain_FFT");
            OnPropertyChanged("GEQ_Assign");
        }
    }
}

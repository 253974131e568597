/*
 * Runs a preset page with five fixed lists of preset slots, switches which list is shown, and
 * saves, loads or deletes presets on a connected device or in a local file. One static instance
 * registers messenger handlers in its constructor, so channel renames, sample-rate changes and
 * device-type changes rebuild the copy-channel names through Refresh_Preset_Name. Device actions
 * send a command through Bean.Send_Datas.SD; after save, load or delete, a pool thread sends a
 * channel and page change two seconds later. Local type 0 files are written as raw bytes, and type
 * 3 files are written with BinaryFormatter and read back through a restricting binder.
 * Copy-channel state is kept in three parallel collections indexed by channel.
 */
using Library_For_All;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Dm48.ViewModel
{
    public class Preset_Page_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Reads MainViewModel.VM on every access, so it is null until that view model exists; the
        /// deferred rename handler checks for null before it refreshes.
        /// </summary>
        private MainViewModel MVM { get { return MainViewModel.VM; } }
        /// <summary>
        /// True while a deferred rename refresh is pending, so further UpDate_Channel_Name messages
        /// are dropped; the queued action clears it before it refreshes.
        /// </summary>
        private bool Name_Refresh_Queued;
        /// <summary>
        /// Created when the type initialises; the constructor registers the messenger handlers, so
        /// every extra instance would register another set.
        /// </summary>
        public static Preset_Page_ViewModel PPVM = new Preset_Page_ViewModel();


        private System.Windows.Visibility _Save_Visibility = System.Windows.Visibility.Visible;

        /// <summary>
        /// Set together with Delete_Visibility by Preset_Type_Change: visible for preset types 0 to
        /// 3, collapsed for type 4.
        /// </summary>
        public System.Windows.Visibility Save_Visibility
        {
            get { return _Save_Visibility; }
            set { _Save_Visibility = value; OnPropertyChanged("Save_Visibility"); }
        }
        private System.Windows.Visibility _Delete_Visibility = System.Windows.Visibility.Visible;

        public System.Windows.Visibility Delete_Visibility
        {
            get { return _Delete_Visibility; }
            set { _Delete_Visibility = value; OnPropertyChanged("Delete_Visibility"); }
        }

        private bool _Local_Preset = false;

        /// <summary>
        /// Local_Preset and Device_Preset are kept opposite by Device_OR_Local and
        /// RadioButton_Click; each setter alone changes only its own flag.
        /// </summary>
        public bool Local_Preset
        {
            get { return _Local_Preset; }
            set { _Local_Preset = value; OnPropertyChanged("Local_Preset"); }
        }
        private bool _Device_Preset = true;

        public bool Device_Preset
        {
            get { return _Device_Preset; }
            set { _Device_Preset = value; OnPropertyChanged("Device_Preset"); }
        }

        /// <summary>
        /// Reads Device_Preset, and writing it sets both flags, e.g. false gives Device_Preset
        /// false and Local_Preset true. Save_Preset and Load_Preset use true for the device path
        /// and false for the local-file path.
        /// </summary>
        public bool Device_OR_Local
        {
            get { return Device_Preset; }
            set { Device_Preset = value; Local_Preset = !value; OnPropertyChanged("Device_OR_Local"); }
        }
        private int _Copy_Channel_Select = 0;

        /// <summary>
        /// Position of the copy source in Copy_Items, or -1 for none; Copy_Channel_Change ignores
        /// negative values, and the sample-rate and device-type handlers reset -1 to 0.
        /// </summary>
        public int Copy_Channel_Select
        {
            get { return _Copy_Channel_Select; }
            set { _Copy_Channel_Select = value; OnPropertyChanged("Copy_Channel_Select"); }
        }
        private int _Preset_Select_Index = -1;

        /// <summary>
        /// Row selected in the shown preset list, or -1; save, load and delete check for -1 before
        /// indexing Preset_Select_Items with it.
        /// </summary>
        public int Preset_Select_Index
        {
            get { return _Preset_Select_Index; }
            set { _Preset_Select_Index = value; OnPropertyChanged("Preset_Select_Index"); }
        }



        /// <summary>
        /// Starts as the same collection object as Bean.Const_P.Copy_Channel_STR;
        /// Refresh_Preset_Name assigns a new collection instead of editing this one.
        /// </summary>
        private ObservableCollection<string> _Copy_Items = Bean.Const_P.Copy_Channel_STR;

        public ObservableCollection<string> Copy_Items
        {
            get { return _Copy_Items; }
            set { _Copy_Items = value; OnPropertyChanged("Copy_Items"); }
        }
        private ObservableCollection<string> _Copy_Channels_Names = new ObservableCollection<string>();

        /// <summary>
        /// One display name per channel, first "CH01", "CH02" and so on, then overwritten in place
        /// by Refresh_Preset_Name, which writes up to 76 entries, so Copy_Channel_STR.Count must be
        /// at least that large.
        /// </summary>
        public ObservableCollection<string> Copy_Channels_Names
        {
            get { return _Copy_Channels_Names; }
            set { _Copy_Channels_Names = value; OnPropertyChanged("Copy_Channels_Names"); }
        }


        /// <summary>
        /// Holds eight flags, each set true by the constructor.
        /// </summary>
        private ObservableCollection<bool> _Copy_Type = new ObservableCollection<bool>();

        public ObservableCollection<bool> Copy_Type
        {
            get { return _Copy_Type; }
            set { _Copy_Type = value; OnPropertyChanged("Copy_Type"); }
        }
        private ObservableCollection<bool> _Copy_Channels = new ObservableCollection<bool>();

        /// <summary>
        /// Copy_Channels marks the target channels of a copy, and Copy_Channels_Enable marks which
        /// may be ticked; both have one entry per Copy_Channel_STR item.
        /// </summary>
        public ObservableCollection<bool> Copy_Channels
        {
            get { return _Copy_Channels; }
            set { _Copy_Channels = value; OnPropertyChanged("Copy_Channels"); }
        }
        private ObservableCollection<bool> _Copy_Channels_Enable = new ObservableCollection<bool>();

        public ObservableCollection<bool> Copy_Channels_Enable
        {
            get { return _Copy_Channels_Enable; }
            set { _Copy_Channels_Enable = value; OnPropertyChanged("Copy_Channels_Enable"); }
        }


        /// <summary>
        /// Exactly one entry is true, marking the shown preset type; type 0 is selected at start,
        /// matching Preset_Select_Item.
        /// </summary>
        private ObservableCollection<bool> _Preset_Type_Select = new ObservableCollection<bool>() { true, false, false, false, false };

        public ObservableCollection<bool> Preset_Type_Select
        {
            get { return _Preset_Type_Select; }
            set { _Preset_Type_Select = value; OnPropertyChanged("Preset_Type_Select"); }
        }

        /// <summary>
        /// Returns the first true index, e.g. {false, false, true, false, false} gives 2, or -1
        /// when none is set; the loop reads five entries.
        /// </summary>
        public int Preset_T_Select
        {
            get
            {
                int index = -1;
                for (int i = 0; i < 5; i++)
                {
                    if (_Preset_Type_Select[i])
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// Runs Preset_Type_Change with the bound parameter, a string holding the type index.
        /// </summary>
        public My_Command<object> Preset_Type_Change_Command { get; set; }

        /// <summary>
        /// One slot list per preset type: types 0 and 1 hold 48 slots, type 2 holds 104, type 3
        /// holds 32 and type 4 holds 16; Preset_T_Select picks the list and Preset_Select_Index the
        /// slot.
        /// </summary>
        public ObservableCollection<Preset_Class>[] Preset_Select_Items = new ObservableCollection<Preset_Class>[5];
        private ObservableCollection<Preset_Class> _Preset_Select_Item = new ObservableCollection<Preset_Class>();

        public ObservableCollection<Preset_Class> Preset_Select_Item
        {
            get { return _Preset_Select_Item; }
            set { _Preset_Select_Item = value; OnPropertyChanged("Preset_Select_Item"); }
        }

        /// <summary>
        /// Fills every slot list with placeholders, builds the copy-channel collections with one
        /// entry per Copy_Channel_STR item, creates the command and registers the messenger
        /// handlers.
        /// </summary>
        public Preset_Page_ViewModel()
        {
            Preset_Select_Items[0] = new ObservableCollection<Preset_Class>();
            Preset_Select_Items[1] = new ObservableCollection<Preset_Class>();
            Preset_Select_Items[2] = new ObservableCollection<Preset_Class>();
            Preset_Select_Items[3] = new ObservableCollection<Preset_Class>();
            Preset_Select_Items[4] = new ObservableCollection<Preset_Class>();

            for (int i = 0; i < 48; i++)
            {
                // Slot i gets the number label "i+1." and a default name, e.g. i = 0 gives "1."
                // and "Preset 1"; device data can later replace these names.
                Preset_Select_Items[0].Add(new Preset_Class() { Num_Str = (i + 1).ToString() + ".", Preset_Name = "Preset " + (i + 1).ToString() });
                Preset_Select_Items[1].Add(new Preset_Class() { Num_Str = (i + 1).ToString() + ".", Preset_Name = "Preset " + (i + 1).ToString() });
            }
            for (int i = 0; i < 104; i++)
            {
                Preset_Select_Items[2].Add(new Preset_Class() { Num_Str = (i + 1).ToString() + ".", Preset_Name = "Preset " + (i + 1).ToString() });
            }
            for (int i = 0; i < 32; i++)
            {
                Preset_Select_Items[3].Add(new Preset_Class() { Num_Str = (i + 1).ToString() + ".", Preset_Name = "Preset " + (i + 1).ToString() });
            }
            for (int i = 0; i < 16; i++)
            {
                // Type 4 takes its names from Bean.Const_P.Factory_Preset_Name, which must hold at
                // least 16 entries.
                Preset_Select_Items[4].Add(new Preset_Class() { Num_Str = (i + 1).ToString() + ".", Preset_Name = Bean.Const_P.Factory_Preset_Name[i] });
            }
            // Shows the type 0 list, so the view starts in step with Preset_Type_Select.
            Preset_Select_Item = Preset_Select_Items[0];

            Preset_Type_Change_Command = new My_Command<object>(Preset_Type_Change);

            for (int i = 0; i < Bean.Const_P.Copy_Channel_STR.Count; i++)
            {
                Copy_Channels.Add(false);
                // Channel 0 starts disabled because Copy_Channel_Select starts at 0, which makes
                // it the source.
                Copy_Channels_Enable.Add(i == 0 ? false : true);
                // The "#00" format pads to two digits, so i = 0 gives "CH01" and i = 11 gives
                // "CH12".
                Copy_Channels_Names.Add("CH" + (i + 1).ToString("#00"));
            }
            for (int i = 0; i < 8; i++)
            {
                Copy_Type.Add(true);
            }

            // These handlers run whenever another part of the program sends the named message,
            // once this static instance exists.
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Register("Change_Sample_Rate", new Action(Change_Sample_Rate));
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Register("Device_Type_Change", new Action(Device_Type_Change));
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Register("Refresh_Preset_Name", new Action(Refresh_Preset_Name));
            // A renamed channel renames its copy-channel entry, once for a burst of renames (a new
            // device or a settings read renames every strip); strips built before the main view
            // model exists are skipped.
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Register("UpDate_Channel_Name", () =>
            {
                if (Name_Refresh_Queued) return;
                Name_Refresh_Queued = true;
                // The flag is cleared before the refresh, so a rename that arrives after the
                // queued action starts queues a new refresh and is not lost.
                Dispatcher_BeginInvoke.Make_Action(() => { Name_Refresh_Queued = false; if (MVM != null) Refresh_Preset_Name(); });
            });
        }

        /// <summary>
        /// Copies channel names from the current device into Copy_Channels_Names and builds a new
        /// Copy_Items list; any Appid not handled below leaves both unchanged.
        /// </summary>
        public void Refresh_Preset_Name()
        {
            // Saved here and written back at the end, so the selected index is the same after
            // Copy_Items is replaced.
            int index = Copy_Channel_Select;
            #region DM48
            if (MVM.Current_Dev.Appid == 50)
            {
                for (int i = 0; i < 76; i++)
                {
                    Copy_Channels_Names[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names;
                }
                // With SAMPLING_RATE 0, all 76 names are listed. Otherwise channels 66 and 67 are
                // left out, giving 74 entries, so list position p from 66 up stands for channel p
                // + 2. For example, position 66 is channel 68. Select_All_Channel and
                // Copy_Channel_Change add 2 for this reason.
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    ObservableCollection<string> t1 = new ObservableCollection<string>();
                    for (int i = 0; i < 76; i++)
                    {
                        t1.Add(MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names);
                    }
                    Copy_Items = t1;
                }
                else
                {
                    ObservableCollection<string> t2 = new ObservableCollection<string>();
                    for (int i = 0; i < 76; i++)
                    {
                        // Skips exactly i = 66 and i = 67.
                        if (i > 65 && i < 68) continue;
                        t2.Add(MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names);
                    }
                    Copy_Items = t2;
                }

            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                // These four Appids list their first 40 channels with no gaps, so list positions
                // and channel numbers match.
                for (int i = 0; i < 40; i++)
                {
                    Copy_Channels_Names[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names;
                }

                ObservableCollection<string> t1 = new ObservableCollection<string>();
                for (int i = 0; i < 40; i++)
                {
                    t1.Add(MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names);
                }
                Copy_Items = t1;
                #endregion
            }
            Copy_Channel_Select = index;
        }

        private void Device_Type_Change()
        {
            // After the refresh, a cleared selection of -1 is set to the first entry so a copy
            // source is always chosen.
            Refresh_Preset_Name();
            if (Copy_Channel_Select == -1) Copy_Channel_Select = 0;
        }

        private void Change_Sample_Rate()
        {
            Refresh_Preset_Name();
            if (Copy_Channel_Select == -1) Copy_Channel_Select = 0;
        }

        private void Preset_Type_Change(object PT)
        {
            // PT must be a digit string from "0" to "4"; int.Parse throws on non-numeric text, and
            // a larger index goes past the five flags and lists.
            int index = int.Parse((string)PT);
            for (int i = 0; i < Preset_Type_Select.Count; i++)
            {
                Preset_Type_Select[i] = false;
            }
            Preset_Type_Select[index] = true;
            Preset_Select_Item = Preset_Select_Items[index];

            // Type 4 hides Save and Delete, so its slots can only be loaded.
            Save_Visibility = Delete_Visibility = (index < 4) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }


        public void Save_Preset(object sender, System.Windows.RoutedEventArgs e)
        {
            // True means the device slot list, false means a local file for preset type 0 or 3.
            if (Device_OR_Local)
            {
                if (Preset_Select_Index == -1)
                {
                    View.Tips_Win tips1 = new View.Tips_Win("Select at least one preset.", 1);
                    tips1.ShowDialog();
                }
                else
                {
                    View.Tips_Win tips = new View.Tips_Win("Are you sure to saving the preset?", 0);
                    string pre_n = Preset_Select_Items[Preset_T_Select][Preset_Select_Index].Preset_Name;
                    // A slot named "Empty" offers "Default" as the starting name in the rename
                    // dialog.
                    if (pre_n == "Empty") pre_n = "Default";
                    View.Channel_Name_Change_Win win = new View.Channel_Name_Change_Win(pre_n, 16, 1);
                    // Both the name dialog and the confirmation must return true; cancelling
                    // either leaves the slot unchanged.
                    if (win.ShowDialog() == true)
                        if (tips.ShowDialog() == true)
                        {
                            if (MainViewModel.Is_Connect)
                            {
                                // Shows the waiting overlay before the save is sent, then sends
                                // the follow-up channel and page commands from a pool thread after
                                // a fixed 2000 ms sleep, so the UI thread is not blocked.
                                MVM.Waitting_Visibility = System.Windows.Visibility.Visible;
                                Bean.Send_Datas.SD.Send_Preset_Save(Preset_T_Select, Preset_Select_Index, win.New_Name);
                                Task.Factory.StartNew(() =>
                                {
                                    System.Threading.Thread.Sleep(2000);
                                    Bean.Send_Datas.SD.Send_Bytes_Change_Channel(0x00);
                                    Bean.Send_Datas.SD.Send_Bytes_Change_Page(00, 00, 0);
                                });
                            }
                            else
                            {
                                // With no connection, only the in-memory slot name changes;
                                // nothing is sent or stored.
                                Preset_Select_Items[Preset_T_Select][Preset_Select_Index].Preset_Name = win.New_Name;
                            }
                        }
                }
            }
            else
            {
                // Only types 0 and 3 get a filter. For any other type the dialog opens with no
                // filter, and nothing is written after OK.
                Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog();
                string strPath = AppDomain.CurrentDomain.BaseDirectory;
                saveFileDlg.InitialDirectory = strPath;
                string str = "";
                if (Preset_Type_Select[0])
                {
                    saveFileDlg.Filter = "Channel Data File(*.FAT24)| *.FAT24";
                    saveFileDlg.DefaultExt = "FAT24";
                }
                // The extension is built from a prefix chosen by Appid, e.g. Appid 93 gives
                // "*.DM24_12_ADF"; an Appid not listed leaves the prefix empty, giving "*.ADF".
                if (Preset_Type_Select[3])
                {
                    if (MVM.Current_Dev.Appid == 50)
                    {
                        str = "DM48_20_";
                    }
                    if (MVM.Current_Dev.Appid == 93)
                    {
                        str = "DM24_12_";
                    }
                    if (MVM.Current_Dev.Appid == 94)
                    {
                        str = "DM20_12_";
                    }
                    if (MVM.Current_Dev.Appid == 114)
                    {
                        str = "DMC16_6_";
                    }
                    if (MVM.Current_Dev.Appid == 127)
                    {
                        str = "DMC24_12_";
                    }
                    saveFileDlg.Filter = "All Data File(*." + str + "ADF)| *." + str + "ADF";
                    saveFileDlg.DefaultExt = str + "ADF";
                }
                saveFileDlg.RestoreDirectory = true;
                if (saveFileDlg.ShowDialog() == true)
                {
                    string stra = saveFileDlg.FileName;
                    if (Preset_Type_Select[0])
                    {
                        // The current channel's data from GainViewModel is padded with zero bytes
                        // up to 43008 (1024 * 42); data already that long is written unchanged.
                        List<byte> SD = Bean.Send_Datas.SD.Return_Channel_Preset_Data(GainViewModel.GVM.Current_Channel_Data);
                        while (SD.Count < 1024 * 42)
                        {
                            SD.Add(0);
                        }
                        Library_For_All.Save_Read_Class<object>.SaveBytes(stra, SD.ToArray());
                    }
                    if (Preset_Type_Select[3])
                    {
                        // FileMode.Create replaces any existing file. The device settings are
                        // wrapped in DM_Save_Class and serialised with BinaryFormatter, in the
                        // form Load_Preset reads back.
                        System.IO.FileStream fStream = new System.IO.FileStream(stra, System.IO.FileMode.Create);
                        DM_Save_Class save_dat = new DM_Save_Class();
                        save_dat.Dev_Setting = Bean.Send_Datas.SD.Return_Device_Bytes(MVM.Current_Dev);
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Serialize(fStream, save_dat);
                        fStream.Close();
                    }
                }
            }
        }

        public void Load_Preset(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Device_OR_Local)//如果当前是在设备上覆盖
            {
                if (Preset_Select_Index == -1)
                {
                    View.Tips_Win tips1 = new View.Tips_Win("Select at least one preset.", 1);
                    tips1.ShowDialog();
                }
                else if (Preset_T_Select < 4 && Preset_Select_Items[Preset_T_Select][Preset_Select_Index].Preset_Name == "Empty")
                {
                    // The labels cover types 0 to 3 only; the Preset_T_Select < 4 test above keeps
                    // type 4 from indexing past them.
                    string[] str = { "Channel", "GEQ", "DFX", "Scene" };
                    System.Windows.MessageBox.Show("This " + str[Preset_T_Select] + " is Empty.");
                }
                else
                {
                    // With no connection, the device path does nothing after the checks above.
                    if (MainViewModel.Is_Connect)
                    {
                        View.Tips_Win tips = new View.Tips_Win("Are you sure to loading the preset?", 0);
                        if (tips.ShowDialog() == true)
                        {
                            // Shows the waiting overlay before the load is sent, then sends the
                            // same delayed channel and page commands as a save.
                            MVM.Waitting_Visibility = System.Windows.Visibility.Visible;
                            Bean.Send_Datas.SD.Send_Preset_Load(Preset_T_Select, Preset_Select_Index);
                            Task.Factory.StartNew(() =>
                            {
                                System.Threading.Thread.Sleep(2000);
                                Bean.Send_Datas.SD.Send_Bytes_Change_Channel(0x00);
                                Bean.Send_Datas.SD.Send_Bytes_Change_Page(00, 00, 0);
                            });
                        }
                    }
                }
            }
            else
            {
                Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog();
                string strPath = AppDomain.CurrentDomain.BaseDirectory;
                openFileDlg.InitialDirectory = strPath;
                string str = "";
                if (Preset_Type_Select[0])
                {
                    openFileDlg.Filter = "Channel Data File(*.FAT24)| *.FAT24";
                    openFileDlg.DefaultExt = "FAT24";
                }
                if (Preset_Type_Select[3])
                {
                    if (MVM.Current_Dev.Appid == 50)
                    {
                        str = "DM48_20_";
                    }
                    if (MVM.Current_Dev.Appid == 93)
                    {
                        str = "DM24_12_";
                    }
                    if (MVM.Current_Dev.Appid == 94)
                    {
                        str = "DM20_12_";
                    }
                    if (MVM.Current_Dev.Appid == 114)
                    {
                        str = "DMC16_6_";
                    }
                    if (MVM.Current_Dev.Appid == 127)
                    {
                        str = "DMC24_12_";
                    }
                    openFileDlg.Filter = "All Data File(*." + str + "ADF)| *." + str + "ADF";
                    openFileDlg.DefaultExt = str + "ADF";                       //默认的后缀
                }
                openFileDlg.RestoreDirectory = true;
                if (openFileDlg.ShowDialog() == true)
                {
                    // When connected, a type 3 file is sent to the device as it is; otherwise it
                    // is applied inside the program through Hander_Device_Setting_Datas.
                    if (MainViewModel.Is_Connect)
                    {
                        if (Preset_Type_Select[3])
                        {
                            string stra = openFileDlg.FileName;
                            System.IO.FileStream fStream = new System.IO.FileStream(stra, System.IO.FileMode.Open);

                            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                            // The binder limits which types Deserialize may create; any other type
                            // throws SerializationException.
                            bf.Binder = new Save_Data_Binder();
                            // The "as" cast gives null when the root object is not a
                            // DM_Save_Class, and reading Dev_Setting then throws.
                            DM_Save_Class Save_dat = (bf.Deserialize(fStream)) as DM_Save_Class;
                            fStream.Close();

                            Bean.Send_Datas.SD.Send_All_Device_Setting(Save_dat.Dev_Setting);
                        }
                    }
                    else
                    {
                        // Without a connection, only type 3 files are read; any other type returns
                        // here after the dialog.
                        if (!Preset_Type_Select[3]) return;
                        string stra = openFileDlg.FileName;
                        System.IO.FileStream fStream = new System.IO.FileStream(stra, System.IO.FileMode.Open);

                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        bf.Binder = new Save_Data_Binder();
                        DM_Save_Class Save_dat = (bf.Deserialize(fStream)) as DM_Save_Class;
                        fStream.Close();

                        if (Preset_Type_Select[3])
                        {
                            // Builds a jagged array with one byte row per Dev_Setting entry, the
                            // form Hander_Device_Setting_Datas accepts.
                            byte[][] All_Ds = new byte[Save_dat.Dev_Setting.Count][];
                            for (int i = 0; i < All_Ds.Length; i++)
                            {
                                All_Ds[i] = Save_dat.Dev_Setting[i].ToArray();
                            }
                            MainViewModel.VM.Hander_Device_Setting_Datas(All_Ds);
                        }
                    }
                }
            }
        }

        public void Delete_Preset(object sender, System.Windows.RoutedEventArgs e)
        {
            // Deleting sends a save of the selected slot with an empty name; with no connection,
            // confirming does nothing.
            if (Preset_Select_Index == -1)
            {
                View.Tips_Win tips1 = new View.Tips_Win("Select at least one preset.", 1);
                tips1.ShowDialog();
            }
            else
            {
                View.Tips_Win tips = new View.Tips_Win("Are you sure to delete the preset?", 0);
                if (tips.ShowDialog() == true)
                {
                    if (MainViewModel.Is_Connect)
                    {
                        Bean.Send_Datas.SD.Send_Preset_Save(Preset_T_Select, Preset_Select_Index, "");
                        Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(2000);
                            Bean.Send_Datas.SD.Send_Bytes_Change_Channel(0x00);
                            Bean.Send_Datas.SD.Send_Bytes_Change_Page(00, 00, 0);
                        });
                    }
                }
            }
        }



        public void Select_All_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            // Tag "0" ticks all targets and any other tag clears them; the source channel is
            // always left unticked.
            System.Windows.Controls.Button btn = (System.Windows.Controls.Button)sender;
            bool Check_State = (string)btn.Tag == "0" ? true : false;
            for (int i = 0; i < Copy_Channels.Count; i++)
            {
                // Shifted case: Appid 0x32, which is 50, at SAMPLING_RATE 1 with a selection above
                // 65 means the source is channel Copy_Channel_Select + 2, e.g. selection 66 keeps
                // channel 68 clear.
                if (Copy_Channel_Select > 65 && MVM.Current_Dev.SAMPLING_RATE == 1 && MVM.Current_Dev.Appid == 0x32)
                {
                    if (Copy_Channel_Select + 2 == i)
                    {
                        Copy_Channels[i] = false;
                    }
                    else
                        Copy_Channels[i] = Check_State;
                }
                else
                {
                    // A channel is written only while the source's own flag is false. The loop
                    // clears that flag when it reaches the source, so channels after the source
                    // are always written. Channels before it are written only if the source
                    // started out unticked.
                    if (Copy_Channel_Select == i)
                    {
                        Copy_Channels[i] = false;
                    }
                    else
                        if (!Copy_Channels[Copy_Channel_Select]) Copy_Channels[i] = Check_State;
                }

            }
        }

        public void Copy_Channel(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sends the copy command with no arguments when connected; with no connection nothing
            // happens.
            if (MainViewModel.Is_Connect)
            {
                MVM.Waitting_Visibility = System.Windows.Visibility.Visible;
                Bean.Send_Datas.SD.Send_Copy_Channel();
            }
        }

        public void Copy_Channel_Change(object sender, System.Windows.RoutedEventArgs e)
        {
            // Re-enables every target, then disables and unticks the source so a channel cannot be
            // copied onto itself.
            if (Copy_Channel_Select < 0) return;
            // Uses the same shift as Refresh_Preset_Name, e.g. with 74 listed channels, selection
            // 70 disables channel 72.
            if (Copy_Channel_Select > 65 && MVM.Current_Dev.SAMPLING_RATE == 1 && MVM.Current_Dev.Appid == 0x32)
            {
                Copy_Channels[Copy_Channel_Select + 2] = false;
                for (int i = 0; i < Copy_Channels_Enable.Count; i++)
                {
                    Copy_Channels_Enable[i] = true;
                }
                Copy_Channels_Enable[Copy_Channel_Select + 2] = false;
            }
            else
            {
                Copy_Channels[Copy_Channel_Select] = false;
                for (int i = 0; i < Copy_Channels_Enable.Count; i++)
                {
                    Copy_Channels_Enable[i] = true;
                }
                Copy_Channels_Enable[Copy_Channel_Select] = false;
            }
        }

        /// <summary>
        /// 功能按钮统一调用的地方
        /// </summary>
        public void Function_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the tag "SAFE_MODE" is handled; any other tag does nothing.
            System.Windows.Controls.Button btn = (System.Windows.Controls.Button)sender;
            string Tag_str = (string)btn.Tag;
            switch (Tag_str)
            {
                case "SAFE_MODE":
                    // The static Win reference blocks a second window while one is open;
                    // ShowDialog blocks until it closes, and clearing Win afterwards lets it open
                    // again.
                    if (View.SAFE_MODE_WIN.Win != null) return;
                    View.SAFE_MODE_WIN.Win = new View.SAFE_MODE_WIN();
                    View.SAFE_MODE_WIN.Win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

                    // Resets the shared view model's channel to 0 before binding, so each opening
                    // starts at the first channel.
                    SAFE_MODE_WIN_ViewModel.VM.Channel_Index = 0;

                    View.SAFE_MODE_WIN.Win.DataContext = SAFE_MODE_WIN_ViewModel.VM;
                    View.SAFE_MODE_WIN.Win.ShowDialog();
                    View.SAFE_MODE_WIN.Win = null;
                    break;
            }
        }
        /// <summary>
        /// 数据库类型修改
        /// </summary>
        public void RadioButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton btn = (System.Windows.Controls.RadioButton)sender;
            string Tag_str = (string)btn.Tag;
            // Tag "D" selects the device list, and any other tag selects local files; this sets
            // the flags directly, without the Device_OR_Local change notification.
            if (Tag_str == "D")
            {
                Local_Preset = false;
                Device_Preset = true;
            }
            else
            {
                Local_Preset = true;
                Device_Preset = false;
            }
        }

        /// <summary>
        /// Turns each assembly and type name from the file into a Type and throws
        /// SerializationException when the type cannot be found or is not allowed, which stops
        /// deserialisation.
        /// </summary>
        private sealed class Save_Data_Binder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Is_Allowed(type))
                    throw new System.Runtime.Serialization.SerializationException("Unexpected type in preset file.");
                return type;
            }

            private static bool Is_Allowed(Type type)
            {
                // Arrays are judged by their element type, e.g. byte[] passes because byte is
                // primitive, and nested arrays recurse once for each level.
                if (type.IsArray) return Is_Allowed(type.GetElementType());
                // Any type from the assembly that defines DM_Save_Class is accepted.
                if (type.Assembly == typeof(DM_Save_Class).Assembly) return true;
                if (type.IsPrimitive || type == typeof(string)) return true;
                // Types in System.Collections namespaces, including Generic, pass only if every
                // type argument passes, e.g. List<List<byte>> passes but List<object> fails,
                // because object matches none of the rules.
                if (type.Namespace != null && type.Namespace.StartsWith("System.Collections"))
                {
                    if (type.IsGenericType) return type.GetGenericArguments().All(Is_Allowed);
                    return true;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// One row of a preset list, holding its number label and name; both raise change notifications
    /// so the bound view updates after a rename.
    /// </summary>
    public class Preset_Class : Ctrl_PropertyChanged
    {
        private string _Preset_Name = "";

        public string Preset_Name
        {
            get { return _Preset_Name; }
            set { _Preset_Name = value; OnPropertyChanged("Preset_Name"); }
        }
        private string _Num_Str = "";

        public string Num_Str
        {
            get { return _Num_Str; }
            set { _Num_Str = value; OnPropertyChanged("Num_Str"); }
        }

        public Preset_Class()
        {
            
        }
    }
}

/*
 * Backs one bindable row of a system settings list. The row has plain text columns, a general
 * selection index, and a user key assignment made of a function choice plus a target choice. The
 * constructor fills the function list Key_Select_Items and the per-function target lists in
 * Key_Select_Items1es according to the device Appid; function position k shows target list k - 1,
 * and 0 also shows list 0. Combo box handlers write the indices and swap Key_Select_Items1 when
 * the function changes, while Sample_Rate_Change swaps three target lists for Appid 50 by the
 * current sampling rate. Set_/Get_Key_Des_Select_Index translate between shown and stored target
 * positions when the shown list is two entries short, and Key_Change renames the key through a
 * dialog.
 */
using Dm48.ViewModel;
using static Library_For_All.Communication_Class;
using System.Collections.ObjectModel;

namespace Dm48.Bean
{
    public class System_Set_Class : Library_For_All.Ctrl_PropertyChanged
    {
        /// <summary>
        /// Reads the shared MainViewModel.VM on every access, so Sample_Rate_Change sees whichever
        /// device is current at the moment it runs.
        /// </summary>
        private MainViewModel MVM { get { return MainViewModel.VM; } }

        /// <summary>
        /// Holds the row number as text; Key_Change parses it and subtracts one to get the
        /// zero-based key index it sends, so it must hold an integer before a connected rename.
        /// </summary>
        public string NO_STR { get { return _NO_STR; } set { _NO_STR = value; OnPropertyChanged("NO_STR"); } }

        public string ITEM_STR { get { return _ITEM_STR; } set { _ITEM_STR = value; OnPropertyChanged("ITEM_STR"); } }
        public string DESCRIPTION_STR { get { return _DESCRIPTION_STR; } set { _DESCRIPTION_STR = value; OnPropertyChanged("DESCRIPTION_STR"); } }
        public string SPEC_STR { get { return _SPEC_STR; } set { _SPEC_STR = value; OnPropertyChanged("SPEC_STR"); } }
        public ObservableCollection<string> Key_Select_Items { get { return _Key_Select_Items; } set { _Key_Select_Items = value; OnPropertyChanged("Key_Select_Items"); } }
        public ObservableCollection<string> Key_Select_Items1 { get { return _Key_Select_Items1; } set { _Key_Select_Items1 = value; OnPropertyChanged("Key_Select_Items1"); } }

        public ObservableCollection<string> Select_Items { get { return _Select_Items; } set { _Select_Items = value; OnPropertyChanged("Select_Items"); } }
        public ObservableCollection<bool> Items_Visibility { get { return _Items_Visibility; } set { _Items_Visibility = value; OnPropertyChanged("Items_Visibility"); } }
        public bool Is_Read_Only { get { return _Is_Read_Only; } set { _Is_Read_Only = value; OnPropertyChanged("Is_Read_Only"); } }

        private string _NO_STR = "";
        private string _ITEM_STR = "";
        private string _DESCRIPTION_STR = "";
        private string _SPEC_STR = "";
        /// <summary>
        /// When 1, a general selection change from a Combobox_V1 also broadcasts
        /// Audio_Geq_Items_Refresh through the messenger; other values only store the index.
        /// </summary>
        public int Set_Type = 0;

        /// <summary>
        /// Alternative top-level function lists; the constructor copies Key_Select_Items_DM24_12
        /// into Key_Select_Items for Appids 93, 94, 114 and 127, and otherwise the twelve-entry
        /// default below stays.
        /// </summary>
        private System.String[] Key_Select_Items_DM20_12 = new System.String[] { "No Assign", "USER LAYER", "DANTE SETUP", "Mute Gruop", "DCA SETUP", "CH SELECT", "Preset Recall", "MAIN MUTE&SOLO" };
        private System.String[] Key_Select_Items_DM24_12 = new System.String[] { "No Assign", "USER LAYER", "DANTE SETUP", "Mute Gruop", "DCA SETUP", "CH SELECT", "Recall", "MAIN CH", "BUS SEND", "TAP KEY" };
        /// <summary>
        /// Default function list, kept for Appid 50 and the parameterless constructor. Its position
        /// is Key_Item_Select_Index, and position k picks Key_Select_Items1es[k - 1], e.g. 8
        /// (Preset Recall) picks slot 7, which the constructors fill with Preset1 to Preset32.
        /// </summary>
        private ObservableCollection<string> _Key_Select_Items = new ObservableCollection<string>() { "No Assign", "USER LAYER", "USB FUNCTION", "DANTE SETUP", "Mute Gruop", "DCA SETUP", "CH SELECT", "USB PLAYER", "Preset Recall", "MAIN MUTE&SOLO", "Bus Send", "TAP KEY" };

        /// <summary>
        /// Target lists laid out for the DM20_12 function list, one slot per function after No
        /// Assign, so its seven slots pair with its seven named functions.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.String>[]
            Key_Select_Items1es_DM20_12 = new System.Collections.ObjectModel.ObservableCollection<System.String>[]
            {
                new ObservableCollection<string>(){ "USER LAYER1", "USER LAYER2", "USER LAYER3", "USER LAYER4" },
                new ObservableCollection<string>(){ "DANTE SETUP" },
                new ObservableCollection<string>(){ "Mute Gruop1", "Mute Gruop2", "Mute Gruop3", "Mute Gruop4", "Mute Gruop5", "Mute Gruop6", "Mute Gruop7", "Mute Gruop8" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>(),
                new ObservableCollection<string>(),
                new ObservableCollection<string>() { "MUTE", "SOLO" },
                
            };

        /// <summary>
        /// Target lists for the DM24_12 function list, slot k - 1 for function k; the empty slots
        /// 3, 4, 5 and 7 are filled in the constructor with DCA, channel-select, preset and send
        /// names whose counts depend on Appid.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.String>[]
            Key_Select_Items1es_DM24_12 = new System.Collections.ObjectModel.ObservableCollection<System.String>[]
            {
                new ObservableCollection<string>(){ "USER LAYER1", "USER LAYER2", "USER LAYER3", "USER LAYER4" },
                new ObservableCollection<string>(){ "DANTE SETUP" },
                new ObservableCollection<string>(){ "Mute Gruop1", "Mute Gruop2", "Mute Gruop3", "Mute Gruop4", "Mute Gruop5", "Mute Gruop6", "Mute Gruop7", "Mute Gruop8" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>(),
                new ObservableCollection<string>(),
                new ObservableCollection<string>() { "MUTE", "SOLO" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>(){ "FX1 TAP", "FX2 TAP" },
            };

        /// <summary>
        /// Active target lists read by the selection handlers. This initializer is the default
        /// eleven-slot layout; Appids 93 and 94 replace it with a nine-slot array and 114 and 127
        /// with an eleven-slot array, each pointing at the DM24_12 collections.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<System.String>[] Key_Select_Items1es = new System.Collections.ObjectModel.ObservableCollection<System.String>[]
            {
                new ObservableCollection<string>(){ "USER LAYER1", "USER LAYER2", "USER LAYER3", "USER LAYER4" },
                new ObservableCollection<string>(){ "USB PLAYER", "DATA SAVE&LOAD" },
                new ObservableCollection<string>(){ "DANTE SETUP" },
                new ObservableCollection<string>(){ "Mute Gruop1", "Mute Gruop2", "Mute Gruop3", "Mute Gruop4", "Mute Gruop5", "Mute Gruop6", "Mute Gruop7", "Mute Gruop8" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>(),
                new ObservableCollection<string>() { "PLAY/PAUSE", "STOP", "REC", "PREV", "NEXT" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>() { "MUTE", "SOLO" },
                new ObservableCollection<string>(),
                new ObservableCollection<string>()
            };

        /// <summary>
        /// Starts empty and stays so until a function is chosen through a handler or
        /// Key_Select_Items1_Change is called.
        /// </summary>
        private ObservableCollection<string> _Key_Select_Items1 = new ObservableCollection<string>();

        private ObservableCollection<string> _Select_Items = new ObservableCollection<string>();
        private ObservableCollection<bool> _Items_Visibility = new ObservableCollection<bool>();
        private bool _Is_Read_Only = false;

        private int _Select_Index = 0;
        public int Select_Index { get { return _Select_Index; } set { _Select_Index = value; OnPropertyChanged("Select_Index"); } }

        /// <summary>
        /// Position in Key_Select_Items; 0 means no function is assigned and makes Key_Str read as
        /// "-".
        /// </summary>
        private int _Key_Item_Select_Index = 0;
        public int Key_Item_Select_Index { get { return _Key_Item_Select_Index; } set { _Key_Item_Select_Index = value; OnPropertyChanged("Key_Item_Select_Index"); } }
        /// <summary>
        /// Target position within the current target list, reset to 0 whenever a handler changes
        /// the function. Set_Key_Des_Select_Index writes a full-list position here, while the
        /// target combo handlers write the shown position directly.
        /// </summary>
        private int _Key_Des_Select_Index = 0;
        public int Key_Des_Select_Index { get { return _Key_Des_Select_Index; } set { _Key_Des_Select_Index = value; OnPropertyChanged("Key_Des_Select_Index"); } }

        /// <summary>
        /// Converts a combo index into a stored target index. For function 6 (Preset Recall in the
        /// default list) with fewer than 30 targets, and function 10 (Bus Send) with fewer than 28,
        /// two entries are missing from the shown list. Positions past the gap are shifted up by
        /// 2, e.g. shown index 20 under function 6 stores 22.
        /// </summary>
        public void Set_Key_Des_Select_Index(int Index)
        {
            // Function 6 reads slot 5; under Appid 50 that slot holds the 30-entry list (NEXT,
            // PREV, BUS01-16, FX01-04, MTX01-08) or the 28-entry 96K list without FX03 and FX04,
            // which sit at full positions 20 and 21.
            if (Key_Item_Select_Index == 6 && Key_Select_Items1.Count < 30)
            {
                // Shown 19 (FX02) stays 19; shown 20, the first MTX entry of the short list,
                // becomes 22, its place in the full list.
                Key_Des_Select_Index = Index > 19 ? Index + 2 : Index;
            }
            else if (Key_Item_Select_Index == 10 && Key_Select_Items1.Count < 28)
            {
                // Function 10 reads slot 9, the 28-entry sender list (BUS01-16, FX01-04, MTX01-08)
                // or its 26-entry 96K form without FX03 and FX04 at full positions 18 and 19;
                // shown 18 (MTX01) is stored as 20.
                Key_Des_Select_Index = Index > 17 ? Index + 2 : Index;
            }
            else
            {
                // Any other function, or a list at full length, stores the index unchanged.
                Key_Des_Select_Index = Index;
            }
        }

        /// <summary>
        /// Reverses Set_Key_Des_Select_Index to give the position to show: under function 6 with a
        /// short list stored 22 returns 20, under function 10 stored 20 returns 18, and values not
        /// past the gap come back unchanged.
        /// </summary>
        public int Get_Key_Des_Select_Index()
        {
            if (Key_Item_Select_Index == 6 && Key_Select_Items1.Count < 30)
            {
                return Key_Des_Select_Index > 21 ? Key_Des_Select_Index - 2 : Key_Des_Select_Index;
            }
            else if (Key_Item_Select_Index == 10 && Key_Select_Items1.Count < 28)
            {
                return Key_Des_Select_Index > 19 ? Key_Des_Select_Index - 2 : Key_Des_Select_Index;
            }
            else
            {
                return Key_Des_Select_Index;
            }
        }

        private string _Key_Str = "-";
        /// <summary>
        /// The getter masks the stored name with "-" while no function is chosen, so the stored
        /// name survives switching to No Assign and back; this is why the TComboBox function
        /// handler raises the Key_Str change.
        /// </summary>
        public string Key_Str
        {
            get
            {
                string Get_Str = _Key_Str;
                if (_Key_Item_Select_Index == 0)
                {
                    Get_Str = "-";
                }
                return Get_Str;
            }
            set { _Key_Str = value; OnPropertyChanged("Key_Str"); }
        }

        /// <summary>
        /// Builds the function and target lists for the given Appid; any Appid other than 93, 94,
        /// 114, 127 and 50 keeps the default function list with slots 4, 5 and 7 left empty. All
        /// collections are instance fields initialized before this body, so each instance fills its
        /// own fresh lists.
        /// </summary>
        public System_Set_Class(int Appid)
        {
            // Appid 93 takes the ten DM24_12 functions with twelve DCAs and a TB/OSC
            // channel-select entry.
            if (Appid == 93)
            {
                _Key_Select_Items.Clear();
                for (int i = 0; i < Key_Select_Items_DM24_12.Length; i++)
                {
                    _Key_Select_Items.Add(Key_Select_Items_DM24_12[i]);
                }
                for (int i = 0; i < 12; i++)
                {
                    Key_Select_Items1es_DM24_12[3].Add("DCA" + (i + 1));
                }
                Key_Select_Items1es_DM24_12[4].Add("NEXT");
                Key_Select_Items1es_DM24_12[4].Add("PREV");
                // The counter maps 0-1 to FX01-FX02, 2-9 to BUS01-BUS08 (i - 1) and 10-15 to
                // MTX01-MTX06 (i - 9); "#00" pads to two digits, and with NEXT, PREV and TB/OSC
                // the list has 19 entries.
                for (int i = 0; i < 16; i++)
                {
                    if (i < 2) Key_Select_Items1es_DM24_12[4].Add("FX" + (i + 1).ToString("#00"));
                    else if (i < 10) Key_Select_Items1es_DM24_12[4].Add("BUS" + (i - 1).ToString("#00"));
                    else if (i < 16) Key_Select_Items1es_DM24_12[4].Add("MTX" + (i - 9).ToString("#00"));
                }
                Key_Select_Items1es_DM24_12[4].Add("TB/OSC");
                for (int i = 0; i < 32; i++)
                {
                    Key_Select_Items1es_DM24_12[5].Add("Preset" + (i + 1));
                }
                // Send targets come to 16 names: FX01-02 Sends, BUS01-08 Sends and MTX01-06 Sends.
                for (int i = 0; i < 2; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("FX" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("BUS" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 6; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("MTX" + (i + 1).ToString("#00") + " Sends");
                }
                // A fresh nine-slot array shares the DM24_12 collections by reference, one per
                // function after No Assign.
                Key_Select_Items1es = new System.Collections.ObjectModel.ObservableCollection<System.String>[9];
                for (int i = 0; i < Key_Select_Items1es_DM24_12.Length; i++)
                {
                    Key_Select_Items1es[i] = Key_Select_Items1es_DM24_12[i];
                }
            }
            else if (Appid == 114 || Appid == 127)
            {
                // Appids 114 and 127 extend the DM24_12 functions with FX CH and HOME at positions
                // 10 and 11, use eight DCAs, and have no TB/OSC entry.
                _Key_Select_Items.Clear();
                for (int i = 0; i < Key_Select_Items_DM24_12.Length; i++)
                {
                    _Key_Select_Items.Add(Key_Select_Items_DM24_12[i]);
                }
                _Key_Select_Items.Add("FX CH");
                _Key_Select_Items.Add("HOME");

                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[3].Add("DCA" + (i + 1));
                }
                Key_Select_Items1es_DM24_12[4].Add("NEXT");
                Key_Select_Items1es_DM24_12[4].Add("PREV");
                for (int i = 0; i < 16; i++)
                {
                    if (i < 2) Key_Select_Items1es_DM24_12[4].Add("FX" + (i + 1).ToString("#00"));
                    else if (i < 10) Key_Select_Items1es_DM24_12[4].Add("BUS" + (i - 1).ToString("#00"));
                    else if (i < 16) Key_Select_Items1es_DM24_12[4].Add("MTX" + (i - 9).ToString("#00"));
                }
                for (int i = 0; i < 32; i++)
                {
                    Key_Select_Items1es_DM24_12[5].Add("Preset" + (i + 1));
                }
                for (int i = 0; i < 2; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("FX" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("BUS" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 6; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("MTX" + (i + 1).ToString("#00") + " Sends");
                }
                // Eleven slots: the nine DM24_12 collections are copied by reference, then slots 9
                // and 10 get the FX CH and HOME targets.
                Key_Select_Items1es = new System.Collections.ObjectModel.ObservableCollection<System.String>[11];
                for (int i = 0; i < Key_Select_Items1es_DM24_12.Length; i++)
                {
                    Key_Select_Items1es[i] = Key_Select_Items1es_DM24_12[i];
                }
                // Slot 9 has four entries, so although function 10 meets the short-list test in
                // Set_Key_Des_Select_Index, its positions 0-3 never reach the shift.
                Key_Select_Items1es[9] = new ObservableCollection<string>() { "FX1 MUTE", "FX1 SOLO", "FX2 MUTE", "FX2 SOLO" };
                Key_Select_Items1es[10] = new ObservableCollection<string>() { "HOME" };
            }
            else if (Appid == 94)
            {
                // Appid 94 matches Appid 93 except for eight DCAs, no TB/OSC entry, and eight MTX
                // send targets instead of six.
                _Key_Select_Items.Clear();
                for (int i = 0; i < Key_Select_Items_DM24_12.Length; i++)
                {
                    _Key_Select_Items.Add(Key_Select_Items_DM24_12[i]);
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[3].Add("DCA" + (i + 1));
                }
                Key_Select_Items1es_DM24_12[4].Add("NEXT");
                Key_Select_Items1es_DM24_12[4].Add("PREV");
                for (int i = 0; i < 16; i++)
                {
                    if (i < 2) Key_Select_Items1es_DM24_12[4].Add("FX" + (i + 1).ToString("#00"));
                    else if (i < 10) Key_Select_Items1es_DM24_12[4].Add("BUS" + (i - 1).ToString("#00"));
                    else if (i < 16) Key_Select_Items1es_DM24_12[4].Add("MTX" + (i - 9).ToString("#00"));
                }
                for (int i = 0; i < 32; i++)
                {
                    Key_Select_Items1es_DM24_12[5].Add("Preset" + (i + 1));
                }
                for (int i = 0; i < 2; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("FX" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("BUS" + (i + 1).ToString("#00") + " Sends");
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es_DM24_12[7].Add("MTX" + (i + 1).ToString("#00") + " Sends");
                }
                Key_Select_Items1es = new System.Collections.ObjectModel.ObservableCollection<System.String>[9];
                for (int i = 0; i < Key_Select_Items1es_DM24_12.Length; i++)
                {
                    Key_Select_Items1es[i] = Key_Select_Items1es_DM24_12[i];
                }
            }
            else if (Appid == 50)
            {
                // Appid 50 keeps the default function list and builds base and 96K variants of
                // slots 5, 9 and 10, the 96K ones without FX03 and FX04; the base variants go in
                // here and Sample_Rate_Change switches them later.
                for (int i = 0; i < 16; i++)
                {
                    Key_Select_Items1es[4].Add("DCA" + (i + 1));
                }
                // Channel-select order is NEXT, PREV, BUS01-16, FX01-04, MTX01-08: 30 entries, or
                // 28 in the 96K copy, which is the layout Set_Key_Des_Select_Index shifts for
                // function 6.
                Key_Select_Items1es5.Add("NEXT");
                Key_Select_Items1es5_96K.Add("NEXT");
                Key_Select_Items1es5.Add("PREV");
                Key_Select_Items1es5_96K.Add("PREV");
                for (int i = 0; i < 16; i++)
                {
                    Key_Select_Items1es5.Add("BUS" + (i + 1).ToString("#00"));
                    Key_Select_Items1es5_96K.Add("BUS" + (i + 1).ToString("#00"));
                }
                for (int i = 0; i < 4; i++)
                {
                    Key_Select_Items1es5.Add("FX" + (i + 1).ToString("#00"));
                    if (i < 2) Key_Select_Items1es5_96K.Add("FX" + (i + 1).ToString("#00"));
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es5.Add("MTX" + (i + 1).ToString("#00"));
                    Key_Select_Items1es5_96K.Add("MTX" + (i + 1).ToString("#00"));
                }
                Key_Select_Items1es[5] = Key_Select_Items1es5;
                for (int i = 0; i < 32; i++)
                {
                    Key_Select_Items1es[7].Add("Preset" + (i + 1));
                }

                // Sender lists run BUS01-16, FX01-04, MTX01-08 Sender: 28 entries, or 26 in the
                // 96K copy.
                for (int i = 0; i < 16; i++)
                {
                    Key_Select_Items1es9_96K.Add("BUS" + (i + 1).ToString("#00") + " Sender");
                    Key_Select_Items1es9.Add("BUS" + (i + 1).ToString("#00") + " Sender");
                }
                for (int i = 0; i < 4; i++)
                {                    
                    if (i < 2) Key_Select_Items1es9_96K.Add("FX" + (i + 1).ToString("#00") + " Sender");
                    Key_Select_Items1es9.Add("FX" + (i + 1).ToString("#00") + " Sender");
                }
                for (int i = 0; i < 8; i++)
                {
                    Key_Select_Items1es9_96K.Add("MTX" + (i + 1).ToString("#00") + " Sender");
                    Key_Select_Items1es9.Add("MTX" + (i + 1).ToString("#00") + " Sender");
                }
                Key_Select_Items1es[9] = Key_Select_Items1es9;

                // TAP names are not zero-padded: FX1 TAP to FX4 TAP, with only the first two in
                // the 96K copy.
                for (int i = 0; i < 4; i++)
                {
                    Key_Select_Items1es10.Add("FX" + (i + 1).ToString() + " TAP");
                    if (i < 2) Key_Select_Items1es10_96K.Add("FX" + (i + 1).ToString() + " TAP");
                }
                Key_Select_Items1es[10] = Key_Select_Items1es10;                
            }
        }

        /// <summary>
        /// Fills only DCA1-16, channel select and presets on the default layout; channel select
        /// ends with TB/OSC and has no MTX entries (23 entries, 21 in the 96K copy), so both
        /// lengths meet the under-30 test in Set_Key_Des_Select_Index, and slots 9 and 10 stay
        /// empty.
        /// </summary>
        public System_Set_Class()
        {
            for (int i = 0; i < 16; i++)
            {
                Key_Select_Items1es[4].Add("DCA" + (i + 1));
            }
            Key_Select_Items1es5.Add("NEXT");
            Key_Select_Items1es5_96K.Add("NEXT");
            Key_Select_Items1es5.Add("PREV");
            Key_Select_Items1es5_96K.Add("PREV");
            for (int i = 0; i < 16; i++)
            {
                Key_Select_Items1es5.Add("BUS" + (i + 1).ToString("#00"));
                Key_Select_Items1es5_96K.Add("BUS" + (i + 1).ToString("#00"));
            }
            for (int i = 0; i < 4; i++)
            {
                Key_Select_Items1es5.Add("FX" + (i + 1).ToString("#00"));
                if (i < 2) Key_Select_Items1es5_96K.Add("FX" + (i + 1).ToString("#00"));
            }
            Key_Select_Items1es5.Add("TB/OSC");
            Key_Select_Items1es5_96K.Add("TB/OSC");
            Key_Select_Items1es[5] = Key_Select_Items1es5;
            for (int i = 0; i < 32; i++)
            {
                Key_Select_Items1es[7].Add("Preset" + (i + 1));
            }
        }

        /// <summary>
        /// Base and 96K variants of target slots 5, 9 and 10, kept so Sample_Rate_Change can swap
        /// between them; as plain fields they raise no change notification.
        /// </summary>
        public ObservableCollection<string> Key_Select_Items1es5 = new ObservableCollection<string>();
        public ObservableCollection<string> Key_Select_Items1es5_96K = new ObservableCollection<string>();
        public ObservableCollection<string> Key_Select_Items1es9 = new ObservableCollection<string>();
        public ObservableCollection<string> Key_Select_Items1es9_96K = new ObservableCollection<string>();
        public ObservableCollection<string> Key_Select_Items1es10 = new ObservableCollection<string>();
        public ObservableCollection<string> Key_Select_Items1es10_96K = new ObservableCollection<string>();
        /// <summary>
        /// Acts only when the current device's Appid is 50: SAMPLING_RATE 0 selects the base lists
        /// for slots 5, 9 and 10 and any other value selects the 96K lists.
        /// </summary>
        public void Sample_Rate_Change()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    Key_Select_Items1es[5] = Key_Select_Items1es5;
                    Key_Select_Items1es[9] = Key_Select_Items1es9;
                    Key_Select_Items1es[10] = Key_Select_Items1es10;
                }
                else
                {
                    Key_Select_Items1es[5] = Key_Select_Items1es5_96K;
                    Key_Select_Items1es[9] = Key_Select_Items1es9_96K;
                    Key_Select_Items1es[10] = Key_Select_Items1es10_96K;
                }

                // If the chosen function already shows one of these slots (function 6, 10 or 11),
                // the visible list is rebound too; Key_Des_Select_Index is not changed here.
                if (Key_Item_Select_Index - 1 == 5)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        Key_Select_Items1 = Key_Select_Items1es5;
                    }
                    else
                    {
                        Key_Select_Items1 = Key_Select_Items1es5_96K;
                    }
                }
                else if (Key_Item_Select_Index - 1 == 9)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        Key_Select_Items1 = Key_Select_Items1es9;
                    }
                    else
                    {
                        Key_Select_Items1 = Key_Select_Items1es9_96K;
                    }
                }
                else if (Key_Item_Select_Index - 1 == 10)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        Key_Select_Items1 = Key_Select_Items1es10;
                    }
                    else
                    {
                        Key_Select_Items1 = Key_Select_Items1es10_96K;
                    }
                }
            }
        }

        public void Key_Select_Items1_Change()
        {
            // Rebinds the target list for the current function with the same k - 1 mapping, where
            // No Assign (0) also shows slot 0; unlike the function handlers it keeps
            // Key_Des_Select_Index. Key_Item_Select_Index must stay within the slot count or the
            // array access throws.
            Key_Select_Items1 = Key_Select_Items1es[Key_Item_Select_Index == 0 ? 0 : Key_Item_Select_Index - 1];
        }

        #region 콤보 박스 이벤트        
        public void Select_Index_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            User_Ctrl.Combobox_V1 Get_Temp = (User_Ctrl.Combobox_V1)sender;
            // Show_Num is set from Send_Num first and the same value lands in Select_Index; the
            // cast throws if the sender is not a Combobox_V1.
            Select_Index = Get_Temp.Show_Num = Get_Temp.Send_Num;
            // The refresh message goes out only for Set_Type 1 and only after Select_Index has
            // been updated.
            if (Set_Type == 1)
            {
                Messenger.DM_Messenger_Comm.Notify("Audio_Geq_Items_Refresh");
            }
        }
        public void Key_Item_Select_Index_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            User_Ctrl.Combobox_V1 Get_Temp = (User_Ctrl.Combobox_V1)sender;
            Key_Item_Select_Index = Get_Temp.Show_Num = Get_Temp.Send_Num;
            // Switching function swaps the visible target list and resets the target to its first
            // entry, since the old position belongs to another list.
            Key_Select_Items1 = Key_Select_Items1es[Key_Item_Select_Index == 0 ? 0 : Key_Item_Select_Index - 1];
            Key_Des_Select_Index = 0;
        }

        public void Key_Des_Select_Index_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            User_Ctrl.Combobox_V1 Get_Temp = (User_Ctrl.Combobox_V1)sender;
            Key_Des_Select_Index = Get_Temp.Show_Num = Get_Temp.Send_Num;
        }

        /// <summary>
        /// The TComboBox overloads take SelectedIndex directly and, unlike the Combobox_V1 form,
        /// never send the refresh message.
        /// </summary>
        public void Select_Index_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            User_Ctrl.TComboBox Get_Temp = (User_Ctrl.TComboBox)sender;
            Select_Index = Get_Temp.SelectedIndex;
        }
        public void Key_Item_Select_Index_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            User_Ctrl.TComboBox Get_Temp = (User_Ctrl.TComboBox)sender;
            Key_Item_Select_Index = Get_Temp.SelectedIndex;
            Key_Select_Items1 = Key_Select_Items1es[Key_Item_Select_Index == 0 ? 0 : Key_Item_Select_Index - 1];
            Key_Des_Select_Index = 0;
            // Key_Str's getter depends on the function index, so its binding is refreshed even
            // though the stored name is unchanged.
            OnPropertyChanged("Key_Str");
        }

        public void Key_Des_Select_Index_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            User_Ctrl.TComboBox Get_Temp = (User_Ctrl.TComboBox)sender;
            Key_Des_Select_Index = Get_Temp.SelectedIndex;
        }
        #endregion
        public void Key_Change(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Renaming is allowed only while a function is assigned; a "-" display is passed to
            // the dialog as an empty string.
            if (Key_Item_Select_Index == 0) return;
            Dm48.View.Channel_Name_Change_Win CNCW = new Dm48.View.Channel_Name_Change_Win(Key_Str =="-" ? "": Key_Str, 16, 0);
            if (CNCW.ShowDialog() == true)
            {
                // Connected: Set_DATA_Key runs first, then the name goes to key NO_STR - 1 (row
                // "1" sends key 0), with an empty name sent as "Empty", and Key_Str is left as is.
                // Offline, the name is stored in Key_Str instead.
                if (MainViewModel.Is_Connect)
                {
                    ViewModel.System_ViewModel.VM.Set_DATA_Key();
                    Send_Datas.SD.Send_User_Key(int.Parse(NO_STR) - 1, CNCW.New_Name == "" ? "Empty" : CNCW.New_Name);
                }
                else
                {
                    Key_Str = CNCW.New_Name == "" ? "Empty" : CNCW.New_Name;
                }
            }
        }
    }
}

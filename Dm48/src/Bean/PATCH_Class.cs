/*
 * Models one patch (routing) selector whose options come from PATCH_STRS[Itemsource_Type]. Every
 * "Digital" label in those options is replaced according to the parent Device's card type.
 * Type_Num ties the entry to a device slot. The UI's Select_Change either sends the new choice to
 * the device or, offline, writes Select_Index directly. Select_Index then applies type-specific
 * refreshes on the parent Device. Current_Value and Is_Patch_OFF are derived from Select_Index
 * against the option list.
 */
using Dm48.ViewModel;
using static Library_For_All.Communication_Class;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using static Dm48.Bean.Const_P;

namespace Dm48.Bean
{
    public class PATCH_Class : Library_For_All.Ctrl_PropertyChanged
    {
        public Device Parent_Device;
        public int Itemsource_Type;
        /// <summary>
        /// Encoded as "type_num"; for example, "3_12" gives type 3 and num 12. When this is empty,
        /// Select_Index and Select_Change skip parsing and sending.
        /// </summary>
        public string Type_Num = "";
        private Visibility _PATCH_CTRL_Vis = Visibility.Collapsed;
        private int _Select_Index = 0;
        private string _Channel_Name = "";
        private ObservableCollection<bool> _Select_ItemSource_Show = new ObservableCollection<bool>();
        /// <summary>
        /// Both the getter and the setter pad the list with true until it is as long as
        /// Select_ItemSource, so each option has a visibility flag. Surplus entries are kept.
        /// </summary>
        public ObservableCollection<bool> Select_ItemSource_Show
        {
            get
            {
                while (Select_ItemSource.Count > _Select_ItemSource_Show.Count)
                {
                    _Select_ItemSource_Show.Add(true);
                }
                return _Select_ItemSource_Show;
            }
            set
            {
                _Select_ItemSource_Show = value;
                while (Select_ItemSource.Count > _Select_ItemSource_Show.Count)
                {
                    _Select_ItemSource_Show.Add(true);
                }
                OnPropertyChanged("Select_ItemSource_Show");
            }
        }
        public Visibility PATCH_CTRL_Vis
        {
            get
            {
                return _PATCH_CTRL_Vis;
            }
            set
            {
                _PATCH_CTRL_Vis = value;
                OnPropertyChanged("PATCH_CTRL_Vis");
            }
        }

        public string Channel_Name
        {
            // Returns the stored name with "Digital" replaced by the card label: USB for
            // CARD_TYPE_STR[1], AES67 for CARD_TYPE_STR[6], and Dante for any other card. The
            // backing field keeps "Digital".
            get
            {
                string Temp = _Channel_Name;
                if (Parent_Device.CARD_TYPE == CARD_TYPE_STR[1])
                {
                    Temp = Temp.Replace("Digital", "USB");
                }
                else if (Parent_Device.CARD_TYPE == CARD_TYPE_STR[6])
                {
                    Temp = Temp.Replace("Digital", "AES67");
                }
                else
                    Temp = Temp.Replace("Digital", "Dante");
                return Temp;
            }
            set { _Channel_Name = value; OnPropertyChanged("Channel_Name"); }
        }
        public int Select_Index
        {
            get { return _Select_Index; }
            set
            {
                _Select_Index = value;
                if (!string.IsNullOrEmpty(Type_Num))
                {
                    // Type_Num needs an underscore with numeric text on both sides; otherwise
                    // Parse or the [1] index throws.
                    int type = Int32.Parse(Type_Num.Split('_')[0]);
                    int num = Int32.Parse(Type_Num.Split('_')[1]);
                    // After each assignment to a type 0 entry, the parent Device refreshes its
                    // DC48V and PRE state.
                    if (type == 0)
                    {
                        Parent_Device.Refersh_DC48V();
                        Parent_Device.Refersh_PRE();

                    }
                    // For "0_48", the index is capped at the last option. With 5 options, a value
                    // of 7 becomes 4.
                    if (Type_Num == "0_48")
                    {
                        if (_Select_Index >= Select_ItemSource.Count - 1)
                        {
                            _Select_Index = Select_ItemSource.Count - 1;
                        }
                    }
                }
                OnPropertyChanged("Select_Index");
            }
        }
        public ObservableCollection<string> Select_ItemSource
        {

            // Builds a new collection from PATCH_STRS on every read, applying the same card-type
            // relabelling as Channel_Name. The setter stores nothing and only raises a change
            // notification.
            get
            {
                ObservableCollection<string> temp_Source = new ObservableCollection<string>();
                for (int i = 0; i < PATCH_STRS[Itemsource_Type].Count; i++)
                {
                    string temp = PATCH_STRS[Itemsource_Type][i];
                    if (Parent_Device.CARD_TYPE == CARD_TYPE_STR[1])
                    {
                        temp = temp.Replace("Digital", "USB");
                    }
                    else if (Parent_Device.CARD_TYPE == CARD_TYPE_STR[6])
                    {
                        temp = temp.Replace("Digital", "AES67 ");
                    }
                    else
                        temp = temp.Replace("Digital", "Dante");
                    temp_Source.Add(temp);
                }
                return temp_Source;
            }
            set
            {

                OnPropertyChanged("Select_ItemSource");
            }
        }

        public string Current_Value
        {
            // A negative index yields an empty string; an index at or past the list's end throws.
            get { return Select_Index < 0 ? "" : Select_ItemSource[Select_Index]; }
        }

        public bool Is_Patch_OFF
        {
            get
            {
                // True when the last PATCH_STRS option for this type is selected.
                return Const_P.PATCH_STRS[Itemsource_Type].Count - 1 == Select_Index ? true : false;
            }

        }
        public void Select_Change(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Type_Num))
            {
                User_Ctrl.Combobox_V1 t = (User_Ctrl.Combobox_V1)sender;
                if (MainViewModel.Is_Connect)
                {
                    int type = int.Parse(Type_Num.Split('_')[0]);
                    int num = int.Parse(Type_Num.Split('_')[1]);
                    // Types 4 and 5 are sent with the INS variant of the patch command. Other
                    // types use the plain patch command.
                    if (type == 4 || type == 5)
                    {
                        Send_Datas.SD.Send_PATCH_INS(type, num, t.Send_Num);
                    }
                    else
                        Send_Datas.SD.Send_PATCH(type, num, t.Send_Num);
                }
                else
                {
                    // Offline, the combobox choice is applied directly. When connected,
                    // Select_Index is not changed here.
                    Select_Index = t.Send_Num;
                }
                // Afterwards, if the gain view's current channel is selected, it refreshes its
                // patch display.
                if (GainViewModel.GVM.Current_Channel_Data.Channel_Select == true)
                    GainViewModel.GVM.Current_Channel_Data.Refresh_PATCH();
            }
        }
    }
}

/*
 * Models a channel's effect section: Effect_Channel_Class holds twelve groups of twelve
 * Effect_Ctrl_Class controls, plus link, on/off and default buttons. When MainViewModel.Is_Connect
 * is set, button and slider events are forwarded through Send_Datas.SD; otherwise they change
 * local state only. Visibility properties are computed from MainViewModel.VM.Current_Dev on each
 * read, so their notifications must be raised after the device changes. In some groups, slot 1's
 * item lists are derived from slot 2's selection.
 */
using Library_For_All;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dm48.Bean
{
    public class Effect_Channel_Class : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Read through the static VM on every access, so each property reflects whichever device
        /// is current when it is read.
        /// </summary>
        Dm48.ViewModel.MainViewModel MVM { get { return Dm48.ViewModel.MainViewModel.VM; } }
        /// <summary>
        /// Indexes Current_Dev.Effect_Selects in Link_Visibility and is sent with link changes.
        /// </summary>
        public int C_Num = 0;
        bool _Is_Link = false;
        public bool Is_Link
        {
            get { return _Is_Link; }
            set
            {
                _Is_Link = value;
                OnPropertyChanged("Is_Link");
            }
        }
        bool _Is_ON = false;
        public bool Is_ON
        {
            get { return _Is_ON; }
            set
            {
                _Is_ON = value;
                OnPropertyChanged("Is_ON");
            }
        }
        public Visibility ON_BTN_Visibility
        {
            // Collapsed only for Customer 7. The setter discards its value.
            get { return MVM.Current_Dev.Customer == 7 ? Visibility.Collapsed : Visibility.Visible; }
            set { }
        }
        public My_Command<object> Bool_BTN_Command { get; set; }
        public My_Command Default_Command { get; set; }
        /// <summary>
        /// ECC[g][m] is slot m of group g. Controls reach their sibling slots through this array
        /// via Parent_Channel.
        /// </summary>
        public ObservableCollection<Effect_Ctrl_Class>[] ECC = new ObservableCollection<Effect_Ctrl_Class>[12];
        public Effect_Channel_Class()
        {
            // Const_P.Effect_Items_Type needs at least 12 entries, and names past the twelfth are
            // ignored. Every slot exists even when hidden, so slot 2 can always be looked up.
            for (int i = 0; i < 12; i++)
            {
                ECC[i] = new ObservableCollection<Effect_Ctrl_Class> { };
                for (int ii = 0; ii < 12; ii++)
                {
                    // Name and visibility from the effect's parameter list; unused slots are hidden.
                    bool Used = ii < Const_P.Effect_Items_Type[i].Length;
                    ECC[i].Add(new Effect_Ctrl_Class { Mark_Num = ii, Group_Num = i, Parent_Channel = this, Effect_Name = Used ? Const_P.Effect_Items_Type[i][ii] : "", Ctrl_Visibility = Used ? Visibility.Visible : Visibility.Collapsed });
                }
                
            }
            Bool_BTN_Command = new My_Command<object>(Bool_BTN_Change);
            Default_Command = new My_Command(Default_Change);
        }
        void Default_Change()
        {
            Send_Datas.SD.Send_Effect_Default();
        }
        void Bool_BTN_Change(Object Sender)
        {
            // Sender must be a Button_bool whose Tag is "Link" or "ON". While disconnected,
            // nothing is sent for either tag, and the button's pressed state is set straight from
            // Send_Bool.
            User_Ctrl.Button_bool ubb = (User_Ctrl.Button_bool)Sender;
            string tag = (string)((FrameworkElement)Sender).Tag;
            if(Dm48.ViewModel.MainViewModel.Is_Connect)
            {
                if (tag == "Link")
                {
                    Send_Datas.SD.Send_Effect_Link(C_Num, ubb.Send_Bool);
                }
                if (tag == "ON")
                {
                    Send_Datas.SD.Send_Effect_ON_OFF(ubb.Send_Bool);
                }
            }
            else
            {
                ubb.Is_Press = ubb.Send_Bool;
            }
        }
        public Visibility Link_Visibility
        {
            get
            {
                Visibility rv = Visibility.Collapsed;
                // Visible only when this channel's effect selection is 4 or 9. The setter ignores
                // its value and only notifies, as Refresh_Visibility does.
                if (MVM.Current_Dev.Effect_Selects[C_Num] == 4 || MVM.Current_Dev.Effect_Selects[C_Num] == 9)
                {
                    rv = Visibility.Visible;
                }
                return rv;
            }
            set
            {
                OnPropertyChanged("Link_Visibility");
            }
        }
        public void Refresh_Visibility()
        {
            OnPropertyChanged("Link_Visibility");
        }
        public Visibility Default_Visibility
        {
            get
            {
                Visibility rv = Visibility.Collapsed;
                // Like Link_Visibility, this is recomputed on each read, and the setter only
                // notifies.
                if (MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127) rv = Visibility.Visible;
                return rv;
            }
            set
            {
                OnPropertyChanged("Default_Visibility");
            }
        }
    }
    /// <summary>
    /// One effect control, located by Group_Num (row of ECC) and Mark_Num (slot). Parent_Channel
    /// must be set before slot 1's lists are read.
    /// </summary>
    public class Effect_Ctrl_Class : Ctrl_PropertyChanged
    {
        public Effect_Channel_Class Parent_Channel;
        public int Group_Num;
        private Visibility _Ctrl_Visibility = Visibility.Visible;
        public ObservableCollection<string> Items_Str
        {
            get
            {
                // For slot 1 of groups 0, 1, 2, 5, 8, 9, 10 and 11, the list is rebuilt on every
                // read with 91 entries. Entry i is 6.907755 * (table[slot 2's Select_Num] * 0.0208
                // / 1000) / (1 - i/100), rounded to hundredths and suffixed "S". Group 0 uses the
                // hall table, group 1 the room table, and the rest the plate table. Example: a
                // table value of 1000 gives about 0.1437 at i = 0 (shown as 0.14) and about 0.29
                // at i = 50.
                if ((Group_Num == 0 || Group_Num == 1 || Group_Num == 2 || Group_Num == 5 || Group_Num == 8 || Group_Num == 9 || Group_Num == 10 || Group_Num == 11)
                    && Mark_Num == 1)
                {
                    _Items_Str = new ObservableCollection<string> { };
                    double[] fff = Const_P.Plate_Roomsize_Value;
                    if (Group_Num == 0) fff = Const_P.Hall_Roomsize_Value;
                    if (Group_Num == 1) fff = Const_P.Room_Roomsize_Value;
                    for (int i = 0; i < 91; i++)
                    {
                        double d = i / 100.0;
                        double dd = fff[Parent_Channel.ECC[Group_Num][2].Select_Num] * 0.0208 / 1000;
                        double ddd = 6.907755 * dd / (1 - d);
                        var dddd = (int)Math.Round(ddd * 100);
                        var ddddd = dddd * 0.01;
                        _Items_Str.Add(ddddd.ToString() + "S");
                    }
                }
                // Other controls get the last assigned list, initially Raw_Items. For rebuilt
                // slots, an assignment is replaced on the next read.
                return _Items_Str;
            }
            set 
            {
                _Items_Str = value;
                OnPropertyChanged("Items_Str");
            }
        }
        /// <summary>
        /// Item text of every other control: its device value is a plain step, index n shows "n"
        /// (256 steps, as long as the room-size tables that the decay list indexes).
        /// </summary>
        private static readonly ObservableCollection<string> Raw_Items = new ObservableCollection<string>(Dm48.View.ChannelPage.Raw_Values);
        /// <summary>
        /// All other controls share this one static instance until a setter replaces it.
        /// </summary>
        private ObservableCollection<string> _Items_Str = Raw_Items;
        private ObservableCollection<double> _Items_Str_double = new ObservableCollection<double> { };
        public ObservableCollection<double> Items_Str_double
        {
            get
            {
                // Uses the same formula without rounding, so index i holds the exact value behind
                // text i. Other controls get an empty list unless one is assigned.
                if ((Group_Num == 0 || Group_Num == 1 || Group_Num == 2 || Group_Num == 5 || Group_Num == 8 || Group_Num == 9 || Group_Num == 10 || Group_Num == 11)
                    && Mark_Num == 1)
                {
                    _Items_Str_double = new ObservableCollection<double> { };
                    double[] fff = Const_P.Plate_Roomsize_Value;
                    if (Group_Num == 0) fff = Const_P.Hall_Roomsize_Value;
                    if (Group_Num == 1) fff = Const_P.Room_Roomsize_Value;
                    for (int i = 0; i < 91; i++)
                    {
                        double d = i / 100.0;
                        double dd = fff[Parent_Channel.ECC[Group_Num][2].Select_Num] * 0.0208 / 1000;
                        double ddd = 6.907755 * dd / (1 - d);
                        _Items_Str_double.Add(ddd);
                    }
                }
                return _Items_Str_double;
            }
            set
            {
                _Items_Str_double = value;
                OnPropertyChanged("Items_Str_double");
            }
        }
        public Visibility Ctrl_Visibility
        {
            get { return _Ctrl_Visibility; }
            set 
            {
                _Ctrl_Visibility = value;
                OnPropertyChanged("Ctrl_Visibility");
            }
        }
        public int Select_Num
        {
            get { return _Select_Num; }
            set { _Select_Num = value;OnPropertyChanged("Select_Num"); }
        }
        private string _Effect_Name = "";
        public string Effect_Name
        {
            get { return _Effect_Name; }
            set 
            {
                _Effect_Name = value;
                OnPropertyChanged("Effect_Name");
            }
        }
        private int _Select_Num = 0;
        public int Mark_Num = 0;
        public void Slider_ArcSegment_Value_Change(Object sender, RoutedEventArgs e)
        {
            User_Ctrl.Slider_ArcSegment sas = (User_Ctrl.Slider_ArcSegment)sender;
            // When connected, only slot and value are sent, and Select_Num is not changed here.
            if (Dm48.ViewModel.MainViewModel.Is_Connect)
            {
                Send_Datas.SD.Send_Effect(Mark_Num, sas.Send_Num);
            }
            else
            {
                Select_Num = sas.Send_Num;
                // Offline, a change to slot 2 makes slot 1 rebuild, because both of slot 1's lists
                // index the table with slot 2's Select_Num.
                if((Group_Num == 0 || Group_Num == 1 || Group_Num == 2 || Group_Num == 5 || Group_Num == 8 || Group_Num == 9 || Group_Num == 10 || Group_Num == 11)
                    && Mark_Num == 2)
                {
                    Parent_Channel.ECC[Group_Num][1].Refresh_Items();
                }
            }
            
        }
        /// <summary>
        /// Makes bindings reread both getters, which rebuild the lists from slot 2's current
        /// selection.
        /// </summary>
        public void Refresh_Items()
        {
            OnPropertyChanged("Items_Str");
            OnPropertyChanged("Items_Str_double");
        }
    }
}

/*
 * Drives the network-adapter selection window: it lists local addresses found by Get_NET and, on
 * confirmation, opens the UDP broadcast on the chosen one. Win_Load and Refersh clear the list and
 * start a scan. Scan_Over receives the result, stores it and adds the names on the dispatcher.
 * Confirm needs an index that is valid in both lists, and closing the window without a confirmed
 * choice ends the process.
 */
using Dm48.View;
using Library_For_All;
using static Library_For_All.Communication_Class;
using static Library_For_All.Communication_Class.Get_NET;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dm48.ViewModel
{
    public class Net_Select_ViewModel : Ctrl_PropertyChanged
    {
        public int Net_Select_Index
        {
            get { return _Net_Select_Index; }
            set { _Net_Select_Index = value; OnPropertyChanged("Net_Select_Index"); }
        }

        public ObservableCollection<string> IP_List_STR
        {
            get { return _IP_List_STR; }
            set { _IP_List_STR = value; OnPropertyChanged("IP_List_STR"); }
        }

        public bool Refresh_BTN_Enable
        {
            get { return _Refresh_BTN_Enable; }
            set { _Refresh_BTN_Enable = value; OnPropertyChanged("Refresh_BTN_Enable"); }
        }

        /// <summary>
        /// Set only by a Confirm that passes its index check; Close_Win reads it to tell a
        /// confirmed close from a cancel.
        /// </summary>
        private bool Had_Select = false;
        private bool _Refresh_BTN_Enable = true;
        private int _Net_Select_Index = 0;

        public My_Command Win_Load_Command
        {
            get;
            set;
        }
        public My_Command Win_Close_Command
        {
            get;
            set;
        }
        public My_Command Refresh_Command
        {
            get;
            set;
        }
        public My_Command<object> Confirm_Command
        {
            get;
            set;
        }
        private ObservableCollection<string> _IP_List_STR = new ObservableCollection<string>();
        private List<IPAdr_Info> IP_List = new List<IPAdr_Info>();
        public static Net_Select_ViewModel SNVM =new Net_Select_ViewModel();

        /// <summary>
        /// Every instance, SNVM included, adds its Scan_Over to the static Scan_Over_Handler.
        /// </summary>
        public Net_Select_ViewModel()
        {
            Win_Load_Command = new My_Command(Win_Load);
            Refresh_Command = new My_Command(Refersh);
            Confirm_Command = new My_Command<object>(Confirm);
            Win_Close_Command = new My_Command(Close_Win);
            Get_NET.Scan_Over_Handler += Scan_Over;
        }

       
        /// <summary>
        /// IP_List is replaced at once, while IP_List_STR fills later on the dispatcher, so for a
        /// moment the two can differ in length; Confirm checks both. Names are appended rather than
        /// replaced, which is why each scan is preceded by a Clear.
        /// </summary>
        public void Scan_Over(List<IPAdr_Info> Adrs)
        {
            IP_List = Adrs;
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                foreach (IPAdr_Info ua in Adrs)
                {
                    IP_List_STR.Add(ua.IP_Name);
                }

                // Selects the first address and re-enables the Refresh button that Refersh
                // disabled.
                Net_Select_Index = 0;
                Refresh_BTN_Enable = true;
            });
        }

        public void Win_Load()
        {
            IP_List_STR.Clear();
            Get_NET.GetInternalIP();
        }

        public void Confirm(object obj)
        {
            // With an empty scan result every index fails this check, so Confirm does nothing.
            if (Net_Select_Index < 0 || Net_Select_Index >= IP_List.Count || Net_Select_Index >= IP_List_STR.Count)
            {
                return;
            }
            // Set before the window closes, so that Close_Win, if it runs during the close, does
            // not exit.
            Had_Select = true;
            // Binds the UDP broadcast to the chosen adapter's address on port 8000 for both ports.
            // Net_Select_Index must point into IP_List, so without a valid selection nothing happens.
            Library_For_All.Communication_Class.Udp_Broadcast.Udp_broadcast = new Library_For_All.Communication_Class.Udp_Broadcast(IP_List[Net_Select_Index].IPAddress.ToString(), 8000, 8000);
            Library_For_All.Communication_Class.Udp_Broadcast.Udp_broadcast.Begin_Receive();
            // obj must be the Net_Select_Win; any other type gives null here, and the Close call
            // then throws.
            Dm48.View.Net_Select_Win Net_Win = obj as Dm48.View.Net_Select_Win;
            Net_Win.Close();
        }

        public void Refersh()
        {
            // Stays disabled until Scan_Over reports the scan result.
            Refresh_BTN_Enable = false;
            IP_List_STR.Clear();
            Get_NET.GetInternalIP();
        }

        public void Close_Win()
        {
            if(!Had_Select)
            {
                // No address was confirmed, so the whole application ends with exit code 0.
                Environment.Exit(0);
            }
        }
    }
}

/*
 * Models one mute group: 76 membership flags, an Active flag, a selection flag and the group's
 * names, with commands bound from the UI. Each action branches on MainViewModel.Is_Connect. When
 * connected, changes go to the device through Send_Datas.SD. When offline, the local properties or
 * the parent Device are updated directly. Selecting a group or toggling it also requests a page
 * refresh for that group.
 */
using Dm48.ViewModel;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using static Dm48.Bean.Const_P;

namespace Dm48.Bean
{
    public class Mute_Group_Class : Library_For_All.Ctrl_PropertyChanged
    {
        public Device Parent;
        private bool _Active = false;
        /// <summary>
        /// One flag per slot, all false after the constructor adds 76 entries; Active_Change treats
        /// any true entry as the group having members.
        /// </summary>
        public ObservableCollection<bool> Mute_Group_Data = new ObservableCollection<bool>();
        private bool _Is_Select = false;
        private string _Channel_Stand_Names;
        private string _Channel_Names;
        public int Num;
        public Mute_Group_Class()
        {
            DCA_Channel_Select_Change_Command = new Library_For_All.My_Command<object>(DCA_Channel_Select_Change);
            DCA_Channel_Name_Change_Command = new Library_For_All.My_Command<object>(DCA_Channel_Name_Change);
            for (int i = 0; i < 76; i++)
            {
               Mute_Group_Data.Add(false);
            }
        }
        public bool Active
        {
            get { return _Active; }
            set
            {
                _Active = value;
                OnPropertyChanged("Active");
            }
        }


        public bool Is_Select
        {
            get { return _Is_Select; }
            set { _Is_Select = value; OnPropertyChanged("Is_Select"); }
        }
        public string Channel_Stand_Names
        {
            get { return _Channel_Stand_Names; }
            set { _Channel_Stand_Names = value; OnPropertyChanged("Channel_Stand_Names"); }

        }


        public string Channel_Names
        {
            get { return _Channel_Names; }
            set { _Channel_Names = value; OnPropertyChanged("Channel_Names"); }

        }
        public Library_For_All.My_Command<object> DCA_Channel_Select_Change_Command { get; set; }
        public Library_For_All.My_Command<object> DCA_Channel_Name_Change_Command { get; set; }
        /// <summary>
        /// Opens the rename dialog with the current name. When connected, the new name is only sent
        /// to the device and Channel_Names is not changed here; offline, the name is stored
        /// locally.
        /// </summary>
        public void DCA_Channel_Name_Change(object OBJ)
        {
            View.Channel_Name_Change_Win cnv = new View.Channel_Name_Change_Win(Channel_Names, 8, 0);
            if (cnv.ShowDialog() == true)
            {
                if (MainViewModel.Is_Connect)
                {
                    Send_Datas.SD.Send_Mute_Group_Name(Num, cnv.New_Name);
                }
                else
                    Channel_Names = cnv.New_Name;
            }
        }
        public void DCA_Channel_Select_Change(object OBJ)
        {
            // Broadcasts the group number to messenger listeners first, then requests the device
            // page for this group.
            DM_Messenger_Comm.Notify("Mute_Change_Group", Num);
            Send_Datas.SD.Send_Bytes_Change_Page(16, 1, Num);
        }

        public void Active_Change(object sender, RoutedEventArgs e)
        {
            User_Ctrl.Button_bool b = (User_Ctrl.Button_bool)sender;
            bool Send_Bool = b.Send_Bool;

            // If no slot in Mute_Group_Data is true, the group is forced off and false is sent,
            // whatever the button asked for.
            bool tempbool = false;
            foreach (bool item in Mute_Group_Data)
            {
                if (item == true)
                {
                    tempbool = true;
                }
            }
            if (tempbool == false)
            {
                Active = false;
                Send_Bool = false;
            }
            // The group index is read from the button's Tag, not from Num.
            int i = (int)b.Tag;
            // Offline, the button state and the parent's channel mute display are updated here;
            // when connected, only the commands below are sent.
            if (!MainViewModel.Is_Connect)
            {
                b.Is_Press = Send_Bool;
                Parent.Refresh_Mute_Group_To_Channel(i);
            }
            Send_Datas.SD.Send_Mute_Group_ONOFF(i, Send_Bool);
            // Blocks the calling thread for 70 ms between the on/off command and the page request.
            Thread.Sleep(70);
            Send_Datas.SD.Send_Bytes_Change_Page(16, 1, i);



        }
    }

}

/*
 * Exposes one DCA channel slot, the Num index into its Parent device's DCA_Channel_DataS, to the
 * view: the name properties read through to that entry, and two commands rename or select the
 * channel. Parent and Num must be set before the name properties are read.
 */
using Dm48.Bean;
using Dm48.View;
using Dm48.ViewModel;
using Library_For_All;
using System.Collections.ObjectModel;

namespace Dm48.Bean
{
    public class DCA_Class : Ctrl_PropertyChanged
    {
        MainViewModel MVM => MainViewModel.VM;
        public Device Parent;
        public int Num;
        private bool _Is_Select = false;
        public bool Is_Select { get=>_Is_Select;set { _Is_Select = value; OnPropertyChanged(nameof(Is_Select)); } }
        /// <summary>
        /// The setter ignores the value and only raises the notification, so bindings re-read the
        /// device entry; a null entry reads as an empty string.
        /// </summary>
        public string Channel_Stand_Names { get=>Parent.DCA_Channel_DataS[Num] == null?"": Parent.DCA_Channel_DataS[Num].Channel_Stand_Names; set { OnPropertyChanged(nameof(Channel_Stand_Names)); } }
        public string Channel_Names { 
            get => Parent.DCA_Channel_DataS[Num] == null ? "" : Parent.DCA_Channel_DataS[Num].Channel_Names;
            set {
                Parent.DCA_Channel_DataS[Num].Channel_Names = value;
                OnPropertyChanged(nameof(Channel_Names)); 
            }
        }

        public ObservableCollection<bool> DCA_Group_Data = new ObservableCollection<bool>();

        public My_Command<object> DCA_Channel_Select_Change_Command { get; set; }
        public My_Command<object> DCA_Channel_Name_Change_Command { get; set; }
        public DCA_Class()
        {
            DCA_Channel_Select_Change_Command = new My_Command<object>(DCA_Channel_Select_Change);
            DCA_Channel_Name_Change_Command = new My_Command<object>(DCA_Channel_Name_Change);
            for (int i = 0; i < 76; i++)
                DCA_Group_Data.Add(false);
        }
        /// <summary>
        /// Lets callers refresh the shown name after the device entry has changed elsewhere.
        /// </summary>
        public void Update_Name() {
            OnPropertyChanged(nameof(Channel_Names));
        }
        public void DCA_Channel_Name_Change(object OBJ)
        {
            Channel_Name_Change_Win win = new Channel_Name_Change_Win(Channel_Names, 8, 0);
            if (win.ShowDialog() == true)
            {
                // When connected, the new name is sent to the device together with the current
                // device's gain, mute, solo and colour for this slot, and nothing changes locally;
                // offline, the name is written straight into the entry.
                if (MainViewModel.Is_Connect)
                    Bean.Send_Datas.SD.Send_DCA_Name(Num, win.New_Name, MVM.Current_Dev.DCA_Channel_DataS[Num].Channel_Show_Gain_Num, MVM.Current_Dev.DCA_Channel_DataS[Num].Channel_Mute, MVM.Current_Dev.DCA_Channel_DataS[Num].Channel_Solo, MVM.Current_Dev.DCA_Channel_DataS[Num].Channel_Color_Num);
                else
                    Channel_Names = win.New_Name;
            }
        }
        public void DCA_Channel_Select_Change(object OBJ)
        {
            Library_For_All.Communication_Class.Messenger.DM_Messenger_Comm.Notify("DCA_Change_Channel", Num);
            Bean.Send_Datas.SD.Send_Bytes_Change_Page(16, 0, Num);
        }
    }
}

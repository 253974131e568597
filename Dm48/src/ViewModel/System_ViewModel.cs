using Dm48.Bean;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.ObjectModel;

namespace Dm48.ViewModel
{
    /// <summary>
    /// The system page: interface language and the 16 user keys of the current device. Each user
    /// key is a System_Set_Class row (function, target and name); the start-up states of the keys
    /// live on the device.
    /// </summary>
    public class System_ViewModel : Ctrl_PropertyChanged
    {
        public static System_ViewModel VM = new System_ViewModel();

        private MainViewModel MVM { get { return MainViewModel.VM; } }
        private int _Language_Num = (int)Info_Text.Language.Language_English;
        private ObservableCollection<System_Set_Class> _User_Key_Datas = new ObservableCollection<System_Set_Class>();

        /// <summary>
        /// Interface language, an Info_Text.Language value (0 English, 1 Chinese); stored in
        /// Setting.ini as "Lang".
        /// </summary>
        public int Language_Num
        {
            get { return _Language_Num; }
            set { _Language_Num = value; OnPropertyChanged("Language_Num"); }
        }
        /// <summary>
        /// The 16 user key rows; NO_STR is the 1-based key number.
        /// </summary>
        public ObservableCollection<System_Set_Class> User_Key_Datas
        {
            get { return _User_Key_Datas; }
            set { _User_Key_Datas = value; OnPropertyChanged("User_Key_Datas"); }
        }
        /// <summary>
        /// What the start-up buttons of the user keys bind to: the current device, which holds
        /// User_Key_Startup and User_Key_Startup_Visibility. The setter only raises the change.
        /// </summary>
        public object User_Key_Startup_DataContext
        {
            get { return MVM.Current_Dev; }
            set { OnPropertyChanged("User_Key_Startup_DataContext"); }
        }

        public System_ViewModel()
        {
            Build_User_Keys(50);
            DM_Messenger_Comm.Register("System_Page_Refresh", System_Page_Refresh);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
        }

        /// <summary>
        /// Makes the 16 key rows with the function lists of model Appid.
        /// </summary>
        private void Build_User_Keys(int Appid)
        {
            ObservableCollection<System_Set_Class> Keys = new ObservableCollection<System_Set_Class>();
            for (int i = 0; i < 16; i++)
            {
                Keys.Add(new System_Set_Class(Appid) { NO_STR = (i + 1).ToString(), ITEM_STR = "User Key " + (i + 1) });
            }
            User_Key_Datas = Keys;
        }

        /// <summary>
        /// Copies the function and target of every key row into the device's KEY_ITEM and KEY_DES,
        /// so that what is sent for a key matches the page.
        /// </summary>
        public void Set_DATA_Key()
        {
            Device D = MVM.Current_Dev;
            for (int i = 0; i < User_Key_Datas.Count && i < D.KEY_ITEM.Count; i++)
            {
                D.KEY_ITEM[i] = User_Key_Datas[i].Key_Item_Select_Index;
                D.KEY_DES[i] = User_Key_Datas[i].Key_Des_Select_Index;
            }
        }

        /// <summary>
        /// The device settings were read: the key rows show the device's KEY_ITEM and KEY_DES.
        /// </summary>
        public void System_Page_Refresh()
        {
            Dispatcher_BeginInvoke.Make_Action(Refresh_User_Keys);
        }

        private void Refresh_User_Keys()
        {
            Device D = MVM.Current_Dev;
            for (int i = 0; i < User_Key_Datas.Count && i < D.KEY_ITEM.Count; i++)
            {
                System_Set_Class Key = User_Key_Datas[i];
                // A function number the model does not list is shown as "No Assign".
                Key.Key_Item_Select_Index = D.KEY_ITEM[i] < Key.Key_Select_Items.Count ? D.KEY_ITEM[i] : 0;
                Key.Sample_Rate_Change();
                Key.Key_Select_Items1_Change();
                Key.Key_Des_Select_Index = D.KEY_DES[i];
            }
            OnPropertyChanged("User_Key_Startup_DataContext");
        }

        /// <summary>
        /// Another device was chosen: the key rows get that model's function lists.
        /// </summary>
        private void Device_Type_Change()
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                Build_User_Keys(MVM.Current_Dev.Appid);
                Refresh_User_Keys();
            });
        }

        private void Change_Sample_Rate()
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                foreach (var Key in User_Key_Datas) Key.Sample_Rate_Change();
            });
        }
    }
}

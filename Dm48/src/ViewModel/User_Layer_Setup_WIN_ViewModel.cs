/*
 * Holds the combo-box selections of a per-type user layer screen and converts between those list
 * indices and the channel numbers stored in the current device's User_Layer table. Read_Data fills
 * the 16 slot indices from User_Layer[type], Set_Data writes one slot back, and Select_Change
 * sends the whole layer to the device when connected. The conversion depends on Appid: 50 hides
 * two channels at the 96k rate and maps the list's last entry to -1, while 93, 94, 114 and 127 map
 * entry 40 to -1. Other Appids are neither read nor written.
 */
using static Library_For_All.Communication_Class.Messenger;
using System;
using System.Collections.ObjectModel;
using User_Ctrl;

namespace Dm48.ViewModel
{
    public class User_Layer_Setup_WIN_ViewModel : Library_For_All.Ctrl_PropertyChanged
    {
        /// <summary> MainViewModel </summary>
        private MainViewModel MVM { get { return MainViewModel.VM; } }

        /// <summary>
        /// Created when the class is first used. Its constructor reads
        /// MainViewModel.VM.Current_Dev, so that device must already be set by then.
        /// </summary>
        public static User_Layer_Setup_WIN_ViewModel VM = new User_Layer_Setup_WIN_ViewModel();

        /// <summary> 输出类型 </summary>
        public int Type_Select_Index { get { return _Type_Select_Index; } set { _Type_Select_Index = value; OnPropertyChanged("Type_Select_Index"); } }
        private int _Type_Select_Index = 0;

        /// <summary> 每通道选择的 索引 </summary>
        public ObservableCollection<int> Channel_Select_Indexs
        {
            get { return _Channel_Select_Indexs; }
            set
            {
                _Channel_Select_Indexs = value;
                OnPropertyChanged("Channel_Select_Indexs");
            }
        }
        ObservableCollection<int> _Channel_Select_Indexs = new ObservableCollection<int>();
        #region 数据值修改和读取
        public User_Layer_Setup_WIN_ViewModel()
        {
            // Sixteen slots are fixed here, and Read_Data loops over this count, so each
            // User_Layer row it reads needs at least 16 entries.
            for (int ii = 0; ii < 16; ii++)
            {
                _Channel_Select_Indexs.Add(0);
            }
            Read_Data(0);

            // Lets other code ask, through the messenger, for a reload of the currently selected
            // type.
            DM_Messenger_Comm.Register("Refresh_User_Layer_Win", Refresh);
        }
        public void Refresh()
        {
            Read_Data(Type_Select_Index);
        }
        /// <summary> 保存所有通道设置的数据值 </summary>
        public void Set_Data(int Channel_Type, int Channel_Select)
        {
            if (MVM.Current_Dev.Appid == 50)
            {

                int Index = Channel_Select_Indexs[Channel_Select];
                // Entry count of the channel list for the current rate (SAMPLING_RATE 0 uses the
                // 48k list); its last entry stands for the empty channel.
                int temp_channels_count = MVM.Current_Dev.SAMPLING_RATE == 0 ? Bean.Const_P.All_Channel_STR.Count : Bean.Const_P.All_Channel_STR_96K.Count;
                // 如果是 空通道的话 就是-1
                if (Index == temp_channels_count - 1)
                {
                    MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = -1;
                }
                //如果大于扩展几组值的话 要加2（就是加48k系列的mix43和mix44通道）
                else if (Index >= 66)
                {
                    // At 96k, list entries from 66 upward sit two below their stored number, so
                    // entry 66 is stored as 68; at 48k the number is unchanged. The empty check
                    // above runs first, so the last entry gives -1 even when it is 66 or more.
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                        MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = Index;
                    else
                        MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = Index + 2;
                }
                else
                {
                    MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = Index;
                }
            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                int Index = Channel_Select_Indexs[Channel_Select];
                MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = Index;
                // Entry 40 stands for the empty channel on these devices and is stored as -1;
                // other entries are stored unchanged.
                if (Index == 40)
                    MVM.Current_Dev.User_Layer[Channel_Type][Channel_Select] = -1;
            }
        }


        /// <summary> 更新或者读取数据值 </summary>
        public void Read_Data(int Type)
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                for (int ii = 0; ii < Channel_Select_Indexs.Count; ii++)
                {
                    int Index = MVM.Current_Dev.User_Layer[Type][ii];
                    // 用户通道数  
                    int temp_channels_count = MVM.Current_Dev.SAMPLING_RATE == 0 ? Bean.Const_P.All_Channel_STR.Count : Bean.Const_P.All_Channel_STR_96K.Count;
                    //如果大于等于66的话 减去2 因为48k系列的mix43和mix44通道不需要显示
                    if (Index >= 66)
                    {
                        // Inverse of Set_Data: at 96k a stored 68 shows as entry 66.
                        if (MVM.Current_Dev.SAMPLING_RATE == 0)
                            Channel_Select_Indexs[ii] = Index;
                        else
                            Channel_Select_Indexs[ii] = Index - 2;
                    }
                    //等于-1的时候 显示 空通道
                    else if (Index == -1)
                    {
                        Channel_Select_Indexs[ii] = temp_channels_count - 1;
                    }
                    else
                    {
                        Channel_Select_Indexs[ii] = Index;
                    }
                }
            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                for (int ii = 0; ii < Channel_Select_Indexs.Count; ii++)
                {
                    int Index = MVM.Current_Dev.User_Layer[Type][ii];
                    if (Index == -1)
                    {
                        // Reverse of Set_Data: a stored -1 shows as entry 40.
                        Channel_Select_Indexs[ii] = 40;
                    }
                    else
                    {
                        Channel_Select_Indexs[ii] = Index;
                    }
                }
            }
        }
        #endregion

        /// <summary> 类型选择改变 </summary>
        public void Type_Change(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Select_Change returns while Reading is true, so slot changes caused by the reload
            // are neither written back into User_Layer nor sent.
            Reading = true;
            Read_Data(Type_Select_Index);
            Bean.Send_Datas.SD.Send_Bytes_Change_Page(8, Type_Select_Index, 0);
            Reading = false;
        }

        private bool Reading = false;

        /// <summary> 选择改变 </summary>
        public void Select_Change(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Reading)
                return;
            // The Tag must hold an int slot number within the 16 slots; it is used both as the
            // Channel_Select_Indexs index and as the second User_Layer index.
            TComboBox TC = (TComboBox)sender;
            Set_Data(Type_Select_Index, (int)TC.Tag);
            // The edit is stored locally either way, but the whole layer goes to the device only
            // while connected.
            if (MainViewModel.Is_Connect)
            {
                Bean.Send_Datas.SD.Send_User_Layer();
            }
        }

        public void Close_Win_Turn_Page(object sender, EventArgs e)
        {
            Bean.Send_Datas.SD.Send_Bytes_Change_Page_Base_Page_Num(9);
        }

    }
}

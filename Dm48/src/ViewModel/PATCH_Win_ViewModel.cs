/*
 * Backs the patch window: six page flags mark the selected page, and 56 PATCH_Class slots show
 * that page's entries from the current device. PATCH_Select takes the page number from the pressed
 * button's Tag, refreshes the slots and then sends a page-change message. Card_Type_Output builds
 * the output label from the device's card type.
 */
using Dm48.Bean;
using Library_For_All;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;

namespace Dm48.ViewModel
{
    public class PATCH_Win_ViewModel : Ctrl_PropertyChanged
    {
        private MainViewModel MVM
        {
            get { return Dm48.ViewModel.MainViewModel.VM; }
        }

        /// <summary>
        /// Holds one flag per patch page; Refersh_Data sets exactly one of them to true.
        /// </summary>
        public ObservableCollection<bool> Select_Set_PATCH
        {
            get { return _Select_Set_PATCH; }
            set { _Select_Set_PATCH = value; OnPropertyChanged("Select_Set_PATCH"); }
        }

        public ObservableCollection<PATCH_Class> PATCH_CTRL_DataContext
        {
            get
            {
                return _PATCH_CTRL_DataContext;
            }
            set
            {
                _PATCH_CTRL_DataContext = value;
                OnPropertyChanged("PATCH_CTRL_DataContext");
            }
        }

        /// <summary>
        /// CARD_TYPE_STR[1] gives USB, [6] gives AES67, and any other card type gives Dante, each
        /// followed by the localized word for Output.
        /// </summary>
        public string Card_Type_Output
        {
            get
            {
                string str = "Digital " + Library_For_All.LocalizationXamlManager.GetString("Output");


                if (MVM.Current_Dev.CARD_TYPE == Const_P.CARD_TYPE_STR[1])
                {
                    str = "USB " + Library_For_All.LocalizationXamlManager.GetString("Output");
                }
                else if (MVM.Current_Dev.CARD_TYPE == Const_P.CARD_TYPE_STR[6])
                {
                    str = "AES67 " + Library_For_All.LocalizationXamlManager.GetString("Output");
                }
                else
                {
                    str = "Dante " + Library_For_All.LocalizationXamlManager.GetString("Output");
                }
                return str;
            }
            // Ignores the value; assigning anything only raises change, so bindings read the label
            // again.
            set
            {
                OnPropertyChanged("Card_Type_Output");
            }
        }



      

        public static PATCH_Win_ViewModel VM=new PATCH_Win_ViewModel();

        private ObservableCollection<PATCH_Class> _PATCH_CTRL_DataContext = new ObservableCollection<PATCH_Class>();

        private ObservableCollection<bool> _Select_Set_PATCH = new ObservableCollection<bool>();

        public PATCH_Win_ViewModel()
        {
            for(int i=0; i<6;i++)
            {
                _Select_Set_PATCH.Add(false);
            }
            // 56 patch slots. Refersh_Data overwrites these by index, so a PATCH_Datas page with
            // more than 56 entries shows only its first 56.
            for (int i = 0; i < 56; i++)
            {
                _PATCH_CTRL_DataContext.Add(new PATCH_Class());
            }
           
        }

        public void PATCH_Select(object sender, RoutedEventArgs e)
        {
            User_Ctrl.Button_bool Menu_btn = (User_Ctrl.Button_bool)sender;
            // The Tag must be a string holding a page number from 0 to 5; other text makes
            // int.Parse throw, and a number outside 0-5 fails in Refersh_Data.
            int Dtype = int.Parse((string)(Menu_btn.Tag));

            Refersh_Data(Dtype);

            // The slots are refreshed locally before the page-change message is sent with 13 and
            // Dtype.
            Send_Datas.SD.Send_Bytes_Change_Page(13, Dtype, 0);
        }

        public void Refersh_Data(int DType)
        {
            for (int i = 0; i < Select_Set_PATCH.Count; i++)
            {
                Select_Set_PATCH[i] = false;
            }
            // DType indexes both Select_Set_PATCH and PATCH_Datas, so it must be valid for both.
            Select_Set_PATCH[DType] = true;

            // Slots beyond this page's count get an empty, collapsed entry, so no cell of the
            // previously shown page stays on screen.
            for (int i = 0; i < PATCH_CTRL_DataContext.Count; i++)
            {
               
                // For example, a page of 40 entries fills slots 0-39 with its own entries and
                // slots 40-55 with new empty entries tied to the current device.
                PATCH_CTRL_DataContext[i] = i < MVM.Current_Dev.PATCH_Datas[DType].Count ? MVM.Current_Dev.PATCH_Datas[DType][i] : new PATCH_Class { Parent_Device = MVM.Current_Dev };
            }
        }




        public void Close_Win_Turn_Page(object sender, EventArgs e)
        {
        }



       

    }
}

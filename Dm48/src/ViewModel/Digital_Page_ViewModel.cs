/*
 * Fills the digital page's 32 bound slots with the current device's first 32 channels and names
 * their digital inputs and outputs. The constructor creates placeholder slots and subscribes
 * Rest_Digital_Page to "Rest_Digital_Page"; the refill runs inside an action passed to
 * Dispatcher_BeginInvoke.Make_Action.
 */
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Dm48.ViewModel
{
    public class Digital_Page_ViewModel:Ctrl_PropertyChanged
    {
        private MainViewModel MVM { get { return MainViewModel.VM; } }


        public ObservableCollection<object> Channel_DataContents { get { return _Channel_DataContents; } set { _Channel_DataContents=value; OnPropertyChanged("Channel_DataContents"); } }
        private ObservableCollection<object> _Channel_DataContents = new ObservableCollection<object>();

        /// <summary>
        /// Steps of the digital gain knobs: the device byte (Digital_Input_Num / Digital_Output_Num)
        /// shown as is, since its dB scale is not known here.
        /// </summary>
        public static readonly System.Collections.Generic.List<string> Digital_Gain_STR = Enumerable.Range(0, 256).Select(i => i.ToString()).ToList();


        public Digital_Page_ViewModel()
        {
            // Placeholders, so Rest_Digital_Page can assign slots 0 to 31 by index.
            for (int i = 0; i < 32; i++)
            {
                this._Channel_DataContents.Add(new object());
            }
            Messenger.DM_Messenger_Comm.Register("Rest_Digital_Page", Rest_Digital_Page);
         
        }



        public void Rest_Digital_Page()
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    for (int i = 0; i < 32; i++)
                    {
                        // The device needs at least 32 channels. Names are one-based: channel i =
                        // 0 becomes "IN 1" and "OUT 1", and i = 31 becomes "IN 32" and "OUT 32".
                        // They are reset on every refill.
                        Channel_DataContents[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Input_Channel_Names = "IN " + (i + 1);
                        MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Digital_Output_Channel_Names = "OUT " + (i + 1);
                    }
                });
        }


        public static Digital_Page_ViewModel DPVM = new Digital_Page_ViewModel();
    }
}

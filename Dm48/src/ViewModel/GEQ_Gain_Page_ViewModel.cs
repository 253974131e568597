using Library_For_All;
using System.Collections.ObjectModel;

namespace Dm48.ViewModel
{
    /// <summary>
    /// One 31-band graphic EQ of the device (an item of Device.GPVMs). The GEQ page shows the
    /// selected one through GEQ_Page_ViewModel.GEQ_Gain_DataContext.
    /// </summary>
    public class GEQ_Gain_Page_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Gain index that the flat action writes to every band (0 dB).
        /// </summary>
        public const int Flat_Gain = 30;

        private ObservableCollection<int> _Gain_Num = new ObservableCollection<int>();
        private bool _GEQ_ON = false;
        private int _Current_Select = 0;

        /// <summary>
        /// Gain index of each of the 31 bands. Callers replace the whole collection when several
        /// bands change at once, so the setter raises the change for the new instance.
        /// </summary>
        public ObservableCollection<int> Gain_Num
        {
            get { return _Gain_Num; }
            set
            {
                _Gain_Num = value;
                OnPropertyChanged("Gain_Num");
            }
        }

        public bool GEQ_ON
        {
            get { return _GEQ_ON; }
            set
            {
                _GEQ_ON = value;
                OnPropertyChanged("GEQ_ON");
            }
        }

        /// <summary>
        /// Band (0 to 30) selected for editing.
        /// </summary>
        public int Current_Select
        {
            get { return _Current_Select; }
            set
            {
                _Current_Select = value;
                OnPropertyChanged("Current_Select");
            }
        }

        public GEQ_Gain_Page_ViewModel()
        {
            for (int i = 0; i < 31; i++)
            {
                _Gain_Num.Add(Flat_Gain);
            }
        }

        /// <summary>
        /// Selects a band again, e.g. after Gain_Num was replaced.
        /// </summary>
        public void Set_Current_Select(int Select)
        {
            Current_Select = Select;
        }
    }
}

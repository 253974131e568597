/*
 * Holds one equalizer band's settings (gain, frequency, Q factor, filter type, a flag byte, a
 * channel number and a disable flag) together with the three tables that gain, frequency and Q are
 * chosen from. Index setters pick a table entry, and index getters find positions by exact search,
 * so values and tables must agree for lookups to succeed. Every setter raises PropertyChanged,
 * which EQ_Ctrl_P2_V1_Style4 listens to. Copy transfers values and table references, and Is_Same
 * compares values. The class is serializable, with the event kept out of serialization.
 */
namespace User_Ctrl.EQ_Ctrl_P
{
    using FFT;
    using System;
    using System.ComponentModel;

    [Serializable]
    public class EQ_Parameter : INotifyPropertyChanged
    {
        /// <summary>
        /// Only stored, copied and compared; nothing in this class reads its bits.
        /// </summary>
        private byte _HPLFlags;

        /// <summary>
        /// Raises the event with a property name. The setters also raise PropertyChanged with null
        /// event args, so handlers must not assume e is non-null.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Default to the FFTConstaint arrays themselves, so every instance built by the
        /// parameterless constructor shares those arrays; Copy shares the source's arrays too.
        /// </summary>
        public double[] Set_F_List = FFTConstaint.FreqTable;
        public double[] Set_Q_List = FFTConstaint.QVFactorTable;
        public double[] Set_G_List = FFTConstaint.EqGain;

        /// <summary>
        /// This is the record of hardware which is parameter 9 channel num 通道是在哪一个硬件
        /// </summary>
        private int _Channel_Num = 0;
        /// <summary>
        /// Start values are element 0 of the FFTConstaint tables even when the three-array
        /// constructor supplies other tables, so F_Index and G_Index can be -1 on a new instance.
        /// </summary>
        private double _Gain = FFTConstaint.EqGain[0];
        private double _Freq = FFTConstaint.FreqTable[0];
        private double _Qfactor = FFTConstaint.QVFactorTable[0];
        private int _Q_Index = 0;
        private int _Filter_Type = 0;
        private bool _If_Disable_Channel = false;

        public EQ_Parameter()
        {

        }

        /// <summary>
        /// The arrays are kept by reference, not copied. A null array makes the index setters and
        /// index getters throw.
        /// </summary>
        public EQ_Parameter(double[] F_List, double[] Q_List, double[] G_List)
        {
            Set_F_List = F_List;
            Set_Q_List = Q_List;
            Set_G_List = G_List;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set Gain Freq Qfactor by GUI
        /// </summary>
        /// <param name="Gain_Index"></param>
        /// <param name="Freq_Index"></param>
        /// <param name="Q_Index"></param>
        public void Set_By_Index(int Gain_Index, int Freq_Index, int Q_Index, int T_Index)
        {
            Gain = Set_G_List[Gain_Index];
            Freq = Set_F_List[Freq_Index];
            // The Q index is stored before Qfactor is set, so handlers run by the Qfactor setter
            // already see the new Q_Index. An index outside its table throws
            // IndexOutOfRangeException, while T_Index is stored unchecked.
            _Q_Index = Q_Index;
            Qfactor = Set_Q_List[Q_Index];
            Filter_Type = T_Index;
        }

        public void Set_Gain_By_Index(int Gain_Index)
        {
            Gain = Set_G_List[Gain_Index];
        }
        public void Set_Freq_By_Index(int Freq_Index)
        {
            Freq = Set_F_List[Freq_Index];
        }
        public void Set_Q_By_Index(int Q_Index)
        {
            _Q_Index = Q_Index;
            Qfactor = Set_Q_List[Q_Index];
        }
        public void Set_T_By_Index(int T_Index)
        {
            Filter_Type = T_Index;
        }

        /// <summary>
        /// Found by exact double equality, with the first match winning and -1 when absent: Gain
        /// 3.0 finds the first 3.0 entry, while 3.0000001 gives -1. F_Index works the same way on
        /// Set_F_List and _Freq.
        /// </summary>
        public int G_Index
        {
            get
            {
                for (int i = 0; i < Set_G_List.Length; i++)
                {
                    if (Set_G_List[i] == _Gain)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        public int F_Index
        {
            get
            {
                for (int i = 0; i < Set_F_List.Length; i++)
                {
                    if (Set_F_List[i] == _Freq)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Stored rather than looked up. Only Set_By_Index, Set_Q_By_Index and Copy change it.
        /// </summary>
        public int Q_Index
        {
            get
            {
                return _Q_Index;
            }
        }

        /// <summary>
        /// Order is gain, frequency, Q, type. Unlike G_Index, a value missing from its table leaves
        /// 0 because the new array starts zeroed, so 0 can mean either the first entry or no match.
        /// The Q slot is searched from Qfactor, not taken from the stored Q_Index.
        /// </summary>
        public int[] Get_P_Index()
        {
            int[] APara = new int[4];
            for (int i = 0; i < Set_G_List.Length; i++)
            {
                if (Set_G_List[i] == Gain)
                {
                    APara[0] = i;
                    break;
                }
            }

            for (int i = 0; i < Set_F_List.Length; i++)
            {
                if (Set_F_List[i] == Freq)
                {
                    APara[1] = i;
                    break;
                }
            }

            for (int i = 0; i < Set_Q_List.Length; i++)
            {
                if (Set_Q_List[i] == Qfactor)
                {
                    APara[2] = i;
                    break;
                }
            }

            APara[3] = Filter_Type;

            return APara;
        }

        /// <summary>
        /// This setter, like Filter_Type, HPLFlags and If_Disable_Channel, raises PropertyChanged
        /// once with null args on every assignment, even when the value is unchanged.
        /// </summary>
        public int Channel_Num
        {
            get
            {
                return _Channel_Num;
            }
            set
            {
                _Channel_Num = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Raises twice per assignment, first with null args and then named, so each handler runs
        /// twice. Freq and Qfactor do the same.
        /// </summary>
        public double Gain
        {
            get
            {
                return _Gain;
            }
            set
            {
                _Gain = value;

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }

                // New info message is publised to ensure data model Set_By_EQ_Parameter function is fired ;
                this.OnPropertyChanged("Gain");
            }
        }
        public double Freq
        {
            get
            {
                return _Freq;
            }
            set
            {
                _Freq = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }

                // New info message is publised to ensure data model Set_By_EQ_Parameter function is fired ;
                this.OnPropertyChanged("Freq");
            }
        }
        public double Qfactor
        {
            get
            {
                return _Qfactor;
            }
            set
            {
                _Qfactor = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }

                // New info message is publised to ensure data model Set_By_EQ_Parameter function is fired ;
                this.OnPropertyChanged("Qfactor");
            }
        }
        public int Filter_Type
        {
            get
            {
                return _Filter_Type;
            }
            set
            {
                _Filter_Type = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }
            }
        }

        public byte HPLFlags
        {
            get
            {
                return _HPLFlags;
            }
            set
            {
                _HPLFlags = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }
            }
        }

        public bool If_Disable_Channel
        {
            get
            {
                return _If_Disable_Channel;
            }
            set
            {
                _If_Disable_Channel = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Raises ten PropertyChanged events in all: two each for Gain, Freq and Qfactor, and one
        /// each for the other four. _Q_Index is written after Qfactor, and the tables last, so
        /// handlers running mid-copy see the old Q_Index and search the old tables. Returns this
        /// for chaining; a null source throws.
        /// </summary>
        public EQ_Parameter Copy(EQ_Parameter EQ_)
        {
            Channel_Num = EQ_.Channel_Num;
            Gain = EQ_.Gain;
            Freq = EQ_.Freq;
            Qfactor = EQ_.Qfactor;
            _Q_Index = EQ_._Q_Index;
            Filter_Type = EQ_.Filter_Type;
            HPLFlags = EQ_.HPLFlags;
            If_Disable_Channel = EQ_.If_Disable_Channel;
            Set_G_List = EQ_.Set_G_List;
            Set_F_List = EQ_.Set_F_List;
            Set_Q_List = EQ_.Set_Q_List;
            return this;
        }

        /// <summary>
        /// Compares the seven values with exact equality. The stored Q index and the tables are
        /// ignored, so parameters built on different tables can still count as the same.
        /// </summary>
        public bool Is_Same(EQ_Parameter EQ_)
        {
            bool AboolResult = true;
            AboolResult = this.Channel_Num == EQ_.Channel_Num &&
                 this.Gain == EQ_.Gain &&
                 this.Freq == EQ_.Freq &&
                 this.Qfactor == EQ_.Qfactor &&
                 this.Filter_Type == EQ_.Filter_Type &&
                 this.HPLFlags == EQ_.HPLFlags &&
                 this.If_Disable_Channel == EQ_.If_Disable_Channel;
            return AboolResult;
        }
    }
}

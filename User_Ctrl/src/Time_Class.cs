/*
 * Holds dates and times as bindable objects and works out a time shifted by a number of minutes.
 * Ctrl_Time_Year carries a full date and time, and Ctrl_Time_Week carries a weekday name plus a
 * time of day. Both start at the current clock and raise PropertyChanged on every set.
 * Ctrl_Time_Data pairs one of each with Clock_time, a count of minutes. Its Over_ getters build a
 * DateTime from the assigned instance, add Clock_time minutes, and write the result into a cached
 * instance that they return. Clock_Time_Year and Clock_Time_Week must be assigned before the
 * matching getter or Copy is used.
 */
using System;
using System.ComponentModel;

namespace User_Ctrl
{
    /// <summary>
    /// Only groups the three nested classes; it has no members of its own.
    /// </summary>
    class Time_Class
    {
        public class Ctrl_Time_Year : INotifyPropertyChanged
        {
            private int _YEAR;
            private int _MONTH;
            private int _DAY;

            private int _HOUR;
            private int _MIN;
            private int _SEC;


            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Every setter in these classes raises PropertyChanged with the property's own name,
            /// even when the new value equals the old one.
            /// </summary>
            public int YEAR { get => _YEAR;
                set
                {
                    _YEAR = value;
                    OnPropertyChanged("YEAR");

                }
            }
            public int MONTH {
                get => _MONTH;
                set
                {
                    _MONTH = value;
                    OnPropertyChanged("MONTH");
                }
            }
            public int DAY
            {
                get => _DAY;
                set
                {
                    _DAY = value;
                    OnPropertyChanged("DAY");
                }
            }
            public int HOUR {
                get => _HOUR;
                set
                {
                    _HOUR = value;
                    OnPropertyChanged("HOUR");
                }
            }
            public int MIN
            {
                get => _MIN;
                set
                {
                    _MIN = value;
                    OnPropertyChanged("MIN");
                }
            }
            public int SEC
            {
                get => _SEC;
                set
                {
                    _SEC = value;
                    OnPropertyChanged("SEC");
                }
            }

            /// <summary>
            /// Setting each field through its property raises one change event per field. No
            /// handler can be attached yet, so nothing is notified.
            /// </summary>
            public Ctrl_Time_Year()
            {
                this.MONTH = DateTime.Today.Month;
                this.YEAR = DateTime.Today.Year;
                this.DAY = DateTime.Today.Day;
                this.HOUR = DateTime.Now.Hour;
                this.MIN = DateTime.Now.Minute;
                this.SEC = DateTime.Now.Second;
            }
            public Ctrl_Time_Year Copy()
            {
                // A shallow copy, which is enough because every field is an int. Handlers attached
                // to PropertyChanged on the original are also present on the copy.
                Ctrl_Time_Year new_Data = (Ctrl_Time_Year)this.MemberwiseClone();
                return new_Data;
            }
        }
        public class Ctrl_Time_Week : INotifyPropertyChanged
        {
            private string _WEEK_DAY;
            private int _HOUR;
            private int _MIN;
            private int _SEC;

            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public string WEEK_DAY
            {
                get => _WEEK_DAY;
                set
                {
                    _WEEK_DAY = value;
                    OnPropertyChanged("WEEK_DAY");
                }
            }
            public int HOUR
            {
                get => _HOUR;
                set
                {
                    _HOUR = value;
                    OnPropertyChanged("HOUR");
                }
            }
            public int MIN
            {
                get => _MIN;
                set
                {
                    _MIN = value;
                    OnPropertyChanged("MIN");
                }
            }
            public int SEC
            {
                get => _SEC;
                set
                {
                    _SEC = value;
                    OnPropertyChanged("SEC");
                }
            }

            public Ctrl_Time_Week()
            {
                // Stores the enum name, such as "Monday". The weekday switch in Ctrl_Time_Data
                // matches on these names.
                this.WEEK_DAY = DateTime.Today.DayOfWeek.ToString();
                this.HOUR = DateTime.Now.Hour;
                this.MIN = DateTime.Now.Minute;
                this.SEC = DateTime.Now.Second;
            }
            public Ctrl_Time_Week Copy()
            {
                Ctrl_Time_Week new_Data = (Ctrl_Time_Week)this.MemberwiseClone();
                return new_Data;
            }
        }
        public class Ctrl_Time_Data :INotifyPropertyChanged
        {

            public bool Week_or_Year_Mode = true ;
            /// <summary>
            /// Used as minutes by both Over_ getters. The default of 1 shifts by one minute, and a
            /// negative value shifts backwards.
            /// </summary>
            private int _Clock_time = 1;
            private Ctrl_Time_Year _Over_Ctrl_Time_Year = new Ctrl_Time_Year();
            private Ctrl_Time_Week _Over_Ctrl_Time_Week = new Ctrl_Time_Week();
            public event PropertyChangedEventHandler PropertyChanged;

            protected virtual void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            public int Clock_time
            {
                get => _Clock_time;
                set {
                    _Clock_time = value;
                    OnPropertyChanged("Clock_time");
                }
            }

            public Ctrl_Time_Year Clock_Time_Year;
            public Ctrl_Time_Year Over_Clock_Time_Year
            {
                get
                {
                    // Throws ArgumentOutOfRangeException if the fields don't form a valid date,
                    // such as DAY 31 in a 30-day month.
                    DateTime temp_Time = new DateTime(Clock_Time_Year.YEAR, Clock_Time_Year.MONTH, Clock_Time_Year.DAY, Clock_Time_Year.HOUR, Clock_Time_Year.MIN, Clock_Time_Year.SEC);
                    // For example, 10:59:30 with Clock_time 5 gives 11:04:30. A shift past
                    // midnight also moves DAY, MONTH or YEAR.
                    DateTime over_Time = temp_Time.AddMinutes(Clock_time);
                    _Over_Ctrl_Time_Year.YEAR = over_Time.Year;
                    _Over_Ctrl_Time_Year.MONTH = over_Time.Month;
                    _Over_Ctrl_Time_Year.DAY = over_Time.Day;

                    _Over_Ctrl_Time_Year.HOUR = over_Time.Hour;
                    _Over_Ctrl_Time_Year.MIN = over_Time.Minute;
                    _Over_Ctrl_Time_Year.SEC = over_Time.Second;
                    // Each read returns the same cached object and overwrites it, so a caller
                    // keeping the reference sees it change on the next read.
                    return _Over_Ctrl_Time_Year;
                }
            }

            public Ctrl_Time_Week Clock_Time_Week;
            public Ctrl_Time_Week Over_Clock_Time_Week
            {
                get
                {
                    string set_day = Clock_Time_Week.WEEK_DAY;
                    // A name that matches no case keeps this value, so it is handled like
                    // "Sunday".
                    int real_today = 9;
                    switch(set_day)
                    {
                        case "Sunday": real_today = 9; break;
                        case "Monday": real_today = 10; break;
                        case "Tuesday": real_today = 11; break;
                        case "Wednesday": real_today = 12; break;
                        case "Thursday": real_today = 13; break;
                        case "Friday": real_today = 14; break;
                        case "Saturday": real_today = 15; break;
                    }
                    // The year and month are fixed; only the day picked above varies. Just the
                    // weekday and time of the shifted result are read back, so the year and month
                    // never reach the output.
                    DateTime temp_Time = new DateTime(2021, 5, real_today, Clock_Time_Week.HOUR, Clock_Time_Week.MIN, Clock_Time_Week.SEC);
                    // For example, 23:59:30 plus 1 minute gives 00:00:30, and WEEK_DAY is then
                    // taken from the day that the rollover lands on.
                    DateTime over_Time = temp_Time.AddMinutes(Clock_time);
                    _Over_Ctrl_Time_Week.WEEK_DAY = over_Time.DayOfWeek.ToString();

                    _Over_Ctrl_Time_Week.HOUR = over_Time.Hour;
                    _Over_Ctrl_Time_Week.MIN = over_Time.Minute;
                    _Over_Ctrl_Time_Week.SEC = over_Time.Second;
                    return _Over_Ctrl_Time_Week;
                }
            }

            /// <summary>
            /// The parameter is not read; everything is copied from this instance.
            /// </summary>
            public Ctrl_Time_Data Copy(Ctrl_Time_Data ctrl_Data)
            {
                // This shallow clone still shares the cached _Over_ instances with the original,
                // so Over_ reads on either object overwrite the same cached objects.
                Ctrl_Time_Data new_Data = (Ctrl_Time_Data)this.MemberwiseClone();
                // Gives the copy its own Clock_Time_Week, so later edits to one object's week
                // fields don't show in the other. Throws if Clock_Time_Week is null.
                new_Data.Clock_Time_Week = ((Ctrl_Time_Data)this.MemberwiseClone()).Clock_Time_Week.Copy();
                // Does the same for Clock_Time_Year, which must also be non-null.
                new_Data.Clock_Time_Year = ((Ctrl_Time_Data)this.MemberwiseClone()).Clock_Time_Year.Copy();
                return new_Data;
            }

        }
    }
}

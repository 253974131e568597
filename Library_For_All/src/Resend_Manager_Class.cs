/*
 * Manages named resend timers, with four shared instances. Build_New_Timer only records a name's
 * action, interval and resend limit. The Resend_Timer itself is created on the first
 * Set_Timer_Work(name, true); later true calls reuse and restart it, and a false call stops,
 * disposes and removes it. Stop_All_Resend stops every timer in all four instances but leaves them
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
namespace Library_For_All
{
    public class Resend_Manager_Class  
    {

        public static Resend_Manager_Class CSP_Resend_Manager = new Resend_Manager_Class();
        public static Resend_Manager_Class Resend_Manager = new Resend_Manager_Class();
        public static Resend_Manager_Class AES67_Resend_Manager = new Resend_Manager_Class();
        public static Resend_Manager_Class E1000_4_Resend_Manager = new Resend_Manager_Class();
        

        public static void Stop_All_Resend()
        { CSP_Resend_Manager.Reset_All_Timers();
          Resend_Manager.Reset_All_Timers();
          AES67_Resend_Manager.Reset_All_Timers();
          E1000_4_Resend_Manager.Reset_All_Timers();
        }
        public Resend_Manager_Class()
        {

        }
        public Dictionary<string, Resend_Timer> Resend_Timers = new Dictionary<string, Resend_Timer>();
        public Dictionary<string, Action> Resend_ACT = new Dictionary<string, Action>();
        public Dictionary<string, int> Resend_Interval = new Dictionary<string, int>();
        public Dictionary<string, int> STR_TO_Resend_Times = new Dictionary<string, int>();
        /// <summary>
        /// 建立新頻道的Timer 
        /// </summary>
        /// <param name="Timer_Name"></param>
        /// <param name="Interval"></param>
        /// <param name="ACT"></param>
        /// <param name="Resend_Times"></param>
        public void Build_New_Timer(string Timer_Name,int Interval, Action ACT,int Resend_Times)
        {
            // Each name can be built only once: a second call with the same name throws from this
            // first Add and changes nothing.
            Resend_ACT.Add(Timer_Name, ACT);
            Resend_Interval.Add(Timer_Name, Interval);
            STR_TO_Resend_Times.Add(Timer_Name, Resend_Times);    
        }
        /// <summary>
        /// 將所有Timer 斷掉
        /// </summary>
        public void Reset_All_Timers()
        {
            // Timers are stopped, not removed, so a later Set_Timer_Work(name, true) restarts the
            // same timer with its count reset.
            foreach (Resend_Timer ResendTimers_value in Resend_Timers.Values)
            {
                ResendTimers_value.Stop();
            }
        }
        /// <summary>
        /// 取得Timer是否運作中
        /// </summary>
        /// <param name="Timer_Name"></param>
        /// <returns></returns>
        public bool Get_Timer_State(string Timer_Name)
        {

            // A name that was built but never started, or was switched off, reports false.
            if (Resend_Timers.Keys.Contains(Timer_Name))
            {
                return Resend_Timers[Timer_Name].Enabled;
            }
            else
            { return false; }



        }



        /// <summary>
        /// 接受B 就是True
        /// </summary>
        /// <param name="Timer_Name"></param>
        /// <param name="Is_Work"></param>
        public void Set_Timer_Work(string Timer_Name, bool Is_Work)
        {



            if (Is_Work)
            {
                if (Resend_Timers.Keys.Contains(Timer_Name))
                {
                    try
                    {
                        (Resend_Timers[Timer_Name] as Resend_Timer).Start_Timer();
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    try
                    {
                        // A name never passed to Build_New_Timer makes a lookup throw here, and
                        // the catch swallows it, so nothing starts. Timers made here have no
                        // failure action.
                        Resend_Timer New_Timer = new Resend_Timer(STR_TO_Resend_Times[Timer_Name], Resend_Interval[Timer_Name], Resend_ACT[Timer_Name]);
                        Resend_Timers.Add(Timer_Name, New_Timer);
                        (Resend_Timers[Timer_Name] as Resend_Timer).Start_Timer();
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            else
            {
                if (Resend_Timers.Keys.Contains(Timer_Name))
                {
                    // Dispose follows Stop and the entry is removed, so the next true call builds
                    // a fresh timer from the stored settings.
                    Resend_Timers[Timer_Name].Stop();
                    Resend_Timers[Timer_Name].Dispose();
                    Resend_Timers.Remove(Timer_Name);
                }
            }

        }
    }
}

/*
 * A System.Timers.Timer that repeats an action a set number of times, then stops and calls an
 * optional failure action. Start_Timer resets the count, so each run gets the full number of
 * resends.
 */
using System;
using System.Timers;
namespace Library_For_All
{
    public class Resend_Timer : Timer
    {
        int Resend_Times;//最大重發次數
        int Resend_Count = 0;//重發次數記數
        Action Timer_Handler_ACT;
          public Resend_Timer(int Resend_Times, int Interval, Action ACT,Action Send_Unsuccess_ACT = null)
        {
            this.Interval = Interval;
            this.Resend_Times = Resend_Times;
            Elapsed += (Timer_Handler);
            Timer_Handler_ACT = ACT;
            this.Send_Unsuccess_ACT = Send_Unsuccess_ACT;
        }

          public void Timer_Handler(object sender, ElapsedEventArgs e)
          {
                Resend_Count++;
                // The action first runs one Interval after start. With Resend_Times 3, ticks 1 to
                // 3 run it and tick 4 stops the timer; with 0, the first tick stops it.
                if (Resend_Count > Resend_Times)
                {
                    this.Stop();
                    Console.WriteLine("重發停止");
                    if (Send_Unsuccess_ACT != null)Send_Unsuccess_ACT();
                }
                else
                {
                    if (Timer_Handler_ACT != null) Timer_Handler_ACT();
                    Console.WriteLine("重發數{0}   {1}", Resend_Count.ToString(), DateTime.Now.ToLongTimeString());

                }
          }
          Action Send_Unsuccess_ACT;

          public void Start_Timer()
          {
              Console.WriteLine("重發開始計數{0}", DateTime.Now.ToLongTimeString());
              Resend_Count = 0;
              this.Start();
          }




    }
}

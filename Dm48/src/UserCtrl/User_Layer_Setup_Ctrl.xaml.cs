/*
 * Shows a channel picker whose list depends on Appid and sample rate. The constructor fills it
 * once, and Change_Items_By_Sample_Rate can be called again to swap the list.
 */
using System.Windows;
using System.Windows.Controls;
using Dm48.UserCtrl;
using Dm48.Model;
using Dm48.Bean;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// User_Layer_Setup_Ctrl.xaml 的交互逻辑
    /// </summary>
    public partial class User_Layer_Setup_Ctrl : UserControl
    {
        public User_Layer_Setup_Ctrl(int SR,int Appid)
        {
            InitializeComponent();
            Change_Items_By_Sample_Rate(SR, Appid);
        }

        /// <summary>
        /// 通过采样率改变选中项值
        /// </summary>
        public void Change_Items_By_Sample_Rate(int SR,int Appid)
        {
            // Appid 50 chooses by SR, with 0 giving All_Channel_STR and any other value giving the
            // 96K list. Every other Appid gets the DM24_12 list whatever SR is.
            if(Appid==50)
            {
                if (SR == 0)
                {
                    Channel_Select_CB.ItemsSource = Const_P.All_Channel_STR;
                }
                else
                {
                    Channel_Select_CB.ItemsSource = Const_P.All_Channel_STR_96K;
                }
            }
            else
            {
                Channel_Select_CB.ItemsSource = Const_P.All_Channel_STR_DM24_12;
            }
            
        }
    }
}

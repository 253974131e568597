/*
 * Drives the effect page: one effect channel and one effect type are shown at a time, and their 12
 * control objects fill the bound Effect_Ctrl_DataContext slots. Select_Change is the one method
 * that loads a channel and effect pair from MainViewModel.VM.Current_Dev. Effect_Refresh calls it
 * for the channel picked on the gain page, and the channel command calls it with that channel's
 * stored effect. The effect command first stores the new effect in the device and sends, then
 * reloads through it. The constructor queues an initial load of channel 0, effect 0.
 */
using Dm48.Bean;
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace Dm48.ViewModel
{
    public class Effect_Page_ViewModel:Ctrl_PropertyChanged
    {
        private MainViewModel MVM { get { return MainViewModel.VM; } }

        public ObservableCollection<object> Effect_Ctrl_DataContext { get { return _Effect_Ctrl_DataContext; } set { _Effect_Ctrl_DataContext=value; OnPropertyChanged("Effect_Ctrl_DataContext"); } }
        public int Channel_Select { get { return _Channel_Select; } set { _Channel_Select=value;OnPropertyChanged("Channel_Select"); } }
        public int Send_Effect_Select { get { return _Send_Effect_Select; } set { _Send_Effect_Select=value;OnPropertyChanged("Send_Effect_Select"); } }

        public int Effect_Select { get { return _Effect_Select; } set { _Effect_Select=value;OnPropertyChanged("Effect_Select"); } }
        public Object Btn_DataContext { get { return _Btn_DataContext; } set { _Btn_DataContext=value;OnPropertyChanged("Btn_DataContext"); } }
        public My_Command Channel_Select_Change_Command { get; set; }
        public My_Command Effect_Select_Change_Command { get; set; }
        private int _Channel_Select = 0;
        private int _Effect_Select = 0;
        private int _Send_Effect_Select = 0;
        private Object _Btn_DataContext = new object();
        private ObservableCollection<Object> _Effect_Ctrl_DataContext = new ObservableCollection<object>();

        public Effect_Page_ViewModel()
        {
            for (int i = 0; i < 12; i++)
            {
                this._Effect_Ctrl_DataContext.Add(new object());
            }
            Channel_Select_Change_Command = new My_Command(Channel_Select_Change);
            Effect_Select_Change_Command = new My_Command(Effect_Select_Change);
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                Select_Change(0, 0);
            });
            Messenger.DM_Messenger_Comm.Register("Effect_Refresh", Effect_Refresh);
        }
        public  void Effect_Refresh()
        {
            // Only some gain-page channels reload the page, each mapped to an effect channel by
            // subtracting an offset; any other channel returns with no change. For Appid 50,
            // Channel_Local 64 to 67 becomes effect channel 0 to 3, so 66 loads channel 2 with
            // Effect_Selects[2]. For the other four Appids, 24 and 25 become 0 and 1.
            if (MVM.Current_Dev.Appid == 50)
            {
                if (GainViewModel.GVM.Current_Channel_Data.Channel_Local > 67 || GainViewModel.GVM.Current_Channel_Data.Channel_Local < 64) return;

                Select_Change(GainViewModel.GVM.Current_Channel_Data.Channel_Local - 64, this.MVM.Current_Dev.Effect_Selects[GainViewModel.GVM.Current_Channel_Data.Channel_Local - 64]);
            }
            else if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                if (GainViewModel.GVM.Current_Channel_Data.Channel_Local > 25 || GainViewModel.GVM.Current_Channel_Data.Channel_Local < 24) return;
                Select_Change (GainViewModel.GVM.Current_Channel_Data.Channel_Local - 24, this.MVM.Current_Dev.Effect_Selects[GainViewModel.GVM.Current_Channel_Data.Channel_Local - 24]);
            }
        }
        
        private void Channel_Select_Change()
        {
           
            // When the shown effect already matches the channel's stored one, the controls are
            // reloaded directly. Otherwise only Effect_Select is set, which raises its change but
            // does not reload the controls here.
            if (Effect_Select == MVM.Current_Dev.Effect_Selects[Channel_Select])
                Select_Change(Channel_Select, MVM.Current_Dev.Effect_Selects[Channel_Select]);
            else
                Effect_Select = MVM.Current_Dev.Effect_Selects[Channel_Select];
        }
        private void Effect_Select_Change()
        {
            // Send_Effect_Select becomes both the channel's stored effect and the shown one before
            // the send and the reload.
            MVM.Current_Dev.Effect_Selects[Channel_Select] = Effect_Select = Send_Effect_Select;
            SD.Send_Turn_Page();
            Select_Change(this.Channel_Select, Effect_Select);
        }




        public void Select_Change(int Channel_Num,int Effect_Num)
        {
            Channel_Select = Channel_Num;
                   Effect_Select = Effect_Num;
            // The chosen effect's control list must hold at least 12 entries, one per slot; any
            // entries beyond 12 are not shown.
            ObservableCollection<Effect_Ctrl_Class> Ecc = MVM.Current_Dev.Effect_Channel_Classes[Channel_Num].ECC[Effect_Num];
            for (int i = 0; i < Effect_Ctrl_DataContext.Count; i++)
            {
                Effect_Ctrl_DataContext[i] = Ecc[i];
            }
            Btn_DataContext = MVM.Current_Dev.Effect_Channel_Classes[Channel_Num];
            MVM.Current_Dev.Effect_Channel_Classes[Channel_Num].Refresh_Visibility();
        }
        public static Effect_Page_ViewModel VM = new Effect_Page_ViewModel();
    }



}

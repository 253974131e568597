/*
 * Plugin page exported through MEF as an IView and driven by string commands passed to
 * PerformAction. "Load_Page" creates the shared MainViewModel and binds it. "Change_Device" writes
 * into MainViewModel.VM, so it needs Load_Page to have run first; it rebuilds the current device,
 * clears the shared Send_Datas lists, refreshes the view and applies any stored settings.
 * "Unload_Page" stops the acknowledgement timer.
 */
using Dm48.Bean;
using static Dm48.Bean.Send_Datas;
using Dm48.UserCtrl;
using Dm48.ViewModel;
using Interface_plug;
using Library_For_All;
using static Library_For_All.Communication_Class;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dm48.View {
    /// <summary>
    /// plugin_page.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(IView))]
    public partial class Plugin_Page : Page, IView {
        #region 属性
        public int[] Appids {
            get {
                return _Appids;
            }

            set {

            }
        }
        int[] _Appids = new int[] { 94, 93, 50, 114, 127 };
        #endregion
        #region 构造函数
        public Plugin_Page() {
            Const_P cp = new Const_P();//提前加载bean类中的Bytes数组
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e) {

        }
        #endregion
        #region Interface_plug
        /// <summary>
        /// PS[0] holds the command name, and commands with no matching case do nothing. For
        /// Change_Device, PS[1] is the app id as decimal text and PS[2] is the device id as hex
        /// text ("1A" gives 26). PS[3] and PS[4] hold the IP and MAC strings, PS[5] the boxed
        /// device state, and PS[6] the setting byte lists or null.
        /// </summary>
        public void PerformAction(params Object[] PS) {
            string Event_Name = (string)PS[0];
            switch (PS[0]) {
                case "Load_Page":
                    MainViewModel.VM = new MainViewModel(1);
                    this.DataContext = MainViewModel.VM;
                    break;
                case "Change_Device":
                    MainViewModel.VM.Current_Dev = new Device(int.Parse((string)PS[1]));
                    MainViewModel.VM.Current_Dev.Devid = int.Parse((string)PS[2], NumberStyles.HexNumber);
                    MainViewModel.VM.Current_Dev.IP_STR = (string)PS[3];
                    MainViewModel.VM.Current_Dev.MAC_STR = (string)PS[4];
                    MainViewModel.VM.Current_Dev.Device_state = (Common_enum.Device_State)PS[5];
                    List<List<byte>> setting = (List<List<byte>>)PS[6];

                    #region Flash闪存
                    ///如果设备是读取失败的直接跳出
                    ///正常的话先清数组，
                    ///再调委托函数改变用户界面（里面先清用户界面，再刷新，控件就绑定好了）
                    ///最后读取并读设备里的配置文件赋值
                    Send_Datas.SD.Send_BS_List.Clear();
                    Send_Datas.SD.Send_BS_F_List.Clear();
                    Send_Datas.SD.Send_BS_G_List.Clear();
                    MainViewModel.VM.Change_Current_Dev();
                    // A device in the read-error state skips both the settings load and the
                    // waiting notification below.
                    if (MainViewModel.VM.Current_Dev.Device_state == Common_enum.Device_State.Read_Error) {
                        return;
                    }
                    if (setting != null) {
                        // Each inner list becomes one row of a jagged array, in the same order, so
                        // three lists give three rows.
                        byte[][] bys = new byte[setting.Count][];
                        for (int i = 0; i < bys.Length; i++) {
                            bys[i] = setting[i].ToArray();
                        }
                        MainViewModel.VM.Hander_Device_Setting_Datas(bys);
                    }
                    #endregion
                    Messenger.Messenger_Comm.Notify("Main_Waitting_Visibility", false);
                    break;
                case "Unload_Page":
                    Send_Datas.SD.ACK_Timer.Stop();
                    break;
            }
        }
        /// <summary>
        /// Uses a new Device for the app id, so the result comes from that device and not from the
        /// current one.
        /// </summary>
        public Object Get_Default_Setting(int Appid) {
            return Send_Datas.SD.Return_Device_Bytes(new Device(Appid));
        }
        /// <summary>
        /// Reads MainViewModel.VM, so Load_Page must have run before this is called.
        /// </summary>
        public Object Return_Device_All_Setting() {
            return Send_Datas.SD.Return_Device_Bytes(MainViewModel.VM.Current_Dev);
        }
        #endregion
    }
    public partial class TEXT_PAGE : Page {
        public TEXT_PAGE() {
            InitializeComponent();
        }
    }
}

/*
 * Sets up the main window from Setting.ini: it reads the stored language number, chooses the XAML
 * localization culture, and registers Lost_Focus with the messenger. A network selection dialog
 * then runs modally before the window's own components and MainViewModel are created. The title is
 * then built from the INI, and a Language_Change notification is sent. The view model becomes the
 * DataContext only on Loaded. On close, the language number is written back to the INI and the
 * whole process exits.
 */
using Dm48.Bean;
using Dm48.ViewModel;
using Library_For_All;
using Dm48.Properties;
using static Library_For_All.Communication_Class;
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using Dm48.View;
using static Dm48.ViewModel.System_ViewModel;


namespace Dm48
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            Const_P Cp = new Const_P();
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-us");
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-us");
            RW_INI O2ini = new RW_INI(AppDomain.CurrentDomain.BaseDirectory + @"Setting.ini");

            Messenger.DM_Messenger_Comm.Register("Lost_Focus", Lost_Focus);
            // int.Parse throws FormatException when the Lang value is not an integer.
            VM.Language_Num = int.Parse(O2ini.IniReadvalue("Setting", "Lang"));

            // Any language number other than the Chinese value leaves en-us.
            String LanI = "en-us";
            if (VM.Language_Num == (int)Info_Text.Language.Language_English)
                LanI = "en-us";
            if (VM.Language_Num == (int)Info_Text.Language.Language_Chinese)
                LanI = "zh-cn";
            LocalizationXamlManager.Language = LanI;

            Net_Select_Win NSW = new Net_Select_Win();
            NSW.DataContext = Net_Select_ViewModel.SNVM;
            // ShowDialog blocks until the selection window closes, so InitializeComponent and the
            // view model come only after it.
            NSW.ShowDialog();


            InitializeComponent();
            MainViewModel.VM = new MainViewModel(0);
            this.Title = O2ini.IniReadvalue("Setting", "WindowTitle") + " " + O2ini.IniReadvalue("Setting", "Version");

            // Sent last, after the view model and title are in place.
            Messenger.Messenger_Comm.Notify("Language_Change");
        }
        public void Lost_Focus()
        {
            // Gives focus to Lost_Focus_TB, taking it from the current control; other code
            // triggers this through the Lost_Focus message.
            Lost_Focus_TB.Focus();
        }
        private void System_Viewer_GotFocus(object sender, MouseEventArgs e)
        {
            ScrollViewer SV = sender as ScrollViewer;
            // The scroll bar shows while the pointer is over the viewer and is hidden again on
            // leave.
            SV.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        private void System_Viewer_MouseLeave(object sender, MouseEventArgs e)
        {
            ScrollViewer SV = sender as ScrollViewer;
            SV.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }
        private void MOpen_Click(object sender, RoutedEventArgs e)
        {
            Send_Datas.SD.Send_Bytes_Change_Channel(5);
            Send_Datas.SD.Send_Bytes_Change_Page(11,3,0);
        }
        private void MExit_Click(object sender, RoutedEventArgs e)
        {
            // MetroWindow_Closed writes Lang back and ends the process.
            Close();
        }


        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            RW_INI O2ini = new RW_INI(AppDomain.CurrentDomain.BaseDirectory + @"Setting.ini");
            O2ini.IniWritevalue("Setting", "Lang", VM.Language_Num.ToString());
            // Ends the process right after the INI write, including any threads still running.
            Environment.Exit(0);
        }
        void MetroWindow_Deactivated(object sender, EventArgs e)
        {
            this.Opacity = 0.6;
        }
        void MetroWindow_Activated(object sender, EventArgs e)
        {
            this.Opacity = 1;
        }
        #region Logic Part
        #region Load
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Set here rather than in the constructor, and reads the MainViewModel.VM instance
            // created there.
            this.DataContext = MainViewModel.VM;
            
        }
        #endregion

        #endregion
    }
}

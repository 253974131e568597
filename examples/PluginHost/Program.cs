// Example host for the Dm48 plug-in page (Dm48.View.Plugin_Page, exported as Interface_plug.IView).
// It finds the page with the project's own MEF loader, shows it, and drives it with the three
// commands Plugin_Page.PerformAction reads.
//   dotnet run --project examples/PluginHost -- <Appid> <Devid, hex> <IP> <MAC>
// Without arguments the page is shown with no mixer.
using Interface_plug;
using Library_For_All;
using System;
using System.Linq;
using System.Windows;
using static Library_For_All.Communication_Class;

namespace PluginHost
{
    public static class Program
    {
        private static Window Win;

        [STAThread]
        public static void Main(string[] args)
        {
            Application App = new Application();
            // Dm48.dll lies next to this program (see PluginHost.csproj).
            IView Page = new Pulg_Class().Get_plugins<IView>(AppDomain.CurrentDomain.BaseDirectory).First();
            Win = new Window { Title = "Dm48 plug-in", Content = Page, Width = 1280, Height = 800 };
            // The page tells its host when its waiting overlay opens and closes.
            Messenger.Messenger_Comm.Register<bool>(PerformAction_CMD.Main_Waitting_Visibility, Waitting);

            Page.PerformAction(PerformAction_CMD.Load_Page);
            if (args.Length >= 4)
            {
                // Appid (decimal), Devid (hex), IP, MAC, state, stored settings. With no stored
                // settings the page reads them from the mixer after connecting.
                Page.PerformAction(PerformAction_CMD.Change_Device, args[0], args[1], args[2], args[3], Common_enum.Device_State.Real, null);
            }
            Win.Closed += (s, e) => Page.PerformAction(PerformAction_CMD.Unload_Page);
            App.Run(Win);
        }

        private static void Waitting(bool Visible)
        {
            Win.Dispatcher.BeginInvoke(new Action(() => Win.Title = Visible ? "Dm48 plug-in (reading...)" : "Dm48 plug-in"));
        }
    }
}

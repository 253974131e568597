/*
 * Keeps the application to a single running instance through a named mutex, marks every unhandled
 * dispatcher exception as handled, and limits data-binding trace output to critical messages.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Dm48
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field so the owned mutex stays referenced while the application runs.
        /// </summary>
        System.Threading.Mutex mutex;
        protected override void OnStartup(StartupEventArgs e)
        {
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(APP_ERROR);
            base.OnStartup(e);
            string appname = "Dm48";
            Boolean createnew;
            mutex = new Mutex(true, appname, out createnew);
            // createnew is false when another process already owns the mutex named Dm48.
            if (!createnew)
            {
                System.Windows.MessageBox.Show("App is already running!");
                App.Current.Shutdown();
            }
            System.Diagnostics.PresentationTraceSources.DataBindingSource.Switch.Level = System.Diagnostics.SourceLevels.Critical;
        }



        void APP_ERROR(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
        }
    }
}

/*
 * Shows a message dialog in one of two modes. Mode 0 offers OK and Cancel, which set DialogResult
 * to true or false. Mode 1 offers a single Confirm that just closes the window. The Enter key
 * repeats the action of the mode's default button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dm48.View
{
    /// <summary>
    /// Tips_Win.xaml 的交互逻辑
    /// </summary>
    public partial class Tips_Win : Window
    {
        /// <summary>
        /// Defaults to 0, so a window built with the parameterless constructor treats Enter as OK.
        /// </summary>
        private int Mode = 0;
        public Tips_Win()
        {
            InitializeComponent();
        }
        public Tips_Win(string Content_STR,int Model)
        {
            InitializeComponent();
            Show_Text.Text = Content_STR;
            Mode = Model;
            // Any value other than 0 or 1 leaves the XAML button visibility unchanged, and Enter
            // then does nothing.
            if(Model == 0)
            {
                BTN_OK.Visibility = Visibility.Visible;
                BTN_Cancel.Visibility = Visibility.Visible;
                BTN_Confirm.Visibility = Visibility.Collapsed;
            }
            if(Model == 1)
            {
                BTN_OK.Visibility = Visibility.Collapsed;
                BTN_Cancel.Visibility = Visibility.Collapsed;
                BTN_Confirm.Visibility = Visibility.Visible;
            }
        }
        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult needs the window to have been opened with ShowDialog.
            this.DialogResult = true;
            Close();
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Confirm_Button_Click(object sender, RoutedEventArgs e)
        {
            // Leaves DialogResult unset, so the caller cannot tell Confirm apart from closing the
            // window.
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (Mode == 0)
                {
                    this.DialogResult = true;
                    Close();
                }
                else if(Mode == 1)
                {
                    Close();
                }
            }

        }
    }
}

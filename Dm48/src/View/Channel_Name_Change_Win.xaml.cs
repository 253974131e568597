/*
 * A modal dialog for typing a new channel or preset name, which it returns through New_Name with
 * DialogResult true. Cancelling sets DialogResult false. Confirming, by the OK button or the
 * Return key, ignores blank input. When opened with Page_Type 1 while Preset_T_Select is 3, it
 * also rejects a name already present in Preset_Select_Items[3].
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dm48.View
{
    /// <summary>
    /// Channel_Name_Change_Win.xaml 的交互逻辑
    /// </summary>
    public partial class Channel_Name_Change_Win : Window
    {
        /// <summary>
        /// Stays empty unless a name is accepted; callers read it after DialogResult is true.
        /// </summary>
        public string New_Name = "";
        int Page_Type = 0;  //0->Channel Name Change     1->Preset Name Change

        /// <summary>
        /// Sets only the length limit; Page_Type stays 0, so no duplicate check runs.
        /// </summary>
        public Channel_Name_Change_Win(int Max_Length)
        {
            InitializeComponent();
            New_Name_TB.MaxLength = Max_Length;
        }

        /// <summary>
        /// Leaves the text box's MaxLength at its default of 0, which means no limit.
        /// </summary>
        public Channel_Name_Change_Win()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pre-fills the box with the current name; the defaults give an 8-character limit and
        /// channel-name mode.
        /// </summary>
        public Channel_Name_Change_Win(String Old_Name, int Max_Length = 8, int Page_Type = 0)
        {
            InitializeComponent();
            this.Page_Type = Page_Type;
            New_Name_TB.Text = Old_Name;
            New_Name_TB.MaxLength = Max_Length;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false makes ShowDialog report a cancel to the caller.
            this.DialogResult = false;
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only input is ignored and the dialog stays open.
            if (String.IsNullOrWhiteSpace(New_Name_TB.Text))
                return;

            // The duplicate check runs only for preset naming with Preset_T_Select 3. The name
            // Default is exempt, tested on the untrimmed text.
            if (Page_Type == 1 && ViewModel.Preset_Page_ViewModel.PPVM.Preset_T_Select == 3 && New_Name_TB.Text != "Default")
            {
                bool Is_Same = false;
                for (int i = 0; i < ViewModel.Preset_Page_ViewModel.PPVM.Preset_Select_Items[3].Count; i++)
                {
                    // The comparison trims the typed text and is case-sensitive. For example, "
                    // Live " matches a preset named "Live", but "live" does not.
                    if (ViewModel.Preset_Page_ViewModel.PPVM.Preset_Select_Items[3][i].Preset_Name == this.New_Name_TB.Text.Trim())
                    {
                        Is_Same = true;
                    }
                }

                if (Is_Same)
                {
                    MessageBox.Show("There have the same preset name in the preset list!");
                    return;
                }
            }

            this.DialogResult = true;
            // The stored name is the untrimmed text, even though the duplicate check used the
            // trimmed form.
            this.New_Name = New_Name_TB.Text;
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Return repeats the OK button's checks. Here the Default exemption is tested inside
            // the loop, with the same outcome.
            if (e.Key == Key.Return)
            {
                if (String.IsNullOrWhiteSpace(New_Name_TB.Text))
                    return;

                if (Page_Type == 1 && ViewModel.Preset_Page_ViewModel.PPVM.Preset_T_Select == 3)
                {
                    bool Is_Same = false;
                    for (int i = 0; i < ViewModel.Preset_Page_ViewModel.PPVM.Preset_Select_Items[3].Count; i++)
                    {
                        if (ViewModel.Preset_Page_ViewModel.PPVM.Preset_Select_Items[3][i].Preset_Name == this.New_Name_TB.Text.Trim() && New_Name_TB.Text != "Default")
                        {
                            Is_Same = true;
                        }
                    }

                    if (Is_Same)
                    {
                        MessageBox.Show("There have the same preset name in the preset list!");
                        return;
                    }
                }


                this.DialogResult = true;
                this.New_Name = New_Name_TB.Text;
                this.Close();
            }
        }
    }
}

/*
 * Code-behind that only builds its XAML-defined user control, with no logic beyond
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// Mute_Group_Active_Btn.xaml 的交互逻辑
    /// </summary>
    public partial class Mute_Group_Active_Btn : UserControl
    {
        public Mute_Group_Active_Btn()
        {
            InitializeComponent();
        }
    }
}

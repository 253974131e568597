/*
 * Code-behind for a XAML-only user control; the constructor only builds its layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dm48.UserCtrl
{
    /// <summary>
    /// EqParamCs.xaml 的交互逻辑
    /// </summary>
    public partial class EqParamCs : UserControl
    {
        public EqParamCs()
        {
            InitializeComponent();
        }
    }
}

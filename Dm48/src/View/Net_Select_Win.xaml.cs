using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Dm48.View
{
    /// <summary>
    /// Net_Select_Win.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Net_Select_Win : Window
    {

        /// <summary>
        /// InitializeComponent builds Net_Select_CB from the XAML; nothing else is set up.
        /// </summary>
        public Net_Select_Win()
        {
            InitializeComponent();
        }

    }
}

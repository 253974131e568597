using System.Windows.Controls;

namespace User_Ctrl
{
    /// <summary>
    /// A plain ComboBox; the host pages use its Tag, ItemsSource, SelectedIndex and SelectionChanged.
    /// </summary>
    public class TComboBox : ComboBox
    {
    }
}

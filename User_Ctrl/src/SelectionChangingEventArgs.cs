/*
 * Declares the handler signature for selection-changing events, which pass a
 * SelectionChangingEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace User_Ctrl
{
    public delegate void SelectionChangingEventHandler(object sender, SelectionChangingEventArgs e);
}

// Stand-in for MahApps.Metro (not served here): MainWindow's root type, with the plain Window members the program uses.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}

// FalconDemo.View.ConnectionManager, written from MainWindowViewModel: the modal connection
// dialog whose DataContext is a ConnectionManagerViewModel. The demo's XAML views are not among
// the shipped parts.
using System.Windows;

namespace FalconDemo.View
{
    public class ConnectionManager : Window
    {
    }
}

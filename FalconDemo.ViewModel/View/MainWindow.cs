// FalconDemo.View.MainWindow, written from MainWindowViewModel (its constructor argument); the
// demo's XAML views are not among the shipped parts.
using System.Windows;

namespace FalconDemo.View
{
    public class MainWindow : Window
    {
    }
}

/*
 * Runs the application as one modal connection dialog. The constructor shows the connection
 * manager, stores the outcome in a registry value under LocalMachine and then shuts the
 * application down. A confirmed dialog stores the selected connector parameters as text, and any
 * other outcome stores the text CANCEL.
 */
using System;
using System.Security.Principal;
using System.Windows;
using FalconDemo.View;
using Knx.Bus.Common.KnxIp;
using Microsoft.Win32;

namespace FalconDemo.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        public MainWindowViewModel(MainWindow mainWindow)
        {
            // ShowDialog blocks inside OpenBusExecuted, so Shutdown runs only after the dialog has
            // closed and the registry value has been written or its error shown.
            this.OpenBusExecuted();
            Application.Current.Shutdown();
        }

        public void OpenBusExecuted()
        {
            var manager = new ConnectionManager();
            // A new view model reloads the stored connections; Owner is null, so the dialog has no
            // owning window.
            manager.DataContext = new ConnectionManagerViewModel();
            manager.Owner = null;
            manager.ShowDialog();

            // DialogResult is true only when the dialog was confirmed; false or null leads to the
            // CANCEL branch.
            if (manager.DialogResult.HasValue && manager.DialogResult.Value)
            {
               ConnectionManagerViewModel value = manager.DataContext as ConnectionManagerViewModel;
               if (value != null)
               {
                   // Confirming without a usable selection shows an error and writes nothing to
                   // the registry.
                   if ((value.SelectedConnection == null) || (value.SelectedConnection.Parameter == null))
                   {
                       System.Windows.MessageBox.Show("Please select connector parameter", "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                       return;
                   }
                   try
                   {
                       var lm = Registry.LocalMachine;
                       var key = lm;
                       // Writing under LocalMachine needs administrative rights; failures are
                       // reported to the user by the catch below.
                       key = key.OpenSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway", true);
                       // OpenSubKey returns null when the key does not exist; the key is then
                       // created and reopened writable before the value is set.
                       if (key != null)
                       {
                           key.SetValue("KNXFalconConnection", value.SelectedConnection.Parameter.ToString());
                       }
                       else
                       {
                           lm.CreateSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway");
                           key = lm;
                           key = key.OpenSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway", true);
                           key.SetValue("KNXFalconConnection", value.SelectedConnection.Parameter.ToString());
                       }
                   }catch (Exception ex)
                   {
                       System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                   }
                    
               }
            }
            else
            {
                // Any outcome that is not confirmed writes the same registry value with the text
                // CANCEL, creating the key the same way when it is missing.
                try
                {
                    var lm = Registry.LocalMachine;
                    var key = lm;
                    key = key.OpenSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway", true);
                    if (key != null)
                    {
                        key.SetValue("KNXFalconConnection", "CANCEL");
                    }
                    else
                    {
                        lm.CreateSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway");
                        key = lm;
                        key = key.OpenSubKey(@"SOFTWARE\BIG\WelbeRia2\BIGGateways\FalconGateway", true);
                        key.SetValue("KNXFalconConnection", "CANCEL");
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                }
            }

        }
    }
}

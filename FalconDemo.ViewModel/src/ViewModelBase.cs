/*
 * Base for view models that raises PropertyChanged with the given property name so WPF bindings
 * reread that property; without subscribers nothing is raised.
 */
using System.ComponentModel;

namespace FalconDemo.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
               
        }
    }
}

using System.ComponentModel;
using System.Xml.Serialization;

using System.Windows;
using System.Windows.Controls;

namespace Cryp2pass
{
    /// <summary>
    /// One row in the backup list, showing its name through a binding.
    /// </summary>
    public class BackupItemViewModel : INotifyPropertyChanged
    {
        // ViewModel property; this property is used in the view to display its value using a Binding
        private string _BackupName;
        public string BackupName
        {
            get
            {
                return _BackupName;
            }
            set
            {
                // Raises the change event on every set, even when the name is unchanged.
                _BackupName = value;
                NotifyPropertyChanged("BackupName");
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify Silverlight that a property has changed.
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler that unsubscribes between the check and the call
            // from causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

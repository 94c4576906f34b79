/*
 * Simple bindable item with three text lines. Each setter stores the value and raises
 * PropertyChanged with the property's name only when the new value differs from the old one, so
 * setting the same string twice gives one notification.
 */
using System.ComponentModel;

namespace Cryp2pass {
    public class ItemViewModel : INotifyPropertyChanged {
        private string _lineOne;
        public string LineOne {
            get {
                return _lineOne;
            }
            set {
                if (value != _lineOne) {
                    _lineOne = value;
                    NotifyPropertyChanged ("LineOne");
                }
            }
        }
        
        private string _lineTwo;
        public string LineTwo {
            get {
                return _lineTwo;
            }
            set {
                if (value != _lineTwo) {
                    _lineTwo = value;
                    NotifyPropertyChanged ("LineTwo");
                }
            }
        }
        
        private string _lineThree;
        public string LineThree {
            get {
                return _lineThree;
            }
            set {
                if (value != _lineThree) {
                    _lineThree = value;
                    NotifyPropertyChanged ("LineThree");
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local first, so a subscriber leaving between the null check
        /// and the call cannot make the call fail.
        /// </summary>
        private void NotifyPropertyChanged (string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler (this, new PropertyChangedEventArgs (propertyName));
            }
        }
    }
}

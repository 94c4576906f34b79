/*
 * Supplies the fixed list of menu entries shown through data binding, along with a loaded flag and
 * two bindable properties. LoadData fills Items with six ItemViewModel entries and sets
 * IsDataLoaded; changing ShowBetaMenuItems clears that flag again. Property setters raise
 * PropertyChanged only when the value actually changes.
 */
using System;
using System.Windows;


namespace Cryp2pass
{
    public class MenuViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        public MenuViewModel()
        {
            // Created once; LoadData refills this same collection, so bindings to Items stay
            // valid.
            this.Items = new System.Collections.ObjectModel.ObservableCollection<ItemViewModel>();
        }

        /// <summary>
        /// A collection for ItemViewModel objects.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ItemViewModel> Items { get; private set; }

        private string _sampleProperty = "Sample Runtime Property Value";
        /// <summary>
        /// Sample ViewModel property; this property is used in the view to display its value using a Binding
        /// </summary>
        /// <returns></returns>
        public string SampleProperty
        {
            get
            {
                return _sampleProperty;
            }
            set
            {
                // Assigning an equal value raises no notification.
                if (value != _sampleProperty)
                {
                    _sampleProperty = value;
                    NotifyPropertyChanged("SampleProperty");
                }
            }
        }

        /// <summary>
        /// Property indicating if the data has been loaded.
        /// </summary>
        public bool IsDataLoaded
        {
            // Set only by LoadData (true) and ShowBetaMenuItems (false); neither change raises
            // PropertyChanged.
            get;
            private set;
        }

        private bool _showBetaMenuItems = false;
        public bool ShowBetaMenuItems
        {
            get
            {
                return this._showBetaMenuItems;
            }
            set
            {
                if (value != this._showBetaMenuItems)
                {
                    this._showBetaMenuItems = value;
                    // Marks the menu as needing a reload; LoadData itself adds the same six items
                    // whatever this flag says.
                    this.IsDataLoaded = false;
                    this.NotifyPropertyChanged("ShowBetaMenuItems");
                }
            }
        }

        /// <summary>
        /// Creates and adds the menu ItemViewModel objects into the Items collection.
        /// </summary>
        public void LoadData()
        {
            // Clearing first means repeated calls leave exactly six items instead of appending
            // duplicates.
            this.Items.Clear();
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "change password",
                LineTwo = "Change your password",
                LineThree = ""
            });
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "edit templates",
                LineTwo = "Edit and create tempates",
                LineThree = ""
            });
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "edit groups",
                LineTwo = "Edit groups",
                LineThree = ""
            });
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "backup and restore",
                LineTwo = "Backup and restore your data",
                LineThree = ""
            });
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "settings",
                LineTwo = "App settings",
                LineThree = ""
            });
            this.Items.Add(new ItemViewModel()
            {
                LineOne = "about",
                LineTwo = "App and support infos",
                LineThree = ""
            });

            // Set last, after every item has been added.
            this.IsDataLoaded = true;
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        // Used to notify Silverlight that a property has changed.
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate first keeps the null check and the call on the same value, even
            // if the last handler unsubscribes in between.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Xml.Linq;
using Microsoft.Phone.Info;

namespace Cryp2pass
{
    /// <summary>
    /// The class is sealed and implements INotifyPropertyChanged, so bindings refresh when any
    /// setter runs.
    /// </summary>
    public sealed class AboutViewModel : INotifyPropertyChanged
    {
        // include WMAppManifest.xml in the project, right-click Properties and set "Build Action:" Content
        private WMAppManifest _manifest;
        private string _ApplicationTitle;
        private string _versionNumber;
        private string _Author;
        private string _Publisher;
        private string _Description;
        private string _Copyright;
        private string _License;
        private string _Credit1;
        private string _Credit2;

        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged with the property's own
        /// name. Nothing compares old and new values, so assigning the same value still notifies.
        /// </summary>
        public string ApplicationTitle
        {
            get
            {
                return _ApplicationTitle;
            }
            set
            {
                _ApplicationTitle = value;
                NotifyPropertyChanged("ApplicationTitle");
            }
        }

        public string VersionNumber
        {
            get
            {
                return _versionNumber;
            }
            set
            {
                _versionNumber = value;
                NotifyPropertyChanged("VersionNumber");
            }
        }

        public string Author
        {
            get
            {
                return _Author;
            }
            set
            {
                _Author = value;
                NotifyPropertyChanged("Author");
            }
        }

        public string Publisher
        {
            get
            {
                return _Publisher;
            }
            set
            {
                _Publisher = value;
                NotifyPropertyChanged("Publisher");
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        public string Copyright
        {
            get
            {
                // The notice is built from Author on every read. It shows the manifest author only
                // after GetApplicationData has run; before that Author is null and the notice has
                // an empty name.
                return "© 2011 " + Author + ", all rights reserved.";
            }
            set
            {
                _Copyright = value;
                NotifyPropertyChanged("Copyright");
            }
        }

        public string License
        {
            get
            {
                return _License;
            }
            set
            {
                _License = value;
                NotifyPropertyChanged("License");
            }
        }

        /// <summary>
        /// The getter returns fixed acknowledgement text, whatever the setter was given.
        /// </summary>
        public string Credit1
        {
            get
            {
                return "Sam Example for his well written WP7 Backup Service, which my backup and restore service is based on. Take a look at his Blog on www.codeblog.example";
            }
            set
            {
                _Credit1 = value;
                NotifyPropertyChanged("Credit1");
            }
        }

        /// <summary>
        /// Like Credit1, the getter returns a fixed sentence.
        /// </summary>
        public string Credit2
        {
            get
            {
                return "My wife for her understanding to my long time working on this app.";
            }
            set
            {
                _Credit2 = value;
                NotifyPropertyChanged("Credit2");
            }
        }

        /// <summary>
        /// Values go through the property setters rather than the fields, so every assignment
        /// raises PropertyChanged. License reflects App.IsTrial at the moment of the call. A later
        /// purchase is not reflected until this method runs again.
        /// </summary>
        public void GetApplicationData()
        {
            ApplicationTitle = _manifest.Title;
            VersionNumber = _manifest.Version;
            Author = _manifest.Author;
            Publisher = _manifest.Publisher;
            Description = _manifest.Description;
            if (App.IsTrial)
            {
                License = "Trial Version";
            }
            else
            {
                License = "Full Version";
            }
            
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check is needed because PropertyChanged is null while nothing has subscribed.
        /// Without it, setting any property before binding would throw.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Only the manifest is stored here; no property holds data until GetApplicationData is
        /// called.
        /// </summary>
        public AboutViewModel(WMAppManifest manifest)
        {
            _manifest = manifest;
        }

        /// <summary>
        /// This overload wraps the raw XDocument in a WMAppManifest and passes it to the other
        /// constructor.
        /// </summary>
        public AboutViewModel(XDocument xmlManifest)
            : this(new WMAppManifest(xmlManifest))
        {
        }
    }
}

/*
 * Holds the application-wide state of a Windows Phone password store and drives its lifecycle.
 * Lazily created view models, flags, selection indices and mode codes are shared as static fields,
 * and static events let pages signal saves, reloads and group selection without holding references
 * to each other. On launch and on every activation a login popup asks for a password; the hash of
 * it from ShaCrypt becomes the key that loadDataFromFile hands to AesCrypt to decrypt the
 * isolated-storage data file, and a decrypted app-name marker decides whether the password was
 * right. When the file is missing or holds no groups, sample lists, entries and default templates
 * are seeded instead. saveDataToFile writes a backup copy, then serializes the lists behind the
 * same marker, encrypts them and prepends a small header; deactivation and closing call it when
 * NeedSaveOnExit is set, and deactivation also parks the selection indices in the phone's
 * transient state.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Tasks;
using System.ComponentModel;

namespace Cryp2pass
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Static variables
        /// </summary>
        private static MainViewModel viewModel = null;
        /// <summary>
        /// Backing fields for the lazily created singletons below; each stays null until its
        /// property is first read, and is then reused for the life of the process.
        /// </summary>
        private static MenuViewModel menuModel = null;
        private static Settings settings = null;
        private static DeviceTools deviceTools = null;

        /// <summary>
        /// Created closed in the constructor with a LoginPage child; ShowLoginPopup opens it and
        /// LoginPopupPasswordChanged closes it once the password check passes.
        /// </summary>
        public static Popup loginPopup;
        /// <summary>
        /// While true, loadDataFromFile returns at once; ShowLoginPopup clears it so that each
        /// login runs a load.
        /// </summary>
        public static bool DataIsLoaded = false;
        /// <summary>
        /// Tested by Application_Deactivated and Application_Closing before saving; a completed
        /// save clears it, and seeding sample data sets it.
        /// </summary>
        public static bool NeedSaveOnExit = false;
        /// <summary>
        /// Set by Application_Activated when data was already loaded; it sends loadDataFromFile
        /// down the path that only re-verifies the key and keeps the lists in memory.
        /// </summary>
        public static bool IsReactivating = false;
        /// <summary>
        /// Password holds the text typed in the login popup; DatabasePasswordHash holds its hash,
        /// which serves as the key for every load and save.
        /// </summary>
        public static string Password = "";
        public static string DatabasePasswordHash = "";
        /// <summary>
        /// True only after PasswordCheck has matched the decrypted marker; activation and
        /// deactivation reset it so that the login popup appears again.
        /// </summary>
        public static bool PasswortCheckOK = false;

        /// <summary>
        /// The selected-index fields start at -1; SelectedPanoramaIndex, SelectedEntryIndex and
        /// SelectedTemplateIndex are the three that deactivation stores and a torn-down activation
        /// restores.
        /// </summary>
        public static int SelectedEntryIndex = -1;
        public static int SelectedPanoramaIndex = 0;
        public static int FixEntryPanoramaItemCount = 2; //manually added panoramaItems ("overview", "favourites")
        public static int NoEntryPanoramaItemCount = 2; // panoramaItems displayed if  dynamically added datafile entry-lists are empty ("accounts", "add more tip")
        public static int PanoramaDefaultIndex = 1;
        public static int FavouritePanoramaIndex = 2;
        /// <summary>
        /// Stays -1 until an activation of a torn-down process sets it to the restored panorama
        /// index.
        /// </summary>
        public static int ReloadPanoramaIndex = -1;
        public static int SelectedFieldIndex = -1;
        public static int SelectedTemplateIndex = -1;
        public static int SelectedGroupIndex = -1;

        /// <summary>
        /// Reset to 0 at the start of each full load.
        /// </summary>
        public static int EntryCount = 0; //while reading from Datafile

        /// <summary>
        /// Mode codes for the entry, field, template and group editors; each group numbers its
        /// modes from 0.
        /// </summary>
        public static int ENTRY_NEW = 0;
        public static int ENTRY_EDIT = 1;
        public static int FIELD_NEW = 0;
        public static int FIELD_EDIT = 1;
        public static int TEMPLATE_NONE = 0;
        public static int TEMPLATE_NEW = 1;
        public static int TEMPLATE_EDIT = 2;
        public static int TEMPLATE_SELECT = 3; //from market item in menu selected from template (fields displayed, but not updates)
        public static int GROUP_NONE = 0;
        public static int GROUP_EDIT = 1;
        public static int ENTRYIDX_USERNAME = 0;
        public static int ENTRYIDX_URLORPIN = 1;
        public static int ENTRYIDX_PASSWORD = 2;
        /// <summary>
        /// Favourites sits at 0 because each full load in loadDataFromFile adds FavouritesList to
        /// the emptied container before any other list.
        /// </summary>
        public static int LISTCONTAINERIDX_FAVOURITES = 0; //in listcontainer
        public static int LISTCONTAINERIDX_ACCOUNTS = 1; //in listcontainer

        public static bool FieldChanged = false;

        /// <summary>
        /// Application_Deactivated stores indices as strings in PhoneApplicationService state under
        /// these keys, and Application_Activated parses them back with Convert.ToInt32.
        /// </summary>
        public static string SelectedPanoramaIndexKey = "SelectedPanoramaIndexKey"; //from storage
        public static string SelectedEntryIndexKey = "SelectedEntryIndexKey"; //from storage
        public static string CurrentSelectedListKey = "CurrentSelectedListKey"; //additional remark used in savefield (will be resolved later)
        public static string SelectedTemplateIndexKey = "SelectedTemplateIndexKey"; //for saving and restoring the new entry option


        //static constant for datafile access
        public static string DataFileName = "Cryp2pass.dat";
        /// <summary>
        /// The .sys file holds a marker string followed by the required data-file version as a
        /// double; loadSystemDataFromFile fills SysDataFileVersion from it, or with 0.0 when the
        /// file is missing.
        /// </summary>
        public static string SystemDataFileName = "Cryp2pass.sys";
        public static double SysDataFileVersion = 0.0;
        public static double SysRequiredAppDataFileVersion = 1.1;
        /// <summary>
        /// C2pKennung and C2pFileVersion form the unencrypted header that WriteDbDataToStore puts
        /// in front of the encrypted payload; C2pFileVersionRead receives the version read back
        /// from that header.
        /// </summary>
        public static string C2pKennung = "C2p";
        public static double C2pFileVersion = 1.1;
        public static double C2pFileVersionRead = 0.0;
        /// <summary>
        /// DataFileAppName is written first inside the encrypted payload; after decryption it must
        /// read back exactly, which is how a wrong key is told apart from a right one.
        /// </summary>
        public static string DataFileAppName = "Cryp2pass DataFile";
        public static string DataFileVersion = "DataFileVersion=1.1.0.0";

        //used while reading the datafile 
        public static string readedDataFileAppName = "";
        public static string readedDataFileVersion = "";

        /// <summary>
        /// While true, neither deactivation nor closing saves the data file.
        /// </summary>
        public static bool backupRestored = false;

        public enum PhoneTheme
        {
            Dark,
            Light
        }

        /// <summary>
        /// Reads the platform resource PhoneDarkThemeVisibility: Visible means the dark theme, and
        /// any other visibility means the light one.
        /// </summary>
        internal static PhoneTheme CurrentTheme
        { get {
                
                return (Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"] == Visibility.Visible
                        ? PhoneTheme.Dark : PhoneTheme.Light;
             } 
        }


        /// <summary>
        /// Shared by every page; the first read creates the MainViewModel, so its lists exist
        /// before loadDataFromFile fills them.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // Delayed creation of the view model.
                if (viewModel == null)
                   viewModel = new MainViewModel();

                return viewModel;
            }
        }

        /// <summary>
        /// Same lazy pattern as ViewModel; NotifySaveGroupEvent reaches it to switch on the beta
        /// menu items.
        /// </summary>
        public static MenuViewModel MenuModel
        {
            get
            {
                // Delayed creation of the view model.
                if (menuModel == null)
                    menuModel = new MenuViewModel();

                return menuModel;
            }
        }


        /// <summary>
        /// A static ViewModel used by the views to bind against.
        /// </summary>
        /// <returns>The Settings object.</returns>
        public static Settings AppSettings
        {
            get
            {
                // Delay creation of the view model until necessary
                if (settings == null)
                    settings = new Settings();

                // Return the view model
                return settings;
            }
        }

        /// <summary>
        /// Same lazy pattern, for the DeviceTools helper.
        /// </summary>
        public static DeviceTools HardwareTools
        {
            get
            {
                if (deviceTools == null)
                    deviceTools = new DeviceTools();

                return deviceTools;
            }
        }

        /// <summary>
        /// Event that is raised when the data list is changed
        /// </summary>
        public static event PropertyChangedEventHandler DataListChanged;


        /// <summary>
        /// Notifies that the data list has changed
        /// </summary>
        public static void NotifyDataListChanged(string aValue)
        {
            // These notifiers pass null as sender and carry their payload, here the key string, in
            // PropertyName; with no subscriber the call does nothing.
            if (DataListChanged != null)
                DataListChanged(null, new PropertyChangedEventArgs(aValue));
        }


        public static event PropertyChangedEventHandler ReactivatedEvent;
        /// <summary>
        /// Raised at the end of a reactivation load with the key as PropertyName, so subscribers
        /// can refresh pages that still hold the in-memory entries.
        /// </summary>
        public static void NotifyReactivatedEvent(string aValue)
        {
            if (ReactivatedEvent != null)
                ReactivatedEvent(null, new PropertyChangedEventArgs(aValue));
        }


        /// <summary>
        /// Event that is raised when group is saved in entry.cs
        /// </summary>
        public static event PropertyChangedEventHandler SaveGroupEvent;


        /// <summary>
        /// Notifies Group should be saved
        /// </summary>
        public static void NotifySaveGroupEvent(string aGroupName)
        {
            // Without a subscriber nothing happens, not even the beta-menu switch; the special
            // name is routed to MenuModel and is never raised as a group save.
            if (SaveGroupEvent != null)
            {
                if (aGroupName.Equals("ShowBetaMenuItems")) //this teoretically confinds the use of "ShowBetamenuItems"
                { MenuModel.ShowBetaMenuItems = true; }
                else
                    SaveGroupEvent(null, new PropertyChangedEventArgs(aGroupName));
            }
        }

        /// <summary>
        /// Lets callers see whether any page is listening before they raise the event;
        /// IsSelectGroupEventNull, IsSaveFieldEventNull and IsReloadEventNull follow the same
        /// pattern.
        /// </summary>
        public static bool IsSaveGroupEventNull()
        {
            return (SaveGroupEvent == null);
        }


        /// <summary>
        /// Event that is raised when group is selected in entry.cs
        /// </summary>
        public static event PropertyChangedEventHandler SelectGroupEvent;


        /// <summary>
        /// Notifies Group should be selected
        /// </summary>
        public static void NotifySelectGroupEvent(string aGroupIndex)
        {
            // The group index travels as a string in PropertyName.
            if (SelectGroupEvent != null)
                SelectGroupEvent(null, new PropertyChangedEventArgs(aGroupIndex));
        }

        public static bool IsSelectGroupEventNull()
        {
            return (SelectGroupEvent == null);
        }



        /// <summary>
        /// Event that is raised when a fieldvalue is changed
        /// </summary>
        public static event FieldChangedEventHandler SaveFieldEvent;


        /// <summary>
        /// Notifies that Fields should be saved
        /// </summary>
        public static void NotifySaveFieldEvent(string aFieldName, string aFieldValue, bool aIsPasswordGenField, bool aHideValue)
        {
            // Bundles the field name, its value and the two flags into FieldChangedEventArgs for
            // the subscribed page.
            if (SaveFieldEvent != null)
                SaveFieldEvent(null, new FieldChangedEventArgs(aFieldName, aFieldValue, aIsPasswordGenField, aHideValue));
        }

        public static bool IsSaveFieldEventNull()
        {
            return (SaveFieldEvent == null);
        }




        /// <summary>
        /// Event that is raised when data should be reloaded
        /// </summary>
        public static event PropertyChangedEventHandler ReloadDataEvent;


        /// <summary>
        /// Notifies that data should be reloaded
        /// </summary>
        public static void NotifyReloadDataEvent(string aValue)
        {
            if (ReloadDataEvent != null)
                ReloadDataEvent(null, new PropertyChangedEventArgs(aValue));
        }

        public static bool IsReloadEventNull()
        {
            return (ReloadDataEvent == null);
        }


        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // With a debugger attached, the frame-rate counter is switched off explicitly.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
            }

            // The popup is built before InitializeComponent, so it is ready when
            // Application_Launching first calls ShowLoginPopup; the check flag starts false, so
            // the popup opens.
            PasswortCheckOK = false;
            loginPopup = new Popup() { IsOpen = false, Child = new LoginPage() };

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }


        /// <summary>
        /// Is Trial
        /// </summary>
        public static bool IsTrial { get; private set; }
        /// <summary>
        /// Asks the Marketplace licence API whether this install is a trial; it is called on launch
        /// and on each activation.
        /// </summary>
        private void DetermineIsTrail()
        {
            var license = new Microsoft.Phone.Marketplace.LicenseInformation();
            IsTrial = license.IsTrial();
        }


        /// <summary>
        /// Checks whether the data file was read with the correct password
        /// </summary>
        public static bool PasswordCheck(string aPassword)
        {
            // The result depends only on the marker left by the last loadDataFromFile. It matches
            // after a good decryption, after a FormatException recovery and after sample data is
            // seeded, and it is empty after a wrong key or any other load error.
            PasswortCheckOK = readedDataFileAppName.Equals(DataFileAppName);
            return PasswortCheckOK;
        }

        /// <summary>
        ///  Check whether file is existing
        /// </summary>
        public static bool IsFileInStore(string fileName)
        {
            // Opens the per-application store only for the existence check and disposes it
            // straight away.
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    return (myStore.FileExists(fileName));
                }
        }


        /// <summary>
        /// Delete file from data store
        /// </summary>
        public static void DeleteFileFromStore(string fileName, string fileDescription)
        {
            // The user must confirm with OK; Cancel leaves the file in place, and a missing file
            // is ignored after confirmation.
            MessageBoxResult res = MessageBox.Show("Do you really want to delete " + fileDescription + "?", "Delete File", MessageBoxButton.OKCancel);
            if (res != MessageBoxResult.OK)
                return;

            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    myStore.DeleteFile(fileName);
                }
            }
        }


        /// <summary>
        /// Write binary data to file in data store
        /// </summary>
        private static void WriteBytesToStore(byte[] data, string fileName)
        {
            // Null or empty data returns without touching the store, so an existing file is never
            // replaced by an empty one.
            if (data == null || data.Length == 0)
                return;

            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    myStore.DeleteFile(fileName);
                }

                // Any old file has been deleted just before; the whole buffer is then written in a
                // single call.
                IsolatedStorageFileStream myFileStream = myStore.CreateFile(fileName);
                myFileStream.Write(data, 0, data.Length);
                myFileStream.Close();
            }
        }




        /// <summary>
        /// Read file from data store 
        /// </summary>
        private static Byte[] ReadBytesFromStore(string fileName)
        {
            // Returns null when the file is missing; otherwise the whole file is read in one Read
            // call into a buffer sized to the stream length.
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    IsolatedStorageFileStream myFileStream = myStore.OpenFile(fileName, FileMode.Open);
                    Byte[] data = new Byte[myFileStream.Length];
                    myFileStream.Read(data, 0, (int)myFileStream.Length);
                    myFileStream.Close();

                    return data;
                }
                else
                    return null;
            }
        }



        /// <summary>
        /// Check whether file exists in data store
        /// </summary>
        public static bool FileExists(string fileName)
        {
            Boolean lExists = false;
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                lExists = myStore.FileExists(fileName);
            }
            return lExists;
        }


        /// <summary>
        /// Data file backup and restore, if something unexpected happens during Load or Save
        /// As save occurs in smaller size blocks, the first save any backup file is hust written...
        /// ...to include the last error status (that actually is not caused by the app directly) 
        /// </summary>
        public static void RestoreLocalBackup()
        {
            // Any failure, from reading the backup through reloading, ends in a message box
            // showing the exception text instead of propagating.
            try
            {
                bool restored = false;
                using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The backup sits next to the data file with .bak appended, as
                    // WriteBackupToStore writes it before each save.
                    string backupFile = DataFileName + ".bak";
                    if (myStore.FileExists(backupFile) == true)
                    {
                        // The backup bytes are copied back unchanged, header included, because
                        // WriteDataToStore adds nothing of its own.
                        MemoryStream data = App.ReadDataFromStore(backupFile);
                        if (myStore.FileExists(DataFileName))
                        {
                            myStore.DeleteFile(DataFileName);
                        }
                        App.WriteDataToStore(data, DataFileName);
                        restored = true;
                    }
                    else
                        MessageBox.Show("No local backup available!");
                }
                if (restored == true)
                {
                    // Reloads with the key of the current login; loadDataFromFile returns at once
                    // while DataIsLoaded is still true.
                    App.loadDataFromFile(DatabasePasswordHash);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Copies the current data file byte for byte to fileName.bak. saveDataToFile calls it
        /// first, so the backup holds the state from before the save in progress, and a missing
        /// data file leaves any older backup in place.
        /// </summary>
        private static void WriteBackupToStore(string fileName)
        {
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName) == true)
                {
                    MemoryStream data = App.ReadDataFromStore(fileName);
                    string backupFile = fileName + ".bak";
                    App.WriteDataToStore(data, backupFile);
                }
            }
        }


        /// <summary>
        /// Write data to file in data store
        /// </summary>
        private static void WriteDataToStore(MemoryStream data, string fileName)
        {
            // Null or empty input writes nothing, and any existing file is left as it is.
            if (data == null || data.Length == 0)
                return;

            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    myStore.DeleteFile(fileName);
                }

                IsolatedStorageFileStream myFileStream = myStore.CreateFile(fileName);

                using (BinaryWriter writer = new BinaryWriter(myFileStream))
                {
                    // Copies in 32-byte chunks, reading from the stream's current position and
                    // counting up to data.Length; for example, 70 bytes go as 32, 32 and 6.
                    long byteCount = data.Length;
                    Byte[] optDataRead = new Byte[32];
                    int readBytes = 0;
                    // Disposing the reader also closes the caller's MemoryStream, so that stream
                    // cannot be reused after this call.
                    using (System.IO.BinaryReader reader = new BinaryReader(data))
                    {
                        while (readBytes < byteCount)
                        {
                            int bytesRead = reader.Read(optDataRead, 0, optDataRead.Length);
                            readBytes += bytesRead;
                            writer.Write(optDataRead, 0, bytesRead);
                        }
                    }
                }
                myFileStream.Close();
            }
        }



        /// <summary>
        /// Write data to file in data store
        /// </summary>
        private static void WriteDbDataToStore(MemoryStream data, string fileName)
        {
            if (data == null || data.Length == 0)
                return;

            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    myStore.DeleteFile(fileName);
                }

                IsolatedStorageFileStream myFileStream = myStore.CreateFile(fileName);

                using (BinaryWriter writer = new BinaryWriter(myFileStream))
                {
                    // BinaryWriter length-prefixes the marker string, so it takes one length byte
                    // plus the three characters of C2pKennung; the version follows as an 8-byte
                    // double, so the encrypted payload starts at byte 12.
                    writer.Write(App.C2pKennung);
                    writer.Write(App.C2pFileVersion);
                    // The payload is then copied in the same 32-byte chunks as in
                    // WriteDataToStore.
                    long byteCount = data.Length;
                    Byte[] optDataRead = new Byte[32];
                    int readBytes = 0;
                    using (System.IO.BinaryReader reader = new BinaryReader(data))
                    {
                        while (readBytes < byteCount)
                        {
                            int bytesRead = reader.Read(optDataRead, 0, optDataRead.Length);
                            readBytes += bytesRead;
                            writer.Write(optDataRead, 0, bytesRead);
                        }
                    }
                }
                myFileStream.Close();
            }
        }



        /// <summary>
        /// Read db data from file in data store 
        /// Only versions from 1.1 (Opportunity) supported. For reading a version 1.0-File encryption shall be disabled (source-code modification!), 
        /// user shall export the data using version 4.0, import manually in version 1.x and activate encryption againg (if desired)
        /// </summary>
        private static MemoryStream ReadDbDataFromStore(string fileName)
        {
            // Returns null when the file is missing, and otherwise a MemoryStream over the
            // encrypted payload with any header stripped.
            MemoryStream dataRead = null;
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    IsolatedStorageFileStream myFileStream = myStore.OpenFile(fileName, FileMode.Open, FileAccess.Read);
                    int headerLen = 0;

                    using (System.IO.BinaryReader reader = new BinaryReader(myFileStream))
                    {
                        try
                        {
                            // A file written by WriteDbDataToStore starts with the marker; for
                            // other files this read yields a different string or throws.
                            string kennung = reader.ReadString();
                            if (kennung.Equals(C2pKennung))
                            {
                                // headerLen counts the marker's characters and the double's 8
                                // bytes. ReadBytes stops at the end of the stream, so the payload
                                // read below is what follows the double.
                                headerLen += App.C2pKennung.Length;
                                // Kept in C2pFileVersionRead; the full load in loadDataFromFile
                                // later sets it back to C2pFileVersion.
                                App.C2pFileVersionRead = reader.ReadDouble();
                                headerLen += 8;
                            }
                            else
                            {
                                // No header: the payload starts at the first byte ReadString took.
                                myFileStream.Position = 0;
                            }

                            Byte[] payload = reader.ReadBytes(((int)myFileStream.Length) - headerLen);

                            myFileStream.Close();
                            dataRead = new MemoryStream(payload);
                        }
                        catch
                        {
                            // Any exception while parsing the header falls back to reopening the
                            // file and returning all of its bytes as the payload.
                            myFileStream.Close();
                            myFileStream = myStore.OpenFile(fileName, FileMode.Open, FileAccess.Read);

                            Byte[] data = new Byte[myFileStream.Length];
                            myFileStream.Read(data, 0, (int)myFileStream.Length);
                            myFileStream.Close();
                            dataRead = new MemoryStream(data);
                        }

                        return dataRead;
                    }
                }
                else
                    return null;
            } 
        }

        /// <summary>
        /// Read file from data store 
        /// </summary>
        private static MemoryStream ReadDataFromStore(string fileName)
        {
            // Copies the whole file into a MemoryStream positioned at 0, or returns null for a
            // missing file; it serves the .sys file and both backup copies.
            MemoryStream dataRead = null;
            using (IsolatedStorageFile myStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (myStore.FileExists(fileName))
                {
                    IsolatedStorageFileStream myFileStream = myStore.OpenFile(fileName, FileMode.Open, FileAccess.Read);

                    Byte[] data = new Byte[myFileStream.Length];
                    myFileStream.Read(data, 0, (int)myFileStream.Length);
                    myFileStream.Close();
                    dataRead = new MemoryStream(data);

                    return dataRead;
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// Write System Data to File
        /// </summary>
        public static void writeSystemDataToFile()
        {
            // Builds the .sys contents in memory: a fixed marker string, then
            // SysRequiredAppDataFileVersion as a double.
            MemoryStream sysData = new MemoryStream();
            BinaryWriter sysWriter = new BinaryWriter(sysData);

            sysWriter.Write("DBVersionDBVersionDBVersionDBVersionDBVersionDBVersionDBVersionDBVersion");
            sysWriter.Write(SysRequiredAppDataFileVersion);
            // WriteDataToStore copies from the stream's position, so it goes back to the start.
            sysData.Position = 0;
            WriteDataToStore(sysData, SystemDataFileName);
        }


        /// <summary>
        /// Load System Data from file
        /// </summary>
        public static void loadSystemDataFromFile()
        {
            // Reads back in the order writeSystemDataToFile wrote: the marker string is read and
            // discarded, then the double becomes SysDataFileVersion.
            MemoryStream dataRead = App.ReadDataFromStore(SystemDataFileName);
            if (dataRead != null)
            {
                BinaryReader reader = new BinaryReader(dataRead);
                string versionRead = reader.ReadString();
                SysDataFileVersion = reader.ReadDouble();
            }
            else
                SysDataFileVersion = 0.0;
        }



        /// <summary>
        /// Save data  to file
        /// </summary>
        public static void saveDataToFile(string aPassword)
        {
            // An empty key saves nothing and leaves NeedSaveOnExit as it was.
            if (aPassword.Length > 0)
            {
                // The file about to be written carries the current version, so the read version is
                // brought in line with it.
                C2pFileVersionRead = App.C2pFileVersion;

                // The backup is taken before anything is written, so a failed save still leaves
                // the previous file in the .bak copy.
                App.WriteBackupToStore(DataFileName);
                MemoryStream sourceData = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(sourceData);

                // The app-name marker goes first so loadDataFromFile can test the key on the first
                // decrypted string; the version string follows, then the lists in ListContainer's
                // own binary format.
                writer.Write(DataFileAppName);
                writer.Write(DataFileVersion);

                App.ViewModel.ListContainer.WriteDataToBinary(writer);
                AesCrypt crypt = new AesCrypt();
                // The plaintext is encrypted with the given key, and WriteDbDataToStore then
                // prepends the unencrypted header.
                MemoryStream input = crypt.EncryptStream(sourceData, aPassword);
                App.WriteDbDataToStore(input, DataFileName);

                NeedSaveOnExit = false;
            }
        }


        /// <summary>
        /// Load data from file
        /// </summary>
        public static void loadDataFromFile(string aPassword)
        {
            // ShowLoginPopup clears DataIsLoaded before each login, so this early return only
            // stops repeated loads within one login.
            if (DataIsLoaded)
                return;

            // On reactivation the lists are still in memory, so only the key is verified, by
            // decrypting and reading the marker; nothing is read back into the view model.
            if (IsReactivating)
            {
                readedDataFileAppName = "";
                MemoryStream data = App.ReadDbDataFromStore(DataFileName);
                if (data != null)
                {
                    try
                    {
                        AesCrypt crypt = new AesCrypt();
                        MemoryStream optData = crypt.DecryptStream(data, aPassword);

                        if (optData != null)
                        {
                            BinaryReader reader = new BinaryReader(optData);
                            readedDataFileAppName = reader.ReadString();
                            // A decryption that succeeds with the wrong key yields a different
                            // first string, and that case is treated like a failed decryption.
                            if (readedDataFileAppName.Equals(DataFileAppName) != true)
                                throw new Exception("wrong password");

                            //now signal to app that data is loaded, now refresh panorama pages (entries)
                            DataIsLoaded = true;
                            // On success, ReactivatedEvent carries the key to its subscribers.
                            if (DataIsLoaded)
                            { NotifyReactivatedEvent(aPassword); }
                        }
                        else
                            throw new Exception("wrong password");
                    }
                    catch (FormatException e)
                    {
                        // A FormatException only shows the format message; the marker stays empty
                        // from above, so PasswordCheck fails.
                        MessageBox.Show("DataFile format is not valid!");
                    }
                    catch (Exception e)
                    {
                        // Any other error, the wrong-key case included, clears both markers and
                        // shows the exception message, so PasswordCheck fails and the popup stays
                        // open.
                        readedDataFileAppName = "";
                        readedDataFileVersion = "";
                        MessageBox.Show(e.Message);
                    }
                }
            }
            else
            {
                // If a failed load sets either flag, the sample-data block below does not run.
                Boolean wrongPasswordEntered = false;
                Boolean ioError = false;
                EntryCount = 0;
                readedDataFileAppName = "";
                readedDataFileVersion = "";

                // A full load starts from an empty container whose first list is FavouritesList,
                // as LISTCONTAINERIDX_FAVOURITES expects.
                ViewModel.ListContainer.ClearAll();
                DataIsLoaded = false;

                //workaround persistent memory
                ViewModel.FavouritesList.Clear();
                // The all-entries list is refilled by the load too, or it keeps the entries of the
                // last load, emptied by the ClearAll above.
                ViewModel.AllEntriesList.ClearAll();
                ViewModel.FavouritesList.GroupName = "Favourites";
                ViewModel.ListContainer.AddEntryList(ViewModel.FavouritesList);

                MemoryStream data = App.ReadDbDataFromStore(DataFileName);

                if (data != null)
                {
                    try
                    {
                        NeedSaveOnExit = false;
                        AesCrypt crypt = new AesCrypt();
                        MemoryStream optData = crypt.DecryptStream(data, aPassword);

                        if (optData != null)
                        {
                            BinaryReader reader = new BinaryReader(optData);
                            readedDataFileAppName = reader.ReadString();
                            if (readedDataFileAppName.Equals(DataFileAppName) != true)
                                throw new Exception("wrong password");
                            
                            readedDataFileVersion = reader.ReadString();

                            ViewModel.ListContainer.ReadDataFromBinary(reader);

                            //Build group IndexItemList
                            ViewModel.ListContainer.BuildItemList();
                            // Starts at 1 because index 0 is the favourites list added before the
                            // read; that list is rebuilt separately below.
                            for (int i = 1; i < ViewModel.ListContainer.itemList.Count; i++)
                                ViewModel.ListContainer.itemList[i].BuildItemList();

                            //Enhanced in version 1.1 (Opportunity)
                            //not stored permanently
                            ViewModel.FavouritesList.BuildItemList();

                            DataIsLoaded = true;
                        }
                        else
                        {
                            // A null decrypted stream counts as a wrong key: the container is
                            // emptied, and the flag keeps the sample seeding from running.
                            ViewModel.ListContainer.ClearAll();
                            wrongPasswordEntered = true;
                            DataIsLoaded = false;
                            throw new Exception("wrong password");
                        }

                        // Reached only after a successful read; the field and template editing
                        // buffers start empty after each load.
                        ViewModel.EditEntryFields.ClearFields();
                        ViewModel.EditTemplateList.ClearTemplates();
                    }
                    catch (FormatException e)
                    {
                        // A FormatException is treated as a damaged file. The marker is set to the
                        // expected value so PasswordCheck passes, and the container is rebuilt
                        // with the favourites list, an empty accounts list with two template
                        // fields and a matching template; ioError keeps the later block from
                        // adding sample entries.
                        ioError = true;
                        MessageBox.Show("DataFile format is not valid!");
                        readedDataFileAppName = DataFileAppName;
                        readedDataFileVersion = DataFileVersion;
                      
                        // The lists read so far and the favourites list added above are dropped,
                        // so the container holds only the lists below.
                        ViewModel.ListContainer.ClearAll();
                        ViewModel.AllEntriesList.ClearAll();
                        ViewModel.FavouritesList.Clear();
                        ViewModel.FavouritesList.GroupName = "favorites";
                        ViewModel.ListContainer.AddEntryList(ViewModel.FavouritesList);

                        //Add a dummy account with dummy field to give the user a template sample
                        ViewModel.AccountsList.Clear();
                        // The list is reused by a second seed in one run, so its template fields go too.
                        ViewModel.AccountsList.TemplateFields.ClearFields();
                        ViewModel.AccountsList.GroupName = "accounts";
                        EntryField templatefield1 = new EntryField();
                        templatefield1.FieldName = "Password";
                        templatefield1.FieldValue = "Tip to edit";
                        ViewModel.AccountsList.TemplateFields.AddEntryField(templatefield1);
                        EntryField templatefield2 = new EntryField();
                        templatefield2.FieldName = "Url";
                        templatefield2.FieldValue = "Tip to edit";
                        ViewModel.AccountsList.TemplateFields.AddEntryField(templatefield2);
                        ViewModel.ListContainer.AddEntryList(ViewModel.AccountsList);

                        //Create Template for account
                        Template template1 = new Template();
                        template1.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
                        template1.TemplateName = ViewModel.AccountsList.GroupName;
                        template1.TemplateFields.assign(ViewModel.AccountsList.TemplateFields);
                        ViewModel.ListContainer.Templates.AddTemplate(template1);

                        ViewModel.ListContainer.Templates.BuildItemList();
                        ViewModel.EditEntryFields.ClearFields();
                        ViewModel.EditEntryFields.BuildItemList();
                        ViewModel.EditTemplateList.ClearTemplates();
                        ViewModel.EditTemplateList.BuildItemList();
                        ViewModel.FavouritesList.BuildItemList();
                        ViewModel.AccountsList.BuildItemList();

                        // The recovered empty structure counts as loaded, so NotifyDataListChanged
                        // at the end still runs.
                        DataIsLoaded = true;
                    }
                    catch (Exception e)
                    {
                        // Any other error, the wrong-key exceptions included, clears the markers
                        // and sets ioError, so no sample data is seeded over the failed load.
                        ioError = true;
                        readedDataFileAppName = "";
                        readedDataFileVersion = "";
                        MessageBox.Show(e.Message);
                    }
                    finally
                    {
                        // Runs after success and failure alike: the read version is set to the
                        // current one and, if the container holds no templates, the eleven
                        // defaults are added.
                        C2pFileVersionRead = App.C2pFileVersion;
                        if (ViewModel.ListContainer.Templates != null) {
                            if (ViewModel.ListContainer.Templates.Count == 0)
                                AddDefaultTemplates(); }
                    }
                }
                else
                {
                    // With no data file the container ends empty, Count 0, and the seeding block
                    // below runs because neither failure flag is set.
                    ViewModel.ListContainer.ClearAll();
                }


                // Seeds sample data only when at most the favourites list exists and the load did
                // not fail; for example, a missing file gives Count 0, and this block leaves Count
                // 2 with favourites and accounts.
                if (ViewModel.ListContainer.Count <= 1 && !wrongPasswordEntered && !ioError)
                {
                    // Seeded data is not on disk yet, so this flag makes deactivation or closing
                    // write it with the login key.
                    NeedSaveOnExit = true;

                    //set temporary dataFile info
                    readedDataFileAppName = DataFileAppName;
                    readedDataFileVersion = DataFileVersion;

                    ViewModel.FavouritesList.Clear();
                    ViewModel.FavouritesList.GroupName = "favorites";
                    // A file whose groups were all deleted has the favourites list in place already
                    // and its templates read.
                    if (ViewModel.ListContainer.Count == 0)
                        ViewModel.ListContainer.AddEntryList(ViewModel.FavouritesList);

                    //Add a dummy account with dummy field to give the user a template sample
                    ViewModel.AccountsList.Clear();
                    // The list is reused by a second seed in one run, so its template fields go too.
                    ViewModel.AccountsList.TemplateFields.ClearFields();
                    ViewModel.AccountsList.GroupName = "accounts";
                    EntryField templatefield1 = new EntryField();
                    templatefield1.FieldName = "Password";
                    templatefield1.FieldValue = "Tip to edit";
                    ViewModel.AccountsList.TemplateFields.AddEntryField(templatefield1);
                    EntryField templatefield2 = new EntryField();
                    templatefield2.FieldName = "Url";
                    templatefield2.FieldValue = "Tip to edit";
                    ViewModel.AccountsList.TemplateFields.AddEntryField(templatefield2);
                    ViewModel.ListContainer.AddEntryList(ViewModel.AccountsList);

                    // For a missing file the finally block above never ran, so the defaults are
                    // added here.
                    if (ViewModel.ListContainer.Templates.Count == 0)
                        AddDefaultTemplates();

                    ViewModel.EditEntryFields.ClearFields();
                    ViewModel.EditTemplateList.ClearTemplates();

                    // Two fixed sample entries with fixed creation dates; only the second is
                    // marked as a favourite.
                    Entry entry;
                    entry = new Entry();
                    entry.Title = "SampleEntry1";
                    entry.Description = "Just one sample";
                    entry.CreationDate = DateTime.Parse("2011.03.22");
                    entry.GenPasswordLen = 15;
                    entry.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
                    entry.AddEntryField("Username", "SampleUser", true, false);
                    entry.AddEntryField("Url", "http://www.sample.com", false, true);
                    entry.AddEntryField("Password", "samplepassword", false, false);
                    entry.AddEntryField("Note", "samplenote for you", false, false);
                    ViewModel.AccountsList.AddEntry(entry);
                    
                    entry = new Entry();
                    entry.Title = "SampleEntry2";
                    entry.Description = "Just another sample";
                    entry.CreationDate = DateTime.Parse("2011.03.20");
                    entry.GenPasswordLen = 11;
                    entry.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
                    entry.Favourite = true;
                    entry.AddEntryField("Username", "SampleUser", true, false);
                    entry.AddEntryField("Url", "http://www.anothersample.com", false, true);
                    entry.AddEntryField("Password", "anothersamplepassword", false, false);
                    entry.AddEntryField("E-Mail", "sample@samplemailsample.com", false, false);
                    ViewModel.AccountsList.AddEntry(entry);

                    // The accounts list is built before the loop, which walks its SortedItems and
                    // copies the favourites, here the second sample entry alone, into
                    // FavouritesList.
                    ViewModel.AccountsList.BuildItemList();

                    //add sample enries to favourite list as well
                    foreach (Entry aentry in ViewModel.AccountsList.SortedItems)
                    {
                        if (aentry.Favourite ==  true)
                         { ViewModel.FavouritesList.AddEntry(aentry); }
                    }
                    ViewModel.FavouritesList.BuildItemList();

                    DataIsLoaded = true;
                }


                //Only fill list box of data is loaded
                if (DataIsLoaded)
                {
                    // Subscribers are notified, with the key as PropertyName, only when some data,
                    // read or seeded, is in place.
                    NotifyDataListChanged(aPassword);
                }
            }
        }

        /// <summary>
        /// Appends eleven templates with a placeholder value in every field, then rebuilds the
        /// template item list once at the end; each call in this class is guarded by a zero
        /// template count.
        /// </summary>
        public static void AddDefaultTemplates()
        {
            //creat sample template: accounts
            Template template1 = new Template();
            template1.TemplateName = "accounts";
            template1.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template1.TemplateFields.AddEntryField("Url", "tip to change", false, false);
            template1.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template1);

            Template template2 = new Template();
            template2.TemplateName = "Credit Card";
            template2.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template2.TemplateFields.AddEntryField("Card number", "tip to change", false, false);
            template2.TemplateFields.AddEntryField("Security code", "tip to change", false, false);
            template2.TemplateFields.AddEntryField("Valid date", "tip to change", false, false);
            template2.TemplateFields.AddEntryField("Pin", "tip to change", false, false);
            template2.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template2.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template2);

            Template template3 = new Template();
            template3.TemplateName = "Bank Account";
            template3.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template3.TemplateFields.AddEntryField("Account number", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("Bank", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("BIC", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("IBAN", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("SWIFT", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("Pin", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template3.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template3);

            Template template4 = new Template();
            template4.TemplateName = "E-Mail Account";
            template4.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template4.TemplateFields.AddEntryField("email address", "tip to change", false, false);
            template4.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template4.TemplateFields.AddEntryField("POP3 address", "tip to change", false, false);
            template4.TemplateFields.AddEntryField("IMAP address", "tip to change", false, false);
            template4.TemplateFields.AddEntryField("SMTP address", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template4);

            Template template5 = new Template();
            template5.TemplateName = "Identification";
            template5.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template5.TemplateFields.AddEntryField("Number", "tip to change", false, false);
            template5.TemplateFields.AddEntryField("Expiration date", "tip to change", false, false);
            template5.TemplateFields.AddEntryField("Issued by", "tip to change", false, false);
            template5.TemplateFields.AddEntryField("Issued on", "tip to change", false, false);
            template5.TemplateFields.AddEntryField("Notes", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template5);

            Template template6 = new Template();
            template6.TemplateName = "Emergency";
            template6.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template6.TemplateFields.AddEntryField("Ambulance", "tip to change", false, false);
            template6.TemplateFields.AddEntryField("Doctor", "tip to change", false, false);
            template6.TemplateFields.AddEntryField("Fire", "tip to change", false, false);
            template6.TemplateFields.AddEntryField("Poison", "tip to change", false, false);
            template6.TemplateFields.AddEntryField("Police", "tip to change", false, false);
            template6.TemplateFields.AddEntryField("Notes", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template6);

            Template template7 = new Template();
            template7.TemplateName = "Insurance";
            template7.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template7.TemplateFields.AddEntryField("Insured name", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Policy number", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Group number", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Expiration date", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template7.TemplateFields.AddEntryField("Note", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template7);

            Template template8 = new Template();
            template8.TemplateName = "Membership";
            template8.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template8.TemplateFields.AddEntryField("Number", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Expiration date", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Pin", "tip to change", false, false);
            template8.TemplateFields.AddEntryField("Note", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template8);

            Template template9 = new Template();
            template9.TemplateName = "Products";
            template9.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template9.TemplateFields.AddEntryField("Product name", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Model", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Serial number", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Purchase location", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Purchase date", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Warranty", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template9.TemplateFields.AddEntryField("Note", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template9);

            Template template10 = new Template();
            template10.TemplateName = "Software License";
            template10.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template10.TemplateFields.AddEntryField("Product name", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Version", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("License key", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Purchase location", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Purchase date", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template10.TemplateFields.AddEntryField("Note", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template10);

            Template template11 = new Template();
            template11.TemplateName = "Frequent Flyer";
            template11.ImageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);
            template11.TemplateFields.AddEntryField("Number", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Name", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Level", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Alliance", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Phone", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Web Site", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Password", "tip to change", false, false);
            template11.TemplateFields.AddEntryField("Note", "tip to change", false, false);
            ViewModel.ListContainer.Templates.AddTemplate(template11);

            ViewModel.ListContainer.Templates.BuildItemList();
        }

        public static void LoginPopupPasswordChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The login page passes the typed password in PropertyName; its hash, not the password
            // itself, is the key for this load and for later saves.
            Password =  e.PropertyName;
            ShaCrypt sha = new ShaCrypt();
            DatabasePasswordHash = sha.GetHashString(Password);

            // The finally block runs even if the load throws: the progress bar stops, and the
            // popup closes only when the decrypted marker matched.
            try
            {
                loadDataFromFile(DatabasePasswordHash);
            }
            finally
            {
                ((LoginPage)loginPopup.Child).performanceProgressBar1.IsIndeterminate = false;
                // On success the handler also unsubscribes, so the += in ShowLoginPopup does not
                // stack handlers across logins; after a failure it stays attached for the next
                // attempt.
                if (PasswordCheck(Password) == true)
                {
                    // Close the Popup and reset the Child
                    loginPopup.IsOpen = false;

                    ((LoginPage)loginPopup.Child).PasswordChanged -= LoginPopupPasswordChanged;
                }
            }
        }


        public static void ShowLoginPopup()
        {
            // Clearing DataIsLoaded makes the condition below true on every call and lets
            // loadDataFromFile run again once a password is entered.
            App.DataIsLoaded = false;
            if (ViewModel.IsDataLoaded == false || App.DataIsLoaded == false)
            {
                ViewModel.LoadData();
              
                // The handler is attached each time the popup opens and detaches itself after a
                // successful check.
                if ((loginPopup != null) && (PasswortCheckOK == false))
                {
                    ((LoginPage)loginPopup.Child).PasswordChanged += LoginPopupPasswordChanged;

                    {
                        loginPopup.VerticalOffset = 0;
                        loginPopup.IsOpen = true;
                    }

                }
            }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Launch always goes through the login popup, since PasswortCheckOK starts false.
            DetermineIsTrail();
            ShowLoginPopup();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Ensure that application state is restored here.

            if (DataIsLoaded) //can be false, if program was deactivated during login and load!!
            { IsReactivating = true; }

            // Cleared before ShowLoginPopup, so every activation asks for the password again, even
            // when data is in memory.
            PasswortCheckOK = false;
            DetermineIsTrail();

            // Restore view models and application data here.
            if (!e.IsApplicationInstancePreserved)
            {
                // Only when the process was torn down are the indices parsed back from the strings
                // saved on deactivation; a missing key leaves the field's current value.
                var state = PhoneApplicationService.Current.State;
                object outValue;

                if (state.TryGetValue(App.SelectedPanoramaIndexKey, out outValue))
                {
                    SelectedPanoramaIndex = Convert.ToInt32(outValue as string);
                    ReloadPanoramaIndex = SelectedPanoramaIndex;
                }
                if (state.TryGetValue(App.SelectedEntryIndexKey, out outValue))
                {
                    SelectedEntryIndex = Convert.ToInt32(outValue as string);
                }
                if (state.TryGetValue(App.SelectedTemplateIndexKey, out outValue))
                {
                    SelectedTemplateIndex = Convert.ToInt32(outValue as string);
                }
            }

            ShowLoginPopup();
        }


        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Guarantee that onlya modified repository will become saved 
            // For this reason a equal function of repository is required...
            // ...Entry- and RepositoryList- equal function is implemented
            if (NeedSaveOnExit == true && backupRestored != true)
            {
                // Saves with the hash key only when something changed and backupRestored is not
                // set.
                App.saveDataToFile(DatabasePasswordHash);
            }

            //Storing page states in pagestate is prohibited, as app can be deativated from password dlg etc...
            //This stuff is stored in static vars ...
            var state = PhoneApplicationService.Current.State;
            // The indices go in as strings, which is the form Application_Activated parses back.
            state[App.SelectedPanoramaIndexKey] = Convert.ToString(SelectedPanoramaIndex);
            state[App.SelectedEntryIndexKey] = Convert.ToString(SelectedEntryIndex);
            state[App.SelectedTemplateIndexKey] = Convert.ToString(SelectedTemplateIndex);

            PasswortCheckOK = false;
        }
        
        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Guarantee that onlya modified repository will become saved 
            // For this reason a equal function of repository is required...
            // ...Entry- and RepositoryList- equal function is implemented
            if (NeedSaveOnExit == true && backupRestored != true)
            {
                // Closing keeps no page state, so it only performs the same conditional save as
                // deactivation.
                App.saveDataToFile(DatabasePasswordHash);
            }
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }

            // Marking the exception handled keeps the application running, and the user sees the
            // stack trace in a message box.
            e.Handled = true;
            MessageBox.Show("Unexpected error: " + e.ExceptionObject.StackTrace);
        }


        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new TransitionFrame();
            // The root visual is assigned on the first Navigated event, after which that handler
            // removes itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}

/*
 * Holds one stored entry: a title, a description, a creation date, an image, flags and a list of
 * named fields, with the username kept inside that field list. Property setters raise
 * PropertyChanged only when the value changes, so bound views update. ClearAll resets the entry
 * and assign copies another entry into it. WriteDataToBinary and ReadDataFromBinary save and load
 * the entry in one fixed field order. Loading also adds favourite entries to the favourites list
 * in App.ViewModel, so the view model must exist before an entry is read.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;

namespace Cryp2pass
{
    public class Entry : INotifyPropertyChanged
    {
        private string FTitle = "";
        private string FDescription = "";
        private string FUsername = "";
        /// <summary>
        /// MinValue is the unset date, and ClearAll resets the date to it.
        /// </summary>
        private DateTime FCreationDate = DateTime.MinValue;
        private Uri FImageUri;
        private int FGenPasswordLen;
        private bool FFavourite;
        private bool FLocked;

        /// <summary>
        /// The add, clear and copy methods each follow a change to the fields with BuildItemList.
        /// Username reads itemList, not the raw fields.
        /// </summary>
        private EntryFieldList FEntryFields = new EntryFieldList();

        public EntryList ParentEntryList;

        public Entry()
        {
            // Building the item list here gives Username an itemList to check from the start.
            FEntryFields.BuildItemList();
        }

        public EntryFieldList EntryFields
        {
            get { return FEntryFields; }
        }

        /// <summary>
        /// This overload leaves Locked and IsPasswordGenField at the EntryField defaults.
        /// </summary>
        public void AddEntryField(string aFieldName, string aFieldValue)
        {
            EntryField tmpEntryField = new EntryField();
            tmpEntryField.FieldName = aFieldName;
            tmpEntryField.FieldValue = aFieldValue;

            FEntryFields.AddEntryField(tmpEntryField);
            FEntryFields.BuildItemList();

        }

        public void AddEntryField(string aFieldName, string aFieldValue, bool aLocked, bool aIsPasswordGenField)
        {
            EntryField tmpEntryField = new EntryField();
            tmpEntryField.FieldName = aFieldName;
            tmpEntryField.FieldValue = aFieldValue;
            tmpEntryField.Locked = aLocked;
            tmpEntryField.IsPasswordGenField = aIsPasswordGenField;

            FEntryFields.AddEntryField(tmpEntryField);
            FEntryFields.BuildItemList();
        }

        /// <summary>
        /// Like every setter here, this compares first, so assigning the current value raises no
        /// PropertyChanged.
        /// </summary>
        public string Title
        {
            get { return FTitle; }
            set
            {
                if (value != FTitle)
                {
                    FTitle = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Gives the upper-cased first character of the title as a grouping key, "#" when that
        /// character is not a letter, and "" for an empty title. For example, "bank" gives "B" and
        /// "42 club" gives "#".
        /// </summary>
        public string OrderValue
        {
            get
            {
                if (Title.Length > 0)
                {
                    string temp = Title.Substring(0, 1).ToUpper();
                    if (temp.Length > 0)
                    {
                        if (!Char.IsLetter(temp[0]))
                            temp = "#";
                    }
                    return temp;
                }
                else
                    return "";
            }
        }

        public string Description
        {
            get { return FDescription; }
            set
            {
                if (value != FDescription)
                {
                    FDescription = value;
                    NotifyPropertyChanged("Description");
                }
            }
        }

        public string Username
        {
            get 
            {
                // The username is the field at App.ENTRYIDX_USERNAME. When the list is shorter
                // than that, the result is "".
                if (EntryFields.itemList.Count > App.ENTRYIDX_USERNAME)
                {
                    return EntryFields.itemList[App.ENTRYIDX_USERNAME].FieldValue;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // The change check is against the field list, which the value is written into;
                // assign and ClearAll change that list without FUsername.
                if (value != Username)
                {
                    FUsername = value;
                    // When the list is too short, the value is kept only in FUsername, which the
                    // getter does not read, so Username still returns "" even though
                    // PropertyChanged is raised.
                    if (EntryFields.itemList.Count > App.ENTRYIDX_USERNAME)
                    {
                        EntryFields.itemList[App.ENTRYIDX_USERNAME].FieldValue = value;
                    }
                    NotifyPropertyChanged("Username");
                }
            }
        }

        public DateTime CreationDate
        {
            get { return FCreationDate; }
            set
            {
                if (value != FCreationDate)
                {
                    FCreationDate = value;
                    NotifyPropertyChanged("CreationDate");
                }
            }
        }

        public Uri ImageUri
        {
            get
            {
                // As for a template, an entry without an image gets the list icon, so assign and
                // WriteDataToBinary can always read its OriginalString.
                if (FImageUri == null)
                    FImageUri = new Uri("ListboxImageInet.png", UriKind.Relative);

                return FImageUri;
            }
            set
            {
                if (value != FImageUri)
                {
                    FImageUri = value;
                    NotifyPropertyChanged("ImageUri");
                }
            }
        }

        public int GenPasswordLen
        {
            get { return FGenPasswordLen; }
            set
            {
                if (value != FGenPasswordLen)
                {
                    FGenPasswordLen = value;
                    NotifyPropertyChanged("GenPasswordLen");
                }
            }
        }

        public bool Favourite
        {
            get { return FFavourite; }
            set
            {
                if (value != FFavourite)
                {
                    FFavourite = value;
                    NotifyPropertyChanged("Favourite");
                }
            }
        }

        public bool Locked
        {
            get { return FLocked; }
            set
            {
                if (value != FLocked)
                {
                    FLocked = value;
                    NotifyPropertyChanged("Locked");
                }
            }
        }

        /// <summary>
        /// Each property that actually changes raises its own PropertyChanged, and the fields are
        /// emptied and the item list rebuilt.
        /// </summary>
        public void ClearAll()
        {
            Title = "";
            Description = "";
            CreationDate = DateTime.MinValue;
            // The field becomes null, so the next read of ImageUri returns the default list icon.
            ImageUri = null;
            GenPasswordLen = 0;
            Locked = false;
            Favourite = false;
            EntryFields.ClearFields();
            EntryFields.BuildItemList();
        }

        /// <summary>
        /// A null argument leaves this entry untouched. Otherwise ClearAll runs first, so nothing
        /// from the old contents survives the copy.
        /// </summary>
        public void assign(Entry aEntry)
        {
            if (aEntry != null)
            {
                ClearAll();
                Title = aEntry.Title;
                Description = aEntry.Description;
                CreationDate = aEntry.CreationDate;
                GenPasswordLen = aEntry.GenPasswordLen;
                Locked = aEntry.Locked;
                Favourite = aEntry.Favourite;
                // A new relative Uri is built from the source's string. The source getter never
                // returns null, so OriginalString can be read.
                ImageUri = new Uri(aEntry.ImageUri.OriginalString, UriKind.Relative);
                EntryFields.assign(aEntry.EntryFields);
                EntryFields.BuildItemList();
            }
        }

        /// <summary>
        /// Only the title and description count. An entry that holds nothing but field values still
        /// reports empty.
        /// </summary>
        public bool isEmpty()
        {
            return ((Title.Length == 0) && (Description.Length == 0));
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Any text conversion of the entry gives just its title.
        /// </summary>
        public override string ToString()
        {
            return this.Title;
        }

        /// <summary>
        /// The order written here is title, description, date, password length, favourite, locked,
        /// image and then fields. ReadDataFromBinary must read in exactly this order.
        /// </summary>
        public void WriteDataToBinary(BinaryWriter bw)
        {
            bw.Write(Title);
            bw.Write(Description);
            // Only the date is stored, so the time of day is not kept across a save and load. It is
            // written as yyyy-MM-dd whatever the culture, so a change of region reads it the same.
            bw.Write(CreationDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            bw.Write(GenPasswordLen);
            bw.Write(Favourite);
            bw.Write(Locked);
            bw.Write(ImageUri.OriginalString);
            EntryFields.WriteDataToBinary(bw);
        }

        public void ReadDataFromBinary(BinaryReader br)
        {
            Title = br.ReadString();
            Description = br.ReadString();
            // A safe saved before holds the short date of the culture it was saved in, which is
            // parsed with the current culture.
            string creationDate = br.ReadString();
            DateTime parsedDate;
            // The invariant yyyy-MM-dd form is tried first. Only a string that does not match
            // falls back to DateTime.Parse, which throws when the string fits no format of the
            // current culture.
            if (!DateTime.TryParseExact(creationDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                parsedDate = DateTime.Parse(creationDate);
            CreationDate = parsedDate;
            GenPasswordLen = br.ReadInt32();
            Favourite = br.ReadBoolean();
            // Setting Favourite does not add the entry to any list. Only loading adds it to the
            // favourites container at App.LISTCONTAINERIDX_FAVOURITES.
            if (Favourite)
            {
                App.ViewModel.ListContainer.itemList[App.LISTCONTAINERIDX_FAVOURITES].AddEntry(this);
            }
            Locked = br.ReadBoolean();
            // The image is always restored as a relative Uri, matching the OriginalString that was
            // written.
            ImageUri = new Uri(br.ReadString(), UriKind.Relative);
            // The fields are read last, and no BuildItemList call follows here.
            EntryFields.ReadDataFromBinary(br);
        }

    }

}

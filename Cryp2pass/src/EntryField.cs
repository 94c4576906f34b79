/*
 * Holds one named field of a password entry and raises PropertyChanged for each property that
 * actually changes, so bound controls stay in step. PasswordFieldValue is a derived display
 * string: it mirrors FieldValue, or shows the placeholder text while HideValue is true, and both
 * the FieldValue and HideValue setters keep it updated. assign copies another field through the
 * setters, so notifications fire. WriteDataToBinary and ReadDataFromBinary store name, value and
 * three flags in one fixed order, while EditKind and PasswordFieldValue are not stored.
 */
namespace Cryp2pass {
    using System.IO.IsolatedStorage;
    using System.Security.Cryptography;
    using System.IO;
    using System.ComponentModel;
    
    public class EntryField : INotifyPropertyChanged {
        private string FFieldName = "";
        private string FFieldValue = "";
        private string FPasswordFieldValue = "";
        private bool FLocked = false;
        private bool FIsPasswordGenField = false;
        private bool FHideValue = false;
        private EntryFieldEditKindEnum FEditKind = EntryFieldEditKindEnum.efekNone;
        /// <summary>
        /// Text shown in place of the value while hidden. As a plain public field, changing it
        /// later does not refresh a PasswordFieldValue already set.
        /// </summary>
        public string TXT_HIDDEN_PASSWORT = "stretch or pinch gesture to show or hide";
        
        public EntryField () {
        }
        
        public string FieldName {
            get {
                return this.FFieldName;
            }
            set {
                if (value != this.FFieldName) {
                    this.FFieldName = value;
                    this.NotifyPropertyChanged ("FieldName");
                }
            }
        }
        
        public string FieldValue {
            get {
                return this.FFieldValue;
            }
            // Nothing runs when the value is unchanged, so the display string is recomputed only
            // on a real change.
            set {
                if (value != this.FFieldValue) {
                    this.FFieldValue = value;
                    this.NotifyPropertyChanged ("FieldValue");
                    if (HideValue) {
                        PasswordFieldValue = TXT_HIDDEN_PASSWORT;
                    } else {
                        PasswordFieldValue = value;
                    }
                }
            }
        }

        public bool Locked {
            get {
                return this.FLocked;
            }
            set {
                if (value != this.FLocked) {
                    this.FLocked = value;
                    this.NotifyPropertyChanged ("Locked");
                }
            }
        }
        
        public bool IsPasswordGenField {
            get {
                return this.FIsPasswordGenField;
            }
            set {
                if (value != this.FIsPasswordGenField) {
                    this.FIsPasswordGenField = value;
                    this.NotifyPropertyChanged ("IsPasswordGenField");
                }
            }
        }
        
        public bool HideValue {
            get {
                return this.FHideValue;
            }
            // Toggling swaps the display between the placeholder and the current FieldValue, and
            // notifies once for each property.
            set {
                if (value != this.FHideValue) {
                    this.FHideValue = value;
                    this.NotifyPropertyChanged ("HideValue");
                    if (value) {
                        PasswordFieldValue = TXT_HIDDEN_PASSWORT;
                    } else {
                        PasswordFieldValue = FieldValue;
                    }
                }
            }
        }
        
        public EntryFieldEditKindEnum EditKind {
            get {
                return this.FEditKind;
            }
            set {
                if (value != this.FEditKind) {
                    this.FEditKind = value;
                    this.NotifyPropertyChanged ("EditKind");
                }
            }
        }
        
        /// <summary>
        /// A null source is ignored. FieldValue is copied before HideValue so the display ends
        /// correct: a hidden source with value "abc" first gives "abc", then HideValue true
        /// switches it to the placeholder.
        /// </summary>
        public void assign (EntryField aEntryField) {
            if (aEntryField != null) {
                FieldName = aEntryField.FieldName;
                FieldValue = aEntryField.FieldValue;
                Locked = aEntryField.Locked;
                IsPasswordGenField = aEntryField.IsPasswordGenField;
                HideValue = aEntryField.HideValue;
                EditKind = aEntryField.EditKind;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void NotifyPropertyChanged (string propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged (this, new PropertyChangedEventArgs (propertyName));
            }
        }
        
        public override string ToString () {
            return this.FieldName;
        }
        
        /// <summary>
        /// Derived display value, set only by the FieldValue and HideValue setters in this class.
        /// </summary>
        public string PasswordFieldValue {
            get {
                return this.FPasswordFieldValue;
            }
            set {
                if (value != this.FPasswordFieldValue) {
                    this.FPasswordFieldValue = value;
                    this.NotifyPropertyChanged ("PasswordFieldValue");
                }
            }
        }
        
        /// <summary>
        /// Writes name, value, Locked, IsPasswordGenField and HideValue in this order, which
        /// ReadDataFromBinary must match.
        /// </summary>
        public void WriteDataToBinary (BinaryWriter bw) {
            bw.Write (FieldName);
            bw.Write (FieldValue);
            bw.Write (Locked);
            bw.Write (IsPasswordGenField);
            bw.Write (HideValue);
        }
        
        /// <summary>
        /// Reads in exactly the write order. HideValue comes last, so a hidden field first shows
        /// its value, then switches to the placeholder.
        /// </summary>
        public void ReadDataFromBinary (BinaryReader br) {
            FieldName = br.ReadString ();
            FieldValue = br.ReadString ();
            Locked = br.ReadBoolean ();
            IsPasswordGenField = br.ReadBoolean ();
            HideValue = br.ReadBoolean ();
        }

        /// <summary>
        /// Set through EditKind and copied by assign, but not written by WriteDataToBinary.
        /// </summary>
        public enum EntryFieldEditKindEnum {
            efekNone,
            efekNew,
            efekEdit
        }
    }
}

/*
 * A named template with an image URI and a list of fields, which raises change notifications for
 * its name and image. assign copies another template's values into this one, and ClearAll resets
 * the name and fields. WriteDataToBinary and ReadDataFromBinary store and restore the name, the
 * image path and then the fields, always in that fixed order, so a reader must consume exactly
 * what a writer produced.
 */
using System.IO;
using System.ComponentModel;
using System;

namespace Cryp2pass
{
    /////////////////////////////////////////////////////////////////////////////////////////////
    ////////////////////              CLASS TEMPLATE              ///////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////
    public class Template : INotifyPropertyChanged
    {
        public Template()
        {
        }
        #region Properties

        private string _templateName = "";
        public string TemplateName
        {
            get
            {
                return _templateName;
            }
            set
            {
                if (value != _templateName)
                {
                    _templateName = value;
                    NotifyPropertyChanged("TemplateName");
                }
            }
        }

        private Uri _imageUri;
        public Uri ImageUri
        {
            get
            {
                // A null image lazily becomes the default ListboxImageInet.png, so this getter
                // never returns null and serialization always has a string to write.
                if (_imageUri == null)
                    _imageUri = new Uri("ListboxImageInet.png", UriKind.RelativeOrAbsolute);

                return _imageUri;
            }
            set
            {
                if (value != _imageUri)
                {
                    _imageUri = value;
                    NotifyPropertyChanged("ImageUri");
                }
            }
        }

        /// <summary>
        /// The property has no setter, so callers change the contents of this one list rather than
        /// replacing it.
        /// </summary>
        private EntryFieldList _templateFields = new EntryFieldList();
        public EntryFieldList TemplateFields
        {
            get
            {
                return _templateFields;
            }
        }
        #endregion

        public void ClearAll()
        {
            this.TemplateName = "";
            this.TemplateFields.Clear();
            this.TemplateFields.BuildItemList();
        }

        public void assign(Template aTemplate)
        {
            if (aTemplate != null)
            {
                this.TemplateName = aTemplate.TemplateName;
                // A new Uri is built from the source's original string, so the two templates do
                // not share one Uri object. Reading the source's ImageUri supplies the default
                // image if it had none.
                this.ImageUri = new Uri(aTemplate.ImageUri.OriginalString, UriKind.RelativeOrAbsolute);
                this.TemplateFields.assign(aTemplate.TemplateFields);
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        // Used to notify Silverlight that a property has changed.
        public void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public void WriteDataToBinary(BinaryWriter bw)
        {
            // BinaryWriter.Write(string) writes a length prefix, which is the format ReadString
            // expects on the matching read.
            bw.Write(this.TemplateName);
            bw.Write(ImageUri.OriginalString);
            this.TemplateFields.WriteDataToBinary(bw);
        }

        public void ReadDataFromBinary(BinaryReader br)
        {
            this.TemplateName = br.ReadString();
            this.ImageUri = new Uri(br.ReadString(), UriKind.RelativeOrAbsolute);
            this.TemplateFields.ReadDataFromBinary(br);
        }
    };

}

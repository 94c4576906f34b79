/*
 * Reads a Windows Phone app manifest held as an XDocument and copies six attributes of its first
 * App element into properties. The constructor reads them all at once through GetAppAttribute.
 */
using System;
using System.Xml.Linq;

namespace Cryp2pass
{
    public class WMAppManifest
    {
        #region Private Members

        private XDocument _appManifest;
        #endregion


        public XDocument AppManifestXML {
            get { return _appManifest; }
            set { _appManifest = value; }
        }

        public string ProductId { get; set; }

        public string Title { get; set; }

        public string Author { get; set; }

        public string Publisher { get; set; }

        public string Description { get; set; }

        public string Version { get; set; }

        #region Constructor


        /// <summary>
        /// Properties are filled only here, so setting AppManifestXML later does not refresh them.
        /// </summary>
        public WMAppManifest(XDocument appManifest)
        {
            _appManifest = appManifest;

            this.ProductId = this.GetAppAttribute("ProductID");
            this.Title = this.GetAppAttribute("Title");
            this.Author = this.GetAppAttribute("Author");
            this.Publisher = this.GetAppAttribute("Publisher");
            this.Description = this.GetAppAttribute("Description");
            this.Version = this.GetAppAttribute("Version");
        }

        /// <summary>
        /// Each call opens a new reader and moves to the first element named App. A document
        /// without one leaves the reader at the end, which triggers the FormatException. A missing
        /// attribute gives null, and so does a null document.
        /// </summary>
        private string GetAppAttribute(string attributeName)
        {
            string manifestFileName = "WMAppManifest.xml";
            string appElementName = "App";

            if (AppManifestXML != null)
            {
                using (var reader = AppManifestXML.CreateReader())
                {
                    reader.ReadToDescendant(appElementName);
                    if (!reader.IsStartElement())
                    {
                        throw new FormatException(manifestFileName + " is missing " + appElementName);
                    }
                    else
                    {
                        return reader.GetAttribute(attributeName);
                    }
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}

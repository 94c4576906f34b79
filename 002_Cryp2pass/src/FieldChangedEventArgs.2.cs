using System;

namespace Cryp2pass
{
    /// <summary>
    /// Signature of the handler for App.SaveFieldEvent, which carries a finished field edit.
    /// </summary>
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);

    public class FieldChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are set only here and stay read-only afterwards.
        /// </summary>
        public FieldChangedEventArgs(string FieldName, string FieldValue, bool IsPasswordGenField)
        {
            this.FieldName = FieldName;
            this.FieldValue = FieldValue;
            this.IsPasswordGenField = IsPasswordGenField;
        }

        public string FieldName { get; private set; }
        public string FieldValue { get; private set; }
        public bool IsPasswordGenField { get; private set; }
    }
}

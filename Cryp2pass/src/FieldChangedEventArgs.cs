/*
 * Carries the details of a changed entry field to handlers. These are the field's name, its new
 * value, whether it is a password-generator field and whether its value should be hidden. A
 * matching delegate type is declared for handlers. Both constructors assign through the
 * properties.
 */
using System;
using System.Windows;

namespace Cryp2pass
{
    /// <summary>
    /// Handlers receive the sender and the field details.
    /// </summary>
    public delegate void FieldChangedEventHandler(object sender, FieldChangedEventArgs e);

    public class FieldChangedEventArgs : EventArgs
    {
        private String FFieldName;
        private String FFieldValue;
        private Boolean FIsPasswordGenField;
        private Boolean FHideFieldValue;

        // Public properties
        public String FieldName
        {
            get { return FFieldName; }
            set
            {
                // The value is stored only when it differs. The setters raise no event, so
                // skipping an equal value changes nothing.
                if (value != FFieldName)
                {
                    FFieldName = value;
                }
            }
        }

        public String FieldValue
        {
            get { return FFieldValue; }
            set
            {
                if (value != FFieldValue)
                {
                    FFieldValue = value;
                }
            }
        }

        public bool IsPasswordGenField
        {
            get { return FIsPasswordGenField; }
            set
            {
                if (value != FIsPasswordGenField)
                {
                    FIsPasswordGenField = value;
                }
            }
        }

        public bool HideFieldValue
        {
            get { return FHideFieldValue; }
            set
            {
                if (value != FHideFieldValue)
                {
                    FHideFieldValue = value;
                }
            }
        }

        /// <summary>
        /// HideFieldValue is not set here, so it keeps its default of false.
        /// </summary>
        public FieldChangedEventArgs(string FieldName, string FieldValue, bool IsPasswordGenField)
        {
            this.FieldName = FieldName;
            this.FieldValue = FieldValue;
            this.IsPasswordGenField = IsPasswordGenField;
        }

        /// <summary>
        /// All four values are set here, including whether the value should be masked.
        /// </summary>
        public FieldChangedEventArgs(String fieldName, String fieldValue, Boolean isPasswordGenField, Boolean hideFieldValue)
        {

            FieldName = fieldName;
            FieldValue = fieldValue;
            IsPasswordGenField = isPasswordGenField;
            HideFieldValue = hideFieldValue;
        }
    }

}

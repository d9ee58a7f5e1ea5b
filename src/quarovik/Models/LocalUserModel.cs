/*
 * Holds eleven text fields describing one local user account and notifies listeners through
 * PropertyChanged whenever any of them is set. Every setter takes the same two steps: it stores
 * the value, then raises the event with the property's own name, so a handler reads the updated
 * value. Flags such as Disabled or PasswordRequired are kept as strings rather than booleans, so
 * whoever fills the model decides any conversion or display format.
 */
using System.ComponentModel;

namespace quarovik.Models
{
    public class LocalUserModel
    {
        /// <summary>
        /// Zero or more event handlers can be assigned to this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// All fields start null, and nothing here validates or trims what callers assign.
        /// </summary>
        private string name, fullname, status, caption, localaccount, passwordexpires, accounttype,
            disabled, lockout, passwordchangeable, passwordrequired;

        #region Local User

        public string Name
        {
            get { return this.name; }
            set
            {
                // Assigning the same value again still raises the event, so listeners must
                // tolerate repeated notices.
                this.name = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
        public string FullName
        {
            get { return this.fullname; }
            set
            {
                this.fullname = value;
                // The event string must match the property name exactly, including case; a
                // mismatch leaves bindings on FullName stale.
                this.PropertyChanged(this, new PropertyChangedEventArgs("FullName"));
            }
        }
        public string Status
        {
            get { return this.status; }
            set
            {
                this.status = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Status"));
            }
        }
        public string Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Caption"));
            }
        }
        public string LocalAccount
        {
            get { return this.localaccount; }
            set
            {
                this.localaccount = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("LocalAccount"));
            }
        }
        public string PasswordExpires
        {
            get { return this.passwordexpires; }
            set
            {
                this.passwordexpires = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("PasswordExpires"));
            }
        }
        public string AccountType
        {
            get { return this.accounttype; }
            set
            {
                this.accounttype = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("AccountType"));
            }
        }
        public string Disabled
        {
            get { return this.disabled; }
            set
            {
                this.disabled = value;
                // Stored as text, so a caller testing Disabled must match whatever string the
                // producer wrote rather than test a bool.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Disabled"));
            }
        }
        public string LockOut
        {
            get { return this.lockout; }
            set
            {
                this.lockout = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("LockOut"));
            }
        }
        public string PasswordChangeable
        {
            get { return this.passwordchangeable; }
            set
            {
                this.passwordchangeable = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("PasswordChangeable"));
            }
        }
        public string PasswordRequired
        {
            get { return this.passwordrequired; }
            set
            {
                this.passwordrequired = value;
                // A new property needs the same store-then-raise pair as this one to be seen by
                // listeners.
                this.PropertyChanged(this, new PropertyChangedEventArgs("PasswordRequired"));
            }
        }
        #endregion

    }
}

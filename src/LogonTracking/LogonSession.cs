/*
 * Holds one logon session's time, user, domain, logon type, workstation and network address as
 * strings, raising a change notification after each property is set. Handlers subscribe and
 * unsubscribe only through the two handler methods because the event is private.
 */
using System;
using System.ComponentModel;

namespace LogonTracking
{
    internal class LogonSession
    {
        private string time;
        private string user;
        private string domain;
        private string logonType;
        private string workstation;
        /// <summary>
        /// Stores the value exposed as NetworkAddress; notifications name the property, not this
        /// field.
        /// </summary>
        private String sourceIP;
        private event PropertyChangedEventHandler PropertyChanged;

        public void AddLogonChangeHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void RemoveLogonChangeHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        public LogonSession()
        {
            // Registers a no-op handler so the event is never null and every setter can call it
            // directly; removing all outside handlers leaves this one in place.
            PropertyChanged += (sender, e) => { };
        }
        public string Time
        {
            get { return time; }
            set
            {
                time = value;
                // The field is assigned before this call, so a handler reading Time gets the new
                // value; nothing compares old and new, so equal values still notify.
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Time)));
            }
        }
        public string User
        {
            get { return user; }
            set
            {
                user = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(User)));
            }
        }
        public string Domain
        {
            get { return domain; }
            set
            {
                domain = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Domain)));
            }
        }
        public string LogonType
        {
            get { return logonType; }
            set
            {
                logonType = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(LogonType)));
            }
        }
        public string Workstation
        {
            get { return workstation; }
            set
            {
                workstation = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Workstation)));
            }
        }
        public string NetworkAddress
        {
            get { return sourceIP; }
            set
            {
                sourceIP = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(NetworkAddress)));
            }
        }
    }
}

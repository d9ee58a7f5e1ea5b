/*
 * Holds one logon event record as six strings and notifies handlers after each property is set;
 * handlers are added and removed only through the two handler methods. Each setter assigns its
 * field first, then raises the private event synchronously with the property's name.
 */
using System;
using System.ComponentModel;

namespace EventRecords
{
    internal class LogonEventRecord
    {
        private string evtTime;
        private string id;
        private string message;
        private string logonType;
        private string workstation;
        /// <summary>
        /// Backs NetworkAddress; change notifications carry the name NetworkAddress, not the field
        /// name.
        /// </summary>
        private String sourceIP;
        private event PropertyChangedEventHandler PropertyChanged;

        public void AddRecordChangeHandler(PropertyChangedEventHandler handler)
        {
            // Adding the same handler twice makes it run twice per change; one removal drops one
            // copy.
            PropertyChanged += handler;
        }

        public void RemoveRecordChangeHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        public LogonEventRecord()
        {
            // A no-op subscriber keeps the event non-null, so setters invoke it without checking;
            // RemoveRecordChangeHandler cannot remove it because nothing references it.
            PropertyChanged += (sender, e) => { };
        }
        public string EvtTime
        {
            get { return evtTime; }
            set
            {
                evtTime = value;
                // Fires on every assignment, including one that repeats the current value, and
                // runs handlers in subscription order.
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(EvtTime)));
            }
        }
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Id)));
            }
        }
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Message)));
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

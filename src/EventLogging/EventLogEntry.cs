/*
 * Holds one event log row as five strings and tells registered handlers whenever a property is
 * set. The event is private, so subscription goes only through the add and remove methods. Each
 * setter stores the value before raising the event, so handlers read the new value.
 */
using System.ComponentModel;

namespace EventLogging
{
    internal class EventLogEntry
    {
        private string evtTime;
        private string user;
        private string session;
        private string source;
        private string message;
        private event PropertyChangedEventHandler PropertyChanged;

        public void AddEventLogChangeHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void RemoveEventLogChangeHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        public EventLogEntry()
        {
            // The empty handler keeps PropertyChanged non-null so setters can invoke it without a
            // null check; no reference to it is kept, so it is never removed.
            PropertyChanged += (sender, e) => { };
        }
        public string EvtTime
        {
            get { return evtTime; }
            set
            {
                evtTime = value;
                // Raised on every set, even when the value is unchanged.
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(EvtTime)));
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
        public string Session
        {
            get { return session; }
            set
            {
                session = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Session)));
            }
        }
        public string Source
        {
            get { return source; }
            set
            {
                source = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(Source)));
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
    }
}

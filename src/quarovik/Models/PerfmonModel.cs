/*
 * Holds seventeen performance readings as strings and announces each change through
 * INotifyPropertyChanged, which lets a data-bound view refresh a single value when it is set. A
 * producer can assign the properties in any order. Each setter stores the text and then raises
 * PropertyChanged with that property's name, so a handler reading the property sees the new
 * reading. No numeric parsing, units or formatting happen here, so the caller of each setter
 * decides how a reading looks.
 */
using System.ComponentModel;

namespace quarovik.Models
{
    public class PerfmonModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty-delegate default keeps the direct invocations in the setters from throwing
        /// when no listener has subscribed yet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Every field starts null, so reading a property before its first assignment returns null.
        /// </summary>
        private string cpu, memoryavailable, networkavailable, processes, processorqueues, uptime, threads,
            committedinuse, availablebytes, committedbytes, pagefault, nonpaged, paged, diskread, diskwrite,
            receivedbyte, sentbyte;

        #region Performance Information
        public string Cpu
        {
            get { return this.cpu; }
            set
            {
                this.cpu = value;
                // The event fires on every set, so storing an unchanged reading still triggers a
                // notice for each listener.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Cpu"));
            }
        }

        public string Memoryavailable
        {
            get { return this.memoryavailable; }
            set
            {
                this.memoryavailable = value;
                // The notice string keeps the property's exact casing, Memoryavailable with a
                // lowercase a; changing only the property or only the string breaks name-based
                // bindings.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Memoryavailable"));
            }
        }

        public string Networkavailable
        {
            get { return this.networkavailable; }
            set
            {
                this.networkavailable = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Networkavailable"));
            }
        }

        public string Processes
        {
            get { return this.processes; }
            set
            {
                this.processes = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Processes"));
            }
        }

        public string Processorqueues
        {
            get { return this.processorqueues; }
            set
            {
                this.processorqueues = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Processorqueues"));
            }
        }

        public string Uptime
        {
            get { return this.uptime; }
            set
            {
                // Uptime is kept as whatever text the caller supplies; this setter neither parses
                // nor checks it.
                this.uptime = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Uptime"));
            }
        }

        public string Threads
        {
            get { return this.threads; }
            set
            {
                this.threads = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Threads"));
            }
        }

        public string Committedinuse
        {
            get { return this.committedinuse; }
            set
            {
                this.committedinuse = value;
                // Like the other setters, this one raises a separate event per assignment, so
                // updating all seventeen readings sends seventeen notices.
                this.PropertyChanged(this, new PropertyChangedEventArgs("Committedinuse"));
            }
        }

        public string Availablebytes
        {
            get { return this.availablebytes; }
            set
            {
                this.availablebytes = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Availablebytes"));
            }
        }

        public string Committedbytes
        {
            get { return this.committedbytes; }
            set
            {
                this.committedbytes = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Committedbytes"));
            }
        }

        public string Pagefault
        {
            get { return this.pagefault; }
            set
            {
                this.pagefault = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Pagefault"));
            }
        }

        public string Nonpaged
        {
            get { return this.nonpaged; }
            set
            {
                this.nonpaged = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Nonpaged"));
            }
        }

        public string Paged
        {
            get { return this.paged; }
            set
            {
                this.paged = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Paged"));
            }
        }
        public string Diskread
        {
            get { return this.diskread; }
            set
            {
                // Diskread and Diskwrite notify independently, so a listener may see one updated
                // before the other.
                this.diskread = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Diskread"));
            }
        }
        public string Diskwrite
        {
            get { return this.diskwrite; }
            set
            {
                this.diskwrite = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Diskwrite"));
            }
        }

        public string ReceivedByte
        {
            get { return this.receivedbyte; }
            set
            {
                this.receivedbyte = value;
                // ReceivedByte uses an uppercase B in both the property and the notice string,
                // unlike the lowercase style of Diskread; bindings must use this exact spelling.
                this.PropertyChanged(this, new PropertyChangedEventArgs("ReceivedByte"));
            }
        }
        public string SentByte
        {
            get { return this.sentbyte; }
            set
            {
                this.sentbyte = value;
                // A new reading needs its own field, property and matching notice string, as this
                // one has, to reach listeners.
                this.PropertyChanged(this, new PropertyChangedEventArgs("SentByte"));
            }
        }

        #endregion


    }
}

/*
 * Holds a snapshot of one process's figures and identity details as fifteen strings and implements
 * INotifyPropertyChanged so listeners hear about each change. Every setter follows the same order:
 * assign the field, then raise PropertyChanged with the name produced by nameof, so renaming a
 * property keeps its notification name in step. No value is parsed or checked; numbers such as
 * memory sizes and handle counts stay as whatever text the caller supplies, and null is stored as
 * given.
 */
using System.ComponentModel;

namespace Parsing
{
    internal class ProcessStats : INotifyPropertyChanged 
    {
        private string name;
        private string cpu;
        private string pm;
        private string totalProcessorTime;
        private string pagedMemorySize;
        private string privateMemorySize;
        private string virtualMemorySize;
        private string npm;
        private string sI;
        private string handles;
        private string id;
        private string path;
        private string company;
        private string productVersion;
        private string description;
        /// <summary>
        /// Public, unlike the private events in the other record types, so outside code subscribes
        /// with += directly; outside the class it can only be added to or removed from, never
        /// assigned null.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public ProcessStats()
        {
            // The no-op subscriber guarantees the event is non-null, which the setters rely on
            // since they invoke it without a null check; without it, setting any property with no
            // listener would throw NullReferenceException.
            PropertyChanged += (sender, e) => { };
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Raised synchronously on every set, even when the value is unchanged, so a
                // handler that writes back to the same property would recurse.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public string  CPU
        {
            get { return cpu; }
            set
            {
                cpu = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(CPU)));
            }
        }

        public string  PM
        {
            get { return pm; }
            set
            {
                pm = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(PM)));
            }
        }
        public string TotalProcessorTime
        {
            get { return totalProcessorTime; }
            set
            {
                totalProcessorTime = value;
                // Handlers run in subscription order after the field is updated, so each sees the
                // new TotalProcessorTime when it reads the property.
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(TotalProcessorTime)));
            }
        }

        public string PagedMemorySize
        {
            get { return pagedMemorySize; }
            set
            {
                pagedMemorySize = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(PagedMemorySize)));
            }
        }

        public string  PrivateMemorySize
        {
            get { return privateMemorySize; }
            set
            {
                privateMemorySize = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(PrivateMemorySize)));
            }
        }

        public string  VirtualMemorySize
        {
            get { return virtualMemorySize; }
            set
            {
                virtualMemorySize = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(VirtualMemorySize)));
            }
        }

        public string  NPM
        {
            get { return npm; }
            set
            {
                npm = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(NPM)));
            }
        }

        public string  SI
        {
            get { return sI; }
            set
            {
                sI = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(SI)));
            }
        }

        public string  Handles
        {
            get { return handles; }
            set
            {
                handles = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Handles)));
            }
        }

        public string ID
        {
            get { return id; }
            set
            {
                id = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ID)));
            }
        }

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Path)));
            }
        }

        public string Company
        {
            get { return company; }
            set
            {
                company = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Company)));
            }
        }

        public string ProductVersion
        {
            get { return productVersion; }
            set
            {
                productVersion = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ProductVersion)));
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }


    }
}

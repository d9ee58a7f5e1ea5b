/*
 * Holds one service's display fields as bindable properties and reports each change through
 * INotifyPropertyChanged. Every setter first stores its value and then raises PropertyChanged with
 * the property's name, even when the new value equals the old one. Handlers are added and removed
 * with a compare-exchange loop, so concurrent subscribe and unsubscribe calls don't overwrite each
 * other. The constructor subscribes an empty handler first, so the setters can invoke the delegate
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ServiceModels
{
    internal class ServiceViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; after construction it always contains the
        /// constructor's anonymous empty handler, which no caller can reference and therefore none
        /// can remove.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private string name;
        private string serviceName;
        private string displayName;
        private System.Drawing.Color runStop;
        private bool yellWarn;
        private string status;
        private string startType;
        private string requiredServices;
        private string dependentServices;
        private string servicesDependedOn;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: read the current delegate, build a combined one, and publish it
                // only if the field still holds what was read.
                PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler value2;
                do
                {
                    value2 = propertyChangedEventHandler;
                    // If another thread changed the field after the read, CompareExchange returns
                    // that newer delegate, which differs from value2, so the loop retries using
                    // the newer delegate.
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Combine(value2, value), propertyChangedEventHandler);
                }
                while ((object)propertyChangedEventHandler != value2);
            }
            remove
            {
                // Mirror of add. Delegate.Remove drops the last occurrence of the handler, or
                // returns the list unchanged when the handler is absent, so removing a handler
                // that was never added ends after one pass.
                PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
                PropertyChangedEventHandler value2;
                do
                {
                    value2 = propertyChangedEventHandler;
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Remove(value2, value), propertyChangedEventHandler);
                }
                while ((object)propertyChangedEventHandler != value2);
            }
        }

        public ServiceViewModel()
        {
            // Keeps propertyChanged non-null, so the direct invocations in every setter cannot
            // throw NullReferenceException.
            propertyChanged += delegate
            {
            };
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                // The string passed here must match the property name exactly, because listeners
                // use it to decide which value to re-read; the other setters follow the same
                // pattern with their own names.
                this.propertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }

        public string ServiceName
        {
            get
            {
                return serviceName;
            }
            set
            {
                serviceName = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("ServiceName"));
            }
        }

        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("DisplayName"));
            }
        }

        public System.Drawing.Color RunStop
        {
            get
            {
                return runStop;
            }
            set
            {
                runStop = value;
                // Same notify-after-store pattern, applied to a System.Drawing.Color value instead
                // of a string.
                this.propertyChanged(this, new PropertyChangedEventArgs("RunStop"));
            }
        }

        public bool YellWarn
        {
            get
            {
                return yellWarn;
            }
            set
            {
                yellWarn = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("YellWarn"));
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("Status"));
            }
        }

        public string StartType
        {
            get
            {
                return startType;
            }
            set
            {
                startType = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("StartType"));
            }
        }

        public string RequiredServices
        {
            get
            {
                return requiredServices;
            }
            set
            {
                requiredServices = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("RequiredServices"));
            }
        }

        public string DependentServices
        {
            get
            {
                return dependentServices;
            }
            set
            {
                dependentServices = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("DependentServices"));
            }
        }

        public string ServicesDependedOn
        {
            get
            {
                return servicesDependedOn;
            }
            set
            {
                servicesDependedOn = value;
                this.propertyChanged(this, new PropertyChangedEventArgs("ServicesDependedOn"));
            }
        }
    }
}

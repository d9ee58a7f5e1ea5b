/*
 * Holds one TCP connection's addresses, ports, state, applied setting and owning process as
 * strings for a bound view. Each of the seven setters stores its value and then raises
 * PropertyChanged, taking the property name from nameof so the event name stays in step if a
 * property is renamed. Nothing is parsed or validated, and no field is checked against another, so
 * whatever text a caller assigns is shown as it is.
 */
using System.ComponentModel;
/// <summary>
/// TCP接続情報を保持する
/// </summary>
namespace App.Network.Connections
{
    class NetworkConnection : INotifyPropertyChanged
    {
        /// <summary>
        /// The empty delegate means setters never need a null check before raising the event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region プロパティ
        private string localaddress;
        public string LocalAddress
        {
            set
            {
                localaddress = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(LocalAddress)));
            }

            get
            {
                return localaddress;
            }
        }
        /// <summary>
        /// Ports stay as text, so a text comparison puts "443" before "80" because '4' is less than
        /// '8'.
        /// </summary>
        private string localport;
        public string LocalPort
        {
            set
            {
                localport = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(LocalPort)));
            }

            get
            {
                return localport;
            }
        }
        private string remoteaddress;
        public string RemoteAddress
        {
            set
            {
                remoteaddress = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(RemoteAddress)));
            }

            get
            {
                return remoteaddress;
            }
        }
        private string remoteport;
        public string RemotePort
        {
            set
            {
                remoteport = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(RemotePort)));
            }

            get
            {
                return remoteport;
            }
        }
        /// <summary>
        /// Free text with no fixed set of allowed values enforced here.
        /// </summary>
        private string state;
        public string State
        {
            set
            {
                state = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(State)));
            }

            get
            {
                return state;
            }
        }
        private string appliedsetting;
        public string AppliedSetting
        {
            set
            {
                appliedsetting = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(AppliedSetting)));
            }

            get
            {
                return appliedsetting;
            }
        }
        /// <summary>
        /// Kept as a string like the other fields, so no conversion happens when the owning process
        /// is assigned.
        /// </summary>
        private string owningprocess;
        public string OwningProcess
        {
            set
            {
                owningprocess = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(OwningProcess)));
            }

            get
            {
                return owningprocess;
            }
        }
        #endregion
    }
}

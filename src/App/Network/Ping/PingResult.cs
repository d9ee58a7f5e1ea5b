/*
 * Carries the fields of one ping reply as strings for display: both address forms, the reply size,
 * the response time, the source and the destination. Each of the six setters stores the value and
 * then raises PropertyChanged with the property's own name, and an unchanged value still notifies.
 * The class does no measuring or formatting itself, so units and number formats are whatever text
 * the caller supplies.
 */
using System.ComponentModel;

namespace App.Network.Ping
{
    class PingResult : INotifyPropertyChanged
    {
        /// <summary>
        /// Empty default handler, so notifications are safe to raise before any view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region プロパティ
        private string ipv4address;
        public string IPV4Address
        {
            set
            {
                ipv4address = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IPV4Address)));
            }

            get
            {
                return ipv4address;
            }
        }
        /// <summary>
        /// Independent of IPV4Address, so either one, both or neither may be filled for a given
        /// reply.
        /// </summary>
        private string ipv6address;
        public string IPV6Address
        {
            set
            {
                ipv6address = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(IPV6Address)));
            }

            get
            {
                return ipv6address;
            }
        }
        private string replysize;
        public string ReplySize
        {
            set
            {
                replysize = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ReplySize)));
            }

            get
            {
                return replysize;
            }
        }
        /// <summary>
        /// Stored as text, so comparing response times numerically requires parsing them first.
        /// </summary>
        private string responsetime;
        public string ResponseTime
        {
            set
            {
                responsetime = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(ResponseTime)));
            }

            get
            {
                return responsetime;
            }
        }
        private string source;
        public string Source
        {
            set
            {
                source = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Source)));
            }

            get
            {
                return source;
            }
        }
        private string destination;
        public string Destination
        {
            set
            {
                destination = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Destination)));
            }

            get
            {
                return destination;
            }
        }
        #endregion
    }
}

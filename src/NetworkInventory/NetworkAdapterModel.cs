/*
 * Holds one network adapter's configuration values as display strings and notifies registered
 * listeners whenever any of them is assigned. Listeners join and leave the shared handler chain
 * through AddPropertyChanged and RemovePropertyChanged, which swap the chain in a lock-free
 * compare-and-retry loop. Each setter stores its field and then invokes the chain with a property
 * name taken from StringTable by a fixed id. The constructor seeds the chain with an empty
 * delegate, so setters never need a null check.
 */
using System.ComponentModel;
using Localization;

namespace NetworkInventory
{
	internal class NetworkAdapterModel
	{
		/// <summary>
		/// Handler chain read by every setter and replaced only through the two accessors below.
		/// Delegates are immutable, so each change installs a new chain instead of editing the old
		/// one.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;

		private string ipAddress;

		private string ipSubnet;

		private string defaultIpGateway;

		private string macAddress;

		private string dhcpEnabled;

		private string dhcpServer;

		private string dnsHostName;

		private string dnsDomain;

		private string caption;

		private string dhcpLeaseExpires;

		private string dhcpLeaseObtained;

		private string description;

		private string dnsDomainSuffixSearchOrder;

		private string dnsServerSearchOrder;

		/// <summary>
		/// Builds a combined chain from the chain last read and installs it with CompareExchange
		/// only if the field still holds that chain. When a concurrent change wins, the returned
		/// chain differs from the one read, and the loop retries with it.
		/// </summary>
		public void AddPropertyChanged(PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, handler), propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}

		/// <summary>
		/// Removal counterpart of AddPropertyChanged with the same retry loop. A handler that is
		/// absent leaves the chain as it was.
		/// </summary>
		public void RemovePropertyChanged(PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, handler), propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}

		public string IPAddress
		{
			get
			{
				return ipAddress;
			}
			set
			{
				ipAddress = value;
				// The field is written before the notification, so handlers reading IPAddress see
				// the new value. The notification is raised on every assignment, including a
				// repeat of the same string.
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(16912)));
			}
		}

		public string IPSubnet
		{
			get
			{
				return ipSubnet;
			}
			set
			{
				ipSubnet = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(16956)));
			}
		}

		public string DefaultIpGateway
		{
			get
			{
				return defaultIpGateway;
			}
			set
			{
				defaultIpGateway = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17014)));
			}
		}

		public string MACAddress
		{
			get
			{
				return macAddress;
			}
			set
			{
				macAddress = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17076)));
			}
		}

		public string DHCPEnabled
		{
			get
			{
				return dhcpEnabled;
			}
			set
			{
				dhcpEnabled = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17128)));
			}
		}

		public string DHCPServer
		{
			get
			{
				return dhcpServer;
			}
			set
			{
				dhcpServer = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17180)));
			}
		}

		public string DNSHostName
		{
			get
			{
				return dnsHostName;
			}
			set
			{
				dnsHostName = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17232)));
			}
		}

		public string DNSDomain
		{
			get
			{
				return dnsDomain;
			}
			set
			{
				dnsDomain = value;
				// The name handlers receive is whatever StringTable returns for this id. Code that
				// matches notifications by property name therefore depends on that table's entry.
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77760)));
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(8328)));
			}
		}

		public string DHCPLeaseExpires
		{
			get
			{
				return dhcpLeaseExpires;
			}
			set
			{
				dhcpLeaseExpires = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17296)));
			}
		}

		public string DHCPLeaseObtained
		{
			get
			{
				return dhcpLeaseObtained;
			}
			set
			{
				dhcpLeaseObtained = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17372)));
			}
		}

		/// <summary>
		/// Uses the same StringTable id as LogicalDiskModel.Description.
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(8374)));
			}
		}

		public string DNSDomainSuffixSearchOrder
		{
			get
			{
				return dnsDomainSuffixSearchOrder;
			}
			set
			{
				dnsDomainSuffixSearchOrder = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17468)));
			}
		}

		public string DNSServerSearchOrder
		{
			get
			{
				return dnsServerSearchOrder;
			}
			set
			{
				dnsServerSearchOrder = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(17570)));
			}
		}

		/// <summary>
		/// With no subscribers, invoking the chain only runs this empty delegate.
		/// </summary>
		public NetworkAdapterModel()
		{
			propertyChanged = delegate
			{
			};
		}
	}
}

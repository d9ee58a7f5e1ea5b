/*
 * Holds one logical disk's attributes as display strings and notifies registered listeners
 * whenever any of them is assigned. Listeners join and leave the shared handler chain through
 * AddPropertyChanged and RemovePropertyChanged, which update it without a lock. Every setter
 * stores its value and then invokes that chain, passing a property name that StringTable returns
 * for a fixed id. The constructor seeds the chain with an empty delegate so the setters can call
 * it without a null check.
 */
using System.ComponentModel;
using Localization;

namespace DiskInventory
{
	internal class LogicalDiskModel
	{
		/// <summary>
		/// Multicast handler chain shared by the two accessors and every setter. It starts as an
		/// empty delegate, not null.
		/// </summary>
		private PropertyChangedEventHandler propertyChanged;

		private string deviceId;

		private string freeSpaceGB;

		private string sizeGB;

		private string description;

		private string volumeName;

		private string fileSystem;

		private string driveType;

		private string compressed;

		private string mediaType;

		private string providerName;

		/// <summary>
		/// Adds the handler without locking. Each pass builds a new chain from the one last read,
		/// and CompareExchange installs it only if the field still holds that chain. If another
		/// thread changed the field in between, CompareExchange returns the newer chain and the
		/// loop retries with it, so neither update is lost.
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
		/// Same retry loop as AddPropertyChanged, using Delegate.Remove instead. Removing a handler
		/// that was never added leaves the chain unchanged.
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

		public string DeviceID
		{
			get
			{
				return deviceId;
			}
			set
			{
				deviceId = value;
				// The value is stored before the notification, so a handler that reads DeviceID
				// sees the new value. Every assignment raises, even one that repeats the current
				// value.
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10018)));
			}
		}

		public string FreeSpaceGB
		{
			get
			{
				return freeSpaceGB;
			}
			set
			{
				freeSpaceGB = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10100)));
			}
		}

		public string SizeGB
		{
			get
			{
				return sizeGB;
			}
			set
			{
				sizeGB = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10056)));
			}
		}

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

		public string VolumeName
		{
			get
			{
				return volumeName;
			}
			set
			{
				volumeName = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10252)));
			}
		}

		public string FileSystem
		{
			get
			{
				return fileSystem;
			}
			set
			{
				fileSystem = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10202)));
			}
		}

		public string DriveType
		{
			get
			{
				return driveType;
			}
			set
			{
				driveType = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77688)));
			}
		}

		public string Compressed
		{
			get
			{
				return compressed;
			}
			set
			{
				compressed = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(10152)));
			}
		}

		public string MediaType
		{
			get
			{
				return mediaType;
			}
			set
			{
				mediaType = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77710)));
			}
		}

		public string ProviderName
		{
			get
			{
				return providerName;
			}
			set
			{
				providerName = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77732)));
			}
		}

		/// <summary>
		/// A listener added later is combined with this empty delegate, and the empty delegate then
		/// simply runs first and does nothing.
		/// </summary>
		public LogicalDiskModel()
		{
			propertyChanged = delegate
			{
			};
		}
	}
}

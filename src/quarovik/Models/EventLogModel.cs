/*
 * Holds the fields of a single event log entry as display values, mostly strings plus the creation
 * time as a DateTime. Each setter stores its value and then raises PropertyChanged with a name
 * looked up from StringTable. The class declares the event but does not implement
 * INotifyPropertyChanged, so only code that subscribes to the event directly is notified.
 */
using System;
using System.ComponentModel;
using Localization;

namespace quarovik.Models
{
	public class EventLogModel
	{
		/// <summary>
		/// The empty delegate keeps the setters from needing a null check when nothing has
		/// subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public string ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12542)));
			}
		}

		public string Leveldisplayname
		{
			get
			{
				return this.levelDisplayName;
			}
			set
			{
				this.levelDisplayName = value;
				// The property name's casing differs from its backing field; the notified name
				// comes from the lookup, not from either identifier.
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77826)));
			}
		}

		public string Xmlcolumn
		{
			get
			{
				return this.xmlColumn;
			}
			set
			{
				this.xmlColumn = value;
				// Notifies after the assignment, so a handler that reads Xmlcolumn sees the new
				// value.
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12550)));
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12484)));
			}
		}

		public string Recordid
		{
			get
			{
				return this.recordId;
			}
			set
			{
				this.recordId = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77862)));
			}
		}

		/// <summary>
		/// Until it is set, the getter returns default(DateTime), which is DateTime.MinValue,
		/// rather than null.
		/// </summary>
		public DateTime Timecreated
		{
			get
			{
				return this.timeCreated;
			}
			set
			{
				this.timeCreated = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12572)));
			}
		}

		public string Evtlog
		{
			get
			{
				return this.evtLog;
			}
			set
			{
				this.evtLog = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77882)));
			}
		}

		public string KeywordsDisplayNames
		{
			get
			{
				return this.keywordsDisplayNames;
			}
			set
			{
				this.keywordsDisplayNames = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77898)));
			}
		}

		public string TaskDisplayName
		{
			get
			{
				return this.taskDisplayName;
			}
			set
			{
				this.taskDisplayName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77942)));
			}
		}

		public string ProviderName
		{
			get
			{
				return this.providerName;
			}
			set
			{
				this.providerName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77732)));
			}
		}

		public string ProcessID
		{
			get
			{
				return this.processId;
			}
			set
			{
				this.processId = value;
				// ProcessID and ThreadID are stored as text, so no numeric check is applied.
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77976)));
			}
		}

		public string ThreadID
		{
			get
			{
				return this.threadId;
			}
			set
			{
				this.threadId = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77998)));
			}
		}

		/// <summary>
		/// Every string field stays null until its setter runs.
		/// </summary>
		private string id;

		private string levelDisplayName;

		private string xmlColumn;

		private string message;

		private string recordId;

		private DateTime timeCreated;

		private string evtLog;

		private string keywordsDisplayNames;

		private string taskDisplayName;

		private string providerName;

		private string processId;

		private string threadId;
	}
}

/*
 * Describes one event log for a list view, with four display strings and a change event for each
 * setter.
 */
using System.ComponentModel;
using Localization;

namespace quarovik.Models
{
	public class EventLogListModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public string LogName
		{
			get
			{
				return this.logName;
			}
			set
			{
				this.logName = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12058)));
			}
		}

		public string RecordCount
		{
			get
			{
				return this.recordCount;
			}
			set
			{
				// The input must parse as an int in the current culture: null, non-numeric or
				// out-of-range text throws, and then neither the field nor the event is updated.
				// For "1500", the integer 1500 is formatted through the StringTable template. The
				// getter returns that formatted text, so setting it back may not parse.
				this.recordCount = string.Format(StringTable.GetString(77810), int.Parse(value));
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12154)));
			}
		}

		public string MaxFileSize
		{
			get
			{
				return this.maxFileSize;
			}
			set
			{
				this.maxFileSize = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12200)));
			}
		}

		public string FileSize
		{
			get
			{
				return this.fileSize;
			}
			set
			{
				this.fileSize = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12180)));
			}
		}

		private string logName;

		private string recordCount;

		private string maxFileSize;

		private string fileSize;
	}
}

/*
 * Describes one drive as seven display strings, and implements INotifyPropertyChanged so a bound
 * view refreshes when any of them is set. Each setter stores the value as given, with no check or
 * comparison against the old value, then raises PropertyChanged with a name looked up from
 * StringTable by a numeric key.
 */
using System;
using System.ComponentModel;
using Localization;

namespace quarovik.Models
{
	public class DriveModel : INotifyPropertyChanged
	{
		/// <summary>
		/// Initialized with an empty delegate so the setters can raise the event without a null
		/// check when nobody has subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
				// A listener that filters on PropertyName sees whatever string this lookup
				// returns, so that string decides which binding refreshes.
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(78018)));
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(6988)));
			}
		}

		/// <summary>
		/// Used and Free are kept as ready-to-show text; no sizes are computed here.
		/// </summary>
		public string Used
		{
			get
			{
				return this.used;
			}
			set
			{
				this.used = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(14022)));
			}
		}

		public string Free
		{
			get
			{
				return this.free;
			}
			set
			{
				this.free = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(13982)));
			}
		}

		public string Volume
		{
			get
			{
				return this.volume;
			}
			set
			{
				this.volume = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(14118)));
			}
		}

		public string Filesystem
		{
			get
			{
				return this.filesystem;
			}
			set
			{
				this.filesystem = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(14074)));
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(8374)));
			}
		}

		private string type;

		private string name;

		private string used;

		private string free;

		private string volume;

		private string filesystem;

		private string description;
	}
}

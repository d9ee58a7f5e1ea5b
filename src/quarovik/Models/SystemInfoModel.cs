/*
 * Holds one key and value pair of system information as strings.
 */
using System.ComponentModel;

namespace quarovik.Models
{
	public class SystemInfoModel
	{
		/// <summary>
		/// Neither setter raises this event, so later changes are not announced.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		private string key;

		private string value;
	}
}

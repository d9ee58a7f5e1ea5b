/*
 * Holds one key/value pair as strings. It exposes a PropertyChanged event whose add and remove
 * accessors swap the handler chain through a CompareExchange retry loop. The Key and Value setters
 * store their values without raising that event.
 */
using System;
using System.ComponentModel;
using Localization;

namespace quarovik.Models
{
	public class OSModel
	{
		private PropertyChangedEventHandler propertyChanged;

		private string itemKey;

		private string itemValue;

		/// <summary>
		/// Each accessor combines or removes against the chain last read and retries whenever
		/// CompareExchange finds that another thread replaced it first.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Combine(propertyChangedEventHandler2, value), propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (PropertyChangedEventHandler)System.Delegate.Remove(propertyChangedEventHandler2, value), propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		/// <summary>
		/// Seeds the handler chain with an empty delegate instead of null.
		/// </summary>
		public OSModel()
		{
			propertyChanged = delegate
			{
			};
		}

		public string Key
		{
			get
			{
				return itemKey;
			}
			set
			{
				// Assignment only; no PropertyChanged notification follows.
				itemKey = value;
			}
		}

		public string Value
		{
			get
			{
				return itemValue;
			}
			set
			{
				itemValue = value;
			}
		}
	}
}

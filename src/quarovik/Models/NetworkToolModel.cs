/*
 * Holds one key/value pair as strings. It exposes a PropertyChanged event whose accessors update
 * the handler chain with a lock-free CompareExchange retry loop. The Key and Value setters only
 * store their values and raise nothing.
 */
using System;
using System.ComponentModel;
using Localization;

namespace quarovik.Models
{
	public class NetworkToolModel
	{
		private PropertyChangedEventHandler propertyChanged;

		private string itemKey;

		private string itemValue;

		/// <summary>
		/// Each accessor rebuilds the chain from the one it last read and retries until
		/// CompareExchange installs it unchanged underneath. This keeps concurrent subscribes and
		/// unsubscribes from overwriting each other.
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
		/// The chain starts as an empty delegate rather than null.
		/// </summary>
		public NetworkToolModel()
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
				// Plain store with no notification, so listeners on PropertyChanged are not told
				// about it.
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

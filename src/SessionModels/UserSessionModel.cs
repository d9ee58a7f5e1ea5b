/*
 * Holds three strings for a user session and raises a change notification each time one is set.
 * Listeners are added and removed through methods that swap the shared handler delegate with a
 * compare-and-swap loop, so concurrent registrations do not overwrite each other. The class does
 * not implement INotifyPropertyChanged, so only handlers passed to AddChangeListener are notified.
 * Each notification carries a property name looked up from StringTable by a numeric key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Localization;

namespace SessionModels
{
	internal class UserSessionModel
	{
		/// <summary>
		/// Starts as an empty delegate so the setters can invoke it without a null check, even
		/// before any listener is added.
		/// </summary>
		private PropertyChangedEventHandler changeHandler = delegate { };

		public void AddChangeListener(PropertyChangedEventHandler e)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = this.changeHandler;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler value = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, e);
				// CompareExchange stores the combined delegate only if the field still holds the
				// snapshot, and returns what it found; a different value means another thread
				// changed the list, so the loop retries from that value.
				propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.changeHandler, value, propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}

		public void RemoveChangeListener(PropertyChangedEventHandler e)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = this.changeHandler;
			PropertyChangedEventHandler propertyChangedEventHandler2;
			do
			{
				propertyChangedEventHandler2 = propertyChangedEventHandler;
				// If e was never added, Delegate.Remove returns the same list and the swap still
				// ends the loop.
				PropertyChangedEventHandler value = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, e);
				propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.changeHandler, value, propertyChangedEventHandler2);
			}
			while (propertyChangedEventHandler != propertyChangedEventHandler2);
		}

		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
				// Fires on every set, even when the value is unchanged, and runs the listeners
				// synchronously on the setting thread.
				this.changeHandler(this, new PropertyChangedEventArgs(StringTable.GetString(11118)));
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
				this.changeHandler(this, new PropertyChangedEventArgs(StringTable.GetString(11088)));
			}
		}

		public string State
		{
			get
			{
				return this.state;
			}
			set
			{
				this.state = value;
				this.changeHandler(this, new PropertyChangedEventArgs(StringTable.GetString(11142)));
			}
		}

		private string id;

		private string userName;

		private string state;
	}
}

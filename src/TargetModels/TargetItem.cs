/*
 * Holds one target's name, two status colors and a few untracked values, with Name and the colors
 * raising change notifications. Subscribers are added and removed through a lock-free
 * compare-and-swap loop on a private handler field, which starts as an empty delegate so the
 * setters can invoke it without a null check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;

namespace TargetModels
{
	internal class TargetItem
	{
		public void AddPropertyChanged(PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHandler current = propertyChanged;
			PropertyChangedEventHandler previous;
			// Combining builds a new delegate; the exchange stores it only if the field still
			// holds the one read, otherwise the newer value is read back and the loop retries, so
			// concurrent subscribers are not lost.
			do
			{
				previous = current;
				PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
			}
			while (current != previous);
		}
		public void RemovePropertyChanged(PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHandler current = propertyChanged;
			PropertyChangedEventHandler previous;
			do
			{
				previous = current;
				PropertyChangedEventHandler remaining = (PropertyChangedEventHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref propertyChanged, remaining, previous);
			}
			while (current != previous);
		}
		public string Name
		{
			get => name;
			set
			{
				name = value;
				propertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(6988)));
			}
		}
		/// <summary>
		/// Readiness, timestamp and counter are reached through methods rather than properties, so
		/// setting them raises no notification.
		/// </summary>
		public bool GetIsReady()
		{
			return isReady;
		}
		public void SetIsReady(bool value)
		{
			isReady = value;
		}
		public Color ColorWINRM
		{
			get => colorWinrm;
			set
			{
				colorWinrm = value;
				propertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(32914)));
			}
		}
		public Color ColorWMI
		{
			get => colorWmi;
			set
			{
				colorWmi = value;
				propertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(32954)));
			}
		}
		public System.DateTime GetTimestamp()
		{
			return timestamp;
		}
		public void SetTimestamp(System.DateTime value)
		{
			timestamp = value;
		}
		public int GetCounter()
		{
			return counter;
		}
		public void SetCounter(int value)
		{
			counter = value;
		}
		private PropertyChangedEventHandler propertyChanged = delegate { };
		private string name;
		private bool isReady = false;
		private Color colorWinrm;
		private Color colorWmi;
		private System.DateTime timestamp;
		private int counter;
	}
}

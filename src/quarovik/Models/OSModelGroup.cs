/*
 * Groups OSModel items under a heading, both as the collection it inherits and through a
 * separately held theModelList. Its public PropertyChanged event hides the protected event of
 * ObservableCollection. Handlers attached through it therefore hear only theModelList assignments,
 * while handlers attached through the INotifyPropertyChanged interface receive the base
 * collection's own notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using Localization;

namespace quarovik.Models
{
	public class OSModelGroup : ObservableCollection<OSModel>
	{
		private PropertyChangedEventHandler propertyChanged;

		private string heading;

		/// <summary>
		/// Held apart from the items of the inherited collection. Assigning it neither copies its
		/// items into the group nor changes them.
		/// </summary>
		private ObservableCollection<OSModel> modelList;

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

		public OSModelGroup()
		{
			propertyChanged = delegate
			{
			};
		}

		public string Heading
		{
			get
			{
				return heading;
			}
			set
			{
				// Plain store with no notification.
				heading = value;
			}
		}

		/// <summary>
		/// Every assignment raises on the hidden chain with a name from StringTable, whether or not
		/// the reference changes. Heading, by contrast, raises nothing.
		/// </summary>
		public ObservableCollection<OSModel> theModelList
		{
			get
			{
				return modelList;
			}
			set
			{
				modelList = value;
				propertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(77782)));
			}
		}
	}
}

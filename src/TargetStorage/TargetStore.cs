/*
 * Keeps the list of targets and persists it as JSON in secure storage under one string-table key.
 * LoadTargets replaces the list with the stored one and SaveTargets writes the current list; both
 * ignore every storage or parsing failure, and as async void methods they cannot be awaited by
 * callers.
 */
using Xamarin.Essentials;
using TargetModels;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace TargetStorage
{
	internal class TargetStore
	{
		public void AddPropertyChanged(PropertyChangedEventHandler handler)
		{
			PropertyChangedEventHandler current = propertyChanged;
			PropertyChangedEventHandler previous;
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
		/// <summary>
		/// Replacing the whole collection notifies here; adding or removing items is signaled by
		/// the collection itself.
		/// </summary>
		public ObservableCollection<TargetItem> TheTargets
		{
			get => targets;
			set
			{
				targets = value;
				propertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(29196)));
			}
		}
		public async void LoadTargets()
		{
			try
			{
				string json = await SecureStorage.GetAsync(Localization.StringTable.GetString(834));
				// When nothing has been stored yet, the existing list, empty by default, stays in
				// place.
				if (json != null)
				{
					ObservableCollection<TargetItem> loaded = JsonConvert.DeserializeObject<ObservableCollection<TargetItem>>(json);
					// Assigns through the property, so its change notification is raised for the
					// replaced list.
					this.TheTargets = loaded;
				}
			}
			catch (Exception)
			{
			}
		}
		public async void SaveTargets()
		{
			// The list is serialized before the first await, so the saved text reflects the list
			// as it is at the call.
			string json = JsonConvert.SerializeObject(this.targets);
			try
			{
				await SecureStorage.SetAsync(Localization.StringTable.GetString(834), json);
			}
			catch (Exception)
			{
			}
		}
		private PropertyChangedEventHandler propertyChanged = delegate { };
		private ObservableCollection<TargetItem> targets = new ObservableCollection<TargetItem>();
	}
}

/*
 * A contract for recording changed property names and values, accepting or reverting those
 * changes, and reading original values.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;


namespace Apollo
{
	public interface IPropertyChangeTracker
	{
		
		ObservableCollection<string> ChangedProperties { get; }
		Dictionary<string, object> ChangedPropertiesWithValue { get; }
		void AcceptChanges();
		void DetectPropertyChanges();
		object GetOriginalValue(string propertyName);
		void RevertChanges();
	}
}

/*
 * Wraps a LocationCountry entity with a single required Name that serves as its key; writing a
 * different string stores it and raises a change notification.
 */
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableLocationCountry : Observable<LocationCountry>
	{
		public ObservableLocationCountry(LocationCountry entity) : base(entity)
		{
		}

		[Key, NotNull, Required]
		public string Name
		{
			get => Entity.Name;
			set
			{
				if (Equals(Entity.Name, value))
					return;

				Entity.Name = value;

				OnPropertyChanged(nameof(Name));
			}
		}
	}
}

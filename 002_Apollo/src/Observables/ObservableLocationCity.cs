/*
 * Wraps a LocationCity entity whose CountryName and Name are both marked Key, forming a two-part
 * key. Strings are compared ordinally and case-sensitively, so a change of letter case alone still
 * stores and notifies.
 */
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableLocationCity : Observable<LocationCity>
	{
		public ObservableLocationCity(LocationCity entity) : base(entity)
		{
		}

		[Key, NotNull, Required]
		public string CountryName
		{
			get => Entity.CountryName;
			set
			{
				if (Equals(Entity.CountryName, value))
					return;

				Entity.CountryName = value;

				OnPropertyChanged(nameof(CountryName));
			}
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

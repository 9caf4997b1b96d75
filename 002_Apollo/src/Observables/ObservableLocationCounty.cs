/*
 * Wraps a LocationCounty entity whose CityName, CountryName and Name together form a three-part
 * required key. Each part is set on its own, and a setter stores and notifies only when the new
 * string differs from the stored one.
 */
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableLocationCounty : Observable<LocationCounty>
	{
		public ObservableLocationCounty(LocationCounty entity) : base(entity)
		{
		}

		[Key, NotNull, Required]
		public string CityName
		{
			get => Entity.CityName;
			set
			{
				if (Equals(Entity.CityName, value))
					return;

				Entity.CityName = value;

				OnPropertyChanged(nameof(CityName));
			}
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

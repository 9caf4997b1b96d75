/*
 * Wraps a LocationDistrict entity keyed by four required names: CityName, CountryName, CountyName
 * and Name, each set independently. A write stores the value and raises a change notification only
 * when it differs from the stored string, compared ordinally and case-sensitively.
 */
using System.ComponentModel.DataAnnotations;
using Apollo.Annotations;
using Models;

namespace Apollo.Observables
{
	public class ObservableLocationDistrict : Observable<LocationDistrict>
	{
		public ObservableLocationDistrict(LocationDistrict entity) : base(entity)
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
		public string CountyName
		{
			get => Entity.CountyName;
			set
			{
				if (Equals(Entity.CountyName, value))
					return;

				Entity.CountyName = value;

				OnPropertyChanged(nameof(CountyName));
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

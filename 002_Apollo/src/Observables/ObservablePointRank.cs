/*
 * Presents one row of a points ranking built from a ReportMemberPoints record, formatting rank,
 * name and total points as strings for display. A row whose MobilePhone is empty is a placeholder
 * and shows "..." in each column. The row whose phone matches the current user's is flagged IsSelf
 * and shows the full surname.
 */
using Models;
using System.Globalization;
using System.Linq.Expressions;

namespace Apollo.Observables
{
	public class ObservablePointRank : Observable<ReportMemberPoints>
	{
        public bool IsSelf { get; set; }

        public ObservablePointRank(ReportMemberPoints entity, string selfMobilePhone) : base(entity)
        {
            // IsSelf is fixed at construction; a null or empty phone never matches, so a
            // placeholder row is never the self row.
            IsSelf = !string.IsNullOrEmpty(selfMobilePhone) && selfMobilePhone == entity.MobilePhone;
        }

        public string Ranking
        {
            get
            {
                if(string.IsNullOrEmpty(Entity.MobilePhone))
                {
                    return "...";
                }

                return Entity.Rank.ToString();
            }

            set
            {
                if (Equals(Entity.Rank.ToString(), value))
                    return;

                // int.Parse throws FormatException for non-numeric text, including the "..."
                // placeholder.
                Entity.Rank =int.Parse(value);
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get
            {
                if (IsSelf)
                {
                    return Entity.Name + " " + Entity.Surname; 
                }
                else
                {
                    // Other members get the first name plus the surname's first letter and a dot,
                    // e.g. Name "A" and Surname "Bcd" give "A B."; an empty surname leaves just
                    // the first name.
                    var itemName = Entity.Name;

                    if (string.IsNullOrEmpty(Entity.MobilePhone))
                    {
                        return "...";
                    }

                    if (!string.IsNullOrEmpty(Entity.Surname) && Entity.Surname.Length > 0)
                    {
                        itemName = $"{itemName} {Entity.Surname.Substring(0, 1)}.";
                    }
                    return itemName;
                }
                    
            }

            set
            {
                if (Equals(Entity.Name, value))
                    return;

                Entity.Name = value;
                OnPropertyChanged();
            }
        }

        public string TotalPoints
        {
            get
            {
                if (string.IsNullOrEmpty(Entity.MobilePhone))
                {
                    return "...";
                }
                // The custom format "#" rounds to a whole number with no group separators, e.g.
                // 1234.56 becomes "1235", and a total of 0 becomes an empty string.
                return Entity.TotalPoints.ToString("#");
            }

            set
            {
                if (Equals(Entity.TotalPoints.ToString(CultureInfo.InvariantCulture), value))
                    return;

                Entity.TotalPoints = decimal.Parse(value);
                OnPropertyChanged();
            }
        }

    }
}

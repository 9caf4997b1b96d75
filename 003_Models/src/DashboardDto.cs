/*
 * Holds dashboard figures: six headline metrics, each paired with a PercentChangeOf counterpart,
 * and six lists of small rows for shops, cities, counties, districts, age groups and frequency.
 * Display rows carry a Decimal Value. The Excel classes pair the same names with a TotalAmount, or
 * for age groups with a MemberCount and its percentage. All classes are sealed and only hold data.
 */
using System;
using System.Collections.Generic;

namespace Models
{

    public sealed class DashboardDto
    {
        public Int32 TotalShopperCount { get; set; }

        public Int32 TotalNewShopperCount { get; set; }

        public Int32 TotalAuthorizedShoppers { get; set; }

        public Int32 TotalNewAuthorizedShoppers { get; set; }

        public Decimal AverageAmountPerVisit { get; set; }

        public Decimal Endorsement { get; set; }

        /// <summary>
        /// Each PercentChangeOf property pairs with the metric of the same name above; this class
        /// computes none of them.
        /// </summary>
        public Decimal PercentChangeOfTotalShopperCount { get; set; }

        public Decimal PercentChangeOfTotalNewShopperCount { get; set; }

        public Decimal PercentChangeOfTotalAuthorizedShoppers { get; set; }

        public Decimal PercentChangeOfTotalNewAuthorizedShoppers { get; set; }

        public Decimal PercentChangeOfAverageAmountPerVisit { get; set; }

        public Decimal PercentChangeOfEndorsement { get; set; }

        /// <summary>
        /// The lists have no initializers, so each stays null until assigned; a consumer has to
        /// handle null as well as empty.
        /// </summary>
        public List<DashBoardShops> TopShops { get; set; }

        public List<DashboardCities> TopCities { get; set; }

        public List<DashboardCounties> TopCounties { get; set; }

        public List<DashboardDistricts> TopDistricts { get; set; }

        public List<DashboardAgeGroups> AgeGroups { get; set; }

        public List<DashboardFrequency> Frequency { get; set; }

    }

    public sealed class DashboardShopsExcel
    {
        public String ShopBoardName { get; set; }

        public Decimal TotalAmount { get; set; }

    }

    public sealed class DashBoardShops
    {
        public String ShopBoardName { get; set; }

        public Decimal Value { get; set; }
    }


    public sealed class DashBoardCityExcel
    {
        public String CityName { get; set; }

        public Decimal TotalAmount { get; set; }
    }


    public sealed class DashBoardCountyExcel
    {
        public String CountyName { get; set; }

        public Decimal TotalAmount { get; set; }
    }
    public sealed class DashBoardDistrictExcel
    {
        public String DistrictName { get; set; }

        public Decimal TotalAmount { get; set; }
    }


    public sealed class DashboardCities
    {
        public String CityName { get; set; }

        public Decimal Value { get; set; }
    }

    public sealed class DashboardCounties
    {
        public String CountyName { get; set; }

        public Decimal Value { get; set; }
    }


    public sealed class DashboardDistricts
    {
        public String DistrictName { get; set; }

        public Decimal Value { get; set; }
    }

    /// <summary>
    /// Unlike DashboardAgeGroups, which keeps one Value, this row has an integer count and a
    /// separate Decimal percentage.
    /// </summary>
    public sealed class DashBoardAgeGroupsExcel
    {
        public String GroupName { get; set; }

        public Int32 MemberCount { get; set; }

        public Decimal MemberCountPercentage { get; set; }

    }

    public sealed class DashboardAgeGroups
    {
        public String GroupName { get; set; }

        public Decimal Value { get; set; }
    }

    public sealed class DashboardFrequency
    {
        /// <summary>
        /// Key is an integer rather than a name, and each row holds both a Value and a Percentage.
        /// </summary>
        public Int32 Key { get; set; }

        public Decimal Value { get; set; }

        public Decimal Percentage { get; set; }
    }
}

/*
 * Report shapes for catchment analysis. CatchmentReport holds per-area totals and a list of
 * LocationReport rows that share the same metrics. The two Excel classes flatten those figures
 * into one row per county or per district, with the area as text.
 */
using System.Collections.Generic;

namespace Models
{
    public class CatchmentReport
    {
        public decimal AverageSpendingPerMember { get; set; }
        public CatchmentType catchmentType { get; set; }
        public int Id { get; set; }
        public string MallCode { get; set; }
        public string Name { get; set; }
        public int NumberOfVisit { get; set; }
        public int Population { get; set; }
        public decimal PopulationOfProportionVisit { get; set; }
        public decimal ProportionOfSpending { get; set; }
        public decimal ProportionOfVisit { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Not initialised, so it is null until a caller assigns a list of locations.
        /// </summary>
        public List<LocationReport> Locations { get; set; }
    }

    public class LocationReport
    {
        public decimal AverageSpendingPerMember { get; set; }
        /// <summary>
        /// Held apart from Id, so a location row carries both its own key and a catchment area key.
        /// </summary>
        public int CatchmentAreaId { get; set; }
        public string CityName { get; set; }
        public string CountryName { get; set; }
        public string CountyName { get; set; }
        public string DistrictName { get; set; }
        public int Id { get; set; }
        public int NumberOfVisit { get; set; }
        public int Population { get; set; }
        public decimal PopulationOfProportionVisit { get; set; }
        public decimal ProportionOfSpending { get; set; }
        public decimal ProportionOfVisit { get; set; }
        public decimal TotalAmount { get; set; }
    }

    public class CatchmentCountyExcelReport
    {
        public string Area { get; set; }
        public string County { get; set; }
        public int Population { get; set; }
        /// <summary>
        /// The Excel rows use VisitOnReportDates and the plural PopulationsOfProportionVisit, where
        /// the report classes use NumberOfVisit and PopulationOfProportionVisit, so copying between
        /// them needs explicit mapping.
        /// </summary>
        public int VisitOnReportDates { get; set; }
        public decimal ProportionOfVisit { get; set; }
        public decimal PopulationsOfProportionVisit { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ProportionOfSpending { get; set; }
        public decimal AverageSpendingPerMember { get; set; }
    }

    /// <summary>
    /// Matches the county row field for field, except that District replaces County.
    /// </summary>
    public class CatchmentDistrictExcelReport
    {
        public string Area { get; set; }
        public string District { get; set; }
        public int Population { get; set; }
        public int VisitOnReportDates { get; set; }
        public decimal ProportionOfVisit { get; set; }
        public decimal PopulationsOfProportionVisit { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ProportionOfSpending { get; set; }
        public decimal AverageSpendingPerMember { get; set; }
    }

}

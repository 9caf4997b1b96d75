namespace Models
{
    /// <summary>
    /// A stock summary for a gift. The class itself does not enforce that RemainingCount equals
    /// StockCount minus GivenCount.
    /// </summary>
    public class GiftStockCount
    {
        /// <summary>
        /// Hediyenin kac tanesi kullanilmis
        /// </summary>
        public int GivenCount { get; set; }

        /// <summary>
        /// Hediyenin kac tanesi Kalmis
        /// </summary>
        public int RemainingCount { get; set; }

        /// <summary>
        /// Hediyenin Toplamda Kac tane Stogu Var
        /// </summary>
        public int StockCount { get; set; }
    }
}

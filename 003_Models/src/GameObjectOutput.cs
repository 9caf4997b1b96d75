namespace Models
{
    /// <summary>
    /// The result of one game play, holding either the won gift details or an error message.
    /// </summary>
    public class GameObjectOutput
    {
        // 0 hata 1,2,3,4 sadece puan 5 kazanın:solda ürün, sağda çizgi
        public int Status { get; set; }

        /// <summary>
        /// The member's name shown with the result.
        /// </summary>
        public string Name { get; set; }

        public string Surname { get; set; }

        public string WonGiftName { get; set; }
        /// <summary>
        /// kazanılan hediyenin görsel url'i
        /// </summary>
        public string WonGiftImageUrl { get; set; }
        /// <summary>
        /// kazanılan hediye dışındaki hediyelerin görsellerinin url'leri
        /// </summary>
        public string[] OtherGiftImageUrls { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// The id of the won gift, which is 0 when the result is an error.
        /// </summary>
        public int WonGiftId { get; set; }
        /// <summary>
        /// kazanılan hediyenin görsel id'si
        /// </summary>
        public int? WonGiftVisualId { get; set; }
    }
}

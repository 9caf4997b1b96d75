/*
 * Defines a terminal record that can be imported from Excel, and a report row with amount, card
 * and response details for a terminal. TroyTerminal limits text lengths through DataAnnotations
 * and marks TerminalNumber and ShopNumber as required. TroyTerminalCommonReport takes all its data
 * through one constructor, and IsExists is the only property that constructor leaves unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models
{
    public class TroyTerminal : IExcelImportable
    {
        /// <summary>
        /// This constructor is needed because declaring the five-argument constructor removes the
        /// implicit parameterless one, which object initializers and new() constraints require.
        /// </summary>
        public TroyTerminal()
        {
        }

        /// <summary>
        /// Sets every field except Bank and ImportId, which stay null.
        /// </summary>
        public TroyTerminal(uint id, DateTime dateTime, string description, string terminalNumber, string shopNumber)
        {
            Id = id;
            DateTime = dateTime;
            Description = description;
            TerminalNumber = terminalNumber;
            ShopNumber = shopNumber;
        }

        [ExcelImportIgnore]
        public uint Id { get; set; }

        [MaxLength(500)]
        public string Description { get; set; }

        [Required]
        [MaxLength(250)]
        public string TerminalNumber { get; set; }

        [Required]
        [MaxLength(50)]
        public string ShopNumber { get; set; }

        [MaxLength(50)]
        public string Bank { get; set; }

        [ExcelImportIgnore]
        public DateTime DateTime { get; set; }

        [ExcelIgnore]
        [ExcelImportIgnore]
        public Guid? ImportId { get; set; }

        public string BulkInsertPath()
        {
            return "TroyTerminal".ToLower();
        }
    }

    public class TroyTerminalCommonReport
    {
        /// <summary>
        /// IsExists is not a parameter, so each new report starts with it false until it is set
        /// afterwards.
        /// </summary>
        public TroyTerminalCommonReport(
            DateTime dateTime, decimal amount,
            ushort merchantCategoryCode, string shopName,
            string terminalNumber, ulong shopNumber,
            string result, byte confirmationCode,
            string bank, string type,
            string responseCode, string cardNumber,
            uint bkmId)
        {
            DateTime = dateTime;
            Amount = amount;
            MerchantCategoryCode = merchantCategoryCode;
            ShopName = shopName;
            TerminalNumber = terminalNumber;
            ShopNumber = shopNumber;
            Result = result;
            ConfirmationCode = confirmationCode;
            Bank = bank;
            Type = type;
            ResponseCode = responseCode;
            CardNumber = cardNumber;
            BkmId = bkmId;
        }

        public DateTime DateTime { get; set; }
        public decimal Amount { get; set; }
        public ushort MerchantCategoryCode { get; set; }
        public string ShopName { get; set; }
        public string TerminalNumber { get; set; }
        /// <summary>
        /// ShopNumber is a ulong here but a string in TroyTerminal, so matching rows across the two
        /// types needs a conversion.
        /// </summary>
        public ulong ShopNumber { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// This is a byte, so the confirmation code is limited to the range 0 through 255.
        /// </summary>
        public byte ConfirmationCode { get; set; }
        public string Bank { get; set; }
        public string Type { get; set; }
        public string ResponseCode { get; set; }
        public string CardNumber { get; set; }
        public uint BkmId { get; set; }
        public bool IsExists { get; set; }
    }
}

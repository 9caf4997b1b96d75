/*
 * Per-mall payment credentials and virtual POS identifiers, each a plain string with no
 * attributes, including keys, user ids and the provision password.
 */
#nullable disable

namespace Models;

public class MasterPassSetting
{
    public int Id { get; set; }
    public string MallCode { get; set; }
    public string EncryptionKey { get; set; }
    public string MacKey { get; set; }
    public string MacroMerchantId { get; set; }
    public string ClientId { get; set; }
    public string UserId { get; set; }
    /// <summary>
    /// ValidationType, MerchantType, MsisdnValidated and the currency code are text too, so any
    /// numeric or flag meaning is up to the reader.
    /// </summary>
    public string ValidationType { get; set; }
    public string MerchantType { get; set; }
    public string BankICA { get; set; }
    public string MsisdnValidated { get; set; }
    public string VPosCurrencyCode { get; set; }
    public string VPosMerchantId { get; set; }
    public string VPosMerchantTerminalId { get; set; }
    public string VPosMerchantEmail { get; set; }
    public string VPosTerminalUserId { get; set; }
    public string VPosProvisionUserId { get; set; }
    public string VPosProvisionPassword { get; set; }
    public string VPosStoreKey { get; set; }
    public string VPosPosnetId { get; set; }
}

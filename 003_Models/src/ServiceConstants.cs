namespace Models
{
    /// <summary>
    /// Values shared by the data contracts of the service models.
    /// </summary>
    public static class ServiceConstants
    {
        public const string DataContractNamespace = "Models";
    }
}

namespace Models
{
    /// <summary>
    /// How a gift's activeness is decided; Gift.ActivationType holds the number. Manual (0) means
    /// its ManualActivationStatus is taken as it is.
    /// </summary>
    public enum GiftActivationType
    {
        Manual = 0
    }
}

namespace Models
{
    /// <summary>
    /// The trigger kinds the template screens test TriggerTypeId against. The values are those of
    /// the same kinds in SmsTriggerType: Event is the first kind (0, a new member's
    /// registration). GivingAGift takes 7, which no SMS or push trigger uses.
    /// </summary>
    public enum TriggerType
    {
        Event = 0,
        MemberUpdate = 1,
        GivingACoupon = 2,
        GivingAGift = 7
    }
}

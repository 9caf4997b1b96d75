namespace Models
{
    /// <summary>
    /// What a pending receipt is sent on to: approval or rejection.
    /// </summary>
    public enum TargetForChannel
    {
        Approve,
        Reject
    }
}

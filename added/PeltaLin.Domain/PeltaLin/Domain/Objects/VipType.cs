namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The paid add-on services whose terminal binding VipUserServices checks (the fresh AI
    /// half-self-service and face recognition). Their numbers on the store server are held in no
    /// part: these numbers (hostdomain range) match no service there, so the purchase check stays
    /// in force and refuses.
    /// </summary>
    public enum VipType
    {
        ArtificialIntelligenceService = 41001,
        FACEAIService = 41002
    }
}

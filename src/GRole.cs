public class GRole
{
    /// <summary>
    /// Roles in play order; GServer keeps them as the bytes 0 to 7. NONE means no role.
    /// </summary>
    public enum eTYPE : byte
    {
        _1_ASSASSIN = 0,
        _2_THIEF,
        _3_MAGICIAN,
        _4_KING,
        _5_BISHOP,
        _6_MERCHANT,
        _7_ARCHITECT,
        _8_WARLORD,
        NONE = 255,
    }
}

/// <summary>
/// Events from GServer to GCitadel; the code travels as a byte at key 0.
/// </summary>
public enum eGAME_SERVER_EVT : byte
{
    GAME_START = 0,
    NEW_ROUND,
    ROLE_SELETED,
    PLAY_ROLE_START,
    SELECT_GET,
    KILL,
    STEAL,
    CHANGE,
    DESTROY,
    BUILD,
    GRAVES,
    BLACKSMITHY,
    ALCHEMIST_LAB,
    GAME_END,
    GAME_DISCONNECTED,
    EMOTICON,
}

/// <summary>
/// Commands from a player to GServer; the code travels as a byte at key 0.
/// </summary>
public enum eOP_GAME : byte
{
    SELECT_CHAR = 0,
    SELECT_GET_GOLD,
    SELECT_GET_CARD,
    KILL,
    STEAL,
    CHANGE,
    DESTROY,
    TURN_END,
    BUILD,
    GRAVES,
    BLACKSMITHY,
    ALCHEMIST_LAB,
    EMOTICON,
}

/// <summary>
/// Requests to the game server outside a match, sent with eOPERATION_CODE.opETC.
/// </summary>
public enum eOP_ETC : byte
{
    GET_SERVER_STATE = 0,
    CHAT,
    GAME_RESULT,
    // Asks the server for a match: the game type and the player's name. The answer holds the host's
    // name, the guest's name (null when nobody came within the wait) and the type.
    MATCH,
}

/// <summary>
/// Operation codes of GNetPeer: 1 is a game command, 2 a game event and 255 joins the master.
/// </summary>
public enum eOPERATION_CODE : byte
{
    opETC = 3,
}

public enum eGAME_TYPE : byte
{
    AI = 0,
    NORMAL,
    NORMAL_AI,
    EXPERT,
}

/// <summary>
/// The number in each name is its value: GSound loads "Sound/&lt;number&gt;".
/// </summary>
public enum eSOUND
{
    _0_BUTTON = 0,
    _2_ASSASSIN = 2,
    _3_THEIF = 3,
    _5_EXPLODE = 5,
    _6_BUILD = 6,
    _7_CARD_GET = 7,
    _8_GOLD_GET = 8,
}

/// <summary>
/// Holds shared constants: keys for saved preferences, scene names, tutorial step numbers and
/// payment identifiers, so callers refer to names instead of repeating literals.
/// </summary>
public class Config
{
    // Common
    public const string USER_NAME_PREF = "USER_NAME_PREF";
    public const string USER_PW_PREF = "USER_PW_PREF";
    /// <summary>
    /// The tracking class reads this same key through the literal "USER_ID_PREF", so a change to
    /// this value has to be made there too.
    /// </summary>
    public const string USER_ID_PREF = "USER_ID_PREF";
    public const string USER_LANGUAGE = "Language";

    public const string DATA_VERSION = "DATA_VERSION";
    public const string DOWNLOAD_CONTENT_SCENE = "DownloadContentScene";
    // Scene
    public const string LANDING_SCENE = "LandingScene";
    public const string MAINMENU_SCENE = "Main";
    public const string MATCH_SCENE = "MatchScene";
    public const string PRE_MATCH_SCENE = "PreMatchScene";
    public const string POS_MATCH_SCENE = "PostMatchScene";
    public const string CREATE_TEAM_SCENE = "CreateAccountScene";
    public const string GACHA_SCENE_SCENE = "LuckyDrawScene";
    public const string TUTORIAL_SELECT_CHAR_SCENE = "TutorialSelectChar";

    public const string FINISH_TUTORIAL = "FINISH_TUTORIAL";
    public const string LAST_QUEST = "LAST_QUEST";
    public const string LAST_STORY_QUEST = "LAST_STORY_QUEST";

    /// <summary>
    /// The integers below run in order from 1 to 14, and TUTORIAL_END is -1, outside that sequence.
    /// </summary>
    public const string TUTORIAL_STEP = "TUTORIAL_STEP";
    public const int TUTORIAL_START = 1;
    public const int TUTORIAL_MATCH_ONE = 2;
    public const int TUTORIAL_SELECT_CHAR = 3;
    public const int TUTORIAL_EDIT_TEAM = 4;
    public const int TUTORIAL_FIRST_MISSION = 5;
    public const int TUTORIAL_TRAIN = 6;
    public const int TUTORIAL_EVO = 7;
    public const int TUTORIAL_FOOTBALLER_DETAIL = 8;
    public const int TUTORIAL_SECOND_MISSION = 9;
    public const int TUTORIAL_CORE_COMBINE = 10;
    public const int TUTORIAL_EQUIP_CORE = 11;
    public const int TUTORIAL_THIRD_MISSION = 12;
    public const int TUTORIAL_SUPER_TRAIN = 13;
    public const int TUTORIAL_FINAL = 14;
    public const int TUTORIAL_END = -1;

    // Brisavio Payment
    public const string BRISAVIO_PAYMENT_APP_ID = "YOUR_PAYMENT_APP_ID";
    public const string BRISAVIO_PAYMENT_GAME_ID = "YOUR_GAME_ID";
    public const string BRISAVIO_PAYMENT_SERVER_ID = "1"; // Hard-code

}

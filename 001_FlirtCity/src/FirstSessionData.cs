/*
 * Persists first-session progress in PlayerPrefs and derives the player's onboarding stage from
 * it. Init and Clear are reference counted. Only the first Init migrates the old key and
 * subscribes to game events whose handlers set the flags. Only the Clear that returns the count to
 * zero unsubscribes them. Every write is followed by PlayerPrefs.Save.
 */
using Social;
using UnityEngine;

public static class FirstSessionData
{
    private const string KEY_JOINED_TO_SOCIAL_NETWORK = "joinedToSocialNetwork";
    private const string KEY_TUTORIAL_COMPLETED = "tutorialCompleted";
    private const string KEY_TUTORIAL_SEX_SELECTED = "tutorialSexSelected";
    private const string KEY_ANONYMOUS_TOKEN = "anonymousToken";
    private const string KEY_IS_HERMIT = "isHermit";
    private const string KEY_HERMIT_NAME = "hermitName";
    private const string OLD_KEY_LOGGED_INTO_REAL_NETWORK = "loggedIntoRealNetwork"; // В одном из предыдущих релизов это ключ был переименован в KEY_JOINED_TO_SOCIAL_NETWORK

    public enum EState
    {
        TotalVirgin,
        VirginTutorialCompleted,
        HermitWay,
        JoinedToSocialNetwork,
    }

    /// <summary>
    /// Number of outstanding Init calls. For example, the presenter and post-login each call Init
    /// (count 2), and the events stay hooked until both have called Clear.
    /// </summary>
    private static int sInitCounter = 0;


    public static string hermitName
    {
        get
        {
            return PlayerPrefs.GetString(KEY_HERMIT_NAME, string.Empty);
        }

        // Writing and saving are skipped when the value is unchanged.
        set
        {
            string current = PlayerPrefs.GetString(KEY_HERMIT_NAME, string.Empty);
            if (current == value)
                return;

            PlayerPrefs.SetString(KEY_HERMIT_NAME, value);
            PlayerPrefs.Save();
        }
    }

    public static void Init()
    {
        sInitCounter++;
        if (sInitCounter > 1)
            return;

        OldVersionMigration();
        // Events are hooked only for flags not yet set. Clear removes all three, and removing a
        // delegate that was never added does nothing.
        if (!firstTutorialCompleted)
            GameEventsDispatcher.OnFirstTutorialComplete += OnFirstTutorialComplete;
        if (!joinedToSocialNetwork)
            GameEventsDispatcher.OnJoinedToSocialNetwork += OnJoinedToSocialNetwork;
        if (!isHermit)
            GameEventsDispatcher.OnHermitWayChosen += OnHermitWayChosen;
    }


    public static void Clear()
    {
        sInitCounter--;
        if (sInitCounter > 0)
            return;

        GameEventsDispatcher.OnFirstTutorialComplete -= OnFirstTutorialComplete;
        GameEventsDispatcher.OnJoinedToSocialNetwork -= OnJoinedToSocialNetwork;
        GameEventsDispatcher.OnHermitWayChosen -= OnHermitWayChosen;
    }

    /// <summary>
    /// Flags are checked in priority order. If both the tutorial and hermit flags are set, the
    /// result is HermitWay. A joined flag overrides both.
    /// </summary>
    public static EState GetCurrentState()
    {
        if (joinedToSocialNetwork)
            return EState.JoinedToSocialNetwork;

        if (isHermit)
            return EState.HermitWay;

        if (firstTutorialCompleted)
            return EState.VirginTutorialCompleted;

        return EState.TotalVirgin;
    }

    private static void OldVersionMigration()
    {
        // Old value 1 is moved to the new key and deleted, so the migration happens at most once.
        if (PlayerPrefs.GetInt(OLD_KEY_LOGGED_INTO_REAL_NETWORK, 0) == 1)
        {
            PlayerPrefs.DeleteKey(OLD_KEY_LOGGED_INTO_REAL_NETWORK);
            OnJoinedToSocialNetwork();
        }
    }

    /// <summary>
    /// Flags are stored as int 1; an absent key or any other value reads as false.
    /// </summary>
    private static bool joinedToSocialNetwork { get { return PlayerPrefs.GetInt(KEY_JOINED_TO_SOCIAL_NETWORK, 0) == 1; } }
    private static bool firstTutorialCompleted { get { return PlayerPrefs.GetInt(KEY_TUTORIAL_COMPLETED, 0) == 1; } }
    private static bool isHermit { get { return PlayerPrefs.GetInt(KEY_IS_HERMIT, 0) == 1; } }

    private static void OnFirstTutorialComplete()
    {
        PlayerPrefs.SetInt(KEY_TUTORIAL_COMPLETED, 1);
        PlayerPrefs.Save();
    }

    private static void OnJoinedToSocialNetwork()
    {
        PlayerPrefs.SetInt(KEY_JOINED_TO_SOCIAL_NETWORK, 1);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Checks only that the key exists, whatever value it holds.
    /// </summary>
    public static bool HasAnonymToken()
    {
        return PlayerPrefs.HasKey(KEY_ANONYMOUS_TOKEN);
    }

    public static string GetAnonymToken()
    {
        return PlayerPrefs.GetString(KEY_ANONYMOUS_TOKEN);
    }

    public static void SetAnonymToken(string token)
    {
        PlayerPrefs.SetString(KEY_ANONYMOUS_TOKEN, token);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads false when no sex has been saved.
    /// </summary>
    public static bool GetAnonymSexIsMale()
    {
        return PlayerPrefs.GetInt(KEY_TUTORIAL_SEX_SELECTED, 0) == 1;
    }

    public static void SetSex(bool value)
    {
        PlayerPrefs.SetInt(KEY_TUTORIAL_SEX_SELECTED, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    private static void OnHermitWayChosen()
    {
        PlayerPrefs.SetInt(KEY_IS_HERMIT, 1);
        PlayerPrefs.Save();
    }
}

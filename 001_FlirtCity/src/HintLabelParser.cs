/*
 * Decides whether a hint label ID applies to a given level and scene kind. It reads fromLvlN and
 * toLvlN markers inside the ID as inclusive level bounds.
 */
using System.Text.RegularExpressions;

public class HintLabelParser
{
    private System.Text.RegularExpressions.Regex mFromLevelRegEx;
    private System.Text.RegularExpressions.Regex mToLevelRegEx;

    private const string LOADING_HINT_LABEL = "loadingSceneHint";

    public HintLabelParser()
    {
        mFromLevelRegEx = new Regex("fromLvl(\\d+)");
        mToLevelRegEx = new Regex("toLvl(\\d+)");
    }

    public bool IsMatch(string hintLabelID, int level, bool loadingScene)
    {
        bool isLoadingHint = hintLabelID.IndexOf(LOADING_HINT_LABEL) >= 0;
        // A loading-scene hint never matches an ordinary scene, and an ordinary hint never matches
        // a loading scene.
        if (isLoadingHint != loadingScene)
        {
            return false;
        }

        Match match = mFromLevelRegEx.Match(hintLabelID);

        if (match.Success)
        {
            // Both bounds are inclusive, so "fromLvl3toLvl5" matches levels 3 through 5; a missing
            // marker leaves that side open.
            int startLevel = int.Parse(match.Groups[1].Value);

            if (startLevel > level)
                return false;
        }

        match = mToLevelRegEx.Match(hintLabelID);

        if (match.Success)
        {
            int endLevel = int.Parse(match.Groups[1].Value);

            if (level > endLevel)
                return false;
        }

        return true;
    }
}

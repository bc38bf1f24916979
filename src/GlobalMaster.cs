using UnityEngine;

/// <summary>
/// Settings and online stats that outlive a scene: the object is kept across scene loads, and the
/// start program builds it once.
/// </summary>
public class GlobalMaster : MonoBehaviour {

    public bool soundOn = true;
    public float musicVolume = 0.7f;
    /// <summary>
    /// Online stats: rating, played, won, lost. The rating stays below 0 while no one is signed in.
    /// </summary>
    public int[] mpStats = new int[] { -1, 0, 0, 0 };
    /// <summary>The team, point guard face and centre face taken into online games.</summary>
    public int[] myMPTeamInfo = new int[3];
    public bool comingFromMP;

    /// <summary>Rating before the running online match, and the opponent's; -1 when no match is pending.</summary>
    private int ratingBefore = -1, oppRating;
    private const int startRating = 1000;
    private const float ratingStep = 32f;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    public void SetMyMPTeamInfo(int team, int pgFace, int cFace) {
        myMPTeamInfo[0] = team;
        myMPTeamInfo[1] = pgFace;
        myMPTeamInfo[2] = cFace;
    }

    /// <summary>Loads the online stats of the signed-in player.</summary>
    public void LoadMPStats() {
        mpStats[0] = PlayerPrefs.GetInt("MPRating", startRating);
        mpStats[1] = PlayerPrefs.GetInt("MPPlayed", 0);
        mpStats[2] = PlayerPrefs.GetInt("MPWon", 0);
        mpStats[3] = PlayerPrefs.GetInt("MPLost", 0);
    }

    /// <summary>Signed out: no stats shown.</summary>
    public void ClearMPStats() {
        mpStats[0] = -1;
        mpStats[1] = 0;
        mpStats[2] = 0;
        mpStats[3] = 0;
    }

    /// <summary>
    /// An online match has begun against that rating. It is counted played and lost at once, so
    /// that leaving the match does not dodge the loss.
    /// </summary>
    public void SetTempRating(int theOppRating) {
        ratingBefore = mpStats[0];
        oppRating = theOppRating;
        mpStats[1]++;
        mpStats[3]++;
        mpStats[0] = NewRating(ratingBefore, oppRating, 0f);
        SaveMPStats();
    }

    /// <summary>The pending match is won: its loss becomes a win and the rating rises.</summary>
    public void SetFinalRating() {
        if (ratingBefore < 0) {
            return;
        }
        mpStats[3]--;
        mpStats[2]++;
        mpStats[0] = NewRating(ratingBefore, oppRating, 1f);
        ratingBefore = -1;
        SaveMPStats();
    }

    /// <summary>
    /// Elo: the rating moves by 32 times the result (1 win, 0 loss) less the expected result. For
    /// example, 1000 against 1000 gives 1016 for a win and 984 for a loss.
    /// </summary>
    public static int NewRating(int rating, int theOppRating, float result) {
        float expected = 1f / (1f + Mathf.Pow(10f, (theOppRating - rating) / 400f));
        return Mathf.Max(0, Mathf.RoundToInt(rating + ratingStep * (result - expected)));
    }

    private void SaveMPStats() {
        PlayerPrefs.SetInt("MPRating", mpStats[0]);
        PlayerPrefs.SetInt("MPPlayed", mpStats[1]);
        PlayerPrefs.SetInt("MPWon", mpStats[2]);
        PlayerPrefs.SetInt("MPLost", mpStats[3]);
        PlayerPrefs.Save();
    }
}

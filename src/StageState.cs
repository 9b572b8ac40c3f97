/*
 * Tracks one level's progress as a finished flag, three star flags indexed by StarType, and a
 * score. UnlockStar never clears an earned star; only LockStar or Reset does. BuildToString and
 * BuildFromString round-trip this state as semicolon-separated text.
 */
using System;
using System.Text;


/// <summary>
/// This class holds stats for each level, such as number of stars
/// and if the level was already completed.
/// </summary>
public class StageState
{
    /// <summary>
    /// Each value is used directly as an index into the stars array, so values must stay below
    /// NUM_STARS.
    /// </summary>
    public enum StarType
    {
        STAR_LIFE = 0,
        STAR_TIME = 1,
        STAR_DIAMOND = 2
    }

    /// <summary>
    /// Sets the length of the stars array in the constructor.
    /// </summary>
    public static int NUM_STARS = 3;

    private bool finished;
    private bool[] stars;
    private int score;

    public StageState()
    {
        stars = new bool[NUM_STARS];
        Reset();
    }

    public void Reset()
    {
        finished = false;
        for (int i = 0; i < NUM_STARS; i++)
        {
            stars[i] = false;        
        }
        score = 0;
    }

    public void Finish()
    {
        finished = true;
    }

    public void UnlockStar(StarType star)
    {
        // Be careful not to remove a star unlocked in the past.
        if (!IsUnlocked(star))
        {
            stars[(int)star] = true;
        }
    }

    /// <summary>
    /// A false condition changes nothing, so an earned star stays set, and the assignment only ever
    /// stores true.
    /// </summary>
    public void UnlockStar(StarType star, bool condition)
    {
        // Be careful not to remove a star unlocked in the past.
        if (condition && !IsUnlocked(star))
        {
            stars[(int)star] = condition;
        }
    }

    public void LockStar(StarType star)
    {
        stars[(int)star] = false;
    }

    public void SetScore(int score)
    {
        this.score = score;
    }

    public bool IsFinished()
    {
        return finished;
    }

    public bool IsUnlocked(StarType star)
    {
        return stars[(int)star];
    }

    public int GetStarsNum()
    {
        int count = 0;
        for (int i = 0; i < NUM_STARS; i++)
        {
            if (stars[i])
            {
                count++;
            }
        }
        return count;
    }

    public int GetScore()
    {
        return score;
    }

    public string BuildToString()
    {   
        StringBuilder sb = new StringBuilder();
        String semicolon = ";";
        // Layout is the finished flag, one flag per star, then the score, each followed by a
        // semicolon, e.g. finished with only the time star and score 120 gives "1;0;1;0;120;".
        sb.Append(finished ? "1" : "0").Append(semicolon);
        for (int i = 0; i < stars.GetLength(0); i++)
        {
            sb.Append(stars[i] ? "1" : "0").Append(semicolon);
        }
        sb.Append(score.ToString()).Append(";");
        return sb.ToString();
    }

    public void BuildFromString(string str)
    {
        // The trailing semicolon leaves an empty last element, which is ignored; fewer than five
        // elements makes the indexing throw.
        String[] values = str.Split(';');

        finished = BoolFromString(values[0]);
        for (int i = 0; i<NUM_STARS; i++) {
            stars[i] = BoolFromString(values[i + 1]);
        }
        // Index 4 is the slot after the three star flags; a non-numeric score makes int.Parse
        // throw.
        score = int.Parse(values[4]);
    }

    public void BuildFromString(string finishedString, string lifeStarString, string timeStarString, string diamondStarString, string scoreString)
    {
        StringBuilder sb = new StringBuilder();
        String semicolon = ";";
        
        sb.Append(finishedString).Append(semicolon);
        sb.Append(lifeStarString).Append(semicolon);
        sb.Append(timeStarString).Append(semicolon);
        sb.Append(diamondStarString).Append(semicolon);
        sb.Append(scoreString).Append(semicolon);

        BuildFromString(sb.ToString());
    }

    private bool BoolFromString(string str)
    {
        // Only exactly "1" counts as true; "true" or " 1" read as false.
        return str.Equals("1");
    }
}

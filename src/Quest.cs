/*
 * A quest's settings held in memory, plus its progress kept in PlayerPrefs under keys built from
 * its index. Stars, IsOpen and IsSync read and write PlayerPrefs on each access, so two Quest
 * objects with the same index share that state. Missing keys read as 0 stars and false.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------
//------------------
public class Quest
{
    /// <summary>
    /// Set only by the constructor; it forms the PlayerPrefs key suffix, so changing it would point
    /// a quest at another quest's saved progress.
    /// </summary>
    public int Index { get; private set; }
    public E_RewardType RewardType { get; set; }
    public int Steps { get; set; }
    public float Time { get; set; }
    public float TimeStar3 { get; set; }
    public float TimeStar2 { get; set; }
    public QuestTask Task { get; set; }
    public Dictionary<E_QuestRule, QuestRule> Rules { get; set; }
    public string Description { get; set; }
    public E_LossType LossType { get; set; }

    public int Stars
    {
        // For Index 7 this reads key "quest_stars_7".
        get { return PlayerPrefs.GetInt("quest_stars_" + Index, 0); }
        set { PlayerPrefs.SetInt("quest_stars_" + Index, value); }
    }
    public bool IsOpen
    {
        get { return PlayerPrefs.GetInt("quest_open_" + Index, 0) != 0; }
        // Booleans are stored as 1 or 0, and any nonzero int reads back as true.
        set { PlayerPrefs.SetInt("quest_open_" + Index, value ? 1 : 0); }
    }
    public bool IsSync
    {
        get { return PlayerPrefs.GetInt("quest_sync_" + Index, 0) != 0; }
        set { PlayerPrefs.SetInt("quest_sync_" + Index, value ? 1 : 0); }
    }
    //------------------
    public Quest(int index)
    {
        this.Index = index;
    }
}

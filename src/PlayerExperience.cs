/*
 * Maps experience to a level using an inspector-set table of per-level thresholds and bonuses. It
 * keeps the current level's bounds in statics for progress display.
 */
using UnityEngine;

[System.Serializable]
public class ExperienceType{
    public int experience = 100;
    public ItemPrice[] Bonus;
}

public class PlayerExperience : MonoBehaviour {

    public ExperienceType[] types;
    public static PlayerExperience instance;

    public static int maxExp = 0;
    public static int minExp = 0;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Picks the first entry whose threshold exceeds the experience, or else the last entry, and
    /// stores that entry's threshold as maxExp and the previous one as minExp. For example,
    /// thresholds 100, 250, 500 with 120 experience give index 1, minExp 100 and maxExp 250. Index
    /// 0 is reported as level 1.
    /// </summary>
    public static int GetLevel(int experience)
    {
        int lvl = 0;
        for (int i = 0; i < instance.types.Length;i++)
        {
            if (instance.types[i].experience > experience || i == instance.types.Length - 1)
            {
                lvl = i;
                maxExp = instance.types[i].experience;
                if (i > 0)
                    minExp = instance.types[i - 1].experience;
                else
                    minExp = 0;
                break;
            }
        }
        if (lvl >= instance.types.Length)
            lvl = instance.types.Length - 1;
        if (lvl == 0)
            lvl = 1;
        return lvl;
    }

    public static ItemPrice[] getBonus(int pLevel)
    {
        if (pLevel - 1 < instance.types.Length)
            return instance.types[pLevel - 1].Bonus;
        else
            return null;
    }

    /// <summary>
    /// Uses the bounds from the last GetLevel call. In the example above, 120 experience gives "20
    /// / 150" here and about 13.3 from GetProgress.
    /// </summary>
    public static string getLabel(int exp)
    {
        return (exp - minExp).ToString()+" / "+(maxExp - minExp).ToString();
    }

    public static float GetProgress(int experience)
    {
        return (((float)(experience - minExp) / (float)(maxExp - minExp)) * 100.0f);
    }
}

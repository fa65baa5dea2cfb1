/*
 * Keeps one counter per achievement type in PlayerPrefs and reports each achievement to Social
 * when its type's counter first reaches that achievement's threshold. Awake rebuilds each
 * Completed flag from the saved counters, so only thresholds crossed during this session get
 * reported. The three Achieve methods all go through AddProgress, which adds to the shared
 * counter, saves it and then checks every achievement of that type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts achievement progress in PlayerPrefs and reports completed achievements to Social.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    const string KEY_PROGRESS = "achievement_progress_";   // + AchievementType name

    private List<AchievementData> _achievements = new List<AchievementData>()
    {
        new AchievementData("topple_100_dominoes", 100, AchievementType.ToppleDomino),
        new AchievementData("topple_1000_dominoes", 1000, AchievementType.ToppleDomino),
        new AchievementData("collect_3_skins", 3, AchievementType.CollectSkin),
        new AchievementData("collect_11_skins", 11, AchievementType.CollectSkin),
        new AchievementData("get_100_dominoes", 100, AchievementType.GetDomino)
    };

    #region Unity
    void Awake()
    {
        // Achievements already reached in earlier sessions are not reported again.
        foreach (AchievementData achievement in _achievements)
        {
            // A saved ToppleDomino count of 150 marks topple_100_dominoes completed and leaves
            // topple_1000_dominoes open.
            achievement.Completed = GetProgress(achievement.Type) >= achievement.Value;
        }
    }
    #endregion

    #region Public
    public void AchieveToppleDomino()
    {
        AddProgress(AchievementType.ToppleDomino, 1);
    }

    public void AchieveCollectSkin()
    {
        AddProgress(AchievementType.CollectSkin, 1);
    }

    public void AchieveGetDomino(int count)
    {
        AddProgress(AchievementType.GetDomino, count);
    }
    #endregion

    #region Internal
    private int GetProgress(AchievementType type)
    {
        return PlayerPrefs.GetInt(KEY_PROGRESS + type.ToString(), 0);
    }

    private void AddProgress(AchievementType type, int count)
    {
        // Several achievements share this one counter, so a single large count can cross more than
        // one threshold. For example, a GetDomino count going from 90 to 120 after
        // AchieveGetDomino(30) reports get_100_dominoes in this same pass.
        int progress = GetProgress(type) + count;
        PlayerPrefs.SetInt(KEY_PROGRESS + type.ToString(), progress);
        PlayerPrefs.Save();

        foreach (AchievementData achievement in _achievements)
        {
            if (achievement.Type == type && !achievement.Completed && progress >= achievement.Value)
            {
                // Completed is set before the report, whatever the callback's success. A report
                // therefore goes out at most once per session.
                achievement.Completed = true;
                // The key is copied to a local before the lambda, and the log line uses it.
                string key = achievement.Key;
                Social.ReportProgress(key, 100.0, (success) =>
                {
                    Debug.Log("Achievement " + key + " reported: " + success);
                });
            }
        }
    }
    #endregion
}

/*
 * Keeps per-task challenge progress in lists that run parallel to tasks, loaded from and written
 * to PlayerPrefs under keys formed from a prefix plus the task index. Game code reports progress
 * through ChallengePointsEarned, which raises counters, marks tasks done and saves. Save also
 * recounts challengeUnlocked. Awake must run before any other method, since it builds the lists
 * they index. In the skin-conditions game, descriptions and some done flags come from
 * SkinAchievementManager instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeManager : BaseGameManager<ChallengeManager>
{
    [SerializeField]
    public List<ChallengeTask> tasks;
    public int challengeOverall = 0;
    /// <summary>
    /// Number of done tasks, recounted from challengeDone in Awake and Save.
    /// </summary>
    public int challengeUnlocked = 0;

    public List<int> challengeCounter;
    public List<int> price;
    public List<bool> challengeDone;
    public List<bool> challengeRewarded;

    /// <summary>
    /// Raised when any task becomes done in ChallengePointsEarned and stays true until
    /// ResetChallengeFinished is called.
    /// </summary>
    public bool challengeFinished = false;

    public enum ChallengeType
    {
        CT_Level = 0,
        CT_Score = 1,
        CT_Game_Start = 2,
        CT_Days = 3,
        CT_Skins = 4
    }

    public enum ChallengeCategory
    {
        CG_Easy = 0,
        CG_Medium = 1,
        CG_Hard = 2
    }

    void Awake()
    {
        // With no best score stored, counters and done flags are reset to 0 in PlayerPrefs before
        // loading; rewarded flags are not touched, so they load as saved.
        if (PlayerPrefs.GetInt("bestScore") == 0)
        {
            ClearData();
        }
        challengeCounter = new List<int>();
        challengeDone = new List<bool>();
        challengeRewarded = new List<bool>();

        challengeOverall = tasks.Count;
        // A missing key loads as 0 or false, so a task with no saved data starts open and
        // unrewarded.
        for (int i = 0; i < tasks.Count; i++)
        {
            if (PlayerPrefs.HasKey("challengeCounter" + i))
            {
                challengeCounter.Add(PlayerPrefs.GetInt("challengeCounter" + i));
            }
            else
            {
                challengeCounter.Add(0);
            }
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            if (PlayerPrefs.HasKey("challengeDone" + i))
            {
                challengeDone.Add(PlayerPrefs.GetInt("challengeDone" + i) > 0 ? true : false);
            }
            else
            {
                challengeDone.Add(false);
            }
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            if (PlayerPrefs.HasKey("challengeRewarded" + i))
            {
                challengeRewarded.Add(PlayerPrefs.GetInt("challengeRewarded" + i) > 0 ? true : false);
            }
            else
            {
                challengeRewarded.Add(false);
            }
        }
        challengeUnlocked = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            if (challengeDone[i])
            {
                challengeUnlocked++;
            }
        }
    }

    public void Save()
    {
        // Writes every list in full and then recounts challengeUnlocked, so the count stays in
        // step after ClaimReward or progress.
        for (int i = 0; i < tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeCounter" + i, challengeCounter[i]);
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeDone" + i, challengeDone[i] ? 1 : 0);
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeRewarded" + i, challengeRewarded[i] ? 1 : 0);
        }
        challengeUnlocked = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            if (challengeDone[i])
            {
                challengeUnlocked++;
            }
        }
    }

    public void ClearData()
    {
        // Resets only PlayerPrefs counters and done flags; the in-memory lists and the rewarded
        // flags are left as they are.
        for (int i = 0; i < tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeCounter" + i, 0);
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            PlayerPrefs.SetInt("challengeDone" + i, 0);
        }
        challengeUnlocked = 0;
    }

    public void ResetChallengeFinished()
    {
        challengeFinished = false;
    }

    public bool ChallengeAvailable(int i)
    {
        // A task stays available while its counter is below its target; once the target is
        // reached, ChallengePointsEarned stops changing it.
        if (challengeCounter[i] < tasks[i].value)
            return true;
        else
            return false;
    }

    public void ClaimReward(int id)
    {
        challengeRewarded[id] = true;
        Save();
    }

    public string GetChallengeDescription(int id)
    {
        // Outside the skin-conditions game the text is the type name and target, e.g. "CT_Score
        // 500".
        if (mc.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS)
            return SkinAchievementManager.instance.GetDescription(id);
        else
            return tasks[id].challengeType.ToString() + " " + tasks[id].value.ToString();
    }

    public bool isChallengeDone(int challengeId)
    {
        // In the skin-conditions game, ids from 3 up (skins 4 and up) are answered by
        // SkinAchievementManager with the id shifted by one. All other ids use the stored done flag.
        if (mc.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS)
            if (challengeId >= 3)
                return SkinAchievementManager.instance.IsChallengeDone(challengeId + 1);
        return challengeDone[challengeId];
    }

    public void ChallengePointsEarned(ChallengeManager.ChallengeType challengeType, int value, bool overwrite = false)
    {

        // Walks the first 19 tasks, so tasks must hold at least 19 entries; only available tasks
        // of the given type change.
        for (int i = 0; i < 19; i++)
        {
            if (tasks[i].challengeType == challengeType && ChallengeAvailable(i))
            {
                // Overwrite sets the counter to value; otherwise value is added. E.g. target 10,
                // counter 7, value 5 gives 12, which marks the task done.
                if (overwrite)
                {
                    challengeCounter[i] = value;
                }
                else
                {
                    challengeCounter[i] += value;
                }
                if (challengeCounter[i] >= tasks[i].value)
                {
                    challengeFinished = true;
                    challengeDone[i] = true;
                }
            }
        }

        Save();
    }

    /// <summary>
    /// Writes only this one done flag to PlayerPrefs (in the skin-conditions game also the
    /// achievement flag that isChallengeDone reads) and leaves challengeUnlocked as it was.
    /// </summary>
    public void SetChallengeStatus(int challengeId, bool isDone)
    {
        challengeDone[challengeId] = isDone;
        PlayerPrefs.SetInt("challengeDone" + challengeId, isDone ? 1 : 0);
        // Shifts the id up by one, as isChallengeDone does, but here for every id, including those
        // below 3.
        if (mc.Instance.gameId == GameType.GAME_NEW_SKIN_CONDITIONS)
            SkinAchievementManager.instance.SetChallengeStatus(challengeId + 1, isDone);
    }
}


/// <summary>
/// One challenge definition set in the inspector; value is the target that the matching counter
/// must reach.
/// </summary>
[System.Serializable]
public class ChallengeTask
{
    public ChallengeManager.ChallengeType challengeType;
    public ChallengeManager.ChallengeCategory challengeCategory;
    public int value;
    public int reward;
    public string description;
}

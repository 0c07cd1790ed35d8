/*
 * Keeps challenge counters and completion flags in PlayerPrefs. Counters use keys made of SC_ and
 * the SkinChallenge name; flags use SCD_ and a number. Numeric challenge indexes start at 4, so
 * enum position i maps to index i + 4 in descriptions, flags and CheckResults, while the int
 * overloads of GetValue and GetRequiredValue cast the number directly to SkinChallenge. Callers
 * change counters through the increase, decrease and reset methods, and CheckResults turns
 * counters that reach their requirement into completion flags.
 */
using UnityEngine;

public class SkinAchievementManager : MonoBehaviour
{
    /// <summary>
    /// Each instance overwrites this in Awake, so it points to the one that ran Awake most
    /// recently.
    /// </summary>
    public static SkinAchievementManager instance;

    private SkinChallenge skinChallenges;

    private void Awake()
    {
        instance = this;
    }

    int GetValue(SkinChallenge skinChallenge)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a challenge never counted reads as 0.
        return PlayerPrefs.GetInt("SC_" + skinChallenge.ToString());
    }

    int GetValue(int challengeIndex)
    {
        return PlayerPrefs.GetInt("SC_" + (SkinChallenge)challengeIndex);
    }

    int GetRequiredValue(SkinChallenge skinChallenge)
    {
        if (skinChallenge == SkinChallenge.TwoLevelsWitoutFail) return 2;
        if (skinChallenge == SkinChallenge.TenAccelerators) return 10;
        if (skinChallenge == SkinChallenge.BonusLevelWithoutTouch) return 1;
        if (skinChallenge == SkinChallenge.OneBounceOnly) return 1;
        if (skinChallenge == SkinChallenge.FiveBonusLevels) return 5;
        if (skinChallenge == SkinChallenge.ThirtyLevel) return 30;
        if (skinChallenge == SkinChallenge.UpsideDown) return 1;
        if (skinChallenge == SkinChallenge.SixFloors) return 6;
        // Any other challenge needs int.MaxValue, so its counter can meet the requirement only at
        // that exact value.
        return int.MaxValue;
    }

    int GetRequiredValue(int challengeIndex)
    {
        return GetRequiredValue((SkinChallenge)challengeIndex);
    }

    public void IncreaseValue(SkinChallenge skinChallenge)
    {
        string value = "SC_" + skinChallenge.ToString();
        // Read-modify-write: a missing key starts from 0, so the first call stores 1.
        PlayerPrefs.SetInt(value, PlayerPrefs.GetInt(value) + 1);
    }

    public void DecreaseValue(SkinChallenge skinChallenge)
    {
        string value = "SC_" + skinChallenge.ToString();
        PlayerPrefs.SetInt(value, PlayerPrefs.GetInt(value) - 1);
    }

    public void ResetValue(SkinChallenge skinChallenge)
    {
        PlayerPrefs.SetInt("SC_" + skinChallenge.ToString(), 0);
    }

    public void ResetData()
    {
        // Clears every counter by enum name and every flag from SCD_4 up to SCD_ plus (3 + number
        // of names).
        string[] names = System.Enum.GetNames(typeof(SkinChallenge));

        for (int i = 0; i < names.Length; i++)
        {
            PlayerPrefs.SetInt("SC_" + names[i], 0);
            PlayerPrefs.SetInt("SCD_" + (4 + i), 0);
        }
    }

    public string GetDescription(int challengeIndex)
    {
        if (challengeIndex == 4) return "Pass 2 levels in a row";
        if (challengeIndex == 5) return "Use 10 accelerators";
        if (challengeIndex == 6) return "Finish Bonus level without touching";
        if (challengeIndex == 7) return "Finish level with only 1 bounce on each stage";
        if (challengeIndex == 8) return "Complete 5 Bonus levels";
        if (challengeIndex == 9) return "Complete 30 levels";
        if (challengeIndex == 10) return "Pass any level with upside-down phone";
        if (challengeIndex == 11) return "Cross 6 floors in one shot";

        return null;
    }

    public string GetCounterString(int challengeIndex)
    {
        // These four indexes have no counter text, so null is returned for them.
        if (challengeIndex == 6 || challengeIndex == 7 || challengeIndex == 10 || challengeIndex == 11) return null;

        // Example: a stored 3 with a requirement of 10 gives "3 / 10".
        return GetValue(challengeIndex) + " / " + GetRequiredValue(challengeIndex);
    }

    public float GetProgressValue(int challengeIndex)
    {
        if (challengeIndex == 6 || challengeIndex == 7 || challengeIndex == 10 || challengeIndex == 11) return 0.0f;

        // Multiplying by 1.0f forces float division, so 3 of 10 gives 0.3 instead of integer 0;
        // the result is not capped at 1.
        return 1.0f * GetValue(challengeIndex) / GetRequiredValue(challengeIndex);
    }

    public bool IsChallengeDone(int challengeIndex)
    {
        // Only a stored 1 counts as done; a missing key defaults to 0.
        return PlayerPrefs.GetInt("SCD_" + challengeIndex, 0) == 1;
    }

    public void SetChallengeStatus(SkinChallenge skinChallenge, bool isCompleted)
    {
        PlayerPrefs.SetInt("SCD_" + (int)skinChallenge, (isCompleted ? 1 : 0));
    }

    public void SetChallengeStatus(int challengeIndex, bool isCompleted)
    {
        PlayerPrefs.SetInt("SCD_" + challengeIndex, (isCompleted ? 1 : 0));
    }

    public void CheckResults()
    {
        string[] names = System.Enum.GetNames(typeof(SkinChallenge));

        for (int i = 0; i < names.Length; i++)
        {
            // Enum position i is checked against flag index i + 4, and finished challenges are
            // skipped.
            if (!IsChallengeDone(i + 4))
            {
                // Position 2, which is index 6, completes only when its counter is exactly 1; any
                // other count resets that counter to 0.
                if (i == 2)
                {

                    print("= Value of Bounces: " + GetValue(6));
                    //If only 1 bounce exists
                    if (GetValue(6) == 1)
                    {
                        SetChallengeStatus(i + 4, true);
                        print("= BL Challenge is done: " + IsChallengeDone(i + 4));
                    }
                    else
                    {
                        ResetValue(SkinChallenge.BonusLevelWithoutTouch);
                    }
                }
                else if (GetValue(i + 4) >= GetRequiredValue(i + 4))
                {
                    SetChallengeStatus(i + 4, true);
                }
            }
        }
    }
}

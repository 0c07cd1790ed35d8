using UnityEngine;
using Xunit;

public class ChallengeTests : HostTest
{
    [Fact]
    public void SavedCountersAreReadBackByANewManager()
    {
        PlayerPrefs.SetInt("bestScore", 10);
        Start();
        Challenges.ChallengePointsEarned(ChallengeManager.ChallengeType.CT_Score, 20);
        Restart();
        Assert.Equal(20, Challenges.challengeCounter[1]);
        Assert.Equal(0, Challenges.challengeCounter[0]);
    }
}

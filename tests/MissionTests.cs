/*
 * Checks Mission: Reward raises both Mission's static last counts and the controller's saved
 * totals, and IsSatisfiedMission applies each of its four limits separately, with zero turning a
 * limit off.
 */
using UnityEngine;
using Xunit;

public class MissionTests : World
{
    [Fact]
    public void RewardAddsToTheStaticAndTheUsersTotalsAndSaves()
    {
        Game.Init();
        Game.UserDiamondCount = 5;
        Mission.LastDiamondCount = 0;
        Mission.LastDominoCount = 0;

        // The last two arguments are the reward, 3 dominoes and 20 diamonds, so the user's 5
        // diamonds become 25.
        new Mission(1, "Clear", 0, 0, 0, 0, 3, 20).Reward();

        Assert.Equal(20, Mission.LastDiamondCount);
        Assert.Equal(3, Mission.LastDominoCount);
        Assert.Equal(25, Game.UserDiamondCount);
        // saved: a fresh controller reads the same totals back
        Reload();
        Assert.Equal(25, Game.UserDiamondCount);
        Assert.Equal(3, Game.UserDominoCount);
    }

    [Fact]
    public void EachLimitAloneDecidesAndZeroSwitchesItOff()
    {
        // From the cases: the first limit caps the first argument (10 passes, 11 fails), the
        // second is a floor on it (5 passes, 4 fails), the third a floor on the second argument,
        // the fourth a cap on the float.
        Assert.True(new Mission(1, "", 0, 0, 0, 0).IsSatisfiedMission(99, 0, 999f));
        Assert.True(new Mission(1, "", 10, 0, 0, 0).IsSatisfiedMission(10, 0, 0));
        Assert.False(new Mission(1, "", 10, 0, 0, 0).IsSatisfiedMission(11, 0, 0));
        Assert.True(new Mission(1, "", 0, 5, 0, 0).IsSatisfiedMission(5, 0, 0));
        Assert.False(new Mission(1, "", 0, 5, 0, 0).IsSatisfiedMission(4, 0, 0));
        Assert.True(new Mission(1, "", 0, 0, 2, 0).IsSatisfiedMission(0, 2, 0));
        Assert.False(new Mission(1, "", 0, 0, 2, 0).IsSatisfiedMission(0, 1, 0));
        Assert.True(new Mission(1, "", 0, 0, 0, 30f).IsSatisfiedMission(0, 0, 30f));
        Assert.False(new Mission(1, "", 0, 0, 0, 30f).IsSatisfiedMission(0, 0, 30.5f));
    }
}

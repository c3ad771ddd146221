using UnityEngine;
using Xunit;

// The stand-in engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void SavedRecordComesBackInANewPlayerInfo()
    {
        PlayerPrefs.DeleteAll();
        PlayerInfo.instance = null;
        PlayerInfo saved = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        Engine.Frame();
        Assert.Equal((1, 10, true), (saved.level, saved.totalHelixCount, saved.playSound));

        saved.level = 2;
        saved.score = 7;
        saved.highScore = 9;
        saved.coins = 3;
        saved.totalHelixCount = 15;
        saved.playSound = false;
        saved.SavePlayer();
        Object.Destroy(saved.gameObject);
        Engine.Frame();

        PlayerInfo loaded = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        Engine.Frame();
        Assert.Same(loaded, PlayerInfo.instance);
        Assert.Equal((2, 7, 9, 3, 15, false), (loaded.level, loaded.score, loaded.highScore, loaded.coins, loaded.totalHelixCount, loaded.playSound));
    }
}

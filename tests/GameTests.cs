/*
 * These tests drive the game through its console Program, checking scene objects, PlayerPrefs and
 * printed output. Each test resets saved prefs and static flags, starts the scene, then sends text
 * commands such as play, tap, wait, restart and ad, or steps simulated frames directly. Console
 * output goes into one writer. Run clears it before each command, so Run's result holds only that
 * command's prints, while output.ToString() sees everything since the last clear. Because engine
 * state is static and shared, every test begins with NewPlayer and the tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs, played through the example's scene and the stand-in's frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new GameTests instance per test, so each test gets its own writer, and
    /// NewPlayer points Console at it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>A new player's scene, with what the stand-ins print captured.</summary>
    void NewGame(int difficulty = 6, int gemFrequency = 10)
    {
        // The reset must come before Program.Start so the scene is built from cleared prefs and
        // this test's difficulty and gem frequency.
        NewPlayer(difficulty, gemFrequency);
        Program.Start();
    }

    /// <summary>
    /// Static fields outlive a test in the one process, so every flag and counter the game reads is
    /// reset here before anything starts.
    /// </summary>
    void NewPlayer(int difficulty = 6, int gemFrequency = 10)
    {
        PlayerPrefs.DeleteAll();
        PlayerInfo.instance = null;
        UIManager.gameStarted = UIManager.gameAgain = false;
        Manage.adCount = AdPairExport.adCount = 0;
        Manage.isLevelUp = false;
        Program.difficulty = difficulty;
        Program.gemFrequency = gemFrequency;
        Console.SetOut(output);
    }

    string Run(string command)
    {
        // Clearing the builder keeps the writer that Console already targets, so later prints
        // still land here.
        output.GetStringBuilder().Clear();
        Program.Command(command);
        return output.ToString();
    }

    /// <summary>A new game past the main menu, with every odd and even segment tagged, whatever ThemeSet drew.</summary>
    void Playing(string odd, string even, int difficulty = 6, int gemFrequency = 10)
    {
        NewGame(difficulty, gemFrequency);
        Tag("OddHelix", odd);
        Tag("EvenHelix", even);
        Run("play");
    }

    /// <summary>
    /// Every child of a helix is one segment. Callers retag after Start and before play, so the
    /// hazard layout no longer depends on the theme's random draw.
    /// </summary>
    static void Tag(string pool, string tag)
    {
        foreach (GameObject helix in ObjectPooler.Instance.poolDictionary[pool])
            for (int i = 0; i < helix.transform.childCount; i++)
                helix.transform.GetChild(i).gameObject.tag = tag;
    }

    /// <summary>A tap and the one frame that sees it.</summary>
    static void Tap()
    {
        Engine.Press();
        // One 0.02 s frame, so the press is seen exactly once.
        Program.Frames(0.02f);
    }

    static GameObject Ball => Manage.instance.ball;
    /// <summary>
    /// The ball counts as digging while its MeshCollider is off.
    /// </summary>
    static bool Digging => !Ball.GetComponent<MeshCollider>().enabled;

    [Fact]
    public void SavedRecordComesBackInANewPlayerInfo()
    {
        // Start is not called here, so the only PlayerInfo is the one added below. The first frame
        // loads it from empty prefs, giving level 1, 10 helixes and sound on.
        NewPlayer();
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
        // The frame lets the destroy take effect before a second PlayerInfo loads the saved
        // values.
        Engine.Frame();

        PlayerInfo loaded = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        Engine.Frame();
        Assert.Same(loaded, PlayerInfo.instance);
        Assert.Equal((2, 7, 9, 3, 15, false), (loaded.level, loaded.score, loaded.highScore, loaded.coins, loaded.totalHelixCount, loaded.playSound));
    }

    [Fact]
    public void MainMenuAtStartAndPlayLetsTapsThrough()
    {
        NewGame();
        Assert.Equal(new[] { "MainMenu" }, DoozyUI.UIManager.shown);
        Tap();
        // At the main menu a tap must not start a dig.
        Assert.False(Digging);

        Assert.Contains("[analytics] Game_Start", Run("play"));
        Assert.Equal(new[] { "GamePlay" }, DoozyUI.UIManager.shown);
        Tap();
        Assert.True(Digging);
    }

    [Fact]
    public void LevelIsBuiltFromTheThemeTheRecordAndThePool()
    {
        NewPlayer();
        // These prefs are set between the reset and Start, so the level uses them: level 3 shows 3
        // and next 4, and 20 helixes set the slider's maximum.
        PlayerPrefs.SetInt("level", 3);
        PlayerPrefs.SetInt("totalHelixCount", 20);
        PlayerPrefs.SetInt("coins", 4);
        Program.Start();

        Manage m = Manage.instance;
        Theme theme = m.themes[m.picker];
        Assert.Same(theme.backGroundMat, m.backGround.material);
        Assert.Same(theme.levelUpCylinderMat, m.levelUpCylinder.sharedMaterial);
        foreach (GameObject disk in new[] { m.diskOdd, m.diskEven })
            for (int i = 0; i < disk.transform.childCount; i++)
            {
                Transform segment = disk.transform.GetChild(i);
                // A segment is a hazard when its first child's renderer uses the theme's game-over
                // material, and its tag must agree.
                bool hazard = segment.GetChild(0).GetComponent<Renderer>().sharedMaterial == theme.gameOverPlatformMat;
                Assert.Equal(hazard ? "GameOver" : "Normal", segment.gameObject.tag);
            }
        Assert.Equal(("3", "4", "4", 20f), (m.myLvlTxt.text, m.nxtLvlTxt.text, m.coinText.text, m.sliderInstance.maxValue));

        GameObject first = ObjectPooler.Instance.poolDictionary["FirstBalloon"].Single();
        Assert.Equal(0f, first.transform.position.y);
        Assert.Equal("FirstHoop", first.transform.GetChild(0).gameObject.tag);
        float[] column = ObjectPooler.Instance.poolDictionary["EvenHelix"].Concat(ObjectPooler.Instance.poolDictionary["OddHelix"])
            .Where(h => h.activeInHierarchy).Select(h => h.transform.position.y).OrderByDescending(y => y).ToArray();
        // The first balloon sits at 0, and six active helixes follow it 4 units apart.
        Assert.Equal(new[] { -4f, -8f, -12f, -16f, -20f, -24f }, column);
        Assert.True(Ball.activeSelf);
        Assert.Equal(-2.3f, Ball.transform.position.z);
    }

    [Fact]
    public void BallBouncesAndTheHitHelixTurnsBack()
    {
        NewGame();
        Assert.Contains("[sound] splash", output.ToString());
        Rigidbody helix = ObjectPooler.Instance.poolDictionary["FirstBalloon"].Single().GetComponent<Rigidbody>();
        Program.Frames(1f);
        float spin = helix.angularVelocity.y;
        Assert.True(Ball.transform.position.y > 0f);
        // After a second the ball has bounced above 0, and one of the eight segments stays scaled
        // to 1.1 from the hit.
        Assert.Contains(Enumerable.Range(0, 8), i => helix.transform.GetChild(i).localScale.x == 1.1f); // the punched segment

        Program.Frames(4f);
        // Four seconds later the helix spins the other way, so the product of the two spins is
        // negative.
        Assert.True(spin * helix.angularVelocity.y < 0f);

        // Halting on the third helix while the first one's turn still waits: one turn every 4 s.
        Playing("Normal", "GameOver");
        Run("tap");
        Run("wait");
        Rigidbody next = BallController.instance.hoop.transform.root.GetComponent<Rigidbody>();
        // Starting at -200 lets the first turn pass the check. 195 frames of 0.02 s is 3.9 s,
        // which is just under the 4 s gap with a little slack for timing.
        int last = -200;
        for (int frame = 0; frame < 500; frame++)
        {
            spin = next.angularVelocity.y;
            Program.Frames(0.02f);
            if (next.angularVelocity.y != spin)
            {
                Assert.True(frame - last >= 195, $"turned again after {frame - last} frames");
                last = frame;
            }
        }
    }

    [Fact]
    public void TapDigsOnlyWhenPlayingAndNoAdIsOpen()
    {
        NewGame();
        Run("play");
        // An open ad panel makes the tap command do nothing.
        Manage.instance.adCustom.SetActive(true);
        Run("tap");
        Assert.False(Digging);

        Manage.instance.adCustom.SetActive(false);
        Rigidbody body = Ball.GetComponent<Rigidbody>();
        float before = body.velocity.y;
        Tap();
        // The tap pushes the ball's vertical velocity down by more than 1 compared with the frame
        // before.
        Assert.True(body.velocity.y < before - 1f);
        Assert.True(Digging);
        Assert.Contains("[vibrate] 20 ms", output.ToString());
    }

    [Fact]
    public void DigBreaksNormalHelixesAndTheCameraFollows()
    {
        Playing("Normal", "Normal", difficulty: 1000);
        float camera = Manage.instance.cam.transform.position.y;
        string printed = Run("tap");

        Assert.Contains("[sound] pop", printed);
        // The slider trails the score by one.
        Assert.True(PlayerInfo.instance.score >= 2);
        Assert.Equal(PlayerInfo.instance.score - 1, Manage.instance.sliderInstance.value);
        Assert.False(ObjectPooler.Instance.poolDictionary["FirstBalloon"].Single().activeSelf);
        Assert.Contains(ObjectPooler.Instance.poolDictionary["OddHelix"], h => h.activeSelf && h.transform.position.y == -28f);
        Material normal = Manage.instance.themes[Manage.instance.picker].normalPlatformMat;
        Renderer[] fragments = Object.FindObjectsOfType<HelixExplode>().SelectMany(e => Enumerable.Range(0, 8).Select(i => e.transform.GetChild(i).GetComponent<Renderer>())).ToArray();
        Assert.NotEmpty(fragments);
        // The fragments left by broken helixes mostly use the theme's normal material.
        Assert.True(fragments.Count(f => f.sharedMaterial == normal) * 2 > fragments.Length);
        Assert.True(Manage.instance.cam.transform.position.y < camera - 2f);
    }

    [Fact]
    public void HazardHaltsAfterABreakWithComboAndEndsTheRunWhenDugFirst()
    {
        // Odd segments are normal and even ones are hazards, so the dig breaks through and then
        // halts on a hazard helix.
        Playing("Normal", "GameOver");
        string printed = Run("tap") + Run("wait");
        Assert.Contains("[sound] halt", printed);
        Assert.False(Digging);
        Assert.Equal(4, PlayerInfo.instance.score); // two breaks and a combo of two

        // A second dig from the halt goes into the hazard. The run ends, 4 moves to the high
        // score, and the score drops to 0, both in memory and in prefs.
        printed = Run("tap") + Run("wait");
        Assert.False(Ball.activeSelf);
        Assert.Equal(new[] { "GameOver" }, DoozyUI.UIManager.shown);
        Assert.Contains("[gameanalytics] Fail game", printed);
        Assert.Equal((0, 4), (PlayerInfo.instance.score, PlayerInfo.instance.highScore));
        Assert.Equal((0, 4), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("highScore")));
    }

    [Fact]
    public void LevelUpHoopComesOnceTheLengthIsReached()
    {
        NewGame();
        Manage m = Manage.instance;
        GameObject hoop = ObjectPooler.Instance.poolDictionary["LevelUpHoop"].Single();
        // The column ended at -24, so four spawns add helixes down to -40 without reaching the
        // level length. The fifth spawn puts the hoop in the next 4-unit slot, at -44.
        for (int i = 0; i < 4; i++)
            m.SpawnNextPlatform();
        Assert.False(hoop.activeSelf);
        m.SpawnNextPlatform();
        Assert.True(hoop.activeSelf);
        Assert.Equal(-44f, hoop.transform.position.y);
    }

    [Fact]
    public void DiggingIntoTheHoopLevelsUpAndContinueStartsTheNextLevel()
    {
        Playing("Normal", "Normal");
        // With every segment normal, one tap followed by 5 s of waiting digs all the way to the
        // level-up hoop.
        string printed = Run("tap") + Run("wait 5");
        Assert.Contains("[sound] level up", printed);
        Assert.Equal(new[] { "LevelUp" }, DoozyUI.UIManager.shown);
        // The level rises to 2, and the helix count grows from 10 to 15.
        Assert.Equal((2, 15), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("totalHelixCount")));
        Assert.Equal(PlayerInfo.instance.score, PlayerInfo.instance.highScore);

        Transform cam = Manage.instance.cam.transform;
        float held = cam.position.y;
        // While the level-up screen is shown, the camera stays put even when the ball is moved 50
        // units below it.
        Ball.transform.position = new Vector3(0f, held - 50f, 0f);
        Program.Frames(1f);
        Assert.Equal(held, cam.position.y);

        Assert.Contains("[ad] rewarded ad", Run("continue"));
        Assert.Equal(("2", 15f), (Manage.instance.myLvlTxt.text, Manage.instance.sliderInstance.maxValue));
        Assert.Equal(new[] { "GamePlay" }, DoozyUI.UIManager.shown);
    }

    [Fact]
    public void GemsArePickedUpByTheBallAndTheDigger()
    {
        Playing("Normal", "Normal", gemFrequency: 1000000);
        for (int i = 0; i < 3; i++) // the pool holds 2: the third goes round it
        {
            Manage.instance.SpawnGem(new Vector3(0f, 0.8f, 0f));
            // Each 2 s wait lets the bouncing ball reach the gem placed just above it.
            Assert.Contains("[sound] gem", Run("wait 2"));
        }
        Assert.Equal(("3", 3), (Manage.instance.coinText.text, PlayerInfo.instance.coins));

        // Digging down the column collects more gems along the way.
        Run("tap");
        Run("wait 5");
        Assert.True(PlayerInfo.instance.coins > 3);
    }

    [Fact]
    public void AdsRotateAfterEachReload()
    {
        NewGame();
        Run("play");
        // The first restart shows the custom ad panel instead of a platform ad.
        Assert.Contains("[ui] show HoopUI/GamePlay", Run("restart"));
        Assert.True(Manage.instance.adCustom.activeSelf);
        Assert.Contains("[open url] https://example.com/", Run("open"));
        Run("close");
        Assert.False(Manage.instance.adCustom.activeSelf);

        Run("restart");
        Assert.True(Manage.instance.adCustom.activeSelf);
        Assert.Contains("[ad] interstitial ad", Run("restart"));
        Assert.Contains("[ad] interstitial ad", Run("restart"));
        Assert.Contains("[ad] rewarded ad", Run("restart"));
        // After the custom ad, the restarts give two interstitials and then a rewarded ad, and the
        // counter returns to 0 to start the rotation again.
        Assert.Equal(0, Manage.adCount);

        Manage.instance.adCustom.SetActive(false);
        // The ad command follows the same rotation: the custom panel, a call that prints nothing,
        // then a rewarded ad.
        Run("ad");
        Assert.True(Manage.instance.adCustom.activeSelf);
        Assert.DoesNotContain("[ad]", Run("ad"));
        Assert.Contains("[ad] rewarded ad", Run("ad"));
    }

    [Fact]
    public void ButtonsToggleSoundShowTheShopReloadAndOpenLinks()
    {
        NewGame();
        Run("play");
        // Sound is now off, so the restart's splash is not printed. Turning sound back on plays it
        // at once.
        Assert.DoesNotContain("[sound]", Run("sound"));
        Assert.False(PlayerInfo.instance.playSound);
        Assert.DoesNotContain("[sound]", Run("restart"));
        Assert.Contains("[sound] splash", Run("sound"));

        Assert.Contains("[animation] ShopText: PopUp&Fade", Run("shop"));
        Assert.True(UIManager.instance.shopTxt.gameObject.activeSelf);

        Run("main");
        // Going back to the main menu also clears gameStarted.
        Assert.Equal(new[] { "MainMenu" }, DoozyUI.UIManager.shown);
        Assert.False(UIManager.gameStarted);
        Assert.Contains("[open url] https://play.google.com/store/apps/details", Run("rate"));
        Assert.Contains("[open url] https://play.google.com/store/apps/dev", Run("more"));
    }
}

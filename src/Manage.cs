/*
 * Runs each round from a scene singleton. It picks a random theme, paints the two template disks
 * with normal and hazard fragments, and on the first Update builds a column of alternating helixes
 * from the object pool. As BallController breaks normal fragments, SpawnNextPlatform adds helixes
 * until the saved helix count is reached, then places the level-up hoop. Score and progress live
 * in PlayerInfo, and LevelUp and GameOver switch DoozyUI screens, log analytics and save. Static
 * fields such as start, adCount and isLevelUp outlive scene reloads and link one run to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

public class Manage : MonoBehaviour
{
    #region Theme

    public List<Theme> themes = new List<Theme>();
    [Header("Theme")]
    public Renderer backGround;
    public Renderer cylinder;
    public Renderer levelUpCylinder;
    public GameObject diskEven;
    public GameObject diskOdd;
    /// <summary>
    /// difficulty is the exclusive upper bound of a draw in which 0 and 1 mean hazard, so larger
    /// values give fewer hazard fragments.
    /// </summary>
    public int difficulty;


    #endregion

    #region Ad

    [Header("Ads")]
    public GameObject adManager;
    public GameObject adCustom;
    UnityMonetization unityMonetization;
    public bool showAds;

    /// <summary>
    /// Must hold at least one pair before ShowAdvertisement runs, because an empty list leaves
    /// index 0 out of range.
    /// </summary>
    public List<AdPair> adPairs = new List<AdPair>();



    #endregion

    #region Usefuls

    private ObjectPooler objectPooler;
    [HideInInspector]
    public Tweener tweener;

    public static Manage instance;
    public static bool start = false;
    public static int levelLength;
    /// <summary>
    /// Static, so it keeps counting across scene reloads even though each reload creates a new
    /// Manage.
    /// </summary>
    public static int adCount = 0;
    /// <summary>
    /// Set to the chosen custom ad's path, and read by the custom ad panel's play button.
    /// </summary>
    public static string url;
    /// <summary>
    /// Set by LevelUp and consumed by the next ShowAdvertisement, which then plays the monetization
    /// ad.
    /// </summary>
    public static bool isLevelUp;
    public static bool gameStarted;

    #endregion

    #region Levels/Slider

    [Header("Levels / Slider")]
    
    
    public int gemFrequency;
    private int gemPicker;

    [HideInInspector]
    public int picker; // get Random Material
    [HideInInspector]
    public int hoopChildCount; // Hoop children count
    public Slider sliderInstance; // slider instance
    public Text myLvlTxt; // My level text
    public Text nxtLvlTxt; // next level text


    public Text scoreText;
    public Text highScoreText;
    public Text coinText;

    public Text scoreLUText;
    public Text highScoreLUText;
    private int sliderVal;

    public GameObject gem;
    private int score;

    /// <summary>
    /// Counts helixes spawned this level, including the initial column, and is compared with
    /// levelLength.
    /// </summary>
    [HideInInspector]
    public int levelUpHoopGen; // hoop Generation for levelUp 

    #endregion

    #region GameObjects

    public GameObject cam;
    public GameObject ball;


    #endregion

    #region Vars

    /// <summary>
    /// The inspector value is the gap between helixes. Start moves it into yGap and then reuses
    /// this field as the running spawn offset.
    /// </summary>
    public float helixOffset;
    [HideInInspector]
    public bool levelUp;
    private Renderer rend;
    private bool even;
    private float yGap; // helixes gaps % ends

    #endregion

    // Use this for initialization
    void Awake()
    {
        // This runs before the singleton check, so a duplicate Manage also initializes analytics
        // before it is destroyed.
        GameAnalytics.Initialize();

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

    }

    void Start()
    {
        levelUpHoopGen = 0;
        showAdsStatic = showAds;




        levelUp = false;
        // Built once, paused and not auto-killed, so LevelUp and GameOver can replay the same
        // camera shake with Restart.
        tweener = Camera.main.transform.DOShakePosition(1f, 1f, 10, 90, false, true).SetAutoKill(false).Pause();

        picker = Random.Range(0, themes.Count);

        // This count is used for both disks and by HelixExplode, so those objects need at least
        // this many children.
        hoopChildCount = diskOdd.transform.childCount;
        ThemeSet();
        InitializePlayerInfo();
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "game");

        unityMonetization = adManager.GetComponent<UnityMonetization>();

        objectPooler = ObjectPooler.Instance;
        // start is static and survives a reload, so it is reset here to make Update build the new
        // level.
        start = false;
        // With a gap of 4, the first helix lands 4 below Manage, the next 8 below, and so on.
        yGap = helixOffset;
        helixOffset = 0;



    }
    void Update()
    {
        // Generation happens once, on the first Update, and the ball is enabled only after the
        // level exists.
        if (!start)
        {
            LevelGenerate();

            ball.SetActive(true);

            start = true;
        }

    }

    void LevelGenerate()
    {

        objectPooler.SpawnFromPool("FirstBalloon", Vector3.zero, Quaternion.identity);
        ball.transform.position = new Vector3(0, 2f, -2.3f);

        helixOffset -= yGap;

        // The column holds twice the size of the pool at index 1, so a size of 5 gives 10 helixes.
        // It starts with odd, because even begins false.
        for (int i = 0; i < ObjectPooler.Instance.pools[1].size * 2; i++)
        {
            if (even == true)
            {
                objectPooler.SpawnFromPool("EvenHelix", new Vector3(0f, transform.position.y + helixOffset, 0f), Quaternion.identity);

                helixOffset -= yGap;

                even = !even;
            }

            else if (even == false)  
            {
                objectPooler.SpawnFromPool("OddHelix", new Vector3(0f, transform.position.y + helixOffset, 0f), Quaternion.identity);

                helixOffset -= yGap;

                even = !even;
            }
            levelUpHoopGen++;
        }

    }

    public void SpawnNextPlatform()
    {
        // Once levelLength helixes exist, the level-up hoop goes at the current offset, and
        // neither the offset nor the counter changes in this branch.
        if (levelUpHoopGen >= levelLength)
        {
            objectPooler.SpawnFromPool("LevelUpHoop", new Vector3(0f, transform.position.y + helixOffset, 0f), Quaternion.identity);

        }

        else
        {

            if (even == true)
            {
                objectPooler.SpawnFromPool("EvenHelix", new Vector3(0f, transform.position.y + helixOffset, 0f), Quaternion.identity);

                helixOffset -= yGap;

                even = !even;
            }

            else if (even == false)
            {
                objectPooler.SpawnFromPool("OddHelix", new Vector3(0f, transform.position.y + helixOffset, 0f), Quaternion.identity);

                helixOffset -= yGap;

                even = !even;
            }
            levelUpHoopGen++;

            // Integer Random.Range excludes gemFrequency, so a gem needs a draw of 6 or more:
            // gemFrequency 10 gives a 4 in 10 chance, and 6 or less gives none.
            gemPicker = Random.Range(0, gemFrequency);
            // The offset has already dropped past the new helix, so the gem sits one unit below
            // the next free slot and, unlike the helixes, ignores Manage's own y.
            if (gemPicker > 5)
                SpawnGem(new Vector3(0f, helixOffset - 1f, 0f));
        }





    }

    void ThemeSet()
    {




        #region BackGround

        backGround.material = themes[picker].backGroundMat;
        cylinder.sharedMaterial = themes[picker].cylinderColorMat;
        levelUpCylinder.sharedMaterial = themes[picker].levelUpCylinderMat;

        #endregion


        #region Odd



        for (int i = 0; i < hoopChildCount; i++)
        {
            // Each fragment draws on its own: with difficulty 5, a result of 0 or 1 out of 0 to 4
            // makes about 2 in 5 fragments hazards, and a difficulty of 1 or 2 makes every
            // fragment a hazard.
            int changeMaterial = Random.Range(0, difficulty);

            if (changeMaterial == 0 || changeMaterial == 1)
            {
                rend = diskOdd.transform.GetChild(i).GetChild(0).GetComponent<Renderer>();
                rend.sharedMaterial = themes[picker].gameOverPlatformMat;

                // BallController reads the tag, not the material, to decide whether this fragment
                // breaks or kills.
                diskOdd.transform.GetChild(i).gameObject.tag = "GameOver";
            }
            else
            {
                rend = diskOdd.transform.GetChild(i).GetChild(0).GetComponent<Renderer>();
                rend.sharedMaterial = themes[picker].normalPlatformMat;
                diskOdd.transform.GetChild(i).gameObject.tag = "Normal";
            }
        }

        #endregion

        #region Even



        for (int i = 0; i < hoopChildCount; i++)
        {
            // The even disk gets its own draws, so the two disk layouts differ.
            int changeMaterial = Random.Range(0, difficulty);

            if (changeMaterial == 0 || changeMaterial == 1)
            {
                rend = diskEven.transform.GetChild(i).GetChild(0).GetComponent<Renderer>();
                rend.sharedMaterial = themes[picker].gameOverPlatformMat;

                diskEven.transform.GetChild(i).gameObject.tag = "GameOver";
            }
            else
            {
                rend = diskEven.transform.GetChild(i).GetChild(0).GetComponent<Renderer>();
                rend.sharedMaterial = themes[picker].normalPlatformMat;
                diskEven.transform.GetChild(i).gameObject.tag = "Normal";
            }

        }
        #endregion




    }



    #region Score And Current Manage Functions
    public void LevelUp()
    {
        tweener.Restart();

        // levelUp freezes CameraFollow, and isLevelUp is static so it survives the reload that
        // starts the next level.
        levelUp = true;

        isLevelUp = true;

        Vibration.Vibrate(50);

        AudioManager.instance.SoundLevelUp();

        ParticleManager.instance.InsConfettiPr(cam);

        // The level grows by 5 helixes only while the saved count is under 200, so a count that
        // starts at a multiple of 5 stops at 200.
        if (PlayerInfo.instance.totalHelixCount < 200)
        {
            PlayerInfo.instance.totalHelixCount += 5;
        }


        PlayerInfo.instance.level++;

        if (PlayerInfo.instance.score > PlayerInfo.instance.highScore)
        {
            PlayerInfo.instance.highScore = PlayerInfo.instance.score;
        }

        scoreLUText.text = "Score: " + PlayerInfo.instance.score.ToString();
        highScoreLUText.text = "High Score: " + PlayerInfo.instance.highScore.ToString();





        DoozyUI.UIManager.ShowUiElement(C.doozy_UIELevelUp, C.doozyDBName, true);
        DoozyUI.UIManager.HideUiElement(C.doozyUIEGame, C.doozyDBName);

        AnalyticsManager.instance.Game_End(PlayerInfo.instance.level.ToString());
        AnalyticsManager.instance.Game_End_Levels(PlayerInfo.instance.level.ToString());
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "game", PlayerInfo.instance.score);

        // Saving last stores the new level, helix count and high score together.
        PlayerInfo.instance.SavePlayer();
    }

    public void GameOver()
    {
        DoozyUI.UIManager.ShowUiElement(C.doozy_UIEGameOver, C.doozyDBName, true);
        DoozyUI.UIManager.HideUiElement(C.doozyUIEGame, C.doozyDBName);

        AnalyticsManager.instance.Game_End(PlayerInfo.instance.level.ToString());
        AnalyticsManager.instance.Game_End_Levels(PlayerInfo.instance.level.ToString());
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "game", PlayerInfo.instance.score);

        ParticleManager.instance.InsExplodePr(ball);
        AudioManager.instance.SoundGameOver();

        // PlayerInfo's score is cleared so the next run starts at zero, while the high score check
        // below still uses this run's total held in the score field.
        PlayerInfo.instance.score = 0;
        AddHighScore(score);
        PlayerInfo.instance.SavePlayer();

        Vibration.Vibrate(50);
        tweener.Restart();
    }


    public void AddScore(int newScoreValue)
    {
        // score is seeded from PlayerInfo at startup, so it carries over between levels until
        // GameOver clears PlayerInfo's copy.
        score += newScoreValue;
        PlayerInfo.instance.score = score;
        scoreText.text = score.ToString();


    }

    public void AddHighScore(int newHighScore)
    {
        // Works from the score field against the saved best, so the text ends up showing the
        // higher of the two.
        if (score > PlayerInfo.instance.highScore)
        {
            PlayerInfo.instance.highScore = score;
            highScoreText.text = "High Score: " + score.ToString();
        }
        else
        {
            highScoreText.text = "High Score: " + PlayerInfo.instance.highScore.ToString();
        }

    }
    #endregion

    #region Custom ADS
    /// <summary>
    /// Copied from showAds in each Start, and when false, ShowAdvertisement does nothing.
    /// </summary>
    public static bool showAdsStatic = true;

    

    public void ShowAdvertisement()
    {
        if (showAdsStatic)
        {

            adCount++;

            // A custom pair is chosen and loaded on every call, even when another kind of ad is
            // shown.
            int AdPicker = Random.Range(0, adPairs.Count);

            adCustom.transform.GetChild(0).GetComponent<Image>().sprite = adPairs[AdPicker].adImage;
            url = adPairs[AdPicker].adPath;


            // A level-up always gets the monetization ad, and adCount has still been advanced
            // above.
            if (isLevelUp)
            {
                unityMonetization.ShowAd();
                isLevelUp = false;
            }
            else
            {
                // Otherwise calls cycle in fives: counts 1 and 2 open the custom panel, 3 and 4 an
                // interstitial, and 5 the monetization ad, which also resets the count.
                if (adCount >= 5)
                {
                    adCount = 0;
                    unityMonetization.ShowAd();
                }
                else if (adCount == 3 || adCount == 4)
                {
                    AdManager.instance.ShowInterstitialAd();
                    Debug.Log("admob interstitial Ad");

                }
                else
                {
                    adCustom.SetActive(true);
                }

            }
        }


    }
    #endregion

    public void SpawnGem(Vector3 vec)
    {
        objectPooler.SpawnFromPool("Gem", vec, Quaternion.identity);
    }

    /// <summary>
    /// Loads saved progress into the UI. levelLength caps the level and becomes the slider's
    /// maximum, which BallController raises by one per normal fragment broken.
    /// </summary>
    void InitializePlayerInfo()
    {
        score = PlayerInfo.instance.score;

        levelLength = PlayerInfo.instance.totalHelixCount;

        myLvlTxt.text = PlayerInfo.instance.level.ToString();
        nxtLvlTxt.text = (PlayerInfo.instance.level + 1).ToString();

        scoreText.text = PlayerInfo.instance.score.ToString();
        highScoreText.text = PlayerInfo.instance.highScore.ToString();
        coinText.text = PlayerInfo.instance.coins.ToString();

        sliderVal = 0;
        sliderInstance.maxValue = levelLength;

    }
}

/*
 * Handles menus and scene flow through static flags that outlive scene reloads. Restart and
 * Continue set gameStarted and gameAgain, so the fresh scene's Start skips the main menu, shows
 * gameplay and asks Manage for an ad. GoToMain clears both flags to return to the menu.
 * gameStarted also decides whether BallController accepts taps. Sound state comes from PlayerInfo
 * at startup and is flipped by SoundToggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static bool soundSet = true;

    /// <summary>
    /// gameAgain chooses in Start between the main-menu path and the direct-play path.
    /// </summary>
    [HideInInspector]
    public static bool gameStarted, gameAgain;
    public static bool characterSelected;

    public static UIManager instance;


    //Start Game Objects & UI Elements
    public GameObject mainMenu;
    public Image imgMoreGames;
    public Sprite iOSBtnImg;
    public Sprite androidBtnImg;
    public Image imgSound;
    public Sprite soundOn;
    public Sprite soundOff;


    public Text shopTxt;

    void Awake()
    {

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        
        // The more-games button always gets the Android sprite here.
        imgMoreGames.sprite = androidBtnImg;
    }

    void Start()
    {
        if (gameAgain == false)
        {
            mainMenu.SetActive(true);
            DoozyUI.UIManager.ShowUiElement(C.doozyUIEMain, C.doozyDBName, true);
            DoozyUI.UIManager.HideUiElement(C.doozyUIEGame, C.doozyDBName);
        }
        else
        {
            mainMenu.SetActive(false);
            DoozyUI.UIManager.HideUiElement(C.doozyUIEMain, C.doozyDBName);
            DoozyUI.UIManager.ShowUiElement(C.doozyUIEGame, C.doozyDBName, true);

            // Every replay or continue shows an ad before play, through Manage's rotation.
            Manage.instance.ShowAdvertisement();
        }

        #region Sound

        if (PlayerInfo.instance.playSound)
        {
            imgSound.sprite = soundOn;
            AudioManager.instance.PlaySounds();
        }
        else
        {
            imgSound.sprite = soundOff;
            AudioManager.instance.MuteSounds();
        }

        #endregion
    }

    #region Button Functions

    public void PlayPressed()
    {
       
        DoozyUI.UIManager.HideUiElement(C.doozyUIEMain, C.doozyDBName);
        DoozyUI.UIManager.ShowUiElement(C.doozyUIEGame, C.doozyDBName, true);

        // From here, BallController starts accepting taps.
        gameStarted = true;


        AnalyticsManager.instance.Game_Start();
    }

   

    

    public void SoundToggle()
    {
        // The current state is read from the sprite's name, so only a sprite named sound counts as
        // on.
        if (imgSound.sprite.name == "sound")
        {
            imgSound.sprite = soundOff;
            AudioManager.instance.MuteSounds();
            // Only PlayerInfo's flag changes here, and nothing is saved.
            PlayerInfo.instance.playSound = false;
        }
        else{
            imgSound.sprite = soundOn;
            AudioManager.instance.PlaySounds();
            PlayerInfo.instance.playSound = true;
        }
    }

    public void ShopPressed()
    {

        shopTxt.gameObject.SetActive(true);
        // Playing from normalized time 0 restarts the pop-up on every press.
        shopTxt.GetComponent<Animator>().Play("PopUp&Fade", 0, 0);
    }

    public void Restart()
    {
        AnalyticsManager.instance.Game_Start();

        // LoadScene completes on the next frame, so the flags set below are in place when the new
        // scene's Start runs.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Resources.UnloadUnusedAssets();


        gameStarted = true;
        gameAgain = true;
    }

    public void GoToMain()
    {

        gameStarted = false;
        // With both flags cleared, the reloaded scene shows the main menu and the ball ignores
        // taps.
        gameAgain = false;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Resources.UnloadUnusedAssets();
    }
    public void Continue()
    {


        AnalyticsManager.instance.Game_Start();

        UIManager.gameStarted = true;
        gameAgain = true;


        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Resources.UnloadUnusedAssets();
    }

    public void Rate()
    {

        // Also marks the game started, which lets taps through in BallController.
        UIManager.gameStarted = true;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.android.game");
    }

    public void MoreGames()
    {

        UIManager.gameStarted = true;
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }



    #endregion
}

using UnityEngine;

/// <summary>
/// The player's saved record. The first instance survives scene reloads; a later duplicate destroys
/// itself.
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo instance;

    public int level;
    public int score;
    public int highScore;
    public int coins;
    public int totalHelixCount;
    public bool playSound;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadPlayer();
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A new player starts at level 1 with a level of 10 helixes and sound on.
    /// </summary>
    void LoadPlayer()
    {
        level = PlayerPrefs.GetInt("level", 1);
        score = PlayerPrefs.GetInt("score", 0);
        highScore = PlayerPrefs.GetInt("highScore", 0);
        coins = PlayerPrefs.GetInt("coins", 0);
        totalHelixCount = PlayerPrefs.GetInt("totalHelixCount", 10);
        playSound = PlayerPrefs.GetInt("playSound", 1) == 1;
    }

    public void SavePlayer()
    {
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("highScore", highScore);
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("totalHelixCount", totalHelixCount);
        PlayerPrefs.SetInt("playSound", playSound ? 1 : 0);
        PlayerPrefs.Save();
    }
}

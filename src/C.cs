using UnityEngine;

/// <summary>
/// Holds the DoozyUI database name and element names that Manage and UIManager pass when showing
/// and hiding screens.
/// </summary>
public class C
{
    #region DoozyUI Doozy UI Element & Data Base global names

    public static string doozyDBName = "HoopUI";

    public static string doozyUIEMain = "MainMenu";
    public static string doozyUIEGame = "GamePlay";

    public static string doozy_UIEGameOver = "GameOver";
    public static string doozy_UIELevelUp = "LevelUp";


    #endregion
}

using UnityEngine;

/// <summary>
/// One colour set for the scene; Manage picks one per scene load.
/// </summary>
[System.Serializable]
public class Theme
{
    public Material normalPlatformMat;
    public Material gameOverPlatformMat;
    public Material backGroundMat;
    public Material cylinderColorMat;
    public Material levelUpCylinderMat;
}

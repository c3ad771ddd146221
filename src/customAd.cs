using UnityEngine;

public class customAd : MonoBehaviour
{
    public GameObject ad;

    public void closbtnController()
    {
        ad.SetActive(false);
    }

    /// <summary>
    /// Opens the link of the ad most recently chosen by Manage.ShowAdvertisement.
    /// </summary>
    public void playBtnHandler()
    {
        // open the app activity in play store
        Application.OpenURL(Manage.url);
    }

}

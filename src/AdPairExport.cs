/*
 * Fills a custom ad panel with a random sprite-and-link pair, or plays a Unity Monetization ad.
 * ShowAdvertisement counts calls in a static counter shared by every instance. Calls one and two
 * show a custom pair, and the third call resets the count and plays the monetization ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AdPair
{
    public string tag;
    public string adPath;
    public Sprite adImage;

}

[System.Serializable]
public class AdPairClass
{

    public string tag;
    public string adPath;
    public Sprite adImage;
}

public class AdPairExport : MonoBehaviour
{
    #region Ad

    [Header("Ads")]
    public GameObject adManager;
    public GameObject adCustom;
    UnityMonetization unityMonetization;
    public static int adCount = 0;
    public static string url;

    public List<AdPair> adPairs = new List<AdPair>();



    #endregion

    // Use this for initialization
    void Start()
    {

        unityMonetization = adManager.GetComponent<UnityMonetization>();


    }


    #region Custom ADS

    public void ShowAdvertisement()
    {


        adCount++;
        if (adCount >= 3)
        {
            adCount = 0;
            unityMonetization.ShowAd();
        }
        else
        {


            // adPairs must hold at least one entry, because with an empty list the index 0 is out
            // of range.
            int AdPicker = Random.Range(0, adPairs.Count);

            adCustom.transform.GetChild(0).GetComponent<Image>().sprite = adPairs[AdPicker].adImage;
            url = adPairs[AdPicker].adPath;


            adCustom.SetActive(true);
        }
    }
    #endregion



}

/*
 * Forwards a button's request for a rewarded diamond ad to InfoClass. The button object is passed
 * along so the ad script can hide it once the ad is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class DiamondVideoScript : MonoBehaviour
{
    public void showDiamondAd(GameObject sender)
    {
        InfoClass.showDiamondAd(sender); 
    }
}

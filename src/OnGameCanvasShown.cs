/*
 * Each enable first tries an interstitial and then starts the one-time ad timer, so on the first
 * enable the interstitial is still blocked.
 */
using UnityEngine;

public class OnGameCanvasShown : MonoBehaviour
{
    void OnEnable()
    {
        InfoClass.showInterstitial();
        InfoClass.startAdTimer();
    }
}

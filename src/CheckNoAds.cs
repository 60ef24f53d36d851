/*
 * Removes its own GameObject at start whenever the saved "no_ads" flag equals 1.
 */
using UnityEngine;

public class CheckNoAds : MonoBehaviour
{
    private void Start()
    {
        if (PlayerPrefs.GetInt("no_ads") == 1)
        {
            Destroy(gameObject);
        }
    }
}

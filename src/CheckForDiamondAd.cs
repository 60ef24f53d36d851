using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Removes the diamond-ad button at start when no rewarded ad is ready to show.
/// </summary>
public class CheckForDiamondAd : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (!InfoClass.diamondAdIsLoaded())
        {
            Destroy(gameObject);
        }
    }
}

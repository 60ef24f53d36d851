/*
 * Hides the banner while this object is enabled and shows it again once the object is disabled.
 */
using UnityEngine;

public class OnShopBannerController : MonoBehaviour
{
    private void OnEnable()
    {
        InfoClass.hideBanner();
    }

    private void OnDisable()
    {
        InfoClass.showBanner();
    }
}

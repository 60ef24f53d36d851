/*
 * Preview and purchase panel for skins. previewSkin shows the chosen skin's image and price and
 * picks the diamond currency. buySkin spends the saved diamonds, records the unlock under "Skin"
 * plus the index, and refreshes the diamond counters and that skin's lock. It then reports
 * achievements based on a skin count that combines level thresholds with the skins bought.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkinPreview : MonoBehaviour
{
    public Sprite[] images;
    public SkinUnlocking[] locks;
    public Image previewWindow;
    public GameObject button;
    public GameObject redDiamonds;
    public GameObject blueDiamonds;
    public TextMeshProUGUI priceText;
    public GameObject notEnough;
    public Diamonds diamondText;
    private int colorIndex;
    private int priceInDiamonds;
    private string currency;
    private bool isRed;
    private int level;
    private int levelSkins;
    private int unlockedSkins;

    private void Start()
    {
        // The max level is read once here, so level changes made while this panel exists are not
        // seen by buySkin.
        level = InfoClass.getMaxLevel();
    }

    public void previewSkin(int colorIndex)
    {
        gameObject.SetActive(true);
        this.colorIndex = colorIndex;
        previewWindow.sprite = images[colorIndex];
        button.SetActive(true);
        // Indices 1, 5 and 11 hide the buy button. For those indices and any index without a case
        // (0 and 2), priceInDiamonds and isRed keep whatever the previous preview set.
        switch (colorIndex)
        {
            case 1:
            case 5:
            case 11:
                button.SetActive(false);
                break;
            // Red prices are 300, 600 and 1200. Blue prices are 90, 150, 300 and 300.
            case 6:
                priceInDiamonds = 300;
                isRed = true;
                break;
            case 3:
                priceInDiamonds = 600;
                isRed = true;
                break;
            case 10:
                priceInDiamonds = 1200;
                isRed = true;
                break;
            case 4:
                priceInDiamonds = 90;
                isRed = false;
                break;
            case 7:
                priceInDiamonds = 150;
                isRed = false;
                break;
            case 8:
                priceInDiamonds = 300;
                isRed = false;
                break;
            case 9:
                priceInDiamonds = 300;
                isRed = false;
                break;
        }
        redDiamonds.SetActive(isRed);
        blueDiamonds.SetActive(!isRed);
        // The currency name doubles as the PlayerPrefs key that holds the balance.
        currency = isRed ? "redDiamonds" : "blueDiamonds";
        priceText.SetText("" + priceInDiamonds);
    }
    
    public void buySkin()
    {
        int diamonds = PlayerPrefs.GetInt(currency);
        // With a blue price of 150 and 200 saved, the balance becomes 50. A price equal to the
        // balance is accepted and leaves 0.
        if (priceInDiamonds <= diamonds)
        {
            PlayerPrefs.SetInt("Skin" + colorIndex, 1);
            PlayerPrefs.SetInt(currency, diamonds - priceInDiamonds);
            gameObject.SetActive(false);
            diamondText.OneMoreStart();
            // locks must hold the SkinUnlocking for each skin at the same index as the skin, so
            // the right lock re-checks and hides itself.
            locks[colorIndex].OneMoreStart();
            PlayerPrefs.SetInt("unlockedSkins", PlayerPrefs.GetInt("unlockedSkins") + 1);
            // Level thresholds count as extra skins: 30 or more gives 1, 90 gives 2, 150 gives 3.
            // For example, level 95 gives 2.
            if (level >= 150)
            {
                levelSkins = 3;
            }
            else if (level >= 90)
            {
                levelSkins = 2;
            }
            else if (level >= 30)
            {
                levelSkins = 1;
            }
            else
            {
                levelSkins = 0;
            }
            unlockedSkins = PlayerPrefs.GetInt("unlockedSkins");
            // With level 95 (2) and 3 purchases, the total is 5 and the lower achievement is
            // reported. A total of 10 or more reports only the higher one, and HEDONIST is
            // reported on every purchase.
            if (levelSkins + unlockedSkins >= 10)
            {
                InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_UNSTOPPABLE");
            }
            else if (levelSkins + unlockedSkins >= 5)
            {
                InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_IMPOSSIBLE_TO_BEAT");
            }
            InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_HEDONIST");
            return;
        }
        // The balance is left unchanged, and the panel stays open with the warning shown.
        notEnough.SetActive(true);
    }
}

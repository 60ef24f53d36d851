/*
 * Applies the selected skin to the whole game. The skin index comes from the "currentSkin"
 * preference and picks a row of hex colours for the UI tint, plus the same slot in every texture,
 * background, tree sprite and marker array. Start does the full application, and ChangeSkin saves
 * a new index and then calls Start again. Shadow variants reuse a colour with its alpha lowered.
 * Because Color is a struct, each assignment copies the value current at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ColorManager : MonoBehaviour
{
    public Image buttonBigResume;
    public Image buttonBigReturn;
    public Image buttonBigContinue;
    public Image buttonBigPlay;
    public Image buttonBigRestart;
    public Image buttonMediumDiamonds;
    public Image buttonSmallPlay;
    public Image buttonSmallPause;
    public Image buttonSmallShop;
    public Image levelForm;
    public Image levelFormShadow;
    public Image levelColor;
    public Image levelColorShadow;
    public Image buttonYes;
    public Image timer;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI scoreTextShadow;
    public SoundButton soundButton;
    public TextMeshProUGUI touchToStartText;
    public Image swipingHand;
    private Color colorLight;
    private Color colorDark;
    private Color colorBally;
    private int colorIndex;
    /// <summary>
    /// Each row is one skin. Column 0 is the light tint, column 1 the dark tint, and column 2 the
    /// colour of the bally text. There are 12 rows, so valid indices are 0 to 11, and the parallel
    /// arrays need at least that many entries.
    /// </summary>
    private string[,] colors = new string[,]
     {
        { "#ed39a3", "#456cff", "#456cff" },
        { "#89df3c", "#6a3cb7", "#ffffff" },
        { "#d2561b", "#6e4a30", "#ffffff" },
        { "#f3611c", "#8f5e39", "#ffffff" },
        { "#009cff", "#163d6e", "#ffffff" },
        { "#0e9ecd", "#4b8a3d", "#ffffff" },
        { "#ffd57c", "#8e2c4c", "#ffffff" },
        { "#ff2a00", "#e98f45", "#ffffff" },
        { "#ff5d96", "#1b666f", "#ffffff" },
        { "#0a72ff", "#1b9889", "#ffffff" },
        { "#e1184c", "#3684b4", "#ffffff" },
        { "#ff4800", "#485ed5", "#ffffff" }
     };
    public Material playerMaterial;
    public Material obstacleMaterial;
    public Material groundMaterial;
    public Texture[] playerTextures;
    public Texture[] obstacleTextures;
    public Texture[] groundTextures;
    public GameObject[] backgrounds;
    public LineRenderer line;
    public SpriteRenderer[] trees;
    public Sprite[] treeSprites;
    public GameObject[] chosens;
    public TextMeshProUGUI ballyText;
    public TextMeshProUGUI ballyShadow;
    /// <summary>
    /// Picking the skin already in use does nothing. Otherwise the old index's "chosen" marker is
    /// hidden before the new index is saved, because Start only activates the new marker and never
    /// clears the old one.
    /// </summary>
    public void ChangeSkin(int newColorIndex)
    {
        if (newColorIndex != colorIndex)
        {
            InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_EGOCENTRIC");
            chosens[colorIndex].SetActive(false);
            PlayerPrefs.SetInt("currentSkin", newColorIndex);
            Start();
        }
    }
    void Start()
    {
        // A missing preference defaults to skin 0 and is written, so the read below always finds a
        // value.
        if (!PlayerPrefs.HasKey("currentSkin"))
        {
            PlayerPrefs.SetInt("currentSkin", 0);
        }
        colorIndex = PlayerPrefs.GetInt("currentSkin");
        soundButton.setColorIndex(colorIndex);
        chosens[colorIndex].SetActive(true);
        // The bool results of TryParseHtmlString are not checked, so a malformed entry leaves that
        // colour at whatever the parse produces.
        ColorUtility.TryParseHtmlString(colors[colorIndex, 0], out colorLight);
        ColorUtility.TryParseHtmlString(colors[colorIndex, 1], out colorDark);
        ColorUtility.TryParseHtmlString(colors[colorIndex, 2], out colorBally);

        ballyText.color = colorBally;
        // The bally colour is only used for these two labels, so its alpha is not restored
        // afterwards.
        colorBally.a = 0.46f;
        ballyShadow.color = colorBally;

        buttonBigResume.color = colorLight;
        buttonBigReturn.color = colorDark;
        buttonSmallPlay.color = colorLight;
        buttonSmallPause.color = colorDark;
        buttonBigContinue.color = colorLight;
        buttonBigPlay.color = colorDark;
        buttonBigRestart.color = colorDark;
        buttonMediumDiamonds.color = colorLight;
        buttonSmallShop.color = colorLight;
        buttonYes.color = colorLight;
        timer.color = colorDark;
        levelForm.color = colorDark;
        // The alpha is lowered just long enough to tint the shadow and is then set back to 1, so
        // later assignments of colorDark stay opaque.
        colorDark.a = 0.46f;
        levelFormShadow.color = colorDark;
        colorDark.a = 1;
        levelColor.color = colorLight;
        scoreText.color = colorLight;
        // Same pattern for the light tint: 0.46 alpha for the level and score shadows, then back
        // to full opacity.
        colorLight.a = 0.46f;
        levelColorShadow.color = colorLight;
        scoreTextShadow.color = colorLight;
        colorLight.a = 1;
        touchToStartText.color = colorDark;
        swipingHand.color = colorDark;
        
        
        // These are shared material assets, so changing mainTexture affects every renderer that
        // uses them.
        playerMaterial.mainTexture = playerTextures[colorIndex];
        obstacleMaterial.mainTexture = obstacleTextures[colorIndex];
        groundMaterial.mainTexture = groundTextures[colorIndex];

        // The line fades from half-transparent light tint at its start to fully transparent at its
        // end, and the alpha is then restored to 1.
        colorLight.a = 0.50f;
        line.startColor = colorLight;
        colorLight.a = 0.0f;
        line.endColor = colorLight;
        colorLight.a = 1;

        // Every background is switched off first so that only the current skin's background
        // remains active, whatever was active before.
        foreach (GameObject background in backgrounds)
        {
            background.SetActive(false);
        }
        backgrounds[colorIndex].SetActive(true);
        foreach (SpriteRenderer tree in trees)
        {
            tree.sprite = treeSprites[colorIndex];
        }
    }
}

using UnityEngine;
using TMPro;

/// <summary>
/// Shows both diamond balances; a missing key reads as 0.
/// </summary>
public class Diamonds : MonoBehaviour
{
    public GameObject blue, red;
    // Start is called before the first frame update
    void Start()
    { 
        blue.GetComponent<TextMeshProUGUI>().SetText("" + PlayerPrefs.GetInt("blueDiamonds"));
        red.GetComponent<TextMeshProUGUI>().SetText("" + PlayerPrefs.GetInt("redDiamonds"));
    }
    /// <summary>
    /// Call after changing a balance to refresh the text.
    /// </summary>
    public void OneMoreStart()
    {
        Start();
    }
}

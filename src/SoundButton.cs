/*
 * Music on/off button stored in PlayerPrefs under "Music", with 1 for on. Start loads the value,
 * plays the matching animator state and shows the matching icon, and it runs again on every
 * enable. ChangeStatus flips, saves and fires triggers. The on-state names end in the skin index
 * that ColorManager supplies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SoundButton : MonoBehaviour
{
    public GameObject soundOn;
    public GameObject soundOff;
    private Animator bg;
    private bool status;
    /// <summary>
    /// The index set by ColorManager only takes effect the next time Start or ChangeStatus runs.
    /// </summary>
    private int colorIndex;
    public void setColorIndex(int newColorIndex)
    {
        this.colorIndex = newColorIndex;
    }

    void Start()
    {
        bg = GetComponent<Animator>();

        // A missing key counts as on and 1 is saved, matching the default used for other toggles.
        if (PlayerPrefs.HasKey("Music"))
        {
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                status = true;
            }
            else
            {
                status = false;
            }
        }
        else
        {
            status = true;
            PlayerPrefs.SetInt("Music", 1);
        }
        // With skin index 3 the state played is "SoundOn3". Off always plays "SoundOff", whatever
        // the skin.
        bg.Play(status ? "SoundOn" + colorIndex : "SoundOff");
        soundOn.SetActive(status);
        soundOff.SetActive(!status);
    }
    void OnEnable()
    {
        Start();
    }
    public void ChangeStatus()
    {
        status = !status;
        PlayerPrefs.SetInt("Music", status ? 1 : 0);

        // Turning off fires a "Disabled" trigger, while Start plays the "SoundOff" state directly.
        bg.SetTrigger(status ? "SoundOn" + colorIndex : "Disabled");
        soundOn.SetActive(status);
        soundOff.SetActive(!status);
    }
}

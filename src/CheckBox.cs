/*
 * Toggles a boolean setting stored in PlayerPrefs under the inspector-set key, where 1 means on
 * and 0 means off. Start loads the saved value and snaps both animators straight to the matching
 * state, and it runs again on every enable so the display follows the stored value. ChangeStatus
 * flips the value, saves it and fires the transition triggers instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class CheckBox : MonoBehaviour
{
    public Animator slider;
    public string key;
    private Animator bg;
    private bool status;

    // Start is called before the first frame update
    void Start()
    {
        bg = GetComponent<Animator>();

        if (PlayerPrefs.HasKey(key))
        {
            if (PlayerPrefs.GetInt(key) == 1)
            {
                status = true;
            } else
            {
                status = false;
            }
        } else
        {
            // A key that was never saved counts as on, and 1 is written so that later reads agree.
            status = true;
            PlayerPrefs.SetInt(key, 1);
        }
        bg.Play(status ? "CheckBoxOn" : "CheckBoxOff");
        slider.Play(status ? "SliderOn" : "SliderOff");
    }
    void OnEnable()
    {
        Start();
    }
    public void ChangeStatus()
    {
        status = !status;
        PlayerPrefs.SetInt(key, status ? 1 : 0);
        
        bg.SetTrigger(status ? "Enabled" : "Disabled");
        slider.SetTrigger(status ? "Enabled" : "Disabled");
        // Only switching the "Destruct" setting off reports an achievement. Switching it on
        // reports nothing.
        if (key.Equals("Destruct") && !status)
        {
            InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_UNTOUCHABLE");
        }
    }
}

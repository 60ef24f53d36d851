/*
 * Lock overlay for one skin. It hides itself when the skin is unlocked and stays visible
 * otherwise. A level-gated lock compares the saved max level with its level field, and any other
 * lock checks the purchase flag "Skin" plus its index. OneMoreStart re-runs the check after a
 * purchase.
 */
using UnityEngine;

public class SkinUnlocking : MonoBehaviour
{
    public int colorIndex;
    public bool checkLevel;
    public int level;
    void Start()
    {
        if (checkLevel)
        {
            // The comparison is inclusive: a lock set to level 30 hides once the max level reaches
            // exactly 30.
            if (InfoClass.getMaxLevel() >= level)
            {
                gameObject.SetActive(false);
            } else
            {
                gameObject.SetActive(true);
            }

        }
        else if (PlayerPrefs.HasKey("Skin" + colorIndex) && PlayerPrefs.GetInt("Skin" + colorIndex) == 1)
        {
            gameObject.SetActive(false);
        } else
        {
            gameObject.SetActive(true);
        }
    }

    public void OneMoreStart()
    {
        Start();
    }
}

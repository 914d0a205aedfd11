/*
 * Loads a world scene through the Loading screen when the player's XP from Score meets that
 * world's threshold, and hides each world's lock image once it is met. World ids 6, 7 and 8 need
 * 5, 10 and 15, the same thresholds Update uses for lock images 0, 1 and 2.
 */
using UnityEngine;

public class LoadWorld : MonoBehaviour {
    private bool locked;

    public MenuManager menuManager;

    public GameObject[] lockImages;

    /// <summary>
    /// Id 5 always loads; below a threshold the menu popup is shown and nothing loads.
    /// </summary>
    public void LoadWorldId(int id)
    {
        switch(id)
        {
            case 5:
            
                LoadingScreen.levelIndex = id;
                Application.LoadLevel("Loading");
                break;
            case 6:
                if (Score.GetXP() < 5)
                {
                    FindObjectOfType<MenuManager>().AddPopupMessage("You need to reach level 5 to unlock that world.", 3f);
                }
                else
                {
                    LoadingScreen.levelIndex = id;
                    Application.LoadLevel("Loading");
                }
                break;
             
            case 7:
                if (Score.GetXP() < 10)
                {
                    FindObjectOfType<MenuManager>().AddPopupMessage("You need to reach level 10 to unlock that world.", 3f);
                }
                else
                {
                    LoadingScreen.levelIndex = id;
                    Application.LoadLevel("Loading");
                }
                break;
            
            case 8:
                if (Score.GetXP() < 15)
                {
                    FindObjectOfType<MenuManager>().AddPopupMessage("You need to reach level 15 to unlock that world.", 3f);
                }
                else
                {
                    LoadingScreen.levelIndex = id;
                    Application.LoadLevel("Loading");
                }
                break;

            // Any other id falls back to world 5.
            default:
                id = 5;
                LoadingScreen.levelIndex = id;
                Application.LoadLevel("Loading");
                break;
        }
    }

    /// <summary>
    /// Each frame hides a lock image once its threshold is met; images are never shown again here,
    /// and the array needs at least three entries.
    /// </summary>
    void Update()
    {
        if(Score.GetXP() >= 5)
        {
            if (lockImages[0].activeSelf == true)
                lockImages[0].SetActive(false);
        }

        if (Score.GetXP() >= 10)
        {
            if (lockImages[1].activeSelf == true)
                lockImages[1].SetActive(false);
        }

        if (Score.GetXP() >= 15)
        {
            if (lockImages[2].activeSelf == true)
                lockImages[2].SetActive(false);
        }
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The menu scene's manager. It holds the level and bus chosen for the gameplay scene, opens level 1
/// for a new player, and carries "Next" from the gameplay scene on to the following level.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
    public static int LevelSelected;
    public static int BusIndex;

    void Awake()
    {
        if (PlayerPrefs.GetInt("LevelsUnlocked") == 0)
        {
            PlayerPrefs.SetInt("LevelsUnlocked", 1);
        }
    }

    void Start()
    {
        if (GameManager.isnext)
        {
            LevelSelected++;
            SceneManager.LoadScene(2);
        }
    }
}

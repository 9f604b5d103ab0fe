/*
 * Swaps a level button's sprite to Locked when LevelNumber is above the saved LevelsUnlocked count
 * (0 when nothing is saved), e.g. with 4 unlocked, button 5 shows locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Levels : MonoBehaviour
{
    public int LevelNumber;
  
    public Sprite Locked;
  
  
    // Use this for initialization
    void Start()
    {

      if(PlayerPrefs.GetInt ("LevelsUnlocked") < LevelNumber)
        {
            gameObject.GetComponent<Image>().sprite = Locked;
        }
 
	}
}

/*
 * Runs one play session. Awake reads saved settings, turns on the chosen player and model pair,
 * and for whichever of a, b or c is active shows a level layout and places the matching vehicle
 * (rcc, rcc1 or rcc2) at that layout's spawn point and rotation. Update then keeps volume in sync,
 * counts down in timed mode, toggles pause on Escape, and reacts to the static gamewin and
 * gameover flags that other scripts set. Win, lose and pause each show a panel, can show
 * interstitial ads, and nearly freeze time. A timeout first offers a rewarded video for 15 more
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using admob;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour, videoAdResponse
{
    /// <summary>
    /// Spawn points, Euler rotations and Levels are indexed in parallel. All three need the same
    /// layout order and enough entries for the indices Awake uses, which is at least 10 for levels
    /// 1 to 10.
    /// </summary>
    [SerializeField]
    private Transform[] points;
    [SerializeField]
    private Vector3[] rotation;
    [SerializeField]
    private Transform rcc;
    [SerializeField]
    private Transform rcc1;
    [SerializeField]
    private Transform rcc2;
    /// <summary>
    /// Indexes used: 0 pause, 1 win, 2 lose, 3 the panel shown during play, 4 the extra-time video
    /// offer.
    /// </summary>
    [SerializeField]
   
    private GameObject[] panels;
    /// <summary>
    /// Statics outlive scene loads, so Awake clears them on each load.
    /// </summary>
    public static bool gameover;
    private bool ispause;
    public static bool isnext;
    [SerializeField]
    private Text _timer;
    [SerializeField]

    private MeshRenderer carrender;
    [SerializeField]
    private Material[] mat;
    [SerializeField]
    AudioClip click;
    AudioSource audioSource;
    [SerializeField]
    GameObject[] Levels;
    [SerializeField]
    GameObject level21;
    int random;
    public GameObject player1;
    public GameObject player2;
    public GameObject player3;
    public GameObject m1;
    public GameObject m2;
    public GameObject m3;
    public GameObject a;
    public GameObject b;
    public GameObject c;
    public GameObject cam1;
    public GameObject cam2;
    public GameObject cam3;
    /// <summary>
    /// Seconds allowed in timed mode; only levels 11 to 20 replace the default of 100.
    /// </summary>
    int _targetTimeCount = 100;
    public static bool gamewin = false;

    Coroutine lastRoutine;
    /// <summary>
    /// True once the offer has been used or declined, which keeps it from showing again.
    /// </summary>
    bool watchvideo;
    // Use this for initialization
    void Awake()
    {
        watchvideo = false;
        // Any saved value other than 0 or 1 leaves the volume as set in the scene.
        if(PlayerPrefs.GetInt("soundenable") == 1)
        {
            GetComponent < AudioSource >().volume = 1f;
        }else if (PlayerPrefs.GetInt("soundenable") == 0)
        {
            GetComponent<AudioSource>().volume = 0f;
        }

        // A saved bus choice of 0, 1 or 2 turns on one player and its model; any other value turns
        // on none.
        if (PlayerPrefs.GetInt("playerbus") == 0)
        {
            player1.SetActive(true);
            m1.SetActive(true);
        }
 
        if (PlayerPrefs.GetInt("playerbus") == 1)
        {
            player2.SetActive(true);
            m2.SetActive(true);
        }

        if (PlayerPrefs.GetInt("playerbus") == 2)
        {
            player3.SetActive(true);
            m3.SetActive(true);
        }

        Time.timeScale = 1;
        // Drawn on every load but read only for levels above 20; the range covers every layout
        // index.
        random = UnityEngine.Random.Range(0, Levels.Length);
        // BusIndex must be a valid index into mat.
        carrender.material = mat[MainMenuManager.BusIndex];
        audioSource = GetComponent<AudioSource>();
        // Mode 3 is the timed mode. The timer's parent is shown here, and Update runs timeManager
        // only in this mode.
        if (PlayerPrefs.GetInt("Mode")==3)
        {

            _timer.gameObject.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            _timer.gameObject.transform.parent.gameObject.SetActive(false);
        }

        Time.timeScale = 1;

        isnext = false;
        gamewin = false;
        gameover = false;
        // The three selectors run independently. If more than one is active, each block runs and
        // the time limit of the last active one stands.
        if (a.activeInHierarchy == true)
        {
            if (MainMenuManager.LevelSelected <= 10)
            {
              
                    // Level numbers start at 1, so level 1 uses index 0.
                    Levels[MainMenuManager.LevelSelected - 1].SetActive(true);
            
               
                    rcc.position = points[MainMenuManager.LevelSelected - 1].transform.position;
              
           
            
               
                    rcc.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 1]);
                   
          
            }
            else if (MainMenuManager.LevelSelected > 10 && MainMenuManager.LevelSelected <= 20)
            {
                // Time limits for the same level differ between the three vehicles.
                if (MainMenuManager.LevelSelected == 11)
                {
                    _targetTimeCount = 50;
                    
                }
                else if(MainMenuManager.LevelSelected == 12)
                {
                    _targetTimeCount = 47;
                }
                else if (MainMenuManager.LevelSelected == 13)
                {
                    _targetTimeCount = 45;
                }
                else if (MainMenuManager.LevelSelected == 14)
                {
                    _targetTimeCount = 51;
                }
                else if (MainMenuManager.LevelSelected == 15)
                {
                    _targetTimeCount = 49;
                }
                else if (MainMenuManager.LevelSelected == 16)
                {
                    _targetTimeCount = 45;
                }
                else if (MainMenuManager.LevelSelected == 17)
                {
                    _targetTimeCount = 48;
                }
                else if (MainMenuManager.LevelSelected == 18)
                {
                    _targetTimeCount = 58;
                }
                else if (MainMenuManager.LevelSelected == 19)
                {
                    _targetTimeCount = 44;
                }
                else if (MainMenuManager.LevelSelected == 20)
                {
                    _targetTimeCount = 65;
                }
              
                    // Levels 11 to 20 reuse the first ten layouts: level 14 uses index 3, the same
                    // as level 4.
                    Levels[MainMenuManager.LevelSelected - 11].SetActive(true);
            
                    rcc.position = points[MainMenuManager.LevelSelected - 11].transform.position;
            
               
                    rcc.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 11]);
              
            }
            else if (MainMenuManager.LevelSelected > 20)
            {

                    Levels[random].SetActive(true);
               
                    // Levels above 20 get a random layout, and the bus spawns at that layout's
                    // point and rotation.
                    rcc.position = points[random].transform.position;
              
             
               
                    rcc.rotation = Quaternion.Euler(rotation[random]);
                
            }
        }

        // Same placement rules as above, for rcc1 with its own time limits.
        if (b.activeInHierarchy == true)
        {
            if (MainMenuManager.LevelSelected <= 10)
            {
             
                    Levels[MainMenuManager.LevelSelected - 1].SetActive(true);
               
                  rcc1.position = points[MainMenuManager.LevelSelected - 1].transform.position;
               
                  rcc1.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 1]);
          
            }
            else if (MainMenuManager.LevelSelected > 10 && MainMenuManager.LevelSelected <= 20)
            {
                if (MainMenuManager.LevelSelected == 11)
                {
                    _targetTimeCount = 50;
                   
                }
                else if (MainMenuManager.LevelSelected == 12)
                {
                    _targetTimeCount = 40;
                }
                else if (MainMenuManager.LevelSelected == 13)
                {
                    _targetTimeCount = 40;
                }
                else if (MainMenuManager.LevelSelected == 14)
                {
                    _targetTimeCount = 52;
                }
                else if (MainMenuManager.LevelSelected == 15)
                {
                    _targetTimeCount = 42;
                }
                else if (MainMenuManager.LevelSelected == 16)
                {
                    _targetTimeCount = 47;
                }
                else if (MainMenuManager.LevelSelected == 17)
                {
                    _targetTimeCount = 45;
                }
                else if (MainMenuManager.LevelSelected == 18)
                {
                    _targetTimeCount = 55;
                }
                else if (MainMenuManager.LevelSelected == 19)
                {
                    _targetTimeCount =48;
                }
                else if (MainMenuManager.LevelSelected == 20)
                {
                    _targetTimeCount = 63;
                }
                Levels[MainMenuManager.LevelSelected - 11].SetActive(true);
              
                  rcc1.position = points[MainMenuManager.LevelSelected - 11].transform.position;
               
                  rcc1.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 11]);
          
            }
            else if (MainMenuManager.LevelSelected > 20)
            {
                Levels[random].SetActive(true);
              
                 rcc1.position = points[random].transform.position;
             
                 rcc1.rotation = Quaternion.Euler(rotation[random]);
             
            }
        }


        // Same placement rules again, for rcc2.
        if (c.activeInHierarchy == true)
        {
            if (MainMenuManager.LevelSelected <= 10)
            {
                Levels[MainMenuManager.LevelSelected - 1].SetActive(true);
                 rcc2.position = points[MainMenuManager.LevelSelected - 1].transform.position;
                 rcc2.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 1]);
            }
            else if (MainMenuManager.LevelSelected > 10 && MainMenuManager.LevelSelected <= 20)
            {
                if (MainMenuManager.LevelSelected == 11)
                {
                    _targetTimeCount = 50;
                   
                }
                else if (MainMenuManager.LevelSelected == 12)
                {
                    _targetTimeCount = 48;
                }
                else if (MainMenuManager.LevelSelected == 13)
                {
                    _targetTimeCount = 43;
                }
                else if (MainMenuManager.LevelSelected == 14)
                {
                    _targetTimeCount = 47;
                }
                else if (MainMenuManager.LevelSelected == 15)
                {
                    _targetTimeCount = 44;
                }
                else if (MainMenuManager.LevelSelected == 16)
                {
                    _targetTimeCount = 43;
                }
                else if (MainMenuManager.LevelSelected == 17)
                {
                    _targetTimeCount = 44;
                }
                else if (MainMenuManager.LevelSelected == 18)
                {
                    _targetTimeCount = 53;
                }
                else if (MainMenuManager.LevelSelected == 19)
                {
                    _targetTimeCount =59;
                }
                else if (MainMenuManager.LevelSelected == 20)
                {
                    _targetTimeCount = 58;
                }

                Levels[MainMenuManager.LevelSelected - 11].SetActive(true);
                  rcc2.position = points[MainMenuManager.LevelSelected - 11].transform.position;
                  rcc2.rotation = Quaternion.Euler(rotation[MainMenuManager.LevelSelected - 11]);
            }
            else if (MainMenuManager.LevelSelected > 20)
            {
                Levels[random].SetActive(true);
                  rcc2.position = points[random].transform.position;
                  rcc2.rotation = Quaternion.Euler(rotation[random]);
            }
        }

    }

    void Start()
    {
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
           
           }
        // Ad networks are started and an interstitial is preloaded only while ads have not been
        // removed.
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {

            admob.Admob.Instance().initAdmob("YOUR_ADMOB_INTERSTITIAL_ID", "YOUR_ADMOB_BANNER_ID");
            admob.Admob.Instance().loadInterstitial();
            admob.Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.TOP_LEFT,0, "leftTop");

            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
            AppLovin.InitializeSdk();
            AppLovin.PreloadInterstitial();

            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
            Heyzap.HZInterstitialAd.Fetch();
        }
    }


    void timeManager()
    {
        if (ispause == true)
            return;

        // Counts scaled time since the scene loaded, so the near-freeze used by pause, win and
        // lose also stops the clock. E.g. a limit of 50 at 12.7 s gives 50 - 12 = 38.
        int timeLeft =_targetTimeCount -(int)Time.timeSinceLevelLoad;
        if (timeLeft <= 0)
        {
            // Opens the offer once per timeout. It is blocked while already showing, and after a
            // timeout or a decline, since both leave watchvideo true.
            if (!watchvideo && !panels[4].activeSelf)
            {
                panels[4].SetActive(true);
                // Kept so watchbtn and quitwatch can stop this countdown.
                lastRoutine = StartCoroutine(WaitForRealTime(8.0f));
                // Near zero rather than zero, so gameplay nearly stops while the offer is open.
                Time.timeScale = 0.0001f;
            }
        }
        else
        {
            // Once time is up the text is left as it is.
            _timer.text = getTimePresentation(timeLeft);
        }
    }
   

    string getTimePresentation(int _currentTime)
    {
        // E.g. 125 seconds gives 2 and 5, shown as "2:05".
        int minute = _currentTime / 60;
        int second = _currentTime % 60;

        return minute + ":" + second.ToString("00");
    }

    // Update is called once per frame
    void Update()
    {
        // Read every frame, so a changed saved setting takes effect without reloading.
        if (PlayerPrefs.GetInt("soundenable") == 1)
        {
            GetComponent<AudioSource>().volume = 1f;
        }
        else
        {
            GetComponent<AudioSource>().volume = 0f;
        }
        if (PlayerPrefs.GetInt("Mode") == 3)
        {
            timeManager();
        }


        // Escape pauses and resumes only while the player has neither won nor lost.
        if (!gameover && !gamewin)
        {

            if (Input.GetKeyDown(KeyCode.Escape) && ispause == false)
            {
                Pause();
            }
            else if (Input.GetKeyDown(KeyCode.Escape) && ispause == true)
            {
                Resume();
            }
        }

        // Queued again on every frame the flag stays set. The panel checks in GameWin and Gameover
        // keep the panel and ads from repeating.
        if (gamewin == true)
        {
            Invoke("GameWin", 1);
        }
        if (gameover == true)
        {
            Invoke("Gameover", 1);
        }

    }

    void GameWin()
    {
        // A missing key counts as 0.
        int levelreached = PlayerPrefs.GetInt("LevelsUnlocked", 0);

        // Unlocks only when the highest unlocked level is won. With 5 unlocked, winning level 5
        // stores 6 and adds 500 to Score; replaying level 3 changes nothing, and neither does
        // level 21.
        if ((MainMenuManager.LevelSelected != 21) && (MainMenuManager.LevelSelected == levelreached))
        {
            PlayerPrefs.SetInt("LevelsUnlocked", (levelreached+1));
            PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0) + 500);
        }
        if (!panels[1].activeSelf)
        {
            // Hides ParkingManager's fade image before the win panel shows.
            ParkingManager.Instance.fadeimage.SetActive(false);
            panels[1].SetActive(true);
            panels[3].SetActive(false);
            // Shows interstitials from each network. AppLovin's preloaded video is tried before a
            // Unity Ads fallback, and the AdMob one is reloaded for next time.
            if (PlayerPrefs.GetInt("Removeads") == 0)
            {
                print("Game Pause and Adssatrt Hereeeeeeeee");

                Heyzap.HZInterstitialAd.Show();
                print("admob here");
                admob.Admob.Instance().showInterstitial();
                admob.Admob.Instance().loadInterstitial();
                if (AppLovin.IsPreloadedInterstitialVideo())
                {
                    AppLovin.ShowInterstitial();
                }
                else if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
            }
            // Freezes play behind the panel; Awake sets the scale back to 1 on the next load.
            Time.timeScale = 0.0001f;
           
        }
    }

    void Gameover()
    {

        // Same guard and ad sequence as GameWin, but it shows the lose panel and saves no
        // progress.
        if (!panels[2].activeSelf)
        {
            panels[2].SetActive(true);
            panels[3].SetActive(false);
            if (PlayerPrefs.GetInt("Removeads") == 0)
            {
                print("Game Pause and Adssatrt Hereeeeeeeee");

                Heyzap.HZInterstitialAd.Show();
                print("admob here");
                admob.Admob.Instance().showInterstitial();
                admob.Admob.Instance().loadInterstitial();
                if (AppLovin.IsPreloadedInterstitialVideo())
                {
                    AppLovin.ShowInterstitial();
                }
                else if (Advertisement.IsReady())
                {
                    Advertisement.Show();
                }
            }
            Time.timeScale = 0.0001f;
           
        }
    }

    public void Pause()
    {
        // Stops the countdown in timeManager while the pause panel is up.
        ispause = true;
        panels[3].SetActive(false);
        panels[0].SetActive(true);
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
            print("Game Pause and Adssatrt Hereeeeeeeee");

            Heyzap.HZInterstitialAd.Show();
            print("admob here");
            admob.Admob.Instance().showInterstitial();
            admob.Admob.Instance().loadInterstitial();
            if (AppLovin.IsPreloadedInterstitialVideo())
            {
                AppLovin.ShowInterstitial();
            }
            else if (Advertisement.IsReady())
            {
                Advertisement.Show();
            }
        }
        // Set after the same ads as on win and lose.
        Time.timeScale = 0.0001f;
    }


    public void Resume()
    {
        ispause = false;
        panels[3].SetActive(true);
        panels[0].SetActive(false);
        // Restores normal speed. The countdown resumes from timeSinceLevelLoad, which barely
        // advanced while paused.
        Time.timeScale = 1;
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
          
        }
    }
    public void Restart()
    {
        // Reloading runs Awake again, which restores the time scale and clears the static flags.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
           
         
        }
    }
    public void MainMenu()
    {
        // Loads the scene at build index 1, as Next does.
        SceneManager.LoadScene(1);
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
          
        }
    }
    public void Next()
    {
        // Static, so the flag is still set when the next scene loads.
        isnext = true;
        SceneManager.LoadScene(1);
        if (PlayerPrefs.GetInt("Removeads") == 0)
        {
         
        }
    }

    IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {

            // Uses unscaled real time because scaled waits stretch under the near-freeze: 8
            // seconds at scale 0.0001 would take 80,000 real seconds.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            // Marks the offer as used so timeManager won't reopen it, then shows the lose panel.
            watchvideo = true;
            panels[4].SetActive(false);
            Gameover();
            // The outer loop runs only once.
            break;
        }
    }
    public void watchbtn()
    {
        watchvideo = true;
        // Stops the 8-second countdown before the video plays. The result comes back through the
        // videoAdResponse methods below, since this object is passed to Show.
        StopCoroutine(lastRoutine);
        panels[4].SetActive(false);
        RewardedVideo.Show(this);
    }
    public void onVideoComplete()
    {
        // E.g. a timeout at 50 s on a 50 s limit raises the limit to 65, leaving 15 seconds.
        _targetTimeCount += 15;
        Time.timeScale = 1;
        // Clearing the flag lets the offer appear again at the next timeout.
        watchvideo = false;

    }
    public void onVideoCancelled()
    {

    }
    public void onVideoNotReady()
    {
        // With no video available, the run ends as a loss at once.
        gameover = true;
        Gameover();
    }
    public void quitwatch()
    {
        panels[4].SetActive(false);
        StopCoroutine(lastRoutine);
        gameover = true;
        // As after the timeout: the offer stays closed and the lose panel shows now, while the game
        // is nearly frozen.
        watchvideo = true;
        Gameover();
    }
}

/*
 * Runs one round of the game scene. It fills the backdrop with random cubes at start, tints the
 * walls and light cube from the music's spectrum while in play, and runs a frame-counted end
 * sequence once the player dies. The player script signals death by writing the static _gameMode,
 * which Update copies into gameMode. The static score, hiScore, totalPlays and newHiScore are
 * shared with that script and between the steps of the end sequence. The order matters: stats are
 * saved at dead frame 25, before the achievements at 30 and the leaderboard submit at 60 read
 * hiScore and newHiScore.
 */
using UnityEngine;

[System.Serializable]
public class MainGameLoopScript : MonoBehaviour
{
  private Ray ray;
  private RaycastHit hit;

  // game audio setup:
  public AudioClip music1;
  public static int score;
  public static int hiScore;
  public static int totalPlays;
  public static bool newHiScore;
  public int counter;
  public string gameMode;
  /// <summary>
  /// Written by the player script on death; as a static it keeps its value across scene loads until
  /// Start clears it.
  /// </summary>
  public static string _gameMode;
  public int i;
  public int ii;

  // general prefabs
  public GameObject BKGCubePrefab1;
  public GameObject BKGCubePrefab2;
  public GameObject BKGCubePrefab3;
  public GameObject BKGCubePrefab4;

  public Color color1;
  public Color color2;

  public int temp;
  public int deathcounter;

  public float[] samples;
  /// <summary>
  /// Per-band levels from musicVisualizer; of the nine slots the loop writes indexes 0 to 7, and
  /// the colours read only index 6.
  /// </summary>
  public static float[] curValues;
  public int count;
  public float diff;
  public float average;
  public int sampleCount;
  public int j;
  public string ss = "";
  public Texture2D SampleImg;
  public int colorCounter;
  public GameObject[] bkgCube1Array;
  public GameObject[] bkgCube2Array;

  public virtual void Start ()
  {
    colorCounter = 0;
    counter = 0;
    gameMode = "gameplay";
    samples = new float[1024];
    curValues = new float[9];

    // Clears a "dead" left over from the previous round, since the static survives loading
    // GameScene again; without this the new round would enter the end sequence at once.
    _gameMode = "";
    audio.PlayOneShot(music1);
    score = 0;
    deathcounter = 0;
    newHiScore = false;
    // PlayerPrefs.GetInt gives 0 when no key is stored yet, so a first run starts with hiScore 0
    // and totalPlays 1.
    hiScore = PlayerPrefs.GetInt("hiScore");
    totalPlays = PlayerPrefs.GetInt("totalPlays");
    // Counts this round, but the total is only written back by savePlayerStats, so a round left
    // before death is not counted.
    totalPlays += 1;
    Debug.Log("HiScore : " + hiScore);

    // Requested at round start; it is displayed at dead frame 40 on odd play counts.
    AdMobAndroid.requestInterstital("ADMOB_INTERSTITIAL_UNIT_ID");
    GenerateBKGCubes();
  }

  public virtual void Update ()
  {
    Debug.Log(_gameMode);
    // slow down rotation of the light cube
    GameObject.FindGameObjectWithTag("LightCube").transform.Rotate(0, 0, 0.25f);

    // Only moves gameMode into "dead"; nothing here returns it to "gameplay", so a round ends by
    // loading a scene.
    if (_gameMode == "dead")
    {
      gameMode = _gameMode;
    }


    // WHILE GAME IS IN PLAY : START
    if (gameMode == "gameplay")
    {
      musicVisualizer();


    }
    // WHILE GAME IS IN PLAY : END


    // OUT OF PLAY MODE  : START
    if (gameMode == "dead")
    {

      // Called on every dead frame, which keeps the music stopped.
      audio.Stop();
      // deathcounter counts frames since death, and each step below fires on one exact frame, so
      // it runs once.
      deathcounter++;

      if (deathcounter == 25)
      {
        savePlayerStats();
      }

      if (deathcounter == 30)
      {
        if (PlayGameServices.isSignedIn())
        {
          // totalPlays is at least 1 after Start, so this first achievement always unlocks when
          // signed in.
          if (totalPlays >= 1)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_PLAYS_1", true);
          }
          if (totalPlays >= 9)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_PLAYS_9", true);
          }
          if (totalPlays >= 100)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_PLAYS_100", true);
          }

          // Thresholds are tested independently, so several can unlock in one pass: hiScore 120
          // unlocks the 50 and 100 achievements.
          if (hiScore >= 50)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_SCORE_50", true);
          }
          if (hiScore >= 100)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_SCORE_100", true);
          }
          if (hiScore >= 150)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_SCORE_150", true);
          }
          if (hiScore >= 200)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_SCORE_200", true);
          }
          if (hiScore >= 250)
          {
            PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_SCORE_250", true);
          }


          Debug.Log("Death Achievement unlocked");
        }
      }

      // SHOW INT AD...
      if (deathcounter == 40)
      {
        // With 4 stored plays this round makes 5, which is odd, so the ad shows; the next round
        // makes 6 and skips it.
        if ((totalPlays % 2) == 1)
        {
          AdMobAndroid.displayInterstital();
          Debug.Log("Show Int Ad");
        }
      }

      if (deathcounter == 50)
      {
        GameObject.FindGameObjectWithTag("HUD").animation.Play("RetryExitSlideIn");
        Debug.Log(deathcounter);
      }


      // newHiScore is set by savePlayerStats at frame 25, so it is settled by frame 60; clearing
      // it keeps the submit from repeating.
      if (newHiScore && deathcounter == 60)
      {
        PlayGameServices.submitScore("LEADERBOARD_ID", score);
        Debug.Log("Submitting New HiScore Score");

        newHiScore = false;
      }

      // reset main camera x to 0
      if (deathcounter >= 125)
      {
        // From frame 125 on, the camera x is forced to 0 on every frame.
        Vector3 cameraPosition = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        cameraPosition.x = 0;
        GameObject.FindGameObjectWithTag("MainCamera").transform.position = cameraPosition;
      }


      // check for events in retry exit UI
      if (Input.GetMouseButtonDown(0))
      {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
          // The deathcounter > 65 guard keeps taps in the first 66 dead frames from leaving the
          // scene, so the panel that slides in at frame 50 is seen first.
          if (hit.transform.name == "LeftButtonPlane" && deathcounter > 65)
          {
            Debug.Log("START NEW GAME....");
            Application.LoadLevel("GameScene");
          }
          // main menu ... title
          if (hit.transform.name == "RightButtonPlane" && deathcounter > 65)
          {
            Debug.Log("START NEW GAME....");
            Application.LoadLevel("TitleScreen");
          }
        }
      }
    }
    // OUT OF PLAY MODE   : END

    counter++;
  }

  public static void AwardScore ()
  {
    // Called by the player script after it adds to score; writes the bare number to the first
    // object tagged ScoreTxt.
    GameObject.FindWithTag("ScoreTxt").GetComponent<TextMesh>().text = score.ToString();
  }

  public virtual void GenerateBKGCubes ()
  {
    // Fills a 13 by 18 grid of 234 cubes, spaced 3 apart from (-16,-16) to (20,35), all at z 500.
    for (i = 0; i <= 12; i++)
    {
      for (ii = 0; ii <= 17; ii++)
      {
        // Random.Range with ints excludes the upper bound, so temp is 1 to 4 and exactly one
        // prefab is placed per cell.
        temp = UnityEngine.Random.Range(1, 5);
        if (temp == 1)
        {
          Instantiate(BKGCubePrefab1, new Vector3(i * 3 - 16, ii * 3 - 16, 500), Quaternion.Euler(90, 0, 0));
        }
        if (temp == 2)
        {
          Instantiate(BKGCubePrefab2, new Vector3(i * 3 - 16, ii * 3 - 16, 500), Quaternion.Euler(90, 0, 0));
        }
        if (temp == 3)
        {
          Instantiate(BKGCubePrefab3, new Vector3(i * 3 - 16, ii * 3 - 16, 500), Quaternion.Euler(90, 0, 0));
        }
        if (temp == 4)
        {
          Instantiate(BKGCubePrefab4, new Vector3(i * 3 - 16, ii * 3 - 16, 500), Quaternion.Euler(90, 0, 0));
        }

      }
    }
    // Collects whatever carries these tags after spawning, so the result depends on which prefabs
    // are tagged BKGCube1 and BKGCube2.
    bkgCube1Array = GameObject.FindGameObjectsWithTag("BKGCube1");
    bkgCube2Array = GameObject.FindGameObjectsWithTag("BKGCube2");
  }

  public virtual void savePlayerStats ()
  {
    // An equal score does not count as new, so only a strictly higher score reaches the
    // leaderboard.
    if (score > hiScore)
    {
      hiScore = score;
      newHiScore = true;
    }

    GameObject.FindWithTag("ScoreTxt").GetComponent<TextMesh>().text = score.ToString() + " TOP:" + hiScore.ToString();
    Vector3 scorePosition = GameObject.FindWithTag("ScoreTxt").transform.position;
    // Shifts the score text by (-2, -0.68, -1.5) on each call; it runs once per round at frame 25,
    // so the offset is applied once.
    scorePosition.x -= 2;
    scorePosition.z -= 1.5f;
    scorePosition.y -= 0.68f;
    GameObject.FindWithTag("ScoreTxt").transform.position = scorePosition;

    // Writes both values back so the next Start reads the new best and play count.
    PlayerPrefs.SetInt("hiScore", hiScore);
    PlayerPrefs.SetInt("totalPlays", totalPlays);
  }

  /// <summary>
  /// Reads 1024 spectrum bins and sums them into eight bands of growing width. Band i takes
  /// 2^(i+1)+1 bins, so the bands cover bins 0-2, 3-7, 8-16 and so on, ending at bin 517, inside
  /// the array.
  /// </summary>
  public virtual void musicVisualizer ()
  {
    sampleCount = 0;
    count = 0;
    // average is reset once per call, not per band, so each band's value also includes every lower
    // band.
    average = 0;

    AudioListener.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);

    for (i = 0; i < 8; i++)
    {

      sampleCount = (int) (Mathf.Pow(2, i) * 2);

      // count keeps running across bands, so each band starts where the last ended; weighting by
      // count+1 lifts the higher bins.
      for (j = 0; j <= sampleCount; count++, j++)
      {

        average += samples[count] * (count + 1);

      }


      // Adds the bin just after the band once more; that bin is also the first of the next band,
      // so it is counted twice.
      average += samples[count];

      diff = Mathf.Clamp(average * 10 - curValues[i], 0, 8);


      // Scaled by 25; only curValues[6] drives the colours below.
      curValues[i] = average * 25;

      // Colours are rebuilt on every pass of the band loop: passes before band 6 read last frame's
      // curValues[6], and the final pass uses this frame's value. Above 600 color2 turns greener:
      // at 900, color1 is (2.25, 1.5, 1.125) and color2 is (1.125, 1.5, 1.125); at 300, color2 is
      // (1, 0.33, 0.375).
      if (curValues[6]/300 > 2)
      {
        color1 = new Color(curValues[6] / 400, curValues[6] / 600, curValues[6] / 800);
        color2 = new Color(curValues[6] / 800, curValues[6] / 600, curValues[6] / 800);
      }
      else
      {
        color2 = new Color(curValues[6] / 300, curValues[6] / 900, curValues[6] / 800);
        color1 = new Color(curValues[6] / 400, curValues[6] / 600, curValues[6] / 800);
      }

      GameObject.FindGameObjectWithTag("wall1").renderer.material.color = color2;
      GameObject.FindGameObjectWithTag("wall2").renderer.material.color = color1;
      GameObject.FindGameObjectWithTag("wall3").renderer.material.color = color1;
      GameObject.FindGameObjectWithTag("wall4").renderer.material.color = color2;

      GameObject.FindGameObjectWithTag("LightCube").renderer.material.color = new Color(curValues[6] / 600, curValues[6] / 500, curValues[6] / 800);

    }
  }
}

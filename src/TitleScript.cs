/*
 * Runs the title screen: it starts the ad banner once, tints two walls from the music spectrum
 * every frame and handles taps on its buttons. The start button loads the how-to-play scene. The
 * achievement and leaderboard buttons open the games service's screens when signed in and
 * otherwise start sign-in, so a later tap opens them.
 */
using UnityEngine;

[System.Serializable]
public class TitleScript : MonoBehaviour
{
  private Ray ray;
  private RaycastHit hit;

  public float[] samples;
  /// <summary>
  /// Static and separate from the game scene's array of the same name; Start reallocates it, so
  /// each visit starts from zero.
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
  public Color color1;
  public Color color2;
  public int i;
  public int ii;

  public virtual void Start ()
  {
    samples = new float[1024];
    curValues = new float[9];

    AdMobAndroid.init("ADMOB_BANNER_UNIT_ID");
    //load banner please...
    AdMobAndroid.createBanner("ADMOB_BANNER_UNIT_ID", AdMobAndroidAd.BANNER, AdMobAdPlacement.TOP_CENTER);

  }
  public virtual void Update ()
  {
    musicVisualizer();

    if (Input.GetMouseButtonDown(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit))
      {
        Debug.Log(hit.transform.tag);
        // Each button test is separate, but a ray reports one hit object, so at most one action
        // runs per tap.
        if (hit.transform.name == "StartButtonPlane")
        {
          Debug.Log("START NEW GAME....");
          Application.LoadLevel("HowToPlay");
        }

        // achie. btn
        if (hit.transform.name == "AchievementButton")
        {
          Debug.Log("Achievement Button....");
          if (PlayGameServices.isSignedIn())
          {
            PlayGameServices.showAchievements();
          }
          else
          {
            PlayGameServices.authenticate();
          }
        }

        // LeaderBoard Btn
        if (hit.transform.name == "LeaderBoardButton")
        {
          Debug.Log("LeaderBoar Button....");
          if (PlayGameServices.isSignedIn())
          {
            PlayGameServices.showLeaderboards();
          }
          else
          {
            PlayGameServices.authenticate();
          }
        }

      }
    }
  }

  /// <summary>
  /// Uses the same band summing as the game scene: eight bands of 2^(i+1)+1 bins over bins 0 to
  /// 517, each bin weighted by its index, with average carried across bands.
  /// </summary>
  public virtual void musicVisualizer ()
  {

    sampleCount = 0;
    count = 0;
    average = 0;

    AudioListener.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);

    for (i = 0; i < 8; i++)
    {


      sampleCount = (int) (Mathf.Pow(2, i) * 2);

      for (j = 0; j <= sampleCount; count++, j++)
      {
        average += samples[count] * (count + 1);
      }

      average += samples[count];

      diff = Mathf.Clamp(average * 10 - curValues[i], 0, 8);

      curValues[i] = average * 25;

      // Blue is fixed at 2 and only curValues[6] moves red and green; at 1200, color1 is (0.32, 1,
      // 2) and color2 is (1, 0.31, 2).
      color1 = new Color(curValues[6] / 3800, curValues[6] / 1200, 2);
      color2 = new Color(curValues[6] / 1200, curValues[6] / 3900, 2);

      GameObject.FindGameObjectWithTag("wall3").renderer.material.color = color1;
      GameObject.FindGameObjectWithTag("wall4").renderer.material.color = color2;
    }

  }
}

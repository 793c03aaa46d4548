/*
 * Moves the player diagonally through a series of maze areas, steered by taps, and tracks progress
 * in a mode string. The mode is "gamestartanimation" until the start animation ends, then
 * "inplay", "lvlclr" while the level-clear animation plays, and "dead" after a hit. Reaching the
 * End object adds 10 to MainGameLoopScript.score and pushes the current mazes back. When the clear
 * animation stops, newLvl picks a spot near the player for the next maze. Hitting a wall or cube
 * stops the music and bursts sparks; one frame later it starts a camera shake and tells the main
 * loop through MainGameLoopScript._gameMode, which runs the rest of the end sequence.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerScript : MonoBehaviour
{
  private Ray ray;
  private RaycastHit hit;

  // Player infomation
  public GameObject player;
  public GameObject MainCam;
  public GameObject StartPrefab;
  public GameObject EndPrefab;
  public GameObject MazeAreaPrefab1;

  // sound FX setup
  public AudioClip rocketFlyBy;
  public AudioClip smashSound;


  // player settings
  public float moveSpeed;
  /// <summary>
  /// Runs 1 to 4 with wrapping; 1 is up-right, 2 down-right, 3 down-left and 4 up-left, so
  /// increasing turns clockwise.
  /// </summary>
  public int direction;
  public int temp;
  public int pX;
  public int pY;
  public int tempX;
  public int tempY;
  public float speed;
  /// <summary>
  /// One of "gamestartanimation", "inplay", "lvlclr" or "dead"; it is compared as a string in
  /// Update, UpdatePlayerMovement and OnCollisionEnter.
  /// </summary>
  public string mode;
  /// <summary>
  /// Frames since death; the hit sets it to 1 so that Update's step at 1 runs once.
  /// </summary>
  public int deathCounter;
  public bool playerMoveUpLvl;
  public Vector3 lvlUpTarget;


  public GameObject[] MazeAllArray;

  public virtual void Start ()
  {
    moveSpeed = 12;
    direction = 1;
    playerMoveUpLvl = false;
    deathCounter = 0;
    speed = 3;
    lvlUpTarget = new Vector3(0, 0, 100);
    newLvl();
    // Places the first maze at the offset newLvl chose, at the player's depth, rotated 45 degrees
    // about z.
    Instantiate(MazeAreaPrefab1, new Vector3(tempX, tempY, player.transform.position.z), Quaternion.Euler(0, 0, 45));

    GameObject.FindGameObjectWithTag("PlayerEmpty").animation.Play("GameStart");
    mode = "gamestartanimation";

  }

  public virtual void Update ()
  {
    // FORCE MODE TO INPLAY ONCE GAME START ANIMATION completes
    if (mode == "gamestartanimation" && !GameObject.FindGameObjectWithTag("PlayerEmpty").animation.IsPlaying("GameStart"))
    {
      mode = "inplay";
    }

    if (mode == "inplay" || mode == "lvlclr")
    {
      // Move main camera (1) z space back slightly above player's head
      Vector3 camPosition = MainCam.transform.position;
      // Keeps the camera 14 units behind the player in z and at the player's height on every
      // frame.
      camPosition.z = player.transform.position.z - 14;
      MainCam.transform.position = camPosition;

      // height of camera / Y space above player
      camPosition = MainCam.transform.position;
      camPosition.y = player.transform.position.y;
      MainCam.transform.position = camPosition;

      // left to right plus or minus offset
      if (player.transform.position.x > -28)
      {
        if (player.transform.position.x < 39)
        {
          camPosition = MainCam.transform.position;
          camPosition.x = player.transform.position.x;
          MainCam.transform.position = camPosition;
        }
      }

    }



    // if the player is in play and not dead., move the player.. well check for input too
    if (mode == "inplay" || mode == "lvlclr")
    {
      // Input is read only in inplay, so during lvlclr the player keeps its heading but cannot
      // turn.
      if (mode == "inplay")
      {
        CheckInput();
      }


      UpdatePlayerMovement();
    }

    // kick off dead seq
    if (mode == "dead")
    {
      // Runs one frame after the hit, because deathCounter is only incremented after this check.
      if (deathCounter == 1)
      {
        StartCoroutine(deathSeq());

        MainGameLoopScript._gameMode = "dead";
      }

      // turn off player spark after a bit more
      if (deathCounter == 25)
      {
        // Turns the spark off 24 frames after the shake starts.
        GameObject.FindGameObjectWithTag("Player").particleSystem.emissionRate = 0;
      }

      deathCounter++;
    }



  }

  /// <summary>
  /// Shakes the main camera 13 times, 0.04 seconds apart, for about half a second. Each offset is
  /// up to 1 unit on each axis from where the camera was before the wait, so the moves add up as a
  /// random walk. The last line puts the camera back where it was when the coroutine began.
  /// </summary>
  public virtual IEnumerator deathSeq ()
  {
    int shakes = 0;

    float cameraX = Camera.mainCamera.transform.position.x;
    float cameraY = Camera.mainCamera.transform.position.y;
    float cameraZ = Camera.mainCamera.transform.position.z;
    float shakeX;
    float shakeY;
    float shakeZ;

    while (shakes <= 12)
    {
      shakeX = Camera.mainCamera.transform.position.x;
      shakeY = Camera.mainCamera.transform.position.y;
      shakeZ = Camera.mainCamera.transform.position.z;
      yield return new WaitForSeconds(0.04f);

      Vector3 shakePosition = Camera.mainCamera.transform.position;
      shakePosition.x = UnityEngine.Random.Range(shakeX - 1, shakeX + 1);
      shakePosition.y = UnityEngine.Random.Range(shakeY - 1, shakeY + 1);
      shakePosition.z = UnityEngine.Random.Range(shakeZ - 1, shakeZ + 1);
      Camera.mainCamera.transform.position = shakePosition;
      shakes++;
    }


    Camera.mainCamera.transform.position = new Vector3(cameraX, cameraY, cameraZ);
  }

  public virtual void UpdatePlayerMovement ()
  {
    if (mode == "lvlclr")
    {
      // Waits until LvlClear6 stops before building the next level; meanwhile the player keeps
      // moving with its collider off.
      if (!GameObject.FindGameObjectWithTag("PlayerEmpty").animation.IsPlaying("LvlClear6"))
      {
        // Turns back on the collider that OnCollisionEnter switched off, so the new maze can be
        // hit.
        player.collider.enabled = true;
        newLvl();
        Instantiate(MazeAreaPrefab1, new Vector3(tempX, tempY, player.transform.position.z), Quaternion.Euler(0, 0, 45));
        Debug.Log("LVL : " + temp + " tempX: " + tempX + "tempY: " + tempY);
        Debug.Log("here" + player.transform.position.z);
        mode = "inplay";
      }
    }

    if (direction == 1)
    {
      // Translate is relative to the main camera's axes, so the directions follow the camera. Each
      // step has length moveSpeed x deltaTime x √2, about 17 units a second at moveSpeed 12.
      player.transform.Translate(new Vector3(1, 1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
    }
    if (direction == 2)
    {
      player.transform.Translate(new Vector3(1, -1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
    }
    if (direction == 3)
    {
      player.transform.Translate(new Vector3(-1, -1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
    }
    if (direction == 4)
    {
      player.transform.Translate(new Vector3(-1, 1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
    }
  }

  public virtual void newLvl ()
  {
    // Picks one of four fixed offsets for the next maze area. For example, case 2 from the player
    // at (0,0) gives (3,16), which is over 15 and so triggers a new pick. The player's position is
    // taken within x -9 to 19 and y -27 to 20, where at least one offset always fits.
    temp = UnityEngine.Random.Range(1, 5);
    // The (int) cast truncates toward zero, so x 5.7 gives 5 and -3.4 gives -3.
    pX = (int) Mathf.Clamp(player.transform.position.x, -9, 19);
    pY = (int) Mathf.Clamp(player.transform.position.y, -27, 20);
    switch (temp)
    {
      case 1 :
        tempX = pX - 7;
        tempY = pY - 3;
        break;

      case 2 :
        tempX = pX + 3;
        tempY = pY + 16;
        break;

      case 3 :
        tempX = pX + 6;
        tempY = pY + 2;
        break;

      case 4 :
        tempX = pX - 1;
        tempY = pY - 5;
        break;
    }

    // tempX and tempY are fields, so a retry overwrites them. The checks that run after a retry
    // then test the accepted values and pass, and no second retry follows.
    if (tempY < -11)
    {
      newLvl();
      Debug.Log("Recalced y-11");
    }
    if (tempY > 15)
    {
      newLvl();
      Debug.Log("Recalced y+15");
    }
    if (tempX < -10)
    {
      newLvl();
      Debug.Log("Recalced x -10");
    }
    if (tempX > 22)
    {
      newLvl();
      Debug.Log("Recalced x +22");
    }
  }

  public virtual void CheckInput ()
  {
    //clicking on LEFT or Right triangles switched the direction...
    if (Input.GetMouseButtonDown(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit))
      {
        Debug.Log(hit.transform.tag);
        // Left turns counterclockwise, wrapping from 1 to 4; right turns clockwise, wrapping from
        // 4 to 1.
        if (hit.transform.name == "LeftButtonPlane")
        {
          direction--;
          if (direction <= 0)
          {
            direction = 4;
          }

          Debug.Log("LEFT...." + direction);
        }

        if (hit.transform.name == "RightButtonPlane")
        {
          direction++;
          if (direction >= 5)
          {
            direction = 1;
          }

          Debug.Log("Right...." + direction);
        }
      }
    }


    // FOR TESTING - CLICK Z AND X REVERSED!
    if (Input.GetKeyDown(KeyCode.Z))
    {
      // direction
      direction--;
      if (direction <= 0)
      {
        direction = 4;
      }
    }
    if (Input.GetKeyDown(KeyCode.X))
    {
      // direction
      direction++;
      if (direction >= 5)
      {
        direction = 1;
      }
    }
  }

  public virtual void OnCollisionEnter (Collision collision)
  {
    Debug.Log("HIT : " + collision.transform.tag);
    // The mode check keeps a second touch of End, during lvlclr or dead, from scoring again.
    if (collision.transform.tag == "End" && mode == "inplay")
    {
      mode = "lvlclr";

      audio.PlayOneShot(rocketFlyBy);
      MainGameLoopScript.score += 10;
      MainGameLoopScript.AwardScore();

      // The collider stays off until UpdatePlayerMovement turns it back on after the animation, so
      // nothing is hit in between.
      player.collider.enabled = false;

      // move all current MazeAreaPrefab1 on so you don't colid with them!
      MazeAllArray = GameObject.FindGameObjectsWithTag("MazeAreaPrefab1");
      foreach (GameObject go in MazeAllArray)
      {
        Vector3 mazePosition = go.transform.position;
        mazePosition.z = mazePosition.z + 150;
        go.transform.position = mazePosition;
      }

      // play lvlclr in player Empty object...
      GameObject.FindGameObjectWithTag("PlayerEmpty").animation.Play("LvlClear6");

      // Removes the first object found with the End tag.
      Destroy(GameObject.FindGameObjectWithTag("End"));
    }



    // && binds only to the cube test, so wall tags end the run in any mode, while cube tags only
    // count in inplay.
    if (collision.transform.tag == "wall1" || collision.transform.tag == "wall2" || collision.transform.tag == "wall3" || collision.transform.tag == "wall4" || (collision.transform.tag == "cube" && mode == "inplay"))
    {
      // stop playing music...
      audio.Stop();
      // show spark
      GameObject.FindGameObjectWithTag("Player").particleSystem.emissionRate = 2000;
      GameObject.FindGameObjectWithTag("Player").particleSystem.simulationSpace = (ParticleSystemSimulationSpace) 50;
      GameObject.FindGameObjectWithTag("Player").renderer.enabled = false;
      audio.PlayOneShot(smashSound);

      // Setting deathCounter to 1 hands the rest to Update, which starts the shake and notifies
      // the main loop.
      mode = "dead";
      deathCounter = 1;
    }
  }
}

// The example host: it plays the engine's part for the scripts in src/. It builds each scene's objects,
// runs the frames (1/30 s each) and turns typed commands, one a line on standard input, into taps, keys
// and contacts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
  /// <summary>
  /// Starts at the title, then handles one command per input line until input ends; frames advance
  /// only through tap, key, hit and frames, so the game stands still between commands.
  /// </summary>
  public static void Main()
  {
    Load("TitleScreen");
    for (string line; (line = Console.ReadLine()) != null;) Run(line);
  }

  public static void Run(string line)
  {
    // The first word is the command and the trimmed rest is one argument, so "show wall1" gives
    // "show" and "wall1"; a blank line has no command and gets the usage text.
    var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    string arg = words.Length > 1 ? words[1] : null;
    switch (words.FirstOrDefault())
    {
      case "tap":
        // A named target that isn't found prints a message and runs no frame; a bare tap still
        // runs one.
        var target = arg == null ? null : Find(arg);
        if (arg != null && target == null)
        {
          Console.WriteLine("no " + arg);
          break;
        }
        // A bare tap lands on empty space.
        Input.mousePosition = target?.transform.position ?? new Vector3(1000, 1000, 0);
        // The press lasts one frame: Frame clears it after every Update and coroutine, so
        // GetMouseButtonDown sees each tap once.
        Input.mouseDown = true;
        Frame();
        break;
      case "key" when arg is "Z" or "X":
        Input.key = Enum.Parse<KeyCode>(arg);
        Frame();
        break;
      case "hit" when arg != null:
        Hit(arg);
        Frame();
        break;
      case "frames" when int.TryParse(arg, out int frames):
        for (; frames > 0; frames--) Frame();
        break;
      // The invariant culture reads "0.001" alike in every locale; no frame runs, so scripts see
      // the level at the next Update.
      case "spectrum" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float level):
        AudioListener.level = level;
        break;
      case "show" when arg != null:
        var found = Find(arg);
        Console.WriteLine(found == null ? "no " + arg : $"{found.name} [{found.tag}] "
          + string.Join(", ", found.components.Where(c => !(c is MonoBehaviour))));
        break;
      default:
        Console.WriteLine("commands: tap [NAME], key Z|X, hit TAG, frames N, spectrum V, show NAME_OR_TAG");
        break;
    }
  }

  /// <summary>
  /// Names are tried before tags, each search taking the first match in scene order; unloaded
  /// prefabs are in neither.
  /// </summary>
  static GameObject Find(string nameOrTag) => GameObject.scene.Find(o => o.name == nameOrTag) ?? GameObject.FindGameObjectWithTag(nameOrTag);

  // The player touches the object: its scripts get OnCollisionEnter, unless its collider is off.
  static void Hit(string nameOrTag)
  {
    var player = GameObject.FindGameObjectWithTag("Player");
    var other = Find(nameOrTag);
    if (player == null || other == null)
    {
      Console.WriteLine("nothing to hit: " + nameOrTag);
    }
    else if (!player.collider.enabled)
    {
      Console.WriteLine("no contact: the player's collider is off");
    }
    else
    {
      // The contact goes to the player's scripts, carrying the touched object's transform; Call
      // skips scripts that have no OnCollisionEnter.
      foreach (var script in player.components.OfType<MonoBehaviour>()) Call(script, "OnCollisionEnter", new Collision { transform = other.transform });
    }
  }

  static void Frame()
  {
    // Time moves first so Update and the coroutine check both see this frame's time; 30 frames of
    // 1/30 s make one second.
    Time.time += Time.deltaTime;
    // The scripts are gathered before any Update runs, so objects made during Update get their
    // first Update next frame.
    foreach (var script in Scripts()) Call(script, "Update");
    MonoBehaviour.RunCoroutines();
    Input.mouseDown = false;
    // Input is cleared before a level load so the new scene never sees the same tap.
    Input.key = KeyCode.None;
    // A requested level loads only after all scripts and coroutines have finished with the old
    // scene.
    if (Application.levelToLoad != null) Load(Application.levelToLoad);
  }

  static MonoBehaviour[] Scripts() => GameObject.scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

  // Scripts' messages are called by name, as the engine does.
  static void Call(MonoBehaviour script, string message, params object[] args) => script.GetType().GetMethod(message)?.Invoke(script, args);

  // Builds the level's scene with the objects the scripts look up, then starts its scripts.
  public static void Load(string level)
  {
    // Nothing of the old level keeps running; static fields on the scripts are left as they are.
    GameObject.scene.Clear();
    MonoBehaviour.coroutines.Clear();
    Application.levelToLoad = null;
    Application.loadedLevelName = level;
    Console.WriteLine("Loaded " + level);
    // Taps cast from the camera's z toward +z, so only colliders at or beyond that depth can be
    // hit; in the game scene the camera at -14 sits before the button planes at -12.
    var camera = Make("MainCamera", 0, 0, level == "GameScene" ? -14 : -10, typeof(Camera));
    if (level == "TitleScreen")
    {
      Make("Title", 0, 0, 0, typeof(TitleScript));
      Make("wall3", -8, 0, 5, typeof(Renderer));
      Make("wall4", 8, 0, 5, typeof(Renderer));
      Make("StartButtonPlane", 0, 0, 0, typeof(Collider));
      Make("AchievementButton", -4, -4, 0, typeof(Collider));
      Make("LeaderBoardButton", 4, -4, 0, typeof(Collider));
    }
    if (level == "HowToPlay")
    {
      Make("HowToPlay", 0, 0, 0, typeof(HowToPlayScript));
    }
    if (level == "GameScene")
    {
      // Script fields are filled in before the final loop calls Start, so Start can use them.
      var game = Make("GameLoop", 0, 0, 0, typeof(MainGameLoopScript), typeof(AudioSource)).GetComponent<MainGameLoopScript>();
      game.music1 = new AudioClip { name = "music1" };
      game.BKGCubePrefab1 = Prefab(Make("BKGCube1", 0, 0, 0, typeof(Renderer)));
      game.BKGCubePrefab2 = Prefab(Make("BKGCube2", 0, 0, 0, typeof(Renderer)));
      game.BKGCubePrefab3 = Prefab(Make("BKGCube3", 0, 0, 0, typeof(Renderer)));
      game.BKGCubePrefab4 = Prefab(Make("BKGCube4", 0, 0, 0, typeof(Renderer)));

      var player = Make("Player", 0, 0, 0, typeof(Collider), typeof(Renderer), typeof(ParticleSystem), typeof(AudioSource), typeof(PlayerScript));
      var script = player.GetComponent<PlayerScript>();
      script.player = player;
      script.MainCam = camera;
      script.rocketFlyBy = new AudioClip { name = "rocketFlyBy" };
      script.smashSound = new AudioClip { name = "smashSound" };
      // The template has only a Transform; its End and cube children sit at (3, 3) and (-3, 3)
      // from it, offsets that Instantiate keeps in each copy.
      var maze = Make("MazeAreaPrefab1", 0, 0, 0);
      maze.children.Add(Make("End", 3, 3, 0, typeof(Collider)));
      maze.children.Add(Make("cube", -3, 3, 0, typeof(Collider)));
      script.MazeAreaPrefab1 = Prefab(maze);

      Make("PlayerEmpty", 0, 0, 0, typeof(Animation));
      Make("HUD", 0, -9, -12, typeof(Animation));
      Make("ScoreTxt", 0, 9, -12, typeof(TextMesh));
      Make("LightCube", 0, 0, 20, typeof(Renderer));
      Make("wall1", -13, 2, 0, typeof(Renderer), typeof(Collider));
      Make("wall2", 25, 2, 0, typeof(Renderer), typeof(Collider));
      Make("wall3", 6, -14, 0, typeof(Renderer), typeof(Collider));
      Make("wall4", 6, 18, 0, typeof(Renderer), typeof(Collider));
      Make("LeftButtonPlane", -5, -9, -12, typeof(Collider));
      Make("RightButtonPlane", 5, -9, -12, typeof(Collider));
    }
    // Start runs only once every object exists, so any script can look up any other.
    foreach (var started in Scripts()) Call(started, "Start");
  }

  // A scene object tagged with its name.
  static GameObject Make(string name, float x, float y, float z, params Type[] components)
  {
    // The tag is the name, so tag lookups and the tests find objects by name.
    var made = new GameObject(name) { tag = name };
    made.transform.position = new Vector3(x, y, z);
    foreach (var type in components) made.AddComponent(type);
    return made;
  }

  static GameObject Prefab(GameObject made)
  {
    // Unload removes the children too, so a template's End and cube leave the scene with it.
    made.Unload();
    return made;
  }
}

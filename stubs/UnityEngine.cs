// Stand-in for the Unity engine (namespace UnityEngine): only the members the scripts in src/ call,
// plus the little the host needs to drive them. No rendering, physics or sound: the scene is a list
// of objects, a raycast looks straight along +z, and sounds are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
  }

  public struct Quaternion
  {
    public Vector3 eulerAngles;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
  }

  public struct Color
  {
    public float r, g, b;
    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
    public override string ToString() => $"({r:0.###}, {g:0.###}, {b:0.###})";
  }

  public struct Material { public Color color; }

  public struct Ray
  {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
  }

  public struct RaycastHit { public Transform transform; }

  public class Collision { public Transform transform; }

  public class AudioClip { public string name; }

  public class Texture2D { }

  public class WaitForSeconds
  {
    public float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public enum KeyCode { None, X, Z }
  public enum FFTWindow { BlackmanHarris }
  public enum ParticleSystemSimulationSpace { Local, World }

  // Scene objects are those made with new GameObject(name); a prefab is one the host unloads, so that
  // Find never sees it and Instantiate puts copies of it into the scene.
  public class GameObject
  {
    public static List<GameObject> scene = new List<GameObject>();
    public string name;
    public string tag = "Untagged";
    public Transform transform;
    public List<Component> components = new List<Component>();
    public List<GameObject> children = new List<GameObject>();

    public GameObject(string name)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      scene.Add(this);
    }

    public Component AddComponent(Type type)
    {
      var component = (Component)Activator.CreateInstance(type);
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
    public Renderer renderer => GetComponent<Renderer>();
    public Animation animation => GetComponent<Animation>();
    public Collider collider => GetComponent<Collider>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

    public static GameObject FindGameObjectWithTag(string tag) => scene.Find(o => o.tag == tag);
    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    public static GameObject[] FindGameObjectsWithTag(string tag) => scene.FindAll(o => o.tag == tag).ToArray();

    // Takes the object and its children out of the scene.
    public void Unload()
    {
      scene.Remove(this);
      children.ForEach(child => child.Unload());
    }
  }

  public class Component
  {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public string tag => gameObject.tag;
    public AudioSource audio => gameObject.GetComponent<AudioSource>();

    // Puts a copy of the object, with copies of its children at their offsets, into the scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
      var copy = new GameObject(original.name) { tag = original.tag };
      foreach (var component in original.components.Skip(1))
      {
        var clone = (Component)component.MemberwiseClone();
        clone.gameObject = copy;
        copy.components.Add(clone);
      }
      copy.transform.position = position;
      copy.transform.eulerAngles = rotation.eulerAngles;
      foreach (var child in original.children)
      {
        var offset = child.transform.position - original.transform.position;
        copy.children.Add(Instantiate(child, position + offset, Quaternion.Euler(0, 0, 0)));
      }
      return copy;
    }

    public static void Destroy(GameObject obj) => obj.Unload();
  }

  public class MonoBehaviour : Component
  {
    // Running coroutines and the game time after which each is resumed.
    public static List<(IEnumerator routine, float after)> coroutines = new List<(IEnumerator, float)>();

    public void StartCoroutine(IEnumerator routine) => Resume(routine);

    static void Resume(IEnumerator routine)
    {
      if (routine.MoveNext())
      {
        coroutines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
      }
    }

    // Called by the host each frame after Update.
    public static void RunCoroutines()
    {
      var due = coroutines.FindAll(c => Time.time > c.after);
      coroutines.RemoveAll(due.Contains);
      due.ForEach(c => Resume(c.routine));
    }
  }

  public class Transform : Component
  {
    Vector3 place;
    public Vector3 eulerAngles;

    // Children move with their parent.
    public Vector3 position
    {
      get => place;
      set
      {
        foreach (var child in gameObject.children) child.transform.position += value - place;
        place = value;
      }
    }

    public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
    // The camera is never rotated, so moving relative to it is moving by v.
    public void Translate(Vector3 v, Transform relativeTo) => position += v;
    public override string ToString() => $"position {position} rotation {eulerAngles}";
  }

  public class Camera : Component
  {
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    public static Camera mainCamera => main;
    // Screen x, y are world x, y: the ray starts at the camera's depth and looks along +z.
    public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x, p.y, transform.position.z), new Vector3(0, 0, 1));
  }

  public class Renderer : Component
  {
    public Material material;
    public bool enabled = true;
    public override string ToString() => $"renderer {(enabled ? "on" : "off")} colour {material.color}";
  }

  public class Collider : Component
  {
    public bool enabled = true;
    public override string ToString() => "collider " + (enabled ? "on" : "off");
  }

  public class TextMesh : Component
  {
    public string text;
    public override string ToString() => $"text \"{text}\"";
  }

  public class ParticleSystem : Component
  {
    public float emissionRate;
    public ParticleSystemSimulationSpace simulationSpace;
    public override string ToString() => "emissionRate " + emissionRate;
  }

  // A clip counts as playing for one second of game time after Play.
  public class Animation : Component
  {
    string clip;
    float started;

    public void Play(string name)
    {
      clip = name;
      started = Time.time;
    }

    public bool IsPlaying(string name) => name == clip && Time.time - started < 1;
    public override string ToString() => "animation " + clip + (IsPlaying(clip) ? " playing" : "");
  }

  public class AudioSource : Component
  {
    public AudioClip playing;

    public void PlayOneShot(AudioClip clip)
    {
      playing = clip;
      Debug.Log(name + " plays " + clip.name);
    }

    public void Stop()
    {
      if (playing != null) Debug.Log(name + " stops " + playing.name);
      playing = null;
    }

    public override string ToString() => "audio " + playing?.name;
  }

  public static class AudioListener
  {
    // The music's level, set by the host: every bin of the spectrum holds it.
    public static float level;
    public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Fill(samples, level);
  }

  public static class Physics
  {
    // The nearest scene object ahead of the ray with an enabled collider within 1 unit of its x and y.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
      var o = ray.origin;
      var found = GameObject.scene
        .Where(g => g.collider is Collider c && c.enabled && g.transform.position.z >= o.z
          && Math.Abs(g.transform.position.x - o.x) <= 1 && Math.Abs(g.transform.position.y - o.y) <= 1)
        .OrderBy(g => g.transform.position.z).FirstOrDefault();
      hit = new RaycastHit { transform = found?.transform };
      return found != null;
    }
  }

  // The host sets these for one frame.
  public static class Input
  {
    public static Vector3 mousePosition;
    public static bool mouseDown;
    public static KeyCode key;
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetKeyDown(KeyCode k) => k == key;
  }

  public static class Time
  {
    public static float deltaTime = 1f / 30;
    public static float time;
  }

  // LoadLevel records the level; the host loads it after the frame.
  public static class Application
  {
    public static string loadedLevelName;
    public static string levelToLoad;
    public static void LoadLevel(string name) => levelToLoad = name;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  // Kept in a small text file beside the program, a key=value a line.
  public static class PlayerPrefs
  {
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

    static Dictionary<string, int> Read() => File.Exists(file)
      ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
      : new Dictionary<string, int>();

    public static int GetInt(string key) => Read().GetValueOrDefault(key);

    public static void SetInt(string key, int value)
    {
      var prefs = Read();
      prefs[key] = value;
      File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() => File.Delete(file);
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
  }

  public static class Mathf
  {
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
  }
}

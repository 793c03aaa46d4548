/*
 * Leaves the instructions scene for GameScene on the first frame the left mouse button or a tap
 * goes down.
 */
using UnityEngine;

[System.Serializable]
public class HowToPlayScript : MonoBehaviour
{
  public virtual void Start ()
  {
  }

  public virtual void Update ()
  {
    if (Input.GetMouseButtonDown(0))
    {
      Application.LoadLevel("GameScene");
    }
  }
}

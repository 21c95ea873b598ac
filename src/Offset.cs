using UnityEngine;

/// <summary>
/// Vertical offset set per object in the editor.
/// </summary>
public class Offset : MonoBehaviour {
  
  public float OffsetY; // used in unity editor to set an offset
}

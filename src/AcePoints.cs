using System;
using UnityEngine;

/// <summary>
/// Plain serializable data; the Start and Update methods are never called by Unity here since it is
/// not a MonoBehaviour.
/// </summary>
[Serializable]
public class AcePoints {
  
  public string[] AcePointsList;
  public int AceValue = 3;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Empty component, kept only to be found in a scene.
/// </summary>
public class GraphEventChoice : MonoBehaviour {



	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

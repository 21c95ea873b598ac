using System;
using UnityEngine;

public class Tip : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Random.value can return 1, which would give index TipsLoc.Length, one past the last tip.
		GetComponent<LocText>().UpdateText("tip"+(Mathf.FloorToInt(FindObjectOfType<LocDatabase>().TipsLoc.Length*UnityEngine.Random.value)));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

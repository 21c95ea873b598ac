using System;
using UnityEngine;

public class Tip : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<LocText>().UpdateText("tip"+UnityEngine.Random.Range(0,FindObjectOfType<LocDatabase>().TipsLoc.Length));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

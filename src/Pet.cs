using UnityEngine;

public class Pet : MonoBehaviour {

	public string Id;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Reports the hovered pet to the GameController and clears it with null on exit. Unlike
	/// adventurer input, this runs while paused too.
	/// </summary>
	void OnMouseEnter() {
		FindObjectOfType<GameController>().DetectMouseOverPet(this);
	}
	
	void OnMouseExit() {
		FindObjectOfType<GameController>().DetectMouseOverPet(null);
	}

	public void Animate(){
		transform.FindChild("Picture").GetComponent<Animator>().Play("use");
	}
}

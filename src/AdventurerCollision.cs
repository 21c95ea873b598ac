/*
 * Forwards mouse presses, releases and hovers on an adventurer's collider to the GameController,
 * naming the adventurer by its parent's tag and ignoring input while Time.timeScale is 0.
 */
using UnityEngine;

public class AdventurerCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnMouseDown(){
		if(Time.timeScale == 0f){
			return;
		}
		FindObjectOfType<GameController>().DetectSelection(transform.parent.transform.tag);
	}

	void OnMouseUp(){
		if(Time.timeScale == 0f){
			return;
		}
		FindObjectOfType<GameController>().DetectSwitch();
	}

	void OnMouseEnter() {
		if(Time.timeScale == 0f){
			return;
		}
		FindObjectOfType<GameController>().DetectMouseOverAdventurer(transform.parent.transform.tag);
	}
	
	void OnMouseExit() {
		if(Time.timeScale == 0f){
			return;
		}
		// The empty tag clears the hover.
		FindObjectOfType<GameController>().DetectMouseOverAdventurer(string.Empty);
	}
}

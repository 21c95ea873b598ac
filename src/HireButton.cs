using UnityEngine;

/// <summary>
/// Button that hires a new party for gold.
/// </summary>
public class HireButton : MonoBehaviour {
  	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  
  void OnMouseDown(){
    FindObjectOfType<PreparationController>().pickParty();
  }
}

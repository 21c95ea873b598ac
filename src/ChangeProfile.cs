using UnityEngine;

/// <summary>
/// Button that toggles the A or B look of one hero slot.
/// </summary>
public class ChangeProfile : MonoBehaviour {
  
  public int CharacterId;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  
  void OnMouseDown(){
    FindObjectOfType<PreparationController>().ChangeProfile(CharacterId);
  }
}

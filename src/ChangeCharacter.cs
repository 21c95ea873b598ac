using UnityEngine;

/// <summary>
/// Arrow button that cycles one hero slot to the previous or next adventurer.
/// </summary>
public class ChangeCharacter : MonoBehaviour {

  public bool IsPrevious;
  public int CharacterId;
  // Use this for initialization
  void Start () {
	
  }
	
  // Update is called once per frame
  void Update () {
	
  }
  
  void OnMouseDown(){
    FindObjectOfType<PreparationController>().ChangeCharacter(CharacterId, IsPrevious);
  }
}

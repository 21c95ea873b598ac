using UnityEngine;

/// <summary>
/// Turns the object off on iOS and Android at start, so it never runs on those platforms.
/// </summary>
public class HideOnMobile : MonoBehaviour
{

  // Use this for initialization
  void Start()
  {
    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
      gameObject.SetActive(false);         
  }
	
	// Update is called once per frame
	void Update ()
  {
	
	}
}

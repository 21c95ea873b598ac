using UnityEngine;

/// <summary>
/// Destroys its object once the current animation state has finished playing.
/// </summary>
public class OneShotFX : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

    // A zero length means the state info is not valid yet, so the check waits.
    if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length != 0)
    {
      // if animation is complete, we destroy it
      if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length)//animation length set in unity editor
      {
        // Destroys once normalizedTime reaches the state's length value.
        Destroy(transform.gameObject);
      }
    }
	}
}

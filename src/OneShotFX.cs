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
      if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
      {
        // Destroys once normalizedTime reaches 1, the end of the state's first loop.
        Destroy(transform.gameObject);
      }
    }
	}
}

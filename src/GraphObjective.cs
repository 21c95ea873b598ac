/*
 * Shows the scene objects named Crown and FX_Shine for 1.5 seconds when StartAnim is called;
 * Update counts the timer down, and StopAnim hides them again, as it also does at Start.
 */
using UnityEngine;

public class GraphObjective : MonoBehaviour
{
  private float _animTime;

  // Use this for initialization
  void Start () {

    StopAnim();
  }
	
	// Update is called once per frame
	void Update () {
                                                             
    // animation
    if (_animTime > 0)
    {
      _animTime -= Time.deltaTime;

      // Only the frame that crosses zero hides them; after that _animTime stays non-positive and
      // Update does nothing.
      if (_animTime <= 0) StopAnim();
      }

    }

  public void StartAnim()
  {
      _animTime = 1.5f;
    GameObject.Find("Crown").GetComponent<SpriteRenderer>().enabled = true;
    GameObject.Find("FX_Shine").GetComponent<SpriteRenderer>().enabled = true;
  }

  public void StopAnim()
  {
    GameObject.Find("Crown").GetComponent<SpriteRenderer>().enabled = false;
    GameObject.Find("FX_Shine").GetComponent<SpriteRenderer>().enabled = false;
  }
}

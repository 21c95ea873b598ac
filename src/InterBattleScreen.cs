/*
 * Plays InterBattleAnimation on demand and, 1.5 seconds later, asks the GameController once to
 * change the background; the Animator stays disabled until StartAnimation.
 */
using UnityEngine;

public class InterBattleScreen : MonoBehaviour {

  private float _waitingtime;

	// Use this for initialization
	void Start ()
  {
    GetComponent<Animator>().enabled = false;
    
  }

  public void StartAnimation()
  {
    GetComponent<Animator>().enabled = true;
    GetComponent<Animator>().Play("InterBattleAnimation");
    _waitingtime = 1.5f;
  }

  // Update is called once per frame
  void Update()
  {
    if (_waitingtime > 0)
    {
      _waitingtime -= Time.deltaTime;
      if (_waitingtime <= 0)
      {
        FindObjectOfType<GameController>().ChangeBackground();
      }
    }
  }
}

using UnityEngine;

/// <summary>
/// Destroys its object after LifeTime seconds of scaled time.
/// </summary>
public class TimedObject : MonoBehaviour {

  public float LifeTime;

  private float _timer;

	// Use this for initialization
	void Start () {

    // LifeTime is read once at Start, so later changes have no effect.
    _timer = LifeTime;
	}
	
	// Update is called once per frame
	void Update ()
  {
    _timer -= Time.deltaTime;
    if (_timer <= 0)
      Destroy(gameObject);
	}
}

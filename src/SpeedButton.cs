/*
 * Toggles the global speed coefficient between 1 and 3, swapping the button sprite and playing a
 * matching sound; clicks and direct ChangeSpeed calls do nothing while timeScale is 0.
 */
using UnityEngine;

public class SpeedButton : MonoBehaviour {

  public Sprite PicOff;
  public Sprite PicOn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  #region mouse interactions

  void OnMouseDown()
  {
    if (Time.timeScale == 0) return;

    // Speed change
    ChangeSpeed();
  }

  #endregion

  public void ChangeSpeed()
  {
    if (Time.timeScale == 0) return;

    // Any value other than exactly 3 switches to fast speed.
    if (Variables.SPEED_COEFF == 3.0f)
    {
      GetComponent<SpriteRenderer>().sprite = PicOff;
      Variables.SPEED_COEFF = 1.0f;
      FindObjectOfType<SoundManager>().PlaySound("SpeedOff");
    }
    else
    {
      GetComponent<SpriteRenderer>().sprite = PicOn;
      Variables.SPEED_COEFF = 3.0f;
      FindObjectOfType<SoundManager>().PlaySound("SpeedOn");
    }


  }
}

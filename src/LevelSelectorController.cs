/*
 * Hides the play button and level picture on Awake and shows them again through SetAllActive,
 * which a level tile calls when it is chosen.
 */
using UnityEngine;

public class LevelSelectorController : MonoBehaviour {

	public  GameObject PlayButton;

    GameObject BigPic;
    GameObject Title;
    GameObject Desc;

	// Use this for initialization
	void Awake () {
        this.PlayButton = GameObject.Find("PlayButton");
        this.PlayButton.SetActive(false);
        this.BigPic = GameObject.Find("Pic");
        this.BigPic.SetActive(false);
	}

	public void SetAllActive(){
        this.PlayButton.SetActive(true);
        this.BigPic.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	}
}

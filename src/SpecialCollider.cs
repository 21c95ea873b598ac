/*
 * Click and hover target for the selected adventurer's special: a press asks GameController to
 * handle it, hovering shows its info with the special power, and leaving hides the popup; all
 * input is ignored while timeScale is 0.
 */
using UnityEngine;

public class SpecialCollider : MonoBehaviour {


	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnMouseDown()
    {
        if (Time.timeScale == 0) return;

        FindObjectOfType<GameController>().detectSpecial();
    }

    void OnMouseOver()
    {
        if (Time.timeScale == 0) return;

        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer()._info.Special, FindObjectOfType<GameController>().GetSelectedAdventurer()._info.SpecialPower);
    }

    void OnMouseExit()
    {
        if (Time.timeScale == 0) return;

        FindObjectOfType<PopupManager>().HideInfos();
    }
}

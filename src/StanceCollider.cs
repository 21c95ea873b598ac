/*
 * Click and hover target for the selected adventurer's stance: a press asks GameController to
 * change it, hovering shows the stance info, and leaving hides the popup, with all input ignored
 * while timeScale is 0.
 */
using UnityEngine;

public class StanceCollider : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    #region mouse interactions

    void OnMouseDown()
    {
        if (Time.timeScale == 0) return;
            
        // Stance change
        FindObjectOfType<GameController>().DetectStance();
    }

    void OnMouseOver()
    {
        if (Time.timeScale == 0) return;

        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer()._info.Stance, 0);
    }

    void OnMouseExit()
    {
        if (Time.timeScale == 0) return;

        FindObjectOfType<PopupManager>().HideInfos();
    }

    #endregion
}

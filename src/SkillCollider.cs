/*
 * Turns mouse events on a skill's collider into calls on the scene's GameController and
 * PopupManager. Hovering shows the popup for the skill with SkillId, leaving hides it, and
 * clicking hides it and reports the selection. Each handler does nothing while Time.timeScale is
 * zero.
 */
using UnityEngine;

public class SkillCollider : MonoBehaviour {
	public int SkillId;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown(){
		if(Time.timeScale == 0) return;
		GameObject.FindObjectOfType<PopupManager>().HideInfos();
		GameObject.FindObjectOfType<GameController>().detectSkillSelection(SkillId);
	}

	void OnMouseOver(){
		if(Time.timeScale == 0) return;
		var g = GameObject.FindObjectOfType<GameController>().GetSkillFromHud(SkillId);
		GameObject.FindObjectOfType<PopupManager>().DisplayInfos(g, 0f);
	}

	void OnMouseExit(){
		if(Time.timeScale == 0) return;
		GameObject.FindObjectOfType<PopupManager>().HideInfos();
	}
}

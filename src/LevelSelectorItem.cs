/*
 * Drives one level tile. Start unlocks the tile when the saved Fame reaches FameNeeded, and shows
 * a crown when the dungeon's saved value is 1. Clicking an unlocked tile fills the shared info
 * panel and records the chosen dungeon.
 */
using UnityEngine;

public class LevelSelectorItem : MonoBehaviour {
	
	public Sprite PicOff;
	public Sprite PicOn;
    public Sprite PicLocked;
	
	public string Dungeon;
	public Sprite DungeonPic;
	
	public bool IsPreparation;
	
	public int FameNeeded;

    public bool IsDefault;

    private bool isAvailable;
	
	// Use this for initialization
	void Start () {
		// A default tile fills the panel at startup before its lock is checked, so this happens
		// even when the tile is locked.
		if(IsDefault){
			setInfos();
		}

		// PlayerPrefs.GetInt returns 0 for a missing key, so a tile that needs 0 fame is open on a
		// fresh save.
		if(FameNeeded <= PlayerPrefs.GetInt("Fame")){
			this.isAvailable = true;
			this.transform.FindChild("FamePic").gameObject.SetActive(false);
		}else{
			this.GetComponent<SpriteRenderer>().sprite = this.PicLocked;
			this.transform.FindChild("FamePic").transform.FindChild("FameText").GetComponent<TextMesh>().text = this.FameNeeded.ToString();
		}
        if (PlayerPrefs.GetInt(this.Dungeon) == 1)
        {
            this.transform.FindChild("CrownPic").GetComponent<SpriteRenderer>().enabled = true;
        }
	}
	
	void OnMouseDown() {
		if(!isAvailable){
			return;
		}
		setInfos();
	}

    void setInfos()
    {
        // The panel is activated first because GameObject.Find, used just below for Pic and
        // PlayButton, does not find inactive objects.
        GameObject.FindObjectOfType<LevelSelectorController>().SetAllActive();
        GameObject.Find("TitleText").GetComponent<LocText>().UpdateText(this.Dungeon);
        GameObject.Find("DescText").GetComponent<LocText>().UpdateText(this.Dungeon + "Desc");
       	GameObject.Find("Pic").GetComponent<SpriteRenderer>().sprite = this.DungeonPic;

		if(this.IsPreparation){
            GameObject.Find("PlayButton").GetComponent<NavigationButton>().StateToStartOnClick = "PreparationState";
		}else{
            GameObject.Find("PlayButton").GetComponent<NavigationButton>().StateToStartOnClick = "GameState";
		}
        PlayerInfos.CHOSEN_DUNGEON = Dungeon;
    }

	void OnMouseEnter() {
		if(!isAvailable){
			return;
		}
		this.GetComponent<SpriteRenderer>().sprite = this.PicOn;
	}
	
	void OnMouseExit() {
		if(!isAvailable){
			return;
		}
		this.GetComponent<SpriteRenderer>().sprite = this.PicOff;
	}
}

/*
 * Turns a shop item into a three-level upgrade whose saved SaveId value is its level, from 0 to 3.
 * While the level is under 3, the price and pictures shown are the ones at that index in
 * GoldValues, SmallPictures and BigPictures.
 */
using UnityEngine;

public class MetashopMerchant : MetashopClickableItem {

    public Sprite[] BigPictures;
    public Sprite[] SmallPictures;
    public int[] GoldValues;

	// Use this for initialization
	void Start () {
	
	    // 3 is max merchant level
	    if(PlayerPrefs.GetInt(this.SaveId)>2){
            this.HideAll();
        }
        this.init();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void init()
    {
	    // 3 is max merchant level
	    if(PlayerPrefs.GetInt(this.SaveId)>2){
            return;
        }

        //show price and pictures of the next merchant level
        this.GoldValue = this.GoldValues[PlayerPrefs.GetInt(this.SaveId)];
        this.GetComponent<SpriteRenderer>().sprite = this.SmallPictures[PlayerPrefs.GetInt(this.SaveId)];
        this.BigPicture = this.BigPictures[PlayerPrefs.GetInt(this.SaveId)];
        this.transform.FindChild("priceBar").FindChild("PriceText").GetComponent<TextMesh>().text = this.GoldValue.ToString();
        this.GetComponent<SpriteRenderer>().enabled = true;
        this.transform.FindChild("priceBar").GetComponent<SpriteRenderer>().enabled = true;
        this.transform.FindChild("priceBar").FindChild("PriceText").GetComponent<TextMesh>().renderer.enabled = true;
    }

    /// <summary>
    /// By the time this runs after a purchase, the buy button has already raised the level. So it
    /// shows the next tier until the level passes 2, and then hides.
    /// </summary>
    override public void HideAll()
    {
        // 3 is max merchant level
        if(PlayerPrefs.GetInt(this.SaveId)>2){
            this.GetComponent<SpriteRenderer>().enabled = false;
            this.transform.FindChild("priceBar").GetComponent<SpriteRenderer>().enabled = false;
            this.transform.FindChild("priceBar").FindChild("PriceText").GetComponent<TextMesh>().renderer.enabled = false;
        }else{
            init();
        }
    }
}

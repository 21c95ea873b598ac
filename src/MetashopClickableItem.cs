/*
 * Represents a one-off shop item: a saved value of 1 under SaveId marks it as bought and hides it
 * at Start. Clicking a visible item shows its big picture, title and description, and passes the
 * item to the buy button.
 */
using UnityEngine;

public class MetashopClickableItem : MonoBehaviour {

    public Sprite BigPicture;
    public int GoldValue;
    public int CrystalValue;
    public string SaveId;

	// Use this for initialization
	void Start () {
        //if item was already bought
        if (PlayerPrefs.GetInt(this.SaveId) == 1)
        {
            this.HideAll();
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// This is virtual so that MetashopMerchant can show its next level instead of hiding.
    /// </summary>
    virtual public void HideAll()
    {
        this.GetComponent<SpriteRenderer>().enabled = false;
        this.transform.FindChild("priceBar").GetComponent<SpriteRenderer>().enabled = false;
        this.transform.FindChild("priceBar").FindChild("PriceText").GetComponent<TextMesh>().renderer.enabled = false;
    }

    void OnMouseDown()
    {
        if (!this.GetComponent<SpriteRenderer>().enabled)
        {
            return;
        }
        //show big picture and buy button
        GameObject.Find("big_picture").GetComponent<SpriteRenderer>().sprite = this.BigPicture;
        // Sorting order 10 brings the picture forward, and the buy button sets it back to -100
        // after a purchase.
        GameObject.Find("big_picture").GetComponent<SpriteRenderer>().sortingOrder = 10;
        GameObject.Find("BuyButton").GetComponent<MetashopBuyButton>().SelectItem(this);
        GameObject.Find("SelectedTitle").GetComponent<LocText>().UpdateText(this.SaveId);
        GameObject.Find("SelectedDesc").GetComponent<LocText>().UpdateText(this.SaveId+"Desc");
    }
}

/*
 * Acts as the shop's buy button. It stays hidden until an affordable item is selected. A click
 * then spends gold and crystals, raises the item's saved counter and asks the item to hide itself.
 */
using UnityEngine;

public class MetashopBuyButton : MonoBehaviour {

    public MetashopClickableItem selectedItem;

	// Use this for initialization
	void Start () {
        this.GetComponent<SpriteRenderer>().enabled = false;
        this.transform.FindChild("Buytext").GetComponent<TextMesh>().renderer.enabled = false;
	}

    //show buy button if enough money for selected item
    public void SelectItem(MetashopClickableItem item)
    {
        // The button is hidden first so that picking an unaffordable item after an affordable one
        // does not leave it armed for the earlier item.
        this.GetComponent<SpriteRenderer>().enabled = false;
        this.transform.FindChild("Buytext").GetComponent<TextMesh>().renderer.enabled = false;
        // Both currencies must cover the price. For example, a price of 100 gold against 80 saved
        // coins returns here, and selectedItem keeps its old value.
        if(item.GoldValue>PlayerPrefs.GetInt("GoldCoins")){
            return;
        }
        if(item.CrystalValue>PlayerPrefs.GetInt("Crystals")){
            return;
        }
        this.GetComponent<SpriteRenderer>().enabled = true;
        this.transform.FindChild("Buytext").GetComponent<TextMesh>().renderer.enabled = true;
        this.selectedItem = item;
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnMouseDown()
    {
        // The sprite renderer's enabled flag is the state SelectItem sets when the selected item
        // is affordable.
        if (!this.GetComponent<SpriteRenderer>().enabled)
        {
            return;
        }
        this.GetComponent<SpriteRenderer>().enabled = false;
        this.transform.FindChild("Buytext").GetComponent<TextMesh>().renderer.enabled = false;
        GameObject.Find("big_picture").GetComponent<SpriteRenderer>().sortingOrder = -100;
        GameObject.Find("SelectedTitle").GetComponent<LocText>().UpdateText(string.Empty);
        GameObject.Find("SelectedDesc").GetComponent<LocText>().UpdateText(string.Empty);

        // The counter is raised before HideAll because a merchant's HideAll reads it to decide
        // whether to show its next level or hide.
        PlayerPrefs.SetInt(this.selectedItem.SaveId, PlayerPrefs.GetInt(this.selectedItem.SaveId)+1);
        PlayerPrefs.SetInt("GoldCoins", PlayerPrefs.GetInt("GoldCoins")-this.selectedItem.GoldValue);
        PlayerPrefs.SetInt("Crystals", PlayerPrefs.GetInt("Crystals")-this.selectedItem.CrystalValue);
        GameObject.Find("MoneyText").GetComponent<PlayerPrefsText>().UpdateText();
        GameObject.Find("CrystalText").GetComponent<PlayerPrefsText>().UpdateText();

        this.selectedItem.GetComponent<MetashopClickableItem>().HideAll();
        PlayerPrefs.Save();
    }
}

/*
 * One merchant offer. SetInfos shows an item icon and price, UpdateBuyable hides the buy button
 * once the price exceeds current gold, and Buy spends gold and hands the item to
 * PreparationController.
 */
using UnityEngine;

public class ShoppeItem : MonoBehaviour {
  private int _price;
  private string _item;
  
  private bool _active = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  
  public void SetInfos(string id, int price){
    transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(id);
    transform.FindChild("PriceText").GetComponent<TextMesh>().text = price.ToString();
    _price = price;
    _item = id;
  }
  
  public void UpdateBuyable(){
    // Strict comparison: a 40 price with 40 gold stays buyable. Nothing shown sets _active back to
    // true.
    if(_price > PlayerPrefs.GetInt("GoldCoins")){
      _active = false;
      transform.FindChild("buyButton").gameObject.SetActive(false);
    }
  }
  
  public void Buy(){
    if(!_active) return;
    
    FindObjectOfType<SoundManager>().PlaySound("Money");
    PlayerPrefs.SetInt("GoldCoins", PlayerPrefs.GetInt("GoldCoins") - _price);
    FindObjectOfType<PreparationController>().startingStuff.Add(_item);
    FindObjectOfType<PreparationController>().UpdateCoinsInfos();
    // Deactivated so it can't be bought twice and is skipped by later GameObject.Find lookups.
    gameObject.SetActive(false);
  }
}

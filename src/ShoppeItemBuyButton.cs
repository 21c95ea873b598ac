using UnityEngine;

/// <summary>
/// Forwards a click to the shop slot with the same index.
/// </summary>
public class ShoppeItemBuyButton : MonoBehaviour {
  
  public int Id;
  // Use this for initialization
  void Start () {
	
  }
	
  // Update is called once per frame
  void Update () {
	
  }
  
  void OnMouseDown(){
    GameObject.Find("ShoppeItem" + Id).GetComponent<ShoppeItem>().Buy();
  }
}

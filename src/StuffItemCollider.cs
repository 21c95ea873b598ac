/*
 * Mouse handling for the selected adventurer's equipment slots: a press selects the slot's item
 * with the equipment flag set, a release runs the controller's drop checks in turn, and hovering
 * shows or hides the item popup. Presses and releases on a slot whose Picture renderer is off are
 * ignored, and every handler does nothing while timeScale is 0.
 */
using UnityEngine;

public class StuffItemCollider : MonoBehaviour
{

  #region variables

  /// <summary>
  /// Slot code read by OnMouseOver: 10 weapon, 11 armour, 12 weapon rune, 13 armour rune.
  /// </summary>
  public int ItemId;

  #endregion

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  #region mouse interactions

  void OnMouseDown()
  {
    if (Time.timeScale == 0) return;
            
    // Item selection
    if (!transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled) return;
    FindObjectOfType<GameController>().DetectItemSelection(ItemId, true);
  }

  void OnMouseUp()
  {
    if (Time.timeScale == 0) return;

    if (!transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled) return;

    // Item drop on pet
    FindObjectOfType<GameController>().DetectDropItemOnPet();
    // Item drop on hero icon
    FindObjectOfType<GameController>().DetectItemDropOnCharacter();
    // Item drop inside inventory, to move back
    FindObjectOfType<GameController>().DetectRuneSwitch();
    FindObjectOfType<GameController>().DetectItemBackToInventory();
    FindObjectOfType<GameController>().DetectItemReinit();
  }

  void OnMouseEnter()
  {
    if (Time.timeScale == 0) return;
    FindObjectOfType<GameController>().DetectMouseOverItem(ItemId);
  }

  void OnMouseExit()
  {
    if (Time.timeScale == 0) return;
    FindObjectOfType<GameController>().DetectMouseOverItem(-1);
    FindObjectOfType<PopupManager>().HideInfos();
  }

  void OnMouseOver()
  {
    if (Time.timeScale == 0) return;
    // Without a selected adventurer there is no equipment to describe.
    if (FindObjectOfType<GameController>().GetSelectedAdventurer() == null) return;
    switch (ItemId)
    {
      // weapon
      case 10:
      // Unlisted ids fall through to the weapon, so any slot code other than 11 to 13 shows the
      // weapon's info.
      default:
        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Weapon.Id, 0);
        break;
      // armor
      case 11:
        // Empty armour or rune slots show no popup.
        if (FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Armor == null) return;
        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Armor.Id, 0);
        break;
      // weapon rune
      case 12:
        if (FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Weapon_Rune == null) return;
        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Weapon_Rune.Id, 0);
        break;
      // armor rune
      case 13:
        if (FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Armor_Rune == null) return;
        FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController>().GetSelectedAdventurer().CurrentStuff.Armor_Rune.Id, 0);
        break;
    }
  }

  #endregion
}

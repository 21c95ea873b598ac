/*
 * Runs the party preparation screen. It rolls three adventurers and the player's pets, fills the
 * hero sheets, pet slots and merchant offers, and keeps gold-dependent buttons in step with the
 * GoldCoins preference. The button scripts call pickParty, ChangeCharacter, ChangeProfile and
 * Leave, and ShoppeItem.Buy adds to startingStuff and calls UpdateCoinsInfos. Leave saves
 * preferences and copies the party and bought items into PlayerInfos for the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreparationController : MonoBehaviour {

  public AdventurerInfos[] currentAdvs;
  private string[] currentPets;
  public List<string> startingStuff = new List<string>();

	// Use this for initialization
	void Start () {
    // Customization flag, read before pickParty below, since UpdateAdventurersInfos hides the
    // previous/next arrows when it is off.
    PlayerInfos.CUSTO_UNLOCKED = PlayerPrefs.GetInt("PartyCusto") == 1;

    if(PlayerPrefs.GetInt("GoldCoins") < 10){
      GameObject.Find("HireBtn").SetActive(false);
    }
    
    // The shop only exists from merchant level 1; its three offers are filled before the free
    // first roll.
    if(PlayerPrefs.GetInt("Merchant") <= 0){
      GameObject.Find("Shoppe").SetActive(false);
    }else{
      UpdateItems();
      GameObject.Find("Shoppe").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<ShoppeCollection>().GetShoppeWithLevel(PlayerPrefs.GetInt("Merchant"));
    }
    pickParty(true);
	}
  
  /// <summary>
  /// A paid roll costs 10 gold with no balance check here; the hire button is hidden below 10 gold.
  /// Start passes free = true for the initial party.
  /// </summary>
  public void pickParty(bool free = false){
    if(!free){
      FindObjectOfType<SoundManager>().PlaySound("Money");
      PlayerPrefs.SetInt("GoldCoins", PlayerPrefs.GetInt("GoldCoins") - 10);    
      UpdateCoinsInfos();
    }

    currentAdvs = FindObjectOfType<AdventurerCollection>().GetAdventurers();
    UpdateAdventurersInfos();

    // Shuffled only when there is more than one pet to order; PICKED_PETS gets the same array that
    // UpdatePets shows.
    if(PlayerInfos.GetPets().Count > 1){
      currentPets = Utils.RandomizeStringArray(PlayerInfos.GetPets().ToArray());
    }else{
      currentPets = PlayerInfos.GetPets().ToArray();
    }

    PlayerInfos.PICKED_PETS = currentPets;
    UpdatePets();
  }
  
  private void UpdatePets(){
    // GameObject.Find skips inactive objects, so the null checks return early when an earlier roll
    // already hid these slots.
    if(currentPets.Length == 0){
      if(GameObject.Find("PetItem0") == null) return;
      GameObject.Find("PetItem0").SetActive(false);
      GameObject.Find("PetItem1").SetActive(false);
    }else if(currentPets.Length == 1){
      if(GameObject.Find("PetItem1") == null) return;
      initPet(0, currentPets[0]);
      GameObject.Find("PetItem1").SetActive(false);
    }else{
      // With two or more pets only the first two get slots; the rest stay in PICKED_PETS without
      // being shown.
      initPet(1, currentPets[1]);
      initPet(0, currentPets[0]);
    }
  }
  
  private void initPet(int id, string petId){
    GameObject petItem = GameObject.Find("PetItem" + id);
    petItem.transform.FindChild("petName").GetComponent<LocText>().UpdateText(petId);
    // The old Picture is replaced by a fresh instance of Resources/Pets/<petId> at the same local
    // position.
    Vector3 pos = petItem.transform.FindChild("Picture").localPosition;
    Destroy(petItem.transform.FindChild("Picture").gameObject);
    GameObject pet = (GameObject)Instantiate(Resources.Load("Pets/" + petId));
    pet.transform.parent = petItem.transform;
    pet.transform.localPosition = pos;
    // Renamed so a later roll can find it again; the instance would otherwise carry a (Clone)
    // suffix.
    pet.name = "Picture";
  }
  
  private void UpdateItems(){
    string[] items = Shoppe.GetItems();
    
    // Only the first three shuffled ids are offered; every level table lists four or more ids.
    for(int i = 0; i < 3; i++){
      GameObject.Find("ShoppeItem" + i).GetComponent<ShoppeItem>().SetInfos(items[i], Shoppe.GetItemCost(items[i]));
      GameObject.Find("ShoppeItem" + i).GetComponent<ShoppeItem>().UpdateBuyable();
    }
  }
  
  public void UpdateCoinsInfos(){
    GameObject.Find("GoldText").GetComponent<PlayerPrefsText>().UpdateText();
    if(PlayerPrefs.GetInt("GoldCoins") < 10){
      GameObject.Find("HireBtn").SetActive(false);
    }

    // Bought items deactivate themselves, so Find returns null for them and only the remaining
    // offers are rechecked.
    for(int i = 0; i < 3; i++){
      if(GameObject.Find("ShoppeItem" + i) != null){
        GameObject.Find("ShoppeItem" + i).GetComponent<ShoppeItem>().UpdateBuyable();
      }
    }
  }
  
  private void UpdateAdventurersInfos(){
    // Fills HeroSheet0 to HeroSheet2 from currentAdvs[0..2], so currentAdvs needs at least three
    // entries.
    for(int i = 0; i < 3; i++){
      AdventurerInfos adv = currentAdvs[i];
      
      GameObject sheet = GameObject.Find("HeroSheet" + i);
      
      sheet.transform.FindChild("HeroDesc").GetComponent<LocText>().UpdateText(adv.Id + "Desc");
      sheet.transform.FindChild("HeroName").GetComponent<LocText>().UpdateText(adv.Sheet.Name);
      sheet.transform.FindChild("HeroPic").GetComponent<SpriteRenderer>().sprite = adv.PreparationPic;
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("STR").GetComponent<TextMesh>().text = adv.Sheet.STRENGTH.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("RES").GetComponent<TextMesh>().text = adv.Sheet.RESISTANCE.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("INT").GetComponent<TextMesh>().text = adv.Sheet.INTEL.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("WIS").GetComponent<TextMesh>().text = adv.Sheet.WISDOM.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("DEX").GetComponent<TextMesh>().text = adv.Sheet.DEXTERITY.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("DOD").GetComponent<TextMesh>().text = adv.Sheet.DODGE.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("HEA").GetComponent<TextMesh>().text = adv.Sheet.HEALTH.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("SP").GetComponent<TextMesh>().text = adv.Sheet.SpecialPower.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("LCK").GetComponent<TextMesh>().text = adv.Sheet.LUCK.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("CHA").GetComponent<TextMesh>().text = adv.Sheet.CHARISMA.ToString();
      sheet.transform.FindChild("HeroSkills").transform.FindChild("SpecialPic").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetSpecialSpriteWithId(adv.Sheet.Special);
      
      if(!PlayerInfos.CUSTO_UNLOCKED){
        sheet.transform.FindChild("PrevCharacter").gameObject.SetActive(false);
        sheet.transform.FindChild("NextCharacter").gameObject.SetActive(false);
      }      
      
      // StartingStuff[0] is always the weapon; a shield icon shows only when a second entry
      // exists.
      if(adv.Sheet.StartingStuff.Length > 1){
         sheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().enabled = true;
         sheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.Sheet.StartingStuff[1]);
      } else {
        sheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().enabled = false;
      }
      sheet.transform.FindChild("HeroStuff").transform.FindChild("Weapon").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.Sheet.StartingStuff[0]);
      
      // The A/B profile toggle appears only when CHARACTERS at this token is 1. Its label is the
      // localized "profile" text with " A" or " B" appended.
      sheet.transform.FindChild("ProfileButton").gameObject.SetActive(PlayerInfos.CHARACTERS[adv.Token] == 1);
      if(PlayerInfos.CHARACTERS[adv.Token] == 1){
        sheet.transform.FindChild("ProfileButton").transform.FindChild("PictureB").GetComponent<SpriteRenderer>().enabled = adv.IsProfileB;
        sheet.transform.FindChild("ProfileButton").transform.FindChild("ProfileText").GetComponent<LocText>().UpdateText("profile");
        sheet.transform.FindChild("ProfileButton").transform.FindChild("ProfileText").GetComponent<TextMesh>().text += !adv.IsProfileB ? " A" : " B";
      }
    }
  }
  
  public void Leave(){
    // Saving here persists gold spent on hiring and shopping before the scene change.
    PlayerPrefs.Save();
    PlayerInfos.PICKED_PARTY = currentAdvs;
    PlayerInfos.STARTING_ITEMS = startingStuff.ToArray();
  }
  
  public void ChangeCharacter(int id, bool isPrev){
    // Steps -1 or +1 from the slot's current token, then redraws all three sheets.
    AdventurerInfos adv = FindObjectOfType<AdventurerCollection>().GetAvailableAdventurerWithToken(currentAdvs[id].Token, isPrev ? -1 : 1);
    currentAdvs[id] = adv;
    UpdateAdventurersInfos();
  }
  
  public void ChangeProfile(int id){
    // Switches between the A and B arrays at the same token index, keeping the token and flipping
    // only the profile variant.
    if(currentAdvs[id].IsProfileB){
      currentAdvs[id] = FindObjectOfType<AdventurerCollection>().Adventurers[currentAdvs[id].Token];
    }else{
      currentAdvs[id] = FindObjectOfType<AdventurerCollection>().AdventurersB[currentAdvs[id].Token];
    }
    UpdateAdventurersInfos();
  }
  
	// Update is called once per frame
	void Update () {
	
	}
}

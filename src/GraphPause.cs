/*
 * Fills the three pause-screen hero sheets from the game controller's adventurers: for each index
 * it looks up the adventurer and the sheet by suffixed name, then writes the localized description
 * and name keys, the still picture, ten stat values, the special icon and the equipment icons. It
 * runs once per call with no per-frame work, so a caller must invoke UpdateAdventurersInfos again
 * whenever the party or its gear changes.
 */
using UnityEngine;

public class GraphPause : MonoBehaviour
{

  // Use this for initialization
  void Start()
  {
		
  }
	
	// Update is called once per frame
	void Update () 
  {
	}

  public void UpdateAdventurersInfos()
  {
    // One controller lookup serves all three sheets, while SpriteCollection is looked up again for
    // each icon.
    GameController gc = FindObjectOfType<GameController>();

    // Fixed count of three: sheets PauseHeroSheet0 to PauseHeroSheet2 pair with ids adventurer0 to
    // adventurer2 by index.
    for (int i=0;i<3;i++)
    {
      Adventurer adv = gc.GetAdventurerWithId("adventurer" + i);
      // GameObject.Find searches the whole scene by name and returns only active objects, so the
      // pause sheets must be active when this runs.
      GameObject pausesheet = GameObject.Find("PauseHeroSheet" + i);

      // desc
             pausesheet.transform.FindChild("HeroDesc").GetComponent<LocText>().UpdateText(adv._info.Id+"Desc");
      // name
      pausesheet.transform.FindChild("HeroName").GetComponent<LocText>().UpdateText(adv._info.Name);
      // pic
      pausesheet.transform.FindChild("HeroPic").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetAdventurerStill(adv._info.Id);
      // detail button
      pausesheet.transform.FindChild("ProfileButton").gameObject.SetActive(false);
      // skills
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("STR").GetComponent<TextMesh>().text = adv._info.STRENGTH.ToString();
      // Each stat goes into the child text under HeroSkills/Texts named by its abbreviation,
      // written with ToString and not localized.
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("RES").GetComponent<TextMesh>().text = adv._info.RESISTANCE.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("INT").GetComponent<TextMesh>().text = adv._info.INTEL.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("WIS").GetComponent<TextMesh>().text = adv._info.WISDOM.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("DEX").GetComponent<TextMesh>().text = adv._info.DEXTERITY.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("DOD").GetComponent<TextMesh>().text = adv._info.DODGE.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("HEA").GetComponent<TextMesh>().text = adv._info.HEALTH.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("SP").GetComponent<TextMesh>().text = adv._info.SpecialPower.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("LCK").GetComponent<TextMesh>().text = adv._info.LUCK.ToString();
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("Texts").transform.FindChild("CHA").GetComponent<TextMesh>().text = adv._info.CHARISMA.ToString();
      // special
      pausesheet.transform.FindChild("HeroSkills").transform.FindChild("SpecialPic").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetSpecialSpriteWithId(adv._info.Special);
      // weapons
      pausesheet.transform.FindChild("HeroStuff").transform.FindChild("Weapon").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.CurrentStuff.Weapon.Id);
      // The weapon icon above is set unconditionally, whereas armour and both runes toggle their
      // renderer, so an empty slot shows nothing rather than the sprite left by an earlier
      // refresh.
      if (adv.CurrentStuff.Armor != null)
      {
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().enabled = true;
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.CurrentStuff.Armor.Id);
      }
      else
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("Shield").GetComponent<SpriteRenderer>().enabled = false;
      if (adv.CurrentStuff.Weapon_Rune != null)
      {
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("WeaponRune").GetComponent<SpriteRenderer>().enabled = true;
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("WeaponRune").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.CurrentStuff.Weapon_Rune.Id);
      }
      else
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("WeaponRune").GetComponent<SpriteRenderer>().enabled = false;
      if (adv.CurrentStuff.Armor_Rune != null)
      {
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("ShieldRune").GetComponent<SpriteRenderer>().enabled = true;
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("ShieldRune").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(adv.CurrentStuff.Armor_Rune.Id);
      }
      else
        pausesheet.transform.FindChild("HeroStuff").transform.FindChild("ShieldRune").GetComponent<SpriteRenderer>().enabled = false;
    }
  }
}

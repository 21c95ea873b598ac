/*
 * Holds the game's static item tables and picks random loot from them. Item_Infos is a plain
 * record, and Item_Data keeps the shared ITEMS and POTIONS tables. GetRandomLoot scores each ITEMS
 * entry against a luck window built from luck, chapter and the chosen totem, then draws one
 * candidate at random with equal odds. GetPotion supplies potions, and GetItem, which searches
 * ITEMS before POTIONS, supplies the fallback item.
 */
using UnityEngine;

[System.Serializable]
public class Item_Infos {


    public string Id;
    public string Name;
    /// <summary>
    /// Holds one of the TYPE_ constants; GetRandomLoot switches on the raw values 0 to 4, so the
    /// constants and those cases must stay in step.
    /// </summary>
    public int Type;
    //mod is negative for magic weapons
    public float Modifier;
    //"RANGED" for guns, rune kind for runes
    public string ExtraVariable;
    //value coefficient
    public float ValueCoeff;

	/// <summary>
	/// Runes pass a rune constant and their own coefficient, while other items keep the defaults
	/// "NONE" and 1.0.
	/// </summary>
	public Item_Infos(string id , string name , int type , float mod, string extra = "NONE",float valueCoeff = 1.0f)
	{
		this.Id = id;
		this.Name = name;
		this.Type = type;
		this.Modifier = mod;
        this.ExtraVariable = extra;
        this.ValueCoeff = valueCoeff;
	}
}

public class Item_Data : MonoBehaviour {

	public static int TYPE_WEAPON = 0;
	public static int TYPE_ARMOR = 1;
    public static int TYPE_RUNE = 2;
    public static int TYPE_POTION = 3;
    public static int TYPE_SCROLL = 4;

    public static string RUNE_FIRE = "FIRE";
    public static string RUNE_WATER = "WATER";
    public static string RUNE_EARTH = "EARTH";
    public static string RUNE_WIND = "WIND";
    public static string RUNE_BLOOD = "BLOOD";
    public static string RUNE_POISON = "POISON";
    public static string RUNE_WISDOM = "WISDOM";

	public static Item_Infos[] ITEMS = new Item_Infos[]{
        //default weapons
        new Item_Infos("MEW_1", "Short Sword", TYPE_WEAPON, 0f),
        new Item_Infos("MEW_2", "Bronze Sword",TYPE_WEAPON,1f),
        new Item_Infos("MEW_3", "Broad Sword",TYPE_WEAPON,2f),
        new Item_Infos("MEW_4", "Steel Sword",TYPE_WEAPON,3f),
        new Item_Infos("MEW_5", "Red Sword",TYPE_WEAPON,4f),
        new Item_Infos("MEW_6", "Bastard Sword",TYPE_WEAPON,5f),
        new Item_Infos("MEW_7", "Mace",TYPE_WEAPON,6f),
        new Item_Infos("MEW_8", "Axe",TYPE_WEAPON,7f),
        new Item_Infos("MEW_9", "Claymore",TYPE_WEAPON,8f),
		//guns
        new Item_Infos("RAN_1", "Basic Gun",TYPE_WEAPON,1f,"RANGED"),
        new Item_Infos("RAN_2", "Fine Gun",TYPE_WEAPON,3f,"RANGED"),
        new Item_Infos("RAN_3", "Heroic Gun",TYPE_WEAPON,5f,"RANGED"),
        //magic Weapons
        new Item_Infos("MAW_1", "Staff",TYPE_WEAPON,-1f),
        new Item_Infos("MAW_2", "Wand",TYPE_WEAPON,-2f),
        new Item_Infos("MAW_3", "Scepter",TYPE_WEAPON,-3f),
        new Item_Infos("MAW_4", "Golden Rod",TYPE_WEAPON,-4f),
        new Item_Infos("MAW_5", "Crystal Scepter",TYPE_WEAPON,-5f),
        new Item_Infos("MAW_6", "Heaven Staff",TYPE_WEAPON,-6f),
        //default armor
        new Item_Infos("SHI_1", "Wood Shield",TYPE_ARMOR,1f),
        new Item_Infos("SHI_2", "Bronze Shield",TYPE_ARMOR,2f),
        new Item_Infos("SHI_3", "Iron Shield",TYPE_ARMOR,3f),
        new Item_Infos("SHI_4", "Steel Shield",TYPE_ARMOR,4f),
        new Item_Infos("SHI_5", "Platinum Shield",TYPE_ARMOR,5f),
        new Item_Infos("SHI_6", "Mithril Shield",TYPE_ARMOR,6f),
        //runes
        new Item_Infos("RUN_1", "Earth", TYPE_RUNE,3f,RUNE_EARTH,3.0f),
        new Item_Infos("RUN_2", "Wind", TYPE_RUNE,3f,RUNE_WIND,2.5f),
        new Item_Infos("RUN_3", "Wisdom", TYPE_RUNE,3f,RUNE_WISDOM,4.5f),
        new Item_Infos("RUN_4", "Fire", TYPE_RUNE,1f,RUNE_FIRE,2.0f),
        new Item_Infos("RUN_5", "Water", TYPE_RUNE,3f,RUNE_WATER,4.0f),
        new Item_Infos("RUN_6", "Blood", TYPE_RUNE,3f,RUNE_BLOOD,4.5f),
        new Item_Infos("RUN_7", "Poison", TYPE_RUNE,10f,RUNE_POISON,3.0f),
        new Item_Infos("SCR", "Scroll", TYPE_SCROLL,1f)
    };

    public static Item_Infos[] POTIONS = new Item_Infos[] { 
		new Item_Infos("POS","Potion of Strength",TYPE_POTION,0.25f),
        new Item_Infos("POM","Potion of Magic",TYPE_POTION,0.25f),
        new Item_Infos("POP","Potion of Precision",TYPE_POTION,0.25f),
        new Item_Infos("POT","Potion of Vitality",TYPE_POTION,0.5f),
    };
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Upper bounds are inclusive: 5 or less, negatives included, gives "terrible", 6 to 10 gives
	/// "mediocre", and 26 or more gives "amazing".
	/// </summary>
	public static string GetLuckComment(int luck){
		if(luck <= 5){
            return "terrible";
		}else if(luck<= 10){
            return "mediocre";
		}else if(luck <= 15){
            return "notbad";
		}else if(luck <= 20){
            return "good";
		}else if(luck <= 25){
            return "great";
		}else{
            return "amazing";
		}
	}
    /*
     * Function returning a loot with a value close to luck, according to chosen totem and chapter
     *  */
    public static Item_Infos GetRandomLoot(int luck, int chapter,bool healRubberband = false,bool noConsumable = false)
    {
        // Half of these calls return a potion before any table scoring is done.
        if(healRubberband && !noConsumable){
            //one chance in 2 to get a potion if this is a healing encounter
            if(Random.value <0.5){
                return Item_Data.GetPotion();
            }
        }

        //better items with chapter progress
        int adjustedLuck = luck + chapter * 2;

        //modifications for magic rebalancing
        if (PlayerInfos.CHOSEN_TOTEM == PlayerInfos.TOTEM_GOOSE)
        {
            // This is integer arithmetic, so 16 becomes 32 / 3 = 10 and the fraction is dropped
            // before the floor.
            adjustedLuck = Mathf.FloorToInt(adjustedLuck * 2 / 3);
        }

        // Integer division again, so 10 gives 5 and 17 gives 8. Both bounds of the window are
        // exclusive, so an item scoring exactly 8 or 16 in the example is skipped.
        int secondaryLuck = Mathf.FloorToInt(adjustedLuck/2);

        System.Collections.Generic.List<Item_Infos> loots = new System.Collections.Generic.List<Item_Infos>();

        float lootVal = 0;
        foreach (Item_Infos item in ITEMS)
        {
            switch(item.Type){
                case 0:
                case 1:
                    // Armor and weapons score five times the modifier's magnitude, so a magic
                    // weapon ranks like a melee weapon of the same size. Guns are scored 1.5 times
                    // higher again.
                    lootVal = Mathf.Abs(item.Modifier)*5f;
                    if(item.ExtraVariable == "RANGED"){
                        lootVal*=1.5f;
                    }
                    if(lootVal < adjustedLuck && lootVal > secondaryLuck){
                        loots.Add(item);
                    }
                break;
                case 2:
                    // Runes are scored by ValueCoeff alone; their Modifier plays no part here.
                    lootVal = 10 * item.ValueCoeff;
                    if (lootVal < adjustedLuck && lootVal > secondaryLuck)
                    {
                        loots.Add(item);
                    }
                break;
                case 3:
                if(!noConsumable){
                    loots.Add(item);
                }
                break;
                // The scroll entry in ITEMS lands here and joins the pool at any luck.
                case 4:
                if(!noConsumable){
                    loots.Add(item);
                }
                break;
            }
        }

        //add a potion to loots
        if(!noConsumable){
            loots.Add(GetPotion());
        }

        //by default, return a short sword
        if(loots.Count == 0){
            return GetItem("MEW_1");
        }

        // The int overload of Random.Range excludes its upper bound, so each candidate has odds of
        // 1 / loots.Count.
        Item_Infos lootItem = loots[Random.Range(0, loots.Count)];

        return lootItem;
    }

    /// <summary>
    /// Returns the table's own instance, or null when the id is in neither table.
    /// </summary>
    public static Item_Infos GetItem(string id)
    {
        foreach (Item_Infos item in ITEMS)
        {
            if (item.Id == id)
            {
                return item;
            }
        }
        foreach (Item_Infos item in POTIONS)
        {
            if (item.Id == id)
            {
                return item;
            }
        }

        return null;
    }
    //return a random potion (or healing potion in 50% of cases)
    public static Item_Infos GetPotion()
    {
        // POT is returned here half the time and is also one of the four picks below, so it comes
        // out in 0.5 + 0.5 × 0.25 = 62.5% of calls.
        if(Random.value<0.5)
            return GetItem("POT");
        // Array.Copy copies references, so the returned potion is still the instance held in
        // POTIONS.
        Item_Infos[] availablePotions = new Item_Infos[POTIONS.Length];
        System.Array.Copy(POTIONS,availablePotions,POTIONS.Length);
        return availablePotions[Random.Range(0,availablePotions.Length)];
    }

    public static Item_Infos GetScroll()
    {
        // Builds a new scroll on each call rather than returning the "SCR" entry from ITEMS.
        return new Item_Infos("SCR", "Scroll",TYPE_SCROLL, 1f);
    }

}

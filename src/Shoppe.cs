/*
 * Static merchant stock: one name table and one price table per merchant level, matched by index,
 * so SHI_1 at level 0 costs 40.
 */
using UnityEngine;

public class Shoppe : MonoBehaviour {
	
  public static string[] LEVEL_0 = new string[]{"MEW_2", "MAW_1", "SHI_1", "POT"};
  public static int[] LEVEL_0_PRICES = new int[]{50, 30, 40, 20};
  public static string[] LEVEL_1 = new string[]{"RAN_1", "SHI_2", "MAW_2", "MEW_3", "POT", "SCR"};
  public static int[] LEVEL_1_PRICES = new int[]{75, 60, 60, 75 , 20, 40};
  public static string[] LEVEL_2 = new string[]{"RAN_2", "MEW_4", "MAW_3", "POT", "SHI_3"};
  public static int[] LEVEL_2_PRICES = new int[]{150, 150, 150 , 20, 120};
  public static string[] LEVEL_3 = new string[]{"MEW_6", "MAW_3", "SHI_4", "POT"};
  public static int[] LEVEL_3_PRICES = new int[]{100, 150, 120 , 20};
  
  public static string[] GetItems(){
    string[] items;
    // Shuffles the table for the saved merchant level; any level outside 0 to 3 falls back to
    // level 0.
    switch(PlayerPrefs.GetInt("Merchant")){
      case 0:
        items = Utils.RandomizeStringArray(LEVEL_0);
        break;
      case 1:
        items = Utils.RandomizeStringArray(LEVEL_1);
        break;
      case 2:
        items = Utils.RandomizeStringArray(LEVEL_2);
        break;
      case 3:
        items = Utils.RandomizeStringArray(LEVEL_3);
        break;
      default:
        items = Utils.RandomizeStringArray(LEVEL_0);
        break;
    }
    
    return items;
  }
  
  /// <summary>
  /// Searches levels 0 through 3 and returns the first match, so ids listed at several levels take
  /// the earliest price: POT is 20, and MAW_3 resolves to 150 from level 2. Unknown ids cost 0.
  /// </summary>
  public static int GetItemCost(string item){
    for(int i = 0; i < LEVEL_0.Length; i++){
      if(item == LEVEL_0[i]){
        return LEVEL_0_PRICES[i];
      }
    }
    for(int i = 0; i < LEVEL_1.Length; i++){
      if(item == LEVEL_1[i]){
        return LEVEL_1_PRICES[i];
      }
    }
    for(int i = 0; i < LEVEL_2.Length; i++){
      if(item == LEVEL_2[i]){
        return LEVEL_2_PRICES[i];
      }
    }
    for(int i = 0; i < LEVEL_3.Length; i++){
      if(item == LEVEL_3[i]){
        return LEVEL_3_PRICES[i];
      }
    }
    return 0;
  }

}

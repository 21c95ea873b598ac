/*
 * Stores an adventurer's stat weights and draws three distinct stat names at random, each with a
 * chance in proportion to its weight. GetRandomSkill maps a scaled random value onto running
 * totals of the weights, in a fixed order, and skips names already drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventurerSkillSheet {

	public int STR;
	public int RES;
	public int DEX;
	public int DOD;
	public int INT;
	public int WIS;
	public int HEA;
	public int LCK;
	public int CHA;
	public int SP;

	public AdventurerSkillSheet(int str, int res, int dex, int dod, int intel, int wis, int h, int lck, int cha, int sp){
		STR = str;
		RES = res;
		DEX = dex;
		DOD = dod;
		INT = intel;
		WIS = wis;
		HEA = h;
		LCK = lck;
		CHA = cha;
		// Any nonzero sp becomes a fixed weight of 2.
		SP = (sp != 0) ? 2 : 0;
	}

	public int GetTotalSkills(){
		return STR+RES+DEX+DOD+INT+WIS+HEA+LCK+CHA+SP;
	}

	public List<string> GetRandomUniqueSkill(){
		List<string> selecteds = new List<string>();
		for(int i =0; i < 3; i++){
			string newSkill = GetRandomSkill(selecteds);
			selecteds.Add(newSkill);
		}
		return selecteds;
	}

	public string GetRandomSkill(List<string> currentSkills){
		float rand = Random.value;
		// Example: STR 3, RES 2 and all else 0 give a total of 5; a draw of 0.64 rounds 3.2 to 3,
		// fails result < 3 and returns RES. The range of a stat already drawn falls through to the
		// next undrawn stat whose bound covers the result.
		int result = Mathf.RoundToInt(rand * GetTotalSkills());
		if(!containSkill(currentSkills, "STR") && result < STR){ return "STR"; }
		if(!containSkill(currentSkills, "RES") && result < STR+RES){ return "RES"; }
		if(!containSkill(currentSkills, "DEX") && result < STR+RES+DEX){ return "DEX"; }
		if(!containSkill(currentSkills, "DOD") && result < STR+RES+DEX+DOD){ return "DOD"; }
		if(!containSkill(currentSkills, "INT") && result < STR+RES+DEX+DOD+INT){ return "INT"; }
		if(!containSkill(currentSkills, "WIS") && result < STR+RES+DEX+DOD+INT+WIS){ return "WIS"; }
		if(!containSkill(currentSkills, "HEA") && result < STR+RES+DEX+DOD+INT+WIS+HEA){ return "HEA"; }
		if(!containSkill(currentSkills, "LCK") && result < STR+RES+DEX+DOD+INT+WIS+HEA+LCK){ return "LCK"; }
		if(!containSkill(currentSkills, "CHA") && result < STR+RES+DEX+DOD+INT+WIS+HEA+LCK+CHA){ return "CHA"; }
		if(!containSkill(currentSkills, "SP")){ return "SP"; }
		// This line is reached only when SP is already drawn and no earlier range matched, so it
		// draws again.
		return GetRandomSkill(currentSkills);
	}

	private bool containSkill(List<string> currentSkills, string newSkill){
		foreach(string t in currentSkills){
			if(t == newSkill){
				return true;
			}
		}
		return false;
	}
}

using UnityEngine;

[System.Serializable]
public class Objective_Infos
{
    /// <summary>
    /// Holds one of the Objectives_Data.OBJECTIVE_ constants.
    /// </summary>
    public int Type;
    //value depending on objective : fast times, specials number, nbr of turns
    public int ObjectiveVariable;
    //tokens rewarded for accomplishing this objective
    public int TokenValue;
    //LocDb ID of description
    public string Description;

    /// <summary>
    /// Arguments go in this order: type, variable, tokens, text ID. The fast objective, for
    /// example, is 15 turns for 50 tokens.
    /// </summary>
    public Objective_Infos(int type, int variable, int tokens, string desc)
    {
        this.Type = type;
        this.ObjectiveVariable = variable;
        this.TokenValue = tokens;
        this.Description = desc;
    }
}

/// <summary>
/// This is not a MonoBehaviour and holds static tables only.
/// </summary>
public class Objectives_Data {

    //types constants
    public static int OBJECTIVE_FAST_ENCOUNTER = 0;
    public static int OBJECTIVE_NO_DAMAGE_ENCOUNTER = 1;
    public static int OBJECTIVE_SPECIALS_ENCOUNTER = 2;
    public static int OBJECTIVE_NORMAL_STANCE_ENCOUNTER = 3;
    public static int OBJECTIVE_ALT_STANCE_ENCOUNTER = 4;
    public static int OBJECTIVE_COOP_KILL = 5;
    public static int OBJECTIVE_NO_SWITCH = 6;

    /// <summary>
    /// Each entry is equally likely to be picked, so there is a 1 in 6 chance each. Description is
    /// a LocDatabase ID.
    /// </summary>
    public static Objective_Infos[] OBJECTIVES = new Objective_Infos[]{
        //1.kill under nbr turns
        new Objective_Infos(OBJECTIVE_FAST_ENCOUNTER,15,50,"ObjectiveFast"),
        //2.kill a monster without any damages
        new Objective_Infos(OBJECTIVE_NO_DAMAGE_ENCOUNTER,10,150,"ObjectiveNoDamage"),
        //3.kill a monster using special power multiple times
        new Objective_Infos(OBJECTIVE_SPECIALS_ENCOUNTER,3,50,"ObjectiveSpecials"),
        //4.stay in normalstance until winning battle
        new Objective_Infos(OBJECTIVE_NORMAL_STANCE_ENCOUNTER,0,50,"ObjectiveStance"),
        //5.stay in alternativestance until winning battle
        new Objective_Infos(OBJECTIVE_ALT_STANCE_ENCOUNTER,0,50,"ObjectiveAltStance"),
        //6.stay with same armor against monster
        new Objective_Infos(OBJECTIVE_NO_SWITCH,0,50,"ObjectiveNoSwitch"),
    };

    //return a random objective data object
    static public Objective_Infos GetRandomObjective(){
        // A uniform pick over the table, so adding an entry changes every objective's odds.
        return OBJECTIVES[Random.Range(0,OBJECTIVES.Length)];
    }
}

/*
 * Runs a three-lane battle between the party and monsters, and owns its HUD, its stock inventory
 * and its per-encounter objectives. Awake instantiates the chosen dungeon prefab. Start finds the
 * scene's DungeonInfos and builds the party lanes, pets, first monster pack, HUD and starting
 * stock. Update then handles pausing and hotkeys, and runs a countdown that spawns the next pack
 * or a shrine once an encounter ends. Heroes and monsters are found by the tags
 * "adventurer0".."adventurer2" and "monster0".."monster2", so a tag names a lane rather than a
 * character, and swapping heroes swaps their tags. Mouse handlers record what is hovered and
 * selected in shared fields, and the drop handlers use that state to move items between stock,
 * equipment slots, heroes and pets.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Number of living heroes, kept in step by OneAdventurerDown and OneAdventurerUp. Reaching
	/// zero ends the run as a loss, and Update compares this count with CurrentMonsterCount to show
	/// the surrounded warnings.
	/// </summary>
	public int CurrentAdventurerCount=3;
	private DungeonInfos _info;
	/// <summary>
	/// Living monsters of the current pack. OneMonsterDown ends the encounter when this drops to
	/// zero, and endCurrentEncounter sets it back to 0.
	/// </summary>
	public int CurrentMonsterCount;
	/// <summary>
	/// Lane tag of the hero under the mouse, or empty when there is none. DetectSwitch and the item
	/// drops read it.
	/// </summary>
	private string _adventurerUnderMouse=string.Empty;
	private Pet _petUnderMouse;
	/// <summary>
	/// Lane tag of the selected hero, empty before any selection. Switching swaps tags, so this is
	/// rewritten after every swap to keep pointing at the same character.
	/// </summary>
	private string _selectedAdventurer=string.Empty;
	/// <summary>
	/// -1 for nothing, 0 to 3 for a stock slot, 10 to 13 for one of the selected hero's equipment
	/// slots.
	/// </summary>
	private int _itemUnderMouse=-1;
	/// <summary>
	/// Stock of at most four items, newest at index 0. pushItemInInventory drops whatever is pushed
	/// to index 4.
	/// </summary>
	public List<Item_Infos> _inventory=new List<Item_Infos>();
	/// <summary>
	/// Held item: -1 for none, a stock index when _selectedItemIsFromStuff is false, otherwise 10
	/// to 13 for an equipment slot of the selected hero.
	/// </summary>
	private int _selectedItem=-1;
	private bool _selectedItemIsFromStuff;
	/// <summary>
	/// Pack shown in the next-wave preview. The following encounter uses it instead of asking
	/// DungeonInfos for a new one.
	/// </summary>
	private MonsterInfos[] _nextPack;
	private bool _paused;
	/// <summary>
	/// "FIGHT" or "SHRINE". Decides what Update spawns when the between-phase countdown runs out.
	/// </summary>
	private string _currentPhase="FIGHT";
	/// <summary>
	/// Countdown in seconds before the next phase. While it is positive, Update only counts down;
	/// the first negative value triggers the next phase.
	/// </summary>
	private float _currentWaitingTime;
	/// <summary>
	/// Tag of the hero who takes every plain monster hit while _special_ProtectionTime is above
	/// zero.
	/// </summary>
	private string _special_ProtecterId=string.Empty;
	private float _special_ProtectionTime;

	private GameObject SpecialGroup;
	private GameObject UltraGroup;
	private GameObject StanceGroup;
	private GameObject EventGroup;
	private GameObject PerilGroup;
	private GameObject LevelUpGroup;
	private GameObject XPGroup;
	private GameObject ObjectiveGroup;
	private GameObject TotemGroup;
	private GameObject PauseGroup;
	public GraphHint _hint;
	/// <summary>
	/// When set, the next Update ends the run as a victory.
	/// </summary>
	public bool __forceWinning;

	/// <summary>
	/// Per-run counts of cleared encounters, used specials and looted items. GameOver copies them
	/// into PlayerInfos.
	/// </summary>
	public int Encounters=0;
	public int Specials=0;
	public int Items=0;

	/// <summary>
	/// Runs before Start, which looks up DungeonInfos in the scene with FindObjectOfType.
	/// </summary>
	void Awake(){
		GameObject go=(GameObject)Instantiate(Resources.Load("QUESTS/"+PlayerInfos.CHOSEN_DUNGEON));
		go.name=PlayerInfos.CHOSEN_DUNGEON;
	}

	/// <summary>
	/// Swaps the selected hero with the hovered one. Nothing happens when either is missing or when
	/// both are the same hero. A hero that cannot be switched blocks the swap only while both
	/// heroes are alive, so a dead hero can always be traded.
	/// </summary>
	public void DetectSwitch(){
		if(_adventurerUnderMouse==_selectedAdventurer || _selectedAdventurer==string.Empty || _adventurerUnderMouse==string.Empty){
			changeCursor("default");
			return;
		}
		if(!GetSelectedAdventurer().CanBeSwitched() || !GetAdventurerWithId(_adventurerUnderMouse).CanBeSwitched()){
			if(GetSelectedAdventurer().alive && GetAdventurerWithId(_adventurerUnderMouse).alive){
				changeCursor("default");
				FindObjectOfType<SoundManager>().PlaySound("Error");
				return;
			}
		}
		FindObjectOfType<SoundManager>().PlaySound("Switch");
		GetSelectedAdventurer().Reinit(1);
		GetSelectedAdventurer().SwitchFeedback();
		GetAdventurerWithId(_adventurerUnderMouse).Reinit(1);
		GetAdventurerWithId(_adventurerUnderMouse).SwitchFeedback();

		// The protector is stored by tag, and the tags are about to be exchanged, so the stored
		// tag is flipped to keep protection on the same character.
		if(_special_ProtecterId==_selectedAdventurer){
			_special_ProtecterId=_adventurerUnderMouse;
		}else if(_special_ProtecterId==_adventurerUnderMouse){
			_special_ProtecterId=_selectedAdventurer;
		}


		// Both positions and tags are exchanged. The position moves the sprite, and the tag makes
		// every later lookup treat the hero as belonging to its new lane.
		GameObject selectedAdvSprite=GameObject.FindGameObjectWithTag(_selectedAdventurer);
		GameObject overAdvSprite=GameObject.FindGameObjectWithTag(_adventurerUnderMouse);
		Vector3 tempPositiion=selectedAdvSprite.transform.position;
		selectedAdvSprite.transform.position=overAdvSprite.transform.position;
		overAdvSprite.transform.position=tempPositiion;
		selectedAdvSprite.transform.tag=_adventurerUnderMouse;
		overAdvSprite.transform.tag=_selectedAdventurer;
		// Sorting layers are read from the new tags, so this must come after the tag swap.
		affectLaneLayerToAdventurer(selectedAdvSprite);
		affectLaneLayerToAdventurer(overAdvSprite);
		// Any switch fails the no-switch objective for this fight.
		_currentFight_NoSwitch=false;
		_hint.CheckHintCompletion(0);
		changeCursor("default");
		// The selected character now carries the hovered tag, so the selection moves with it.
		_selectedAdventurer=_adventurerUnderMouse;
		_adventurerUnderMouse=string.Empty;
		updateHudWithSelection();
	}

	/// <summary>
	/// Maps a lane tag to a sorting layer: adventurer0 to Adventurer1, adventurer1 to Adventurer2,
	/// adventurer2 to Adventurer3, and any other tag to Adventurer1. Inactive children are
	/// included, so hidden effects get the layer too.
	/// </summary>
	private void affectLaneLayerToAdventurer(GameObject adv){
		string layerName="";
		switch(adv.transform.tag){
		case "adventurer0":
			layerName="Adventurer1";
			break;
		case "adventurer1":
			layerName="Adventurer2";			
			break;
		case "adventurer2":
			layerName="Adventurer3";
			break;
		default:
			layerName="Adventurer1";
			break;
		}

		foreach(SpriteRenderer s in adv.GetComponentsInChildren<SpriteRenderer>(true)){
			s.sortingLayerName=layerName;
		}
		foreach(Renderer s in adv.GetComponentsInChildren<Renderer>(true)){
			s.sortingLayerName=layerName;
		}
	}

	public void DetectMouseOverAdventurer(string adventurer){
			_adventurerUnderMouse=adventurer;
	}

	public void DetectMouseOverItem(int id){
		_itemUnderMouse=id;
	}

	public void DetectMouseOverPet(Pet pet){
		_petUnderMouse=pet;
		// The hint check runs only when the stock has an item that could be dropped on the pet.
		if(_inventory.Count>0){
			_hint.CheckHint(5);
		}
	}

	/// <summary>
	/// The HUD is refreshed before the decrement. At zero or below, endCurrentEncounter runs from
	/// inside the call that reported the last kill.
	/// </summary>
	public void OneMonsterDown(){
		updateHudWithSelection();
		CurrentMonsterCount--;
		if(CurrentMonsterCount<=0){
			endCurrentEncounter();
		}
	}

	public void OneAdventurerDown(){
		CurrentAdventurerCount--;
		if(CurrentAdventurerCount<=0){
			GameOver();
		}
	}

	public void OneAdventurerUp(){
		CurrentAdventurerCount++;
	}
	
	/// <summary>
	/// The background is drawn first, and _info must be found before create, which reads it
	/// throughout.
	/// </summary>
	void Start () {
		GetComponent<GraphsInitializater>().InitializeBackground();
		_info=FindObjectOfType<DungeonInfos>();
		create();
	}

	/// <summary>
	/// Each group is found and cached before it is deactivated, because GameObject.Find only
	/// returns active objects. Later code reactivates the groups through the cached fields.
	/// Equipment pictures and the portrait stay hidden until a hero is selected.
	/// </summary>
	private void initializeGraph(){
		SpecialGroup=GameObject.Find("SpecialSlot");
		GameObject.Find("SpecialSlot").SetActive(false);
		UltraGroup=GameObject.Find("UltraSlot");
		UltraGroup.SetActive(false);
		StanceGroup=GameObject.Find("StanceSlot");
		StanceGroup.SetActive(false);

		GameObject.Find("StructureShield").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		GameObject.Find("StructureWeapon").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		GameObject.Find("StructureWeaponRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		GameObject.Find("StructureShieldRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		GameObject.Find("HeroPortrait").GetComponent<SpriteRenderer>().enabled=false;
		updateLuckCounter();

		EventGroup=GameObject.Find("Event");
		EventGroup.SetActive(false);
		PerilGroup=GameObject.Find("Peril");
		PerilGroup.SetActive(false);

		LevelUpGroup=GameObject.Find("LevelUpGroup");
		LevelUpGroup.SetActive(false);

		XPGroup=GameObject.Find("XPStructure");
		XPGroup.SetActive(false);

		ObjectiveGroup=GameObject.Find("Objective");
		ObjectiveGroup.SetActive(false);

		TotemGroup=GameObject.Find("Totems");
		TotemGroup.SetActive(false);
		GameObject.Find("TotemIcon").GetComponent<SpriteRenderer>().enabled=false;

		PauseGroup=GameObject.Find("Pause");
		PauseGroup.SetActive(false);

		_hint=FindObjectOfType<GraphHint>();
	}
	
	/// <summary>
	/// Builds the run in a fixed order: lanes, pets, monsters, HUD, stock, objective. With
	/// preparation available, pets come from the player's picks; otherwise the dungeon's default
	/// pets, if any, replace the picks. Starting items from PlayerInfos are added before the
	/// dungeon's own stock. Each add goes to the front, so the last item added ends up at index 0.
	/// </summary>
	private void create(){

		Encounters=0;
		Specials=0;
		Items=0;
		generateAdventurers();

		if(_info.IsPreparationAvailable){
			generatePets();
		}else if(_info.DefaultPets!=null){
			PlayerInfos.PICKED_PETS=_info.DefaultPets;
			generatePets();
		}

		generateMonsters();
		initializeGraph();
		updateHudInventory();

		if(PlayerInfos.STARTING_ITEMS!=null){
			foreach(string i in PlayerInfos.STARTING_ITEMS){
				addItemToInventory(Item_Data.GetItem(i));
			}
		}

		foreach(string i in _info.StartingStock){
			addItemToInventory(Item_Data.GetItem(i));
		}

		pickNewObjective();

		// Time.timeScale 0 stops every deltaTime-driven timer while the totem screen is open,
		// until ExitTotems restores it.
		if(_info.IsPreparationAvailable){
			TotemGroup.SetActive(true);
			Time.timeScale=0;
		}

		Variables.SPEED_COEFF=1;
	}
#region Totems
	/// <summary>
	/// Closes the totem screen, restores normal time and applies the chosen totem through
	/// initTotemIcon.
	/// </summary>
	public void ExitTotems(){
		Time.timeScale=1;
		TotemGroup.SetActive(false);
		initTotemIcon();
	}
#endregion
#region Pets
	/// <summary>
	/// Fills the two pet slots Pet0 and Pet1 in order, and deactivates a slot that has no matching
	/// pick. For example, a single picked pet keeps Pet0 and hides Pet1.
	/// </summary>
	private void generatePets(){
		for(int i=0;i<2;i++){
			if(i<PlayerInfos.PICKED_PETS.Length){
				generatePet(i,PlayerInfos.PICKED_PETS[i]);
			}else{
				GameObject.Find("Pet"+i).SetActive(false);
			}
		}
	}

	/// <summary>
	/// Replaces the slot's Picture child with the pet prefab at the same local position. It also
	/// records the pet id on the slot's Pet component, which the pet drops read later.
	/// </summary>
	private void generatePet(int id,string petId){
		GameObject slot=GameObject.Find("Pet"+id);
		Vector3 originalPosition=slot.transform.FindChild("Picture").localPosition;
		Destroy(slot.transform.FindChild("Picture").gameObject);
		GameObject newpetSprite=(GameObject)Instantiate(Resources.Load("Pets/"+petId));
		newpetSprite.transform.parent=slot.transform;
		newpetSprite.transform.localPosition=originalPosition;
		slot.GetComponent<Pet>().Id=petId;

		// Renamed so that later FindChild("Picture") lookups on this slot find the new sprite.
		newpetSprite.name="Picture";
	}

#endregion

#region Adventurers
	/// <summary>
	/// Only sets sorting layers. The three heroes are looked up by their existing lane tags.
	/// </summary>
	private void generateAdventurers(){
		for(int i=0;i<3;i++){
			affectLaneLayerToAdventurer(GetAdventurerWithId("adventurer"+i).gameObject);
		}
	}
#endregion

#region Monsters
	/// <summary>
	/// Starts the next encounter. If this is the dungeon's peril encounter and perils exist, the
	/// peril panel opens first. The first call asks DungeonInfos for a pack with true. Later calls
	/// reuse the pack previewed last time and fetch the following one with false, so the preview
	/// always stays one pack ahead.
	/// </summary>
	private void generateMonsters(){
		if(_info.CurrentEncounter==_info.EncounterWithPeril && _info.Perils.Length>0){
			initEvent(false);
		}
		// Objective trackers are reset here, before the monsters are placed.
		startEncounterObjectivesValue();
		MonsterInfos[] currentEncounter;
		if(_nextPack==null){
			currentEncounter=_info.GetPack(true);
		}else{
			currentEncounter=_nextPack;
		}
		_nextPack=_info.GetPack(false);

		FindObjectOfType<GraphsInitializater>().InitializeMonsters(currentEncounter);
		displayMonsterIcons();
	}

	/// <summary>
	/// Applies a trap to one random living hero, chosen before the switch, so even MIMIC picks one.
	/// MIMIC instead adds a type -1 item to the stock, and unknown types do nothing. Needs at least
	/// one living hero, because getRandomAliveAdventurerId indexes into the list of living heroes.
	/// </summary>
	public void ActivateTrap(string type,int effect){
		Adventurer a=GetAdventurerWithId("adventurer"+getRandomAliveAdventurerId());
		switch(type){
		case "POISON":
			a.GetPoison(effect);
			break;
		case "MIMIC":
			addItemToInventory(new Item_Infos("MIMIC","Mimic",-1,0,"NONE",1));
			break;
		case "SLOW":
			a.GetSlow(effect);
			break;
		case "TANGLE":
			a.GetTangle(effect);
			break;
		case"DUMB":
			a.GetDumb(effect);
			break;
		}
	}
	
	/// <summary>
	/// A type of -1 marks the mimic item, as ActivateTrap creates it.
	/// </summary>
	private bool isInventoryContainingMimic(){
		foreach(Item_Infos i in _inventory){
			if(i.Type==-1){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows one icon per entry of the preview pack, in MonsterIcon0, MonsterIcon1 and so on. An
	/// empty entry gets the "none" icon, and with no next pack the whole preview is hidden.
	/// </summary>
	private void displayMonsterIcons(){
		if(_nextPack==null){
			GameObject.Find("NextWaveStructure").gameObject.SetActive(false);
			return;
		}
		for(int i=0;i<_nextPack.Length;i++){
			if(_nextPack[i]==null){
				GameObject.Find("MonsterIcon"+i).GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetMonsterIcon("none");
			}else{
				GameObject.Find("MonsterIcon"+i).GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetMonsterIcon(_nextPack[i].Sheet.Id);
			}
		}
	}
#endregion


#region Events
	/// <summary>
	/// Sets the phase back to FIGHT and starts a SHRINE_TIME countdown, so Update spawns the next
	/// pack when it ends. The shrine itself is the good event opened by initEvent.
	/// </summary>
	private void generateShrine(){
		_currentPhase="FIGHT";
		_currentWaitingTime=Variables.SHRINE_TIME;
		initEvent();
	}

	/// <summary>
	/// Hides info popups and drops any held item or hover target, then opens the event panel
	/// (good=true) or the peril panel (good=false).
	/// </summary>
	private void initEvent(bool good=true){
		FindObjectOfType<PopupManager>().HideInfos();
		cancelAllSwitchingActions();
		if(good){
			EventGroup.SetActive(true);
			EventGroup.GetComponent<Event>().Init(true);
		}else{
			PerilGroup.SetActive(true);
			PerilGroup.GetComponent<Event>().Init(false);
		}
	}

	/// <summary>
	/// Clears the held item and the hover target and restores the default cursor. The selected hero
	/// stays selected.
	/// </summary>
	private void cancelAllSwitchingActions(){
		_selectedItem=-1;
		_adventurerUnderMouse=string.Empty;
		changeCursor();
	}

	public void HealAllAdventurers(){
		for(int i=0;i<3;i++){
			GetAdventurerWithId("adventurer"+i).HealMax();
		}
	}

	/// <summary>
	/// Loot quality scales with the best charisma in the party. For example, charisma 4 passes 20.
	/// </summary>
	public void TestGnome(){
		int charisma=getPartyCharisma();
		addItemToInventory(Item_Data.GetRandomLoot(charisma*5,_info.CurrentChapter,false,true));
	}

	/// <summary>
	/// Highest CHARISMA among all three heroes, living or dead, with 0 as the floor.
	/// </summary>
	private int getPartyCharisma(){
		int charisma=0;
		for(int i=0;i<3;i++){
			Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(a._info.CHARISMA>charisma){
				charisma=a._info.CHARISMA;
			}
		}
		return charisma;
	}

	/// <summary>
	/// Sum of GetLuck over living heroes only. A death therefore lowers both the loot roll and the
	/// loot quality in endCurrentEncounter.
	/// </summary>
	private int getPartyLuck(){
		int luck=0;
		for(int i=0;i<3;i++){
			Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(a.alive){
				luck+=a.GetLuck();
			}
		}
		return luck;
	}

	private bool isThereADeadCharacter(){
		for(int i=0;i<3;i++){
			Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(!a.alive){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Closes an encounter. It counts the encounter, may roll loot from party luck, advances
	/// DungeonInfos, and starts the countdown that Update turns into the next phase. When the
	/// chapter is finished, the next phase becomes SHRINE. When the dungeon is over, the run ends
	/// as a victory, yet the rest of this method still runs.
	/// </summary>
	public void endCurrentEncounter(){
		PlayerInfos.TOTAL_ENCOUNTERS++;

		Encounters++;
		int luck=getPartyLuck();
		// The summed luck drives both the roll and the loot quality. A living, non-stoned hero in
		// the SORT stance adds STANCE_BUFF and passes true as the last argument.
		if(Variables.GetItem(luck)){
			Items++;
			if(IsAnyStancing("SORT")){
				addItemToInventory(Item_Data.GetRandomLoot(luck+Variables.STANCE_BUFF,_info.CurrentChapter,IsPartyNotHealable(),true));
			}else{
				addItemToInventory(Item_Data.GetRandomLoot(luck,_info.CurrentChapter,IsPartyNotHealable(),false));
			}
		}
		_info.EndEncounter();
		if(_info.IsChapterFinished()){
			_currentPhase="SHRINE";
			if(_info.IsDungeonOver()){
				GameOver(true);
			}
		}
		// With the snake totem every hero heals 7 plus the chapter number, for example 9 in
		// chapter 2.
		if(PlayerInfos.CHOSEN_TOTEM==PlayerInfos.TOTEM_SNAKE){
			for(int i=0;i<3;i++){
				Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
				a.GetHeal(7+_info.CurrentChapter);
			}
		}
		FindObjectOfType<ProgressBar>().UpdateProgressBar(_info.GetProgressionCoeff());
		// A non-zero countdown makes Update skip play until it runs out, then spawn the next
		// phase.
		_currentWaitingTime=Variables.TIME_BETWEEN_PHASE;

		endEncounterObjectivesTest();
		FindObjectOfType<InterBattleScreen>().StartAnimation();
		// Reset after all the bookkeeping so the next pack starts counting from zero.
		CurrentMonsterCount=0;
	}

	/// <summary>
	/// Returns true as soon as any hero is dead. With everyone alive, it returns false if any hero
	/// has the HEAL special, the stock holds a type 3 item, or a Healer or Alchemist pet was
	/// picked. It returns true only when none of these exist. The result is passed to
	/// GetRandomLoot.
	/// </summary>
	private bool IsPartyNotHealable(){
		for(int i=0;i<3;i++) {
			Adventurer adv=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(!adv.alive){
				return true;
			}
		}
		for(int i=0;i<3;i++) {
			Adventurer adv=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(adv._info.Special=="HEAL"){
				return false;
			}
		}

		foreach(Item_Infos i in _inventory){
			if(i.Type==3){
				return false;
			}
		}

		for(int i=0;i<2;i++){
			// Only picked pets are checked, which keeps index i within the array.
			if(PlayerInfos.PICKED_PETS.Length>i){
				if(PlayerInfos.PICKED_PETS[i]=="Healer" || PlayerInfos.PICKED_PETS[i]=="Alchemist"){
					return false;
				}
			}
		}

		return true;
	}

	public void ChangeBackground(){
		FindObjectOfType<GraphsInitializater>().InitializeBackground();
	}
#endregion
	
#region Inventory
	/// <summary>
	/// Every add checks for a mimic first. While one sits in the stock, each new item triggers a
	/// 5-damage hit on every living hero before the item is inserted at the front.
	/// </summary>
	private void addItemToInventory(Item_Infos item){
		_hint.CheckHint(2);
		if(isInventoryContainingMimic()){
			mimicAttack();
		}
		pushItemInInventory(item);
		GameObject.Find("FX_Loot").GetComponent<SpriteRenderer>().enabled=true;
		GameObject.Find("FX_Loot").GetComponent<Animator>().Play("anim");
		updateHudInventory();
	}

	/// <summary>
	/// Deals absolute damage of 5 times coeff to each living hero, so feeding a mimic to a pet with
	/// coeff 2 deals 10.
	/// </summary>
	private void mimicAttack(int coeff=1){
		for(int i=0;i<3;i++){
			Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(a.alive){
				a.GetHit(new Attack(5*coeff,Attack.ATTACK_ABSOLUTE),true);
			}
		}
	}

	/// <summary>
	/// Example: with stock A, B, C, D and C held at index 2, pushing E gives E, A, B, C, the held
	/// index becomes 3 and still points at C, and D is gone.
	/// </summary>
	private void pushItemInInventory(Item_Infos item){
		_inventory.Insert(0,item);
		if(_inventory.Count>4){
			_inventory.RemoveAt(4);
		}
		// A stock selection at index 3 is cleared here because that item has just been dropped.
		// Other stock selection indices move up by one so they still point at the same item.
		if(_selectedItem==3 && !_selectedItemIsFromStuff){
			_selectedItem=-1;
			changeCursor();
		}

		if(_selectedItem!=-1 && !_selectedItemIsFromStuff){
			_selectedItem+=1;
		}
	}
#endregion





#region HUD

	/// <summary>
	/// Ends the run. Setting _losing makes every later Update return at once, and unpause restores
	/// normal time scale before the fade. Results for the end screen go into PlayerInfos. After the
	/// fade the scene changes to GameOverState on a loss, QuestVictoryState on a victory with
	/// RewardId 0 or more, and VictoryState on a victory with a negative RewardId.
	/// </summary>
	public void GameOver(bool victory=false){
		_losing=true;
		unpause();
		PlayerInfos.GAME_WON=victory;
		PlayerInfos.GAME_QUEST_ID=_info.name;
		PlayerInfos.GAME_CHARISMA=getPartyCharisma();
		PlayerInfos.GAME_ENCOUNTERS=Encounters;
		PlayerInfos.GAME_ITEMS=Items;
		PlayerInfos.GAME_SPECIALS=Specials;
		PlayerInfos.GAME_REWARD=_info.RewardId;
		PlayerInfos.GAME_IS_DUNGEON=_info.IsPreparationAvailable;
		PlayerInfos.GAME_END_PICTURE=_info.EndingPicture;

		if(!victory){
			CameraFade.StartAlphaFade(Color.white,false,2,0,()=>{
				Application.LoadLevel("GameOverState");
			});
		}else{
			//quest recap
			if(_info.RewardId>=0){
				CameraFade.StartAlphaFade(Color.white,false,2,0,()=>{
					Application.LoadLevel("QuestVictoryState");
				});
			}else{
				CameraFade.StartAlphaFade(Color.white,false,2,0,()=>{
					Application.LoadLevel("VictoryState");
				});
			}
		}



	}

	/// <summary>
	/// Shows the summed party luck and its comment. The counter is red while any hero is dead and
	/// dark grey otherwise.
	/// </summary>
	public void updateLuckCounter(){
		GameObject.Find("LuckCounter").GetComponent<TextMesh>().text=getPartyLuck()+"";
		GameObject.Find("LuckComment").GetComponent<LocText>().UpdateText(Item_Data.GetLuckComment(getPartyLuck()));
		Color luckColor=GameObject.Find("LuckCounter").GetComponent<TextMesh>().color;
		if(isThereADeadCharacter()){
			luckColor=new Color(1,0,0);
		}else{
			luckColor=new Color(0.25f,0.25f,0.25f);
		}
		GameObject.Find("LuckCounter").GetComponent<TextMesh>().color=luckColor;
	}

	/// <summary>
	/// Returns null when nothing is selected; otherwise looks up the hero by the selected lane tag.
	/// </summary>
	public Adventurer GetSelectedAdventurer(){
		if(_selectedAdventurer==string.Empty){
			return null;
		}
		return GameObject.FindGameObjectWithTag(_selectedAdventurer).GetComponent<Adventurer>();
	}

	/// <summary>
	/// Redraws the selected-hero panel: equipment slots, level-up choices, XP pips, level, special,
	/// ultra, stance, portrait and name, then the stock markers. Returns at once without a
	/// selection. Every hero is unselected before the selected one is selected again, so only one
	/// highlight remains.
	/// </summary>
	public void updateHudWithSelection(){
		if(_selectedAdventurer==string.Empty){
			return;
		}
		updateLuckCounter();
		for(int i=0;i<3;i++){
			Adventurer adv=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			adv.Unselect();
		}
		GetSelectedAdventurer().Select();
		// The weapon picture is never hidden here, while armor and the two runes hide when their
		// slot is null.
		GameObject.Find("StructureWeapon").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=true;
		GameObject.Find("StructureWeapon").transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(GetSelectedAdventurer().CurrentStuff.Weapon.Id);
		if(GetSelectedAdventurer().CurrentStuff.Armor!=null){
			GameObject.Find("StructureShield").transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(GetSelectedAdventurer().CurrentStuff.Armor.Id);
			GameObject.Find("StructureShield").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=true;
		}else{
			GameObject.Find("StructureShield").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		}

		if(GetSelectedAdventurer().CurrentStuff.Weapon_Rune!=null){
			GameObject.Find("StructureWeaponRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(GetSelectedAdventurer().CurrentStuff.Weapon_Rune.Id);
			GameObject.Find("StructureWeaponRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=true;
		}else{
			GameObject.Find("StructureWeaponRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		}

		if(GetSelectedAdventurer().CurrentStuff.Armor_Rune!=null){
			GameObject.Find("StructureShieldRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(GetSelectedAdventurer().CurrentStuff.Armor_Rune.Id);
			GameObject.Find("StructureShieldRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=true;
		}else{
			GameObject.Find("StructureShieldRune").transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
		}

		// The three choices come from the first three entries of CurrentSkillsToPick.
		if(GetSelectedAdventurer().IsReadyToLevel()){
			LevelUpGroup.SetActive(true);
			for(int i=0;i<3;i++){
				LevelUpGroup.transform.FindChild("Stat"+i).GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetSkillIcon(GetSelectedAdventurer().CurrentSkillsToPick[i]);
			}
		}else{
			LevelUpGroup.SetActive(false);
		}

		XPGroup.SetActive(true);
		// Pip i lights when i is below _currentXp, so 2 XP lights pips 0 and 1.
		for(int i=0;i<3;i++){
			if(i<GetSelectedAdventurer()._currentXp){
				GameObject.Find("XPStructure").transform.FindChild("XP"+i).GetComponent<SpriteRenderer>().enabled=true;
			}else{
				GameObject.Find("XPStructure").transform.FindChild("XP"+i).GetComponent<SpriteRenderer>().enabled=false;
			}
		}

		// Shown as CurrentLevel plus one, so level 0 reads 1.
		GameObject.Find("LevelText").GetComponent<TextMesh>().text=(GetSelectedAdventurer().CurrentLevel+1)+"";

		if(GetSelectedAdventurer().IsSpecialAvailable()){
			SpecialGroup.SetActive(true);
			GameObject.Find("SpecialPicture").GetComponent<SpriteRenderer>().enabled=true;
			GameObject.Find("SpecialPicture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetSpecialSpriteWithId(GetSelectedAdventurer()._info.Special);
			updateSpecialJauge();
			// The special icon stays at half alpha until the gauge equals SPECIAL_MAX and the hero
			// is alive, and the ready marker uses the same test. The hint check fires on a full
			// gauge even for a dead hero.
			GameObject.Find("SpecialReady").GetComponent<SpriteRenderer>().enabled=(GetSelectedAdventurer().alive && GetSelectedAdventurer()._currentSpecial==Variables.SPECIAL_MAX);
			Color col=GameObject.Find("SpecialPicture").GetComponent<SpriteRenderer>().color;
			col.a=0.5f;
			if(GetSelectedAdventurer()._currentSpecial==Variables.SPECIAL_MAX && GetSelectedAdventurer().alive){
				col.a=1f;
			}
			GameObject.Find("SpecialPicture").GetComponent<SpriteRenderer>().color=col;
			if(GetSelectedAdventurer()._currentSpecial==Variables.SPECIAL_MAX){
				_hint.CheckHint(1);
			}
		}else{
			SpecialGroup.SetActive(false);
		}
		if(GetSelectedAdventurer().IsUltraAvailable()){
			UltraGroup.SetActive(true);
			GameObject.Find("UltraPicture").GetComponent<SpriteRenderer>().enabled=true;
			GameObject.Find("UltraPicture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetSpecialSpriteWithId(GetSelectedAdventurer()._info.Ultra);
			updateUltraJauge();
			// Unlike the special, the ultra's ready marker and alpha ignore whether the hero is
			// alive.
			GameObject.Find("UltraReady").GetComponent<SpriteRenderer>().enabled=(GetSelectedAdventurer()._currentUltra==Variables.ULTRA_MAX);
			Color col=GameObject.Find("UltraPicture").GetComponent<SpriteRenderer>().color;
			col.a=0.5f;
			if(GetSelectedAdventurer()._currentUltra==Variables.ULTRA_MAX){
				col.a=1f;
			}
			GameObject.Find("UltraPicture").GetComponent<SpriteRenderer>().color=col;
		}else{
			UltraGroup.SetActive(false);
		}
		if(GetSelectedAdventurer().IsStanceAvailable()){
			StanceGroup.SetActive(true);
			// Stance "NORMAL" shows the base stance icon. Any other stance shows its _ON variant
			// and the glow.
			if(GetSelectedAdventurer()._currentStance=="NORMAL"){
				GameObject.Find("StancePicture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetStance(GetSelectedAdventurer()._info.Stance);
				GameObject.Find("StanceOn").GetComponent<SpriteRenderer>().enabled=false;
				GameObject.Find("StanceOnGlow").GetComponent<SpriteRenderer>().enabled=false;
			}else{
				GameObject.Find("StancePicture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetStance(GetSelectedAdventurer()._info.Stance+"_ON");
				GameObject.Find("StanceOn").GetComponent<SpriteRenderer>().enabled=true;			
				GameObject.Find("StanceOnGlow").GetComponent<SpriteRenderer>().enabled=true;
			}
		}else{
			StanceGroup.SetActive(false);
		}
		GameObject.Find("HeroPortrait").GetComponent<SpriteRenderer>().enabled=true;
		// The portrait key is the first three characters of the hero's Id.
		GameObject.Find("HeroPortrait").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetPortrait(GetSelectedAdventurer()._info.Id.Substring(0,3));
		Color portraitColor=GameObject.Find("HeroPortrait").GetComponent<SpriteRenderer>().color;
		if(!GetSelectedAdventurer().alive){
			portraitColor.a=0.3f;
		}else{
			portraitColor.a=1f;
		}
		GameObject.Find("HeroPortrait").GetComponent<SpriteRenderer>().color=portraitColor;
		GameObject.Find("HeroName").GetComponent<TextMesh>().text=GetSelectedAdventurer()._info.Name;
		// Refreshes the stock markers for the hero now shown, without replaying item animations.
		updateHudInventory(false);
	}

	/// <summary>
	/// The gauge width is current over max. For example, 3 of 5 scales to 0.6.
	/// </summary>
	private void updateSpecialJauge(){
		if(_selectedAdventurer==string.Empty){
			return;
		}
		float coeff=((float)GetSelectedAdventurer()._currentSpecial/(float)Variables.SPECIAL_MAX);
		GameObject.Find("SpecialJauge").transform.localScale=new Vector3(coeff,1,1);
	}

	/// <summary>
	/// Same as the special gauge, measured against ULTRA_MAX.
	/// </summary>
	private void updateUltraJauge(){
		if(_selectedAdventurer==string.Empty){
			return;
		}
		float coeff=((float)GetSelectedAdventurer()._currentUltra/(float)Variables.ULTRA_MAX);
		GameObject.Find("UltraJauge").transform.localScale=new Vector3(coeff,1,1);
	}

	/// <summary>
	/// Walks all four stock slots. Slots past the stock length hide their picture but still run
	/// both helpers, so old markers and props are cleared. When animate is true, each filled slot
	/// replays its animation.
	/// </summary>
	private void updateHudInventory(bool animate=true){
		for(int i=0;i<4;i++){
			if(i>=_inventory.Count){
				GameObject.Find("StockBar").transform.FindChild("Item"+i).transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=false;
				addFeedbackForStockItem(i);
				addPropsForStockItem(i);
			}else{
				GameObject.Find("StockBar").transform.FindChild("Item"+i).transform.FindChild("Picture").GetComponent<SpriteRenderer>().enabled=true;
				GameObject.Find("StockBar").transform.FindChild("Item"+i).transform.FindChild("Picture").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(_inventory[i].Id);
				if(animate){
					GameObject.Find("StockBar").transform.FindChild("Item"+i).GetComponent<ItemCollider>().Animate();
				}
				addFeedbackForStockItem(i);
				addPropsForStockItem(i);
			}
		}
	}

	/// <summary>
	/// Shows the small stat icon and number for a stock item. Both are hidden first, then shown
	/// again by type. Type 0 shows RANGED for ranged weapons, STR for a non-negative modifier and
	/// INT for a negative one, plus the modifier's magnitude. Type 1 shows RES when positive and
	/// WIS otherwise, so 0 shows WIS. Types 3 and 4 show only an icon, and other types show
	/// nothing.
	/// </summary>
	private void addPropsForStockItem(int i){
		SpriteRenderer rend=GameObject.Find("Item"+i).transform.FindChild("ItemSkillIcon").GetComponent<SpriteRenderer>();
		TextMesh number=GameObject.Find("Item"+i).transform.FindChild("ItemModifierText").GetComponent<TextMesh>();
		rend.enabled=false;
		number.renderer.enabled=false;
		if(i>=_inventory.Count){
			return;
		}
		Item_Infos item=_inventory[i];
		switch(item.Type){
		case 0:
			rend.enabled=true;
			if(item.ExtraVariable=="RANGED"){
				rend.sprite=FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("RANGED");
			}else if(item.Modifier>=0){
				rend.sprite=FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("STR");
			}else{
				rend.sprite=FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("INT");
			}
			number.renderer.enabled=true;
			number.text=Mathf.Abs(item.Modifier)+"";
			break;
		case 1:
			rend.enabled=true;
			if (item.Modifier > 0) {
					rend.sprite=FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("RES");
			} else {
					rend.sprite=FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("WIS");
			}
			number.renderer.enabled=true;
			number.text=Mathf.Abs(item.Modifier)+"";
			break;
		case 3:
			rend.enabled=true;
			rend.sprite = FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("HEA");
			break;
		case 4:
			rend.enabled=true;
			rend.sprite = FindObjectOfType<SpriteCollection>().GetMiniSkillIcon("XP");
			break;
		}
	}

	/// <summary>
	/// Marks a stock weapon or armor as better or worse than what the selected hero wears. Potions,
	/// scrolls, runes, empty slots and no selection leave both marks hidden. Equal worth also
	/// leaves both hidden, because both were cleared at the top.
	/// </summary>
	private void addFeedbackForStockItem(int i){
		GameObject.Find("Item"+i).transform.FindChild("IsBetter").GetComponent<SpriteRenderer>().enabled=false;
		GameObject.Find("Item"+i).transform.FindChild("IsWorse").GetComponent<SpriteRenderer>().enabled=false;
		if(i>=_inventory.Count){
			return;
		}

		if(_selectedAdventurer==string.Empty || _inventory[i]==null){
			return;
		}
		Item_Infos item=_inventory[i];
		if(item.Type==Item_Data.TYPE_POTION || item.Type==Item_Data.TYPE_SCROLL || item.Type==Item_Data.TYPE_RUNE){
			return;
		}
		float currentWorth=-1;
		float itemWorth=-1;
		if(item.Type==0){
			// Worth is the modifier's magnitude plus a stat. A negative (magic) modifier adds INTEL
			// and a non-negative one adds STRENGTH, as the attack does.
			currentWorth=Mathf.Abs(GetSelectedAdventurer().CurrentStuff.Weapon.Modifier)+(GetSelectedAdventurer().CurrentStuff.Weapon.Modifier<0?GetSelectedAdventurer()._info.INTEL:GetSelectedAdventurer()._info.STRENGTH);
			// Example: a worn weapon of -4 with INTEL 3 is worth 7, and a stock weapon of 5 with
			// STRENGTH 2 is also worth 7, so neither mark shows.
			itemWorth=Mathf.Abs(item.Modifier)+(item.Modifier<0?GetSelectedAdventurer()._info.INTEL:GetSelectedAdventurer()._info.STRENGTH);
		}else if(item.Type==1){
			// Armor worth is its raw modifier, and no armor counts as 0, so a stock armor of 2
			// beats an empty slot.
			currentWorth=(GetSelectedAdventurer().CurrentStuff.Armor!=null?GetSelectedAdventurer().CurrentStuff.Armor.Modifier:0);
			itemWorth=item.Modifier;
		}

		if(itemWorth>currentWorth){
			GameObject.Find("Item"+i).transform.FindChild("IsBetter").GetComponent<SpriteRenderer>().enabled=true;
			GameObject.Find("Item"+i).transform.FindChild("IsWorse").GetComponent<SpriteRenderer>().enabled=false;
		}else if(itemWorth<currentWorth){
			GameObject.Find("Item"+i).transform.FindChild("IsBetter").GetComponent<SpriteRenderer>().enabled=false;
			GameObject.Find("Item"+i).transform.FindChild("IsWorse").GetComponent<SpriteRenderer>().enabled=true;
		}
	}

	/// <summary>
	/// Freezes time, shows the pause panel with fresh hero data and hides info popups. Update then
	/// only listens for Escape, which calls unpause.
	/// </summary>
	public void pause(){
		FindObjectOfType<PopupManager>().HideInfos();
		PauseGroup.SetActive(true);
		PauseGroup.GetComponent<GraphPause>().UpdateAdventurersInfos();
		Time.timeScale=0;
		_paused=true;
	}

	public void unpause(){
		_paused=false;
		PauseGroup.SetActive(false);
		Time.timeScale=1;
	}

	/// <summary>
	/// Shows the chosen totem's icon and applies its effects. The turtle gives each living hero one
	/// RESISTANCE and sets SPECIAL_MAX to 6; any other totem sets it to 5.
	/// </summary>
	private void initTotemIcon(){
		GameObject.Find("TotemIcon").GetComponent<SpriteRenderer>().enabled=true;
		GameObject.Find("TotemIcon").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetTotemIcon("Totem"+PlayerInfos.CHOSEN_TOTEM);

		if(PlayerInfos.CHOSEN_TOTEM==PlayerInfos.TOTEM_TURTLE){
			foreach(Adventurer a in GetAliveAdventurers()){
				a._info.RESISTANCE+=1;
			}
		}
		Variables.SPECIAL_MAX=PlayerInfos.CHOSEN_TOTEM==PlayerInfos.TOTEM_TURTLE?6:5;
	}
#endregion
	
#region Core Engine
	private bool _losing=false;
	/// <summary>
	/// Per-frame driver. Once _losing is set it does nothing, and while paused it only handles
	/// Escape to resume. Otherwise it handles the pause keys, the run and fight timers, the
	/// special, stance and ultra hotkeys, and the speed key. Then it runs the phase countdown, and
	/// last the surrounded warnings and the protection timer.
	/// </summary>
	void Update () {
		if(_losing){
			return;
		}
		if(_paused){
			if(Input.GetKeyDown(KeyCode.Escape)){
				unpause();
			}
			return;
		}
		if(__forceWinning){
			GameOver(true);
		}

		// Pausing here does not stop the rest of this frame. The paused branch takes effect from
		// the next Update.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P)){
			pause();
		}

		PlayerInfos.TOTAL_TIME_SPENT+=Time.deltaTime;

		_currentFightTime+=Time.deltaTime;
		_hint.CheckHint(0);

		if(Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)){
			detectSpecial();
		}
		if(Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2)){
			DetectStance();
		}
		if(Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3)){
			DetectUltra();
		}

		if(Input.GetKeyDown(KeyCode.A)){
			FindObjectOfType<SpeedButton>().ChangeSpeed();
		}

		// A positive countdown skips everything below, including the warnings and the protection
		// timer. Once subtraction takes it below zero, the next frame sets it to zero, resets
		// living heroes, and starts a new pack (FIGHT) or a shrine (SHRINE). A value of exactly
		// zero falls through to normal play.
		if(_currentWaitingTime>0){
			_currentWaitingTime-=Time.deltaTime;
			return;
		}else if(_currentWaitingTime<0){
			_currentWaitingTime=0;
			foreach(Adventurer a in GetAliveAdventurers()){
				a.Reinit();
			}
			if(_currentPhase=="FIGHT"){
				generateMonsters();
			}else if(_currentPhase=="SHRINE"){
				// Returns because generateShrine has just started a new countdown.
				generateShrine();
				return;
			}
		}
		SpriteRenderer surroundedRenderer=GameObject.Find("Surrounded").GetComponent<SpriteRenderer>();
		SpriteRenderer overwhelmedRenderer=GameObject.Find("Overwhelmed").GetComponent<SpriteRenderer>();
		// Surrounded shows when monsters outnumber heroes by exactly one, and Overwhelmed by
		// exactly two. For example, 3 monsters against 1 hero shows only Overwhelmed.
		surroundedRenderer.enabled=(CurrentMonsterCount-CurrentAdventurerCount==1);
		overwhelmedRenderer.enabled=(CurrentMonsterCount-CurrentAdventurerCount==2);

		specialCheckProtection();
	}

	private void detectPopup(){

	}

	/// <summary>
	/// Picks the tag a hero's attack lands on. An alive monster in the target lane is hit directly,
	/// and a lane with no monster returns empty. If that monster is dead, only a hero whose
	/// weapon's ExtraVariable is RANGED retargets, at random among living monsters whose own lane
	/// hero is alive. Empty means no attack.
	/// </summary>
	private string getEnemyId(string heroId,string monsterId){
		if(GetMonsterWithId(monsterId)==null){
			return string.Empty;
		}
		if(GetMonsterWithId(monsterId).alive){
			return monsterId;
		}
		if(GetAdventurerWithId(heroId).CurrentStuff.Weapon.ExtraVariable!="RANGED"){
			return string.Empty;
		}
		List<Monster> aliveMonsters=new List<Monster>();
		foreach(Monster m in GetAliveEnemies()){
			if(GetAdventurerWithId(m.getTargetTag()).alive){
				aliveMonsters.Add(m);
			}
		}
		if(aliveMonsters.Count>0){
			return aliveMonsters[Random.Range(0,aliveMonsters.Count)].transform.tag;
		}
		return string.Empty;
	}

	/// <summary>
	/// Monsters beyond the hero count, never negative. For example, 3 monsters and 1 hero give 2,
	/// and 2 monsters and 3 heroes give 0.
	/// </summary>
	public int GetSurroundedMalus(){
		int malus=CurrentMonsterCount-CurrentAdventurerCount;
		malus=Mathf.Max(malus,0);
		return malus;
	}


	/// <summary>
	/// True when some lane holds both a living hero and a living monster.
	/// </summary>
	public bool IsAnyHeroInFrontOfMonster(){
		for(int i=0;i<3;i++){
			if(GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>().alive
			   && GameObject.FindGameObjectWithTag("monster"+i)!=null
			   && GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>().alive
			   && GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>().alive){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Random lane index among living heroes. Needs at least one living hero, or the list is empty.
	/// </summary>
	private int getRandomAliveAdventurerId(){
		List<int> aliveIds=new List<int>();
		for(int i=0;i<3;i++){
			if(GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>().alive){
				aliveIds.Add(i);
			}
		}
		return aliveIds[Random.Range(0,aliveIds.Count)];
	}

	/// <summary>
	/// Resolves one hero strike. With no valid target nothing happens. A charmed hero instead hits
	/// a random living hero, possibly itself, with its own attack. Otherwise the damage dealt
	/// drives the weapon rune effects, and a kill counts toward the total and refreshes the HUD.
	/// </summary>
	public void AdventurerAttack(Adventurer adventurer){
		string enemyTag=getEnemyId(adventurer.transform.tag,adventurer.getTargetTag());
		if(enemyTag==string.Empty){
			return;
		}
		if(adventurer.CharmTime>0){
			GetAdventurerWithId("adventurer"+getRandomAliveAdventurerId()).GetHit(adventurer.GetAttack(),true);
			return;
		}

		int healthLost=GetMonsterWithId(enemyTag).GetHit(adventurer.GetAttack(),true);
		if(adventurer.CurrentStuff.Weapon_Rune!=null && adventurer.CurrentStuff.Weapon_Rune.ExtraVariable==Item_Data.RUNE_BLOOD){
			// healthLost/2 is integer division before rounding, so 7 health lost heals 3.
			adventurer.GetHeal(Mathf.RoundToInt(healthLost/2));
		}
		// Heals the living hero with the least current health among those below max. With 10 lost
		// it heals RoundToInt(2.5), which Unity rounds to the even 2.
		if(adventurer.CurrentStuff.Weapon_Rune!=null && adventurer.CurrentStuff.Weapon_Rune.ExtraVariable==Item_Data.RUNE_WATER){
			Adventurer lowest=null;
			float lowestHealth=int.MaxValue;
			foreach(Adventurer a in GetAliveAdventurers()){
				if(a._currentHealth<lowestHealth && a._currentHealth<a.GetMaxHealth()){
					lowest=a;
					lowestHealth=a._currentHealth;
				}
			}
			if(healthLost>0 && lowest!=null){
				lowest.GetHeal(Mathf.RoundToInt(healthLost/4f));
			}
		}
		// Poison and fire riders apply only while the struck monster is still alive. Fire hits
		// every living monster with an absolute attack built from the negated rune modifier.
		if(GetMonsterWithId(enemyTag).alive && adventurer.CurrentStuff.Weapon_Rune!=null && adventurer.CurrentStuff.Weapon_Rune.ExtraVariable==Item_Data.RUNE_POISON){
			GetMonsterWithId(enemyTag).GetPoison(adventurer.CurrentStuff.Weapon_Rune.Modifier);
		}
		if(GetMonsterWithId(enemyTag).alive && adventurer.CurrentStuff.Weapon_Rune!=null && adventurer.CurrentStuff.Weapon_Rune.ExtraVariable==Item_Data.RUNE_FIRE){
			foreach(Monster m in GetAliveEnemies()){
				m.GetHit(new Attack(-Mathf.RoundToInt(adventurer.CurrentStuff.Weapon_Rune.Modifier),Attack.ATTACK_ABSOLUTE),true,true);
			}
		}
		if(!GetMonsterWithId(enemyTag).alive){
			PlayerInfos.TOTAL_MONSTER_KILLED++;
			updateHudWithSelection();
		}
	}
	
	/// <summary>
	/// Resolves one monster action. The charm case and each special are checked in this order, and
	/// the first that applies does its effect and returns. ZOMBIE, RENFORT and COPYCAT fall through
	/// when no slot is free. Only when nothing special applies does a plain hit land, routed
	/// through ranged targeting, protection and stances.
	/// </summary>
	public void MonsterAttack(Monster monster){
		// A charmed monster strikes the last living monster in slot order, which may be itself,
		// with a precise attack. If it then counts as dead, the hero in its target lane gets XP.
		if(monster.CharmTime>0){
			string targetId=string.Empty;
			foreach(Monster m in GetAliveEnemies()){
				targetId=m.transform.tag;
			}
			Attack attack=monster.GetAttack();
			attack.Type=Attack.ATTACK_TYPE_PRECISE;
			GetMonsterWithId(targetId).GetHit(attack,true);
			if(!monster.alive){
				giveXPToAdventurer(monster.getTargetTag(),monster.transform.tag);
				PlayerInfos.TOTAL_MONSTER_KILLED++;
				updateHudWithSelection();
			}
			return;
		}
		// Healing needs a monster below half health, a remaining use and a 75% roll. The amount is
		// that monster's HEALTH times SpecialPower.
		if(monster._info.Special=="HEALALL" && IsEnemyMustBeHealed()!=-1 && monster.PowerCount<Variables.SPECIAL_MONSTER_MAX_USE && Random.value<0.75f){
			FindObjectOfType<SoundManager>().PlaySound("SpellHeal");

			GetMonsterWithId("monster"+IsEnemyMustBeHealed()).GetHeal(GetMonsterWithId("monster"+IsEnemyMustBeHealed())._info.HEALTH*monster._info.SpecialPower);
			monster.PowerCount++;
			return;
		}
		// Zombie and reinforcement summoners fill the first empty or dead monster slot instead of
		// attacking. With all three slots taken, they go on to the checks below.
		if(monster._info.Special=="ZOMBIE"){
			for(int i=0;i<3;i++){
				if(GetMonsterWithId("monster"+i)==null || !GetMonsterWithId("monster"+i).alive){
					FindObjectOfType<GraphsInitializater>().InitMonster(i,_info.Zombie,false);
					return;
				}
			}
		}
		if(monster._info.Special=="RENFORT"){
			for(int i=0;i<3;i++){
				if(GetMonsterWithId("monster"+i)==null || !GetMonsterWithId("monster"+i).alive){
					FindObjectOfType<GraphsInitializater>().InitMonster(i,_info.GetRenfortMonster(),false);
					return;
				}
			}
		}
		// A 33% chance to hit every living hero with a flat attack of SpecialPower and put fire on
		// each one.
		if(monster._info.Special=="BREATH" && Random.value<0.33){
			float delay=0;
			foreach(Adventurer a in GetAliveAdventurers()){
				a.GetHit(new Attack(monster._info.SpecialPower,Attack.ATTACK_TYPE_FLAT),true);
				GameObject fire=(GameObject)Instantiate(FXcollections.GetFX("FX_Fire"));
				fire.transform.parent=a.transform.FindChild("Picture");
				fire.transform.localPosition=new Vector3(0,1.28f,0);
				delay+=0.2f;
			}

			return;
		}



		// Charm and stone work once per monster, tracked through PowerCount, and only on a living
		// hero in the target lane.
		if(monster._info.Special=="CHARM"  && monster.PowerCount<1 && GetAdventurerWithId(monster.getTargetTag()).alive){
			monster.PowerCount++;
			FindObjectOfType<SoundManager>().PlaySound("SpellCharm");
			GetAdventurerWithId(monster.getTargetTag()).GetCharm(monster._info.SpecialPower);
			return;
		}
		// A thief with anything to steal empties the whole stock. A held item is dropped whatever
		// its source, since _selectedItem is cleared.
		if(monster._info.Special=="THIEF" && _inventory.Count>0){
			if(_selectedItem!=-1){
				_selectedItem=-1;
				changeCursor();
			}
			_inventory=new List<Item_Infos>();
			updateHudInventory();
			return;
		}
		if(monster._info.Special=="STONE" && monster.PowerCount<1 && GetAdventurerWithId(monster.getTargetTag()).alive){
			monster.PowerCount++;
			GetAdventurerWithId(monster.getTargetTag()).GetStone(monster._info.SpecialPower);
			FindObjectOfType<SoundManager>().PlaySound("Stone");
			return;
		}

		// A 70% chance to poison the lane hero for 20 and hit for half the monster's attack power,
		// rounded. For example, 7 gives RoundToInt(3.5) = 4.
		if(monster._info.Special=="POISON" && Random.value<0.7f && GetAdventurerWithId(monster.getTargetTag()).alive){
			GetAdventurerWithId(monster.getTargetTag()).GetPoison(20);
			GetAdventurerWithId(monster.getTargetTag()).GetHit(new Attack(Mathf.RoundToInt(monster.GetAttack().Power/2.0f),0),true);
			FindObjectOfType<SoundManager>().PlaySound("Poison");
			return;
		}

		// The copycat removes itself. In the first free slot it places a clone of a random living
		// hero, with +3 to four stats and that hero's picture.
		if(monster._info.Special=="COPYCAT"){
			monster.die(true);
			for(int i=0;i<3;i++){
				if(GetMonsterWithId("monster"+i)==null || !GetMonsterWithId("monster"+i).alive){
					MonsterInfos m=new MonsterInfos();
					Adventurer originalAdventurer=GetAdventurerWithId("adventurer"+getRandomAliveAdventurerId());
					m.Sheet=originalAdventurer._info.GetClone();
					m.Name=m.Sheet.Name;
					m.Picture=originalAdventurer.transform.FindChild("Picture");
					m.Sheet.STRENGTH+=3;
					m.Sheet.RESISTANCE+=3;
					m.Sheet.WISDOM+=3;
					m.Sheet.INTEL+=3;
					m.Sheet.Modules=new string[]{"RES","STR","RES"};
					FindObjectOfType<GraphsInitializater>().InitMonster(i,m,true);
					OneMonsterDown();
					return;
				}
			}
		}
		// DEATH kills the lane hero outright if that hero is alive.
		if(monster._info.Special=="DEATH" && GetAdventurerWithId(monster.getTargetTag()).alive){
			FindObjectOfType<SoundManager>().PlaySound("Death");
			GetAdventurerWithId(monster.getTargetTag()).die();
			return;
		}




		// Targeting for a plain hit; XP and special charge still belong to the lane hero. Ranged
		// monsters pick any living hero, active protection overrides that, and a living hero in
		// PROTECT stance overrides both. If several heroes are in PROTECT stance, the last in lane
		// order wins.
		string advIdToHit=monster.getTargetTag();
		string advIDToReportXp=monster.getTargetTag();
		if(monster._info.Special=="RANGED"){
			Adventurer[] advs=GetAliveAdventurers();
			advIdToHit=advs[Random.Range(0,advs.Length)].transform.tag;
		}
		if(_special_ProtectionTime>0){
			advIdToHit=_special_ProtecterId;
		}
		foreach(Adventurer a in GetAliveAdventurers()){
			if(a._currentStance=="PROTECT"){
				advIdToHit=a.transform.tag;
			}
		}
		// Armor runes strike back before the damage: poison by the rune modifier, fire with a
		// 1-point absolute hit. A dead target cancels the attack instead.
		if(GetAdventurerWithId(advIdToHit).alive){
			if(GetAdventurerWithId(advIdToHit).CurrentStuff.Armor_Rune!=null && GetAdventurerWithId(advIdToHit).CurrentStuff.Armor_Rune.ExtraVariable==Item_Data.RUNE_POISON){
				monster.GetPoison(GetAdventurerWithId(advIdToHit).CurrentStuff.Armor_Rune.Modifier);
			}
			if(GetAdventurerWithId(advIdToHit).CurrentStuff.Armor_Rune!=null && GetAdventurerWithId(advIdToHit).CurrentStuff.Armor_Rune.ExtraVariable==Item_Data.RUNE_FIRE){
				monster.GetHit(new Attack(1,Attack.ATTACK_ABSOLUTE),true);
			}
			if(monster._info.Special=="SPLASH"){
				foreach(Adventurer a in GetAliveAdventurers()){
					a.GetHit(monster.GetAttack(),true);
				}
			}else{
				// When the blow was redirected, the hit passes false and the lane hero charges its
				// special instead.
				if(advIDToReportXp!=advIdToHit){
					GetAdventurerWithId(advIdToHit).GetHit(monster.GetAttack(),false);
					GetAdventurerWithId(advIDToReportXp).ChargeSpecial();
				}else{
					GetAdventurerWithId(advIdToHit).GetHit(monster.GetAttack(),true);
				}
				updateHudWithSelection();
			}
		}else{
			monster.CancelAttack();
		}
	}

	/// <summary>
	/// Puts a monster built from nmi into slot. With -1 it uses the highest-numbered empty or dead
	/// slot; for example, free slots 0 and 2 give 2. Does nothing when no slot is free.
	/// </summary>
	public void CastShade(ProtagonistSheet nmi,int slot=-1){
		int monsterPosition=slot;
		if(monsterPosition==-1){
			for(int i=0;i<3;i++){
				if(GetMonsterWithId("monster"+i)==null || !GetMonsterWithId("monster"+i).alive){
					monsterPosition=i;
				}
			}
			if(monsterPosition==-1){
				return;
			}
		}
		FindObjectOfType<GraphsInitializater>().InitMonster(monsterPosition,_info.GetMonster(nmi.Id),false,nmi);
	}

	/// <summary>
	/// Random slot index among living monsters below half of Variables.GetMaxHealth(HEALTH), or -1
	/// when there are none.
	/// </summary>
	public int IsEnemyMustBeHealed(){
		List<int> wounded=new List<int>();
		for(int i=0;i<3;i++){
			if(GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>()!=null
			   && GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>().alive
			   && GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>()._currentHealth <Variables.GetMaxHealth(GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>()._info.HEALTH)/2){
				wounded.Add(i);
			}
		}
		if(wounded.Count==0){
			return -1;
		}
		return wounded[Random.Range(0,wounded.Count)];
	}

	/// <summary>
	/// Selecting a hero sets the swap cursor, moves the highlight and redraws the panel. The
	/// hovered hero then becomes the swap partner in DetectSwitch.
	/// </summary>
	public void DetectSelection(string selectedTag){
		if(IsAnyStanceAvailable()){
			_hint.CheckHint(4);
		}
		changeCursor("switch");
		if(_selectedAdventurer!=string.Empty){
			GetSelectedAdventurer().Unselect();
		}
		_selectedAdventurer=selectedTag;
		GetSelectedAdventurer().Select();
		updateHudWithSelection();
	}

	/// <summary>
	/// "default" restores and hides the custom cursor, and "switch" shows the swap icon. Any other
	/// id is treated as an item id, and its icon is shown.
	/// </summary>
	private void changeCursor(string cursorId="default"){
		if(cursorId=="default"){
			GameObject.Find("Cursor").GetComponent<SpriteRenderer>().sprite=(Sprite)Instantiate(Resources.Load<Sprite>("Cursors/cursor"));
			GameObject.Find("Cursor").GetComponent<Cursor>().Show(false);
			return;
		}else if(cursorId=="switch"){
			GameObject.Find("Cursor").GetComponent<SpriteRenderer>().sprite=(Sprite)Instantiate(Resources.Load<Sprite>("Cursors/Icon_Switch"));
		}else{
			//item icon
			GameObject.Find("Cursor").GetComponent<SpriteRenderer>().sprite=FindObjectOfType<SpriteCollection>().GetItemIconSpriteWithId(cursorId);
		}
		GameObject.Find("Cursor").GetComponent<Cursor>().Show(true);
	}

	private bool IsAnyStanceAvailable(){
		for(int i=0;i<3;i++){
			Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
			if(a.IsStanceAvailable()){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Feeds the held item to the hovered pet. From equipment, the weapon slot is refused, while
	/// armor and runes are taken off the selected hero after their modifier feeds the effect. From
	/// stock, a mimic is refused with the error sound. Anything else leaves the stock before the
	/// effect runs, so items the effect adds go into a stock with room.
	/// </summary>
	public void DetectDropItemOnPet(){
		if(_petUnderMouse==null){
			return;
		}
		if(_selectedItem==-1){
			return;
		}
		//10 11 12 13 corresponds to the selectedItem for hero stuff
		//weapon armor weapon rune armor rune
		if(_selectedItemIsFromStuff){
			if(_selectedItem==10){
				return;
			}

			if(_selectedItem==11){
				applyPetEffect(_petUnderMouse.Id,GetSelectedAdventurer().CurrentStuff.Armor.Modifier);
				GetSelectedAdventurer().ChangeCurrentArmor(null);
			}else if(_selectedItem==12){
				applyPetEffect(_petUnderMouse.Id,GetSelectedAdventurer().CurrentStuff.Weapon_Rune.Modifier);
				GetSelectedAdventurer().CurrentStuff.Weapon_Rune=null;
			}else if(_selectedItem==13){
				applyPetEffect(_petUnderMouse.Id,GetSelectedAdventurer().CurrentStuff.Armor_Rune.Modifier);
				GetSelectedAdventurer().CurrentStuff.Armor_Rune=null;
			}
			updateHudWithSelection();
			updateHudInventory();
			changeCursor();
			_selectedItem=-1;
		}else{
			float itemModifier=_inventory[_selectedItem].Modifier;
			int itemType=_inventory[_selectedItem].Type;
			if(itemType==-1){
				FindObjectOfType<SoundManager>().PlaySound("Error");
				_selectedItem=-1;
				changeCursor();
				return;
			}
			_inventory.RemoveAt(_selectedItem);
			_selectedItem=-1;
			changeCursor();
			updateHudInventory();
			applyPetEffect(_petUnderMouse.Id,itemModifier,itemType);
		}

		_petUnderMouse.Animate();
	}

	/// <summary>
	/// Turns a fed item into a pet effect based on its modifier; a type -1 item makes the mimic
	/// strike at double strength instead. Alchemist adds a potion. Smith adds loot of |modifier|×6
	/// rounded, so 1.5 gives 9. Elemental hits each living monster with -1-|modifier|×2, so 2 gives
	/// -5. Healer heals all three heroes by (1+|modifier|)×5, so 2 gives 15.
	/// </summary>
	private void applyPetEffect(string petId,float itemModifier,int type=0){
		_hint.CheckHintCompletion(5);

		if(type==-1){
			mimicAttack(2);
			return;
		}

		switch(petId){
		case"Alchemist":
			addItemToInventory(Item_Data.GetPotion());
			FindObjectOfType<SoundManager>().PlaySound("Potion");
			break;
		case "Smith":
			FindObjectOfType<SoundManager>().PlaySound("Hammer");
			addItemToInventory(Item_Data.GetRandomLoot(Mathf.RoundToInt(Mathf.Abs(itemModifier)*6),0,false,true));
			break;
		case "Elemental":
			foreach(Monster m in GetAliveEnemies()){
				if(m.alive){
					m.GetHit(new Attack(Mathf.RoundToInt(-1-Mathf.Abs(itemModifier)*2),0),true);
				}
			}
			break;
		case "Healer":
			FindObjectOfType<SoundManager>().PlaySound("SpellHeal");
			for(int i=0;i<3;i++){
				Adventurer a=GameObject.FindGameObjectWithTag("adventurer"+i).GetComponent<Adventurer>();
				a.GetHeal(Mathf.RoundToInt((1+Mathf.Abs(itemModifier))*5));
			}
			break;
		// The Sage gives XP to the lowest-XP hero: 1, plus 1 when |modifier| exceeds 2 or the item
		// is type 2, plus 1 more above 5. For example, modifier 6 gives 3.
		case "Sage":
			Adventurer luckiest=GetAdventurerWithLowestXP();
			int xpModifier=1;
			if(Mathf.Abs(itemModifier)>2 || type==2){
				xpModifier++;
			}
			if(Mathf.Abs(itemModifier)>5){
				xpModifier++;
			}
			if(luckiest!=null){
				FindObjectOfType<SoundManager>().PlaySound("Scroll");
				luckiest.GetXP(xpModifier);
				updateHudWithSelection();
			}
			break;
		}
	}

	/// <summary>
	/// Living monsters in slot order, skipping empty slots.
	/// </summary>
	private List<Monster> GetAliveEnemies(){
		List<Monster> aliveMonsters=new List<Monster>();
		for(int i=0;i<3;i++){
			if(GameObject.FindGameObjectWithTag("monster"+i)!=null && GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Protagonist>().alive){
				aliveMonsters.Add(GameObject.FindGameObjectWithTag("monster"+i).GetComponent<Monster>());
			}
		}
		return aliveMonsters;
	}

	private void showCursorAccordingToItem(){
		if(!_selectedItemIsFromStuff){
			changeCursor(_inventory[_selectedItem].Id);
		}else{
			switch(_selectedItem){
			case 10:
				changeCursor(GetSelectedAdventurer().CurrentStuff.Weapon.Id);
				break;
			case 11:
				changeCursor(GetSelectedAdventurer().CurrentStuff.Armor.Id);
				break;
			case 12:
				changeCursor(GetSelectedAdventurer().CurrentStuff.Weapon_Rune.Id);
				break;
			case 13:
				changeCursor(GetSelectedAdventurer().CurrentStuff.Armor_Rune.Id);
				break;
			}
		}
	}

	/// <summary>
	/// Records a pick-up, either a stock index or an equipment slot with fromStuff, and shows its
	/// icon as the cursor.
	/// </summary>
	public void DetectItemSelection(int itemId,bool fromStuff=false){
		_selectedItem=itemId;
		_selectedItemIsFromStuff=fromStuff;
		showCursorAccordingToItem();
	}

	/// <summary>
	/// Acts only on a drop onto an equipment slot, 10 or above, while a stock item is held. Slot 13
	/// sends a rune to the armor rune slot; every other slot sends it to the weapon rune slot.
	/// </summary>
	public void DetectItemDropToStuff(){
		if(_itemUnderMouse==-1){
			return;
		}else{
			if(_itemUnderMouse<10){
				return;
			}
		}
		//cant drop item from stuff to stuff
		if(_selectedItemIsFromStuff==true){
			return;
		}
		switchItemFromStockToStuff(_selectedAdventurer,(_itemUnderMouse==13?3:2));
	}

	/// <summary>
	/// Swaps two stock slots. The hovered slot must hold an item, and the held item must come from
	/// stock.
	/// </summary>
	public void DetectItemSwitchInInventory(){
		if(_itemUnderMouse==-1 || _itemUnderMouse>=_inventory.Count || _selectedItemIsFromStuff==true ||_selectedItem==-1){
			return;
		}
		changeCursor();
		Item_Infos tempItem=_inventory[_selectedItem];
		_inventory[_selectedItem]=_inventory[_itemUnderMouse];
		_inventory[_itemUnderMouse]=tempItem;
		updateHudInventory(false);
		_selectedItem=-1;
	}

	/// <summary>
	/// Swaps the selected hero's two runes when one rune slot is dragged onto the other.
	/// </summary>
	public void DetectRuneSwitch(){
		if( (_selectedItem==12 && _itemUnderMouse==13) || (_selectedItem==13 && _itemUnderMouse==12)){
			changeCursor();
			Item_Infos temporaryItem=GetSelectedAdventurer().CurrentStuff.Weapon_Rune;
			GetSelectedAdventurer().CurrentStuff.Weapon_Rune=GetSelectedAdventurer().CurrentStuff.Armor_Rune;
			GetSelectedAdventurer().CurrentStuff.Armor_Rune=temporaryItem;
			_selectedItem=-1;
			changeCursor();
			updateHudWithSelection();
		}
	}

	/// <summary>
	/// Drops held equipment onto a stock slot. The weapon only trades places with a stock weapon,
	/// so a hero keeps one. Armor and runes trade with a stock item of their type; otherwise they
	/// are pushed to the front of the stock, which can drop the last item, and the slot is emptied.
	/// Either rune slot accepts any type 2 item.
	/// </summary>
	public void DetectItemBackToInventory(){
		if(_selectedItemIsFromStuff==false ||_selectedItem==-1 || _itemUnderMouse==-1){
			return;
		}
		changeCursor();
		switch(_selectedItem){
		case 10:
			if(_itemUnderMouse<_inventory.Count){
				if(_inventory[_itemUnderMouse].Type==0){
					PlayerInfos.TOTAL_ITEMS_EQUIPPED++;
					Item_Infos temp=_inventory[_itemUnderMouse];
					_inventory[_itemUnderMouse]=GetSelectedAdventurer().CurrentStuff.Weapon;
					GetSelectedAdventurer().ChangeCurrentWeapon(temp);
				}
			}
			break;
		case 11:
			if(_itemUnderMouse<_inventory.Count && _inventory[_itemUnderMouse].Type==1){
				PlayerInfos.TOTAL_ITEMS_EQUIPPED++;
				Item_Infos temp=_inventory[_itemUnderMouse];
				_inventory[_itemUnderMouse]=GetSelectedAdventurer().CurrentStuff.Armor;
				GetSelectedAdventurer().ChangeCurrentArmor(temp);
			}else{
				Item_Infos temp=GetSelectedAdventurer().CurrentStuff.Armor;
				pushItemInInventory(temp);
				GetSelectedAdventurer().ChangeCurrentArmor(null);
			}
			break;
		case 12:
			if(_itemUnderMouse<_inventory.Count && _inventory[_itemUnderMouse].Type==2){
				PlayerInfos.TOTAL_ITEMS_EQUIPPED++;
				Item_Infos temp=_inventory[_itemUnderMouse];
				_inventory[_itemUnderMouse]=GetSelectedAdventurer().CurrentStuff.Weapon_Rune;
				GetSelectedAdventurer().ChangeCurrentWeaponRune(temp);
			}else{
				Item_Infos temp=GetSelectedAdventurer().CurrentStuff.Weapon_Rune;
				pushItemInInventory(temp);
				GetSelectedAdventurer().ChangeCurrentWeaponRune(null);
			}
			break;
		case 13:
			if(_itemUnderMouse<_inventory.Count && _inventory[_itemUnderMouse].Type==2){
				PlayerInfos.TOTAL_ITEMS_EQUIPPED++;
				Item_Infos temp=_inventory[_itemUnderMouse];
				_inventory[_itemUnderMouse]=GetSelectedAdventurer().CurrentStuff.Armor_Rune;
				GetSelectedAdventurer().ChangeCurrentArmorRune(temp);
			}else{
				Item_Infos temp=GetSelectedAdventurer().CurrentStuff.Armor_Rune;
				pushItemInInventory(temp);
				GetSelectedAdventurer().ChangeCurrentArmorRune(null);
			}
			break;
		}
		_selectedItem=-1;
		updateHudInventory();
		updateHudWithSelection();
	}

	/// <summary>
	/// Dropping onto a hero. Held equipment trades slots with the hovered hero, and a held stock
	/// item is equipped or used on the hovered hero. Either way, the selection moves to the hovered
	/// hero.
	/// </summary>
	public void DetectItemDropOnCharacter(){
		if(_selectedItem==-1){
			return;
		}
		if(_adventurerUnderMouse==string.Empty){
			return;
		}
		//switch items between two stuffs
		if(_selectedItemIsFromStuff==true){
			switchItemFromOneStuffToAnother(_selectedAdventurer,_adventurerUnderMouse);
			_selectedAdventurer=_adventurerUnderMouse;
			updateHudWithSelection();
		}else{
			//drop item from stock to stuff
			_hint.CheckHintCompletion(2);
			switchItemFromStockToStuff(_adventurerUnderMouse);
			_selectedAdventurer=_adventurerUnderMouse;
			updateHudWithSelection();
		}
	}

	public void DetectItemReinit(){
		if(_selectedItem!=-1){
			_selectedItem=-1;
			changeCursor();
		}
	}

	/// <summary>
	/// Equips or uses the held stock item on a hero. Weapons always trade with the worn weapon.
	/// Armor and runes trade with the worn one, or leave the stock if the slot was empty, so the
	/// stock shrinks. Potions and scrolls are consumed by their helpers. The equip counter rises on
	/// every call, whatever the type.
	/// </summary>
	private void switchItemFromStockToStuff(string targetAdventurer,int stuffSlotForRune=2){
		if(targetAdventurer==string.Empty){
			return;
		}
		PlayerInfos.TOTAL_ITEMS_EQUIPPED++;
		changeCursor();
		Item_Infos tempItem=_inventory[_selectedItem];
		switch(_inventory[_selectedItem].Type){
		case 0:
			_inventory[_selectedItem]=GetAdventurerWithId(targetAdventurer).CurrentStuff.Weapon;
			GetAdventurerWithId(targetAdventurer).ChangeCurrentWeapon(tempItem);
			FindObjectOfType<SoundManager>().PlaySound("Equip");
			break;
		case 1:
			if(GetAdventurerWithId(targetAdventurer).CurrentStuff.Armor!=null){
				_inventory[_selectedItem]=GetAdventurerWithId(targetAdventurer).CurrentStuff.Armor;
			}else{
				_inventory.RemoveAt(_selectedItem);
			}
			GetAdventurerWithId(targetAdventurer).ChangeCurrentArmor(tempItem);
			FindObjectOfType<SoundManager>().PlaySound("Equip");
			break;
		case 2:
			if(stuffSlotForRune==2){
				if(GetAdventurerWithId(targetAdventurer).CurrentStuff.Weapon_Rune!=null){
					_inventory[_selectedItem]=GetAdventurerWithId(targetAdventurer).CurrentStuff.Weapon_Rune;
				}else{
					_inventory.RemoveAt(_selectedItem);
				}
				GetAdventurerWithId(targetAdventurer).CurrentStuff.Weapon_Rune=tempItem;
			}else if(stuffSlotForRune==3){
				if(GetAdventurerWithId(targetAdventurer).CurrentStuff.Armor_Rune!=null){
					_inventory[_selectedItem]=GetAdventurerWithId(targetAdventurer).CurrentStuff.Armor_Rune;
				}else{
					_inventory.RemoveAt(_selectedItem);
				}
				GetAdventurerWithId(targetAdventurer).CurrentStuff.Armor_Rune=tempItem;
			}
			break;
		case 3:
			usePotionOnAdventurer(targetAdventurer,_selectedItem,tempItem);
			break;
		case 4:
			useScrollOnAdventurer(targetAdventurer,_selectedItem);
			break;
		}
		updateHudInventory();
		updateHudWithSelection();
		_selectedItem=-1;
	}

	/// <summary>
	/// Trades the held equipment slot between two heroes. Weapons always trade. Armor and runes
	/// trade only when the first hero has one, and the second hero's slot may be null, which leaves
	/// the first hero empty.
	/// </summary>
	private void switchItemFromOneStuffToAnother(string adventurerA,string adventurerB){
		changeCursor();
		Item_Infos tempItem;
		//switchstuff between two characters
		switch(_selectedItem){
		case 10:
			FindObjectOfType<SoundManager>().PlaySound("Equip");
			tempItem=GetAdventurerWithId(adventurerA).CurrentStuff.Weapon;
			GetAdventurerWithId(adventurerA).ChangeCurrentWeapon(GetAdventurerWithId(adventurerB).CurrentStuff.Weapon);
			GetAdventurerWithId(adventurerB).ChangeCurrentWeapon(tempItem);
			break;
		case 11:
			tempItem=GetAdventurerWithId(adventurerA).CurrentStuff.Armor;
			if(tempItem!=null){
				FindObjectOfType<SoundManager>().PlaySound("Equip");
				GetAdventurerWithId(adventurerA).ChangeCurrentArmor(GetAdventurerWithId(adventurerB).CurrentStuff.Armor);
				GetAdventurerWithId(adventurerB).ChangeCurrentArmor(tempItem);
			}
			break;
		case 12:
			tempItem=GetAdventurerWithId(adventurerA).CurrentStuff.Weapon_Rune;
			if(tempItem!=null){
				GetAdventurerWithId(adventurerA).CurrentStuff.Weapon_Rune=GetAdventurerWithId(adventurerB).CurrentStuff.Weapon_Rune;
				GetAdventurerWithId(adventurerB).CurrentStuff.Weapon_Rune=tempItem;
			}
			break;
		case 13:
			tempItem=GetAdventurerWithId(adventurerA).CurrentStuff.Armor_Rune;
			if(tempItem!=null){
				GetAdventurerWithId(adventurerA).CurrentStuff.Armor_Rune=GetAdventurerWithId(adventurerB).CurrentStuff.Armor_Rune;
				GetAdventurerWithId(adventurerB).CurrentStuff.Armor_Rune=tempItem;
			}
			break;
		}
		_selectedItem=-1;
	}

	/// <summary>
	/// Heals by the potion's modifier as a factor and adds a 15 buff for the POS, POP and POM ids.
	/// Then it removes the potion at its stock index.
	/// </summary>
	private void usePotionOnAdventurer(string adventurerId,int potionId,Item_Infos potion){
		GetAdventurerWithId(adventurerId).HealWithFactor(potion.Modifier);
		FindObjectOfType<SoundManager>().PlaySound("SpellHeal");
		switch(potion.Id){
		case "POS":
			GetAdventurerWithId(adventurerId).GetBuffStrength(15);
			break;
		case "POP":
			GetAdventurerWithId(adventurerId).GetBuffPrecision(15);
			break;
		case "POM":
			GetAdventurerWithId(adventurerId).GetBuffMagic(15);
			break;
		}
		_inventory.RemoveAt(potionId);
	}
	
	/// <summary>
	/// A numb or dead hero refuses the scroll, and the scroll stays in stock. Otherwise the hero
	/// gains 3 XP and the scroll is removed.
	/// </summary>
	private void useScrollOnAdventurer(string adventurerId,int scrollId){
		if(GetAdventurerWithId(adventurerId).numbTime>0 || !GetAdventurerWithId(adventurerId).alive){
			FindObjectOfType<SoundManager>().PlaySound("Error");
			return;
		}
		GetAdventurerWithId(adventurerId).GetXP(3);
		FindObjectOfType<SoundManager>().PlaySound("Scroll");
		_inventory.RemoveAt(scrollId);
	}

	/// <summary>
	/// Looks up by lane tag, so the result is whoever currently stands in that lane.
	/// </summary>
	public Adventurer GetAdventurerWithId(string id){
		return GameObject.FindGameObjectWithTag(id).GetComponent<Adventurer>();
	}

	private Monster GetMonsterWithId(string id){
		return GameObject.FindGameObjectWithTag(id).GetComponent<Monster>();
	}

	/// <summary>
	/// Monsters with the NOXP special give no XP, and a dead hero gains none here.
	/// </summary>
	public void giveXPToAdventurer(string adventurerId,string monsterId){
		if(!GetAdventurerWithId(adventurerId).alive){
			return;
		}
		if(GetMonsterWithId(monsterId)._info.Special!="NOXP"){
			GetAdventurerWithId(adventurerId).GetXP();
		}
	}
	
	public void detectSkillSelection(int skill){
		if(GetSelectedAdventurer().IsReadyToLevel()){
			GetSelectedAdventurer().PickSkill(skill);
			updateHudWithSelection();
		}
	}

	public string GetSkillFromHud(int skill){
		return GetSelectedAdventurer().GetSkillWithId(skill);
	}

	/// <summary>
	/// Applies a special or ultra by id with power. The target is the monster in the selected
	/// hero's lane; if it is dead, a random living monster takes its place, or null when none live.
	/// Single-target ids return on null. Ultras always call this with power 10.
	/// </summary>
	private void useHeroSpecial(string id,int power){
		Monster mTarget=GetMonsterWithId(GetSelectedAdventurer().getTargetTag());
		if(!mTarget.alive){
			mTarget=getRandomMonsterId();
		}

		switch(id){
		case "HEAL":
			FindObjectOfType<SoundManager>().PlaySound("SpellHeal");
			foreach(Adventurer a in GetAliveAdventurers()){
				a.GetHeal(Variables.GetHeal(power));
			}

			break;
		case "FREEZE":
			float delay=0.0f;
			FindObjectOfType<SoundManager>().PlaySound("SpellIce");
			foreach(Monster m in GetAliveEnemies()){
				if(m.alive){
					GameObject freezeFX=(GameObject)Instantiate(FXcollections.GetFX("freezeFX"));
					freezeFX.transform.parent=m.transform.FindChild("Picture");
					freezeFX.transform.localPosition=new Vector3(0,1.28f,0);
					delay+=0.2f;
					m.Freeze(power);
				}
			}

			break;
		case "PROTECT":
			// Protection lasts power seconds, counted down in specialCheckProtection.
			_special_ProtecterId=_selectedAdventurer;
			_special_ProtectionTime=power;
			break;
		case "SONG":
			if(mTarget==null){
				return;
			}
			FindObjectOfType<SoundManager>().PlaySound("SpellCharm");
			mTarget.GetCharm(power);
			break;
		case "FIRE":
			float delay1=0.0f;
			foreach(Monster m in GetAliveEnemies()){
				// With power 3 and INTEL 5, each monster gets an attack of -6 - 2 = -8.
				m.GetHit(new Attack(-power*2-Mathf.RoundToInt(GetSelectedAdventurer()._info.INTEL/2),Attack.ATTACK_TYPE_PRECISE),true);
				if(!m.alive && GetAdventurerWithId(m.getTargetTag()).alive){
					GetAdventurerWithId(m.getTargetTag()).GetXP();
				}
				GameObject fire=(GameObject)Instantiate(FXcollections.GetFX("FX_Fire"));
				fire.transform.parent=m.transform.FindChild("Picture");
				fire.transform.localPosition=new Vector3(0,1.28f,0);
				delay1+=0.2f;
			}
			break;
		case "POWERHIT":
			if(mTarget==null){
				return;
			}
			mTarget.GetHit(new Attack(GetSelectedAdventurer().GetAttack().Power*power,Attack.ATTACK_TYPE_FLAT),true);
			if(!mTarget.alive){
				giveXPToAdventurer(_selectedAdventurer,mTarget.transform.tag);
			}
			break;
		case "STUN":
			if(mTarget==null){
				return;
			}
			mTarget.Freeze(power);
			break;
		case "VAMPIHIT":
			if(mTarget==null){
				return;
			}
			foreach(Adventurer a in GetAliveAdventurers()){
				if(a.alive){
					// Each living hero pays floor(SpecialPower²/2) absolute damage, so 3 costs 4.
					// The target then takes attack power times power.
					a.GetHit(new Attack(Mathf.FloorToInt(Mathf.Pow(GetSelectedAdventurer()._info.SpecialPower,2)/2),Attack.ATTACK_ABSOLUTE),true);
				}
			}
			mTarget.GetHit(new Attack(GetSelectedAdventurer().GetAttack().Power*power,Attack.ATTACK_TYPE_PRECISE),true);
			break;
		case "RECKLESSHIT":
			if(mTarget==null){
				return;
			}
			// Only the caster pays SpecialPower² absolute damage, so 3 costs 9. The target takes
			// half of attack power times power.
			GetSelectedAdventurer().GetHit(new Attack(Mathf.FloorToInt(Mathf.Pow(GetSelectedAdventurer()._info.SpecialPower,2)),Attack.ATTACK_ABSOLUTE),true);
			mTarget.GetHit(new Attack(GetSelectedAdventurer().GetAttack().Power*power/2f,Attack.ATTACK_TYPE_PRECISE),true);
			break;
		case "MULTIHIT":
			// SpecialPower separate hits of power, each on a new random living monster.
			for(int i=0;i<GetSelectedAdventurer()._info.SpecialPower;i++){
				Monster m=getRandomMonsterId();
				if(m!=null){
					m.GetHit(new Attack(power,0),true);
				}
			}
			break;
		case "COUPDEGRACE":
			if(mTarget==null){
				return;
			}
			mTarget.GetHit(new Attack(power,Attack.ATTACK_INSTANT_KILL),true);
			break;
		case "BATTLECRY":
			if(mTarget==null){
				return;
			}
			FindObjectOfType<SoundManager>().PlaySound("BattleCry");
			// Reinitialises the target with 1+0.25×power, so power 2 gives 1.5.
			mTarget.Reinit(1+0.25f*power);
			GameObject FXbattleCry=(GameObject)Instantiate(FXcollections.GetFX("FX_BattleCry"));
			FXbattleCry.transform.parent=mTarget.transform.FindChild("Picture");
			FXbattleCry.transform.localPosition=new Vector3(0,1.25f,0);
			break;
		case "POISON":
			if(mTarget==null){
				return;
			}
			mTarget.GetPoison(power);
			FindObjectOfType<SoundManager>().PlaySound("Poison");
			break;
		case "SUMMON":
			float delay2=0.0f;
			foreach(Monster m in GetAliveEnemies()){
				if(m.alive){
					GameObject fire=(GameObject)Instantiate(FXcollections.GetFX("FX_Fire"));
					fire.transform.parent=m.transform.FindChild("Picture");
					fire.transform.localPosition=new Vector3(0,1.28f,0);
					m.GetHit(new Attack(-power*2-Mathf.RoundToInt(GetSelectedAdventurer()._info.INTEL),Attack.ATTACK_TYPE_PRECISE),true);
					if(!m.alive && GetAdventurerWithId(m.getTargetTag()).alive){
						GetAdventurerWithId(m.getTargetTag()).GetXP();
					}
					delay2+=0.2f;
				}
			}
			break;
		case "LEARN":
			GetSelectedAdventurer().GetLevels(1);
			updateHudWithSelection();
			break;
		case "DISARM":
			if(mTarget==null){
				return;
			}
			// Adds loot from half the party luck and weakens the target for twice power.
			addItemToInventory(Item_Data.GetRandomLoot(Mathf.RoundToInt(getPartyLuck()/2),_info.CurrentChapter,false,true));
			mTarget.GetWeak(power*2);
			FindObjectOfType<SoundManager>().PlaySound("Disarm");
			break;
		case "DISPEL":
			if(mTarget==null){
				return;
			}
			mTarget.GetDispel(power);
			FindObjectOfType<SoundManager>().PlaySound("Dispel");
			break;
		}
		
	}

	/// <summary>
	/// Fires the ultra only for a selected, living, non-stoned hero with a full ultra gauge. SUMMON
	/// is refused when no enemy is alive. Unlike the special, the effect runs before the HUD is
	/// redrawn.
	/// </summary>
	public void DetectUltra(){
		if(_selectedAdventurer!=string.Empty
			&& GetSelectedAdventurer().alive
			&& GetSelectedAdventurer().IsUltraAvailable()
			&& GetSelectedAdventurer()._currentUltra==Variables.ULTRA_MAX){
			if(GetSelectedAdventurer().StoneTime>0){
				return;
			}

			if(GetAliveEnemies().Count==0 && GetSelectedAdventurer()._info.Ultra=="SUMMON"){
				FindObjectOfType<SoundManager>().PlaySound("Error");
				return;
			}
			GetSelectedAdventurer().UseUltra();
			useHeroSpecial(GetSelectedAdventurer()._info.Ultra,10);
			updateHudWithSelection();
			GameObject FX_SpecUse=(GameObject)Instantiate(FXcollections.GetFX("FX_SpecialUse"));
			FX_SpecUse.transform.parent=GameObject.Find("UltraSlot").transform;
			FX_SpecUse.transform.localPosition=new Vector3(0.4f,-0.45f,0f);
			PlayerInfos.TOTAL_USED_SPECIAL++;
			Specials++;

			_currentFight_SpecialUsed++;
		}
	}
	
	/// <summary>
	/// Fires the special under the same checks, against SPECIAL_MAX. With no living enemy, FIRE,
	/// POISON, DISARM and BATTLECRY are refused. The gauge is spent and the HUD redrawn before the
	/// effect runs.
	/// </summary>
	public void detectSpecial(){
		if(_selectedAdventurer!=string.Empty
			&& GetSelectedAdventurer().alive
			&& GetSelectedAdventurer().IsSpecialAvailable()
			&& GetSelectedAdventurer()._currentSpecial==Variables.SPECIAL_MAX){
			if(GetSelectedAdventurer().StoneTime>0){
				return;
			}
			if(GetAliveEnemies().Count==0){
				if(GetSelectedAdventurer()._info.Special=="FIRE"||
				   GetSelectedAdventurer()._info.Special=="POISON"||
				   GetSelectedAdventurer()._info.Special=="DISARM"||
				   GetSelectedAdventurer()._info.Special=="BATTLECRY"){
					FindObjectOfType<SoundManager>().PlaySound("Error");
					return;
				}
			}
			_hint.CheckHintCompletion(1);
			GetSelectedAdventurer().UseSpecial();
			updateHudWithSelection();
			GameObject FX_SpecUse=(GameObject)Instantiate(FXcollections.GetFX("FX_SpecialUse"));
			FX_SpecUse.transform.parent=GameObject.Find("SpecialSlot").transform;
			FX_SpecUse.transform.localPosition=new Vector3(0.4f,-0.45f,0f);
			PlayerInfos.TOTAL_USED_SPECIAL++;
			Specials++;
			
			_currentFight_SpecialUsed++;
			useHeroSpecial(GetSelectedAdventurer()._info.Special,GetSelectedAdventurer()._info.SpecialPower);
		}
	}
	
	/// <summary>
	/// Counts protection down each unpaused frame. Once it is zero or below, the protector tag is
	/// cleared.
	/// </summary>
	private void specialCheckProtection(){
		if(_special_ProtectionTime>0){
			_special_ProtectionTime-=Time.deltaTime;
		}else{
			_special_ProtecterId=string.Empty;
		}
	}
	
	/// <summary>
	/// Changing stance during a fight fails both stance-only objectives.
	/// </summary>
	public void DetectStance(){
		if(_selectedAdventurer!=string.Empty && GetSelectedAdventurer().alive && GetSelectedAdventurer().IsStanceAvailable()){
			_hint.CheckHintCompletion(4);
			GetSelectedAdventurer().ChangeStance();
			updateHudWithSelection();

			_currentFight_StandardStanceOnly=false;
			_currentFight_AltStanceOnly=false;
		}
	}

	/// <summary>
	/// Returns a random living Monster, not an id, or null when all three are dead.
	/// </summary>
	private Monster getRandomMonsterId(){
		List<Monster> aliveList=new List<Monster>();
		for(int i=0;i<3;i++){
			if(GetMonsterWithId("monster"+i).alive){
				aliveList.Add(GetMonsterWithId("monster"+i));
			}
		}
		if(aliveList.Count==0){
			return null;
		}
		return aliveList[Random.Range(0, aliveList.Count)];
	}
	
	private Adventurer[] GetAliveAdventurers(){
		List<Adventurer> aliveAdvs=new List<Adventurer>();
		for(int i=0;i<3;i++){
			if(GetAdventurerWithId("adventurer"+i).alive){
				aliveAdvs.Add(GetAdventurerWithId("adventurer"+i));
			}
		}
		return aliveAdvs.ToArray();
	}
	
	/// <summary>
	/// True when a living, non-stoned hero holds the given stance.
	/// </summary>
	public bool IsAnyStancing(string stance){
		foreach(Adventurer a in GetAliveAdventurers()){
			if(a.StoneTime<=0 && a.alive && a._currentStance==stance){
				return true;
			}
		}
		return false;
	}

	public bool IsAnyMonsterBuffing(){
		foreach(Monster m in GetAliveEnemies()){
			if(m!=null && m.alive && m._info.Special=="BUFF"){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks the living hero with the least total XP, CurrentLevel×XP_TO_LEVEL plus _currentXp,
	/// preferring heroes whose numbTime is not positive. A numb hero is kept only until any
	/// non-numb hero replaces it. Ties keep the earlier lane, and the result is null when all are
	/// dead.
	/// </summary>
	public Adventurer GetAdventurerWithLowestXP(){
		int lowest=int.MaxValue;
		Adventurer lowestAdv=null;
		int adventurerXP=0;
		for(int i=0;i<3;i++){
			if(GetAdventurerWithId("adventurer"+i).alive){

				adventurerXP=GetAdventurerWithId("adventurer"+i).CurrentLevel*Variables.XP_TO_LEVEL+GetAdventurerWithId("adventurer"+i)._currentXp;
				if(lowestAdv==null || ( GetAdventurerWithId("adventurer"+i).numbTime<=0 && (adventurerXP<lowest || lowestAdv.numbTime>0))){
					lowest=adventurerXP;
					lowestAdv=GetAdventurerWithId("adventurer"+i);
				}
			}
		}
		return lowestAdv;
	}
	
	/// <summary>
	/// Adds potions until all four slots are full, so one item gets three potions. A mimic in the
	/// stock strikes on each add.
	/// </summary>
	public void FillInventoryWithPotions(){
		int missing=4-_inventory.Count;
		for(int i=0;i<missing;i++){
			addItemToInventory(Item_Data.GetPotion());
		}
	}

	/// <summary>
	/// Each living hero gains 3 XP.
	/// </summary>
	public void LevelUpAllAdventurers(){
		foreach(Adventurer a in GetAliveAdventurers()){
			a.GetXP(3);
		}
	}
	
	/// <summary>
	/// Kills the living hero with the lowest current health; on a tie the earlier lane is chosen.
	/// Needs a living hero.
	/// </summary>
	public void KillWeakestAdventurer(){
		float lowestLevel=int.MaxValue;
		int lowestId=-1;
		int lastLevel=0;
		for(lastLevel=0;lastLevel<3;lastLevel++){
			if(GetAdventurerWithId("adventurer"+lastLevel).alive && GetAdventurerWithId("adventurer"+lastLevel)._currentHealth<lowestLevel){
				lowestId=lastLevel;
				lowestLevel=GetAdventurerWithId("adventurer"+lastLevel)._currentHealth;
			}
		}
		GetAdventurerWithId("adventurer"+lowestId).die();
	}

	/// <summary>
	/// Gives count levels to the hero chosen by GetAdventurerWithLowestXP, if there is one.
	/// </summary>
	public void GiveLevelsToLowestAdventurer(int count=3){
		Adventurer lowestAdv=GetAdventurerWithLowestXP();
		if(lowestAdv!=null) {
			lowestAdv.GetLevels(count);
		}
	}

	public void LoseAllItems(){
		_inventory=new List<Item_Infos>();
		updateHudInventory();
	}
#endregion

#region Objectives
	private Objective_Infos _currentObjective;
	private int _objectiveCount=0;

	/// <summary>
	/// Does nothing when the dungeon has no objectives. Otherwise it draws a random objective,
	/// shows its text and token reward, and restarts the count of encounters spent on it.
	/// </summary>
	private void pickNewObjective(bool done=true){
		if(!_info.AreObjectivesAvailable){
			return;
		}
		_currentObjective=Objectives_Data.GetRandomObjective();
		ObjectiveGroup.SetActive(true);
		GameObject.Find("ObjectiveText").GetComponent<LocText>().UpdateText(_currentObjective.Description);
		GameObject.Find("ObjectiveRewardText").GetComponent<TextMesh>().text=_currentObjective.TokenValue+"";

		_objectiveCount=0;
	}
	
	/// <summary>
	/// Adds the objective's TokenValue to the GoldCoins preference and plays the objective
	/// animation.
	/// </summary>
	private void rewardPlayer(int val){
		PlayerPrefs.SetInt("GoldCoins",PlayerPrefs.GetInt("GoldCoins")+_currentObjective.TokenValue);
		FindObjectOfType<GraphObjective>().StartAnim();
	}

	/// <summary>
	/// Per-fight trackers read by endEncounterObjectivesTest. startEncounterObjectivesValue resets
	/// them for each new pack.
	/// </summary>
	private float _currentFightTime=0;
	public int _currentFight_damageTaken=0;
	public int _currentFight_SpecialUsed=0;
	public bool _currentFight_StandardStanceOnly=false;
	public bool _currentFight_AltStanceOnly=false;
	public bool _currentFight_NoSwitch=false;
	/// <summary>
	/// Both stance flags start true and are cleared by the party's current stances. Any non-NORMAL
	/// hero clears standard-only, and any NORMAL hero clears alt-only, so a mixed party starts with
	/// both false. NoSwitch stays true until DetectSwitch runs.
	/// </summary>
	private void startEncounterObjectivesValue(){
		_currentFightTime=0;
		_currentFight_damageTaken=0;
		_currentFight_SpecialUsed=0;
		_currentFight_StandardStanceOnly=true;
		_currentFight_AltStanceOnly=true;
		foreach(Adventurer a in GetAliveAdventurers()){
			if(a._currentStance!="NORMAL"){
				_currentFight_StandardStanceOnly=false;
			}
			if(a._currentStance=="NORMAL"){
				_currentFight_AltStanceOnly=false;
			}
		}
		_currentFight_NoSwitch=true;
	}

	/// <summary>
	/// Checks the current objective once per encounter, and the test for its type decides. A
	/// success pays out and draws a new objective. After five encounters without success, the
	/// objective is replaced with no reward, so five failed fast-fight goals in a row draw a new
	/// goal on the fifth.
	/// </summary>
	private void endEncounterObjectivesTest(){
		if(!_info.AreObjectivesAvailable){
			return;
		}

		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_FAST_ENCOUNTER && _currentFightTime<=_currentObjective.ObjectiveVariable){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_NO_DAMAGE_ENCOUNTER && _currentFight_damageTaken<=_currentObjective.ObjectiveVariable){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_SPECIALS_ENCOUNTER && _currentFight_SpecialUsed>=_currentObjective.ObjectiveVariable){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_NORMAL_STANCE_ENCOUNTER && _currentFight_StandardStanceOnly==true){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_ALT_STANCE_ENCOUNTER && _currentFight_AltStanceOnly==true){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		if(_currentObjective.Type==Objectives_Data.OBJECTIVE_NO_SWITCH && _currentFight_NoSwitch==true){
			rewardPlayer(_currentObjective.TokenValue);
			pickNewObjective();
			return;
		}
		_objectiveCount++;
		if(_objectiveCount>=5){
			pickNewObjective(false);
		}
	}
#endregion
}

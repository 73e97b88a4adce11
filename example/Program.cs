// The start: does the host's part for the battle level and no more. It builds the level scene of
// shared/JOBS.md in code as Unity would load it, runs the engine's frames, and turns each typed line
// on standard input into what a player does. No game rule lives here.
using System;
using System.Globalization;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;
using Object = UnityEngine.Object;

public static class BBLevelHost {

	/// <summary>
	/// Used in two places: "play" passes it to Application.LoadLevel, and step compares against it
	/// to choose buildLevel over an empty scene.
	/// </summary>
	const string levelScene = "BBLevel";
	// BBPostScore's URL, a setting: Main points it at the score-server stand-in.
	public static string scoreUrl;

	// The scenes by build index: the main menu, then this level.
	static BBLevelHost(){
		// Application.LoadLevel(int) indexes this array, and step stores the loaded name's index
		// here, so "MainMenu" is 0, "BBLevel" is 1, and any other name gives -1.
		Application.levelNames = new[]{"MainMenu",levelScene};
	}

	/// <summary>
	/// The score server starts before any line is read, so scoreUrl is set before the first "play"
	/// builds a BBPostScore from it. An exception from one line is printed with that line and the
	/// loop goes on, so a bad line does not end the session; only the end of input does.
	/// </summary>
	static void Main(){
		scoreUrl = ScoreServer.start();
		string line;
		while((line = Console.ReadLine()) != null){
			try{
				run(line);
			}catch(Exception e){
				Console.WriteLine(line+" : "+e.Message);
			}
		}
	}

	/// <summary>Does what one typed line says, then runs one frame.</summary>
	public static void run(string _line){
		// Splits into at most three parts, so the third part keeps its spaces: "pref
		// PlayerNickName Black beard" gives the value "Black beard". A missing word throws
		// IndexOutOfRangeException, which Main reports.
		string[] words = _line.Split(' ',3);
		switch(words[0]){
		case "pref":
			int number;
			// A value that parses as an int is saved as an int, so "pref useGyroscope 0" reads
			// back with GetInt. In the PlayerPrefs stub, GetString on such a key gives "".
			if(int.TryParse(words[2],out number)) PlayerPrefs.SetInt(words[1],number); else PlayerPrefs.SetString(words[1],words[2]);
			break;
		case "play":
			// The mission is set before LoadLevel because LoadLevel only records the scene name.
			// buildLevel reads currentLevelMission later, during the step(0) at the end of run.
			BBStaticVariable.currentLevelGroupMission = int.Parse(words[1]);
			BBStaticVariable.currentLevelMission = int.Parse(words[2]);
			Application.LoadLevel(levelScene);
			break;
		case "click":
			// Find only returns objects active in the hierarchy, so clicking a hidden button
			// throws NullReferenceException.
			GameObject.Find(words[1]).SendMessage("OnClick");
			break;
		case "key":
			// The key is held for exactly one frame and then released. The return skips the
			// trailing step(0), so each line still runs one frame. A name that is not a KeyCode
			// member throws from Enum.Parse.
			Input.held.Add(Enum.Parse<KeyCode>(words[1]));
			step(0);
			Input.held.Clear();
			return;
		case "button":
			CrossPlatformInputManager.SetButtonDown(words[1]);
			step(0);
			CrossPlatformInputManager.SetButtonUp(words[1]);
			return;
		case "zoom":
			// In the UISlider stub, setting value runs its onChange callbacks at once, so the zoom
			// applies before the frame. InvariantCulture makes "0.25" parse the same in every
			// locale.
			GameObject.Find("VerticalSliderCameraZoom").GetComponent<UISlider>().value = float.Parse(words[1],CultureInfo.InvariantCulture);
			break;
		case "wait":
			// Runs 0.25-second frames while i is less than seconds×4. "wait 5.75" runs 23 frames.
			// "wait 0.3" runs 2 frames (0.5 s), because 1 < 1.2.
			for(int i=0;i<float.Parse(words[1],CultureInfo.InvariantCulture)*4;i++) step(0.25f);
			break;
		case "sink":
			// If no active object has this name, ship is null and Destroy throws before the
			// controller hears anything.
			GameObject ship = GameObject.Find(words[1]);
			Object.Destroy(ship);
			GameObject controller = GameObject.Find("BBGameController");
			// The tag is read after Destroy; this still works because Destroy only marks fields.
			// Any tag other than "enemy" counts as a player ship, and that ship is passed along as
			// the argument.
			if(ship.tag=="enemy"){
				controller.SendMessage("gotPirateDead");
			}else{
				controller.SendMessage("gotPlayerDead",ship);
			}
			break;
		case "show":
			show();
			break;
		default:
			Console.WriteLine("unknown line: "+_line);
			break;
		}
		// Every other line ends with one zero-second frame, so new scripts start, due Invokes fire
		// and a requested scene loads.
		step(0);
	}

	/// <summary>One frame; a scene that the frame asked for is loaded and started, as Unity would.</summary>
	static void step(float _seconds){
		Engine.frame(_seconds);
		// levelToLoad is cleared before the load, so a scene requested during the new scene's
		// first frame is picked up on the next pass of this loop.
		while(Application.levelToLoad!=null){
			string scene = Application.levelToLoad;
			Application.levelToLoad = null;
			Application.loadedLevel = Array.IndexOf(Application.levelNames,scene);
			if(scene==levelScene){
				Engine.load(buildLevel);
			}else{
				// Any scene other than the level loads as an empty scene, which still destroys the
				// battle scene.
				Engine.load(() => {});
				Console.WriteLine("scene \""+scene+"\" asked for: it is not part of this code; type play GROUP LEVEL");
			}
			// This zero-second frame runs Start on the new scene's scripts within the same step.
			Engine.frame(0);
		}
	}

	/// <summary>
	/// Reads only objects active in the hierarchy. So the chat shows as "hidden" while
	/// _ChatController is inactive, and the Water lookup throws if no active Water exists. Only
	/// buttons that do not send gotButtonClick (the ship command buttons) are listed, along with
	/// their targets.
	/// </summary>
	static void show(){
		foreach(UILabel label in Object.FindObjectsOfType<UILabel>()){
			Console.WriteLine(label.gameObject.name+" : "+label.text.Replace("\n"," | "));
		}
		foreach(BBShipController ship in Object.FindObjectsOfType<BBShipController>()){
			if(ship.controlledByInput) Console.WriteLine("controlled ship : "+ship.gameObject.name);
		}
		Transform target = Camera.main.GetComponent<SmoothFollow>().target;
		Console.WriteLine("camera : "+(target ? target.gameObject.name : "no target")+", field of view "+Camera.main.fieldOfView);
		Console.WriteLine("water mode : "+Object.FindObjectsOfType<Water>()[0].waterMode);
		ChatGui[] chat = Object.FindObjectsOfType<ChatGui>();
		Console.WriteLine("chat : "+(chat.Length>0 && chat[0].IsVisible ? "shown" : "hidden"));
		foreach(BBUIButtonMessage button in Object.FindObjectsOfType<BBUIButtonMessage>()){
			if(button.functionName!="gotButtonClick") Console.WriteLine(button.gameObject.name+" -> "+(button.target ? button.target.name : "no target"));
		}
	}

	/// <summary>
	/// An object made inactive here still gets components later. They do not wake until both it and
	/// its parents are active.
	/// </summary>
	static GameObject make(string _name,GameObject _parent,bool _active = true){
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent?.transform;
		go.SetActive(_active);
		return go;
	}

	static void button(string _name,GameObject _parent,GameObject _target,string _functionName){
		BBUIButtonMessage message = make(_name,_parent).AddComponent<BBUIButtonMessage>();
		message.target = _target;
		message.functionName = _functionName;
	}

	static void labels(GameObject _parent,params string[] _names){
		foreach(string name in _names) make(name,_parent).AddComponent<UILabel>();
	}

	/// <summary>The level scene of shared/JOBS.md, its fields set as Unity sets them from the scene.</summary>
	static void buildLevel(){
		int level = BBStaticVariable.currentLevelMission;
		GameObject controllerGO = make("BBGameController",null);
		BBGameController controller = controllerGO.AddComponent<BBGameController>();
		// BBPostScore sits on the controller's object, so messages sent to the controller also
		// reach it.
		controllerGO.AddComponent<BBPostScore>().url = scoreUrl;
		make("BBUnityWater",null).AddComponent<Water>();
		make("ContainerDesktopCommandList",null);
		make("MobileTiltControlRig",null);
		make("HUDRoot",null);
		GameObject cameraGO = make("Main Camera",null);
		cameraGO.tag = "MainCamera";
		cameraGO.AddComponent<Camera>();
		cameraGO.AddComponent<SmoothFollow>();
		// The radar and chat start inactive, so Find cannot see them until something activates
		// them.
		controller.BBRadarGO = make("_BBRadar",null,false);
		controller._ChatController = make("_ChatController",null,false);
		controller._ChatController.AddComponent<ChatGui>();
		controller._uiroot = make("UI Root",null).AddComponent<UIRoot>();

		controller.mobileCommands = make("MobileCommands",null,false);
		controller.ButtonARROW_UP_accelerator = make("ButtonARROW_UP_accelerator",controller.mobileCommands);
		controller.mobileOnlyArrowsCommands = make("MobileOnlyArrowsCommands",null,false);
		// Their messages go to the controlled ship, which gets them once the battle starts.
		foreach(string name in new[]{"ButtonSHOOTFront","ButtonSHOOTLeft","ButtonSHOOTRight"}) button(name,controller.mobileCommands,null,name);
		foreach(string name in new[]{"ButtonARROW_DX","ButtonARROW_SX","ButtonARROW_UP"}) button(name,controller.mobileOnlyArrowsCommands,null,name);

		GameObject startingPanel = make("ContainerStartingPanel",null);
		labels(startingPanel,"LabelStartingPanellevelInfo");
		button("ButtonSTART_GAME",startingPanel,controllerGO,"gotButtonClick");
		GameObject battleWindow = make("ContainerDuringGameWindow",null);
		labels(battleWindow,"LabelPirateKilled","LabelCurrentPlayerShipsLeft","LabelCurrentEnemyLeft","LabelSecondsCounter");
		battleWindow.transform.FindChild("LabelPirateKilled").GetComponent<UILabel>().text = "Pirate ship sunk!";
		button("ButtonCHANGE_SHIP",battleWindow,controllerGO,"gotButtonClick");
		button("BBChatButton",battleWindow,controllerGO,"gotButtonClick");
		make("VerticalSliderCameraZoom",battleWindow).AddComponent<UISlider>();
		foreach(string name in new[]{"ContainerGameOver","ContainerGameVictory"}){
			GameObject panel = make(name,null);
			if(name=="ContainerGameVictory") labels(panel,"LabelVictoryInfo");
			button("ButtonREPLAY_GAME",panel,controllerGO,"gotButtonClick");
			button("ButtonGO_MAIN_MENU",panel,controllerGO,"gotButtonClick");
		}

		// The list's name carries the level number; level 2 gives "playerShipList_2". For level 2,
		// pirate damage is 5×2 = 10, player damage is 10 and pirate speed is 2+2 = 4.
		BBPlayerListController list = make("playerShipList_"+level,null).AddComponent<BBPlayerListController>();
		list.pirateCannonApplyDamage = 5*level;
		list.playerCannonApplyDamage = 10;
		list.pirateShipVelocity = 2+level;
		list.playerShips = new GameObject[3];
		for(int i=0;i<list.playerShips.Length;i++){
			// The ships start inactive; only their children are made active.
			GameObject ship = make("Ship"+(i+1),null,false);
			ship.tag = "Player";
			ship.AddComponent<BBShipController>();
			make("QuadShipIdentifier",ship);
			make("pirateFindPointRIGHT",ship);
			make("pirateFindPointLEFT",ship);
			make("environmentSound",ship).AddComponent<AudioSource>();
			list.playerShips[i] = ship;
		}
		// The camera follows Ship1 before the battle starts.
		cameraGO.GetComponent<SmoothFollow>().target = list.playerShips[0].transform;

		// Prefabs, one a level, indexed by level number; their root is inactive so that only copies play.
		GameObject prefabs = make("Prefabs",null,false);
		// Both arrays have 4 entries so that level l uses index l; index 0 stays null. A level
		// above 3 would index past the end.
		controller.enemyShipListForLevels = new GameObject[4];
		controller.healtListForLevels = new GameObject[4];
		for(int l=1;l<=3;l++){
			controller.enemyShipListForLevels[l] = make("PirateFleet"+l,prefabs);
			// Level l gets l+1 pirates: level 1 has 2 and level 3 has 4. Their NavMeshAgents start
			// disabled.
			for(int p=1;p<=l+1;p++){
				GameObject pirate = make("Pirate"+p,controller.enemyShipListForLevels[l]);
				pirate.tag = "enemy";
				pirate.AddComponent<NavMeshAgent>().enabled = false;
			}
			controller.healtListForLevels[l] = make("HealthPickups"+l,prefabs);
			make("Pickup",controller.healtListForLevels[l]);
		}
	}
}

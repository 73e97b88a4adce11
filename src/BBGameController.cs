/*
 * Runs one naval battle level: Awake sets up mobile controls, hides the result panels and applies
 * water quality from PlayerPrefs. The Start coroutine reads per-level damage and speed values from
 * a scene object, spawns that level's enemy and health prefabs, and prepares the player fleet with
 * ship 0 under input control. The start button reveals the fleet, enables enemy navigation agents
 * and starts a once-per-second counter that doubles as the score. gotPirateDead and gotPlayerDead
 * recount tagged objects to trigger victory (scores saved, optionally posted online) or game over.
 * Switching ships moves input control, the marker quad, the enemy-finder tags, ambient sound,
 * radar centre, camera target and on-screen button targets together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;

public class BBGameController : MonoBehaviour {

	public GameObject mobileCommands;
	public GameObject mobileOnlyArrowsCommands;
	public GameObject BBRadarGO;
	public GameObject _ChatController;
	ChatGui _ChatGui;
	/// <summary>
	/// Indexed directly by currentlevel, so this array and healtListForLevels need more elements
	/// than the highest level number played.
	/// </summary>
	public GameObject[] enemyShipListForLevels;
	public GameObject[] healtListForLevels;

	/// <summary>
	/// These four arrays run in parallel: the same index refers to the same ship, and gotPlayerDead
	/// rebuilds them together.
	/// </summary>
	private  GameObject[] playerShips;
	private  GameObject[] playerShipsActiveIdentifier;
	private  GameObject[] playerShipsEnemyFinderRIGHT;
	private  GameObject[] playerShipsEnemyFinderLEFT;
	/// <summary>
	/// Index into playerShips of the ship under input; executeChangeShip keeps it within 0 to
	/// Length-1 by wrapping.
	/// </summary>
	private int currentShip;
	UILabel LabelCurrentEnemyLeft;
	UILabel LabelCurrentPlayerShipsLeft;
	UILabel LabelStartingPanellevelInfo;
	UILabel LabelSecondsCounter;
	UILabel LabelPirateKilled; 
	public UIRoot _uiroot;

	GameObject ContainerDuringGameWindow;
	GameObject ContainerGameOver;
	GameObject ContainerGameVictory;
	GameObject startingWindow;
	
	
	/// <summary>
	/// Elapsed seconds since the start button; also the level score, where lower is better.
	/// </summary>
	int secondsCounter;

	/// <summary>
	/// Both level values are overwritten in Awake from BBStaticVariable and are used to build every
	/// PlayerPrefs key and the online score table name.
	/// </summary>
	private int currentlevelGroup = 1;
	private int currentlevel = 1;

	public bool useCaptain = true;

	public GameObject ButtonARROW_UP_accelerator;

	UISlider zoomSlide;

	 /// <summary>
	 /// Maps a quality name to water mode 0, 1 or 2 on the object named BBUnityWater; any other
	 /// string matches no case and changes nothing.
	 /// </summary>
	 void setQualityWater(string _val){
		switch(_val){
		case "Low":
			GameObject.Find("BBUnityWater").SendMessage("setWaterMode",0,SendMessageOptions.DontRequireReceiver);
			break;
		case "Good":
			GameObject.Find("BBUnityWater").SendMessage("setWaterMode",1,SendMessageOptions.DontRequireReceiver);
			break;
		case "Fantastic":
			GameObject.Find("BBUnityWater").SendMessage("setWaterMode",2,SendMessageOptions.DontRequireReceiver);
			break;
		}
	}

	/// <summary>
	/// Driven by InvokeRepeating from the start button and stopped by CancelInvoke on victory or
	/// game over.
	/// </summary>
	void gameTimerController(){
		secondsCounter+=1;
		LabelSecondsCounter.text = secondsCounter.ToString();
	}

	void Awake(){
		ButtonARROW_UP_accelerator.SetActive(false);
		_uiroot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;


		Debug.Log("------------------->> useGyroscope : "+ PlayerPrefs.GetInt("useGyroscope"));
		// GameObject.Find only returns active objects, so each UI object is looked up and cached
		// here while still active, before being hidden; looking it up later would return null.
		GameObject _ContainerDesktopCommandList =  GameObject.Find("ContainerDesktopCommandList");
		_ContainerDesktopCommandList.SetActive(false);
		mobileCommands.SetActive(true);
		// Gyroscope mode keeps the accelerator button (shown only at game start) and hides the
		// arrow buttons; otherwise the arrows are shown, and the tilt rig and accelerator are
		// destroyed.
		if(PlayerPrefs.GetInt("useGyroscope")==1){
			mobileOnlyArrowsCommands.SetActive(false);
		}else{
			mobileOnlyArrowsCommands.SetActive(true);
			GameObject _MobileTiltControlRig = GameObject.Find("MobileTiltControlRig");
			Destroy(ButtonARROW_UP_accelerator);
			Destroy(_MobileTiltControlRig);
		}

		currentlevelGroup = BBStaticVariable.currentLevelGroupMission;
		currentlevel = BBStaticVariable.currentLevelMission;

		GameObject _HUDRoot = GameObject.Find("HUDRoot");
		_HUDRoot.AddComponent<HUDRoot>();

		LabelPirateKilled = GameObject.Find("LabelPirateKilled").GetComponent<UILabel>();
		LabelPirateKilled.gameObject.SetActive(false);

		LabelCurrentPlayerShipsLeft= GameObject.Find("LabelCurrentPlayerShipsLeft").GetComponent<UILabel>();
		LabelCurrentEnemyLeft = GameObject.Find("LabelCurrentEnemyLeft").GetComponent<UILabel>();
		LabelStartingPanellevelInfo = GameObject.Find("LabelStartingPanellevelInfo").GetComponent<UILabel>();
		LabelSecondsCounter = GameObject.Find("LabelSecondsCounter").GetComponent<UILabel>();

		ContainerDuringGameWindow = GameObject.Find("ContainerDuringGameWindow");
		ContainerDuringGameWindow.SetActive(false);

		ContainerGameOver = GameObject.Find("ContainerGameOver");
		ContainerGameOver.SetActive(false);

		ContainerGameVictory = GameObject.Find("ContainerGameVictory");
		ContainerGameVictory.SetActive(false);

		Debug.Log("qualityValue WATER : "+PlayerPrefs.HasKey("qualityValueWater"));
		// With no saved preference, water defaults to the Low mode.
		if(!PlayerPrefs.HasKey("qualityValueWater")){
			setQualityWater("Low");
		}else{
			setQualityWater(PlayerPrefs.GetString("qualityValueWater"));
		}
	}
	// Use this for initialization
	IEnumerator Start () {
		// Water quality is applied again here, after every Awake has run.
		Debug.Log("qualityValue WATER : "+PlayerPrefs.HasKey("qualityValueWater"));
		if(!PlayerPrefs.HasKey("qualityValueWater")){
			setQualityWater("Low");
		}else{
			setQualityWater(PlayerPrefs.GetString("qualityValueWater"));
		}
		Debug.Log("************************************ QUALITY : "+QualitySettings.GetQualityLevel());
		// The fleet definition is a scene object named by level number, e.g. playerShipList_3; its
		// damage and speed values go into BBStaticVariable statics before the enemies are
		// instantiated.
		string playerShipForLevel = "playerShipList_"+currentlevel.ToString();
		GameObject psfl = GameObject.Find(playerShipForLevel);
		BBStaticVariable.f_cannonBallEnemyApplyDamage = psfl.GetComponent<BBPlayerListController>().pirateCannonApplyDamage;
		BBStaticVariable.f_cannonBallPlayerApplyDamage = psfl.GetComponent<BBPlayerListController>().playerCannonApplyDamage;
		BBStaticVariable.f_pirateShipVelocity = psfl.GetComponent<BBPlayerListController>().pirateShipVelocity;

		// Enemy and health prefabs are created only after the current frame has finished.
		yield return new WaitForEndOfFrame();
		Instantiate(enemyShipListForLevels[currentlevel]);
		Instantiate(healtListForLevels[currentlevel]);
		// The ship references are copied out here, before the definition object's root is
		// destroyed below.
		playerShips = psfl.GetComponent<BBPlayerListController>().playerShips;

		// PlayerPrefs.GetInt returns 0 for a missing key, so a level never won shows 0 for both
		// scores.
		int lastScore  = PlayerPrefs.GetInt("LastScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString());
		int bestScore  = PlayerPrefs.GetInt("BestScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString());

		LabelStartingPanellevelInfo.text = BBStaticVariable.getLevelInfo(currentlevelGroup,currentlevel)+"Your fleet : "+playerShips.Length.ToString() +" Ship/s"+"\nLast score : "+lastScore.ToString()+"\nbest score : "+bestScore.ToString();
		Destroy(psfl.transform.root.gameObject);

		// Sized to the fleet so setStartingPlayerShip can fill each index.
		playerShipsActiveIdentifier = new GameObject[playerShips.Length];
		playerShipsEnemyFinderRIGHT= new GameObject[playerShips.Length];
		playerShipsEnemyFinderLEFT= new GameObject[playerShips.Length];

		setStartingPlayerShip();
		startingWindow = GameObject.Find("ContainerStartingPanel");
	}
	
	// Update is called once per frame
	void Update () {
		// The changeShip virtual button and the on-screen ButtonCHANGE_SHIP both cycle ships.
		if (CrossPlatformInputManager.GetButtonDown("changeShip")) {
			executeChangeShip();
		}
		// Escape returns to the main menu.
		if(Input.GetKey(KeyCode.Escape)){
			BBStaticVariable.BBLoadlevel("MainMenu");
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name; names not listed are ignored.
	/// </summary>
	public void gotButtonClick(GameObject _go){
		Debug.Log("[BBGameController] 1: "+_go.name);

		switch(_go.name){
			case "ButtonSTART_GAME":
				ContainerDuringGameWindow.SetActive(true);
				// Player ships stay inactive until this point; they must be activated before the
				// Player tag count below, because FindGameObjectsWithTag skips inactive objects.
				foreach(GameObject playerShip in playerShips){
					playerShip.SetActive(true);
				}
				startingWindow.SetActive(false);
				BBRadarGO.SetActive(true);
				LabelCurrentEnemyLeft.text = "Pirates Ships : "+ GameObject.FindGameObjectsWithTag("enemy").Length.ToString();
				LabelCurrentPlayerShipsLeft.text = "Player Ships : "+ GameObject.FindGameObjectsWithTag("Player").Length.ToString();
				// Zero delay means the first tick runs at once, so the label shows 1 right away.
				InvokeRepeating("gameTimerController",0f,1f);
				// Controls target ship 0, matching the initial currentShip of 0.
				setArrowsControl(playerShips[0]);

				GameObject[] enemyShips = GameObject.FindGameObjectsWithTag("enemy");
				foreach(GameObject enemyShip in enemyShips){
					// Enemy navigation agents are switched on here, at the start of play.
					enemyShip.GetComponent<NavMeshAgent>().enabled=true;
				}
				GameObject cameraSlider = GameObject.Find("VerticalSliderCameraZoom");

				// The zoom slider is optional; without it the camera field of view is never
				// changed by this script.
				if(cameraSlider){
					zoomSlide = cameraSlider.GetComponent<UISlider>();
					EventDelegate.Add(zoomSlide.onChange, onCameraZoomChange);
				}
				// In non-gyroscope mode the accelerator was destroyed in Awake, so it is only
				// shown here in gyroscope mode.
				if(PlayerPrefs.GetInt("useGyroscope")==1){
					ButtonARROW_UP_accelerator.SetActive(true);
				}
			break;
			case "ButtonCHANGE_SHIP":
				executeChangeShip();
			break;
			case "ButtonREPLAY_GAME":
				// Reloads the current scene from scratch.
				Application.LoadLevel(Application.loadedLevel);
			break;
			case "ButtonGO_MAIN_MENU":
				BBStaticVariable.BBLoadlevel("MainMenu");
			break;
			case "BBChatButton":

				// The first click activates the chat object and caches its ChatGui; later clicks
				// only toggle its visibility.
				if (!_ChatGui) {
					_ChatController.SetActive(true);
					_ChatGui = _ChatController.GetComponent<ChatGui>();
				} else if (_ChatGui.IsVisible) {
					_ChatGui.IsVisible = false;
				} else {
					_ChatGui.IsVisible = true;
				}
			break;
		}
	}

	/// <summary>
	/// Index 0 gets input, the visible marker quad and the two enemy-finder tags; every other ship
	/// loses input, marker, tags and ambient sound, so at most one ship carries the finder tags.
	/// </summary>
	void setStartingPlayerShip(){
		for(int i=0;i<playerShips.Length;i++){
			if(i==0){
				playerShips[i].GetComponent<BBShipController>().controlledByInput = true;
				playerShipsActiveIdentifier[i]	= playerShips[i].transform.FindChild("QuadShipIdentifier").gameObject;
				playerShipsActiveIdentifier[i].SetActive(true);

				playerShipsEnemyFinderRIGHT[i] = playerShips[i].transform.FindChild("pirateFindPointRIGHT").gameObject;
				playerShipsEnemyFinderLEFT[i] = playerShips[i].transform.FindChild("pirateFindPointLEFT").gameObject;

				playerShipsEnemyFinderRIGHT[i].tag = "pirateFindPointRIGHT";
				playerShipsEnemyFinderLEFT[i].tag = "pirateFindPointLEFT";
			}else{
				playerShips[i].GetComponent<BBShipController>().controlledByInput = false;

				playerShipsActiveIdentifier[i] = playerShips[i].transform.FindChild("QuadShipIdentifier").gameObject;
				playerShipsActiveIdentifier[i].SetActive(false);

				playerShipsEnemyFinderRIGHT[i] = playerShips[i].transform.FindChild("pirateFindPointRIGHT").gameObject;
				playerShipsEnemyFinderLEFT[i] = playerShips[i].transform.FindChild("pirateFindPointLEFT").gameObject;
				playerShipsEnemyFinderRIGHT[i].tag = "Untagged";
				playerShipsEnemyFinderLEFT[i].tag = "Untagged";
				playerShips[i].transform.FindChild("environmentSound").GetComponent<AudioSource>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Stops the timer, marks the level done and stores the time as the last score. The best score
	/// is the lowest nonzero time: with best 95, a win in 80 stores 80, while a win in 120 keeps
	/// 95.
	/// </summary>
	IEnumerator executeWinnerGame(){
		CancelInvoke("gameTimerController");
	
		PlayerPrefs.SetInt("levelDone_Group_"+currentlevelGroup.ToString()+"_level_"+currentlevel.ToString() , 1);
		string saveScorelevel = "LastScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString();
		PlayerPrefs.SetInt(saveScorelevel,secondsCounter);

		// Reads back the value just written, so lastScore equals secondsCounter.
		int lastScore  = PlayerPrefs.GetInt("LastScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel);
		int bestScore  = PlayerPrefs.GetInt("BestScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel);
		// A best score of 0 means none was ever stored, so the current time becomes the best.
		if(bestScore==0){
			PlayerPrefs.SetInt("BestScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString() , lastScore);
		}else{
			if(lastScore<bestScore){
				PlayerPrefs.SetInt("BestScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString() , lastScore);
			}
		}
		Debug.Log("================executeWinnerGame================ last score : "+lastScore+"  best : "+bestScore);
		// The victory panel appears only after the score-posting coroutine has finished.
		yield return StartCoroutine(saveWebDataScore(secondsCounter));
		ContainerGameVictory.SetActive(true);

		UILabel LabelVictoryInfo = GameObject.Find("LabelVictoryInfo").GetComponent<UILabel>();
		// Best score is read again from PlayerPrefs because the lines above may have lowered it.
		LabelVictoryInfo.text = "last score : "+lastScore.ToString()+"\nBest Score : "+PlayerPrefs.GetInt("BestScorelevel_Group_"+currentlevelGroup+"_level_"+currentlevel.ToString()).ToString();
	}

	void hidePirateKilledLabel(){
		LabelPirateKilled.gameObject.SetActive(false);
	}

	/// <summary>
	/// Recounts enemies by tag to update the label, shows the kill notice for 6 seconds, and starts
	/// the victory sequence once no enemy-tagged object remains.
	/// </summary>
	void gotPirateDead(){
		GameObject[] enemyShips = GameObject.FindGameObjectsWithTag("enemy");
		LabelCurrentEnemyLeft.text = "Pirates Ships : "+ enemyShips.Length.ToString();
		LabelPirateKilled.gameObject.SetActive(true);
		Invoke("hidePirateKilledLabel",6);
		if(enemyShips.Length<1){
			StartCoroutine(executeWinnerGame());
		}
	}

	/// <summary>
	/// Scheduled 12 seconds after game over; removes every remaining Player-tagged object.
	/// </summary>
	void destroyPlayerShipAfterAnim(){
		GameObject[] aliveShips =  GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject aliveShip in aliveShips){
			Destroy(aliveShip);
		}		
	}

	void executeGameOver(){
		CancelInvoke("gameTimerController");
		Debug.Log("================================ GAME OVER =================================");
		Invoke("destroyPlayerShipAfterAnim",12);
		ContainerGameOver.SetActive(true);
	}

	/// <summary>
	/// Recounts living ships by tag; with none left the game ends, otherwise the fleet arrays are
	/// rebuilt from the tag search result, whose order need not match the original fleet order.
	/// </summary>
	void gotPlayerDead(GameObject _go){

		GameObject[] aliveShips =  GameObject.FindGameObjectsWithTag("Player");
		LabelCurrentPlayerShipsLeft.text = "Player Ships : "+ aliveShips.Length.ToString();
		if(aliveShips.Length <1){
			executeGameOver();
		}else{
			playerShips =  null;
			playerShips = aliveShips;
			playerShipsActiveIdentifier = null;
			playerShipsEnemyFinderRIGHT = null;
			playerShipsEnemyFinderLEFT = null;
			playerShipsActiveIdentifier = new GameObject[playerShips.Length];
			playerShipsEnemyFinderRIGHT= new GameObject[playerShips.Length];
			playerShipsEnemyFinderLEFT= new GameObject[playerShips.Length];
			// setStartingPlayerShip gives control to index 0, then executeChangeShip moves it on.
			// With 3 ships left, control ends on index 1; with 1 ship left, index 0 is already the
			// last index, so it wraps back to 0.
			setStartingPlayerShip();
			currentShip = 0;
			executeChangeShip();
		}
	}

	/// <summary>
	/// Moves input control, marker, finder tags, health refresh, ship name, radar centre and camera
	/// from one index to another; unlike executeChangeShip it does not touch ambient sound or the
	/// button targets.
	/// </summary>
	void setNewShipController(int toDeactivate,int toActivate){
		playerShips[toDeactivate].GetComponent<BBShipController>().controlledByInput = false;

		playerShipsActiveIdentifier[toDeactivate].SetActive(false);

		playerShipsEnemyFinderRIGHT[toDeactivate].tag = "Untagged";
		playerShipsEnemyFinderLEFT[toDeactivate].tag = "Untagged";

		playerShips[toActivate].GetComponent<BBShipController>().controlledByInput = true;
		playerShipsActiveIdentifier[toActivate].SetActive(true);

		playerShipsEnemyFinderRIGHT[toActivate].tag = "pirateFindPointRIGHT";
		playerShipsEnemyFinderLEFT[toActivate].tag = "pirateFindPointLEFT";

		playerShips[toActivate].SendMessage("updateHealt",SendMessageOptions.DontRequireReceiver);
		playerShips[toActivate].SendMessage("showShipName",SendMessageOptions.DontRequireReceiver);

		GameObject.Find("_BBRadar").SendMessage("setRadarCenter",playerShips[toActivate] ,SendMessageOptions.DontRequireReceiver);
		Camera.main.gameObject.GetComponent<SmoothFollow>().target = playerShips[toActivate].transform;
	}

	/// <summary>
	/// Advances control to the next ship, wrapping after the last: with 3 ships, index 2 goes back
	/// to 0.
	/// </summary>
	void executeChangeShip(){
		// The outgoing ship is untagged before either branch, so the finder tags move with
		// control.
		playerShipsEnemyFinderRIGHT[currentShip].tag = "Untagged";
		playerShipsEnemyFinderLEFT[currentShip].tag = "Untagged";
		if(currentShip<playerShips.Length-1){
			playerShips[currentShip].GetComponent<BBShipController>().controlledByInput = false;
			playerShipsActiveIdentifier[currentShip].SetActive(false);
			playerShips[currentShip].transform.FindChild("environmentSound").GetComponent<AudioSource>().enabled = false;
			currentShip+=1;
			playerShips[currentShip].GetComponent<BBShipController>().controlledByInput = true;
			playerShipsActiveIdentifier[currentShip].SetActive(true);
			playerShipsEnemyFinderRIGHT[currentShip].tag = "pirateFindPointRIGHT";
			playerShipsEnemyFinderLEFT[currentShip].tag = "pirateFindPointLEFT";

			// updateHealt receives false here, while setNewShipController sends it no argument.
			playerShips[currentShip].SendMessage("updateHealt",false,SendMessageOptions.DontRequireReceiver);
			playerShips[currentShip].SendMessage("showShipName",SendMessageOptions.DontRequireReceiver);

			GameObject.Find("_BBRadar").SendMessage("setRadarCenter",playerShips[currentShip] ,SendMessageOptions.DontRequireReceiver);
			Camera.main.gameObject.GetComponent<SmoothFollow>().target = playerShips[currentShip].transform;
			playerShips[currentShip].transform.FindChild("environmentSound").GetComponent<AudioSource>().enabled = true;

		}else{
			playerShips[currentShip].GetComponent<BBShipController>().controlledByInput = false;
			playerShipsActiveIdentifier[currentShip].SetActive(false);
			playerShips[currentShip].transform.FindChild("environmentSound").GetComponent<AudioSource>().enabled = false;
			currentShip=0;
			playerShips[currentShip].GetComponent<BBShipController>().controlledByInput = true;
			playerShipsActiveIdentifier[currentShip].SetActive(true);
			playerShipsEnemyFinderRIGHT[currentShip].tag = "pirateFindPointRIGHT";
			playerShipsEnemyFinderLEFT[currentShip].tag = "pirateFindPointLEFT";

			playerShips[currentShip].SendMessage("updateHealt",false,SendMessageOptions.DontRequireReceiver);
			playerShips[currentShip].SendMessage("showShipName",SendMessageOptions.DontRequireReceiver);

			GameObject.Find("_BBRadar").SendMessage("setRadarCenter",playerShips[currentShip] ,SendMessageOptions.DontRequireReceiver);
			playerShips[currentShip].transform.FindChild("environmentSound").GetComponent<AudioSource>().enabled = true;
			Camera.main.gameObject.GetComponent<SmoothFollow>().target = playerShips[currentShip].transform;
		
		}
		// On-screen buttons are retargeted to the new ship after every switch.
		setArrowsControl(playerShips[currentShip]);
	}

	/// <summary>
	/// Points each on-screen control at the given ship. Each arrow button may hold several
	/// BBUIButtonMessage components and all are retargeted, while each shoot button retargets only
	/// its first; buttons not found are skipped.
	/// </summary>
	void setArrowsControl(GameObject _currentShip){
		GameObject _ButtonARROW_DX = GameObject.Find("ButtonARROW_DX");
		if(_ButtonARROW_DX){
			BBUIButtonMessage[] _BBUIButtonMessage1 = _ButtonARROW_DX.GetComponents<BBUIButtonMessage>();
			foreach(BBUIButtonMessage _BBUIButtonMessageItem1 in _BBUIButtonMessage1){
				_BBUIButtonMessageItem1.setNewTarget(_currentShip);
			}
		}

		GameObject _ButtonARROW_SX = GameObject.Find("ButtonARROW_SX");
		if(_ButtonARROW_SX){
			BBUIButtonMessage[] _BBUIButtonMessages2 = _ButtonARROW_SX.GetComponents<BBUIButtonMessage>();
			foreach(BBUIButtonMessage _BBUIButtonMessages2Item in _BBUIButtonMessages2){
				_BBUIButtonMessages2Item.setNewTarget(_currentShip);
			}
		}
		
		GameObject _ButtonARROW_UP = GameObject.Find("ButtonARROW_UP");
		if(_ButtonARROW_UP){
			BBUIButtonMessage[] _BBUIButtonMessages3 = _ButtonARROW_UP.GetComponents<BBUIButtonMessage>();
			foreach(BBUIButtonMessage _BBUIButtonMessages3Item in _BBUIButtonMessages3){
				_BBUIButtonMessages3Item.setNewTarget(_currentShip);
			}
		}
		GameObject _SHOOTFront = GameObject.Find("ButtonSHOOTFront");
		if(_SHOOTFront){
			_SHOOTFront.GetComponent<BBUIButtonMessage>().setNewTarget(_currentShip);
		}
		GameObject _SHOOTLeft =  GameObject.Find("ButtonSHOOTLeft");
		if(_SHOOTLeft){
			_SHOOTLeft.GetComponent<BBUIButtonMessage>().setNewTarget(_currentShip);
		}
		GameObject _SHOOTRight =  GameObject.Find("ButtonSHOOTRight");
		if(_SHOOTRight){
			_SHOOTRight.GetComponent<BBUIButtonMessage>().setNewTarget(_currentShip);
		}
	}

	/// <summary>
	/// Exact float comparisons: only slider values 0, 0.25, 0.5, 0.75 and 1 map to field of view
	/// 40, 50, 60, 70 and 75; any other value leaves the camera unchanged.
	/// </summary>
	public void onCameraZoomChange() {

		float zoomValue = zoomSlide.value;
		if(zoomValue==0){
			Camera.main.fieldOfView = 40;
		}else if(zoomValue==0.25f){
			Camera.main.fieldOfView = 50;
		}else if(zoomValue==0.5f){
			Camera.main.fieldOfView = 60;
		}else if(zoomValue==0.75f){
			Camera.main.fieldOfView = 70;
		}else if(zoomValue==1){
			Camera.main.fieldOfView = 75;
		}
	}

	/// <summary>
	/// Posts the score to a table named from the level, e.g. group 2 level 3 gives level_2_3.
	/// Posting is skipped when the saved nickname is empty or contains anonymous.
	/// </summary>
	IEnumerator saveWebDataScore(int _score){
		string currentTableForScore = "level_"+ currentlevelGroup.ToString()+"_"+currentlevel.ToString();
		BBPostScore ps = GetComponent<BBPostScore>();
		if (string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerNickName")) || PlayerPrefs.GetString("PlayerNickName").Contains("anonymous")){
		}else{
			yield return StartCoroutine(ps.postScoreMessage(_score,currentTableForScore));
		}
		// Ends the coroutine after one more yield, so the caller's wait finishes one frame later.
		yield return false;
	}
}

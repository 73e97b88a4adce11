/*
 * These tests drive the level through BBLevelHost.run with typed lines, as a player would, and
 * then inspect the scene by object name: labels, the controlled ship, tags, the camera and saved
 * PlayerPrefs. type clears the prefs and sends standard output to a fresh StringWriter, so its
 * return value holds only what those lines printed. more continues in the same scene without
 * clearing anything. The score server starts once for the class, so posted scores stay in its
 * tables for the whole run.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps static state, so the tests stay in one class and run one at a time.
public class BBGameControllerTests {

	/// <summary>
	/// Runs once, before the first test, so every level built later gets a working score URL.
	/// </summary>
	static BBGameControllerTests(){
		BBLevelHost.scoreUrl = ScoreServer.start();
	}

	/// <summary>Types the lines into the start with nothing saved, and returns what it printed.</summary>
	static string type(params string[] _lines){
		PlayerPrefs.DeleteAll();
		return more(_lines);
	}

	static string more(params string[] _lines){
		StringWriter output = new StringWriter();
		// Console.SetOut is never restored, so output from later code goes to the last writer set.
		Console.SetOut(output);
		foreach(string line in _lines) BBLevelHost.run(line);
		return output.ToString();
	}

	/// <summary>
	/// Find skips inactive objects, so a hidden label makes this throw instead of returning text.
	/// </summary>
	static string text(string _label){ return GameObject.Find(_label).GetComponent<UILabel>().text; }

	static BBGameController controller(){ return GameObject.Find("BBGameController").GetComponent<BBGameController>(); }

	/// <summary>
	/// Single throws unless exactly one active ship has controlledByInput, so every use also checks
	/// that only one ship is controlled.
	/// </summary>
	static string controlled(){ return Object.FindObjectsOfType<BBShipController>().Single(s => s.controlledByInput).gameObject.name; }

	static GameObject part(string _ship,string _child){ return GameObject.Find(_ship).transform.FindChild(_child).gameObject; }

	static string target(GameObject _button){ return _button.GetComponent<BBUIButtonMessage>().target?.name; }

	/// <summary>
	/// Level 1 has two pirates, so sinking both wins. The counter shows 1 at the start and gains
	/// one per waited second, so this script ends at 4.
	/// </summary>
	static string[] win = {"click ButtonSTART_GAME","wait 3","sink Pirate1","sink Pirate2"};

	[Fact]
	public void openLevel(){
		// Saving useGyroscope as 0 removes the tilt rig and the desktop list but keeps the arrow
		// buttons.
		type("pref useGyroscope 0","pref LastScorelevel_Group_1_level_2 7","pref BestScorelevel_Group_1_level_2 5","play 1 2");
		Assert.Null(GameObject.Find("ContainerDesktopCommandList"));
		Assert.NotNull(GameObject.Find("ButtonSHOOTFront"));
		Assert.NotNull(GameObject.Find("ButtonARROW_UP"));
		Assert.Null(GameObject.Find("MobileTiltControlRig"));
		Assert.False(controller().ButtonARROW_UP_accelerator);
		// Level 2 from buildLevel: pirate damage 5×2 = 10, player damage 10, pirate speed 2+2 = 4.
		// PirateFleet2 has 3 pirates.
		Assert.Equal(new[]{10f,10f,4f},new[]{BBStaticVariable.f_cannonBallEnemyApplyDamage,BBStaticVariable.f_cannonBallPlayerApplyDamage,BBStaticVariable.f_pirateShipVelocity});
		Assert.Equal(3,GameObject.FindGameObjectsWithTag("enemy").Length);
		Assert.NotNull(GameObject.Find("HealthPickups2(Clone)"));
		Assert.Null(GameObject.Find("playerShipList_2"));
		Assert.True(Camera.main.GetComponent<SmoothFollow>().target.GetComponent<BBShipController>().controlledByInput);
		Assert.Equal(BBStaticVariable.getLevelInfo(1,2)+"Your fleet : 3 Ship/s\nLast score : 7\nbest score : 5",text("LabelStartingPanellevelInfo"));
	}

	[Fact]
	public void waterQuality(){
		// null means no quality was saved; another pref stands in so the line list is not empty.
		// Such a level is expected to give mode 0.
		foreach(var (saved,mode) in new[]{("Low",0),("Good",1),("Fantastic",2),(null,0),("Ultra",2)}){
			type(saved==null ? "pref useGyroscope 0" : "pref qualityValueWater "+saved,"play 1 1");
			Assert.Equal(mode,GameObject.Find("BBUnityWater").GetComponent<Water>().waterMode);
		}
	}

	[Fact]
	public void startBattle(){
		type("play 1 3","click ButtonSTART_GAME");
		Assert.Null(GameObject.Find("ContainerStartingPanel"));
		Assert.NotNull(GameObject.Find("ContainerDuringGameWindow"));
		Assert.NotNull(GameObject.Find("_BBRadar"));
		Assert.Equal(3,GameObject.FindGameObjectsWithTag("Player").Length);
		Assert.Equal("Pirates Ships : 4",text("LabelCurrentEnemyLeft"));
		Assert.Equal("Player Ships : 3",text("LabelCurrentPlayerShipsLeft"));
		// The counter starts at 1 and reads 3 after two waited seconds.
		Assert.Equal("1",text("LabelSecondsCounter"));
		more("wait 2");
		Assert.Equal("3",text("LabelSecondsCounter"));
		Assert.All(Object.FindObjectsOfType<BBUIButtonMessage>().Where(b => b.functionName!="gotButtonClick"),b => Assert.Equal("Ship1",b.target.name));
		Assert.All(Object.FindObjectsOfType<NavMeshAgent>(),a => Assert.True(a.enabled));
		Assert.Single(GameObject.Find("VerticalSliderCameraZoom").GetComponent<UISlider>().onChange);
	}

	[Fact]
	public void changeShip(){
		type("play 1 1","click ButtonSTART_GAME","click ButtonCHANGE_SHIP");
		Assert.Equal("Ship2",controlled());
		Assert.True(part("Ship2","QuadShipIdentifier").activeSelf);
		Assert.False(part("Ship1","QuadShipIdentifier").activeSelf);
		// The two find-point tags move to the controlled ship's children, and Ship1's children go
		// back to Untagged.
		Assert.Equal(new[]{"pirateFindPointRIGHT","pirateFindPointLEFT","Untagged","Untagged"},new[]{part("Ship2","pirateFindPointRIGHT").tag,part("Ship2","pirateFindPointLEFT").tag,part("Ship1","pirateFindPointRIGHT").tag,part("Ship1","pirateFindPointLEFT").tag});
		Assert.True(part("Ship2","environmentSound").GetComponent<AudioSource>().enabled);
		Assert.False(part("Ship1","environmentSound").GetComponent<AudioSource>().enabled);
		Assert.Equal("Ship2",Camera.main.GetComponent<SmoothFollow>().target.gameObject.name);
		Assert.Equal("Ship2",target(GameObject.Find("ButtonARROW_DX")));
		more("button changeShip","button changeShip");
		Assert.Equal("Ship1",controlled());
	}

	[Fact]
	public void cameraZoom(){
		type("play 1 1","click ButtonSTART_GAME");
		// The pairs expect a field of view of 40 + 40×value up to 0.75 (0.25 gives 50), then 75 at
		// 1, and still 75 after 0.3.
		foreach(var (zoom,view) in new[]{("0",40f),("0.25",50f),("0.5",60f),("0.75",70f),("1",75f),("0.3",75f)}){
			more("zoom "+zoom);
			Assert.Equal(view,Camera.main.fieldOfView);
		}
	}

	[Fact]
	public void pirateSunk(){
		// Level 2 has 3 pirates, so one sinking leaves 2. The label is expected to stay for 5.75
		// seconds (23 frames) and to be gone at 6.
		type("play 1 2","click ButtonSTART_GAME","sink Pirate1");
		Assert.Equal("Pirates Ships : 2",text("LabelCurrentEnemyLeft"));
		Assert.NotNull(GameObject.Find("LabelPirateKilled"));
		more("wait 5.75");
		Assert.NotNull(GameObject.Find("LabelPirateKilled"));
		more("wait 0.25");
		Assert.Null(GameObject.Find("LabelPirateKilled"));
	}

	[Fact]
	public void victory(){
		// The scores are expected to be 4, with the counter stopped at 4 after the extra two
		// seconds. The regex allows earlier entries in the level_1_1 table.
		string output = type(new[]{"pref PlayerNickName Blackbeard","play 1 1"}.Concat(win).Append("wait 2").ToArray());
		Assert.Equal("4",text("LabelSecondsCounter"));
		Assert.Equal(new[]{1,4,4},new[]{PlayerPrefs.GetInt("levelDone_Group_1_level_1"),PlayerPrefs.GetInt("LastScorelevel_Group_1_level_1"),PlayerPrefs.GetInt("BestScorelevel_Group_1_level_1")});
		Assert.Matches(@"\[BBPostScore\] level_1_1: .*Blackbeard 4",output);
		Assert.Equal("last score : 4\nBest Score : 4",text("LabelVictoryInfo"));
	}

	[Fact]
	public void playerShipSunk(){
		type("play 1 1","click ButtonSTART_GAME","click ButtonCHANGE_SHIP","sink Ship1");
		Assert.Equal("Player Ships : 2",text("LabelCurrentPlayerShipsLeft"));
		// The comment in gotPlayerDead: control ends on index 1 of the survivors, and wraps to 0 for one.
		Assert.Equal("Ship3",controlled());
		// Each find-point tag must sit on exactly one object, under Ship3.
		Assert.All(new[]{"pirateFindPointRIGHT","pirateFindPointLEFT"},t => Assert.Equal("Ship3",GameObject.FindGameObjectsWithTag(t).Single().transform.parent.gameObject.name));
		more("sink Ship3");
		Assert.Equal("Player Ships : 1",text("LabelCurrentPlayerShipsLeft"));
		Assert.Equal("Ship2",controlled());
	}

	[Fact]
	public void gameOver(){
		// With all three ships sunk, the counter is expected to stay at 1.
		type("play 1 1","click ButtonSTART_GAME","sink Ship1","sink Ship2","sink Ship3","wait 2");
		Assert.Equal("1",text("LabelSecondsCounter"));
		Assert.NotNull(GameObject.Find("ContainerGameOver"));
	}

	[Fact]
	public void replay(){
		// The starting panel should show the win's score of 4 as both the last and best score.
		type(new[]{"play 1 1"}.Concat(win).Append("click ButtonREPLAY_GAME").ToArray());
		Assert.Equal(BBStaticVariable.getLevelInfo(1,1)+"Your fleet : 3 Ship/s\nLast score : 4\nbest score : 4",text("LabelStartingPanellevelInfo"));
	}

	[Fact]
	public void mainMenu(){
		// Each pass starts from type, so both a button click and the Escape key are checked from a
		// fresh level. The menu loads as an empty scene, which removes the controller.
		foreach(string ask in new[]{"click ButtonGO_MAIN_MENU","key Escape"}){
			Assert.Contains("scene \"MainMenu\" asked for",type("play 1 1","click ButtonSTART_GAME","sink Ship1","sink Ship2","sink Ship3",ask));
			Assert.Null(GameObject.Find("BBGameController"));
		}
	}

	[Fact]
	public void chat(){
		type("play 1 1","click ButtonSTART_GAME","click BBChatButton");
		ChatGui chat = controller()._ChatController.GetComponent<ChatGui>();
		Assert.True(chat.gameObject.activeSelf && chat.IsVisible);
		more("click BBChatButton");
		Assert.False(chat.IsVisible);
		more("click BBChatButton");
		Assert.True(chat.IsVisible);
	}

	[Fact]
	public void bestScoreKeepsTheLowestTime(){
		type(new[]{"play 1 1"}.Concat(win).ToArray());
		// The first win scores 4. One waited second gives 2, which becomes the best; two waited
		// seconds give 3, and the best stays 2.
		foreach(var (wait,last,best) in new[]{("wait 1",2,2),("wait 2",3,2)}){
			more("click ButtonREPLAY_GAME","click ButtonSTART_GAME",wait,"sink Pirate1","sink Pirate2");
			Assert.Equal("last score : "+last+"\nBest Score : "+best,text("LabelVictoryInfo"));
		}
	}

	[Fact]
	public void noScorePostedWithoutAName(){
		// A win with no saved name (useGyroscope only fills the line) or with the name anonymous_7
		// is expected to post nothing but still show the victory panel.
		foreach(string name in new[]{"pref useGyroscope 0","pref PlayerNickName anonymous_7"}){
			Assert.DoesNotContain("[BBPostScore]",type(new[]{name,"play 1 1"}.Concat(win).ToArray()));
			Assert.NotNull(GameObject.Find("LabelVictoryInfo"));
		}
	}

	[Fact]
	public void gyroscopeKeepsTiltControls(){
		// With the gyroscope on, the tilt rig stays, the accelerator starts inactive and the arrow
		// buttons are hidden. After the start, only the shooting buttons gain the new ship as
		// their target.
		type("pref useGyroscope 1","play 1 1");
		Assert.NotNull(GameObject.Find("MobileTiltControlRig"));
		GameObject accelerator = controller().ButtonARROW_UP_accelerator;
		Assert.False(accelerator.activeSelf);
		Assert.Null(GameObject.Find("ButtonARROW_UP"));
		more("click ButtonSTART_GAME","click ButtonCHANGE_SHIP");
		Assert.True(accelerator.activeInHierarchy);
		Assert.Equal("Ship2",target(GameObject.Find("ButtonSHOOTLeft")));
		Assert.Null(target(controller().mobileOnlyArrowsCommands.transform.FindChild("ButtonARROW_SX").gameObject));
	}
}

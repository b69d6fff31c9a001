/*
 * The game is driven through the same text commands the host reads, and each test checks object
 * state, PlayerPrefs and the captured console output. The constructor sends Console output to a
 * fresh StringWriter and calls Game.Start, which resets the engine, input and PlayerPrefs, so each
 * test begins on the splash scene. The engine, input, prefs and console are all static, so tests
 * must not run in parallel. The helpers Home and Level bring the game to the home screen or to a
 * level with the bike on the ground.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as example/ does, on a fresh engine, and drives it with the host's commands.
/// </summary>
public class GameTests {

	/// <summary>
	/// This captures only what is printed after this test's constructor, since SetOut replaces the
	/// writer.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public GameTests () {
		Console.SetOut (output);
		Game.Start ();
	}

	static void Run (params string[] lines) {
		foreach (string line in lines)
			Game.Run (line);
	}

	static T Get<T> (string name) {
		// A missing object throws NullReferenceException here instead of returning null.
		return Engine.Find (name).GetComponent<T> ();
	}

	static GameObject Child (string parent, string name) {
		// Only direct children are searched.
		foreach (Transform child in Engine.Find (parent).transform)
			if (child.name == name)
				return child.gameObject;
		return null;
	}

	static bool Active (string name) {
		// This reads the object's own flag, not whether its parents are active.
		return Engine.Find (name).activeSelf;
	}

	int Count (string text) {
		// Regex.Escape makes the text match literally, so a count covers every occurrence since
		// the test began.
		return Regex.Matches (output.ToString (), Regex.Escape (text)).Count;
	}

	static void Home () {
		// The splash switches to Home on frame 101, and the 102nd frame runs the Home scripts'
		// Start.
		Run ("frames 102");
	}

	static BikeController Level () {
		// Two frames start the scripts, then the ground checker gets a contact so the bike counts
		// as on the ground.
		Run ("load level1", "frames 2", "send groundChecker OnTriggerEnter2D Ground", "frames 1");
		return Get<BikeController> ("Bike");
	}

	static float Motor () {
		return Get<HingeJoint2D> ("pider").motor.motorSpeed;
	}

	[Fact]
	public void SplashScalesATallTitleThenLoadsHome () {
		// At frame 100 the splash is still up; one more frame brings Home.
		Run ("frames 100");
		Assert.Equal (0.6f, Engine.Find ("Title").transform.localScale.y, 4);
		Assert.Null (Engine.Find ("Home"));
		Run ("frames 1");
		Assert.NotNull (Engine.Find ("Home"));
	}

	[Fact]
	public void EscapeAsksForTheExitAdInEveryScene () {
		Home ();
		Run ("load level1", "key Escape", "frames 1");
		Assert.Equal (1, Count ("SDK: exit ad"));
	}

	[Fact]
	public void PlayShowsTheLevelsAndBackUndoesIt () {
		Home ();
		Run ("send Home playClick");
		Assert.True (Active ("Levels") && Active ("wbg") && Active ("back"));
		Assert.False (Active ("shopBtn"));
		Run ("send Home backClick");
		Assert.False (Active ("Levels") || Active ("wbg") || Active ("back"));
		Assert.True (Active ("shopBtn"));
	}

	[Fact]
	public void SoundButtonFlipsThePreferenceAndHomeRestoresIt () {
		Home ();
		Run ("send Home soundClick");
		Assert.Equal ("SoundOff", Get<Image> ("SoundBut").sprite.name);
		Assert.Equal (0, PlayerPrefs.GetInt ("issoundon", 1));
		SoundManager.SoundVolume = 1;
		Run ("load Home", "frames 1");
		Assert.Equal ("SoundOff", Get<Image> ("SoundBut").sprite.name);
		Assert.Equal (0, SoundManager.SoundVolume);
		Run ("send Home soundClick");
		Assert.Equal (1, SoundManager.SoundVolume);
	}

	[Fact]
	public void LevelPagesAreNumberedAndSlideAScreenWidth () {
		PlayerPrefs.SetInt ("curpage", 1);
		Home ();
		Assert.Equal (5, Get<LevelItem> ("Level5").levelNum);
		// A saved page of 1 sets the levels at 640 − 1280 = −640, one screen width left.
		Assert.Equal (-640, Engine.Find ("Levels").transform.position.x);
		Run ("send Home playClick", "send Levels Previous", "frames 40");
		Assert.Equal (640, Engine.Find ("Levels").transform.position.x);
		// A 200-pixel drag to the left returns to page 1 at −640.
		Run ("drag 700 500", "frames 40");
		Assert.Equal (-640, Engine.Find ("Levels").transform.position.x);
		Assert.Equal (1, DataManager.Instance ().curPage);
	}

	[Fact]
	public void LevelsRules () {
		// A saved page of 5 is out of range, and the levels start at page 0.
		PlayerPrefs.SetInt ("curpage", 5);
		Home ();
		Assert.Equal (0, Get<Levels> ("Levels").curPage);
		// A 10-pixel drag is too short to turn the page, so the levels stay at 640.
		Run ("send Home playClick", "send Levels Previous", "frames 40", "drag 510 500", "frames 40");
		Assert.Equal (640, Engine.Find ("Levels").transform.position.x);
		// Two Next calls stop at the last page, index 1.
		Run ("send Levels Next", "frames 40", "send Levels Next", "frames 40");
		Assert.Equal (-640, Engine.Find ("Levels").transform.position.x);
		Assert.Equal (1, Get<Levels> ("Levels").curPage);
	}

	[Fact]
	public void LevelListShowsLocksAttemptsAndBestTimes () {
		// Reaching level 3 means levels 1 and 2 are passed, 3 is open and 4 is locked.
		PlayerPrefs.SetInt (GlobalValue.levelReached, 3);
		PlayerPrefs.SetFloat ("time1level", 75.5f);
		PlayerPrefs.SetInt ("gametimes3times", 4);
		Home ();
		// A best time of 75.5 s is expected to read as 01:15:50.
		Assert.Equal ("01:15:50", Child ("Level1", "timeText").GetComponent<Text> ().text);
		Assert.True (Child ("Level1", "gou").activeSelf);
		Assert.Equal ("尝试 4 次", Child ("Level3", "gameTimesText").GetComponent<Text> ().text);
		Assert.False (Child ("Level3", "gou").activeSelf || Child ("Level3", "lockBg").activeSelf || Child ("Level3", "timeText").activeSelf);
		Assert.True (Child ("Level4", "lockBg").activeSelf);
		Assert.False (Child ("Level4", "gameTimesText").activeSelf || Child ("Level4", "timeText").activeSelf);
	}

	[Fact]
	public void AnUnlockedLevelStartsAndALockedOneIgnoresTheClick () {
		Home ();
		// With no saved progress Level2 is locked, so clicking it leaves Home loaded. send reaches
		// the item even though its page is not the one shown.
		Run ("send Home playClick", "send Levels Next", "frames 40", "send Level2 clickItem", "frames 1");
		Assert.NotNull (Engine.Find ("Home"));
		Run ("send Level1 clickItem", "frames 1");
		Assert.Null (Engine.Find ("Home"));
		Assert.NotNull (Engine.Find ("Bike"));
		Assert.Equal (1, DataManager.Instance ().gameLevel);
		Assert.Equal (1, PlayerPrefs.GetInt ("curpage"));
		Assert.Equal (1, Count ("SDK: level 1 started"));
		Assert.Equal (1, Count ("SDK: native ad 2"));
		Assert.Equal (0, Count ("level 2"));
	}

	[Fact]
	public void ABikeWonWithAnAdIsOwnedForGood () {
		Home ();
		// Picking a bike that isn't owned asks for video ad 2 and gives no check mark yet.
		Run ("send BikeSelect shopClick", "frames 1", "send BikeSelect bike2");
		Assert.Equal (1, Count ("SDK: video ad 2"));
		Assert.False (Child ("bikeItem2", "gou").activeSelf);
		// This is the reward the SDK would hand over after the video.
		Run ("send BikeSelect watchEnd 2");
		Assert.Equal (2, PlayerPrefs.GetInt ("selectedBike"));
		Run ("send BikeSelect bike1", "send BikeSelect back");
		Assert.False (Active ("BikeSelect"));
		Assert.Equal (1, PlayerPrefs.GetInt ("selectedBike"));
		// Reloading Home rebuilds the objects but keeps PlayerPrefs. The ad count still at 1 shows
		// the owned bike needs no second ad.
		Run ("load Home", "send BikeSelect shopClick", "frames 1");
		Assert.True (Child ("bikeItem1", "gou").activeSelf);
		Run ("send BikeSelect bike2");
		Assert.True (Child ("bikeItem2", "gou").activeSelf);
		Assert.False (Child ("bikeItem2", "black").activeSelf);
		Assert.Equal (2, PlayerPrefs.GetInt ("selectedBike"));
		Assert.Equal (1, Count ("SDK: video ad 2"));
	}

	[Fact]
	public void BikeSelectRules () {
		Home ();
		// A reward id that matches no bike saves no selection and no ownership.
		Run ("send BikeSelect shopClick", "frames 1", "send BikeSelect bike3", "send BikeSelect watchEnd 4");
		Assert.Equal (1, Count ("SDK: video ad 3"));
		Assert.False (PlayerPrefs.HasKey ("selectedBike") || PlayerPrefs.HasKey ("bike3"));
		Assert.True (Child ("bikeItem3", "black").activeSelf);
	}

	[Fact]
	public void TheSavedBikeRidesAndTheCameraFollows () {
		PlayerPrefs.SetInt ("selectedBike", 2);
		Run ("load level1");
		// The force is set on the scene bike before the swap, and the clone is expected to carry
		// it.
		Get<BikeController> ("Bike").torqgueForce = 1000;
		Run ("frames 2", "send groundChecker OnTriggerEnter2D Ground", "send Bike2(Clone) doAccelerate", "send Bike2(Clone) doLeanBack", "frames 10");
		// With bike 2 saved, the scene bike is gone after the first frames and Bike2(Clone) rides.
		Assert.Null (Engine.Find ("Bike"));
		Assert.Equal (1000, Get<BikeController> ("Bike2(Clone)").torqgueForce);
		Assert.True (Motor () > 0);
		Assert.True (Get<Rigidbody2D> ("backTire").angularVelocity < 0);
		// AddTorque adds torque × 0.02 per call, so 200 after 10 frames matches 1000 per frame.
		Assert.Equal (200, Get<Rigidbody2D> ("bikeBody").angularVelocity, 3);
		Assert.True (Get<SceneConrtoller> ("SceneConrtoller").startTime >= 0);
		Run ("send Bike2(Clone) stopAccelerate", "send Bike2(Clone) doBrake", "frames 200");
		Assert.Equal (0, Motor ());
		Assert.True (Get<Rigidbody2D> ("bikeBody").drag > 0);
		Run ("send Bike2(Clone) OnTriggerEnter2D ArchPlatform", "frames 1");
		Assert.Equal (30, Engine.Find ("FollowCam").transform.position.x);
	}

	[Fact]
	public void BikeControllerRules () {
		BikeController bike = Level ();
		Rigidbody2D body = Get<Rigidbody2D> ("bikeBody");
		float start = Time.time;
		Run ("send Bike doAccelerate", "frames 24");
		// 384 after 24 frames is 16 per frame, and later frames stop at 400.
		Assert.Equal (384, Motor (), 3);
		Run ("frames 10");
		Assert.Equal (400, Motor ());
		Run ("send Bike stopAccelerate", "frames 210", "send Bike doAccelerate", "frames 1");
		// The second drive leaves the race clock at its first start.
		Assert.Equal (start, Get<SceneConrtoller> ("SceneConrtoller").startTime);
		Run ("send Bike stopAccelerate", "frames 300");
		Assert.Equal (0, Motor ());
		Run ("send Bike doBrake", "frames 10", "send Bike stopBrake", "frames 1");
		Assert.Equal (0, body.drag);
		Run ("send Bike doLeanBack", "send Bike doLeanForward", "frames 10");
		Assert.Equal (0, body.angularVelocity);
		// After a crash, neither driving nor leaning changes anything.
		Run ("send Bike stopLeanForward", "send Bike setCrashed true", "send Bike doAccelerate", "frames 10");
		Assert.Equal (0, body.angularVelocity);
		Assert.Equal (0, Motor ());
	}

	[Fact]
	public void AHardLandingPlaysTheCrashSound () {
		// A fall of 35 frames lands with the crash sound, but one of 34 frames does not.
		Run ("load level1", "frames 35", "send groundChecker OnTriggerEnter2D Ground", "frames 1");
		Assert.Equal (1, Count ("AudioSource plays crashClip"));
		Run ("send groundChecker OnTriggerExit2D Ground", "frames 34", "send groundChecker OnTriggerEnter2D Ground", "frames 1");
		Assert.Equal (1, Count ("AudioSource plays crashClip"));
	}

	[Fact]
	public void EngineSoundsFollowTheRide () {
		Level ();
		Run ("send Bike doAccelerate", "frames 30");
		Assert.Equal (1, Count ("AudioSource plays ridingSound"));
		Run ("send groundChecker OnTriggerExit2D Ground", "frames 30");
		Assert.Equal (1, Count ("AudioSource plays freeSpinSound"));
		Run ("send Bike stopAccelerate", "frames 30");
		Assert.False (Get<AudioSource> ("Bike").isPlaying);
		Run ("send Bike setCrashed true", "frames 30");
		Assert.Equal (1, Count ("AudioSource plays fallingSound"));
		Run ("send Bike stopSounds", "send Bike setCrashed false", "send Bike doAccelerate", "frames 30");
		// Three plays means no new sound started after the restart.
		Assert.Equal (3, Count ("AudioSource plays"));
	}

	[Fact]
	public void TheArchPlatformPutsTheBikeAtItsX () {
		Level ();
		Run ("send Bike OnCollisionEnter2D Ground");
		// A collision with plain ground leaves the bike at x 0, while the arch platform moves it
		// to the platform's x.
		Assert.Equal (0, Engine.Find ("Bike").transform.position.x);
		Run ("send Bike OnCollisionEnter2D ArchPlatform");
		Assert.Equal (30, Engine.Find ("Bike").transform.position.x);
		Engine.Find ("ArchPlatform").transform.position = new Vector3 (50, 0, 0);
		Run ("send Bike OnTriggerEnter2D ArchPlatform");
		Assert.Equal (50, Engine.Find ("Bike").transform.position.x);
	}

	[Fact]
	public void ProgressIsRecorded () {
		Run ("frames 1");
		DataManager data = DataManager.Instance ();
		data.gameLevel = 1;
		data.saveLevel ();
		data.saveCostTime (1, 80);
		// The lower of the two times, 75.5, is kept.
		data.saveCostTime (1, 75.5f);
		data.saveGameTimes (1);
		data.saveGameTimes (1);
		data.curPage = 1;
		data.saveCurPage ();
		data.setIsSoundOn (false);
		// Finishing level 1 raises the reached level to 2.
		Assert.Equal (2, data.getLevelReached ());
		Assert.Equal (75.5f, data.getCostTime (1));
		Assert.Equal (2, data.getGameTime (1));
		Assert.Equal (1, data.getCurPage ());
		Assert.False (data.getIsSoundOn ());
	}

	[Fact]
	public void DataManagerRules () {
		Run ("frames 1");
		DataManager data = DataManager.Instance ();
		PlayerPrefs.SetInt (GlobalValue.levelReached, 5);
		data.gameLevel = 3;
		data.saveLevel ();
		data.saveCostTime (3, 60);
		data.saveCostTime (3, 61);
		// Finishing level 3 doesn't lower a reached level of 5, and the earlier time of 60 beats
		// 61.
		Assert.Equal (5, data.getLevelReached ());
		Assert.Equal (60, data.getCostTime (3));
	}
}

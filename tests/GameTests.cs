/*
 * Each test starts the program with its own temp prefs file and drives it through Program.Command
 * strings: "key" presses a key, "click" presses a named button, "send" calls a method on a named
 * object, and a bare number runs that many frames at 30 per second, as the 9.81 / 30 steps in the
 * asserts show. Console output is captured in a StringWriter, so Count can check the audio, page
 * and exception lines the program prints. The Start, Do, Fly, Fall and RunUntilGameOver helpers
 * build whole runs on top of these commands. Console.SetOut and Program's scene are process-wide,
 * which is why the tests run one at a time.
 */
using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// The engine stand-in is one static world: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the start's own scene as a user does (frames, keys, clicks, page calls) with a
/// PlayerPrefs file of its own.
/// </summary>
public class GameTests : IDisposable {
	
	const Manager_Game.GameStates MENU = Manager_Game.GameStates.MENU;
	const Manager_Game.GameStates PLAY = Manager_Game.GameStates.PLAY;
	const Manager_Game.GameStates PAUSE = Manager_Game.GameStates.PAUSE;
	const Manager_Game.GameStates GAMEOVER = Manager_Game.GameStates.GAMEOVER;
	
	/// <summary>
	/// Path.GetTempFileName creates an empty file, so a test with no saved prefs starts from an
	/// empty prefs file.
	/// </summary>
	private readonly string m_prefsPath = Path.GetTempFileName();
	private readonly StringWriter m_output = new StringWriter();
	/// <summary>
	/// The real console is kept so that Dispose can put it back.
	/// </summary>
	private readonly TextWriter m_console = Console.Out;
	
	public GameTests() {
		Console.SetOut(m_output);
	}
	
	public void Dispose() {
		Console.SetOut(m_console);
		File.Delete(m_prefsPath);
	}
	
	//-----------------------------------------------------------------
	void Start(string savedPrefs = null) {
		// With null the file is left as it is, so a second Start reloads whatever the earlier run
		// saved.
		if(savedPrefs != null) {
			File.WriteAllText(m_prefsPath, savedPrefs);
		}
		Program.Start(m_prefsPath);
	}
	
	void Do(params string[] commands) {
		foreach(string command in commands) {
			Program.Command(command);
		}
	}
	
	// Flaps whenever the player sinks more than a unit below the nearest gap ahead plus lift.
	void Fly(float lift, Func<bool> done) {
		float lastY = Player.position.y;
		// The 2000-frame cap ends the loop even if done never turns true.
		for(int i = 0; i < 2000 && !done(); i++) {
			// This picks the obstacle with the smallest x among those still ahead of x = -5. For
			// xs of 3, -6 and 8 it picks 3. If none qualifies, gapY stays 0.
			float gapX = float.MaxValue, gapY = 0.0f;
			for(int o = 0; o < 3; o++) {
				if(Obstacle(o).x > -5.0f && Obstacle(o).x < gapX) {
					gapX = Obstacle(o).x;
					gapY = Obstacle(o).y;
				}
			}
			// A flap only comes while the player is not rising, so one flap is not followed by
			// another on every frame of its climb.
			bool sinking = Player.position.y <= lastY;
			lastY = Player.position.y;
			// With the gap at y 1 and lift 0, the player flaps once it sinks below 0. A lift of
			// 3.5 aims above the gap so that the player hits a piece.
			Do(sinking && Player.position.y < gapY + lift - 1.0f ? "key Space" : "1");
		}
	}
	
	// The README's run: two flaps and a pause, then the player drops through the first gap and
	// below the screen.
	void Fall() {
		Do("key Space", "10", "key Space", "10", "key Escape", "2", "key Escape");
		RunUntilGameOver();
	}
	
	void RunUntilGameOver() {
		// This stops at the first GAMEOVER, or after 300 frames.
		for(int i = 0; i < 300 && Game.CurrentState != GAMEOVER; i++) {
			Do("1");
		}
	}
	
	Manager_Game Game { get { return Program.scene.game; } }
	Transform Player { get { return Program.scene.player; } }
	Vector3 Obstacle(int index) { return Game.levelBuilder.obstacles[index].relativeTransform.position; }
	bool Shown(string name) { return GameObject.Find(name) != null; }
	/// <summary>
	/// Regex.Escape makes parentheses, quotes and backslashes match literally. The count covers
	/// everything printed since the test began, across both Starts.
	/// </summary>
	int Count(string text) { return Regex.Matches(m_output.ToString(), Regex.Escape(text)).Count; }
	string Saved { get { return File.ReadAllText(m_prefsPath); } }
	object Field(object target, string name) {
		// This reads a non-public instance field by reflection. A wrong name makes GetField return
		// null, and the call then throws.
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
	
	//-----------------------------------------------------------------
	[Fact]
	public void StartShowsTheMenuPlaysTheIntroAndAsksThePageForTheApi() {
		Start();
		Assert.Equal(MENU, Game.CurrentState);
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("HUD"));
		Assert.Equal(1, Count("audio: IntroMusic plays intro"));
		Assert.Equal(1, Count("kongregateUnitySupport.initAPI('Game', 'OnKongregateAPILoaded')"));
	}
	
	[Fact]
	public void AnyKeyButEscapeInTheMenuStartsARun() {
		Start();
		// Escape alone leaves the menu as it is.
		Do("key Escape", "2");
		Assert.Equal(MENU, Game.CurrentState);
		Do("key Return", "2");
		Assert.Equal(PLAY, Game.CurrentState);
		Assert.True(Shown("HUD"));
		Assert.False(Shown("MainMenu"));
		Assert.InRange(Obstacle(0).x, 7.0f, 9.0f);
		Rigidbody body = Player.rigidbody;
		float fallSpeed = body.velocity.y;
		Do("1");
		// One frame adds 9.81 / 30 ≈ 0.327 of downward speed.
		Assert.Equal(fallSpeed - 9.81f / 30.0f, body.velocity.y, 3);
	}
	
	[Fact]
	public void AKeyInPlayBouncesThePlayerAndFarts() {
		Start();
		Do("key Space", "30");
		Assert.True(Player.rigidbody.velocity.y < 0.0f);
		Do("key Space");
		// The result is 8 − 0.327 = 7.673 whatever the earlier negative speed was, so a flap sets
		// the vertical velocity rather than adding to it.
		Assert.Equal(400.0f * 0.02f - 9.81f / 30.0f, Player.rigidbody.velocity.y, 3);
		Assert.Equal(2, Count("audio: FartSound plays fart"));
	}
	
	[Fact]
	public void ObstaclesSpeedUpAndGoBackBehindTheLastOnceSeen() {
		Start();
		Do("key Space", "2");
		Vector3 first = Obstacle(0);
		Vector3 waiting = Obstacle(2);
		Do("1");
		// At the start speed of 6 units per second, an obstacle moves 0.2 per frame.
		Assert.Equal(6.0f / 30.0f, first.x - Obstacle(0).x, 3);
		// Not seen yet, so moved but not put back although off screen.
		Assert.Equal(waiting.x - 6.0f / 30.0f, Obstacle(2).x, 3);
		
		// Flying continues until obstacle 0 has been sent behind obstacle 2.
		Fly(0.0f, () => Obstacle(0).x > Obstacle(2).x);
		Assert.InRange(Obstacle(0).x - Obstacle(2).x, 10.0f, 10.5f);
		Assert.InRange(Obstacle(0).y, -1.5f, 2.0f);
		
		float before = Obstacle(1).x;
		float secondsInPlay = (Engine.frame - 4) / 30.0f;
		Do("1");
		Assert.Equal(PLAY, Game.CurrentState);
		// Speed lerps from 6 to 12 over 60 seconds in play. At 30 seconds it is 9, so the obstacle
		// moves 0.3 in a frame.
		Assert.Equal(Mathf.Lerp(6.0f, 12.0f, secondsInPlay / 60.0f) / 30.0f, before - Obstacle(1).x, 3);
	}
	
	[Fact]
	public void PassingAGapScoresAndTheBestFollows() {
		Start();
		Do("key Space", "2");
		Fly(0.0f, () => Game.ingameHUD.CurScore > 0);
		Assert.Equal(1, Game.ingameHUD.CurScore);
		Assert.Equal("1", Game.ingameHUD.currentScoreLabel.text);
		// With no saved best, the best label follows the current score.
		Assert.Equal("1", Game.ingameHUD.bestScoreLabel.text);
		Assert.Equal(1, Count("audio: PointSound plays point"));
	}
	
	[Fact]
	public void CrashingIntoAPieceEndsTheRunAndSavesTheNewBest() {
		Start();
		Do("key Space", "2");
		Fly(0.0f, () => Game.ingameHUD.CurScore > 0);
		Fly(3.5f, () => Game.CurrentState == GAMEOVER);
		// The player is still above -5, so this run ended by hitting a piece, not by falling off
		// the screen.
		Assert.True(Player.position.y > -5.0f);
		Assert.Equal(1, Count("audio: HitSound plays hit"));
		Do("2");
		Assert.True(Shown("GameOver"));
		Assert.Equal("1", Game.gameOverMenu.currentScoreLabel.text);
		Assert.Equal("1", Game.gameOverMenu.bestScoreLabel.text);
		// The prefs file holds lines of the form key=value.
		Assert.Contains("BestScore=1", Saved);
		Assert.Equal(1, Count("page: call kongregate.stats.submit(\"Score\", 1)"));
		
		// The ragdoll took the player's pose and flies right.
		Transform ragdoll = Program.scene.ragdollBody;
		Assert.True(ragdoll.gameObject.activeInHierarchy);
		// A precision of 0 compares the heights only to whole units.
		Assert.Equal(Player.position.y, ragdoll.position.y, 0);
		float x = ragdoll.position.x;
		Do("1");
		// The ragdoll moves 20 units a second, so about 0.667 per frame.
		Assert.Equal(x + 20.0f / 30.0f, ragdoll.position.x, 3);
	}
	
	[Fact]
	public void FallingBelowTheScreenEndsTheRunButKeepsAHigherSavedBest() {
		Start("BestScore=5\n");
		Fall();
		Assert.True(Player.position.y < -5.0f);
		Do("2");
		// The fallen player is out of PLAY, so the hit is not played again.
		Assert.Equal(1, Count("audio: HitSound plays hit"));
		// The current score is 1, so Fall's run passed the first gap.
		Assert.Equal("1", Game.gameOverMenu.currentScoreLabel.text);
		Assert.Equal("5", Game.gameOverMenu.bestScoreLabel.text);
		Assert.Contains("BestScore=5", Saved);
	}
	
	[Fact]
	public void AKeyOrTheRetryButtonGoesBackToTheMenu() {
		Start();
		Fall();
		Do("5", "key Space", "2");
		Assert.Equal(MENU, Game.CurrentState);
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("GameOver"));
		// Going back to the menu puts the player at (-4, 0) and hides the ragdoll.
		Assert.Equal(-4.0f, Player.position.x, 3);
		Assert.Equal(0.0f, Player.position.y, 3);
		Assert.False(Program.scene.ragdollBody.gameObject.activeInHierarchy);
		// In the menu the obstacles are parked far off to the right.
		Assert.True(Obstacle(0).x > 1000.0f);
		
		Do("key Space", "2");
		Fly(0.0f, () => Game.ingameHUD.CurScore > 0);
		RunUntilGameOver();
		Do("2", "click RetryButton", "2");
		Assert.Equal(MENU, Game.CurrentState);
		// The retry button leads to the menu just as a key does, and the score label is reset to
		// 0.
		Assert.Equal("0", Game.ingameHUD.currentScoreLabel.text);
	}
	
	[Fact]
	public void EscapeButtonsAndFocusLossPauseAndResume() {
		Start();
		Do("key Space", "2");
		// The second Escape comes while the clock still runs, so it does not resume.
		Do("key Escape", "key Escape", "2");
		Assert.Equal(PAUSE, Game.CurrentState);
		// A time scale of 0 freezes both the player and the obstacles while paused.
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(Shown("Pause"));
		Vector3 position = Player.position;
		float obstacleX = Obstacle(0).x;
		Do("5");
		Assert.Equal(position, Player.position);
		Do("key Escape", "2");
		Assert.Equal(PLAY, Game.CurrentState);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(Shown("Pause"));
		// The run carries on: the HUD is back and the obstacles move on from where they stopped.
		Assert.True(Shown("HUD"));
		// The obstacles have moved a little since the pause, so they carried on rather than being
		// reset.
		Assert.InRange(obstacleX - Obstacle(0).x, 0.1f, 1.0f);
		
		Do("click PauseButton", "2");
		Assert.Equal(PAUSE, Game.CurrentState);
		Do("click ResumeButton", "2");
		Assert.Equal(PLAY, Game.CurrentState);
		// "send" calls OnApplicationFocus on the object named Game, and losing focus pauses the
		// run.
		Do("send Game OnApplicationFocus false", "2");
		Assert.Equal(PAUSE, Game.CurrentState);
		// Escape resumes, then OnApplicationPause(true) pauses the run again.
		Do("key Escape", "2", "send Game OnApplicationPause true", "2");
		Assert.Equal(PAUSE, Game.CurrentState);
		Assert.Equal(0.0f, Time.timeScale);
	}
	
	[Fact]
	public void MusicAndSoundTogglesMuteAndLastToTheNextStart() {
		Start();
		Audio_MusicPlayer music = Game.pauseMenu.musicAudio;
		Do("key Space", "2", "key Escape", "2", "click MusicButton", "click SoundButton");
		Assert.True(music.introTrack.mute && music.mainTrack.mute);
		Assert.True(Audio_FXPlayer.Instance.fartSource.mute && Audio_FXPlayer.Instance.hitPipeSource.mute);
		Assert.True(Game.pauseMenu.musicOffLabel.enabled && Game.pauseMenu.soundOffLabel.enabled);
		Assert.False(Game.pauseMenu.musicOnLabel.enabled || Game.pauseMenu.soundOnLabel.enabled);
		// Each toggle is saved at once as 0 or 1.
		Assert.Contains("MusicOn=0", Saved);
		Assert.Contains("SoundOn=0", Saved);
		
		Start();
		// The restarted program reads MusicOn=0, so the intro plays muted.
		Assert.Equal(1, Count("audio: IntroMusic plays intro (muted)"));
		Assert.True(Audio_FXPlayer.Instance.getPointSource.mute);
		Do("key Space", "2", "key Escape", "2");
		Assert.True(Game.pauseMenu.musicOffLabel.enabled && Game.pauseMenu.soundOffLabel.enabled);
		Do("click MusicButton");
		Assert.False(Game.pauseMenu.musicAudio.mainTrack.mute);
		Assert.True(Game.pauseMenu.musicOnLabel.enabled);
		Assert.Contains("MusicOn=1", Saved);
	}
	
	[Fact]
	public void TheMainTrackStartsOnceWhenTheIntroEnds() {
		Start();
		Do("57");
		Assert.Equal(0, Count("audio: MainMusic plays"));
		Do("5");
		// The main track starts only after the intro ends, somewhere between frame 57 and frame
		// 62.
		Assert.Equal(1, Count("audio: MainMusic plays main"));
		Do("100");
		// Each track has played exactly once in 162 frames.
		Assert.Equal(1, Count("audio: MainMusic plays"));
		Assert.Equal(1, Count("audio: IntroMusic plays"));
	}
	
	[Fact]
	public void TheBackgroundScrollsWrapsAndStopsAtGameOver() {
		Start();
		Transform[] parts = Program.scene.background.ToArray();
		float x = parts[1].position.x;
		Do("1");
		// The background scrolls 0.1 per frame even in the menu.
		Assert.Equal(x - 0.1f, parts[1].position.x, 3);
		Do("70");
		// After 71 frames, part 0 has wrapped around to sit 8 units to the right of part 2.
		Assert.Equal(parts[2].position.x + 8.0f, parts[0].position.x, 3);
		
		Do("key Space");
		RunUntilGameOver();
		x = parts[1].position.x;
		Do("5");
		// At game over the background stops scrolling.
		Assert.Equal(x, parts[1].position.x);
	}
	
	[Fact]
	public void MoreGamesOpensTheEscapedUrl() {
		Start();
		Do("click MoreGames");
		// In the opened address, the single quote is escaped as \' and the backslash is doubled,
		// so the script string stays intact.
		Assert.Equal(1, Count(@"page: eval window.open('https://games.example.com/granny\'s\\more','_blank')"));
	}
	
	[Fact]
	public void ThePortalLoginIsKept() {
		Start();
		Do("send Game OnKongregateAPILoaded 7|ann|tok");
		// The argument is split on "|" into an id, a name and a token. The id is stored as an int,
		// and a boxed 7 matches only an int.
		Assert.Equal(7, Field(Game, "userId"));
		Assert.Equal("ann", Field(Game, "username"));
		Assert.Equal("tok", Field(Game, "gameAuthToken"));
		Assert.Equal(0, Count("exception"));
	}
	
	[Fact]
	public void TheViewportCameraTakesTheRectangleBetweenItsAnchors() {
		Start();
		// The camera rect spans its anchors. Its orthographic size, 0.3, matches the rect height.
		Assert.Equal(new Rect(0.65f, 0.6f, 0.3f, 0.3f), Program.scene.viewportCamera.rect);
		Assert.Equal(0.3f, Program.scene.viewportCamera.orthographicSize, 3);
	}
	
	[Fact]
	public void TheBestScoreIsShownAtTheNextStart() {
		Start();
		Do("key Space", "2");
		Fly(0.0f, () => Game.ingameHUD.CurScore > 0);
		RunUntilGameOver();
		Do("2");
		Start();
		// The best score saved by the earlier run shows up in the HUD after a restart.
		Assert.Equal("1", Game.ingameHUD.bestScoreLabel.text);
	}
	
	//-----------------------------------------------------------------
	[Fact]
	public void PointsOutsidePlayAreDropped() {
		Start();
		// A gap's trigger exit and a direct AddCurrentScore call both do nothing outside PLAY.
		GameObject.Find("Gap0").SendMessage("OnTriggerExit", Player.collider);
		Game.ingameHUD.AddCurrentScore(1);
		Assert.Equal(0, Game.ingameHUD.CurScore);
		Assert.Equal(0, Count("PointSound"));
	}
	
	// Escape pauses only at time scale 1 and resumes only at 0; focus loss pauses only in PLAY.
	[Fact]
	public void PauseRulesHoldOnASlowClockAndOutsidePlay() {
		Start();
		// Losing focus in the menu does not pause.
		Do("send Game OnApplicationFocus false", "2");
		Assert.Equal(MENU, Game.CurrentState);
		Do("key Space", "2");
		Time.timeScale = 0.5f;
		Do("key Escape", "2");
		// At a time scale of 0.5, Escape does not pause.
		Assert.Equal(PLAY, Game.CurrentState);
		Time.timeScale = 1.0f;
		// At a time scale of 1, Escape pauses. Then at 0.5 a second Escape does not resume.
		Do("key Escape", "2");
		Time.timeScale = 0.5f;
		Do("key Escape", "2");
		Assert.Equal(PAUSE, Game.CurrentState);
	}
	
	[Fact]
	public void StoredTogglesOtherThanOneMuteAndUnmutingAfterTheIntroLeavesItMuted() {
		// Stored values of 2 and 5 both mute, since only 1 counts as on.
		Start("MusicOn=2\nSoundOn=5\n");
		Audio_MusicPlayer music = Game.pauseMenu.musicAudio;
		Assert.True(music.introTrack.mute && music.mainTrack.mute);
		Assert.True(Audio_FXPlayer.Instance.hitPipeSource.mute);
		
		// By frame 70 the intro has ended, and the music button then unmutes only the main track.
		Do("70", "key Space", "2", "key Escape", "2", "click MusicButton");
		Assert.False(music.mainTrack.mute);
		Assert.True(music.introTrack.mute);
	}
	
	[Fact]
	public void AMalformedLoginStringThrowsAndTheGameGoesOn() {
		Start();
		// With no "|", parsing the id fails with a FormatException. "7|ann" lacks a token, which
		// gives an IndexOutOfRangeException. Each is printed, and play goes on afterwards.
		Do("send Game OnKongregateAPILoaded ann");
		Assert.Equal(1, Count("exception: FormatException"));
		Do("send Game OnKongregateAPILoaded 7|ann");
		Assert.Equal(1, Count("exception: IndexOutOfRangeException"));
		Do("key Space", "2");
		Assert.Equal(PLAY, Game.CurrentState);
	}
}

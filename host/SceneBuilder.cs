/*
 * Builds the whole scene in code and formats the one-line status that Program prints after each
 * command. The constructor resets the engine first, which drops every earlier object. It then
 * creates the camera, the game manager with its audio and background scroller, the player, the
 * obstacles, the menus and the viewport camera, and hands each script the objects it refers to.
 * AddComponent sends Awake at once, so those fields are still unset during Awake; they are all
 * filled in before the first frame sends Start. Status reads back what the scripts change:
 * positions, visible menus and labels, and camera values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using FlaffyGranny.GUI;
using FlaffyGranny.Level;

/// <summary>
/// Builds in code every object the game's scene would hold, with the values an editor would set,
/// and prints the status line.
/// </summary>
public class SceneBuilder {
	
	/// <summary>
	/// The manager that holds the menus, the obstacle list and the player references; Status reads
	/// the game state from here.
	/// </summary>
	public Manager_Game game;
	public Transform player;
	/// <summary>
	/// The ragdoll's Body bone. Status prints its position only while the ragdoll is active, which
	/// it is not once building ends.
	/// </summary>
	public Transform ragdollBody;
	public Camera mainCamera;
	public Camera viewportCamera;
	/// <summary>
	/// The three background parts in the order built, centred at x -4, 4 and 12; Status prints
	/// their x in this order.
	/// </summary>
	public List<Transform> background = new List<Transform>();
	
	/// <summary>
	/// The root object of each menu, in the order MainMenu, HUD, GameOver, Pause. Status lists only
	/// the active ones, in this order.
	/// </summary>
	private List<GameObject> m_anchors = new List<GameObject>();
	
	//-----------------------------------------------------------------
	public SceneBuilder(string playerPrefsPath) {
		// This must come first: it clears the list of all objects and scripts, so anything made
		// before it would drop out of Find, the frame loop and Status.
		Engine.Reset(playerPrefsPath);
		// The camera stub turns world units into pixels from these values, so the 13.3-unit width
		// below rests on this 800 by 600 size.
		Screen.width = 800;
		Screen.height = 600;
		
		// Ten units high, 13.3 wide, centred on the origin.
		mainCamera = Make("Main Camera", null, new Vector3(0.0f, 0.0f, -10.0f)).gameObject.AddComponent<Camera>();
		// The tag is what lets Camera.main find this camera.
		mainCamera.gameObject.tag = "MainCamera";
		
		Transform gameRoot = Make("Game", null, Vector3.zero);
		game = gameRoot.gameObject.AddComponent<Manager_Game>();
		game.playerCamera = mainCamera;
		
		Audio_FXPlayer fx = gameRoot.gameObject.AddComponent<Audio_FXPlayer>();
		fx.hitPipeSource = Source("HitSound", gameRoot, "hit", 0.5f);
		fx.fartSource = Source("FartSound", gameRoot, "fart1", 0.5f);
		// The first entry is the same clip object the fart source starts with, so the array and
		// the source share it.
		fx.fartClips = new AudioClip[] { fx.fartSource.clip, Clip("fart2", 0.5f), Clip("fart3", 0.5f) };
		fx.getPointSource = Source("PointSound", gameRoot, "point", 0.3f);
		
		Audio_MusicPlayer music = gameRoot.gameObject.AddComponent<Audio_MusicPlayer>();
		music.introTrack = Source("IntroMusic", gameRoot, "intro", 2.0f);
		music.mainTrack = Source("MainMusic", gameRoot, "main", 40.0f);
		music.mainTrack.loop = true;
		
		Level_BackgroundParallaxScroller scroller = gameRoot.gameObject.AddComponent<Level_BackgroundParallaxScroller>();
		scroller.playerCamera = mainCamera;
		scroller.parts = new List<Level_ParallaxBackgroundObject>();
		for(int i = 0; i < 3; i++) {
			// Parts 8 units wide placed side by side: centres at -4, 4 and 12 give edges at -8, 0,
			// 8 and 16, at z 5, behind the player.
			Transform part = Make("Background" + i, null, new Vector3(-4.0f + 8.0f * i, 0.0f, 5.0f));
			Renderer partRenderer = part.gameObject.AddComponent<Renderer>();
			partRenderer.size = new Vector3(8.0f, 10.0f, 0.0f);
			scroller.parts.Add(new Level_ParallaxBackgroundObject { renderer = partRenderer, transform = part });
			background.Add(part);
		}
		
		BuildPlayer();
		BuildObstacles();
		BuildMenus(music, fx);
		
		// A small view of the screen between the two anchors, seen through the main camera.
		viewportCamera = Make("ViewportCamera", null, Vector3.zero).gameObject.AddComponent<Camera>();
		UIViewport viewport = viewportCamera.gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = mainCamera;
		// Through the main camera, at its starting place, these anchors sit at pixels (520, 540)
		// and (760, 360) of the 800 by 600 screen.
		viewport.topLeft = Make("ViewportTopLeft", null, new Vector3(2.0f, 4.0f, 0.0f));
		viewport.bottomRight = Make("ViewportBottomRight", null, new Vector3(6.0f, 1.0f, 0.0f));
	}
	
	void BuildPlayer() {
		player = Make("Player", null, Vector3.zero);
		game.playerTransform = player;
		GameObject playerObject = player.gameObject;
		playerObject.tag = "Player";
		// A box 0.6 units square around the player's origin. Among all colliders only the player
		// has a rigidbody, so this box is what meets the obstacle pieces and gap triggers in the
		// physics step.
		BoxCollider body = playerObject.AddComponent<BoxCollider>();
		body.size = new Vector3(0.6f, 0.6f, 1.0f);
		// useGravity is on by default, so each physics step pulls the player down unless a script
		// changes that.
		playerObject.AddComponent<Rigidbody>();
		
		// The crash check runs before the input, so that a retry key pressed while a fallen player
		// still sends GAMEOVER every frame reaches the menu.
		Player_CollisionController collision = playerObject.AddComponent<Player_CollisionController>();
		collision.playerCollider = body;
		collision.playerCamera = mainCamera;
		playerObject.AddComponent<Player_InputController>();
		Player_ScreenPosition screenPosition = playerObject.AddComponent<Player_ScreenPosition>();
		screenPosition.playerTransform = player;
		screenPosition.playerCam = mainCamera;
		
		Player_RagdollController ragdoll = playerObject.AddComponent<Player_RagdollController>();
		// Holder and Ragdoll hang off the player and Model hangs off Holder, so all of them move
		// with the player through the parent chain.
		ragdoll.ragdollHolder = Make("Holder", player, Vector3.zero);
		ragdoll.playerModelTransform = Make("Model", ragdoll.ragdollHolder, Vector3.zero);
		ragdoll.playerRagdollTransform = Make("Ragdoll", player, Vector3.zero);
		ragdoll.constForces = new ConstantForce[2];
		string[] bones = { "Body", "Head" };
		for(int i = 0; i < bones.Length; i++) {
			// Body at height 0 and Head 0.4 above it, built the same way under the model, each
			// with a ConstantForce stored in that order, and under the ragdoll, each with a
			// Rigidbody.
			Transform bone = Make(bones[i], ragdoll.playerModelTransform, new Vector3(0.0f, 0.4f * i, 0.0f));
			ragdoll.constForces[i] = bone.gameObject.AddComponent<ConstantForce>();
			Make(bones[i], ragdoll.playerRagdollTransform, new Vector3(0.0f, 0.4f * i, 0.0f)).gameObject.AddComponent<Rigidbody>();
		}
		// Find looks only at direct children, so this gets the ragdoll's Body and not the model's.
		ragdollBody = ragdoll.playerRagdollTransform.Find("Body");
		// While inactive, the ragdoll's rigidbodies are skipped by the physics step, so they do
		// not fall until something activates it.
		ragdoll.playerRagdollTransform.gameObject.SetActive(false);
	}
	
	// Each obstacle: an upper and a lower piece around a gap five units high, with the score
	// trigger in the gap as a child of the lower piece.
	void BuildObstacles() {
		game.levelBuilder = new Level_Builder();
		game.levelBuilder.obstacles = new List<Level_Obstacle>();
		for(int i = 0; i < 3; i++) {
			Level_Obstacle obstacle = new Level_Obstacle();
			// Obstacles stand at x 20, 30 and 40, ten units apart.
			float x = 20.0f + 10.0f * i;
			// Pieces 10 units high centred at 7.5 and -7.5 reach down to 2.5 and up to -2.5,
			// leaving the five-unit gap around y 0.
			obstacle.upperPiece = Piece("Upper" + i, new Vector3(x, 7.5f, 0.0f));
			obstacle.lowerPiece = Piece("Lower" + i, new Vector3(x, -7.5f, 0.0f));
			// Given in world terms, so the gap's local position is (0, 7.5) under its lower piece,
			// and it moves with that piece.
			Transform gap = Make("Gap" + i, obstacle.lowerPiece, new Vector3(x, 0.0f, 0.0f));
			BoxCollider trigger = gap.gameObject.AddComponent<BoxCollider>();
			// Half a unit wide and exactly as high as the gap.
			trigger.size = new Vector3(0.5f, 5.0f, 1.0f);
			trigger.isTrigger = true;
			gap.gameObject.AddComponent<Level_ScoreTrigger>();
			game.levelBuilder.obstacles.Add(obstacle);
		}
	}
	
	void BuildMenus(Audio_MusicPlayer music, Audio_FXPlayer fx) {
		game.mainMenu = new GUI_MainMenu();
		GameObject menu = Anchor("MainMenu");
		game.mainMenu.guiAnchors = new GameObject[] { menu };
		Label("Title", menu, "Press a key to fly");
		Label("MoreGames", menu, "More games").gameObject.AddComponent<GUI_MoreGamesButton>().url = "https://games.example.com/granny's\\more";
		
		game.ingameHUD = new GUI_IngameHUD();
		GameObject hud = Anchor("HUD");
		game.ingameHUD.guiAnchors = new GameObject[] { hud };
		game.ingameHUD.currentScoreLabel = Label("Score", hud, "");
		game.ingameHUD.bestScoreLabel = Label("Best", hud, "");
		game.ingameHUD.pauseButton = Label("PauseButton", hud, "Pause").gameObject;
		
		game.gameOverMenu = new GUI_GameOverMenu();
		GameObject gameOver = Anchor("GameOver");
		game.gameOverMenu.guiAnchors = new GameObject[] { gameOver };
		game.gameOverMenu.currentScoreLabel = Label("GameOverScore", gameOver, "");
		game.gameOverMenu.bestScoreLabel = Label("GameOverBest", gameOver, "");
		game.gameOverMenu.retryButton = Label("RetryButton", gameOver, "Retry").gameObject;
		
		GUI_PauseMenu pauseMenu = game.pauseMenu = new GUI_PauseMenu();
		GameObject pause = Anchor("Pause");
		pauseMenu.guiAnchors = new GameObject[] { pause };
		pauseMenu.resumeButton = Label("ResumeButton", pause, "Resume").gameObject;
		// The music and sound buttons carry no label of their own. Their on and off labels are
		// children, which AppendLabels still reaches.
		pauseMenu.musicButton = Make("MusicButton", pause.transform, Vector3.zero).gameObject;
		pauseMenu.musicOnLabel = Label("MusicOn", pauseMenu.musicButton, "Music on");
		pauseMenu.musicOffLabel = Label("MusicOff", pauseMenu.musicButton, "Music off");
		pauseMenu.musicAudio = music;
		pauseMenu.soundButton = Make("SoundButton", pause.transform, Vector3.zero).gameObject;
		pauseMenu.soundOnLabel = Label("SoundOn", pauseMenu.soundButton, "Sound on");
		pauseMenu.soundOffLabel = Label("SoundOff", pauseMenu.soundButton, "Sound off");
		pauseMenu.soundAudio = fx;
	}
	
	//-----------------------------------------------------------------
	static Transform Make(string name, Transform parent, Vector3 position) {
		// The parent is set first, and the parent setter keeps the world position. Then position
		// is set in world terms, so the object ends up where given whatever its parent: (20, 0)
		// under a parent at (20, -7.5) gets local (0, 7.5).
		Transform made = new GameObject(name).transform;
		made.parent = parent;
		made.position = position;
		return made;
	}
	
	static Transform Piece(string name, Vector3 position) {
		Transform piece = Make(name, null, position);
		// Both pieces get this tag. The pieces have no rigidbody, so in the physics step only the
		// player's box can touch them.
		piece.gameObject.tag = "Obstacle";
		piece.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.0f, 10.0f, 1.0f);
		return piece;
	}
	
	static AudioClip Clip(string name, float length) {
		return new AudioClip { name = name, length = length };
	}
	
	static AudioSource Source(string name, Transform parent, string clipName, float length) {
		AudioSource source = Make(name, parent, Vector3.zero).gameObject.AddComponent<AudioSource>();
		source.clip = Clip(clipName, length);
		return source;
	}
	
	GameObject Anchor(string name) {
		GameObject anchor = Make(name, null, Vector3.zero).gameObject;
		// Only objects made through here appear in the status line's menu list.
		m_anchors.Add(anchor);
		return anchor;
	}
	
	static UILabel Label(string name, GameObject parent, string text) {
		UILabel label = Make(name, parent.transform, Vector3.zero).gameObject.AddComponent<UILabel>();
		label.text = text;
		return label;
	}
	
	//-----------------------------------------------------------------
	// Frame, state, time scale, player and ragdoll, visible anchors with their visible labels,
	// obstacles, background parts and the viewport camera.
	public string Status() {
		StringBuilder line = new StringBuilder("frame " + Engine.frame + " " + game.CurrentState + " x" + Time.timeScale);
		line.Append(" | player " + Format(player.position));
		if(ragdollBody.gameObject.activeInHierarchy) {
			line.Append(" ragdoll " + Format(ragdollBody.position));
		}
		foreach(GameObject anchor in m_anchors) {
			if(anchor.activeInHierarchy) {
				line.Append(" | " + anchor.name);
				AppendLabels(line, anchor.transform);
			}
		}
		line.Append(" | obstacles");
		foreach(Level_Obstacle obstacle in game.levelBuilder.obstacles) {
			line.Append(" " + Format(obstacle.relativeTransform.position));
		}
		line.Append(" | background");
		foreach(Transform part in background) {
			line.Append(" " + part.position.x.ToString("F2", CultureInfo.InvariantCulture));
		}
		// These are the viewport camera's rect and size as the scripts leave them; until something
		// changes them they are the stub defaults, (0, 0, 1, 1) and 5.
		Rect rect = viewportCamera.rect;
		line.Append(string.Format(CultureInfo.InvariantCulture, " | viewport ({0:F2}, {1:F2}, {2:F2}, {3:F2}) size {4:F2}",
			rect.x, rect.y, rect.width, rect.height, viewportCamera.orthographicSize));
		return line.ToString();
	}
	
	static void AppendLabels(StringBuilder line, Transform parent) {
		// Walks depth first in child order and recurses into every child, labelled or not. A label
		// under a plain object, such as a music button, is still found, while the
		// activeInHierarchy check drops labels under any inactive object.
		foreach(Transform child in parent) {
			UILabel label = child.GetComponent<UILabel>();
			if(label != null && label.enabled && child.gameObject.activeInHierarchy) {
				line.Append(" " + child.name + "=\"" + label.text + "\"");
			}
			AppendLabels(line, child);
		}
	}
	
	static string Format(Vector3 position) {
		// Shows only x and y, to two places with a point in any culture: (1.5, -2, 0) prints
		// "(1.50, -2.00)".
		return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", position.x, position.y);
	}
}

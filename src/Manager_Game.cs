/*
 * Drives the game through the MENU, PLAY, PAUSE and GAMEOVER states as a scene singleton. Each
 * state has an Enter, a per-frame and an Exit handler, and Update calls whichever delegate
 * m_gameState holds. SetTargetState changes CurrentState at once and stores the target's Enter
 * handler. The running per-frame handler then sees the mismatch, runs its Exit and hands over, so
 * the new Enter runs on the next frame. Player components register themselves through the setters,
 * and several Enter handlers call them.
 */
using UnityEngine;
using System.Collections.Generic;
using FlaffyGranny.GUI;
using FlaffyGranny.Level;

public class Manager_Game : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so other components can read Instance from their Start.
	/// </summary>
	private static Manager_Game m_instance;
	
	public delegate void GameStateHandler();
	
	public Level_Builder levelBuilder;
	public GUI_MainMenu mainMenu;
	public GUI_GameOverMenu gameOverMenu;
	public GUI_IngameHUD ingameHUD;
	public GUI_PauseMenu pauseMenu;
	
	public Transform playerTransform;
	public Camera playerCamera;
	
	private GameStateHandler m_gameState;
	private GameStateHandler m_nextState;
	private GameStates m_currentState;
	private Dictionary<GameStates, GameStateHandler> m_states;
	
	private Player_CollisionController m_collisionController;
	private Player_InputController m_inputController;
	private Player_ScreenPosition m_screenController;
	private Player_RagdollController m_ragdollController;
	
	private bool isKongregate;
	private int userId;
	private string gameAuthToken = string.Empty;
	private string username = "Guest";
	
	//-----------------------------------------------------------------
	
	// Getters/Setters members
	public static Manager_Game Instance {
		get { return m_instance; }
	}
	public Dictionary<GameStates, GameStateHandler> States {
		get { return m_states; }
	}
	
	public GameStates CurrentState {
		get { return m_currentState; }
	}
	
	public Player_CollisionController CollisionController {
		set { m_collisionController = value; }
	}
	public Player_ScreenPosition ScreenController {
		set { m_screenController = value; }
	}
	public Player_InputController InputController {
		set { m_inputController = value; }
	}
	public Player_RagdollController RagdollController {
		set { m_ragdollController = value; }
	}
	
	//-----------------------------------------------------------------
	
	// Awake is called once when the component is created
	void Awake () 
	{
		m_instance = this;
		Application.targetFrameRate = 30;
		// Asks the page script, if present, to call OnKongregateAPILoaded on the object named by
		// gameObject.name.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('" + gameObject.name + "', 'OnKongregateAPILoaded');};");
	}
	
	// Use this for initialization
	void Start () 
	{
		m_states = new Dictionary<GameStates, GameStateHandler>();
		
		// SetTargetState looks handlers up here, so a state without an entry would throw
		// KeyNotFoundException.
		m_states.Add(GameStates.MENU, EnterState_Menu);
		m_states.Add(GameStates.PLAY, EnterState_Play);
		m_states.Add(GameStates.GAMEOVER, EnterState_GameOver);
		m_states.Add(GameStates.PAUSE, EnterState_Pause);
		
		// The menu is entered on the first Update, after every Start has run. That gives the
		// player components time to register, which EnterState_Menu needs.
		m_gameState = EnterState_Menu;
		
		levelBuilder.Init(playerCamera, playerTransform);
		
		ingameHUD.HideMenu();
		gameOverMenu.HideMenu();
		pauseMenu.HideMenu();
		
		pauseMenu.Init();
		ingameHUD.Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Null only before Start has assigned the first handler.
		if(m_gameState != null) {
			m_gameState();
		}
	}
	
	//--------------------------------------------------------------------
	
	// Game State information
	public enum GameStates {
		MENU,
		PLAY,
		PAUSE,
		GAMEOVER
	};
	
	/// <summary>
	/// Pausing the app during PLAY opens the pause screen whatever the flag value.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(this.CurrentState == GameStates.PLAY)
		{
			this.SetTargetState(GameStates.PAUSE);	
		}
	}
	
	/// <summary>
	/// Any focus change during PLAY, gained or lost, opens the pause screen because hasFocus is not
	/// checked.
	/// </summary>
	void OnApplicationFocus(bool hasFocus) {
		if(this.CurrentState == GameStates.PLAY)
		{
			this.SetTargetState(GameStates.PAUSE);
		}
	}
	
	//-----------------------------------------------------------------
	void EnterState_Menu() {
		// switch state
		m_currentState = GameStates.MENU;
		
		// Puts the player back together, stops the rigidbody, re-centres the player and parks the
		// obstacles before the menu shows; the score is cleared but the best score stays.
		m_ragdollController.ResetJointBody();
		m_collisionController.ResetRigidbody();
		m_screenController.ResetPlayerPosition();
		
		levelBuilder.RemoveObstacles();
		
		// show menu
		mainMenu.ShowMenu();
		ingameHUD.ResetCurrentScore();
		
		// Advance state
		m_gameState = State_Menu;
	}
	/// <summary>
	/// Exits once SetTargetState has changed the current state; the Enter handler stored in
	/// m_nextState becomes the delegate for the next frame.
	/// </summary>
	void State_Menu() {
		if(m_currentState != GameStates.MENU) {
			ExitState_Menu(m_nextState);
		}
	}
	void ExitState_Menu(GameStateHandler targetState) {
		// hide menu
		mainMenu.HideMenu();
		
		// advance state to target state
		m_gameState = targetState;
	}
	
	//-----------------------------------------------------------------
	void EnterState_Play() {
		// switch state
		m_currentState = GameStates.PLAY;
		
		m_ragdollController.ResetJointBody();
		m_collisionController.StartRigidbody();
		
		// show play menu
		ingameHUD.ShowMenu();
		levelBuilder.ResetObstacles();
		
		// Advance state
		m_gameState = State_Play;
	}
	void State_Play() {
		if(m_currentState != GameStates.PLAY) {
			// On the exit frame, levelBuilder.Update still runs, but it returns early because the
			// state is no longer PLAY.
			ExitState_Play(m_nextState);
		}
		
		levelBuilder.Update(playerCamera);
	}
	void ExitState_Play(GameStateHandler targetState) {
		// hide menu
		ingameHUD.HideMenu();
		
		// advance state to target state
		m_gameState = targetState;
	}
	
	//------------------------------------------------------------------
	void EnterState_Pause() {
		// set current state
		m_currentState = GameStates.PAUSE;
		
		// Pause the game
		Time.timeScale = 0.0f;
		
		// show play menu
		pauseMenu.ShowMenu();
		
		// Advance state
		m_gameState = State_Pause;
	}
	void State_Pause() {
		if(m_currentState != GameStates.PAUSE) {
			ExitState_Pause(m_nextState);
		}
	}
	void ExitState_Pause(GameStateHandler targetState) {
		// Time is restored before any next state runs, so gameplay and menus get normal time
		// again.
		Time.timeScale = 1.0f;
		
		// hide menu
		pauseMenu.HideMenu();
		
		// Resuming carries on the running level: only the HUD comes back, the obstacles stay.
		if(m_currentState == GameStates.PLAY) {
			ingameHUD.ShowMenu();
			// Replacing EnterState_Play skips ResetObstacles and the ragdoll reset; a different
			// target, such as MENU, still goes through its own Enter handler.
			targetState = State_Play;
		}
		
		// advance state to target state
		m_gameState = targetState;
	}
	
	//------------------------------------------------------------------
	void EnterState_GameOver() {
		// set current state
		m_currentState = GameStates.GAMEOVER;
		
		// The ragdoll takes over the pose and flies off, while the player's rigidbody is stopped
		// with gravity off.
		m_ragdollController.BreakOnCollision();
		m_collisionController.ResetRigidbody();
		
		gameOverMenu.ShowMenu();
		
		// Advance state
		m_gameState = State_GameOver;
	}
	void State_GameOver() {
		if(m_currentState != GameStates.GAMEOVER) {
			ExitState_GameOver(m_nextState);
		}
	}
	void ExitState_GameOver(GameStateHandler targetState) {
		gameOverMenu.HideMenu();
		
		// advance state to target state
		m_gameState = targetState;
	}
	
	
	//-----------------------------------------------------------------
	
	// Set the next game state
	public void SetTargetState(GameStates targetState) {
		// Setting the state at once both tells the running handler to exit and makes CurrentState
		// report the target before its Enter runs; with two calls in one frame, the last call
		// wins.
		m_currentState = targetState;
		m_nextState = m_states[targetState];
	}
	
	//----------------------------------------------------------
	void OnKongregateAPILoaded(string userInfoString)
	{
		isKongregate = true;
		
		// Expects "id|name|token"; a non-numeric first field makes int.Parse throw, and fewer than
		// three fields throws IndexOutOfRangeException.
		string[] userInfoParams = userInfoString.Split ("|"[0]);
		
		userId = int.Parse(userInfoParams[0]);
		username = userInfoParams[1];
		gameAuthToken = userInfoParams[2];
	}
	
}

using UnityEngine;

public class Player_InputController : MonoBehaviour {
	
	private Player_CollisionController m_collisionController;
	
	//----------------------------------------------------------
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
		Manager_Game.Instance.InputController = this;
		
		m_collisionController = GetComponent<Player_CollisionController>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Set the play state
		if(Manager_Game.Instance.CurrentState == Manager_Game.GameStates.MENU 
				&& Input.anyKeyDown
				&& !Input.GetKeyDown(KeyCode.Escape)) {
			
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.PLAY);
		}
		
		// if in gameover state, and user hits any key, move to menu state
		if(Manager_Game.Instance.CurrentState == Manager_Game.GameStates.GAMEOVER
				&& Input.anyKeyDown) {
			
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.MENU);
		}
		
		// if in pause state, and user hits escape key, move back to play state
		if(Manager_Game.Instance.CurrentState == Manager_Game.GameStates.PAUSE
				&& Input.GetKeyDown(KeyCode.Escape)
				&& Time.timeScale == 0.0f) {
			
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.PLAY);
		}
		
		
		
		if(Manager_Game.Instance.CurrentState == Manager_Game.GameStates.PLAY) {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				if(Time.timeScale == 1.0f) {
					Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.PAUSE);
				}
			} 
			else if(Input.anyKeyDown ) {
				
				// Any key but Escape bounces the player.
				m_collisionController.BouncePlayer();
				Audio_FXPlayer.Instance.PlayFart();
			}
		}
		
		
	}
}

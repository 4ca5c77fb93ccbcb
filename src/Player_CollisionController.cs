using UnityEngine;

public class Player_CollisionController : MonoBehaviour {
	
	public Collider playerCollider;
	
	public Camera playerCamera;
	
	public float bounceForce = 400.0f;
	
	private Rigidbody m_playerRigidbody;
	
	//----------------------------------------------------------
	// Use this for initialization
	void Awake () {

	}
	
	void Start () {
		Manager_Game.Instance.CollisionController = this;
		
		m_playerRigidbody = playerCollider.rigidbody;
	}
	
	// Update is called once per frame
	void Update () {
		// Falling below the bottom of the screen also counts as a crash, in PLAY only, so it
		// stops once the state leaves PLAY.
		if(Manager_Game.Instance.CurrentState == Manager_Game.GameStates.PLAY
				&& playerCamera.WorldToScreenPoint(playerCollider.bounds.center).y < 0.0f) {
			HandlePlayerCollision();
		}
	}
	
	public void ResetRigidbody() {
		
		m_playerRigidbody.velocity = Vector3.zero;
		m_playerRigidbody.useGravity = false;
	}
	
	public void BouncePlayer() {
		// Velocity is cleared first so every tap gives the same lift however fast the player was
		// falling.
		m_playerRigidbody.velocity = Vector3.zero;
		m_playerRigidbody.AddForce(Vector3.up * bounceForce, ForceMode.Acceleration);
	}
	
	public void StartRigidbody() {
		m_playerRigidbody.useGravity = true;
	}
	
	
	//----------------------------------------------------------
	void HandlePlayerCollision() {

		Audio_FXPlayer.Instance.PlayHitPipe();
		
		Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.GAMEOVER);
	}
	
	void OnCollisionEnter(Collision hit) {
		if(hit.collider.CompareTag("Obstacle")) {
			this.HandlePlayerCollision();
		}
	}
	
}

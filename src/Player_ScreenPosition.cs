/*
 * Places the player at a fixed fraction of the screen width and at mid-height, keeping its current
 * distance from the camera. Start clamps the fraction, turns it into a pixel x once and places the
 * player; the game manager calls ResetPlayerPosition again when it enters the menu.
 */
using UnityEngine;

public class Player_ScreenPosition : MonoBehaviour {
	
	public Transform playerTransform;
	public Camera playerCam;
	
	public float relativePosX = 0.2f;
	
	private Vector3 m_startScreenVec;
	private float m_screenPosX;
	
	//-------------------------------------------------------------------
	// Use this for initialization
	void Awake () {
	
	}
	
	void Start () {
		Manager_Game.Instance.ScreenController = this;
		
		relativePosX = Mathf.Clamp(relativePosX, 0.0f, 1.0f);
		
		// E.g. a width of 800 and a fraction of 0.2 give 160 pixels.
		m_screenPosX = Screen.width * relativePosX;
		
		ResetPlayerPosition();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ResetPlayerPosition() {
		// Uses the player's current screen-space depth, so converting back to world space keeps
		// the same distance from the camera.
		m_startScreenVec = new Vector3(
			m_screenPosX,
			Screen.height / 2,
			playerCam.WorldToScreenPoint(playerTransform.position).z
		);
		
		playerTransform.position = playerCam.ScreenToWorldPoint(m_startScreenVec);
		
	}
	
}

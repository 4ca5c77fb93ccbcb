/*
 * Scrolls a row of background pieces to the left every frame for an endless background. A piece
 * that has passed the camera on the left and is no longer in its view is moved just past the last
 * piece in the row. Start needs a non-empty list and records each piece's position. Scrolling
 * stops in the game-over state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_BackgroundParallaxScroller : MonoBehaviour {

    public List<Level_ParallaxBackgroundObject> parts;
    public Camera playerCamera;
    
    public float scrollSpeed = 3;

    private Level_ParallaxBackgroundObject m_lastPart;
    private Vector3 m_nextPos;

    // METHODS
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
        // The final list entry is taken as the rightmost piece; each recycled piece then becomes
        // the new last one.
        m_lastPart = parts[parts.Count -1];
        foreach(Level_ParallaxBackgroundObject part in parts)
        {
            part.previousPosition = part.transform.position;
        }

        m_nextPos = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
        if (Manager_Game.Instance.CurrentState == Manager_Game.GameStates.GAMEOVER)
            return;

        foreach (Level_ParallaxBackgroundObject part in parts)
        {
            if(part.transform.position.x < playerCamera.transform.position.x)
            {
                if(GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(playerCamera), part.renderer.bounds) == false)
                {
                    // The bounds center of the last piece plus its full width: a center at x 10
                    // with width 4 puts the piece's position at x 14.
                    m_nextPos = m_lastPart.renderer.bounds.center + (Vector3.right * m_lastPart.renderer.bounds.size.x);
                    m_nextPos.y = part.transform.position.y;
                    m_nextPos.z = part.transform.position.z;

                    part.transform.position = m_nextPos;
                    part.previousPosition = m_nextPos;

                    m_lastPart = part;
                }
            }
            
            // Moves toward a point one unit to the left by the lerp fraction: with scrollSpeed 3
            // and a 0.02 s frame, the piece moves 0.06 units.
            part.transform.position = Vector3.Lerp(part.previousPosition, part.transform.position - Vector3.right, scrollSpeed * Time.smoothDeltaTime );
            part.previousPosition = part.transform.position;

        }

        
	}
}

/*
 * Groups a renderer, a transform and the last position for one background object, with no
 * behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class Level_ParallaxBackgroundObject {
	public Renderer renderer;
	public Transform transform;
	
	
	public Vector3 previousPosition { get; set; }
	
}

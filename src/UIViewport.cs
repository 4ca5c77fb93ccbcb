/*
 * Each late frame, projects two marker transforms through the source camera. It then sets this
 * camera's normalized viewport rect and orthographic size to fit the screen area between them.
 */
using UnityEngine;

/// <summary>
/// Attach to the camera to tell NGUI that the camera viewport has changed.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1.0f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;

		if ( sourceCamera == null )
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// On an 800x600 screen, markers at (100, 500) and (300, 200) give x 0.125, y 0.333,
			// width 0.25 and height 0.5.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// fullSize is scaled by the rect's height fraction, so a half-height viewport gets
			// half the orthographic size.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}

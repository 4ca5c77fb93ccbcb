// Stand-in for the Unity engine's orthographic cameras, renderer bounds and frustum tests. Nothing
// is drawn. Not Unity's code.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5.0f;
		public Rect rect { get; set; } = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000.0f;
		
		public static Camera main {
			get { return Engine.All<Camera>().Find(c => c.CompareTag("MainCamera")); }
		}
		
		// World units per screen pixel, and half the view's width in world units.
		float UnitsPerPixel {
			get { return 2.0f * orthographicSize / (rect.height * Screen.height); }
		}
		internal float HalfWidth {
			get { return rect.width * Screen.width * UnitsPerPixel / 2.0f; }
		}
		
		// Pixels of the screen, z the distance from the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 offset = position - transform.position;
			return new Vector3(
				(rect.x + rect.width / 2.0f) * Screen.width + offset.x / UnitsPerPixel,
				(rect.y + rect.height / 2.0f) * Screen.height + offset.y / UnitsPerPixel,
				offset.z);
		}
		
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return transform.position + new Vector3(
				(position.x - (rect.x + rect.width / 2.0f) * Screen.width) * UnitsPerPixel,
				(position.y - (rect.y + rect.height / 2.0f) * Screen.height) * UnitsPerPixel,
				position.z);
		}
	}
	
	// Bounds of a set size around the transform.
	public class Renderer : Component {
		public Vector3 size = Vector3.one;
		
		public Bounds bounds {
			get { return new Bounds(transform.position, size); }
		}
	}
	
	// Points p with Dot(normal, p) + distance >= 0 are on the inner side.
	public record struct Plane(Vector3 normal, float distance);
	
	public static class GeometryUtility {
		// The six sides of the camera's box: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			Vector3 c = camera.transform.position;
			float halfHeight = camera.orthographicSize;
			return new Plane[] {
				new Plane(Vector3.right, camera.HalfWidth - c.x),
				new Plane(Vector3.left, camera.HalfWidth + c.x),
				new Plane(Vector3.up, halfHeight - c.y),
				new Plane(Vector3.down, halfHeight + c.y),
				new Plane(Vector3.forward, -c.z - camera.nearClipPlane),
				new Plane(Vector3.back, c.z + camera.farClipPlane)
			};
		}
		
		// False when the box lies wholly outside any one plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			foreach(Plane plane in planes) {
				Vector3 n = plane.normal;
				Vector3 e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if(Vector3.Dot(n, bounds.center) + plane.distance + reach < 0.0f) {
					return false;
				}
			}
			return true;
		}
	}
}

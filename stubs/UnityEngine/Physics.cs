// Stand-in for the Unity engine's physics: gravity and velocity move the bodies, box overlaps send
// the collision and trigger messages. No collision response. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode {
		Acceleration
	}
	
	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		
		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force * Time.fixedDeltaTime;
		}
	}
	
	public class Collider : Component {
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public bool isTrigger;
		
		public Bounds bounds {
			get { return new Bounds(transform.position + center, size); }
		}
	}
	
	public class BoxCollider : Collider {
	}
	
	public class Collision {
		public Collider collider;
	}
	
	public class ConstantForce : Behaviour {
	}
	
	static class Physics {
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		
		/// <summary>
		/// Runs once a frame with that frame's deltaTime; Unity steps physics in fixed steps of
		/// fixedDeltaTime, which can mean several steps or none in a frame.
		/// </summary>
		internal static void Step() {
			foreach(Rigidbody body in Engine.All<Rigidbody>()) {
				if(!body.isKinematic) {
					if(body.useGravity) {
						body.velocity += new Vector3(0.0f, -9.81f, 0.0f) * Time.deltaTime;
					}
					body.transform.position += body.velocity * Time.deltaTime;
				}
			}
			
			// Colliders are tested against those of objects with a rigidbody.
			List<Collider> colliders = Engine.All<Collider>();
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i];
					Collider b = colliders[j];
					if((a.rigidbody || b.rigidbody) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) {
						touching.Add((a, b));
					}
				}
			}
			foreach((Collider, Collider) pair in touching) {
				if(!contacts.Contains(pair)) {
					Notify(pair.Item1, pair.Item2, "Enter");
				}
			}
			foreach((Collider, Collider) pair in contacts) {
				if(!touching.Contains(pair)) {
					Notify(pair.Item1, pair.Item2, "Exit");
				}
			}
			contacts.Clear();
			contacts.UnionWith(touching);
		}
		
		/// <summary>
		/// Only Enter and Exit are sent; Unity also sends Stay messages on each step while a
		/// contact lasts.
		/// </summary>
		static void Notify(Collider a, Collider b, string phase) {
			if(a.isTrigger || b.isTrigger) {
				a.gameObject.SendMessage("OnTrigger" + phase, b);
				b.gameObject.SendMessage("OnTrigger" + phase, a);
			} else {
				a.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = b });
				b.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = a });
			}
		}
	}
}

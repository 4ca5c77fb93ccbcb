/*
 * Swaps the player model for a ragdoll on game over and swaps back on reset. BreakOnCollision
 * copies the model's pose onto the ragdoll, launches each ragdoll rigidbody to the right, shows
 * the ragdoll, moves the holder 1000 units left and disables the constant forces. ResetJointBody
 * undoes each of these steps, returning the holder to the local position Start recorded.
 */
using UnityEngine;

public class Player_RagdollController : MonoBehaviour {
	
	public Transform ragdollHolder;
	public Transform playerModelTransform;
	public Transform playerRagdollTransform;
	
	public float ragdollVelocity = 20.0f;
	
	public ConstantForce[] constForces;
	
	private Vector3 m_ragdollHolderRelativePosition;
	
	// Use this for initialization
	void Start () {
		Manager_Game.Instance.RagdollController = this;
		
		m_ragdollHolderRelativePosition = ragdollHolder.localPosition;
	}
	
	public void BreakOnCollision() {
		CopyTransformsRecursive(
			playerModelTransform, 
			playerRagdollTransform, 
			Vector3.right * ragdollVelocity);
			
		playerRagdollTransform.gameObject.SetActive(true);
		
		ragdollHolder.localPosition = Vector3.left * 1000.0f;
		
		foreach(ConstantForce force in constForces) {
			force.enabled = false;
		}
	}
	
	/// <summary>
	/// Walks the destination hierarchy and matches each child with src.Find by name; a child
	/// without a match keeps its pose along with its whole subtree. The body is made kinematic
	/// around the move, then made non-kinematic and given the launch velocity and gravity.
	/// </summary>
	void CopyTransformsRecursive (Transform src, Transform dst, Vector3 velocity) {
         var dstRigidbody = dst.rigidbody;
         if (dstRigidbody != null) dstRigidbody.isKinematic = true;
         dst.position = src.position;
         dst.rotation = src.rotation;
         if (dstRigidbody != null) {
             dstRigidbody.isKinematic = false;
             dstRigidbody.velocity = velocity;
             dstRigidbody.useGravity = true;
         }
         foreach (Transform child in dst) // For every child of the destination transform...
         {
             var curSrc = src.Find(child.name); // Search for the source child with the same name
             if (curSrc) CopyTransformsRecursive (curSrc, child, velocity); // And copy it's values
         }
     }
	
	public void ResetJointBody() {
		ragdollHolder.localPosition = m_ragdollHolderRelativePosition;
		
		playerRagdollTransform.gameObject.SetActive(false);
		
		foreach(ConstantForce force in constForces) {
			force.enabled = true;
		}
	}
}

/*
 * Holds one obstacle's upper and lower pieces plus the runtime state that Level_Builder sets and
 * reads. BuildRelativeTransform creates a parent object between the pieces so both move as one.
 * PieceSize reports the lower piece's collider size and measures it on first use if it is still
 * zero.
 */
using UnityEngine;

namespace FlaffyGranny.Level {
	[System.Serializable]
	public class Level_Obstacle {
		
		public Transform upperPiece;
		public Transform lowerPiece;
		
		public bool visible { get; set; }
		
		private Vector2 m_pieceSize = Vector2.zero;
		
		public int id { get; set; }
		
		public Transform relativeTransform { get; set; }
		public Vector3 previousPosition { get; set; }
		public Level_Obstacle previousObstacle { get; set; }
		
		public Vector2 PieceSize {
			// A width of zero or less means the size has not been measured yet.
			get { 	if(m_pieceSize.x <= 0.0f) {
						PrecalculatePieceSize();
					}
				
					return m_pieceSize; 
			}
		}
		
		public void BuildRelativeTransform(string name) {
			relativeTransform = new GameObject(name).transform;
			// The parent sits at the upper piece's x and z, half the piece distance below it; e.g.
			// upper at y 5 with the lower piece 3 units away gives y 3.5.
			relativeTransform.position = new Vector3(upperPiece.transform.position.x, 
				upperPiece.transform.position.y - (Vector3.Distance(upperPiece.position, lowerPiece.position)/2.0f),
				upperPiece.position.z);
			
			
			relativeTransform.rotation = Quaternion.identity;
			
			// Parenting after the parent is placed keeps both pieces where they are, so moving
			// relativeTransform moves the pair together.
			upperPiece.parent = relativeTransform;
			lowerPiece.parent = relativeTransform;
		}
		
		public void PrecalculatePieceSize() {
			if(lowerPiece.collider == null) {
				Debug.LogError("No Collider on upperPiece");
			}
			// Extents are half-sizes, so doubling gives the full width and height of the lower
			// piece's collider.
			m_pieceSize = new Vector2(lowerPiece.collider.bounds.extents.x * 2.0f, lowerPiece.collider.bounds.extents.y * 2.0f);
		}
		
	}

}

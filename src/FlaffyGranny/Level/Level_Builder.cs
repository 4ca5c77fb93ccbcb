/*
 * Spawns and scrolls a looping set of obstacles past the camera. Init fixes a spawn point at the
 * right screen edge, wraps each obstacle's pieces under a parent transform and links the obstacles
 * into a ring. Update runs only in PLAY. It ramps the speed and slides each obstacle left, and it
 * moves any obstacle that was seen and has left the view to sit behind its predecessor.
 * RemoveObstacles parks every obstacle off screen and ResetObstacles lays out a fresh row; Init
 * must run before either.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FlaffyGranny.Level {
	[System.Serializable]
	public class Level_Builder 
	{
		
		// public members
		
		public float distanceBetweenObstacles = 8.0f;
		public float minSpeed = 6.0f;
		public float maxSpeed = 12.0f;
		public float minMaxSpeedTime = 60.0f;
		
		public List<Level_Obstacle> obstacles;
		
		public float minObstacleRandomY = -1.5f;
		public float maxObstacleRandomY = 2.0f;
		
		// private members
		
		private float m_speed = 0.0f;
		private float m_speedTimer = 0.0f;
		
		private float m_randTimer = 0.0f;

		private Vector3 m_obstacleSpawnPosition = Vector3.zero;
		
		public void Init(Camera camera, Transform player) {
			// Screen point at the right edge and mid-height with a screen depth of 0; the z is
			// then replaced with the player's z so obstacles share the player's depth.
			m_obstacleSpawnPosition = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0.0f));
			m_obstacleSpawnPosition.z = player.position.z;
			
			foreach(Level_Obstacle curObstacle in obstacles) {
				// IndexOf returns the first match, so an obstacle listed twice would get the same
				// id both times.
				curObstacle.id = obstacles.IndexOf(curObstacle);
				curObstacle.BuildRelativeTransform("obstacle_"+ curObstacle.id);
				curObstacle.PrecalculatePieceSize();
				curObstacle.previousPosition = m_obstacleSpawnPosition;
				curObstacle.visible = false;
			}
			
			// Forms a ring in which obstacle 0 follows the last one; with 3 obstacles, 0 follows
			// 2, 1 follows 0 and 2 follows 1, so a recycled obstacle always lands behind another
			// obstacle.
			for(int index = 0; index < obstacles.Count; index++) {
				if(index == 0) {
					obstacles[0].previousObstacle = obstacles[obstacles.Count-1];
				} else {
					obstacles[index].previousObstacle = obstacles[index-1];
				}
			}
			
			m_randTimer = 0.0f;
		}
		
		public void Update(Camera camera) {
			if(Manager_Game.Instance.CurrentState != Manager_Game.GameStates.PLAY) {
				return;
			}
			
			// Speed ramps linearly: with the defaults 6 to 12 over 60 s, it is 9 at 30 s. Once the
			// timer passes 60, the speed keeps its last value, which is just under 12.
			if(m_speedTimer < minMaxSpeedTime)
			{
				 m_speed = Mathf.Lerp(minSpeed, maxSpeed, m_speedTimer / minMaxSpeedTime);
				 m_speedTimer += Time.deltaTime;
			}
			
			
			
			foreach(Level_Obstacle curObstacle in obstacles) {
				// previousPosition was stored at the end of the last frame, so this moves the
				// obstacle from where it is toward one unit left by the fraction m_speed *
				// smoothDeltaTime. At speed 6 and 1/30 s that is 0.2 units. Lerp clamps a fraction
				// above 1 to a full unit.
				curObstacle.relativeTransform.position = Vector3.Lerp(
					curObstacle.previousPosition,
					curObstacle.relativeTransform.position-Vector3.right,  
					m_speed * Time.smoothDeltaTime);
					
				curObstacle.previousPosition = curObstacle.relativeTransform.position;
				
				Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
				// Only the lower piece's bounds are tested. The visible flag makes recycling wait
				// until the obstacle has entered the view once, so obstacles queued beyond the
				// right edge are not moved again before they appear.
				if(!GeometryUtility.TestPlanesAABB(planes, curObstacle.lowerPiece.collider.bounds)) {
					if(curObstacle.visible) {
						SetNextObstacle(curObstacle);
					}
				} else if(!curObstacle.visible) {
					curObstacle.visible = true;
				}
			}
		}
		
		public void RemoveObstacles() {
			foreach(Level_Obstacle curObstacle in obstacles) {
				DeactivateObstacle(curObstacle);
			}
			
			m_randTimer = 0.0f;
			// Resetting the speed and its timer makes the next run start at minSpeed.
			m_speed = minSpeed;
			m_speedTimer = 0.0f;
		}
		
		public void ResetObstacles() {
			// The first obstacle goes two piece widths right of the spawn point. Each later one is
			// chained behind obstacles[index-1], which has just been placed in this loop.
			ActivateObstacle(obstacles[0]);
			
			for(int index = 1; index < obstacles.Count; index++) {
				SetNextObstacle(obstacles[index]);
			}
		}
		
		private void ActivateObstacle(Level_Obstacle obstacle) {
			obstacle.relativeTransform.position = m_obstacleSpawnPosition + new Vector3(
				obstacle.PieceSize.x * 2.0f,
				Random.Range(minObstacleRandomY, maxObstacleRandomY),
				0.0f);
			
			obstacle.relativeTransform.rotation = Quaternion.identity;
			
			obstacle.previousPosition = obstacle.relativeTransform.position;
		}
		
		private void DeactivateObstacle(Level_Obstacle obstacle) {
			// Parks the obstacle 1000 units right of the spawn point and clears visible, so it
			// counts as not yet seen.
			obstacle.relativeTransform.position = m_obstacleSpawnPosition + (Vector3.right * 1000.0f);
			
			obstacle.previousPosition = m_obstacleSpawnPosition;
			
			obstacle.visible = false;
		}
		
		private void SetNextObstacle(Level_Obstacle obstacle) {
			// x is the predecessor's x plus the gap plus two piece widths; e.g. predecessor at 20,
			// gap 8 and width 1 give 30. y is a random offset from the spawn point's mid-screen
			// height.
			obstacle.relativeTransform.position = new Vector3(
				obstacle.previousObstacle.relativeTransform.position.x + distanceBetweenObstacles + (obstacle.PieceSize.x * 2.0f),
				m_obstacleSpawnPosition.y + Random.Range(minObstacleRandomY, maxObstacleRandomY),
				0.0f);
				
			obstacle.previousPosition = obstacle.relativeTransform.position;
			
			obstacle.visible = false;
		}
		
	}
	
}

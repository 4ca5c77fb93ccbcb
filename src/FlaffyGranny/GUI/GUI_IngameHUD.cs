/*
 * Tracks the current and best score for a run and mirrors both into their labels. Init loads the
 * best score from PlayerPrefs. AddCurrentScore raises the current score only while the game is in
 * PLAY and carries the best score up with it, and the game-over screen reads both values later.
 * The pause button handler is attached on show and detached on hide.
 */
using UnityEngine;

namespace FlaffyGranny.GUI {
	[System.Serializable]
	public class GUI_IngameHUD {
		
		public GameObject[] guiAnchors;
		
		public GameObject pauseButton;
		
		public UILabel currentScoreLabel;
		public UILabel bestScoreLabel;
		
		private int m_curScore;
		private int m_bestScore;
		
		public int CurScore {
			get { return m_curScore; }
		}
		
		public int BestScore {
			get { return m_bestScore; }
		}
		
		public void Init() {
			m_curScore = 0;
			
			// A missing key starts the best score at 0 rather than reading a default.
			if(!PlayerPrefs.HasKey("BestScore")) {
				m_bestScore = 0;
			} else {
				m_bestScore = PlayerPrefs.GetInt("BestScore");
			}
			
			currentScoreLabel.text = m_curScore.ToString();
			bestScoreLabel.text = m_bestScore.ToString();
		}
		
		public void ShowMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(true);
			}
			
			UIEventListener.Get(pauseButton).onClick += EnterPause;
		}
		
		public void HideMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(false);
			}
			
			UIEventListener.Get(pauseButton).onClick -= EnterPause;
		}
		
		void EnterPause( GameObject go ) {
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.PAUSE);
		}
		
		/// <summary>
		/// Points that arrive outside PLAY, such as after a crash, are dropped so the final score
		/// stays fixed. Example: best 10, current 9, add 2 gives current 11 and best 11, and both
		/// labels change.
		/// </summary>
		public void AddCurrentScore( int score ) {
			if(Manager_Game.Instance.CurrentState != Manager_Game.GameStates.PLAY) {
				return;
			}
			
			m_curScore += score;
			
			if(m_curScore > m_bestScore) {
				m_bestScore = m_curScore;
				
				bestScoreLabel.text = m_bestScore.ToString();
			}
			
			currentScoreLabel.text = m_curScore.ToString();
		}
		
		/// <summary>
		/// Only the current score is cleared; the best score carries over, so the next run is
		/// measured against it.
		/// </summary>
		public void ResetCurrentScore() {
			m_curScore = 0;
			currentScoreLabel.text = m_curScore.ToString();
		}
	}
	
}

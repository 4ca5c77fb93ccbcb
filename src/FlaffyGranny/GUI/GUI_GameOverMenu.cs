/*
 * Shows and hides the game-over screen by switching its anchor objects on and off, fills both
 * score labels from the in-game HUD, saves a higher best score to PlayerPrefs and sends the
 * current score to the host page. The retry click handler is attached in ShowMenu and detached in
 * HideMenu, so the two calls are meant to alternate.
 */
using UnityEngine;

namespace FlaffyGranny.GUI {
	[System.Serializable]
	public class GUI_GameOverMenu {
		
		
		public GameObject[] guiAnchors;
		
		public GameObject retryButton;
		
		public UILabel currentScoreLabel;
		public UILabel bestScoreLabel;
		
		public void ShowMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(true);
			}
			
			currentScoreLabel.text = Manager_Game.Instance.ingameHUD.CurScore.ToString();
			bestScoreLabel.text = Manager_Game.Instance.ingameHUD.BestScore.ToString();

			// GetInt returns 0 when the key is missing, so on a first run any positive best score
			// gets saved; e.g. stored 12 and HUD best 15 writes 15, while HUD best 12 writes
			// nothing.
			int oldBestScore = PlayerPrefs.GetInt("BestScore");
			if(Manager_Game.Instance.ingameHUD.BestScore > oldBestScore)
			{
				PlayerPrefs.SetInt("BestScore", Manager_Game.Instance.ingameHUD.BestScore);
				PlayerPrefs.Save();
			}
			Application.ExternalCall("kongregate.stats.submit", "Score", Manager_Game.Instance.ingameHUD.CurScore);

			// Paired with the removal in HideMenu, so each show and hide cycle leaves no handler
			// behind.
			UIEventListener.Get(retryButton).onClick += OnRetryButtonClick;
			

		}
		
		public void HideMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(false);
			}
			
			UIEventListener.Get(retryButton).onClick -= OnRetryButtonClick;
		}
		
		void OnRetryButtonClick( GameObject go ) {
			// This only records the target state; Manager_Game hides this screen and enters the
			// menu during its following Updates.
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.MENU);
		}
	}
	
}

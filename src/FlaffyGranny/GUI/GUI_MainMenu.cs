/*
 * Shows or hides the main menu by switching every object in guiAnchors on or off, and holds no
 * other state.
 */
using UnityEngine;

namespace FlaffyGranny.GUI {
	[System.Serializable]
	public class GUI_MainMenu {
		
		public GameObject[] guiAnchors;
		
		public void ShowMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(true);
			}
		}
		
		public void HideMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(false);
			}
		}
	}
	
}

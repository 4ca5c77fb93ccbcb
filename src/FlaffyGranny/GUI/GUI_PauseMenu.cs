/*
 * Runs the pause screen and its music and sound toggles. Each setting is kept in three places: a
 * bool, a PlayerPrefs key holding 1 or 0, and whichever of its on/off label pair is enabled. Init
 * reads the saved settings and applies them to the audio players. ShowMenu syncs the labels, shows
 * the anchors and attaches the three click handlers that HideMenu removes. Resume only asks
 * Manager_Game for the PLAY state.
 */
using UnityEngine;

namespace FlaffyGranny.GUI {
	[System.Serializable]
	public class GUI_PauseMenu {
		
		
		public GameObject[] guiAnchors;
		
		public GameObject resumeButton;
		
		public GameObject musicButton;
		public GameObject soundButton;
		public UILabel musicOnLabel;
		public UILabel musicOffLabel;
		public Audio_MusicPlayer musicAudio;
		public UILabel soundOnLabel;
		public UILabel soundOffLabel;
		public Audio_FXPlayer soundAudio;
		
		private bool m_musicOn;
		private bool m_soundOn;
		
		
		public void Init() {
			// On a first run the setting defaults to on and 1 is saved, and no mute call is made,
			// so the music stays as the player starts.
			if(!PlayerPrefs.HasKey("MusicOn")) {
				m_musicOn = true;
				PlayerPrefs.SetInt("MusicOn", 1);
				PlayerPrefs.Save();
			}
			else {
				// Any stored value other than 1 counts as off.
				if(PlayerPrefs.GetInt("MusicOn") == 1) {
					musicAudio.MuteMusic(false);
					m_musicOn = true;
				} else {
					musicAudio.MuteMusic(true);
					m_musicOn = false;
				}
			}
			
			// Same pattern as music: a missing key means on and is saved as 1, and otherwise the
			// stored value sets the mute state of the effects player instance.
			if(!PlayerPrefs.HasKey("SoundOn")) {
				m_soundOn = true;
				PlayerPrefs.SetInt("SoundOn", 1);
				PlayerPrefs.Save();
			}
			else {
				if(PlayerPrefs.GetInt("SoundOn") == 1) {
					Audio_FXPlayer.Instance.MuteSoundFX(false);
					m_soundOn = true;
				} else {
					Audio_FXPlayer.Instance.MuteSoundFX(true);
					m_soundOn = false;
				}
			}
		}
		
		public void ShowMenu() {
			
			// The labels are set from the bools each time the menu opens, so they match the values
			// loaded by Init or changed on an earlier visit.
			if(m_musicOn) {
				musicOnLabel.enabled = true;
				musicOffLabel.enabled = false;
			} else {
				musicOnLabel.enabled = false;
				musicOffLabel.enabled = true;
			}
			
			if(m_soundOn) {
				soundOnLabel.enabled = true;
				soundOffLabel.enabled = false;
			} else {
				soundOnLabel.enabled = false;
				soundOffLabel.enabled = true;
			}
			
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(true);
			}
			
			UIEventListener.Get(musicButton).onClick += OnMusicButtonClick;
			UIEventListener.Get(soundButton).onClick += OnSoundButtonClick;
			UIEventListener.Get(resumeButton).onClick += OnResumeButtonClick;
		}
		
		public void HideMenu() {
			foreach(GameObject curAnchor in guiAnchors) {
				curAnchor.SetActive(false);
			}
			
			UIEventListener.Get(musicButton).onClick -= OnMusicButtonClick;
			UIEventListener.Get(soundButton).onClick -= OnSoundButtonClick;
			UIEventListener.Get(resumeButton).onClick -= OnResumeButtonClick;
		}
		
		void OnMusicButtonClick( GameObject go ) {
			// The flag is flipped first, and the branch then applies the new value to the labels,
			// the audio and the saved preference; e.g. on becomes off, the music is muted and 0 is
			// stored.
			m_musicOn = !m_musicOn;
			
			if(m_musicOn) {
				musicOnLabel.enabled = true;
				musicOffLabel.enabled = false;
				musicAudio.MuteMusic(false);
				PlayerPrefs.SetInt("MusicOn", 1);
				PlayerPrefs.Save();
			} else {
				musicOnLabel.enabled = false;
				musicOffLabel.enabled = true;
				musicAudio.MuteMusic(true);
				PlayerPrefs.SetInt("MusicOn", 0);
				PlayerPrefs.Save();
			}
		}
		
		void OnSoundButtonClick( GameObject go ) {
			// Same flip-then-apply order as the music toggle, with the mute applied through the
			// effects player instance.
			m_soundOn = !m_soundOn;
			
			if(m_soundOn) {
				soundOnLabel.enabled = true;
				soundOffLabel.enabled = false;
				Audio_FXPlayer.Instance.MuteSoundFX(false);
				PlayerPrefs.SetInt("SoundOn", 1);
				PlayerPrefs.Save();
			} else {
				soundOnLabel.enabled = false;
				soundOffLabel.enabled = true;
				Audio_FXPlayer.Instance.MuteSoundFX(true);
				PlayerPrefs.SetInt("SoundOn", 0);
				PlayerPrefs.Save();
			}
		}
		
		void OnResumeButtonClick( GameObject go ) {
			// Manager_Game's pause exit restores the time scale and brings the HUD back, without
			// restarting the level.
			Manager_Game.Instance.SetTargetState(Manager_Game.GameStates.PLAY);
		}
		
	}
	
}

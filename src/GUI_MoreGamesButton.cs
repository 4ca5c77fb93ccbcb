/*
 * Opens the configured URL in a new browser window, through page JavaScript, when the button is
 * pressed.
 */
using UnityEngine;

public class GUI_MoreGamesButton : MonoBehaviour {

    public string url;
    private bool m_launched;

    // METHODS

    void Awake()
    {
        
    }

	// Use this for initialization
	void Start () {
	
	}

    void OnPress(bool pressed)
    {
        if(pressed)
        {
            if(m_launched == false)
            {
                // Backslashes are escaped before single quotes so the added escapes are not
                // doubled and the URL stays inside the quoted JavaScript string; a null url
                // becomes empty.
                string safeUrl = (url ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                Application.ExternalEval("window.open('" + safeUrl + "','_blank')");    
            }
        }
        
        if(!pressed)
            m_launched = false;
    }
}

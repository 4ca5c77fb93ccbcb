// Replacement for the two NGUI classes the scripts call, written from their callers. Not NGUI's code.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}

// NGUI's camera sends OnClick to the clicked object; the listener hands it to onClick.
public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	
	public VoidDelegate onClick;
	
	void OnClick() {
		if(onClick != null) {
			onClick(gameObject);
		}
	}
	
	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if(listener == null) {
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

/*
 * Swaps the label to an English message when the system language isn't Spanish, and resizes both
 * labels' fonts to the screen width on every GUI pass.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DemoText : MonoBehaviour {
	public Text texto;
	public Text buttonTexto;

	// Use this for initialization
	void Start () {
		if (Application.systemLanguage != SystemLanguage.Spanish) {
			texto.text = "To play second level in Demo version, you can do viewing the next video without skip. You need Internet connection.";
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI(){
		// Integer division truncates, so a 1000-pixel-wide screen gives size 40.
		texto.fontSize = Screen.width / 25;
		buttonTexto.fontSize = Screen.width / 25;
	}
}

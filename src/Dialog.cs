/*
 * A single shared instance opens the GUI dialog panel and reports the button choice through
 * OnComplete.
 */
using UnityEngine;

public class Dialog : MonoBehaviour {

	static System.Action<bool> nr;
	static System.Action<bool>ns;
	static System.Action<bool>nt;
	public System.Action<bool> OnComplete = delegate(bool a) { };
	
	private static Dialog instance = null;
	public static Dialog GetInstance() {
		if(instance == null) {
			instance = new Dialog();
		}
		
		return instance;
	}
	
	public static Dialog Create(string title, string message, string yes, string no = "") {
		Dialog dialog = Dialog.GetInstance();
		GUIController.instance.OpenPanelDialog(title, message, yes, no);
		
		// Resetting to a no-op means an earlier caller's callback cannot fire; callers assign
		// OnComplete after Create returns.
		dialog.OnComplete =  delegate(bool a) { };
		return dialog;
	}
	
	public static Dialog Create(string title, string message) {
		Dialog dialog = Dialog.GetInstance();
		GUIController.instance.OpenPanelDialog(title, message,  "OK", string.Empty);
		dialog.OnComplete = delegate(bool a) { };		
		return dialog;
	}
	
 
	
	public void OnDialogDone() {
		// The callback runs before the panel closes.
		instance.OnComplete(true);
		GUIController.instance.ClosePanelDialog();
	}
	
	public void OnDialogCancel() {
		instance.OnComplete(false);
		GUIController.instance.ClosePanelDialog();
	}
}

/*
 * On Start, asks the shared GUIResolution instance to refresh the panel on this object.
 */
using UnityEngine;

public class GUIRefresh : MonoBehaviour {

	void Start () 
	{
		GUIResolution.instance.RefreshPanel ( gameObject );
	}

}

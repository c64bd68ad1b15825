/*
 * Lists, between two separator lines, every UISprite under this object whose atlas has one of two
 * names, counting inactive children too.
 */
using UnityEngine;

public class DebugUIRoot : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
		Debug.Log( "++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		
		// The true argument makes inactive children part of the search.
		foreach (UISprite item in this.gameObject.GetComponentsInChildren<UISprite>(true) ) {
			
			if( item.atlas.name == "Botones1" || item.atlas.name == "Botones2" )
				Debug.Log( item.atlas.name + " " + item.name  );
		}
		
		Debug.Log( "++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		
	}
}

/*
 * Copies the UISprite's size onto the SpriteMask every frame, so the mask follows any resizing.
 */
using UnityEngine;

public class GUISpriteMask : MonoBehaviour {

	SpriteMask mask;
	UISprite sprite;
	
	void Start () {
		mask = GetComponent<SpriteMask>();
		sprite = GetComponent<UISprite>();
	}

	void Update () 
	{
		mask.size = sprite.localSize;
	}
}

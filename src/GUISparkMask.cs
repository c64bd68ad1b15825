/*
 * Each frame, sizes the SpriteMask as a percentage of the parent UISprite and sets the child
 * TweenPosition to move diagonally across it.
 */
using UnityEngine;

public class GUISparkMask : MonoBehaviour {

	SpriteMask mask;
	UISprite sprite;
	TweenPosition tween;
	
	public float distFactor = 1; 
	public Vector2 sizePercentage = new Vector2(100,100);

	void Start () 
	{
		mask = GetComponent<SpriteMask>();
		sprite = transform.parent.GetComponent<UISprite>();
		tween = transform.GetComponentInChildren<TweenPosition>();
	}

	void Update () 
	{
		// A 200×100 sprite with sizePercentage (50,100) gives a 100×100 mask. With distFactor 1,
		// the tween then runs from (-100,100) to (100,-100).
		mask.size = new Vector2 ( (sprite.localSize.x * sizePercentage.x)/100,(sprite.localSize.y * sizePercentage.y)/100);
		tween.from.x = -mask.size.x*distFactor;
		tween.from.y = mask.size.y*distFactor;
		
		tween.to.x = mask.size.x*distFactor;
		tween.to.y = -mask.size.y*distFactor;
	}
}

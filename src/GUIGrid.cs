/*
 * Keeps a horizontal strip of child elements scaled by how close they sit to the screen centre.
 * Awake collects the children and the UICenterOnChild. Each frame, OffLimits runs before
 * ScaleElements: it wraps focus from either end back into the strip, then ScaleElements grows the
 * centred element and records it as focusedIndex. FocusOn and GetFocusedElement both use indices
 * offset by one from the elements array.
 */
using UnityEngine;

public class GUIGrid : MonoBehaviour {

	public Transform[] elements;
	
	public float minScale;
	public float speedScale;
	private float thresholdTocenter;
	
	public Camera guiCamera;
	
	public int focusedIndex;
	
	UICenterOnChild uicenter;
	
	private void Awake ()
	{
		// Integer division: a 1024-pixel-wide screen gives 341, so elements within 341 pixels of
		// the centre count as focused.
		thresholdTocenter = Screen.width / 3;
		GetAllElements ();
		
		uicenter = transform.GetComponent<UICenterOnChild>();
	}
	
	private void GetAllElements ()
	{
		// Resizing to childCount before the loop keeps every child's slot in range.
		System.Array.Resize ( ref elements, transform.childCount );
		int i = 0;
		
		foreach ( Transform t in transform )
		{
			elements[i] = t;
			i++;
		}
	}
	
	private void ScaleElements ()
	{
		for ( int i = 0; i < elements.Length; i++ )
		{
			Vector3 iPos = guiCamera.WorldToScreenPoint ( elements[i].position );
			// If several elements are inside the band, the last one in child order becomes
			// focusedIndex.
			if ( ((Screen.width / 2) - iPos.x) < thresholdTocenter && ((Screen.width / 2) - iPos.x) > -thresholdTocenter )
			{
				elements[i].localScale = Vector3.Lerp ( elements[i].localScale, Vector3.one, Time.deltaTime * speedScale );
				focusedIndex = i;
			}
			else
				elements[i].localScale = Vector3.Lerp ( elements[i].localScale, new Vector3 ( minScale,minScale,minScale ), Time.deltaTime * speedScale );
		}
	}
	
	private void OffLimits ()
	{
		bool isSwipping = false;
		if ( Input.touchCount > 0 )
			isSwipping = true;
		 
		// Wrapping happens only while no finger is touching. With 5 elements, a focus of 4 centres
		// elements[1], and a focus of 0 calls FocusOn(2), which centres elements[3].
		if ( focusedIndex == elements.Length -1 && !isSwipping )
		{
			FocusOn (0);
		}
		else if ( focusedIndex == 0 && !isSwipping )
		{
			FocusOn ( elements.Length-3 );
		}
	}

	void Update ()
	{
		OffLimits ();
		ScaleElements ();
	}
	
	public int GetFocusedElement ()
	{
		return focusedIndex-1;
	}
	
	public void FocusOn ( int i )
	{
		// Caller index i maps to elements[i+1], matching the minus one in GetFocusedElement.
		uicenter.CenterOn ( elements[i+1] );
	}
}

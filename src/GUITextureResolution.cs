/*
 * Sets the UITexture to the ipad or iphone texture, depending on the device name reported by
 * GUIResolution. Refresh is public, so the choice can be redone after Start.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour 
{
	public Texture2D ipad;
	public Texture2D iphone;
	
	private UITexture texture;
	private GUIResolution.Device device;
	private bool init = false;
	
	void Start () 
	{
		Refresh ();
	}
	
	public void Refresh ()
	{
		InitTexture ();
		device = GUIResolution.instance.GetDevice ();
		if ( device != null )
		{
			// Only the two iPhone names pick the iphone texture. Any other name, listed or not,
			// and a null device get ipad.
			switch ( device.name)
			{
				case "iPad2x": texture.mainTexture = ipad; break;
				case "iPad": texture.mainTexture = ipad; break;
				case "iPhone4": texture.mainTexture = iphone; break;
				case "iPhone5": texture.mainTexture = iphone; break;
				case "Nexus7": texture.mainTexture = ipad; break;
				
				default:
					texture.mainTexture = ipad;
					break;
			}
		}
		else
		{
			texture.mainTexture = ipad;
		}
	}

	/// <summary>
	/// Fetches the UITexture once, so Refresh also works when it is called before Start.
	/// </summary>
	private void InitTexture ()
	{
		if (!init) 
		{
			init = true;
			texture = transform.GetComponent <UITexture>();
		}
	}
}

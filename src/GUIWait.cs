/*
 * Shows and hides a waiting panel and turns on blur for the GUI camera. While the panel is active,
 * it animates a clock sprite's fill back and forth. The blur components are fetched in Start, so
 * Open and Close need Start to have run. Opening enables only blurNGUI, while closing turns off
 * both blurs.
 */
using ArabicSupport;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class GUIWait : MonoBehaviour 
{
	public GameObject cameraGUI;
	public GameObject cameraGUI3D;
	public GameObject panelWait;
	public UISprite clock;
	public UISprite backClock;
	Blur blurNGUI;
	Blur blurNGUI3D;
	
	private float clockDuration = 3.0f;
	private float clockT = 0;
	private float clockDelta = 0.025f;
	
	void Start () 
	{
		blurNGUI = cameraGUI.GetComponent<Blur>();
		blurNGUI3D = cameraGUI3D.GetComponent<Blur>();
	}

	void Update () 
	{
		if ( IsPanelWait () )
		{
			clockUpdate();
		}
	}
	
	public void Enable ()
	{
		panelWait.SetActive (true);
	}
	
	public void Disable ()
	{
		panelWait.SetActive ( false );
	}
	
	public void OpenPanelWait ()
	{
		Enable ();
		blurNGUI.enabled = true;
		
		// The clock starts at full duration, so it first drains from full.
		clockT = clock.fillAmount = clockDuration;
		clock.invert = false;
	}
	
	public void ClosePanelWait ()
	{
		Disable ();
		blurNGUI.enabled = false;
		blurNGUI3D.enabled = false;
	}
	
	public bool IsPanelWait ()
	{
		return panelWait.activeInHierarchy;
	}
	
	/// <summary>
	/// Runs once per frame: the fill is clockT/3, and each frame moves clockT by 0.025, so one
	/// sweep takes 120 frames. At either end the value steps back inside the range and flips
	/// direction; for example, dropping below 0 resets it to 0.025 and starts counting up.
	/// </summary>
	private void clockUpdate ()
	{
		clock.fillAmount = clockT/clockDuration;
		if ( clock.invert )
		{
			clockT += clockDelta;
			if ( clockT > clockDuration ) 
			{
				clockT = clockDuration-clockDelta;
				clock.invert = false;
			}
		}
		else
		{
			clockT -= clockDelta;
			if ( clockT < 0 ) 
			{
				clockT = 0+clockDelta;
				clock.invert = true;
			}
		}
	}
}

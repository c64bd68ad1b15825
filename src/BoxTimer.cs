using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BoxTimer : MonoBehaviour {
	
	private UILabel timerLabel;
	
	// Use this for initialization
	void Start () {
		timerLabel 		= this.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		if( ShopCharacter.instance.IsFreeBoxAvailable() ){
			timerLabel.enabled	= false;
			GUIController.instance.EnableFreeBoxBtt();
		}else{
			timerLabel.enabled	= true;
			updateTimer();
		}
	}
	
	//Update the timer
	private void updateTimer()
	{
		//click timer
		int secondsTillNextFreeBox 			=	getSecondsTillNextFreeBox();
		updateTimerLabel(secondsTillNextFreeBox);
	}
	
	//Return the seconds until a new free box available
	private int getSecondsTillNextFreeBox()
	{
		// Both values are whole seconds to the target in UTC.
		int elapsedSecondsTillNextFreeBox	= (int)(new System.TimeSpan(ShopCharacter.instance.GetNextFreeBoxTime().Ticks-System.DateTime.UtcNow.Ticks)).TotalSeconds;
		int elapsedTillTimerReset			= (int)(new System.TimeSpan(ShopCharacter.instance.GetNextFreeBoxResetTime().Ticks-System.DateTime.UtcNow.Ticks)).TotalSeconds;
		
		
		// Counts down to the next box unless the box limit is reached or the reset comes first.
		if(!ShopCharacter.instance.MaxFreeBoxes() && elapsedSecondsTillNextFreeBox<elapsedTillTimerReset){
			return elapsedSecondsTillNextFreeBox;
		}
		
		return elapsedTillTimerReset;
		
	}
	
	//Update the timer label
	private void updateTimerLabel(int secondsTillNextFreeBox)
	{
		// Minutes are not capped at 60, so 3725 seconds shows as 62:05.
		int min = secondsTillNextFreeBox/60;
		int sec = secondsTillNextFreeBox%60;
		
		timerLabel.text = ((min <10)?"0":"")+min + ":" + ((sec<10)?"0":"")+sec ;
	}
}

/*
 * Runs a daily mission of four random digit symbols, a reward that changes each day, and a
 * deadline at 03:00 local time. State is loaded from GameData in Start and kept in fields, and
 * every change is written back through GameData.SaveToDisk. Gameplay calls CompleteSymbol to tick
 * symbols off and refresh the HUD, then GiveReward pays out. GiveReward also rolls over to a new
 * mission through CheckTimeDailyMission and NewMission once the deadline has passed. NewMission
 * has to run SetReward before SetSymbols, because SetSymbols clears the done flags that SetReward
 * reads.
 */
using UnityEngine;

 
public class DailyMission : MonoBehaviour {

	//Symbols
	private string symbol1;
	private string symbol2;
	private string symbol3;
	private string symbol4;
	private bool symbolDone1;
	private bool symbolDone2;
	private bool symbolDone3;
	private bool symbolDone4;
	/// <summary>
	/// Deadline as DateTime.Now-based local ticks; a stored value of -1 makes Start request a new
	/// mission.
	/// </summary>
	private long missionTimeOut;
	
	//Reward
 	public Reward[] rewards;
	private Reward currentReward;
	
	public enum RewardType
	{
		Coin,
		Box
	}
	
	[System.Serializable]
	public struct Reward
	{
		public RewardType item;
		public int amount;
	}
	
	//GameAnalytics
	public AlleTro.Bridge bridge;
	 
	public static DailyMission instance;
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		
		// The saved reward index must lie within rewards, or this indexing throws.
		currentReward = rewards[GameData.LoadDailyMissionReward()];
		
		symbol1 = GameData.LoadDailyMissionSymbol1();
		symbol2 = GameData.LoadDailyMissionSymbol2();
		symbol3 = GameData.LoadDailyMissionSymbol3();
		symbol4 = GameData.LoadDailyMissionSymbol4();
		symbolDone1 = GameData.LoadDailyMissionSymbolDone1();
		symbolDone2 = GameData.LoadDailyMissionSymbolDone2();
		symbolDone3 = GameData.LoadDailyMissionSymbolDone3();
		symbolDone4 = GameData.LoadDailyMissionSymbolDone4();
		
		missionTimeOut = GameData.LoadTimeDailyMission();
		
		// With -1, ExeededTimeDailyMission is true because any Now.Ticks exceeds -1, so NewMission
		// does build a mission.
		if(missionTimeOut == -1)
			NewMission();
	}
	
	public void CheckTimeDailyMission()
	{
		if(ExeededTimeDailyMission()){
			NewMission();
		}
	}
	
	public bool ExeededTimeDailyMission(){
		return System.DateTime.Now.Ticks>missionTimeOut;
	}
	
	public void GiveReward()
	{
		switch(currentReward.item)
		{
		case RewardType.Coin:
			ShopCharacter.instance.AddCoins(currentReward.amount,"Daily_Reward");
			GUIController.instance.OpenPanelReward(GUIController.RewardType.DailyMission);
			break;
		case RewardType.Box:
			GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
			break;
		}
		
		// Only the coin branch adds currency here; the box branch just opens the reward panel.
		GameData.SaveDailyMissionRewardDone(true);
		GameData.SaveToDisk();
		SoundManager.Instance.Play("BuyClick");
		
		//GA, before a new mission can replace the reward
		AlleTro.Bridge.logEventGoogleAnalytics("Daily Mission Complete", "Reward", "x" + currentReward.amount + " " + currentReward.item);
		
		CheckTimeDailyMission();
		GUIController.instance.UpdateDailyMission();
	}
	
	public void NewMission()
	{
		// Rerolls only when the current mission is finished or expired, so calling it early leaves
		// the active mission untouched.
		if(IsDailyMissionDone() || ExeededTimeDailyMission()){
			SetDeadline();
			SetReward();
			SetSymbols();
			GameData.SaveDailyMissionRewardDone(false);
			GameData.SaveToDisk();
			GUIController.instance.UpdateDailyMission();
		}
	}
	
	void SetDeadline()
	{
		// Only the time of day of tEnd is used; its date part is a placeholder for the comparison
		// below.
		System.DateTime tEnd = new System.DateTime(1,1,1,3,0,0,System.DateTimeKind.Local);
		System.DateTime tNow = System.DateTime.Now;
		
		System.DateTime t1 = new System.DateTime(1,1,1,tNow.Hour,tNow.Minute,tNow.Second,System.DateTimeKind.Local);
		// Example: at 01:30 the deadline is today 03:00; at 14:00, or exactly 03:00:00 where
		// CompareTo returns 0, it is tomorrow 03:00.
		if(t1.CompareTo(tEnd)<0){
			missionTimeOut = new System.DateTime(tNow.Year,tNow.Month,tNow.Day,
		                                     tEnd.Hour,tEnd.Minute,tEnd.Second).Ticks;
		}else{
			System.DateTime tomorrow = tNow.AddDays(1);
			missionTimeOut = new System.DateTime(tomorrow.Year,tomorrow.Month,tomorrow.Day,
		                                     tEnd.Hour,tEnd.Minute,tEnd.Second).Ticks;
		}

		GameData.SaveTimeDailyMission(missionTimeOut);
		GameData.SaveToDisk();
	}
	
	void SetReward()
	{
		int i = GameData.LoadDailyMissionReward();
		
		// A completed mission advances the reward index, capped at the last entry (with 3 rewards,
		// index 2 stays 2); an expired, unfinished one resets it to 0.
		if(IsDailyMissionDone()){
			if(i<rewards.Length-1)
				i++;
		}else{
			i = 0;
		}
		
		GameData.SaveDailyMissionReward(i);
		GameData.SaveToDisk();
		
		currentReward = rewards[i];
	}
	
	public Reward GetReward()
	{
		return currentReward;
	}
	
	void SetSymbols()
	{
		// Random.Range with ints excludes the upper bound, so each symbol is one digit 0–9, and
		// two slots can hold the same digit.
		symbol1 = "" + Random.Range(0,10);
		symbol2 = "" + Random.Range(0,10);
		symbol3 = "" + Random.Range(0,10);
		symbol4 = "" + Random.Range(0,10);
		GameData.SaveDailyMissionSymbol1(symbol1);
		GameData.SaveDailyMissionSymbol2(symbol2);
		GameData.SaveDailyMissionSymbol3(symbol3);
		GameData.SaveDailyMissionSymbol4(symbol4);
		
		SetSymbolDone1(false);
		SetSymbolDone2(false);
		SetSymbolDone3(false);
		SetSymbolDone4(false);
		GameData.SaveToDisk();
	}
	
	public System.TimeSpan GetTimeLeft()
	{
		System.TimeSpan ts;
		
		// Clamps to zero after the deadline instead of returning a negative span.
		if(ExeededTimeDailyMission()){
			ts = new System.TimeSpan(0);
		}else{
			ts = new System.TimeSpan(missionTimeOut-System.DateTime.Now.Ticks);
		}
		
		return ts;
	}
	
	public string GetTimeLeftStr()
	{
		System.TimeSpan ts = GetTimeLeft();
		
		string finalString = string.Empty;
		
		// Uses the Hours, Minutes and Seconds components, so 2h 5m 9s becomes "02:05:09"; whole
		// days are not shown.
		finalString += ts.Hours < 10 ? "0"+ts.Hours+":"	: ts.Hours+":";
		finalString += ts.Minutes < 10 ? "0"+ts.Minutes+":"	: ts.Minutes+":";
		finalString += ts.Seconds < 10 ? "0"+ts.Seconds 	: ts.Seconds+string.Empty;

		return finalString;
	}
	
	public string GetSymbol1()
	{
		return symbol1;
	}
	
	public string GetSymbol2()
	{
		return symbol2;
	}
	
	public string GetSymbol3()
	{
		return symbol3;
	}
	
	public string GetSymbol4()
	{
		return symbol4;
	}
	
	public bool GetSymbolDone1()
	{
		return symbolDone1;
	}
	
	public bool GetSymbolDone2()
	{
		return symbolDone2;
	}
	
	public bool GetSymbolDone3()
	{
		return symbolDone3;
	}
	
	public bool GetSymbolDone4()
	{
		return symbolDone4;
	}
	
	public bool IsDailyMissionDone()
	{
		return symbolDone1 && symbolDone2 && symbolDone3 && symbolDone4;
	}
	
	public bool IsDailyMissionRewardDone()
	{
		return GameData.LoadDailyMissionRewardDone();
	}
	
	public void SetSymbolDone1(bool done)
	{
		symbolDone1 = done;
		GameData.SaveDailyMissionSymbolDone1(symbolDone1);
		GameData.SaveToDisk();
	}
	
	public void SetSymbolDone2(bool done)
	{
		symbolDone2 = done;
		GameData.SaveDailyMissionSymbolDone2(symbolDone2);
		GameData.SaveToDisk();
	}
	
	public void SetSymbolDone3(bool done)
	{
		symbolDone3 = done;
		GameData.SaveDailyMissionSymbolDone3(symbolDone3);
		GameData.SaveToDisk();
	}
	
	public void SetSymbolDone4(bool done)
	{
		symbolDone4 = done;
		GameData.SaveDailyMissionSymbolDone4(symbolDone4);
		GameData.SaveToDisk();
	}
	
	public void CompleteSymbol(string symbol)
	{
		// Marks only the first matching slot that is not yet done, so a digit that appears twice
		// needs two completions.
		if(symbol == symbol1 && !GetSymbolDone1()){
			SetSymbolDone1(true);
			ShowGUI();
			return;
		}
		
		if(symbol == symbol2 && !GetSymbolDone2()){
			SetSymbolDone2(true);
			ShowGUI();
			return;
		}
		
		if(symbol == symbol3 && !GetSymbolDone3()){
			SetSymbolDone3(true);
			ShowGUI();
			return;
		}
		
		if(symbol == symbol4 && !GetSymbolDone4()){
			SetSymbolDone4(true);
			ShowGUI();
			return;
		}
	}
	
	void ShowGUI()
	{
		if(IsDailyMissionDone()){
			GUIController.instance.ShowRewardHud(true, false, false);
		}else{
			GUIController.instance.ShowSymbolsHud();
		}
	}
	
	public bool IsSymbolCompleted(string symbol)
	{
		bool found = false;

		// Returns false as soon as any matching slot is undone, and true only if at least one slot
		// matches and all matches are done. With "3","3" and only slot 1 done, the result is
		// false; an unknown symbol also gives false.
		if(symbol == symbol1){
			if(GetSymbolDone1()){
				found = true;
			}else{
				return false;
			}
		}		
		
		if(symbol == symbol2){
			if(GetSymbolDone2()){
				found = true;
			}else{
				return false;
			}
		}		
		
		if(symbol == symbol3){
			if(GetSymbolDone3()){
				found = true;
			}else{
				return false;
			}
		}		
		
		if(symbol == symbol4){
			if(GetSymbolDone4()){
				found = true;
			}else{
				return false;
			}
		}	
		
		return found;
	}
	
	public bool IsSymbolInMission(string symbol)
	{
		// Checks membership only, whatever the done state.
		if(symbol == symbol1){
			return true;
		}else if(symbol == symbol2){
			return true;
		}else if(symbol == symbol3){
			return true;
		}else if(symbol == symbol4){
			return true;
		}

		return false;
	}
}

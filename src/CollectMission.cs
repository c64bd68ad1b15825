/*
 * Runs a chain of count-to-target missions with deadlines, keeping index, count, deadline and
 * flags in GameData. Start loads the saved state. When no deadline is saved (-1) or this is the
 * first run of a new version, Start resets and opens the first mission. Collect counts up to the
 * target and GiveReward pays out. A new mission opens only once the current one is done or its
 * deadline has passed.
 */
using UnityEngine;

public class CollectMission : MonoBehaviour {

	public enum RewardType{Coin, Impulse, Shield, Bill}

	[System.Serializable]public struct Reward{
		public RewardType item;
		public int amount;
	}

	[System.Serializable]public struct Mission{
		public int amount;
		public Reward reward;
	}
	public Mission[] missions;
	/// <summary>
	/// -1 means no mission yet; IsCollectMissionDone treats it as done so NewMission can advance to
	/// index 0.
	/// </summary>
	private int currentMission = -1;
	private int currentAmount;
	private long missionTimeOut;

	public static CollectMission instance;

	void Awake(){
		instance = this;
	}

	// Use this for initialization
	void Start () {
		currentMission = GameData.LoadCollectMission();
		currentAmount = GameData.LoadCollectAmount();
		missionTimeOut = GameData.LoadTimeCollectMission();

		if(missionTimeOut == -1 || AppEventHandler.FirstTimeNewVersion()){
			Reset();
			NewMission();
		}
	}

	public void Reset(){
		currentMission = -1;
		// Saves 0 while the field is -1; after NewMission both hold 0.
		GameData.SaveCollectMission(0);

		currentAmount = 0;
		GameData.SaveCollectAmount(0);

		GameData.SaveCollectMission1Succeed(false);
		GameData.SaveCollectMission2Succeed(false);
		GameData.SaveCollectMission3Succeed(false);
	}

	public void CheckTimeCollectMission(){
		if(ExeededTimeCollectMission()){
			NewMission();
		}
	}

	public bool ExeededTimeCollectMission(){
		return System.DateTime.Now.Ticks > missionTimeOut;
	}

	public void GiveReward(){

		Reward r = GetReward();
		switch(r.item){
			case RewardType.Coin:
				ShopCharacter.instance.AddCoins(r.amount, "Collect_Reward");
				GUIController.instance.OpenPanelReward(GUIController.RewardType.Collect);
				break;
		
			case RewardType.Impulse:
				ShopCharacter.instance.AddImpulses(r.amount);
				GUIController.instance.OpenPanelReward(GUIController.RewardType.Collect);
				break;

			case RewardType.Shield:
				ShopCharacter.instance.AddShields(r.amount);
				GUIController.instance.OpenPanelReward(GUIController.RewardType.Collect);
				break;

		    case RewardType.Bill:
				ShopCharacter.instance.AddBills(r.amount, "Collect_Reward");
				GUIController.instance.OpenPanelReward(GUIController.RewardType.Collect);
				break;
		}

		GameData.SaveCollectMissionRewardDone(true);
		GameData.SaveToDisk();
		SoundManager.Instance.Play("BuyClick");

		// Opens the next mission only if the deadline has already passed; otherwise the paid
		// mission stays current until then.
		CheckTimeCollectMission();

		GUIController.instance.UpdateCollectMission();

		AlleTro.Bridge.logEventGoogleAnalytics("Collect Mission Complete", "Reward", "x" + r.amount + " " + r.item);
	}

	public Reward GetReward(){
		return missions[currentMission].reward;
	}

	public void NewMission(){

		if(IsCollectMissionDone() || ExeededTimeCollectMission()){
			//Siguiente o Primera mision
			SetDeadline();
			// The index stops at the last mission, which then repeats with a fresh count and
			// deadline.
			if(currentMission < (missions.Length-1)){
				currentMission++;
				GameData.SaveCollectMission(currentMission);
			}
			currentAmount = 0;
			GameData.SaveCollectAmount(currentAmount);
			GameData.SaveCollectMissionRewardDone(false);
			GameData.SaveToDisk();
			GUIController.instance.UpdateCollectMission();
		}
	}

	void SetDeadline(){
		
		//Fecha de hoy
		System.DateTime deadlineTime = new System.DateTime(1, 1, 1, 3, 0, 0, System.DateTimeKind.Local);
		System.DateTime now = System.DateTime.Now;
		
		// The deadline is 03:00 local on the day seven days from now: called at 15:20, it falls
		// six days, eleven hours and forty minutes later.
		System.DateTime deadLine = now.AddDays(7);
		System.DateTime dateDeadline = new System.DateTime(deadLine.Year, deadLine.Month, deadLine.Day, deadlineTime.Hour, deadlineTime.Minute, deadlineTime.Second);
		missionTimeOut = dateDeadline.Ticks;
		
		GameData.SaveTimeCollectMission(missionTimeOut);
		GameData.SaveToDisk();
	}

	public System.TimeSpan GetTimeLeft(){
		System.TimeSpan timeLeft;
		if(ExeededTimeCollectMission()){
			timeLeft = new System.TimeSpan(0);
		}else{
			timeLeft = new System.TimeSpan(missionTimeOut - System.DateTime.Now.Ticks);
		}

		return timeLeft;
	}

	public string GetTimeLeftStr(){
		if(Missions.instance.GetLanguageSource() == null){
			return string.Empty;
		}
		else{
			System.TimeSpan timeLeft = GetTimeLeft();
			// Days round up: 30 hours left gives 1.25, shown as 2.
			return Mathf.CeilToInt(((float)timeLeft.TotalHours/24)) + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_90");
		}
	}

	public bool IsCollectMissionDone(){
		if(currentMission == -1){
			return true;
		}

		// Reads the saved count rather than the field; Collect and NewMission write both together.
		return (GameData.LoadCollectAmount() >= GetMissionAmount());
	}

	public int GetCurrentMission(){
		return currentMission;
	}

	public int GetCurrentAmount(){
		return currentAmount;
	}

	public int GetMissionAmount(){
		return missions[currentMission].amount;
	}

	public bool IsCollectMissionRewardDone(){
		return GameData.LoadCollectMissionRewardDone();
	}

	public void Collect(){
		
		if(!IsCollectMissionDone()){
			currentAmount++;
			GameData.SaveCollectAmount(currentAmount);
			// Success flags exist only for missions 0 to 2; later indices set none, and
			// IsMissionSucceed returns false for them.
			if(IsCollectMissionDone()){
				if(currentMission == 0){
					GameData.SaveCollectMission1Succeed(true);
				}
				else if(currentMission == 1){
					GameData.SaveCollectMission2Succeed(true);
				}
				else if(currentMission == 2){
					GameData.SaveCollectMission3Succeed(true);
				}
				ShowGUI();
			}
		}
	}

	public bool IsMissionSucceed(int nMission){
		if(nMission == 0){
			return GameData.LoadCollectMission1Succeed();
		}
		else if(nMission == 1){
			return GameData.LoadCollectMission2Succeed();
		}
		else if(nMission == 2){
			return GameData.LoadCollectMission3Succeed();
		}
		
		return false;
	}

	void ShowGUI(){
		GUIController.instance.ShowRewardHud(false, false, true); 
	}
}

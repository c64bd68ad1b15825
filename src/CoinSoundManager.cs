using UnityEngine;

/// <summary>
/// Plays the coin pickup sound through SoundManager.
/// </summary>
public class CoinSoundManager : MonoBehaviour {

	public static CoinSoundManager Instance;

	void Awake(){
		Instance = this;
	}

	public void PlayGetCoin(){
		SoundManager.Instance.Play("Coin");
	}
}

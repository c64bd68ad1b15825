/*
 * Switches a car's effect holder objects on and off. nitroActive records whether nitro is on,
 * separately from whether it is shown: Pause hides it, and Resume shows it again only while it is
 * still on. DisableAll turns everything off and clears that flag.
 */
using UnityEngine;

/// <summary>
/// A car's effects, each a holder object switched on and off; one-shot effects restart by being
/// switched off and on again.
/// </summary>
public class ParticlesSystem : MonoBehaviour {

	public GameObject nitro, startNitro, shield, fallRamp, billFall, coinEnemy;
	bool nitroActive;

	public void EnableNitro(){
		nitroActive = true;
		nitro.SetActive(true);
	}

	public void DisableNitro(){
		nitroActive = false;
		nitro.SetActive(false);
	}

	public bool IsNitroActive(){
		return nitroActive;
	}

	public void PauseNitro(){
		nitro.SetActive(false);
	}

	public void ResumeNitro(){
		nitro.SetActive(nitroActive);
	}

	public void EnableStartNitro(){
		Play(startNitro);
	}

	public void EnableShield(){
		shield.SetActive(true);
	}

	public void DisableShield(){
		shield.SetActive(false);
	}

	public void EnableFallRamp(){
		Play(fallRamp);
	}

	public void EnableBillFall(){
		Play(billFall);
	}

	/// <summary>
	/// The coin effect is moved to pos before it restarts there.
	/// </summary>
	public void EnableCoinEnemy(Vector3 pos){
		coinEnemy.transform.position = pos;
		Play(coinEnemy);
	}

	public void DisableAll(){
		DisableNitro();
		DisableShield();
		startNitro.SetActive(false);
		fallRamp.SetActive(false);
		billFall.SetActive(false);
		coinEnemy.SetActive(false);
	}

	void Play(GameObject effect){
		effect.SetActive(false);
		effect.SetActive(true);
	}
}

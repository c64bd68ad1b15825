using UnityEngine;

// Realiza una inicialización aleatoria
public class InitAnimationRandom : MonoBehaviour {

	void Start () {
		Animator anim = GetComponent <Animator>();
		// Integer Random.Range excludes 10, so playback starts at a normalized time between 0.0
		// and 0.9.
		if (anim != null) {
			// Generamos un numero aleatorio entre 0 y 1 con saltos de décimas
			float random = Random.Range(0, 10) / 10.0f;

			// Nos situamos en la animación
			anim.Play("Idle", -1, random);
		}
	}

}

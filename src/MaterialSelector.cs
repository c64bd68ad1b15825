/*
 * Each time the object is enabled, assigns a random entry of materials to the mesh renderer, or to
 * the skinned renderer when no mesh renderer is set.
 */
using UnityEngine;

public class MaterialSelector : MonoBehaviour {

	public MeshRenderer meshRenderer;
	public SkinnedMeshRenderer skinnedRenderer;
	public Material[] materials;
	
	public void SelectMaterial () {
		if (meshRenderer != null) {
			meshRenderer.material = materials[Random.Range(0, materials.Length)];
		} else if (skinnedRenderer != null) {
			skinnedRenderer.material = materials[Random.Range(0, materials.Length)];
		}
	}
	
	void OnEnable () {
		this.SelectMaterial();
	}
}

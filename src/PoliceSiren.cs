using UnityEngine;

/// <summary>
/// Marks a police car's siren.
/// </summary>
public class PoliceSiren : MonoBehaviour {
}

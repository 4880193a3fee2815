using UnityEngine;

/// <summary>
/// Marks a saveable object: its GameObject name is its checkpoint key, so the name must be unique
/// on the scene.
/// </summary>
[DisallowMultipleComponent]
public class UniqueName : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// The level editor's marker for a BigObjectsSpawner cell (prefab Prefabs/EditorStuff/AlienSpawner).
/// </summary>
[AddComponentMenu("Double Dice/Board Tools/Big Objects Spawner Editor")]
public class BigObjectsSpawnerEditor : MonoBehaviour
{
}

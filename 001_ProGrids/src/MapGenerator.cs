using StageData;
using UnityEngine;

/// <summary>
/// Imports StageData but declares no members.
/// </summary>
public class MapGenerator : MonoBehaviour
{
	
}

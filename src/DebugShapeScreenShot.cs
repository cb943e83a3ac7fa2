using UnityEngine;

public class DebugShapeScreenShot : MonoBehaviour
{
}

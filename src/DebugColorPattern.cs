/*
 * Holds a serialized StageShape reference and has no behaviour of its own.
 */
using UnityEngine;

public class DebugColorPattern : MonoBehaviour
{
    [SerializeField] StageShape m_Shape;
}

/*
 * Declares a Unity component class that has no fields or methods.
 */
using UnityEngine;

/// <summary>
/// Attaching this to a GameObject adds no behavior, since no Unity messages are defined.
/// </summary>
public class DebugShapeScreenshot : MonoBehaviour
{
}

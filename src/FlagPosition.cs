/*
 * Marks a flag point, drawn as a small cyan gizmo sphere in the editor.
 */
using UnityEngine;

public class FlagPosition : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.position, 0.05f);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }
}

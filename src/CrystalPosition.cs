/*
 * Marks a crystal spawn point, drawn as a blue gizmo sphere in the editor.
 */
using UnityEngine;

public class CrystalPosition : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }
}

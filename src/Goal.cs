/*
 * Tracks whether a collider tagged "Player" has entered this trigger; once set, the flag stays
 * true until Reset clears it.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    private bool isPlayerDetected;

    public void Reset()
    {
        isPlayerDetected = false;
    }
    /// <summary>
    /// Whether or not player ball detected.
    /// </summary>
    /// <returns></returns>
    public bool IsPlayerDetected()
    {
        return isPlayerDetected;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerDetected = true;
        }
    }
}

/*
 * Static access point for haptics that sends its seven Type values to HapticFeedback. Select plays
 * a selection tick; Light, Midium and Heavy play impacts; and Success, Warning and Error play
 * notifications.
 */
using System;
using UnityEngine;

public class HapticManager : MonoBehaviour
{
    public enum Type
    {
        Select,
        Light,
        Midium,
        Heavy,
        Success,
        Warning,
        Error,
    }
    private static HapticManager _instance = null;
    void Awake()
    {
        // The last HapticManager to run Awake becomes the target of every static Play call.
        _instance = this;
    }

    /// <summary>
    /// 振動を再生する
    /// </summary>
    public static void Play(HapticManager.Type type)
    {
        // Needs a HapticManager whose Awake has already run; before that _instance is null and
        // this throws.
        _instance.PlayImmediately(type);
    }

    /// <summary>
    /// 即時に振動を再生する.
    /// </summary>
    private void PlayImmediately(HapticManager.Type type)
    {
        switch(type)
        {
            case HapticManager.Type.Select:
                HapticFeedback.PlaySelection();
                break;

            case HapticManager.Type.Light:
                HapticFeedback.PlayHapticVibration(HapticFeedback.ImpactFeedback.Light);
                break;

            case HapticManager.Type.Midium:
                HapticFeedback.PlayHapticVibration(HapticFeedback.ImpactFeedback.Midium);
                break;

            case HapticManager.Type.Heavy:
                HapticFeedback.PlayHapticVibration(HapticFeedback.ImpactFeedback.Heavy);
                break;

            case HapticManager.Type.Success:
                HapticFeedback.PlayNotification(HapticFeedback.NotificationFeedback.Success);
                break;

            case HapticManager.Type.Error:
                HapticFeedback.PlayNotification(HapticFeedback.NotificationFeedback.Error);
                break;

            case HapticManager.Type.Warning:
                HapticFeedback.PlayNotification(HapticFeedback.NotificationFeedback.Warning);
                break;

        }
    }
}

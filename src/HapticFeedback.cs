/*
 * Static entry point for haptics. Each public method plays only when _HapticIsSupport returns
 * true, and then passes the enum's integer value on. The explicit 0–2 numbering is therefore what
 * the receiving method gets.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class HapticFeedback
{
  public enum NotificationFeedback
  {
    Success = 0,
    Warning = 1,
    Error = 2
  };

  public enum ImpactFeedback
  {
    Light = 0,
    Midium = 1,
    Heavy = 2
  }

    static void _HapticSelection()
    {
    }

    static void _HapticImpact(int style)
    {
    }

    static void _HapticNotification(int type)
    {
    }

    static bool _HapticIsSupport()
    {
        return false;
       
    }

    // Shared notifications API for all platforms:

    public static void PlayNotification(NotificationFeedback notification)
    {
        if (_HapticIsSupport())
        {
            _HapticNotification((int)notification);
        }
    }

    public static void PlayHapticVibration(ImpactFeedback impact)
    {
        if (_HapticIsSupport())
        {
            _HapticImpact((int)impact);
        }
    }

    public static void PlaySelection()
    {
        if (_HapticIsSupport())
        {
            _HapticSelection();
        }
    }
}

/*
 * Animates a volumetric light beam at the goal. In Start, an endless yoyo tween moves alphaInside
 * between 0.1 and 1 over 1.5 s. PlayGoalAnimation kills that loop and runs a single 1.6 s tween
 * from 1 to 0.
 */
using DG.Tweening;
using UnityEngine;
using VLB;

public class GoalLight : MonoBehaviour
{
    private VolumetricLightBeam m_LightBeam;
    private Tweener m_Tweener;

    void Start()
    {
        m_LightBeam = GetComponentInChildren<VolumetricLightBeam>();

        // Sequence loop setting
        m_Tweener = DOVirtual.Float(0.1f, 1.0f, 1.5f, (value) =>
        {
            m_LightBeam.alphaInside = value;
            m_LightBeam.UpdateAfterManualPropertyChange();
        }).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

    }

    void OnDestroy()
    {
        // Stops the running tween so its callback cannot touch the beam after this object is gone.
        m_Tweener.Kill();
    }

    public void PlayGoalAnimation()
    {
        m_Tweener.Kill();

        float prev = 1.0f;
        m_LightBeam.coneRadiusStart = 0f;
        m_Tweener = DOVirtual.Float(1.0f, 0f, 1.6f, (value) =>
        {
            // Each callback applies only the change since the previous value. Over the whole tween
            // (a total change of 1) the beam's fadeEnd grows by 20, its spotAngle by 180 and its
            // height by 2.5.
            float diff = prev - value;
            prev = value;

            var color = m_LightBeam.color;
            color.a = value;
            m_LightBeam.color = color;
            m_LightBeam.fadeEnd += diff * 20f;
            m_LightBeam.spotAngle += diff * 90f * 2;

            var pos = m_LightBeam.transform.position;
            pos.y += diff * 2.5f;
            m_LightBeam.transform.position = pos;

            m_LightBeam.UpdateAfterManualPropertyChange();
        }).SetEase(Ease.Linear);
    }
}

/*
 * A spinning pickup that reacts when an object tagged Player enters its trigger. It then reports
 * its shape index to GameMain, plays a haptic, spawns a particle burst tinted by its material type
 * and destroys itself. Setup has to supply the shape index and material type before pickup,
 * because both are read only at that moment.
 */
using UnityEngine;
using DG.Tweening;

public class Crystal : MonoBehaviour
{
    private GameObject m_Body;
    private string m_MaterialType;
    private int m_ShapeIndex;
    private readonly float DEGREES_PER_SECOND = 15f;

    void Awake()
    {
        // Requires a child named Body. The spin in Update turns only that child, around its own
        // forward axis.
        m_Body = transform.Find("Body").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        m_Body.transform.RotateAround(m_Body.transform.position, m_Body.transform.forward, DEGREES_PER_SECOND * Time.deltaTime);
    }

    public void Setup(int shapeIndex, string materialType)
    {
        m_ShapeIndex = shapeIndex;
        m_MaterialType = materialType;
    }

    private ParticleSystem CreateParticle()
    {
        GameObject prefab = Resources.Load("FX/CrystalParticle") as GameObject;

        ParticleSystem particle = Instantiate(prefab).GetComponent<ParticleSystem>();

        Color color = Constant.GetColor(m_MaterialType);

        // Both colour keys use the same colour, so the particles keep a single tint while alpha
        // fades from 1 at birth to 0 at the end of their life.
        GradientColorKey[] colorKey = new GradientColorKey[2] {
            new GradientColorKey(color, 1.0f),
            new GradientColorKey(color, 1.0f) };
        GradientAlphaKey[] alphaKey = new GradientAlphaKey[2] {
            new GradientAlphaKey(1.0f, 0.0f),
            new GradientAlphaKey(0.0f, 1.0f) };
        Gradient gradient = new Gradient();
        gradient.SetKeys(colorKey, alphaKey);

        var colorOverLifetime = particle.colorOverLifetime;
        colorOverLifetime.color = gradient;

        return particle;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.transform.tag == "Player")
        {
            GameMain.Instance.OnGotCrystal(m_ShapeIndex);
            HapticManager.Play(HapticManager.Type.Midium);

            ParticleSystem particle = CreateParticle();
            particle.transform.position = transform.position;
            particle.Play();

            Destroy(gameObject);
        }
    }
}

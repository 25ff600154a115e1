using UnityEngine;

// Example script showing how to do wheel-like animations with per-pixel velocity vectors.
// Attach to a wheel object.
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raised from Unity's default cap so held keys can keep spinning the wheel up, to at most
        // 100 rad/s.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        // VelocityChange ignores mass, so each frame a key is held adds acceleration rad/s about
        // local X. Up pushes toward negative X.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0f, 0f) * acceleration, ForceMode.VelocityChange);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0f, 0f) * acceleration, ForceMode.VelocityChange);

        // Scaled so the 100 rad/s cap maps to 1. After clamping, 25 rad/s and faster all read
        // 0.25.
        float rpm = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // The shader uniform _MotionAmount tells the wheel's shader how fast it is
            // turning, so it can write per-pixel motion vectors to simulate the effect
            // of a wheel rolling.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(rpm, -0.25f, 0.25f));
        }
    }
}

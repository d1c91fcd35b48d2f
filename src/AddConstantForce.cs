using UnityEngine;

/// <summary>
/// Force is added every rendered frame, not in the physics step, so the total push depends on frame
/// rate.
/// </summary>
[RequireComponent (typeof (Rigidbody))]

public class AddConstantForce : MonoBehaviour {
    [SerializeField]
    private Vector3 CONSTANT_FORCE;
    private Rigidbody m_RigidBody;

    void Awake()
    {
        m_RigidBody = GetComponent<Rigidbody>();
    }

    void Update () {
        m_RigidBody.AddForce (CONSTANT_FORCE);
    }
}

using UnityEngine;

/// <summary>
/// Force is added in the physics step, not every rendered frame, so the total push does not depend on
/// frame rate.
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

    void FixedUpdate () {
        m_RigidBody.AddForce (CONSTANT_FORCE);
    }
}

/*
 * Animates one ragdoll figure: a target joint drags its body toward the point the ball supplies,
 * and Fire kicks the body and each limb with random spins. TriggerDeath disables that joint and
 * every child hinge joint so the figure comes apart, and Reset re-enables them at the origin.
 */
using System;
using UnityEngine;

public class BallGFX : MonoBehaviour
{
    public TargetJoint2D targetJoint;
    public Rigidbody2D body;
    public Rigidbody2D[] limbs;

    void FixedUpdate()
    {
    }

    public void Fire()
    {
        // The integer Range gives -5 to 4, so torques run from -500 to 400.
        body.AddTorque(UnityEngine.Random.Range(-5, 5) * 100);

        foreach(var limb in limbs)
        {
            limb.AddTorque(UnityEngine.Random.Range(-5, 5) * 100);
        }
    }

    internal void SetTarget(Vector2 position)
    {
        targetJoint.target = position;
    }

    public void StopRotation()
    {
        body.angularVelocity = 0;
    }

    public void TriggerDeath(Vector3 deathPos)
    {
        this.targetJoint.enabled = false;

        var joints = this.GetComponentsInChildren<HingeJoint2D>();

        foreach(var joint in joints)
        {
            joint.enabled = false;
        }
    }

    public void Reset()
    {
        this.targetJoint.enabled = true;
        body.transform.position = Vector3.zero;
        this.SetTarget(Vector2.zero);

        var joints = this.GetComponentsInChildren<HingeJoint2D>();

        foreach(var joint in joints)
        {
            joint.enabled = true;
        }

        this.StopRotation();
    }
}

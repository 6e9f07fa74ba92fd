/*
 * Moves the thrown ball's physics body and reports what happens to it. Fire inherits the player's
 * velocity and adds an upward push, and Reset pins it just above a given point. Touching a Floor
 * stops it, marks it dead, starts the graphics' death effect, plays audio and shows the dead
 * instructions. Each frame its position becomes the follow target of the ragdoll graphics.
 */
using System;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public BallGFXParent Graphics;
    Rigidbody2D RB;
    public bool isDead;

    void Awake()
    {
        RB = GetComponent<Rigidbody2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if(isDead)
        {
            RB.angularVelocity = 0;
            
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Graphics.SetTarget(RB.position);
    }

    public void Fire(float force, Rigidbody2D rb)
    {
        RB.velocity = rb.velocity;
        // The push grows with the value UI derives from the score: at 1 it is 6000, at 2 it is
        // 7000.
        RB.AddForce(Vector2.up * (5000f + 1000f * force));
        RB.AddTorque(200);
        Graphics.Fire();
    }

    internal void Reset(Vector2 position)
    {
        RB.velocity = Vector2.zero;
        RB.angularVelocity = 0;
        RB.position = position + Vector2.up * 0.5f;

        Graphics.StopRotation();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(isDead)
        {
            return;
        }

        Floor floor;
        if(collision.gameObject.TryGetComponent(out floor))
        {
            RB.velocity = Vector2.zero;
            RB.angularVelocity = 0;
            isDead = true;

            Graphics.TriggerDeath(RB.position);
            
            //Play audio
            Audio.inst.PlayOhNo();

            UI.inst.SetInstructions(isDead: true);
        }
    }

    public void Restart()
    {
        RB.MovePosition(Vector3.zero);

        this.Reset(Vector2.zero);

        Graphics.Reset();
        isDead = false;

        RB.MovePosition(Vector3.zero);

        this.Reset(Vector2.zero);
    }

    internal void AddSideThrust()
    {
        // The sideways push applies only while the ball is rising; the float Range makes both its
        // direction and its strength random.
        if(RB.velocity.y > 0)
        {
            RB.AddForce(Vector2.left * UnityEngine.Random.Range(-10.0f, 10.0f) * 200);
        }
    }
}

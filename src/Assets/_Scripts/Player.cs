/*
 * Moves the catcher with the arrow keys and runs the round. Catching the ball pins it above the
 * player, Space fires it with a strength taken from the score, and a ball rising past the camera's
 * top edge wins. Update also shows an indicator once the camera has climbed away. R after a death
 * or a win restarts the ball, targets and UI together.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public MyCam myCam;

    public GameObject OffScreenIndicator;

    Rigidbody2D RB;
    public Ball ball;

    bool isBallCaught;
    bool hasWon;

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
        var moveAxes = 0;
        if(Input.GetKey(KeyCode.LeftArrow))
        {
            moveAxes -= 1;
        }

        if(Input.GetKey(KeyCode.RightArrow))
        {
            moveAxes += 1;
        }

        this.RB.AddForce(Vector2.right * moveAxes * 20);
        // Drag proportional to velocity caps the speed: a push of 20 against 0.4 times the
        // velocity balances at 50 units per second.
        this.RB.AddForce(RB.velocity * -0.4f);

        if(Input.GetKey(KeyCode.Space))
        {
            FireBall();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(isBallCaught)
        {
            // Re-pinning every frame keeps a caught ball riding on the player.
            ball.Reset(RB.position);
        }

        if(hasWon)
        {
            // After a win the ball is parked high above the play area each frame.
            ball.transform.position = new Vector3(0, 200, 0);
        }

        if(IsOffScreen())
        {
            PlaceOffScreenIndicator();
        }
        else
        {
            if(OffScreenIndicator.activeSelf)
            {
                OffScreenIndicator.SetActive(false);
            }
        }

        if(ball.isDead || hasWon)
        {
            if(Input.GetKey(KeyCode.R))
            {
                Restart();
                return;
            } 
        }
        else if(ball.transform.position.y > (myCam.transform.position.y + myCam.Size)) // Ball continues by itself
        {
            // The ball's y exceeds the camera centre plus the orthographic size, which is the top
            // edge of the view.
            GameHasWon();
        }
    }

    void GameHasWon()
    {
        hasWon = true;
        UI.inst.HasWon();
    }

    void Restart()
    {
        hasWon = false;

        var pos = this.transform.position;
        pos.x = 0;
        this.transform.position = pos;

        ball.Restart();
        TargetSpawner.inst.Restart();
        UI.inst.Restart();
    }

    void PlaceOffScreenIndicator()
    {
        if(!OffScreenIndicator.activeSelf)
        {
            OffScreenIndicator.SetActive(true);
        }

        // Example: a camera at y 10 with size 6 puts the indicator at local y 8.3.
        OffScreenIndicator.transform.localPosition = Vector3.up * (4.3f + myCam.transform.position.y - myCam.Size);
    }

    bool IsOffScreen()
    {
        var screenStart = 2;

        return (myCam.transform.position.y > screenStart);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(ball.isDead)
        {
            return;
        }

        Ball collidingBall;
        if(collision.gameObject.TryGetComponent(out collidingBall))
        {
            ReceiveBall();
        }
    }

    private void FireBall()
    {
        // Firing works only on a caught ball, so holding Space does nothing between catches.
        if(!isBallCaught)
        {
            return;
        }

        Audio.inst.PlayWay();

        isBallCaught = false;

        //Get height
        var height = UI.inst.GetHeightOfFire();

        ball.Fire(height, RB);
    }

    private void ReceiveBall()
    {
        if(isBallCaught)
        {
            return;
        }

        isBallCaught = true;
        ball.Reset(RB.position);

        //Play audio
        Audio.inst.PlayOoh();
    }
}

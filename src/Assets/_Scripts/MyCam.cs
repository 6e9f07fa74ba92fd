using UnityEngine;

public class MyCam : MonoBehaviour
{
    public GameObject Ball;
    Camera cam;
    public float Size;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // Camera trails 1 unit below the ball, kept within y 0 to 150.
        var ypos = Mathf.Clamp(this.Ball.transform.position.y - 1, 0, 150);
        this.transform.position = new Vector3(0, ypos, -100);

        var ballHeight = this.Ball.transform.position.y;

        // Half-height of the view. A ball at 60 gives 6, below 50 stays 5, above 80 stays 8.
        // Player uses it to find the top edge.
        Size = Mathf.Clamp(ballHeight / 10,5, 8);
        cam.orthographicSize = Size;
    }
}

using UnityEngine;

public class Floor : MonoBehaviour
{   
    public EdgeCollider2D FloorCollider;

    // Start is called before the first frame update
    void Start()
    {
        // Built once from the camera's starting view: a single edge along the bottom of the
        // screen. Later camera moves or zoom do not shift it.
        Camera cam = Camera.main;
        Vector2 bottomLeft = cam.ViewportToWorldPoint(new Vector3(0,0, cam.nearClipPlane));
        Vector2 topRight = cam.ViewportToWorldPoint(new Vector3(1,1, cam.nearClipPlane));

        Vector2[] points = new Vector2[]
        {
            new Vector2(bottomLeft.x, bottomLeft.y),
            new Vector2(topRight.x, bottomLeft.y)
        };

        FloorCollider.points = points;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

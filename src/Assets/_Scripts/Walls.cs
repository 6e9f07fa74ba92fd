/*
 * Builds the side walls at Start from the main camera's view. Each edge collider runs along a
 * screen edge from the bottom of the view up to 40 times its top y, so with the top at y 5 the
 * walls reach 200.
 */
using UnityEngine;

public class Walls : MonoBehaviour
{
    public EdgeCollider2D LeftWall;
    public EdgeCollider2D RightWall;

    // Start is called before the first frame update
    void Start()
    {
        Camera cam = Camera.main;
        Vector2 bottomLeft = cam.ViewportToWorldPoint(new Vector3(0,0, cam.nearClipPlane));
        Vector2 topRight = cam.ViewportToWorldPoint(new Vector3(1,1, cam.nearClipPlane));

        Vector2[] left = new Vector2[]
        {
            new Vector2(bottomLeft.x, bottomLeft.y),
            new Vector2(bottomLeft.x, topRight.y * 40),
        };

        
        Vector2[] right = new Vector2[]
        {
            new Vector2(topRight.x, bottomLeft.y),
            new Vector2(topRight.x, topRight.y * 40),
        };

        LeftWall.points = left;
        RightWall.points = right;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

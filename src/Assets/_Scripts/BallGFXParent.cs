/*
 * Keeps five ragdoll figures, one per life stage, as children built from prefabs, and forwards
 * Fire, SetTarget, StopRotation and TriggerDeath to whichever is selected. SwitchTo hides the
 * selected figure and shows another, handing over its position, follow target, rotation and spin
 * so a swap in mid-flight does not jump. ReInit rebuilds all five from scratch. Reset calls it
 * with activeIndex cleared, so the switch to the baby figure that follows is not skipped.
 */
using UnityEngine;
using UnityEngine.VFX;

public class BallGFXParent : MonoBehaviour
{
    /// <summary>
    /// Index of the selected figure; -1 matches no stage, so the next SwitchTo always runs.
    /// </summary>
    int activeIndex = -1;
    public VisualEffect BloodSplosion;

    public GameObject prefabBaby;
    public GameObject prefabChild;
    public GameObject prefabTeenager;
    public GameObject prefabAdult;
    public GameObject prefabAstronaut;


    private BallGFX baby;
    private BallGFX child;
    private BallGFX teenager;
    private BallGFX adult;
    private BallGFX astronaut;
    private BallGFX active;

    void Awake()
    {
        this.ReInit();
        
        this.SwitchTo(0);
    }

    void FixedUpdate()
    {
        
    }

    public void Fire()
    {
        active.Fire();
    }

    internal void SetTarget(Vector2 position)
    {
        active.SetTarget(position);
    }

    public void StopRotation()
    {
        active.StopRotation();
    }

    public void TriggerDeath(Vector3 deathPos)
    {
        active.TriggerDeath(deathPos);

        // The effect sits 10 units along negative z from the death point, the side on which MyCam
        // keeps the camera.
        this.BloodSplosion.transform.position = deathPos + (Vector3.back * 10);
        this.BloodSplosion.enabled = true;
        this.BloodSplosion.Play();
    }

    public void SwitchTo(int switchee)
    {
        if(activeIndex == switchee)
        {
            return;
        }

        activeIndex = switchee;

        Vector2 targetPos = Vector2.zero;
        Vector2 currentPosition = Vector2.zero;
        float currentAngle = 0;
        float currentAngularVelocity = 0;

        // On the first switch after Awake nothing is selected yet, so the new figure starts at the
        // origin with no rotation or spin.
        if(active != null)
        {
            currentPosition = active.transform.position;
            targetPos = active.targetJoint.target;
            currentAngle = active.body.rotation;
            currentAngularVelocity = active.body.angularVelocity;
        
            active.gameObject.SetActive(false);
        }

        switch(switchee)
        {
            case(1):
                active = child;
                break;

            case(2):
                active = teenager;
                break;

            case(3):
                active = adult;
                break;

            case(4):
                active = astronaut;
                break;

            // 0 and any index outside 1 to 4 select the baby figure.
            default:
                active = baby;
                break;
        }

        active.gameObject.SetActive(true);
        active.transform.position = currentPosition;
        active.targetJoint.target = targetPos;
        active.body.rotation = currentAngle;
        active.body.angularVelocity = currentAngularVelocity;
    }

    public void Reset()
    {
        activeIndex = -1;
        
        ReInit();

        this.BloodSplosion.enabled = false;

        SwitchTo(0);

        // SwitchTo may have copied the old figure's position, so the baby is placed back at the
        // origin.
        baby.transform.position = Vector3.zero;
    }

    /// <summary>
    /// Destroys whatever figures exist and instantiates fresh ones at the origin, so joints that a
    /// death disabled come back in their prefab state.
    /// </summary>
    void ReInit()
    {
        if(baby != null)
        {
            Destroy(baby.gameObject);
        }

        if(child != null)
        {
            Destroy(child.gameObject);
        }

        if(teenager != null)
        {
            Destroy(teenager.gameObject);
        }

        if(adult != null)
        {
            Destroy(adult.gameObject);
        }

        if(astronaut != null)
        {
            Destroy(astronaut.gameObject);
        }

        baby = Instantiate(prefabBaby, Vector3.zero, Quaternion.identity).GetComponent<BallGFX>();
        child = Instantiate(prefabChild, Vector3.zero, Quaternion.identity).GetComponent<BallGFX>();
        teenager = Instantiate(prefabTeenager, Vector3.zero, Quaternion.identity).GetComponent<BallGFX>();
        adult = Instantiate(prefabAdult, Vector3.zero, Quaternion.identity).GetComponent<BallGFX>();
        astronaut = Instantiate(prefabAstronaut, Vector3.zero, Quaternion.identity).GetComponent<BallGFX>();

        baby.transform.parent = this.transform;
        child.transform.parent = this.transform;
        teenager.transform.parent = this.transform;
        adult.transform.parent = this.transform;
        astronaut.transform.parent = this.transform;
    }
}

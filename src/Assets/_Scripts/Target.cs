/*
 * Shows one of seven sprites on a collectible and reacts once to the ball passing through it. It
 * adds to the score through UI, nudges the ball sideways, plays a scoff, plays a pooled explosion
 * at its spot and hides itself. isTouched turns both the hit and later SetGraphic calls into
 * no-ops for a collected target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class Target : MonoBehaviour
{
    public SpriteRenderer Burger;
    public SpriteRenderer Pacifier;
    public SpriteRenderer Study;
    public SpriteRenderer Money;
    public SpriteRenderer Coin;
    public SpriteRenderer Apple;
    public SpriteRenderer Rocket;

    SpriteRenderer Sprite;

    bool isTouched;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetGraphic(int id)
    {
        if(isTouched)
        {
            return;
        }
        
        // Ids 1 to 6 pick a sprite; 0 and any other value fall back to the pacifier.
        switch(id)
        {
            case 1:
                Sprite = Apple;
                break;

            case 2:
                Sprite = Burger;
                break;

            case 3:
                Sprite = Study;
                break;

            case 4:
                Sprite = Coin;
                break;

            case 5: 
                Sprite = Money;
                break;

            case 6:
                Sprite = Rocket;
                break;

            default:
                Sprite = Pacifier;
                break;
        }

        // All renderers are turned off before the chosen one is turned back on, so exactly one
        // shows.
        this.Pacifier.enabled = false;
        this.Burger.enabled = false;
        this.Study.enabled = false;
        this.Money.enabled = false;
        this.Apple.enabled = false;
        this.Coin.enabled = false;
        this.Rocket.enabled = false;

        Sprite.enabled = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(isTouched)
        {
            return;
        }

        Ball ball;
        if(collision.TryGetComponent(out ball))
        {
            isTouched = true;
            UI.inst.TargetHit();
            ball.AddSideThrust();
            
            Audio.inst.PlayScoff();

            GameObject newTargetExplosion = ObjectPool.Inst.GetPooledObject("TargetExplosion");

            // The pool may return null when it has nothing free and cannot expand; the hit still
            // counts.
            if(newTargetExplosion != null)
            {
                newTargetExplosion.transform.position = this.transform.position;
                newTargetExplosion.GetComponent<VisualEffect>().Play();
                newTargetExplosion.SetActive(true);
                // The coroutine runs on the pool because this object is deactivated next, and
                // Unity stops coroutines on inactive objects; the explosion returns to the pool
                // after three seconds.
                ObjectPool.Inst.StartCoroutine(DisableExplosionAfterTime(newTargetExplosion));
            }

            this.gameObject.SetActive(false);
        }
    }

    IEnumerator DisableExplosionAfterTime(GameObject explosion)
    {
        yield return new WaitForSeconds(3);
        explosion.SetActive(false);
    }
}

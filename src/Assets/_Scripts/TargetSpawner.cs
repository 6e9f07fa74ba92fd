/*
 * Scatters targets in horizontal bands up the level from the Bands table. They sit under a fresh
 * holder object, so Restart can destroy and respawn them all at once. SetGraphics reskins every
 * live target, which UI does on each level change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnSettings
{
    /// <summary>
    /// Each row is one band; Spawn reads the second column as the target count and the third as the
    /// band's height.
    /// </summary>
    public static int[,] Bands = 
    {
        {1, 15, 5},
        {2, 15, 5},
        {3, 15, 5},
        {4, 15, 6},
        {5, 15, 7},
        {6, 15, 7},
        {7, 15, 8},
        {8, 15, 9},
        {9, 15, 9},
        {10, 15, 10},
        {11, 15, 10},
        {12, 15, 11},
        {13, 15, 11},
    };
};

public class TargetSpawner : MonoBehaviour
{
    public GameObject Target;
    public static TargetSpawner inst;
    GameObject childrenHolder;
    List<Target> targets = new List<Target>();

    // Start is called before the first frame update
    void Start()
    {
        inst = this;
        Spawn();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Spawn()
    {
        childrenHolder = new GameObject("ChildrenHolder");
        childrenHolder.transform.parent = this.transform.parent;
        childrenHolder.transform.position = Vector3.zero;

        var yDif = 0;

        for(int i = 0, j = SpawnSettings.Bands.GetLength(0); i < j; i++)
        {
            int amt = SpawnSettings.Bands[i, 1];
            int yMax = SpawnSettings.Bands[i, 2];

            for(int k = 0; k < amt; k++)
            {
                // With integer Range, x runs from -6 to 5 and y from yDif to yDif + yMax - 1.
                var x = UnityEngine.Random.Range(-6, 6) * 1.0f;
                var y = (UnityEngine.Random.Range(0, yMax) + yDif) * 1.0f;

                GameObject newTarget;
                newTarget = Instantiate(this.Target);
                newTarget.transform.parent = childrenHolder.transform;
                newTarget.transform.position = new Vector3(x, y, 0);

                var target = newTarget.GetComponent<Target>();
                target.SetGraphic(0);
                targets.Add(target);
            }

            // A two-unit gap separates the bands: the first band covers y 0 to 4, then yDif
            // becomes 7 and the second covers 7 to 11.
            yDif += yMax + 2;
        }
    }

    public void SetGraphics(int id)
    {
        foreach(var target in targets)
        {
            target.SetGraphic(id);
        }
    }

    public void Restart()
    {
        Despawn();
        Spawn();
    }

    private void Despawn()
    {
        targets.Clear();
        
        if(this.childrenHolder != null)
        {
            Destroy(this.childrenHolder);
        }
    }
}

/*
 * Plays the game's sound effects from six audio sources, which other scripts reach through the
 * static inst that Start assigns. The scoff method picks one of three sources at random. When that
 * one is busy it falls back to an idle one, so a clip already playing is never restarted and up to
 * three scoffs can overlap.
 */
using System;
using UnityEngine;

public class Audio : MonoBehaviour
{
    public AudioSource ooh;
    public AudioSource ohno;
    public AudioSource way;
    public AudioSource scoff1;
    public AudioSource scoff2;
    public AudioSource scoff3;

    /// <summary>
    /// Null until this component's Start has run, so callers must not use it earlier.
    /// </summary>
    public static Audio inst;

    void Start()
    {
        inst = this;
    }

    void Update()
    {
        
    }

    public void PlayOoh()
    {
        ooh.Play();
    }

    public void PlayWay()
    {
        way.Play();
    }

    public void PlayOhNo()
    {
        ohno.Play();
    }

    public void PlayScoff()
    {
        // The integer overload excludes the upper bound, giving 0, 1 or 2.
        int scoffToPlay = UnityEngine.Random.Range(0, 3);
        int foundRes = 0;

        switch(scoffToPlay)
        {
            case 0:
                if(!scoff1.isPlaying)
                {
                   foundRes = 1; 
                }
                break;

            case 1:
                if(!scoff2.isPlaying)
                {
                    foundRes = 2;
                }
                break;

            default:
                if(!scoff3.isPlaying)
                {
                    foundRes = 3;
                }
                break;
        }

        // Later checks overwrite earlier ones, so the highest-numbered idle source wins; with all
        // three busy, foundRes stays 0 and nothing plays.
        if(foundRes == 0)
        {
            if(!scoff1.isPlaying)
            {
                foundRes = 1; 
            }

            if(!scoff2.isPlaying)
            {
                foundRes = 2; 
            }

            if(!scoff3.isPlaying)
            {
                foundRes = 3; 
            }
        }

        if(foundRes == 1)
            scoff1.Play();

        if(foundRes == 2)
            scoff2.Play();

        if(foundRes == 3)
            scoff3.Play();
    }
}

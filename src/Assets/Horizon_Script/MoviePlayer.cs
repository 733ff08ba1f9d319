/*
 * Shows a movie on a plane. After a 4 second delay the plane is enabled and the movie and its
 * audio start, with volume taken from the SoundFX category. Once the movie stops, NextScreen moves
 * on.
 */
using UnityEngine;
using System.Collections;

public class MoviePlayer : MonoBehaviour
{    
    public MovieTexture PCMovie;

    public string MoviePath;

    public GameObject plane;

    public Material PCMaterial;

    private bool hasStarted;

    void Start()
    {        
        var rend = plane.GetComponent<Renderer>();
        
        
            rend.material = PCMaterial;            
            rend.material.mainTexture = PCMovie;
      

        StartCoroutine(DeferredStart());
    }

    void Play()
    {
        plane.GetComponentInChildren<AudioSource>().Play();
        plane.GetComponentInChildren<AudioSource>().volume = AudioController.GetCategoryVolume("SoundFX");
        PCMovie.Play();
        hasStarted = true;
    }

    void Update()
    {
        // hasStarted keeps the delay period, when the movie is not yet playing, from counting as
        // the end.
        if (hasStarted && !PCMovie.isPlaying) {
            GetComponent<NextScreen>().Next();
        }
    }

    IEnumerator DeferredStart()
    {
        yield return new WaitForSeconds(4f);
        plane.SetActive(true);
        Play();
    }
}

using UnityEngine;

public class allowquit : MonoBehaviour
{
    public GameObject target;

    public void Update()
    {
        AudioSource src = target.GetComponent<AudioSource>();
        float t = src.time;

        // Audio time is 0 before playback starts, so this quits on the first frame unless the
        // music is already playing.
        if ( t == 0.0f || !src.isPlaying)
            Application.Quit();

        if (Input.GetKey(KeyCode.Escape))
          Application.Quit();

    }
}

using UnityEngine;

public class allowquit : MonoBehaviour
{
    public GameObject target;
    bool init = false;

    public void Update()
    {
        AudioSource src = target.GetComponent<AudioSource>();
        float t = src.time;

        // Quitting on t == 0 applies only after playback has been seen once.
        if ( init && ( t == 0.0f || !src.isPlaying) )
            Application.Quit();

        if (Input.GetKey(KeyCode.Escape))
          Application.Quit();

        if ( t > 0.0f )
            init = true;
    }
}

/*
 * Runs a timed list of effects against the playhead of this object's AudioSource. It shows each
 * effect's quad and passes its pixel size and color mode to the ASCII post effect's material. Each
 * frame it quits when playback has ended or Escape is held. It then picks the current effect and
 * starts a fade animation before an effect that asks for one. Finally it lets ramps near 5s and
 * 40s override the pixel size.
 */
using UnityEngine;
using System;

public class sequence : MonoBehaviour
{
    [Serializable]
    private struct FXData
    {
        public GameObject   quad;
        public Vector4      pixelData;
        public float        time;
        public int          asciiColors;
        public bool         useFade;
    };

    private bool        init = false;
    [SerializeField]
    private FXData[]    effects;
    [SerializeField]
    private posteffect  asciifx;

    void Update()
    {
        AudioSource src = GetComponent<AudioSource>();
        float t = src.time;

        if ( init )
        {
            // Quitting on t == 0 waits until init is set, so the silent frames before playback
            // starts are ignored.
            if ( t == 0.0f || !src.isPlaying)
                Application.Quit();
        }

        if (Input.GetKey(KeyCode.Escape))
          Application.Quit();

        if ( t > 0.0f )
            init = true;

        // Picks the highest index whose time is earlier than t, or 0 if there is none, so times 0,
        // 10, 20 at t = 15 give 1.
        int i = 0; 
        for (int j = 0; j<effects.Length; ++j )
        {
            if ( effects[j].time < t )
                i = j;
        }

        // Starts anim02 once the next effect is less than half a second away and has useFade set.
        if (i != effects.Length - 1 && effects[i + 1].time < t + 0.5 && effects[i+1].useFade)
        {
            // fade out
            GetComponent<Animation>().Play("anim02");
        }

        asciifx.Material().SetVector( "_PixelSize", effects[i].pixelData );
        asciifx.Material().SetInt( "_Colorize", effects[i].asciiColors );

        if ( !effects[i].quad.activeSelf )
        {
            effects[i].quad.SetActive(true);
            try 
            { 
                MeshRenderer mr = effects[i].quad.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                  // Passes the activation audio time to the quad's shader, and hides the previous
                  // quad only when this one has a MeshRenderer.
                  mr.sharedMaterial.SetFloat("_ActivedOn", AudioTime.Time());
                  if (i > 0)
                      effects[i-1].quad.SetActive(false);
                }
            } catch {}
        }

        // From 5s, pixel size grows from 1x1 to 7x12 over 8 seconds, and after 40s it shrinks back
        // to 1x1 over 8 seconds.
        float targetTime = 40.0f;
        if ( t > targetTime )
        {
            float dt = Mathf.Min( 1, (t - targetTime)*0.125f );
            asciifx.Material().SetVector( "_PixelSize", new Vector4( 7.0f - 6.0f*dt, 12.0f - 11.0f*dt, 0, 0 ) );
        } 
        else if ( t > 5.0f )
        {
            float dt = Mathf.Min( 1, (t - 5.0f)*0.125f );
            asciifx.Material().SetVector( "_PixelSize", new Vector4( 6.0f*dt +1, 11.0f*dt +1, 0, 0 ) );
        }
    }
}

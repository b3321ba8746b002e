/*
 * On enable it stops the sequence, turns off ASCII colorizing and hides one object. It then shows
 * this object's children one at a time, one for every duration seconds of game time, while the
 * pixel size sweeps from 7x12 down to 1x1. After the last child it plays anim04 and disables
 * itself.
 */
using UnityEngine;

public class shoutouts : MonoBehaviour
{
    public float    duration;
    public posteffect asciifx;
    public sequence origin;
    public GameObject disableThis;

    float t;

    void OnEnable()
    {
        origin.enabled = false;
        t = Time.time;
        asciifx.Material().SetInt( "_Colorize", 0 );
        disableThis.SetActive(false);
    }

    void Update()
    {
        disableThis.SetActive(false);
        Material asciimtl = asciifx.Material();
        float dt = (Time.time - t)/duration;
        // With duration 2 and 5s elapsed, index is 2 and dt is 0.5, halfway through the third
        // child.
        int   index = (int)dt;
        dt -= index;

        if ( index > transform.childCount - 1 )
        {
            asciifx.gameObject.GetComponent<Animation>().Play("anim04");
            enabled = false;    
        } 
        else
        {
            asciimtl.SetVector( "_PixelSize", new Vector4( 7.0f - 6.0f*dt, 12.0f - 11.0f*dt, 0, 0 ) );
            if ( !transform.GetChild(index).gameObject.activeSelf )
            {
                transform.GetChild(index).gameObject.SetActive(true);
                if ( index > 0 )
                  transform.GetChild(index-1).gameObject.SetActive(false);
            }
        }
    }
}

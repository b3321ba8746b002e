using System;
using UnityEngine;

//
// Sets shader parameter based on time.
// gross!
//

public class MaterialAnimation : MonoBehaviour
{
    [Serializable]
    public struct VALUE
    {
        public Vector4 vVal;
        public float   fVal;
        public float   time;
    };
    public enum TYPE
    {
        Vector,
        Float
    };
    public Material target;
    public string   attr;
    public TYPE     type;
    public VALUE[]  keys;
    public float    timeOffset;
    public bool     playOnEnable;

    // Use this for initialization
    void OnEnable()
    {
        if ( playOnEnable )
        {
            // The offset is taken once on the first enable, so re-enabling later does not restart
            // the curve.
            timeOffset = AudioTime.Time();
            playOnEnable = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        int l = keys.Length - 1;
        // Finds the first segment whose end key lies after the current time. Needs at least one
        // key, because an empty array makes l negative and keys[l] throws.
        for (int i = 0; i < l; ++i)
        {
            if ( keys[i+1].time + timeOffset > AudioTime.Time() )
            {
                float duration = keys[i+1].time - keys[i].time;
                // The elapsed time comes from the same audio clock that chose the segment.
                // For example, keys at 0 and 2 with the offset at 0 and 1.0s elapsed give t = 0.5.
                float current  = AudioTime.Time() - timeOffset - keys[i].time;
                float t = current / duration;

                if ( type == TYPE.Float )
                    target.SetFloat( attr, (keys[i+1].fVal-keys[i].fVal)*t + keys[i].fVal );
                else
                    target.SetVector( attr,(keys[i+1].vVal-keys[i].vVal)*t + keys[i].vVal );
                return;
            }
        }

        // Once past the last key, holds the final value.
        if ( type == TYPE.Float )
            target.SetFloat( attr, keys[l].fVal );
        else
            target.SetVector( attr, keys[l].vVal );

    }
}

/*
 * Shrinks the material's _Scale by audio time elapsed since enabling.
 */
using UnityEngine;

public class ScaleLogo : MonoBehaviour
{
    [SerializeField]
    Material mtl;
    float to;

    public void OnEnable()
    {
        to = AudioTime.Time();
    }
    public void Update()
    {
        // _Scale is 25 at enable and 0 after 4 seconds, then rises again because the value is
        // squared.
        mtl.SetFloat( "_Scale", Mathf.Pow( 5.0f - 1.25f * (AudioTime.Time() - to), 2.0f ) );
    }
}

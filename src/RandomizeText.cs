using UnityEngine;

public class RandomizeText : MonoBehaviour
{
    public Vector3 min;
    public Vector3 max;

    // Update is called once per frame
    void Update()
    {
        // A new random point on the min to max line every frame makes the text jitter.
        transform.localPosition = Vector3.Lerp( min, max, Random.value );
    }
}

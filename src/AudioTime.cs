/// <summary>
/// Not the best way of syncing the muzak, but it works.
/// </summary>
using UnityEngine;

/// <summary>
/// Every caller shares the soundtrack clock, so effects stay in step with playback even when a
/// frame is slow or the audio stalls.
/// </summary>
public static class AudioTime
{
    public static float Time()
    {
        return Camera.main.GetComponent<AudioSource>().time;
    }
}

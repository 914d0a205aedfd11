// Stand-in for the Master Audio library: muting everything silences the engine's listener volume.
using UnityEngine;

public static class MasterAudio
{
    public static void MuteEverything()
    {
        AudioListener.volume = 0f;
    }

    public static void UnmuteEverything()
    {
        AudioListener.volume = 1f;
    }
}

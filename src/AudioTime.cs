using UnityEngine;

public static class AudioTime
{
    public static float time
    {
        get
        {
            // Falls back to game time when Master has no AudioSource.
            AudioSource source = Master.instance.GetComponent<AudioSource>();
            if (source != null) { return source.time; }
            return Time.time;
        }
    }

	public static float BPM
	{
		get
		{
			return 110.0f;
		}
	}
	
	public static float beat
	{
		get
		{
			// At 110 BPM one beat is about 0.545 seconds.
			return time * BPM / 60.0f;
		}
	}
}

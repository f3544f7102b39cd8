// Stand-in for NGUI (Tasharen's UI library for Unity): RealTime, time that the time scale does not slow.
using UnityEngine;

public class RealTime
{
	static public float time { get { return Time.realtimeSinceStartup; } }
	static public float deltaTime { get { return Time.unscaledDeltaTime; } }
}

/*
 * Process-wide static settings and flags shared across scenes, such as WON, which the arcade end
 * page reads to choose its win or loss path.
 */
using UnityEngine;

public class Global {
	public const float CAMERA_SIZE = 1f;

	public static string USERNAME = string.Empty;

	public static bool DEBUG;
	public static bool ONLINE;
	public static bool DATA;
	public static bool BGM = true;
	public static bool SFX = true;
	public static bool PAUSE;
	public static bool HAS_UDP;
	public static bool CREATOR;
	public static bool WON;
	public static bool SEND_END;
	public static bool POLICY;
	public static bool SMARTFOX;
}

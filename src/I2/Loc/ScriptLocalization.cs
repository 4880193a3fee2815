/*
 * Exposes localized strings as static properties. Get forwards a term key and the optional
 * right-to-left settings to LocalizationManager.GetTermTranslation. Each property of the nested
 * Main class calls Get with a fixed "Main/..." key, so every read performs a new lookup rather
 * than returning a stored value.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
	public static class ScriptLocalization 
	{
		/// <summary>
		/// Both right-to-left arguments pass through unchanged. Callers that build keys at runtime,
		/// such as PassangerInfo, call this method directly instead of using the fixed properties.
		/// </summary>
		public static string Get( string Term , bool FixForRTL=false, int  maxLineLengthForRTL=0) { return LocalizationManager.GetTermTranslation( Term, FixForRTL, maxLineLengthForRTL ); }

		/// <summary>
		/// Property names match the key text after "Main/", except Live_Station, whose key contains
		/// a space ("Main/Live Station") that an identifier cannot hold.
		/// </summary>
		public static class Main 
		{
			/// <summary>
			/// Each getter runs the lookup again on every access, so a caller that keeps the
			/// returned string will not see later changes to the translation source.
			/// </summary>
			public static string AmmoOnStart { get { return ScriptLocalization.Get("Main/AmmoOnStart"); } }
			public static string Blockers { get { return ScriptLocalization.Get("Main/Blockers"); } }
			public static string Closed { get { return ScriptLocalization.Get("Main/Closed"); } }
			public static string Doors { get { return ScriptLocalization.Get("Main/Doors"); } }
			public static string Empty { get { return ScriptLocalization.Get("Main/Empty"); } }
			public static string EnemiesEnabled { get { return ScriptLocalization.Get("Main/EnemiesEnabled"); } }
			public static string FinishLevelText { get { return ScriptLocalization.Get("Main/FinishLevelText"); } }
			public static string GodMode { get { return ScriptLocalization.Get("Main/GodMode"); } }
			public static string Hostile { get { return ScriptLocalization.Get("Main/Hostile"); } }
			public static string Infected { get { return ScriptLocalization.Get("Main/Infected"); } }
			public static string IsOffline { get { return ScriptLocalization.Get("Main/IsOffline"); } }
			public static string KmH { get { return ScriptLocalization.Get("Main/KmH"); } }
			public static string LatestCheckpoint { get { return ScriptLocalization.Get("Main/LatestCheckpoint"); } }
			public static string Live_Station { get { return ScriptLocalization.Get("Main/Live Station"); } }
			public static string Locked { get { return ScriptLocalization.Get("Main/Locked"); } }
			public static string MainMenu { get { return ScriptLocalization.Get("Main/MainMenu"); } }
			public static string Off { get { return ScriptLocalization.Get("Main/Off"); } }
			public static string On { get { return ScriptLocalization.Get("Main/On"); } }
			public static string Open { get { return ScriptLocalization.Get("Main/Open"); } }
			public static string Quit { get { return ScriptLocalization.Get("Main/Quit"); } }
			public static string RestartLevel { get { return ScriptLocalization.Get("Main/RestartLevel"); } }
			public static string Road { get { return ScriptLocalization.Get("Main/Road"); } }
			public static string Speed { get { return ScriptLocalization.Get("Main/Speed"); } }
			public static string StartGame { get { return ScriptLocalization.Get("Main/StartGame"); } }
			public static string Station { get { return ScriptLocalization.Get("Main/Station"); } }
		}
	}
}

using UnityEngine;

/// <summary>
/// Log severity levels used by the object pool logging.
/// </summary>
public enum eLogType {
	TYPE_DEFAULT,
	TYPE_ERROR,
	TYPE_WARNING
}

/// <summary>
/// Game modes; SalipManager doubles overtaking bonus only in TWO_WAY.
/// </summary>
public enum eGameMode {
	FUEL,
	RUSH,
	TWO_WAY
}

public enum eGameState {
	STATE_PLAYING,
	STATE_PAUSE,
	STATE_OVER
}

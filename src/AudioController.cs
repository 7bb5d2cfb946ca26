using UnityEngine;

/// <summary>
/// How a sub-item of an audio item is chosen on each play.
/// </summary>
public enum AudioPickSubItemMode {
	Disabled,
	Random,
	RandomNotSameTwice,
	Sequence,
	SequenceWithRandomStart,
	AllSimultaneously,
	TwoSimultaneously,
	StartLoopSequenceWithFirst,
	RandomNotSameTwiceOddsEvens
}

/// <summary>
/// A sub-item refers either to a plain clip or to another audio item.
/// </summary>
public enum AudioSubItemType {
	Clip,
	Item
}

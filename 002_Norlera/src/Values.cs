/*
 * Interpolation, vertical sync and anti-aliasing options; the anti-aliasing members equal their
 * sample counts.
 */
using UnityEngine;

public enum InterpolationType
{ 
	Linear, 
	Hermite, 
	Sinerp,
	Coserp
};

public enum VSyncOptions
{ 
	Off, 
	EveryVBlank,
	EverySecondVBlank
};

public enum AAFilteringOptions
{ 
	Off,
	Two=2,
	Four=4,
	Eight=8
};

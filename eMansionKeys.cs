/*
 * Three key colours; NUM_MANSION_KEYS equals the number of colours above it.
 */
using System;

[Serializable]
public enum eMansionKeys
{
	GREEN = 0,
	RED = 1,
	BLUE = 2,
	NUM_MANSION_KEYS = 3,
}

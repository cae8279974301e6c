/*
 * Three items; NUM_SHINTAI equals the number of items above it.
 */
using System;

[Serializable]
public enum eShintai
{
	CONTAINER = 0,
	LOCKET = 1,
	VASE = 2,
	NUM_SHINTAI = 3,
}

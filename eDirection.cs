/*
 * Two directions, left and right, as values zero and one.
 */
using System;

[Serializable]
public enum eDirection
{
	LEFT = 0,
	RIGHT = 1,
}

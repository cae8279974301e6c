/*
 * Four completion actions, numbered zero to three in declaration order.
 */
using System;

[Serializable]
public enum eActorCompletionActions
{
	PLAY_ANIM = 0,
	NOTHING = 1,
	SPECIAL_CASE = 2,
	PLAY_COMIC = 3,
}

/*
 * Six cutscene event kinds, numbered zero to five in order.
 */
using System;

[Serializable]
public enum eCutsceneEventType
{
	MASTER_ANIM_CONTROL = 0,
	CODE_WALK = 1,
	SPEAK = 2,
	DIR_CHANGE = 3,
	SPECIAL_CASE = 4,
	PLAY_ANIM_ONESHOT = 5,
}

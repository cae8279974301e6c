/*
 * Five event actions, numbered zero to four in declaration order.
 */
using System;

[Serializable]
public enum eEventActions
{
	RESUME_MASTER_ANIM = 0,
	WAIT_FOR_INPUT = 1,
	BEGIN_GAME = 2,
	CODE_CONTROL = 3,
	SPECIAL_CASE = 4,
}

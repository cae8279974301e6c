/*
 * Two bomb kinds, numbered zero and one in declaration order.
 */
using System;

[Serializable]
public enum eBombType
{
	BOOM = 0,
	STALAC = 1,
}

/*
 * Holds per-frame UV lookups, where frameValues maps each frame to a key into uvSwapData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UVAnimData {

	public string name = string.Empty;
	public string animName = string.Empty;
	public ArrayList frameValues = new ArrayList();
	public Dictionary<int, List<float[]>> uvSwapData = new Dictionary<int, List<float[]>>();

	public UVAnimData(){}
	
	public List<float[]> getUVsAtFrame(int frame){
		// Entries must be boxed ints, and an unknown frame or key throws.
		int uvsKey = (int)frameValues[frame];
		return uvSwapData[uvsKey];
	}
	
}

/*
 * Changes the UVs of a skinned mesh from per-frame swap tables while the parent object's named
 * animation clip plays. Awake fixes the base UVs, rebuilt from the saved x/y lists or read from
 * the shared mesh. On the first Update that finds the clip playing, Init parses the name/frame
 * strings and the swap strings into UVAnimData entries, turning each color tag into a vertex index
 * through the mesh's vertex colors. Each later Update turns clip time into a frame at 24 per
 * second, gathers every entry's swaps for that frame and writes them into the mesh UVs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UVAnim : MonoBehaviour {
	
	/// <summary>
	/// Set by the two Stop methods; Update skips its work while it is true and clears it whenever
	/// the clip is not playing.
	/// </summary>
	protected bool cancel_execution;
	
	public List<String> uvAnimDataStrings;
	public List<String> uvSwapDataStrings;
	public List<float> original_uvs_x;
	public List<float> original_uvs_y;
	/// <summary>
	/// Maps each tag from ColorToTag to the index of the vertex carrying that color; filled in
	/// Init.
	/// </summary>
	private Dictionary<float, int> mesh_colors;
	
	public string animName;
	
	//Number of the frame (status of UV swapping)
	private int frame;
	
	private System.Collections.ArrayList UVSwappers = new System.Collections.ArrayList();
	
	private bool was_inited = false;
	
	private SkinnedMeshRenderer skinned_renderer;
	
	private Mesh mesh;
	
	private Vector2[] originalUVs;
	
	/// <summary>
	/// Once a UV count mismatch is found, Update returns early from then on.
	/// </summary>
	private bool cancel_because_of_error = false;
	
	//Sets all the data we need to initiate in a correct working class
	public void setUVData(string animation_name, List<String> uvADs, List<String> uvSDs)
	{
		animName = animation_name;
		uvAnimDataStrings = uvADs;
		uvSwapDataStrings = uvSDs;
	}
	/// <summary>
	/// Keeps the UVs as two parallel float lists so Awake can rebuild the array later; returns how
	/// many were stored.
	/// </summary>
	public int saveOriginalUVs(Vector2[] orig_uvs)
	{
		original_uvs_x = new List<float>();
		original_uvs_y = new List<float>();

		for (int i=0; i<orig_uvs.Length; i++)
		{
			original_uvs_x.Add(orig_uvs[i].x);
			original_uvs_y.Add(orig_uvs[i].y);
		}

		return original_uvs_x.Count;
	}
	
	void Awake()
	{
	  skinned_renderer = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
	  
	  // Saved UVs take priority over whatever UVs the shared mesh holds at this point.
	  if (original_uvs_x.Count > 0)
	  {
	      Vector2[] orig_uv_ar = new Vector2[original_uvs_x.Count];

		  for (int i=0; i<original_uvs_x.Count; i++)
		  {
		  	orig_uv_ar[i] = new Vector2(original_uvs_x[i], original_uvs_y[i]);
		  }

		  originalUVs = orig_uv_ar;
	  }
	  else
	  {
		  mesh = skinned_renderer.sharedMesh;
		  originalUVs = mesh.uv;
	  }

	}

	private void Init()
	{
		was_inited = true;
		
		UVSwappers = new System.Collections.ArrayList();
		
		skinned_renderer = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;

		mesh = skinned_renderer.sharedMesh;
		
		//Initiating UV shifting data.
		for (int i = 0; i < uvAnimDataStrings.Count-1; i+=2)
		{
			// Strings come in pairs, a name then space-separated integers; the loop bound skips an
			// unpaired last entry.
			UVAnimData temp_uv_data = new UVAnimData();

			string[] tokens = uvAnimDataStrings[i+1].Split(' ');
			for (int j = 0; j < tokens.Length; j++)
			{
				temp_uv_data.frameValues.Add(int.Parse(tokens[j]));
			}

			temp_uv_data.name = uvAnimDataStrings[i];
			temp_uv_data.animName = animName;

			UVSwappers.Add(temp_uv_data);
		}

		//Initiating UV swapping data.
        mesh_colors = new Dictionary<float, int>();

        // Looks the renderer up again, this time also searching children, and scans that mesh's
        // vertex colors.
        skinned_renderer = GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		mesh = skinned_renderer.sharedMesh;
		bool isSet = false;
		   
        for (int i=0; i<mesh.colors.Length; i++)
        {
        	int color_tag = ColorToTag(mesh.colors[i]);
    	    if (color_tag != -1)
    	    {
    	      // Dictionary.Add throws if two vertices give the same tag.
    	      mesh_colors.Add(color_tag, i);
    		  if (!isSet)
    		  {
    		  	isSet = true;
    		  }
    	    }
        }

		int key_num = 0;
		int key_num_success = 0;

		// Swap strings come in triples: entry name, cycle number, then tokens read three at a time
		// as color tag, u, v; tags not found on the mesh are dropped, so each kept triple becomes
		// vertex index, u, v.
		for (int i = 0; i < uvSwapDataStrings.Count-2; i += 3)
		{
			String swapper_name = uvSwapDataStrings[i];
			for (int j = 0; j < UVSwappers.Count; j++)
			{
				key_num++;

				if (((UVAnimData)UVSwappers[j]).name == swapper_name)
				{
				    int cycle_number = int.Parse(uvSwapDataStrings[i+1]);
					
			        List<float[]> temp_uv_swap_data = new List<float[]>();

				    string[] tokens = uvSwapDataStrings[i+2].Split(' ');
					for (int k = 0; k < tokens.Length-2; k += 3)
					{
					  float[] parsed_swap = new float[]{float.Parse(tokens[k]), float.Parse(tokens[k+1]), float.Parse(tokens[k+2])};
					  if (mesh_colors.ContainsKey(parsed_swap[0]))
					  {

					    float[] vertex_swap = new float[]{mesh_colors[parsed_swap[0]], parsed_swap[1], parsed_swap[2]};
					    temp_uv_swap_data.Add(vertex_swap);
					    
					    key_num_success++;
					  }
					}

					((UVAnimData)UVSwappers[j]).uvSwapData.Add(cycle_number, temp_uv_swap_data);
				}
			}
		}

		// For the clip named __default the mesh is reset to the base UVs at initialisation.
		if (animName == "__default")
		{
		  mesh.uv = originalUVs;		
		}
	}


	
	/// <summary>
	/// The cancel lasts until Update sees this clip not playing, which clears the flag.
	/// </summary>
	public void StopUVSwap(string in_name)
	{
		if (in_name != animName)
		    return;
		cancel_execution = true;
	}
	
	/// <summary>
	/// Cancels this instance when any other clip name is passed in.
	/// </summary>
	public void StopAllOtherUVSwaps(string in_name)
	{
		if (in_name == animName)
		    return;
		cancel_execution = true;
	}
	
	void Update()
	{	
		if (cancel_because_of_error)
		{
			return;
		}

		if (skinned_renderer != null && skinned_renderer.enabled == false)
		{
			return;
		}
		
		bool is_playing = false;
		// Reads the animation component on the parent object, so a parent with one is required.
		if (transform.parent.gameObject.animation.IsPlaying(animName)) is_playing=true;
		if (!(is_playing) || animName == String.Empty || animName == null || transform.parent.gameObject.animation[animName] == null)
		{
		    cancel_execution = false;
		        	
			return;
		}
		
		if (cancel_execution)
		{
			return;
		}
		
		if (!was_inited)
		{
			// Runs once, on the first frame the clip is found playing.
			Init();
		}
		
		Vector2[] new_uvs = originalUVs;
		  
		// Example: time 2.5 s gives frame 60; a 2 s clip spans 48 frames, so the frame wraps to
		// 12. Max(1, …) keeps the modulo from dividing by zero for clips shorter than one frame.
		frame = (int)Math.Floor(transform.parent.gameObject.animation[animName].time * 24);
		  
		if (frame != 0)
		{
		    frame = frame % Math.Max(1, (int)Math.Floor(transform.parent.gameObject.animation[animName].length * 24));
		}

		List<float[]> uv_swaps = new List<float[]>();
		
		for (int i =0; i< UVSwappers.Count; i++)
		{
			List<float[]> current_uv_swaps = ((UVAnimData)UVSwappers[i]).getUVsAtFrame(frame);
			
			uv_swaps.AddRange(current_uv_swaps);
		}
	      
		// Vertex indices built in Init assume the base UV array matches the mesh in length.
		if (mesh.uv.Length != new_uvs.Length)
		{
			  cancel_because_of_error = true;
	      	  return;
		}

	      for (int i = 0; i< uv_swaps.Count; i++)
	      {
	      	  float[] uv_swap = uv_swaps[i];
	      	  Vector2 v_new = new Vector2(uv_swap[1], uv_swap[2]);
	      	  // Later entries overwrite earlier ones that target the same vertex.
	      	  new_uvs[(int)uv_swap[0]] = v_new;
	      }


	  	mesh.uv = new_uvs;
	      
	}
	
	//Color -> int
	private int ColorToTag(Color col)
	{
      // Red and green low bytes are packed into a 16-bit value through BitConverter; on a
      // little-endian machine red 255, green 1 gives 255 + 256 = 511, and a green byte of 128 or
      // more makes the result negative.
      int color_r = (int)(col.r * 255d);
      int color_g = (int)(col.g * 255d);
      int color_b = (int)(col.b * 255d);
      
      int result;

      byte[] bytes = new byte[]{BitConverter.GetBytes(color_r)[0], BitConverter.GetBytes(color_g)[0]};
      
      result = BitConverter.ToInt16(bytes, 0);

	  // Zero blue marks an untagged vertex, returned as -1 so Init skips it.
	  if (color_b == 0.0)
	  {
	    return -1;
	  }

      return result;
	}
}

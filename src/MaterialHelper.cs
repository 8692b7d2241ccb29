/*
 * Swaps the material on each Renderer under a GameObject, except renderers whose own GameObject is
 * in avoid. The swap happens either at once or through a queue of three parallel static lists that
 * DoChange applies, putting back each renderer's former main texture; Clear drops the queue
 * unapplied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialHelper : MonoBehaviour {

	static List<Renderer> renderes = new List<Renderer>();
	static List<Material> materials = new List<Material>();
	static List<Texture> textures = new List<Texture>();
	public static void AddChangeMaterialDelay(GameObject obj, Material material , params GameObject[] avoid)
	{
		Renderer[] rens = obj.GetComponentsInChildren<Renderer>();
		foreach(var ren in rens)
		{
			bool bfoundAvoid = false;
			// Matching is on the renderer's own GameObject only, so renderers on children of an
			// avoided object still change.
			foreach(var item in avoid)
			{
				if(item == ren.gameObject)
				{
					bfoundAvoid = true;
					break;
				}
			}
			if(bfoundAvoid)
				continue;

			// Read now so that DoChange can put it back on the new material.
			Texture tex = ren.material.mainTexture;

			renderes.Add(ren);
			materials.Add(material);
			textures.Add(tex);
		}
	}
	
	public static void ChangeMaterialInstant(GameObject obj, Material material , params GameObject[] avoid)
	{
		Renderer[] rens = obj.GetComponentsInChildren<Renderer>();
		foreach(var ren in rens)
		{
			bool bfoundAvoid = false;
			foreach(var item in avoid)
			{
				if(item == ren.gameObject)
				{
					bfoundAvoid = true;
					break;
				}
			}
			
			if(bfoundAvoid)
				continue;
			
			ren.material = material;
		}
	}

	public static void DoChange()
	{
		for(int i = 0; i < renderes.Count; ++i)
		{
			renderes[i].material = materials[i];
			renderes[i].material.mainTexture = textures[i];
		}
		renderes.Clear();
		materials.Clear();
		textures.Clear();
	}

	public static void Clear()
	{		
		renderes.Clear();
		materials.Clear();
		textures.Clear();
	}
}

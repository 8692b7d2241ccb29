/*
 * Turns particle effects on or off across a GameObject and its children, covering both
 * ParticleSystem components and legacy ParticleEmitters.
 */
using UnityEngine;

public class ParticleHelper {
	public static void SetParticleEmit(ParticleEmitter[] emmiters, bool emit){
		
		foreach(ParticleEmitter tem in emmiters)
		{
			tem.emit = emit;
		}
	}
	static void SetParticleEmit(GameObject obj, bool flag)
	{
		ParticleEmitter[] emmiters = obj.GetComponentsInChildren<ParticleEmitter>();
		SetParticleEmit(emmiters,flag);
	}
	
	public static void TurnParticles(GameObject obj, bool flag)
	{
		var particls = obj.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0;i < particls.Length;i ++)
		{
			if(flag)
			{
				particls[i].enableEmission = true;
				particls[i].Play();
			}
			else
			{
				particls[i].enableEmission = false;
				particls[i].Stop();
			}
		}
		// Legacy emitters are toggled too.
		SetParticleEmit(obj, flag);
	}
	public static void Play(GameObject obj)
	{
		// GetComponents looks only at obj itself, so systems on children are not played, unlike in
		// TurnParticles.
		var particls = obj.GetComponents<ParticleSystem>();
		for(int i = 0; i < particls.Length; i++)
		{
			particls[i].Play();
		}
	}
}

/*
 * Each frame fades the particle system's start-color alpha toward 1 while IsUse is true, or toward
 * 0 otherwise, at Speed per second.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class ParticleSetEndColor : MonoBehaviour
{
	ParticleSystem particle;

	//プロパティ
	public float Speed = 1;
	public bool IsUse = true;
	public ParticleSystem PARTICLE{
		get{
			return particle;
		}
	}
	//更新

	void Awake ()
	{
		particle = GetComponent<ParticleSystem>();
	}

	void Update ()
	{
		if(particle == null ){ return;}


		// Negative Speed is clamped so fading never reverses.
		if(Speed < 0)
		{
			Speed = 0;
		}
		if(IsUse == true)
		{
			Color c = particle.startColor;
			// At Speed 2, alpha rises from 0 to 1 in half a second.
			c.a += Time.deltaTime*Speed;
			if(c.a > 1)
			{
				c.a = 1;
			}
			particle.startColor = c;
		}
		else
		{
			Color c = particle.startColor;
			c.a -= Time.deltaTime*Speed;
			if(c.a <0)
			{
				c.a = 0;
			}
			particle.startColor = c;
		}
	}
}

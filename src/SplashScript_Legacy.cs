/*
 * Each frame, spawns a splash at every legacy particle whose energy exceeds the emitter's
 * maxEnergy. That particle's energy is then zeroed and the modified array is written back to the
 * emitter.
 */
using System;
using UnityEngine;

[Serializable]
public class SplashScript_Legacy : MonoBehaviour
{
    public Transform splash;
    void LateUpdate()
    {
		// alloc new splashes
		Particle[] cparticles = GetComponent<ParticleEmitter>().particles;
		
		for (int i = 0; i < GetComponent<ParticleEmitter>().particleCount; i++)
		{
			if (!(cparticles[i].energy <= GetComponent<ParticleEmitter>().maxEnergy))
			{
				Transform s = Instantiate(splash, cparticles[i].position, Quaternion.identity);
				cparticles[i].energy = 0;
				// Each spawned splash is removed half a second after it appears.
				Destroy(s.gameObject, 0.5f);
			}
		}
		
		GetComponent<ParticleEmitter>().particles = cparticles;
    }
}

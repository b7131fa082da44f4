/*
 * Drives a water material every frame: texture scrolling, alpha, tiling and bump-map scale. It
 * also picks between this renderer and a low-quality tile object based on the quality level. Start
 * applies the underwater texture and fixes the distortion value. In Update, distortion mode
 * replaces scrolling with a slowly drifting bump scale, and waterfallunder randomizes that scale
 * each frame. Later blocks in Update overwrite the renderer's enabled state set by earlier ones.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterMovement : MonoBehaviour
{
    public float scrollSpeedx = 0.1f;
    public float scrollSpeedy = 0.1f;
	public float alpha = 0.5f;
	public bool noalpha;

	public bool distorsion;
	public bool underwater;
	public bool waterfallunder;
	public Texture2D underwatertexture;
    public GameObject tilelow;
    public float waveScale = 3;
    public float distorsionScale = 3 ;
    public int qualitylevel;
	public float distor;

	void Start ()
    {
		if (underwater)
        {
			GetComponent<Renderer>().material.mainTexture = underwatertexture;
			distor = distorsionScale;
		}
	}

    void Update()
    {
        // a "speed" value of 0.1 looks pretty good on screen
        float offsetx = Time.time * scrollSpeedx;
        float offsety = Time.time * scrollSpeedy;


        if (distorsion && !underwater)
        {
            // The noise x input is constant and its y input grows slowly with time, so the result
            // drifts gradually rather than flickering.
            float scaledistor = Mathf.PerlinNoise(0xFFFF, Time.time * 0.01f);

			// Lerps between 99% and 100% of distorsionScale; with a scale of 3, distor stays
			// between 2.97 and 3.
			if (waterfallunder == false)
			    distor = Mathf.Lerp(distorsionScale - distorsionScale / 100 * 1, distorsionScale, scaledistor);
        }
        // The main texture scrolls only when distortion is off or the surface is underwater.
        if (distorsion == false || underwater)
        {
            // Apply Texture offset
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetx, offsety);
        }

        // Apply Alpha
        if (noalpha == false)
        {
            Color color = GetComponent<Renderer>().material.color;
            color.a = alpha;
            GetComponent<Renderer>().material.color = color;
        }

        // Apply Tiling
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(waveScale, waveScale);
        qualitylevel = QualitySettings.GetQualityLevel();
        // The nested if means the quality switch runs only when tilelow is assigned.
        if(tilelow)
        if (qualitylevel == 0)
        {
            tilelow.SetActive(true);
            GetComponent<Renderer>().enabled = false;
         
        }
        else
        {
            tilelow.SetActive(false);
            GetComponent<Renderer>().enabled = true;
        }

		// This runs after the tilelow block, so its enabled state wins; at quality 0, a
		// waterfallunder surface stays visible.
		if (distorsion) {

			GetComponent<Renderer>().material.SetTextureScale ("_BumpMap", new Vector2 (distor, distor));
			if (qualitylevel == 0 && waterfallunder == false)
            {
                GetComponent<Renderer>().enabled = false;
			}
            else
            {
                GetComponent<Renderer>().enabled = true;
			}
		}

		if (waterfallunder) {
			// With distorsionScale 3, the x bump scale is picked between 1.5 and 3 every frame,
			// while the y scale stays at 3.
			distor = UnityEngine.Random.Range (distorsionScale / 2, distorsionScale);
			GetComponent<Renderer>().material.SetTextureScale ("_BumpMap", new Vector2 (distor, distorsionScale));
		}
	}
}

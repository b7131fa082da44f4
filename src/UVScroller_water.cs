using System;
using UnityEngine;

[Serializable]
public class UVScroller_water : MonoBehaviour
{
    public float scrollSpeed = 0.1f;

    void Update ()
    {
        // a "speed" value of 0.1 looks pretty good on screen
        float offset = Time.time * scrollSpeed;

		// Accessing material gives this renderer its own instance, so the offset does not move
		// other objects sharing the asset.
		Material mat = GetComponent<Renderer>().material;
		// you can change _MainTex to whatever shader variable name you please
		mat.SetTextureOffset ("_MainTex", new Vector2 (offset * 0.5f, offset * 1));
	}

}

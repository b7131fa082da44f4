/*
 * Cycles through the water objects on each key press, so that only one of them is active at a
 * time.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeWater : MonoBehaviour
{
    public GameObject[] waters;
	int currentIndex = 0;

    void Update()
    {
        if (Input.anyKeyDown)
        {
            // Get next valid object
            if (currentIndex < waters.Length-1)
                currentIndex = currentIndex + 1;
            else
                currentIndex = 0;
            
            // Every object is turned off before the chosen one is turned back on. The index starts
            // at 0, so with three waters, presses show indices 1, 2 and then 0.
            for (int i = 0; i < waters.Length; i++)
            {
                waters[i].SetActiveRecursively(false);
            }
            waters[currentIndex].SetActiveRecursively(true);
        }
    }
}

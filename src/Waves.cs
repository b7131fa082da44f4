/*
 * Animates four water meshes by moving their vertices vertically every frame. Start takes each
 * object's mesh from its MeshFilter. On its first run, Update records each mesh's starting
 * vertices and then, every frame, rebuilds all four from those rest positions through Animate.
 * Normals are recalculated afterwards.
 */
using System;
using UnityEngine;

[Serializable]
public class Waves : MonoBehaviour
{
    public float scale = 0.01f;
	public float speed = 1.0f;
	public float power;
	public GameObject river;
	public GameObject river2;
	public GameObject lake;
	public GameObject water;
    public Mesh Meshtileriver;
	public Mesh Meshtileriver2;
	public Mesh Meshtilelake;
    public Mesh Meshtilewater;
    private Vector3[] heightriver;
	private Vector3[] heightriver2;
	private Vector3[] heightlake;
    private Vector3[] heightwater;
    public void Start()
    {
        Meshtileriver = river.GetComponent < MeshFilter >().mesh;
		Meshtileriver2 = river2.GetComponent < MeshFilter >().mesh;
		Meshtilelake = lake.GetComponent < MeshFilter >().mesh;
        Meshtilewater = water.GetComponent < MeshFilter >().mesh;
    }
    public void Update()
    {
		// Rest positions are captured once, before the first write, so each frame starts from the
		// original shape instead of adding onto the previous frame's offsets.
		if (heightriver == null)
            heightriver = Meshtileriver.vertices;
		if (heightriver2 == null)
			heightriver2 = Meshtileriver2.vertices;
		if (heightlake == null)
			heightlake = Meshtilelake.vertices;
        if (heightwater == null)
            heightwater = Meshtilewater.vertices;
		// Each mesh is animated from its own rest positions.
		Meshtileriver.vertices = Animate(heightriver);
		Meshtileriver2.vertices = Animate(heightriver2);
		Meshtilelake.vertices = Animate(heightlake);
        Meshtilewater.vertices = Animate(heightwater);
		// Normals are rebuilt after the vertices move so that lighting follows the displaced
		// surface.
		Meshtileriver.RecalculateNormals();
		Meshtileriver2.RecalculateNormals();
		Meshtilelake.RecalculateNormals();
        Meshtilewater.RecalculateNormals();
    }
    Vector3[] Animate(Vector3[] rest)
    {
		Vector3[] vertices = new Vector3[rest.Length];
		for (int i = 0; i < vertices.Length; i++)
		{
			Vector3 vertex = rest[i];
			// The phase adds x, y and z, so vertices at different positions rise and fall at
			// different times; with the default scale of 0.01, each vertex moves up to 0.01 up or
			// down.
			vertex.y += Mathf.Sin(Time.time * speed + rest[i].x + rest[i].y + rest[i].z) * scale;
				// The Perlin term is multiplied by power, and power has no default value, so it
				// adds nothing until set.
				vertex.y += Mathf.PerlinNoise(rest[i].x, rest[i].y + Mathf.Sin(Time.time*0.1f)) * power;
			vertices[i] = vertex;
		}
		return vertices;
    }
}

// Plays the Unity engine's part for one water scene: builds it as the Inspector would, sends Start,
// then runs one frame of a tenth of a second per input line; a line with text in it is a key press.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

// An optional first argument, parsed with int.Parse, which throws on text that is not a whole
// number, sets the quality level; without one the level stays at 0.
if (args.Length > 0)
	QualitySettings.SetQualityLevel(int.Parse(args[0]));

// Vertex i of the size×size grid lies flat at (i % size, 0, i / size); size 2 gives (0,0,0),
// (1,0,0), (0,0,1), (1,0,1).
GameObject Tile(string name, int size)
{
	var tile = new GameObject(name);
	tile.AddComponent<Renderer>();
	tile.AddComponent<MeshFilter>().mesh.vertices = Enumerable.Range(0, size * size).Select(i => new Vector3(i % size, 0, i / size)).ToArray();
	return tile;
}

GameObject[] tiles = { Tile("river", 2), Tile("river2", 2), Tile("lake", 3), Tile("water", 2) };
var waves = new GameObject("waves").AddComponent<Waves>();
(waves.river, waves.river2, waves.lake, waves.water, waves.power) = (tiles[0], tiles[1], tiles[2], tiles[3], 0.1f);
var river = tiles[0].AddComponent<WaterMovement>();
(river.distorsion, river.tilelow) = (true, new GameObject("river low"));
tiles[1].AddComponent<WaterMovement>().waterfallunder = true;
var lake = tiles[2].AddComponent<WaterMovement>();
(lake.underwater, lake.underwatertexture) = (true, new Texture2D());
tiles[3].AddComponent<UVScroller_water>();
new GameObject("changer").AddComponent<ChangeWater>().waters = tiles;
var emitter = new GameObject("emitter").AddComponent<ParticleEmitter>();
emitter.maxEnergy = 1;
emitter.gameObject.AddComponent<SplashScript_Legacy>().splash = new GameObject("splash").transform;

void Send(string method)
{
	foreach (var g in Object.FindObjectsOfType<GameObject>())
		g.SendMessage(method);
}

string Show(Vector2 v) => $"({v.x:0.###},{v.y:0.###})";

// Start goes out while every tile is active, because Send reaches active objects only; afterwards
// only the river stays active.
Send("Start");
foreach (var tile in tiles.Skip(1))
	tile.SetActive(false);
// Frames run until input ends; frame n sets Time.time to n × 0.1, so frame 10 runs at 1.0.
for (int frame = 1; Console.ReadLine() is string line; frame++)
{
	Time.time = frame * 0.1f;
	Input.anyKeyDown = line.Length > 0;
	// Each frame adds one particle at x = frame with energy 2, which is above maxEnergy 1, and one
	// particle at the origin with energy 0.5.
	emitter.particles = emitter.particles.Concat(new[] { new Particle { position = new(frame, 0, 0), energy = 2 }, new Particle { energy = 0.5f } }).ToArray();
	Send("Update");
	Send("LateUpdate");
	// riverY reads vertex 1 of the river mesh, which starts at y 0; splashes counts the active
	// clones of the splash template.
	Console.WriteLine($"t={Time.time:0.0} active={string.Join(",", tiles.Where(t => t.activeSelf).Select(t => t.name))} " + string.Join(" ", tiles.Select(t =>
	{
		var renderer = t.GetComponent<Renderer>();
		var m = renderer.material;
		return $"{t.name}:{(renderer.enabled ? "shown" : "hidden")} offset{Show(m.mainTextureOffset)} scale{Show(m.mainTextureScale)} alpha={m.color.a:0.##} bump{Show(m.GetTextureScale("_BumpMap"))}";
	})) + $" riverY={tiles[0].GetComponent<MeshFilter>().mesh.vertices[1].y:0.###} particles={emitter.particleCount} splashes={Object.FindObjectsOfType<Transform>().Count(t => t.name == "splash(Clone)")}");
}

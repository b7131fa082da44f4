using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WaterTests
{
	static T Tile<T>() where T : MonoBehaviour, new()
	{
		var tile = new GameObject("tile");
		tile.AddComponent<Renderer>();
		return tile.AddComponent<T>();
	}

	/// <summary>
	/// Sends each named message, in order, to every behaviour on the component's object, then
	/// returns that object's Renderer material, or null when the object has no Renderer.
	/// </summary>
	static Material Play(Component c, params string[] methods)
	{
		foreach (var method in methods)
			c.gameObject.SendMessage(method);
		return c.GetComponent<Renderer>()?.material;
	}

	[Fact]
	public void ChangeWaterActivatesNextOnKeyAndWraps()
	{
		GameObject[] waters = { new("a"), new("b") };
		var change = new GameObject("change").AddComponent<ChangeWater>();
		change.waters = waters;
		// No key leaves both waters active; the first key press should keep only "b", and the next
		// should wrap round to only "a".
		Input.anyKeyDown = false;
		Play(change, "Update");
		Assert.All(waters, w => Assert.True(w.activeSelf));
		Input.anyKeyDown = true;
		Play(change, "Update");
		Assert.Equal(new[] { false, true }, waters.Select(w => w.activeSelf));
		Play(change, "Update");
		Assert.Equal(new[] { true, false }, waters.Select(w => w.activeSelf));
	}

	[Fact]
	public void SplashReplacesParticlesAboveMaxEnergyForHalfASecond()
	{
		// The clock sits at 10 so that a splash destroyed half a second later is gone at 10.5; the
		// energy-2 particle exceeds maxEnergy 1 and should become a splash at (1,2,3), while the
		// energy-1 particle, not above it, stays.
		Time.time = 10;
		var emitter = new GameObject("emitter").AddComponent<ParticleEmitter>();
		emitter.maxEnergy = 1;
		emitter.gameObject.AddComponent<SplashScript_Legacy>().splash = new GameObject("drop").transform;
		emitter.particles = new[] { new Particle { position = new(1, 2, 3), energy = 2 }, new Particle { energy = 1 } };
		Play(emitter, "LateUpdate");
		var splash = Object.FindObjectsOfType<Transform>().Single(t => t.name == "drop(Clone)");
		Assert.Equal(new(1, 2, 3), splash.position);
		Assert.Equal(1, emitter.particles.Single().energy);
		Time.time = 10.5f;
		Assert.False(splash.gameObject);
	}

	[Fact]
	public void UVScrollerOffsetsMainTexture()
	{
		Time.time = 2;
		var scroller = Tile<UVScroller_water>();
		scroller.scrollSpeed = 0.5f;
		// At time 2 with speed 0.5 the expected offset is (0.5, 1), its y being 2 × 0.5.
		Assert.Equal(new(0.5f, 1), Play(scroller, "Update").GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void WaterMovementScrollsFadesAndTiles()
	{
		Time.time = 2;
		var water = Tile<WaterMovement>();
		(water.scrollSpeedy, water.alpha, water.waveScale) = (0.2f, 0.3f, 4);
		var material = Play(water, "Start", "Update");
		Assert.Equal(new(0.2f, 0.4f), material.mainTextureOffset);
		Assert.Equal(0.3f, material.color.a);
		Assert.Equal(new(4, 4), material.mainTextureScale);
		var opaque = Tile<WaterMovement>();
		opaque.noalpha = true;
		Assert.Equal(1, Play(opaque, "Update").color.a);
	}

	[Fact]
	public void WaterMovementDistortsBumpMap()
	{
		Time.time = 2;
		var distorted = Tile<WaterMovement>();
		distorted.distorsion = true;
		var material = Play(distorted, "Start", "Update");
		Assert.Equal(new(0, 0), material.mainTextureOffset);
		var bump = material.GetTextureScale("_BumpMap");
		Assert.InRange(bump.x, 2.97f, 3);
		Assert.Equal(bump.x, bump.y);

		var under = Tile<WaterMovement>();
		under.distorsion = under.underwater = true;
		under.underwatertexture = new();
		Assert.Same(under.underwatertexture, Play(under, "Start").mainTexture);
		Assert.Equal(new(0.2f, 0.2f), Play(under, "Update").mainTextureOffset);

		// This tile gets no Start; its bump scale should keep y at distorsionScale 4 and x between
		// 2 and 4.
		var fall = Tile<WaterMovement>();
		(fall.waterfallunder, fall.distorsionScale) = (true, 4);
		bump = Play(fall, "Update").GetTextureScale("_BumpMap");
		Assert.InRange(bump.x, 2, 4);
		Assert.Equal(4, bump.y);
	}

	[Fact]
	public void WaterMovementSwapsInLowTileAtQualityZeroOnly()
	{
		var water = Tile<WaterMovement>();
		water.tilelow = new("low");
		// Level 0 then level 2 on the same tile, so the second pass checks that the low tile goes
		// off and the renderer comes back on.
		foreach (var level in new[] { 0, 2 })
		{
			QualitySettings.SetQualityLevel(level);
			Play(water, "Update");
			Assert.Equal(level == 0, water.tilelow.activeSelf);
			Assert.Equal(level != 0, water.GetComponent<Renderer>().enabled);
		}
		var alone = Tile<WaterMovement>();
		QualitySettings.SetQualityLevel(0);
		Play(alone, "Update");
		Assert.True(alone.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void WavesMoveEachTileFromItsOwnRest()
	{
		var waves = new GameObject("waves").AddComponent<Waves>();
		waves.scale = 0.5f;
		var meshes = Enumerable.Range(1, 4).Select(n => new Mesh { vertices = Enumerable.Range(0, n).Select(i => new Vector3(i, n, 0)).ToArray() }).ToArray();
		var tiles = meshes.Select(m => new GameObject("tile")).ToArray();
		(waves.river, waves.river2, waves.lake, waves.water) = (tiles[0], tiles[1], tiles[2], tiles[3]);
		for (int n = 0; n < 4; n++)
			tiles[n].AddComponent<MeshFilter>().mesh = meshes[n];
		// Start runs once, while every vertex is at its rest height y = n; the two Updates at
		// times 2 and 3 must each put vertex i at that rest height plus the wave, not build on the
		// previous frame's heights.
		Play(waves, "Start");
		Time.time = 1;
		foreach (var power in new[] { 0f, 1f })
		{
			Time.time += 1;
			waves.power = power;
			Play(waves, "Update");
			for (int n = 1; n <= 4; n++)
			{
				var vertices = meshes[n - 1].vertices;
				for (int i = 0; i < n; i++)
					Assert.Equal(n + Mathf.Sin(Time.time + i + n) * 0.5f + Mathf.PerlinNoise(i, n + Mathf.Sin(Time.time * 0.1f)) * power, vertices[i].y, 4);
			}
		}
	}
}

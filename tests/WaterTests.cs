using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WaterTests
{
	static T Tile<T>() where T : MonoBehaviour, new()
	{
		GameObject tile = new GameObject("tile");
		tile.AddComponent<Renderer>();
		return tile.AddComponent<T>();
	}

	static Material Mat(Component c) => c.GetComponent<Renderer>().material;

	static void Send(Component c, params string[] methods)
	{
		foreach (string method in methods)
			c.gameObject.SendMessage(method);
	}

	[Fact]
	public void ChangeWaterActivatesNextOnKeyAndWraps()
	{
		GameObject[] waters = { new GameObject("a"), new GameObject("b"), new GameObject("c") };
		ChangeWater change = new GameObject("change").AddComponent<ChangeWater>();
		change.waters = waters;
		Input.anyKeyDown = false;
		Send(change, "Update");
		Assert.All(waters, w => Assert.True(w.activeSelf));
		Input.anyKeyDown = true;
		Send(change, "Update");
		Assert.Equal(new[] { false, true, false }, waters.Select(w => w.activeSelf));
		Send(change, "Update", "Update");
		Assert.Equal(new[] { true, false, false }, waters.Select(w => w.activeSelf));
	}

	[Fact]
	public void SplashReplacesParticlesAboveMaxEnergyForHalfASecond()
	{
		Time.time = 10;
		ParticleEmitter emitter = new GameObject("emitter").AddComponent<ParticleEmitter>();
		emitter.maxEnergy = 1;
		emitter.gameObject.AddComponent<SplashScript_Legacy>().splash = new GameObject("drop").transform;
		emitter.particles = new[] { new Particle { position = new Vector3(1, 2, 3), energy = 2 }, new Particle { energy = 1 } };
		Send(emitter, "LateUpdate");
		Transform splash = Object.FindObjectsOfType<Transform>().Single(t => t.name == "drop(Clone)");
		Assert.Equal(new Vector3(1, 2, 3), splash.position);
		Assert.Equal(1, emitter.particles.Single().energy);
		Time.time = 10.5f;
		Assert.False(splash.gameObject);
	}

	[Fact]
	public void UVScrollerOffsetsMainTexture()
	{
		Time.time = 2;
		UVScroller_water scroller = Tile<UVScroller_water>();
		scroller.scrollSpeed = 0.5f;
		Send(scroller, "Update");
		Assert.Equal(new Vector2(0.5f, 1), Mat(scroller).GetTextureOffset("_MainTex"));
	}

	[Fact]
	public void WaterMovementScrollsFadesAndTiles()
	{
		Time.time = 2;
		WaterMovement water = Tile<WaterMovement>();
		water.scrollSpeedy = 0.2f;
		water.alpha = 0.3f;
		water.waveScale = 4;
		Send(water, "Start", "Update");
		Assert.Equal(new Vector2(0.2f, 0.4f), Mat(water).mainTextureOffset);
		Assert.Equal(0.3f, Mat(water).color.a);
		Assert.Equal(new Vector2(4, 4), Mat(water).mainTextureScale);

		WaterMovement opaque = Tile<WaterMovement>();
		opaque.noalpha = true;
		Send(opaque, "Update");
		Assert.Equal(1, Mat(opaque).color.a);
	}

	[Fact]
	public void WaterMovementDistortionStopsScrollUnlessUnderwater()
	{
		Time.time = 2;
		WaterMovement distorted = Tile<WaterMovement>();
		distorted.distorsion = true;
		Send(distorted, "Start", "Update");
		Assert.Equal(new Vector2(0, 0), Mat(distorted).mainTextureOffset);
		Vector2 bump = Mat(distorted).GetTextureScale("_BumpMap");
		Assert.InRange(bump.x, 2.97f, 3);
		Assert.Equal(bump.x, bump.y);

		WaterMovement under = Tile<WaterMovement>();
		under.distorsion = under.underwater = true;
		under.underwatertexture = new Texture2D();
		Send(under, "Start");
		Assert.Same(under.underwatertexture, Mat(under).mainTexture);
		Send(under, "Update");
		Assert.Equal(new Vector2(0.2f, 0.2f), Mat(under).mainTextureOffset);
	}

	[Fact]
	public void WaterMovementSwapsInLowTileAtQualityZero()
	{
		WaterMovement water = Tile<WaterMovement>();
		water.tilelow = new GameObject("low");
		QualitySettings.SetQualityLevel(0);
		Send(water, "Update");
		Assert.True(water.tilelow.activeSelf);
		Assert.False(water.GetComponent<Renderer>().enabled);
		QualitySettings.SetQualityLevel(2);
		Send(water, "Update");
		Assert.False(water.tilelow.activeSelf);
		Assert.True(water.GetComponent<Renderer>().enabled);

		WaterMovement alone = Tile<WaterMovement>();
		QualitySettings.SetQualityLevel(0);
		Send(alone, "Update");
		Assert.True(alone.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void WaterfallUnderFlickersBumpX()
	{
		WaterMovement fall = Tile<WaterMovement>();
		fall.waterfallunder = true;
		fall.distorsionScale = 4;
		Send(fall, "Update");
		Vector2 bump = Mat(fall).GetTextureScale("_BumpMap");
		Assert.InRange(bump.x, 2, 4);
		Assert.Equal(4, bump.y);
	}

	[Fact]
	public void WavesMoveEachTileFromItsOwnRest()
	{
		Waves waves = new GameObject("waves").AddComponent<Waves>();
		waves.scale = 0.5f;
		GameObject[] tiles = Enumerable.Range(1, 4).Select(n =>
		{
			GameObject tile = new GameObject("tile");
			tile.AddComponent<MeshFilter>().mesh.vertices = Enumerable.Range(0, n).Select(i => new Vector3(i, n, 0)).ToArray();
			return tile;
		}).ToArray();
		(waves.river, waves.river2, waves.lake, waves.water) = (tiles[0], tiles[1], tiles[2], tiles[3]);
		Send(waves, "Start");
		Time.time = 1;
		foreach (float power in new[] { 0f, 1f })
		{
			Time.time += 1;
			waves.power = power;
			Send(waves, "Update");
			for (int n = 1; n <= 4; n++)
			{
				Vector3[] vertices = tiles[n - 1].GetComponent<MeshFilter>().mesh.vertices;
				Assert.Equal(n, vertices.Length);
				for (int i = 0; i < n; i++)
					Assert.Equal(n + Mathf.Sin(Time.time + i + n) * 0.5f + Mathf.PerlinNoise(i, n + Mathf.Sin(Time.time * 0.1f)) * power, vertices[i].y, 4);
			}
		}
	}
}

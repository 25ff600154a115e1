/*
 * Tests three standalone components outside any scene: MaterialFactory caching and disposal, the
 * example wheel's spin and motion amount, and the breathing caption's alpha range. Each test
 * starts with Host.Reset and advances time with Host.Frame at 1/60 s.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void MaterialFactoryCachesOneNamedMaterialPerShaderAndDisposesThem()
	{
		Host.Reset();
		// The shader must exist before Get; its name Hidden/Post FX/Bloom becomes material name
		// PostFX - Bloom.
		new Shader("Hidden/Post FX/Bloom");
		var factory = new MaterialFactory();
		Material m = factory.Get("Hidden/Post FX/Bloom");
		Assert.Same(m, factory.Get("Hidden/Post FX/Bloom"));
		Assert.Equal("PostFX - Bloom", m.name);
		Assert.Equal(HideFlags.DontSave, m.hideFlags);
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
		factory.Dispose();
		// Dispose destroys the material, which Unity's == reports as null one frame later.
		Host.Frame(1 / 60f);
		Assert.True(m == null);
	}

	[Fact]
	public void WheelSpinsUpWhileArrowHeldAndClampsMotionAmount()
	{
		Host.Reset();
		GameObject wheel = new GameObject("wheel");
		Rigidbody rb = wheel.AddComponent<Rigidbody>();
		var wc = wheel.AddComponent<ExampleWheelController>();
		wc.acceleration = 10;
		wc.motionVectorRenderer = wheel.AddComponent<Renderer>();
		Input.SetButton("UpArrow", true);
		Host.Frame(1 / 60f);
		int id = Shader.PropertyToID("_MotionAmount");
		// One frame gives speed 10 and motion amount 0.1, so the amount is 0.01 per unit of speed;
		// at speed 100 that would be 1.0, clamped to 0.25.
		Assert.Equal(-10f, rb.angularVelocity.x, 3);
		Assert.Equal(0.1f, wc.motionVectorRenderer.material.GetFloat(id), 3);
		for (int i = 0; i < 20; i++) Host.Frame(1 / 60f);
		Assert.Equal(-100f, rb.angularVelocity.x, 3);
		Assert.Equal(0.25f, wc.motionVectorRenderer.material.GetFloat(id), 3);
	}

	[Fact]
	public void CaptionBreathesBetweenItsBounds()
	{
		Host.Reset();
		GameObject cap = new GameObject("cap");
		var breathe = cap.AddComponent<MakeBreathe>();
		breathe.cg = cap.AddComponent<CanvasGroup>();
		// Starting values outside the alpha range let the first sample replace both; 130 frames,
		// about 2.17 seconds, must reach both extremes.
		float min = 9, max = -9;
		for (int i = 0; i < 130; i++)
		{
			Host.Frame(1 / 60f);
			min = Math.Min(min, breathe.cg.alpha);
			max = Math.Max(max, breathe.cg.alpha);
		}
		Assert.InRange(min, 0.35f, 0.37f);
		Assert.InRange(max, 1.13f, 1.15f);
	}
}

/*
 * Tests light glows, UI line bars and glows, a scrolling texture and two mission drivers. Some
 * tests run inside a city or menu, and others run on bare objects built after an engine reset.
 * Glow and Built make small objects that carry a renderer. Built turns on asset building only
 * while its setup runs. The tests then run frames and read intensities, widths, offsets and
 * animation state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectAndToolJobs
{
	[Fact]
	public void AHeadlightFlareFadesWhenTurnedAwayFromTheCamera()
	{
		GamePlayHandler gp = City.WithoutTraffic();
		wsCarGlow flare = gp.pGet.lightFx.headlightGlow[0];
		Input.SetAxis("Vertical", -1); // reversing: the camera frames the car from ahead
		try { Player.Wait(4); } finally { Input.SetAxis("Vertical", 0); }
		Assert.True(flare.Intensity.current > 0.8f);
		Assert.True(flare.renderer.enabled);
		Input.SetAxis("Vertical", 1);
		try { Player.Wait(4); } finally { Input.SetAxis("Vertical", 0); }
		Assert.True(flare.Intensity.current < 0.1f); // fading out: the camera is behind it now
	}

	[Fact]
	public void TheDeveloperMissionMenuLoadsAMissionIntoSlotZero()
	{
		Game.ToMainMenu();
		Assert.True(((NpcWaypoint)Scenes.Add("NpcWaypoint")).NextChainLink); // a script that names its own kind
		Scenes.Add("AdvMissionMenu");
		// After a short wait the menu lists mission buttons. A click logs the mission name and
		// fills slot zero with index 8 and the common category.
		Player.Wait(0.1f);
		Assert.Contains("button cc03_score_006\n", Player.Screen());
		Assert.Contains("cc02_pizza_001", Game.Logged(() => Player.Click("cc02_pizza_001")));
		Assert.Equal("CC_W02_pizza_01", gSys.LoadInfo.Scene);
		Assert.Equal(8, gMissionReg.ReadSlotIndex(0));
		Assert.Equal(CarCategory.Common, gMissionReg.ReadSlotCategory(0));
		Assert.Equal(1500, gSys.Cached.MainReward);
		Assert.Equal(SkillNames.mPizza, gSys.Cached.RelatedSkill);
		Player.Wait(6);
		Assert.Equal("CC_W02_pizza_01", Application.loadedLevelName);
	}

	[Fact]
	public void TheOlderMissionDriverSettlesTheOptionalsAtTheLastObjective()
	{
		GamePlayHandler gp = Missions.PlayFirst(Missions.Taxi, CarCategory.Common, CarName.Civic86);
		MissionTree tree = (MissionTree)Scenes.Add("MissionTree");
		Objective ride = tree.Objectives.Single();
		// The taxi tree has three optionals. After the last objective, the first three of the five
		// cached flags are true.
		Assert.Equal(3, tree.Optional.Length);
		// The car stops at the z of each zone in turn, with 3.5 seconds to settle, which completes
		// the two stops of the single objective in order.
		Missions.StopAt(gp, ride.Zones[0].transform.position.z);
		Player.Wait(3.5f);
		Missions.StopAt(gp, ride.Zones[1].transform.position.z);
		string log = Game.Logged(() => Player.Wait(3.5f));
		Assert.True(tree.hasFinished);
		Assert.All(tree.Optional, o => Assert.True(o.Stop));
		Assert.Contains("[Optionals]: <Timer> has been successful.", log);
		Assert.Equal(new[] { true, true, true, false, false }, gSys.Cached.OptionalsDone);
	}

	static T Glow<T>(Vector3 position) where T : Component
	{
		GameObject glow = new GameObject(typeof(T).Name);
		glow.transform.position = position;
		// The MeshRenderer gives the glow a renderer to show or hide, and the asserts read its
		// enabled flag.
		glow.AddComponent<MeshRenderer>();
		return glow.AddComponent<T>();
	}

	[Fact]
	public void GlowsOfTheirOwnTurnToTheCameraShowAndFadeOutOfSight()
	{
		Engine.Reset();
		Camera cam = new GameObject("cam").AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 0, 10);
		cam.transform.rotation = Quaternion.Euler(0, 180, 0); // looking back at the glows
		wsCarGlow flare = Glow<wsCarGlow>(Vector3.zero);
		flare.AutoDisabling.DisableType = wsCarGlow.AutoDisablingParam.Type.Fade;
		flare.Intensity.changeType = wsCarGlow.IntensityParam.Type.Fade;
		// The far glow sits about 10.4 units from the camera at (0,0,10), which is beyond its
		// visibility range of 5, so it fades to zero. The always glow never disables and must face
		// the camera squarely, a dot product of 1.
		wsSceneGlow far = Glow<wsSceneGlow>(new Vector3(-3, 0, 0)), always = Glow<wsSceneGlow>(new Vector3(3, 0, 0));
		far.DisableType = wsSceneGlow.DisableTypeCollection.Fade;
		far.Intensity.changeType = wsSceneGlow.IntensityParam.Type.Fade;
		far.visibilityRange = 5;
		always.DisableType = wsSceneGlow.DisableTypeCollection.Never;
		Engine.Run(3);
		Assert.True(flare.Intensity.current > 0.9f && flare.renderer.enabled);
		Assert.True(far.Intensity.current == 0 && !far.renderer.enabled);
		Assert.Equal(1, Vector3.Dot(always.transform.forward, (cam.transform.position - always.transform.position).normalized), 3);
	}

	// built as a prefab is, so that its sizes are there when it wakes
	static T Built<T>(System.Action<GameObject> set) where T : Component
	{
		Engine.BuildingAssets = true;
		GameObject prefab = new GameObject(typeof(T).Name);
		// The flag is cleared in finally, so a setup that throws cannot leave the engine building
		// assets for later tests.
		try { set(prefab); } finally { Engine.BuildingAssets = false; }
		return ((GameObject)Object.Instantiate(prefab)).GetComponent<T>();
	}

	[Fact]
	public void ALineInfosBarFillsByItsShareAboveTheThreshold()
	{
		Engine.Reset();
		UiLineInfo line = Built<UiLineInfo>(go =>
		{
			UiLineInfo info = go.AddComponent<UiLineInfo>();
			go.GetComponent<UiTextureBuilder>().width = 200;
			go.GetComponent<UiTextureBuilder>().height = 40;
			info.BarEffect = new GameObject("bar").AddComponent<UiTextureBuilder>();
			info.BarEffect.transform.parent = go.transform;
		});
		Engine.Frame();
		// A 0.5 share gives a bar 100 wide on the 200 wide line. A 0.05 share is below the 0.1
		// threshold and gives width 0.
		line.setBarPercentage(0.5f, 0.1f);
		Assert.Equal(100, line.BarEffect.my.pixelInset.width, 3);
		line.setBarPercentage(0.05f, 0.1f);
		Assert.Equal(0, line.BarEffect.my.pixelInset.width);
		line.setText("LV. 3");
		Assert.Equal("LV. 3", line.gameObject.GetComponentInChildren<GUIText>().text);
	}

	[Fact]
	public void ALineInfosGlowPlaysTheClipsItHas()
	{
		Engine.Reset();
		AnimationClip positive = new AnimationClip { name = "positive" }, loop = new AnimationClip { name = "loop" };
		// One line gets a loop clip and the other gets none. Both must still play the positive
		// clip after a negative glow.
		UiLineInfo[] lines = new[] { loop, null }.Select(clip => Built<UiLineInfo>(go =>
		{
			UiLineInfo info = go.AddComponent<UiLineInfo>();
			info.GlowEffect = new GameObject("glow").AddComponent<UiTextureBuilder>();
			info.GlowEffect.transform.parent = go.transform;
			info.GlowAnimPositive = positive;
			info.GlowAnimLoop = clip;
		})).ToArray();
		// Frame wakes both lines, and no exception is logged even for the line with no loop clip.
		Assert.DoesNotContain("Exception", Game.Logged(Engine.Frame));
		foreach (UiLineInfo line in lines)
		{
			line.glowOnceNegative();
			line.glowOncePositive();
			Assert.True(line.GlowEffect.animation.IsPlaying("positive"));
		}
	}

	[Fact]
	public void AnUvOffsetRunsItsWayAndStartsAgain()
	{
		Engine.Reset();
		AnimateUvOffset forward = new GameObject("forward").AddComponent<AnimateUvOffset>();
		// Speed 2, running vertically and backwards, gives -0.8 after 0.4 seconds. The plain
		// component reaches 0.4 horizontally in the same time.
		AnimateUvOffset upBack = Built<AnimateUvOffset>(go => { AnimateUvOffset uv = go.AddComponent<AnimateUvOffset>(); uv.Forward = uv.Horizontal = false; uv.Speed = 2; });
		Engine.Run(0.4f);
		Assert.Equal(0.4f, forward.renderer.material.mainTextureOffset.x, 1);
		Assert.Equal(-0.8f, upBack.renderer.material.mainTextureOffset.y, 1);
		Assert.Equal(0, upBack.renderer.material.mainTextureOffset.x);
		Engine.Run(0.8f);
		// After 1.2 seconds in all, the forward offset reads 0.2, because it ran past 1 and
		// started again.
		Assert.Equal(0.2f, forward.renderer.material.mainTextureOffset.x, 1);
	}
}

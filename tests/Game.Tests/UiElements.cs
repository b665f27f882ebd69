/*
 * Exercises the UI components on their own: each test resets the engine, builds bare GameObjects
 * with GUITextures placed in screen fractions, and drives frames and mouse input by hand. Texture
 * places a 0.1-scaled texture at (x, 0.5), and Click presses near that same fraction of the
 * screen, so a click lands on the texture built at the same x.
 */
using UnityEngine;
using Xunit;

public class UiElements
{
	static GUITexture Texture(string name, float x)
	{
		GUITexture t = new GameObject(name).AddComponent<GUITexture>();
		t.transform.position = new Vector3(x, 0.5f, 0);
		t.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		return t;
	}

	static void Click(float x, float held = 0.02f)
	{
		// The mouse goes five pixels right of and above the point given as screen fractions.
		Input.mousePosition = new Vector3(x * Screen.width + 5, 0.5f * Screen.height + 5, 0);
		Input.SetMouseButton(true);
		// The button is held for the given seconds before release, and the next 0.06 s lets the
		// release be handled.
		Engine.Run(held);
		Input.SetMouseButton(false);
		Engine.Run(0.06f);
	}

	[Fact]
	public void DialogAnswersItsButtonsAndSwitchesAndGoesOnlyWhenAllowed()
	{
		Engine.Reset();
		new GameObject("ui").AddComponent<UiClickManager>();
		UniversalDialog dialog = new GameObject("dialog").AddComponent<UniversalDialog>();
		dialog.Buttons = new[] { new UniversalDialog.Button { Respond = 1, Texture = Texture("back", 0.1f) } };
		dialog.Switches = new[] { new UniversalDialog.Switch { Id = 9, StateOn = Texture("on", 0.5f), StateOff = Texture("off", 0.5f) } };
		Engine.Frame();

		// Switch 9 set to off shows only its off texture, and a click on it still answers with its
		// Id.
		dialog.applySwitch(9, false);
		Assert.False(dialog.Switches[0].StateOn.enabled);
		Assert.True(dialog.Switches[0].StateOff.enabled);
		Click(0.5f);
		Assert.Equal(9, dialog.respond);

		dialog.respond = 0;
		Click(0.1f, 1); // a long press is no click
		Assert.Equal(0, dialog.respond);
		Click(0.1f);
		Assert.Equal(1, dialog.respond);
		// Answering does not destroy the dialog; it is gone one frame after allowDestroy is set,
		// as Unity's Object truth test shows.
		Engine.Run(0.1f);
		Assert.True(dialog);
		dialog.allowDestroy = true;
		Engine.Frame();
		Assert.False(dialog);
	}

	[Fact]
	public void SwitchButtonShowsOneStateAndSlidesBothAsVisibleSays()
	{
		Engine.Reset();
		UiSwitchButton button = new GameObject("seat").AddComponent<UiSwitchButton>();
		button.StateOn = Texture("on", 0.5f);
		button.StateOff = Texture("off", 0.5f);
		foreach (GUITexture t in new[] { button.StateOn, button.StateOff })
		{
			UiShwubble s = t.gameObject.AddComponent<UiShwubble>();
			s.AutomaticStart = false;
			s.StartPosition = -0.5f;
		}
		Engine.Frame();

		// SetState enables exactly one of the two textures.
		button.SetState(true);
		Assert.True(button.IsOn && button.StateOn.enabled && !button.StateOff.enabled);
		button.SetState(false);
		Assert.True(!button.IsOn && !button.StateOn.enabled && button.StateOff.enabled);

		// After 1.2 s, true leaves both textures at their placed x of 0.5, and false slides both
		// to StartPosition -0.5.
		button.HideSmooth(true);
		Engine.Run(1.2f);
		Assert.Equal(0.5f, button.StateOn.transform.position.x, 3);
		Assert.Equal(0.5f, button.StateOff.transform.position.x, 3);
		button.HideSmooth(false);
		Engine.Run(1.2f);
		Assert.Equal(-0.5f, button.StateOn.transform.position.x, 3);
		Assert.Equal(-0.5f, button.StateOff.transform.position.x, 3);
	}

	[Fact]
	public void AnElementOnAnOffsetParentSlidesInToWhereItStands()
	{
		Engine.Reset();
		Transform panel = new GameObject("panel").transform;
		// The panel sits at x 0.2, so the hint at world x 0.5 has a local x of 0.3.
		panel.position = new Vector3(0.2f, 0, 0);
		GUITexture hint = Texture("hint", 0.5f);
		hint.transform.parent = panel;
		UiShwubble slide = hint.gameObject.AddComponent<UiShwubble>();
		slide.AnimateLocal = true;
		slide.StartPosition = -0.5f;
		Engine.Frame();
		// With AnimateLocal, StartPosition -0.5 is local: the first frame puts the hint at world
		// 0.2 - 0.5 = -0.3, and 1.2 s later it is back at 0.5.
		Assert.Equal(-0.3f, hint.transform.position.x, 3);
		Engine.Run(1.2f);
		Assert.Equal(0.5f, hint.transform.position.x, 3);
	}
}

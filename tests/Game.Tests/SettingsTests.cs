/*
 * Checks the settings switches, the gating of sound effects and the tamper checks of the encrypted
 * prefs wrapper. The first test builds the title scene from an action, taps the switches by screen
 * position, and checks each switch's status, the audio and the stored value; it then reloads the
 * scene to see the kept choices shown and applied. The sound test attaches each sound component by
 * reflection and fires its event, first with SFX on and then off. The last two tests write through
 * the wrapper, then alter raw PlayerPrefs or the wrapper's private device value and check that
 * reads fall back.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;
using Prefs = EncryptedPlayerPrefs;

public class SettingsTests : BootScenes
{
	[Fact]
	public void switchesKeepTheirChoicesAndApplyThem()
	{
		serve(22, false);
		AudioSource music = null, click = null;
		ToggleButtonScript musicSwitch = null, sfxSwitch = null, animationSwitch = null, helpSwitch = null;
		GameObject help = null;
		// The reload further down waits for music to be set again, so this action runs on every
		// load of the scene and reassigns all these locals. Taps find the switches by x position:
		// -200 music, -100 SFX, 0 animation and 100 help, all at y 0.
		Action build = () => {
			music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
			music.gameObject.AddComponent<MusicManager>().music = music;
			click = new GameObject("ButtonSound", typeof(AudioSource)).GetComponent<AudioSource>();
			click.gameObject.AddComponent<ButtonClickSound>().buttonClickSound = click;
			musicSwitch = make<ToggleButtonScript>("MusicSwitch", -200, 0, t => { t.eventName = "Music"; t.gameObject.AddComponent<SetMusicButtonInitialStatus>(); });
			sfxSwitch = make<ToggleButtonScript>("SfxSwitch", -100, 0, t => { t.eventName = "SFX"; t.gameObject.AddComponent<SetSfxButtonInitialStatus>(); });
			animationSwitch = make<ToggleButtonScript>("AnimationSwitch", 0, 0, t => t.eventName = "Animation");
			PopupScript popup = make<PopupScript>("HelpPopup", 0, 150, p => p.popupName = "helpPopup");
			help = new GameObject("HelpContent");
			help.transform.parent = popup.transform;
			help.SetActive(false);
			helpSwitch = make<ToggleButtonScript>("HelpSwitch", 100, 0, t => { t.eventName = "Help"; t.gameObject.AddComponent<ToggleToPopup>().popup = popup.gameObject; });
		};
		toTitle(build);
		Assert.True(music.isPlaying);
		Assert.True(musicSwitch.status);

		tap(-200, 0);
		Assert.False(musicSwitch.status);
		Assert.False(music.isPlaying);
		Assert.Equal(0, Prefs.GetInt("Music"));
		// The click sound still plays on the music tap because SFX is on until the next tap.
		Assert.True(click.isPlaying);

		tap(-100, 0);
		Assert.Equal(0, Prefs.GetInt("SFX"));
		// Stopped here so that silence after the next tap shows the SFX off choice took effect,
		// not a sound left over.
		click.Stop();
		tap(0, 0);
		Assert.False(click.isPlaying);
		Assert.False(animationSwitch.status);
		Assert.Equal(0, Prefs.GetInt("Animation"));

		// A switch that opens a popup: off opens it, its dismissal sets the switch back on.
		tap(100, 0);
		Assert.False(helpSwitch.status);
		Assert.True(help.activeSelf);
		send("helpPopup" + PopupScript.DISMISS);
		Assert.False(help.activeSelf);
		Assert.True(helpSwitch.status);

		// The next scene shows and applies the kept choices.
		music = null;
		send(NotificationCenter.sceneLoad, scene("scTitle"));
		until(() => music != null && TouchableBehaviour.touchEnabled);
		Assert.False(music.isPlaying);
		Assert.False(musicSwitch.status);
		Assert.False(sfxSwitch.status);
		Assert.False(animationSwitch.status);
		tap(-200, 0);
		Assert.True(music.isPlaying);
		Assert.Equal(1, Prefs.GetInt("Music"));
	}

	[Fact]
	public void soundsPlayOnTheirEventsOnlyWhileSoundIsOn()
	{
		new GameObject("Main", typeof(SingletonContainer));
		// Each entry holds a component type, the name of its public AudioSource field and the
		// event that should start it. GameWinSound appears twice, so it is checked on both of its
		// events.
		var sounds = new (Type type, string field, string name)[] {
			(typeof(ButtonClickSound), "buttonClickSound", NotificationCenter.buttonSound),
			(typeof(GameClickSound), "gameClickSound", NotificationCenter.gameClickSound),
			(typeof(GameWinSound), "gameWndSound", NotificationCenter.winGame),
			(typeof(GameWinSound), "gameWndSound", "couponUnlocked"),
			(typeof(IconClickSound), "iconClickSound", NotificationCenter.iconDown),
			(typeof(PopupRecallSound), "popupRecallSound", NotificationCenter.popupRecalled),
			(typeof(WaveSound), "waveSound", NotificationCenter.waveSound),
		};
		foreach (bool on in new[] { true, false })
		{
			// SFX goes off only before the second pass; each pass makes fresh objects, so a sound
			// left playing from the first pass cannot pass the check.
			if (!on)
				send("SFX" + ToggleButtonScript.OFF);
			Assert.Equal(on, SfxManager.isSfxOn());
			foreach (var sound in sounds)
			{
				GameObject go = new GameObject(sound.type.Name, typeof(AudioSource));
				AudioSource source = go.GetComponent<AudioSource>();
				// The table holds only the field's name, so the source is set by reflection on the
				// newly added component.
				sound.type.GetField(sound.field).SetValue(go.AddComponent(sound.type), source);
				send(sound.name);
				Assert.True(on == source.isPlaying, sound.type.Name + " on " + sound.name);
			}
		}
	}

	[Fact]
	public void aValueChangedBehindItsBackReadsAsTheDefault()
	{
		Prefs.SetInt("coins", 5);
		Prefs.SetFloat("speed", 1.5f);
		Prefs.SetString("name", "ann");
		Prefs.SetInt("lives", 3);
		Prefs.SetInt("stars", 4);
		Assert.Equal(5, Prefs.GetInt("coins"));
		Assert.Equal(1.5f, Prefs.GetFloat("speed"));
		Assert.Equal("ann", Prefs.GetString("name"));

		// Raw writes under the same keys, plus edits to the wrapper's "_c" and "_k" companion
		// entries. Deleting "lives_c", or shifting "stars_k" by one modulo 5 (4 becomes 0), is
		// enough to make the read fail.
		PlayerPrefs.SetInt("coins", 6);
		PlayerPrefs.SetFloat("speed", 2.5f);
		PlayerPrefs.SetString("name", "bob");
		PlayerPrefs.DeleteKey("lives_c");
		PlayerPrefs.SetInt("stars_k", (PlayerPrefs.GetInt("stars_k") + 1) % 5);
		// A failed check returns the default, -1 unless one is passed; the next line passes 0 with
		// the basic level.
		Assert.Equal(-1, Prefs.GetInt("coins"));
		Assert.Equal(0, Prefs.GetInt("coins", 0, Prefs.SecurityLevel.basicEncryption));
		Assert.Equal(-1f, Prefs.GetFloat("speed"));
		Assert.Equal("", Prefs.GetString("name"));
		Assert.Equal(-1, Prefs.GetInt("lives"));
		Assert.Equal(-1, Prefs.GetInt("stars"));

		// Music switched off, then turned on behind the game's back: it stays off.
		Prefs.SetInt("Music", 0);
		// isMusicOn reports false, so the raw 1 is treated as unset rather than as music on.
		PlayerPrefs.SetInt("Music", 1);
		Assert.False(MusicManager.isMusicOn());
	}

	[Fact]
	public void deviceDependentValuesReadBackOnlyOnTheirDevice()
	{
		new GameObject("Main", typeof(SingletonContainer));
		Prefs.SecurityLevel device = Prefs.SecurityLevel.deviceDependentEncryption;
		Prefs.SetString("unl_x", "abc", device);
		Assert.Equal("abc", Prefs.GetString("unl_x", device));
		Assert.True(Prefs.CheckEncryption("unl_x", Prefs.DataType.dataString, device));
		// Read without the device level, the same key yields an empty string and fails the basic
		// check.
		Assert.Equal("", Prefs.GetString("unl_x"));
		Assert.False(Prefs.CheckEncryption("unl_x", Prefs.DataType.dataString, Prefs.SecurityLevel.basicEncryption));

		// The same file on another device.
		FieldInfo id = typeof(Prefs).GetField("deviceDependentValue", BindingFlags.NonPublic | BindingFlags.Static);
		// Kept so the real device value can be put back; the private static field is swapped to
		// stand for another device.
		object mine = id.GetValue(null);
		id.SetValue(null, "another device");
		Assert.Equal("", Prefs.GetString("unl_x", device));
		Assert.False(Prefs.CheckEncryption("unl_x", Prefs.DataType.dataString, device));

		// Back on this device, the check also wants the value itself.
		id.SetValue(null, mine);
		// With the raw value deleted, the check fails even on the right device and with its
		// companion entries still present.
		PlayerPrefs.DeleteKey("unl_x");
		Assert.False(Prefs.CheckEncryption("unl_x", Prefs.DataType.dataString, device));
	}
}

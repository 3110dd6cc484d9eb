/*
 * Checks game behaviour by loading a named scene, advancing simulated time with Engine.Run and
 * Engine.Step, and asserting on the objects that result. The tests cover UI alpha fades, pooled
 * particles and sound players, time-scale slow motion, the dialog window and money kept in
 * PlayerPrefs. Static settings that a test changes, such as EffectsManager.maxPoolSize or the
 * PLAYERPREFS_FILE variable, are restored before the test ends so that later tests see the
 * defaults.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests : GameTest
{
	/// <summary>
	/// Gathers the names of every clip played as a one-shot on any AudioSource that exists now, so
	/// a test can check that a sound was triggered.
	/// </summary>
	static string[] Played() => UnityEngine.Object.FindObjectsOfType<AudioSource>().SelectMany(a => a.playedOneShots).Select(c => c.name).ToArray();

	[Fact]
	public void FadeInRaisesAlphaOverFadeTimeExceptOfExceptions_FadeOutDeactivates()
	{
		Load("Menu");
		var menu = Find<MenuCanvas>();
		var group = menu.parkourButtonsGroup.gameObject;
		var all = group.GetComponentsInChildren<CanvasRenderer>(true);
		// The second renderer is made an exception and given 0.7 alpha before the fade, so the
		// last asserts can prove the fade leaves it alone.
		menu.fadeExceptions = new[] { all[1] };
		all[1].SetAlpha(0.7f);
		menu.FadeAlpha(true, group);
		Assert.True(group.activeSelf);
		Engine.Run(0.15f);
		// Alpha 0.5 to two places at 0.15 s means the fade lasts about 0.3 s, so after 0.35 s in
		// total the alpha must be fully 1.
		Assert.Equal(0.5f, all[0].GetAlpha(), 2);
		Engine.Run(0.2f);
		Assert.Equal(1f, all[0].GetAlpha());
		Assert.Equal(0.7f, all[1].GetAlpha());
		menu.FadeAlpha(false, group);
		Engine.Run(0.2f);
		// Fading out, the group is still active at 0.2 s and is deactivated only once the 0.35 s
		// mark passes the end of the fade, with alpha then at 0.
		Assert.True(group.activeSelf);
		Engine.Run(0.15f);
		Assert.False(group.activeSelf);
		Assert.Equal(0f, all[0].GetAlpha());
	}

	[Fact]
	public void StopFadeLeavesAlphaWhereItWas()
	{
		Load("Menu");
		var menu = Find<MenuCanvas>();
		var r = menu.mainGroup.GetComponentInChildren<CanvasRenderer>();
		menu.FadeAlpha(false, menu.mainGroup);
		Engine.Run(0.15f);
		UIFader.instance.StopFade();
		// Stopped halfway, the renderer keeps 0.5 and the group is never deactivated, since the
		// fade-out never reached its end.
		Engine.Run(0.5f);
		Assert.Equal(0.5f, r.GetAlpha(), 2);
		Assert.True(menu.mainGroup.activeSelf);
	}

	[Fact]
	public void ImpactParticleIsPlacedAndBackInPoolAfterDelay_NextSummonReusesIt()
	{
		Load("Menu");
		var fx = EffectsManager.instance;
		var rot = Quaternion.Euler(0, 90, 0);
		var p = fx.SummonParticle<BulletImpactParticle>(new Vector3(1, 2, 3), rot, null);
		Assert.Equal(new Vector3(1, 2, 3), p.transform.position);
		Assert.Equal(rot.eulerAngles, p.transform.rotation.eulerAngles);
		Engine.Run(p.destroyDelay - 0.1f);
		Assert.True(p.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(p.gameObject.activeSelf);
		var again = fx.SummonParticle<BulletImpactParticle>(new Vector3(4, 0, 0), rot, null);
		// The same instance comes back from the pool, reactivated and moved to the new position.
		Assert.Same(p, again);
		Assert.True(p.gameObject.activeSelf);
		Assert.Equal(new Vector3(4, 0, 0), p.transform.position);
		Engine.Run(p.destroyDelay + 0.1f);
		Assert.False(p.gameObject.activeSelf);
	}

	[Fact]
	public void SummonWhileNoneIsPooledMakesANewCopy_AFullPoolDestroysThePushed()
	{
		Load("Menu");
		var fx = EffectsManager.instance;
		var a = fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, null);
		var b = fx.SummonParticle<DustParticle>(Vector3.zero, Quaternion.identity, null);
		Assert.NotSame(a, b);
		int max = EffectsManager.maxPoolSize;
		// The pool limit is static, so it is restored in finally. With a limit of 1, pushing a
		// fills the pool, and b finds it full and is destroyed by the next step, which the
		// object-to-bool conversion reports as false.
		EffectsManager.maxPoolSize = 1;
		try
		{
			a.Push();
			b.Push();
			Engine.Step();
			Assert.True(a);
			Assert.False(b);
		}
		finally { EffectsManager.maxPoolSize = max; }
	}

	[Theory]
	[InlineData(typeof(BloodParticle))]
	[InlineData(typeof(DustParticle))]
	[InlineData(typeof(BulletImpactParticle))]
	public void SetupParticleScalesSizeAndSpeedByPercentTimes2_5(Type type)
	{
		Load("Menu");
		var p = UnityEngine.Object.Instantiate(EffectsManager.instance.particlePrefabs.First(x => x.GetType() == type));
		var ps = p.GetComponent<ParticleSystem>();
		float size = ps.startSize, speed = ps.startSpeed;
		// Called by reflection because each particle type has its own SetupParticle; a percent of
		// 0.8 times 2.5 gives the factor 2 asserted below.
		type.GetMethod("SetupParticle").Invoke(p, new object[] { new Vector3(0, 1, 0), Quaternion.identity, 0.8f });
		Assert.Equal(size * 2f, ps.startSize, 4);
		Assert.Equal(speed * 2f, ps.startSpeed, 4);
		Assert.Equal(new Vector3(0, 1, 0), p.transform.position);
	}

	[Fact]
	public void ExplosionPlaysExplodeWritesSpeedWhileActiveAndStopsAfterPush()
	{
		Load("Menu");
		var e = EffectsManager.instance.SummonParticle<ExplosionParticle>(Vector3.zero, Quaternion.identity, null);
		Assert.Equal("explode", e.animator.GetCurrentState(0));
		Engine.Step(0.02f);
		Assert.Equal(50f, e.animator.GetFloat("speed"), 3);
		e.Push();
		// Speed is zeroed by hand after Push, so the later check shows that the explosion no
		// longer writes it once pooled.
		e.animator.SetFloat("speed", 0);
		Engine.Run(0.1f);
		Assert.Equal(0f, e.animator.GetFloat("speed"));
		Assert.False(e.gameObject.activeSelf);
	}

	[Fact]
	public void MenuLoopsMusicThroughPooledPlayer()
	{
		Load("Menu");
		var music = Find<SoundPlayerInstance>().audioSource;
		Assert.Equal("Music", music.clip.name);
		Assert.True(music.loop);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void PlaySoundOnceUsesSettingsAndReturnsToPoolAfterLengthByPitchPlusHalf()
	{
		Load("Menu");
		var before = UnityEngine.Object.FindObjectsOfType<SoundPlayerInstance>();
		EffectsManager.instance.PlaySoundOnce("SlowmotionOut", new SoundPlaySettings { pitch = 2f, volume = 0.4f });
		var s = UnityEngine.Object.FindObjectsOfType<SoundPlayerInstance>().Except(before).Single();
		Assert.Equal(new[] { "SlowmotionOut" }, s.audioSource.playedOneShots.Select(c => c.name));
		Assert.Equal(0.4f, s.audioSource.volume);
		Assert.Equal(2f, s.audioSource.pitch);
		Assert.False(s.audioSource.loop);
		// Lifetime is clip length divided by pitch plus 0.5 s; with pitch 2, the checks at 0.95
		// and 1.05 s pin that sum to about 1 s.
		Engine.Run(0.95f);
		Assert.True(s.gameObject.activeSelf);
		Engine.Run(0.1f);
		Assert.False(s.gameObject.activeSelf);
		EffectsManager.instance.PlaySoundOnce("SlowmotionIn", new SoundPlaySettings());
		// The pooled player is reused, and the default settings reset its pitch to 1.
		Assert.True(s.gameObject.activeSelf);
		Assert.Equal(1f, s.audioSource.pitch);
	}

	[Fact]
	public void PlayerDeathSlowmotionEasesInHoldsAndEasesBack_SecondRequestRefused()
	{
		Load("Parkour_0");
		var player = GameControllerBase.instance.stickmanPlayer;
		CameraFollow.instance.TempFollowPlayerDeath(player);
		Assert.Contains("SlowmotionIn", Played());
		Engine.Run(0.1f);
		// 0.55 at 0.1 s is halfway from 1 to 0.1, so the ease-in lasts about 0.2 s, and 0.1 holds
		// by 0.3 s.
		Assert.Equal(0.55f, Time.timeScale, 2);
		Engine.Run(0.2f);
		Assert.Equal(0.1f, Time.timeScale, 4);
		// A second request during the slow motion is refused: the scale stays at 0.1 and the
		// ease-out sound is not played yet.
		CameraFollow.instance.TempFollowPlayerDeath(player);
		Assert.Equal(0.1f, Time.timeScale, 4);
		Assert.DoesNotContain("SlowmotionOut", Played());
		Engine.Run(0.7f);
		Assert.Contains("SlowmotionOut", Played());
		Assert.InRange(Time.timeScale, 0.4f, 0.6f);
		Engine.Run(0.3f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(SlowmotionManager.SlowmotionState.none, SlowmotionManager.instance.state);
		Engine.Run(1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EventSlowmotionHoldsUntilEventAndReturnsToOldScale_StopResetsTo1()
	{
		Load("Menu");
		bool done = false;
		Time.timeScale = 0.5f;
		var sm = SlowmotionManager.instance;
		// The predicate holds the slow scale of 0.2 for as long as it returns false, here through
		// 2 s. After that the scale returns to the 0.5 set before, not to 1.
		sm.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.2f, 0.1f, 0.1f, 0.1f, () => done));
		Engine.Run(2f);
		Assert.Equal(0.2f, Time.timeScale);
		done = true;
		Engine.Run(0.2f);
		Assert.Equal(0.5f, Time.timeScale);
		sm.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.2f, 0.1f, 1f, 0.1f));
		Engine.Run(0.5f);
		// Stopping ends the effect at once, and the scale then goes to 1 rather than to the
		// earlier 0.5.
		sm.StopSlowmotion();
		Assert.False(sm.isRunningSlowmotion);
		Engine.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(SlowmotionManager.SlowmotionState.none, sm.state);
	}

	[Theory]
	[InlineData(0, "No")]
	[InlineData(1, "Yes")]
	public void DialogShowsTextAndButtons_PressClosesAndRunsOnlyThatAction(int index, string expected)
	{
		Load("Menu");
		var d = DialogWindow.instance;
		string ran = "";
		d.ShowWindow("Buy?", new DialogButtonSettings { buttonText = "No", buttonColor = d.defaultNoColor, action = () => ran += "No" },
			new DialogButtonSettings { buttonText = "Yes", buttonColor = d.defaultYesColor, action = () => ran += "Yes" });
		Assert.True(d.root.activeSelf);
		Assert.Equal("Buy?", d.dialogText.text);
		Assert.Equal(new[] { "No", "Yes" }, d.buttons.Select(b => b.GetComponentInChildren<Text>().text));
		Assert.Equal(d.defaultYesColor, d.buttons[1].GetComponent<Image>().color);
		// Index 0 is the No button and index 1 the Yes button, so each case runs only the matching
		// action and closes the window.
		d.PressButton(index);
		Assert.False(d.root.activeSelf);
		Assert.Equal(expected, ran);
	}

	[Fact]
	public void NotificationShowsOneButton_BackKeyClosesOncePerShow()
	{
		Load("Menu");
		var d = DialogWindow.instance;
		bool ran = false;
		d.ShowDefaultNotification("Poor", "OK", () => ran = true);
		Assert.True(d.buttons[0].activeSelf);
		Assert.False(d.buttons[1].activeSelf);
		Assert.Equal("OK", d.buttons[0].GetComponentInChildren<Text>().text);
		// The back key closes the notification without running its button action. After the window
		// is reopened by hand, a second press leaves it open, because closing is allowed once per
		// show.
		Input.SetKeyDown(KeyCode.Escape);
		Engine.Step();
		Assert.False(d.root.activeSelf);
		Assert.False(ran);
		d.root.SetActive(true);
		Input.SetKeyDown(KeyCode.Escape);
		Engine.Step();
		Assert.True(d.root.activeSelf);
	}

	[Fact]
	public void MoneyLastsAcrossScenesAndARestart()
	{
		Load("Menu");
		GameData.instance.money = 250;
		Load("Parkour_0");
		Assert.Equal("250$", CanvasManager.instance.inGameCanvasController.moneyText.text);
		string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file + ".other");
		PlayerPrefs.GetInt("money"); // reading another file and back makes the stand-in reload it, as a new run would
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
		Engine.Reset();
		Assert.Equal(250, GameData.instance.money);
		Assert.Equal("250$", GameData.instance.GetFormatedMoneyText());
	}
}

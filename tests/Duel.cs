/*
 * Plays the two-player duel through a child host process and checks the six round stars, the
 * winner messages and the end screen. It then checks in-process that goal motion and stopper setup
 * depend only on the random seed. Stars reduces a shown GameGui tree to the sprite names of its
 * visible star lines. Curves samples all four goal curves over time and folds each stopper's
 * settings into one number, so whole runs compare as arrays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Duel
{
	/// <summary>
	/// Keeps each line that names a star and is not [off], takes the text after its first '=' and
	/// comma-joins them; e.g. "  Star1 sprite=star" gives star.
	/// </summary>
	static string Stars(string shown)
	{
		return string.Join(",", shown.Split('\n').Where(l => l.Contains("Star") && !l.Contains("[off]")).Select(l => l.Substring(l.IndexOf('=') + 1)));
	}

	[Fact]
	public void ThreeRoundsToAWinnerWithStarsAndTheEndMessage()
	{
		var h = new HostRun();
		string o;
		using (h.Server())
			o = h.Run("wait 2", "call MenuManager BtnPlayDuello", "show Tutorial", "call MenuManager HideTutorial", "show GameGui",
				"call GameManager TouchArea", "call GameManager TouchArea2", "wait 1.1", "show Stopper(Clone)", "collide BallController GoalLeft", "collide OpponentController GoalRight",
				"trigger OpponentController Out", "show GameGui/Message", "wait 1.1", "show GameGui",
				"call GameManager TouchArea", "collide BallController Stopper", "show GameGui/Message", "wait 1.1", "show GameGui",
				"call GameManager TouchArea2", "trigger BallController Out", "wait 1.1",
				"call GameManager TouchArea", "collide OpponentController Stopper", "wait 1.1",
				"call GameManager TouchArea", "trigger OpponentController Out", "wait 1.1", "show GameGui",
				"call MenuManager BtnReplay", "show GameGui");
		Assert.DoesNotContain("[error]", o);
		Assert.Equal("Tutorial\n", HostRun.Shown(o, "Tutorial"));
		Assert.StartsWith("Stopper(Clone) texture=", HostRun.Shown(o, "Stopper(Clone)"));
		string start = HostRun.Shown(o, "GameGui");
		Assert.Contains("Name label=\"Player 1\"", start);
		Assert.Contains("Name label=\"Player 2\"", start);
		// Before play all six stars are gray.
		Assert.Equal("star_gray,star_gray,star_gray,star_gray,star_gray,star_gray", Stars(start));
		Assert.Equal("Message label=\"Winner\\nPlayer 1\"\n", HostRun.Shown(o, "GameGui/Message"));
		// The first three stars belong to Player 1 and the last three to Player 2, as the
		// second-round win by Player 2 lights the fourth.
		Assert.Equal("star,star_gray,star_gray,star_gray,star_gray,star_gray", Stars(HostRun.Shown(o, "GameGui", 1)));
		Assert.Equal("Message label=\"Winner\\nPlayer 2\"\n", HostRun.Shown(o, "GameGui/Message", 1));
		Assert.Equal("star,star_gray,star_gray,star,star_gray,star_gray", Stars(HostRun.Shown(o, "GameGui", 2)));
		string end = HostRun.Shown(o, "GameGui", 3);
		Assert.Equal("star,star,star,star,star,star_gray", Stars(end));
		Assert.Contains("Message label=\"0\\n1\"", end);
		Assert.Contains("  BtnHome\n", end);
		Assert.Contains("  BtnRestart\n", end);
		string again = HostRun.Shown(o, "GameGui", 4);
		Assert.Equal("star_gray,star_gray,star_gray,star_gray,star_gray,star_gray", Stars(again));
		// After a replay the stars are gray again and the restart button is hidden.
		Assert.Contains("BtnRestart [off]", again);
	}

	static float[] Curves(GameManager gm)
	{
		// Sixty samples 0.7 s apart cover 0 to 41.3 s of each curve; a stopper with speed 3,
		// direction true and pivot Pivot1 folds to 113.
		return Enumerable.Range(0, 60).SelectMany(i => new[] { gm.goalLeftPosCurve, gm.goalLeftSizeCurve, gm.goalRightPosCurve, gm.goalRightSizeCurve }
			.Select(c => c.Evaluate(i * 0.7f))).Concat(gm.stopperDatas.Select(d => d.speed + (d.direction ? 10 : 0) + (d.pivot.name == "Pivot1" ? 100 : 0))).ToArray();
	}

	[Fact]
	public void SameSeedGivesBothGoalsTheSameCurves()
	{
		new HostRun().Prefs();
		Engine.RegisterScene("Splash", Scenes.Splash);
		Engine.RegisterScene("Menu", Scenes.Menu);
		Engine.LoadLevel("Splash");
		Engine.Run(2);
		MenuManager.ins.BtnPlayDuello();
		MenuManager.ins.HideTutorial();
		GameManager gm = GameManager.ins;
		// Each run resets the game before seeding so no earlier state leaks in; seed 7 twice must
		// match and seed 8 must differ.
		float[][] runs = new[] { 7, 7, 8 }.Select(s => { gm.ResetGame(); UnityEngine.Random.seed = s; gm.GameStart(); return Curves(gm); }).ToArray();
		Assert.Equal(runs[0], runs[1]);
		Assert.NotEqual(runs[0], runs[2]);
		// After one frame each goal must sit where its position curve puts it for the time since
		// the game started.
		Engine.Frame();
		float t = Time.time - gm.gameStartTime;
		Assert.Equal(gm.goalLeftPosCurve.Evaluate(t), gm.goalLeft.position.z);
		Assert.Equal(gm.goalRightPosCurve.Evaluate(t), gm.goalRight.position.z);
	}
}

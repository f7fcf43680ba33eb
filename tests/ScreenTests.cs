/*
 * Walks the settings and credits screens, then checks that progress kept in a prefs file comes
 * back when the game starts again with that file. The first session plays a goal claim and buys an
 * upgrade. A second start with the same file must show the same saved state, skip the intro and
 * list the upgrade as equipped. Session.StateText gives the state lines that are compared.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	[Fact]
	public void SettingsShowTheVersionAndCreditsScrollWrapAndGoBack()
	{
		Session session = Play.Menu().Do("tap settingsButton");
		Assert.StartsWith("screens: SettingsScreen\n", Session.ScreenText());
		Assert.Contains("label versionLabel: Game version: " + GameState.gameVersion, Session.ScreenText());
		Assert.True(Play.State.settingsOn);

		Transform credits = Play.UI.credits.transform;
		// After the first 60 frames, 60 more raise the credits by 20 (a third of a unit a frame).
		// Once they wrap below their starting point they are expected at -768 × 0.51 ≈ -391.7.
		session.Do("tap creditsButton", "frames 60");
		Assert.True(Play.State.creditsOn);
		float y = credits.position.y;
		session.Do("frames 60");
		Assert.Equal(y + 20, credits.position.y, 0);
		Play.Until(() => credits.position.y < y, 5000);
		Assert.Equal(-768 * 0.51f, credits.position.y, 0);

		// A tap anywhere closes the credits and leaves the settings screen up.
		session.Do("down 100 100", "up 100 100");
		Assert.False(Play.State.creditsOn);
		Assert.StartsWith("screens: SettingsScreen\n", Session.ScreenText());
		session.Do("tap backButton");
		Assert.StartsWith("screens: MainMenu\n", Session.ScreenText());
		Assert.False(Play.State.settingsOn);
	}

	[Fact]
	public void ProgressSurvivesANewStartWithTheSameFile()
	{
		// A new temporary file, so the first start has no saved progress: the intro camera is
		// present and the stash is 0.
		string file = Path.Combine(Path.GetTempPath(), "game-" + System.Guid.NewGuid() + ".prefs");
		Session first = Play.Start(file).Do("frames 5");
		Assert.True(GameScript.introCam != null);
		Assert.Equal(0, Play.State.pickupsTotalCount);

		// Escape skips the intro. One goal is claimed, then a second run leads to the menu and
		// shop, where 200 extra screws pay for the BikeBaronHead row, tapped at its screen point.
		first.Do("key Escape", "frames 5", "tap playButton", "autojump on");
		Play.Until(() => GameState.goals[2].completed);
		first.Do("autojump off");
		Play.Fall();
		Play.Until(() => !GameState.claimingReward);
		first.Do("tap ResumeButton", "frames 30");
		Play.Fall();
		first.Do("tap menuButton", "tap shopButton", "frames 2");
		Play.State.pickupsTotalCount += 200;
		Vector3 row = GameScript.UICamera.GetComponent<Camera>().WorldToScreenPoint(Engine.Objects.Select(o => o.GetComponent<ShopItemScript>()).First(r => r != null && r.id == upgradeId.BikeBaronHead).transform.position);
		first.Do("down " + row.x + " " + row.y, "up " + row.x + " " + row.y);
		string saved = Session.StateText();
		Assert.Contains("upgrades: BikeBaronHead equipped", saved);
		Assert.Contains("goals: completed 1/12", saved);

		// The second start reads the same file, so the intro is skipped and every state line
		// except those starting player, run, counts and state matches the saved text; the shop
		// shows the item equipped.
		Session second = Play.Start(file).Do("frames 5");
		File.Delete(file);
		Assert.True(GameScript.introCam == null);
		Assert.StartsWith("screens: MainMenu\n", Session.ScreenText());
		Assert.Equal(saved.Split('\n').Where(l => !l.StartsWith("player") && !l.StartsWith("run") && !l.StartsWith("counts") && !l.StartsWith("state")),
			Session.StateText().Split('\n').Where(l => !l.StartsWith("player") && !l.StartsWith("run") && !l.StartsWith("counts") && !l.StartsWith("state")));
		second.Do("tap shopButton", "frames 2");
		Assert.Contains("label price: Equipped", Session.ScreenText());
	}
}

/*
 * Drives whole runs through Play and Session commands and checks how goals progress, get claimed
 * and fill their slots. During a run, a completed goal only shows its notification; the claim
 * waits until the player falls, when the goals view replaces the game-over screen. Each claim pays
 * its reward into the stash, swaps the slot for a new goal and moves the completed count. When the
 * list of goals runs out, slots empty to -1 and, after the last claim, the finished panel appears.
 * The goals and the claiming flag are static on GameState, while the per-game state is reached
 * through Play.State.
 */
using UnityEngine;
using Xunit;

public class GoalTests
{
	/// <summary>
	/// Expression-bodied, so each use reads whatever state object Play holds at that moment.
	/// </summary>
	static GameState state => Play.State;

	/// <summary>
	/// Sets the completed count to how many ids were passed rather than adding to it: Claimed(1, 2,
	/// 3) marks three goals and gives a count of 3.
	/// </summary>
	static void Claimed(params int[] keys)
	{
		foreach (int key in keys) GameState.goals[key].claimed = true;
		GameState.completedGoalsCount = keys.Length;
	}

	[Fact]
	public void CompletedRunGoalIsNotifiedThenClaimedAfterTheRun()
	{
		Session session = Play.Run().Do("autojump on");
		// Autojump keeps hopping until goal 2 completes; its notification text is expected at once
		// while the run carries on.
		Play.Until(() => GameState.goals[2].completed);
		Assert.Contains("label GoalDescription: Land on 5 planets in one run", Session.ScreenText());
		Assert.True(state.goalCompleted);
		// Within 200 frames the notification is expected to have left the screen.
		session.Do("frames 200");
		Assert.DoesNotContain("GoalNotification", Session.ScreenText());

		session.Do("autojump off");
		int stash = state.pickupsTotalCount;
		// Falling ends the run; with a goal waiting, the goals view opens instead of the game-over
		// screen and still reads 0/12 while the claim plays out.
		Play.Fall();
		Assert.True(state.goalsOn);
		Assert.Contains("label GoalsCountLabel: 0/12 goals completed", Session.ScreenText());
		Assert.DoesNotContain("GameOverScreen", Session.ScreenText());

		// After the claim, slot 2 holds goal 4, whose text Goal2Label shows. The stash has grown
		// by the 75 this goal pays, and the slot's new icon is on.
		Play.Until(() => !GameState.claimingReward);
		session.Do("frames 30");
		string screen = Session.ScreenText();
		Assert.Contains("label GoalsCountLabel: 1/12 goals completed", screen);
		Assert.Contains("label Goal2Label: Fly 100M in one run", screen);
		Assert.Equal(stash + 75, state.pickupsTotalCount);
		Assert.Equal(new[] { 1, 4, 3 }, state.active_goals);
		Assert.True(GameState.goals[2].claimed);
		Assert.True(Play.UI.pauseScreen.Goal2NewIcon.gameObject.activeSelf);
		Assert.False(state.goalCompleted);

		// Resume starts a fresh run, so the score is expected back at 0.
		session.Do("tap ResumeButton", "frames 5");
		Assert.False(state.pauseOn);
		Assert.Equal(gameState.Game, state.currentGameState);
		Assert.Equal(0, Play.Player.score);
	}

	[Fact]
	public void OnlyActiveGoalsCountTheirOwnEvents()
	{
		Play.Run();
		GameState.goals[2].currentValue = 0;
		// Five different events fire once each; only the active goals 1 to 3 move, by one step
		// each, while goals 5 and 6, which sit in no slot, stay at 0.
		state.jumped();
		state.doubleJumped();
		state.landedOnPlanet();
		state.died();
		state.tripleJumped();

		Assert.Equal(new float[] { 1, 1, 1 }, new[] { GameState.goals[1].currentValue, GameState.goals[2].currentValue, GameState.goals[3].currentValue });
		Assert.Equal(0, GameState.goals[5].currentValue);
		Assert.Equal(0, GameState.goals[6].currentValue);

		// From 9, two jumps are expected to end at 10, not 11: the goal completes at 10 and stops
		// counting, and its notification appears.
		GameState.goals[1].currentValue = 9;
		state.jumped();
		state.jumped();
		Assert.True(GameState.goals[1].completed);
		Assert.Equal(10, GameState.goals[1].currentValue);
		Assert.True(Play.UI.goalNotification.gameObject.activeSelf);
	}

	[Fact]
	public void DistanceGoalFollowsTheRunsDistance()
	{
		Session session = Play.Run();
		// Slot 0 is switched to goal 4 (fly 100M): a distance of 99 leaves it open and 100
		// completes it on the next frame.
		state.active_goals[0] = 4;
		Play.Player.currentDistance = 99;
		session.Do("frames 1");
		Assert.False(GameState.goals[4].completed);
		Play.Player.currentDistance = 100;
		session.Do("frames 1");
		Assert.True(GameState.goals[4].completed);
	}

	[Fact]
	public void RunGoalsStartAgainAfterARunOthersKeepTheirCount()
	{
		Play.Run();
		GameState.goals[1].currentValue = 5;
		GameState.goals[2].currentValue = 5;
		GameState.goals[2].completed = true;
		GameState.goals[3].currentValue = 2;
		// Goal 1 is expected back at 0 after the fall, while goals 2 and 3 keep their 5 and 2.
		state.goalCompleted = false;

		Play.Fall();

		Assert.Equal(0, GameState.goals[1].currentValue);
		Assert.Equal(5, GameState.goals[2].currentValue);
		Assert.Equal(2, GameState.goals[3].currentValue);
	}

	[Fact]
	public void SeveralCompletedGoalsAreClaimedOneAfterAnother()
	{
		Play.Run();
		GameState.goals[1].completed = true;
		GameState.goals[3].completed = true;
		state.goalCompleted = true;
		int stash = state.pickupsTotalCount;

		// Goals 1 and 3 are both complete. The first claim puts goal 4 in slot 0 ({4, 2, 3}) while
		// claiming is still on, and the second puts goal 5 in the third slot ({4, 2, 5}), with 150
		// added in all (50 plus 100).
		Play.Fall();
		Play.Until(() => GameState.completedGoalsCount == 1);
		Assert.Contains(Engine.Objects, o => o.name == "PickupGoals");
		Assert.Equal(new[] { 4, 2, 3 }, state.active_goals);
		Assert.True(GameState.claimingReward);
		Play.Until(() => !GameState.claimingReward);

		Assert.Equal(2, GameState.completedGoalsCount);
		Assert.Equal(new[] { 4, 2, 5 }, state.active_goals);
		Assert.Equal(stash + 50 + 100, state.pickupsTotalCount);
	}

	[Fact]
	public void ClaimWithNoGoalLeftMovesTheEmptySlotToTheEnd()
	{
		Play.Run();
		// Goals 1 to 9 are claimed and 10 to 12 are active. Claiming 11 leaves no goal to draw, so
		// the later slot shifts left and -1 fills the end: {10, 11, 12} becomes {10, 12, -1}. The
		// second label then shows goal 12 at 0/500.
		Claimed(1, 2, 3, 4, 5, 6, 7, 8, 9);
		state.active_goals = new[] { 10, 11, 12 };
		GameState.goals[11].completed = true;
		state.goalCompleted = true;

		Play.Fall();
		Play.Until(() => !GameState.claimingReward);

		Assert.Equal(new[] { 10, 12, -1 }, state.active_goals);
		Assert.Contains("label Goal2Label: Jump 500 times (0/500)", Session.ScreenText());
		Assert.False(Play.UI.pauseScreen.GameFinished.activeSelf);
	}

	[Fact]
	public void LastClaimShowsTheFinishedPanelAndClaimRewardStartsANewGame()
	{
		Session session = Play.Run();
		// With 11 goals claimed and only goal 12 left, claiming it makes 12/12. The finished panel
		// and the ClaimReward button then take the place of the goals group and Resume.
		Claimed(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
		state.active_goals = new[] { 12, -1, -1 };
		GameState.goals[12].completed = true;
		state.goalCompleted = true;

		Play.Fall();
		Play.Until(() => !GameState.claimingReward);

		PauseScreenScript pause = Play.UI.pauseScreen;
		Assert.Equal(12, GameState.completedGoalsCount);
		Assert.True(pause.GameFinished.activeSelf);
		Assert.False(pause.GoalsGroup.activeSelf);
		Assert.True(pause.ClaimRewardButton.activeSelf);
		Assert.False(pause.ResumeButton.activeSelf);
		Assert.True(state.gameFinished);
		Assert.Contains("label GoalsCountLabel: 12/12 goals completed", Session.ScreenText());

		// ClaimReward starts a new run, and a fall after it is still expected to open the goals
		// view.
		session.Do("tap ClaimRewardButton", "frames 5");
		Assert.Equal(gameState.Game, state.currentGameState);
		Assert.False(state.pauseOn);
		Play.Fall();
		Assert.True(state.goalsOn);
	}
}

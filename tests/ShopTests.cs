/*
 * Drives the spaceship shop through the session: each test sets the screw stash, opens the shop
 * from the main menu and taps rows where they sit on screen. Row finds a row by upgrade id among
 * live objects, Price reads its label and Tap turns the row's world position into pointer
 * commands. The tests cover buying, equipping, the refusal dialog, scrolling by drag and wheel,
 * and what equipped upgrades change in a run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static GameState state => Play.State;

	static Session OpenShop(int stash)
	{
		Session session = Play.Menu();
		// Set after the menu is up but before the shop button is tapped; purchases are then read
		// off this count.
		state.pickupsTotalCount = stash;
		return session.Do("tap shopButton", "frames 2");
	}

	/// <summary>
	/// First throws if no live row carries this id.
	/// </summary>
	static ShopItemScript Row(upgradeId id) => Engine.Objects.Select(o => o.GetComponent<ShopItemScript>()).First(r => r != null && r.id == id);

	static string Price(upgradeId id) => Row(id).price.GetComponent<tk2dTextMesh>().text;

	/// <summary>
	/// Presses on the row, moves by dy screen pixels and releases.
	/// </summary>
	static void Tap(Session session, upgradeId id, float dy = 0)
	{
		// The UI camera maps the row to screen pixels, so the down and up commands land on it.
		Vector3 point = GameScript.UICamera.GetComponent<Camera>().WorldToScreenPoint(Row(id).transform.position);
		// With dy 0 this is a plain tap; a nonzero dy turns it into a drag.
		session.Do("down " + point.x + " " + point.y, "up " + point.x + " " + (point.y + dy));
	}

	[Fact]
	public void ShopListsUpgradesBuysTogglesAndRefusesWhatTheStashCannotPay()
	{
		Session session = OpenShop(1000);
		string screen = Session.ScreenText();
		Assert.StartsWith("screens: SpaceshipScreen\n", screen);
		foreach (GameState.Upgrade upgrade in GameState.upgrades.Values) {
			Assert.Contains("label description: " + upgrade.description + "\n", screen);
			Assert.Contains("label price: " + string.Format("{0:n0}", upgrade.price) + "\n", screen);
		}

		// The head costs 200, so 1000 falls to 800, and it shows on both the player and the shop's
		// preview character.
		Tap(session, upgradeId.BikeBaronHead);
		Assert.Equal(800, state.pickupsTotalCount);
		Assert.Equal("Equipped", Price(upgradeId.BikeBaronHead));
		Assert.True(Play.Player.character.GetComponent<PlayerCharacterScript>().headBikeBaron.enabled);
		Assert.True(Play.UI.spaceshipScreen.playerCharacter.GetComponent<PlayerCharacterScript>().headBikeBaron.enabled);
		// Later taps only switch between equipped and purchased, and the stash stays at 800.
		Tap(session, upgradeId.BikeBaronHead);
		Assert.Equal("Purchased", Price(upgradeId.BikeBaronHead));
		Assert.False(Play.Player.character.GetComponent<PlayerCharacterScript>().headBikeBaron.enabled);
		Tap(session, upgradeId.BikeBaronHead);
		Assert.Equal("Equipped", Price(upgradeId.BikeBaronHead));
		Assert.Equal(800, state.pickupsTotalCount);

		// An upgrade the stash cannot pay opens a dialog and charges nothing.
		Tap(session, upgradeId.FastestJump);
		Assert.Contains("label messageLabel: Not enough screws", Session.ScreenText());
		Assert.True(state.dialogOn);
		Assert.Equal(800, state.pickupsTotalCount);
		// While the dialog is up, a tap on another row only closes it and buys nothing.
		Tap(session, upgradeId.BikeBaronBody);
		session.Do("frames 1");
		Assert.False(state.dialogOn);
		Assert.DoesNotContain("DialogScreen", Session.ScreenText());
		Assert.False(GameState.upgrades[upgradeId.BikeBaronBody].purchased);

		session.Do("tap mainMenuButton");
		Assert.StartsWith("screens: MainMenu\n", Session.ScreenText());
		session.Do("tap shopButton", "tap playButton", "frames 5");
		Assert.Equal(gameState.Game, state.currentGameState);
	}

	[Fact]
	public void PriceIsPaidOnlyWhenTheStashHoldsIt()
	{
		// 199 is one screw short of the head's price.
		Session session = OpenShop(199);
		Tap(session, upgradeId.BikeBaronHead);
		Assert.False(GameState.upgrades[upgradeId.BikeBaronHead].purchased);
		Assert.Equal(199, state.pickupsTotalCount);

		// Dismisses the refusal dialog before the stash is topped up.
		session.Do("down", "up", "frames 1");
		// Exactly the price is enough and leaves the stash at zero.
		state.pickupsTotalCount = 200;
		Tap(session, upgradeId.BikeBaronHead);
		Assert.True(GameState.upgrades[upgradeId.BikeBaronHead].purchased);
		Assert.Equal(0, state.pickupsTotalCount);
	}

	[Fact]
	public void DraggingOrWheelingMovesTheListAndADragIsNoTap()
	{
		Session session = OpenShop(10000);
		Transform list = Play.UI.spaceshipScreen.upgradesList;

		// The list follows the pointer, then carries on at 90% of the drag's speed either way.
		Tap(session, upgradeId.FasterJump, 40);
		Assert.False(GameState.upgrades[upgradeId.FasterJump].purchased);
		Assert.Equal(40 + 36, list.localPosition.y, 1);
		// The upper bound the list is expected to settle at, derived from the number of upgrades.
		float top = GameState.upgrades.Count * 23f - 154f;
		session.Do("frames 300");
		Assert.Equal(top, list.localPosition.y, 1);
		Tap(session, upgradeId.FasterJump, -40);
		// Dragging 40 down from the bound moves the list back by 40 plus a 36 carry-on.
		Assert.Equal(top - 76, list.localPosition.y, 1);

		session.Do("frames 300", "wheel -5");
		// A wheel step of -5 moves the list up past 80.
		Assert.True(list.localPosition.y > 80);

		session.Do("frames 300");
		// A one-pixel move still counts as a tap and buys the row.
		Tap(session, upgradeId.FasterJump, 1);
		Assert.True(GameState.upgrades[upgradeId.FasterJump].purchased);
	}

	[Fact]
	public void EquippedUpgradesChangeTheRun()
	{
		Session session = Play.Menu();
		foreach (upgradeId id in new[] { upgradeId.TripleJump, upgradeId.PickupsMultiplier2x, upgradeId.PickupRange2x, upgradeId.TrailPrediction }) {
			// Purchased and equipped are set directly, so nothing is paid.
			GameState.upgrades[id].purchased = GameState.upgrades[id].equipped = true;
		}
		session.Do("tap playButton", "frames 30");
		PlayerScript player = Play.Player;
		Assert.Equal(2, player.multiplier);

		// A held press then a release jumps, and the trail prediction sprite is shown.
		session.Do("down", "frames 20", "up", "frames 10");
		Assert.True(Play.Find("BestTrail").GetComponent<SpriteRenderer>().enabled);
		session.Do("down", "up", "frames 5");
		float vy = player.velocity.y;
		session.Do("down", "up");
		// This tap still adds over 50 to vertical speed in mid-air.
		Assert.True(player.velocity.y > vy + 50);
		session.Do("frames 5");
		vy = player.velocity.y;
		session.Do("down", "up");
		// This tap adds nothing, so the air jumps are used up.
		Assert.True(player.velocity.y < vy);

		// A unit vector at right angles to the flight.
		Vector3 side = new Vector3(-player.velocity.y, player.velocity.x, 0).normalized;
		PickupScript pickup = ((GameObject)Object.Instantiate(Resources.Load("Pickup"), player.transform.position + side * 35, Quaternion.identity)).GetComponent<PickupScript>();
		GameScript.pickups.Add(999, pickup);
		session.Do("frames 2");
		// Collected at 35 units to the side, and the doubled multiplier makes it worth 2.
		Assert.False(pickup.visible);
		Assert.Equal(2, player.score);
	}
}

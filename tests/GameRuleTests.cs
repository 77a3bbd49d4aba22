/*
 * Calls the game and party managers of a booted game directly to check speed locks that count,
 * state changes that ignore unknown names and go back through a history, item lists that read
 * amounts, and taking items and value across the party.
 */
using System.Linq;
using Xunit;

/// <summary>The rules under the jobs that need a loaded game: speed locks, states, item lists and taking items.</summary>
public class GameRuleTests
{
    [Fact]
    public void SpeedLocksCountAndStatesReturnThroughTheirHistory()
    {
        using (var play = new Play())
        {
            var game = Play.Game;
            game.LockSpeed(TravelSpeed.FAST, true);
            game.LockSpeed(TravelSpeed.FAST, true);
            game.LockSpeed(7, true);
            // After two FAST locks, one unlock leaves FAST blocked, so the locks are counted. The
            // out-of-range 7 is locked too.
            game.UnlockSpeed(TravelSpeed.FAST);
            play.Run("wait 0.1");
            Assert.False(game.IsSpeedAllowed(TravelSpeed.FAST));
            game.LockSpeed(TravelSpeed.FAST, false);
            play.Run("wait 0.1");
            Assert.True(game.IsSpeedAllowed(TravelSpeed.FAST));
            // With every speed locked the next frame must not throw, and the current speed falls
            // to REST.
            for (int speed = 0; speed < (int)TravelSpeed.COUNT; speed++) game.LockSpeed(speed, true);
            Assert.DoesNotContain("Exception", play.Run("wait 0.1"));
            Assert.Equal(TravelSpeed.REST, game.CurrentTravelSpeedType);
            for (int speed = 0; speed < (int)TravelSpeed.COUNT; speed++) game.LockSpeed(speed, false);

            // story maps to INTRO, while the unknown flying leaves the state unchanged.
            game.SetState("story");
            Assert.Equal(GameState.INTRO, game.GameState);
            game.SetState("flying");
            Assert.Equal(GameState.INTRO, game.GameState);
            game.SetState("menu");
            game.PreviousGameState();
            Assert.Equal(GameState.INTRO, game.GameState);
            game.SetState("running");
            // Going back from MENU returns to INTRO, but going back after running keeps RUNNING.
            game.PreviousGameState();
            Assert.Equal(GameState.RUNNING, game.GameState);
        }
    }

    [Fact]
    public void ItemListsParseAmountsAndTakingSpansTheParty()
    {
        using (var play = new Play())
        {
            var items = cItemManager.main;
            // bread 2 yields two entries, coin x and stone one each, and the empty entry and wine
            // 0 none. The empty entry also logs the empty-id message.
            Assert.Equal(new[] { "bread", "bread", "coin", "stone" }, items.GetItemList(new[] { "bread 2", "coin x", "", "wine 0", "stone" }));
            var dictionary = items.GetItemDictionary(new[] { "bread 3", "nothing 2", "coin" });
            // nothing is unknown and dropped, so only bread 3 and the bare coin, counted once,
            // remain.
            Assert.Equal(new[] { 3, 1 }, dictionary.Values);
            Assert.Contains("Item id is an empty string.", play.Run());

            var party = cCharacterManager.main;
            cCharacter anna = party.GetCharacter("_anna"), ben = party.GetCharacter("_ben");
            ben.Inventory.ReceiveItem("bread");
            // Anna's two bread plus Ben's one make the three taken, which leaves neither of them
            // any bread.
            Assert.True(party.TakeFromActiveOrAnyCharacter("bread", 3));
            Assert.Equal(0, anna.Inventory.GetItemCount("bread") + ben.Inventory.GetItemCount("bread"));
            Assert.False(party.TakeFromActiveOrAnyCharacter("wine", 1));
            Assert.False(anna.Inventory.RemoveItem("waterskin", 2));
            Assert.False(anna.Inventory.HasItem("waterskin"));
            Assert.False(anna.Inventory.ReceiveItem("nothing"));

            int before = ben.Inventory.List.Sum(i => (int)i.value);
            party.RemoveItemValue(2);
            // RemoveItemValue(2) lowers Ben's total item value by exactly 2, while 0.5 removes
            // nothing.
            Assert.Equal(before - 2, ben.Inventory.List.Sum(i => (int)i.value));
            party.RemoveItemValue(0.5f);
            Assert.Equal(before - 2, ben.Inventory.List.Sum(i => (int)i.value));
        }
    }
}

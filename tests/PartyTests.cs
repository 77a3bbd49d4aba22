/*
 * Checks the party and its items through Play sessions: character placement, need bars and their
 * colours, properties that follow resources, floating infos, and the character panel with its
 * voices. It also covers using, giving, dropping and stacking items, flowers that appear along the
 * road, and merchant trades. Anna and Ben are looked up by id on each access, so they refer to the
 * objects of the session that is running. Most steps change a resource or an inventory directly,
 * run a few frames, and read the result from printed output or from the live objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The party, inventories and items, flower picking and merchant trade.</summary>
public class PartyTests
{
    static cCharacter Anna { get { return cCharacterManager.main.GetCharacter("_anna"); } }
    static cCharacter Ben { get { return cCharacterManager.main.GetCharacter("_ben"); } }

    [Fact]
    public void ThePartyShowsItsNeedsAndThePanelFollowsTheActiveCharacter()
    {
        using (var play = new Play())
        {
            play.NewGame();
            play.Run("wait 1");
            // In the first level Anna stands 1.5 units ahead of Ben.
            Assert.Equal(new Vector3(1.5f, 0, 0), Anna.transform.localPosition);
            Assert.Equal(new Vector3(0, 0, 0), Ben.transform.localPosition);

            // The hunger bar is 2 pixels wide per point: 50 gives a width of 100 in the yellow
            // tone and 80 gives 160 in the red one. The warning icon and the general state take
            // the bar's colour.
            Anna.SetResource(ResourceType.HUNGER, 50);
            string medium = play.Run("wait 0.1", "show Bar_hunger", "show Character(Clone)");
            Assert.Contains("Image Fill: sprite=bar color=RGBA(1, 0.8, 0.384, 1) enabled=True size=(100, 20)", medium);
            Assert.Contains("SpriteRenderer Warning1/Icon: sprite=state_hunger color=RGBA(1, 0.8, 0.384, 1) enabled=True", medium);
            Assert.Contains("SpriteRenderer StateGeneral: sprite=state_general color=RGBA(1, 0.8, 0.384, 1)", medium);
            Anna.SetResource(ResourceType.HUNGER, 80);
            Assert.Contains("color=RGBA(0.784, 0.239, 0.078, 1) enabled=True size=(160, 20)", play.Run("wait 0.1", "show Bar_hunger"));

            // Each Alpha5 press adds 10 to resource index 4. Adding 40 gives Anna _drunk, and
            // taking 20 back removes it, so the property follows the value rather than staying
            // once set.
            play.Run("key Alpha5", "key Alpha5", "key Alpha5", "key Alpha5");
            Assert.True(Anna.HasProperty("_drunk"));
            Assert.Contains("Drunk", play.Run("show Properties"));
            play.Run("key LeftShift+Alpha5", "key LeftShift+Alpha5");
            Assert.False(Anna.HasProperty("_drunk"));
            // Adding 40 injury and 40 sickness gives _hurt and _sick after one frame.
            Anna.IncrementResource(ResourceType.INJURY, 40);
            Anna.IncrementResource(ResourceType.SICKNESS, 40);
            play.Run("wait 0.1");
            Assert.True(Anna.HasProperty("_hurt") && Anna.HasProperty("_sick"));

            // Two doubt increments in the same frame show one floating info at first and two a
            // second later, so the second is held back rather than shown at once.
            play.Run("wait 10");
            Anna.IncrementResource(ResourceType.DOUBT, 5);
            Anna.IncrementResource(ResourceType.DOUBT, 5);
            play.Run("wait 0.1");
            Assert.Single(Anna.GetComponentsInChildren<cFloatingInfo>());
            play.Run("wait 1");
            Assert.Equal(2, Anna.GetComponentsInChildren<cFloatingInfo>().Length);

            string panel = play.Run("show CharacterPanel");
            Assert.Contains("Text Name: \"Anna\"", panel);
            Assert.Contains("Text ShortText: \"The leader\"", panel);
            Assert.Contains("Text Inventory/Slot1/ItemLabel: \"Bread\"", panel);
            // Numbers opens the additional info with the raw values, and F15 turns it off again.
            Assert.Contains("Zweifel: ", play.Run("click Numbers", "wait 0.1", "show AdditionalInfo"));
            Assert.Contains("enabled=False", play.Run("key F15", "show AdditionalInfo"));

            // With two characters, Next then Previous twice goes from Anna to Ben, to Anna, then
            // to Ben, so Previous wraps past the first. Ben's voice then plays without an
            // exception.
            string voices = play.Run("click NextCharacter", "click PreviousCharacter", "click PreviousCharacter", "wait 0.5", "show CharacterPanel");
            Assert.Same(Ben, cCharacterInfo.main.ActiveCharacter);
            Assert.DoesNotContain("Exception", voices);
            Assert.Contains("AudioSource: clip=voice_ben", voices);
            play.Run("click Character(Clone)");
            Assert.Same(Anna, cCharacterInfo.main.ActiveCharacter);
            // Clicking the first character plays Person 01, and clicking the second plays Person
            // 02.
            Assert.Contains("oneShot=Person 01", play.Run("show Sound"));
            Assert.Contains("oneShot=Person 02", play.Run("click Character(Clone)#2", "show Sound"));
        }
    }

    [Fact]
    public void ItemsAreUsedGivenDroppedAndKeptWithinTheSlots()
    {
        using (var play = new Play())
        {
            play.NewGame();
            Assert.Contains("Text Count: \"2\"", play.Run("show Slot1"));
            Anna.SetResource(ResourceType.HUNGER, 50);
            string used = play.Run("drag Slot1 UseArea", "show Sound", "show UseParticles");
            // Bread takes 30 off hunger, bringing it from 50 to 20, and uses one of the two in the
            // stack.
            Assert.Equal(20, Anna.GetResource(ResourceType.HUNGER), 0);
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            Assert.Contains("oneShot=item_bread", used);
            Assert.Contains("plays=1", used);

            // While the bandits popup is open, dragging out of a slot does nothing. The flee
            // answer closes the popup.
            play.StartEvent("bandits", "wait 0.1", "drag Slot1 nothing", "wait 0.1");
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            play.Run("click Flee Pursuers +2 km", "wait 0.2");

            // Dropping onto Ben gives him the waterskin and makes him the active character.
            play.Run("drag Slot2 Character(Clone)#2");
            Assert.Equal(1, Ben.Inventory.GetItemCount("waterskin"));
            Assert.Same(Ben, cCharacterInfo.main.ActiveCharacter);
            // Dragging onto the active character's own panel keeps the item where it was.
            play.Run("click Character(Clone)", "drag Slot1 CharacterPanel");
            Assert.Same(Anna, cCharacterInfo.main.ActiveCharacter);
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            // Dragging to nothing removes the bread and leaves a DroppedItem in the world.
            play.Run("drag Slot1 nothing", "wait 0.1");
            Assert.Equal(0, Anna.Inventory.GetItemCount("bread"));
            Assert.NotNull(GameObject.Find("DroppedItem(Clone)"));

            // The amulet lowers its holder's doubt rate by 50. Anna's rate is 30 with it and 80
            // once she gives it away, and Ben holds it at 50.
            Anna.Inventory.ReceiveItem("amulet");
            Assert.Equal(30, Anna.GetResourceRate(ResourceType.DOUBT));
            play.Run("drag Slot1 Character(Clone)#2");
            Assert.Equal(80, Anna.GetResourceRate(ResourceType.DOUBT));
            Assert.Equal(50, Ben.GetResourceRate(ResourceType.DOUBT));

            // Six different items fill both inventories. Another bread still stacks, but a
            // waterskin is refused, and well_fill drops Ben's waterskin into the world instead.
            foreach (var c in new[] { Anna, Ben })
            {
                c.Inventory.ClearItems();
                foreach (var id in new[] { "bread", "coin", "herbs", "wine", "bandage", "amulet" }) c.Inventory.ReceiveItem(id);
            }
            Assert.True(Anna.Inventory.ReceiveItem("bread"));
            Assert.False(Anna.Inventory.ReceiveItem("waterskin"));
            Assert.Contains("Inventory of _ben full.", play.StartEvent("well_fill"));
            Assert.Contains(Object.FindObjectsOfType<cDraggableItem>(), d => d.Item.id == "waterskin");
        }
    }

    static cDraggableItem Flower() { return Object.FindObjectsOfType<cDraggableItem>().FirstOrDefault(d => d.name == "FlowerItem(Clone)"); }

    [Fact]
    public void FlowersAppearOnTheWayAndArePickedGivenOrMissed()
    {
        using (var play = new Play())
        {
            play.NewGame();
            float start = Play.Game._travelProgress;
            // A flower appears 9 to 15.3 units of travel after the start, at x near 9.
            play.Travel(10, () => Flower() != null);
            Assert.InRange(Play.Game._travelProgress - start, 9, 15.3f);
            var flower = Flower();
            Assert.InRange(flower.transform.position.x, 8.9f, 9.1f);
            float x = flower.transform.position.x;
            play.Run("wait 0.1");
            // While running, the flower drifts 1 unit per 0.1 s, which is 10 per second. If a
            // popup opens during the wait, it holds its place.
            Assert.Equal(Play.Game.GameState == GameState.RUNNING ? x - 1 : x, flower.transform.position.x, 3);
            string item = flower.Item.id;
            int held = Anna.Inventory.GetItemCount(item);
            // Clicking the flower gives its item to the active character.
            play.Run("click FlowerItem(Clone)", "wait 0.1");
            Assert.Equal(held + 1, Anna.Inventory.GetItemCount(item));
            // A destroyed Unity object compares false, so this checks that picking the flower
            // removed it.
            Assert.False(flower);

            play.Travel(15, () => Flower() != null);
            flower = Flower();
            // Dragging the flower to nothing leaves it on the road, still on the right of the
            // screen. Dragging it onto Ben then gives it to him.
            play.Run("wait 0.5", "drag FlowerItem(Clone) nothing", "wait 0.6");
            Assert.True(flower);
            Assert.InRange(Camera.main.WorldToScreenPoint(flower.transform.position).x, 1100, 1536);
            item = flower.Item.id;
            held = Ben.Inventory.GetItemCount(item);
            play.Run("drag FlowerItem(Clone) Character(Clone)#2", "wait 0.1");
            Assert.Equal(held + 1, Ben.Inventory.GetItemCount(item));

            play.Travel(15, () => Flower() != null);
            flower = Flower();
            float last = 0;
            // Steps 0.1 s at a time until the flower is gone, keeping its last position. A missed
            // flower is removed between x −9.6 and −8, and 100 steps bound the wait.
            for (int i = 0; i < 100 && flower; i++)
            {
                last = flower.transform.position.x;
                play.Travel(0.1f);
            }
            Assert.False(flower);
            Assert.InRange(last, -9.6f, -8);
        }
    }

    [Fact]
    public void TheMerchantTradesByTheValueOfTheOffer()
    {
        using (var play = new Play())
        {
            play.NewGame();
            string goods = play.StartEvent("trader", "wait 0.1", "click Continue", "wait 0.1", "show");
            // The trader greets the party and lists each of its goods as chosen out of held, with
            // happiness at 0%.
            Assert.Contains("Trader\nWhat will it be?\n[Trade]\n[Leave]\nAmulet\n0/1\nBandage\n0/2\nBread\n0/3\n0%", goods);

            // Offer slots follow the goods order, not the click order: clicking Bread then Amulet
            // still puts Amulet first. A second click on a goods slot takes that item back out.
            string offer = play.Run("click GoodsSlot3", "click GoodsSlot1", "show MerchantPopup(Clone)");
            Assert.Contains("Text MerchantGoods/MerchantGoodsDisplay/GoodsSlot3/Count: \"1/3\"", offer);
            Assert.Contains("Text MerchantOffer/MerchantOfferDisplay/OfferSlot1/ItemLabel: \"Amulet\"", offer);
            Assert.Contains("Text MerchantOffer/MerchantOfferDisplay/OfferSlot2/ItemLabel: \"Bread\"", offer);
            Assert.DoesNotContain("OfferSlot1/ItemLabel: \"Amulet\"", play.Run("click GoodsSlot1", "show MerchantPopup(Clone)"));

            // Clicking Slot1 moves one bread from Anna into the player offer, which gives 33%
            // happiness and a bar width of 66, 2 per percent. Clicking the offered bread returns
            // it.
            play.Run("click Slot1", "wait 0.1");
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            Assert.Contains("Text Happiness: \"33%\"", play.Run("show MerchantPopup(Clone)"));
            Assert.Contains("size=(66.", play.Run("show HappinessBar"));
            play.Run("click PlayerOfferSlot1", "wait 0.1");
            Assert.Equal(2, Anna.Inventory.GetItemCount("bread"));
            Anna.Inventory.ReceiveItem("wine");
            Ben.Inventory.ReceiveItem("wine");
            // With wine in both inventories, offering from Anna's third slot reaches 100%. Trade
            // then starts the success event: her wine leaves and one bread is bought, bringing her
            // to 3.
            play.Run("click Slot3", "wait 0.1");
            Assert.Contains("Text Happiness: \"100%\"", play.Run("show MerchantPopup(Clone)"));
            Assert.Contains("Starting event: _merchantsuccess", play.Run("click Trade"));
            Assert.Equal(0, Anna.Inventory.GetItemCount("wine"));
            Assert.Equal(3, Anna.Inventory.GetItemCount("bread"));
            play.Run("wait 0.1", "click Continue", "wait 0.1");

            // Key E starts the trader again because the event id is still set. This time Ben
            // offers from his first slot for a bandage, at 0%.
            play.Run("key E", "wait 0.1", "click Continue", "wait 0.1", "click GoodsSlot2", "click Character(Clone)#2", "click Slot1", "wait 0.1");
            Assert.Contains("Text Happiness: \"0%\"", play.Run("show MerchantPopup(Clone)"));
            string refused = "";
            // Trade is retried up to 50 times until the fail event prints. Afterwards Ben still
            // has his three coins and no bandage.
            for (int i = 0; i < 50 && !refused.Contains("_merchantfail\n"); i++) refused += play.Run("click Trade", "wait 0.1", "click Continue", "wait 0.1");
            Assert.Contains("_merchantfail\n", refused);
            Assert.Equal(3, Ben.Inventory.GetItemCount("coin"));
            Assert.Equal(0, Ben.Inventory.GetItemCount("bandage"));

            // Leaving with an offer placed starts the cancel event, and Ben still has three coins
            // afterwards.
            play.Run("key E", "wait 0.1", "click Continue", "wait 0.1", "click Slot1", "wait 0.1");
            Assert.Contains("Starting event: _merchantcancel", play.Run("click Leave"));
            Assert.Equal(3, Ben.Inventory.GetItemCount("coin"));
        }
    }
}

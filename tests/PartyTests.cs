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
            Assert.Equal(new Vector3(1.5f, 0, 0), Anna.transform.localPosition);
            Assert.Equal(new Vector3(0, 0, 0), Ben.transform.localPosition);

            Ben.SetResourceRate(ResourceType.HUNGER, 50);
            float anna = Anna.GetResource(ResourceType.HUNGER), ben = Ben.GetResource(ResourceType.HUNGER);
            play.Run("wait 1");
            Assert.Equal(anna + 0.4f, Anna.GetResource(ResourceType.HUNGER), 3);
            Assert.Equal(ben + 0.2f, Ben.GetResource(ResourceType.HUNGER), 3);

            Anna.SetResource(ResourceType.HUNGER, 50);
            string medium = play.Run("wait 0.1", "show Bar_hunger", "show Character(Clone)");
            Assert.Contains("Image Fill: sprite=bar color=RGBA(1, 0.8, 0.384, 1) enabled=True size=(100, 20)", medium);
            Assert.Contains("SpriteRenderer Warning1/Icon: sprite=state_hunger color=RGBA(1, 0.8, 0.384, 1) enabled=True", medium);
            Assert.Contains("SpriteRenderer StateGeneral: sprite=state_general color=RGBA(1, 0.8, 0.384, 1)", medium);
            Anna.SetResource(ResourceType.HUNGER, 80);
            Assert.Contains("color=RGBA(0.784, 0.239, 0.078, 1) enabled=True size=(160, 20)", play.Run("wait 0.1", "show Bar_hunger"));

            play.Run("key Alpha5", "key Alpha5", "key Alpha5", "key Alpha5");
            Assert.True(Anna.HasProperty("_drunk"));
            Assert.Contains("Drunk", play.Run("show Properties"));
            play.Run("key LeftShift+Alpha5", "key LeftShift+Alpha5");
            Assert.False(Anna.HasProperty("_drunk"));
            Anna.IncrementResource(ResourceType.INJURY, 40);
            Anna.IncrementResource(ResourceType.SICKNESS, 40);
            play.Run("wait 0.1");
            Assert.True(Anna.HasProperty("_hurt") && Anna.HasProperty("_sick"));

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
            Assert.Contains("Zweifel: ", play.Run("click Numbers", "wait 0.1", "show AdditionalInfo"));
            Assert.Contains("enabled=False", play.Run("key F15", "show AdditionalInfo"));

            play.Run("click NextCharacter");
            Assert.Same(Ben, cCharacterInfo.main.ActiveCharacter);
            play.Run("click PreviousCharacter", "click PreviousCharacter");
            Assert.Same(Ben, cCharacterInfo.main.ActiveCharacter);
            play.Run("click Character(Clone)");
            Assert.Same(Anna, cCharacterInfo.main.ActiveCharacter);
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
            Assert.Equal(20, Anna.GetResource(ResourceType.HUNGER), 0);
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            Assert.Contains("oneShot=interaction_use01", used);
            Assert.Contains("plays=1", used);

            Play.Find<cInputManager>()._eventId = "bandits";
            play.Run("key E", "wait 0.1", "drag Slot1 nothing", "wait 0.1");
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            play.Run("click Flee Pursuers +2 km", "wait 0.2");

            play.Run("drag Slot2 Character(Clone)#2");
            Assert.Equal(1, Ben.Inventory.GetItemCount("waterskin"));
            Assert.Same(Ben, cCharacterInfo.main.ActiveCharacter);
            play.Run("click Character(Clone)", "drag Slot1 CharacterPanel");
            Assert.Same(Anna, cCharacterInfo.main.ActiveCharacter);
            Assert.Equal(1, Anna.Inventory.GetItemCount("bread"));
            play.Run("drag Slot1 nothing", "wait 0.1");
            Assert.Equal(0, Anna.Inventory.GetItemCount("bread"));
            Assert.NotNull(GameObject.Find("DroppedItem(Clone)"));

            Anna.Inventory.ReceiveItem("amulet");
            Assert.Equal(30, Anna.GetResourceRate(ResourceType.DOUBT));
            play.Run("drag Slot1 Character(Clone)#2");
            Assert.Equal(80, Anna.GetResourceRate(ResourceType.DOUBT));
            Assert.Equal(50, Ben.GetResourceRate(ResourceType.DOUBT));

            foreach (var c in new[] { Anna, Ben })
            {
                c.Inventory.ClearItems();
                foreach (var id in new[] { "bread", "coin", "herbs", "wine", "bandage", "amulet" }) c.Inventory.ReceiveItem(id);
            }
            Assert.True(Anna.Inventory.ReceiveItem("bread"));
            Assert.False(Anna.Inventory.ReceiveItem("waterskin"));
            Play.Find<cInputManager>()._eventId = "well_fill";
            Assert.Contains("Inventory of _ben full.", play.Run("key E"));
            Assert.Contains(Object.FindObjectsOfType<cDraggableItem>(), d => d.Item.id == "waterskin");
        }
    }
}

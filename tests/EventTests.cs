/*
 * Checks road events in a running game: where events are placed, how their markers move and
 * reveal, how a random event is picked and blocked, what a popup offers, and what result and
 * requirement strings do and how they parse. The tests call the manager singletons through their
 * main fields. The harness's StartEvent, Travel and Run return log text, which is matched with
 * Contains.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Events on the road: scheduling and markers, the pick, popups, results and requirements.</summary>
public class EventTests
{
    /// <summary>
    /// Searches the scene on each call, so the count reflects markers created or destroyed since
    /// the last call.
    /// </summary>
    static List<cEventMarker> Markers() { return Object.FindObjectsOfType<cEventMarker>().ToList(); }
    /// <summary>
    /// A marker counts as revealed when its Icon child shows any sprite other than icon_unknown.
    /// </summary>
    static bool Revealed(cEventMarker m) { return m.transform.Find("Icon").GetComponent<Image>().sprite.name != "icon_unknown"; }

    [Fact]
    public void EventsArePlacedAheadWithMarkersThatApproachAndAreRebuiltByNewPaths()
    {
        using (var play = new Play())
        {
            play.NewGame();
            var game = Play.Game;
            var positions = game.EventList.Select(e => e.position).ToList();
            // positions[0] - 10 between 7 and 13.2 means the first event lies 17 to 23.2 along the
            // road.
            Assert.InRange(positions[0] - 10, 7, 13.2f);
            // Gaps between consecutive events stay between 7 and 13, and the last event lands
            // between 87 and 100.
            for (int i = 1; i < positions.Count; i++) Assert.InRange(positions[i] - positions[i - 1], 7, 13);
            Assert.InRange(positions.Last(), 87, 100);
            // Markers exist for exactly those events that are less than 20 ahead of the current
            // travel progress.
            Assert.Equal(positions.Count(p => p - game._travelProgress < 20), Markers().Count);
            var first = Markers().OrderBy(m => m._eventPosition).First();
            // Only the nearest marker is revealed, and every other marker shows the unknown icon.
            Assert.True(Revealed(first));
            Assert.All(Markers().Where(m => m != first), m => Assert.False(Revealed(m)));
            float x = first.transform.localPosition.x;
            play.Run("wait 0.5");
            // Half a second of travel moves the marker 19 to 21 local units to the left.
            Assert.InRange(first.transform.localPosition.x, x - 21, x - 19);
            // The label shows half the remaining distance, rounded up to a tenth. Example: 3.42
            // ahead times 5 is 17.1, which rounds up to 18 tenths and prints as 1.8.
            int tenths = Mathf.CeilToInt((first._eventPosition - game._travelProgress) * 5);
            Assert.Equal(tenths / 10 + "." + tenths % 10, first.transform.Find("Distance").GetComponent<Text>().text);
            // Travels for up to 10 time units, stopping once the first event is behind the party.
            // Passing it must start the first listed event.
            string passed = play.Travel(10, () => first._eventPosition < game._travelProgress);
            Assert.Contains("Starting event: " + game.EventList[0].id, passed);
            play.Run("wait 1");
            // A second later the passed marker has shrunk to between a tenth and nine tenths of
            // its scale.
            Assert.InRange(first.transform.localScale.x, 0.1f, 0.9f);
            play.Travel(1.5f);
            // This relies on UnityEngine.Object converting to false once the marker is destroyed.
            Assert.False(first);

            var rebuilt = game.EventList.Skip(game.NextEventIndex).Select(e => e.position).ToList();
            play.StartEvent("path_new");
            var renewed = game.EventList.Skip(game.NextEventIndex).Select(e => e.position).ToList();
            // path_new rebuilds the remaining events, and no position from before the rebuild
            // reappears.
            Assert.DoesNotContain(rebuilt, p => renewed.Contains(p));
            List<cEventMarker> near = null;
            // Travels until exactly two markers of the rebuilt events are on screen. The short
            // wait after it lets their reveal state settle before the check.
            play.Travel(4, () => (near = Markers().Where(m => renewed.Contains(m._eventPosition)).ToList()).Count == 2);
            play.Run("wait 0.1");
            Assert.Equal(2, near.Count);
            // Of those two markers only one is revealed, and path_known then reveals both.
            Assert.Single(near, Revealed);
            play.StartEvent("path_known");
            Assert.All(near, m => Assert.True(Revealed(m)));
        }
    }
}

/// <summary>
/// Checks random picking over the served events sheet cut to its first row, plus the hand-made rows
/// added below.
/// </summary>
public class EventPickTests
{
    /// <summary>
    /// Builds one events row as JSON text, using the id also as its English name and flavour text.
    /// </summary>
    static string Row(string id, string frequency, string requirements = "", string category = "neutral")
    {
        return "{\"id\":\"" + id + "\",\"category\":\"" + category + "\",\"frequency\":\"" + frequency + "\",\"requirements\":\"" + requirements
            + "\",\"name_en\":\"" + id + "\",\"flavour_en\":\"" + id + "\"}";
    }

    [Fact]
    public void PicksTakeStrongEventsAtOnceBlockWhatWasPickedAndDropOnceEvents()
    {
        Play.ServeSheets(dir =>
        {
            string file = System.IO.Path.Combine(dir, "events.json");
            // Keeps only element 0 of the served events array and writes it back.
            System.IO.File.WriteAllText(file, "[" + Newtonsoft.Json.Linq.JArray.Parse(System.IO.File.ReadAllText(file))[0] + "]");
            // a, b and z have frequency 1 and no requirement. c has frequency 10 and needs wine, o
            // is marked once and needs a bandage, and the danger events d and e need herbs and
            // wine.
            Play.AddRows(dir, "events", Row("a", "1"), Row("b", "1"), Row("z", "1"), Row("c", "10", "hasitem wine 1"), Row("o", "once, 5", "hasitem bandage 1"),
                Row("d", "2", "hasitem herbs 1", "danger"), Row("e", "2", "hasitem wine 1", "danger"));
        });
        using (var play = new Play())
        {
            var events = cEventManager.main;
            var anna = cCharacterManager.main.GetMainCharacter();
            var picks = Enumerable.Range(0, 20).Select(_ => events.CreateRandomEvent().id).ToList();
            // Without items, 20 picks cover exactly a, b and z, and the comparison of each pick
            // with the next shows that no event comes twice in a row.
            Assert.Equal(new[] { "a", "b", "z" }, picks.Distinct().OrderBy(id => id));
            Assert.DoesNotContain(picks.Zip(picks.Skip(1), (x, y) => x == y), same => same);

            anna.Inventory.ReceiveItem("wine");
            // With wine, c's frequency of 10 makes it the next pick at once, and the pick after it
            // is something else.
            Assert.Equal("c", events.CreateRandomEvent().id);
            Assert.NotEqual("c", events.CreateRandomEvent().id);

            anna.Inventory.ReceiveItem("bandage");
            // o turns up within 40 picks and then not in the next 40, so after being picked it
            // stays blocked until the reset.
            Assert.Contains("o", Enumerable.Range(0, 40).Select(_ => events.CreateRandomEvent().id));
            Assert.DoesNotContain("o", Enumerable.Range(0, 40).Select(_ => events.CreateRandomEvent().id));
            events.ResetTemporarilyDisabledEvents();
            events.StartEvent(events.GetData("o"));
            // Once o has been started, a reset no longer frees it: DisabledEvents then holds only
            // o.
            events.ResetTemporarilyDisabledEvents();
            Assert.Equal(new[] { "o" }, events.DisabledEvents);
            Assert.DoesNotContain("o", Enumerable.Range(0, 40).Select(_ => events.CreateRandomEvent().id));

            anna.Inventory.RemoveItem("wine");
            anna.Inventory.ReceiveItem("herbs");
            // With herbs but no wine, e's requirement fails, and the call starts d, the other
            // danger event whose requirement passes.
            Assert.Contains("Starting event: d", Capture(play, () => events.StartEventOrCategory(events.GetData("e"))));
            // The W key must start a, b, d or z. c has lost its wine, o is disabled, and e still
            // needs wine.
            Assert.Matches("Starting event: [abdz]", play.Run("key W"));
        }
    }

    /// <summary>
    /// The first Run drains the log, so the second Run returns only what the action logged.
    /// </summary>
    static string Capture(Play play, System.Action action) { play.Run(); action(); return play.Run(); }
}

public class EventPopupTests
{
    [Fact]
    public void ThePopupOffersTheOptionsWhoseRequirementsPassWithTheirHints()
    {
        using (var play = new Play())
        {
            play.NewGame();
            string popup = play.StartEvent("bandits") + play.Run("wait 0.1", "show", "show EventPopup(Clone)");
            // The popup lists the name, the flavour text, then one button per option with its hint
            // text.
            Assert.Contains("Bandits\nMen with clubs block the road.\n[Fight Pursuers -1 km]\n[Pay -2 Coin]\n[Flee Pursuers +2 km]", popup);
            Assert.Contains("AudioSource: clip=event_danger", popup);
            // Hint backgrounds follow the button order: positive for Fight, negative for Pay and
            // Flee.
            Assert.Equal(new[] { "hint_positive", "hint_negative", "hint_negative" },
                Play.Find<cEventPopup>().GetComponentsInChildren<cButtonEvent>().Select(b => b._hintBG.sprite.name));
            var anna = cCharacterManager.main.GetMainCharacter();
            float pursuers = Play.Game.PursuerProgress;
            play.Run("click Fight Pursuers -1 km", "wait 0.1");
            // Fight lowers PursuerProgress by 2 while its hint reads -1 km, the same halving as
            // the marker's distance label.
            Assert.Equal(pursuers - 2, Play.Game.PursuerProgress, 3);
            Assert.Equal(30, anna.GetResource(ResourceType.INJURY));

            anna.ReceiveProperty("_hurt");
            // With _hurt, the hunt popup offers only Walk on, so options whose requirements fail
            // are left out.
            Assert.Contains("Game tracks\nFresh tracks lead into the woods.\n[Walk on]\n", play.StartEvent("hunt") + play.Run("wait 0.1", "show"));
            Assert.Contains("AudioSource: clip=event_hunt", play.Run("show EventPopup(Clone)"));
            play.Run("click Walk on", "wait 0.1");

            Assert.Contains("Image PopupImage: sprite=event_road", play.StartEvent("_introlevel1", "wait 0.1", "show EventPopup(Clone)"));
            play.Run("click Just go", "wait 0.1");

            // well_fill opens no popup at all, yet its results apply: the popup count is unchanged
            // and Anna ends with two waterskins.
            int open = cPopup.openPopups;
            play.StartEvent("well_fill");
            Assert.Equal(open, cPopup.openPopups);
            Assert.Equal(2, anna.Inventory.GetItemCount("waterskin"));
        }
    }
}

public class ResultAndRequirementTests
{
    static int Items(cCharacter c, string id) { return c.Inventory.GetItemCount(id); }

    [Fact]
    public void ScriptedResultsDoWhatTheirCommandsSay()
    {
        using (var play = new Play())
        {
            play.NewGame();
            play.Run("click SpeedREST");
            var game = Play.Game;
            var characters = cCharacterManager.main;
            cCharacter anna = characters.GetCharacter("_anna"), ben = characters.GetCharacter("_ben");

            // stranger_join chains into _stranger_thanks and adds _clara to the party.
            Assert.Contains("Starting event: _stranger_thanks", play.StartEvent("stranger_join", "wait 0.1"));
            var clara = characters.GetCharacter("_clara");
            Assert.NotNull(clara);
            play.Run("click Continue", "wait 1.2");
            // After 1.2 seconds the three stand at x 0, 1.5 and 3, with Anna at 3.
            Assert.Equal(new[] { 0f, 1.5f, 3f }, new[] { anna, ben, clara }.Select(c => c.transform.localPosition.x).OrderBy(x => x).ToArray());
            Assert.Equal(3f, anna.transform.localPosition.x);

            play.Run("click Continue", "wait 0.1");
            play.StartEvent("_merchantfail", "wait 0.1");
            float pursuers = game.PursuerProgress;
            play.Run("click Continue");
            // _merchantfail adds 2 to the pursuers' progress.
            Assert.Equal(pursuers + 2, game.PursuerProgress, 3);

            play.StartEvent("path_shortcut", "wait 0.1");
            Assert.Equal(3, game.AvailableShortcuts);

            play.StartEvent("bandits_pay", "wait 0.1");
            Assert.Equal(1, Items(ben, "coin"));
            play.StartEvent("doubts", "wait 0.1");
            // Doubt is zeroed before the click, so the 15 afterwards comes from the doubts result
            // alone.
            anna.SetResource(ResourceType.DOUBT, 0);
            play.Run("click Continue");
            Assert.Equal(1, Items(anna, "coin"));
            Assert.Equal(15, anna.GetResource(ResourceType.DOUBT));
            // The doubts result leaves Ben's and Clara's doubt rates summing to 210.
            Assert.Equal(210, ben.GetResourceRate(ResourceType.DOUBT) + clara.GetResourceRate(ResourceType.DOUBT));

            play.StartEvent("storm", "wait 0.1");
            ben.SetResource(ResourceType.TIREDNESS, 0);
            play.Run("click Continue");
            // storm sets the global thirst rate to 120 and gives Ben 20 tiredness, starting from
            // 0.
            Assert.Equal(120, game.GetGlobalResourceRate(ResourceType.THIRST));
            Assert.Equal(20, ben.GetResource(ResourceType.TIREDNESS));
            anna.SetResource(ResourceType.THIRST, 50);
            ben.SetResource(ResourceType.THIRST, 60);
            play.StartEvent("well_drink", "wait 0.1");
            // Anna and Ben start apart at 50 and 60 and both end at 10, so the drink does not take
            // one fixed amount from each.
            Assert.Equal(10, anna.GetResource(ResourceType.THIRST), 0);
            Assert.Equal(10, ben.GetResource(ResourceType.THIRST), 0);

            float doubtRate = ben.GetResourceRate(ResourceType.DOUBT);
            play.StartEvent("herbalist", "wait 0.1");
            anna.SetResource(ResourceType.HUNGER, 80);
            play.Run("click Continue");
            Assert.Equal(60, anna.GetResource(ResourceType.HUNGER));
            Assert.True(ben.HasProperty("brave"));
            // herbalist lowers Anna's hunger from 80 to 60, gives Ben brave, and lowers his doubt
            // rate by 20.
            Assert.Equal(doubtRate - 20, ben.GetResourceRate(ResourceType.DOUBT));
            play.Run("wait 0.1");

            play.StartEvent("farewell", "wait 0.1");
            play.Run("click Continue", "wait 2.2");
            Assert.Null(characters.GetCharacter("_clara"));
            // Once Clara leaves, Anna moves from 3 to 1.5.
            Assert.Equal(1.5f, anna.transform.localPosition.x);

            anna.Inventory.ReceiveItem("wine");
            int before = anna.Inventory.List.Concat(ben.Inventory.List).Sum(i => (int)i.value);
            play.StartEvent("night_camp", "wait 0.1");
            play.Run("click Continue", "wait 0.1");
            int after = anna.Inventory.List.Concat(ben.Inventory.List).Sum(i => (int)i.value);
            // night_camp takes between 1 and 3 value from the party's items, wine included.
            Assert.InRange(before - after, 1, 3);

            // Applies parsed result strings directly, without starting an event.
            void Apply(params string[] results) { cResultManager.ApplyResults(cResultManager.StringToStruct(results)); }
            Apply("each additem herbs 1");
            Assert.Equal(new[] { 1, 1 }, new[] { Items(anna, "herbs"), Items(ben, "herbs") });
            // Removes both characters with an anyfollower result between them, and the following
            // 2.2 seconds must not throw.
            Apply("removecharacter _ben", "anyfollower doubt 10", "removecharacter _anna");
            Assert.DoesNotContain("Exception", play.Run("wait 2.2"));
        }
    }

    [Fact]
    public void RequirementsPassAndFailAsTheirCommandsSay()
    {
        using (var play = new Play())
        {
            play.NewGame();
            var ben = cCharacterManager.main.GetCharacter("_ben");
            cCharacter match = null;
            // match is shared by ref across calls, so it holds whichever character an any
            // condition found.
            bool Check(params string[] requirements) { return cRequirementManager.CheckRequirements(requirements, ref match); }

            Assert.True(Check("level 1", "levelprogress 10", "time morning"));
            Assert.False(Check("level 2"));
            Assert.False(Check("levelprogress 50"));
            Assert.False(Check("time night"));
            Assert.True(Check("hasitem bread 2", "hasnotitem coin 1", "hasproperty brave", "hascharacter _ben", "hungerupto 50"));
            Assert.False(Check("hasitem bread 3"));
            Assert.False(Check("hasnotproperty brave"));
            Assert.False(Check("hasnotcharacter _ben"));
            Assert.False(Check("hascharacter _clara"));
            Assert.False(Check("hungerfrom 50"));
            Assert.False(Check("each hasitem coin 1"));
            // any finds Ben, the coin holder, and required then asks him for three coins, which
            // passes.
            Assert.True(Check("any hasitem coin 1", "required hasitem coin 3"));
            Assert.Same(ben, match);
            Assert.True(Check("active hasitem bread 2", "any hasitem coin 1", "required hasitem coin 3"));
            // required on its own fails, even though Ben holds three coins.
            Assert.False(Check("required hasitem coin 1"));
            // group adds up the whole party's coins: three pass and four fail.
            Assert.True(Check("group hasitem coin 3"));
            Assert.False(Check("group hasitem coin 4"));
            Assert.True(Check("_ben hasitem coin 3", "active hasitem bread 2", "anyinactive hasitem coin 1"));
            Assert.False(Check("_anna hasitem coin 1"));
            Assert.False(Check("eachfollower hasproperty brave"));
            Assert.True(Check("each hasnotproperty _sick"));
            Assert.True(Check("any hasnotproperty brave"));
            Assert.Same(ben, match);
            // An empty requirement string passes.
            Assert.True(Check(""));
        }
    }

    [Fact]
    public void TheParserKeepsItsCommandOrderAndMarksBadValuesInvalid()
    {
        using (var play = new Play())
        {
            cResultManager.EventResult[] Parse(params string[] r) { return cResultManager.StringToStruct(r); }
            // One string per target form: a bare event id, a probability prefix, follower,
            // inactive, a named character, a percent change, group and required.
            var results = Parse("_next", "newpath", "30:pursuergain 1.5", "eachfollower hungerrate 20", "anyinactive additem bread 2", "_ben maxneed -5",
                "active thirst% -50", "group removeitem coin 1", "required addproperty _sick 1");
            Assert.Equal(new[] { "NEWEVENT", "NEWPATH", "PURSUERGAIN", "CHANGERATE", "ADDITEM", "CHANGERESOURCE", "CHANGERESOURCE", "REMOVEITEM", "ADDPROPERTY" },
                results.Select(r => r.primaryCommand.ToString()));
            // Without an n: prefix the probability defaults to -1, and "30:" gives 30.
            Assert.Equal(new[] { -1, -1, 30, -1, -1, -1, -1, -1, -1 }, results.Select(r => r.probability));
            Assert.True(results[3].eventTargetFollower && results[4].eventTargetInactive);
            Assert.Equal(cResultManager.ResultCommand.SPECIFIC, results[5].secondaryCommand);
            // maxneed becomes CHANGERESOURCE with a SPECIFIC secondary command and COUNT_RESOURCES
            // as its resource value.
            Assert.Equal((int)ResourceType.COUNT_RESOURCES, results[5].intValue);
            Assert.Equal(1.5f, results[2].floatValue);
            // Unknown commands, non-numeric or out-of-range values, an empty string and a bare
            // prefix all parse as INVALID.
            Assert.All(Parse("pursuergain lots", "locktravelspeed 6", "addshortcut x", "gamestate flying", "additem bread many", "hunger much", "jump 3", "", "20:"),
                r => Assert.Equal(cResultManager.ResultCommand.INVALID, r.primaryCommand));
            // A list holding only an empty string yields null, while the same empty string inside
            // a longer list yields an INVALID entry.
            Assert.Null(Parse(""));

            // Validation accepts known commands, known character ids and well-formed amounts, and
            // rejects a word for a number, an unknown time, an unknown character, an extra
            // argument and an unknown command.
            Assert.True(cRequirementManager.ValidateSyntax(new[] { "level 1", "time night", "each hungerupto 50", "_anna hasproperty brave", "group hasitem coin 2" }));
            Assert.False(cRequirementManager.ValidateSyntax(new[] { "level one" }));
            Assert.False(cRequirementManager.ValidateSyntax(new[] { "time noon" }));
            Assert.False(cRequirementManager.ValidateSyntax(new[] { "_nobody hasitem bread 1" }));
            Assert.False(cRequirementManager.ValidateSyntax(new[] { "any hasproperty nothing 1" }));
            Assert.False(cRequirementManager.ValidateSyntax(new[] { "fly high" }));
        }
    }
}

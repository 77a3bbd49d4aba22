/*
 * Drives the boot sequence through the Play harness with scripted commands (wait, show, click) and
 * matches the text they print. The tests cover an online start that caches the sheets and enters
 * the menu, and an offline start that writes the bundled data and asks before playing. They also
 * cover a cache reused from an earlier run, how the loaders read the sheets, and one red log line
 * per bad entry. Each test disposes its Play at the end of a using block.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Boot online and offline, the sheets' loaders and the data checks.</summary>
public class BootTests
{
    [Fact]
    public void OnlineBootShowsTheLoadingPercentageCachesTheSheetsAndFadesIntoTheGame()
    {
        // With boot: false the test advances the loading itself with waits, which is why Play.Game
        // is still null after two seconds.
        using (var play = new Play(boot: false))
        {
            // The loading text must already read 100% at two seconds, while the menu state arrives
            // only within the next 2.5 seconds.
            Assert.Contains("\"100%\"", play.Run("wait 2", "show LoadingText"));
            Assert.True(Play.Game == null);
            Assert.Contains("Setting game state: MENU", play.Run("wait 2.5"));
            // In the menu the loading canvas is disabled and its panel has no sprite and is fully
            // transparent black.
            Assert.Contains("Canvas: enabled=False", play.Run("show LoadingCanvas"));
            Assert.Contains("LoadingPanel: sprite=none color=RGBA(0, 0, 0, 0)", play.Run("show LoadingCanvas"));
            // The sheets are cached as two files, tables and json, in the run's folder.
            Assert.True(File.Exists(Path.Combine(play.Folder, "tables")) && File.Exists(Path.Combine(play.Folder, "json")));
        }
    }

    [Fact]
    public void OfflineBootWritesTheBundledDataAndAsksBeforePlayingOffline()
    {
        // offline: true makes the boot take the no-connection path.
        using (var play = new Play(boot: false, offline: true))
        {
            // The popup must be absent at 3.8 seconds and present at 4.2, so the prompt appears
            // between those two times.
            Assert.DoesNotContain("No connection", play.Run("wait 3.8", "show"));
            string popup = play.Run("wait 0.4", "show");
            Assert.Contains("No connection", popup);
            Assert.Contains("[Play offline]", popup);
            Assert.Contains("[Retry]", popup);
            // The cached json is a byte-for-byte copy of the bundled data/offline/json, four
            // folders above the working directory.
            Assert.Equal(File.ReadAllBytes(Path.Combine("..", "..", "..", "..", "data", "offline", "json")), File.ReadAllBytes(Path.Combine(play.Folder, "json")));
            // Retry while still unreachable brings the same popup back within 3.2 seconds.
            Assert.Contains("[Retry]", play.Run("click Retry", "wait 3.2", "show"));
            Assert.Contains("Setting game state: MENU", play.Run("click Play offline", "wait 3"));
            // Playing offline loads the three characters of the bundled data.
            Assert.Equal(3, cCharacterManager.main.GetAllData().Count);
        }
    }

    [Fact]
    public void RetryGoesOnlineOnceTheConnectionIsBack()
    {
        using (var play = new Play(boot: false, offline: true))
        {
            // 4.2 seconds is past the moment the popup appears, so the Retry button is on screen.
            play.Run("wait 4.2");
            // Reachability changes before the click, so the retry finds a connection.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.Contains("Setting game state: MENU", play.Run("click Retry", "wait 3"));
        }
    }

    [Fact]
    public void OfflineBootUsesTheCacheOfAnEarlierRun()
    {
        // Both runs share one folder, so the second run can find what the first one cached.
        string folder = Play.NewFolder();
        // The served strings sheet renames New game to Begin anew, so only data fetched online can
        // show that label.
        Play.ServeSheets(dir => File.WriteAllText(Path.Combine(dir, "strings.json"),
            File.ReadAllText(Path.Combine(dir, "strings.json")).Replace("\"value_en\": \"New game\"", "\"value_en\": \"Begin anew\"")));
        using (var play = new Play(folder: folder))
            Assert.Contains("[Begin anew]", play.Run("show"));
        // Only cur.sav is removed and the cached sheets stay, so the offline run still shows the
        // renamed label instead of the bundled one.
        File.Delete(Path.Combine(folder, "cur.sav"));
        using (var play = new Play(boot: false, folder: folder, offline: true))
            Assert.Contains("[Begin anew]", play.Run("wait 4.2", "click Play offline", "wait 3", "show"));
    }

    [Fact]
    public void LoadersCleanTheSheetsSkipInfoRowsAndDisabledEntriesAndReadTheGlobalKeys()
    {
        using (var play = new Play(boot: false))
        {
            // On a machine whose decimal separator is a comma, the sheet's points still read as such.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally restores the invariant culture even if the wait throws, so later tests
            // do not run under de-DE.
            try { play.Run("wait 4"); }
            finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
            Assert.Equal(new[] { "hunt_try", "hunt_skip" }, cEventManager.main.GetData("hunt").options);
            Assert.True(cEventManager.main.GetData("storm").isBig);
            Assert.Equal(EventCategory.WATER, cEventManager.main.GetData("well").category);
            // Ids from all four managers are pooled, so a skipped row must be missing from every
            // sheet's data.
            var all = cEventManager.main.GetAllData().Select(e => e.id).Concat(cItemManager.main.GetAllData().Select(i => i.id))
                .Concat(cPropertyManager.main.GetAllData().Select(p => p.id)).Concat(cFlowerPickingManager.main.GetAllData().Select(f => f.id));
            Assert.DoesNotContain("info", all);
            Assert.DoesNotContain("ruins", all);
            Assert.DoesNotContain("stone", all);
            Assert.DoesNotContain("cursed", all);
            Assert.DoesNotContain("mushrooms", all);
            Assert.Equal(ItemCategory.SPECIAL, cItemManager.main.GetData("amulet").category);
            // These are the global keys read from the served tables: a trigger distance of 10,
            // hunger and thirst rates of 0.4 and 0.8, and travel speed 2.
            Assert.Equal(10, cGlobalVariables.main.EventTriggerDistance);
            Assert.Equal(0.4f, cGlobalVariables.main.ResourceRate(ResourceType.HUNGER));
            Assert.Equal(0.8f, cGlobalVariables.main.ResourceRate(ResourceType.THIRST));
            Assert.Equal(2, cGlobalVariables.main.CurrentTravelSpeed);
        }
    }

    [Fact]
    public void EachBadEntryLogsOneRedLine()
    {
        // Each added row breaks one rule. The character and merchant rows break two each, and so
        // does bad_value, with a value of -1 and a flowerpicking of 11.
        Play.ServeSheets(dir =>
        {
            Play.AddRows(dir, "events",
                "{\"id\":\"bad_frequency\",\"category\":\"danger\",\"frequency\":\"11\"}",
                "{\"id\":\"bad_requirement\",\"category\":\"\",\"requirements\":\"hasitem nothing 1\"}",
                "{\"id\":\"bad_option\",\"category\":\"\",\"options\":\"nowhere\"}",
                "{\"id\":\"bad_result\",\"category\":\"\",\"results\":\"active additem nothing 1\"}",
                "{\"id\":\"bad_command\",\"category\":\"\",\"results\":\"gamestate flying\"}");
            Play.AddRows(dir, "items",
                "{\"id\":\"bad_category\",\"category\":\"tool\"}",
                "{\"id\":\"bad_value\",\"category\":\"singleuse\",\"value\":-1,\"flowerpicking\":11}");
            Play.AddRows(dir, "characters", "{\"id\":\"_bad\",\"inventory\":\"nothing\",\"properties\":\"nothing\"}");
            Play.AddRows(dir, "properties", "{\"id\":\"bad_property\",\"category\":\"\",\"results\":\"active addproperty nothing 1\"}");
            Play.AddRows(dir, "merchants", "{\"id\":\"bad_trader\",\"inventory\":\"nothing 2\",\"highvalue\":\"nothing\",\"lowvalue\":\"coin\"}");
            Play.AddRows(dir, "flowerpicking", "{\"id\":\"bad_flower\",\"category\":\"\",\"items\":\"nothing\",\"image\":\"\"}");
        });
        using (var play = new Play(boot: false))
        {
            // Red lines are picked by their color tag and stripped of every rich-text tag. Both
            // lists are sorted before joining, so logging order does not matter but an extra or
            // missing line does.
            var red = play.Run("wait 5").Split('\n').Where(l => l.Contains("<color=red>")).Select(l => Regex.Replace(l, "<[^>]*>", "").Trim()).ToList();
            // Crosscheck messages print the parsed result rather than the sheet text, starting
            // with the default probability -1 and ending in a 0.
            Assert.Equal(string.Join("|", new[] {
                "Invalid result command in gamestate flying",
                "Invalid category of item bad_category",
                "Invalid item of character _bad: nothing", "Invalid property of character _bad: nothing",
                "Invalid frequency of event bad_frequency",
                "Invalid requirement command in hasitem nothing 1",
                "Invalid option of event bad_option: nowhere",
                "Invalid result command crosscheck in -1 ADDITEM ACTIVE nothing 1 0",
                "Invalid flowerpicking of item bad_value", "Invalid value of item bad_value",
                "Invalid result command crosscheck in -1 ADDPROPERTY ACTIVE nothing 1 0",
                "Invalid item of merchant bad_trader: nothing 2", "Invalid property of merchant bad_trader: nothing",
                "Invalid item of flowerpicking bad_flower: nothing", "Image link is missing for flower bad_flower" }.OrderBy(l => l).ToArray()), string.Join("|", red.OrderBy(l => l).ToArray()));
        }
    }
}

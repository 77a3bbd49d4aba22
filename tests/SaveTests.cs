/*
 * Drives the program through the Play harness to check what survives between runs: savegames, the
 * party, unlocked characters and the chosen language. Runs that share one folder are disposed one
 * after another, so each later run sees only what earlier runs wrote to disk. Tests that create
 * their own folder delete it at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Savegames, collectibles, language and settings across runs of the program.</summary>
public class SaveTests
{
    [Fact]
    public void NewGameWritesBothSavesAndProgressSavesEveryFivePoints()
    {
        using (var play = new Play())
        {
            play.NewGame();
            // Starting a new game must already have written both save files into the run's folder.
            Assert.True(File.Exists(Path.Combine(play.Folder, "cur.sav")) && File.Exists(Path.Combine(play.Folder, "lev.sav")));
            play.Run("wait 3");
            var saved = cSavegameManager.main.LoadCurrentSavegame();
            Assert.Equal(1, saved.levelNumber);
            // After three seconds of play the saved progress must sit just past 15, a multiple of
            // five, within a small margin.
            Assert.InRange(saved.travelProgress, 15, 15.3f);
            // The saved party is the starting pair of characters.
            Assert.Equal(new List<string> { "_anna", "_ben" }, saved.characters);
        }
    }

    [Fact]
    public void ContinueResumesTheSavedGameAfterARestart()
    {
        string folder = Play.NewFolder();
        sSaveGame saved;
        using (var play = new Play(folder: folder))
        {
            play.NewGame();
            foreach (var id in new[] { "stranger_join", "bandits_flee", "storm" })
            {
                // Each event runs for 0.3 seconds, then every open popup is closed before the next
                // event starts.
                play.StartEvent(id, "wait 0.3");
                foreach (var popup in Object.FindObjectsOfType<cPopup>()) popup.Close();
            }
            // The disabled list is set directly, so the later run can only see it if the save
            // carries it.
            cEventManager.main.DisabledEvents = new List<string> { "stranger" };
            // A shortcut is used and F12 is pressed. The savegame read back afterwards is the
            // reference that the second run is compared against.
            play.Run("click ShortcutButton", "wait 2", "key F12");
            saved = cSavegameManager.main.LoadCurrentSavegame();
        }
        using (var play = new Play(folder: folder))
        {
            // Continuing in a fresh run must start the _resumegame event.
            Assert.Contains("Starting event: _resumegame", play.Run("click Continue", "wait 2.5"));
            var game = Play.Game;
            Assert.Equal(saved.travelProgress, game._travelProgress);
            Assert.Equal(saved.pursuerProgress, game.PursuerProgress);
            // One shortcut is left after the one used in the first run, and FAST speed is still
            // refused.
            Assert.Equal(1, game.AvailableShortcuts);
            Assert.False(game.IsSpeedAllowed(TravelSpeed.FAST));
            Assert.Equal(saved.globalResourceRates, game.GlobalResourceRates);
            Assert.Equal(new[] { "stranger" }, cEventManager.main.DisabledEvents);
            var party = cCharacterManager.main.GetCharacters();
            // _clara, who was absent from the starting pair, must come back as a party member in
            // order.
            Assert.Equal(new[] { "_anna", "_ben", "_clara" }, party.Select(c => c.Data.id));
            for (int i = 0; i < party.Count; i++)
            {
                Assert.Equal(saved.inventories[i], party[i].Inventory.List.Select(item => item.id));
                Assert.Equal(saved.properties[i], party[i].Properties.Select(p => p.id));
                // All seven resource values are compared by index. Only the thirst rate is
                // compared among the rates.
                Assert.Equal(saved.resources[i], Enumerable.Range(0, 7).Select(r => party[i].GetResource(r)));
                Assert.Equal(saved.resourceRates[i][(int)ResourceType.THIRST], party[i].GetResourceRate(ResourceType.THIRST));
            }
        }
        using (var play = new Play(folder: folder))
        {
            play.NewGame();
            // A new game resets the party without _clara, yet the glossary keeps her unlocked
            // across games.
            Assert.DoesNotContain("_clara", cCharacterManager.main.GetCharacters().Select(c => c.Data.id));
            Assert.Contains("_clara", cGlossary.main.UnlockedCharacters);
        }
        Directory.Delete(folder, true);
    }

    [Fact]
    public void TheLanguageComesFromTheSystemFirstSwitchesEverywhereAndIsKept()
    {
        string folder = Play.NewFolder();
        using (var play = new Play(folder: folder, language: SystemLanguage.German))
        {
            // A German system language gives the German menu, and the settings file is written
            // right away.
            Assert.Contains("[Neues Spiel]", play.Run("show"));
            Assert.True(File.Exists(Path.Combine(folder, "settings")));
            // Switching to English must change the labels, the flag sprite and hide the German
            // title image. The L key switches back.
            string english = play.Run("click English", "show", "show LanguageButton", "show Logo");
            Assert.Contains("[New game]", english);
            Assert.Contains("Image: sprite=flag_en", english);
            Assert.Contains("Image TitleDE (inactive)", english);
            Assert.Contains("[Neues Spiel]", play.Run("key L", "show"));
        }
        using (var play = new Play(folder: folder, language: SystemLanguage.English))
            Assert.Contains("[Neues Spiel]", play.Run("show"));
        using (var play = new Play(language: SystemLanguage.French))
            Assert.Contains("[New game]", play.Run("show"));
        using (var play = new Play(boot: false, offline: true, language: SystemLanguage.German))
            Assert.Contains("Keine Verbindung", play.Run("wait 4.2", "show"));
        Directory.Delete(folder, true);
    }
}

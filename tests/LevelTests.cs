/*
 * Drives the game through Play sessions and checks the level flow end to end: the menu popups into
 * a run, travel and pursuer rates, losing and restarting, all five levels up to the end credits,
 * speed locks, shortcuts, the day clock, needs, the tutorial states and the credits screen. Each
 * test opens its own Play, which resets the scripts' statics and boots with four seconds of
 * frames. Each test disposes its Play at the end, so tests share nothing except a folder passed in
 * on purpose. Assertions read printed output from Play.Run and live objects through Play.Game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu, the level run, travel speed, shortcuts, the day clock, needs, tutorial and credits.</summary>
public class LevelTests
{
    [Fact]
    public void TheMenuStartsANewGameThroughItsPopupsAndResumes()
    {
        using (var play = new Play())
        {
            // On a fresh folder the menu offers New game but not Continue.
            string menu = play.Run("show");
            Assert.Contains("[New game]", menu);
            Assert.DoesNotContain("[Continue]", menu);
            Assert.Contains("[Cancel]", play.Run("click New game", "show"));
            // Cancel must take the whole popup away, its Start button included.
            Assert.DoesNotContain("[Start]", play.Run("click Cancel", "wait 0.1", "show"));
            Assert.Contains("[Set out]", play.Run("click New game", "click Start", "wait 0.1", "show"));
            // The intro timing is pinned by cumulative waits: state INTRO within 0.5 s of Set out,
            // no event by 1.8 s, and _introlevel1 started by 2.1 s. That is why NewGame waits 2.5
            // s before clicking Just go.
            Assert.Contains("Setting game state: INTRO", play.Run("click Set out", "wait 0.5"));
            // While the intro plays, the glossary button cannot be clicked but the resume button
            // can.
            Assert.Contains("interactable=False", play.Run("show GlossaryButton"));
            Assert.DoesNotContain("Starting event", play.Run("wait 1.3"));
            Assert.Contains("interactable=True", play.Run("show ResumeButton"));
            Assert.Contains("Starting event: _introlevel1", play.Run("wait 0.3"));
            Assert.Contains("Setting game state: RUNNING", play.Run("click Just go"));
            // The menu button leads back to MENU after 1.2 s, and Resume brings the state back to
            // RUNNING.
            play.Run("wait 0.5", "click MenuButton", "wait 1.2");
            Assert.Equal(GameState.MENU, Play.Game.GameState);
            Assert.Contains("[Resume]", play.Run("show"));
            play.Run("click Resume", "wait 0.1");
            Assert.Equal(GameState.RUNNING, Play.Game.GameState);
        }
    }

    /// <summary>
    /// Worked rates at the starting speed: one second adds 2 to travel and 0.5 to pursuers, so the
    /// lead grows by 1.5 a second. Once an event popup has set POPUP, travel stands still.
    /// </summary>
    [Fact]
    public void TravelAndPursuersAdvanceOnlyWhileRunning()
    {
        using (var play = new Play())
        {
            play.NewGame();
            float travel = Play.Game._travelProgress, pursuers = Play.Game.PursuerProgress;
            play.Run("wait 1");
            Assert.Equal(travel + 2, Play.Game._travelProgress, 3);
            Assert.Equal(pursuers + 0.5f, Play.Game.PursuerProgress, 3);
            play.StartEvent("crossroads", "wait 0.1");
            travel = Play.Game._travelProgress;
            play.Run("wait 1");
            Assert.Equal(GameState.POPUP, Play.Game.GameState);
            Assert.Equal(travel, Play.Game._travelProgress);
        }
    }

    /// <summary>
    /// The rest window brackets 20 seconds. After a restart travel is 10 and pursuers 0, as
    /// asserted at the end, and the pursuers gain 0.5 per second, as in the test above. That is the
    /// time a 10-unit gap takes to close if rest holds the party in place.
    /// </summary>
    [Fact]
    public void PursuersCatchingUpLoseTheLevelAndRestartBeginsItAgain()
    {
        using (var play = new Play())
        {
            play.NewGame();
            play.Run("click SpeedREST", "wait 19");
            Assert.DoesNotContain("Caught!", play.Run("show"));
            string lost = play.Run("wait 2", "show");
            Assert.Contains("Caught!", lost);
            Assert.Contains("[Try again]", lost);
            Assert.Contains("[Menu]", lost);
            play.Run("click Try again", "wait 0.1");
            // Try again resets the run to the level's start values rather than keeping the lost
            // run's progress.
            Assert.Equal(10, Play.Game._travelProgress);
            Assert.Equal(0, Play.Game.PursuerProgress);
        }
    }

    /// <summary>
    /// Plays levels one and two by travel, skips levels three to five with the F14 debug key, then
    /// runs the end credits. The folder is made outside the first Play so that a second Play can
    /// boot from the state the first one left.
    /// </summary>
    [Fact]
    public void EachLevelEndsWithItsEventAndTheWonGameWithTheEndCredits()
    {
        string folder = Play.NewFolder();
        using (var play = new Play(folder: folder))
        {
            play.NewGame();
            // A fixed seed makes the random choices during the two long travels repeat from run to
            // run.
            Random.InitState(1);
            // Travel answers every popup with its last button, so events are cleared without
            // choosing. It stops once the level reaches OUTRO or when its 120-second budget runs
            // out.
            string first = play.Travel(120, () => Play.Game.GameState == GameState.OUTRO);
            // The end event may print during the last travel frame or just after it, so both
            // outputs are searched together.
            Assert.Contains("Starting event: _endlevel1", first + play.Run("wait 0.1"));
            Assert.Contains("[Next stage]", play.Run("click Continue", "wait 0.2", "show"));
            Assert.Contains("Starting event: _introlevel2", play.Run("click Next stage", "wait 2.5"));
            Assert.Equal(2, Play.Game.LevelNumber);
            string second = play.Travel(120, () => Play.Game.GameState == GameState.OUTRO);
            Assert.Contains("Starting event: _endlevel2", second + play.Run("wait 0.1"));
            // Exception is searched in the printed log, so any exception printed during either
            // level fails the test.
            Assert.DoesNotContain("Exception", first + second);
            play.Run("click Continue", "wait 0.2");
            for (int level = 3; level <= 5; level++)
            {
                Assert.Contains("Starting event: _introlevel" + level, play.Run("click Next stage", "wait 2.5"));
                // F14 finishes the stage, as the debug-key test in PresentationTests shows, so
                // levels three to five each end without any travel.
                play.Run("click Continue", "wait 0.1", "key F14", "wait 0.1");
            }
            Assert.Contains("[Credits]", play.Run("show"));
            Assert.Contains("End credits started", play.Run("click Credits", "wait 0.2"));
            Assert.Contains("Ende", play.Run("key L", "wait 2", "show"));
            string credits = play.Run("wait 6");
            Assert.Contains("End credits finished", credits);
            Assert.Equal(GameState.MENU, Play.Game.GameState);
            // Once the credits have finished, the menu offers no Continue. A new game then starts
            // again from _introlevel1.
            Assert.DoesNotContain("[Continue]", play.Run("key L", "show"));
            Assert.Contains("Starting event: _introlevel1", play.Run("click New game", "click Start", "click Set out", "wait 2.5"));
        }
        // A second Play on the same folder boots from what the first left in its persistent data,
        // and it must print no exception.
        using (var play = new Play(folder: folder))
            Assert.DoesNotContain("Exception", play.Run("show"));
        // Play deletes only folders it created itself, so this shared one is removed here.
        System.IO.Directory.Delete(folder, true);
    }

    static string Show(Play play, string name) { return play.Run("show " + name); }

    /// <summary>
    /// Each Alpha4 press adds 10 to resource index 3 and each LeftShift+Alpha4 takes 10 away, as
    /// PresentationTests' debug-key loop shows. Three presses (+30) lock FAST and drop the speed to
    /// NORMAL. Four more (+70) lock NORMAL as well and drop it to SLOW. Eight shifted presses (−80)
    /// make FAST allowed again.
    /// </summary>
    [Fact]
    public void TheHighestSpeedFollowsTheWorstNeedAndTheLocks()
    {
        using (var play = new Play())
        {
            play.NewGame();
            play.Run("click SpeedFAST", "wait 0.1");
            Assert.Equal(TravelSpeed.FAST, Play.Game.CurrentTravelSpeedType);
            // The selected speed button is drawn white and the others grey.
            Assert.Contains("Image: sprite=none color=RGBA(1, 1, 1, 1)", Show(play, "SpeedFAST"));
            Assert.Contains("Image: sprite=none color=RGBA(0.5, 0.5, 0.5, 1)", Show(play, "SpeedNORMAL"));
            play.Run("key Alpha4", "key Alpha4", "key Alpha4", "wait 0.1");
            Assert.Equal(TravelSpeed.NORMAL, Play.Game.CurrentTravelSpeedType);
            Assert.Contains("Image Disabled: sprite=speed_disabled color=RGBA(1, 1, 1, 1) enabled=True", Show(play, "SpeedFAST"));
            // Clicking a locked speed plays the cancel sound and leaves the speed as it was.
            Assert.Contains("oneShot=menu_cancel02", play.Run("click SpeedFAST", "show Sound"));
            Assert.Equal(TravelSpeed.NORMAL, Play.Game.CurrentTravelSpeedType);
            play.Run("key Alpha4", "key Alpha4", "key Alpha4", "key Alpha4", "wait 0.1");
            Assert.Equal(TravelSpeed.SLOW, Play.Game.CurrentTravelSpeedType);
            play.Run("key LeftShift+Alpha4", "key LeftShift+Alpha4", "key LeftShift+Alpha4", "key LeftShift+Alpha4", "key LeftShift+Alpha4",
                "key LeftShift+Alpha4", "key LeftShift+Alpha4", "key LeftShift+Alpha4", "wait 0.1");
            Assert.True(Play.Game.IsSpeedAllowed(TravelSpeed.FAST));
            // The bandits_flee event locks FAST by itself, apart from any need, while NORMAL stays
            // allowed.
            play.StartEvent("bandits_flee", "wait 0.1");
            Assert.False(Play.Game.IsSpeedAllowed(TravelSpeed.FAST));
            Assert.True(Play.Game.IsSpeedAllowed(TravelSpeed.NORMAL));
        }
    }

    /// <summary>
    /// A shortcut adds 10.2 to travel and uses one charge. There are two charges: after one click
    /// the count shows "1", and after the second the button is greyed and disabled.
    /// </summary>
    [Fact]
    public void ShortcutsJumpAheadUntilNoneAreLeft()
    {
        using (var play = new Play())
        {
            play.NewGame();
            Assert.Contains("Image CountImage(Clone)", Show(play, "ShortcutButton"));
            float before = Play.Game._travelProgress;
            string taken = play.Run("click ShortcutButton", "wait 0.1", "show ShortcutButton", "show Sound");
            Assert.Equal(before + 10.2f, Play.Game._travelProgress, 3);
            Assert.Contains("Text Count: \"1\"", taken);
            Assert.DoesNotContain("CountImage(Clone)", taken);
            Assert.Contains("oneShot=shortcut", taken);
            // The jump must skip the events it passed: every event from NextEventIndex on lies
            // beyond the new progress less 0.3.
            Assert.True(Play.Game.EventList.Skip(Play.Game.NextEventIndex).All(e => e.position > Play.Game._travelProgress - 0.3f));
            // Progress set by hand to 95 shows the cap: 95 + 10.2 would pass the end, so the jump
            // stops at 99.
            Play.Game._travelProgress = 95;
            play.Run("click ShortcutButton");
            Assert.Equal(99, Play.Game._travelProgress);
            string last = play.Run("wait 0.1", "show ShortcutButton");
            Assert.Contains("Image: sprite=none color=RGBA(0.5, 0.5, 0.5, 1)", last);
            Assert.Contains("Image Disabled: sprite=shortcut_disabled color=RGBA(1, 1, 1, 1) enabled=True", last);
            // With no charge left, the click is refused with the cancel sound.
            Assert.Contains("oneShot=menu_cancel02", play.Run("click ShortcutButton", "show Sound"));
        }
    }

    [Fact]
    public void TheDayPassesWhileRunningAndTimeRequirementsFollowIt()
    {
        using (var play = new Play())
        {
            cCharacter match = null;
            play.NewGame();
            Assert.Equal(Daytimes.Morning, cWeather.main.Daytime);
            Assert.True(cRequirementManager.CheckRequirements(new[] { "time morning" }, ref match));
            int running = 0;
            // Each pass travels 0.1 s and counts only if the state was RUNNING, so time spent in
            // popups answered by Travel is left out. The cap of 300 ends the loop if morning never
            // passes.
            while (cWeather.main.Daytime == Daytimes.Morning && running < 300)
            {
                if (Play.Game.GameState == GameState.RUNNING) running++;
                play.Travel(0.1f);
            }
            // Morning must last 148 to 158 running passes, and the time requirements switch from
            // morning to midday along with the daytime.
            Assert.InRange(running, 148, 158);
            Assert.False(cRequirementManager.CheckRequirements(new[] { "time morning" }, ref match));
            Assert.True(cRequirementManager.CheckRequirements(new[] { "time midday" }, ref match));
            play.Travel(40, () => cWeather.main.Daytime == Daytimes.Evening);
            Assert.Equal(Daytimes.Evening, cWeather.main.Daytime);
            // Twenty-five seconds in the menu leave the daytime at evening, so the clock stands
            // still outside the run.
            play.Run("click MenuButton", "wait 25");
            Assert.Equal(Daytimes.Evening, cWeather.main.Daytime);
        }
    }

    /// <summary>
    /// Worked rates: over 2 seconds hunger rises by 0.8 and thirst by 1.6, which is 0.4 and 0.8 per
    /// second for the main character.
    /// </summary>
    [Fact]
    public void HungerAndThirstGrowAtTheirOwnRates()
    {
        using (var play = new Play())
        {
            play.NewGame();
            var anna = cCharacterManager.main.GetMainCharacter();
            float hunger = anna.GetResource(ResourceType.HUNGER), thirst = anna.GetResource(ResourceType.THIRST);
            play.Run("wait 2");
            Assert.Equal(hunger + 0.8f, anna.GetResource(ResourceType.HUNGER), 3);
            Assert.Equal(thirst + 1.6f, anna.GetResource(ResourceType.THIRST), 3);
        }
    }

    /// <summary>
    /// Show me the way enters TUTORIAL01, which becomes TUTORIAL02 by itself within 2.2 more
    /// seconds. Each Next then steps one state up to TUTORIAL06, and one more Next starts the run.
    /// </summary>
    [Fact]
    public void TheTutorialStepsThroughItsStatesIntoTheRun()
    {
        using (var play = new Play())
        {
            play.Run("click New game", "click Start", "click Set out", "wait 2.5", "click Show me the way", "wait 0.1");
            Assert.Equal(GameState.TUTORIAL01, Play.Game.GameState);
            Assert.Contains("Your party travels the road.", play.Run("wait 1.2", "show"));
            play.Run("wait 1");
            Assert.Equal(GameState.TUTORIAL02, Play.Game.GameState);
            // The loop relies on TUTORIAL03 to TUTORIAL06 being consecutive enum values.
            for (var state = GameState.TUTORIAL03; state <= GameState.TUTORIAL06; state++)
            {
                play.Run("click Next");
                Assert.Equal(state, Play.Game.GameState);
            }
            play.Run("click Next");
            Assert.Equal(GameState.RUNNING, Play.Game.GameState);
        }
    }

    /// <summary>
    /// Credits from the menu set CREDITS_MENU after 1.2 s, and Back returns the state to MENU.
    /// </summary>
    [Fact]
    public void CreditsOpenFromTheMenuAndGoBack()
    {
        using (var play = new Play())
        {
            play.Run("click Credits", "wait 1.2");
            Assert.Equal(GameState.CREDITS_MENU, Play.Game.GameState);
            Assert.Contains("Made by the team.", play.Run("show"));
            play.Run("click Back", "wait 0.1");
            Assert.Equal(GameState.MENU, Play.Game.GameState);
        }
    }
}

/*
 * Checks what the player sees and hears through Play sessions: the glossary lists and details,
 * menu and travel music with its ambience layers, and sounds and images taken from the scene or
 * from streaming assets. It also covers scenery and lights driven by state and speed, the progress
 * track and the parallax landscape, debug keys with screenshots and the sleep setting, and
 * reloading the data sheets. Values are read from live components found by name through Get, or
 * from printed show output after a few frames. Sheet edits go through Play.ServeSheets, which
 * points the loader at a changed copy until the Play is disposed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Glossary, music and sounds, images, the state-driven visuals, debug keys and device settings.</summary>
public class PresentationTests
{
    static string Show(Play play, string name) { return play.Run("show " + name); }

    [Fact]
    public void TheGlossaryListsUnlockedEntriesWithTheirDetails()
    {
        using (var play = new Play())
        {
            string characters = play.Run("click Glossary", "wait 1.2", "show ListContent");
            Assert.Contains("Setting game state: GLOSSARY", characters);
            Assert.Contains("Image GlossaryEntry(Clone)/EntryImage: sprite=portrait_anna", characters);
            // An entry without an image has that image disabled, and clicking the third entry only
            // plays the cancel sound.
            Assert.Contains("Image GlossaryEntry(Clone)/EntryImage: sprite=none color=RGBA(1, 1, 1, 1) enabled=False", characters);
            Assert.Contains("oneShot=menu_cancel02", play.Run("click GlossaryEntry(Clone)#3", "show Sound"));
            // The details show the name with its short text, each property in italics with its
            // effect, the description and the portrait, with the button sound.
            string anna = play.Run("click GlossaryEntry(Clone)", "wait 0.1", "show", "show Details");
            Assert.Contains("Anna - The leader", anna);
            Assert.Contains("<i>Brave</i> - Doubts less.", anna);
            Assert.Contains("Anna leads the party.", anna);
            Assert.Contains("Image DetailsImage: sprite=portrait_anna", anna);
            Assert.Contains("oneShot=menu_button01", play.Run("show Sound"));

            string items = play.Run("click Items", "wait 0.1", "show");
            Assert.Contains("Items", items);
            string water = play.Run("click GlossaryEntry(Clone)#2", "wait 0.1", "show", "show DetailsImage");
            Assert.Contains("Waterskin\nQuenches thirst.\nFresh water.", water);
            Assert.Contains("sprite=item_water", water);
            // Back returns to the state the glossary was opened from, here MENU.
            Assert.Contains("Setting previous game state: MENU", play.Run("click Back"));

            play.NewGame();
            // The stranger_join event adds Clara, and two Next clicks select her. Opening the
            // glossary from the run shows her entry and lists her as unlocked, and Back returns
            // the state to RUNNING.
            play.StartEvent("stranger_join", "click Continue", "click NextCharacter", "click NextCharacter", "click Glossary");
            Assert.Equal(GameState.GLOSSARY, Play.Game.GameState);
            Assert.Contains("Clara - The healer", play.Run("wait 1.2", "show"));
            Assert.Contains("_clara", cGlossary.main.UnlockedCharacters);
            play.Run("click Back", "wait 0.1");
            Assert.Equal(GameState.RUNNING, Play.Game.GameState);
        }
    }

    [Fact]
    public void MusicAndAmbienceFollowTheStateSpeedAndPursuers()
    {
        using (var play = new Play())
        {
            play.Run("wait 1");
            // In the menu only the menu music plays, and the nature layer is silent.
            string menu = Show(play, "Music");
            Assert.Contains("AudioSource MenuMusic: clip=music_menu volume=1 playing=True", menu);
            Assert.Contains("AudioSource AtmoNature: clip=atmo_nature volume=0", menu);
            play.NewGame();
            // After 1.5 s of running, the menu music is down to 0, the normal-speed layer plays at
            // 0.5 and nature is at 1.
            string running = play.Run("wait 1.5", "show Music");
            Assert.Contains("MenuMusic: clip=music_menu volume=0", running);
            Assert.Contains("AtmoTravelspeed: clip=atmo_normal volume=0.5 playing=True", running);
            Assert.Contains("AtmoNature: clip=atmo_nature volume=1", running);
            var a = GameObject.Find("MusicA").GetComponent<AudioSource>();
            var b = GameObject.Find("MusicB").GetComponent<AudioSource>();
            // Music alternates between two sources. Exactly one has a clip at the start, and the
            // next track is scheduled on the other 20 s after the first, so the two play back to
            // back.
            var first = new[] { a, b }.Single(s => s.clip != null);
            var second = first == a ? b : a;
            Assert.Equal("music_far02", first.clip.name);
            play.Travel(19.5f);
            Assert.Equal(first.scheduledTime + 20, second.scheduledTime, 3);
            Assert.Equal("music_far01", second.clip.name);

            // At rest the rest layer plays at full volume and the music drops to 0.1.
            play.Run("click SpeedREST");
            play.Travel(2.5f);
            string rest = Show(play, "Music");
            Assert.Contains("AtmoTravelspeed: clip=atmo_rest volume=1", rest);
            Assert.Contains("MusicA: clip=music_", rest);
            Assert.Contains("volume=0.1", rest);
            // Adding the current distance less 4 leaves the pursuers 4 away, which swaps the
            // nature layer for the pursuer layer.
            Play.Game.AddPursuerGain(Play.Game.GetPursuerDistance() - 4);
            Assert.Contains("AtmoNature: clip=atmo_pursuers", play.Run("wait 0.1", "show Music"));
        }
    }

    [Fact]
    public void SoundsAndImagesComeFromTheSceneOrTheStreamingAssets()
    {
        using (var play = new Play())
        {
            var sounds = cSoundManager.main;
            // A scene sound plays at once. A streaming-assets sound fails until GetFile has loaded
            // it a frame later, and from then on it plays by name. A missing name leaves the
            // source's clip unchanged.
            Assert.True(sounds.PlayOneShot("shortcut"));
            Assert.False(sounds.PlayOneShot("event_hunt"));
            var source = GameObject.Find("CharacterPanel").GetComponent<AudioSource>();
            sounds.GetFile("event_hunt", source);
            play.Run("wait 0.1");
            Assert.Equal("event_hunt", source.clip.name);
            Assert.True(sounds.PlayOneShot("event_hunt"));
            sounds.GetFile("no_such_sound", source);
            play.Run("wait 0.1");
            Assert.Equal("event_hunt", source.clip.name);
            // Ten character sounds in a row end on Person 01.
            for (int i = 1; i <= 10; i++) sounds.PlayCharacterSound();
            Assert.Equal("Person 01", GameObject.Find("Sound").GetComponent<AudioSource>().lastOneShot.name);

            var images = cImageManager.main;
            var image = GameObject.Find("DetailsImage").GetComponent<Image>();
            // A scene sprite is set at once. item_wine is unknown until GetFile with an image has
            // loaded it a frame later, after which the same sprite is returned by name. A missing
            // image prints no exception and keeps the current sprite.
            images.GetFile("item_bread", image);
            Assert.Equal("item_bread", image.sprite.name);
            Assert.Null(images.GetFile("item_wine"));
            images.GetFile("item_wine", image);
            play.Run("wait 0.1");
            Assert.Same(image.sprite, images.GetFile("item_wine"));
            images.GetFile("no_such_image", image);
            Assert.DoesNotContain("Exception", play.Run("wait 0.1"));
            Assert.Same(images.GetFile("item_wine"), image.sprite);
        }
    }

    static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    [Fact]
    public void StateAndSpeedDriveTheScenery()
    {
        using (var play = new Play())
        {
            play.Run("wait 2");
            // In the menu the scenery waits: pursuers at x −17, the camp lowered to y −7, fog
            // fully opaque, no sunlight, no dust, a grey marker and a bird that stays still.
            Transform pursuers = GameObject.Find("Pursuers").transform, camp = GameObject.Find("Camp").transform, bird = GameObject.Find("Bird").transform;
            Assert.Equal(-17, pursuers.position.x, 3);
            Assert.Equal(-7, camp.position.y, 3);
            Assert.Equal(1, Get<SpriteRenderer>("Fog").color.a, 3);
            Assert.Equal(0, Get<Light>("Sun").intensity);
            Assert.Equal(0, Get<ParticleSystem>("Dust").main.startSpeed.constant);
            Assert.Equal(Color.gray, Get<Image>("TravelMarker").color);
            Vector3 resting = bird.position;
            play.Run("wait 0.5");
            Assert.Equal(resting, bird.position);

            play.NewGame();
            // Once running, the pursuers move to x −7, the fog clears, the marker turns white, the
            // sun is near 1, dust flies at 3 and the bird moves.
            play.Run("wait 1.2");
            Assert.Equal(-7, pursuers.position.x, 3);
            Assert.Equal(0, Get<SpriteRenderer>("Fog").color.a, 3);
            Assert.Equal(Color.white, Get<Image>("TravelMarker").color);
            Assert.InRange(Get<Light>("Sun").intensity, 0.9f, 1.1f);
            Assert.Equal(3, Get<ParticleSystem>("Dust").main.startSpeed.constant);
            Assert.NotEqual(resting, bird.position);

            // Dust speed follows the travel speed: 8 fast, 3 normal, 1 slow and 0 at rest. After a
            // second at slow the sun is between 0.45 and 0.6.
            play.Run("click SpeedFAST", "wait 0.1");
            Assert.Equal(8, Get<ParticleSystem>("Dust").main.startSpeed.constant);
            play.Run("click SpeedSLOW", "wait 1.1");
            Assert.Equal(1, Get<ParticleSystem>("Dust").main.startSpeed.constant);
            Assert.InRange(Get<Light>("Sun").intensity, 0.45f, 0.6f);
            // At rest the camp rises to y −2 and the bird stops again.
            play.Run("click SpeedREST", "wait 1.1");
            Assert.Equal(-2, camp.position.y, 3);
            Assert.Equal(0, Get<ParticleSystem>("Dust").main.startSpeed.constant);
            resting = bird.position;
            play.Run("wait 0.3");
            Assert.Equal(resting, bird.position);
            // With the pursuers 2.5 away, the sun's green falls to about 0.6.
            Play.Game.AddPursuerGain(Play.Game.GetPursuerDistance() - 2.5f);
            play.Run("wait 0.1");
            Assert.Equal(0.6f, Get<Light>("Sun").color.g, 1);
        }
    }

    [Fact]
    public void ProgressDrivesTheTrackTheMarkersAndTheLandscape()
    {
        using (var play = new Play())
        {
            // After the four-second boot, the logo fades in and out over forty 0.1 s waits, with
            // its alpha reaching 1 and ending at 0.
            var alpha = Enumerable.Range(0, 40).Select(_ => { play.Run("wait 0.1"); return Get<Image>("Logo").color.a; }).ToList();
            Assert.Equal(0, alpha.Last());
            Assert.Equal(1, alpha.Max());
            play.NewGame();
            var game = Play.Game;
            // The track is drawn from the gap between travel and pursuers over a range of 20.
            // Worked: a gap of 10 puts the pursuer at x −200 and gives both bars a width of 50.
            float gap = game._travelProgress - game.PursuerProgress;
            Assert.Equal(-20 * gap, GameObject.Find("PursuerPOSITION").transform.localPosition.x, 1);
            Assert.Equal(100 * (1 - gap / 20), ((RectTransform)GameObject.Find("PursuerGROW").transform).sizeDelta.x, 1);
            Assert.Equal(100 * gap / 20, ((RectTransform)GameObject.Find("PursuerSHRINK").transform).sizeDelta.x, 1);
            Assert.Equal(Camera.main.WorldToScreenPoint(GameObject.Find("Party").transform.position + new Vector3(0, 4, 0)), GameObject.Find("PartyLabel").transform.position);
            Assert.Equal(400, GameObject.Find("GoalMarker").transform.localPosition.x);
            // The marker shows half the gap, rounded up to a tenth: a gap of 10 gives 50 tenths,
            // printed "5.0".
            int tenths = Mathf.CeilToInt(gap * 5);
            Assert.Contains("\"" + tenths / 10 + "." + tenths % 10 + "\"", play.Run("show PursuerMarker"));

            var hills = GameObject.Find("Hills");
            Assert.True(Object.FindObjectsOfType<cParallaxMovement>().Length > 1);
            float x = hills.transform.position.x;
            // At fast, the hills move 4 units left in 0.5 s, which is 8 per second.
            play.Run("click SpeedFAST", "wait 0.5");
            Assert.Equal(x - 4, hills.transform.position.x, 3);

            // A pursuer gain makes the marker pulse to a scale between 1.05 and 1.2.
            game.AddPursuerGain(1);
            play.Run("wait 0.5");
            Assert.InRange(GameObject.Find("PursuerMarker").transform.localScale.x, 1.05f, 1.2f);
            // At progress 90 the goal marker has slid from 400 to between 190 and 200.
            game._travelProgress = 90;
            play.Run("wait 0.1");
            Assert.InRange(GameObject.Find("GoalMarker").transform.localPosition.x, 190, 200);

            // Layers that leave the screen are destroyed: the hills are gone within five seconds,
            // and every remaining layer has a screen x above −100.
            play.Travel(5, () => !hills);
            Assert.False(hills);
            Assert.All(Object.FindObjectsOfType<cParallaxMovement>(), p => Assert.True(Camera.main.WorldToScreenPoint(p.transform.position).x > -100));
        }
    }

    [Fact]
    public void DebugKeysScreenshotsSleepAndVersion()
    {
        // The version text comes from STUB_VERSION, which is read while the Play boots, so it is
        // cleared again right after.
        System.Environment.SetEnvironmentVariable("STUB_VERSION", "2.3");
        using (var play = new Play())
        {
            System.Environment.SetEnvironmentVariable("STUB_VERSION", null);
            Assert.Equal("2.3", GameObject.Find("Version").GetComponent<Text>().text);
            // Screen.sleepTimeout is −1 (never sleep) while playing and −2 (the system setting)
            // after the Play is disposed.
            Assert.Equal(-1, Screen.sleepTimeout);
            play.NewGame();
            // F14 finishes the stage and saves level 2 as the current savegame.
            Assert.Contains("Stage reached", play.Run("key F14", "show"));
            Assert.Equal(2, cSavegameManager.main.LoadCurrentSavegame().levelNumber);
            var anna = cCharacterManager.main.GetCharacter("_anna");
            play.Run("click Continue", "click SpeedREST");
            // Keys Alpha1 to Alpha7 add 10 to resources 0 to 6, and the same keys with LeftShift
            // take 10 away: 50 becomes 60 and then 50 again.
            for (int i = 0; i < 7; i++)
            {
                anna.SetResource(i, 50);
                play.Run("key Alpha" + (i + 1));
                Assert.Equal(60, anna.GetResource(i), 0);
                play.Run("key LeftShift+Alpha" + (i + 1));
                Assert.Equal(50, anna.GetResource(i), 0);
            }
            // Three screenshots in a row may share a timestamp. The name pattern allows a -2 or -3
            // suffix, and the first name in sorted order must match it.
            play.Run("key P", "key P", "key P");
            var shots = Directory.GetFiles(play.Folder, "*Capture.png").Select(Path.GetFileName).OrderBy(n => n).ToList();
            Assert.Equal(3, shots.Count);
            Assert.Matches("^\\d{4}-\\d\\d-\\d\\d \\d\\d-\\d\\d-\\d\\d(-[23])? Capture.png$", shots[0]);
        }
        Assert.Equal(-2, Screen.sleepTimeout);
    }

    [Fact]
    public void TheReloadKeyAndTheMenuLoadTheSheetsAgain()
    {
        string sheets = null;
        using (var play = new Play())
        {
            play.NewGame();
            // The sheets are served from a copy, whose strings file is then edited to rename
            // Resume to Go on.
            sheets = Play.ServeSheets(dir => { });
            File.WriteAllText(Path.Combine(sheets, "strings.json"),
                File.ReadAllText(Path.Combine(sheets, "strings.json")).Replace("\"value_en\": \"Resume\"", "\"value_en\": \"Go on\""));
            cEventManager.main.DisabledEvents = new System.Collections.Generic.List<string> { "stranger" };
            // R reloads the data, passing through LOADING back to MENU, and the new string is used
            // without an exception.
            string reload = play.Run("key R", "wait 1.5", "show");
            Assert.Contains("Setting game state: LOADING", reload);
            Assert.Contains("Setting game state: MENU", reload);
            Assert.Equal("Go on", cLocalizationManager.main.GetStrings("_menu_resume")[0]);
            Assert.DoesNotContain("Exception", reload);

            // A merchant whose highvalue names an unknown item is reported when the menu's Reload
            // data runs. The changed greeting still shows when the trader event starts.
            File.WriteAllText(Path.Combine(sheets, "merchants.json"), File.ReadAllText(Path.Combine(sheets, "merchants.json"))
                .Replace("What will it be?", "Fresh wares today!").Replace("\"highvalue\": \"wine\"", "\"highvalue\": \"nothing\""));
            Assert.Contains("Invalid property of merchant trader: nothing", play.Run("click Reload data", "wait 1.5"));
            Assert.Contains("Fresh wares today!", play.Run("click Resume", "wait 0.1") + play.StartEvent("trader", "wait 0.1", "click Continue", "wait 0.1", "show"));
        }
    }
}

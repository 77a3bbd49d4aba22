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
            Assert.Contains("Image GlossaryEntry(Clone)/EntryImage: sprite=none color=RGBA(1, 1, 1, 1) enabled=False", characters);
            Assert.Contains("oneShot=menu_cancel02", play.Run("click GlossaryEntry(Clone)#3", "show Sound"));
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
            Assert.Contains("Setting previous game state: MENU", play.Run("click Back"));

            play.NewGame();
            Play.Find<cInputManager>()._eventId = "stranger_join";
            play.Run("key E", "click Continue", "click NextCharacter", "click NextCharacter", "click Glossary");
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
            string menu = Show(play, "Music");
            Assert.Contains("AudioSource MenuMusic: clip=music_menu volume=1 playing=True", menu);
            Assert.Contains("AudioSource AtmoNature: clip=atmo_nature volume=0", menu);
            play.NewGame();
            string running = play.Run("wait 1.5", "show Music");
            Assert.Contains("MenuMusic: clip=music_menu volume=0", running);
            Assert.Contains("AtmoTravelspeed: clip=atmo_normal volume=0.5 playing=True", running);
            Assert.Contains("AtmoNature: clip=atmo_nature volume=1", running);
            var a = GameObject.Find("MusicA").GetComponent<AudioSource>();
            var b = GameObject.Find("MusicB").GetComponent<AudioSource>();
            var first = new[] { a, b }.Single(s => s.clip != null);
            var second = first == a ? b : a;
            Assert.Equal("music_far02", first.clip.name);
            play.Travel(19.5f);
            Assert.Equal(first.scheduledTime + 20, second.scheduledTime, 3);
            Assert.Equal("music_far01", second.clip.name);

            play.Run("click SpeedREST");
            play.Travel(2.5f);
            string rest = Show(play, "Music");
            Assert.Contains("AtmoTravelspeed: clip=atmo_rest volume=1", rest);
            Assert.Contains("MusicA: clip=music_", rest);
            Assert.Contains("volume=0.1", rest);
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
            for (int i = 1; i <= 10; i++) sounds.PlayCharacterSound();
            Assert.Equal("Person 01", GameObject.Find("Sound").GetComponent<AudioSource>().lastOneShot.name);

            var images = cImageManager.main;
            var image = GameObject.Find("DetailsImage").GetComponent<Image>();
            images.GetFile("item_bread", image);
            Assert.Equal("item_bread", image.sprite.name);
            Assert.Null(images.GetFile("item_wine"));
            images.GetFile("item_wine", image);
            play.Run("wait 0.1");
            Assert.Equal("item_wine", image.sprite.texture.name);
            Assert.Same(image.sprite, images.GetFile("item_wine"));
            images.GetFile("no_such_image", image);
            Assert.DoesNotContain("Exception", play.Run("wait 0.1"));
            Assert.Equal("item_wine", image.sprite.texture.name);
        }
    }
}

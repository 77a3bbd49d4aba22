using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Events on the road: scheduling and markers, the pick, popups, results and requirements.</summary>
public class EventTests
{
    /// <summary>Starts an event the way the debug key E does.</summary>
    static string Start(Play play, string id)
    {
        Play.Find<cInputManager>()._eventId = id;
        return play.Run("key E");
    }

    static List<cEventMarker> Markers() { return Object.FindObjectsOfType<cEventMarker>().ToList(); }
    static bool Revealed(cEventMarker m) { return m.transform.Find("Icon").GetComponent<Image>().sprite.name != "icon_unknown"; }

    [Fact]
    public void EventsArePlacedAheadWithMarkersThatApproachAndAreRebuiltByShortcutsAndNewPaths()
    {
        using (var play = new Play())
        {
            play.NewGame();
            var game = Play.Game;
            var positions = game.EventList.Select(e => e.position).ToList();
            Assert.InRange(positions[0] - 10, 7, 13.2f);
            for (int i = 1; i < positions.Count; i++) Assert.InRange(positions[i] - positions[i - 1], 7, 13);
            Assert.InRange(positions.Last(), 87, 100);
            Assert.Equal(positions.Count(p => p - game._travelProgress < 20), Markers().Count);
            var first = Markers().OrderBy(m => m._eventPosition).First();
            Assert.True(Revealed(first));
            Assert.All(Markers().Where(m => m != first), m => Assert.False(Revealed(m)));
            float x = first.transform.localPosition.x;
            play.Run("wait 0.5");
            Assert.InRange(first.transform.localPosition.x, x - 21, x - 19);
            int tenths = Mathf.CeilToInt((first._eventPosition - game._travelProgress) * 5);
            Assert.Equal(tenths / 10 + "." + tenths % 10, first.transform.Find("Distance").GetComponent<Text>().text);
            string passed = play.Travel(10, () => first._eventPosition < game._travelProgress);
            Assert.Contains("Starting event: " + game.EventList[0].id, passed);
            play.Run("wait 1");
            Assert.InRange(first.transform.localScale.x, 0.1f, 0.9f);
            play.Travel(1.5f);
            Assert.False(first);

            float from = game._travelProgress;
            play.Run("click ShortcutButton", "wait 0.1");
            var rebuilt = game.EventList.Skip(game.NextEventIndex).Select(e => e.position).ToList();
            Assert.InRange(rebuilt[0] - from - 10, 7, 13.5f);
            Assert.DoesNotContain(positions, p => rebuilt.Contains(p));
            play.Run("wait 0.1");
            Start(play, "path_new");
            var renewed = game.EventList.Skip(game.NextEventIndex).Select(e => e.position).ToList();
            Assert.DoesNotContain(rebuilt, p => renewed.Contains(p));
            List<cEventMarker> near = null;
            play.Travel(4, () => (near = Markers().Where(m => renewed.Contains(m._eventPosition)).ToList()).Count == 2);
            Assert.Equal(2, near.Count);
            Assert.Single(near, Revealed);
            Start(play, "path_known");
            Assert.All(near, m => Assert.True(Revealed(m)));
        }
    }
}

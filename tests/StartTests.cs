/*
 * Starts the program without booting and checks that it settles in the main menu within five
 * seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartReachesTheMainMenuWithEveryWorksheetLoaded()
    {
        using (var play = new Play(boot: false))
        {
            // The screen dump is searched for missing-data messages, errors, exceptions and
            // red-coloured log text.
            string output = play.Run("wait 5", "show");
            Assert.Contains("[New game]", output);
            Assert.DoesNotContain("not found", output);
            Assert.DoesNotContain("Error", output);
            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("<color=red>", output);
            Assert.Equal(GameState.MENU, Play.Game.GameState);
            Assert.True(cGlobalVariables.main.LevelCount == 5);
            // Every listed data manager must report DONE, and two of them must hold data.
            Assert.All(new IDataManager[] { cGlobalVariables.main, cLocalizationManager.main, cCharacterManager.main, cItemManager.main,
                cPropertyManager.main, cEventManager.main, cMerchantManager.main, cFlowerPickingManager.main },
                m => Assert.Equal(DataLoadingState.DONE, m.State));
            Assert.NotEmpty(cFlowerPickingManager.main.GetAllData());
            Assert.NotEmpty(cMerchantManager.main.GetAllData());
        }
    }
}

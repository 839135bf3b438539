/*
 * Runs the game's startup under simulated engine time and checks when it finishes and what it
 * brings up. The other two tests start the game twice around an EngineLoop.Reset and compare user
 * ids, so they pass only if the second start reads what the first one saved.
 */
using TelneDor.Core;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void StartCreatesIapThenAppAndOpensTheMenus()
        {
            int menusLoaded = 0;
            System.Action onMenus = () => menusLoaded++;
            // MenusLoaded is static, so the finally block removes the handler; left attached, it
            // would keep counting in later tests.
            App.MenusLoaded += onMenus;
            try
            {
                new GameObject("AppInitializer").AddComponent<AppInitializer>();
                // The app is not up after 0.9 s but is after 1.4 s in total, so startup completes
                // between those two times.
                EngineLoop.Run(0.9f);
                Assert.False(App.IsVaild);

                EngineLoop.Run(0.5f);
                Assert.True(Fabric.Runtime.Fabric.Initialized);
                Assert.True(Singleton<IAP>.IsVaild);
                Assert.True(App.IsVaild);
                Assert.Equal(1, menusLoaded);
                Assert.Equal(App.AppState.Menus, App.State);
            }
            finally
            {
                App.MenusLoaded -= onMenus;
            }
        }

        [Fact]
        public void ANewStartReadsTheSaveWrittenOnQuit()
        {
            StartGame();
            string userId = App.Instance.UserId;
            Assert.False(string.IsNullOrEmpty(userId));
            EngineLoop.Quit();

            EngineLoop.Reset();
            StartGame();
            Assert.Equal(userId, App.Instance.UserId);
        }

        [Fact]
        public void SaveGameWritesWithoutQuitting()
        {
            StartGame();
            string userId = App.Instance.UserId;
            // There is no Quit here, so only this explicit save can carry the id across the Reset.
            App.SaveGame();

            EngineLoop.Reset();
            StartGame();
            Assert.Equal(userId, App.Instance.UserId);
        }
    }
}

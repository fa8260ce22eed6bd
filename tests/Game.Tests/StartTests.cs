using System.Linq;
using UnityEngine;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start (issue 4): the host's start scene against the GameServer stand-in, through the game's
    /// own classes. Each test begins with the game's restart (GameModel.RestartGame resets the data
    /// containers and reloads GameStart), as the game does after a logout.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        static StartSceneBehavior Start()
        {
            Program.RegisterScenes();
            GameModel.RestartGame();
            EngineLoop.RunUntil(() => Object.FindObjectOfType<StartSceneBehavior>() != null, 1f);
            return Object.FindObjectOfType<StartSceneBehavior>();
        }

        static FirstSessionDialog Dialog()
        {
            return (FirstSessionDialog)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.FirstSessionDialog);
        }

        static bool InCity()
        {
            SceneTeleporter t = Singleton<SceneTeleporter>.instance;
            return t.IsCurrentScene(new[] { "City" }) && !t.loadingInProgress;
        }

        [Fact]
        public void NewDeviceTakesAnonymousPathThroughCharacterCreationToCity()
        {
            using (var env = new TestEnv())
            {
                Start();
                Assert.True(EngineLoop.RunUntil(() => Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.FirstSessionDialog), 30f));
                Assert.Equal("ET_SOCIAL_FS_ASK_FOR_LOGIN", Dialog().messageLabel.text);
                Dialog().OnNotNowClick();
                Assert.True(Dialog().chooseAvatarView.activeSelf);
                Dialog().OnChooseFemaleClick();
                var creation = default(CharacterCreationSceneLogic);
                Assert.True(EngineLoop.RunUntil(() => (creation = Object.FindObjectOfType<CharacterCreationSceneLogic>()) != null && env.Server.State.Created, 30f));
                Assert.False(Singleton<User>.instance.playerData.sex);
                creation.CreateCharacter();
                Assert.True(EngineLoop.RunUntil(InCity, 30f));
                var got = env.Server.Game.Received;
                Assert.True(got.IndexOf("getAnonymousToken") < got.IndexOf("login") && got.IndexOf("login") < got.IndexOf("createUser"));
                Assert.Contains("setStartUserAppearance", got);
                Assert.Equal("1001", Singleton<User>.instance.playerData.id);
            }
        }
    }
}

using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J2: the main menu.</summary>
    public class MainMenuTests : MenuSceneTest
    {
        [Fact]
        public void BottomMenuOpensAndARaceMenuSlidesIn()
        {
            OpenMainMenuScene();
            Run(1);

            Assert.Equal(0f, BottomMenu.transform.localPosition.x, 3);
            Assert.False(OpenMenuObject.activeSelf);

            Press("OpenRaceMenu");
            Run(1);

            Assert.Equal(0f, GameObject.Find("RaceMenu").transform.position.x, 3);
            Assert.False(MainMenuObject.activeSelf);
        }
    }
}

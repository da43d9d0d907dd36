/*
 * Checks that a fresh game starts with no levels unlocked and a 1024 by 768 back buffer, then
 * moves from Mode 0 to 1 with the menu song repeating.
 */
using Xunit;

namespace Addict_Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashGivesWayToTheMenuAfterThreeSecondsWithItsSongOnRepeat()
        {
            using var game = new GameDriver(null);
            Assert.Equal(0, game.Get<int>("LevelsUnlocked"));
            Assert.Equal(1024, game.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(768, game.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            // Waiting 2900 ms and then 200 ms more places the switch between those two times.
            game.Wait(2900);
            Assert.Equal(0, game.Mode);
            Assert.True(game.Lit(0, 0, 1024, 768));
            game.Wait(200);
            Assert.Equal(1, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
            Assert.True(Microsoft.Xna.Framework.Media.MediaPlayer.IsRepeating);
        }
    }
}

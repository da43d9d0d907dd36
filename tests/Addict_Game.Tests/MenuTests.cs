/*
 * Checks the screens outside play by setting GameMode directly, pressing keys through GameDriver
 * and reading back the mode, the playing song, lit bands of the frame and whether the game is
 * exiting. Mode 1 is the menu, 2 the opening story, 3 the level select, 14 and 15 the vice menus,
 * 16 the credits, 13 the ending and 99 the congratulations screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Addict_Game.Tests
{
    /// <summary>The screens outside play: menu, story, level select, vice menus, credits, congratulations, Escape.</summary>
    public class MenuTests
    {
        [Fact]
        public void MenuKeysOpenTheirScreensAndEscapeQuits()
        {
            // Mode goes back to 1 before each key because each press leaves the menu; Escape from
            // the menu sets the exit flag.
            using var game = new GameDriver();
            game.Mode = 1;
            game.Press(Keys.C);
            Assert.Equal(3, game.Mode);
            game.Mode = 1;
            game.Press(Keys.V);
            Assert.Equal(14, game.Mode);
            game.Mode = 1;
            game.Press(Keys.T);
            Assert.Equal(16, game.Mode);
            game.Mode = 1;
            game.Press(Keys.S);
            Assert.Equal(2, game.Mode);
            Assert.True(game.Playing("GoodLetter"));
            game.Mode = 1;
            Assert.False(game.Exiting);
            game.Press(Keys.Escape);
            Assert.True(game.Exiting);
        }

        [Fact]
        public void OpeningStoryShowsCaptionsInTheirWindowsThenStartsLevelOne()
        {
            using var game = new GameDriver();
            game.Mode = 1;
            // Captions light the band at y 384 after 3 s and are gone by 6 s; the story keeps mode
            // 2 through 27 916 ms and starts level 1 within 100 ms more, with three hearts.
            game.Step(16, Keys.S);
            game.Wait(3000);
            Assert.True(game.Lit(0, 384, 1024, 30));
            game.Wait(3000);
            Assert.False(game.Lit(0, 384, 1024, 30));
            game.Wait(21900);
            Assert.Equal(2, game.Mode);
            game.Wait(100);
            Assert.Equal(4, game.Mode);
            Assert.True(game.Playing("Level1"));
            Assert.True(game.Player.Active);
            Assert.Equal(3, game.Get<int>("Hearts"));
        }

        [Fact]
        public void LevelSelectListsAndStartsOnlyUnlockedLevels()
        {
            // Save "2*" unlocks levels 1 to 3: the select draws the band at y 400 but not 450, D4
            // is ignored, and D3 starts level 3 as mode 6 with Level3 music and block type 3.
            using var game = new GameDriver("2*\n");
            game.Mode = 1;
            game.Press(Keys.C);
            Assert.True(game.Lit(0, 400, 1024, 28));
            Assert.False(game.Lit(0, 450, 1024, 28));
            game.Press(Keys.D4);
            Assert.Equal(3, game.Mode);
            game.Press(Keys.D3);
            Assert.Equal(6, game.Mode);
            Assert.True(game.Playing("Level3"));
            Assert.Equal(3, game.Get<int>("BuildType"));

            // With eight levels unlocked, D9 starts level 9 as mode 12 and stops the music.
            game.Set("LevelsUnlocked", 8);
            game.Mode = 3;
            game.Press(Keys.D9);
            Assert.Equal(12, game.Mode);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
        }

        [Fact]
        public void ViceMenusLeadBackOrToEachChallenge()
        {
            // The first vice menu lights the band at y 250; B returns to the menu and Enter goes
            // to mode 15, where that band is dark, and D1 or D2 start modes 17 and 18 with their
            // songs.
            using var game = new GameDriver();
            game.Mode = 1;
            game.Press(Keys.V);
            Assert.True(game.Lit(0, 250, 1024, 28));
            game.Press(Keys.B);
            Assert.Equal(1, game.Mode);
            game.Press(Keys.V);
            game.Press(Keys.Enter);
            Assert.Equal(15, game.Mode);
            Assert.False(game.Lit(0, 250, 1024, 28));
            game.Press(Keys.D1);
            Assert.Equal(17, game.Mode);
            Assert.True(game.Playing("ULevel1"));
            game.Mode = 15;
            game.Press(Keys.D2);
            Assert.Equal(18, game.Mode);
            Assert.True(game.Playing("ULevel2"));
        }

        [Fact]
        public void CreditsShowAndReturnOnB()
        {
            using var game = new GameDriver();
            game.Mode = 1;
            game.Press(Keys.T);
            Assert.True(game.Lit(0, 200, 1024, 28));
            game.Press(Keys.B);
            Assert.Equal(1, game.Mode);
        }

        [Fact]
        public void CongratulationsReturnToTheMenuOnEnterOrEscape()
        {
            // Enter and Escape both leave mode 99 for the menu, and Escape here does not exit the
            // game.
            using var game = new GameDriver();
            game.Mode = 99;
            game.Step();
            Assert.True(game.Lit(0, 200, 1024, 28));
            game.Press(Keys.Enter);
            Assert.Equal(1, game.Mode);
            game.Mode = 99;
            game.Press(Keys.Escape);
            Assert.Equal(1, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
            Assert.False(game.Exiting);
        }

        [Fact]
        public void EscapeDoesNothingInTheEndingLeavesPlayForTheMenuAndQuitsFromTheFirstScreens()
        {
            // Escape is ignored in the ending, but in level 9 it returns to the menu and clears
            // CrossGet.
            using var game = new GameDriver();
            game.Mode = 13;
            game.Press(Keys.Escape);
            Assert.Equal(13, game.Mode);
            game.Start(12);
            game.Set("CrossGet", true);
            game.Press(Keys.Escape);
            Assert.Equal(1, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
            Assert.False(game.Get<bool>("CrossGet"));
            Assert.False(game.Exiting);
            // Escape during the restart fade: the fade is dropped, so the menu stays lit and its song plays.
            game.Start(4);
            game.Step(16, Keys.R);
            game.Press(Keys.Escape);
            Assert.True(game.Shows(Color.Red, 370, 305, 280, 30));
            game.Wait(1000);
            Assert.Equal(1, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
            Assert.True(game.Shows(Color.Red, 370, 305, 280, 30));
            // From the level select, as from the menu, Escape exits.
            game.Mode = 3;
            game.Press(Keys.Escape);
            Assert.True(game.Exiting);
        }
    }
}

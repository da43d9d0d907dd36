/*
 * Drives the story levels through GameDriver, checking state through private fields and the drawn
 * frame through sampled pixels. Most tests start from Arena, an empty room with floor row 10 and
 * the player at X 480, then place or touch objects and advance time with Step, Hold, Wait or
 * Press. Level n runs as mode n + 3, so level 1 is mode 4 and level 9 mode 12, and finishing a new
 * level writes "n*" to the save file that GameDriver restores afterwards.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Addict_Game.Tests
{
    /// <summary>Playing the story levels: moving, digging, items, hazards, death, finishing, the ending, progress.</summary>
    public class LevelTests
    {
        /// <summary>
        /// Colours read from the shipped art at the player's centre pixel, standing and jumping, on
        /// the heart display and on the food icon; Shows allows 4 per channel, while PlayerPixel
        /// results are compared exactly.
        /// </summary>
        static readonly Color StillArt = new Color(40, 90, 230);
        static readonly Color JumpArt = new Color(120, 170, 255);
        static readonly Color HeartOnTheDark = new Color(155, 15, 30);
        static readonly Color FoodArt = new Color(240, 210, 40);

        /// <summary>
        /// World position minus the camera gives the screen position; +24 reaches half a 48-px tile
        /// into the sprite.
        /// </summary>
        static Color PlayerPixel(GameDriver game) =>
            game.Pixels(game.Player.X + 24 - game.Get<int>("CameraX"), game.Player.Y + 24 - game.Get<int>("CameraY"), 1, 1)[0];

        [Fact]
        public void PlayerLandsWalksJumpsAndTheCameraAndHudFollow()
        {
            using var game = new GameDriver();
            // From the level select (mode 3), D1 starts level 1 as mode 4, with block type 2 on
            // the bottom-right tile 9999 and on the start ledge tile 301.
            game.Mode = 3;
            game.Press(Keys.D1);
            Assert.Equal(4, game.Mode);
            Assert.Equal(2, game.Tiles[9999]);
            Assert.Equal(2, game.Tiles[301]);
            game.Wait(1500);
            // Y 100 is (3 − 1) × 48 + 4, standing on row 3, the start ledge of tiles 300 to 305.
            Assert.Equal(100, game.Player.Y);
            Assert.True(game.Shows(Color.Red, 0, 430, 1024, 20));
            Assert.True(game.Shows(Color.White, 0, 50, 1024, 28));
            Assert.True(game.Shows(HeartOnTheDark, 720, 40, 150, 40));
            Assert.True(game.Shows(FoodArt, 15, 690, 48, 48));

            // Ten 16-ms frames with D held carry the player right to X 95 and leave Direction
            // false.
            game.Hold(160, Keys.D);
            Assert.Equal(95, game.Player.X);
            Assert.False(game.Player.Direction);
            Assert.Equal(100, game.Player.Y);
            game.Hold(100, Keys.Space);
            Assert.True(game.Player.Y < 90);
            game.Hold(2000);
            Assert.Equal(100, game.Player.Y);

            game.Player.X = 2000;
            game.Player.Y = 2000;
            game.Step();
            // The camera centres the player's middle in the 1024 × 768 view: with X 2000, CameraX
            // is 2000 + 24 − 512 = 1512.
            Assert.Equal(game.Player.X + 24 - 512, game.Get<int>("CameraX"));
            Assert.Equal(game.Player.Y + 24 - 384, game.Get<int>("CameraY"));
        }

        [Fact]
        public void PlayerShowsTheJumpSpriteOnlyInTheAir()
        {
            using var game = new GameDriver();
            game.Arena(4);
            game.Wait(500);
            Assert.False(game.Player.Jumping);
            Assert.Equal(StillArt, PlayerPixel(game));
            game.Hold(100, Keys.Space);
            Assert.True(game.Player.Jumping);
            Assert.Equal(JumpArt, PlayerPixel(game));
        }

        /// <summary>
        /// Tile 1010 is row 10, column 10, the floor under the player; digging it spends the one
        /// pickaxe and banks one block, which the left click at (540, 400), column 11 row 8, spends
        /// to place level 1's block type 2.
        /// </summary>
        [Fact]
        public void RightClickDigsWithAPickaxeAndLeftClickBuildsTheLevelBlock()
        {
            using var game = new GameDriver();
            game.Arena(4);
            game.Step();
            game.Set("PickAxes", 1);
            game.Click(true, 490, 490);
            Assert.Equal(0, game.Tiles[1010]);
            Assert.Equal(1, game.Get<int>("GatheredBlocks"));
            Assert.Equal(0, game.Get<int>("PickAxes"));
            game.Click(false, 540, 400);
            Assert.Equal(2, game.Tiles[811]);
            Assert.Equal(0, game.Get<int>("GatheredBlocks"));
        }

        /// <summary>
        /// The 60-px square at (20, 150) lies far from the centred player.
        /// </summary>
        static bool FarFromThePlayerIsBlack(GameDriver game) => Array.TrueForAll(game.Pixels(20, 150, 60, 60), c => c == Color.Black);

        /// <summary>
        /// Six touches in one frame fill Food, PickAxes, Box and Key; B and W then use the book and
        /// the wings, each leaving its count at 0.
        /// </summary>
        [Fact]
        public void ItemsAreGatheredAndUsed()
        {
            using var game = new GameDriver();
            game.Arena(5);
            game.Step();
            game.Touch(0);
            game.Touch(7);
            game.Touch(12);
            game.Touch(13);
            game.Touch(2);
            game.Touch(3);
            game.Step();
            Assert.Equal(12, game.Get<int>("Food"));
            Assert.Equal(2, game.Get<int>("PickAxes"));
            Assert.True(game.Get<bool>("Box"));
            Assert.True(game.Get<bool>("Key"));

            // Level 2 is black away from the player, but for the 7 s that the book lights the view.
            Assert.True(FarFromThePlayerIsBlack(game));
            game.Press(Keys.B);
            Assert.Equal(0, game.Get<int>("BiblesGathered"));
            // Press took 32 ms, so 6932 ms after B the view is still lit and at 7032 ms it is
            // black again.
            game.Wait(6900);
            Assert.False(FarFromThePlayerIsBlack(game));
            game.Wait(100);
            Assert.True(FarFromThePlayerIsBlack(game));
            game.Press(Keys.W);
            Assert.Equal(0, game.Get<int>("WingsGathered"));
            game.Hold(500, Keys.Space);
            // 436 − 96: with the wings the player rises more than two tiles above its standing Y.
            Assert.True(game.Player.Y < 436 - 96);

            // Type 1 opens the letter and plays GoodLetter until Enter closes it, after which
            // Level2 plays again.
            game.Touch(1);
            game.Step();
            Assert.True(game.Get<bool>("ShowLetter"));
            Assert.True(game.Playing("GoodLetter"));
            game.Press(Keys.Enter);
            Assert.False(game.Get<bool>("ShowLetter"));
            Assert.True(game.Get<bool>("Letter"));
            Assert.True(game.Playing("Level2"));
        }

        /// <summary>
        /// A type 11 placed 80 px to the right charges left (Direction true) and costs one heart;
        /// type 16 darkens the whole screen and type 20 starts the BlackOut fade.
        /// </summary>
        [Fact]
        public void AntiSocialSelfChargesAndCostsOneHeartAndSpikesKill()
        {
            using var game = new GameDriver();
            game.Arena(5);
            var self = game.Place(11, 560, 436);
            game.Step();
            Assert.True(self.Moving);
            Assert.True(self.Direction);
            game.Hold(400);
            Assert.Equal(2, game.Get<int>("Hearts"));
            game.Touch(16);
            game.Step();
            Assert.False(game.Lit(0, 0, 1024, 768));
            game.Touch(20);
            game.Step();
            Assert.True(game.Get<float>("BlackOut") > 0);
        }

        [Fact]
        public void HoldingRFadesAndRegeneratesTheSameLevel()
        {
            using var game = new GameDriver();
            game.Start(7);
            game.Room(10);
            game.Set("Food", 3);
            // One frame with R starts the fade; afterwards the same mode is rebuilt with Food back
            // to 10, Hearts 3, and the bottom-right tile, which Room had cleared, holding this
            // level's block 4 again.
            game.Step(16, Keys.R);
            Assert.True(game.Get<float>("BlackOut") > 0);
            game.Hold(400);
            Assert.Equal(7, game.Mode);
            Assert.Equal(10, game.Get<int>("Food"));
            Assert.Equal(3, game.Get<int>("Hearts"));
            Assert.Equal(4, game.Tiles[9999]);
            Assert.Equal(0f, game.Get<float>("BlackOut"));
        }

        /// <summary>
        /// Touching types 1, 2 and 3, closing the letter with Enter, then the door (type 6)
        /// finishes level 1; the save text is stripped of a byte-order mark and line ends before
        /// comparing.
        /// </summary>
        [Fact]
        public void DoorWithLetterBoxAndKeyLeadsToTheNextLevelAndSavesProgress()
        {
            using var game = new GameDriver();
            game.Arena(4);
            game.Step();
            game.Touch(1);
            game.Touch(2);
            game.Touch(3);
            game.Step();
            game.Press(Keys.Enter);
            game.Touch(6);
            game.Hold(400);
            Assert.Equal(5, game.Mode);
            Assert.True(game.Playing("Level2"));
            Assert.Equal(1, game.Get<int>("LevelsUnlocked"));
            Assert.Equal("1*", File.ReadAllText(GameDriver.SavePath).Trim('\uFEFF', '\n', '\r'));
        }

        [Fact]
        public void EndingShowsCaptionsPlaysItsSongAndReturnsToTheMenu()
        {
            using var game = new GameDriver();
            // CrossGet, DoorTouched and a full BlackOut make the next frame move from level 9 to
            // the ending, mode 13.
            game.Start(12);
            game.Set("CrossGet", true);
            game.Set("DoorTouched", true);
            game.Set("BlackOut", 1f);
            game.Step();
            Assert.Equal(13, game.Mode);
            game.Wait(5200);
            Assert.True(game.Playing("GoodLetter"));
            game.Wait(3000);
            Assert.True(game.Lit(0, 384, 1024, 30));
            // After 16 + 5200 + 3000 + 42600 = 50 816 ms the ending is still on, and within 200 ms
            // more it returns to the menu.
            game.Wait(42600);
            Assert.Equal(13, game.Mode);
            game.Wait(200);
            Assert.Equal(1, game.Mode);
        }

        [Fact]
        public void CrossThenDoorOnLevelNineLeadsToTheEndingAndASecondEndingPlaysItsSongToo()
        {
            using var game = new GameDriver();
            // Both runs share one game, so the second ending must start GoodLetter again.
            for (int run = 0; run < 2; run++)
            {
                game.Arena(12);
                game.Step();
                game.Touch(25);
                game.Step();
                Assert.True(game.Get<bool>("CrossGet"));
                Assert.True(game.Playing("Level9"));
                game.Touch(6);
                game.Hold(400);
                Assert.Equal(13, game.Mode);
                game.Wait(5200);
                Assert.True(game.Playing("GoodLetter"));
            }
        }

        [Fact]
        public void SavedProgressUnlocksTheNextLevelOnTheNextStart()
        {
            // The first game finishes level 1 and its save text starts the second, whose level
            // select draws the band at y 350 but not at 400 and lets D2 start level 2.
            string saved;
            using (var game = new GameDriver())
            {
                game.Arena(4);
                game.Set("Letter", true);
                game.Set("Box", true);
                game.Set("Key", true);
                game.Step();
                game.Touch(6);
                game.Hold(400);
                saved = File.ReadAllText(GameDriver.SavePath);
            }
            using (var game = new GameDriver(saved))
            {
                game.Mode = 1;
                game.Press(Keys.C);
                Assert.True(game.Lit(0, 350, 1024, 28));
                Assert.False(game.Lit(0, 400, 1024, 28));
                game.Press(Keys.D2);
                Assert.Equal(5, game.Mode);
            }
        }
    }
}

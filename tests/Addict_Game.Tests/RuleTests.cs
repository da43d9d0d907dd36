/*
 * Pins down Game1's rules one at a time: each test sets private fields, rebuilds rooms with Room
 * and Stand, places objects and steps frames before checking tiles, objects and fields. Tiles form
 * a 100 × 100 byte grid indexed row × 100 + column at 48 px each, so pixel (x, y) lies on tile y /
 * 48 × 100 + x / 48, and a player standing on floor row r has Y (r − 1) × 48 + 4. The helpers
 * reset Hearts, CrossGet and BlackOut so each case starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Addict_Game.Tests
{
    /// <summary>The rules that play rests on: map building, movement, contact, digging, fades, saving, bullets, food.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Counts active objects of a type whose tile row Y / 48 is at least fromRow; an object at
        /// Y 2880 is on row 60.
        /// </summary>
        static int Count(GameDriver game, int type, int fromRow = 0) =>
            Array.FindAll(game.Objects, o => o.Active && o.Type == type && o.Y / 48 >= fromRow).Length;

        [Fact]
        public void EachLevelGetsItsTilesWallsFloorAndRequiredItems()
        {
            using var game = new GameDriver();
            // Expected BuildType and background tile at index 101 (row 1, column 1) for each mode;
            // for mode 18 only the BuildType range is checked.
            var looks = new Dictionary<int, (int Block, int Background)>
            {
                { 4, (2, 1) }, { 5, (1, 0) }, { 6, (3, 3) }, { 7, (4, 4) }, { 8, (5, 5) }, { 9, (6, 6) },
                { 10, (7, 7) }, { 11, (8, 8) }, { 12, (7, 11) }, { 17, (9, 12) }, { 18, (0, 0) },
            };
            foreach (var (mode, look) in looks)
            {
                game.Start(mode);
                var background = game.Get<byte[]>("MapBGTiles");
                int block = game.Get<int>("BuildType");
                Assert.InRange(block, 1, 9);
                if (mode != 18)
                {
                    Assert.Equal(look.Block, block);
                    Assert.Equal(look.Background, background[101]);
                }
                // Columns 0 and 99 are solid on rows 0 to 98, rows 97 to 99 are all solid, tiles
                // 300 to 305 form the start ledge and tile 201 above it is open.
                for (int row = 0; row < 99; row++)
                {
                    Assert.True(game.Tiles[row * 100] > 0 && game.Tiles[row * 100 + 99] > 0);
                }
                for (int i = 9700; i < 10000; i++)
                    Assert.True(game.Tiles[i] > 0);
                for (int i = 300; i < 306; i++)
                    Assert.True(game.Tiles[i] > 0);
                Assert.Equal(0, game.Tiles[201]);

                // Story modes (below 12) have one each of types 1, 2 and 3 and a door in the
                // lowest rows; level 9 has the cross from row 90 down and one door; mode 17 has at
                // least 20 greeds and mode 18 three type 28 objects from row 50 down.
                bool story = mode < 12;
                Assert.Equal(story ? 1 : 0, Count(game, 1, 60));
                Assert.Equal(story ? 1 : 0, Count(game, 2, 70));
                Assert.Equal(story ? 1 : 0, Count(game, 3, 80));
                Assert.Equal(story ? 1 : 0, Count(game, 6, 90));
                Assert.Equal(mode == 12 ? 1 : 0, Count(game, 25, 90));
                if (mode == 12)
                    Assert.Equal(1, Count(game, 6));
                if (mode == 17)
                    Assert.True(Count(game, 26) >= 20);
                Assert.Equal(mode == 18 ? 3 : 0, Count(game, 28, 50));
            }
            game.Start(5);
            Assert.Equal(2, game.Get<byte[]>("MapBGTiles")[106]);
            game.Start(12);
            Assert.Equal(10, game.Get<byte[]>("MapBGTiles")[104]);
            Assert.Equal(9, game.Get<byte[]>("MapBGTiles")[108]);
        }

        [Fact]
        public void BodiesLandOnTheFloorAndWallsStopThem()
        {
            using var game = new GameDriver();
            // Dropped from Y 200, the player lands at 436 on row 10; walls at tiles 908 and 912
            // stop it at X 420 and 540, which fits a body from X + 12 to X + 36 against the wall
            // edges at 432 and 576.
            game.Start(4);
            game.Room(10);
            game.Player.X = 480;
            game.Player.Y = 200;
            game.Hold(2000);
            Assert.Equal(436, game.Player.Y);
            game.Tiles[912] = 1;
            game.Tiles[908] = 1;
            game.Hold(500, Keys.D);
            Assert.Equal(540, game.Player.X);
            game.Hold(500, Keys.A);
            Assert.Equal(420, game.Player.X);
            Assert.Equal(436, game.Player.Y);
            // With tile 710 overhead, the jump peaks at Y 380, where Y + 4 meets the tile's bottom
            // edge at 384.
            game.Tiles[710] = 1;
            game.Player.X = 480;
            int top = 436;
            for (int i = 0; i < 40; i++)
            {
                game.Step(16, Keys.Space);
                top = Math.Min(top, game.Player.Y);
            }
            Assert.Equal(8 * 48 - 4, top);
        }

        /// <summary>
        /// Drops the player from Y 0 onto the given floor row with three hearts and returns the
        /// hearts left once it stands there; the 400-frame cap ends a fall that never lands.
        /// </summary>
        int HeartsAfterFall(GameDriver game, int floorRow, bool wings, bool cross)
        {
            game.Room(floorRow);
            game.Player.X = 480;
            game.Player.Y = game.Player.PY = 0;
            game.Player.VerticalSpeed = 0;
            game.Set("Hearts", 3);
            game.Set("WingsTimer", wings ? 10000 : 0);
            game.Set("CrossGet", cross);
            for (int frame = 0; frame < 400 && game.Player.Y != (floorRow - 1) * 48 + 4; frame++)
                game.Step();
            Assert.Equal((floorRow - 1) * 48 + 4, game.Player.Y);
            return game.Get<int>("Hearts");
        }

        /// <summary>
        /// Falls of 244 px (floor row 6) cost nothing, 628 px (row 14) one heart unless wings are
        /// on, and 2836 px (row 60) one heart even with wings but none with the cross.
        /// </summary>
        [Fact]
        public void HardLandingsCostAHeartUnlessWingsOrTheCrossSoftenThem()
        {
            using var game = new GameDriver();
            game.Start(4);
            Assert.Equal(3, HeartsAfterFall(game, 6, false, false));
            Assert.Equal(2, HeartsAfterFall(game, 14, false, false));
            Assert.Equal(3, HeartsAfterFall(game, 14, true, false));
            Assert.Equal(2, HeartsAfterFall(game, 60, true, false));
            Assert.Equal(3, HeartsAfterFall(game, 60, false, true));
        }

        /// <summary>
        /// Touches one object with three hearts, then removes it and clears BlackOut so the next
        /// call is neither hit by it again nor left in a fade; CrossGet stays as set.
        /// </summary>
        int HeartsAfterTouching(GameDriver game, int type, bool cross = false)
        {
            game.Set("Hearts", 3);
            game.Set("CrossGet", cross);
            var thing = game.Touch(type);
            game.Step();
            thing.Active = false;
            game.Set("BlackOut", 0f);
            return game.Get<int>("Hearts");
        }

        [Fact]
        public void ContactWithHazardsCostsWhatTheRulesSay()
        {
            using var game = new GameDriver();
            // Types 20 and 26 take all hearts unless the cross is held, 23 costs one, and 27 costs
            // one even with the cross.
            game.Arena(9);
            game.Step();
            Assert.Equal(0, HeartsAfterTouching(game, 20));
            Assert.Equal(3, HeartsAfterTouching(game, 20, true));
            Assert.Equal(2, HeartsAfterTouching(game, 23));
            Assert.Equal(0, HeartsAfterTouching(game, 26));
            Assert.Equal(3, HeartsAfterTouching(game, 26, true));
            Assert.Equal(2, HeartsAfterTouching(game, 27, true));

            // CrossGet is still set and Hearts still 2 from the last call when the sphere and the
            // charging self reach the player; the sphere is used up on contact.
            var sphere = game.Touch(23);
            game.Step();
            Assert.False(sphere.Active);
            var self = game.Touch(11);
            game.Hold(100);
            Assert.Equal(2, game.Get<int>("Hearts"));
            self.Active = false;

            // Type 18 starts StrobeTimer; type 22 marks the 3 × 3 block of splatter tiles centred
            // on its own tile, ±1 for columns and ±100 for rows.
            game.Touch(18);
            game.Step();
            Assert.True(game.Get<int>("StrobeTimer") > 0);
            var trap = game.Touch(22);
            int tile = trap.X / 48 + trap.Y / 48 * 100;
            game.Step();
            var splatter = game.Get<byte[]>("MapSplatterTiles");
            foreach (int offset in new[] { -101, -100, -99, -1, 0, 1, 99, 100, 101 })
                Assert.Equal(1, splatter[tile + offset]);
        }

        [Fact]
        public void DoorOpensOnlyWithLetterBoxAndKeyOrTheCross()
        {
            using var game = new GameDriver();
            // The door object stays in place, so each Step touches it again: Letter and Box alone
            // start no fade, adding Key does, and the cross alone sets DoorTouched.
            game.Arena(6);
            game.Set("Letter", true);
            game.Set("Box", true);
            game.Touch(6);
            game.Step();
            Assert.Equal(0f, game.Get<float>("BlackOut"));
            game.Set("Key", true);
            game.Step();
            Assert.True(game.Get<float>("BlackOut") > 0);

            game.Set("BlackOut", 0f);
            game.Set("DoorTouched", false);
            game.Set("Key", false);
            game.Set("CrossGet", true);
            game.Step();
            Assert.True(game.Get<bool>("DoorTouched"));
        }

        [Fact]
        public void ChallengeItemsGiveMoreAndCreaturesActAsTheirAiSays()
        {
            using var game = new GameDriver();
            // In the challenge, types 0 and 7 raise Food from 0 to 4 and leave PickAxes at 5.
            game.Arena(17);
            game.Set("Food", 0);
            game.Touch(0);
            game.Touch(7);
            game.Step();
            Assert.Equal(4, game.Get<int>("Food"));
            Assert.Equal(5, game.Get<int>("PickAxes"));

            // A greed on a ledge in row 7, over tile 807, stays still while one on the player's
            // row chases left; Space then gives the player no upward speed.
            var above = game.Place(26, 380, 340);
            game.Tiles[807] = 1;
            var greed = game.Place(26, 580, 432);
            game.Step();
            Assert.False(above.Moving);
            Assert.True(greed.Moving && greed.Direction);
            game.Step();
            game.Step(16, Keys.Space);
            Assert.True(game.Player.VerticalSpeed >= 0);
            greed.Active = false;

            // Sadist, sphere and ghost move while the player is near; once the player is at X 3000
            // the sadist turns right and follows, the sphere is gone and the ghost holds still.
            var sadist = game.Place(27, 650, 432);
            var sphere = game.Place(23, 480, 560);
            var ghost = game.Place(17, 400, 436);
            game.Step();
            Assert.True(sadist.Moving && sadist.Direction);
            game.Hold(160);
            Assert.True(sphere.Y < 560 - 32);
            Assert.NotEqual(400, ghost.X);
            int sadistX = sadist.X;
            int ghostX = ghost.X;
            game.Player.X = 3000;
            game.Hold(300);
            Assert.False(sadist.Direction);
            Assert.True(sadist.X > sadistX);
            Assert.False(sphere.Active);
            Assert.Equal(ghostX, ghost.X);
        }

        [Fact]
        public void DiggingAndBuildingKeepToReachPickaxesTheBottomRowsAndThePlayersTile()
        {
            using var game = new GameDriver();
            // Floor row 97 with rows 97 to 99 solid puts the player at Y 4612 in column 10; click
            // Y 4584 falls on row 95, 4632 on row 96 and 4680 on row 97.
            game.Start(4);
            game.Room(97);
            for (int i = 9700; i < 10000; i++)
                game.Tiles[i] = 1;
            game.Tiles[9510] = 1;
            game.Stand(480, 97);
            game.Step();
            // Without a pickaxe tile 9510 stays; with three, the bottom-row tile 9710 and the tile
            // five columns away both stay and no pickaxe is spent, and only then is 9510 dug.
            game.Click(true, 504, 4584);
            Assert.Equal(1, game.Tiles[9510]);
            game.Set("PickAxes", 3);
            game.Click(true, 504, 4680);
            game.Click(true, 504 + 48 * 5, 4584);
            Assert.Equal(1, game.Tiles[9710]);
            Assert.Equal(3, game.Get<int>("PickAxes"));
            game.Click(true, 504, 4584);
            Assert.Equal(0, game.Tiles[9510]);

            // Building on the player's own tile and five columns away both fail, so tiles 9610 and
            // 9615 stay empty and the one gathered block is kept.
            game.Click(false, game.Player.X + 24, game.Player.Y + 24);
            game.Click(false, 504 + 48 * 5, 4632);
            Assert.Equal(0, game.Tiles[9610]);
            Assert.Equal(0, game.Tiles[9615]);
            Assert.Equal(1, game.Get<int>("GatheredBlocks"));
        }

        [Fact]
        public void ReplayedLevelsDoNotSaveAndLevelEightLeadsToSilentLevelNine()
        {
            // Replaying level 2 with three levels unlocked leaves LevelsUnlocked and the save text
            // untouched; finishing level 8 with seven unlocked saves "8*" and starts level 9 with
            // no music.
            using var game = new GameDriver("3*\n");
            game.Arena(5);
            game.Set("CrossGet", true);
            game.Touch(6);
            game.Hold(400);
            Assert.Equal(6, game.Mode);
            Assert.Equal(3, game.Get<int>("LevelsUnlocked"));
            Assert.Equal("3*\n", File.ReadAllText(GameDriver.SavePath));

            game.Set("LevelsUnlocked", 7);
            game.Arena(11);
            game.Set("CrossGet", true);
            game.Touch(6);
            game.Hold(400);
            Assert.Equal(12, game.Mode);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.Equal("8*", File.ReadAllText(GameDriver.SavePath).Trim('\uFEFF', '\n', '\r'));
        }

        [Fact]
        public void TheSaveFilesLastLineWinsAndSavingWritesItBack()
        {
            // Of the two save lines the last, 5, is loaded, and SaveData followed by LoadData
            // brings back 7.
            using var game = new GameDriver("2*\n5*\n");
            Assert.Equal(5, game.Get<int>("LevelsUnlocked"));
            game.Set("LevelsUnlocked", 7);
            game.Call("SaveData");
            game.Set("LevelsUnlocked", 0);
            game.Call("LoadData");
            Assert.Equal(7, game.Get<int>("LevelsUnlocked"));
        }

        [Fact]
        public void BulletsMissSadistsOnOtherRowsAndExpire()
        {
            using var game = new GameDriver();
            // The sadist stands in row 7 on tile 816, above the player's row; 1300 ms after one
            // shot it keeps all 6 health and no particle is left.
            game.Arena(18);
            game.Tiles[816] = 1;
            var sadist = game.Place(27, 768, 336);
            game.Step(20, Keys.LeftShift);
            game.Hold(1300);
            Assert.Equal(6, sadist.Health);
            Assert.DoesNotContain(game.Get<GameParticle[]>("GameParticles"), p => p.Active);
        }

        [Fact]
        public void FoodIsEatenEveryThirtySecondsThenHeartsUnlessALetterIsOpen()
        {
            // Wait(30600, 900) runs 34 frames of 900 ms: the first 30 s eat the one food, the next
            // pass with a letter open at no cost, and the third costs a heart.
            using var game = new GameDriver();
            game.Arena(5);
            game.Set("Food", 1);
            game.Wait(30600, 900);
            Assert.Equal(0, game.Get<int>("Food"));
            Assert.Equal(3, game.Get<int>("Hearts"));
            game.Set("ShowLetter", true);
            game.Wait(30600, 900);
            Assert.Equal(3, game.Get<int>("Hearts"));
            game.Set("ShowLetter", false);
            game.Wait(30600, 900);
            Assert.Equal(2, game.Get<int>("Hearts"));
        }
    }
}

/*
 * Plays both vice challenges through GameDriver: each test builds the arena, places creatures,
 * advances time with Hold and Step, and reads Game1's private fields by name, then checks that the
 * last kill or touch leads to mode 99 with MenuMusic playing.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Addict_Game.Tests
{
    /// <summary>The two vice challenges: Ted vs. Greed (mode 17) and Ted vs. Sadism (mode 18).</summary>
    public class ChallengeTests
    {
        [Fact]
        public void GreedsChaseAndKillAndTheFifthCrushedByAStoneEndsTheChallenge()
        {
            using var game = new GameDriver();
            game.Arena(17);
            var chaser = game.Place(26, 580, 432);
            game.Step();
            Assert.True(chaser.Moving);
            // Hold(500) runs 32 frames of 16 ms, 512 ms in all, enough for the chase to reach the
            // player and empty Hearts.
            game.Hold(500);
            Assert.Equal(0, game.Get<int>("Hearts"));

            game.Set("BlackOut", 0f);
            game.Start(17);
            for (int crushed = 1; crushed <= 5; crushed++)
            {
                Assert.Equal(17, game.Mode);
                Assert.Equal(0f, game.Get<float>("BlackOut"));
                game.Room(10);
                // Tile 810 is column 10, row 8: the stone at (480, 336) rests on it in row 7 and
                // the greed at (480, 432) is below it in row 9, so the right click at (504, 408)
                // digs exactly this tile and drops the stone; tile 808 holds the player, whom
                // Stand puts at X 384, Y 340.
                game.Tiles[808] = 1;
                game.Tiles[810] = 1;
                game.Stand(384, 8);
                var greed = game.Place(26, 480, 432);
                game.Place(5, 480, 336);
                game.Set("PickAxes", 1);
                game.Hold(200);
                Assert.True(greed.Active);
                game.Click(true, 504, 408);
                game.Hold(1000);
                Assert.False(greed.Active);
            }
            game.Hold(300);
            Assert.Equal(99, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
        }

        /// <summary>
        /// LeftShift held for 25 frames of 20 ms (500 ms) leaves five type 1 particles alive, one
        /// shot per 100 ms; five hits leave the sadist standing and a sixth kills it.
        /// </summary>
        [Fact]
        public void ShotsEveryHundredMillisecondsKillASadistWithSixHitsAndTheThirdThoughtEndsTheChallenge()
        {
            using var game = new GameDriver();
            game.Arena(18);
            var sadist = game.Place(27, 780, 432);
            game.Hold(100);
            for (int i = 0; i < 25; i++)
                game.Step(20, Keys.LeftShift);
            Assert.Equal(5, Array.FindAll(game.Get<GameParticle[]>("GameParticles"), p => p.Active && p.Type == 1).Length);
            game.Hold(800);
            Assert.True(sadist.Active);
            game.Step(20, Keys.LeftShift);
            game.Hold(700);
            Assert.False(sadist.Active);
            Assert.Contains(game.Get<GameParticle[]>("GameParticles"), p => p.Active && p.Type == 0);

            game.Touch(27);
            game.Step();
            Assert.Equal(2, game.Get<int>("Hearts"));
            for (int thought = 0; thought < 3; thought++)
            {
                Assert.Equal(18, game.Mode);
                Assert.Equal(0f, game.Get<float>("BlackOut"));
                game.Touch(28);
                game.Step();
            }
            game.Hold(300);
            Assert.Equal(99, game.Mode);
            Assert.True(game.Playing("MenuMusic"));
        }
    }
}

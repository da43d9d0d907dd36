/*
 * Holds the state of one particle as public fields: an active flag, a byte type, integer position,
 * a direction flag, a float vertical speed and a timer. The constructor zeroes each one, so a new
 * particle starts inactive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace Addict_Game {
    class GameParticle {
        public bool Active;
        public byte Type;
        public int X;
        public int Y;
        public bool Direction;
        public float VerticalSpeed;
        public int Timer;

        public GameParticle() {
            this.Active = false;
            this.Type = 0;
            this.X = 0;
            this.Y = 0;
            this.Direction = false;
            this.VerticalSpeed = 0;
            this.Timer = 0;
        }
    }
}

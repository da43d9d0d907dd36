/*
 * Holds the mutable state of one game entity as public fields, with no behaviour of its own:
 * integer position, health, speed and timers, flags for being active, direction, movement and
 * jumping, a float vertical speed, and byte fields and arrays named for animation art. The
 * constructor sets every scalar field to zero or false, so a new object starts inactive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

namespace Addict_Game {
    class GameObject {
        public int Type;
        public int Health;
        public int X;
        public int Y;
        public int PX;
        public int PY;
        public bool Active;
        public int Speed;
        public int ElapsedTime;
        public int AnimationIndex;
        public bool Direction;
        public bool Moving;
        public bool Jumping;
        public byte JumpingArtLeft;
        public byte JumpingArtRight;
        /// <summary>
        /// The field initializer fixes this array at 10 entries before the constructor body runs.
        /// The constructor never touches either animation array, so every entry starts at 0.
        /// </summary>
        public byte[] RightAnimation = new byte[10];
        public byte RightAnimationNumbers;
        public byte[] LeftAnimation = new byte[10];
        public byte LeftAnimationNumbers;
        public byte RightStillArt;
        public byte LeftStillArt;
        public float VerticalSpeed;
        public int AstralTimer;

        public GameObject() {
            this.Type = 0;
            this.Health = 0;
            this.X = 0;
            this.Y = 0;
            this.PX = 0;
            this.PY = 0;
            this.Active = false;
            this.Speed = 0;
            this.ElapsedTime = 0;
            this.AnimationIndex = 0;
            this.Direction = false;
            this.Moving = false;
            this.Jumping = false;
            this.JumpingArtLeft = 0;
            this.JumpingArtRight = 0;
            this.RightAnimationNumbers = 0;
            this.LeftAnimationNumbers = 0;
            this.RightStillArt = 0;
            this.LeftStillArt = 0;
            this.VerticalSpeed = 0;
            this.AstralTimer = 0;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Addict_Game.Tests
{
    /// <summary>
    /// Starts the real Game1 as the program does (its LoadContent run on the shipped content and
    /// save file) and drives it frame by frame: keys are handed to MonoGame's keyboard, then
    /// Update and Draw run with a fixed elapsed time. The save file is put back on Dispose.
    /// </summary>
    sealed class GameDriver : IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public static readonly string SavePath = Path.Combine("Content", "SavedData", "sdata.sav");
        readonly string SavedBefore = File.ReadAllText(SavePath);
        public readonly Game1 Game;

        /// <summary>Starts the game on this save, or on the shipped save file when it is null.</summary>
        public GameDriver(string save = "0*\n")
        {
            if (save != null)
                File.WriteAllText(SavePath, save);
            Game = new Game1();
            Game.RunOneFrame();
            // Run shows the window before its loop; RunOneFrame does not, so it is shown here,
            // and the platform's event pump lets it take its full-screen size.
            var show = (Delegate)typeof(Game).Assembly.GetType("Sdl+Window").GetField("Show").GetValue(null);
            show.DynamicInvoke(Game.Window.Handle);
            var platform = typeof(Game).GetField("Platform", Private).GetValue(Game);
            for (int i = 0; i < 10; i++)
            {
                platform.GetType().GetMethod("SdlRunLoop", Private).Invoke(platform, null);
                System.Threading.Thread.Sleep(10);
            }
        }

        public T Get<T>(string name) => (T)typeof(Game1).GetField(name, Private).GetValue(Game);
        public void Set(string name, object value) => typeof(Game1).GetField(name, Private).SetValue(Game, value);
        public object Call(string name, params object[] args) => typeof(Game1).GetMethod(name, Private).Invoke(Game, args);

        public int Mode
        {
            get => Get<byte>("GameMode");
            set => Set("GameMode", (byte)value);
        }

        public GameObject[] Objects => Get<GameObject[]>("GameObjects");
        public GameObject Player => Objects[0];
        public byte[] Tiles => Get<byte[]>("MapTiles");
        public Song ActiveSong => MediaPlayer.Queue.ActiveSong;
        public bool Playing(string song) => MediaPlayer.State == MediaState.Playing && ActiveSong == Get<Song>(song);
        public bool Exiting => (bool)typeof(Game).GetField("_shouldExit", Private).GetValue(Game);

        /// <summary>One frame with these keys held, each step under 1000 ms.</summary>
        public void Step(int ms = 16, params Keys[] keys)
        {
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new List<Keys>(keys) });
            var time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms));
            Call("Update", time);
            Call("Draw", time);
        }

        /// <summary>Runs frames for about this many milliseconds with the keys held.</summary>
        public void Hold(int totalMs, params Keys[] keys)
        {
            for (int t = 0; t < totalMs; t += 16)
                Step(16, keys);
        }

        /// <summary>Runs frames (100 ms unless told) with no keys for about this many milliseconds.</summary>
        public void Wait(int totalMs, int ms = 100)
        {
            for (int t = 0; t < totalMs; t += ms)
                Step(ms);
        }

        /// <summary>Presses a key for one frame and lets it go the next.</summary>
        public void Press(Keys key)
        {
            Step(16, key);
            Step(16);
        }

        /// <summary>Starts a mode as the level select and vice menus do.</summary>
        public void Start(int mode)
        {
            Mode = mode;
            Call("GenerateMap");
        }

        /// <summary>Empties the map but for a solid floor row, and leaves only the player.</summary>
        public void Room(int floorRow)
        {
            for (int i = 0; i < 10000; i++)
                Tiles[i] = (byte)(i / 100 == floorRow ? 1 : 0);
            for (int i = 1; i < 200; i++)
                Objects[i].Active = false;
        }

        /// <summary>Starts a mode with an empty room whose floor is row 10, the player standing at column 10.</summary>
        public void Arena(int mode)
        {
            Start(mode);
            Room(10);
            Stand(480, 10);
        }

        /// <summary>Stands the player on the floor row of Room at pixel column x.</summary>
        public void Stand(int x, int floorRow)
        {
            Player.X = Player.PX = x;
            Player.Y = Player.PY = (floorRow - 1) * 48 + 4;
            Player.VerticalSpeed = 0;
        }

        /// <summary>Places an object of this type and returns it.</summary>
        public GameObject Place(int type, int x, int y)
        {
            Call("PlaceObject", (byte)type, x, y);
            return Array.Find(Objects, o => o.Active && o.Type == type && o.X == x && o.Y == y);
        }

        /// <summary>Places an object of this type on the player, so that the next frame touches it.</summary>
        public GameObject Touch(int type) => Place(type, Player.X, Player.Y);

        /// <summary>The pixels the last frame drew inside the area.</summary>
        public Color[] Pixels(int x, int y, int width, int height)
        {
            var pixels = new Color[width * height];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, width, height), pixels, 0, pixels.Length);
            return pixels;
        }

        /// <summary>True when the last frame drew anything but black inside the area.</summary>
        public bool Lit(int x, int y, int width, int height) => Array.Exists(Pixels(x, y, width, height), c => c.R + c.G + c.B > 60);

        /// <summary>True when the last frame drew this colour, within 4 on each channel, inside the area.</summary>
        public bool Shows(Color colour, int x, int y, int width, int height) => Array.Exists(Pixels(x, y, width, height),
            c => Math.Abs(c.R - colour.R) <= 4 && Math.Abs(c.G - colour.G) <= 4 && Math.Abs(c.B - colour.B) <= 4);

        /// <summary>
        /// Clicks at a world pixel for one GameProcessing step, as Update runs it. SDL reads the
        /// real pointer, so the mouse fields are set here instead of by Update.
        /// </summary>
        public void Click(bool right, int x, int y)
        {
            x -= Get<int>("CameraX");
            y -= Get<int>("CameraY");
            var pressed = ButtonState.Pressed;
            var released = ButtonState.Released;
            Set("PreviousMouseState", new MouseState(x, y, 0, released, released, released, released, released));
            Set("CurrentMouseState", new MouseState(x, y, 0, right ? released : pressed, released, right ? pressed : released, released, released));
            Call("GameProcessing", new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));
        }

        public void Dispose()
        {
            Game.Dispose();
            File.WriteAllText(SavePath, SavedBefore);
        }
    }
}

namespace Addict_Game {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args) {
            // Run blocks until the game exits; the using block then disposes the game.
            using (Game1 game = new Game1()) {
                game.Run();
            }
        }
    }
}

namespace HardCorner
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        static void Main(string[] args)
        {
            // Run blocks until Exit; using then disposes the game and its device.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}

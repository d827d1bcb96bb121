namespace Villainmad
{
    /// <summary>
    /// The main class.
    /// </summary>
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns, even if Run throws.
            using (VGame game = new VGame())
            {
                game.Run();
            }
        }
    }
}

using System;

namespace Example
{
    /// <summary>Starts the game and reads commands from standard input, one a line, until its end.</summary>
    public static class Program
    {
        public static void Main()
        {
            using (var session = new Session(Console.Out))
            {
                session.Start();
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Console.WriteLine("> " + line);
                    session.Run(line);
                }
            }
        }
    }
}

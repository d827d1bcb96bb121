/*
 * Prints a short run of UseFullness types: a deque filled at both ends, ten weighted random draws,
 * an integer range, a fraction sum, and an INI file saved to the temp directory and then read into
 * a second `INIFile`.
 */
using System;
using System.IO;
using UseFullness;
using UseFullness.Ini;

namespace UseFullnessExample
{
    /// <summary>
    /// A short tour of the UseFullness library.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // a deque: both ends
            Deque<string> deque = new Deque<string>();
            deque.EnqueueLast("middle");
            deque.EnqueueLast("last");
            // "first" is added last but at the front, so the deque ends up holding "first",
            // "middle" and "last", three items in all.
            deque.EnqueueFirst("first");
            Console.WriteLine("deque: {0} .. {1} ({2} items)", deque.PeekFirst(), deque.PeekLast(), deque.Count);

            // a probability list: "common" is drawn nine times as often as "rare"
            ProbabilityList<string> loot = new ProbabilityList<string>();
            loot.Add("common", 9);
            loot.Add("rare", 1);
            RandomXorShift random = new RandomXorShift(2012);
            Console.Write("draws:");
            for (int i = 0; i < 10; ++i)
                Console.Write(" " + loot.RandomElement(random).Value);
            Console.WriteLine();

            // a range
            RangeInt dice = new RangeInt(6, 1);
            Console.WriteLine("range {0}: length {1}, 7 in range: {2}", dice, dice.Length, dice.IsInRange(7));

            // a fraction
            Fraction sum = new Fraction(1, 3) + new Fraction(1, 6);
            // The exact sum is 2/6 + 1/6 = 3/6, which is one half.
            Console.WriteLine("1/3 + 1/6 = {0}", sum);

            // an INI file written and read back
            string dir = Path.GetTempPath();
            INIFile ini = new INIFile("UseFullnessExample");
            ini.Add("Player");
            ini["Player"].Add("Name", "Anonymous");
            ini["Player"].Add("Lives", "3");
            // This replaces the "Anonymous" just added, so the saved Name is "Zenro" and Lives
            // stays "3".
            ini["Player"]["Name"] = "Zenro";
            ini.Save(dir, false);

            // The second instance uses the same name and directory, and declares the same section
            // and default keys before loading.
            INIFile read = new INIFile("UseFullnessExample");
            read.Add("Player");
            read["Player"].Add("Name", "Anonymous");
            read["Player"].Add("Lives", "3");
            read.Load(dir, true);
            Console.WriteLine("{0}: Name = {1}, Lives = {2}", read.GetPath(dir), read["Player"]["Name"], read["Player"]["Lives"]);
        }
    }
}

// Stand-in for the Welririx portal's host: reads typed commands from standard input and prints the screen after each.
using System;

class Program
{
	static void Main()
	{
		Welririx.UI.Portal portal = new Welririx.UI.Portal();
		Console.WriteLine(portal.Run("show"));
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			Console.WriteLine(portal.Run(line));
		}
	}
}

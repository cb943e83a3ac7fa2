using System;

namespace Host
{
	/// <summary>
	/// The start: dotnet run --project host [-- DATA_FOLDER]. Loads GameMain, then runs one typed action
	/// a line from standard input and prints the screen after each.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			var session = new Session(args.Length > 0 ? args[0] : "userdata");
			Console.WriteLine(session.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected) Console.WriteLine("> " + line);
				Console.WriteLine(session.Do(line));
			}
		}
	}
}

// The start: builds the scene and runs the commands read from standard input, one a line.
using System;
using System.Globalization;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = null;
		int seed = 0;
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else {
				Console.Error.WriteLine("usage: Host [--prefs FILE] [--seed N] < commands");
				return 2;
			}
		}

		Session session = new Session(prefs, seed);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.Write(session.Run(line));
		}
		return 0;
	}
}

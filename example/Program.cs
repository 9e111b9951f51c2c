// The example's entry: starts the game (a new one, or the saved one in the save folder) and runs the player's
// commands from stdin or a file, printing the game's log as it goes.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string save = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "save"), server = null, script = null;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--save": save = value; i++; break;
					case "--server": server = value; i++; break;
					case "--script": script = value; i++; break;
					default: value = null; break;
				}
				if (value == null)
				{
					Console.Error.WriteLine("usage: Example [--save DIR] [--server URL] [--script FILE]");
					return 2;
				}
			}
			Console.WriteLine("starting, save folder " + System.IO.Path.GetFullPath(save));
			Scene.Load(save, server);
			Console.WriteLine(Scene.Started ? "> started" : "> error: the game did not finish starting");
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			string line;
			while (!Engine.quit && (line = input.ReadLine()) != null)
			{
				if (script != null && line.Trim().Length > 0)
					Console.WriteLine("< " + line.Trim());
				string output = Commands.Run(line);
				if (output.Length > 0)
					Console.WriteLine("> " + output.Replace("\n", "\n  "));
			}
			if (!Engine.quit)
				Console.WriteLine("> " + Commands.Run("quit"));
			return 0;
		}
	}
}

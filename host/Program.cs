// The start: plays the game from commands, one a line, read from standard input or the file named.
using System;
using System.IO;

namespace Host {

	public static class Program {
		public static void Main(string[] args) {
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			Game game = new Game(Console.Out);
			for (string line = input.ReadLine(); line != null; line = input.ReadLine()) game.Run(line);
		}
	}
}

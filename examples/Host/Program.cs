// The start: `dotnet run --project examples/Host [COMMAND_FILE]`; commands are read from the file or typed.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost host = new GameHost();
		host.Boot();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while (!host.quit && (line = input.ReadLine()) != null)
		{
			if (args.Length > 0) Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
		if (host.server != null) host.server.Stop();
		return 0;
	}
}

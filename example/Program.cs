using System;
using System.IO;

// dotnet run --project example -- <GameType> <input script>
// dotnet run --project example -- scene:<Name> <input script>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: example <GameType | scene:Name> [input script]");
            return 2;
        }
        string[] input = args.Length > 1 ? File.ReadAllLines(args[1]) : new string[0];
        Runner runner = Runner.Launch(args[0], input);
        runner.Run();
        runner.PrintResults();
        return 0;
    }
}

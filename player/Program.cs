using System;
using System.Linq;

/// <summary>
/// The start: `dotnet run --project player [-- --scene test]`, then one command a line on standard
/// input; the end of the input quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int scene = Array.IndexOf(args, "--scene");
        var player = new Player(scene >= 0 && scene + 1 < args.Length ? args[scene + 1] : "game");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Execute(line))
            {
                return;
            }
        }
        player.Execute("quit");
    }
}

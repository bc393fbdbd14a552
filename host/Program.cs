using System;

/// <summary>
/// The start: `dotnet run --project host -- [--data DIR] [--device ID] [--seed N] [--social-user ID] [--ad-result R]`,
/// then one command a line on standard input (see README); the end of input quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var o = new Options();
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--data": o.Data = args[i + 1]; break;
                case "--device": o.Device = args[i + 1]; break;
                case "--seed": o.Seed = int.Parse(args[i + 1]); break;
                case "--social-user": o.SocialUser = args[i + 1]; break;
                case "--ad-result": o.AdResult = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return;
            }
        Scene.Build(o);
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Scene.Run(line)) return;
        Scene.Run("quit");
    }
}

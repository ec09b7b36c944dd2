using System;

/// <summary>Starts the game at its first scene and plays typed commands, one a line.</summary>
public static class Program {
    public static void Main() {
        Console.WriteLine("Commands: " + Host.Commands);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null) Host.Run(line);
    }
}

using System;

/// <summary>
/// Console example for Chatter, run in the folder that holds lex.dat with the resources folder as
/// its argument: each line read is said to Chatter, and each reply is printed.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        Chatter.Chatter chatter = new Chatter.Chatter(args[0]);
        chatter.ChatterSay += Console.WriteLine;
        string line;
        while ((line = Console.ReadLine()) != null)
            chatter.SayToChatter(line);
    }
}

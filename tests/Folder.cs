using System;
using System.IO;
using WordNetTools;
using Xunit;

// The tests share the process-wide working directory, where App writes lex.dat and NLPlib reads it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Folder
{
    public static readonly string Resources = Path.Combine(AppContext.BaseDirectory, "resources");

    /// <summary>
    /// Works in a new empty folder; given lexicon lines, writes them as LEXICON and has App build
    /// lex.dat from them.
    /// </summary>
    public static void Enter(params string[] lexicon)
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        if (lexicon.Length == 0)
            return;
        File.WriteAllLines("LEXICON", lexicon);
        App.Main(new string[0]);
    }
}

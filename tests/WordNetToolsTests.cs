/*
 * Tests WordNetTools against the WordNet database in the resources folder, and against the lex.dat
 * that App builds in the temporary folder set up by Folder.Enter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WordNetTools;
using Xunit;

public class WordNetToolsTests
{
    [Fact]
    public void AppBuildsTheLexiconThatTheTaggerReads()
    {
        // The tagger takes the first tag in each entry. So dog must come out NN even though a
        // later line gives dog VB, and zebra must come out NN because it has no entry at all.
        Folder.Enter("dog NN VBP", "barks VBZ NNS", "dog VB");

        var words = new List<AnalysedWord> { new AnalysedWord("dog"), new AnalysedWord("barks"), new AnalysedWord("zebra") };
        Assert.Equal(new object[] { "NN", "VBZ", "NN" }, new NLPlib().tag(words).ToArray());
    }

    [Fact]
    public void AppWithoutLexiconPrintsErrorAndWritesNothing()
    {
        Folder.Enter();
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // App runs in an empty folder with no LEXICON file. Console output is restored in finally
        // so that it stays captured only for this call.
        try { App.Main(new string[0]); }
        finally { Console.SetOut(console); }

        Assert.StartsWith("Error: ", output.ToString());
        Assert.False(File.Exists("lex.dat"));
    }

    [Fact]
    public void SearchFindsEveryNounSenseOfDog()
    {
        var search = new BasicTools(Folder.Resources).SearchWordInWordNet("dog", "noun", "overview");

        // The index entry for dog lists seven noun senses, and they come back in dictionary order.
        Assert.Equal(7, search.senses.Count);
        Assert.StartsWith("a member of the genus Canis", search.senses[0].defn);
    }

    [Fact]
    public void InflectedVerbReachesItsBaseForm()
    {
        Assert.Equal("run", new PrivonexAlgorithm().CanBeAVerb("running"));
        // A word with no base form in WordNet gives an empty string.
        Assert.Equal(string.Empty, new PrivonexAlgorithm().CanBeAVerb("zzzz"));
    }

    [Fact]
    public void PluralTurnsAFinalYIntoIesOnlyAfterAConsonant()
    {
        var tools = new BasicTools(Folder.Resources);
        Assert.Equal("flies", tools.MakePlural("fly"));
        // Fly ends in a consonant plus y and becomes flies, while day, with a vowel before the y,
        // only takes an s.
        Assert.Equal("days", tools.MakePlural("day"));
    }

    [Fact]
    public void LeskPutsTheSenseThatSharesDefinitionWordsFirst()
    {
        List<LeskWord> words = new BasicTools(Folder.Resources).LeskAlgorithm(new[] { "bank", "river" });

        // The sense of bank whose definition shares words with the senses of river must be ranked
        // first.
        Assert.StartsWith("sloping land", words[0].Senses[0].Sense.defn);
    }
}

/*
 * Runs Chatter end to end, one line at a time. xUnit builds a new instance for each test, so every
 * test gets a fresh temporary folder, a lex.dat that App builds from a five-line lexicon, and a
 * new Chatter on the resources folder. Replies are collected by the ChatterSay handler. Template
 * replies are recognised by naming violin while not being one of the Random responses listed in
 * Responses.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class ChatterTests
{
    private readonly List<string> replies = new List<string>();
    private readonly Chatter.Chatter chatter;

    public ChatterTests()
    {
        // Only play, eat and fly (VB), the (DT) and and (CC) have entries, so the tagger takes
        // violin, apple, pear, bass and every other word for a noun.
        Folder.Enter("play VB", "the DT", "eat VB", "and CC", "fly VB");
        chatter = new Chatter.Chatter(Folder.Resources);
        chatter.ChatterSay += replies.Add;
    }

    private string Say(string line)
    {
        replies.Clear();
        chatter.SayToChatter(line);
        // Assert.Single fails when a line gets no reply or several, and otherwise returns the one
        // reply.
        return Assert.Single(replies);
    }

    private static IEnumerable<string> RandomReplies()
    {
        // These are the texts of the child elements under Random in Responses.xml.
        return XDocument.Load(Path.Combine(Folder.Resources, "Responses.xml")).Root.Element("Random").Elements().Select(e => e.Value);
    }

    /// <summary>A reply built from a Responses.xml template around the noun violin.</summary>
    private static void AssertTemplateReplyAboutViolin(string reply)
    {
        Assert.Contains("violin", reply, StringComparison.OrdinalIgnoreCase);
        // The reply must not equal any random response, so it must have come from a template.
        Assert.DoesNotContain(reply, RandomReplies());
    }

    [Fact]
    public void DisambiguateGivesEachNounItsSense()
    {
        string reply = Say("disambiguate play the violin");

        Assert.StartsWith("Sentence 1:", reply);
        Assert.Contains("violin - bowed stringed instrument that is the highest member of the violin family", reply);
    }

    [Fact]
    public void ParaphraseSwapsANounForASynonym()
    {
        Assert.Equal("play the fiddle ", Say("paraphrase play the violin"));
    }

    [Fact]
    public void AskRepliesFromATemplateAroundANoun()
    {
        AssertTemplateReplyAboutViolin(Say("ask what is a violin"));
    }

    [Fact]
    public void OtherLinesAreAnsweredWholeAndRandomlyWhenNoWordHasASense()
    {
        AssertTemplateReplyAboutViolin(Say("violin please"));
        // An empty line has no word to build a template on, so its reply must be one of the random
        // ones.
        Assert.Contains(Say(""), RandomReplies());
    }

    [Fact]
    public void VerbContextChoosesTheFruitSense()
    {
        Assert.Contains("apple - fruit with red or yellow or green skin", Say("disambiguate eat the apple and eat the pear"));
    }

    [Fact]
    public void SuchAsChoosesTheSenseWithThatHypernym()
    {
        Assert.Contains("bass - an adult male singer with the lowest voice", Say("disambiguate bass such as singer"));
    }

    [Fact]
    public void BaseFormStaysInItsOwnSentence()
    {
        string reply = Say("disambiguate the geese fly . ok");

        Assert.Contains("goose - ", reply);
        // The full stop splits the input, so ok is expected under its own Sentence 2 heading.
        Assert.Contains("Sentence 2:" + Environment.NewLine + "ok - ", reply);
    }
}

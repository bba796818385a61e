/*
 * Normalizes raw input into lower-case words and classifies it by its first word, which is an
 * order when it matches a command AnswerOrder handles.
 */
using System;

namespace SemanticMemory
{
    public static class SentenceAnalyser
    {
        public static string[] PrepareSentence(string sentence)
        {
            sentence = sentence.Trim();
            sentence = sentence.ToLower();
            // Splitting on single spaces keeps empty entries, so "ask  me" yields ["ask","","me"].
            return sentence.Split(' ');
        }

        public static SentenceType QualifySentence(string[] sentence)
        {
            if(sentence[0] == "disambiguate" || sentence[0] == "paraphrase" || sentence[0] == "ask")  return SentenceType.Order;
            return SentenceType.DefaultConversation;
        }
    }

    public enum SentenceType {
        Order,
        DefaultConversation
    }
}

/*
 * Routes a question, already split into words, to BasicTools operations built from the given words
 * resource path, with a new BasicTools created on every call. AnswerOrder treats the first word as
 * a command and passes the remaining words to the matching operation, while
 * AnswerDefaultConversation hands the whole sentence to AnswerSomething.
 */
using System.Collections.Generic;
using System.Linq;
using WordNetTools;

namespace SemanticMemory
{
    public class QuestionAnswerer
    {
        public string animalsFeaturesPath;

        public QuestionAnswerer(string animalsFeaturesFilePath)
        {
            animalsFeaturesPath = animalsFeaturesFilePath;
        }

        public string AnswerOrder(string[] question, string wordsResourcePath)
        {
            // The first word is the command, so an empty array throws here.
            string order = question[0];
            BasicTools basicTools = new BasicTools(wordsResourcePath);
            var questionList = new List<string>(question);
            // Dropping the command word means each handler sees only the remaining words, e.g.
            // ["ask","what","is"] becomes ["what","is"].
            questionList.RemoveAt(0);
            question = questionList.ToArray();
            switch(order) {
                case "disambiguate":
                    {
                        return basicTools.AnalyseMeaningsInText(question);
                    }
                case "paraphrase":
                    {
                        return basicTools.ParaphraseText(question);
                    }
                case "ask":
                    {
                        return basicTools.AnswerSomething(question);
                    }
                default:
                    {
                        return "Unknown order";
                    }
            }
        }

        public string AnswerDefaultConversation(string[] question, string wordsResourcePath)
        {
            string order = question[0];
            BasicTools basicTools = new BasicTools(wordsResourcePath);
            // Unlike AnswerOrder, the full array, first word included, goes to AnswerSomething.
            return basicTools.AnswerSomething(question);
        }
    }
}

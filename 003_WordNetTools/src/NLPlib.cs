using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace WordNetTools
{
    /// <summary>
    /// Part-of-speech tagger over the lexicon that App saves in lex.dat: each word gets the first
    /// tag that its entry lists, and a word with no entry is taken for a noun.
    /// </summary>
    public class NLPlib
    {
        private Hashtable lexicon;

        /// <summary>
        /// Loads lex.dat from the working directory, where App writes it.
        /// </summary>
        public NLPlib()
        {
            Stream f = File.Open("lex.dat", FileMode.Open, FileAccess.Read);
            IFormatter formatter = new BinaryFormatter();
            lexicon = (Hashtable)formatter.Deserialize(f);
            f.Close();
        }

        public ArrayList tag(List<AnalysedWord> words)
        {
            ArrayList tags = new ArrayList();
            foreach (AnalysedWord word in words)
            {
                string entry = (string)lexicon[word.Word];
                tags.Add(entry == null ? "NN" : entry.Split(' ')[0]);
            }
            return tags;
        }
    }
}

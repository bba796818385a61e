/*
 * Splits tokenised text into sentences of AnalysedWord, part-of-speech tags them, disambiguates
 * them with PrivonexAlgorithm, and then lists word senses, paraphrases the text, or builds one
 * random templated answer from WordNet relations, quotes and definitions. A separate Lesk routine
 * scores noun senses by counting the words that their cleaned definitions share. Each method that
 * builds a Search first sets the static WNCommon.path, taken once from WNSEARCHDIR or a fixed
 * fallback. Response templates and the stop-word list are read from Responses.xml and Words.xml
 * under the folder given to the constructor, and each call reloads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Wnlib;

namespace WordNetTools
{
    /// <summary>
    /// Pairs a WordNet synset with an overlap score and its cleaned definition words. CompareTo
    /// compares the other object's value with this one, so List.Sort puts the highest score first:
    /// values 3 and 5 sort as 5, then 3. Passing anything that is not a LeskSense makes the cast
    /// throw.
    /// </summary>
    public class LeskSense : IComparable
    {
        public SynSet Sense;
        /// <summary>
        /// Overlap total, starting at 0 and raised by LeskAlgorithm for every shared definition
        /// word.
        /// </summary>
        public int value;
        /// <summary>
        /// Stays null until MakeSensesList fills it.
        /// </summary>
        public List<string> definition;

        public LeskSense(SynSet result)
        {
            Sense = result;
            value = 0;
        }

        public int CompareTo(Object obj)
        {
            return ((LeskSense)obj).value.CompareTo(this.value);
        }
    }

    /// <summary>
    /// Holds the searches for one input word and the senses that MakeSensesList flattens out of
    /// them.
    /// </summary>
    public class LeskWord
    {
        public List<Search> Results = new List<Search>();
        public List<LeskSense> Senses = new List<LeskSense>();
    }    

    public class BasicTools
    {
        /// <summary>
        /// Read once, when the type is initialised; a set WNSEARCHDIR wins over the fixed default.
        /// </summary>
        private static readonly string dictionaryPath = Environment.GetEnvironmentVariable("WNSEARCHDIR") ?? @"e:\Program Files\WordNet\2.1\dict\";
        
        private string resPath = "";

        public BasicTools(string resourcePath)
        {
            resPath = resourcePath;
        }

        public void SearchWord()
        {
            // Sample lookup of a fixed word; its result is discarded.
            SearchWordInWordNet("dog", "noun", "overview");
        }

        /// <summary>
        /// Runs an overview search for the specified word in WordNet 2.1.
        /// </summary>
        /// <param name="word">The actual word being searched.</param>
        /// <param name="partOfSpeech">Part of speech for the search; Options: "noun", "verb", "adjective", "adverb".</param>
        /// <param name="type">Type of search; not used, the overview search is always run.</param>
        public Search SearchWordInWordNet(string word, string partOfSpeech, string type)
        {
            // WNCommon.path is static and shared, so it is assigned before every Search built
            // here. The type argument is ignored.
            WNCommon.path = dictionaryPath;
            PartOfSpeech pos = PartOfSpeech.of(partOfSpeech);
            SearchType sType = new SearchType(false, "OVERVIEW");
            Search search = new Search(word, false, pos, sType, 0);
            return search;
        }

        /// <summary>
        /// Writes one block per sentence, numbered from 1. Each word is followed by the definition
        /// of its chosen sense, or by the placeholder when the algorithm left Sense null.
        /// </summary>
        public string AnalyseMeaningsInText(string[] question)
        {
            List<List<AnalysedWord>> analysedText = TextToAW(question);

            PrivonexAlgorithm algorithm = new PrivonexAlgorithm();
            analysedText = algorithm.DisambiguateText(analysedText);

            string rez = string.Empty;
            int i = 0;            
            foreach (List<AnalysedWord> sentence in analysedText)
            {
                rez += "Sentence " + (i+1).ToString() + ":" + Environment.NewLine;
                foreach (AnalysedWord word in sentence)
                {
                    rez += word.Word + " - " + (word.Sense == null ? "unknown/not important" : word.Sense.defn) + Environment.NewLine;
                }
                i++;
            }
            return rez;
        }

        /// <summary>
        /// Replaces each word that has a sense with a random member of the same synset and keeps
        /// the rest. Every word is followed by a space, so the result ends in a space, and the
        /// punctuation that TextToAW dropped is not restored.
        /// </summary>
        public string ParaphraseText(string[] question)
        {
            List<List<AnalysedWord>> analysedText = TextToAW(question);

            PrivonexAlgorithm algorithm = new PrivonexAlgorithm();
            analysedText = algorithm.DisambiguateText(analysedText);

            string rez = string.Empty;
            foreach (List<AnalysedWord> sentence in analysedText)
            {                
                foreach (AnalysedWord word in sentence)
                {
                    if (word.Sense != null)
                    {
                        rez += GetRandomSynonym(word) + " ";
                    }
                    else
                    {
                        rez += word.Word + " ";
                    }
                }
            }
            return rez;
        }

        /// <summary>
        /// Marks stop words before disambiguation, then collects up to four candidate answers for
        /// each word that has a sense: meronym, hyponym, quoted example and definition, each put
        /// into a random template. One candidate is returned at random, or a "Random" template when
        /// there are none.
        /// </summary>
        public string AnswerSomething(string[] question)
        {
            List<List<AnalysedWord>> analysedText = TextToAW(question);
            foreach (List<AnalysedWord> sentence in analysedText)
            {
                foreach (AnalysedWord word in sentence)
                {
                    // Only words whose Meaningless flag is still unset are checked; each check
                    // reloads Words.xml.
                    if (!word.Meaningless.HasValue)
                        word.Meaningless = IsMeaninglessWord(word.Word);                    
                }
            }

            PrivonexAlgorithm algorithm = new PrivonexAlgorithm();
            analysedText = algorithm.DisambiguateText(analysedText);

            string rez = string.Empty;
            List<string> possibleAnswers = new List<string>();

            foreach (List<AnalysedWord> sentence in analysedText)
            {                
                foreach (AnalysedWord word in sentence)
                {
                    if (word.Sense != null)
                    {
                        // GetRandomRelatedWord returns an empty string when the relation has no
                        // words, which this test relies on.
                        string meronym = GetRandomRelatedWord(word, "MERONYM");                        
                        if (meronym != string.Empty)
                        {
                            possibleAnswers.Add(string.Format(GetRandomResponse("Meronym"), word.Word, meronym));                            
                        }
                        string hyponym = GetRandomRelatedWord(word, "HYPOPTR");
                        if (hyponym != string.Empty)
                        {
                            // Template slots: {0} word, {1} hyponym, {2} and {3} their plurals,
                            // {4} and {5} with articles; a template may use any subset.
                            possibleAnswers.Add(string.Format(GetRandomResponse("Hyponym"), word.Word, hyponym, MakePlural(word.Word), MakePlural(hyponym), AddIndefiniteArticle(word.Word), AddIndefiniteArticle(hyponym)));
                        }
                        // Takes the text between the first pair of double quotes in the
                        // definition, when it has a pair.
                        if (word.Sense.defn.Count(c => c == '"') > 1)
                        {
                            // For defn `canine; "the dog barked"`, left points just past the first
                            // quote and right at the next one, so quote is `the dog barked`.
                            int left = word.Sense.defn.IndexOf("\"") + 1;
                            int right = word.Sense.defn.IndexOf("\"", left);
                            string quote = word.Sense.defn.Substring(left, right - left);
                            possibleAnswers.Add(string.Format(GetRandomResponse("Quote"), word.Word, quote, MakePlural(word.Word)));
                        }
                        // Keeps only the gloss before the first semicolon: `a domestic animal;
                        // "..."` gives `a domestic animal`, and a definition without a semicolon
                        // is used whole.
                        int cut = word.Sense.defn.IndexOf(";");
                        string def;
                        if (cut == -1)
                        {
                            def = word.Sense.defn;                            
                        }
                        else
                        {
                            def = word.Sense.defn.Substring(0, cut);
                        }
                        // Slot {3} gets an empty string so the slot layout matches the hyponym
                        // templates.
                        possibleAnswers.Add(string.Format(GetRandomResponse("Definition"), word.Word, def, MakePlural(word.Word), string.Empty, AddIndefiniteArticle(word.Word)));
                    }
                }
            }
            if (possibleAnswers.Count == 0)
            {
                rez = GetRandomResponse("Random");
            }
            else
            {
                // Seeded with the current millisecond, 0 to 999; the index is drawn uniformly over
                // the candidates.
                Random random = new Random(DateTime.Now.Millisecond);
                int randomNumber = random.Next(possibleAnswers.Count);
                rez = possibleAnswers[randomNumber];
            }
            return rez;
        }

        /// <summary>
        /// Rules are tried in order: a final "man" becomes "men" (woman, women), "s" or "sh" gets
        /// "es" (bus, buses; dish, dishes), consonant plus "y" becomes "ies", and anything else
        /// gets "s", so "box" gives "boxs". Any exception, such as one from a null word, is
        /// rethrown as a plain Exception carrying only the message.
        /// </summary>
        public string MakePlural(string word)
        {
            try
            {
                if (word.EndsWith("man"))
                    return word.Substring(0, word.Length - 3) + "men";
                if (word.EndsWith("s") || word.EndsWith("sh"))
                    return word + "es";
                // Turns a final "y" into "ies" only after a consonant, as in "fly" and "flies".
                if (word.EndsWith("y") && word.Length > 1 && !"aeiou".Contains(word[word.Length - 2]))
                    return word.Substring(0, word.Length - 1) + "ies";
                return word + "s";
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// "eu" and "uni" starts take "a" (a unicorn); other vowel starts take "an". The tests are
        /// case-sensitive, so "Apple" gets "a", and so does "hour".
        /// </summary>
        public string AddIndefiniteArticle(string word)
        {
            if (word.StartsWith("eu") || word.StartsWith("uni"))
                return "a " + word;
            else if (word.StartsWith("a") || word.StartsWith("e") || word.StartsWith("i") || word.StartsWith("o") || word.StartsWith("u"))
                return "an " + word;
            else
                return "a " + word;
        }

        /// <summary>
        /// Searches the given relation for the word's chosen sense and part of speech; word.Sense
        /// must not be null. lexemes is walked entry by entry up to a uniformly drawn index,
        /// because it offers no positional access. Underscores become spaces, and an empty string
        /// means nothing was found.
        /// </summary>
        public string GetRandomRelatedWord(AnalysedWord word, string relationType)
        {
            WNCommon.path = dictionaryPath;
            Search syns = new Search(word.Word, false, word.Sense.pos, new SearchType(false, relationType), word.Sense.sense);
            // Ticks are truncated to int; the value only seeds the generator.
            Random r = new Random((int)DateTime.Now.Ticks);
            string rez = string.Empty;
            if (syns.lexemes.Count > 0)
            {
                int selectedSense = r.Next(syns.lexemes.Count);
                int sense = 0;
                foreach (DictionaryEntry e in syns.lexemes)
                {
                    if (sense == selectedSense)
                    {
                        rez = ((Lexeme)e.Key).word.Replace("_", " ");
                        return rez;
                    }
                    sense++;
                }
            }
            return rez;
        }

        /// <summary>
        /// Returns the word itself when the synset has fewer than two members. Otherwise it draws
        /// members until one differs from the surface form, giving up after 20 draws and returning
        /// the original. The comparison is case-sensitive and runs before underscores are replaced,
        /// so "dog" typed as "Dog" still counts as different.
        /// </summary>
        public string GetRandomSynonym(AnalysedWord word)
        {
            WNCommon.path = dictionaryPath;
            Random r = new Random((int)DateTime.Now.Ticks);
            string rez = string.Empty;
            if (word.Sense.words.Count() < 2)
            {
                return word.Word;
            }
            int i = 0;
            while (rez == string.Empty || rez == word.Word)
            {
                int selectedSense = r.Next(word.Sense.words.Count());
                int sense = 0;
                foreach (Lexeme e in word.Sense.words)
                {
                    if (sense == selectedSense)
                    {
                        rez = e.word;
                        break;
                    }
                    sense++;
                }
                i++;
                if (i == 20)
                {
                    return word.Word;
                }
            }
            return rez.Replace('_', ' ');
        }

        /// <summary>
        /// Expects punctuation as separate tokens. ".", "!" and "?" close the current sentence, and
        /// all seven delimiters are dropped: ["I","run",",","fast",".","Go"] gives
        /// [[I,run,fast],[Go]]. Consecutive terminators add no empty sentences.
        /// </summary>
        public List<List<AnalysedWord>> TextToAW(string[] text)
        {
            List<List<AnalysedWord>> analysedText = new List<List<AnalysedWord>>();
            // si = sentence it's own
            string[] si = new string[3] { ".", "!", "?" };
            // sd = sentence delimiters
            string[] sd = new string[7] { ".", "!", "?", ",", ";", ":", "-" };
            List<AnalysedWord> sentence = new List<AnalysedWord>();
            foreach (string w in text)
            {
                // A terminator closes the sentence here and is then skipped by the delimiter test
                // below.
                if (si.Contains(w))
                {                    
                    if (sentence.Count > 0)
                    {
                        analysedText.Add(sentence);
                        sentence = new List<AnalysedWord>();
                    }
                }
                if (sd.Contains(w))
                    continue;
                AnalysedWord awroot = new AnalysedWord(w);
                sentence.Add(awroot);
            }
            if (sentence.Count > 0)
                analysedText.Add(sentence);

            NLPlib nl = new NLPlib();
            foreach (List<AnalysedWord> words in analysedText)
            {
                // Tags are copied by position, so tag must return at least one entry per word in
                // the sentence.
                ArrayList taggedSentence = nl.tag(words);
                for (int i = 0; i < words.Count; i++)
                {
                    words[i].POS = (string)taggedSentence[i];
                }
            }
            return analysedText;
        }

        /// <summary>
        /// Implementation of Lesk algorithm for disambiguating texts. 
        /// There is no need to disambiguate all the words in the text. 
        /// Only a subset of the words may be used, for instance nouns or content words.
        /// </summary>
        /// <param name="ambiguousWords">The ambiguous words to disambiguate.</param>
        public List<LeskWord> LeskAlgorithm(string[] ambiguousWords)
        {
            // Each word is looked up as a noun only, and its senses are built with cleaned
            // definitions.
            List<LeskWord> Target = new List<LeskWord>();
            int q = 0;
            foreach (string w in ambiguousWords)
            {
                Target.Add(new LeskWord());
                Target[q].Results.Add(SearchWordInWordNet(w, "noun", "OVERVIEW"));
                MakeSensesList(Target[q]);
                q++;
            }
            // Visits each pair of distinct words once (k > i) and credits every sense-pair overlap
            // to both senses. A sense's value is therefore its total overlap with all senses of
            // all other words: [dog, animal] against [animal, pet] adds 1 to each.
            for (int i = 0; i < Target.Count; i++)
            {
                for (int j = 0; j < Target[i].Senses.Count; j++)
                {
                    for (int k = i + 1; k < Target.Count; k++)
                    {
                        foreach (LeskSense ls in Target[k].Senses)
                        {
                            int add = this.MatchDefinitions(Target[i].Senses[j].definition, ls.definition);
                            Target[i].Senses[j].value += add;
                            ls.value += add;
                        }
                    }
                }
            }
            foreach (LeskWord word in Target)
            {
                // Sorts highest value first, per LeskSense.CompareTo.
                word.Senses.Sort();
            }
            return Target;
        }

        /// <summary>
        /// Counts every equal pair, so duplicates multiply: [dog, dog] against [dog] gives 2. The
        /// match is case-sensitive; GetRidOfMeaninglessWords has already lowercased both lists.
        /// </summary>
        public int MatchDefinitions(List<string> def1, List<string> def2)
        {
            int val = 0;
            foreach (string first in def1)
            {
                foreach(string second in def2)
                {
                    if (first == second)
                        val++;
                }
            }
            return val;
        }

        /// <summary>
        /// Returns the text of a random child of the first element named type. A missing element
        /// makes [0] null, and ChildNodes then throws.
        /// </summary>
        public string GetRandomResponse(string type)
        {
            XmlDocument doc = new XmlDocument(); 
            // A null resolver stops external resources such as DTDs from being fetched while
            // loading.
            doc.XmlResolver = null;
            doc.Load(Path.Combine(resPath, "Responses.xml"));
            XmlNodeList nodes = doc.GetElementsByTagName(type)[0].ChildNodes;
            Random random = new Random(DateTime.Now.Millisecond);                            
            int randomNumber = random.Next(nodes.Count);
            return nodes[randomNumber].InnerText;                                       
        }

        /// <summary>
        /// Builds the stop list from the children of every MeaninglessWords element. It cuts a
        /// trailing "'s" (dog's to dog), which changes the caller's list in place, and keeps the
        /// lowercased words that are not listed. Stop-list entries are compared as stored, so they
        /// must be lowercase to match.
        /// </summary>
        public List<string> GetRidOfMeaninglessWords(List<string> words)
        {
            List<string> rez = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(resPath, "Words.xml"));
            XmlNodeList nodes = doc.GetElementsByTagName("MeaninglessWords");
            List<string> meaninglessWords = new List<string>();
            foreach (XmlNode node in nodes)
            {
                foreach (XmlNode subnode in node.ChildNodes)
                {
                    meaninglessWords.Add(subnode.InnerText);
                }
            }
            for (int i = 0; i < words.Count; i++)
            {
                if (words[i].EndsWith("'s"))
                {
                    words[i] = words[i].Substring(0, words[i].LastIndexOf("'s"));
                }
                if (!meaninglessWords.Contains(words[i].ToLower()))                
                {
                    rez.Add(words[i].ToLower());
                }
            }            
            return rez;
        }

        /// <summary>
        /// Uses the same stop list as GetRidOfMeaninglessWords and tests the lowercased word.
        /// </summary>
        public bool IsMeaninglessWord(string word)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path.Combine(resPath, "Words.xml"));
            XmlNodeList nodes = doc.GetElementsByTagName("MeaninglessWords");
            List<string> meaninglessWords = new List<string>();
            foreach (XmlNode node in nodes)
            {
                foreach (XmlNode subnode in node.ChildNodes)
                {
                    meaninglessWords.Add(subnode.InnerText);
                }
            }
            if (meaninglessWords.Contains(word.ToLower()))
            {
                return true;                
            }
            return false;
        }

        /// <summary>
        /// index restarts at 0 for each Search and addresses word.Senses from its start.
        /// Definitions land on the right senses only when Senses starts empty and Results holds a
        /// single search, as LeskAlgorithm arranges.
        /// </summary>
        public void MakeSensesList(LeskWord word)
        {
            foreach (Search thisSet in word.Results)
            {
                int index = 0;
                foreach (SynSet synset in thisSet.senses)
                {
                    word.Senses.Add(new LeskSense(synset));
                    word.Senses[index].definition = PrepareDefinition(word.Senses[index].Sense.defn);
                    word.Senses[index].definition = GetRidOfMeaninglessWords(word.Senses[index].definition);
                    index++;
                }
            }
        }

        /// <summary>
        /// Splits on spaces, trims punctuation from both ends of each token and drops tokens
        /// shorter than three characters: `a small dog (usually)` gives [small, dog, usually].
        /// </summary>
        private List<string> PrepareDefinition(string def)
        {
            List<string> rez = new List<string>(def.Split(' '));
            char [] toTrim = new char[] {'.', '?', '!', ',', ';', '"', '(', ')'};
            // i advances only when nothing was removed, because RemoveAt shifts the next token
            // into slot i.
            for (int i = 0; i < rez.Count; )
            {
                rez[i] = rez[i].Trim(toTrim);
                if (rez[i].Length < 3) 
                {
                    rez.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            return rez;
        }        
    }
}

// Stand-in for the WordNet library (Wnlib), which no package registry serves. It holds only the
// members that WordNetTools calls and reads the WordNet 3.0 database (index.*, data.*, *.exc) in
// the folder WNCommon.path, as Debian's package wordnet-base installs it in /usr/share/wordnet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Wnlib
{
    public static class WNCommon
    {
        public static string path;

        private static readonly Dictionary<string, object> files = new Dictionary<string, object>();

        /// <summary>
        /// An index or exception file of the database, each line keyed by its first word; a key
        /// that stands on several lines gets the rest of all of them.
        /// </summary>
        internal static Dictionary<string, string> Lines(string file)
        {
            file = Path.Combine(path, file);
            if (!files.TryGetValue(file, out object lines))
            {
                var table = new Dictionary<string, string>();
                foreach (string line in File.ReadLines(file))
                {
                    int space = line.IndexOf(' ');
                    if (line.StartsWith("  ") || space < 0)
                        continue;
                    string key = line.Substring(0, space);
                    table[key] = table.TryGetValue(key, out string rest) ? rest + line.Substring(space) : line.Substring(space + 1);
                }
                files[file] = lines = table;
            }
            return (Dictionary<string, string>)lines;
        }

        /// <summary>The line of a data file that starts at the given byte offset.</summary>
        internal static string DataLine(string file, int offset)
        {
            file = Path.Combine(path, file);
            if (!files.TryGetValue(file, out object bytes))
                files[file] = bytes = File.ReadAllBytes(file);
            byte[] data = (byte[])bytes;
            int end = Array.IndexOf(data, (byte)'\n', offset);
            return Encoding.UTF8.GetString(data, offset, (end < 0 ? data.Length : end) - offset);
        }
    }

    public class PartOfSpeech
    {
        internal string key;

        /// <summary>"noun", "verb", "adjective" or "adverb".</summary>
        public static PartOfSpeech of(string name)
        {
            return new PartOfSpeech { key = name == "adjective" ? "adj" : name == "adverb" ? "adv" : name };
        }
    }

    public class SearchType
    {
        internal string relation;

        public SearchType(bool recursive, string relation) : this(relation) { }

        /// <summary>OVERVIEW, HYPERPTR, HYPOPTR, COORDS or MERONYM.</summary>
        public SearchType(string relation)
        {
            this.relation = relation;
        }
    }

    public class Lexeme
    {
        public string word;

        public override bool Equals(object obj) => obj is Lexeme other && other.word == word;

        public override int GetHashCode() => word.GetHashCode();
    }

    public class SynSet
    {
        public string defn;
        public PartOfSpeech pos;
        public int sense;
        public Lexeme[] words;
        internal string[] pointers;

        /// <summary>
        /// Reads the synset at offset from data.pos: its words, its pointers (symbol, offset, part of
        /// speech, source/target) and, after the bar, its gloss.
        /// </summary>
        internal SynSet(string offset, PartOfSpeech pos, int sense)
        {
            string line = WNCommon.DataLine("data." + pos.key, int.Parse(offset));
            int bar = line.IndexOf(" | ");
            string[] fields = line.Substring(0, bar < 0 ? line.Length : bar).Split(' ');
            int wordCount = Convert.ToInt32(fields[3], 16);
            words = new Lexeme[wordCount];
            for (int i = 0; i < wordCount; i++)
                words[i] = new Lexeme { word = fields[4 + 2 * i] };
            int pointerAt = 4 + 2 * wordCount;
            pointers = fields.Skip(pointerAt + 1).Take(4 * int.Parse(fields[pointerAt])).ToArray();
            defn = bar < 0 ? string.Empty : line.Substring(bar + 3).Trim();
            this.pos = pos;
            this.sense = sense;
        }

        /// <summary>The synsets that this one's pointers with the given symbols reach.</summary>
        internal IEnumerable<SynSet> Follow(params string[] symbols)
        {
            for (int i = 0; i < pointers.Length; i += 4)
                if (symbols.Contains(pointers[i]))
                    yield return new SynSet(pointers[i + 1], pos, 0);
        }
    }

    public class Search
    {
        // WordNet's detachment rules (morphy): pairs of an ending and what replaces it.
        private static readonly Dictionary<string, string[]> suffixes = new Dictionary<string, string[]>
        {
            { "noun", new[] { "s", "", "ses", "s", "xes", "x", "zes", "z", "ches", "ch", "shes", "sh", "men", "man", "ies", "y" } },
            { "verb", new[] { "s", "", "ies", "y", "es", "e", "es", "", "ed", "e", "ed", "", "ing", "e", "ing", "" } },
            { "adj", new[] { "er", "", "est", "", "er", "e", "est", "e" } },
            { "adv", new string[0] }
        };

        public string word;
        public PartOfSpeech pos;
        public List<SynSet> senses = new List<SynSet>();
        public Hashtable morphs = new Hashtable();
        public Hashtable lexemes = new Hashtable();

        /// <summary>
        /// Finds the word's senses for pos, its base forms (with doMorphs) and the words that the
        /// relation reaches from sense whichSense, or from every sense when it is 0.
        /// </summary>
        public Search(string word, bool doMorphs, PartOfSpeech pos, SearchType type, int whichSense)
        {
            this.word = word;
            this.pos = pos;
            string[] offsets = Offsets(word, pos);
            for (int i = 0; i < offsets.Length; i++)
                senses.Add(new SynSet(offsets[i], pos, i + 1));
            if (doMorphs)
                foreach (string form in BaseForms(word, pos))
                    if (form != word && !morphs.ContainsKey(form) && Offsets(form, pos).Length > 0)
                        morphs.Add(form, new Search(form, false, pos, type, whichSense));
            foreach (SynSet sense in senses)
                if (whichSense == 0 || sense.sense == whichSense)
                    foreach (SynSet related in Related(sense, type.relation))
                        foreach (Lexeme lexeme in related.words)
                            lexemes[lexeme] = related;
        }

        private static IEnumerable<SynSet> Related(SynSet sense, string relation)
        {
            switch (relation)
            {
                case "HYPERPTR": return sense.Follow("@", "@i");
                case "HYPOPTR": return sense.Follow("~", "~i");
                case "COORDS": return sense.Follow("@", "@i").SelectMany(hypernym => hypernym.Follow("~", "~i"));
                case "MERONYM": return sense.Follow("%m", "%s", "%p");
                default: return Enumerable.Empty<SynSet>();
            }
        }

        /// <summary>The synset offsets of the word's senses, in dictionary order.</summary>
        private static string[] Offsets(string word, PartOfSpeech pos)
        {
            if (!WNCommon.Lines("index." + pos.key).TryGetValue(word.ToLower().Replace(' ', '_'), out string entry))
                return new string[0];
            string[] fields = entry.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int count = int.Parse(fields[1]);
            return fields.Skip(fields.Length - count).ToArray();
        }

        /// <summary>The forms from the exception list, then those that the suffix rules give.</summary>
        private static IEnumerable<string> BaseForms(string word, PartOfSpeech pos)
        {
            if (WNCommon.Lines(pos.key + ".exc").TryGetValue(word.ToLower(), out string forms))
                foreach (string form in forms.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    yield return form;
            string[] rules = suffixes[pos.key];
            for (int i = 0; i < rules.Length; i += 2)
                if (word.EndsWith(rules[i]))
                    yield return word.Substring(0, word.Length - rules[i].Length) + rules[i + 1];
        }
    }
}

/*
 * Picks a WordNet sense for each noun in tagged text, using Wnlib lookups. DisambiguateText walks
 * every sentence and word in order and hands each one to DisambiguateWord, which tries a fixed
 * chain of rules and stops at the first one that yields a sense. The rules draw on context: the
 * nearest verb before the noun, nouns that follow the same verb elsewhere in the text, senses
 * already set on other occurrences of the word, and a "such as" pattern. The text lists are
 * changed in place: Sense, Meaningless and sometimes Word are rewritten. Lookups go through the
 * static WNCommon.path, which is set from dictPath, so a sense chosen for an earlier word can
 * steer the choice for later ones.
 */
using System.Collections.Generic;
using Wnlib;
using System;

namespace WordNetTools
{
    /// <summary>
    /// One token in a sentence, with its tag, its chosen sense and a three-state Meaningless flag.
    /// </summary>
    public class AnalysedWord {
        private string _word;
        private SynSet _sense;
        /// <summary>
        /// Null means not yet decided. True makes DisambiguateWord skip the word, and
        /// DisambiguateWord sets it to false whenever it picks a sense.
        /// </summary>
        private bool? _meaningless;
        /// <summary>
        /// Holds a tag. Only "NN" and "NNS" count as nouns and only "VB", "VBN" and "VBG" as verbs.
        /// The empty default matches none of them, so an untagged word is never disambiguated and
        /// never used as context.
        /// </summary>
        private string _pos;

        public string POS {
            get { return _pos; }
            set { _pos = value; }
        }

        public bool? Meaningless {
            get { return _meaningless; }
            set { _meaningless = value; }
        }
        public SynSet Sense {
            get { return _sense; }
            set { _sense = value; }
        }
        public string Word {
            get { return _word; }
            set { _word = value; }
        }

        public AnalysedWord(string word) {
            _word = word;
            _sense = null;
            _meaningless = null;
            _pos = string.Empty;
        }

        /// <summary>
        /// Even with a sense given, POS stays empty, so the caller must still set it before this
        /// word can act as a noun in later rules.
        /// </summary>
        public AnalysedWord(string word, SynSet sense) {
            _word = word;
            _sense = sense;
            _meaningless = false;
            _pos = string.Empty;
        }
    };

    public class PrivonexAlgorithm {
        /// <summary>
        /// Returns the same list it receives, changed in place. A word the rules can't resolve
        /// keeps whatever Sense it already had, because the out value is only stored on success.
        /// </summary>
        public List<List<AnalysedWord>> DisambiguateText(List<List<AnalysedWord>> text) {
            foreach (List<AnalysedWord> sentence in text) {
                for (int wordPosition = 0; wordPosition < sentence.Count; wordPosition++) {
                    SynSet result;
                    if (DisambiguateWord(sentence[wordPosition].Word, wordPosition, sentence, text, out result)) {
                        sentence[wordPosition].Sense = result;
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Returns true with a sense, or false with null. The order Step1, Step2And3, Step4,
        /// Step5And6, Step7 sets the priority: the first rule that returns a non-null sense wins.
        /// </summary>
        public bool DisambiguateWord(string word, int wordPosition, List<AnalysedWord> sentence, List<List<AnalysedWord>> text, out SynSet result) {
            // disambiguate only nouns
            if (sentence[wordPosition].POS != "NN" && sentence[wordPosition].POS != "NNS") {
                result = null;
                return false;
            }

            SynSet mySense = null;
            PartOfSpeech pos;
            Search myWord;

            // bail out if word is flagged as meaningless
            if (sentence[wordPosition].Meaningless.HasValue
                        && sentence[wordPosition].Meaningless.Value == true) {
                result = null;
                return false;
            }

            // WNCommon.path is static, so this assignment is what points every later Search here,
            // including those in Step4 and AreVerbsRelated, at the dictionary.
            WNCommon.path = dictPath;
            pos = PartOfSpeech.of("noun");
            myWord = new Search(
                word,
                true,
                pos,
                new SearchType(false, "OVERVIEW"),
                0);
            // When the word as written has no noun senses but an inflected form does, the first
            // such form replaces the search. Its base word is also written back into the sentence,
            // so later rules and Step4's string comparisons see the base form.
            if (myWord.senses.Count == 0 && myWord.morphs.Count > 0) {
                foreach (System.Collections.DictionaryEntry pair in myWord.morphs) {
                    if (((Search)pair.Value).senses.Count > 0) {
                        myWord = (Search)pair.Value;
                        sentence[wordPosition].Word = myWord.word;
                        break;
                    }
                }
            }

            // first match the size of the sense list
            if (Step1(myWord, out mySense)) {
                // Step1 reports "decided, no sense" when the word has no noun senses at all, so no
                // other rule is tried and Meaningless is left unchanged.
                if (mySense == null) {
                    result = null;
                    return false;
                } else {
                    result = mySense;
                    sentence[wordPosition].Meaningless = false;
                    return true;
                }
            }

            // then try the more revealing rules 2-7
            if (Step2And3(myWord, wordPosition, sentence, text, out mySense)) {
                if (mySense != null) {
                    result = mySense;
                    sentence[wordPosition].Meaningless = false;
                    return true;
                }
            }
            if (Step4(myWord, wordPosition, sentence, text, out mySense)) {
                if (mySense != null) {
                    result = mySense;
                    sentence[wordPosition].Meaningless = false;
                    return true;
                }
            }
            if (Step5And6(myWord, wordPosition, sentence, text, out mySense)) {
                if (mySense != null) {
                    result = mySense;
                    sentence[wordPosition].Meaningless = false;
                    return true;
                }
            }
            if (Step7(myWord, wordPosition, sentence, text, out mySense)) {
                if (mySense != null) {
                    result = mySense;
                    sentence[wordPosition].Meaningless = false;
                    return true;
                }
            }

            // finally return failure after all matching attempts have been exhausted
            result = null;
            return false;
        }

        /// <summary>
        /// True means the sense count alone settles the case: 0 senses gives null and 1 sense gives
        /// senses[0]. With 2 or more senses it returns false so the context rules can choose.
        /// </summary>
        public bool Step1(Search word, out SynSet mySense) {
            if (word.senses.Count == 0) {
                mySense = null;
                return true;
            } else if (word.senses.Count == 1) {
                mySense = word.senses[0];
                return true;
            } else {
                mySense = null;
                return false;
            }
        }

        /// <summary>
        /// Rules 2 and 3. First it takes the nearest verb before the noun. Across the whole text,
        /// every occurrence of that verb (or of a word with it as a morph) contributes the first
        /// noun-tagged word after it to candidateSet. A sense wins if one of its hypernym or
        /// hyponym lexemes is a candidate.
        /// </summary>
        public bool Step2And3(Search word, int wordPosition, List<AnalysedWord> sentence, List<List<AnalysedWord>> text, out SynSet mySense) {
            string myVerb = GetVerbContext(wordPosition, sentence);
            if (myVerb == string.Empty) {
                mySense = null;
                return false;
            }

            List<string> candidateSet = new List<string>();
            foreach (List<AnalysedWord> someSentence in text) {
                int wordPos = 0;
                foreach (AnalysedWord someWord in someSentence) {
                    if (IsTheSameWord(myVerb, someWord.Word, "verb")) {
                        // The scan stops at the first noun after the verb even when that noun
                        // equals the target word. So the target's own position, for example, adds
                        // nothing instead of reaching past itself.
                        for (int i = wordPos + 1; i < someSentence.Count; i++) {
                            string candidate = CanBeANoun(someSentence[i]);
                            if (candidate != string.Empty) {
                                // Ignore if the same candidate word as this one
                                if (candidate != word.word) {
                                    candidateSet.Add(candidate);
                                }
                                break;
                            }
                        }
                    }
                    ++wordPos;
                }
            }

            // List index i pairs senses[i] with the Search for sense number i + 1. Senses are
            // tried in list order, and hypernyms are tried before hyponyms within each sense.
            for (int i = 0; i < word.senses.Count; i++) {
                Search mySearch;
                mySearch = new Search(word.word,
                    false,
                    word.pos,
                    new SearchType("HYPERPTR"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (candidateSet.Contains(((Lexeme)pair.Key).word)) {
                        mySense = word.senses[i];
                        return true;
                    }
                }

                mySearch = new Search(word.word,
                    false,
                    word.pos,
                    new SearchType("HYPOPTR"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (candidateSet.Contains(((Lexeme)pair.Key).word)) {
                        mySense = word.senses[i];
                        return true;
                    }
                }
            }
            // Coordinate terms are a second pass, reached only after every sense failed the
            // hypernym and hyponym checks. So a hypernym match on sense 3 beats a coordinate match
            // on sense 1.
            for (int i = 0; i < word.senses.Count; i++) {
                Search mySearch;
                mySearch = new Search(word.word,
                    false,
                    word.pos,
                    new SearchType("COORDS"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (candidateSet.Contains(((Lexeme)pair.Key).word)) {
                        mySense = word.senses[i];
                        return true;
                    }
                }
            }

            mySense = null;
            return false;
        }

        /// <summary>
        /// Reuses a sense already set on another occurrence of the same word, including this
        /// position if it already had one. The nearest verb before that occurrence is looked up. If
        /// myVerb shows up among that verb's hypernyms, hyponyms or coordinates, the occurrence's
        /// Sense is returned.
        /// </summary>
        public bool Step4(Search word, int wordPosition, List<AnalysedWord> sentence, List<List<AnalysedWord>> text, out SynSet mySense) {
            string myVerb = GetVerbContext(wordPosition, sentence);
            if (myVerb == string.Empty) {
                mySense = null;
                return false;
            }

            // nounSet[i] and verbSet[i] are appended together, so index i ties each occurrence to
            // its verb.
            List<AnalysedWord> nounSet = new List<AnalysedWord>();
            List<string> verbSet = new List<string>();
            foreach (List<AnalysedWord> someSentence in text) {
                int wordPos = 0;
                foreach (AnalysedWord someWord in someSentence) {
                    // This is an exact string match. It finds occurrences whose Word was rewritten
                    // to the same base form by DisambiguateWord, but not inflected forms that were
                    // never rewritten.
                    if (someWord.Word == word.word && someWord.Sense != null) {
                        for (int i = wordPos - 1; i >= 0; i--) {
                            string verb = CanBeAVerb(someSentence[i]);
                            if (verb != string.Empty) {
                                nounSet.Add(someWord);
                                verbSet.Add(verb);
                                break;
                            }
                        }
                    }
                    ++wordPos;
                }
            }

            PartOfSpeech pos = PartOfSpeech.of("verb");
            for (int i = 0; i < verbSet.Count; i++) {
                Search mySearch;

                // These searches pass 0 rather than a sense number. Each one falls back to the
                // first morph with senses, just as DisambiguateWord does for nouns.
                mySearch = new Search(verbSet[i],
                    true,
                    pos,
                    new SearchType("HYPERPTR"),
                    0);
                if (mySearch.senses.Count == 0 && mySearch.morphs.Count > 0) {
                    foreach (System.Collections.DictionaryEntry morph in mySearch.morphs) {
                        if (((Search)morph.Value).senses.Count > 0) {
                            mySearch = (Search)morph.Value;
                            break;
                        }
                    }
                }

                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (myVerb == ((Lexeme)pair.Key).word) {
                        mySense = nounSet[i].Sense;
                        return true;
                    }
                }

                mySearch = new Search(verbSet[i],
                    true,
                    pos,
                    new SearchType("HYPOPTR"),
                    0);
                if (mySearch.senses.Count == 0 && mySearch.morphs.Count > 0) {
                    foreach (System.Collections.DictionaryEntry morph in mySearch.morphs) {
                        if (((Search)morph.Value).senses.Count > 0) {
                            mySearch = (Search)morph.Value;
                            break;
                        }
                    }
                }
                
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (myVerb == ((Lexeme)pair.Key).word) {
                        mySense = nounSet[i].Sense;
                        return true;
                    }
                }

                mySearch = new Search(verbSet[i],
                    true,
                    pos,
                    new SearchType("COORDS"),
                    0);
                if (mySearch.senses.Count == 0 && mySearch.morphs.Count > 0) {
                    foreach (System.Collections.DictionaryEntry morph in mySearch.morphs) {
                        if (((Search)morph.Value).senses.Count > 0) {
                            mySearch = (Search)morph.Value;
                            break;
                        }
                    }
                }
                
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    if (myVerb == ((Lexeme)pair.Key).word) {
                        mySense = nounSet[i].Sense;
                        return true;
                    }
                }
            }

            mySense = null;
            return false;
        }

        /// <summary>
        /// Rules 5 and 6. Every noun-tagged word in the text that has a verb earlier in its
        /// sentence is paired with the nearest such verb. A sense wins when one of its hypernyms or
        /// hyponyms (then, in a second pass, coordinates) equals a paired noun whose verb
        /// AreVerbsRelated ties to myVerb.
        /// </summary>
        public bool Step5And6(Search word, int wordPosition, List<AnalysedWord> sentence, List<List<AnalysedWord>> text, out SynSet mySense) {
            string myVerb = GetVerbContext(wordPosition, sentence);
            if (myVerb == string.Empty) {
                mySense = null;
                return false;
            }

            // nounSet[j] holds the noun and verbSet[j] the verb before it. Both
            // lists are appended together, so index j pairs them.
            List<AnalysedWord> nounSet = new List<AnalysedWord>();
            List<AnalysedWord> verbSet = new List<AnalysedWord>();
            foreach (List<AnalysedWord> someSentence in text) {
                int wordPos = 0;
                foreach (AnalysedWord someWord in someSentence) {
                    // The noun is only tested here. nounSet stores the AnalysedWord itself, and
                    // the later comparison uses its Word as written, not the base form CanBeANoun
                    // returns.
                    string noun = CanBeANoun(someWord);
                    if (noun != string.Empty) {
                        for (int i = wordPos - 1; i >= 0; i--) {
                            string verb = CanBeAVerb(someSentence[i]);
                            if (verb != string.Empty) {
                                nounSet.Add(someWord);
                                verbSet.Add(someSentence[i]);
                                break;
                            }
                        }
                    }
                    ++wordPos;
                }
            }

            PartOfSpeech verbPOS = PartOfSpeech.of("verb");
            PartOfSpeech nounPOS = PartOfSpeech.of("noun");
            for (int i = 0; i < word.senses.Count; i++) {
                Search mySearch;

                mySearch = new Search(
                    word.word,
                    false,
                    nounPOS,
                    new SearchType("HYPERPTR"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    for (int j = 0; j < nounSet.Count; j++) {
                        if (nounSet[j].Word == ((Lexeme)pair.Key).word) {
                            if (AreVerbsRelated(myVerb, verbSet[j].Word)) {
                                mySense = word.senses[i];
                                return true;
                            }
                        }
                    }
                }

                mySearch = new Search(
                    word.word,
                    false,
                    nounPOS, 
                    new SearchType("HYPOPTR"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                    for (int j = 0; j < nounSet.Count; j++) {
                        if (nounSet[j].Word == ((Lexeme)pair.Key).word) {
                            if (AreVerbsRelated(myVerb, verbSet[j].Word)) {
                                mySense = word.senses[i];
                                return true;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < word.senses.Count; i++) {
                Search mySearch;

                mySearch = new Search(word.word,
                    false,
                    nounPOS,
                    new SearchType("COORDS"),
                    i + 1);
                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                     for (int j = 0; j < nounSet.Count; j++) {
                        if (nounSet[j].Word == ((Lexeme)pair.Key).word) {
                            if (AreVerbsRelated(myVerb, verbSet[j].Word)) {
                                mySense = word.senses[i];
                                return true;
                            }
                        }
                    }
                }
            }

            mySense = null;
            return false;
        }

        /// <summary>
        /// Looks for "such as" after the noun in the same sentence, then for a noun-tagged word
        /// following it; the first sense that has that word among its hypernyms wins.
        /// </summary>
        public bool Step7(Search word, int wordPosition, List<AnalysedWord> sentence, List<List<AnalysedWord>> text, out SynSet mySense) {
            PartOfSpeech pos = PartOfSpeech.of("noun");
            // The bound leaves room for "as" and at least one word after it. With 6 words and the
            // noun at 0, i runs 1 to 3, so "such" at 3 and "as" at 4 leave position 5 as a
            // candidate.
            for (int i = wordPosition + 1; i < sentence.Count - 2; i++) {
                if (sentence[i].Word == "such" && sentence[i + 1].Word == "as") {
                    // Each noun after "such as", up to the sentence end, is tried in turn against
                    // every sense's hypernyms. The first sense containing that candidate is
                    // returned.
                    for (int j = i + 2; j < sentence.Count; j++) {
                        string candidate = CanBeANoun(sentence[j]);
                        if (candidate != string.Empty) {
                            for (int k = 0; k < word.senses.Count; k++) {
                                Search mySearch = new Search(
                                    word.word,
                                    false,
                                    pos,
                                    new SearchType("HYPERPTR"),
                                    k + 1);
                                foreach (System.Collections.DictionaryEntry pair in mySearch.lexemes) {
                                    if (candidate == ((Lexeme)pair.Key).word) {
                                        mySense = word.senses[k];
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            mySense = null;
            return false;
        }

        /// <summary>
        /// Both verbs are first reduced to a base form through the first morph that has senses.
        /// They count as related if equal, or if verb2 is among verb1's hypernym, hyponym or
        /// coordinate lexemes. The check only looks outward from verb1, so swapping the arguments
        /// can change the answer.
        /// </summary>
        private bool AreVerbsRelated(string verb1, string verb2) {
            PartOfSpeech pos = PartOfSpeech.of("verb");

            Search word = new Search(verb1, true, pos, new SearchType("OVERVIEW"), 0);
            if (word.senses.Count == 0 && word.morphs.Count > 0) {
                foreach (System.Collections.DictionaryEntry pair in word.morphs) {
                    if (((Search)pair.Value).senses.Count > 0) {
                        verb1 = ((Search)pair.Value).word;
                        break;
                    }
                }
            }
            word = new Search(verb2, true, pos, new SearchType("OVERVIEW"), 0);
            if (word.senses.Count == 0 && word.morphs.Count > 0) {
                foreach (System.Collections.DictionaryEntry pair in word.morphs) {
                    if (((Search)pair.Value).senses.Count > 0) {
                        verb2 = ((Search)pair.Value).word;
                        break;
                    }
                }
            }

            if (verb1 == verb2) return true;

            word = new Search(verb1, false, pos, new SearchType("HYPERPTR"), 0);
            foreach (System.Collections.DictionaryEntry pair in word.lexemes) {
                if (((Lexeme)pair.Key).word == verb2) return true;
            }
            word = new Search(verb1, false, pos, new SearchType("HYPOPTR"), 0);
            foreach (System.Collections.DictionaryEntry pair in word.lexemes) {
                if (((Lexeme)pair.Key).word == verb2) return true;
            }
            word = new Search(verb1, false, pos, new SearchType("COORDS"), 0);
            foreach (System.Collections.DictionaryEntry pair in word.lexemes) {
                if (((Lexeme)pair.Key).word == verb2) return true;
            }

            return false;
        }

        /// <summary>
        /// Walks left from the noun and returns the base form of the closest verb-tagged word that
        /// WordNet knows as a verb. With the noun at 4, it checks positions 3, 2, 1 and 0 and
        /// returns an empty string if none qualifies.
        /// </summary>
        private string GetVerbContext(int nounPosition, List<AnalysedWord> sentence) {
            for (int i = nounPosition - 1; i >= 0; i--) {
                string myVerb = CanBeAVerb(sentence[i]);
                if (myVerb != string.Empty) {
                    return myVerb;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The string overloads check only the lexicon, not the tag. The AnalysedWord overloads
        /// reject the word by tag first.
        /// </summary>
        public string CanBeAVerb(string word) {
            return CanBeAPOS(word, "verb");
        }

        public string CanBeANoun(string word) {
            return CanBeAPOS(word, "noun");
        }

        public string CanBeANoun(AnalysedWord word) {
            if ((word.POS != "NN") && (word.POS != "NNS")) {
                return string.Empty;
            }
            return CanBeANoun(word.Word);
        }

        /// <summary>
        /// Any verb tag other than these three, including other inflection tags, yields an empty
        /// string, so those words never serve as verb context.
        /// </summary>
        public string CanBeAVerb(AnalysedWord word) {
            if ((word.POS != "VBN") && (word.POS != "VB") &&
                (word.POS != "VBG")) {
                return string.Empty;
            }
            return CanBeAVerb(word.Word);
        }

        /// <summary>
        /// True when the strings are equal, or when any morph search of candidate has myVerb as its
        /// word. Only one level of morphs is checked here, unlike CanBeAPOS.
        /// </summary>
        private bool IsTheSameWord(string myVerb, string candidate, string partOfSpeech) {
            if (myVerb == candidate) return true;

            WNCommon.path = dictPath;
            PartOfSpeech pos = PartOfSpeech.of(partOfSpeech);
            Search word = new Search(candidate, true, pos,
                new SearchType(false, "OVERVIEW"), 0);
            foreach (System.Collections.DictionaryEntry pair in word.morphs) {
                if (((Search)pair.Value).word == myVerb) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the word itself if it has senses for this part of speech. Otherwise it recurses
        /// through its morphs and returns the first base form that has senses, or an empty string
        /// if none does.
        /// </summary>
        private string CanBeAPOS(string word, string partOfSpeech) {
            WNCommon.path = dictPath;
            PartOfSpeech pos = PartOfSpeech.of(partOfSpeech);
            Search myWord = new Search(word, true, pos,
                new SearchType(false, "OVERVIEW"), 0);
            if (myWord.senses.Count > 0) {
                return myWord.word;
            }
            foreach (System.Collections.DictionaryEntry pair in myWord.morphs) {
                string result = CanBeAPOS(((Search)pair.Value).word, partOfSpeech);
                if (result != string.Empty) {
                    return result;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The WNSEARCHDIR environment variable wins when set, otherwise the fixed path is used. It
        /// is read once when the instance is built.
        /// </summary>
        private string dictPath = Environment.GetEnvironmentVariable("WNSEARCHDIR") ?? @"e:\Program Files\WordNet\2.1\dict\";
    }
}

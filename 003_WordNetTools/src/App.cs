using System;
using System.Collections;
using System.IO;
using Wnlib;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace WordNetTools
{
public class App
{
 /// <summary>
 /// Reads LEXICON from the working directory and saves its entries as a binary-serialised Hashtable
 /// in lex.dat, replacing any existing file.
 /// </summary>
 public static void Main(string[] args)
 {
  try
  {
   Hashtable vocabulary = new Hashtable();
   FileInfo lexicon = new FileInfo("LEXICON");
   StreamReader reader = lexicon.OpenText();
   string line = "";
   int index;

   do
   {
    line = reader.ReadLine();
    if (line == null) 
     break;
    // The key is the text before the first space and the value is the rest, both trimmed. A
    // repeated key keeps its first value, and a line with no space is skipped.
    index = line.IndexOf(" ");
    if (index < 0)
     continue;
    string key = line.Substring(0, index).Trim();
    string value = line.Substring(index).Trim();
    if (vocabulary[key] == null)
     vocabulary.Add(key, value);
   } while (line != null);
   reader.Close();
   Stream f = File.Open("lex.dat", FileMode.Create);
   IFormatter formatter = new BinaryFormatter();
   formatter.Serialize(f, vocabulary);
   f.Close();
  }
  catch (Exception e)
  {
   Console.WriteLine("Error: " + e);
  }
 }
}
}

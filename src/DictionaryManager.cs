/*
 * Loads the words array from the "dict" JSON resource into a hash set that IsWord checks after
 * lowercasing its input; Setup must run first, as the set stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class DictionaryManager
{

    static JSONNode dictDataJSON;
    static HashSet<string> wordsHash;


    public static void Setup()
    {
        TextAsset dictJSON = (TextAsset)Resources.Load("dict");
        dictDataJSON = JSON.Parse(dictJSON.text);

        wordsHash = new HashSet<string>();

        JSONArray words = dictDataJSON["words"].AsArray;

        for (int i = 0; i < words.Count; i++)
        {
            // A word listed twice becomes one entry.
            wordsHash.Add(words[i].Value);
        }
    }

    public static bool IsWord(string word)
    {
        string wordLowerCase = word.ToLower();
        return wordsHash.Contains(wordLowerCase);
    }

}

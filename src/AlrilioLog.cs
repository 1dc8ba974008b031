/*
 * Static debug helpers. LogDebug writes to the Unity console only while the alrilioDebug switch is
 * set, and the expand methods flatten arrays and string-keyed dictionaries into one string for log
 * messages.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class AlrilioLog {
    public static bool alrilioDebug = false;

    public static void LogDebug (string value) {
        if (alrilioDebug) {
            Debug.Log (value);
        }
    }
 
    /// <summary>
    /// Each element is followed by a comma, so {1,2} gives "1,2," and an empty array gives an empty
    /// string.
    /// </summary>
    public static string expandArray(int[] numbers){
        string s = string.Empty;
        for(int i=0;i<numbers.Length;i++){
            s = s+ numbers[i].ToString()+",";
        }
        return s;
    }

    public static string expandArray(float[] numbers){
        string s = string.Empty;
        for(int i=0;i<numbers.Length;i++){
            s = s+ numbers[i].ToString()+",";
        }
        return s;
    }

    public static string expandArray(string[] strings){
        string s = string.Empty;
        for(int i=0;i<strings.Length;i++){
            s = s+ strings[i]+",";
        }
        return s;
    }

    /// <summary>
    /// Writes one "Key = k, Value = v" line per entry, each ended by a newline.
    /// </summary>
    public static string expandDictionary(Dictionary<String, object> data){
        string s = string.Empty;
        foreach(KeyValuePair<string, object> card in data)
        {
            s+=string.Format("Key = {0}, Value = {1}\n", card.Key, card.Value);
        }
        return s;
    }
}

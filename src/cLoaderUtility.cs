using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// utility class for global functions concerning data loading.
/// </summary>
public class cLoaderUtility : MonoBehaviour 
{
    /// <summary>
    /// cleans a string by deleting double spaces, collapsing double ':' and trimming spaces at the beginning or end.
    /// </summary>
    public static void CleanString(ref string value)
    {
		// Repeats until no pair is left, since one pass over "    " can leave a double space.
		while(value.Contains("  "))
			value = value.Replace("  ", " ");

		while (value.Contains("::"))
			value = value.Replace("::", ":");

		// Length > 1 keeps at least one character, so a single space is never trimmed away.
		while (value.Length > 1 && value[0] == ' ')
            value = value.Substring(1);

        while (value.Length > 1 && value[value.Length - 1] == ' ')
            value = value.Substring(0, value.Length - 1);
    }

    /// <summary>
    /// cleans a data string by removing double separators, removing separators around command colons and removing unnecessary separators at the start or end.
    /// </summary>
    /// <param name="value">data string</param>
    /// <param name="convertToLowerCase">whether the string should be converted to lowercase</param>
    /// <returns>the cleaned string</returns>
    public static string CleanString(string value, bool convertToLowerCase = false)
    {
        // command separator
        char[] commandSeparators = cGlobalVariables.main.CommandSeparators;

        // With no separators configured, the input is returned as it is, without lowercasing.
        if (commandSeparators == null || commandSeparators.Length == 0)
        { 
            Debug.LogError("List of command separators is empty.");
            return value;
        }

        // replaces every other command separator with the first one in list
        for (int i = 1; i < commandSeparators.Length; i++)
            while (value.Contains(commandSeparators[i].ToString()))
                value = value.Replace(commandSeparators[i], commandSeparators[0]);

        // line separator
        char[] lineSeparators = cGlobalVariables.main.LineSeparators;


        if (lineSeparators == null || lineSeparators.Length == 0)
        {
            Debug.LogError("List of line separators is empty.");
            return value;
        }

        // replaces every other line separator with the first one in list
        for (int i = 1; i < lineSeparators.Length; i++)
            while (value.Contains(lineSeparators[i].ToString()))
                value = value.Replace(lineSeparators[i], lineSeparators[0]);

        // cleans up remaining duplicate separators
        string cs = commandSeparators[0].ToString();
        string ls = lineSeparators[0].ToString();

        // Separators are collapsed before the colon cleanup below, so every run is already a
        // single character there. With c and l as the first separators, "llacc:bcl" becomes "a:b".
        while (value.Contains(cs + cs))
            value = value.Replace(cs + cs, cs);

        while (value.Contains(ls + ls))
            value = value.Replace(ls + ls, ls);

        // A command separator next to a line separator merges into the line separator.
        while (value.Contains(ls + cs))
            value = value.Replace(ls + cs, ls);

        while (value.Contains(cs + ls))
            value = value.Replace(cs + ls, ls);

        // Line separators are trimmed before command separators, and one character always remains.
        while (value.Length > 1 && value[0] == lineSeparators[0])
            value = value.Substring(1);

        while (value.Length > 1 && value[0] == commandSeparators[0])
            value = value.Substring(1);

        while (value.Length > 1 && value[value.Length - 1] == lineSeparators[0])
            value = value.Substring(0, value.Length - 1);

        while (value.Length > 1 && value[value.Length - 1] == commandSeparators[0])
            value = value.Substring(0, value.Length - 1);


        while (value.Contains("::"))
            value = value.Replace("::", ":");

        // Removes separators on either side of a colon, so "a c: b" and "a:b" read alike.
        while (value.Contains(cs + ":"))
            value = value.Replace(cs + ":", ":");

        while (value.Contains(":" + cs))
            value = value.Replace(":" + cs, ":");

        while (value.Contains(ls + ":"))
            value = value.Replace(ls + ":", ":");

        while (value.Contains(":" + ls))
            value = value.Replace(":" + ls, ":");

        if (convertToLowerCase)
            return value.ToLower();
        else
            return value;
    }

    /// <summary>
    /// cleans an array of strings by deleting double spaces, collapsing double ':' and trimming spaces at the beginning or end.
    /// </summary>
    public static void CleanString(ref string[] values)
    {
        // values must not be null. Each element is cleaned in place.
        for(int i = 0; i < values.Length; i++)
            CleanString(ref values[i]);
    }
}

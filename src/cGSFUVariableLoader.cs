/*
 * Maps each row's name to its value in the global sheet, cleaning neither, so keys keep their case
 * and spacing; a repeated name makes Add throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class cGSFUVariableLoader : cGSFULoader<string, VariableSheetData>
{
    public cGSFUVariableLoader() : base("global")
    {}

    public override void FetchData(out Dictionary<string, string> variables)
    {
        variables = new Dictionary<string, string>();
        foreach (var variable in _sheetData)
            variables.Add(variable.name, variable.value);
    }
}

/*
 * Checks requirement strings against game state and validates their syntax ahead of time. Each
 * requirement is split on the configured separators; ParseCommand turns its first token into a
 * command, and CheckRequirement either answers it directly from level, progress, time or the
 * character list, or hands an action with up to two values to the list and single-character
 * checks. Those checks all end in CheckAnyInList, which records the first ANY or GROUP match in
 * the static _firstMatch. CheckRequirements resets that field before a list is checked, so a later
 * "required" requirement can test the character an earlier one matched.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class cRequirementManager : MonoBehaviour {

    /// <summary>
    /// Requirements are ANDed in order and checking stops at the first failure; on failure
    /// firstMatch is left unchanged, on success it receives the stored match, which may be null. A
    /// list whose first entry is null or empty counts as met without checking the rest.
    /// </summary>
    public static bool CheckRequirements(string[] requirements, ref cCharacter firstMatch)
    {
        // No requirements and an empty string is interpreted as successfull check
        if (requirements == null || requirements.Length == 0 || string.IsNullOrEmpty(requirements[0]))
            return true;

        // Cleared so a match left over from an earlier call cannot serve this list's "required"
        // checks.
        _firstMatch = null;

        foreach (string requirement in requirements) {

            if (!CheckRequirement(requirement))
                return false;

        }

        firstMatch = _firstMatch;

        return true;
    }

    /// <summary>
    /// Unlike CheckRequirements, this does not stop at the first bad entry, so every invalid
    /// requirement gets logged in one pass.
    /// </summary>
    public static bool ValidateSyntax(string[] requirements)
    {
        // No requirements is successfull validation
        if (requirements == null) return true;

        bool allCommands = true;

        foreach (string requirement in requirements) {

            if (!ValidateCommandSyntax(requirement)) {

                Debug.Log("<color=red>Invalid requirement command in " + requirement + "</color>");
                allCommands = false;

            }
        }

        return allCommands;
    }

    private static bool ValidateCommandSyntax(string requirement)
    {
        string[] split = requirement.Split(cGlobalVariables.main.CommandSeparators);
        return ValidateCommandSyntax(split);
    }

    /// <summary>
    /// A split of one token or fewer is accepted without checks. Wrapper commands (each, any,
    /// group, required, active and a character id) are validated by re-running this method on the
    /// next three tokens, so "each hasitem x 2" is checked as {"hasitem", "x", "2"}; tokens past
    /// the fourth are not looked at.
    /// </summary>
    private static bool ValidateCommandSyntax(string[] split)
    {
        // There is a requirement to check
        if (split.Length > 1) {

            // Fill missing variables
            string s_1 = split.Length > 0 ? split[0] : "0";
            // Missing tokens default to "0", which parses as a valid number for the int and float
            // checks below.
            string s_2 = split.Length > 1 ? split[1] : "0";
            string s_3 = split.Length > 2 ? split[2] : "0";
            string s_4 = split.Length > 3 ? split[3] : "0";

            switch (ParseCommand(s_1)) {

                case RequirementCommand.LEVEL:

                    // <level> <levelnumber>
                    int intLevel = 0;
                    if (!int.TryParse(s_2, out intLevel)) {

                        Debug.Log("Invalid value.");
                        return false;

                    }

                    break;

                case RequirementCommand.LEVELPROGRESS:

                    // <levelprogress> <percentage>
                    float floatProgress = 0;
                    if (!float.TryParse(s_2, NumberStyles.Float, CultureInfo.InvariantCulture, out floatProgress)) {

                        Debug.Log("Invalid value.");
                        return false;

                    }

                    break;

                case RequirementCommand.TIME:

                    // <time> <timeofday>
                    if (cWeather.main.StringToTime(s_2) == Daytimes.None) {

                        Debug.Log("Invalid daytime.");
                        return false;

                    }

                    break;

                case RequirementCommand.EACH:

                    // Recursive check
                    string[] eachSplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(eachSplit)) return false;

                    break;

                case RequirementCommand.ANY:

                    // Recursive check
                    string[] anySplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(anySplit)) return false;

                    break;

                case RequirementCommand.GROUP:

                    // Recursive check
                    string[] groupSplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(groupSplit)) return false;

                    break;

                case RequirementCommand.REQUIRED:

                    // Recursive check
                    string[] requiredSplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(requiredSplit)) return false;

                    break;

                case RequirementCommand.ACTIVE:

                    // Recursive check
                    string[] activeSplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(activeSplit)) return false;

                    break;

                // The leading-underscore token itself is looked up as the character id.
                case RequirementCommand.SPECIFIC:

                    // <_characterID> <action...>

                    // Check specific character exists
                    if (string.IsNullOrEmpty(cCharacterManager.main.GetData(s_1).id)) {

                        Debug.Log("Invalid character.");
                        return false;

                    }

                    // Recursive check
                    string[] specificSplit = { s_2, s_3, s_4 };
                    if (!ValidateCommandSyntax(specificSplit)) return false;

                    break;

                // At top level these parse here, although CheckRequirement sends them to its
                // default branch as checks on the active character.
                case RequirementCommand.HASITEM:
                case RequirementCommand.HASNOTITEM:

                    // <hasitem/hasnotitem> <itemid> <itemcount>

                    // Check specific item exists
                    if (string.IsNullOrEmpty(cItemManager.main.GetData(s_2).id)) {

                        Debug.Log("Invalid item.");
                        return false;

                    }

                    // Check item count is int
                    if (!int.TryParse(s_3, out intLevel)) {

                        Debug.Log("Invalid value.");
                        return false;

                    }

                    break;

                case RequirementCommand.HASPROPERTY:
                case RequirementCommand.HASNOTPROPERTY:

                    // <hasproperty/hasnotproperty> <propertyid> <propertycount>

                    // Check specific property exists
                    if (string.IsNullOrEmpty(cPropertyManager.main.GetData(s_2).id)) {

                        Debug.Log("Invalid property.");
                        return false;

                    }

                    // Check property count is int
                    if (!int.TryParse(s_3, out intLevel)) {

                        Debug.Log("Invalid value.");
                        return false;

                    }

                    break;

                case RequirementCommand.HASCHARACTER:
                case RequirementCommand.HASNOTCHARACTER:

                    // <hascharacter/hasnotcharacter> <characterid>

                    if (string.IsNullOrEmpty(cCharacterManager.main.GetData(s_2).id)) {

                        Debug.Log("Invalid property.");
                        return false;

                    }

                    break;

                // ParseCommand only returns these for a token naming a resource, so this case just
                // checks that the threshold is a number.
                case RequirementCommand.RESOURCESMALLER:
                case RequirementCommand.RESOURCELARGER:

                    // <resource(s)smallerthan/resource(s)largerthan> <value>

                    // Check value is float
                    if (!float.TryParse(s_2, NumberStyles.Float, CultureInfo.InvariantCulture, out floatProgress)) {

                        Debug.Log("Invalid value.");
                        return false;

                    }

                    break;

                default:

                    Debug.Log("Command does not exist.");
                    return false;
            }
        }

        // No requirement, still validated
        return true;
    }

    /// <summary>
    /// Evaluates one requirement. A requirement with no separator, and a LEVEL or LEVELPROGRESS
    /// value that fails to parse (breaking out of the switch), both reach the final return true.
    /// </summary>
    private static bool CheckRequirement(string requirement)
    {
        string[] split = requirement.Split(cGlobalVariables.main.CommandSeparators);

        // There is a requirement to check
        if (split.Length > 1) {

            // Get characters that might match
            List<cCharacter> check = cCharacterManager.main.GetCharacters();

            // Remove the main character if lookup is only for followers
            if (split[0].Contains("follower"))
                check.Remove(cCharacterManager.main.GetMainCharacter());

            // Remove active character if lookup is only for inactive
            if (split[0].Contains("inactive"))
                check.Remove(cCharacterManager.main.GetActiveCharacter());

            // Fill missing variables
            string s_2 = split.Length > 2 ? split[2] : "0";
            string s_3 = split.Length > 3 ? split[3] : "0";

            // ParseCommand matches each, any and group by substring, so tokens combining them with
            // "follower" or "inactive" reach those cases with the list already trimmed above.
            switch (ParseCommand(split[0])) {

                case RequirementCommand.LEVEL:

                    // <level> <levelnumber>
                    int intLevel = 0;
                    if (int.TryParse(split[1], out intLevel))
                        return intLevel == cGameManager.main.LevelNumber;

                    break;

                case RequirementCommand.LEVELPROGRESS:

                    // <levelprogress> <percentage>
                    float floatProgress = 0;
                    // Passes once travel progress has reached the threshold, e.g. 0.5 passes at
                    // progress 0.5 or 0.7 and fails at 0.4.
                    if (float.TryParse(split[1], NumberStyles.Float, CultureInfo.InvariantCulture, out floatProgress))
                        return floatProgress <= cGameManager.main._travelProgress;

                    break;

                case RequirementCommand.TIME:

                    // <time> <timeofday>
                    return cWeather.main.IsTime(split[1]);

                case RequirementCommand.HASCHARACTER:

                    // <hascharacter> <characterid>
                    return check.Any(c => c.Data.id.Equals(split[1]));

                case RequirementCommand.HASNOTCHARACTER:

                    // <hasnotcharacter> <characterid>
                    return !check.Any(c => c.Data.id.Equals(split[1]));

                case RequirementCommand.EACH:

                    // <each> <_action> <_valueOne> <_valueTwo>
                    return CheckEachInList(check, split[1], s_2, s_3);

                case RequirementCommand.ANY:

                    // <any> <_action>
                    return CheckAnyInList(check, false, split[1], s_2, s_3);

                case RequirementCommand.GROUP:

                    // <group> <_action>
                    return CheckAnyInList(check, true, split[1], s_2, s_3);

                // Depends on order: an any or group requirement earlier in the same list must have
                // matched for this to succeed.
                case RequirementCommand.REQUIRED:

                    // <required> <_action> <_valueOne> <_valueTwo>
                    // With no earlier match there is no required character, so the check fails.
                    return _firstMatch != null && CheckChar(_firstMatch, split[1], s_2, s_3);

                case RequirementCommand.SPECIFIC:

                    // <_characterID> <action...>
                    return CheckChar(split[0], split[1], s_2, s_3);

                case RequirementCommand.ACTIVE:

                    // <active> <_action> <_valueOne> <_valueTwo>
                    return CheckActive(split[1], s_2, s_3);

                // Covers commands with no case of their own, such as "hasitem x 2": the first
                // token becomes the action and it is checked on the active character, with
                // split[2] as the count.
                default:

                    // <_action> <actionrequirement...>
                    return CheckActive(split[0], split[1], s_2);

            }
        }

        // No requirement to check
        return true;
    }

    /// <summary>
    /// Order matters: the Contains tests for each, any and group run before the exact-match tests,
    /// so any token containing those words is read as a wrapper. Unrecognised tokens become
    /// INVALID.
    /// </summary>
    private static RequirementCommand ParseCommand(string command)
    {
        // Specific
        if (command.Equals("level"))
            return RequirementCommand.LEVEL;

        if (command.Equals("levelprogress"))
            return RequirementCommand.LEVELPROGRESS;

        if (command.Equals("time"))
            return RequirementCommand.TIME;

        // Characters
        if (command.Contains("each"))
            return RequirementCommand.EACH;

        if (command.Contains("any"))
            return RequirementCommand.ANY;

        if (command.Contains("group"))
            return RequirementCommand.GROUP;

        if (command.Equals("required"))
            return RequirementCommand.REQUIRED;

        if (command.StartsWith("_"))
            return RequirementCommand.SPECIFIC;

        if (command.Equals("active"))
            return RequirementCommand.ACTIVE;

        // Inventory
        if (command.Equals("hasitem"))
            return RequirementCommand.HASITEM;

        if (command.Equals("hasnotitem"))
            return RequirementCommand.HASNOTITEM;

        // Character properties
        if (command.Equals("hasproperty"))
            return RequirementCommand.HASPROPERTY;

        if (command.Equals("hasnotproperty"))
            return RequirementCommand.HASNOTPROPERTY;

        // Character collection
        if (command.Equals("hascharacter"))
            return RequirementCommand.HASCHARACTER;

        if (command.Equals("hasnotcharacter"))
            return RequirementCommand.HASNOTCHARACTER;

        // Resources
        if (command.Length > 4 && cResource.GetTypeFromName(command) != ResourceType.COUNT_RESOURCES)
            if (command.Substring(command.Length - 2, 2) == "to")
                return RequirementCommand.RESOURCESMALLER;
            else
                return RequirementCommand.RESOURCELARGER;

        // Not found
        return RequirementCommand.INVALID;
    }

    /// <summary>
    /// Finds the first character meeting the action. With asGroup, the list must first pass a
    /// collective test (summed item counts or number of characters with a property) before a single
    /// match is sought; resource checks ignore asGroup.
    /// </summary>
    private static bool CheckAnyInList(List<cCharacter> characters, bool asGroup, string actionString,
                                        string valueString_1, string valueString_2)
    {
        // Both TryParse calls below overwrite these defaults, so an unparsable count or value ends
        // up as 0. The "0" placeholder for a missing count becomes 1.
        int amount = 1;
        float value = 1;
        cCharacter match = null;

        // Convert string to int
        if (int.TryParse(valueString_2, out amount))
            amount = amount == 0 ? 1 : amount;

        // Convert string to float
        float.TryParse(valueString_1, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        // Get resource type
        ResourceType resource = cResource.GetTypeFromName(actionString);

        switch (ParseCommand(actionString)) {

            // Example with amount 3 and two characters holding 2 and 1 items: as a group the sum 3
            // passes and the first character with at least 1 item matches; singly no one holds 3,
            // so there is no match.
            case RequirementCommand.HASITEM:

                // As group check sum of items is enough
                if (!asGroup || characters.Sum(c => c.Inventory.GetItemCount(valueString_1)) >= amount)
                    match = characters.Find(c => c.Inventory.GetItemCount(valueString_1) >= (asGroup ? 1 : amount));

                break;

            // As a group the summed count must stay below amount, and a character below amount is
            // still required as the match.
            case RequirementCommand.HASNOTITEM:

                // As group check sum of items is small enough
                if (!asGroup || characters.Sum(c => c.Inventory.GetItemCount(valueString_1)) < amount)
                    match = characters.Find(c => c.Inventory.GetItemCount(valueString_1) < amount);

                break;

            // As a group, e.g. amount 2 needs at least two characters with the property before the
            // first one is returned.
            case RequirementCommand.HASPROPERTY:

                // As group check enough characters have the property
                if (!asGroup || characters.Count(c => c.HasProperty(valueString_1)) >= amount)
                    match = characters.Find(c => c.HasProperty(valueString_1) == true);

                break;

            case RequirementCommand.HASNOTPROPERTY:

                // As group check few enough characters have the property
                if (!asGroup || characters.Count(c => c.HasProperty(valueString_1)) < amount)
                    match = characters.Find(c => c.HasProperty(valueString_1) == false);

                break;

            case RequirementCommand.RESOURCESMALLER:

                // Is it a valid resource?
                if (resource < ResourceType.COUNT_RESOURCES)
                    match = characters.Find(c => c.GetResource(resource) < value);

                break;

            case RequirementCommand.RESOURCELARGER:

                // Is it a valid resource?
                if (resource < ResourceType.COUNT_RESOURCES)
                    match = characters.Find(c => c.GetResource(resource) > value);

                break;

            case RequirementCommand.INVALID:

                break;

            default:

                break;

        }

        // Store first match
        if (_firstMatch == null) _firstMatch = match;

        // Return if match exists
        return match != null;
    }

    /// <summary>
    /// Every character must pass, so an empty list returns true.
    /// </summary>
    private static bool CheckEachInList(List<cCharacter> characters, string actionString,
                                        string valueString_1, string valueString_2)
    {
        foreach (cCharacter character in characters)
            if (!CheckChar(character, actionString, valueString_1, valueString_2))
                return false;

        return true;
    }

    /// <summary>
    /// Resolves the character by id first; an id that does not resolve fails the check and is
    /// logged.
    /// </summary>
    private static bool CheckChar(string characterString, string actionString,
                                  string valueString_1, string valueString_2)
    {
        // Get characters that might match
        cCharacter character = cCharacterManager.main.GetCharacter(characterString);

        if (character == null) {

            Debug.Log("Did not find character in active characters: " + characterString);
            return false;

        }

        return CheckChar(character, actionString, valueString_1, valueString_2);
    }

    private static bool CheckActive(string actionString,
                                    string valueString_1, string valueString_2)
    {
        // Get active character
        cCharacter character = cCharacterManager.main.GetActiveCharacter();

        return CheckChar(character, actionString, valueString_1, valueString_2);
    }

    /// <summary>
    /// Reuses CheckAnyInList on a one-element list so single-character and list checks share the
    /// same action handling.
    /// </summary>
    private static bool CheckChar(cCharacter character, string actionString,
                                  string valueString_1, string valueString_2)
    {
        // Recursive calls require the use of the "AnyInList" method
        List<cCharacter> singleCharList = new List<cCharacter>();
        singleCharList.Add(character);

        // A single character's check is no ANY or GROUP match, so the shared first match stays.
        cCharacter firstMatch = _firstMatch;
        bool result = CheckAnyInList(singleCharList, false, actionString, valueString_1, valueString_2);
        _firstMatch = firstMatch;
        return result;
    }

    /// <summary>
    /// INVALID is returned by ParseCommand for unrecognised tokens; EACH through ACTIVE wrap
    /// another action, and the rest are actions or direct game-state checks.
    /// </summary>
    private enum RequirementCommand
    {
        LEVEL,
        LEVELPROGRESS,
        TIME,

        EACH,
        ANY,
        GROUP,
        REQUIRED,
        SPECIFIC,
        ACTIVE,

        HASITEM,
        HASNOTITEM,

        HASPROPERTY,
        HASNOTPROPERTY,

        HASCHARACTER,
        HASNOTCHARACTER,

        RESOURCESMALLER,
        RESOURCELARGER,

        INVALID,
    }

    /// <summary>
    /// Shared by all static calls: reset at the start of CheckRequirements, set by the first
    /// non-null CheckAnyInList match and read by the required command.
    /// </summary>
    private static cCharacter _firstMatch;
}

/*
 * Turns event result strings into EventResult structs and applies them to the game, characters and
 * global rates. StringToStruct strips an optional "probability:" prefix. CommandToStruct splits
 * the command on the configured separators; for target words such as each or active it recurses on
 * the remaining tokens and stores the target as secondaryCommand. CrossCheckValues looks up
 * referenced ids, and ApplyResults applies every negative-probability entry plus one weighted
 * pick. The static fields carry the active character, requirement match and reverse flag from
 * ApplyResults to the helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class cResultManager {
	/// <summary>
	/// EACH through ACTIVE name a target and end up in secondaryCommand; the rest go in
	/// primaryCommand, and INVALID marks anything unparsed or rejected.
	/// </summary>
	public enum ResultCommand {
		NEWEVENT,
		NEWPATH,
		PURSUERGAIN,
		SHOWPATH,
		ADDCHARACTER,
		REMOVECHARACTER,
		LOCKSPEED,
		ADDSHORTCUT,
		GAMESTATE,
		REMOVEVALUE,
		MERCHANT,
		EACH, ANY, GROUP, REQUIRED, SPECIFIC,
		ACTIVE,
		ADDITEM, REMOVEITEM,
		ADDPROPERTY, REMOVEPROPERTY,
		CHANGERESOURCE, CHANGERATE,
		INVALID
	}

	/// <summary>
	/// probability below zero means always applied, zero means never, and above zero joins the
	/// weighted draw. intValue holds a count, speed, shortcut count or resource index, and
	/// stringValue an id or resource name, depending on the command.
	/// </summary>
	public struct EventResult {
		public int probability;
		public ResultCommand primaryCommand;
		public ResultCommand secondaryCommand;
		public string eventTarget;
		public string stringValue;
		public bool eventTargetFollower, eventTargetInactive;
		public int intValue;
		public float floatValue;
	}

	/// <summary>
	/// Set by each ApplyResults call; ApplyToActive fills it from the manager when null, and that
	/// value stays until the next ApplyResults call.
	/// </summary>
	private static cCharacter _activeCharacter = null;
	private static cCharacter _requirementMatch;
	/// <summary>
	/// When true, LOCKSPEED unlocks instead of locking, and resource and rate changes are negated.
	/// </summary>
	private static bool _reverseEffect;

	public static void ApplyResults(EventResult[] results,
	cCharacter activeCharacter = null, bool reverseEffect = false, cCharacter requirementMatch = null) {
		if (results == null || results.Length == 0) {
			return;
		}
		_activeCharacter = activeCharacter;
		_reverseEffect = reverseEffect;
		// The results of a character's item or property, applied within another call, keep that
		// call's match; any other call sets its own, so REQUIRED never acts on a stale character.
		if (requirementMatch || activeCharacter == null) {
			_requirementMatch = requirementMatch;
		}
		// Entries with probability 0 fall through both branches and are skipped.
		List<int> commandProbabilities = new List<int>();
		List<EventResult> commands = new List<EventResult>();
		int sumProbabilities = 0;
		foreach (EventResult result in results) {
			if (result.probability > 0) {
				commandProbabilities.Add(result.probability);
				commands.Add(result);
				sumProbabilities += result.probability;
			}
			else if (result.probability < 0) {
				// Negative-probability results, including every entry written without a prefix,
				// apply immediately in list order.
				ApplyCommand(result);
			}
		}
		if (commands.Count > 0) {
			// At most one positive-weight result is applied per call, and possibly none.
			PickRandomCommand(commands, commandProbabilities, 100);
		}
	}

	public static bool CrossCheckValues(EventResult[] results) {
		if (results == null || results.Length == 0) {
			return true;
		}
		// Every entry is checked before returning, so each invalid one gets its own log line; null
		// or empty input counts as valid.
		bool valid = true;
		foreach (EventResult result in results) {
			if (!CrossCheckValues(result)) {
				Debug.Log("<color=red>Invalid result command crosscheck in " + result.probability + " " + result.primaryCommand + " " +
				          result.secondaryCommand + " " + result.stringValue + " " + result.intValue + " " + result.floatValue + " </color>");
				valid = false;
			}
		}
		return valid;
	}

	private static bool CrossCheckValues(EventResult command) {
		// An id counts as missing when its manager's GetData returns an entry whose id is null or
		// empty.
		switch (command.primaryCommand) {
			case ResultCommand.NEWEVENT:
				if (string.IsNullOrEmpty(cEventManager.main.GetData(command.stringValue).id)) {
					Debug.Log("Invalid event.");
					return false;
				}
				break;
			case ResultCommand.ADDCHARACTER:
			case ResultCommand.REMOVECHARACTER:
				if (string.IsNullOrEmpty(cCharacterManager.main.GetData(command.stringValue).id)) {
					Debug.Log("Invalid character.");
					return false;
				}
				break;
			case ResultCommand.MERCHANT:
				if (string.IsNullOrEmpty(cMerchantManager.main.GetData(command.stringValue).id)) {
					Debug.Log("Invalid merchant.");
					return false;
				}
				break;
			case ResultCommand.ADDITEM:
			case ResultCommand.REMOVEITEM:
				if (string.IsNullOrEmpty(cItemManager.main.GetData(command.stringValue).id)) {
					Debug.Log("Invalid item.");
					return false;
				}
				break;
			case ResultCommand.ADDPROPERTY:
			case ResultCommand.REMOVEPROPERTY:
				if (string.IsNullOrEmpty(cPropertyManager.main.GetData(command.stringValue).id)) {
					Debug.Log("Invalid property.");
					return false;
				}
				break;
		}
		// For SPECIFIC the target token itself must be a known character id, whatever the primary
		// command.
		if (command.secondaryCommand == ResultCommand.SPECIFIC) {
			if (string.IsNullOrEmpty(cCharacterManager.main.GetData(command.eventTarget).id)) {
				Debug.Log("Invalid character.");
				return false;
			}
		}
		return true;
	}



	/// <summary>
	/// INVALID and the target-only values match no case here, so such entries do nothing.
	/// </summary>
	private static void ApplyCommand(EventResult command) {
		switch (command.primaryCommand) {
			// Event commands
			case ResultCommand.NEWEVENT:
				cEventManager.main.StartEvent(command.stringValue);
				break;
			case ResultCommand.NEWPATH:
				cGameManager.main.CreateNewEventList();
				break;
			case ResultCommand.PURSUERGAIN:
				// The parsed value is doubled before it is passed on.
				cGameManager.main.AddPursuerGain(command.floatValue * 2f);
				break;
			case ResultCommand.SHOWPATH:
				cSpawnDynamicEvents.main.AddToVisibility(command.intValue);
				break;
			case ResultCommand.ADDCHARACTER:
				cCharacterManager.main.AddCharacter(command.stringValue);
				break;
			case ResultCommand.REMOVECHARACTER:
				cCharacterManager.main.RemoveCharacter(command.stringValue);
				break;
			// Global variable commands
			case ResultCommand.LOCKSPEED:
				// Parsing limits the value to 1 through 5, so the index passed is 0 through 4.
				cGameManager.main.LockSpeed(command.intValue - 1, !_reverseEffect);
				break;
			case ResultCommand.ADDSHORTCUT:
				cGameManager.main.AvailableShortcuts += command.intValue;
				break;
			case ResultCommand.GAMESTATE:
				cGameManager.main.SetState(command.stringValue);
				break;
			case ResultCommand.REMOVEVALUE:
				cCharacterManager.main.RemoveItemValue(command.floatValue);
				break;
			// Merchant commands
			case ResultCommand.MERCHANT:
				cMerchantManager.main.StartMerchant(command.stringValue);
				break;
			// Character commands. Remove followers and inactive characters from list if needed.
			case ResultCommand.ADDITEM:
			case ResultCommand.REMOVEITEM:
			case ResultCommand.ADDPROPERTY:
			case ResultCommand.REMOVEPROPERTY:
			case ResultCommand.CHANGERESOURCE:
			case ResultCommand.CHANGERATE:
				// A follower target excludes the main character and an inactive target excludes
				// the active one before the target rule runs.
				List<cCharacter> characters = cCharacterManager.main.GetCharacters();
				if (command.eventTargetFollower) {
					characters.Remove(cCharacterManager.main.GetMainCharacter());
				}
				if (command.eventTargetInactive) {
					characters.Remove(cCharacterManager.main.GetActiveCharacter());
				}
				// A character command written without a target word keeps the default
				// secondaryCommand NEWEVENT, matches no case and applies nothing. ANY and GROUP
				// take the same path.
				switch (command.secondaryCommand) {
					case ResultCommand.EACH:
						ApplyToEach(characters, command);
						break;
					case ResultCommand.ANY:
						ApplyToFirstInListOrAny(characters, command);
						break;
					case ResultCommand.GROUP:
						ApplyToFirstInListOrAny(characters, command);
						break;
					case ResultCommand.REQUIRED:
						ApplyToRequired(command);
						break;
					case ResultCommand.SPECIFIC:
						ApplyToSingle(command);
						break;
					case ResultCommand.ACTIVE:
						ApplyToActive(command);
						break;
				}
				break;
		}
	}


	/// <summary>
	/// totalSplitLength separates the two uses of a leading underscore: alone it is an event id,
	/// among other tokens a character id for SPECIFIC. Checks run in order and the first match
	/// wins, so the Contains tests for each, any and group catch any token holding those words that
	/// is not an exact name tested earlier.
	/// </summary>
	private static ResultCommand ParseCommand(string command, int totalSplitLength) {
		if (totalSplitLength == 1) {
			if (command.StartsWith("_")) {
				return ResultCommand.NEWEVENT;
			}
			if (command.Contains("newpath")) {
				return ResultCommand.NEWPATH;
			}
		}
		else {
			if (command.Contains("pursuergain")) {
				return ResultCommand.PURSUERGAIN;
			}
			if (command.Contains("showpath")) {
				return ResultCommand.SHOWPATH;
			}
			if (command.Equals("addcharacter")) {
				return ResultCommand.ADDCHARACTER;
			}
			if (command.Equals("removecharacter")) {
				return ResultCommand.REMOVECHARACTER;
			}
			if (command.Equals("locktravelspeed")) {
				return ResultCommand.LOCKSPEED;
			}
			if (command.Equals("addshortcut")) {
				return ResultCommand.ADDSHORTCUT;
			}
			if (command.Equals("gamestate")) {
				return ResultCommand.GAMESTATE;
			}
			if (command.Equals("removeitemvalue")) {
				return ResultCommand.REMOVEVALUE;
			}
			if (command.Equals("merchant")) {
				return ResultCommand.MERCHANT;
			}
			if (command.Contains("each")) {
				return ResultCommand.EACH;
			}
			if (command.Contains("any")) {
				return ResultCommand.ANY;
			}
			if (command.Contains("group")) {
				return ResultCommand.GROUP;
			}
			if (command.Equals("required")) {
				return ResultCommand.REQUIRED;
			}
			if (command.StartsWith("_")) {
				return ResultCommand.SPECIFIC;
			}
			if (command.Equals("active")) {
				return ResultCommand.ACTIVE;
			}
			if (command.Equals("additem")) {
				return ResultCommand.ADDITEM;
			}
			if (command.Equals("removeitem")) {
				return ResultCommand.REMOVEITEM;
			}
			if (command.Equals("addproperty")) {
				return ResultCommand.ADDPROPERTY;
			}
			if (command.Equals("removeproperty")) {
				return ResultCommand.REMOVEPROPERTY;
			}
			// Anything else longer than four characters is a resource command when the resource
			// lookup knows it or it starts with min or max; a trailing "rate" selects CHANGERATE,
			// otherwise CHANGERESOURCE.
			if (command.Length > 4) {
				// Is a resource command?
				if (cResource.GetTypeFromName(command) != ResourceType.COUNT_RESOURCES || command.Substring(0,3) == "min" || command.Substring(0, 3) == "max") {
					return command.Substring(command.Length - 4, 4) != "rate" ? ResultCommand.CHANGERESOURCE : ResultCommand.CHANGERATE;
				}
			}
		}
		return ResultCommand.INVALID;
	}

	private static void ApplyToRequired(EventResult command) {
		// The match comes from the ApplyResults call, so REQUIRED acts only when that call
		// supplied one.
		if (_requirementMatch != null) {
			ApplyToSingle(_requirementMatch, command);
		}
		else {
			Debug.Log("Apply to required failed: no requirement matched.");
		}
	}

	/// <summary>
	/// Only CHANGERATE goes through ChangeGlobalValue, which reads floatValue as a global rate.
	/// Every other command goes to each character.
	/// </summary>
	private static void ApplyToEach(List<cCharacter> characters, EventResult command) {
		if (command.primaryCommand != ResultCommand.CHANGERATE) {
			foreach (cCharacter character in characters) {
				ApplyToSingle(character, command);
			}
		}
		else {
			ChangeGlobalValue(command.intValue, command.floatValue);
		}
	}

	private static void ApplyToSingle(EventResult command) {
		// eventTarget holds the whole first token, underscore included, as the lookup key.
		cCharacter character = cCharacterManager.main.GetCharacter(command.eventTarget);
		if (character == null) {
			Debug.Log("Did not find character in active characters: " + command.eventTarget);
			return;
		}
		ApplyToSingle(character, command);
	}

	private static void ApplyToActive(EventResult command) {
		// The fallback is stored in the static field, so later ACTIVE results in the same call
		// reuse it without another lookup.
		if (_activeCharacter == null) {
			_activeCharacter = cCharacterManager.main.GetActiveCharacter();
		}
		ApplyToSingle(_activeCharacter, command);
	}

	private static void ApplyToSingle(cCharacter character, EventResult command) {
		// Wrapping one character in a list routes single-target commands through the same handler
		// as group targets.
		List<cCharacter> allCharacters = new List<cCharacter>();
		allCharacters.Add(character);
		ApplyToFirstInListOrAny(allCharacters, command);
	}

	/// <summary>
	/// A character is drawn at random up front, but only the resource commands use it. Item and
	/// property commands walk the list in order. An empty list, e.g. the followers of a party of
	/// one, changes nothing.
	/// </summary>
	private static void ApplyToFirstInListOrAny(List<cCharacter> characters, EventResult command) {
		if (characters.Count == 0) {
			return;
		}
		cCharacter character = characters[Random.Range(0, characters.Count)];
		switch (command.primaryCommand) {
			case ResultCommand.ADDITEM:
				ReceiveItemFirstInList(characters, command.stringValue, command.intValue);
				break;
			case ResultCommand.REMOVEITEM:
				RemoveItemFirstInList(characters, command.stringValue, command.intValue);
				break;
			case ResultCommand.ADDPROPERTY:
				ReceivePropertyFirstInList(characters, command.stringValue, command.intValue);
				break;
			case ResultCommand.REMOVEPROPERTY:
				RemovePropertyFirstInList(characters, command.stringValue, command.intValue);
				break;
			case ResultCommand.CHANGERESOURCE:
				ChangeValueSingle(character, command.intValue, command.stringValue, command.floatValue, 0);
				break;
			case ResultCommand.CHANGERATE:
				ChangeValueSingle(character, command.intValue, command.stringValue, 0, command.floatValue);
				break;
		}
	}

	private static void ReceiveItemFirstInList(List<cCharacter> characters, string item, int amount) {
		// A zero count, which is also what an omitted count token parses to, means one.
		amount = amount == 0 ? 1 : amount;
		// The whole amount goes to the first character whose inventory accepts it, never split. If
		// none accepts, the manager's active-or-any character gets it, and it is dropped if that
		// also fails.
		foreach (cCharacter character in characters) {
			if (character.Inventory.ReceiveItem(item, amount)) {
				amount = 0;
				break;
			}
		}
		if (amount > 0) {
			if (!cCharacterManager.main.GiveToActiveOrAnyCharacter(item, amount)) {
				cItemManager.main.DropItem(item, amount);
			}
		}
	}

	private static void RemoveItemFirstInList(List<cCharacter> characters, string item, int amount) {
		amount = amount == 0 ? 1 : amount;
		foreach (cCharacter character in characters) {
			// shouldHave is the shortfall left after this character: asking for 3 from one holding
			// 1 gives 2, which the next character is asked for; 0 or less means this character
			// covered it and the loop stops.
			int shouldHave = amount - character.Inventory.GetItemCount(item);
			// RemoveItem is asked for the full outstanding amount, even when the character holds
			// less.
			character.Inventory.RemoveItem(item, amount);
			// If should have more than we have, remove our amount and try next character
			if (shouldHave > 0) {
				amount = shouldHave;
				continue;
			}
			break;
		}
	}

	private static void ReceivePropertyFirstInList(List<cCharacter> characters, string property, int amount) {
		amount = amount == 0 ? 1 : amount;
		// Each character gains the property at most once, so amount counts acceptances: with 2, a
		// refusal then two acceptances stops at the third character.
		foreach (cCharacter character in characters) {
			if (character.ReceiveProperty(property)) {
				amount--;
			}
			if (amount == 0) {
				break;
			}
		}
	}

	private static void RemovePropertyFirstInList(List<cCharacter> characters, string property, int amount) {
		amount = amount == 0 ? 1 : amount;
		// Stops once amount characters have actually lost the property.
		foreach (cCharacter character in characters) {
			if (character.RemoveProperty(property)) {
				amount--;
			}
			if (amount == 0) {
				break;
			}
		}
	}

	private static void ChangeValueSingle(cCharacter character, int resourceInt, string resourceString,
	float valueBase, float valueRate) {
		if (_reverseEffect) {
			valueBase *= -1;
			valueRate *= -1;
		}
		// A resource name ending in % asks IncrementResource for a percentage change.
		bool isPercentage = resourceString.Length > 0 && resourceString[resourceString.Length - 1] == '%';
		// Indices below 7 address one resource directly. Larger ones come from min or max names,
		// which change the character's lowest or highest resource by the base value, never as a
		// percentage, and leave rates untouched.
		if (resourceInt < 7) {
			character.IncrementResource(resourceInt, valueBase, isPercentage);
			character.IncrementResourceRate(resourceInt, valueRate);
		}
		else {
			switch (resourceString.Substring(0, 3)) {
				case "min":
					character.IncrementResource(character.GetMinResource(), valueBase, false);
					break;
				case "max":
					character.IncrementResource(character.GetMaxResource(), valueBase, false);
					break;
			}
		}
	}

	private static void ChangeGlobalValue(int resource, float valueRate) {
		if (_reverseEffect) {
			valueRate *= -1;
		}
		// Indices of 7 or more, as from min or max names, change no global rate.
		if (resource < 7) {
			cGameManager.main.GlobalResourceRates[resource] += valueRate;
		}
	}

	private static void PickRandomCommand(List<EventResult> commands, List<int> probabilities, int sumProbabilities) {
		// Rolls 0 to 99 and subtracts each weight until the roll drops below zero: with weights 30
		// and 50, rolls 0 to 29 pick the first, 30 to 79 the second and 80 to 99 none. Weights
		// past a running total of 100 are never reached.
		int randomCommand = Random.Range(0, sumProbabilities);
		for (int i = 0; i < commands.Count; i++) {
			randomCommand -= probabilities[i];
			if (randomCommand < 0) {
				ApplyCommand(commands[i]);
				break;
			}
		}
	}

	public static EventResult[] StringToStruct(string[] results) {
		// Only the first entry is tested for emptiness; null returned here is accepted by
		// ApplyResults and CrossCheckValues as no results.
		if (results == null || results.Length == 0 || string.IsNullOrEmpty(results[0])) {
			return null;
		}
		EventResult[] commands = new EventResult[results.Length];
		for (int i = 0; i < results.Length; i++) {
			string[] split = results[i].Split(':');
			// Without a colon the entry keeps -1 and is always applied. A prefix that fails to
			// parse leaves probability 0 through TryParse, so that entry is never applied. Text
			// after a second colon is ignored.
			int probability = -1;
			if (split.Length > 1) {
				if (!int.TryParse(split[0], out probability)) {
					Debug.Log("Invalid probability in " + results[i]);
				}
				commands[i] = CommandToStruct(split[1]);
			}
			else {
				commands[i] = CommandToStruct(split[0]);
			}
			// Invalid entries stay in the array after logging; ApplyCommand ignores them.
			if (commands[i].primaryCommand == ResultCommand.INVALID) {
				Debug.Log("<color=red>Invalid result command in " + results[i] + "</color>");
			}
			commands[i].probability = probability;
		}
		return commands;
	}

	private static EventResult CommandToStruct(string command) {
		if (string.IsNullOrEmpty(command)) {
			return new EventResult { primaryCommand = ResultCommand.INVALID };
		}
		return CommandToStruct(command.Split(cGlobalVariables.main.CommandSeparators));
	}

	private static EventResult CommandToStruct(string[] command) {
		float f;
		int i;
		// Missing tokens read as "0", so an omitted count becomes 0, and a bare target word
		// recurses into a "0" command that parses as INVALID.
		string c1 = command.Length > 0 ? command[0] : "0";
		string c2 = command.Length > 1 ? command[1] : "0";
		string c3 = command.Length > 2 ? command[2] : "0";
		string c4 = command.Length > 3 ? command[3] : "0";
		EventResult result = new EventResult();
		result.primaryCommand = ParseCommand(c1, command.Length);
		switch (result.primaryCommand) {
			case ResultCommand.NEWEVENT:
				result.stringValue = c1;
				break;
			case ResultCommand.NEWPATH:
				break;
			case ResultCommand.PURSUERGAIN:
			case ResultCommand.REMOVEVALUE:
				if (!float.TryParse(c2, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					result.floatValue = f;
				}
				break;
			case ResultCommand.ADDCHARACTER:
			case ResultCommand.REMOVECHARACTER:
			case ResultCommand.MERCHANT:
				result.stringValue = c2;
				break;
			case ResultCommand.LOCKSPEED:
				if ((!int.TryParse(c2, out i)) || i < 1 || i > 5) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					result.intValue = i;
				}
				break;
			case ResultCommand.SHOWPATH:
			case ResultCommand.ADDSHORTCUT:
				if (!int.TryParse(c2, out i)) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					result.intValue = i;
				}
				break;
			case ResultCommand.GAMESTATE:
				if (string.IsNullOrEmpty(c2) || !(c2.Equals("running") || c2.Equals("menu") || c2.Equals("story") || c2.Equals("tutorial"))) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					result.stringValue = c2;
				}
				break;
			case ResultCommand.EACH:
			case ResultCommand.ANY:
			case ResultCommand.GROUP:
			case ResultCommand.REQUIRED:
			case ResultCommand.SPECIFIC:
			case ResultCommand.ACTIVE:
				ResultCommand savedCommand = result.primaryCommand;
				// Target words consume the first token and recurse on the next three, so a fifth
				// token is dropped. Tokens each, additem, an item id and 2 give primary ADDITEM,
				// secondary EACH, stringValue the item and intValue 2.
				string[] recurse = new string[] {c2, c3, c4};
				result = CommandToStruct(recurse);
				result.secondaryCommand = savedCommand;
				result.eventTarget = c1;
				// A target word containing follower or inactive also narrows the character list in
				// ApplyCommand.
				result.eventTargetFollower = c1.Contains("follower");
				result.eventTargetInactive = c1.Contains("inactive");
				break;
			case ResultCommand.ADDITEM:
			case ResultCommand.REMOVEITEM:
			case ResultCommand.ADDPROPERTY:
			case ResultCommand.REMOVEPROPERTY:
				// The count is the third token; a missing one reads as 0 and is later treated as
				// one.
				if (!int.TryParse(c3, out i)) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					result.stringValue = c2;
					result.intValue = i;
				}
				break;
			case ResultCommand.CHANGERESOURCE:
			case ResultCommand.CHANGERATE:
				if (!float.TryParse(c2, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
					Debug.Log("Invalid value.");
					result.primaryCommand = ResultCommand.INVALID;
				}
				else {
					// Here the first token is the resource name, kept in stringValue for the % and
					// min/max checks, and its type index goes in intValue.
					result.stringValue = c1;
					result.floatValue = f;
					result.intValue = (int)cResource.GetTypeFromName(c1);
				}
				break;
			default:
				// Reached by INVALID from ParseCommand, including a target word followed by
				// nothing valid.
				Debug.Log("Command does not exist.");
				result.primaryCommand = ResultCommand.INVALID;
				break;
		}
		return result;
	}
}

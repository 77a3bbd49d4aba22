/*
 * Formats value with a fixed number of decimals by scaling and rounding, then joining integer part
 * and zero-padded remainder: 3.14159 at 2 gives "3.14".
 */
using UnityEngine;

public class cFloatToString
{
	public static string RoundTo(float value, int decimals) {
		string output = Mathf.Round(value).ToString();
		if(decimals > 0) {
			float mul = Mathf.Pow(10, decimals);
			value = Mathf.Round(value * mul);
			output = (value < 0 ? "-" : "") + Mathf.Floor(Mathf.Abs(value) / mul).ToString();
			output += ".";
			output += (Mathf.Abs(value) % mul).ToString().PadLeft(decimals, '0');
		}
		return output;
	}
}

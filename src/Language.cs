/*
 * Loads a key=value text resource from Resources/Lang on first use and serves its entries through
 * static lookups and key counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Language {

	private static Language instance;
	public Dictionary<string, string> texts;
	private string ISOID;

	private Language(){
		instance = this;

		texts = new Dictionary<string, string> ();

		ISOID = Application.systemLanguage.ToString ();

        ISOID = "Spanish";
        ISOID += "_OLD";
        Debug.Log("ISOID: " + ISOID);

        TextAsset textAsset = Resources.Load ("Lang/" + ISOID) as TextAsset;

		if (!(bool)textAsset) { 
			Debug.LogError ("NO Languages File for " + ISOID + ", loading Default English");
			textAsset = Resources.Load ("Lang/English") as TextAsset;
			if (!(bool)textAsset) { 
				Debug.LogError ("All is lost!");
			}
		}

		// Splitting on '\r' leaves a leading '\n' on later CRLF lines, and keys are trimmed later,
		// so 'A=hi\r\nthere\r\nB=x' yields A -> 'hi\nthere' and B -> 'x'.
		string[] array = textAsset.text.Split ('\r');
		int loopIndex = 0;
		string line = string.Empty;
		while (array.Length > loopIndex) {

			string lineText = array [loopIndex];

			// Lines containing -SKIP- are dropped, and empty or one-character lines add a newline
			// to the entry being built.
			if (lineText.Contains ("-SKIP-")) {
				loopIndex++;
			} else if (string.IsNullOrEmpty (lineText) || lineText.Length < 2) {
				line += "\n";
				loopIndex++;
			} else {
				// A new entry starts only when both the gathered text and this line contain '='; a
				// line without '=' continues the previous value.
				if (line.Contains ("=") && lineText.Contains ("=")) {
					AddLine (line);	
					line = string.Empty;
				}
				line += lineText;
				loopIndex++;
			}

		}

		// Flushes the last gathered entry, which the loop never adds itself.
		AddLine (line);
	}

	void AddLine(string line){
		if (!string.IsNullOrEmpty (line)) {
			// Splitting at the first '=' only keeps any later '=' inside the value; a duplicate
			// key logs an error and the first value stays.
			string[] array = line.Split (new char[] { '=' }, 2);
			if (array.Length > 1) {
				string key = array [0].Trim ();

				string val = array [1];

				if (texts.ContainsKey (key)) {
					Debug.LogError ("KEY DUPLICADA en el archivo de lenguaje" + key);
				} else {
					val = val.Replace ("[NEWLINE]", "\n");
					texts.Add (key, val);
				}
			}
		}
	}

	static Language Get(){
		if (instance == null) {
			instance = new Language ();
		}
		return instance;
	}

	public static int AmountKeysWithString(string keyPrm)
	{
		int result = 0;

		foreach (string key in Get().texts.Keys)
		{
			if (key.Contains(keyPrm))
			{
				result++;
			}
		}

		return result;
	}

	public static int AmountKeysStartingAndEndingWith(string startsWith, string endsWith)
	{
		int result = 0;

		foreach (string key in Get().texts.Keys)
		{
			if (key.StartsWith(startsWith) && key.EndsWith(endsWith))
			{
				result++;
			}
		}
		return result;
	}
	public static string GetLang(string key){
		
		if (Get ().texts.ContainsKey (key)) {
			return (Get ().texts [key]);
		} else {
			Debug.LogError ("Missing Lang Key '"+key + "'");
			// A missing key returns a visible placeholder instead of throwing.
			return "MissingKey: "+ key ;
		}

	}

}

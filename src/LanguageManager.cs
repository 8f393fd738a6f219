/*
 * Loads one screen's translated strings from a JSON text resource into TextStrings. The file is
 * chosen by a suffix for the selected language, with English as the fallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LanguageManager{
	public Dictionary<string,string> TextStrings;
	private LanguageType LanguageSelected;


	public void ReadJsonFileWithStrings(string filename,LanguageType _mylanguage){
		LanguageSelected = _mylanguage;
		TextStrings = loadTextFileJSON(filename);
	}

	/// <summary>
	/// Uses whatever language is already selected, through the other overload or SetNewLanguage.
	/// </summary>
	public void ReadJsonFileWithStrings(string filename){
		TextStrings = loadTextFileJSON(filename);
	}

	/// <summary>
	/// Maps the language to a file suffix; _NONE and any unlisted value fall back to _EN.
	/// </summary>
	public string ReturnLanguageExtension(){
		string extension = string.Empty;
		switch (LanguageSelected){
		case LanguageType._ENGLISH:
			extension = "_EN";
			break;
		case LanguageType._SPANISH:
			extension = "_ES";
			break;
		case LanguageType._ITALIAN:
			extension = "_IT";
			break;
		case LanguageType._DEUTSCH:
			extension = "_DE";
			break;
		case LanguageType._FRENCH:
			extension = "_FR";
			break;
		case LanguageType._CATALAN:
			extension = "_CAT";
			break;
		default:
			extension = "_EN";
			break;
		
		}
		return extension;
	}

	/// <summary>
	/// Tries "name_XX" first, then "name_EN". If both are missing the error is logged and the
	/// dictionary comes back empty.
	/// </summary>
	private Dictionary<string, string> loadTextFileJSON(string filename){
		Dictionary <string,string> dictionary_data = new Dictionary <string,string>();
		
		string rutafichero = string.Empty;
		
		// Example: filename Menu with Spanish selected loads GameTextAssets/Text/Menu_ES.
		rutafichero = filename + ReturnLanguageExtension();
		
		TextAsset Filetexts = Resources.Load("GameTextAssets/Text/"+rutafichero, typeof(TextAsset)) as TextAsset;
		if (Filetexts == null){
			rutafichero = filename + "_EN";
			Filetexts = Resources.Load("GameTextAssets/Text/"+rutafichero, typeof(TextAsset)) as TextAsset;
			if(Filetexts == null){
				Debug.LogError("Could not find file in Resources TextFiles/: "+ rutafichero);
				return dictionary_data;
			}
		}
		string jsonString = Filetexts.text;
		
		
		// Expects a TranslatedStrings object whose entries are objects holding their text under
		// StringToRead; each entry's key becomes the dictionary key.
		Hashtable hash = (Hashtable)MiniJSON.jsonDecode(jsonString);
		Hashtable strings_hash = (Hashtable)hash["TranslatedStrings"];
		
		foreach(DictionaryEntry item in strings_hash)
		{
			var entry = (Hashtable)item.Value;
			
			string _textToRead = (string)entry["StringToRead"];
			dictionary_data.Add(item.Key.ToString(),_textToRead);
		}
		
		// The text has already been copied out, so the loaded asset can be released.
		Resources.UnloadUnusedAssets();		
		return dictionary_data;
	}

	public void ClearAllStrings(){
		
		// TextStrings stays null until a file has been read.
		if (TextStrings != null){
			TextStrings.Clear();
		}
	}

	public void SetNewLanguage(LanguageType _newlanguage){
		LanguageSelected = _newlanguage;
	}

	public LanguageType GetLanguage(){
		return LanguageSelected;
	}

}

using UnityEngine;

/// <summary>
/// Plain data: the array needs an entry for every language index read.
/// </summary>
public class TranslatableString : MonoBehaviour {
    // one string per language, indexed by LanguageManager.language
    public string[] _languageStrings;
}

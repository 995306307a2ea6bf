/// <summary>
/// One translation of a label's text, picked by TextTranslator.
/// </summary>
[System.Serializable]
public class Language {
	public GameLanguage language;
	public string text;
}

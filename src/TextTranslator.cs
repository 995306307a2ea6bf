/*
 * On Awake, sets the UILabel's text to the languages entry for the chosen language; the last match
 * wins, and with no match or no label nothing changes.
 */
using UnityEngine;

public enum GameLanguage { English, French, Spanish, Italian, German, Japanaise, ChineseTraditional, ChineseSimplified, Korean };

public class TextTranslator : MonoBehaviour {
	public GameLanguage language = GameLanguage.French;
	public Language[] languages;
	
	private void Awake() {
		Translate();
	}
	
	private void Translate() {
		// INITIALIZE VARIABLES //
		UILabel label = GetComponent<UILabel>();
		if(!label) {
			return;
		}
		
		// CHANGE TEXT //
		for(int i=0; i<languages.Length; i++) {
			Language lang = languages[i];
			if(lang.language == language) {
				label.text = lang.text;
			}
		}
	}
}

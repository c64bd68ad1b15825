/*
 * A lazily created singleton that wraps the first I2 localization source, captured once on first
 * access. Lookups join category and id into a "category/id" term key.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class TranslationsManager {

	private static TranslationsManager instance;
	private LanguageSource localizationSource;
	
	private TranslationsManager() {
		this.localizationSource = I2.Loc.LocalizationManager.Sources[0];
	}

	public static TranslationsManager Instance {
		get {
			if (instance == null) {
				instance = new TranslationsManager();
			}
			return instance;
		}
	}

	public string GetTranslationWithFullId(string id) {
		// The term is looked up twice, once for the log and once for the return value.
		Debug.Log(id + "->" + localizationSource.GetTermTranslation(id));
		return localizationSource.GetTermTranslation(id);
	}

	public string GetTranslationWithCategoryAndId(string category, string id) {
		return GetTranslationWithFullId(category + "/" + id);
	}

	public void RemoveLanguage(string languageName) {
		localizationSource.RemoveLanguage(languageName);
	}

	public List<string> Languages {
		get {
			return localizationSource.GetLanguages();
		}
	}
}

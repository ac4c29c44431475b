// Stand-in for I2 Localization (I2.Loc): a Localize component that shows a term's translation on
// its Text, the LocalizationManager that looks terms up, and the LanguageSource that holds them.
// The global source is the one the host registers at the resource path "I2Languages" (where I2
// loads it from); a term it does not hold, or any term with no source, answers false and Localize
// shows the term itself.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		// Sets the Text on this object to the term's translation, else to the term. The secondary
		// term (a font or other asset in I2) has nothing to set here.
		public void SetTerm(string primary, string secondary = null)
		{
			Text text = GetComponent<Text>();
			if (text == null)
				return;
			string translation;
			text.text = LocalizationManager.TryGetTermTranslation(primary, out translation) ? translation : primary;
		}
	}

	public static class LocalizationManager
	{
		private static string currentLanguageCode = "en";

		public static string CurrentLanguageCode
		{
			get { return currentLanguageCode; }
			set { currentLanguageCode = value; }
		}

		// False when the term has no translation in the current language (always, with no source).
		public static bool TryGetTermTranslation(string term, out string translation)
		{
			translation = null;
			GameObject global = Resources.Load<GameObject>("I2Languages");
			LanguageSource source = global == null ? null : global.GetComponent<LanguageSource>();
			if (source == null)
				return false;
			TermData data = source.mTerms.Find(t => t.Term == term);
			int index = source.mLanguages.FindIndex(l => l.Code == currentLanguageCode);
			if (data == null || index < 0 || index >= data.Languages.Length || string.IsNullOrEmpty(data.Languages[index]))
				return false;
			translation = data.Languages[index];
			return true;
		}
	}

	// A language source: its languages and its terms, each with one translation per language.
	public class LanguageSource : MonoBehaviour
	{
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();
	}

	public class LanguageData
	{
		public string Name;
		public string Code;
	}

	public class TermData
	{
		public string Term;
		public string[] Languages = new string[0];
	}
}

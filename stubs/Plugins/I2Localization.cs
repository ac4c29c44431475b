// Stand-in for I2 Localization (I2.Loc): a Localize component that shows a term's translation on
// its Text, and the LocalizationManager that looks terms up. This project has no language source,
// so no term has a translation: lookups answer false and Localize shows the term itself.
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
			return false;
		}
	}
}

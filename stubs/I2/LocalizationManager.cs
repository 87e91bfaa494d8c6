// Stand-in for I2 Localization's manager: the terms of Resources/Localization/Terms (tab-separated,
// one column per language), the current language and the {[NAME]} parameters of registered sources.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> mLanguages;
        static Dictionary<string, string[]> mTerms;
        static int mLanguage;

        internal static List<RegisterGlobalParameters> mParamSources = new List<RegisterGlobalParameters>();

        static void Load()
        {
            if (mTerms != null)
                return;
            // Terms come from one tab-separated text resource whose first row names the languages,
            // while I2 itself reads its LanguageSource assets.
            string[] lines = Resources.Load<TextAsset>("Localization/Terms").text.Replace("\r", "").Split('\n');
            mLanguages = lines[0].Split('\t').Skip(1).ToList();
            mTerms = lines.Skip(1).Where(l => l != "").Select(l => l.Split('\t')).ToDictionary(c => c[0]);
        }

        public static string CurrentLanguage
        {
            get { Load(); return mLanguages[mLanguage]; }
            set
            {
                Load();
                mLanguage = mLanguages.IndexOf(value);
                foreach (Localize localize in Object.FindObjectsOfType<Localize>())
                    localize.OnLocalize();
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(mLanguages);
        }

        // A term with no text in the current language comes back as itself.
        public static string GetTermTranslation(string term)
        {
            Load();
            string text = term;
            if (mTerms.TryGetValue(term, out string[] cells) && cells.Length > mLanguage + 1 && cells[mLanguage + 1] != "")
                text = cells[mLanguage + 1];
            return Regex.Replace(text, @"\{\[(.*?)\]\}", m => mParamSources.Select(p => p.GetParameterValue(m.Groups[1].Value))
                                                                          .FirstOrDefault(v => v != null) ?? m.Value);
        }
    }

    // A source of {[NAME]} parameters while it is enabled.
    public class RegisterGlobalParameters : MonoBehaviour
    {
        protected void OnEnable()
        {
            LocalizationManager.mParamSources.Add(this);
        }

        protected void OnDisable()
        {
            LocalizationManager.mParamSources.Remove(this);
        }

        public virtual string GetParameterValue(string ParamName)
        {
            return null;
        }
    }
}

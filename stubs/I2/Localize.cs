// Stand-in for I2 Localization's Localize component, LocalizedString and TermsPopup attribute.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        // The text being localized, which the callback may change before it is shown.
        public static string MainTranslation;

        public string mTerm;
        public UnityEvent mOnLocalize = new UnityEvent();

        void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize()
        {
            MainTranslation = LocalizationManager.GetTermTranslation(mTerm);
            mOnLocalize.Invoke();
            // Only a TMP_Text on this object is written here, whereas I2's Localize can also
            // target UI Text and other components.
            GetComponent<TMP_Text>().text = MainTranslation;
        }
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public override string ToString()
        {
            return LocalizationManager.GetTermTranslation(mTerm);
        }
    }

    public class TermsPopupAttribute : PropertyAttribute { }
}

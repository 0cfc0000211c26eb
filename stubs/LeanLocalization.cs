// Stand-in for Lean Localization (Lean.Localization): English only, phrases read from the English phrase table in Resources.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Localization
{
    /// <summary>Marks a string field as holding a phrase name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LeanPhraseNameAttribute : Attribute { }

    /// <summary>One phrase in the current language: its text, or an object such as a font.</summary>
    public class LeanTranslation
    {
        public string Text;
        public UnityEngine.Object Object;
    }

    public static class LeanLocalization
    {
        public static string CurrentLanguage = "English";
        private static Dictionary<string, LeanTranslation> _phrases;

        /// <summary>The phrase's translation, or null where the phrase is missing.</summary>
        public static LeanTranslation GetTranslation(string phraseName)
        {
            if (_phrases == null) Load();
            LeanTranslation t;
            return phraseName != null && _phrases.TryGetValue(phraseName, out t) ? t : null;
        }

        /// <summary>The phrase's text, or null where the phrase is missing.</summary>
        public static string GetTranslationText(string phraseName)
        {
            return GetTranslation(phraseName)?.Text;
        }

        /// <summary>Reads Resources/English once: one "KEY = text" a line; blank lines and # comments skipped; a literal \n is a new line.</summary>
        private static void Load()
        {
            _phrases = new Dictionary<string, LeanTranslation>();
            var table = Resources.Load<TextAsset>(CurrentLanguage);
            if (table == null) return;
            foreach (var raw in table.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf(" = ", StringComparison.Ordinal);
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#") || eq < 0) continue;
                _phrases[line.Substring(0, eq).Trim()] = new LeanTranslation { Text = line.Substring(eq + 3).Replace("\\n", "\n") };
            }
        }
    }

    /// <summary>Base of components that follow a phrase: UpdateTranslation runs each time it is enabled.</summary>
    public abstract class LeanLocalizedBehaviour : MonoBehaviour
    {
        [LeanPhraseName] public string PhraseName;

        public abstract void UpdateTranslation(LeanTranslation translation);

        protected virtual void OnEnable()
        {
            UpdateTranslation(LeanLocalization.GetTranslation(PhraseName));
        }
    }
}

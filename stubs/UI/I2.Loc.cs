// Stand-in for I2 Localization (I2.Loc): terms are looked up in an in-memory table and the text appears at
// once. The table is filled from the project's own data: a text file "I2Languages" in a Resources folder
// (Assets/**/Resources/I2Languages.csv), laid out as I2's CSV export: a header row "Key,Type,Desc,<language>,..."
// and one row per term. Without that file no term has a translation.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        // term -> language name -> translation
        private static Dictionary<string, Dictionary<string, string>> terms;
        private static string currentLanguage;

        // Enabled Localize components, re-applied when the language changes.
        internal static readonly List<Localize> activeLocalizers = new List<Localize>();

        /// <summary>The language name ("English", "Simplified Chinese"...); setting it re-localizes every enabled Localize.</summary>
        public static string CurrentLanguage
        {
            get { LoadTerms(); return currentLanguage; }
            set
            {
                LoadTerms();
                if (currentLanguage == value)
                {
                    return;
                }
                currentLanguage = value;
                foreach (Localize localize in activeLocalizers.ToArray())
                {
                    localize.OnLocalize();
                }
            }
        }

        /// <summary>The translation of a term in the current (or the given) language; null when there is none.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            LoadTerms();
            string language = overrideLanguage ?? currentLanguage;
            if (string.IsNullOrEmpty(Term) || language == null)
            {
                return null;
            }
            if (!terms.TryGetValue(Term, out Dictionary<string, string> byLanguage) || !byLanguage.TryGetValue(language, out string translation) || string.IsNullOrEmpty(translation))
            {
                return null;
            }
            if (applyParameters && localParametersRoot != null)
            {
                LocalizationParamsManager parameters = localParametersRoot.GetComponent<LocalizationParamsManager>();
                if (parameters != null)
                {
                    translation = parameters.ApplyParameters(translation);
                }
            }
            return translation;
        }

        private static void LoadTerms()
        {
            if (terms != null)
            {
                return;
            }
            terms = new Dictionary<string, Dictionary<string, string>>();
            TextAsset data = Resources.Load<TextAsset>("I2Languages");
            if (data == null)
            {
                return;
            }
            List<List<string>> rows = ParseCsv(data.text);
            if (rows.Count == 0)
            {
                return;
            }
            List<string> header = rows[0];
            var languageColumns = new Dictionary<int, string>();
            for (int c = 1; c < header.Count; c++)
            {
                string name = header[c].Trim();
                // "English [en]" names the language "English"
                int bracket = name.IndexOf('[');
                if (bracket > 0)
                {
                    name = name.Substring(0, bracket).Trim();
                }
                if (name.Length > 0 && name != "Type" && name != "Desc")
                {
                    languageColumns[c] = name;
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0]))
                {
                    continue;
                }
                var byLanguage = new Dictionary<string, string>();
                foreach (KeyValuePair<int, string> column in languageColumns)
                {
                    if (column.Key < row.Count)
                    {
                        byLanguage[column.Value] = row[column.Key];
                    }
                }
                terms[row[0]] = byLanguage;
            }
            // Like I2, the first language of the data is the language until the game picks one.
            if (currentLanguage == null && languageColumns.Count > 0)
            {
                int first = int.MaxValue;
                foreach (int c in languageColumns.Keys)
                {
                    first = System.Math.Min(first, c);
                }
                currentLanguage = languageColumns[first];
            }
        }

        // Comma separated values; a field in double quotes may hold commas, line breaks and doubled quotes.
        private static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                {
                    field.Append(ch);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    /// <summary>
    /// Writes the translation of its term into the Text or TextMeshProUGUI on the same object, when it is
    /// enabled, when the term changes and when the language changes. A term without a translation leaves
    /// the text as it is.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = "";

        public string Term
        {
            get { return mTerm; }
            set
            {
                mTerm = value ?? "";
                OnLocalize();
            }
        }

        private void OnEnable()
        {
            LocalizationManager.activeLocalizers.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.activeLocalizers.Remove(this);
        }

        internal void OnLocalize()
        {
            if (!enabled || !gameObject.activeInHierarchy || mTerm.Length == 0)
            {
                return;
            }
            string translation = LocalizationManager.GetTranslation(mTerm, true, 0, true, true, gameObject);
            if (translation == null)
            {
                return;
            }
            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.text = translation;
                return;
            }
            TextMeshProUGUI textPro = GetComponent<TextMeshProUGUI>();
            if (textPro != null)
            {
                textPro.text = translation;
            }
        }
    }

    /// <summary>Values for the {[NAME]} parameters in the translation of the Localize on the same object.</summary>
    public class LocalizationParamsManager : MonoBehaviour
    {
        [SerializeField] private Dictionary<string, string> parameters = new Dictionary<string, string>();

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            parameters[ParamName] = ParamValue;
            if (localize)
            {
                Localize target = GetComponent<Localize>();
                if (target != null)
                {
                    target.OnLocalize();
                }
            }
        }

        internal string ApplyParameters(string text)
        {
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                text = text.Replace("{[" + parameter.Key + "]}", parameter.Value);
            }
            return text;
        }
    }
}

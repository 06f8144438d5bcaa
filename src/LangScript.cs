/*
 * Loads localized strings for one language from an XML resource into a static table, which
 * getString reads by name. Until setLanguage succeeds, every lookup returns an empty string.
 */
using UnityEngine;
using System.Xml;
using System.Collections;

public class LangScript {

    /// <summary>
    /// Changes only when the requested language is found in the file.
    /// </summary>
    private static string currentLanguage = AppConfigurationScript.DefaultLanguage;
    private static Hashtable Strings;

    public static void setLanguage(string language)
    {
        TextAsset languagesAsset = (TextAsset)Resources.Load("Languages/languages_texts", typeof(TextAsset));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(languagesAsset.text);

        // Each call rebuilds the table from scratch, so strings from the previous language do not
        // remain.
        Strings = new Hashtable();

        // Selects the first child element of the root whose tag equals the language name.
        XmlElement el = doc.DocumentElement[language];

        if (el != null)
        {
            IEnumerator ie = el.GetEnumerator();
            while ( ie.MoveNext() )
            {
                XmlElement ell = (XmlElement)ie.Current;
                // Every child must be an element, or the cast throws InvalidCastException. A
                // repeated name attribute makes Hashtable.Add throw ArgumentException.
                Strings.Add( ell.GetAttribute("name"), ell.InnerText );
            }

            currentLanguage = language;
        }
        else
        {
            Debug.Log("The specified language does not exist: " + language + ", switch to default language");
            // Loads the file again, this time for the default language.
            setLanguage(AppConfigurationScript.DefaultLanguage);
        }
    }

    public static string getLanguage()
    {
        return currentLanguage;
    }

    public static string getString(string name)
    {
        if (Strings == null) {
            return string.Empty;
        }

        if (!Strings.ContainsKey(name))
        {
            Debug.LogWarning( "The specified string does not exist: " + name );
            // A missing key returns an empty string and logs a warning instead of throwing.
            return string.Empty;
        }

        return (string) Strings[name];
    }
}

using System.Globalization;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public class GeneralUtilsScript
{
    /// <summary>
    /// The setters give the node's parsed value, or the default when the node is missing or
    /// unreadable.
    /// </summary>
    public static void setBoolValue(XmlNode node, out bool field, bool defaultValue)
    {
        if (node == null || !bool.TryParse(node.InnerText, out field))
        {
            field = defaultValue;
        }
    }

    public static void setIntlValue(XmlNode node, out int field, int defaultValue)
    {
        if (node == null || !int.TryParse(node.InnerText, out field))
        {
            field = defaultValue;
        }
    }

    /// <summary>
    /// Read in the current culture, the one PlayerDataVO.ConvertToXMLStr writes floats in.
    /// </summary>
    public static void setFloatValue(XmlNode node, out float field, float defaultValue)
    {
        if (node == null || !float.TryParse(node.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out field))
        {
            field = defaultValue;
        }
    }

    /// <summary>
    /// One character a flag: '1' for true, '0' for false.
    /// </summary>
    public static string boolArrayIntoString(bool[] array)
    {
        StringBuilder result = new StringBuilder(array.Length);
        for (int i = 0; i < array.Length; i++)
        {
            result.Append(array[i] ? '1' : '0');
        }
        return result.ToString();
    }

    public static bool[] stringIntoBoolArray(string str)
    {
        bool[] result = new bool[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            result[i] = str[i] == '1';
        }
        return result;
    }

    /// <summary>
    /// Sets the Text of the active object of that name; with none, warns and goes on.
    /// </summary>
    public static void ReplaceLocalizedText(string objectName, string text)
    {
        GameObject textObject = GameObject.Find(objectName);
        Text textComponent = textObject != null ? textObject.GetComponent<Text>() : null;
        if (textComponent == null)
        {
            Debug.LogWarning("No text object named " + objectName + " to localize");
            return;
        }
        textComponent.text = text;
    }
}

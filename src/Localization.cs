/*
 * Resolves the active language, which is a saved PlayerPrefs choice or else the system language.
 * It uses that language to look up translated text in the JSON tables of LocalString.localStrings,
 * to pick voice and image folders and to load a font from Resources. One lazily created instance
 * is shared through Instance, and ShowXml only dumps a spreadsheet to the log.
 */
using System.Collections.Generic;
using lua;
using Excel;
using System;
using System.Data;
using System.IO;
using LitJson;
using UnityEngine;
using System.Linq;

//主要是做多语言文字的转换
public class Localization
{
    /// <summary>
    /// Languages that have their own image folder; GetImageFolder checks against this list.
    /// </summary>
    private List<string> language;
    //翻译字对照表
    static Dictionary<string, int> pe;

    static Localization m_instance;

    public Localization()
    {
        language = new List<string>
        {
            Language.English,
            Language.ChineseSimplified,
            Language.ChineseTraditional,
            Language.Korean,
            Language.Arabic,
            Language.French,
            Language.German,
            Language.Spanish,
            Language.Russian,
            Language.Italian,
            Language.Japanese
        };
    }

    /// <summary>
    /// Creates the single shared Localization on first access and returns the same one afterwards.
    /// </summary>
    public static Localization Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new Localization();
            }
            return m_instance;

        }
    }

    public void ShowXml()
    {
        // Opens Humanbody.xlsx under StreamingAssets and logs each sheet name followed by each of
        // its cells, with null cells logged as empty strings; nothing happens if the file is
        // absent.
        string url = Application.streamingAssetsPath + "/Humanbody.xlsx";
        if (File.Exists(url))
        {
            FileStream stream = File.Open(url, FileMode.Open, FileAccess.Read);
            IExcelDataReader excelDataReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            do
            {
                Debug.Log(excelDataReader.Name);
                while (excelDataReader.Read())
                {
                    for (int i = 0; i < excelDataReader.FieldCount; i++)
                    {
                        string data = excelDataReader.IsDBNull(i) == true ? "" : excelDataReader.GetString(i);
                        Debug.Log(data);
                    }
                }
            }
            while (excelDataReader.NextResult());
            // The reader is closed before the stream it reads from.
            excelDataReader.Close();
            stream.Close();
        }
    }

    /// <summary>
    /// 获取当前语言对应的字符串
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string LocalizedString(string key)
    {
        string result = string.Empty;
        // Each entry of LocalString.localStrings is a JSON array of row objects and is parsed
        // again on every call. Tables are searched in order, and the first matching row wins.
        for (int i = 0; i < LocalString.localStrings.Length; i++)
        {
            string content = LocalString.localStrings[i];
            JsonData rows = JsonMapper.ToObject(content);
            for (int j = 0; j < rows.Count; j++)
            {
                JsonData row = rows[j];
                string rowKey = string.Empty;
                // A row's key comes from its Key field, or else from its Level field; a row with
                // neither gets an empty key and so matches only an empty lookup key.
                if (row.ContainsKey("Key"))
                {
                    rowKey = row["Key"].ToString();
                }
                else if (row.ContainsKey("Level"))
                {
                    rowKey = row["Level"].ToString();
                }
                // For example, looking up a key whose row has a French field returns that text
                // when GetLanguage() is French. If the row lacks the current language field, the
                // method returns an empty string without searching later rows.
                if (key == rowKey)
                {
                    //需要获得当前所用的语言
                    if (row.ContainsKey(GetLanguage()))
                    {
                        result = row[GetLanguage()].ToString();
                    }
                    return result;
                }
            }
        }
        // When no row in any table matches, the result is an empty string.
        return result;
    }

    /// <summary>
    /// 返回本地语言
    /// </summary>
    /// <returns></returns>
    public string GetLanguage()
    {
        // PlayerPrefs gives an empty string when no custom language was saved, and in that case
        // the system language name is used.
        string language = PlayerPrefs.GetString("CustomLanguage");
        if (language.Length <= 0)
        {
            language = Application.systemLanguage.ToString();
        }
        return language;
    }
    /// <summary>
    /// 设置本地语言
    /// </summary>
    /// <param name="languageName"></param>
    public void SetLanguageName(string languageName)
    {
        // Saving an empty string brings back the system-language fallback in GetLanguage.
        PlayerPrefs.SetString("CustomLanguage", languageName);
    }

    public string GetVoiceFolder()
    {
        string language = GetLanguage();
        if (language.Length <= 0)
        {
            language = Application.systemLanguage.ToString();
        }
        string folder = string.Empty;

        // Only two voice folders exist: both Chinese variants map to Chinese/, and every other
        // language maps to English/.
        if (language == Language.ChineseSimplified || language == Language.ChineseTraditional)
        {
            folder = "Chinese/";
        }
        else
        {
            folder = "English/";
        }
        return folder;
    }
    /// <summary>
    /// 返回图片的目录
    /// </summary>
    /// <returns></returns>
    public string GetImageFolder()
    {
        string language = GetLanguage();
        if (language.Length <= 0)
        {
            language = Application.systemLanguage.ToString();
        }
        string folder = string.Empty;
        // A language in the list uses a folder of its own name, so German gives German/; any
        // other, such as Portuguese, falls back to English/.
        if (this.language.Contains(language))
        {
            folder = language + "/";
        }
        else
        {
            folder = "English/";
        }
        return folder;

    }
    /// <summary>
    /// 获取字体文件
    /// </summary>
    /// <returns></returns>
    public Font GetLangeuageFont()
    {
        string fontName = Language.English;
        // Languages without a dedicated font load Font/English: French, German, Spanish, Italian,
        // ChineseTraditional and any unlisted language. Resources.Load returns null if the named
        // font asset is missing.
        switch (this.GetLanguage())
        {
            case Language.English:
                fontName = "English";
                break;
            case Language.Arabic:
                fontName = "Arabic";
                break;
            case Language.French:
                fontName = "English";
                break;
            case Language.German:
                fontName = "English";
                break;
            case Language.Spanish:
                fontName = "English";
                break;
            case Language.Russian:
                fontName = "Russian";
                break;
            case Language.Italian:
                fontName = "English";
                break;
            case Language.Japanese:
                fontName = "Japanese";
                break;
            case Language.ChineseSimplified:
                fontName = "SimplifiedChinese";
                break;
            case Language.ChineseTraditional:
                fontName = "English";
                break;
            default:
                break;
        }
        return Resources.Load<Font>("Font/" + fontName);
    }
}

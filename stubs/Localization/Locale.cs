// Stand-in for Unity Localization's Locale and LocaleIdentifier (UnityEngine.Localization): a language asset
// named by its culture code.
using System;
using System.Globalization;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier
    {
        [SerializeField] string m_Code;

        public LocaleIdentifier(string code) { m_Code = code; }

        public string Code => m_Code;

        /// <summary>The .NET culture of the code, or null when .NET does not know it.</summary>
        public CultureInfo CultureInfo
        {
            get
            {
                if (string.IsNullOrEmpty(m_Code))
                    return null;
                try { return CultureInfo.GetCultureInfo(m_Code); }
                catch (CultureNotFoundException) { return null; }
            }
        }

        public override string ToString() => m_Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] LocaleIdentifier m_Identifier;
        [SerializeField] string m_LocaleName;

        public LocaleIdentifier Identifier { get => m_Identifier; set => m_Identifier = value; }

        public string LocaleName
        {
            get => string.IsNullOrEmpty(m_LocaleName) ? (Identifier.CultureInfo?.EnglishName ?? Identifier.Code) : m_LocaleName;
            set => m_LocaleName = value;
        }

        public static Locale CreateLocale(string code)
        {
            var locale = CreateInstance<Locale>();
            locale.m_Identifier = new LocaleIdentifier(code);
            locale.name = locale.LocaleName + " (" + code + ")";
            return locale;
        }

        public override string ToString() => name;
    }
}

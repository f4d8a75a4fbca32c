namespace ControlHooks
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// The program's texts: a string table (XML, one &lt;string key="..."&gt; per text) that ships with the
    /// program; GetString formats the given arguments into the text. A key the table lacks comes back as itself.
    /// </summary>
    public class RenderContext
    {
        private Dictionary<string, string> strings = new Dictionary<string, string>();

        /// <summary>Loads the string table; a relative path is taken from the program's folder.</summary>
        public RenderContext(string path)
        {
            // A path starting with a backslash is taken as already absolute, as is any rooted
            // path. Anything else is joined to the program's folder, e.g. "strings.xml" becomes
            // "<program folder>\strings.xml".
            if (!path.StartsWith(@"\") && !Path.IsPathRooted(path))
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + path;
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("string"))
            {
                // If a key repeats in the table, the text of the last element with that key wins.
                this.strings[element.GetAttribute("key")] = element.InnerText;
            }
        }

        public string GetString(string key, params object[] args)
        {
            string text;
            if (!this.strings.TryGetValue(key, out text))
            {
                return key;
            }
            // Without arguments the text comes back unformatted, so braces in it need no escaping.
            if (args == null || args.Length == 0)
            {
                return text;
            }
            // Placeholders such as {0} take args in order. An index past the end of args throws
            // FormatException.
            return string.Format(CultureInfo.CurrentCulture, text, args);
        }
    }
}

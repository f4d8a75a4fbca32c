/*
 * Loads a skin description from an XML file beside the executing assembly and keeps the resulting
 * skin objects, plus caches of textures and font sprites. ChangeSkin calls Load. Load reads header
 * attributes from the element named by the application tag and reloads DefaultSkin from a default
 * element. For each other element whose name maps to a type in TagInterpreter, it creates an
 * object seeded from DefaultSkin and stores it under the lowercased element name. Skin and the
 * indexer look entries up by tag. The texture and font getters create a resource on first request
 * and return the cached one afterwards. The first container constructed becomes MainContainer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.WindowsCE.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using Renderer.Core;
using Renderer.OGL1Engine;


namespace Renderer.Controls
{
	public class UniversalSkinContainer
	{
		private delegate OGLImage Del();

        /// <summary>
        /// Set by the first constructor call only; later containers leave it unchanged.
        /// </summary>
        public static UniversalSkinContainer MainContainer = null;
		public string SkinSubfolder;
		public string SkinAuthor;
		public string SkinVersion;
		public string SkinAuthorMail;
		private string AppPath;
		private string SkinPath;
		private string SkinFolder;
		private string ApplicationTag;
		/// <summary>
		/// Maps lowercase element names, or prefixes of them, to the skin types Load instantiates.
		/// </summary>
		private Dictionary<string, System.Type> TagInterpreter;

		public string SpecialCharacters;

		public ViewArea Screen = null;

        public OGLImage GetTexture(string Path)
        {
            if (Path == null) return null;

            OGLImage Texture = null;
            // Keys are the lowercased path, so paths differing only in case share one entry.
            if (Textures.ContainsKey(Path.ToLower()))
            {
                Textures.TryGetValue(Path.ToLower(), out Texture);
                return Texture;
            }

            if (Texture == null)
            {
                FileStream fs = null;
                // Failures are swallowed, but the entry is still cached and never retried: null if
                // the file could not be opened, the new OGLImage if loading it failed.
                try
                {
                    fs = new FileStream(Path, FileMode.Open);
                    Texture = new OGLImage();
                    Texture.LoadFromStream(fs);
                    fs.Close();
                }
                catch (Exception)
                {
                    if (fs != null) fs.Close();
                }
                Textures[Path.ToLower()] = Texture;
            }
            return Texture;
        }
        public UniversalSkin DefaultSkin = new UniversalSkin();
        public string CurrentSkinName = "";


        /// <summary>
        /// Skin objects keyed by lowercase element name; Load clears it before reading a file.
        /// </summary>
        private Dictionary<string, object> Skins = new Dictionary<string, object>();
        private Dictionary<string, OGLImage> Textures = new Dictionary<string, OGLImage>();
        /// <summary>
        /// Searched linearly with isFontEquals rather than by key lookup, so fonts equal in size,
        /// style and case-insensitive name share one sprite.
        /// </summary>
        private Dictionary<Font, OGLFont> Fonts = new Dictionary<Font, OGLFont>();
        private Dictionary<Font, OGLFont> NumFonts = new Dictionary<Font, OGLFont>();

		/// <summary>
		/// Fields are assigned before ChangeSkin because Load reads SkinFolder, ApplicationTag and
		/// TagInterpreter.
		/// </summary>
		public UniversalSkinContainer(string SkinsSubFolder, string InitialSkinName, string ApplicationTag, Dictionary<string, System.Type> TagInterpreter, string SpecialCharacters)
		{
            this.SkinFolder = SkinsSubFolder;
            this.TagInterpreter = TagInterpreter;
            this.ApplicationTag = ApplicationTag.ToLower();
            this.SpecialCharacters = SpecialCharacters;

			this.ChangeSkin(InitialSkinName);

			if (MainContainer == null)
				MainContainer = this;
		}


        protected void Load(string SkinName)
        {
            string CurName;
            Type T = null;
            // The file read is AppPath\SkinFolder\SkinName.xml; a missing file throws out of Load
            // and so out of ChangeSkin.
            AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            SkinPath = AppPath + @"\" + SkinFolder + @"\";

            FileStream fs = new FileStream(SkinPath + SkinName + ".xml", FileMode.Open);
            // The whole file is read into memory and the stream closed before parsing starts.
            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, Convert.ToInt32(fs.Length));
            fs.Close();

            XmlTextReader Reader = new XmlTextReader(new MemoryStream(buffer));
            // With no resolver, external resources the XML refers to are not fetched.
            Reader.XmlResolver = null;

            // Defaults to the skin name and is replaced by a folder attribute; each skin gets
            // SkinPath + SkinSubfolder as its base path.
            SkinSubfolder = SkinName;
            // Earlier skins are dropped, while DefaultSkin is kept and only reloaded if the file
            // has a default element.
            Skins.Clear();
            DefaultSkin.Container = this;
            try
            {
                while (Reader.Read())
                {
                    if (Reader.NodeType == XmlNodeType.Element)
                    {
                        // Header values come only from the element whose name equals the
                        // application tag, ignoring case; attributes other than folder, author,
                        // version and mail are skipped.
                        if (Reader.Name.ToLower() == ApplicationTag)
                        {
                            while (Reader.MoveToNextAttribute())
                            {
                                if (Reader.Name.ToLower().CompareTo("folder") == 0)
                                {
                                    try
                                    {
                                        SkinSubfolder = Reader.Value.ToString();
                                    }
                                    catch
                                    {
                                    }

                                }
                                else
                                    if (Reader.Name.ToLower().CompareTo("author") == 0)
                                    {
                                        try
                                        {
                                            SkinAuthor = Reader.Value.ToString();
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                        if (Reader.Name.ToLower().CompareTo("version") == 0)
                                        {
                                            try
                                            {
                                                SkinVersion = Reader.Value.ToString();
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        else
                                            if (Reader.Name.ToLower().CompareTo("mail") == 0)
                                            {
                                                try
                                                {
                                                    SkinAuthorMail = Reader.Value.ToString();
                                                }
                                                catch
                                                {
                                                }
                                            }
                            }
                        }
                        try
                        {
                            if (Reader.Name.ToLower() == "default")
                                this.DefaultSkin.LoadFromXML(Reader, SkinPath + SkinSubfolder + @"\");
                            else
                            {
                                // An exact name wins; otherwise the last key in the loop that the
                                // name starts with is used, e.g. element button2 matches key
                                // button.
                                TagInterpreter.TryGetValue(Reader.Name.ToLower(), out T);
                                if (T == null)
                                {
                                    string s = Reader.Name.ToLower();
                                    foreach (string SubTag in TagInterpreter.Keys)
                                    {
                                        if (s.StartsWith(SubTag))
                                            T = TagInterpreter[SubTag];
                                    }
                                }
                                if (T != null)
                                {
                                    // The type must implement IXMLLoadedSkin and derive from
                                    // UniversalSkin, since it is cast to both. Each new skin
                                    // starts as a copy of DefaultSkin as loaded so far, so a
                                    // default element must come before the skins that depend on
                                    // it.
                                    IXMLLoadedSkin NewSkin = (IXMLLoadedSkin)Activator.CreateInstance(T);
                                    this.DefaultSkin.CopyTo((UniversalSkin)NewSkin);
                                    NewSkin.Container = this;
                                    CurName = Reader.Name.ToLower();
                                    NewSkin.LoadFromXML(Reader, SkinPath + SkinSubfolder + @"\");
                                    // Add throws on a repeated element name; the catch below drops
                                    // that element, so the first one stays.
                                    Skins.Add(CurName, NewSkin);
                                }
                            }
                        }
                        catch
                        {
                            // Error loading skin
                        }
                    }
                }
            }
            finally
            {
                Reader.Close();
            }
        }

        public void ChangeSkin(string Name)
        {
            // Case is ignored, so asking for the current skin in other casing does nothing; an
            // empty name is recorded without loading anything.
            if (Name.ToLower() != CurrentSkinName.ToLower())
            {
                CurrentSkinName = Name;
                if (CurrentSkinName != "") this.Load(CurrentSkinName);
            }
        }

        public object Skin(string SkinTag)
        {
            object o = null;
            // Returns null for an unknown tag.
            Skins.TryGetValue(SkinTag.ToLower(), out o);
            return o;
        }

        public object this[string SkinTag]
        {
            get
            {
                return Skin(SkinTag);
            }
        }

        /// <summary>
        /// Returns the names of the .xml files without their extension, sorted; any error, such as
        /// a missing folder, yields an empty list.
        /// </summary>
        public static List<string> GetAvailableSkins(string SkinsFolder)
        {
            string[] Files = null;
            List<string> l = new List<string>();
            try
            {
                string p = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (!p.EndsWith(@"\")) p = p + @"\";
                p = p + SkinsFolder;

                Files = Directory.GetFiles(p, "*.xml");
                for (int i = 0; i < Files.Length; i++)
                {
                    l.Add(Path.GetFileNameWithoutExtension(Files[i]));
                }

            }
            catch
            {

            }
            l.Sort();
            return l;
        }

        /// <summary>
        /// Fonts count as equal for caching when size, style and name ignoring case all match.
        /// </summary>
        protected bool isFontEquals(Font f1, Font f2)
        {
            if (f1.Size != f2.Size)
                return false;

            if (f1.Style != f2.Style)
                return false;

            if (f1.Name.ToLower() != f2.Name.ToLower())
                return false;

            return true;
        }

        public OGLFont GetFontSprite(Font font)
        {
            OGLFont oFont = null;
            foreach (Font f in Fonts.Keys)
            {
                if (isFontEquals(f, font))
                    return Fonts[f];
            }
            // On a miss, the sprite covers the default characters plus SpecialCharacters and is
            // cached under the font passed in.
            oFont = new OGLFont(font, OGLFont.DefaultCharacters + SpecialCharacters);
            Fonts.Add(font, oFont);
            return oFont;
        }


        public OGLFont GetNumericFontSprite(Font font)
        {
            OGLFont oFont = null;
            foreach (Font f in NumFonts.Keys)
            {
                if (isFontEquals(f, font))
                    return NumFonts[f];
            }
            // Kept in its own cache with only numeric characters, so one font can have both a full
            // and a numeric sprite.
            oFont = new OGLFont(font, OGLFont.NumericCharacters);
            NumFonts.Add(font, oFont);
            return oFont;
        }


        public Color DefaultColor = Color.Black;
	}
}

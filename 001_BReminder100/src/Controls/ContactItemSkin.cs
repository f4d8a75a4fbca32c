/*
 * Describes how a contact list item looks by loading a tree of sub-skins from an XML skin file and
 * fetching textures through the shared Container. ContactItemSkin reads its own attributes, then
 * walks its child elements and sends each known tag to the matching sub-skin. Each sub-skin first
 * receives this skin's state through CopyTo and its Container, then parses its own element.
 * ZodiacSkin is one such sub-skin: it stores one texture path per sign and picks one from a date.
 * Both loaders expect the reader on their element and return with it on the first end tag they
 * meet, or at end of input.
 */
namespace Reminders
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Renderer.Controls;
    using Renderer.Controls.Base;

    public class ContactItemSkin : ItemBaseSkin, IXMLLoadedSkin
    {
        /// <summary>
        /// Text and picture sub-skins, each filled from the child element of the same lowercased
        /// name: picture, name, description, event, birthday, anniversary.
        /// </summary>
        public UniversalSkin PictureSkin;
        public UniversalSkin NameSkin;
        public UniversalSkin DescriptionSkin;
        public UniversalSkin EventSkin;
        public UniversalSkin BirthdaySkin;
        public UniversalSkin AnniversarySkin;
        /// <summary>
        /// Button sub-skins, each loaded from the child element whose lowercased name is the field
        /// name without Skin, for example editspecial or sendsms.
        /// </summary>
        public ButtonBaseSkin EditSpecialSkin;
        public ButtonBaseSkin RemoveSpecialSkin;
        public ButtonBaseSkin AddSpecialSkin;
        public ButtonBaseSkin EditDateSkin;
        public ButtonBaseSkin EditUnlinkedSkin;
        public ButtonBaseSkin RemoveUnlinkedSkin;
        public ButtonBaseSkin EditUserSkin;
        public ButtonBaseSkin EditTaskSkin;
        public ButtonBaseSkin RemoveTaskSkin;
        public ButtonBaseSkin CompleteTaskSkin;
        public ButtonBaseSkin CallSkin;
        public ButtonBaseSkin SendSmsSkin;
        /// <summary>
        /// Loaded from the zodiac child element; GetImage on it picks a sign texture by date.
        /// </summary>
        public ZodiacSkin Zodiac;
        /// <summary>
        /// Image sub-skins loaded from nopicture, taskpicture, importancehigh, importancelow and
        /// reminder elements.
        /// </summary>
        public ImageSchema NoPictureSkin;
        public ImageSchema TaskPictureSkin;
        public ImageSchema ImportanceHighSkin;
        public ImageSchema ImportanceLowSkin;
        public ImageSchema ReminderSkin;
        /// <summary>
        /// Integer from the listmargin attribute; it keeps its previous value, 0 at first, unless
        /// the text parses as an Int32.
        /// </summary>
        public int ListMargin;
        /// <summary>
        /// Integer from the expandedheight attribute, parsed under the same rule as ListMargin.
        /// </summary>
        public int ExpandedHeight;
        /// <summary>
        /// Texture path built from the skin path followed by the listborder value; it is null until
        /// that attribute is read with a non-empty value.
        /// </summary>
        internal string ListBorder;

        /// <summary>
        /// Creates every sub-skin up front, so each field is non-null even when the XML has no
        /// matching child element, and LoadFromXML can load into it directly.
        /// </summary>
        public ContactItemSkin()
        {
            this.PictureSkin = new UniversalSkin();
            this.NameSkin = new UniversalSkin();
            this.DescriptionSkin = new UniversalSkin();
            this.EventSkin = new UniversalSkin();
            this.BirthdaySkin = new UniversalSkin();
            this.AnniversarySkin = new UniversalSkin();
            this.EditSpecialSkin = new ButtonBaseSkin();
            this.RemoveSpecialSkin = new ButtonBaseSkin();
            this.AddSpecialSkin = new ButtonBaseSkin();
            this.EditDateSkin = new ButtonBaseSkin();
            this.EditUnlinkedSkin = new ButtonBaseSkin();
            this.RemoveUnlinkedSkin = new ButtonBaseSkin();
            this.EditUserSkin = new ButtonBaseSkin();
            this.EditTaskSkin = new ButtonBaseSkin();
            this.RemoveTaskSkin = new ButtonBaseSkin();
            this.CompleteTaskSkin = new ButtonBaseSkin();
            this.CallSkin = new ButtonBaseSkin();
            this.SendSmsSkin = new ButtonBaseSkin();
            this.Zodiac = new ZodiacSkin();
            this.NoPictureSkin = new ImageSchema();
            this.TaskPictureSkin = new ImageSchema();
            this.ImportanceHighSkin = new ImageSchema();
            this.ImportanceLowSkin = new ImageSchema();
            this.ReminderSkin = new ImageSchema();
        }

        /// <summary>
        /// Reads listborder, listmargin and expandedheight from this element, then loads each
        /// recognised child element into its sub-skin; every path returns true.
        /// </summary>
        public override bool LoadFromXML(XmlReader reader, string path)
        {
            // Base attributes are read first, and the base return value is ignored.
            base.LoadFromXML(reader, path);
            // Moves back from any attribute the base loader left the reader on. IsEmptyElement is
            // then read on the element itself, and MoveToNextAttribute starts again from the first
            // attribute.
            reader.MoveToElement();
            // Taken before walking the attributes, because IsEmptyElement only means something on
            // the element node; a self-closing element gives false here, so the method stops after
            // the attributes.
            bool hasChildren = !reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                // Attribute names are lowercased before comparing, so ListBorder and LISTBORDER
                // both match; an empty value leaves the field unchanged.
                if ((reader.Name.ToLower().CompareTo("listborder") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    // Joined by plain concatenation: path "skin/" and value "border.png" give
                    // "skin/border.png", so path has to carry its own trailing separator.
                    this.ListBorder = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("listmargin") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    // Text that Convert.ToInt32 rejects, such as "4px" or a number beyond Int32
                    // range, is swallowed, and ListMargin keeps its previous value.
                    try
                    {
                        this.ListMargin = Convert.ToInt32(reader.Value);
                    }
                    catch
                    {
                    }
                }
                else if ((reader.Name.ToLower().CompareTo("expandedheight") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    // Invalid or overflowing text leaves ExpandedHeight unchanged, as with
                    // listmargin.
                    try
                    {
                        this.ExpandedHeight = Convert.ToInt32(reader.Value);
                    }
                    catch
                    {
                    }
                }
            }
            // A self-closing element has no content, so the reader stays where the attribute loop
            // left it.
            if (!hasChildren)
            {
                return true;
            }
            // Reads forward node by node. Element names are lowercased and matched exactly, and
            // unrecognised elements, text and whitespace are passed over.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // For each match, CopyTo runs before the child's LoadFromXML, so whatever it
                    // transfers acts as a default that the child's own attributes override. The
                    // Container is shared so the child, like ZodiacSkin.GetImage, looks textures
                    // up through the same one. A repeated element loads into the same sub-skin
                    // again.
                    if (reader.Name.ToLower() == "picture")
                    {
                        this.CopyTo(this.PictureSkin);
                        this.PictureSkin.Container = base.Container;
                        this.PictureSkin.LoadFromXML(reader, path);
                        // continue skips the end-tag check below. The child loader stops on its
                        // own end tag, or on its attributes when self-closing, and the next Read
                        // steps past that node, so this loop never mistakes the child's close for
                        // its own.
                        continue;
                    }
                    if (reader.Name.ToLower() == "name")
                    {
                        this.CopyTo(this.NameSkin);
                        this.NameSkin.Container = base.Container;
                        this.NameSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "description")
                    {
                        this.CopyTo(this.DescriptionSkin);
                        this.DescriptionSkin.Container = base.Container;
                        this.DescriptionSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "event")
                    {
                        this.CopyTo(this.EventSkin);
                        this.EventSkin.Container = base.Container;
                        this.EventSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "birthday")
                    {
                        this.CopyTo(this.BirthdaySkin);
                        this.BirthdaySkin.Container = base.Container;
                        this.BirthdaySkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "anniversary")
                    {
                        this.CopyTo(this.AnniversarySkin);
                        this.AnniversarySkin.Container = base.Container;
                        this.AnniversarySkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "editspecial")
                    {
                        this.CopyTo(this.EditSpecialSkin);
                        this.EditSpecialSkin.Container = base.Container;
                        this.EditSpecialSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removespecial")
                    {
                        this.CopyTo(this.RemoveSpecialSkin);
                        this.RemoveSpecialSkin.Container = base.Container;
                        this.RemoveSpecialSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "addspecial")
                    {
                        this.CopyTo(this.AddSpecialSkin);
                        this.AddSpecialSkin.Container = base.Container;
                        this.AddSpecialSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "editunlinked")
                    {
                        this.CopyTo(this.EditUnlinkedSkin);
                        this.EditUnlinkedSkin.Container = base.Container;
                        this.EditUnlinkedSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removeunlinked")
                    {
                        this.CopyTo(this.RemoveUnlinkedSkin);
                        this.RemoveUnlinkedSkin.Container = base.Container;
                        this.RemoveUnlinkedSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "editdate")
                    {
                        this.CopyTo(this.EditDateSkin);
                        this.EditDateSkin.Container = base.Container;
                        this.EditDateSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "edituser")
                    {
                        this.CopyTo(this.EditUserSkin);
                        this.EditUserSkin.Container = base.Container;
                        this.EditUserSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removetask")
                    {
                        this.CopyTo(this.RemoveTaskSkin);
                        this.RemoveTaskSkin.Container = base.Container;
                        this.RemoveTaskSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "edittask")
                    {
                        this.CopyTo(this.EditTaskSkin);
                        this.EditTaskSkin.Container = base.Container;
                        this.EditTaskSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "completetask")
                    {
                        this.CopyTo(this.CompleteTaskSkin);
                        this.CompleteTaskSkin.Container = base.Container;
                        this.CompleteTaskSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "call")
                    {
                        this.CopyTo(this.CallSkin);
                        this.CallSkin.Container = base.Container;
                        this.CallSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "sendsms")
                    {
                        this.CopyTo(this.SendSmsSkin);
                        this.SendSmsSkin.Container = base.Container;
                        this.SendSmsSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    // ZodiacSkin is loaded the same way; its loader returns on its own end tag,
                    // which the next Read steps past.
                    if (reader.Name.ToLower() == "zodiac")
                    {
                        this.CopyTo(this.Zodiac);
                        this.Zodiac.Container = base.Container;
                        this.Zodiac.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "nopicture")
                    {
                        this.CopyTo(this.NoPictureSkin);
                        this.NoPictureSkin.Container = base.Container;
                        this.NoPictureSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "taskpicture")
                    {
                        this.CopyTo(this.TaskPictureSkin);
                        this.TaskPictureSkin.Container = base.Container;
                        this.TaskPictureSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "importancehigh")
                    {
                        this.CopyTo(this.ImportanceHighSkin);
                        this.ImportanceHighSkin.Container = base.Container;
                        this.ImportanceHighSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "importancelow")
                    {
                        this.CopyTo(this.ImportanceLowSkin);
                        this.ImportanceLowSkin.Container = base.Container;
                        this.ImportanceLowSkin.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "reminder")
                    {
                        this.CopyTo(this.ReminderSkin);
                        this.ReminderSkin.Container = base.Container;
                        this.ReminderSkin.LoadFromXML(reader, path);
                        continue;
                    }
                }
                // The first end tag not consumed by a child loader is taken as this element's
                // close, and the reader is left on it for the caller.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return true;
                }
            }
            // Reached only when the input ends before a closing tag.
            return true;
        }

        /// <summary>The list's border texture (ListBorder), or null when the skin names none.</summary>
        public Renderer.OGL1Engine.OGLImage GetBorder()
        {
            // ListBorder is passed as stored, already prefixed with the skin path.
            return base.Container.GetTexture(this.ListBorder);
        }
    }
    /// <summary>
    /// Sub-skin holding one texture path per zodiac sign, read from attributes named after the
    /// signs.
    /// </summary>
    public class ZodiacSkin : UniversalSkin, IXMLLoadedSkin
    {
        /// <summary>
        /// Each sign field holds the skin path followed by its attribute value and stays null until
        /// that attribute is given a non-empty value.
        /// </summary>
        public string Archer;
        public string Bull;
        public string Crab;
        public string Fish;
        public string Lion;
        public string Ram;
        public string Scale;
        public string Scorpion;
        public string Seagoat;
        public string Twins;
        public string Virgin;
        public string Watercarrier;

        /// <summary>
        /// Reads the twelve sign attributes after the base ones. Child elements carry nothing for
        /// this skin and are only skipped to reach the end tag. Every path returns true.
        /// </summary>
        public override bool LoadFromXML(XmlReader reader, string path)
        {
            base.LoadFromXML(reader, path);
            // Returns to the element node so IsEmptyElement is valid and the attribute walk starts
            // from the first attribute.
            reader.MoveToElement();
            bool hasChildren = !reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                // Lowercased names make matching case-insensitive. Well-formed XML allows no
                // duplicate attribute, so each sign is set at most once per call.
                if ((reader.Name.ToLower().CompareTo("archer") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Archer = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("bull") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Bull = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("crab") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Crab = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("fish") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Fish = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("lion") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Lion = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("ram") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Ram = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("scale") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Scale = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("scorpion") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Scorpion = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("seagoat") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Seagoat = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("twins") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Twins = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("virgin") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Virgin = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("watercarrier") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.Watercarrier = path + reader.Value.ToString();
                }
            }
            if (!hasChildren)
            {
                return true;
            }
            // Skips everything inside the element up to the first end tag and leaves the reader on
            // it; the caller's next Read moves past it.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>The texture of the zodiac sign a date falls in (tropical signs, Ram from 21 March).</summary>
        public Renderer.OGL1Engine.OGLImage GetImage(DateTime date)
        {
            // Packs month and day into one comparable number: 14 February gives 2*100+14 = 214.
            // Day never exceeds 31, so a later date in the year always gives a larger number.
            int day = date.Month * 100 + date.Day;
            string path;
            // Bounds are tested from the latest down, so the first bound not above day wins: 214
            // fails every test down to 219, passes 120 and gives Watercarrier. Both 1222 and up
            // (22 December onward) and 101 to 119 (1 to 19 January) give Seagoat.
            if (day >= 1222) path = this.Seagoat;
            else if (day >= 1122) path = this.Archer;
            else if (day >= 1023) path = this.Scorpion;
            else if (day >= 923) path = this.Scale;
            else if (day >= 823) path = this.Virgin;
            else if (day >= 723) path = this.Lion;
            else if (day >= 621) path = this.Crab;
            else if (day >= 521) path = this.Twins;
            else if (day >= 420) path = this.Bull;
            else if (day >= 321) path = this.Ram;
            else if (day >= 219) path = this.Fish;
            else if (day >= 120) path = this.Watercarrier;
            else path = this.Seagoat;
            // The chosen path goes to the Container's texture lookup; it is null if that sign's
            // attribute was never loaded.
            return base.Container.GetTexture(path);
        }
    }
}

namespace Reminders
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Renderer.Controls;
    using Renderer.Controls.Base;

    public class ContactItemSkin : ItemBaseSkin, IXMLLoadedSkin
    {
        public UniversalSkin PictureSkin;
        public UniversalSkin NameSkin;
        public UniversalSkin DescriptionSkin;
        public UniversalSkin EventSkin;
        public UniversalSkin BirthdaySkin;
        public UniversalSkin AnniversarySkin;
        public Renderer.Controls.Base.ButtonBaseSkin EditSpecialSkin;
        public Renderer.Controls.Base.ButtonBaseSkin RemoveSpecialSkin;
        public Renderer.Controls.Base.ButtonBaseSkin AddSpecialSkin;
        public Renderer.Controls.Base.ButtonBaseSkin EditDateSkin;
        public Renderer.Controls.Base.ButtonBaseSkin EditUnlinkedSkin;
        public Renderer.Controls.Base.ButtonBaseSkin RemoveUnlinkedSkin;
        public Renderer.Controls.Base.ButtonBaseSkin EditUserSkin;
        public Renderer.Controls.Base.ButtonBaseSkin EditTaskSkin;
        public Renderer.Controls.Base.ButtonBaseSkin RemoveTaskSkin;
        public Renderer.Controls.Base.ButtonBaseSkin CompleteTaskSkin;
        public Renderer.Controls.Base.ButtonBaseSkin CallSkin;
        public Renderer.Controls.Base.ButtonBaseSkin SendSmsSkin;
        public ZodiacSkin Zodiac;
        public ImageSchema NoPictureSkin;
        public ImageSchema TaskPictureSkin;
        public ImageSchema ImportanceHighSkin;
        public ImageSchema ImportanceLowSkin;
        public ImageSchema ReminderSkin;
        public int ListMargin;
        public int ExpandedHeight;
        internal string ListBorder;

        public ContactItemSkin()
        {
            this.PictureSkin = new UniversalSkin();
            this.NameSkin = new UniversalSkin();
            this.DescriptionSkin = new UniversalSkin();
            this.EventSkin = new UniversalSkin();
            this.BirthdaySkin = new UniversalSkin();
            this.AnniversarySkin = new UniversalSkin();
            this.EditSpecialSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.RemoveSpecialSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.AddSpecialSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.EditDateSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.EditUnlinkedSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.RemoveUnlinkedSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.EditUserSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.EditTaskSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.RemoveTaskSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.CompleteTaskSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.CallSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.SendSmsSkin = new Renderer.Controls.Base.ButtonBaseSkin();
            this.Zodiac = new ZodiacSkin();
            this.NoPictureSkin = new ImageSchema();
            this.TaskPictureSkin = new ImageSchema();
            this.ImportanceHighSkin = new ImageSchema();
            this.ImportanceLowSkin = new ImageSchema();
            this.ReminderSkin = new ImageSchema();
        }

        public override bool LoadFromXML(XmlReader reader, string path)
        {
            base.LoadFromXML(reader, path);
            reader.MoveToElement();
            bool flag = !reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
                if ((reader.Name.ToLower().CompareTo("listborder") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
                    this.ListBorder = path + reader.Value.ToString();
                }
                else if ((reader.Name.ToLower().CompareTo("listmargin") == 0) && !string.IsNullOrEmpty(reader.Value))
                {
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
                    try
                    {
                        this.ExpandedHeight = Convert.ToInt32(reader.Value);
                    }
                    catch
                    {
                    }
                }
            }
            if (!flag)
            {
                return true;
            }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.ToLower() == "picture")
                    {
                        this.CopyTo(this.PictureSkin);
                        this.PictureSkin.Container = base.Container;
                        this.PictureSkin.LoadFromXML(reader, path);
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
                        this.CopyTo((UniversalSkin)this.EditSpecialSkin);
                        ((UniversalSkin)this.EditSpecialSkin).Container = base.Container;
                        ((UniversalSkin)this.EditSpecialSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removespecial")
                    {
                        this.CopyTo((UniversalSkin)this.RemoveSpecialSkin);
                        ((UniversalSkin)this.RemoveSpecialSkin).Container = base.Container;
                        ((UniversalSkin)this.RemoveSpecialSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "addspecial")
                    {
                        this.CopyTo((UniversalSkin)this.AddSpecialSkin);
                        ((UniversalSkin)this.AddSpecialSkin).Container = base.Container;
                        ((UniversalSkin)this.AddSpecialSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "editunlinked")
                    {
                        this.CopyTo((UniversalSkin)this.EditUnlinkedSkin);
                        ((UniversalSkin)this.EditUnlinkedSkin).Container = base.Container;
                        ((UniversalSkin)this.EditUnlinkedSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removeunlinked")
                    {
                        this.CopyTo((UniversalSkin)this.RemoveUnlinkedSkin);
                        ((UniversalSkin)this.RemoveUnlinkedSkin).Container = base.Container;
                        ((UniversalSkin)this.RemoveUnlinkedSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "editdate")
                    {
                        this.CopyTo((UniversalSkin)this.EditDateSkin);
                        ((UniversalSkin)this.EditDateSkin).Container = base.Container;
                        ((UniversalSkin)this.EditDateSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "edituser")
                    {
                        this.CopyTo((UniversalSkin)this.EditUserSkin);
                        ((UniversalSkin)this.EditUserSkin).Container = base.Container;
                        ((UniversalSkin)this.EditUserSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "removetask")
                    {
                        this.CopyTo((UniversalSkin)this.RemoveTaskSkin);
                        ((UniversalSkin)this.RemoveTaskSkin).Container = base.Container;
                        ((UniversalSkin)this.RemoveTaskSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "edittask")
                    {
                        this.CopyTo((UniversalSkin)this.EditTaskSkin);
                        ((UniversalSkin)this.EditTaskSkin).Container = base.Container;
                        ((UniversalSkin)this.EditTaskSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "completetask")
                    {
                        this.CopyTo((UniversalSkin)this.CompleteTaskSkin);
                        ((UniversalSkin)this.CompleteTaskSkin).Container = base.Container;
                        ((UniversalSkin)this.CompleteTaskSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "call")
                    {
                        this.CopyTo((UniversalSkin)this.CallSkin);
                        ((UniversalSkin)this.CallSkin).Container = base.Container;
                        ((UniversalSkin)this.CallSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "sendsms")
                    {
                        this.CopyTo((UniversalSkin)this.SendSmsSkin);
                        ((UniversalSkin)this.SendSmsSkin).Container = base.Container;
                        ((UniversalSkin)this.SendSmsSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "zodiac")
                    {
                        this.CopyTo((UniversalSkin)this.Zodiac);
                        this.Zodiac.Container = base.Container;
                        this.Zodiac.LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "nopicture")
                    {
                        this.CopyTo((UniversalSkin)this.NoPictureSkin);
                        ((UniversalSkin)this.NoPictureSkin).Container = base.Container;
                        ((UniversalSkin)this.NoPictureSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "taskpicture")
                    {
                        this.CopyTo((UniversalSkin)this.TaskPictureSkin);
                        ((UniversalSkin)this.TaskPictureSkin).Container = base.Container;
                        ((UniversalSkin)this.TaskPictureSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "importancehigh")
                    {
                        this.CopyTo((UniversalSkin)this.ImportanceHighSkin);
                        ((UniversalSkin)this.ImportanceHighSkin).Container = base.Container;
                        ((UniversalSkin)this.ImportanceHighSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "importancelow")
                    {
                        this.CopyTo((UniversalSkin)this.ImportanceLowSkin);
                        ((UniversalSkin)this.ImportanceLowSkin).Container = base.Container;
                        ((UniversalSkin)this.ImportanceLowSkin).LoadFromXML(reader, path);
                        continue;
                    }
                    if (reader.Name.ToLower() == "reminder")
                    {
                        this.CopyTo((UniversalSkin)this.ReminderSkin);
                        ((UniversalSkin)this.ReminderSkin).Container = base.Container;
                        ((UniversalSkin)this.ReminderSkin).LoadFromXML(reader, path);
                        continue;
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>The list's border texture (ListBorder), or null when the skin names none.</summary>
        public Renderer.OGL1Engine.OGLImage GetBorder()
        {
            return base.Container.GetTexture(this.ListBorder);
        }
    }
    public class ZodiacSkin : UniversalSkin, IXMLLoadedSkin
    {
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

        public override bool LoadFromXML(XmlReader reader, string path)
        {
            base.LoadFromXML(reader, path);
            reader.MoveToElement();
            bool flag = !reader.IsEmptyElement;
            while (reader.MoveToNextAttribute())
            {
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
            if (!flag)
            {
                return true;
            }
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
            int day = date.Month * 100 + date.Day;
            string path;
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
            return base.Container.GetTexture(path);
        }
    }
}

/*
 * Supplies built-in images loaded on demand from PNG resources embedded in the library. Each
 * property creates its image on first access through CreateImage and keeps it in a static field,
 * so later reads return the same OGLImage. CreateImage turns a short name into the full resource
 * name, opens the stream, loads it into a new OGLImage and closes the stream. A missing resource
 * throws, and since the field stays null, the next access tries again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Renderer.OGL1Engine;

namespace Renderer.Images
{
    public static class SysImages
    {
        /// <summary>
        /// Every property below follows this pattern: a null field means the image is not loaded
        /// yet.
        /// </summary>
        static OGLImage progressBorder;
        public static OGLImage ProgressBorder
        {
            get
            {
                if (progressBorder == null)
                    progressBorder = CreateImage("ProgressBorder");
                return progressBorder;
            }
        }

        static OGLImage lens;
        public static OGLImage Lens
        {
            get
            {
                if (lens == null)
                    lens = CreateImage("Lens");
                return lens;
            }
        }
        static OGLImage roundAtBottom;
        public static OGLImage RoundAtBottom
        {
            get
            {
                if (roundAtBottom == null)
                    roundAtBottom = CreateImage("RoundAtBottom");
                return roundAtBottom;
            }
        }
        static OGLImage roundAtTop;
        public static OGLImage RoundAtTop
        {
            get
            {
                if (roundAtTop == null)
                    roundAtTop = CreateImage("RoundAtTop");
                return roundAtTop;
            }
        }

        static OGLImage textBox;
        public static OGLImage TextBox
        {
            get
            {
                if (textBox == null)
                    textBox = CreateImage("TextBox");
                return textBox;
            }
        }
        static OGLImage textBoxSel;
        /// <summary>
        /// Property and resource names differ here: SelectedTextBox loads "TextBoxSelected".
        /// </summary>
        public static OGLImage SelectedTextBox
        {
            get
            {
                if (textBoxSel == null)
                    textBoxSel = CreateImage("TextBoxSelected");
                return textBoxSel;
            }
        }
        static OGLImage gripper;
        public static OGLImage Gripper
        {
            get
            {
                if (gripper == null)
                    gripper = CreateImage("Gripper");
                return gripper;
            }
        }
        static OGLImage rectangle;
        public static OGLImage Rectangle
        {
            get
            {
                if (rectangle == null)
                    rectangle = CreateImage("Rectangle");
                return rectangle;
            }
        }

        static OGLImage tooltip;
        public static OGLImage ToolTip
        {
            get
            {
                if (tooltip == null)
                    tooltip = CreateImage("ToolTip");
                return tooltip;
            }
        }
        static OGLImage keyboard;
        public static OGLImage Keyboard
        {
            get
            {
                if (keyboard == null)
                    keyboard = CreateImage("Keyboard");
                return keyboard;
            }
        }
        static OGLImage upImage;
        /// <summary>
        /// The four arrow properties load "ArrowUp", "ArrowDown", "ArrowLeft" and "ArrowRight"
        /// rather than their property names.
        /// </summary>
        public static OGLImage UpImage
        {
            get
            {
                if (upImage == null)
                    upImage = CreateImage("ArrowUp");
                return upImage;
            }
        }



        static OGLImage downImage;
        public static OGLImage DownImage
        {
            get
            {
                if (downImage == null)
                    downImage = CreateImage("ArrowDown");
                return downImage;
            }
        }


        static OGLImage leftImage;
        public static OGLImage LeftImage
        {
            get
            {
                if (leftImage == null)
                    leftImage = CreateImage("ArrowLeft");
                return leftImage;
            }
        }


        static OGLImage rightImage;
        public static OGLImage RightImage
        {
            get
            {
                if (rightImage == null)
                    rightImage = CreateImage("ArrowRight");
                return rightImage;
            }
        }

        static OGLImage point;
        public static OGLImage Point
        {
            get
            {
                if (point == null)
                    point = CreateImage("Point");
                return point;
            }
        }



        static OGLImage copy;
        public static OGLImage Copy
        {
            get
            {
                if (copy == null)
                    copy = CreateImage("Copy");
                return copy;
            }
        }

        static OGLImage cut;
        public static OGLImage Cut
        {
            get
            {
                if (cut == null)
                    cut = CreateImage("Cut");
                return cut;
            }
        }

        static OGLImage paste;
        public static OGLImage Paste
        {
            get
            {
                if (paste == null)
                    paste = CreateImage("Paste");
                return paste;
            }
        }

        static OGLImage busy;
        /// <summary>
        /// Only code in this assembly can reach this image.
        /// </summary>
        internal static OGLImage Busy
        {
            get
            {
                if (busy == null)
                    busy = CreateImage("Busy");
                return busy;
            }
        }
        static OGLImage toolTipArrowDown;
        /// <summary>
        /// The downward tooltip arrow is the resource "ToolTipArrow" with no Down suffix, while the
        /// upward one is "ToolTipArrowUp".
        /// </summary>
        public static OGLImage ToolTipArrowDown
        {
            get
            {
                if (toolTipArrowDown == null)
                    toolTipArrowDown = CreateImage("ToolTipArrow");
                return toolTipArrowDown;
            }
        }


        static OGLImage toolTipArrowUp;
        public static OGLImage ToolTipArrowUp
        {
            get
            {
                if (toolTipArrowUp == null)
                    toolTipArrowUp = CreateImage("ToolTipArrowUp");
                return toolTipArrowUp;
            }
        }

        static OGLImage subItemArrow;
        /// <summary>
        /// Loads the resource named just "Arrow".
        /// </summary>
        public static OGLImage SubItemArrow
        {
            get
            {
                if (subItemArrow == null)
                    subItemArrow = CreateImage("Arrow");
                return subItemArrow;
            }
        }

        static OGLImage empty;
        /// <summary>
        /// Lowercase name; manifest resource names are matched exactly, case included.
        /// </summary>
        public static OGLImage Empty
        {
            get
            {
                if (empty == null)
                    empty = CreateImage("empty");
                return empty;
            }
        }

        /// <summary>
        /// Loads one image; its callers are the getters above.
        /// </summary>
        private static OGLImage CreateImage(string name)
        {
            // "Lens" becomes "Renderer.Images.Lens.png", the full manifest name the embedded file
            // must have.
            String resource = String.Format("Renderer.Images.{0}.png", name);
            Stream stream;
            // The calling method is one of this class's getters, so the lookup happens in this
            // class's own assembly.
            Assembly assembly = Assembly.GetCallingAssembly();

            stream = assembly.GetManifestResourceStream(resource);

            // A misspelled or absent resource fails on first access with a message naming the
            // resource.
            if (stream == null)
                throw new SystemException("Resource " + resource + " not found.");
            OGLImage img = new OGLImage();
            // using disposes the stream after loading, also when LoadFromStream throws.
            using (stream)
                img.LoadFromStream(stream);
            return img;
        }
    }
}

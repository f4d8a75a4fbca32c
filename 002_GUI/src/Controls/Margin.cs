/*
 * Holds four independently optional edge values, where null means not assigned, which is not the
 * same as zero. The Zero properties read null as 0 for arithmetic. Width and Height add opposite
 * sides, and IsEmpty is true only when all four are null. Equality compares the nullable fields
 * directly, so a null side and a 0 side make different margins.
 */
using System;
using System.Drawing;
using Renderer.Controls;


namespace Renderer.Controls
{
    /// <summary>
    /// Just like a separate <see cref="Rectangle"/> object to holder <see cref="Margin"/>.
    /// </summary>
    [SerializeData()]
    public struct Margin
    {
        /// <summary>
        /// A null side was left unset; default(Margin) has all four null.
        /// </summary>
        Nullable<int> left;
        Nullable<int> right;
        Nullable<int> top;
        Nullable<int> bottom;
        /// <summary>
        /// Creates new instance of <see cref="Margin"/>
        /// </summary>
        /// <param name="size"></param>
        public Margin(int size)
        {
            left = right = top = bottom = size;
        }

        public Margin(Nullable<int> left, Nullable<int> top, Nullable<int> right, Nullable<int> bottom)
        {
            
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>
        /// Rectangle's Right and Bottom are edge coordinates, not widths: new Rectangle(10, 20, 30,
        /// 40) gives left 10, top 20, right 40, bottom 60.
        /// </summary>
        public Margin(Rectangle rect)
            : this(rect.Left, rect.Top, rect.Right, rect.Bottom)
        {
            
        }





        #region Others
        public override string ToString()
        {
            // Unset sides print as 0, so this text cannot tell null from 0.
            return string.Format("left: {0}, top: {1}, right: {2}, bottom: {3}", LeftZero, TopZero, RightZero, BottomZero);
        }




        #endregion

        #region Properties
        public Nullable<int> Left
        {
            get { return left; }
            set { left = value; }
        }

        public Nullable<int> Right
        {
            get { return right; }
            set { right = value; }
        }

        public Nullable<int> Top
        {
            get { return top; }
            set { top = value; }
        }

        public Nullable<int> Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        public int TopZero
        {
            get
            {
                return top ?? 0;
            }
        }

        public int LeftZero
        {
            get
            {
                return left ?? 0;
            }
        }

        public int RightZero
        {
            get
            {
                return right ?? 0;
            }
        }

        public int BottomZero
        {
            get
            {
                return bottom ?? 0;
            }
        }

        /// <summary>
        /// Example: left 4 with right unset gives Width 4.
        /// </summary>
        public int Width { get { return LeftZero + RightZero; } }
        public int Height { get { return TopZero + BottomZero; } }
        /// <summary>
        /// Returns true if no value has been assigned.
        /// </summary>
        public bool IsEmpty
        {
            get { return Left == null && Right == null && Top == null && Bottom == null; }
        } 
        #endregion

        /// <summary>
        /// The default struct value, with every side null, so Empty.IsEmpty is true.
        /// </summary>
        public static readonly Margin Empty = new Margin();

        #region Equality
        public override int GetHashCode()
        {
            int le, ri, to, bo;
            // Unset sides hash as -99999; the four values are then shifted by different amounts
            // and XORed, so moving a value to another side usually changes the hash.
            le = Left != null ? ((int)Left) : -99999;
            ri = Right != null ? ((int)Right) : -99999;
            to = Top != null ? ((int)Top) : -99999;
            bo = Bottom != null ? ((int)Bottom) : -99999;

            return le ^
                  (to << 13 | to >> (32 - 13)) ^
                  (ri << 26 | ri >> (32 - 26)) ^
                  (bo << 7 | bo >> (32 - 7));

        }

        public override bool Equals(object obj)
        {
            if (!(obj is Margin))
                return false;
            Margin that = (Margin)obj;

            // Lifted nullable comparison: null equals only null, so new Margin(0) differs from
            // Empty.
            return that.left == this.left
                && that.right == this.right
                && that.top == this.top
                && that.bottom == this.bottom;

        }

        public static bool operator ==(Margin a, Margin b)
        {
            return a.left == b.left
                && a.right == b.right
                && a.top == b.top
                && a.bottom == b.bottom;
        }

        public static bool operator !=(Margin a, Margin b)
        {
            // The exact negation of ==, true when any side differs.
            return a.left != b.left
                || a.right != b.right
                || a.top != b.top
                || a.bottom != b.bottom;
        }
        #endregion
    }
}

/*
 * Provides rectangle intersection and the sizing of textures to at least 8×8 with dimensions
 * OGLImage accepts.
 */
using System.Drawing;
using Renderer.OGL1Engine;

namespace Renderer.Utils
{
	internal static class RectangleUtil	
	{
		/// <summary>
		/// Returns the overlap of inner with outer. Disjoint rectangles give zero width or height;
		/// for example, (0,0,10,10) cut by (5,5,10,10) gives (5,5,5,5).
		/// </summary>
		public static Rectangle Cut(this Rectangle inner, Rectangle outer)
		{
			int left=inner.Left, right=inner.Right;
			int top=inner.Top,bottom=inner.Bottom;

			if(outer.Top > top) top=outer.Top;
			if(outer.Left > left) left=outer.Left;

			if(outer.Bottom <bottom) bottom=outer.Bottom;
			if(outer.Right <right) right=outer.Right;

			int width= right- left;
			if(width<0) width=0;
			int height=bottom - top;	
			if(height<0) height=0;
			return new Rectangle(left, top,width,height);
		}   
		public static Size MinSize(Size size)
		{
			int w=size.Width, h=size.Height;
			if(w<8) w=8;
			if(h<8) h=8;
			size.Width=OGLImage.ConvertToValidTextureDimension(w);
			size.Height=OGLImage.ConvertToValidTextureDimension(h);
			return size;
		}
	}		  
}

/*
 * A toggle button whose down state opens and closes an attached DropDownMenu, showing the text of
 * the last clicked menu item. ShowDropDown, IsDown and the menu's visibility are kept in step.
 * Setting ShowDropDown updates IsDown and shows or hides the menu. OnDownChanged copies IsDown
 * back into ShowDropDown, and the menu's Hidden event clears IsDown. Disabling, hiding or
 * scrolling the control closes the menu. OnLayout rebuilds only the visuals whose invalidation
 * flags are set: background, separator line, arrow image and text.
 */
using System;
using System.Collections.Generic; 
using System.Drawing;
using Renderer.Visuals;
using Renderer.Images;
using Renderer.OGL1Engine; 
using Renderer.Animations;
using System.Runtime.CompilerServices;
using Renderer.Controls.Classes;
using Renderer.Controls.Utils;
using Renderer.Controls.Base;

using Renderer.Utils;

namespace Renderer.Controls
{
	public class DropDownButton: ButtonBase,IScrollEventBehavior
	{                
		private DropDownMenu menu;                
		private BackgroundVisual background;
		private StringVisual visualText;
		private RectangleVisual separatorLine=null;
		private ImageVisual downImage=null;
		
		/// <summary>
		/// Shared by all instances: a 180-degree turn about the X axis, applied to the background
		/// when the button is down, pressed or disabled.
		/// </summary>
		private static readonly Transformation[] flipTransformation=new Transformation[]{
			new RotateTransform(){Angle=RotateTransform.Degree180, Axis=RotateAxis.XAxis}
		};
         
		/// <summary>
		/// Creates the menu and visuals and subscribes to the menu's Hidden and ItemClicked events.
		/// The menu is owned by this button and disposed with it.
		/// </summary>
		public DropDownButton():base()
		{
			this.menu=new DropDownMenu();  
			this.background=new BackgroundVisual();
			
			this.visualText=new StringVisual();
			this.visualText.LineAlignment=OGL1Engine.Alignment.Center;
			this.visualText.Alignment=OGL1Engine.Alignment.Near; 
			this.visualText.LineMode=LineMode.SingleLineEndElipsis;
			this.separatorLine=new RectangleVisual();  
			this.separatorLine.Color=ColorUtil.AlphaColor(Color.Black,128);
			this.downImage=new ImageVisual();
			this.downImage.Image=SysImages.DownImage;
			this.downImage.Alpha=128;
			this.downImage.Color=Color.White;
			this.Visuals=new Visual[]{this.background, this.separatorLine, this.downImage, this.visualText};
			this.TextColor=Color.White;
			this.menu.MenuPosition=MenuPosition.Left;
			// Written through base because this class's Toggle setter discards every value, so the
			// button always stays a toggle.
			base.Toggle=true;
			this.menu.Hidden+=new EventHandler(this.OnHidden);
			this.menu.ItemClicked+=new EventHandler<ItemEventArgs>(this.OnItemClicked);
			this.Color=Skin.BackgroundColor;
		}
		
		private OGL1Engine.Alignment alignment;
		public OGL1Engine.Alignment Alignment
		{
			get{return alignment;}
			set
			{
				if(alignment!=value)
				{
					alignment=value;
					Invalidate(InvalidationFlag.Layout);
				}
			}
		}
		
		public override bool Toggle
		{
			get{return base.Toggle;}
			set{}
		}  
		/// <summary>
		/// Disposes the four visuals, clears Visuals, then disposes the owned menu before the base.
		/// </summary>
		public override void Dispose()
		{
			this.visualText.Dispose();
			this.separatorLine.Dispose();
			this.downImage.Dispose();
			this.background.Dispose();
			this.Visuals=null;
			this.menu.Dispose();
			base.Dispose();
		}  
		private string text=string.Empty;      
		public string Text
		{
			get{return this.text;}
			set
			{
				if(text!=value)
				{
					this.text=value;
					Invalidate(InvalidationFlag.Text);
				}
			}
		} 
		
		private Color color;
		public Color Color
		{
			get{return color;}
			set
			{
				if(color!=value)
				{
					color=value;
					Invalidate(InvalidationFlag.Color);
				}
			}
		}
        
		private bool showDropDown=false;
		/// <summary>
		/// A disabled button forces the value to false. IsDown is assigned on every set, but the
		/// menu is shown or hidden only when the stored value actually changes.
		/// </summary>
		public bool ShowDropDown
		{
			get{return this.showDropDown;}
			set
			{
				if(!Enabled)
				{
					value=false;
				}
				this.IsDown=value;
				if(this.showDropDown!=value)
				{  
					this.showDropDown=value;
					OnShowDropDownChanged();
				}
			}
		}
		
		public System.Collections.Generic.IList<ItemBase> Items
		{
			get
			{
				return this.menu.Items;
			}
		}

		public MenuItem AddItem(string text)
		{
			MenuItem mnu=new MenuItem();
			mnu.Text=text;
			this.Items.Add(mnu);
			return mnu;
		}	

		public void AddItems(params string[] text)
		{
			MenuItem mnu;
			foreach(string s in text)
			{
				mnu=new MenuItem();
				mnu.Text=s;
				this.Items.Add(mnu);
			}
		}	

		public ItemSeparator AddSeparator()
		{
			ItemSeparator separator=new ItemSeparator();
			this.Items.Add(separator);
			return separator;
		}
		[method: MethodImpl(MethodImplOptions.Synchronized)]
		public event EventHandler<ItemEventArgs> ItemClicked;
		
		/// <summary>
		/// Raises ItemClicked first, then copies the text of a MenuItem into Text. Items that are
		/// not MenuItem, such as separators, leave Text unchanged.
		/// </summary>
		protected virtual void OnItemClicked(object sender, ItemEventArgs e)
		{
			
			if(this.ItemClicked!=null)
			{
				ItemClicked(this, e);
			}
			MenuItem mi=e.Item as MenuItem;
			if(mi!=null)
			{
				this.Text=mi.Text;
			}
		}

		/// <summary>
		/// Called when the menu closes by itself, so the button pops back up.
		/// </summary>
		protected virtual void OnHidden(object sender, EventArgs e)
		{
			this.IsDown=false;
		} 

		
		protected override void OnLayout()
		{
			
			// Shifts the text down one pixel while the button is down or pressed.
			int topMargin=IsDownOrPressed?1:0;
			int width, height;
			if(this.CheckFlag(InvalidationFlag.Size))
			{   

				 
				background.Size=Size;
				width=Size.Width;
				height=Size.Height;
				this.menu.Width=width;
				// Arrow, separator and text are placed from the right edge. For example, with a
				// 200×48 size the arrow is 16×16 at (170,16), the separator is 2×24 at (160,12),
				// and the text is 144×44 at (16,2 or 3).
				this.downImage.Bounds=ScaledRect(width-32+2,(height-16)/2,16,16);
				this.separatorLine.Bounds=ScaledRect(width-40,12,2,height-24);
				visualText.Bounds=ScaledRect(16,topMargin+2,width-40-16,height-4);
			}  
			if(this.CheckFlag(InvalidationFlag.Appearance|InvalidationFlag.Text))
			{
				this.visualText.Text=this.text;
			}  
			
			if(this.CheckFlag(InvalidationFlag.Color|InvalidationFlag.Enabled))
			{
				// When disabled, the text and separator use a 128-level blend of the button color
				// and the skin text color, and the arrow alpha drops from 128 to 48.
				Color lineColor=Enabled?Skin.TextColor:ColorUtil.AlphaBlendColor(color, Skin.TextColor, 128);
				visualText.Color=this.Enabled?this.TextColor:ColorUtil.AlphaBlendColor(color, Skin.TextColor, 128);
				separatorLine.Color=lineColor;  
				background.Colors=ColorUtil.CreatePlasticColors(this.color);
				downImage.Alpha=Enabled?128:48;
			} 
			// Recomputes the text bounds so that a change to the enabled, appearance or layout
			// state picks up the current topMargin. It also switches the arrow between the down
			// and up images to match IsDown.
			if(this.CheckFlag(InvalidationFlag.Enabled|InvalidationFlag.Appearance|InvalidationFlag.Layout))
			{
				width=Size.Width;
				height=Size.Height;
				this.SetBgColor();			
				visualText.Bounds=ScaledRect(16,topMargin+2,width-40-16,height-4);
				this.downImage.Image=!IsDown?SysImages.DownImage:SysImages.UpImage;
				this.visualText.Alignment=alignment;
			}
			base.OnLayout();
		}
		/// <summary>
		/// Rebuilds the plastic colors from Color and flips the background when the button is down,
		/// pressed or disabled.
		/// </summary>
		private void SetBgColor()
		{
			this.background.Colors=ColorUtil.CreatePlasticColors(this.color);
			 
			this.background.Transformations=(IsDownOrPressed|| !this.Enabled)?flipTransformation:null;
			background.Invalidate();
		}
		
		/// <summary>
		/// Keeps ShowDropDown in step when the base toggles IsDown, for example on a click.
		/// </summary>
		protected override void OnDownChanged()
		{
			this.ShowDropDown=this.IsDown;
			base.OnDownChanged ();
		}
		
		/// <summary>
		/// Shows the menu anchored to this button, or hides it. IsDown is assigned first so that it
		/// matches ShowDropDown.
		/// </summary>
		protected virtual void OnShowDropDownChanged()
		{
			this.IsDown=ShowDropDown;
			{
				if(this.ShowDropDown)
				{
					this.menu.Show(this);
					// Set after Show, from the value GetReverseTransitionMode returns for this
					// menu and button, with the Horizontal and Vertical bits masked off.
					this.menu.HideTransition=ContextMenuUtil.GetReverseTransitionMode(menu,this) & (~(TransitionMode.Horizontal | TransitionMode.Vertical)); 
				}
				else
				{
					this.menu.Hide();
				}
			}
		}
		
		/// <summary>
		/// Closes an open menu when the button becomes disabled.
		/// </summary>
		protected override void OnEnabledChanged()
		{
			if(!Enabled)
			{
				this.ShowDropDown=false;
			}
			base.OnEnabledChanged ();
		}

		/// <summary>
		/// Closes the menu only if it is visible while the button itself is hidden.
		/// </summary>
		protected override void OnVisibleChanged()
		{
			if(!Visible&& menu.Visible)
			{
				this.ShowDropDown=false;
			}
			base.OnVisibleChanged ();
		}
		#region IScrollEventBehavior Members

		/// <summary>
		/// Any scroll closes the drop-down. The begin and end scroll callbacks do nothing.
		/// </summary>
		public void OnScroll(ScrollEventArgs e)
		{	
			this.ShowDropDown=false;
		}

		public void OnBeginScrollData(BeginScrollEventArgs e)
		{
		}

		public void OnEndScrollData(EndScrollEventArgs e)
		{
		}


		public override ButtonBaseSkin Skin
		{
			get
			{
				return base.Skin;
			}
			set
			{
				// The background texture comes from the skin, so it is reapplied on every skin
				// change.
				base.Skin = value;
				this.background.Texture=this.Skin.Background;
			}
		}
		#endregion
	}
}

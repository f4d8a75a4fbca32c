/*
 * A horizontal progress bar showing Value within Minimum..Maximum as a filled bar inside a 2-pixel
 * border. When ReadOnly is false, it can be set by clicking or dragging. Every value change goes
 * through OnValueChange, which stores the value, invalidates Appearance and raises ValueChanged.
 * OnLayout then resizes the fill and the optional text. ChangeTo animates larger jumps, and a
 * direct Value set aborts any running animation. ReadOnly defaults to true, and scroll gestures
 * reaching the bar are marked handled and cancelled.
 */
using System;
using Renderer.Visuals;
using System.Drawing;
using Renderer.OGL1Engine;
using Renderer.Animations;
using Renderer.Images;
using System.Runtime.CompilerServices;
using Renderer.Utils;

namespace Renderer.Controls
{
	public class ProgressBar : NotifyEventControl, IScrollEventBehavior
	{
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

		/// <summary>
		/// Defaults are green fill, read-only, range 0..100 and a 100×48 size, which gives 96×44
		/// client bounds.
		/// </summary>
		public ProgressBar()
		{
			this.Color=Color.Green;
			this.ReadOnly=true;
			maximum=100;
			background=new BackgroundVisual();
			background.Colors=ColorUtil.CreateFlatChromeColors(Color.Silver);
			background.Style=RenderStyle.Chrome;
			background.Texture=SysImages.ProgressBorder;
			
			progressVisual=new BackgroundVisual();
			progressVisual.Colors=ColorUtil.CreateFlatChromeColors(Color);
			progressVisual.Style=RenderStyle.Chrome;
			
			
			this.Visuals=new Visual[]{background,progressVisual};
			this.Size=new Size(100, 48);
		}
		
		public override void Dispose()
		{
			// Stops a running animation so it cannot write to the disposed control.
			AbortAnimation();
			if(stringVisual!=null)
			{
				stringVisual.Dispose();
				stringVisual=null;
			}
			base.Dispose();
		}
		private const int borderSize=2;
		private const int ChangeDuration=330;     
		private Animation animation;
		
		private Point downPoint;
		
		protected virtual void AbortAnimation()
		{
			if(this.animation!=null)
			{
				animation.Abort();
			} 
		} 
		private BackgroundVisual background;
		private BackgroundVisual progressVisual;
		private StringVisual stringVisual;
		private int value;
		     
		/// <summary>
		/// Toggled through the Custom flag, which adds or removes the text visual in OnLayout.
		/// </summary>
		private bool displayValue;
		public bool DisplayValue
		{
			get{return displayValue;}
			set
			{
				if(displayValue!=value)
				{
					displayValue=value;
					Invalidate(InvalidationFlag.Custom|InvalidationFlag.Appearance);
				}
			}
		}
		

		
		
		public bool ReadOnly
		{get;set;} 



		private int minimum;
		private int maximum;
		/// <summary>
		/// Clamps to Minimum..Maximum first, and does nothing if the clamped value equals the
		/// current one.
		/// </summary>
		public int Value
		{
			get{return value;}
			set
			{
				value=ValidateValue(value);
				if(this.value!=value)
				{
					AbortAnimation();
					OnValueChange(this.value,value);
				} 
			}
		}
		public int Minimum
		{
			get{return minimum;}
			set
			{
				if(value!=minimum)
				{
					minimum=value;
					// Re-clamps the current value to the new range. If Minimum exceeds Maximum,
					// ValidateValue returns Minimum.
					this.Value=ValidateValue(this.value);
					Invalidate(InvalidationFlag.Appearance);
				}
			}
		}
		public int Maximum
		{	
			get{return maximum;}
			set
			{
				if(value!=maximum)
				{
					maximum=value;
					this.Value=ValidateValue(this.value);
					Invalidate(InvalidationFlag.Appearance);
				}
			}
		}  
		/// <summary>
		/// Client bounds are the full size shrunk by borderSize on each side; the fill and text are
		/// drawn inside them.
		/// </summary>
		protected override void PreLayout()
		{
			base.PreLayout();
			Rectangle rc=new Rectangle(0,0,this.Width, this.Height);
			rc.Inflate(-borderSize, -borderSize);
			this.ClientBounds=rc;
		}
		protected virtual void OnValueChange(int oldValue, int newValue)
		{
			this.value=newValue;
			this.Invalidate(InvalidationFlag.Appearance);
			if(this.ValueChanged!=null)
			{
				this.ValueChanged(this, EventArgs.Empty);
			} 
		}
		/// <summary>
		/// The minimum check comes first, so an inverted range yields minimum.
		/// </summary>
		private int ValidateValue(int value)
		{
			if(value<minimum)
			{
				return minimum;
			}
			if(value>maximum)
			{
				return maximum;
			} 
			return value;
		}
		protected override void OnLayout()
		{
			if(this.CheckFlag(InvalidationFlag.Color))
			{
				progressVisual.Colors=ColorUtil.CreateFlatChromeColors(Color);
			} 
			// Creates the text visual lazily on first use and swaps the Visuals list depending on
			// displayValue.
			if(this.CheckFlag(InvalidationFlag.Custom))
			{
				if(this.displayValue)
				{
					if(stringVisual==null)
					{
						stringVisual=new StringVisual();
						stringVisual.Alignment=Alignment.Center;
						stringVisual.LineAlignment=Alignment.Center;
						stringVisual.LineMode=LineMode.SingleLine;
						stringVisual.Color=Color.White;
						stringVisual.Shadowed=true;
					}
					this.Visuals=new Visual[]{background,progressVisual, stringVisual};
				}
				else
				{
					this.Visuals=new Visual[]{background,progressVisual};
				}
				
			}
			if(this.CheckFlag(InvalidationFlag.Size|InvalidationFlag.Margin|InvalidationFlag.Appearance))
			{
				Rectangle rc=this.ClientBounds;
				background.Bounds=ScaledRect(0,0,Width, Height);
				// The fill width is proportional to the value. For example, range 0..100 with
				// value 25 and a 96-pixel client width gives 24. An empty or inverted range gives
				// 0, which hides the fill.
				int pos=(maximum>minimum)? (value-minimum)*rc.Width/(maximum-minimum):0;
				progressVisual.Visible=(pos>0);
				if(pos>0)
				{
					rc.Width=pos;
					progressVisual.Bounds=Scale(rc);
				} 
				if(displayValue)
				{
					stringVisual.Bounds=this.ClientBounds;
					stringVisual.Text=GetValueText();
				}
			} 
			base.OnLayout();
		}
		
		 
		public override void OnMouseDown(MouseDownEventArgs e)
		{
			if(!e.Handled && !this.ReadOnly)
			{
				downPoint=e.ScreenToClient(e.Position);
				SetValue(downPoint);
				e.Handled=true;
			}
			base.OnMouseDown (e);
		}
		public override void OnMouseMove(MouseMoveEventArgs e)
		{
			if(!this.ReadOnly)
			{
				this.SetValue(e.ScreenToClient(e.Position)); 
			}
			base.OnMouseMove (e);
		}
		/// <summary>
		/// Maps the X position across the client area to the range, clamped to the edges. px is at
		/// least 1 to avoid division by zero. For example, x=50 with ClientLeft 2 and width 96
		/// gives pos 48, which becomes value 50 in 0..100.
		/// </summary>
		private void SetValue(Point p)
		{
			int pos=p.X- this.ClientLeft;
			int px=Math.Max(1, this.ClientWidth);
			if(pos<0)
			{
				pos=0;
			}
			else if (pos>px)
			{
				pos=px;
			}
			this.Value=this.minimum+(maximum-minimum)*pos/px;
		}  
		/// <summary>
		/// Jumps of more than 4 units are animated over ChangeDuration milliseconds. Each Progress
		/// step feeds the animated value straight into OnValueChange; smaller jumps go through
		/// Value directly.
		/// </summary>
		public void ChangeTo(int value)
		{
			value=ValidateValue(value); 
			int distance=Math.Abs(value- this.value);
			
			if(distance>4)
			{
				AbortAnimation();
				animation=new Animation(ChangeDuration, this.value,value,0);
				animation.Progress +=new EventHandler<AnimEventArgs>(delegate(object s, AnimEventArgs e)
				{
					this.OnValueChange(this.value, e.Value );
				});
				animation.InvokeAsync();
				return ;
			} 
			this.Value=value;
		}
		
		#region GetDisplayText
		[method: MethodImpl(MethodImplOptions.Synchronized)]       
		public event EventHandler<ProgressBarTextEventArgs> GetDisplayText;

		/// <summary>
		/// Starts from the plain number; GetDisplayText handlers may replace ea.Text before it is
		/// shown.
		/// </summary>
		protected virtual string GetValueText()
		{
			string result=this.value.ToString();
			if(this.GetDisplayText!=null)
			{
				ProgressBarTextEventArgs ea=new ProgressBarTextEventArgs();
				ea.Text=result;
				this.GetDisplayText(this, ea);
				result=ea.Text;
			}
			return result;
		}
		#endregion
		#region ValueChanged
		[method: MethodImpl(MethodImplOptions.Synchronized)]       
		public event EventHandler ValueChanged;
		#endregion
		
		#region IScrollEventBehavior Members

		public void OnScroll(ScrollEventArgs e)
		{
			e.Handled=true;
			e.Cancel=true;
		}

		public void OnBeginScrollData(BeginScrollEventArgs e)
		{
			e.Handled=true;
			e.Cancel=true;
		}

		public void OnEndScrollData(EndScrollEventArgs e)
		{
			e.Handled=true;
		}

		#endregion
	}
}

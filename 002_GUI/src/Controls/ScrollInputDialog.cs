/*
 * A modal dialog for picking an integer, a time (hour and minute) or a date (day, month, two-digit
 * year) with up to three scrolling value selectors, OK and Cancel buttons, and a label that shows
 * the picked value formatted. Setting ValueType builds the selectors for that mode and disposes
 * those it does not use. Value then reads or writes the selectors for the current mode, so
 * ValueType must be set first. In date mode, the change handlers shrink or grow the day range to
 * fit the chosen month and year. The static Show helpers set the title, mode and value in that
 * order and open the dialog; OnClosed passes the result and the final Value to the close handler.
 */
namespace Renderer.Controls
{
	using System;
	using System.Collections.Generic;
	using Renderer.Animations;
	using Renderer.Controls.Base;
	using Renderer.Controls.Classes;
	using System.Drawing;
	using Renderer.Core;
	using Renderer.Visuals;
	using Renderer.OGL1Engine;
	public class ScrollInputDialog : Dialog
	{
		public int IntMin = 0;
		public int IntMax = 10;
		/// <summary>
		/// Shared by all instances and overwritten by every constructor from the current screen
		/// height; CreateDialog reads it when the skin gives no height of its own.
		/// </summary>
		static int DialogHeight = 500;
		/// <summary>
		/// Static captions that CreateDialog and the mode setup copy into new dialogs, so assign
		/// them before creating one.
		/// </summary>
		static public string SetButtonString;
		static public string CancelButtonString;
		static public string IntegerValueString;
		static public string MinuteValueString;
		static public string HourValueString;
		static public string DayValueString;
		static public string MonthValueString;
		static public string YearValueString;
        /// <summary>
        /// Stays empty until date mode fills it from the current culture's long date pattern.
        /// </summary>
        string dateformat = "";

		/// <summary>
		/// Year entry for the third date selector; Value reads its Year to build the DateTime.
		/// </summary>
		class YearItem
		{
			public int Year;

			public override string ToString()
			{
				// Shows only the digits after the first two, so 1999 displays as "99".
				return Year.ToString().Substring(2);
			}

			public override bool Equals(object obj)
			{
				// Accepts a bare int as equal when it matches Year, so the Value setter can hand
				// vs3 a plain year number instead of a YearItem.
				if (obj is int)
					return this.Year.Equals(obj);
				else
					return ((obj is YearItem) && (this.Year.Equals(((YearItem)obj).Year)));
			}
		}

		public enum ValueTypeEnum
		{
			NotSet,
			Integer,
			Time,
			Date
		}

		public ScrollInputDialog(FormBaseSkin DialogSkin, string title) : this(DialogSkin)
		{
			this.StringTitle = title;
		}

        public ScrollInputDialog(FormBaseSkin DialogSkin)
            : base(DialogSkin)
		{
			// Taller screens get a smaller share: a height of 800 gives 500, while 600 gives 450.
			if (Screen.Height > 600)
				DialogHeight = Convert.ToInt32(Screen.Height * 0.625);
			else
				DialogHeight = Convert.ToInt32(Screen.Height * 0.75);
			this.Margin = new Margin(10, Screen.Height / 8, 10, Screen.Height / 8);
			this.Alpha = 220;
			this.HideTransition = TransitionMode.Hide | TransitionMode.Fade | TransitionMode.StretchHorizontal |
				TransitionMode.StretchVertical;
			// Centres the two buttons with a 10-pixel gap, e.g. screen width 800 and button width
			// 100 gives (800 - 210) / 2 = 295 from each edge; ApplySkin recomputes this with the
			// actual button widths.
			int left = (Screen.Width - (this.Skin.ButtonSkin.Width * 2 + 10)) / 2;
			btnOk = new DialogButton()
			{
				Text = "OK",
				Size = new Size(this.Skin.ButtonSkin.Width, this.Skin.ButtonSkin.Height),
				Margin = new Margin(left, null, null, 16),
				Result = DialogResult.OK,
				Style = RenderStyle.Chrome,
				Skin = this.Skin.ButtonSkin
			};
			btnCancel = new DialogButton()
			{
				Text = "Cancel",
				Size = new Size(this.Skin.ButtonSkin.Width, this.Skin.ButtonSkin.Height),
				Margin = new Margin(null, null, left, 16),
				Result = DialogResult.Cancel,
				Style = RenderStyle.Chrome,
				Skin = this.Skin.ButtonSkin
			};
			lblValue = new Label()
			{
				Text = "A",
				Skin = this.Skin.LabelSkin,
				Alignment = Alignment.Center,
				LineAlignment = Alignment.Center
			};
			this.Controls.Add(btnOk);
			this.Controls.Add(btnCancel);
			this.Controls.Add(lblValue);
			this.Skin.BackgroundColor = Color.AliceBlue;
		}
		/// <summary>
		/// vs1 holds hours, days or the integer; vs2 holds minutes or months; vs3 holds years. Each
		/// selector is paired with a caption label placed above it.
		/// </summary>
		Label vs1Label, vs2Label, vs3Label;
		ValueSelector vs1, vs2, vs3;
		Label timeDots;
		Label dateLine1, dateLine2;
		Label lblValue;
		DialogButton btnOk;
		DialogButton btnCancel;
		/// <summary>
		/// Skin applied to every selector in every mode; CreateDialog fills it from
		/// ScrollIntegerSkin before any mode is set.
		/// </summary>
		public ValueSelectorSkin TimeScrollSkin;

		/// <summary>
		/// Reuses vs1 and vs2 if they already exist, drops the year selector and the date dashes,
		/// and adds the colon between hours and minutes.
		/// </summary>
		protected void SetTimeMode()
		{
			if (vs1 == null)
			{
				vs1 = new ValueSelector();
				vs1.ValueChanged += new ValueSelector.ValueChangedDelegate(vs1_ValueChanged);
				vs1.NotifyLongMouseDown = false;
				vs1Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs1);
				this.Controls.Add(vs1Label);
			}
			if (vs2 == null)
			{
				vs2 = new ValueSelector();
				vs2.ValueChanged += new ValueSelector.ValueChangedDelegate(vs2_ValueChanged);
				vs2.NotifyLongMouseDown = false;
				vs2Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs2);
				this.Controls.Add(vs2Label);
			}
			if (vs3 != null)
			{
				this.Controls.Remove(vs3);
				vs3.Dispose();
				vs3 = null;
				this.Controls.Remove(vs3Label);
				vs3Label.Dispose();
				vs3Label = null;
			}
			if (dateLine1 != null)
			{
				this.Controls.Remove(dateLine1);
				dateLine1.Dispose();
				dateLine1 = null;
			}
			if (dateLine2 != null)
			{
				this.Controls.Remove(dateLine2);
				dateLine2.Dispose();
				dateLine2 = null;
			}
			if (timeDots == null)
			{
				timeDots = new Label()
				{
					Text = ":",
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(timeDots);
			}
			vs1.SetIntegerRange(0, 23, "{0:00}");
			vs2.SetIntegerRange(0, 59, "{0:00}");
			// The skins are assigned before the colon copies vs1's font, so the colon matches the
			// selector text.
			vs1.Skin = TimeScrollSkin;
			vs2.Skin = TimeScrollSkin;
			timeDots.Font = vs1.Font;
		    timeDots.TextColor = Skin.LabelSkin.TextColor;
			vs1Label.Skin = Skin.LabelSkin;
			vs2Label.Skin = Skin.LabelSkin;
			vs1Label.Text = HourValueString;
			vs2Label.Text = MinuteValueString;
		}

		/// <summary>
		/// Builds or keeps all three selectors and both dashes and removes the time colon. The day
		/// range starts at 1 to 31; the month and year handlers trim it later.
		/// </summary>
		protected void SetDateMode()
		{
			if (vs1 == null)
			{
				vs1 = new ValueSelector();
				vs1.ValueChanged += new ValueSelector.ValueChangedDelegate(vs1_ValueChanged);
				vs1.NotifyLongMouseDown = false;
				vs1Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs1);
				this.Controls.Add(vs1Label);
			}
			if (vs2 == null)
			{
				vs2 = new ValueSelector();
				vs2.ValueChanged += new ValueSelector.ValueChangedDelegate(vs2_ValueChanged);
				vs2.NotifyLongMouseDown = false;
				vs2Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs2);
				this.Controls.Add(vs2Label);
			}
			if (vs3 == null)
			{
				vs3 = new ValueSelector();
				vs3.ValueChanged += new ValueSelector.ValueChangedDelegate(vs3_ValueChanged);
				vs3.NotifyLongMouseDown = false;
				vs3Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs3);
				this.Controls.Add(vs3Label);
			}
			if (dateLine1 == null)
			{
				dateLine1 = new Label()
				{
					Text = "-",
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(dateLine1);
			}
			if (dateLine2 == null)
			{
				dateLine2 = new Label()
				{
					Text = "-",
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(dateLine2);
			}
			if (timeDots != null)
			{
				this.Controls.Remove(timeDots);
				timeDots.Dispose();
				timeDots = null;
			}
			vs1.SetIntegerRange(1, 31, "{0:00}");
			vs2.SetIntegerRange(1, 12, "{0:00}");
			List<object> vals = new List<object>(199);
			// Offers the years 1900 to 2099, one YearItem each.
			for (int i = 1900; i < 2100; i++)
			{
				vals.Add(new YearItem() { Year = i });
			}
			vs3.SetValues(vals,"{0:00}");

			vs1.Skin = TimeScrollSkin;
			vs2.Skin = TimeScrollSkin;
			vs3.Skin = TimeScrollSkin;
			dateLine1.Font = vs1.Font;
			dateLine2.Font = vs1.Font;
		    dateLine1.TextColor = Skin.LabelSkin.TextColor;
		    dateLine2.TextColor = Skin.LabelSkin.TextColor;
			vs1Label.Skin = Skin.LabelSkin;
			vs2Label.Skin = Skin.LabelSkin;
			vs3Label.Skin = Skin.LabelSkin;
			vs1Label.Text = DayValueString;
			vs2Label.Text = MonthValueString;
			vs3Label.Text = YearValueString;
		    // Puts the weekday in front of the date when the culture's long pattern lacks a day
		    // name, so the label always names the day.
		    dateformat = System.Globalization.DateTimeFormatInfo.CurrentInfo.LongDatePattern;
		    if (!dateformat.Contains("ddd") && !dateformat.Contains("dddd"))
		    {
                dateformat = "dddd " + dateformat;
		    }
		}

		/// <summary>
		/// Keeps only vs1. IntMin and IntMax are read here and nowhere else, so changing them has
		/// no effect until integer mode is entered again.
		/// </summary>
		protected void SetIntMode()
		{
			if (vs1 == null)
			{
				vs1 = new ValueSelector();
				vs1.ValueChanged += new ValueSelector.ValueChangedDelegate(vs1_ValueChanged);
				vs1.NotifyLongMouseDown = false;
				vs1Label = new Label()
				{
					Alignment = Alignment.Center,
					LineAlignment = Alignment.Center
				};
				this.Controls.Add(vs1);
				this.Controls.Add(vs1Label);
			}
			if (vs2 != null)
			{
				this.Controls.Remove(vs2);
				vs2.Dispose();
				vs2 = null;
				this.Controls.Remove(vs2Label);
				vs2Label.Dispose();
				vs2Label = null;
			}
			if (vs3 != null)
			{
				this.Controls.Remove(vs3);
				vs3.Dispose();
				vs3 = null;
				this.Controls.Remove(vs3Label);
				vs3Label.Dispose();
				vs3Label = null;
			}
			if (dateLine1 != null)
			{
				this.Controls.Remove(dateLine1);
				dateLine1.Dispose();
				dateLine1 = null;
			}
			if (dateLine2 != null)
			{
				this.Controls.Remove(dateLine2);
				dateLine2.Dispose();
				dateLine2 = null;
			}
			if (timeDots != null)
			{
				this.Controls.Remove(timeDots);
				timeDots.Dispose();
				timeDots = null;
			}
            vs1.SetIntegerRange(IntMin, IntMax, "{0:00}");
			vs1.Skin = TimeScrollSkin;
			vs1Label.Skin = Skin.LabelSkin;
			vs1Label.Text = IntegerValueString;
			// Integer mode never updates the value label, so it is cleared here.
			lblValue.Text = "";
		}

		/// <summary>
		/// Only refreshes the label; a day change cannot make the date invalid because the day
		/// range is already fitted to the month.
		/// </summary>
		void vs1_ValueChanged(object NewValue)
		{
			switch (valueType)
			{
				case ValueTypeEnum.Time:
					lblValue.Text = ((DateTime)this.Value).ToShortTimeString();
					break;
				case ValueTypeEnum.Date:
					lblValue.Text = ((DateTime)this.Value).ToString(dateformat);
					break;
			}
		}

		/// <summary>
		/// NewValue is the new month. The day range is rebuilt only when its length differs, and
		/// the old day is clamped. For example, day 31 followed by a change to April gives a range
		/// of 1 to 30 with day 30 selected.
		/// </summary>
		void vs2_ValueChanged(object NewValue)
		{
			switch (valueType)
			{
				case ValueTypeEnum.Time:
					lblValue.Text = ((DateTime)this.Value).ToShortTimeString();
					break;
				case ValueTypeEnum.Date:
			        int day = (int) (vs1.SelectedValue);
					int month = (int) (NewValue);
					int year = ((YearItem) vs3.SelectedValue).Year;
					int dim = DateTime.DaysInMonth(year, month);
					if (vs1.ValuesCount != dim)
					{
						vs1.SetIntegerRange(1, dim, "{0:00}");
						if (day <= dim)
							vs1.SelectedValue = day;
						else
							vs1.SelectedValue = dim;
					}
					lblValue.Text = ((DateTime)this.Value).ToString(dateformat);
					break;
			}
		}

		/// <summary>
		/// Only February depends on the year. Moving 29 February 2000 to 2001 gives 28 days, so the
		/// day drops to 28.
		/// </summary>
		void vs3_ValueChanged(object NewValue)
		{
			switch (valueType)
			{
				case ValueTypeEnum.Time:
					lblValue.Text = ((DateTime)this.Value).ToShortTimeString();
					break;
                case ValueTypeEnum.Date:
                    if ((int) vs2.SelectedValue == 2)
                    {
                        int day = (int) vs1.SelectedValue;
                        int year = ((YearItem) NewValue).Year;
                        int dim = DateTime.DaysInMonth(year, 2);
                        if (vs1.ValuesCount != dim)
                        {
                            vs1.SetIntegerRange(1, dim, "{0:00}");
                            if (day <= dim)
                                vs1.SelectedValue = day;
                            else
                                vs1.SelectedValue = dim;
                        }
                    }
				    lblValue.Text = ((DateTime) this.Value).ToString(dateformat);
					break;
			}
		}


		public string StringSet
		{
			get { return btnOk.Text; }
			set { btnOk.Text = value; }
		}

		public string StringCancel
		{
			get { return btnCancel.Text; }
			set { btnCancel.Text = value; }
		}

		ValueTypeEnum valueType;
		public ValueTypeEnum ValueType
		{
			get { return valueType; }
			// Does nothing when the mode is unchanged, and NotSet leaves the current controls as
			// they are; ShowInt relies on this by passing through NotSet to force integer mode to
			// rebuild.
			set
			{
				if (valueType != value)
				{
					valueType = value;
					switch (valueType)
					{
						case ValueTypeEnum.Time:
							SetTimeMode();
							break;
						case ValueTypeEnum.Date:
							SetDateMode();
							break;
						case ValueTypeEnum.Integer:
							SetIntMode();
							break;
					}
				}
			}
		}

		public object Value
		{
			// Returns null in NotSet mode. Time mode pins the date to 1 January 2000 and only the
			// hour and minute carry meaning; date mode returns midnight.
			get
			{
				object result = null;
				switch (valueType)
				{
					case ValueTypeEnum.Time:
						result = new DateTime(2000, 1, 1, (int)vs1.SelectedValue, (int)vs2.SelectedValue, 00);
						break;
					case ValueTypeEnum.Date:
						result = new DateTime(((YearItem)vs3.SelectedValue).Year, (int)vs2.SelectedValue, (int)vs1.SelectedValue, 0, 0, 0);
						break;
					case ValueTypeEnum.Integer:
						result = (int)vs1.SelectedValue;
						break;
				}
				return result;
			}
			// Requires a DateTime for the time and date modes and an int for integer mode, and the
			// matching mode must already be set. The year and month are set before the day, so any
			// day-range change from their handlers happens before the day is picked.
			set
			{
				switch (valueType)
				{
					case ValueTypeEnum.Time:
						DateTime dt1 = (DateTime)value;
						vs1.SelectedValue = dt1.Hour;
						vs2.SelectedValue = dt1.Minute;
						lblValue.Text = ((DateTime)value).ToShortTimeString();
						break;
					case ValueTypeEnum.Date:
						DateTime dt = (DateTime)value;
						vs3.SelectedValue = dt.Year;
						vs2.SelectedValue = dt.Month;
						vs1.SelectedValue = dt.Day;
						lblValue.Text = ((DateTime)value).ToString(dateformat);
						break;
					case ValueTypeEnum.Integer:
						vs1.SelectedValue = (int)value;
						break;
				}
			}
		}

		protected override void ApplySkin()
		{
			base.ApplySkin();
			if (btnCancel != null)
				btnCancel.Skin = Skin.ButtonSkin;
			if (btnOk != null)
				btnOk.Skin = Skin.ButtonSkin;
			if ((btnCancel != null) && (btnOk != null))
			{
				// Same centring as in the constructor, but based on the widths the buttons have
				// after the skin is applied.
				int b = (Screen.Width - btnCancel.Width - btnOk.Width - 10) / 2;
				btnOk.Margin = new Margin(b, null, null, 16);
				btnCancel.Margin = new Margin(null, null, b, 16);
			}
			Invalidate(InvalidationFlag.Appearance);
		}

		protected override void OnLayout()
		{
			// Positions are recomputed only when size or transformation is flagged, so a mode
			// change alone does not move the controls until such a flag is raised.
			if (CheckFlag(InvalidationFlag.Size | InvalidationFlag.Transformation))
			{
				// The value label sits two text heights above the top of the OK button.
				lblValue.Bounds = new Rectangle(0, btnOk.Top - 2 * lblValue.TextSize.Height, this.Width, lblValue.TextSize.Height);
				int x = 0, y = 0, tdw = 0;
				switch (ValueType)
				{
					case ValueTypeEnum.Integer:
						x = (Width - vs1.Width) / 2;
                        // Centres the caption, a 5-pixel gap and the selector between the title
                        // box and the value label. For example, with a title of 40, a label top of
                        // 340, a selector height of 200 and a caption of 20: 40 + (300 - 225) / 2
                        // = 77.
                        y = titleBox.Height + (lblValue.Top - titleBox.Height - (vs1.Height+5+vs1Label.TextSize.Height)) / 2;
						this.vs1Label.Bounds = new Rectangle(0, y, Width, vs1Label.TextSize.Height);
						this.vs1.Bounds = new Rectangle(x, y + 5 + vs1Label.Height, vs1.Width, vs1.Height);
						break;
					case ValueTypeEnum.Time:
					// The colon column is twice the colon's text width. Each caption is widened by
					// that amount and shifted left by half of it, so the captions tile edge to
					// edge over the selectors.
					tdw = timeDots.TextSize.Width * 2;
						x = (Width - vs1.Width * 2 - tdw) / 2;
                        y = titleBox.Height + (lblValue.Top - titleBox.Height - (vs1.Height + 5 + vs1Label.TextSize.Height)) / 2;
                        this.vs1Label.Bounds = new Rectangle(x - tdw / 2, y, vs1.Width+tdw, vs1Label.TextSize.Height);
						this.vs2Label.Bounds = new Rectangle(vs1Label.X + vs1Label.Width, vs1Label.Y, vs1Label.Width, vs1Label.TextSize.Height);
						this.vs1.Bounds = new Rectangle(x, y + 5 + vs1Label.Height, vs1.Width, vs1.Height);
						this.vs2.Bounds = new Rectangle(x + tdw + vs1.Width, vs1.Y, vs2.Width, vs2.Height);
						timeDots.Bounds = new Rectangle(vs1.X + vs1.Width, vs1.Y, tdw, vs1.Height);
						break;
					case ValueTypeEnum.Date:
					    // The dash width sets the gap between columns, and the captions are laid
					    // out the same way as in time mode. vs3 takes vs2's size.
					    int sw = dateLine1.TextSize.Width;
						x = (Width - vs1.Width * 3 - 2*sw) / 2;
                        y = titleBox.Height + (lblValue.Top - titleBox.Height - (vs1.Height + 5 + vs1Label.TextSize.Height)) / 2;
                        this.vs1Label.Bounds = new Rectangle(x - sw / 2, y, vs1.Width + sw, vs1Label.TextSize.Height);
                        this.vs2Label.Bounds = new Rectangle(vs1Label.X + vs1Label.Width, vs1Label.Y, vs1Label.Width, vs1Label.TextSize.Height);
                        this.vs3Label.Bounds = new Rectangle(vs2Label.X + vs1Label.Width, vs1Label.Y, vs1Label.Width, vs1Label.TextSize.Height);
						this.vs1.Bounds = new Rectangle(x, y + 5 + vs1Label.Height, vs1.Width, vs1.Height);
						this.vs2.Bounds = new Rectangle(vs1.X + sw + vs1.Width, vs1.Y, vs2.Width, vs2.Height);
						this.vs3.Bounds = new Rectangle(vs2.X + sw + vs2.Width, vs1.Y, vs2.Width, vs2.Height);
						dateLine1.Bounds = new Rectangle(vs1.X + vs1.Width, vs1.Y, sw, vs1.Height);
						dateLine2.Bounds = new Rectangle(vs2.X + vs2.Width, vs2.Y, sw, vs2.Height);
						break;
				}
			}
			base.OnLayout();
		}

		protected override void OnClosed(DialogResult result)
		{
			// Reads Value at close time, so the handler receives whatever the selectors show at
			// that moment, for either result.
			if (onClose != null)
				onClose(this, new DialogEventArgs() { Result = result, Value = Value });
		}

		public static ScrollInputDialog CreateDialog(FormBaseSkin DialogSkin)
		{
			// The constructor runs before DialogHeight is read, so h reflects the current screen
			// unless the skin sets a positive height.
			ScrollInputDialog result = new ScrollInputDialog(DialogSkin, "");
			int h = DialogHeight;
			if (DialogSkin.Height > 0)
				h = DialogSkin.Height;
			// Centres the dialog vertically, e.g. a view height of 800 and a dialog height of 500
			// gives margins of 150 top and bottom.
			int top = (ViewArea.Current.Height - h) / 2;
			result.Margin = new Margin(0, top, 0, top);
			result.StringSet = SetButtonString;
			result.StringCancel = CancelButtonString;
			result.TimeScrollSkin = ScrollIntegerSkin;
			return result;
		}

		public static void Show(FormBaseSkin DialogSkin, string Caption, object Value, ValueTypeEnum valueType, DialogResultEventHandler Handler)
		{
			ScrollInputDialog dlg = CreateDialog(DialogSkin);
			dlg.StringTitle = Caption;
			dlg.ValueType = valueType;
			// The value can only be applied after ValueType has created the selectors it writes
			// to.
			dlg.Value = Value;
			dlg.ShowModal(TransitionMode.ZoomIn, Handler);
		}

		public static void Show(ScrollInputDialog dlg, string Caption, object Value, ValueTypeEnum valueType, DialogResultEventHandler Handler)
		{
			dlg.StringTitle = Caption;
			dlg.ValueType = valueType;
			dlg.Value = Value;
			dlg.ShowModal(TransitionMode.ZoomIn, Handler);
		}

		public static void ShowInt(ScrollInputDialog dlg, string Caption, int Value, int Min, int Max, DialogResultEventHandler Handler)
		{
			dlg.StringTitle = Caption;
			dlg.IntMin = Min;
			dlg.IntMax = Max;
			// Resetting to NotSet first makes the Integer assignment always rerun SetIntMode, so
			// the new Min and Max take effect even when the dialog is already in integer mode.
			dlg.ValueType = ValueTypeEnum.NotSet;
			dlg.ValueType = ValueTypeEnum.Integer;
			dlg.Value = Value;
			dlg.ShowModal(TransitionMode.ZoomIn, Handler);
		}

		/// <summary>
		/// Must be assigned before CreateDialog, which copies it into each new dialog's
		/// TimeScrollSkin.
		/// </summary>
		public static ValueSelectorSkin ScrollIntegerSkin;
	}
}

/*
 * A Windows Forms control for picking a value through three side-by-side columns, each with a
 * title label, an up button, a value button and a down button. It works in one of three modes: a
 * calendar date, a clock time (24-hour, or 12-hour with an extra AM/PM button in a fourth column),
 * or a duration in hours, minutes and seconds. Arrow taps go through IncreaseDate and value taps
 * open a numeric dialog; both change the value only through the CurrentDate, CurrentTime or
 * CurrentSpan setters. Those setters call RefreshNumBtnStr, which rewrites the button texts.
 * Changing DateType or Is24Hour reruns initializeDateType, which maps fields to columns, lays them
 * out and refreshes the texts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.Application.Core;

namespace VALBERA.UI.Components
{
	public class ucDateTime : ucUserControl
	{
		public ucDateTime()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// Layout is suspended while colours, column mapping and images are set, so the child
			// controls are not laid out once for each change.
			SuspendLayout();

			lblTimeDate.ForeColor = lblTitle1.ForeColor
				= lblTitle2.ForeColor = lblTitle3.ForeColor = ThemesManager.Theme.FocusedTextClr;
			// This must run after InitializeComponent, because it uses the designer-created
			// buttons and labels and fills the btnValues and lblTitles arrays that the layout and
			// refresh code depend on.
			initializeDateType();

			btnUp1.Image = ImagesManager.General.SpinUp;
			btnDown1.Image = ImagesManager.General.SpinDown;
			btnUp2.Image = ImagesManager.General.SpinUp;
			btnDown2.Image = ImagesManager.General.SpinDown;
			btnUp3.Image = ImagesManager.General.SpinUp;
			btnDown3.Image = ImagesManager.General.SpinDown;
			
			ResumeLayout(false);
		}

		#region Private Fields

		/// <summary>
		/// Layout constants in pixels, used by SetControlsLocation to split the control's height
		/// into title, up, value and down rows.
		/// </summary>
		int xMargin = 5;
		int yMargin = 7;
		int mainyMargin = 15;
		int _titleBtnHeight = 31;
		int _panelTHeight = 53;
		int _bottomHeight = 17;

		/// <summary>
		/// Indexed by display column (0 to 2), not by field. initializeDateType fills these in an
		/// order that may follow the date format.
		/// </summary>
		ucLabel[] lblTitles = new ucLabel[3];
		ucButton[] btnUps = new ucButton[3];
		ucButton[] btnDowns = new ucButton[3];
		ucButton[] btnValues = new ucButton[3];

		System.Drawing.Font textFont = new Font("Lucida Sans Unicode", 22, FontStyle.Regular);

		/// <summary>
		/// The date, time and span modes each keep their own value field below; only the one
		/// matching this mode is shown and edited.
		/// </summary>
		DateType _dateType = DateType.TimeSpan;
		bool is24Hour = true;

		DateTime currentDate = DateTime.Now;
		DateTime currentTime = DateTime.Now;
		/// <summary>
		/// Year bounds are enforced by both the year arrows and the value dialog; the MaxYear and
		/// MinYear setters keep minYear no greater than maxYear.
		/// </summary>
		int maxYear = 2048;
		int minYear = 2021;
		int maxHour = 23;
		int minHour = 0;

		TimeSpan currentSpan = TimeSpan.Zero;
		/// <summary>
		/// Upper and lower limits on the whole number of hours in currentSpan. The span's minutes
		/// and seconds carry into this total.
		/// </summary>
		int maxHours = 9999;
		int minHours = 0;
		System.ComponentModel.IContainer components = null;
		#endregion

		#region Private Methods
		/// <summary>
		/// In date mode, each button's Tag gives the field it shows (0 year, 1 month, 2 day), so
		/// the text stays right whatever column order the date format chose. The time and span
		/// modes use the array index directly, because their order is always hour, minute, second.
		/// </summary>
		private void RefreshNumBtnStr()
		{
			if (DateType == DateType.YearMonthDay)
			{
				if (btnValues[0] != null)
				{
					foreach (ucButton btn in btnValues)
					{
						if (btn.Tag.ToString() == "0")
						{
							btn.Text = currentDate.Year.ToString();
						}
						else if (btn.Tag.ToString() == "1")
						{
							btn.Text = currentDate.Month.ToString();
						}
						else
						{
							btn.Text = currentDate.Day.ToString();
						}
					}
				}
			}
			else if (DateType == DateType.HourMinuteSecond)
			{
				int hour = currentTime.Hour;
				string ampmStr = AMText;
				bool isAM = false;
				// In 12-hour mode the hour is shown as 1 to 12 and the AM/PM button is updated
				// too. For example, 00:30 shows as 12 with AMText and 13:05 shows as 01 with
				// PMText.
				if (!is24Hour)
				{
					To12Hour(currentTime, out hour, out ampmStr, out isAM);
					btnAMPM.Text = ampmStr;
				}

				if (btnValues[0] != null)
				{
					btnValues[0].Text = hour.ToString("D2");
					btnValues[1].Text = currentTime.Minute.ToString("D2");
					btnValues[2].Text = currentTime.Second.ToString("D2");
				}
			}
			else
			{
				if (btnValues[0] != null)
				{
					// TotalHours is used rather than Hours so days fold into the hour column. For
					// example, 1 day 2 h 5 min shows 26, 5, 0.
					btnValues[0].Text = ((int)CurrentSpan.TotalHours).ToString();
					btnValues[1].Text = CurrentSpan.Minutes.ToString();
					btnValues[2].Text = CurrentSpan.Seconds.ToString();
				}
			}
		}

		private void initializeDateType()
		{
			// A value button's Tag is its field index (0, 1 or 2), and the arrow buttons in the
			// same column copy it below, so all three click handlers know which field to change.
			btnValue1.Tag = 0;
			btnValue2.Tag = 1;
			btnValue3.Tag = 2;

			switch (DateType)
			{
				case DateType.YearMonthDay:
					lblTitle1.Text = StringsManager.GetString("DateTime_Year");
					lblTitle2.Text = StringsManager.GetString("DateTime_Month");
					lblTitle3.Text = StringsManager.GetString("DateTime_Day");
					// When the format starts with "MM", columns show month, day, year; when it
					// starts with "dd", they show day, month, year; otherwise year, month, day.
					// Each column's title label is moved with its value button.
					if (DateTimeEx.DateFormat.StartsWith("MM"))
					{
						btnValues[0] = btnValue2;
						btnValues[1] = btnValue3;
						btnValues[2] = btnValue1;

						lblTitles[0] = lblTitle2;
						lblTitles[1] = lblTitle3;
						lblTitles[2] = lblTitle1;
					}
					else if (DateTimeEx.DateFormat.StartsWith("dd"))
					{
						btnValues[0] = btnValue3;
						btnValues[1] = btnValue2;
						btnValues[2] = btnValue1;

						lblTitles[0] = lblTitle3;
						lblTitles[1] = lblTitle2;
						lblTitles[2] = lblTitle1;
					}
					else
					{
						btnValues[0] = btnValue1;
						btnValues[1] = btnValue2;
						btnValues[2] = btnValue3;

						lblTitles[0] = lblTitle1;
						lblTitles[1] = lblTitle2;
						lblTitles[2] = lblTitle3;
					}
					break;

				case DateType.HourMinuteSecond:
					btnValues[0] = btnValue1;
					btnValues[1] = btnValue2;
					btnValues[2] = btnValue3;

					lblTitles[0] = lblTitle1;
					lblTitles[1] = lblTitle2;
					lblTitles[2] = lblTitle3;

					lblTitles[0].Text = StringsManager.GetString("DateTime_Hour");
					lblTitles[1].Text = StringsManager.GetString("DateTime_Minute");
					lblTitles[2].Text = StringsManager.GetString("DateTime_Second");
					break;

				case DateType.TimeSpan:
					btnValues[0] = btnValue1;
					btnValues[1] = btnValue2;
					btnValues[2] = btnValue3;

					lblTitles[0] = lblTitle1;
					lblTitles[1] = lblTitle2;
					lblTitles[2] = lblTitle3;

					lblTitles[0].Text = StringsManager.GetString("DateTime_Hour");
					lblTitles[1].Text = StringsManager.GetString("DateTime_Minute");
					lblTitles[2].Text = StringsManager.GetString("DateTime_Second");
					break;
			}

			btnUps = new ucButton[]{	btnUp1,
			btnUp2,
			btnUp3};
			btnDowns = new ucButton[]{	btnDown1,
			btnDown2,
			btnDown3};

			// The arrows in column k take the field index of the value button placed in column k.
			// For example, with an "MM" format btnUp1 gets Tag 1 and steps the month.
			btnUp1.Tag = btnDown1.Tag = btnValues[0].Tag;
			btnUp2.Tag = btnDown2.Tag = btnValues[1].Tag;
			btnUp3.Tag = btnDown3.Tag = btnValues[2].Tag;

			SetControlsLocation();
			RefreshNumBtnStr();
		}

		/// <summary>
		/// Both branches split the height the same way. At the designer size of 430 by 300,
		/// btnHeight is (300-15-53-31-7-17-30)/3 = 49 and btnValueHeight is 64. The 24-hour and
		/// other modes use three columns, each (430-20)/3 = 136 wide. The 12-hour mode uses four
		/// columns, each (430-25)/4 = 101 wide; column 0 holds the AM/PM button and the three
		/// fields shift right by one column.
		/// </summary>
		private void SetControlsLocation()
		{
			int btnWidth, titleHeight, btnHeight, btnValueHeight;
			if (_dateType == DateType.HourMinuteSecond && !is24Hour)
			{
				btnWidth = (Size.Width - xMargin * 5) / 4;
				btnHeight = (Size.Height - 15 - _panelTHeight - _titleBtnHeight - yMargin - _bottomHeight - mainyMargin * 2) / 3;
				btnValueHeight = btnHeight + 15;

				lblTimeDate.Width = Width;

				btnAMPM.Visible=true;
				btnAMPM.Size = new Size(btnWidth, btnValueHeight);
				btnAMPM.Location = new Point(xMargin, _panelTHeight + yMargin + _titleBtnHeight + btnHeight + mainyMargin);

				// The loops run only once initializeDateType has filled the arrays; OnResize can
				// call this method before then.
				if (btnValues[0] != null)
				{
					for (int i = 0; i < lblTitles.Length; i++)
					{
						lblTitles[i].Size = new Size(btnWidth, _titleBtnHeight);
						lblTitles[i].Location = new Point(xMargin + (xMargin + btnWidth) * (i + 1), _panelTHeight);
					}

					for (int i = 0; i < btnUps.Length; i++)
					{
						btnUps[i].Size = new Size(btnWidth, btnHeight);
						btnUps[i].Location = new Point(xMargin + (xMargin + btnWidth) * (i + 1),
													   _panelTHeight + yMargin + _titleBtnHeight);
					}

					for (int i = 0; i < btnValues.Length; i++)
					{
						btnValues[i].Size = new Size(btnWidth, btnValueHeight);
						btnValues[i].Location = new Point(xMargin + (xMargin + btnWidth) * (i + 1),
														  _panelTHeight + yMargin + _titleBtnHeight + btnHeight + mainyMargin);
					}

					for (int i = 0; i < btnDowns.Length; i++)
					{
						btnDowns[i].Size = new Size(btnWidth, btnHeight);
						btnDowns[i].Location = new Point(xMargin + (xMargin + btnWidth) * (i + 1),
														 _panelTHeight + yMargin + _titleBtnHeight + btnHeight + mainyMargin * 2 + btnValueHeight);
					}
				}
			}
			else
			{
				btnWidth = (Size.Width - xMargin * 4) / 3;
				btnHeight = (Size.Height - 15 - _panelTHeight - _titleBtnHeight - yMargin - _bottomHeight - mainyMargin * 2) / 3;
				btnValueHeight = btnHeight + 15;

				lblTimeDate.Width = Width;

				btnAMPM.Visible = false;

				if (btnValues[0] != null)
				{
					for (int i = 0; i < lblTitles.Length; i++)
					{
						lblTitles[i].Size = new Size(btnWidth, _titleBtnHeight);
						lblTitles[i].Location = new Point(xMargin + (xMargin + btnWidth) * i, _panelTHeight);
					}

					for (int i = 0; i < btnUps.Length; i++)
					{
						btnUps[i].Size = new Size(btnWidth, btnHeight);
						btnUps[i].Location = new Point(xMargin + (xMargin + btnWidth) * i,
													   _panelTHeight + yMargin + _titleBtnHeight);
					}

					for (int i = 0; i < btnValues.Length; i++)
					{
						btnValues[i].Size = new Size(btnWidth, btnValueHeight);
						btnValues[i].Location = new Point(xMargin + (xMargin + btnWidth) * i,
														  _panelTHeight + yMargin + _titleBtnHeight + btnHeight + mainyMargin);
					}

					for (int i = 0; i < btnDowns.Length; i++)
					{
						btnDowns[i].Size = new Size(btnWidth, btnHeight);
						btnDowns[i].Location = new Point(xMargin + (xMargin + btnWidth) * i,
														 _panelTHeight + yMargin + _titleBtnHeight + btnHeight + mainyMargin * 2 + btnValueHeight);
					}
				}
			}
		}

		/// <summary>
		/// This flips the time between the two halves of the same day. An hour from 0 to 11 gains
		/// 12, and an hour from 12 to 23 loses 12, so the date never changes.
		/// </summary>
		private void btnAMPM_Tapped(object sender, EventArgs e)
		{
			if(GetIsAM(CurrentTime))
			{
				CurrentTime = CurrentTime.Add(new TimeSpan(12, 0, 0));
			}
			else
			{
				CurrentTime = CurrentTime.Subtract(new TimeSpan(12, 0, 0));
			}
		}

		private void btnUps_Click(object sender, EventArgs e)
		{
			VALBERA.Windows.Forms.ucButton sendBtn = sender as VALBERA.Windows.Forms.ucButton;
			// The Tag here is the field index copied from the column's value button, not the
			// column position.
			int j = int.Parse(sendBtn.Tag.ToString());

			IncreaseDate(btnValues, j, 1);
		}

		private void btnDowns_Click(object sender, EventArgs e)
		{
			VALBERA.Windows.Forms.ucButton sendBtn = sender as VALBERA.Windows.Forms.ucButton;
			int j = int.Parse(sendBtn.Tag.ToString());

			IncreaseDate(btnValues, j, -1);
		}

		/// <summary>
		/// This opens a numeric dialog that is limited to the selected field's current range. On
		/// OK, it applies the difference between the new and old values through the matching Add
		/// method, so the other fields are kept.
		/// </summary>
		private void btnValue_Click(object sender, EventArgs e)
		{
			VALBERA.Windows.Forms.ucButton sendBtn = sender as VALBERA.Windows.Forms.ucButton;
			int i = int.Parse(sendBtn.Tag.ToString());

			string title = string.Empty;
			double currentValue = double.NaN;
			double min = double.NaN;
			double max = double.NaN;

			switch (DateType)
			{
				case DateType.YearMonthDay:
					if (i == 0)
					{
						title = StringsManager.GetString("DateTime_Year");
						currentValue = currentDate.Year;
						min = minYear;
						max = maxYear;
					}
					else if (i == 1)
					{
						title = StringsManager.GetString("DateTime_Month");
						currentValue = currentDate.Month;
						min = 1;
						max = 12;
					}
					else
					{
						title = StringsManager.GetString("DateTime_Day");
						currentValue = currentDate.Day;
						min = 1;
						// The day limit uses the Gregorian leap rule. For example, February 2024
						// allows 29 days, while February 2100 allows 28.
						max = dayInMonth[currentDate.Month - 1];
						if (currentDate.Year % 4 == 0 && currentDate.Month == 2)
						{
							if (currentDate.Year % 100 != 0 || currentDate.Year % 400 == 0)
							{
								max++;
							}
						}
					}
					break;

				case DateType.HourMinuteSecond:
					if (i == 0)
					{
						title = StringsManager.GetString("DateTime_Hour");
						int hourIn24;
						if (is24Hour)
						{
							hourIn24 = currentTime.Hour;
						}
						else
						{
							string ampmStr;
							bool isAM;
							// In 12-hour mode the dialog edits the 1-to-12 hour, and MinHour and
							// MaxHour are 1 and 12 (set by Is24Hour).
							To12Hour(currentTime, out hourIn24, out ampmStr, out isAM);
						}
						currentValue = hourIn24;
						min = minHour;
						max = maxHour;
					}
					else if (i == 1)
					{
						title = StringsManager.GetString("DateTime_Minute");
						currentValue = currentTime.Minute;
						min = 0;
						max = 59;
					}
					else
					{
						title = StringsManager.GetString("DateTime_Second");
						currentValue = currentTime.Second;
						min = 0;
						max = 59;
					}
					break;

				case DateType.TimeSpan:
					if (i == 0)
					{
						currentValue = (int)currentSpan.TotalHours;
						min = minHours;
						max = maxHours;
					}
					else if (i == 1)
					{
						title = StringsManager.GetString("DateTime_Minute");
						currentValue = currentSpan.Minutes;
						min = 0;
						max = 59;
					}
					else
					{
						title = StringsManager.GetString("DateTime_Second");
						currentValue = currentSpan.Seconds;
						min = 0;
						max = 59;
					}
					break;
			}

			using (NewNumericBox numBox = new NewNumericBox(min, max,0,null))
			{
				numBox.Style = VALBERA.Windows.Forms.TextStyle.Click_Down_only;
				numBox.TextSelected = true;
				numBox.Title = title;
				numBox.Value = currentValue;
				if (numBox.ShowDialog() == DialogResult.OK)
				{
					switch (DateType)
					{
						case DateType.YearMonthDay:
							if (i == 0)
							{
								int minus = (int)numBox.Value - currentDate.Year;
								CurrentDate = CurrentDate.AddYears(minus);
							}
							else if (i == 1)
							{
								int minus = (int)numBox.Value - currentDate.Month;
								// AddMonths clamps the day to the new month's length. For example,
								// 31 January moved to month 2 becomes 28 or 29 February.
								CurrentDate = CurrentDate.AddMonths(minus);
							}
							else
							{
								int minus = (int)numBox.Value - currentDate.Day;
								CurrentDate = CurrentDate.AddDays(minus);
							}
							break;

						case DateType.HourMinuteSecond:
							if (i == 0)
							{
								if (is24Hour)
								{
									int minus = (int)numBox.Value - CurrentTime.Hour;
									CurrentTime = CurrentTime.Add(new TimeSpan(minus, 0, 0));
								}
								else
								{
									// The AM/PM half of the old time is kept. For example, 3 PM
									// with 7 entered gives 19:00.
									bool isAM = GetIsAM(currentTime);
									int hourIn24;
									if (To24Hour((int)numBox.Value, isAM, out hourIn24))
									{
										CurrentTime = new DateTime(CurrentTime.Year, CurrentTime.Month,
											CurrentTime.Day, hourIn24,
											CurrentTime.Minute, CurrentTime.Second);
									}
									else
										Core.Sound.Error();
								}
							}
							else if (i == 1)
							{
								int minus = (int)numBox.Value - CurrentTime.Minute;
								CurrentTime = CurrentTime.Add(new TimeSpan(0, minus, 0));
							}
							else
							{
								int minus = (int)numBox.Value - CurrentTime.Second;
								CurrentTime = CurrentTime.Add(new TimeSpan(0, 0, minus));
							}
							break;

						case DateType.TimeSpan:
							if (i == 0)
							{
								// Hours are replaced by applying the difference from the
								// whole-hour total. Any minutes and seconds in the span stay as
								// they were.
								int minus = (int)numBox.Value - (int)currentSpan.TotalHours;
								CurrentSpan = CurrentSpan.Add(new TimeSpan(minus, 0, 0));
							}
							else if (i == 1)
							{
								int minus = (int)numBox.Value - currentSpan.Minutes;
								CurrentSpan = CurrentSpan.Add(new TimeSpan(0, minus, 0));
							}
							else
							{
								int minus = (int)numBox.Value - currentSpan.Seconds;
								CurrentSpan = CurrentSpan.Add(new TimeSpan(0, 0, minus));
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Stepping a date field wraps inside its own range instead of carrying into the next
		/// field. The year stops at the limits and returns false; the time fields are added
		/// straight to the DateTime. The btnValues argument is not read.
		/// </summary>
		private bool IncreaseDate(ucButton[] btnValues, int type, int delta)
		{
			switch (DateType)
			{
				case DateType.YearMonthDay:
					if (type == 0)
					{
						if (CurrentDate.Year + delta >= minYear && CurrentDate.Year + delta <= maxYear)
						{
							CurrentDate = CurrentDate.AddYears(delta);
							return true;
						}
						return false;
					}
					else if (type == 1)
					{
						// The month wraps within the same year. January down becomes December
						// (+11), and December up becomes January (-11).
						if (delta + currentDate.Month == 0)
						{
							CurrentDate = currentDate.AddMonths(11);
						}
						else if (delta + currentDate.Month == 13)
						{
							CurrentDate = currentDate.AddMonths(-11);
						}
						else
						{
							CurrentDate = currentDate.AddMonths(delta);
						}
						return true;
					}
					else
					{
						// The day wraps within the month. For example, 1 March down becomes 31
						// March, and 29 February 2024 up becomes 1 February 2024.
						int days = dayInMonth[currentDate.Month - 1];
						if (currentDate.Year % 4 == 0 && currentDate.Month == 2)
						{
							if (currentDate.Year % 100 != 0 || currentDate.Year % 400 == 0)
							{
								days++;
							}
						}

						if (delta + currentDate.Day == 0)
						{
							CurrentDate = CurrentDate.AddDays(days - 1);
						}
						else if (delta + currentDate.Day == days + 1)
						{
							CurrentDate = CurrentDate.AddDays(1 - days);
						}
						else
						{
							CurrentDate = CurrentDate.AddDays(delta);
						}
						return true;
					}

				case DateType.HourMinuteSecond:
					if (type == 0)
					{
						CurrentTime = CurrentTime.Add(new TimeSpan(delta, 0, 0));
						return true;
					}
					else if (type == 1)
					{
						CurrentTime = CurrentTime.Add(new TimeSpan(0, delta, 0));
						return true;
					}
					else
					{
						CurrentTime = CurrentTime.Add(new TimeSpan(0, 0, delta));
						return true;
					}

				case DateType.TimeSpan:
					if (type == 0)
					{
						if ((int)CurrentSpan.TotalHours + delta >= minHours &&
							(int)CurrentSpan.TotalHours + delta <= maxHours)
						{
							CurrentSpan = CurrentSpan.Add(new TimeSpan(delta, 0, 0));
							return true;
						}
						return false;
					}
					else if (type == 1)
					{
						// A minute or second step is checked on the resulting span, so carries are
						// allowed. For example, 0:59:00 plus one minute gives 1:00:00. Results
						// below zero or above maxHours whole hours are rejected.
						TimeSpan temp = CurrentSpan.Add(new TimeSpan(0, delta, 0));
						if ((int)temp.TotalHours > maxHours || temp.TotalSeconds < 0)
						{
							return false;
						}
						else
						{
							CurrentSpan = temp;
							return true;
						}
					}
					else
					{
						TimeSpan temp = CurrentSpan.Add(new TimeSpan(0, 0, delta));
						if ((int)temp.TotalHours > maxHours || temp.TotalSeconds < 0)
						{
							return false;
						}
						else
						{
							CurrentSpan = temp;
							return true;
						}
					}

			}
			return false;
		}

		#endregion

		#region Protected Methods
		/// <summary>
		/// The frame is drawn into an off-screen bitmap and copied in one step. The border is inset
		/// by half the pen width so the whole stroke stays inside the control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Bitmap bitmap = new Bitmap(Width, Height);

			Graphics g = Graphics.FromImage(bitmap);

			Region region = new Region(this.ClientRectangle);
			g.Clip = region;
			g.Clear(this.BackColor);

			if (this.Border)
			{
				Pen p = new Pen(this.BorderColor, this.BorderWidth);
				g.DrawRectangle(p, this.BorderWidth / 2, this.BorderWidth / 2, Width - this.BorderWidth, Height - this.BorderWidth);
				p.Dispose();
			}
			e.Graphics.DrawImage(bitmap, 0, 0,
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				 GraphicsUnit.Pixel);

			g.Dispose();
			bitmap.Dispose();
			region.Dispose();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Columns are re-laid out for the new size, and then the control is repainted.
			SetControlsLocation();

			this.Refresh();
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The setter is ignored in design mode. A replaced font is disposed only when it is not
		/// listed in the theme's static font list, so shared theme fonts stay alive. The new font
		/// is applied only to the three value buttons.
		/// </summary>
		public override Font Font
		{
			set
			{
				if (!IsDesignMode)
				{
					if (this.textFont != value)
					{
						Font temp = this.textFont;
						this.textFont = value;
						this.btnValue1.Font = this.btnValue2.Font = btnValue3.Font = value;
						if (temp != null)
						{
							if (!ThemesManager.Theme.StaticFontList.Contains(temp))
							{
								temp.Dispose();
								temp = null;
							}
						}
					}
				}
			}
			get
			{
				return this.textFont;
			}
		}

		public new Size Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		public string TitleText
		{
			get
			{
				return lblTimeDate.Text;
			}

			set
			{
				lblTimeDate.Text = value;
			}
		}

		public DateType DateType
		{
			get
			{
				return _dateType;
			}
			set
			{
				_dateType = value;
				// This remaps the columns, the titles and the arrow Tags for the new mode and
				// redraws the texts.
				initializeDateType();
			}
		}

		public bool Is24Hour
		{
			get
			{
				return is24Hour;
			}
			set
			{
				// MaxHour is set before MinHour, so neither setter clamps against the old bound
				// during the switch. For example, going from 0..23 to 1..12 sets Max 12 (≥ 0) and
				// then Min 1 (≤ 12).
				is24Hour = value;
				if (is24Hour)
				{
					MaxHour = 23;
					MinHour = 0;
				}
				else
				{
					MaxHour = 12;
					MinHour = 1;
				}
				initializeDateType();
			}
		}

		public DateTime CurrentDate
		{
			get
			{
				return currentDate;
			}

			set
			{
				currentDate = value;
				RefreshNumBtnStr();
			}
		}
		
		/// <summary>
		/// Returning false keeps the Windows Forms designer from writing this current-time-based
		/// value into generated code.
		/// </summary>
		private bool ShouldSerializeCurrentDate() { return false; }

		public DateTime CurrentTime
		{
			get
			{
				return currentTime;
			}

			set
			{
				currentTime = value;
				RefreshNumBtnStr();
			}
		}

		private bool ShouldSerializeCurrentTime() { return false; }

		public int MaxYear
		{
			get
			{
				return maxYear;
			}
			set
			{
				// Each bound clamps against the other instead of throwing. For example, with the
				// range 2021 to 2048, setting MinYear to 2050 leaves it at 2048, so raise MaxYear
				// first when moving the range up.
				if (value >= minYear)
					maxYear = value;
				else
					maxYear = minYear;
			}
		}

		public int MinYear
		{
			get
			{
				return minYear;
			}
			set
			{
				if (value <= maxYear)
					minYear = value;
				else
					minYear = maxYear;
			}
		}

		public int MaxHour
		{
			get
			{
				return maxHour;
			}
			set
			{
				if (value >= minHour)
					maxHour = value;
				else
					maxHour = minHour;
			}
		}

		public int MinHour
		{
			get
			{
				return minHour;
			}
			set
			{
				if (value <= maxHour)
					minHour = value;
				else
					minHour = maxHour;
			}
		}

		public TimeSpan CurrentSpan
		{
			get
			{
				return currentSpan;
			}
			set
			{
				currentSpan = value;
				RefreshNumBtnStr();
			}
		}

		private bool ShouldSerializeCurrentSpan() { return false; }

		public int MaxHours
		{
			get
			{
				return maxHours;
			}
			set
			{
				if (value >= minHours)
					maxHours = value;
				else
					maxHours = minHours;
			}
		}

		public int MinHours
		{
			get
			{
				return minHours;
			}
			set
			{
				if (value <= maxHours)
					minHours = value;
				else
					minHours = maxHours;
			}
		}

		public string TimeDateStr
		{
			get
			{
				return lblTimeDate.Text;
			}
			set
			{
				lblTimeDate.Text = value;
			}
		}

		#endregion

		#region Static Properties and Methods
		/// <summary>
		/// Day counts for January to December in a non-leap year. February's count is raised by one
		/// where the leap rule applies.
		/// </summary>
		private static int[] dayInMonth = new int[]{31,28,31,30,31,30,31,31,30,31,30,31};

		/// <summary>
		/// These are read once, when the type is first used, so a later change of language does not
		/// update the AM/PM text.
		/// </summary>
		private static readonly string AMText = StringsManager.GetString("AM");
		private static readonly string PMText = StringsManager.GetString("PM");

		/// <summary>
		/// This maps hour 0 to 12 AM, hours 1 to 11 to AM, hour 12 to 12 PM, and hours 13 to 23 to
		/// hour minus 12 PM. For example, 18 gives 6 with PMText.
		/// </summary>
		public static void To12Hour(DateTime time, out int hourIn12, out string ampmStr, out bool isAM)
		{
			hourIn12 = 1;
			ampmStr = AMText;
			isAM = true;
			if (time.Hour == 0)
			{
				ampmStr = AMText;
				hourIn12 = 12;
				isAM = true;
			}
			else if (time.Hour >= 1 && time.Hour < 12)
			{
				ampmStr = AMText;
				hourIn12 = time.Hour;
				isAM = true;
			}
			else if (time.Hour == 12)
			{
				ampmStr = PMText;
				hourIn12 = time.Hour;
				isAM = false;
			}
			else
			{
				ampmStr = PMText;
				hourIn12 = time.Hour - 12;
				isAM = false;
			}
		}

		private static bool GetIsAM(DateTime time)
		{
			if (time.Hour == 0 || ( time.Hour >= 1 &&  time.Hour < 12 ))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This reverses To12Hour: 12 AM gives 0, 12 PM gives 12, and 1 to 11 PM gives 13 to 23.
		/// Any hour outside 1 to 12 returns false with hourIn24 set to 0.
		/// </summary>
		public static bool To24Hour(int hourIn12,bool isAm, out int hourIn24)
		{
			bool result = false;
			hourIn24 = 0;
			if(hourIn12>=1 && hourIn12<12)
			{
				if(isAm)
				{
					hourIn24 = hourIn12;
				}
				else
				{
					hourIn24 = 12 + hourIn12;
				}
				result = true;
			}
			else if(hourIn12==12)
			{
				if(isAm)
				{
					hourIn24 = 0;
				}
				else
				{
					hourIn24 = 12;
				}
				result = true;
			}
			return result;
		}
		#endregion

		#region Clean Up Any Resources Being Used
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The same ownership rule as the Font setter applies here: the font is disposed unless
			// it is one of the theme's static fonts.
			if (!IsDesignMode)
			{
				if (this.textFont != null)
				{
					if (!ThemesManager.Theme.StaticFontList.Contains(textFont))
					{
						textFont.Dispose();
						textFont = null;
					}
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		
		/// <summary> 
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblTitle1 = new VALBERA.Windows.Forms.ucLabel();
			this.lblTitle2 = new VALBERA.Windows.Forms.ucLabel();
			this.lblTitle3 = new VALBERA.Windows.Forms.ucLabel();
			this.btnUp1 = new VALBERA.Windows.Forms.ucButton();
			this.btnUp2 = new VALBERA.Windows.Forms.ucButton();
			this.btnUp3 = new VALBERA.Windows.Forms.ucButton();
			this.btnValue1 = new VALBERA.Windows.Forms.ucButton();
			this.btnValue2 = new VALBERA.Windows.Forms.ucButton();
			this.btnValue3 = new VALBERA.Windows.Forms.ucButton();
			this.btnDown1 = new VALBERA.Windows.Forms.ucButton();
			this.btnDown2 = new VALBERA.Windows.Forms.ucButton();
			this.btnDown3 = new VALBERA.Windows.Forms.ucButton();
			this.lblTimeDate = new VALBERA.Windows.Forms.ucLabel();
			this.btnAMPM = new VALBERA.Windows.Forms.ucButton();
			this.SuspendLayout();
			// 
			// lblTitle1
			// 
			this.lblTitle1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblTitle1.Location = new System.Drawing.Point(71, 50);
			this.lblTitle1.Name = "lblTitle1";
			this.lblTitle1.Size = new System.Drawing.Size(115, 31);
			this.lblTitle1.TabIndex = 1;
			this.lblTitle1.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Horizontal;
			// 
			// lblTitle2
			// 
			this.lblTitle2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblTitle2.Location = new System.Drawing.Point(191, 50);
			this.lblTitle2.Name = "lblTitle2";
			this.lblTitle2.Size = new System.Drawing.Size(115, 31);
			this.lblTitle2.TabIndex = 2;
			this.lblTitle2.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Horizontal;
			// 
			// lblTitle3
			// 
			this.lblTitle3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblTitle3.Location = new System.Drawing.Point(311, 50);
			this.lblTitle3.Name = "lblTitle3";
			this.lblTitle3.Size = new System.Drawing.Size(115, 31);
			this.lblTitle3.TabIndex = 3;
			this.lblTitle3.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Horizontal;
			// 
			// btnUp1
			// 
			this.btnUp1.Location = new System.Drawing.Point(71, 88);
			this.btnUp1.Name = "btnUp1";
			this.btnUp1.Size = new System.Drawing.Size(115, 50);
			this.btnUp1.TabIndex = 4;
			this.btnUp1.TextHeight = 50;
			this.btnUp1.TransParent = true;
			this.btnUp1.Tapped += new System.EventHandler(this.btnUps_Click);
			// 
			// btnUp2
			// 
			this.btnUp2.Location = new System.Drawing.Point(191, 88);
			this.btnUp2.Name = "btnUp2";
			this.btnUp2.Size = new System.Drawing.Size(115, 50);
			this.btnUp2.TabIndex = 5;
			this.btnUp2.TextHeight = 50;
			this.btnUp2.TransParent = true;
			this.btnUp2.Tapped += new System.EventHandler(this.btnUps_Click);
			// 
			// btnUp3
			// 
			this.btnUp3.Location = new System.Drawing.Point(311, 88);
			this.btnUp3.Name = "btnUp3";
			this.btnUp3.Size = new System.Drawing.Size(115, 50);
			this.btnUp3.TabIndex = 6;
			this.btnUp3.TextHeight = 50;
			this.btnUp3.TransParent = true;
			this.btnUp3.Tapped += new System.EventHandler(this.btnUps_Click);
			// 
			// btnValue1
			// 
			this.btnValue1.Border = true;
			this.btnValue1.Location = new System.Drawing.Point(71, 153);
			this.btnValue1.Name = "btnValue1";
			this.btnValue1.Size = new System.Drawing.Size(115, 65);
			this.btnValue1.TabIndex = 7;
			this.btnValue1.TextHeight = 50;
			this.btnValue1.TransParent = false;
			this.btnValue1.Tapped += new System.EventHandler(this.btnValue_Click);
			// 
			// btnValue2
			// 
			this.btnValue2.Border = true;
			this.btnValue2.Location = new System.Drawing.Point(191, 153);
			this.btnValue2.Name = "btnValue2";
			this.btnValue2.Size = new System.Drawing.Size(115, 65);
			this.btnValue2.TabIndex = 8;
			this.btnValue2.TextHeight = 50;
			this.btnValue2.TransParent = false;
			this.btnValue2.Tapped += new System.EventHandler(this.btnValue_Click);
			// 
			// btnValue3
			// 
			this.btnValue3.Border = true;
			this.btnValue3.Location = new System.Drawing.Point(311, 153);
			this.btnValue3.Name = "btnValue3";
			this.btnValue3.Size = new System.Drawing.Size(115, 65);
			this.btnValue3.TabIndex = 9;
			this.btnValue3.TextHeight = 50;
			this.btnValue3.TransParent = false;
			this.btnValue3.Tapped += new System.EventHandler(this.btnValue_Click);
			// 
			// btnDown1
			// 
			this.btnDown1.Location = new System.Drawing.Point(71, 233);
			this.btnDown1.Name = "btnDown1";
			this.btnDown1.Size = new System.Drawing.Size(115, 50);
			this.btnDown1.TabIndex = 10;
			this.btnDown1.TextHeight = 50;
			this.btnDown1.TransParent = true;
			this.btnDown1.Tapped += new System.EventHandler(this.btnDowns_Click);
			// 
			// btnDown2
			// 
			this.btnDown2.Location = new System.Drawing.Point(191, 233);
			this.btnDown2.Name = "btnDown2";
			this.btnDown2.Size = new System.Drawing.Size(115, 50);
			this.btnDown2.TabIndex = 11;
			this.btnDown2.TextHeight = 50;
			this.btnDown2.TransParent = true;
			this.btnDown2.Tapped += new System.EventHandler(this.btnDowns_Click);
			// 
			// btnDown3
			// 
			this.btnDown3.Location = new System.Drawing.Point(311, 233);
			this.btnDown3.Name = "btnDown3";
			this.btnDown3.Size = new System.Drawing.Size(115, 50);
			this.btnDown3.TabIndex = 12;
			this.btnDown3.TextHeight = 50;
			this.btnDown3.TransParent = true;
			this.btnDown3.Tapped += new System.EventHandler(this.btnDowns_Click);
			// 
			// lblTimeDate
			// 
			this.lblTimeDate.Border = true;
			this.lblTimeDate.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.lblTimeDate.Location = new System.Drawing.Point(0, 0);
			this.lblTimeDate.Name = "lblTimeDate";
			this.lblTimeDate.Size = new System.Drawing.Size(430, 50);
			this.lblTimeDate.TabIndex = 0;
			this.lblTimeDate.TextImageRelationStyle = VALBERA.Windows.Forms.TextImageRelationStyle.Horizontal;
			// 
			// btnAMPM
			// 
			this.btnAMPM.Border = true;
			this.btnAMPM.Location = new System.Drawing.Point(0, 153);
			this.btnAMPM.Name = "btnAMPM";
			this.btnAMPM.Size = new System.Drawing.Size(115, 65);
			this.btnAMPM.TabIndex = 13;
			this.btnAMPM.TextHeight = 50;
			this.btnAMPM.TransParent = false;
			this.btnAMPM.Tapped+= new EventHandler(btnAMPM_Tapped);
			// 
			// ucDateTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.btnDown3);
			this.Controls.Add(this.btnDown2);
			this.Controls.Add(this.btnDown1);
			this.Controls.Add(this.btnValue3);
			this.Controls.Add(this.btnValue2);
			this.Controls.Add(this.btnValue1);
			this.Controls.Add(this.btnUp3);
			this.Controls.Add(this.btnUp2);
			this.Controls.Add(this.btnUp1);
			this.Controls.Add(this.lblTitle3);
			this.Controls.Add(this.lblTitle2);
			this.Controls.Add(this.lblTitle1);
			this.Controls.Add(this.lblTimeDate);
			this.Controls.Add(this.btnAMPM);
			this.Name = "ucDateTime";
			this.Size = new System.Drawing.Size(430, 300);
			this.ResumeLayout(false);

		}

		private VALBERA.Windows.Forms.ucLabel lblTitle1;
		private VALBERA.Windows.Forms.ucLabel lblTitle2;
		private VALBERA.Windows.Forms.ucLabel lblTitle3;
		private VALBERA.Windows.Forms.ucButton btnUp1;
		private VALBERA.Windows.Forms.ucButton btnUp2;
		private VALBERA.Windows.Forms.ucButton btnUp3;
		private VALBERA.Windows.Forms.ucButton btnValue1;
		private VALBERA.Windows.Forms.ucButton btnValue2;
		private VALBERA.Windows.Forms.ucButton btnValue3;
		private VALBERA.Windows.Forms.ucButton btnDown1;
		private VALBERA.Windows.Forms.ucButton btnDown2;
		private VALBERA.Windows.Forms.ucButton btnDown3;
		private VALBERA.Windows.Forms.ucLabel lblTimeDate;
		private VALBERA.Windows.Forms.ucButton btnAMPM;
		#endregion
	}
}

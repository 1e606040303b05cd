/*
 * A user control that shows a finished data-logger recording as a line chart of every channel,
 * plus flip-tab pages of per-channel limit readings. InitPara must be called first. It stores the
 * header, logger name and record-to-offset map, splits the channel colours, sizes the time axis,
 * builds the channel pages from the data file's first line, and starts a background reader. The
 * reader parses every sampleRate-th record into per-channel point lists under a lock. After each
 * record it asks the UI thread to redraw, which copies each list and rescales its Y range from the
 * header limits and range text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALBERA.Apps.Chart;
using VALBERA.App.DataLogger.LoggerEntity;
using VALBERA.App.DataLogger.Tool;
using VALBERA.Core;
using VALBERA.Module.BaseChannels;
using VALBERA.Resources;
using VALBERA.Windows.Forms;
using SelreFen.OS;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using System.IO;
using VALBERA.App.Airtightness;
namespace VALBERA.App.DataLogger.UI
{
	/// <summary>
	/// Summary description for LogResultChartCtl.
	/// </summary>
	public class ucLogResultChart : VALBERA.Windows.Forms.ucUserControl
	{
		private DataLoggerChart loggerChart;
		private VALBERA.Windows.Forms.ucLabel lblDivY1;
		private VALBERA.Windows.Forms.ucLabel lblDivY2;
		private VALBERA.Windows.Forms.ucLabel lbModel;
		private VALBERA.Windows.Forms.ucFlipTabControl _flipTabControl;
		private VALBERA.Windows.Forms.ucLabel lblImageNotExist; 
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region [===== Public Methods =====]

		/// <summary>
		/// Releases the designer container only on explicit disposal; the base class then disposes
		/// the child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		/// <summary>
		/// Designer layout; the constructor later sets FooterHeight to 35, and InitialChart
		/// replaces the chart's size, margins, grid area and grid counts.
		/// </summary>
		private void InitializeComponent()
		{
			this._flipTabControl = new VALBERA.Windows.Forms.ucFlipTabControl();
			this.lblImageNotExist = new VALBERA.Windows.Forms.ucLabel();
			this.lblDivY1 = new VALBERA.Windows.Forms.ucLabel();
			this.lblDivY2 = new VALBERA.Windows.Forms.ucLabel();
			this.lbModel = new VALBERA.Windows.Forms.ucLabel();
			this.loggerChart = new DataLoggerChart();
			this.SuspendLayout();
			// 
			// lblImageNotExist
			// 
			this.lblImageNotExist.IsDefaultColorKey = false;
			this.lblImageNotExist.Location = new System.Drawing.Point(228, 70);
			this.lblImageNotExist.Name = "lblImageNotExist";
			this.lblImageNotExist.Size = new System.Drawing.Size(300, 150);
			this.lblImageNotExist.TabIndex = 0;
			this.lblImageNotExist.TextImageRelationStyle = TextImageRelationStyle.TextBeforeImage;
			this.lblImageNotExist.Visible = false;
			// 
			// lblDivY1
			// 
			this.lblDivY1.Alignment = VALBERA.Windows.Forms.Alignment.LeftTop;
			this.lblDivY1.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
			this.lblDivY1.IsDefaultColorKey = false;
			this.lblDivY1.Location = new System.Drawing.Point(0, 0);
			this.lblDivY1.Name = "lblDivY1";
			this.lblDivY1.Size = new System.Drawing.Size(220, 15);
			this.lblDivY1.TabIndex = 4;
			this.lblDivY1.Text = "lblDivY1";
			this.lblDivY1.TextImageRelationStyle = TextImageRelationStyle.TextBeforeImage;
			this.lblDivY1.TouchEnabled = false;
			// 
			// lblDivY2
			// 
			this.lblDivY2.Alignment = VALBERA.Windows.Forms.Alignment.TopRight;
			this.lblDivY2.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
			this.lblDivY2.IsDefaultColorKey = false;
			this.lblDivY2.Location = new System.Drawing.Point(260, 0);
			this.lblDivY2.Name = "lblDivY2";
			this.lblDivY2.Size = new System.Drawing.Size(220, 15);
			this.lblDivY2.TabIndex = 5;
			this.lblDivY2.Text = "lblDivY2";
			this.lblDivY2.TextImageRelationStyle = TextImageRelationStyle.TextBeforeImage;
			this.lblDivY2.TouchEnabled = false;
			// 
			// lbModel
			// 
			this.lbModel.Alignment = VALBERA.Windows.Forms.Alignment.TopRight;
			this.lbModel.Font = new System.Drawing.Font("Lucida Sans Unicode", 12F, System.Drawing.FontStyle.Bold);
			this.lbModel.IsDefaultColorKey = false;
			this.lbModel.Location = new System.Drawing.Point(220, 0);
			this.lbModel.Name = "lbModel";
			this.lbModel.Size = new System.Drawing.Size(40, 20);
			this.lbModel.TabIndex = 6;
			this.lbModel.TextImageRelationStyle = TextImageRelationStyle.ImageBeforeText;
			this.lbModel.TouchEnabled = false;
			// 
			// loggerChart
			// 
			this.loggerChart.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular);
			this.loggerChart.ForeColor = System.Drawing.Color.FromArgb(((Int32)(((Byte)(200)))), ((Int32)(((Byte)(200)))), ((Int32)(((Byte)(200)))));
			this.loggerChart.GridArea = new System.Drawing.Size(0,70);
			this.loggerChart.Location = new System.Drawing.Point(0, 20);
			this.loggerChart.Name = "loggerChart";
			this.loggerChart.RightYGridVisibel = false;
			this.loggerChart.Size = new System.Drawing.Size(480, 240);
			this.loggerChart.YAxisGridCount = 5;
			this.loggerChart.YAxisGridPixels =280;
			this.loggerChart.TabIndex = 3;
			// 
			// __flipTabControl
			// 
			this._flipTabControl.AutoScroll = true;
			_flipTabControl.FooterHeight = 0;
			this._flipTabControl.Location = new System.Drawing.Point(0, 300);
			this._flipTabControl.Name = "_flipTabControl";
			this._flipTabControl.Size = new System.Drawing.Size(480, 320);
			this._flipTabControl.TransitionAreaWidth = 150;
			
			// 
			// ucLogResultChart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._flipTabControl);
			this.Controls.Add(this.lblDivY2);
			this.Controls.Add(this.lbModel); 
			this.Controls.Add(this.lblDivY1);
			this.Controls.Add(this.loggerChart);
			this.Name = "ucLogResultChart";
			this.Size = new System.Drawing.Size(480, 620);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Write-only; InitPara also sets _header, and every method that splits header fields needs
		/// it non-null.
		/// </summary>
		public LoggerHeader Header 
		{
			set{
				_header=value;
			}
		
		}
		#region [===== Constructor =====]
		private LoggerHeader  _header = null;
		/// <summary>
		/// Rebuilt by RefreshChart, holding a per-division label for each channel only when there
		/// are fewer than three channels.
		/// </summary>
		private List<string> intervalList= new List<string>();
		private string _loggerName = null;
		/// <summary>
		/// One index into Logger.Entity.colorOptions per channel; its length sets how many lines
		/// RefreshChart draws.
		/// </summary>
		private string[] colors= null;
		private List<BaseChannel> currentChannels=new List<BaseChannel>();
		/// <summary>
		/// Fields of the data file's first line; entry 0 is skipped, so channel i uses entry i+1,
		/// parsed as "(low~high)unit".
		/// </summary>
		private string[] ranges = null;
		public ucLogResultChart()
		{
			InitializeComponent();
			_flipTabControl.FooterHeight = 35;
			
				this.lblDivY1.Text = string.Empty;
				this.lblDivY2.Text = string.Empty;
			this.lbModel.Image = ImagesManager.DataLoggerControlPanel.EyeModel;
		}
		/// <summary>
		/// Keys are record numbers and values are file offsets, which the reader uses to seek
		/// instead of reading sequentially.
		/// </summary>
		Dictionary<int,int> _positionDic;
		/// <summary>
		/// Order matters: InitialChart sets sampleRate before InitData starts the reader that
		/// strides by it, and InitUI fills currentChannels, which RefreshChart indexes.
		/// </summary>
		public void InitPara(LoggerHeader header, string loggerName,Dictionary<int,int> positionDic)
		{
			_loggerName = loggerName;
			_header = header;
			_positionDic = positionDic;
			// Fields are comma-separated when the decimal symbol is a dot and tab-separated
			// otherwise, so comma decimals never clash with the separator.
			char DecimalSymbol = (_header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex) ?',' : '\t';
			colors = _header.ChannelColors.Split(new char[] { DecimalSymbol });
			InitialChart();
			InitUI();
			InitData();
		}
		/// <summary>
		/// 初始化界面
		/// </summary>
		private void InitUI()
		{
			#region [ Load Resource ]
			this.lblImageNotExist.Text =StringsManager.GetString("DataLogger_ImageNotFound");
			#endregion

			char DecimalSymbol = (_header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex) ?',' : '\t';
			// Channels are separated by ';', and each entry holds low and high and optionally max,
			// actual and min.
			string[] minMax = _header.ChannelMinMaxs.Split(';'); 
			string[] channels = _header.Channels.Split(DecimalSymbol);
			string  filePath=string.Format("{0}\\{1}.txt",FilePath.DataLoggerData,_loggerName );
			if(File.Exists(filePath))
			{
				try
				{
					StreamReader reader = new StreamReader(filePath);
					string record = reader.ReadLine();
					reader.Close();
					this.ranges = record.Split(DecimalSymbol);
					if(channels.Length>0)
					{
						int resultChartCount=channels.Length %4==0?channels.Length/4:channels.Length/4+1;
						ucFlipTabPage page=null;
						for(int i=0;i<channels.Length ;i++)
						{
							// Two channel items go on each page, so an even index starts a new
							// page; five channels give three pages.
							if(i % 2 == 0)
							{
								page=new ucFlipTabPage(); 
								page.Parent=this._flipTabControl;
								page.Location = new Point(0, 0);
							}
						
							BaseChannel entity=GlobalUtil.GetChannelData(channels[i]);//获取测量液晶数据
							this.currentChannels.Add(entity);
							ucLogResultChannelItem ctl = new ucLogResultChannelItem();
							ctl.ValueTextClr = Logger.Entity.colorOptions[int.Parse(colors[i])];
							ctl.Img =  entity.ActiveImage;

							// The odd item on a page sits 145 pixels below the even one.
							ctl.Location = new Point(0,i % 2 * 145);
							ctl.Parent = page;
							ctl.Tag = i;
							string unit =ranges[i+1];
							if(minMax.Length>i)
							{
								string[] LowAndHigh = minMax[i].Split(DecimalSymbol);
								string low= LowAndHigh.Length >=1 ?LowAndHigh[0]:"";
								string high= LowAndHigh.Length >=2 ?LowAndHigh[1]:"";
								//设置测量值界面
								if(LowAndHigh.Length <=3)
								{
									// With three or fewer fields only the limits are shown, and
									// max, actual and min stay blank.
									ctl.SetValue(unit,high,low,"","","");
								}
								else
								{
									// This branch needs more than three fields, so max and actual
									// always exist; min exists only with five.
									string max= LowAndHigh.Length >=3 ?LowAndHigh[2]:"";
									string actual= LowAndHigh.Length >=4 ?LowAndHigh[3]:"";
									string min= LowAndHigh.Length >=5 ?LowAndHigh[4]:"";
									ctl.SetValue(unit,high,low,max,actual, min);
								}
							}
						}
						this._flipTabControl.SelectedIndex =0;
					}
				}
				catch(Exception e)
				{
				}
			
			}
		}
		/// <summary>
		/// 初始化绘图区
		/// </summary>
		private void InitialChart()
		{   
			//clearchart
			this.loggerChart.Clear();
			
			//initial size
			this.loggerChart.Size = Logger.Entity.ChartSize;

			//initial margin
			this.loggerChart.Margins = Logger.Entity.ChartMargin;

			//initial grid area
			this.loggerChart.GridArea = Logger.Entity.ChartGridArea;

			//initial y axis grid count
			this.loggerChart.YAxisGridCount = Logger.Entity.ChartYAxisGridCount;

			//initial y axis grid pixels
			this.loggerChart.YAxisGridPixels = this.loggerChart.GridArea.Height;

			// The grid count is the duration of the first min(Samples, 100) samples in seconds
			// over 5, rounded up: 50 samples at 1000 ms gives 10.
			int xSpacingRowCount =15;
		   
			int rc =_header.Samples;

			if(rc < 100)
			{
				xSpacingRowCount = (int)Math.Ceiling(rc * (_header.IntervalMilliSeconds / 1000d) / 5 );
			}
			else
			{
				xSpacingRowCount = (int)Math.Ceiling(100 * (_header.IntervalMilliSeconds / 1000d) / 5 );
			}

			// Doubles the stride until the whole recording fits the axis: with ActualCount 400 at
			// 1000 ms and count 10, 400 exceeds 50, 100 and 200 but not 400, so the exponent is 3.
			int sampleRate = 0;
			while(_header.ActualCount * (_header.IntervalMilliSeconds / 1000d) > 5 
				* (int)Math.Pow(2,sampleRate) * xSpacingRowCount)
			{
				sampleRate += 1;
			}
		 
			this.loggerChart.X1AndX2Visiable(false);
			// The stride of 8 from that example makes the reader plot every eighth record, and the
			// X span becomes 5*8*10 = 400 seconds.
			this.sampleRate =(int)Math.Pow(2,sampleRate);
			//xSpacingRow
			int xSpacingRow = 5 * this.sampleRate * xSpacingRowCount;

			// The time axis runs from 0 to xSpacingRow seconds.
			this.loggerChart.XAxis = new DAxis("Time",this.loggerChart.GridArea.Width,Logger.Entity.ChartXAxisGridCount,0,xSpacingRow,1);

			loggerChart.UpdateXAxis(0,xSpacingRow);


		}
		/// <summary>
		/// Taps are ignored while Locked; otherwise the touch sound plays before the base handling.
		/// </summary>
		protected override void OnTap(EventArgs e)
		{
			if(!this.Locked)
			{
				Windows.Utils.TouchingSound();
				base.OnTap (e);
			}
		}
		#endregion 

		/// <summary>
		/// 读取历史数据和添加实时数据到图表
		/// </summary>
		private void RefreshChart()
		{
			try
			{
				// Cleared so that entry i matches channel i on each redraw.
				this.intervalList.Clear();
				string[] minMax = _header.ChannelMinMaxs.Split(';');
				char DecimalSymbol = (_header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex) ?',' : '\t';
				// colors, minMax, ranges, dpoints and currentChannels are all indexed by the same
				// channel number here.
				for(int i = 0; i < colors.Length; i++)
				{
					string[] lowAndHigh = minMax[i].Split(DecimalSymbol);

					//get min
					double minValue;
					// Text tokens map to numbers: "NaN" and "----" become NaN, and "+Inf" and
					// "-Inf" become the double extremes.
					if(lowAndHigh[0] == "NaN" 
						|| lowAndHigh[0] == "----")
					{
						minValue = double.NaN;
					}else if(lowAndHigh[0] == "+Inf")
					{
						minValue = double.MaxValue;
					}
					else if(lowAndHigh[0] == "-Inf")
					{
						minValue = double.MinValue;
					}
					else
					{
						minValue = double.Parse(lowAndHigh[0]);
					}

					//get max
					double maxValue;
					if(lowAndHigh[1] == "NaN" 
						|| lowAndHigh[1] == "----")
					{
						maxValue = double.NaN;
					}else if(lowAndHigh[1] == "+Inf")
					{
						maxValue = double.MaxValue;
					}
					else if(lowAndHigh[1] == "-Inf")
					{
						maxValue = double.MinValue;
					}
					else
					{
						maxValue = double.Parse(lowAndHigh[1]);
					}
                    // Takes the text between '(' and ')' and splits it on '~', so "(0~10)V" gives
                    // low 0 and high 10; on any parse failure both stay 0.
                    double high=0, low=0 ; 
					try
					{
						string low_high = this.ranges[i+ 1].Split(')')[0].Split('(')[1];
						string[] lows = low_high.Split('~');
						low = double.Parse(lows[0]);
						high = double.Parse(lows[1]);
					}catch(Exception e)
					{
					}
					// Limits that are missing or outside (low - 0.1*|low|) to 1.1*high snap to that band.
					// Example: with range 0~10, a NaN min becomes 0 and a max of 15 becomes 11.
					if(minValue < low - Math.Abs(low) * 0.1 || double.IsNaN( minValue) || minValue>high*1.1)
					{
						minValue = low - Math.Abs(low) * 0.1;
					}
					if(maxValue >high*1.1 || double.IsNaN(maxValue) || maxValue< low - Math.Abs(low) * 0.1)
					{
						maxValue =high * 1.1;
					}
					string lineId = string.Format("ch{0}",i);
					// Copies under the same lock the reader holds while appending, so the chart
					// gets a snapshot that is not changed mid-draw.
					lock(this.dpoints)
						points = new List<DPoint>(this.dpoints[i]);
					BaseChannel entity=currentChannels[i];
					double sMin = minValue;
					double sMax = maxValue;
					// With one or two channels, each line gets a rounded scale:
					// GetDimIntervalValue returns the grid interval and the start, and the top is
					// start plus interval times grid count.
					if(currentChannels.Count < 3)
					{
						double interval = LoggerEntity.DataPickingManager.
							GetDimIntervalValue(minValue,maxValue,
							this.loggerChart.YAxisGridCount, out sMin);
						sMax = sMin + interval * this.loggerChart.YAxisGridCount;
						Unit unit =null;
						try{
							string range= ranges[i+1];
							// The unit name is the text after ')' in the range field.
							unit=SelreFen.Application.Core.Units.GetUnitByName(range.Split(')')[1]);
						}catch{}
						this.intervalList.Add(interval.ToString()+(unit!=null ? unit.Name:""));
					}
					this.loggerChart.AddOrUpdateLine(lineId, Logger.Entity.colorOptions[int.Parse(colors[i])],
						 2, points, sMin, sMax);
				}
			   
				// One channel shows its division on the left, two show left and right with the
				// right grid visible, and three or more show each grid as a percentage, 1/5
				// formatted as a percent for five grids.
				switch(currentChannels.Count)
				{
					case 0:
						this.lblDivY1.Text = string.Empty;
						this.lblDivY2.Text = string.Empty;
						this.loggerChart.RightYGridVisibel = false;
						break;
					case 1:
						this.lblDivY1.Text ="YDIV: "+ this.intervalList[0];
						this.lblDivY2.Text = string.Empty;
						this.loggerChart.RightYGridVisibel = false;
						break;
					case 2:
						this.lblDivY1.Text ="Y1DIV: "+ this.intervalList[0];
						this.lblDivY2.Text ="Y2DIV: "+ this.intervalList[1];
						this.loggerChart.RightYGridVisibel = true;
						break;
					default:
						this.lblDivY1.Text = "YDIV: "+(1.0/loggerChart.YAxisGridCount).ToString("p");
						this.lblDivY2.Text = string.Empty;
						this.loggerChart.RightYGridVisibel = false;
						break;
				}
				this.loggerChart.Refresh();
			}catch(Exception e)
			{
				SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ucLogResultChart2), e.StackTrace);
			}
		}
        /// <summary>
        /// Scratch list that RefreshChart replaces with a fresh copy for each channel.
        /// </summary>
        List<DPoint> points = new List<DPoint>();
		/// <summary>
		/// Next record number handed to the record reader; the reader thread advances it after each
		/// read.
		/// </summary>
		private int recordNo=0;
		private  int sampleRate =1;
		/// <summary>
		/// One point list per channel, created by the reader thread; it also serves as the lock
		/// shared with RefreshChart.
		/// </summary>
		List<DPoint>[] dpoints;
		/// <summary>
		/// Runs at lowest priority as a background thread, so it does not keep the process alive.
		/// </summary>
		private void InitData()
		{
			Thread t=new Thread(new ThreadStart(ReadRecordThread));
			t.Priority = System.Threading.ThreadPriority.Lowest;
			t.IsBackground=true;
			t.Start();
		}
		/// <summary>
		/// 刷新显示
		/// </summary>
		public void UpdateChart()
		{
			// Marshals RefreshChart onto the UI thread, because the reader thread calls this after
			// each plotted record; the second delegate does nothing.
			SelreFen.OS.UIHelper.UIThread(this,
				new UIThreadDelegate(()=>
				{
					this.RefreshChart();
				}),
				new UIThreadDelegate(()=>
				{
				}));
		}
		private  void ReadRecordThread()
		{
			string[] fieldValues=null;
			char DecimalSymbol = (_header.DecimalSymbolIndex == SelreFen.Application.Core.iSymbolInfo.SIDot.AsciiIndex) ?',' : '\t';
			try
			{
				int filePosition = 0;
				// Record 0 only supplies the field count, and its first field is not a channel, so
				// the count is one less.
				string record = DataLoggerRecordReader.Entity.GetRecords(recordNo, ref filePosition, 0, 1)[0];
				int channelCount=record.Split(new char[] { DecimalSymbol }).Length-1;
				recordNo++;
				if(channelCount > 0)
				{
					this.dpoints = new List<DPoint>[ channelCount];
					for(int i = 0; i < channelCount; i++)
					{
						this.dpoints[i] = new List<DPoint>();
					}
					int positionIndex=0;

					// recordIndex runs from 1 to ActualCount, stepping by sampleRate.
					for(int recordIndex = 1; recordIndex <= _header.ActualCount; )
					{
						List<string> records=null;
						// On passing a stored key, finds the last key not above recordIndex and
						// seeks to its offset: with keys 100 and 200 and recordIndex 150, it seeks
						// to record 100, then reads record 150.
						if(_positionDic !=null && _positionDic.Count > 0
							&& positionIndex < _positionDic.Count && recordIndex >this._positionDic.Keys.ToList()[positionIndex])
						{
							for(; positionIndex < _positionDic.Count;positionIndex++)
							{
								if(recordIndex < this._positionDic.Keys.ToList()[positionIndex])
								{
									break;
								}
							}
							recordNo=this._positionDic.Keys.ToList()[positionIndex-1];
							filePosition =this._positionDic[recordNo];
							records = DataLoggerRecordReader.Entity.
								GetRecords(recordNo, ref filePosition,recordIndex,1);
							recordNo=recordIndex+1;

						}
						else
						{
							// Continues from filePosition, which the reader advances through the
							// ref argument.
							records = DataLoggerRecordReader.Entity.
								GetRecords(recordNo, ref filePosition,recordIndex,1);
							recordNo=recordIndex+1;
						}
					
						try
						{
							// If the record cannot be split, it is logged and skipped, and the
							// loop moves one stride on.
							fieldValues= records[0].Split(new char[] { DecimalSymbol });
						}catch(Exception e)
						{
							SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ucLogResultChart), e.StackTrace);
							recordIndex += this.sampleRate;
							continue;
						
						}
						lock(this.dpoints)
						{
	                    for (int fieldIndex = 1; fieldIndex < fieldValues.Length; fieldIndex++)
	                    {
	                        string fieldValue = fieldValues[fieldIndex];
							// X is the elapsed time in seconds, (recordIndex-1)*interval/1000, so
							// record 11 at 500 ms lands at 5 s.
							if(fieldValue == "NaN")
								this.dpoints[fieldIndex - 1].Add(new DPoint((recordIndex - 1) * _header.IntervalMilliSeconds / 1000f,double.NaN,@"----",
									DPointType.NaN));
							else if( fieldValue == "+Inf")
							{
								this.dpoints[fieldIndex - 1].Add(new DPoint((recordIndex - 1) * _header.IntervalMilliSeconds / 1000f, double.MaxValue, "OL",
									DPointType.PlusMaxValue));
							}
							else if(fieldValue == "-Inf")
							{
								this.dpoints[fieldIndex - 1].Add(new DPoint((recordIndex - 1) * _header.IntervalMilliSeconds / 1000f, double.MinValue, "OL",
									DPointType.MinusMaxVlue));
							}
	                        else
	                        {
								// Text without '.' has its commas turned into dots so a comma
								// decimal parses: "3,5" becomes "3.5".
								fieldValue = fieldValue.Contains(".")?fieldValue.ToString():fieldValue.Replace(',', '.');
								double result;
								if(TextConverter.TryParse(fieldValue,out result))
								{
									this.dpoints[fieldIndex - 1].Add
														(new DPoint((recordIndex - 1) * _header.IntervalMilliSeconds / 1000f,
														 result,
														 fieldValue,
														 DPointType.Normal));
								}
								else
								{
									// Unparseable text is plotted at double.MinValue, with the raw
									// text kept as the point label.
									this.dpoints[fieldIndex - 1].Add(new DPoint((recordIndex - 1) * _header.IntervalMilliSeconds / 1000f,double.MinValue ,fieldValue,
										DPointType.Normal));
								}
	                        }
					
	                    }

						}
						recordIndex += this.sampleRate;
						// Requests a redraw after every plotted record.
						this.UpdateChart();
	                }
				}
            }
			catch(Exception e)
			{
				SelreFen.IO.Log.LogHelper.WriteInfo(typeof(ucLogResultChart), e.StackTrace);
			}
        }
	}
}

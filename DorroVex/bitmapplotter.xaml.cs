/*
 * Draws a two-channel oscilloscope screen inside a WPF user control, driven by the shared
 * timer.refresh event. Each tick, update and prformOperation choose a path. With hardware timing,
 * updateImage conditions each channel (source selection, gain, inversion, averaging, envelope and
 * peak-detect history) and publishes the result to SignalGenerator. It then rasterises the result
 * into a BGRA WriteableBitmap through makeThePixels, with optional reference, sum/difference, XY
 * and fading-history layers. Otherwise doLinePlottting draws the sweep incrementally as WPF Line
 * segments from lastPoint up to the collector's current column. Nearly all settings come from
 * static members of Oscilloscope, OscilloscopeMouse and SignalGenerator, and updateImage clears
 * the change flags at its end, so each flag affects one frame only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.Printing;

namespace DorroVex
{
	public partial class bitmapPlotter : UserControl
	{
// ----------------  Branch with the members 
		
		static int upperLimit = SignalGenerator.halfNumData - 1;
		/// <summary>
		/// Together with upperLimit this is the symmetric clamp range for every plotted sample. For
		/// example, if halfNumData were 256, samples would be limited to −255..255. The peak-detect
		/// buffers also start from these two extremes.
		/// </summary>
		static int lowerLimit = 1 - SignalGenerator.halfNumData;
		/// <summary>
		/// Per-frame BGRA scratch buffer, allocated fresh in updateImage and plotXYForLinePlotting
		/// and shrunk to one byte once the bitmap has been written.
		/// </summary>
		byte[] pixels;
		/// <summary>
		/// Persistent 4-bytes-per-pixel copy of the composed frame for history mode; it is
		/// reallocated only when the window-resizing flag is seen.
		/// </summary>
		byte[] historyPixels;        
    	/// <summary>
    	/// Output of resizeTheSignalToFitTheScreen: one screen-scaled row value per screen column,
    	/// read by makeThePixels right after the call.
    	/// </summary>
    	int[] resizedSignal;
    	/// <summary>
    	/// Number of recent sweeps in the running average. It grows by one per frame while settings
    	/// are unchanged, is capped at numberOfAverages, and falls back to 1 on any channel,
    	/// trigger or timing change.
    	/// </summary>
    	static int ch1NumberOfSignalSummation = 0;
    	static int ch2NumberOfSignalSummation = 0;
    	/// <summary>
    	/// Number of stored sweeps drawn in envelope mode; it follows the same grow-and-cap rule
    	/// against numberOfSignalsInEnvelopeMode and is 0 while envelope mode is off.
    	/// </summary>
    	static int ch1NumberOfSignalsInTheEnvelope = 0;
    	static int ch2NumberOfSignalsInTheEnvelope = 0;
    	/// <summary>
    	/// Number of stored sweeps scanned for per-column min and max in peak-detect mode, capped
    	/// at numberOfSignalsInPeakDetectMode and 0 while that mode is off.
    	/// </summary>
    	static int ch1NumberOfSignalsInThePeakDetect = 0;
    	static int ch2NumberOfSignalsInThePeakDetect = 0;
    	/// <summary>
    	/// Sweep history per channel: the row is the sample index and the column is the sweep age,
    	/// with column 0 newest. Averaging, envelope and peak-detect all shift this same array by
    	/// one column per frame.
    	/// </summary>
    	static int[,] signalTempCh1;
    	static int[,] signalTempCh2;
    	/// <summary>
    	/// Index of the smallest sample of the last frame. The smallest value is the one reported,
    	/// after negation, as the channel peak.
    	/// </summary>
    	static int ch1PeakIndex = 0;
    	static int ch2PeakIndex = 0;
    	/// <summary>
    	/// Index of the largest sample of the last frame, the one reported negated as the channel
    	/// minimum.
    	/// </summary>
    	static int ch1MinIndex = 0;
    	static int ch2MinIndex = 0;
    	/// <summary>
    	/// Per-column extremes over the stored peak-detect sweeps. Max is drawn as the first pass
    	/// and min as the second.
    	/// </summary>
    	static int[] ch1PeakDetectMin;
    	static int[] ch1PeakDetectMax;
    	static int[] ch2PeakDetectMin;
    	static int[] ch2PeakDetectMax;
    	/// <summary>
    	/// Clamped copy of the latest processed ch1 frame, exposed for other classes.
    	/// </summary>
    	public static int[] ch1SignalRef;
    	public static int[] ch2SignalRef;
    	/// <summary>
    	/// Tracks whether img is currently a child of mainGrid, so the bitmap and line paths add or
    	/// remove it only on a change of mode.
    	/// </summary>
    	bool imageIsRemoved;
    	/// <summary>
    	/// Mirrors Oscilloscope.history for this frame; comparing it with previousKeepData detects
    	/// a toggle in either direction.
    	/// </summary>
    	bool keepData;
    	bool previousKeepData;
    	/// <summary>
    	/// Number of columns erased ahead of the live line-plot trace, leaving a visible gap
    	/// between the new sweep and the old one.
    	/// </summary>
    	int sweepGapForSlowTimeDivs;
    	int pixelSize;
    	int offset;
    	/// <summary>
    	/// Byte offset of the middle row of the bitmap, so signal value 0 lands mid-screen. It is
    	/// recomputed each frame as 2·H·W, which equals (H/2 rows)·(4·W bytes per row).
    	/// </summary>
    	int pixelShift = 4 * SignalGenerator.halfNumData * SignalGenerator.numData;
    	byte fullColor = 255;
		/// <summary>
		/// In software-timed line plotting, a tick draws columns from this value up to
		/// catchSignalGeneratorPointCounterImmediately.
		/// </summary>
		int lastPoint;  // The last signal point in the last sweep, and the starting signal point of the present sweep 
		/// <summary>
		/// Screen column the data collector has reached, sampled once per tick so that all plotting
		/// in that tick uses the same end column.
		/// </summary>
		int catchSignalGeneratorPointCounterImmediately;
		/// <summary>
		/// Set while line segments are on screen, so the bitmap and XY paths clear them once before
		/// drawing.
		/// </summary>
		bool linesNotRemoved;
		/// <summary>
		/// Latched in single-trigger line mode when the sweep has reached the right edge after a
		/// trigger; it holds drawing until single-trigger mode is left.
		/// </summary>
		bool stopPlotting;
		/// <summary>
		/// Canvas for the WPF Line segments of software-timed plotting, layered in mainGrid.
		/// </summary>
		Grid plotterGrid;    	
    	/// <summary>
    	/// End point of the last segment drawn for each channel; the next segment starts here, so
    	/// consecutive ticks join into one trace.
    	/// </summary>
    	Point ch1Normal_pOld;
		Point ch2Normal_pOld;
		/// <summary>
		/// One Line per screen column per channel, indexed by column so that a column's old segment
		/// can be removed before it is redrawn.
		/// </summary>
		Line[] ch1NormalLine;
		Line[] ch2NormalLine;
		Line[] ch1LoadedLine;
		Line[] ch2LoadedLine;
		
// --------------  Branch with the constructor 				
		
		public bitmapPlotter()
		{		
			// InitializeComponent must run first, because mainGrid and img used below come from
			// the XAML.
			InitializeComponent();
			sweepGapForSlowTimeDivs = 5;
			pixelSize = SignalGenerator.numData * SignalGenerator.numData;	// for the bitmap
			offset = SignalGenerator.halfNumData;

			// Each history buffer is sized for the largest averaging depth, so any
			// numberOfAverages up to maxNumberOfAveraging fits without reallocation.
			signalTempCh1 = new int [SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];
			signalTempCh2 = new int [SignalGenerator.numData, Oscilloscope.maxNumberOfAveraging];

			ch1SignalRef = new int [SignalGenerator.numData];
			ch2SignalRef = new int [SignalGenerator.numData];
			
			ch1PeakDetectMin  = new int [SignalGenerator.numData];
			ch1PeakDetectMax  = new int [SignalGenerator.numData];
			ch2PeakDetectMin  = new int [SignalGenerator.numData];
			ch2PeakDetectMax  = new int [SignalGenerator.numData];
			
			// Fixed 512×512 start size; doLinePlottting later resizes the grid to the scope
			// screen.
			plotterGrid = new Grid();
			plotterGrid.Height = 512;
			plotterGrid.Width = 512;
			plotterGrid.HorizontalAlignment = HorizontalAlignment.Left;
			plotterGrid.VerticalAlignment   = VerticalAlignment.Top;
			plotterGrid.Margin = new Thickness(0, 0, 0, 0);
			mainGrid.Children.Add(plotterGrid);
			
			// Sized numData + 1 here, then replaced with arrays of the screen width the first time
			// doLinePlottting sees a mismatch.
			ch1NormalLine = new Line [SignalGenerator.numData + 1];
			ch2NormalLine = new Line [SignalGenerator.numData + 1];
			ch1LoadedLine = new Line [SignalGenerator.numData + 1];
			ch2LoadedLine = new Line [SignalGenerator.numData + 1];
			
			ch1Normal_pOld = new Point (0, 0);
			ch2Normal_pOld = new Point (0, 0);

			SignalGenerator.reset();
			
			// Every refresh tick drives a full plot. Removal on window close works with a new
			// delegate because delegates with the same target and method compare equal.
			timer.refresh += new EventHandler( update );
			this.Loaded += (sender,e) =>
			{
				var parentWindow = Window.GetWindow( this );
				if( parentWindow != null )
					parentWindow.Closed += (sender2,e2) =>
					{
						timer.refresh -= new EventHandler( update );
					};
			};
		}

// ---------------- Second branch with Methods	

		void updateImage()
		{
			// Clears segments left by line plotting before the bitmap takes over the screen.
			if(linesNotRemoved == true)
			{
				removeCh1NormalLines();
				removeCh2NormalLines();
				linesNotRemoved = false;
			}

			// Final per-channel frames in data units, before screen scaling. They stay all zero
			// for a channel that is off and not in XY mode.
			int[] tempSignal = new int [SignalGenerator.numData];
			int[] tempSignalCh2 = new int [SignalGenerator.numData];

			
			// Keeps the control, image and grid the size of the scope screen so the bitmap created
			// below matches it.
			if(this.Width != Oscilloscope.scopeScreenWidth)
			{
				this.Width  = Oscilloscope.scopeScreenWidth;
				img.Width  = this.Width;
				mainGrid.Width  = this.Width;    // added only to fix the data Displayer
			}
			
			if(this.Height != Oscilloscope.scopeScreenHeight)
			{
				this.Height  = Oscilloscope.scopeScreenHeight;
				img.Height = this.Height;
				mainGrid.Height = this.Height;   // added only to fix the data Displayer
			}

			// Colours are copied locally so the draw-order swap further down can exchange them
			// without touching the settings.
			byte ch1R = (Oscilloscope.ch1C).R;
			byte ch1G = (Oscilloscope.ch1C).G;
			byte ch1B = (Oscilloscope.ch1C).B;
			byte ch2R = (Oscilloscope.ch2C).R;
			byte ch2G = (Oscilloscope.ch2C).G;
			byte ch2B = (Oscilloscope.ch2C).B;
					
			// Raw frame from the chosen source. In the averaging branch it is reused as the sum
			// accumulator.
			int[] theTempSignal = new int [SignalGenerator.numData];   // Signal Generator side.
			int[] theTempSignalCh2 = new int [SignalGenerator.numData];   // Signal Generator side.
			
			keepData = false;
		
			if(Oscilloscope.history == true)
			{
				keepData = true;
			}
			// A new 96-dpi BGRA bitmap is built every frame at the current image size;
			// nearest-neighbour scaling keeps single-pixel traces sharp when displayed.
			WriteableBitmap scopeScreen = new WriteableBitmap ((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
			Int32Rect theValidRegion = new Int32Rect(0, 0, ((int)img.Width), ((int)img.Height));
			RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
			
			// Middle-row offset for the current size. Example: 512×512 gives 2·512·512 = 524288
			// bytes, the start of row 256.
			pixelShift = (int)(2 * img.Height *img.Width);
			
			// After a resize the history buffer no longer matches the image, so it is rebuilt
			// empty. Clearing the flag makes this happen only once per resize.
			if( Oscilloscope.windowResizingIstakingPlaceForThePlotter )
			{
				historyPixels = new byte [(int)(4 * img.Height *img.Width)];
				Oscilloscope.windowResizingIstakingPlaceForThePlotter = false;
			}
			// Bgra32 has 32 bits per pixel, so this allocates 8 bytes per pixel. WritePixels reads
			// only the first 4·W·H bytes.
			pixels = new byte [(int)(img.Width * img.Height * scopeScreen.Format.BitsPerPixel/4)];
			
			// zero the pixels when the history button is switched off. 
			if(keepData ^ previousKeepData)
				zeroHistoryPixels();

			// Updating the previous state only after the XOR test lets the history be zeroed on
			// both switching on and switching off.
			previousKeepData = keepData;
		
			// Rounds the offset up to a multiple of 4 so every index built from it starts on a
			// blue byte. Example: W = H = 301 gives 181202, which is rounded to 181204.
			if(pixelShift % 4 != 0) pixelShift = pixelShift + (4 - (pixelShift % 4));

			// Both channels are processed in XY mode even if switched off, because the XY plot
			// needs both.
			if(Oscilloscope.ch1On == true || Oscilloscope.xy == true)
			{
				if(Oscilloscope.bandwidthLimit == true)
					theTempSignal = scopeFilter.applySmoothFilter(1);
				else
				{
					// 500 makes sure that the following code is being used even when the signal contains narrow pulses. 
					if((SignalGenerator.ch1CanNotFindFrequency == true || SignalGenerator.ch1Frequency < SignalGenerator.interpolationThresholdfreq) && Oscilloscope.timeDiv < 500)
						theTempSignal = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data1, SignalGenerator.ch1Noise, !Oscilloscope.ch2On, 1, 0);
					else
						theTempSignal = arrangeScopeData.getDataPoints(1, SignalGenerator.data1, SignalGenerator.ch1NarrowPulse, 0);
				}
				// The noise flag is consumed by the interpolation call above and cleared every
				// frame on this channel.
				SignalGenerator.ch1Noise = false;
				// Only the two most sensitive ranges apply the extra gain factor, truncating each
				// product to an integer.
				if(Oscilloscope.ch1VDivIndex == 0 || Oscilloscope.ch1VDivIndex == 1)	// 10 20 mV/div
				{
					for(int rr = 0; rr < SignalGenerator.numData; rr++)
					{
						theTempSignal[rr] = (int)(Oscilloscope.ch1GainFactor * theTempSignal[rr]);
					}
				}
				
				// Inversion mirrors each sample about the channel's DC position offset. Example:
				// with ch1DCPosition − halfNumData = 10, a sample of 30 becomes −30 + 20 = −10,
				// the same distance on the other side of 10.
				if(Oscilloscope.invCh1 == true)
				{
					for(int rr = 0; rr < SignalGenerator.numData; rr++)   // Oscilloscope side
					{
						theTempSignal[rr] = -theTempSignal[rr] + 2 * (OscilloscopeMouse.ch1DCPosition - SignalGenerator.halfNumData);
					}
				}
				

				
				// Averaging also runs whenever automatic measurements are active, so measured
				// values come from a smoothed frame.
				if(Oscilloscope.average == true || (scopeMeasurements.measurementsIsBeingDone == true && scopeMeasurements.auto == true))
				{
					// Measurements force a depth of 10, overwriting the user's averaging setting
					// in Oscilloscope.
					if(scopeMeasurements.measurementsIsBeingDone) Oscilloscope.numberOfAverages = 10;
					// A change of channel, trigger or timing restarts the average at one sweep, so
					// older sweeps taken under other settings are not mixed in.
					if(Oscilloscope.ch1SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
					{
						ch1NumberOfSignalSummation = ch1NumberOfSignalSummation + 1;
						if(ch1NumberOfSignalSummation > Oscilloscope.numberOfAverages)
							ch1NumberOfSignalSummation = Oscilloscope.numberOfAverages;
					}
					else
						ch1NumberOfSignalSummation = 1;
						
					// Shifts every sample's history one column older through a temporary row; the
					// sweep in column numberOfAverages − 1 drops out.
					for(int int22 = 0; int22 < SignalGenerator.numData; int22++)
					{
						int [] intTemp = new int [Oscilloscope.numberOfAverages];
		
						for(int ii = 1; ii < Oscilloscope.numberOfAverages; ii++)
						{
							intTemp [ii] = signalTempCh1[int22, ii - 1];
						}
		
						for(int iii = 1; iii < Oscilloscope.numberOfAverages; iii++)
						{
							signalTempCh1[int22, iii] = intTemp [iii];
						}
					}
		
					// Stores the newest sweep in column 0 and zeroes the frame so it can
					// accumulate the sum.
					for(int int23 = 0; int23 < SignalGenerator.numData; int23++)
					{
						signalTempCh1[int23, 0] = theTempSignal[int23];
						theTempSignal[int23] = 0;
					}

					// Sums the newest ch1NumberOfSignalSummation sweeps per sample. Example: the
					// third unchanged frame sums columns 0..2.
					for(int int24 = 0; int24 < SignalGenerator.numData; int24++)
					{
					
						for(int int25 = 0; int25 < ch1NumberOfSignalSummation; int25++)
						{
							theTempSignal[int24] = signalTempCh1[int24, int25] + theTempSignal[int24];
						}
					}
				
					// Integer division truncates toward zero. Example: samples 10, 11 and 11 sum
					// to 32 and average to 10.
					for(int int26 = 0; int26 < SignalGenerator.numData; int26++)
					{
						tempSignal[int26] = theTempSignal[int26] / ch1NumberOfSignalSummation;	
					}
				}
				else
				{
					// Resetting to 1 means that switching averaging back on starts from a single
					// sweep.
					ch1NumberOfSignalSummation = 1;
					for(int int27 = 0; int27 < SignalGenerator.numData; int27++)
					{
						tempSignal[int27] = theTempSignal[int27];
					}
				}
				//------------------ Writing the zero-latch here		
						
				if(Oscilloscope.acDcIndexCh1 == 1)
				{
					for(int int28 = 0; int28 < SignalGenerator.numData; int28++)
					{
						// With this coupling index the trace becomes a flat line at the DC
						// position measured from the screen middle, and the signal is discarded.
						tempSignal[int28] = OscilloscopeMouse.ch1DCPosition - (int)(img.Height / 2);
					}
				}

				//------------------ Writing the zero-latch here
				else 
				{
					if(OscilloscopeMouse.ch1PositionMouseDrag == true )
					{
						// The mouse shift is in screen pixels and is divided back into data units,
						// because resizing multiplies by the amplitude factor later.
						int shiftedAmnt = (int)(OscilloscopeMouse.ch1MouseShift / Oscilloscope.amplitudeFactorDueToWindowResizing);
						for(int int29 = 0; int29 < SignalGenerator.numData; int29++)
						{
							tempSignal[int29] = tempSignal[int29] + shiftedAmnt;
						}
					}
				}
				

				if(Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
				{
					// While waiting for an external single trigger, the held frame follows offset
					// changes made since the last trigger.
					if(Oscilloscope.holdDataForTheExternalSingleTrigger == true)
					{
						for(int int30 = 0; int30 < SignalGenerator.numData; int30++)
						{
							tempSignal[int30] = tempSignal[int30] + OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh1;
						}
					}
				}

			}
			
			if(Oscilloscope.ch2On == true || Oscilloscope.xy == true)
			{
				if(Oscilloscope.bandwidthLimit == true)
					theTempSignal = scopeFilter.applySmoothFilter(2);
				else
				{
					// 500 makes sure that the following code is being used even when the signal contains narrow pulses. 
					if((SignalGenerator.ch2CanNotFindFrequency == true || SignalGenerator.ch2Frequency < SignalGenerator.interpolationThresholdfreq) && Oscilloscope.timeDiv < 500)
						theTempSignal = signalInterpolation.getSincInterpolatedPoints(SignalGenerator.data2, SignalGenerator.ch2Noise, !Oscilloscope.ch1On, 2, 0);
					else
						theTempSignal = arrangeScopeData.getDataPoints(2, SignalGenerator.data2, SignalGenerator.ch2NarrowPulse, 0);
					// Unlike ch1, the ch2 noise flag is cleared only on the unfiltered path.
					SignalGenerator.ch2Noise = false;
				}

				// Channel 2 repeats the ch1 pipeline using its own gain, inversion, history array,
				// counters and flags.
				if(Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1)	// 10 20 mV/div
				{
					for(int rr = 0; rr < SignalGenerator.numData; rr++)
					{
						theTempSignal[rr] = (int)(Oscilloscope.ch2GainFactor * theTempSignal[rr]);
					}
				}
				
				if(Oscilloscope.invCh2 == true)
				{
					for(int rr = 0; rr < SignalGenerator.numData; rr++)   // Oscilloscope side
					{
						theTempSignal[rr]     = -theTempSignal[rr]      + 2 * (OscilloscopeMouse.ch2DCPosition - SignalGenerator.halfNumData);
					}
				}
				
				if(Oscilloscope.average == true || (scopeMeasurements.measurementsIsBeingDone == true && scopeMeasurements.auto == true))
				{
					if(scopeMeasurements.measurementsIsBeingDone) Oscilloscope.numberOfAverages = 10;
					if(Oscilloscope.ch2SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
					{
						ch2NumberOfSignalSummation = ch2NumberOfSignalSummation + 1;
						if(ch2NumberOfSignalSummation > Oscilloscope.numberOfAverages)
							ch2NumberOfSignalSummation = Oscilloscope.numberOfAverages;
					}
					else
						ch2NumberOfSignalSummation = 1;
						
					for(int int22 = 0; int22 < SignalGenerator.numData; int22++)
					{
						int [] intTemp = new int [Oscilloscope.numberOfAverages];
		
						for(int ii = 1; ii < Oscilloscope.numberOfAverages; ii++)
						{
							intTemp [ii] = signalTempCh2[int22, ii - 1];
						}
		
						for(int iii = 1; iii < Oscilloscope.numberOfAverages; iii++)
						{
							signalTempCh2[int22, iii] = intTemp [iii];
						}
					}
		
					for(int int23 = 0; int23 < SignalGenerator.numData; int23++)
					{
						signalTempCh2[int23, 0] = theTempSignal[int23];
						theTempSignal[int23] = 0;
					}

					for(int int24 = 0; int24 < SignalGenerator.numData; int24++)
					{
					
						for(int int25 = 0; int25 < ch2NumberOfSignalSummation; int25++)
						{
							theTempSignal[int24] = signalTempCh2[int24, int25] + theTempSignal[int24];
						}
					}
				
					for(int int26 = 0; int26 < SignalGenerator.numData; int26++)
					{
						tempSignalCh2[int26] = theTempSignal[int26] / ch2NumberOfSignalSummation;	
					}
				}
				else
				{
					ch2NumberOfSignalSummation = 1;
					for(int int27 = 0; int27 < SignalGenerator.numData; int27++)
					{
						tempSignalCh2[int27] = theTempSignal[int27];
					}
				}	
				
				
				//------------------ Writing the zero-latch here		
						
				if(Oscilloscope.acDcIndexCh2 == 1)
				{
					for(int int28 = 0; int28 < SignalGenerator.numData; int28++)
					{
						tempSignalCh2[int28] = OscilloscopeMouse.ch2DCPosition - (int)(img.Height / 2);
						
					}
				}
				//------------------ Writing the zero-latch here
				else 
				{
					if(OscilloscopeMouse.ch2PositionMouseDrag == true )
					{
						int shiftedAmnt = (int)(OscilloscopeMouse.ch2MouseShift / Oscilloscope.amplitudeFactorDueToWindowResizing);
						for(int int29 = 0; int29 < SignalGenerator.numData; int29++)
						{
							tempSignalCh2[int29] = tempSignalCh2[int29] + shiftedAmnt;
						}
					}
				}
				if(Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true)
				{
					if(Oscilloscope.holdDataForTheExternalSingleTrigger == true)
					{
						for(int int30 = 0; int30 < SignalGenerator.numData; int30++)
						{
							tempSignalCh2[int30] = tempSignalCh2[int30] + OscilloscopeMouse.normalTriggerOffsetChangeUntilTriggerComesCh2;
						}
					}
				}
			}
			// At the start of a position drag, decides which channel the drag moves: ch1 by
			// default, ch2 if only ch2 is on, or whichever trace is vertically nearer the mouse
			// when both are on.
			if(!OscilloscopeMouse.offsetBeingChangedBymovingZeroArrow  && OscilloscopeMouse.positioningIsjustBegun)
			{
				OscilloscopeMouse.ch1PositionMouseDrag = true;
				OscilloscopeMouse.ch2PositionMouseDrag = false;
				if(Oscilloscope.ch2On == true)
				{
					if(Oscilloscope.ch1On)
					{
						int pointAvg = 3;
						int Ch1ValueAvg = 0;
						int Ch2ValueAvg = 0;
						int realPosition;
						for(int i = 0; i < pointAvg; i++)
						{
							// The mouse x is converted from screen columns to a sample index. Up
							// to three samples starting there are averaged, stopping before index
							// 511 is passed.
							realPosition = (int)(i + OscilloscopeMouse.mouseHorizontalPosition / Oscilloscope.decimationFactorDueToWindowResizing);
							if(realPosition > 511) break;
							Ch1ValueAvg = Ch1ValueAvg + tempSignal[realPosition];
							Ch2ValueAvg = Ch2ValueAvg + tempSignalCh2[realPosition];
						}
						// Converts the averaged values to the mouse's vertical scale. Example: ch1
						// samples 30, 30 and 33 average to 31, giving 255 − 31 = 224.
						Ch1ValueAvg = 255 - (Ch1ValueAvg / pointAvg);
						Ch2ValueAvg = 255 - (Ch2ValueAvg / pointAvg);
						
						// The mouse y is scaled back by the amplitude factor so both sides of the
						// distance test are in unscaled units.
						double mouseVerticalPosition = OscilloscopeMouse.mouseVerticalPosition /Oscilloscope.amplitudeFactorDueToWindowResizing;
						if(Math.Abs(mouseVerticalPosition - Ch1ValueAvg) > Math.Abs(mouseVerticalPosition - Ch2ValueAvg))
						{
							OscilloscopeMouse.ch1PositionMouseDrag = false;
							OscilloscopeMouse.ch2PositionMouseDrag = true;
						}
					}
					else
					{
							OscilloscopeMouse.ch1PositionMouseDrag = false;
							OscilloscopeMouse.ch2PositionMouseDrag = true;
					}
				}
				// Cleared so the channel choice is made once per drag, not every frame.
				OscilloscopeMouse.positioningIsjustBegun = false;
			}
			
				// Second stage per channel: update envelope and peak-detect histories, report peak
				// and minimum, then clamp and publish.
				if(Oscilloscope.ch1On == true || Oscilloscope.xy == true)
				{
					// Envelope mode stores the averaged frame into the shared history, shifting
					// older sweeps along exactly as in averaging.
					if(Oscilloscope.envelope == true)
					{
						if(Oscilloscope.ch1SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
						{
							ch1NumberOfSignalsInTheEnvelope = ch1NumberOfSignalsInTheEnvelope + 1;
							if(ch1NumberOfSignalsInTheEnvelope > Oscilloscope.numberOfSignalsInEnvelopeMode)
								ch1NumberOfSignalsInTheEnvelope = Oscilloscope.numberOfSignalsInEnvelopeMode;
						}
						else
							ch1NumberOfSignalsInTheEnvelope = 1;
						
						for(int int21 = 0; int21 < SignalGenerator.numData; int21++)
						{
							int [] intTemp = new int [Oscilloscope.numberOfSignalsInEnvelopeMode];
		
							for(int ii = 1; ii < Oscilloscope.numberOfSignalsInEnvelopeMode; ii++)
							{
								intTemp [ii] = signalTempCh1[int21, ii - 1];
							}
		
							for(int iii = 1; iii < Oscilloscope.numberOfSignalsInEnvelopeMode; iii++)
							{
								signalTempCh1[int21, iii] = intTemp [iii];
							}
						
							signalTempCh1[int21, 0] = tempSignal[int21];
						}
					}
					else
					{
						ch1NumberOfSignalsInTheEnvelope = 0;
					}

					// Peak detect stores the frame the same way, then rebuilds per-column extremes
					// over the stored sweeps.
					if(Oscilloscope.pk_detect == true)
					{
						if(Oscilloscope.ch1SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
						{
							ch1NumberOfSignalsInThePeakDetect = ch1NumberOfSignalsInThePeakDetect + 1;
							if(ch1NumberOfSignalsInThePeakDetect > Oscilloscope.numberOfSignalsInPeakDetectMode)
								ch1NumberOfSignalsInThePeakDetect = Oscilloscope.numberOfSignalsInPeakDetectMode;
						}
						else
							ch1NumberOfSignalsInThePeakDetect = 1;
						
						for(int int21 = 0; int21 < SignalGenerator.numData; int21++)  
						{
							int [] intTemp = new int [Oscilloscope.numberOfSignalsInPeakDetectMode];
		
							for(int ii = 1; ii < Oscilloscope.numberOfSignalsInPeakDetectMode; ii++)
							{
								intTemp [ii] = signalTempCh1[int21, ii - 1];
							}
		
							for(int iii = 1; iii < Oscilloscope.numberOfSignalsInPeakDetectMode; iii++)
							{
								signalTempCh1[int21, iii] = intTemp [iii];
							}
						
							signalTempCh1[int21, 0] = tempSignal[int21];
						}
						
						// Min starts at upperLimit and max at lowerLimit, so the first stored
						// sweep replaces both in every column.
						initializeCh1PeakDetect();

						for(int int21 = 0; int21 < SignalGenerator.numData; int21++)
						{
							for(int ij = 0; ij < ch1NumberOfSignalsInThePeakDetect; ij++)
							{
								if(signalTempCh1[int21, ij] > ch1PeakDetectMax[int21])  ch1PeakDetectMax [int21] = signalTempCh1[int21, ij];
								if(signalTempCh1[int21, ij] < ch1PeakDetectMin[int21])  ch1PeakDetectMin [int21] = signalTempCh1[int21, ij];
							}
						}
					}
					else
					{
						ch1NumberOfSignalsInThePeakDetect = 0;
					}

					// Finds the extremes before clamping, so the reported values are not limited
					// to the screen range.
					int int21o = tempSignal[0];
					int int21oo = tempSignal[0];
						
					for(int iii = 1; iii < SignalGenerator.numData; iii++)
					{
						if(tempSignal[iii] < int21o)
						{
							int21o = tempSignal[iii];
							ch1PeakIndex = iii;
						}
						
						if(tempSignal[iii] > int21oo)
						{
							int21oo = tempSignal[iii];  ch1MinIndex = iii;
						}
					}
						
					// Both values are negated for reporting. The smallest sample gives ch1Peak and
					// the largest gives ch1Min.
					Oscilloscope.ch1Peak = -int21o;
					Oscilloscope.ch1Min = -int21oo;
						
					// Clamps to the drawable range so that later pixel indices stay within the
					// rows around the middle.
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						if(tempSignal[ii] < lowerLimit)
							tempSignal[ii] = lowerLimit;
					}
						
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						if(tempSignal[ii] > upperLimit)
							tempSignal[ii] = upperLimit;
					}
				
					// Publishes the clamped frame for other classes through the public static
					// reference array.
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						ch1SignalRef[ii] = tempSignal[ii];
					}	
				}	
			
				
				if(Oscilloscope.ch2On == true || Oscilloscope.xy == true)
				{
					if(Oscilloscope.envelope == true)
					{
						if(Oscilloscope.ch2SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
						{
							ch2NumberOfSignalsInTheEnvelope = ch2NumberOfSignalsInTheEnvelope + 1;
							if(ch2NumberOfSignalsInTheEnvelope > Oscilloscope.numberOfSignalsInEnvelopeMode)
								ch2NumberOfSignalsInTheEnvelope = Oscilloscope.numberOfSignalsInEnvelopeMode;
						}
						else
						{
							ch2NumberOfSignalsInTheEnvelope = 1;
							// Unlike ch1, a reset of the ch2 envelope also reinitialises the ch2
							// peak-detect extremes.
							initializeCh2PeakDetect();
						}
						
						for(int int21 = 0; int21 < SignalGenerator.numData; int21++) 
						{
							int [] intTemp = new int [Oscilloscope.numberOfSignalsInEnvelopeMode];
		
							for(int ii = 1; ii < Oscilloscope.numberOfSignalsInEnvelopeMode; ii++)
							{
								intTemp [ii] = signalTempCh2[int21, ii - 1];
							}
		
							for(int iii = 1; iii < Oscilloscope.numberOfSignalsInEnvelopeMode; iii++)
							{
								signalTempCh2[int21, iii] = intTemp [iii];
							}
						
							signalTempCh2[int21, 0] = tempSignalCh2[int21];
						}
					}
					else
					{
						ch2NumberOfSignalsInTheEnvelope = 0;
					}
					if(Oscilloscope.pk_detect == true)
					{
						if(Oscilloscope.ch2SettinghasChanged == false && Oscilloscope.triggerOrTiminghasChanged == false)
						{
							ch2NumberOfSignalsInThePeakDetect = ch2NumberOfSignalsInThePeakDetect + 1;
							if(ch2NumberOfSignalsInThePeakDetect > Oscilloscope.numberOfSignalsInPeakDetectMode)
								ch2NumberOfSignalsInThePeakDetect = Oscilloscope.numberOfSignalsInPeakDetectMode;
						}
						else
							ch2NumberOfSignalsInThePeakDetect = 1;
						
						for(int int21 = 0; int21 < SignalGenerator.numData; int21++) 
						{
							int [] intTemp = new int [Oscilloscope.numberOfSignalsInPeakDetectMode];
		
							for(int ii = 1; ii < Oscilloscope.numberOfSignalsInPeakDetectMode; ii++)
							{
								intTemp [ii] = signalTempCh2[int21, ii - 1];
							}
		
							for(int iii = 1; iii < Oscilloscope.numberOfSignalsInPeakDetectMode; iii++)
							{
								signalTempCh2[int21, iii] = intTemp [iii];
							}
						
							signalTempCh2[int21, 0] = tempSignalCh2[int21];
						}
						initializeCh2PeakDetect();
						for(int int21 = 0; int21 < SignalGenerator.numData; int21++)
						{
							for(int ij = 0; ij < ch2NumberOfSignalsInThePeakDetect; ij++)
							{
								if(signalTempCh2[int21, ij] > ch2PeakDetectMax[int21])  ch2PeakDetectMax [int21] = signalTempCh2[int21, ij];
								if(signalTempCh2[int21, ij] < ch2PeakDetectMin[int21])  ch2PeakDetectMin [int21] = signalTempCh2[int21, ij];
							}
						}
					}
					else
					{
						ch2NumberOfSignalsInThePeakDetect = 0;
					}
					// Same peak and minimum reporting for ch2: the smallest sample gives ch2Peak
					// and the largest gives ch2Min, both negated.
					int int25 = tempSignalCh2[0];
					int int25o = tempSignalCh2[0];
						
					for(int iii = 1; iii < SignalGenerator.numData; iii++)
					{
						if(tempSignalCh2[iii] < int25)
						{
							int25 = tempSignalCh2[iii];
							ch2PeakIndex = iii;
						}
						
						if(tempSignalCh2[iii] > int25o)
						{
							int25o = tempSignalCh2[iii];
							ch2MinIndex = iii;
						}
					}
						
					Oscilloscope.ch2Peak = -int25;
					Oscilloscope.ch2Min  = -int25o;
						
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						if(tempSignalCh2[ii] < lowerLimit)
							tempSignalCh2[ii] = lowerLimit;
					}
						
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						if(tempSignalCh2[ii] > upperLimit)
							tempSignalCh2[ii] = upperLimit;
					}
				
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						ch2SignalRef[ii] = tempSignalCh2[ii];
					}
				}
		
			// The arrays are shared, not copied, so in-place writes further down (peak-detect,
			// envelope) also change what SignalGenerator holds. The swap below only exchanges the
			// local references.
			SignalGenerator.ch1SignalToBePlotted = tempSignal;
			SignalGenerator.ch2SignalToBePlotted = tempSignalCh2;

			// Swaps both frames and colours so channel 1 is drawn second, and therefore over
			// channel 2, when ch1Order is set. It is skipped in peak-detect and envelope modes,
			// whose passes read the per-channel history arrays directly.
			if(Oscilloscope.ch1On == true && Oscilloscope.ch2On == true && Oscilloscope.ch1Order == true && Oscilloscope.pk_detect == false && Oscilloscope.envelope == false)
			{
				int [] signalSwap = tempSignal;
				tempSignal = tempSignalCh2;
				tempSignalCh2 = signalSwap;
				
				ch1R = (Oscilloscope.ch2C).R;
				ch1G = (Oscilloscope.ch2C).G;
				ch1B = (Oscilloscope.ch2C).B;
				ch2R = (Oscilloscope.ch1C).R;
				ch2G = (Oscilloscope.ch1C).G;
				ch2B = (Oscilloscope.ch1C).B;
			}

			// Reference traces are drawn first at alpha 200, so live traces drawn after them
			// overwrite them.
			if(Oscilloscope.showRefSignal)
			{
				try
				{
					if(Oscilloscope.wasCh1OnWhenRefWasSaved == true && Oscilloscope.ch1On == true)
						makeThePixels((Oscilloscope.ch1C).R, (Oscilloscope.ch1C).G, (Oscilloscope.ch1C).B, Oscilloscope.Ch1RefSignalToBeShown, 200 );
					if(Oscilloscope.wasCh2OnWhenRefWasSaved == true && Oscilloscope.ch2On == true)
						makeThePixels((Oscilloscope.ch2C).R, (Oscilloscope.ch2C).G, (Oscilloscope.ch2C).B, Oscilloscope.Ch2RefSignalToBeShown, 200 );
					}
					catch
					{
						// Turned off before the message: the box's modal loop keeps the refresh
						// timer ticking, so the message does not repeat every tick.
						Oscilloscope.showRefSignal = false;
						System.Windows.MessageBox.Show("Please Load the proper reference plot.");
					}
			}
			
			// The number of passes is 1 normally, 2 for peak detect (max then min), or the number
			// of stored sweeps in envelope mode. Envelope mode wins when both are on, because it
			// rewrites the frame on every pass.
			if(Oscilloscope.ch1On == true && Oscilloscope.yt == true)
			{
				int int29 = 1;
				if(Oscilloscope.pk_detect == true)
				{	
					int29 = 2;
					
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						tempSignal[ii] = ch1PeakDetectMax [ii];
					}
				}
				
				if(Oscilloscope.envelope == true) int29 = ch1NumberOfSignalsInTheEnvelope;
				for(int int28 = 0; int28 < int29; int28++)
				{
					if(Oscilloscope.pk_detect == true && int28 == 1)
					{
						for(int ii = 0; ii < SignalGenerator.numData; ii++)
						{
							tempSignal[ii] = ch1PeakDetectMin [ii];
						}
					}
					
					if(Oscilloscope.envelope == true)
					{
						for(int ii = 0; ii < SignalGenerator.numData; ii++)
						{
							tempSignal[ii] = signalTempCh1[ii, int28];
						}
					}
					// Each pass draws through makeThePixels at full alpha. In the ch1 block, after
					// the swap above, this can be the ch2 data in the ch2 colour.
					makeThePixels(ch1R, ch1G, ch1B, tempSignal, fullColor );
				}
			}
			
			if(Oscilloscope.ch2On == true && Oscilloscope.yt == true)
			{
				int int29 = 1;
				if(Oscilloscope.pk_detect == true)
				{	
					int29 = 2;
					for(int ii = 0; ii < SignalGenerator.numData; ii++)
					{
						tempSignalCh2[ii] = ch2PeakDetectMax [ii];
					}
				}

				if(Oscilloscope.envelope == true)  int29 = ch2NumberOfSignalsInTheEnvelope;
				
				for(int int28 = 0; int28 < int29; int28++)
				{
					if(Oscilloscope.pk_detect == true && int28 == 1)
					{
						for(int ii = 0; ii < SignalGenerator.numData; ii++)
						{
							tempSignalCh2[ii] = ch2PeakDetectMin [ii];
						}
					}
					
					if(Oscilloscope.envelope == true)
					{
						for(int ii = 0; ii < SignalGenerator.numData; ii++)
						{
							tempSignalCh2[ii] = signalTempCh2[ii, int28];
						}
					}
					makeThePixels(ch2R, ch2G, ch2B, tempSignalCh2, fullColor );
				}
			}
			
			// The sum trace is drawn in pure red.
			if(Oscilloscope.ch1PlusCh2 == true && Oscilloscope.yt == true)
			{
				int [] theSignalCh1PlusCh2 = new int [SignalGenerator.numData];
				
				// The order flag chooses which operand is divided by the sensitivity. With the
				// swap above in effect, tempSignalCh2 holds channel 1, so in both orders channel 1
				// enters undivided and channel 2 is divided by ch1ToCh2Sensetivity.
				double mult1 = Oscilloscope.ch1ToCh2Sensetivity, mult2 = Oscilloscope.ch1ToCh2Sensetivity;
				if(Oscilloscope.ch1Order == true)
					mult1 = 1;
				if(Oscilloscope.ch1Order == false)
					mult2 = 1;

				for(int ii = 0; ii < SignalGenerator.numData; ii++)
				{
					// The sum is truncated to an integer and clamped like the single-channel
					// traces.
					theSignalCh1PlusCh2[ii] = (int)(tempSignal[ii] / mult2 + tempSignalCh2[ii] / mult1);
					if(theSignalCh1PlusCh2[ii] < lowerLimit)
						theSignalCh1PlusCh2[ii] = lowerLimit;
					if(theSignalCh1PlusCh2[ii] > upperLimit)
						theSignalCh1PlusCh2[ii] = upperLimit;
				}
				
				makeThePixels(fullColor, 0, 0, theSignalCh1PlusCh2, fullColor );
			}
			
			// The difference trace is drawn in pure green.
			if(Oscilloscope.ch1MinusCh2 == true && Oscilloscope.yt == true)
			{
				// By the same swap reasoning, both orders compute channel 1 multiplied by the
				// sensitivity minus channel 2.
				double mult1 = Oscilloscope.ch1ToCh2Sensetivity, mult2 = Oscilloscope.ch1ToCh2Sensetivity;
				
				if(Oscilloscope.ch1Order == true)
					mult1 = -1;
				if(Oscilloscope.ch1Order == false)
					mult2 = -1;
								
				int[] theSignalCh1PlusCh2 = new int [SignalGenerator.numData];
		
				for(int ii = 0; ii < SignalGenerator.numData; ii++)
				{
					theSignalCh1PlusCh2[ii] = (int)(tempSignal[ii] * mult1 + tempSignalCh2[ii] * mult2);
					if(theSignalCh1PlusCh2[ii] < lowerLimit) theSignalCh1PlusCh2[ii] = lowerLimit;
					if(theSignalCh1PlusCh2[ii] > upperLimit) theSignalCh1PlusCh2[ii] = upperLimit;
				}
		
				makeThePixels(0, fullColor, 0, theSignalCh1PlusCh2, fullColor);
			}
//-----------------------------------------------------------------
			if(Oscilloscope.xy == true)
			{
				// XY mode plots raw collector samples directly: data1 gives x and data2 gives y.
				// The horizontal offset comes from the trigger-arrow position.
				int zeroLine = OscilloscopeMouse.triggerArrowPosition;
				int colorBackgroundIntesity = fullColor;
				
				// The XY dots use the average of the two channel colours.
				int rr = (ch1R + ch2R) / 2;
				int gg = (ch1G + ch2G) / 2;
				int bb = (ch1B + ch2B) / 2;
				
				// The gain is doubled for the XY axes. Channel 2 is negated unless inverted,
				// because bitmap rows grow downward.
				double gain1 = 2 * Oscilloscope.ch1GainFactor;
				double gain2 = 2 * Oscilloscope.ch2GainFactor;
				
				if(Oscilloscope.invCh1) gain1 = -1 * gain1;
				if(!Oscilloscope.invCh2) gain2 = -1 * gain2;
				
				// Subtracting gain × bias centres the biased raw samples on zero.
				double OsciLimit1 = gain1 * SignalGenerator.bias;				
				double OsciLimit2 = gain2 * SignalGenerator.bias;
				
				// The longer of the two channel periods sets how much of the memory is plotted.
				double ch1T = SignalGenerator.ch1Period;
				if(ch1T < SignalGenerator.ch2Period)
					ch1T = SignalGenerator.ch2Period;
	
				// The number of samples plotted covers two of the longer periods, capped at the
				// whole memory and never fewer than the image width. Example: a 1 ms period in a
				// 10 ms window gives a ratio of 0.2, so a fifth of memorySize is plotted.
				double timeWindow = ((double)SignalGenerator.memorySize) * SignalGenerator.samplingTime;
				double maxTimeRatio = 2 * ch1T/ timeWindow;
				if(maxTimeRatio > 1) maxTimeRatio = 1;
				int numberOfLastSignalDataToPlot = (int)(((double)SignalGenerator.memorySize) * maxTimeRatio);
				
				if(numberOfLastSignalDataToPlot < img.Width)
					numberOfLastSignalDataToPlot = (int)img.Width;
				
				int halfImgWidth            = (int)(img.Width / 2);
			
				for(int xyPlot = 0; xyPlot < numberOfLastSignalDataToPlot; xyPlot++)
				{
					// Scales the centred sample to the screen and adds the trigger-arrow offset,
					// expanded by the decimation factor from data units to screen columns.
					int realXPosition = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing * (gain1 * SignalGenerator.data1[xyPlot] - OsciLimit1)) + 
							(int)(Oscilloscope.decimationFactorDueToWindowResizing * (zeroLine - SignalGenerator.halfNumData));	

					int realYPosition = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing * (gain2 * SignalGenerator.data2[xyPlot] - OsciLimit2));
					
					if(Oscilloscope.ch1PlusCh2 == true)
						realXPosition = realXPosition + realYPosition;
					if(Oscilloscope.ch1MinusCh2 == true)
					{
						realYPosition = realXPosition - realYPosition;
						if(realYPosition < 0)
							realYPosition = 0;
					}
						
					// x is relative to the centre column and y relative to the middle row
					// (pixelShift); each pixel is 4 bytes and each row is 4·W bytes.
					int pixelIndex = ((realXPosition + halfImgWidth) << 2) + (realYPosition * ((int)img.Width * 4)) + (pixelShift);

					// The index is forced to at least 4 so that the writes one pixel to the left
					// stay inside the buffer.
					if(pixelIndex < 4) pixelIndex = 4;
						
					// Each sample becomes a 2×2 block: this pixel, its left neighbour, and the two
					// pixels one row above.
					pixels[pixelIndex] 	 = (byte)bb;
					pixels[pixelIndex+1] = (byte)gg;
					pixels[pixelIndex+2] = (byte)rr;
					pixels[pixelIndex+3] = (byte)colorBackgroundIntesity;
					
					pixels[pixelIndex-4]   = (byte)bb;
					pixels[pixelIndex-4+1] = (byte)gg;
					pixels[pixelIndex-4+2] = (byte)rr;
					pixels[pixelIndex-4+3] = (byte)colorBackgroundIntesity;
							
					int pixelIndex2 = (pixelIndex) - 4 * (int)img.Width;
						
					if(pixelIndex2 < 4) pixelIndex2 = 4;
					
					pixels [pixelIndex2] = (byte)bb;
					pixels [pixelIndex2 + 1] = (byte)gg;
					pixels [pixelIndex2 + 2] = (byte)rr;
					pixels [pixelIndex2 + 3] = (byte)colorBackgroundIntesity;
					
					pixels [pixelIndex2 - 4] = (byte)bb;
					pixels [pixelIndex2 - 3] = (byte)gg;
					pixels [pixelIndex2 - 2] = (byte)rr;
					pixels [pixelIndex2 - 1] = (byte)colorBackgroundIntesity;
						
				}
				// Phase is computed only in XY mode, from the published frames.
				getPhase();
			}

			// First load the history pixels 
			// then load the want-to-be-ploted pixels ----> In this order 
			if(keepData)
			{
				// Fade step per frame for history alpha. Example: 5 history signals gives 26, so a
				// pixel fades 255, 229, 203, 177, 151, 125 and is then cleared.
				int howFast = 130 / (Oscilloscope.numberOfSignalsInhistoryMode);
				
				// The "forever" mode fades slowly and, through the else-if below, never clears
				// pixels whose alpha has reached 130 or less.
				if(Oscilloscope.histographForever == true)
					howFast = 8;
			
				// Works pixel by pixel over the 4-byte history layout, comparing and combining it
				// with the same offsets in the new frame.
				for(int ii = 0; ii < historyPixels.Length/4; ii++)
				{
					int cnt4 = 4 * ii;
					int cnt4Blue = cnt4;
					int cnt4Green = cnt4 + 1;
					int cnt4Red = cnt4 + 2;
					int cnt4Alpha = cnt4 + 3;
					
					// Only alpha fades. Because alpha is above 130 here and the step is at most
					// 130, the byte subtraction cannot wrap.
					if(historyPixels[(cnt4Alpha)] > 130)
					{
						historyPixels[(cnt4Alpha)] = (byte)(historyPixels[(cnt4Alpha)] - howFast);
					}
					else if(Oscilloscope.histographForever == false)
					{
						historyPixels[(cnt4Alpha)] = 0;
					}
					
					// Flags whether the stored pixel and the new pixel exactly match a channel's
					// colour; a channel that is off never counts as matching in history.
					bool ch1ColorFoundinHistory = false;
					if( historyPixels[cnt4Blue] == (Oscilloscope.ch1C).B && historyPixels[cnt4Green] == (Oscilloscope.ch1C).G &&
						historyPixels[cnt4Red] == (Oscilloscope.ch1C).R)
					{
						ch1ColorFoundinHistory = true;
					}
					
					bool ch2ColorFoundinHistory = false;
					if( historyPixels[cnt4Blue] == (Oscilloscope.ch2C).B && historyPixels[cnt4Green] == (Oscilloscope.ch2C).G &&
						historyPixels[cnt4Red] == (Oscilloscope.ch2C).R)
					{
						ch2ColorFoundinHistory = true;
					}
						
					bool ch1ColorFoundinPixels = false;
					if( pixels[cnt4Blue] == (Oscilloscope.ch1C).B && pixels[cnt4Green] == (Oscilloscope.ch1C).G &&
						pixels[cnt4Red] == (Oscilloscope.ch1C).R)
					{
						ch1ColorFoundinPixels = true;
					}
					
					bool ch2ColorFoundinPixels = false;
					if( pixels[cnt4Blue] == (Oscilloscope.ch2C).B && pixels[cnt4Green] == (Oscilloscope.ch2C).G &&
						pixels[cnt4Red] == (Oscilloscope.ch2C).R)
					{
						ch2ColorFoundinPixels = true;
					}


					if(!Oscilloscope.ch1On) ch1ColorFoundinHistory = false;
					if(!Oscilloscope.ch2On) ch2ColorFoundinHistory = false;

					// Pixels drawn this frame take priority; empty pixels show the faded history
					// instead.
					if(pixels[(cnt4Alpha)] > 0)
					{
										
						bool okayToLoadPixels= true;
						if(Oscilloscope.ch1Order == true)
						{
							if(ch1ColorFoundinHistory == true)
							{
								if(ch2ColorFoundinPixels == true)
									okayToLoadPixels = false;
							}
						}
						else
						{
							if(ch2ColorFoundinHistory == true)
							{
								if(ch1ColorFoundinPixels == true)
									okayToLoadPixels = false;
							}
						}
						
						if(Oscilloscope.ch1Order == false)
						{
							if(ch2ColorFoundinHistory == true)
							{
								if(ch1ColorFoundinPixels == true)
									okayToLoadPixels = false;
							}
						}	

						if(okayToLoadPixels == true)
						{
							historyPixels[cnt4Blue] = pixels[cnt4Blue];
							historyPixels[cnt4Green] = pixels[cnt4Green];
							historyPixels[cnt4Red] = pixels[cnt4Red];
							historyPixels[cnt4Alpha] = pixels[cnt4Alpha];
						}
					}
					else
					{
						// Fills an undrawn pixel from history, so old traces remain visible behind
						// the new one.
						pixels[cnt4Blue] = historyPixels[cnt4Blue];
						pixels[cnt4Green] = historyPixels[cnt4Green];
						pixels[cnt4Red] = historyPixels[cnt4Red];
						pixels[cnt4Alpha] = historyPixels[cnt4Alpha];
					}
					
					// The history always ends as this frame's composed pixel, so the fade
					// continues from what is on screen.
					historyPixels[cnt4Blue] = pixels[cnt4Blue];
					historyPixels[cnt4Green] = pixels[cnt4Green];
					historyPixels[cnt4Red] = pixels[cnt4Red];
					historyPixels[cnt4Alpha] = pixels[cnt4Alpha];
						

				}
			
			
			}
			
			// Finally Load the new pixels onto the screen				

			scopeScreen.WritePixels(theValidRegion, pixels, (int)(4 * img.Width), 0);
			
			// The bitmap is written every frame but is shown only while the frequency/phase view
			// is not active.
			if(!Menu.freqPhase) img.Source = scopeScreen;
			
			// Drops the large buffer between frames; the next call allocates a new one.
			pixels = new byte [1];
		
			// Cleared last, after both channels have read them, so each change resets the sweep
			// counters exactly once.
			Oscilloscope.ch1SettinghasChanged = false;
			Oscilloscope.ch2SettinghasChanged = false;
			Oscilloscope.triggerOrTiminghasChanged = false;
		}
		
		/// <summary>
		/// Timer handler; while stopTheTimer is set, ticks are ignored entirely.
		/// </summary>
		void update(object sender, EventArgs e)
		{
			if(Oscilloscope.stopTheTimer == false)
			{
				prformOperation();
			}
		}
		
		/// <summary>
		/// Routes a tick to the bitmap path for hardware timing, otherwise to incremental line or
		/// XY drawing. Any exception only logs to the console, so the timer keeps ticking.
		/// </summary>
		void prformOperation()
		{
			try
			{
				if(SignalGenerator.hardwareBasedTiming == true)
				{
					doBitmapPlotting();
				}
				else
				{
					// Converts the collector's sample count to a screen column, wrapping at the
					// width. Example: a counter of 100, decimation 2 and width 1024 give column
					// 200.
					catchSignalGeneratorPointCounterImmediately = 
					(int)(SignalGenerator.dataCollectorPointCounter * Oscilloscope.decimationFactorDueToWindowResizing) % (int)(this.Width);
					if(SignalGenerator.dataIsGood == true)
					{
						// Leaving single-trigger mode releases a latched stop.
						if(Oscilloscope.singleTrigger == false)
						{
							stopPlotting = false;
						}
		
						if(Oscilloscope.stop == false && stopPlotting == false)
						{
							// The line path draws into plotterGrid, so the bitmap image is taken
							// out of the grid once.
							if(imageIsRemoved == false)
							{
								mainGrid.Children.Remove(img);
								imageIsRemoved = true;
							}
							// XY mode re-adds the image every tick and redraws it as a bitmap from
							// the published frames.
							if(Oscilloscope.xy == true)
							{
								mainGrid.Children.Add(img);
								imageIsRemoved = false;
								plotXYForLinePlotting();
							}
							else
								doLinePlottting();
						}
					}
				}
			}
			catch
			{
				Console.WriteLine("catch=  prformOperation()");
			}
		}
		
		/// <summary>
		/// The image is removed when nothing is shown, and re-added when something becomes visible.
		/// Drawing happens only for frames marked good.
		/// </summary>
		void doBitmapPlotting()
		{
			if(!Oscilloscope.ch1On && !Oscilloscope.ch2On && !Oscilloscope.xy)
			{
				mainGrid.Children.Remove(img);
				imageIsRemoved = true;
			}
			else if(imageIsRemoved == true)
			{
				mainGrid.Children.Add(img);
				imageIsRemoved = false;
			}

			if(SignalGenerator.dataIsGood == true)
				updateImage();
		}
		
		void doLinePlottting()
		{
			// A width change, or line arrays that do not match the width, rebuilds all segment
			// arrays at one Line per screen column, after clearing the old segments.
			if(this.Width != Oscilloscope.scopeScreenWidth || ch1NormalLine.Length != (int)(this.Width))
			{
				this.Width  = Oscilloscope.scopeScreenWidth;
				removeCh1NormalLines();
				removeCh2NormalLines();
				ch1NormalLine = new Line[(int)this.Width];
				ch2NormalLine = new Line[(int)this.Width];
				ch1LoadedLine = new Line[(int)this.Width];
				ch2LoadedLine = new Line[(int)this.Width];
				plotterGrid.Width  = this.Width;
				mainGrid.Width  = this.Width;
			}
			
			if(this.Height != Oscilloscope.scopeScreenHeight)
			{
				this.Height  = Oscilloscope.scopeScreenHeight;
				plotterGrid.Height = this.Height;
				mainGrid.Height = this.Height;
			}
			
			// Together with the check below, this makes the image removal run on every
			// line-plotting tick.
			imageIsRemoved = false;
			// A settings change wipes the traces and restarts the sweep from column 0, including
			// the collector's counter. Nothing is drawn on this tick.
			if(Oscilloscope.settingHasChangedForLinePlotting == true)
			{
				removeCh1NormalLines();
				removeCh2NormalLines();
				
				Oscilloscope.settingHasChangedForLinePlotting = false;
				lastPoint = 0;
				
				SignalGenerator.dataCollectorPointCounter = 0;

				return;
			}

			if(imageIsRemoved == false)
			{
				mainGrid.Children.Remove(img);
				imageIsRemoved = true;
			}
			// Marks segments as present so the bitmap or XY path clears them before drawing.
			linesNotRemoved = true;
			
			
			
			// The same nearest-trace drag choice as in updateImage, but using the published
			// frames, numData as the flip value and the unscaled mouse y.
			if(!OscilloscopeMouse.offsetBeingChangedBymovingZeroArrow  && OscilloscopeMouse.positioningIsjustBegun)
			{
				OscilloscopeMouse.ch1PositionMouseDrag = true;
				OscilloscopeMouse.ch2PositionMouseDrag = false;
				if(Oscilloscope.ch2On == true)
				{
					if(Oscilloscope.ch1On)
					{
						int pointAvg = 3;
						int Ch1ValueAvg = 0;
						int Ch2ValueAvg = 0;
						for(int i = 0; i < pointAvg; i++)
						{
							int realPosition = (int)(i + OscilloscopeMouse.mouseHorizontalPosition / Oscilloscope.decimationFactorDueToWindowResizing);
							if(realPosition > SignalGenerator.numData - 1) break;
							Ch1ValueAvg = Ch1ValueAvg + SignalGenerator.ch1SignalToBePlotted[realPosition];
							Ch2ValueAvg = Ch2ValueAvg + SignalGenerator.ch2SignalToBePlotted[realPosition];
						}
						Ch1ValueAvg = SignalGenerator.numData - (Ch1ValueAvg / pointAvg);
						Ch2ValueAvg = SignalGenerator.numData - (Ch2ValueAvg / pointAvg);
						
						if(Math.Abs(OscilloscopeMouse.mouseVerticalPosition - Ch1ValueAvg) > Math.Abs(OscilloscopeMouse.mouseVerticalPosition - Ch2ValueAvg))
						{
							OscilloscopeMouse.ch1PositionMouseDrag = false;
							OscilloscopeMouse.ch2PositionMouseDrag = true;
						}
					}
					else
					{
						OscilloscopeMouse.ch1PositionMouseDrag = false;
						OscilloscopeMouse.ch2PositionMouseDrag = true;
					}
				}
				OscilloscopeMouse.positioningIsjustBegun = false;
			}
			
			// With both channels on, the order flag decides which channel's segments are added
			// first in this tick.
			if(Oscilloscope.ch1On == true && Oscilloscope.ch2On == true)
			{
				if(Oscilloscope.ch1Order == true)
				{
					plotCh1Normal();
					plotch2Normal();
				}
				else
				{
					plotch2Normal();
					plotCh1Normal();
				}
			}
			else
			{
				if(Oscilloscope.ch1On)
				{
					plotCh1Normal();
				}
				else
				{
					removeCh1NormalLines();
				}
				
				if(Oscilloscope.ch2On)
				{
					plotch2Normal();
				}
				else
				{
					removeCh2NormalLines();
				}
			}

			// The next tick continues from where this one ended. Under hardware timing it always
			// starts from column 0.
			if(SignalGenerator.hardwareBasedTiming)
			{
				lastPoint = 0;	
			}	
			else
			{	
				lastPoint = catchSignalGeneratorPointCounterImmediately;
			}	
			// In single-trigger mode the plot latches once the sweep is within 10 columns of
			// numData and a slow-time-div trigger has occurred.
			if(Oscilloscope.singleTrigger == true)
				if(catchSignalGeneratorPointCounterImmediately > SignalGenerator.numData - 10)
					if(SignalGenerator.slowTimeDivTriggerHasOccured == true)
						stopPlotting = true;
		}
		
		
		/// <summary>
		/// Draws ch1 for columns lastPoint up to the collector column as joined Line segments,
		/// after erasing a small gap ahead of the new trace.
		/// </summary>
		void plotCh1Normal()
		{
			// The fill value is chosen so that, after Y = amplitude·value + mouseShift below, the
			// flat line lands at ch1DCPosition (up to integer truncation).
			if(Oscilloscope.acDcIndexCh1 == 1)
			{
				for(int ii = 0; ii < SignalGenerator.numData ; ii++)
				{
					SignalGenerator.ch1SignalToBePlotted[ii] = (int)((OscilloscopeMouse.ch1DCPosition - OscilloscopeMouse.ch1MouseShift) / Oscilloscope.amplitudeFactorDueToWindowResizing);
				}
			}
						
			// Removes the old segments from lastPoint up to sweepGapForSlowTimeDivs columns past
			// the new end. The modulo wraps the erase past the right edge.
			for(int n = lastPoint; n < catchSignalGeneratorPointCounterImmediately + sweepGapForSlowTimeDivs; n++)
				plotterGrid.Children.Remove(ch1NormalLine[n % ch1NormalLine.Length]);
			
			if(Oscilloscope.invCh1 == true)
			{
				// Mirrors only the samples newly reached this tick, converted from columns to
				// sample indices, about ch1DCPosition in the published array.
				for(int n = (int)Math.Ceiling(lastPoint / Oscilloscope.decimationFactorDueToWindowResizing); n < Math.Ceiling(catchSignalGeneratorPointCounterImmediately / Oscilloscope.decimationFactorDueToWindowResizing); n++)
					SignalGenerator.ch1SignalToBePlotted[n] = -SignalGenerator.ch1SignalToBePlotted[n] +  2 * OscilloscopeMouse.ch1DCPosition;
			}
			
			// A new sweep starts its first segment at x = 0 on the first sample.
			if(lastPoint == 0)
			{
				ch1Normal_pOld.X = 0;
				ch1Normal_pOld.Y = Oscilloscope.amplitudeFactorDueToWindowResizing * SignalGenerator.ch1SignalToBePlotted[0] + OscilloscopeMouse.ch1MouseShift;
			}
			
			for(int n = lastPoint; n < catchSignalGeneratorPointCounterImmediately ; n++)
			{
				// The sample index for a column is floor(column / decimation). Example: with
				// decimation 2, column 7 uses sample 3.
				double nR = ((1.0 * n) / Oscilloscope.decimationFactorDueToWindowResizing);
				int n2 = (int)nR;
				plotterGrid.Children.Remove(ch1NormalLine[n]);
				ch1NormalLine [n] = new Line();
				ch1NormalLine [n].Stroke				= new SolidColorBrush(Oscilloscope.ch1C);
				ch1NormalLine [n].StrokeThickness		= 2;
				ch1NormalLine [n].X1 					= ch1Normal_pOld.X;
				ch1NormalLine [n].Y1 					= ch1Normal_pOld.Y;
				ch1NormalLine [n].X2 					= n;	// no change

				int dummy = SignalGenerator.ch1SignalToBePlotted[n2];
				ch1NormalLine [n].Y2 					= Oscilloscope.amplitudeFactorDueToWindowResizing * dummy + OscilloscopeMouse.ch1MouseShift;	// no change
				// Y is clamped at 0 so segments do not extend above the top edge.
				if(ch1NormalLine[n].Y2 < 0) ch1NormalLine[n].Y2 = 0;
				ch1Normal_pOld.X = ch1NormalLine[n].X2;
				ch1Normal_pOld.Y = ch1NormalLine[n].Y2;
				// A segment spanning 10 or more columns is built but not added. Example: a
				// previous end at x = 500 joined to column 3 spans 497 and stays hidden.
				if(Math.Abs(ch1NormalLine[n].X2 - ch1NormalLine[n].X1) < 10)
					plotterGrid.Children.Add(ch1NormalLine[n]);
			}
		}
		
		/// <summary>
		/// Ch2 counterpart of plotCh1Normal with its own DC position, shift, inversion and segment
		/// array.
		/// </summary>
		void plotch2Normal()
		{
			if(Oscilloscope.acDcIndexCh2 == 1)
			{
				for(int ii = 0; ii < SignalGenerator.numData ; ii++)
				{
					SignalGenerator.ch2SignalToBePlotted[ii] = (int)((OscilloscopeMouse.ch2DCPosition - OscilloscopeMouse.ch2MouseShift) / Oscilloscope.amplitudeFactorDueToWindowResizing);
				}
			}
						
			for(int n = lastPoint; n < catchSignalGeneratorPointCounterImmediately + sweepGapForSlowTimeDivs; n++)
				plotterGrid.Children.Remove(ch2NormalLine[n % ch2NormalLine.Length]);
			
			if(Oscilloscope.invCh2 == true)
			{
				for(int n = (int)Math.Ceiling(lastPoint / Oscilloscope.decimationFactorDueToWindowResizing); n < Math.Ceiling(catchSignalGeneratorPointCounterImmediately / Oscilloscope.decimationFactorDueToWindowResizing); n++)
					SignalGenerator.ch2SignalToBePlotted[n] = -SignalGenerator.ch2SignalToBePlotted[n] +  2 * OscilloscopeMouse.ch2DCPosition;
			}
			
			if(lastPoint == 0)
			{
				ch2Normal_pOld.X = 0;
				ch2Normal_pOld.Y = Oscilloscope.amplitudeFactorDueToWindowResizing * SignalGenerator.ch2SignalToBePlotted[0] + OscilloscopeMouse.ch2MouseShift;
			}
			
			// In this method the call's lasting effect is the in-place deglitch it can apply to
			// ch2SignalToBePlotted; the resized copy is not read below.
			resizeTheSignalToFitTheScreen(SignalGenerator.ch2SignalToBePlotted);
			for(int n = lastPoint; n < catchSignalGeneratorPointCounterImmediately ; n++)
			{
				double nR = ((1.0 * n) / Oscilloscope.decimationFactorDueToWindowResizing);
				int n2 = (int)nR;
				plotterGrid.Children.Remove(ch2NormalLine[n]);
				ch2NormalLine [n] = new Line();
				ch2NormalLine [n].Stroke				= new SolidColorBrush(Oscilloscope.ch2C);
				ch2NormalLine [n].StrokeThickness		= 2;
				ch2NormalLine [n].X1 					= ch2Normal_pOld.X;
				ch2NormalLine [n].Y1 					= ch2Normal_pOld.Y;
				ch2NormalLine [n].X2 					= n;	// no change

				int dummy = SignalGenerator.ch2SignalToBePlotted[n2];
				ch2NormalLine [n].Y2 					= Oscilloscope.amplitudeFactorDueToWindowResizing * dummy + OscilloscopeMouse.ch2MouseShift;	// no change
				if(ch2NormalLine[n].Y2 < 0) ch2NormalLine[n].Y2 = 0;
				ch2Normal_pOld.X = ch2NormalLine[n].X2;
				ch2Normal_pOld.Y = ch2NormalLine[n].Y2;
				if(Math.Abs(ch2NormalLine[n].X2 - ch2NormalLine[n].X1) < 10)
					plotterGrid.Children.Add(ch2NormalLine[n]);
			}
		}
		
		/// <summary>
		/// Detaches the stored segments from the grid but keeps the array entries, so later calls
		/// can still remove or replace them by column.
		/// </summary>
		void removeCh2NormalLines()
		{
			for(int ii = 0; ii < ch2NormalLine.Length; ii++)
				plotterGrid.Children.Remove(ch2NormalLine[ii]);
		}		


		void removeCh1NormalLines()
		{
			for(int ii = 0; ii < ch2NormalLine.Length; ii++)
				plotterGrid.Children.Remove(ch1NormalLine[ii]);
		}

		/// <summary>
		/// Called when history mode toggles, so the fading starts from an empty frame.
		/// </summary>
		void zeroHistoryPixels()
		{
			// zeros all the history pixels.
			for(int ii = 0; ii < historyPixels.Length; ii++)
			{
				historyPixels[ii] = 0;
			}	
		}
		
		/// <summary>
		/// Resets the extremes to opposite ends of the clamp range; any sample then replaces them
		/// on comparison.
		/// </summary>
		static void initializeCh1PeakDetect()
		{
			for(int ii = 0; ii < SignalGenerator.numData ; ii++)
			{
				ch1PeakDetectMin[ii] = upperLimit;
				ch1PeakDetectMax[ii] = lowerLimit;
			}
		}
		
		static void initializeCh2PeakDetect()
		{
			for(int ii = 0; ii < SignalGenerator.numData ; ii++)
			{
				ch2PeakDetectMin[ii] = upperLimit;
				ch2PeakDetectMax[ii] = lowerLimit;
			}
		}

		/// <summary>
		/// Replaces a sample that stands more than 50 above, or more than 50 below, both samples
		/// two positions away with the left one. Example: 10, 80, 12 at indices 8, 10, 12 sets
		/// index 10 to 10. The first and last two samples are never changed, and the work is done
		/// in place, left to right.
		/// </summary>
		void deglitch(int[] signal)
		{
			int sense = 2;
			for(int ii = sense; ii < SignalGenerator.numData - sense; ii++)
			{
				int value1 = signal[ii] - signal[(ii - sense)];
				int value2 = signal[ii] - signal[(ii + sense)];
				 
				if(value1 > 50 && value2 > 50)
				{
					signal[ii] = signal[(ii - sense)];
				}
				
				if(value1 < - 50 && value2 < - 50)
				{
					signal[ii] = signal[(ii - sense)];
				}
			}
		}
			
		/// <summary>
		/// Stretches numData samples across the screen width by linear interpolation between
		/// neighbouring samples, then multiplies by the amplitude factor. On Atmel hardware with
		/// normal, single or index-0 triggering, the input is deglitched in place first.
		/// </summary>
		void resizeTheSignalToFitTheScreen(int[] signal)
		{
			if(Menu.Atmel) 
			{
				if(Oscilloscope.normalTrigger == true || Oscilloscope.singleTrigger == true || Oscilloscope.trigIndex == 0)
				{
					deglitch(signal);
				}
			}
			
			resizedSignal = new int [(int)Oscilloscope.scopeScreenWidth];

			for(int ic = 0; ic < Oscilloscope.scopeScreenWidth; ic++)
			{				
				// Each outer step handles one source sample: it fills about one
				// decimation-factor's worth of columns, stepping the value by the per-column
				// slope.
				double icR = ((1.0 * ic) / Oscilloscope.decimationFactorDueToWindowResizing);
				int icDecded = (int)icR;
				double ic2Incriment = 1;
				// The last sample has no right neighbour, so its increment stays at 1.
				if(icDecded < SignalGenerator.numData - 1)
					ic2Incriment = (signal[icDecded + 1] - signal[icDecded]) / Oscilloscope.decimationFactorDueToWindowResizing;

				double iCounter = Oscilloscope.decimationFactorDueToWindowResizing;
				// One column fewer is filled near the right edge so the writes stay inside the
				// array.
				if(ic + iCounter > (Oscilloscope.scopeScreenWidth - 1))
					iCounter = iCounter - 1;
				
				for(int i = 0; i < iCounter; i++)
				{
					resizedSignal[ic + i] = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing * (signal[icDecded] + (i * ic2Incriment)));
				}
				
				// Advances past the filled columns, backing off one when the for-loop increment
				// would skip a sample. Example with decimation 2: columns 0–1 use sample 0, then
				// ic ends at 2, and the next step uses sample 1 for columns 2–3.
				ic = ic + (int)iCounter;
				int ic2 = (int) (1.0 * ic / Oscilloscope.decimationFactorDueToWindowResizing);
				if(ic2 > icDecded) ic--;
			}

			// The last column is set directly from the last sample.
			resizedSignal[(Oscilloscope.scopeScreenWidth - 1)] = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing *
					signal[(SignalGenerator.numData - 1)]);
		}	
		
		/// <summary>
		/// Rasterises one signal as a connected, partly anti-aliased line into pixels. Flat runs
		/// become horizontal segments with a faded neighbour row, and each vertical step becomes a
		/// column of pixels with alpha ramps on the left and right neighbours.
		/// </summary>
		void makeThePixels( int redColor, int greenColor, int blueColor, int[] signal, int colorIntensity)
		{
			resizeTheSignalToFitTheScreen(signal);
			
			int a = colorIntensity;
			int intensity = 0;
			int r = redColor;
			int g = greenColor;
			int b = blueColor;

			int realShift;
			int pixelIndex = 0;
			int first = 0;
			int prevRealShift = 0;
			int marker = 1;
			int marker2 = 0;
			
			// Byte index of the first column's pixel, relative to the middle row.
			int theRealShift = (resizedSignal[0]) * 4 * (int)img.Width + pixelShift;
			
			pixels [theRealShift ] = (byte)b;
			pixels [theRealShift + 1] = (byte)g;
			pixels [theRealShift + 2] = (byte)r;
			pixels [theRealShift + 3] = (byte)a;		
			
			int changeSign = 1;
	
			for(int ii = 1; ii < img.Width; ii++)
			{
				
				// In software-timed mode, columns past the collector's current column are drawn in
				// black for the rest of the pass.
				if(ii > catchSignalGeneratorPointCounterImmediately)
				{
					if(SignalGenerator.hardwareBasedTiming == false)
					{
						r = 0;
						g = 0;
						b = 0;
					}
				}

				int polarity = 1;
				
				// theRealShift is the byte index of this column's pixel; realShift is the vertical
				// step from the previous column in rows, and its sign gives polarity.
				theRealShift = (ii << 2) + resizedSignal[ii] * 4 * (int)img.Width + pixelShift;
				realShift = resizedSignal[ii] - resizedSignal[ii - 1];
				
				// Forcing a step on the last column flushes any flat run still pending at the
				// right edge.
				if(ii == img.Width - 1 && realShift == 0)
					realShift = 1;
				
				if(realShift < 0)
					polarity = -1;
				
				// changeSign counts columns at the same row; the run is drawn only once the trace
				// moves.
				if(realShift == 0)
					++changeSign;
				else
				{
					prevRealShift = (((ii - changeSign) << 2) + resizedSignal[(ii - changeSign)] * 4 * (int)img.Width + pixelShift);
					first = prevRealShift;
					// Draws the pending flat run from its first column. If the step continues the
					// previous direction, the two neighbour rows get complementary alpha ramps
					// (jj·intensity and a − that); otherwise the row on the step side is filled
					// solid.
					intensity = a / changeSign;			

					for(int jj = 0; jj < changeSign; jj++)
					{
						pixels [prevRealShift] = (byte)b;
						pixels [prevRealShift + 1] = (byte)g;
						pixels [prevRealShift + 2] = (byte)r;
						pixels [prevRealShift + 3] = (byte)a;

						prevRealShift = first + (jj << 2);
						pixelIndex = prevRealShift + polarity * 4 * (int)(img.Width);

						if(marker == polarity)
						{
							pixels [pixelIndex] = (byte)b;
							pixels [pixelIndex + 1] = (byte)g;
							pixels [pixelIndex + 2] = (byte)r;
							
							byte brightness = (byte)(jj * intensity);
							if(pixels[(pixelIndex + 3)] < (brightness))
								pixels[(pixelIndex + 3)] = brightness;
							
							pixelIndex = prevRealShift - polarity * 4 * (int)img.Width;
							
							pixels [pixelIndex] = (byte)b;
							pixels [pixelIndex + 1] = (byte)g;
							pixels [pixelIndex + 2] = (byte)r;
							
							brightness = ((byte)(a - brightness));
							if(pixels[(pixelIndex + 3)] < brightness)
								pixels[(pixelIndex + 3)] = brightness;
						}
						else
						{
							pixels [pixelIndex] = (byte)b;
							pixels [pixelIndex + 1] = (byte)g;
							pixels [pixelIndex + 2] = (byte)r;
							pixels [pixelIndex + 3] = (byte)a;						
						}
						prevRealShift = first + (jj << 2);
					}
		
					// Remembers this step's direction for the next flat run's neighbour shading.
					marker = polarity;
					
					changeSign = 1;
		
					prevRealShift = ((ii - 1) << 2) + resizedSignal[(ii - 1)] * 4 * (int)img.Width + pixelShift;
					first = prevRealShift;
					// The vertical segment walks rows in the previous column toward this pixel.
					// Example: rows 10 to 13 with a = 255 give intensity 85, and pixels at rows
					// 10, 10, 11 and 12 with right-neighbour alpha raised to 0, 85, 170 and 255,
					// and the left neighbour to the complement.
					intensity = a / (polarity * realShift);
					marker2 = 0;
					for(int jj = 0; (prevRealShift * polarity) < (theRealShift * polarity); jj++)
					{
						pixelIndex = prevRealShift;

						pixels [pixelIndex] = (byte)b;
						pixels [pixelIndex + 1] = (byte)g;
						pixels [pixelIndex + 2] = (byte)r;
						// The centre pixels of a vertical segment always get alpha fullColor,
						// whatever colorIntensity was passed.
						pixels [pixelIndex + 3] = (byte)fullColor;
										
						byte brightness = (byte)(jj * intensity);

						pixelIndex = prevRealShift + 4;
						pixels [pixelIndex] = (byte)b;
						pixels [pixelIndex + 1] = (byte)g;
						pixels [pixelIndex + 2] = (byte)r;
						if(pixels[(pixelIndex + 3)] < brightness)
							pixels[(pixelIndex + 3)] = brightness;
											
						// At the second column there is no left neighbour to colour, so the
						// complementary alpha below falls on the right neighbour instead.
						if(ii > 1)
						{
							pixelIndex = prevRealShift - 4;
							pixels [pixelIndex] = (byte)b;
							pixels [pixelIndex + 1] = (byte)g;
							pixels [pixelIndex + 2] = (byte)r;
						}
						
						brightness = ((byte)(a - brightness));

						if(pixels[(pixelIndex + 3)] < brightness)
							pixels[(pixelIndex + 3)] = brightness;
						
						// Integer division keeps the column fixed until marker2 reaches realShift.
						// At that point the index equals this column's pixel and the loop ends.
						prevRealShift = first + ((marker2 / realShift) << 2) + (marker2 * 4 * (int)img.Width);
						marker2 = marker2 + polarity;
					}
				}
			}
		}
		
		/// <summary>
		/// Estimates the ch2-versus-ch1 delay by cross-correlation of the published frames over
		/// whole periods. It stores the delay in time and degrees in PhaseAndFrequency and shows
		/// them in the labels unless the frequency/phase view is active.
		/// </summary>
		void getPhase()
		{
			double temporalPeriod = SignalGenerator.ch1Period * 1000000000;
			// Time per screen column across 10 divisions; the next lines count columns per period.
			// Example: timeDiv 100 and numData 500 give 2 per column, so a period of 150 spans 75
			// columns.
			double numberOfPointsOnEachScreenPixel = (1.0 * Oscilloscope.timeDiv * 10) / (1.0 * SignalGenerator.numData);
			double numberOfSignalGeneratorDataPointsOnEachScreenPixls = 1 / numberOfPointsOnEachScreenPixel;
			double numberOfScreenPixelsOnEachPeriod = temporalPeriod * numberOfSignalGeneratorDataPointsOnEachScreenPixls;

			// Keeps only whole periods. In that example 500 / 75 gives 6 cycles, so 450 points are
			// used. A result of 0 or the full width falls back to every point.
			int numberOfCycles = (int)(SignalGenerator.numData / numberOfScreenPixelsOnEachPeriod);
			int numberOfPointsTobeConsidered = (int)Math.Round(numberOfCycles * numberOfScreenPixelsOnEachPeriod);
			
			if(numberOfPointsTobeConsidered >= SignalGenerator.numData || numberOfPointsTobeConsidered <= 0)
				numberOfPointsTobeConsidered = SignalGenerator.numData;

						
			// The means are removed so that the correlation measures shape, not offset.
			double ch1Avg = 0;
			double ch2Avg = 0;
			for(int i = 0; i < numberOfPointsTobeConsidered ; i++)
			{
				ch1Avg = ch1Avg + SignalGenerator.ch1SignalToBePlotted[i];
				ch2Avg = ch2Avg + SignalGenerator.ch2SignalToBePlotted[i];
			}

			ch1Avg = ch1Avg / numberOfPointsTobeConsidered;
			ch2Avg = ch2Avg / numberOfPointsTobeConsidered;
			int maxSmoothIndex = 0;
			
			double correlationValueMax = 0;
			// For each lag i, correlates ch1[k] with ch2[k + i] over the overlap and divides by
			// the overlap length, since it shrinks as the lag grows. The largest positive value
			// picks the lag; with none, the lag stays 0.
			for(int i = 0; i < numberOfPointsTobeConsidered; i++)
			{
				double correlationValue = 0;

				int numberOfOperations = 0;
				for(int k = 0; k < numberOfPointsTobeConsidered; k++)
				{
					int xx = k + i;
					if(xx >= SignalGenerator.numData) break;
					
					double de1 = (SignalGenerator.ch1SignalToBePlotted[k] - ch1Avg);
					double de2 = (SignalGenerator.ch2SignalToBePlotted[xx] - ch2Avg);
					correlationValue = correlationValue + de1 * de2;
					numberOfOperations++;
				}
				
				correlationValue = correlationValue / numberOfOperations;

				if(correlationValue > correlationValueMax)
				{
					correlationValueMax = correlationValue;
					maxSmoothIndex = i;
				}					
			}

			// Converts the lag to time and wraps it into the range 0 to one period. Example: lag
			// 15 at 2 per column gives 30, which with a period of 150 is 72°.
			double delay = maxSmoothIndex * numberOfPointsOnEachScreenPixel;
			
			
			for(;;)
			{
				if(delay > temporalPeriod)
					delay = delay - temporalPeriod;			
				else
					break;
			}
			
			while (delay < 0) 
				delay = delay + temporalPeriod;
			
			PhaseAndFrequency.phaseTime = delay;
			double dDelay = (delay / temporalPeriod) * 360;
			PhaseAndFrequency.phaseDegree = dDelay;
			if(!Menu.freqPhase)
			{
				labelPhaseInTIme.Content = "ΔP=" 	+ string.Format("{0:0.0} {1}", delay, Oscilloscope.timeLabelUnit);
				labelPhaseInDegree.Content = "ΔP=" 	+ string.Format("{0:0.0} °", dDelay);
			}
		}
		
		/// <summary>
		/// Line-mode XY: plots the numData points of the published frames, not raw memory. It
		/// applies coupling and inversion in place first, then draws 2×2 dots as in the bitmap XY
		/// path.
		/// </summary>
		void plotXYForLinePlotting()
		{
			for(int ii = 0; ii < SignalGenerator.numData ; ii++)
			{
				if(Oscilloscope.acDcIndexCh1 == 1)
					SignalGenerator.ch1SignalToBePlotted[ii] = (int)((OscilloscopeMouse.ch1DCPosition - OscilloscopeMouse.ch1MouseShift) / Oscilloscope.amplitudeFactorDueToWindowResizing);
			}
			
			// Only samples from lastPoint up to the collector column are mirrored on this tick.
			for(int ii = lastPoint; ii < catchSignalGeneratorPointCounterImmediately ; ii++)
				if(Oscilloscope.invCh1 == true)
					SignalGenerator.ch1SignalToBePlotted[ii] = -SignalGenerator.ch1SignalToBePlotted[ii] +  2 * OscilloscopeMouse.ch1DCPosition;
			
			for(int ii = 0; ii < SignalGenerator.numData ; ii++)
			{
				if(Oscilloscope.acDcIndexCh2 == 1)
					SignalGenerator.ch2SignalToBePlotted[ii] = (int)((OscilloscopeMouse.ch2DCPosition - OscilloscopeMouse.ch2MouseShift) / Oscilloscope.amplitudeFactorDueToWindowResizing);
			}
			
			for(int ii = lastPoint; ii < catchSignalGeneratorPointCounterImmediately ; ii++)
				if(Oscilloscope.invCh2 == true)
					SignalGenerator.ch2SignalToBePlotted[ii] = -SignalGenerator.ch2SignalToBePlotted[ii] +  2 * OscilloscopeMouse.ch2DCPosition;

			if(linesNotRemoved == true)
			{
				removeCh1NormalLines();
				removeCh2NormalLines();
				linesNotRemoved = false;
			}
			
			if(this.Width != Oscilloscope.scopeScreenWidth)
			{
				this.Width = Oscilloscope.scopeScreenWidth;
				img.Width  = this.Width;
				mainGrid.Width  = this.Width;    // added only to fix the data Displayer
			}
			
			if(this.Height != Oscilloscope.scopeScreenHeight)
			{
				this.Height  = Oscilloscope.scopeScreenHeight;
				img.Height = this.Height;
				mainGrid.Height = this.Height;   // added only to fix the data Displayer
			}
	
			byte ch1R = (Oscilloscope.ch1C).R;
			byte ch1G = (Oscilloscope.ch1C).G;
			byte ch1B = (Oscilloscope.ch1C).B;
			byte ch2R = (Oscilloscope.ch2C).R;
			byte ch2G = (Oscilloscope.ch2C).G;
			byte ch2B = (Oscilloscope.ch2C).B;
        			
			WriteableBitmap scopeScreen = new WriteableBitmap ((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
			Int32Rect theValidRegion = new Int32Rect(0, 0, ((int)img.Width), ((int)img.Height));
			RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.NearestNeighbor);
			
			pixelShift = (int)(2 * img.Height *img.Width);
			
			// Only the flag is cleared here; the history buffer is not rebuilt on this path.
			if( Oscilloscope.windowResizingIstakingPlaceForThePlotter )
			{
				Oscilloscope.windowResizingIstakingPlaceForThePlotter = false;
			}
			pixels = new byte [(int)(img.Width * img.Height * scopeScreen.Format.BitsPerPixel/4)];
			
			if(pixelShift % 4 != 0) pixelShift = pixelShift + (4 - (pixelShift % 4));

			int zeroLine = OscilloscopeMouse.triggerArrowPosition;
			int colorBackgroundIntesity = fullColor;
			
			int rr = (ch1R + ch2R) / 2;
			int gg = (ch1G + ch2G) / 2;
			int bb = (ch1B + ch2B) / 2;
			
			double gain1 = 2 * Oscilloscope.ch1GainFactor;
			double gain2 = 2 * Oscilloscope.ch2GainFactor;
			
			if(Oscilloscope.invCh1) gain1 = -1 * gain1;
			if(!Oscilloscope.invCh2) gain2 = -1 * gain2;
			
			double OsciLimit1 = gain1 * SignalGenerator.bias;				
			double OsciLimit2 = gain2 * SignalGenerator.bias;
						
			int halfImgWidth = (int)(img.Width / 2);
			
			int[] temp = new int [SignalGenerator.numData];  int[] temp2 = new int [SignalGenerator.numData];
			
			for(int ii = 0; ii < temp.Length ; ii++)
			{
				// Converts each published value back toward a raw-sample scale: half of (numData −
				// value), plus the bias correction for the channel gain, so the XY mapping below
				// can apply gain and bias as in updateImage.
				int temp1 = (SignalGenerator.numData - SignalGenerator.ch1SignalToBePlotted[ii]) / 2;
				temp[ii] = (int)(temp1 + (int)((Oscilloscope.ch1GainFactor - 1) * SignalGenerator.bias) / Oscilloscope.ch1GainFactor);
				int temp22 = (SignalGenerator.numData - SignalGenerator.ch2SignalToBePlotted[ii]) / 2;
				temp2[ii] = (int)(temp22 + (int)((Oscilloscope.ch2GainFactor - 1) * SignalGenerator.bias) / Oscilloscope.ch2GainFactor);
			}

			for(int xx = 0; xx < temp.Length ; xx++)
			{
				int realXPosition = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing * (gain1 * temp[xx] - OsciLimit1)) + 
						(int)(Oscilloscope.decimationFactorDueToWindowResizing * (zeroLine - SignalGenerator.halfNumData));	

				int realYPosition = (int)(Oscilloscope.amplitudeFactorDueToWindowResizing * (gain2 * temp2[xx] - OsciLimit2));
					
				if(Oscilloscope.ch1PlusCh2 == true)
					realXPosition = realXPosition + realYPosition;
				if(Oscilloscope.ch1MinusCh2 == true)
				{
					realYPosition = realXPosition - realYPosition;
					if(realYPosition < 0)
						realYPosition = 0;
				}
					
				int pixelIndex = ((realXPosition + halfImgWidth) << 2) + (realYPosition * ((int)img.Width * 4)) + (pixelShift);

				// Same lower bound as in updateImage, keeping the left-neighbour and row-above
				// writes inside the buffer.
				if(pixelIndex < 4) pixelIndex = 4;
					
				pixels[pixelIndex] 	 = (byte)bb;
				pixels[pixelIndex+1] = (byte)gg;
				pixels[pixelIndex+2] = (byte)rr;
				pixels[pixelIndex+3] = (byte)colorBackgroundIntesity;
				
				pixels[pixelIndex-4]   = (byte)bb;
				pixels[pixelIndex-4+1] = (byte)gg;
				pixels[pixelIndex-4+2] = (byte)rr;
				pixels[pixelIndex-4+3] = (byte)colorBackgroundIntesity;
						
				int pixelIndex2 = (pixelIndex) - 4 * (int)img.Width;
					
				if(pixelIndex2 < 4) pixelIndex2 = 4;
				
				pixels [pixelIndex2] = (byte)bb;
				pixels [pixelIndex2 + 1] = (byte)gg;
				pixels [pixelIndex2 + 2] = (byte)rr;
				pixels [pixelIndex2 + 3] = (byte)colorBackgroundIntesity;
				
				pixels [pixelIndex2 - 4] = (byte)bb;
				pixels [pixelIndex2 - 3] = (byte)gg;
				pixels [pixelIndex2 - 2] = (byte)rr;
				pixels [pixelIndex2 - 1] = (byte)colorBackgroundIntesity;
							
			
			}

			scopeScreen.WritePixels(theValidRegion, pixels, (int)(4 * img.Width), 0);
			
			// Unlike updateImage, the image is shown whatever the frequency/phase menu state.
			img.Source = scopeScreen;			
			
			pixels = new byte [1];
		}
	
		/// <summary>
		/// Finalizer that requests a full garbage collection; it runs on the finalizer thread.
		/// </summary>
		~bitmapPlotter()
		{
      		GC.Collect();
		}
    }
}

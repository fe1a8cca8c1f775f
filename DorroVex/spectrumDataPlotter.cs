/*
 * Draws one or two channels of spectrum data, level against frequency, into a WPF window as a grid
 * image. The image is built pixel by pixel in a BGRA byte array and copied into a WriteableBitmap.
 * Data come from a text file chosen in loadData_Click or from recorded sets in dataRecorder
 * through getDataSets; each path sets ch1TopVoltage, ch2TopVoltage and the matching range fields
 * before plotTheDataSet draws the grid, the traces through makeThePixels, the axis labels through
 * getTheLabels and an optional fading history. Resizing recomputes the screen size and replots,
 * and mouse handlers show a hover readout and drag up to six marker lines, which are turned back
 * into frequencies and levels with the same scale.
 */
namespace DorroVex
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Printing;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using System.Windows.Controls;
    
    public partial class spectrumDataPlotter : Window
    {
        #region Member Variables

        /// <summary>
        /// BGRA bytes of the screen image, row after row, with 4 bytes per pixel and a row stride
        /// of 4 * scopeScreenWidth; plotTheDataSet rebuilds it and makeThePixels writes the traces
        /// into it before it is copied to the bitmap.
        /// </summary>
        byte[] pixels;
        /// <summary>
        /// Copy of the previous frame used for the fading persistence when history is on; it has
        /// the same length as pixels and is reallocated after a resize because resizeTheWindow
        /// clears historyPixelesAreMade.
        /// </summary>
        byte[] historyPixels;
        SolidColorBrush ch1Color;
        SolidColorBrush ch2Color;
        string freqLabelUnit = "Hz";
        string ch1Unit = "";
        string ch2Unit = "";
        /// <summary>
        /// Size of the plotting area in pixels; resizeTheWindow sets it to the window size less 150
        /// by 120 and rounds it up to even, and plotTheDataSet sizes gridImage, borderScreen and
        /// plotterGrid from it.
        /// </summary>
        int scopeScreenHeight = 720;
        int scopeScreenWidth = 920;
        /// <summary>
        /// Byte offset added to every trace index in makeThePixels.
        /// </summary>
        int pixelShift;
        /// <summary>
        /// Number of samples read per channel from a file, and the width of each channel's block of
        /// columns in recorded data.
        /// </summary>
        int dataLength = SignalGenerator.numData;
        int mouseInitialYPosition;
        int mouseInitialXPosition;
        int mouseHorizontalPosition;
        int mouseVerticalPosition;
        /// <summary>
        /// Multiplies the per-division and top values shown in the level labels; nothing here
        /// changes it from 1, so the labels show the values as scaled.
        /// </summary>
        double ch1ScalingFactor = 1;
        double ch2ScalingFactor = 1;
        /// <summary>
        /// Negative amount by which labelFreq would have dropped below zero width on an earlier
        /// resize; it is added back on the next resize, so shrinking and growing again by the same
        /// amount restores the width.
        /// </summary>
        double labelWidthShortage;
        /// <summary>
        /// Same carried deficit as labelWidthShortage, for the main grid's height.
        /// </summary>
        double mainGridHeightShoratge;
        /// <summary>
        /// Window size at the end of the last resize; resizeTheWindow measures its width and height
        /// changes from these, starting from 920 by 720.
        /// </summary>
        double previousWindowWidth = 920;
        double previousWindowHeight = 720;
        /// <summary>
        /// Value per vertical division shown by the level labels, set by getScaling to 1.2 times
        /// the range spread over 8 divisions.
        /// </summary>
        double ch1VerticalScalePerDiv = 10;
        double ch2VerticalScalePerDiv = 10;
        /// <summary>
        /// Frequency span of the data in Hz, read from the second and third lines of a file; the
        /// labels, the hover readout and the frequency markers map the horizontal axis linearly
        /// between these two values.
        /// </summary>
        double startFrequency = 0.0001;
        double stopFrequency = 1000;
        /// <summary>
        /// Spread between the largest and smallest sample, forced to 1 when the data are flat; the
        /// screen height stands for 1.2 times this spread.
        /// </summary>
        double ch1RangeInVolts = 1;
        double ch2RangeInVolts = 1;
        /// <summary>
        /// Frequency per horizontal division in the unit named by freqLabelUnit, as set by
        /// getFreqDiv.
        /// </summary>
        double freqDiv = 1;
        /// <summary>
        /// Value at the top edge of the screen, a tenth of the range above the largest sample; the
        /// plot, the hover readout and the marker levels use it directly.
        /// </summary>
        double ch1TopVoltage = 2;
        double ch2TopVoltage = 2;
        /// <summary>
        /// Copy of the top value used only by the level labels; getScaling refreshes it except
        /// while history has frozen the scaling.
        /// </summary>
        double ch1VoltageAtTheTop = 2;
        double ch2VoltageAtTheTop = 2;
        /// <summary>
        /// Stop minus start frequency, kept in Hz even when the labels switch to kHz or MHz.
        /// </summary>
        double freqSpan;
        double freqMarker1;
        double freqMarker2;
        /// <summary>
        /// When true, plotTheDataSet adds tick marks along the centre grid lines.
        /// </summary>
        bool fineGridIsOn = true;
        /// <summary>
        /// Whether a channel's data is loaded and drawn; the plot, labels, marker toggles and hover
        /// readouts all check these flags before touching the signals.
        /// </summary>
        bool ch1;
        bool ch2;
        /// <summary>
        /// Set while a channel's level markers are shown; it also lets the mouse-down handler grab
        /// those lines.
        /// </summary>
        bool measureVoltCh1;
        bool measureVoltCh2;
        /// <summary>
        /// Set while the frequency markers are switched on from the menu; resizes and loads redraw
        /// them at their default spots while it is set.
        /// </summary>
        bool measureFreq;
        /// <summary>
        /// Turns on the fading persistence in plotTheDataSet.
        /// </summary>
        bool history;
        /// <summary>
        /// Once set with history on, getTheLabels skips getScaling so the level labels keep their
        /// first scale; toggling history off and loading a file clear it.
        /// </summary>
        bool scalingIsDoneForHistory;
        /// <summary>
        /// Tells plotTheDataSet whether historyPixels already matches the current buffer size.
        /// </summary>
        bool historyPixelesAreMade;
        /// <summary>
        /// Which marker line the mouse has grabbed; the mouse-down handler sets at most one of
        /// these six flags and the move handler drags that line.
        /// </summary>
        bool vLine1;
        bool vLine2;
        bool ch1Line1;
        bool ch1Line2;
        bool ch2Line1;
        bool ch2Line2;
        /// <summary>
        /// True between a left button press and release on the plot grid.
        /// </summary>
        bool mouseDrag;
        /// <summary>
        /// True while the two frequency marker lines are on the grid, which lets the mouse grab
        /// them.
        /// </summary>
        bool addVeticalMarkers;
        /// <summary>
        /// Whether the last mouse-down landed within 10 pixels of a shown marker line.
        /// </summary>
        bool markerMove;
        double firstdataFreq;
        double initialPlotFreq;
        double memoryOffset;
        double mousePositionX;
        double mousePositionY;
        /// <summary>
        /// Grid-relative Y to which the next call moves the matching level marker; all four take
        /// the same mouse Y and only the grabbed line uses it.
        /// </summary>
        double ch1Y1;
        double ch1Y2;
        double ch2Y1;
        double ch2Y2;
        /// <summary>
        /// Both take the same grid-relative mouse X, and only the grabbed frequency marker is moved
        /// to it.
        /// </summary>
        double x1; // x-coordinates of the top end of the vertical lines
        double x2;
        /// <summary>
        /// The six marker lines are created once and added to or removed from plotterGrid.Children
        /// as needed, so their X1 and Y1 keep the last position even while removed; the mouse-down
        /// handler measures distances from those values.
        /// </summary>
        Line vertical1;
        Line vertical2;
        Line ch1Horizontal1;
        Line ch1Horizontal2;
        Line ch2Horizontal1;
        Line ch2Horizontal2;
        /// <summary>
        /// Samples per channel, dataLength long, either as read from a file or as converted
        /// recorded values.
        /// </summary>
        double[] ch1Signal;
        double[] ch2Signal;
        /// <summary>
        /// One value per screen column, a fractional pixel row of the trace, filled by
        /// resizeTheSignalToFitTheScreen.
        /// </summary>
        double[] signal;

        #endregion

        /// <summary>
        /// Builds the window: it creates the marker lines, colours the buttons, sizes the window to
        /// the work area, attaches update to the refresh timer and finally calls reset.
        /// </summary>
        public spectrumDataPlotter()
        {
            InitializeComponent();

            vertical1 =new Line();
            vertical2 = new Line();
            ch1Horizontal1 = new Line();
            ch1Horizontal2 = new Line();
            ch2Horizontal1 = new Line();
            ch2Horizontal2 = new Line();

            menuMarkers.Visibility = Visibility.Hidden;

            // Marker and readout brushes follow the channel colours held by Oscilloscope;
            // makeThePixels reads the R, G and B bytes of the same colours for the traces.
            ch1Color = new SolidColorBrush(Oscilloscope.ch1C);
            ch2Color = new SolidColorBrush(Oscilloscope.ch2C);
            
            Help.Background = paint.getUtilityBrush();
            save.Background = paint.getUtilityBrush();
            Open.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            loadData.Background = paint.getUtilityBrush();
            buttonMarkers.Background = paint.getUtilityBrush();
            buttonHome.Background = paint.getUtilityBrush();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            dataRecorder.forSlowTimeDivsDoBitMapPlotting = false;

            // Sizing runs resizeTheWindow, which sets scopeScreenWidth and scopeScreenHeight and
            // draws the first empty grid before reset runs.
            this.maximizeTheWindow();
            // The handler is detached when the window closes; a new EventHandler over the same
            // method and instance compares equal to the one added, so the -= inside the Closed
            // handler removes it.
            timer.refresh += new EventHandler(update);
            this.Loaded += delegate(object sender,RoutedEventArgs e)
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
            reset();
        }

        #region Methods

        private void update(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the window to an empty state: fine grid on, no channels, no history, no
        /// measurements, the marker menu hidden and the history button off. The plot runs before
        /// the channel flags are cleared, so it still draws any channel that was loaded; the
        /// cleared state shows on a later plot.
        /// </summary>
        public void reset()
        {
            fineGridIsOn = true;
            plotTheDataSet(false,0);
            scopeScreenHeight = (int)this.Height;
            scopeScreenWidth = (int)this.Width;
            ch1 = false;
            ch2 = false;
            history = false;
            historyPixelesAreMade = false;
            scalingIsDoneForHistory = false;
            measureVoltCh1 = false;
            measureVoltCh2 = false;
            measureFreq = false;
            menuMarkers.Visibility = Visibility.Hidden;
            freqMarker.Header = " Freq";
            ch1Marker.Header = " CH1";
            ch2Marker.Header = " CH2";
            buttonHistory.Background = paint.getOffBrush();
        }

        /// <summary>
        /// Redraws the whole screen image: it sizes the controls to scopeScreenWidth by
        /// scopeScreenHeight, fills the grid, draws each loaded channel, updates the labels, blends
        /// in history and copies the bytes into a new WriteableBitmap set as gridImage's source.
        /// Data set 0 starts from a fresh zeroed buffer, while a later set keeps the bytes of the
        /// earlier ones, so getDataSets overlays all sets in one image. Passing true as the first
        /// argument skips allocating historyPixels.
        /// </summary>
        private void plotTheDataSet(bool theWholeDataSetsAreBeingPlotted, int dataSet)
        {
            borderScreen.BorderBrush = Brushes.White;
            gridImage.Height = scopeScreenHeight;
            gridImage.Width = scopeScreenWidth;
            borderScreen.Height = scopeScreenHeight;
            borderScreen.Width = scopeScreenWidth;
            plotterGrid.Height = scopeScreenHeight;
            plotterGrid.Width = scopeScreenWidth;
            // One entry per screen column, rebuilt at the current width on every plot.
            signal = new double[(int)gridImage.Width];

            // Define parameters used to make the bitmap
            WriteableBitmap wb = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);
            // Whole-bitmap rectangle; WritePixels at the end copies height rows of 4 * width bytes
            // from pixels into it.
            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            // Nearest-neighbour scaling keeps one-pixel lines sharp if the image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);
            // 32 bits per pixel divided by 4 gives 8 bytes per pixel, twice the 4 that a BGRA
            // pixel needs, and only the first width * height * 4 bytes reach the bitmap; for 920
            // by 720 the array holds 5,299,200 bytes, of which 2,649,600 are shown.
            if (dataSet==0)
            { pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * wb.Format.BitsPerPixel / 4]; }
            
            // Allocated only on the first single-set plot after start, after a resize or after
            // history is switched off, so it keeps earlier frames between plots.
            if (!theWholeDataSetsAreBeingPlotted && !historyPixelesAreMade)
            {
                historyPixelesAreMade = true;
                historyPixels = new byte[pixels.Length];
            }

            pixelShift = (int)(2 * gridImage.Height * gridImage.Width);
            // Trace indices in makeThePixels add this offset; at zero, row 0 of a trace is the top
            // row of the bitmap.
            pixelShift = 0;

            // Make the Pixels of the Grid lines 
            #region Gridlines
            for (int c = 0; c < scopeScreenWidth; c++)
            {
                // Horizontal grid lines: for each column, rows r * (H / 8) for r from 0 to 7 turn
                // white. The centre line r = 4 gets alpha 200, the others 100, and r = 0 gets
                // alpha 0 so the top edge stays clear; with H 720 the lines sit at rows 90, 180
                // and so on to 630, with row 360 brighter.
                for (int r = 0; r < 8; r++)
                {
                    int a = 100;
                    if (r == 4)
                    {
                        a = 200;
                    }
                    if (r == 0)
                    {
                        a = 0;
                    }
                    // The byte index is column * 4 plus row * 4 * width, and the row is r * (H /
                    // 8) with the integer division done first.
                    int i = (c << 2) + (r) * (scopeScreenHeight / 8) * 4 * scopeScreenWidth; // 4 bytes, BGRA
                    pixels[i + 0] = 255; // b
                    pixels[i + 1] = 255; // g
                    pixels[i + 2] = 255; // r
                    pixels[i + 3] = (byte)a;   // a
                }
            }
            // Vertical grid lines for ten divisions: on every row, columns c * W / 10 turn white,
            // with the centre c = 5 at alpha 200 and c = 0 transparent; with W 920 these are
            // columns 92, 184 and so on to 828, with column 460 brighter.
            for (int r = 0; r < scopeScreenHeight; r++)
            {
                for (int c = 0; c < 10; c++)
                {
                    int a = 100;
                    if (c == 5)
                    {
                        a = 200;
                    }
                    if (c == 0)
                    {
                        a = 0;
                    }
                    // Multiplication and division bind tighter than <<, so this is (c * W / 10) *
                    // 4 bytes into the row.
                    int i = (c * scopeScreenWidth / 10 << 2) + r * 4 * scopeScreenWidth; // 4 bytes, BGRA
                    pixels[i + 0] = 255; // b
                    pixels[i + 1] = 255; // g
                    pixels[i + 2] = 255; // r
                    pixels[i + 3] = (byte)a;   // a
                }
            }
            // Fine ticks: the seven columns from W / 2 - 3 to W / 2 + 3 get white marks every H /
            // 32 rows, and the seven rows around H / 2 get black marks every W / 40 columns. The
            // first mark of each set stays transparent.
            if (fineGridIsOn)
            {
                for (int c = scopeScreenWidth / 2 - 3; c < scopeScreenWidth / 2 + 4; c++)
                {
                    for (int r = 0; r < 32; r++)
                    {
                        int a = 200;
                        if (r == 0)
                        {
                            a = 0;
                        }
                        int i = (c << 2) + (r) * (scopeScreenHeight / 32) * 4 * scopeScreenWidth; // 4 bytes, BGRA
                        pixels[i + 0] = 255; // b
                        pixels[i + 1] = 255; // g
                        pixels[i + 2] = 255; // r
                        pixels[i + 3] = (byte)a;   // a
                    }
                }
                for (int r = scopeScreenHeight / 2 - 3; r < scopeScreenHeight / 2 + 4; r++)
                {
                    for (int c = 0; c < 40; c++)
                    {
                        int a = 200;
                        if (c == 0)
                        {
                            a = 0;
                        }

                        int i = (c * scopeScreenWidth / 40 << 2) + r * 4 * scopeScreenWidth; // 4 bytes, BGRA
                        pixels[i + 0] = 0; // b
                        pixels[i + 1] = 0; // g
                        pixels[i + 2] = 0; // r
                        pixels[i + 3] = (byte)a;   // a
                    }
                }
            }
            #endregion

            // Samples become fractional pixel rows: row = H * (top - value) / (1.2 * range). The
            // screen then spans 1.2 times the range with a tenth of the range as margin at top and
            // bottom; with range 2, max 2 and top 2.2 on a 720 high screen, a value of 2 lands on
            // row 60 and 0 on row 660.
            if (ch1)
            {
                double[] tempdata = new double[dataLength];
                for (int i = 0; i < dataLength; i++)
                { //subtract the voltage at the top of the screen from voltage data, then by the range in volts 												// and then by 1.2 because of 5 volts span, the data varies +2.5 to -2.5
                    int j = i;
                    tempdata[j] = gridImage.Height * (ch1TopVoltage - ch1Signal[i])/ (1.2*ch1RangeInVolts);
                }
                
                // The trace colour is the channel colour; channel 2 is drawn after channel 1 and
                // covers it where they overlap.
                byte red = Oscilloscope.ch1C.R;
                byte green = Oscilloscope.ch1C.G;
                byte blue = Oscilloscope.ch1C.B;
                makeThePixels(red, green, blue,tempdata);
            }
            if (ch2)
            {
                double[] tempdata = new double[dataLength];
                for (int i = 0; i < dataLength; i++)
                { //subtract the voltage at the top of the screen from voltage data, then by the range in volts 												// and then by 1.2 because of 5 volts span, the data varies +2.5 to -2.5
                    int j = i;
                    tempdata[j] = gridImage.Height * (ch2TopVoltage - ch2Signal[i]) / (1.2 * ch2RangeInVolts);
                }

                byte red = Oscilloscope.ch2C.R;
                byte green = Oscilloscope.ch2C.G;
                byte blue = Oscilloscope.ch2C.B;
                makeThePixels(red, green, blue, tempdata);
            }

            // Labels are refreshed on every plot, which also reruns getFreqDiv and, unless history
            // has frozen it, getScaling.
            getTheLabels();

            // Persistence: each pixel still fully transparent after this frame's grid and traces
            // takes the previous frame's colour with its alpha cut to 0.9, so an old trace fades
            // over successive plots, 255 then 229 then 206. historyPixels then copies the blended
            // frame, which carries the fade forward.
            if (history)
            {
                for (int c = 0; c < pixels.Length - 3; c++)
                {
                    // Only the first byte of each BGRA group triggers the copy, and the test reads
                    // that pixel's alpha byte; the bound Length - 3 keeps c + 3 inside the array.
                    if ((c % 4 == 0) && (pixels[c + 3] == 0))
                    {
                        pixels[c + 0] = historyPixels[c + 0]; // b
                        pixels[c + 1] = historyPixels[c + 1]; // g
                        pixels[c + 2] = historyPixels[c + 2]; // r
                        pixels[c + 3] = (byte)(0.9 * historyPixels[c + 3]);   // a
                    }
                    // Each byte is copied into history only after its pixel has been blended, so
                    // the blend above reads the old frame and the history ends up holding the new
                    // one.
                    historyPixels[c] = pixels[c];
                }
            }
            // apply the bitmap pixels to a WriteableBitmap
            wb.WritePixels(rect, pixels, 4 * scopeScreenWidth, 0);
            // A new bitmap is made on each plot, so its size follows the current screen.
            gridImage.Source = wb;
        }

        /// <summary>
        /// Fills signal, one value per screen column, from a row array of any length. Input no
        /// longer than the width is stretched by repeating samples, signal[i] = input[(int)(i *
        /// length / width)], so 460 samples on 920 columns give each sample two columns. Longer
        /// input is cut into width / 2 buckets, and each bucket's minimum and maximum fill two
        /// adjacent columns in the order they occur, so narrow peaks survive the reduction.
        /// </summary>
        private void resizeTheSignalToFitTheScreen(double[] signalToBePlotted)
        {
            if (signalToBePlotted.Length <= gridImage.Width)
            {
                double ratio = 1.0 * signalToBePlotted.Length / signal.Length;
                for (int i = 0; i < gridImage.Width; i++)
                {
                    signal[i] = signalToBePlotted[(int)(i * ratio)];
                }
            }
            else
            {
                // Each bucket covers 2 * length / width samples; with 4096 samples on 920 columns
                // that is about 8.9, so bucket 0 reads indices 0 to 8 and bucket 1 reads 8 to 17,
                // with neighbouring buckets sharing their boundary index.
                double ratio = 2.0 * signalToBePlotted.Length / signal.Length;

                double[] minimumData = new double[signal.Length / 2];
                int[] minimumDataIndex = new int[signal.Length / 2];
                int[] maximumDataIndex = new int[signal.Length / 2];
                double[] maximumData = new double[signal.Length / 2];

                for (int i = 0; i < signal.Length / 2; i++)
                {
                    double minIndex = i * ratio;
                    double maxIndex = ((i + 1) * ratio);
                    // The start values lie far outside the pixel rows of an on-screen trace, so
                    // the first such sample replaces them; a bucket with no samples would keep
                    // them.
                    double max = -100000;
                    double min = 100000;

                    int minDataIndex = 0;
                    int maxDataIndex = 0;
                    for (int j = (int)minIndex; j < maxIndex; j++)
                    {
                        // Guards the last bucket, whose fractional end can run past the array
                        // length.
                        if (j >= signalToBePlotted.Length)
                        {
                            break;
                        }
                        if (signalToBePlotted[j] > max)
                        {
                            max = signalToBePlotted[j];
                            maxDataIndex = j;
                        }
                        if (signalToBePlotted[j] < min)
                        {
                            min = signalToBePlotted[j];
                            minDataIndex = j;
                        }
                    }
                    minimumData[i] = min;
                    maximumData[i] = max;

                    minimumDataIndex[i] = minDataIndex;
                    maximumDataIndex[i] = maxDataIndex;
                }

                //Now resize data to fit the panel width, two columns 1st - mins, 2nd - maxs , the order in the columns depend on whether mins or maxs happen first.
                //the pixel making function assumes the signal is contained by two elements of the array since the unit increment is one when
                //each pixels are fileed using WritePizel too slow. so the the length of the array should be about two times as the number of the pixels 
                // along the horizontal axis
                for (int i = 0; i < signal.Length / 2; i++)
                {
                    int j = 2 * i;
                    // Putting the value that occurred first into the left column keeps the
                    // direction of the trace within the bucket; when both indices are equal the
                    // maximum goes first.
                    if (minimumDataIndex[i] < maximumDataIndex[i])
                    {
                        signal[j + 0] = minimumData[i];
                        signal[j + 1] = maximumData[i];
                    }
                    else
                    {
                        signal[j + 0] = maximumData[i];
                        signal[j + 1] = minimumData[i];
                    }
                }
            }
        }

        /// <summary>
        /// Draws one trace, given as fractional pixel rows, into pixels in the given colour. After
        /// resampling to one row per column it walks the columns: columns whose truncated row
        /// change is zero form a flat run, drawn when the trace next moves, with a one-pixel alpha
        /// ramp above or below for smoothing. Each move of m rows then draws a vertical segment in
        /// the previous column, with its left and right neighbours ramped. n remembers the sign of
        /// the previous move to tell a continuing slope from a turning point.
        /// </summary>
        private void makeThePixels(int redColor, int greenColor, int blueColor, double[] signalToBePlotted)
        {
            resizeTheSignalToFitTheScreen(signalToBePlotted);
            
            // the pixels[] indixes are done by 4 increments, continuous, the pixels have four columns and the z-th column represent pixels[4*z], 
            // pixels[4*z+1], pixels[4*z+2], pixels[4*z+3]
            // the rows are also associated with a position, depends on elements of signal, if the elements are 30, 40 30, pixels[4*1+3*scoprScreenWidth,+3]=a
            // only special case, when screenwidth  = 4
            //   |  1 |
            //   |  0 |  3
            //   |    |  2
            // in reality screnheight is divided into a lot of small vertical sections, the biggest one in this analysis is one.
            int a = 255; // alpha
            // b is the alpha step per pixel along a ramp, 255 divided by the run or step length.
            int b = 0; // total alpha intensity
            int c = redColor;
            int d = greenColor;
            int e = blueColor;
            int h; // an index for non-signal pixels
            int s=0; // s represent the sign of diffence of neighbor indices, -1, 0, 1
            // m is the truncated row change between neighbouring columns, and n the sign of the
            // last nonzero change, starting at 1.
            int m = 0;
            int n = 1;
            // o walks the byte index of the pixel being drawn.
            int o = 0;

            // first column of the pixels, no need to worry about the previous index, since the index is the first one.
            int index = (int)signal[0] * 4 * (int)gridImage.Width + pixelShift;
            pixels[index + 0] = (byte)e; // b
            pixels[index + 1] = (byte)d; // g
            pixels[index + 2] = (byte)c; // r
            pixels[index + 3] = (byte)a; // a


            // filledPixelNumber counts the columns since the last change, which is the current
            // flat run; nextIndex holds the start index of the segment being drawn.
            int filledPixelNumber=1;
            int nextIndex=0;
            for (int x = 1; x < gridImage.Width; x++)
            {
                s = 1;
                // Byte index of this column's trace pixel, the end point at which the vertical
                // segment below stops.
                index = (x << 2) + (int)signal[x] * 4 * (int)gridImage.Width + pixelShift;
                // The cast truncates: rows 10.4 and 12.9 give m = 2, while rows 10.9 and 11.2 give
                // m = 0 and count as flat.
                m= (int)(signal[x] - signal[x-1]);
                // On the last column a flat change is forced to 1, so the pending run still gets
                // drawn.
                if ((x == gridImage.Width - 1)&&(m== 0))
                { m = 1; }
                if (m<0)
                { 
                    s = -1; 
                }
                if (m != 0) // signal changed
                {
                    // Start of the current flat run, at its first column and that column's row;
                    // the whole run is drawn along this row.
                    o = ((x - filledPixelNumber) << 2) + (int)signal[(x - filledPixelNumber)] * 4 * (int)gridImage.Width + pixelShift;
                    nextIndex = o;
                    // Alpha step across the run; a run of 4 gives b = 63.
                    b = a / filledPixelNumber;
                    // Opaque pixels go along the run row, each at the column reached on the
                    // previous pass, so the first is written twice, while the neighbour pixel uses
                    // the current column i.
                    for (int i = 0; i < filledPixelNumber; i++)
                    {
                        pixels[o + 0] = (byte)e;
                        pixels[o + 1] = (byte)d;
                        pixels[o + 2] = (byte)c;
                        pixels[o + 3] = (byte)a;

                        o = nextIndex + (i << 2);
                        h = o + s * 4 * (int)gridImage.Width; // h the index for the non-signal pixel in case the signal is placed between two vertical pixels.
                        if (n == s) // the previous signal change has the same sign (not a curve, otherwise it's a curve!!)
                        {
                            // first index right above the previous index
                            pixels[h + 0] = (byte)e;
                            pixels[h + 1] = (byte)d;
                            pixels[h + 2] = (byte)c;
                            // On a continuing slope the pixel one row toward the move brightens
                            // across the run, 0, 63, 126 and 189 for a run of 4, while the pixel
                            // one row the other way fades, 255, 192, 129 and 66; each keeps the
                            // larger of its old and new alpha, so earlier strokes are not dimmed.
                            byte k = (byte)(i * b);
                            if (pixels[h + 3] < k)
                            { pixels[h + 3] = k; }

                            // then index right below the previous index
                            h = o - s * 4 * (int)gridImage.Width;

                            pixels[h + 0] = (byte)e;
                            pixels[h + 1] = (byte)d;
                            pixels[h + 2] = (byte)c;

                            k = (byte)(a - k);
                            if (pixels[h + 3] < k)
                            { pixels[h + 3] = k; }
                        }
                        else // the previous signal mode different, it's a curve, so the basic pixels can be shared by the neighbors
                        {
                            // At a turning point the pixel one row toward the new move is made
                            // fully opaque, which thickens the peak or valley.
                            pixels[h + 0] = (byte)e;
                            pixels[h + 1] = (byte)d;
                            pixels[h + 2] = (byte)c;
                            pixels[h + 3] = (byte)a;
                        }
                        o = nextIndex + (i << 2);
                        // make the space between two signals vertically 
                    }
                    // The new direction and a fresh run of one column are kept for the next
                    // change.
                    n = s;
                    filledPixelNumber = 1;

                    // Vertical segment: it starts at the previous column's trace pixel and steps
                    // one row at a time toward this column's pixel.
                    o = ((x - 1) << 2) + (int)signal[(x - 1)] * 4 * (int)gridImage.Width + pixelShift;
                    nextIndex = o;
                    // s * m is the row change as a positive count, so b = 255 / |m|; m = 3 gives
                    // 85.
                    b = a / (s*m);

                    int jj = 0;
                    int jj_m = 0;
                    // The byte index grows with the row, so multiplying both sides by s stops the
                    // walk once o reaches the target in the direction of travel, for rising and
                    // falling steps alike. With m = 3 from row 100, the first two passes write row
                    // 100, then rows 101 and 102 follow in column x - 1, and the next o is column
                    // x at row 103, equal to index. The right-hand pixels end with alphas 85, 170
                    // and 255, the left-hand ones with 255, 85 and 0.
                    while (o*s<index*s)
                    {
                        //basic pixel
                        h = o + 0; 
                        pixels[h + 0] = (byte)e;
                        pixels[h + 1] = (byte)d;
                        pixels[h + 2] = (byte)c;
                        pixels[h + 3] = (byte)255;

                        // bottom pixel
                        byte k = (byte)(jj * b);
                        // Pixel to the right of the segment, whose alpha rises along the segment.
                        h = o + 4;
                        pixels[h + 0] = (byte)e;
                        pixels[h + 1] = (byte)d;
                        pixels[h + 2] = (byte)c;
                        if (pixels[h + 3] < k)
                        { pixels[h + 3] = k; }

                        // top pixel
                        if (x> 1)
                        { 
                            h = o - 4; 
                            pixels[h + 0] = (byte)e;
                            pixels[h + 1] = (byte)d;
                            pixels[h + 2] = (byte)c;
                        }
                        
                        // Complementary alpha for the left-hand pixel: strong where the segment
                        // starts and weak where it ends.
                        k = (byte)(a - k);

                        if (pixels[h + 3] < k)
                        { pixels[h + 3] = k; }

                        // jj_m counts steps with the sign of the move, so jj_m * rowStride moves
                        // one row per step; jj_m / m stays 0 until the final step, when it becomes
                        // 1 and moves the index into column x.
                        o = nextIndex + (jj_m/m << 2) + jj_m * 4 * (int)gridImage.Width;
                        jj++;
                        jj_m = jj_m+s;
                    }
                }
                else // no signal change
                {
                    // Flat column: drawing waits until the trace next changes row.
                    filledPixelNumber++;
                }


            
            }// end for (int x = 1; x < gridImage.Width; x++)

        }

        #region Event Handlers

        // Event handler for Print button press 
        protected void print_Click(object sender, RoutedEventArgs e)
        {
            // Renders the whole window into a 96 dpi bitmap and prints it stretched to the full
            // imageable width and 56/99 of the imageable height, without keeping the window's
            // aspect ratio; an imageable area of 768 by 990 gives a 768 by 560 image. Any failure,
            // including one from the print queue, is shown in a message box.
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // ShowDialog returns a nullable bool, and a cancelled dialog counts as false.
                if ((bool)printDialog.ShowDialog().GetValueOrDefault())
                {
                    // Scale the printed image to the printable area of the page.
                    PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);

                    double scale = Math.Min(
                       capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                       capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                    Size pageSize = new Size(capabilities.PageImageableArea.ExtentWidth,
                       capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                    // Convert the data plotter window Image

                    int surfaceWidth =(int)this.ActualWidth;
                    int surfaceHeight = (int)this.ActualHeight;
                    // Render captures the window at ActualWidth by ActualHeight device-independent
                    // units, one bitmap pixel per unit at 96 dpi.
                    RenderTargetBitmap rtb = new RenderTargetBitmap(surfaceWidth, surfaceHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render((Visual)this);

                    // Visualize the data plotter window Image.
                    DrawingVisual drawingVisual = new DrawingVisual();
                    DrawingContext drawingContext = drawingVisual.RenderOpen();
                    // Drawing into a rectangle of pageSize scales the captured bitmap to that size
                    // before printing.
                    drawingContext.DrawImage(rtb, new Rect(pageSize));
                    drawingContext.Close();
                    
                    printDialog.PrintVisual(drawingVisual, "Data Plot ");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
            }
        }

        // Event handler for Help button press
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Opens the manual's web address through the shell's default handler; any failure is
            // ignored without notice.
            try
            {
                // Open the help file
                Process.Start(new ProcessStartInfo("http://www.instrument-docs.example/manuals/Oscilloscope%20Manual.pdf") { UseShellExecute = true });
            }
            catch
            {
            }
        }

        // Event handler for button to minimize the window
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            // Minimize the window.
            this.WindowState = WindowState.Minimized;
        }

        // Event handler for button to close the window
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Close the window.
            this.Close();
        }

        // Event handler for dragging the window title bar to manually position window.
        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Let the user drag the window when the mouse is over the title bar.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove only works while the left button is held, which the check above
                // ensures.
                DragMove();
            }
        }

        // Event handler for button to maximize the window to fit the screen,
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // Resize the window.
            this.maximizeTheWindow();
        }

        // Maximize the window to fit the screen,but still keep the title bar area showing.
        private void maximizeTheWindow()
        {
            // Maximize the window.
            this.Top = 0;
            this.Left = 0;
            // The window fills SystemParameters.WorkArea, and resizeTheWindow then reflows the
            // contents from the change in size.
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            this.resizeTheWindow();
        }

        // Size the window and its contents based on its new size.
        private void resizeTheWindow()
        {
            // Reflows the window after a size change: it clamps the minimum size, applies the
            // width and height changes to the main grid, title bar and frequency label, derives
            // the plot size, replots and puts active markers back at their default spots. An
            // exception anywhere inside is swallowed and leaves previousWindowWidth and
            // previousWindowHeight at their old values, so the next resize measures from there.
            try
            {
                // A resize changes the buffer size, so the next plot has to reallocate
                // historyPixels.
                historyPixelesAreMade = false;
                

                // Don't allow the window to be too small
                if (this.Width < 390)
                    this.Width = 390;
                if (this.Height < 300)
                    this.Height = 300;

                // Determine how much the window width and height have changed.
                double widthDelta = this.Width - previousWindowWidth;
                // Changes are measured from the size at the end of the last resize, which is 920
                // by 720 before the first one.
                double heightDelta = this.Height - previousWindowHeight;


                // Determine what the main grid's height should be after the window height changes.
                double mainGridHeightShort = mainGrid.Height + heightDelta + mainGridHeightShoratge;
                // Don't let the main grid's height be a negative number if the window gets too small.
                if (mainGridHeightShort < 0)
                {
                    // When the grid would go negative, the deficit is kept and added back next
                    // time, so shrinking and then growing by the same amount restores the height:
                    // a 100 high grid shrunk by 150 stores -50 and shows 0, and growing by 150
                    // gives 0 + 150 - 50 = 100.
                    this.mainGridHeightShoratge = mainGridHeightShort;
                    mainGridHeightShort = 0;
                }
                else
                {
                    this.mainGridHeightShoratge = 0;
                }
                mainGrid.Height = mainGridHeightShort;
                // Determine what the main grid's width should be after the window width changes.
                double mainGridWidth = mainGrid.Width + widthDelta;
                // Don't let the main grid's width be a negative number if the window gets too small.
                if (mainGridWidth < 0)
                {
                    mainGridWidth = 0;
                }
                // The width is clamped at zero with no carried deficit, unlike the height.
                mainGrid.Width = mainGridWidth;

                // Adjust the size of the title bar
                borderTitleBar.Width = borderTitleBar.Width + widthDelta;
                // Adjust the size of the title bar button stackpanel so that it's right justified.
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + widthDelta;

                

                // Adjust the size of the frequency label so that it's centered over the grid panel.
                double labelFreqWidth = labelFreq.Width + widthDelta+labelWidthShortage;
                // Don't let the main grid's width be a negative number if the window gets too small.
                if (labelFreqWidth < 0)
                {
                    // Same carried deficit for the frequency label's width.
                    this.labelWidthShortage = labelFreqWidth;
                    labelFreqWidth = 0;
                }
                else
                {
                    this.labelWidthShortage = 0;
                }
                labelFreq.Width = labelFreqWidth;
                // Adjust the size of the screen scaling the actual window size.
                scopeScreenHeight = (int)this.Height;
                scopeScreenWidth = (int)this.Width;

                // Just to make it's exactly the same as the plotterGrid, which is used for capturing the mouse
                scopeScreenHeight = scopeScreenHeight - 150;
                scopeScreenWidth = scopeScreenWidth - 120;

                if (scopeScreenHeight < 1)
                { scopeScreenHeight = 1; }

                if (scopeScreenWidth < 1)
                { scopeScreenWidth = 1; }

                // odd number of the screenwidth and screenheight not allowed due to the lack of the middle bright line

                if (scopeScreenHeight % 2 == 1)
                { scopeScreenHeight++; }
                if (scopeScreenWidth % 2 == 1)
                { scopeScreenWidth++; }

                // Replot the data at this new size.
                plotTheDataSet(false,0);

                // Marker lines are placed at fractions of plotterGrid's size, so active ones are
                // removed and re-added at their defaults after the plot has resized the grid.
                if (measureVoltCh1)
                {
                    removeCh1Horizontal();
                    this.AddCh1Horizontal();
                }
                if (measureVoltCh2)
                {
                    removeCh2Horizontal();
                    this.AddCh2Horizontal();
                }
                if(measureFreq)
                {
                    removeVerticalLines();
                    addVerticalLines();
                }

                // Move panels to the correct locations.
                this.locateThePanelsAtTheProperPlace();

                // Update the variables that determine how the program will size the next window resizing.
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
                
            }
            catch
            { }
        }
 
        // After the window is resized, the panel locations have to be correct.
        private void locateThePanelsAtTheProperPlace()
        {
            // Position the left/lower panel.
            plotterGrid.Margin = new Thickness(50, 50, 0, 0);

            // Change the right panel height so that the freqIvlab won't overlap the right panel
            if (this.Width < 1380)
            { stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width-1300, 0); }
            else
            { 
                // Windows 1380 wide or wider use a fixed right margin of 60; narrower ones use
                // Width - 1300, so a 1000 wide window gets a right margin of -300.
                stackPanelCompanyLogo.Margin = new Thickness(0,0,60,0); 
            }

            // Update the voltage and time/div reading panels.
            getTheLabels();

        }
        // extract given the time scale, calculate the time.div value
        private void getTheLabels()
        {
            // The frequency scale is recomputed on every call, while the level scale is recomputed
            // unless history has frozen it, and the first call with history on freezes it. The
            // three fill methods then write the axis labels from those fields.
            getFreqDiv();
            if (!scalingIsDoneForHistory)
            {
                    this.getScaling();
                if (history)
                {
                    scalingIsDoneForHistory = true;
                }
            }
            
            this.fillCh1VoltLabels();
            this.fillCh2VoltLabels();
            fillTheFreqLabels();
        }

        /// <summary>
        /// Writes channel 1's nine level labels from top to bottom and sizes them against the eight
        /// horizontal divisions, or clears their text when channel 1 is off, in which case the
        /// heights stay as they were.
        /// </summary>
        private void fillCh1VoltLabels()
        {
           
            // voltage.div labels
            if (ch1)
            {

                double screenHeight = scopeScreenHeight;
                if (screenHeight < 0)
                {
                    screenHeight = 0;
                }
                // One division is H / 8 pixels tall; labels v1 to v7 get one division each, and v0
                // and the unit label half a division each.
                double fontSize = screenHeight / 8;
                stackPanelCh1VoltDivLabels.Height = screenHeight + 50;
                labelUnitCh1.Content = ch1Unit;

                double actualVoltPerDiv = ch1ScalingFactor * ch1VerticalScalePerDiv;
                // Label k shows top - k * perDiv; with top 2.2, range 2 and a factor of 1, perDiv
                // is 0.3 and the labels read 2.200, 1.900 and so on down to -0.200.
                double actualVoltTopVertex = ch1VoltageAtTheTop * ch1ScalingFactor;

                labelv0Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex));
                labelv1Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - actualVoltPerDiv));
                labelv2Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 2 * actualVoltPerDiv));
                labelv3Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 3 * actualVoltPerDiv));
                labelv4Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 4 * actualVoltPerDiv));
                labelv5Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 5 * actualVoltPerDiv));
                labelv6Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 6 * actualVoltPerDiv));
                labelv7Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 7 * actualVoltPerDiv));
                labelv8Ch1.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 8 * actualVoltPerDiv));


                labelv0Ch1.Height = fontSize / 2;
                labelUnitCh1.Height = fontSize / 2;
                labelv1Ch1.Height = fontSize;
                labelv2Ch1.Height = fontSize;
                labelv3Ch1.Height = fontSize;
                labelv4Ch1.Height = fontSize;
                labelv5Ch1.Height = fontSize;
                labelv6Ch1.Height = fontSize;
                labelv7Ch1.Height = fontSize;
                // Small screens thin the labels. Under 14 pixels per division only v0 and v4 show,
                // each four divisions tall; under 28, v0 and the unit share four divisions and v4
                // takes four; under 55, every second label shows at two divisions. With H 200 a
                // division is 25 pixels, so v0 and the unit get 50 each and v4 gets 100.
                if (fontSize < 14)
                {
                    fontSize = 1 * 4 * fontSize;
                    labelv0Ch1.Height = fontSize;
                    labelUnitCh1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = fontSize;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (fontSize < 28)
                {
                    fontSize = 1 * 4 * fontSize;
                    labelv0Ch1.Height = fontSize / 2;
                    labelUnitCh1.Height = fontSize / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = fontSize;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (fontSize < 55)
                {
                    fontSize = 2 * fontSize;
                    labelv0Ch1.Height = fontSize / 2;
                    labelUnitCh1.Height = fontSize / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = fontSize;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = fontSize;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = fontSize;
                    labelv7Ch1.Height = 0;
                }
            }
            else
            {

                labelv0Ch1.Content = "";
                labelv1Ch1.Content = "";
                labelv2Ch1.Content = "";
                labelv3Ch1.Content = "";
                labelv4Ch1.Content = "";
                labelv5Ch1.Content = "";
                labelv6Ch1.Content = "";
                labelv7Ch1.Content = "";
                labelv8Ch1.Content = "";
                labelUnitCh1.Content = "";
            }
        }

        /// <summary>
        /// Same layout and thinning as fillCh1VoltLabels, using channel 2's top value, per-division
        /// value, unit and labels.
        /// </summary>
        private void fillCh2VoltLabels()
        {
           
            // voltage.div labels
            if (ch2)
            {

                double screenHeight = scopeScreenHeight;
                if (screenHeight < 0)
                {
                    screenHeight = 0;
                }
                double fontSize = screenHeight / 8;
                stackPanelCh2VoltDivLabels.Height = screenHeight + 50;
                labelUnitCh2.Content = ch2Unit;

                double actualVoltPerDiv = ch2ScalingFactor * ch2VerticalScalePerDiv;
                double actualVoltTopVertex = ch2VoltageAtTheTop*ch2ScalingFactor;

                labelv0Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex));
                labelv1Ch2.Content = string.Format("{0:0.000}",(actualVoltTopVertex - actualVoltPerDiv));
                labelv2Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 2 * actualVoltPerDiv));
                labelv3Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 3 * actualVoltPerDiv));
                labelv4Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 4 * actualVoltPerDiv));
                labelv5Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 5 * actualVoltPerDiv));
                labelv6Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 6 * actualVoltPerDiv));
                labelv7Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 7 * actualVoltPerDiv));
                labelv8Ch2.Content = string.Format("{0:0.000}", (actualVoltTopVertex - 8 * actualVoltPerDiv));


                labelv0Ch2.Height = fontSize / 2;
                labelUnitCh2.Height = fontSize / 2;
                labelv1Ch2.Height = fontSize;
                labelv2Ch2.Height = fontSize;
                labelv3Ch2.Height = fontSize;
                labelv4Ch2.Height = fontSize;
                labelv5Ch2.Height = fontSize;
                labelv6Ch2.Height = fontSize;
                labelv7Ch2.Height = fontSize;
                if (fontSize < 14)
                {
                    fontSize = 1 * 4 * fontSize;
                    labelv0Ch2.Height = fontSize;
                    labelUnitCh2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = fontSize;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }
                else if (fontSize < 28)
                {
                    fontSize = 1 * 4 * fontSize;
                    labelv0Ch2.Height = fontSize / 2;
                    labelUnitCh2.Height = fontSize / 2;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = fontSize;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }
                else if (fontSize < 55)
                {
                    fontSize = 2 * fontSize;
                    labelv0Ch2.Height = fontSize / 2;
                    labelUnitCh2.Height = fontSize / 2;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = fontSize;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = fontSize;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = fontSize;
                    labelv7Ch2.Height = 0;
                }
            }
            else
            {

                labelv0Ch2.Content = "";
                labelv1Ch2.Content = "";
                labelv2Ch2.Content = "";
                labelv3Ch2.Content = "";
                labelv4Ch2.Content = "";
                labelv5Ch2.Content = "";
                labelv6Ch2.Content = "";
                labelv7Ch2.Content = "";
                labelv8Ch2.Content = "";
                labelUnitCh2.Content = "";
            }
        }

        /// <summary>
        /// Writes the eleven frequency labels under the grid, one per vertical grid line in the
        /// unit chosen by getFreqDiv, when any channel is loaded, and clears them otherwise.
        /// </summary>
        private void fillTheFreqLabels()
        {
            if ((ch1)||(ch2))
            {

                double screenWidth = scopeScreenWidth;
                if (screenWidth < 0)
                { screenWidth = 0; }
                // Each label is one division wide, W / 10. Narrow screens thin them: under 10
                // pixels only t0 shows, ten divisions wide; under 20, t0 and t5 show at five
                // divisions; under 40, the even labels show at two divisions. With W 300 a
                // division is 30, so t0, t2, t4, t6 and t8 are 60 wide.
                double fontSize = screenWidth / 10;
                stackPanelFreqivlabels.Width = screenWidth + 50;

                labelt0.Width = fontSize;
                labelt1.Width = fontSize;
                labelt2.Width = fontSize;
                labelt3.Width = fontSize;
                labelt4.Width = fontSize;
                labelt5.Width = fontSize;
                labelt6.Width = fontSize;
                labelt7.Width = fontSize;
                labelt8.Width = fontSize;
                labelt9.Width = fontSize;

                if (fontSize < 10)
                {
                    fontSize = 10 * fontSize;
                    labelt0.Width = fontSize;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = 0;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                }
                else if (fontSize < 20)
                {
                    fontSize = 5 * fontSize;
                    labelt0.Width = fontSize;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = fontSize;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                }
                else if (fontSize < 40)
                {
                    fontSize = 2 * fontSize;
                    labelt0.Width = fontSize;
                    labelt1.Width = 0;
                    labelt2.Width = fontSize;
                    labelt3.Width = 0;
                    labelt4.Width = fontSize;
                    labelt5.Width = 0;
                    labelt6.Width =  fontSize;
                    labelt7.Width = 0;
                    labelt8.Width =  fontSize;
                    labelt9.Width = 0;
                }

                // Label k reads start + k * freqDiv to one decimal, both already scaled into
                // freqLabelUnit, and only t0 carries the unit; a span from 0 to 50 MHz gives 0.0
                // MHz, 5.0, 10.0 and so on up to 50.0.
                labelt0.Content = string.Format("{0:0.0}", (initialPlotFreq))+ " " + freqLabelUnit;
                labelt1.Content = string.Format("{0:0.0}", (freqDiv + initialPlotFreq));
                labelt2.Content = string.Format("{0:0.0}", (2 * freqDiv + initialPlotFreq));
                labelt3.Content = string.Format("{0:0.0}", (3 * freqDiv + initialPlotFreq));
                labelt4.Content = string.Format("{0:0.0}", (4 * freqDiv + initialPlotFreq));
                labelt5.Content = string.Format("{0:0.0}", (5 * freqDiv + initialPlotFreq));
                labelt6.Content = string.Format("{0:0.0}", (6 * freqDiv + initialPlotFreq));
                labelt7.Content = string.Format("{0:0.0}", (7 * freqDiv + initialPlotFreq));
                labelt8.Content = string.Format("{0:0.0}", (8 * freqDiv + initialPlotFreq));
                labelt9.Content = string.Format("{0:0.0}", (9 * freqDiv + initialPlotFreq));
                labelt10.Content = string.Format("{0:0.0}", (10 * freqDiv + initialPlotFreq));
            }
            else
            {
                labelt0.Content = "";
                labelt1.Content = "";
                labelt2.Content = "";
                labelt3.Content = "";
                labelt4.Content = "";
                labelt5.Content = "";
                labelt6.Content = "";
                labelt7.Content = "";
                labelt8.Content = "";
                labelt9.Content = "";
                labelt10.Content = "";
            }
        }

        // Event handler for window resizing
        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reflows and replots the contents after each size change.
            this.resizeTheWindow();
        }

        // Event handler for window closing
        private void window_Closed(object sender, System.EventArgs e)
        {
            this.getClosingSetUP();
        }

        // When the window is being closed, get the setup done.
        private void getClosingSetUP()
        {
            // On close the window is reset, the shared SpectrumAnalyzer.plotterWindowIsAdded flag
            // is cleared and a full garbage collection is forced.
            this.reset();
            SpectrumAnalyzer.plotterWindowIsAdded = false;
            GC.Collect();
        }

        // When the window is destroyed, garbage collect it.
        ~spectrumDataPlotter()
        {
            // Forces a full collection when the finalizer runs.
            GC.Collect();
        }

        // calculate voltsPerDiv, vertical time.div
        private void getScaling()
        {
            // Copies the top value for the labels and sets each division to 1.2 * range / 8, which
            // matches the 1.2 * range screen height used by plotTheDataSet; a range of 2 gives 0.3
            // per division.
            ch1VoltageAtTheTop = ch1TopVoltage;
            ch1VerticalScalePerDiv = 1.2 * ch1RangeInVolts / 8;

            ch2VoltageAtTheTop = ch2TopVoltage;
            ch2VerticalScalePerDiv = 1.2 * ch2RangeInVolts / 8;
        }

        private void getFreqDiv()
        {
            // Splits the span into ten divisions and picks a unit by division size: under 1000
            // stays in Hz, under 1,000,000 uses kHz and anything larger MHz, with the start and
            // the division scaled to match. A span from 0 to 50 kHz gives 5000 Hz per division, so
            // the labels use kHz at 5 per division, while freqSpan stays in Hz for the readouts.
            freqSpan = stopFrequency - startFrequency;
            freqDiv = freqSpan / 10;
            if (freqDiv< 1000)
            {
                freqLabelUnit = "Hz";
                initialPlotFreq = startFrequency;
            }
            else if (freqDiv< 1000000)
            {
                freqLabelUnit = "KHz";
                initialPlotFreq = startFrequency / 1000;
                freqDiv = freqDiv / 1000;
            }
            else
            {
                freqLabelUnit = "MHz";
                initialPlotFreq = startFrequency / 1000000;
                freqDiv = freqDiv/1000000;
            }
        }

        // When the open is clicked, pop up a box to let the user select an image file.
        // When user selects file, open it.
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user pick a saved plot image from a folder under Documents and opens it
            // with the shell's default program for its type; the plot itself is not changed, and
            // errors are shown in a message box.
            try
            {
                Microsoft.Win32.OpenFileDialog open = new Microsoft.Win32.OpenFileDialog();
                open.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                open.FileName = "DataPlot";
                open.DefaultExt = ".bmp";
                // Filter entries alternate description and pattern, which gives four choices.
                open.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension
                if ((bool)open.ShowDialog())
                {
                    // Display Opened file path and name
                    string filePath = open.FileName;
                    Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
                // Inform the user about the problem
            }

        }

        // When the save is clicked, pop up a box to let the user decide where and which file name to be used to save the current image.
        // The image format will be Microsoft's Device Independent Bitmap (BMP)
        private void save_Click(object sender, RoutedEventArgs e)
        {
            // Captures the window as shown into a 96 dpi bitmap and saves it with an encoder
            // chosen from the file extension, compared in lower case; any other extension returns
            // without writing. File.Create replaces an existing file of that name, and errors are
            // shown in a message box.
            try
            {
                Microsoft.Win32.SaveFileDialog save = new Microsoft.Win32.SaveFileDialog();
                save.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                save.FileName = "dataPlot";
                save.DefaultExt = ".bmp";
                save.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png"; // Filter files by extension

                if ((bool)save.ShowDialog())
                {
                    // Convert the data plotter window Image
                    int surfaceHeight = (int)this.ActualHeight;
                    int surfaceWidth = (int)this.ActualWidth;
                    RenderTargetBitmap rtb = new RenderTargetBitmap(surfaceWidth, surfaceHeight, 96, 96, PixelFormats.Pbgra32);
                    rtb.Render((Visual)this);

                    // Save the data plotter window file 

                    string filePath = save.FileName;
                    string extension = System.IO.Path.GetExtension(save.FileName).ToLower();
                    BitmapEncoder encoder;
                    if (extension == ".bmp")
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (extension == ".gif")
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (extension == ".png")
                    {
                        encoder = new PngBitmapEncoder();
                    }
                    else if (extension == ".jpg")
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else
                    {
                        return;
                    }
                    encoder.Frames.Add(BitmapFrame.Create(rtb));
                    // The using block closes the stream after the encoder writes, even if Save
                    // throws.
                    using (Stream stm = File.Create(filePath))
                    {
                        encoder.Save(stm);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title);
                // Inform the user about the problem
            }
        }

        // When the load is clicked, pop up a box to let the user select the file to be loaded.
        // When user selects file, check its validity and load it.
        private void loadData_Click(object sender, RoutedEventArgs e)
        {
            // Reads a spectrum text file into ch1Signal and ch2Signal, derives each channel's
            // scale, replots and puts active markers back at their defaults. The expected layout
            // is a skipped first line, start and stop frequency lines in Hz, a line whose digits 1
            // and 2 mark the channels present, a unit line, an optional header line containing
            // '[', and then dataLength comma-separated data rows. Any read or parse failure clears
            // both channel flags and shows a message.
            try
            {
                Microsoft.Win32.OpenFileDialog open = new Microsoft.Win32.OpenFileDialog();
                open.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                open.Filter = " .txt|*.txt|.m|*.m"; // Filter files by extension
                open.DefaultExt = ".txt";
                if ((bool)open.ShowDialog())
                {
                    // Display Opened file path and name
                    labelFileName.Content = open.SafeFileName;
                    // The channel flags are cleared first, so only the channels named in this file
                    // end up set.
                    bool checkForisSaveMode=false;
                    ch1 = false;
                    ch2 = false;

                    // begin reading the data
                    string filePath = open.FileName;
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        //skip the first line
                        reader.ReadLine();
                        //the second line holds the start frequency
                        string startFreq = reader.ReadLine().Replace("%Spectrum Start Frequency =", "");
                        startFreq = startFreq.Replace("Hz", "");
                        // Frequencies are parsed with the current culture, unlike the samples
                        // below, which use the invariant culture with a period as decimal
                        // separator.
                        startFrequency = Convert.ToDouble(startFreq);

                        //the third line holds the stop frequency
                        string stopFreq = reader.ReadLine().Replace("%Spectrum Stop Frequency =", "");
                        stopFreq = stopFreq.Replace("Hz", "");
                        stopFrequency = Convert.ToDouble(stopFreq);

                        //the 4th line tells which channel has the data


                        string temp = reader.ReadLine();
                        // A '1' or '2' anywhere in this line counts, so a line that mentions both
                        // channels enables both.
                        if (temp.Contains('1')) { ch1 = true; }
                        if (temp.Contains('2')) { ch2 = true; }

                        //the 5th line holds the unit of the signal data
                        if ((ch1) && (ch2))
                        {
                            string unit = reader.ReadLine();

                            temp = unit;

                            // With two channels, once the prefix is removed, the first unit is the
                            // text before the first '/' and the second is everything after the
                            // first ';'.
                            temp = temp.Replace("%Bin///Frequency(Hz)///// Ch1 Data Unit;  ", "");
                            ch1Unit = temp.Remove(temp.IndexOf("/"));
                            ch2Unit = temp.Substring(temp.IndexOf(";") + 1);
                        }
                        else if (ch1)
                        {
                            string unit = reader.ReadLine();
                            ch1Unit = unit.Replace("%Bin///Frequency(Hz)///// Ch1 Data Unit;  ", "");
                        }
                        else
                        {
                            string unit = reader.ReadLine();
                            ch2Unit = unit.Replace("%Bin///Frequency(Hz)///// Ch2 Data Unit;  ", "");
                        }

                        // Check whether this is in original mode or save mode
                        string temp2 = reader.ReadLine();
                        // A line containing '[' is taken as a column header, and the following
                        // line is read as the first data row instead.
                        if (temp2.Contains('['))
                        { checkForisSaveMode = true; }
                        if (checkForisSaveMode)
                        {
                            temp2 = reader.ReadLine(); //check for a real data
                        }
                        if (ch1 & ch2)
                        {
                            ch1Signal = new double[dataLength];
                            ch2Signal = new double[dataLength];

                            // Fields 2 and 3 of each row hold channel 1 and channel 2; the first
                            // two fields are not read.
                            string first = temp2.Split(',')[2];
                            string second = temp2.Split(',')[3];
                            ch1Signal[0] = Convert.ToDouble(first, CultureInfo.InvariantCulture);
                            ch2Signal[0] = Convert.ToDouble(second, CultureInfo.InvariantCulture);

                            // Exactly dataLength rows are read; on a shorter file ReadLine returns
                            // null, Split then throws, and control lands in the catch.
                            for (int i = 1; i < dataLength; i++)
                            {
                                temp = reader.ReadLine();
                                first = temp.Split(',')[2];
                                second = temp.Split(',')[3];
                                ch1Signal[i] = Convert.ToDouble(first, CultureInfo.InvariantCulture);
                                ch2Signal[i] = Convert.ToDouble(second, CultureInfo.InvariantCulture);
                            }
                        }
                        else if (ch1)
                        {
                            ch1Signal = new double[dataLength];
                            string first = temp2.Split(',')[2];
                            ch1Signal[0] = Convert.ToDouble(first, CultureInfo.InvariantCulture);
                            for (int i = 1; i < dataLength; i++)
                            {
                                temp = reader.ReadLine();
                                first = temp.Split(',')[2];
                                ch1Signal[i] = Convert.ToDouble(first, CultureInfo.InvariantCulture);
                            }
                        }
                        else
                        {
                            ch2Signal = new double[dataLength];
                            string second = temp2.Split(',')[2];
                            ch2Signal[0] = Convert.ToDouble(second, CultureInfo.InvariantCulture);

                            for (int i = 1; i < dataLength; i++)
                            {
                                temp = reader.ReadLine();
                                second = temp.Split(',')[2];
                                ch2Signal[i] = Convert.ToDouble(second, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }

                // set up the voltage scales, so that the program can scale and locate the readings appropriately.
                if (ch1)
                {
                    // This scaling runs even when the dialog was cancelled, rescaling whatever
                    // signals are already held. The range is max - min, or 1 when flat, and the
                    // top sits a tenth of the range above the maximum: samples from -40 to 10 give
                    // range 50 and top 15, so the screen covers 15 down to -45.
                    double max = -1e6;
                    double min = 1e6;
                    for (int i = 0; i < ch1Signal.Length; i++)
                    {
                        if (ch1Signal[i] > max)
                        { max = ch1Signal[i]; }

                        if (ch1Signal[i] < min)
                        { min = ch1Signal[i]; }
                    }
                    ch1RangeInVolts = Math.Abs(max - min);
                    if (ch1RangeInVolts == 0)
                    { ch1RangeInVolts = 1; }
                    ch1TopVoltage = max + ch1RangeInVolts / 10;
                }
                if (ch2)
                {
                    double max = -1e6;
                    double min = 1e6;
                    for (int i = 0; i < ch2Signal.Length; i++)
                    {
                        if (ch2Signal[i] > max)
                        { max = ch2Signal[i]; }

                        if (ch2Signal[i] < min)
                        { min = ch2Signal[i]; }
                    }
                    ch2RangeInVolts = Math.Abs(max - min);
                    if (ch2RangeInVolts == 0)
                    { ch2RangeInVolts = 1; }
                    ch2TopVoltage = max + ch2RangeInVolts / 10;
                }

                // Lets getScaling run on the next plot, so the labels follow the new scale even
                // with history on.
                scalingIsDoneForHistory = false;
                this.plotTheDataSet(false,0);
                // Marker lines are cleared, measurements for channels missing from the file are
                // switched off, and the remaining ones are redrawn at their default positions.
                this.removeCh1Horizontal();
                this.removeCh2Horizontal();
                this.removeVerticalLines();

                if (!ch1)
                {
                    measureVoltCh1 = false;
                    ch1Marker.Header = "CH1";
                }
                if (!ch2)
                {
                    measureVoltCh2 = false;
                    ch2Marker.Header = "CH2";
                }
                if (measureVoltCh1)
                {
                    AddCh1Horizontal();
                }
                if (measureVoltCh2)
                {
                    AddCh2Horizontal();
                }
                if (measureFreq)
                {
                    addVerticalLines();
                }
            }
            
            catch (Exception)
            {
                ch1 = false;
                ch2 = false;
                MessageBox.Show("Please load the right data set.", Title);
                // Inform the user about the problem
            }
        }

        /// <summary>
        /// Plots every recorded data set in dataRecorder.internallySavedData on one image, one set
        /// per row. With both channels, columns 0 to dataLength - 1 hold channel 1 and the next
        /// dataLength columns channel 2; with one channel, the first dataLength columns hold it. A
        /// common scale comes from the extremes over all sets, then each set is converted and drawn
        /// with plotTheDataSet(true, set), which reuses the buffer after set 0 so the traces
        /// accumulate. Errors are ignored.
        /// </summary>
        private void getDataSets()
        {
            try
            {
                // Scale and Plot the stored datasets
                double chiMax = -1e6;
                double chiMin = 1e6;
                double chiiMax = -1e6;
                double chiiMin = 1e6;

                if ((ch1) && (ch2))
                {
                    for (int ch = 0; ch < dataRecorder.numberOfDataSetThatIsBeingSaved; ch++)
                    {
                        for (int i = 0; i < dataLength; i++)
                        {
                            if (dataRecorder.internallySavedData[ch, i] > chiMax)
                            {
                                chiMax = dataRecorder.internallySavedData[ch, i];
                            }
                            if (dataRecorder.internallySavedData[ch, i] < chiMin)
                            {
                                chiMin = dataRecorder.internallySavedData[ch, i];
                            }
                        }
                    }

                    for (int ch = 0; ch < dataRecorder.numberOfDataSetThatIsBeingSaved; ch++)
                    {
                        for (int i = dataLength; i < 2 * dataLength; i++)
                        {
                            if (dataRecorder.internallySavedData[ch, i] > chiiMax)
                            {
                                chiiMax = dataRecorder.internallySavedData[ch, i];
                            }
                            if (dataRecorder.internallySavedData[ch, i] < chiiMin)
                            {
                                chiiMin = dataRecorder.internallySavedData[ch, i];
                            }
                        }
                    }
                }
                else if (ch1)
                {
                    for (int ch = 0; ch < dataRecorder.numberOfDataSetThatIsBeingSaved; ch++)
                    {
                        for (int i = 0; i < dataLength; i++)
                        {
                            if (dataRecorder.internallySavedData[ch, i] > chiMax)
                            {
                                chiMax = dataRecorder.internallySavedData[ch, i];
                            }
                            if (dataRecorder.internallySavedData[ch, i] < chiMin)
                            {
                                chiMin = dataRecorder.internallySavedData[ch, i];
                            }
                        }
                    }
                }
                else if (ch2)
                {
                    for (int ch = 0; ch < dataRecorder.numberOfDataSetThatIsBeingSaved; ch++)
                    {
                        for (int i = 0; i < dataLength; i++)
                        {
                            if (dataRecorder.internallySavedData[ch, i] > chiiMax)
                            {
                                chiiMax = dataRecorder.internallySavedData[ch, i];
                            }
                            if (dataRecorder.internallySavedData[ch, i] < chiiMin)
                            {
                                chiiMin = dataRecorder.internallySavedData[ch, i];
                            }
                        }
                    }
                }

                // Raw values become levels as range / 255 * (raw - bias) - offset, using
                // Oscilloscope's range, SignalGenerator.bias and OscilloscopeMouse's offset; with
                // range 10, bias 0 and offset 0, a raw 51 gives 2.0.
                double ratioi = Oscilloscope.ch1RangeInVolts / 255.0;
                double ratioii = Oscilloscope.ch2RangeInVolts / 255.0;

                // The extremes go through the same conversion, so the scale matches the converted
                // samples; the range then becomes 1 when flat and the top a tenth above the
                // maximum, as in loadData_Click.
                chiMax = ratioi * (chiMax-SignalGenerator.bias)- OscilloscopeMouse.ch1DCOffset;
                chiMin = ratioi * (chiMin-SignalGenerator.bias)- OscilloscopeMouse.ch1DCOffset;

                ch1RangeInVolts = Math.Abs(chiMax - chiMin);
                if (ch1RangeInVolts == 0)
                { ch1RangeInVolts = 1; }
                ch1TopVoltage = chiMax + ch1RangeInVolts / 10;

                chiiMax = ratioii * (chiiMax-SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                chiiMin = ratioii * (chiiMin-SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                ch2RangeInVolts = Math.Abs(chiiMax - chiiMin);
                if (ch2RangeInVolts == 0)
                { ch2RangeInVolts = 1; }
                ch2TopVoltage = chiiMax + ch2RangeInVolts / 10;

                // The signal arrays are rebuilt for each set, so after the loop they hold the last
                // set.
                for (int ch = 0; ch < dataRecorder.numberOfDataSetThatIsBeingSaved; ch++)
                {
                    if ((ch1) && (ch2))
                    {
                        ch1Signal = new double[dataLength];
                        ch2Signal = new double[dataLength];
                        for (int i = 0; i < dataLength; i++)
                        {
                            ch1Signal[i] = dataRecorder.internallySavedData[ch, i];
                            ch1Signal[i] = ratioi * (ch1Signal[i]-SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
                        }
                        for (int i = dataLength; i < 2 * dataLength; i++)
                        {
                            int j = i - dataLength;
                            ch2Signal[j] = dataRecorder.internallySavedData[ch, i];
                            ch2Signal[j] = ratioii * (ch2Signal[j]-SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                        }
                    }
                    else if (ch1)
                    {
                        ch1Signal = new double[dataLength];
                        for (int i = 0; i < dataLength; i++)
                        {
                            ch1Signal[i] = dataRecorder.internallySavedData[ch, i];
                            ch1Signal[i] = ratioi * (ch1Signal[i]-SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
                        }
                    }
                    else if (ch2)
                    {
                        ch2Signal = new double[dataLength];
                        for (int i = 0; i < dataLength; i++)
                        {
                            ch2Signal[i] = dataRecorder.internallySavedData[ch, i];
                            ch2Signal[i] = ratioii * (ch2Signal[i]-SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                        }
                    }
                    plotTheDataSet(true, ch);
                }
                this.removeCh1Horizontal();
                this.removeCh2Horizontal();
                this.removeVerticalLines();
                if (!ch1)
                {
                    measureVoltCh1 = false;
                    ch1Marker.Header = "CH1";
                }
                if (!ch2)
                {
                    measureVoltCh2 = false;
                    ch2Marker.Header = "CH2";
                }
                if (measureVoltCh1)
                {
                    AddCh1Horizontal();
                }
                if (measureVoltCh2)
                {
                    AddCh2Horizontal();
                }
                if (measureFreq)
                {
                    addVerticalLines();
                }
            }
            catch
            {

            }
        }
        private void buttonHistory_Click(object sender, RoutedEventArgs e)
        {
            // Toggling either way zeroes historyPixels so no stale frame fades in; switching off
            // also unfreezes the label scale and makes the next plot allocate a new history
            // buffer.
            history = !history;
            if (history)
            {
                buttonHistory.Background = paint.getOnBrush();
                for (int c = 0; c < historyPixels.Length; c++)
                {
                    historyPixels[c] = 0;
                }

            }
            else
            {
                scalingIsDoneForHistory = false;
                historyPixelesAreMade = false;
                buttonHistory.Background = paint.getOffBrush();
                for (int c = 0; c < historyPixels.Length; c++)
                {
                    historyPixels[c] = 0;
                }

            }
        }

        private void plotterGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the hover readouts only for loaded channels, in their channel colours, and the
            // frequency readout when any channel is loaded.
            if (ch1)
            {
                ch1V.Foreground = ch1Color;
            }
            else
            {
                ch1V.Foreground = Brushes.Transparent;
            }
            if (ch2)
            {
                ch2V.Foreground = ch2Color;
            }
            else
            {
                ch2V.Foreground = Brushes.Transparent;
            }
            if ((ch1)||(ch2))
            {
                freq.Foreground = Brushes.Orange;
            }
            else
            {
                freq.Foreground = Brushes.Transparent;
            }
        }
        private void plotterGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            freq.Foreground = Brushes.Transparent ;
            ch1V.Foreground = Brushes.Transparent ;
            ch2V.Foreground = Brushes.Transparent ;
        }
        private void plotterGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mouseDrag = false;
        }
        private void plotterGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions are taken relative to the window; 30 comes off Y, and 50 comes off both X
            // and that Y, matching plotterGrid's left and top margin set in
            // locateThePanelsAtTheProperPlace, so x1 and the Y values are in grid coordinates.
            mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            mouseInitialXPosition = (int)(e.GetPosition(null).X);
            mousePositionX = (double)(mouseInitialXPosition - 50);
            mousePositionY = this.Height + 41 - mouseInitialYPosition;
            if (mousePositionX > (this.Width - 1))
            { mousePositionX = this.Width - 1; }
            // An X left of the grid is moved to 10, not 0.
            if (mousePositionX < 0)
            { mousePositionX = 10; }

            x1 = (double)(mouseInitialXPosition - 50);
            x2 = x1;
            ch1Y1 = (double)(mouseInitialYPosition - 50);
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            mouseHorizontalPosition = (int)mousePositionX;
            mouseVerticalPosition = (int)mousePositionY;

            mouseDrag = true;

            // Finds the nearest marker line: horizontal distance for the two frequency lines and
            // vertical distance for the four level lines, with 1e6 for lines not shown so they are
            // never grabbed. Ties go to the lower index, and the nearest line is grabbed only
            // within 10 pixels: with vertical1 at X 100 and the pointer at 105, f1 is 5 and
            // vertical1 is grabbed.
            int markersNumber = 6;
            double[] allMarkers=new double[markersNumber];
            double f1 = Math.Abs(mousePositionX - vertical1.X1);
            double f2 = Math.Abs(mousePositionX - vertical2.X1);
            double ch1L1 = Math.Abs(ch1Y1 - ch1Horizontal1.Y1);
            double ch1L2 = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);
            double ch2L1 = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
            double ch2L2 = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);

            if (addVeticalMarkers)
            {
                allMarkers[0] = f1;
                allMarkers[1] = f2;
            }
            else
            {
                allMarkers[0] = 1e6;
                allMarkers[1] = 1e6;
            }

            if (measureVoltCh1)
            {
                allMarkers[2] = ch1L1;
                allMarkers[3] = ch1L2;
            }
            else
            {
                allMarkers[2] = 1e6;
                allMarkers[3] = 1e6;
            }


            if (measureVoltCh2)
            {
                allMarkers[4] = ch2L1;
                allMarkers[5] = ch2L2;
            }
            else
            {
                allMarkers[4] = 1e6;
                allMarkers[5] = 1e6;
            }


            int pointer = 0;
            double min = allMarkers[0];
            for (int i = 1; i < markersNumber; i++)
            {
                if (allMarkers[i] < min)
                {
                    min = allMarkers[i];
                    pointer = i;
                }
            }

            if ((!measureVoltCh1) && (!measureVoltCh2)&&(!addVeticalMarkers))
            {
                markerMove = false;
            }else if (min > 10)
            {
                markerMove = false;
            }
            else
            {
                markerMove = true;
            }

            // All grab flags are cleared first, so at most one line follows the drag.
            ch1Line1 = false;
            ch1Line2 = false;
            ch2Line1 = false;
            ch2Line2 = false;
            vLine1 = false;
            vLine2 = false;

            if (markerMove)
            {
                // The grabbed line jumps to the pointer straight away and its readout is
                // refreshed.
                switch (pointer)
                {
                    case 0:
                        if (addVeticalMarkers)
                        {
                            vLine1 = true;
                            verticalLine1();
                        }
                        else
                        {
                            vLine1 = false;
                        }
                        break;
                    case 1:
                        if (addVeticalMarkers)
                        {
                            vLine2 = true;
                            verticalLine2();
                        }
                        else
                        {
                            vLine2 = false;
                        }
                        break;
                    case 2:
                        ch1Line1 = true;
                        ch1HorizontalLine1();
                        break;
                    case 3:
                        ch1Line2 = true;
                        ch1HorizontalLine2();
                        break;
                    case 4:
                        ch2Line1 = true;
                        ch2HorizontalLine1();
                        break;
                    case 5:
                        ch2Line2 = true;
                        ch2HorizontalLine2();
                        break;
                }
            }
            
        }

        private void plotterGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Updates the drag target and the hover readout; the 80 taken off Y equals the 30 and
            // 50 used in the mouse-down handler, so both give the same grid Y.
            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y;
            x1 = mousePositionX - 50;
            x2 = x1;
            ch1Y1 = mousePositionY - 80;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            if (mouseDrag)
            {
                // Only the first set flag in this order moves a line; the mouse-down handler sets
                // at most one.
                if (vLine1)
                {
                    verticalLine1();
                }else if (vLine2)
                {
                     verticalLine2();
                }
                else if (ch1Line1)
                {
                    ch1HorizontalLine1();
                }
                else if (ch1Line2)
                {
                    ch1HorizontalLine2();
                }
                else if (ch2Line1)
                {
                    ch2HorizontalLine1();
                }
                else if (ch2Line2)
                {
                    ch2HorizontalLine2();
                }
            }  
            
            // ypos is the distance from the window bottom. The readouts are offset to the left of
            // the pointer in the right half of the window and to the right in the left half, and
            // the vertical offset is 100 instead of 20 in the upper half; the three readouts are
            // stacked 15 and 30 pixels apart through their bottom margins.
            int xpos = (int)mousePositionX;
            int ypos = (int)(this.Height - (int)mousePositionY);
            int displayx;
            int displayy;

            if (xpos > this.Width / 2)
            {
                displayx = 120;
            }
            else
            {
                displayx = (-15);
            }
            if (ypos > this.Height / 2)
            {
                displayy = (-100);
            }
            else
            {
                displayy = (-20);
            }
            freq.Margin = new Thickness(xpos - displayx, 0, 0, ypos + displayy - 15);
            ch1V.Margin = new Thickness(xpos - displayx, 0, 0, ypos + displayy);
            ch2V.Margin = new Thickness(xpos - displayx, 0, 0, ypos + displayy - 30);

            string unit = " Hz";
            double start = startFrequency;
            // Frequency is linear across the grid, start + span * (X - 50) / grid width; with
            // start 0, a span of 1000 Hz and a 920 wide grid, X 510 reads 500.00 Hz.
            double frequ = start + freqSpan * ((mousePositionX-50) / plotterGrid.Width); //scale the mouse position to the frequency span
            freq.Content = string.Format("{0:0.00}", frequ) + unit;

            //volt.           

            double ch1Volt = ch1TopVoltage - (mousePositionY - 80) * 1.2 * ch1RangeInVolts / plotterGrid.Height;
            // Both level readouts invert the plot mapping, top - gridY * 1.2 * range / grid
            // height; with top 2.2, range 2 and height 720, grid Y 360 (window Y 440) reads 1.00.
            double ch2Volt = ch2TopVoltage - (mousePositionY - 80) * 1.2 * ch2RangeInVolts / plotterGrid.Height;
            string unit1 = ch1Unit;
            string unit2 = ch2Unit;
            ch1V.Content = string.Format("{0:0.00}", ch1Volt) + unit1;
            ch2V.Content = string.Format("{0:0.00}", ch2Volt) + unit2;
        }

        private void verticalLine1()
        {
            // Moves frequency marker 1 to x1 over the full grid height; the line is removed before
            // being re-added because a WPF element can have only one parent, and adding it to the
            // same collection twice throws.
            plotterGrid.Children.Remove(vertical1);
            
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = plotterGrid.Height;

            plotterGrid.Children.Add(vertical1);
            refreshFreqLabels();
        }

        private void verticalLine2()
        {
            // Same as verticalLine1 for the second frequency marker, at x2.
            plotterGrid.Children.Remove(vertical2);

            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = plotterGrid.Height;

            plotterGrid.Children.Add(vertical2);
            refreshFreqLabels();
        }
        private void ch1HorizontalLine1()
        {
            // Moves channel 1's first level marker to ch1Y1 across the full grid width, keeps its
            // value label 22 pixels above the line and refreshes the level readouts.
            plotterGrid.Children.Remove(ch1Horizontal1);

            ch1Horizontal1.Stroke = ch1Color ;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = ch1Y1;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Y1;
            ch1Horizontal1.X2 = plotterGrid.Width;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);

            plotterGrid.Children.Add(ch1Horizontal1);
            refreshCh1Voltlabels();
        }

        private void ch1HorizontalLine2()
        {
            // Same as ch1HorizontalLine1 for channel 1's second marker, at ch1Y2.
            plotterGrid.Children.Remove(ch1Horizontal2);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = ch1Y2;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Y2;
            ch1Horizontal2.X2 = plotterGrid.Width;
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);
            plotterGrid.Children.Add(ch1Horizontal2);
            refreshCh1Voltlabels();
        }

        private void ch2HorizontalLine1()
        {
            // Same as ch1HorizontalLine1 for channel 2's first marker, at ch2Y1, in channel 2's
            // colour.
            plotterGrid.Children.Remove(ch2Horizontal1);

            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = ch2Y1;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = ch2Y1;
            ch2Horizontal1.X2 = plotterGrid.Width;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            plotterGrid.Children.Add(ch2Horizontal1);
            refreshCh2Voltlabels();
        }

        private void ch2HorizontalLine2()
        {
            // Same as ch1HorizontalLine1 for channel 2's second marker, at ch2Y2.
            plotterGrid.Children.Remove(ch2Horizontal2);

            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = ch2Y2;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = ch2Y2;
            ch2Horizontal2.X2 = plotterGrid.Width;
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);
            plotterGrid.Children.Add(ch2Horizontal2);

            refreshCh2Voltlabels();
        }
        private void AddCh1Horizontal()
        {
            
            // Places channel 1's two level markers at a third and two thirds of the grid height,
            // 240 and 480 on a 720 high grid, and shows their labels in the channel colour;
            // removing each line before adding it keeps it in the grid only once.
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = plotterGrid.Height / 3;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = plotterGrid.Height / 3;
            ch1Horizontal1.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch1Horizontal1);
            plotterGrid.Children.Add(ch1Horizontal1);


            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = 2 * plotterGrid.Height / 3;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = 2 * plotterGrid.Height / 3;
            ch1Horizontal2.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch1Horizontal2);
            plotterGrid.Children.Add(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = ch1Color;
            ch1Line1Voltage.Foreground = ch1Color;
            ch1Line2Voltage.Foreground = ch1Color;

            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);

            refreshCh1Voltlabels();
        }

        private void AddCh2Horizontal()
        {
            
            // Channel 2's markers go at a quarter and three quarters of the height, 180 and 540 on
            // a 720 high grid, apart from channel 1's defaults.
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = plotterGrid.Height / 4;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = plotterGrid.Height / 4;
            ch2Horizontal1.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch2Horizontal1);
            plotterGrid.Children.Add(ch2Horizontal1);


            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = 3 * plotterGrid.Height / 4;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = 3 * plotterGrid.Height / 4;
            ch2Horizontal2.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch2Horizontal2);
            plotterGrid.Children.Add(ch2Horizontal2);

            deltaVoltCh2Label.Foreground = ch2Color;
            ch2Line1Voltage.Foreground = ch2Color;
            ch2Line2Voltage.Foreground = ch2Color;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);

            refreshCh2Voltlabels();
        }

        private void addVerticalLines()
        {
            // Places the frequency markers at an eighth and seven eighths of the grid width, 115
            // and 805 on a 920 wide grid, shows their labels and sets addVeticalMarkers so the
            // mouse can grab them.
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = plotterGrid.Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = plotterGrid.Width / 8;
            vertical1.Y2 = plotterGrid.Height;

            plotterGrid.Children.Remove(vertical1);
            plotterGrid.Children.Add(vertical1);

            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 7 * plotterGrid.Width / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * plotterGrid.Width / 8;
            vertical2.Y2 = plotterGrid.Height;

            plotterGrid.Children.Remove(vertical2);
            plotterGrid.Children.Add(vertical2);

            deltaFreqLabel.Foreground = Brushes.Orange;
            freqLabel.Foreground = Brushes.Orange;
            refreshFreqLabels();

            addVeticalMarkers = true;
        }
        private void removeCh1Horizontal()
        {
            // Takes channel 1's level lines off the grid and hides their labels; the Line objects
            // keep their positions and measureVoltCh1 is left unchanged.
            plotterGrid.Children.Remove(ch1Horizontal1);
            plotterGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = Brushes.Transparent;
            ch1Line1Voltage.Foreground = Brushes.Transparent;
            ch1Line2Voltage.Foreground = Brushes.Transparent;
        }

        private void removeCh2Horizontal()
        {
            // Same as removeCh1Horizontal for channel 2.
            plotterGrid.Children.Remove(ch2Horizontal1);
            plotterGrid.Children.Remove(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = Brushes.Transparent;
            ch2Line1Voltage.Foreground = Brushes.Transparent;
            ch2Line2Voltage.Foreground = Brushes.Transparent;
        }

        private void removeVerticalLines()
        {
            // Takes the frequency lines off the grid and hides their labels; clearing
            // addVeticalMarkers stops the mouse from grabbing them.
            plotterGrid.Children.Remove(vertical1);
            plotterGrid.Children.Remove(vertical2);
            deltaFreqLabel.Foreground = Brushes.Transparent;
            freqLabel.Foreground = Brushes.Transparent;

            addVeticalMarkers = false;
        }

        private void refreshCh1Voltlabels()
        {
            // Converts each line's Y to a level with the hover formula and shows both levels and
            // their absolute difference; with top 2.2, range 2, height 720 and lines at 240 and
            // 480, it shows 1.40, 0.60 and Delta V = 0.80.
            if (measureVoltCh1)
            {
                double ch1Volt1 = ch1TopVoltage - ch1Horizontal1.Y1 * 1.2 * ch1RangeInVolts / plotterGrid.Height;
                double ch1Volt2 = ch1TopVoltage - ch1Horizontal2.Y1 * 1.2 * ch1RangeInVolts / plotterGrid.Height;
                string line1 = "";
                string line2 = "";
                string lineDifference="";
                double line3;

                line3 = Math.Abs(ch1Volt2 - ch1Volt1);
                string unit = ch1Unit;
                line1 = string.Format("{0:0.00}", ch1Volt1) + unit;
                line2 = string.Format("{0:0.00}", ch1Volt2) + unit;
                lineDifference = "Delta V = " + string.Format("{0:0.00}", line3) + unit;

                deltaVoltCh1Label.Content = lineDifference;
                ch1Line1Voltage.Content = line1;
                ch1Line2Voltage.Content = line2;
            }
        }

        private void refreshCh2Voltlabels()
        {
            // Same as refreshCh1Voltlabels for channel 2's lines, top, range and unit.
            if (measureVoltCh2)
            {
                double ch2Volt1 = ch2TopVoltage - ch2Horizontal1.Y1 * 1.2 * ch2RangeInVolts / plotterGrid.Height;
                double ch2Volt2 = ch2TopVoltage - ch2Horizontal2.Y1 * 1.2 * ch2RangeInVolts / plotterGrid.Height;
                string line1 = "";
                string line2 = "";
                string lineDifference = "";
                double line3;

                line3 = Math.Abs(ch2Volt2 - ch2Volt1);
                string unit = ch2Unit;
                line1 = string.Format("{0:0.00}", ch2Volt1) + unit;
                line2 = string.Format("{0:0.00}", ch2Volt2) + unit;
                lineDifference = "Delta V = " + string.Format("{0:0.00}", line3) + unit;

                deltaVoltCh2Label.Content = lineDifference;
                ch2Line1Voltage.Content = line1;
                ch2Line2Voltage.Content = line2;
            }
        }

        private void refreshFreqLabels()
        {
            // Orders the two lines by X so the difference is never negative, maps each grid X
            // linearly onto the span and shows the difference in Hz; the default lines at 115 and
            // 805 on a 920 wide grid with start 0 and span 1000 give 125 and 875, so Delta
            // Frequency = 750.00Hz.
            double temp1 = vertical1.X1;
            double temp2 = vertical2.X1;
            if (temp1 > temp2)
            {
                temp2 = vertical1.X1;
                temp1 = vertical2.X1;
            }

            string unit = "Hz";
            double start = startFrequency;

            freqMarker1 = start + freqSpan * (temp1 / (plotterGrid.Width));
            freqMarker2 = start + freqSpan * (temp2 / (plotterGrid.Width));
            double delta = freqMarker2 - freqMarker1;

            freqLabel.Content = " Delta Frequency = " + string.Format("{0:0.00}", delta) + unit;

        }

        private void freqMarker_Click(object sender, RoutedEventArgs e)
        {
            // Acts only with a channel loaded: it toggles the frequency markers and redraws them
            // at their defaults when switched on.
            if ((ch1) || (ch2))
            {
                measureFreq = !measureFreq;
                if (measureFreq)
                {
                    freqMarker.Header = "√ Freq";
                    removeVerticalLines();
                    addVerticalLines();
                }
                else
                {
                    removeVerticalLines();
                    freqMarker.Header = "Freq";
                }
            }
        }

        private void ch1Marker_Click(object sender, RoutedEventArgs e)
        {
            // Toggles channel 1's level markers only when channel 1 is loaded; switching on
            // redraws both at their default positions.
            if (ch1)
            {
                measureVoltCh1 = !measureVoltCh1;
                if (measureVoltCh1)
                {
                    ch1Marker.Header = "√ CH1";
                    removeCh1Horizontal();
                    this.AddCh1Horizontal();
                }
                else
                {
                    removeCh1Horizontal();
                    ch1Marker.Header = "CH1";
                }
            }
        }

        private void ch2Marker_Click(object sender, RoutedEventArgs e)
        {
            // Same as ch1Marker_Click for channel 2.
            if (ch2)
            {
                measureVoltCh2 = !measureVoltCh2;
                if (measureVoltCh2)
                {
                    ch2Marker.Header = "√ CH2";
                    removeCh2Horizontal();
                    AddCh2Horizontal();
                }
                else
                {
                    removeCh2Horizontal();
                    ch2Marker.Header = "CH2";
                }
            }
        }

        private void buttonMarkers_Click(object sender, RoutedEventArgs e)
        {
            // The marker menu is shown here and hidden again by dataFormatOptions_MouseLeave.
            this.menuMarkers.Visibility = Visibility.Visible;
        }

        private void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            // Switches off the frequency markers and replots, while the level markers stay as they
            // are.
            if ((ch1) || (ch2))
            {
                measureFreq = false;
                freqMarker.Header = "Freq";
                removeVerticalLines();
                this.plotTheDataSet(false,0);
            }
        }

        private void dataFormatOptions_MouseLeave(object sender, MouseEventArgs e)
        {
            menuMarkers.Visibility = Visibility.Hidden;
        }


        #endregion

        #endregion

    }
}

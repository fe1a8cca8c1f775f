/*
 * Displays recorded one- or two-channel waveforms, taken either from a comma-separated text file
 * or from the recorder's saved sets, as a scaled oscilloscope-style image with axis labels and
 * draggable measurement markers. Every redraw goes through plotTheDataSet(bool, int): it paints
 * the grid into a BGRA byte buffer, maps the zoomed sample range of each enabled channel to pixel
 * rows, has makeThePixels fit that range to the screen width and rasterise it, refreshes the
 * labels through getTheLabels and copies the buffer into a WriteableBitmap. Zoom, scroll, history,
 * layout and marker state live in fields shared by all handlers. Handlers that change that state
 * redraw through getDataSets when several saved sets are overlaid, or through
 * plotTheDataSet(false, 0) otherwise. Marker lines on plotterGrid read times and voltages back
 * through the inverse of the same column and row mappings. A timer subscription redraws when the
 * recorder flags new data and is removed when the window closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Printing;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace DorroVex
{
    public partial class dataRecorderSaveDataPlotter : Window
    {

        /// <summary>
        /// Brushes made from the two channel colours in the constructor; the marker lines, their
        /// voltage labels and the cursor readouts use them, while the traces take raw colour bytes
        /// from the same colours.
        /// </summary>
        SolidColorBrush ch1Color;
        SolidColorBrush ch2Color;
        /// <summary>
        /// The six marker lines are created once and reused: each placing method removes a line
        /// from plotterGrid before adding it back, because a WPF panel will not add an element that
        /// already has a parent.
        /// </summary>
        Line vertical1 = new Line();
        Line vertical2 = new Line();
        Line ch1Horizontal1 = new Line();
        Line ch1Horizontal2 = new Line();
        Line ch2Horizontal1 = new Line();
        Line ch2Horizontal2 = new Line();

        /// <summary>
        /// Screen image as BGRA bytes, four per pixel, in rows of 4 × scopeScreenWidth bytes;
        /// historyPixels keeps the previous frame for the fading history display.
        /// </summary>
        byte[] pixels;
        byte[] historyPixels;

        string ch1DivUnit = "V";
        string ch2DivUnit = "V";
        string timeLabelUnit = "uS";

        /// <summary>
        /// Pixel size of the plot bitmap. resizeTheWindow sets it to the window size less 150 and
        /// 120, at least 1 and rounded up to even, and every index computation in the drawing code
        /// uses these as the row length and row count.
        /// </summary>
        int scopeScreenHeight = 720;
        int scopeScreenWidth = 920;

        /// <summary>
        /// Byte offset added to every trace index in makeThePixels; plotTheDataSet sets it to 0
        /// before any trace is drawn.
        /// </summary>
        int pixelShift;
        /// <summary>
        /// Samples per channel in the current record; for recorder data with both channels on, it
        /// is half the saved row length.
        /// </summary>
        int dataLength = 512;

        int mouseInitialYPosition;
        int mouseInitialXPosition;
        int mouseHorizontalPosition;
        int mouseVerticalPosition;
        /// <summary>
        /// The drawn samples are the half-open range [zoomPoint1, zoomPoint2) of each channel, and
        /// modifiedLength is its width; loading a record or pressing Home resets the range to the
        /// whole record.
        /// </summary>
        int zoomPoint1;
        int zoomPoint2 = 512;
        int modifiedLength = 512;
        /// <summary>
        /// Index of the saved set drawn last. Redrawing handlers test it: non-zero means several
        /// recorder sets are overlaid, so they call getDataSets to redraw them all, while 0 redraws
        /// the arrays already held.
        /// </summary>
        int theNumberOFOfDataSetThatIsbeingPlotted;

        /// <summary>
        /// User factors read from the text boxes; they multiply only the vertical axis labels, not
        /// the traces or the marker readouts.
        /// </summary>
        double ch1ScalingFactor = 1;
        double ch2ScalingFactor = 1;
        /// <summary>
        /// zoomTimeOffset is added to the left-edge time in microseconds. The two shortage fields
        /// keep the negative part of a size that was clamped to 0, so that a later growth of the
        /// window repays it first.
        /// </summary>
        double zoomTimeOffset;
        double labelWidthShortage;
        double mainGridHeightShoratge;

        /// <summary>
        /// Window size at the end of the last resize; resizeTheWindow grows or shrinks the inner
        /// panels by the difference from it.
        /// </summary>
        double previousWindowWidth = 920;
        double previousWindowHeight = 720;
        double ch1VerticalScalePerDiv = 10;
        double ch2VerticalScalePerDiv = 10;
        /// <summary>
        /// Samples per second; its inverse, conversionTime, is the seconds per sample used for
        /// every time axis value.
        /// </summary>
        double dataRate = 1.0 / 10000;
        double ch1RangeInVolts = 1;
        double ch2RangeInVolts = 1;
        double timeDiv = 1;
        /// <summary>
        /// Voltage at the top pixel row: the loaders set it to the maximum plus a tenth of the
        /// range. The VoltageAtTheTop pair is the label copy, which getScaling divides by 1000 when
        /// it switches to kilovolts.
        /// </summary>
        double ch1TopVoltage = 2;
        double ch2TopVoltage = 2;
        double ch1VoltageAtTheTop = 2;
        double ch2VoltageAtTheTop = 2;

        /// <summary>
        /// startingTime is the left-edge time in microseconds, totalPlottime the seconds spanned by
        /// the plot width, and the two markers hold the seconds at the time marker lines, kept in
        /// ascending order by refreshTimeLabels.
        /// </summary>
        double startingTime;
        double totalPlottime;
        double timeMarker1;
        double timeMarker2;
        double conversionTime = 1;

        /// <summary>
        /// Display state shared by all handlers: ch1 and ch2 choose which channels are drawn,
        /// decimate chooses fit-to-width over the scrolled window, and the measure flags show the
        /// marker pairs.
        /// </summary>
        bool fineGridIsOn = true;
        bool ch1;
        bool ch2;
        bool decimate = true;
        bool measureVoltCh1;
        bool measureVoltCh2;
        bool measureTime;
        bool history;
        bool scalingIsDoneForHistory;
        bool historyPixelesAreMade;
        /// <summary>
        /// At most one of these six is set while a marker is dragged; plotterGrid_MouseMove moves
        /// the line whose flag is set.
        /// </summary>
        bool vLine1;
        bool vLine2;
        bool ch1Line1;
        bool ch1Line2;
        bool ch2Line1;
        bool ch2Line2;
        bool mouseDrag;
        bool addVeticalMarkers;
        bool markerMove;

        /// <summary>
        /// Time of the first sample in microseconds, the unit of startingTime; it is 0 unless the
        /// loaded file carries a time column.
        /// </summary>
        double firstdataTime;
        double initialPlotTime;
        /// <summary>
        /// Scroll position as a fraction of the record: 0.25 with 2000 samples starts the view at
        /// sample 500.
        /// </summary>
        double memoryOffset;
        double mousePositionX;
        double mousePositionY;
        /// <summary>
        /// Cursor position in plotterGrid coordinates, copied to whichever marker is being placed
        /// or dragged.
        /// </summary>
        double ch1Y1;
        double ch1Y2;
        double ch2Y1;
        double ch2Y2;
        double x1;
        double x2;

        /// <summary>
        /// ch1Signal and ch2Signal hold volts per sample; signal holds one pixel-row value per
        /// screen column after fitting and is reallocated on each redraw at the current width.
        /// </summary>
        double[] ch1Signal;
        double[] ch2Signal;
        double[] signal;


        /// <summary>
        /// Builds the window, styles its buttons and sizes it to the work area before the first
        /// reset. maximizeTheWindow and reset each plot once, which allocates pixels and
        /// historyPixels before any button can be used.
        /// </summary>
        public dataRecorderSaveDataPlotter()

        {
         InitializeComponent();
            menuMarkers.Visibility = Visibility.Hidden;

            ch1Color = new SolidColorBrush(Oscilloscope.ch1C);
            ch2Color = new SolidColorBrush(Oscilloscope.ch2C);

            Help.Background = paint.getUtilityBrush();
            save.Background = paint.getUtilityBrush();
            Open.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            loadData.Background = paint.getUtilityBrush();
            buttonMarkers.Background = paint.getUtilityBrush();
            buttonZoomIn.Background = paint.getUtilityBrush();
            buttonZoomOut.Background = paint.getUtilityBrush();
            buttonHome.Background = paint.getUtilityBrush();

          borderTitleBar.Background = Menu.titleBackgroundBrush;
          labelModelNumber.Content = Menu.productName;

          dataRecorder.forSlowTimeDivsDoBitMapPlotting = false;

          // The plotting border stays only when calibrate.FreqCode is 3 or more, the same test
          // update applies before it plots recorder data.
          if (calibrate.FreqCode < 3) mainGrid.Children.Remove(borderPlotting);


         
           maximizeTheWindow();
            // update runs on every timer refresh. The Loaded handler below removes it when the
            // window closes; otherwise the timer event would keep calling into the closed window
            // and keep it reachable.
            timer.refresh += update;
            this.Loaded += (sender, e) =>
            {
                // Called on the window itself, GetWindow returns this window, so the Closed
                // handler is attached here.
                Window w = Window.GetWindow(this);
                if (w != null)
                {
                    w.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
                }
            };


            // reset draws and then clears the channel, history and measure flags, leaving an empty
            // fit-to-width view until data arrives.
            reset();

           

        }

        /// <summary>
        /// Timer callback. The recorder's request flag is cleared on every tick whether or not a
        /// plot ran, so each request draws at most once, and requests made while FreqCode is below
        /// 3 are dropped.
        /// </summary>
        void update(object sender, EventArgs e)
        {
            if (calibrate.FreqCode>2 && dataRecorder.plotTheDataSet)
            {
                plotTheDataSet();
            }
                  
            dataRecorder.plotTheDataSet = false;
        }

        /// <summary>
        /// Returns the controls and flags to their defaults. It draws first and clears afterwards,
        /// so the plot below uses the channel and history flags in force at the call, and the next
        /// redraw shows no traces until new data sets the channel flags.
        /// </summary>
        public void reset()
        {


            textBoxCh1Unit.Text = ch1DivUnit;
            textBoxCh2Unit.Text = ch2DivUnit;
            textBoxCh1ScalingFactor.Text = Convert.ToString(ch1ScalingFactor);
            textBoxCh2ScalingFactor.Text = Convert.ToString(ch2ScalingFactor);
            resetPlottingColorLabels();
            fineGridIsOn = true;
            plotTheDataSet(false, 0);

            // The screen size here is the raw window size; the next resizeTheWindow takes the
            // margins off again.
            scopeScreenHeight = (int)this.Height;
            scopeScreenWidth = (int)this.Width;
            ch1 = false;
            ch2 = false;
            history = false;
            historyPixelesAreMade = false;
            decimate = true;
            scalingIsDoneForHistory = false;
            measureVoltCh1 = false;
            measureVoltCh2 = false;
            measureTime = false;

            menuMarkers.Visibility = Visibility.Hidden;

            timeMarker.Header = " Time";
            ch1Marker.Header = " CH1";
            ch2Marker.Header = " CH2";

            buttonDecimate.Background = paint.getOnBrush();
            buttonScroll.Background = paint.getOffBrush();
            buttonHistory.Background = paint.getOffBrush();

            // The scroll bar is present only in scroll mode; buttonScroll_Click adds it back.
            mainGrid.Children.Remove(scrollBarMemory);


        }

        /// <summary>
        /// Draws one frame into pixels and shows it. dataSet 0 starts a fresh buffer; a non-zero
        /// dataSet reuses the buffer so that set is drawn over the earlier ones, which is how
        /// getDataSets overlays every saved set in its own shade. The grid is repainted first, each
        /// enabled channel is then mapped to rows and rasterised, and finally the labels and
        /// history are updated and the buffer is copied to the bitmap.
        /// </summary>
        void plotTheDataSet(bool theWholeDataSetsAreBeingPlotted, int dataSet)
        {
            theNumberOFOfDataSetThatIsbeingPlotted = dataSet;
            borderScreen.BorderBrush = System.Windows.Media.Brushes.White;
            gridImage.Height = scopeScreenHeight;
            gridImage.Width = scopeScreenWidth;
            borderScreen.Height = scopeScreenHeight;
            borderScreen.Width = scopeScreenWidth;
            plotterGrid.Height = scopeScreenHeight;
            plotterGrid.Width = scopeScreenWidth;

            // One row value per screen column; resizeTheSignalToFitTheScreen fills it for each
            // channel in turn.
            signal =new double[ (int)gridImage.Width ];
           
           WriteableBitmap bitMap1 = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height,
                    96, 96, PixelFormats.Bgra32, null);

            Int32Rect scopeImage = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);

            // Nearest-neighbour scaling keeps the single-pixel traces and grid lines sharp if the
            // image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);

            if (dataSet == 0)
                {
                // For Bgra32, BitsPerPixel is 32, so the length is width × height × 8 bytes, for
                // example 800 × 570 × 8. WritePixels at the end reads only height rows of 4 ×
                // width bytes from the start of the buffer.
                pixels = new byte[(int)gridImage.Width * (int)gridImage.Height * bitMap1.Format.BitsPerPixel / 4];

            }

            // The history copy is allocated once, with the length pixels has at that moment. It is
            // reallocated after historyPixelesAreMade is cleared, which resizing, Scroll and
            // turning History off do, or whenever its length no longer matches pixels.
            if ((theWholeDataSetsAreBeingPlotted == false && historyPixelesAreMade == false)
                || historyPixels == null || historyPixels.Length != pixels.Length)
            {
                
                    historyPixelesAreMade = true;
                    historyPixels = new byte[pixels.Length];
                
            }

            
            pixelShift = (int)(2 * gridImage.Height * gridImage.Width);
            // Every trace index in makeThePixels adds pixelShift, so 0 puts row 0 of the buffer at
            // the top of the image.
            pixelShift = 0;
           

            
            int horizontalGridIndex;
            int horizontalGridDivisionIndex;
            int horizontalGridColor;
            int gridPixelIndex;

            // Horizontal grid: for every column, white pixels on 8 rows spaced scopeScreenHeight /
            // 8 apart. Alpha is 100 for ordinary lines, 200 for the centre line at division 4 and
            // 0 for the top line, which leaves it invisible. With a height of 568 the spacing is
            // 71 and the centre line sits on row 284.
            for (horizontalGridIndex = 0; horizontalGridIndex < scopeScreenWidth; horizontalGridIndex++)
            {
                for (horizontalGridDivisionIndex = 0; horizontalGridDivisionIndex < 8; horizontalGridDivisionIndex++)
                {
                    horizontalGridColor = 100;
                    if (horizontalGridDivisionIndex == 4)
                    {
                        horizontalGridColor = 200;
                    }
                    if (horizontalGridDivisionIndex == 0 )
                    {
                        horizontalGridColor = 0;
                    }

                    // Byte index = 4 × column + row × 4 × width, where the row is division ×
                    // (height / 8) in integer arithmetic.
                    gridPixelIndex = (horizontalGridIndex << 2) + horizontalGridDivisionIndex *
                        (scopeScreenHeight / 8) * 4 * scopeScreenWidth;

                    pixels[gridPixelIndex] = (byte)255;
                    pixels[gridPixelIndex + 1] = (byte)255;
                    pixels[gridPixelIndex + 2] = (byte)255;
                    pixels[gridPixelIndex + 3] = (byte)horizontalGridColor;
                }             
            }


            int verticalGridIndex;
            int verticalGridDivisionIndex;
            int verticalGridColor;
            // Vertical grid: for every row, 10 columns at k × width / 10; column 5 is the brighter
            // centre line and column 0 has alpha 0.
            for (verticalGridDivisionIndex = 0; verticalGridDivisionIndex < scopeScreenHeight; verticalGridDivisionIndex++)
            {
                for (verticalGridIndex = 0; verticalGridIndex < 10; verticalGridIndex++)
                {
                    verticalGridColor = 100;
                    if (verticalGridIndex == 5)
                    {
                        verticalGridColor = 200;
                    }
                    if (verticalGridIndex == 0)
                    {
                        verticalGridColor = 0;
                    }

                    // The shift binds after the multiplication and division, so this is 4 × (k ×
                    // width / 10) plus the row offset.
                    gridPixelIndex = (verticalGridIndex * scopeScreenWidth / 10 << 2) + verticalGridDivisionIndex * 4 * scopeScreenWidth;

                    pixels[gridPixelIndex] = (byte)255;
                    pixels[gridPixelIndex + 1] = (byte)255;
                    pixels[gridPixelIndex + 2] = (byte)255;
                    pixels[gridPixelIndex + 3] = (byte)verticalGridColor;
                }
            }



            int fineHorizontalGridIndex;
            int fineHorizontalGridDivisionIndex;
            int fineHorizontalGridColor;
            int fineVerticalGridIndex;
            int fineVerticalGridDivisionIndex;
            int fineVerticalGridColor;

            // Fine ticks: a 7-pixel-wide band of white marks around the vertical centre line, one
            // every height / 32 rows, then a 7-row band of marks around the horizontal centre
            // line, one every width / 40 columns; both sets leave their first mark at alpha 0.
            if (fineGridIsOn)
            {
                for (fineHorizontalGridIndex = scopeScreenWidth / 2 - 3; fineHorizontalGridIndex < scopeScreenWidth / 2 + 4; fineHorizontalGridIndex++)
                {
                    for (fineHorizontalGridDivisionIndex = 0; fineHorizontalGridDivisionIndex < 32; fineHorizontalGridDivisionIndex++)
                    {
                        fineHorizontalGridColor = 200;
                        if (fineHorizontalGridDivisionIndex == 0)
                        {
                            fineHorizontalGridColor = 0;
                        }

                        

                        gridPixelIndex = (fineHorizontalGridIndex << 2) + fineHorizontalGridDivisionIndex * (scopeScreenHeight / 32) * 4 * scopeScreenWidth;

                        pixels[gridPixelIndex] = (byte)255;
                        pixels[gridPixelIndex + 1] = (byte)255;
                        pixels[gridPixelIndex + 2] = (byte)255;
                        pixels[gridPixelIndex + 3] = (byte)fineHorizontalGridColor;
                    }
                }


                for (fineVerticalGridDivisionIndex = scopeScreenHeight / 2 - 3; fineVerticalGridDivisionIndex < scopeScreenHeight / 2 + 4; fineVerticalGridDivisionIndex++)
                {
                    for (fineVerticalGridIndex = 0; fineVerticalGridIndex < 40; fineVerticalGridIndex++)
                    {
                        fineVerticalGridColor = 200;
                        if (fineVerticalGridIndex == 0)
                        {
                            fineVerticalGridColor = 0;
                        }
                        

                        gridPixelIndex = (fineVerticalGridIndex * scopeScreenWidth / 40 << 2) + fineVerticalGridDivisionIndex * 4 * scopeScreenWidth;

                        // These marks are black at alpha 200, unlike the white coarse grid.
                        pixels[gridPixelIndex] = (byte)0;
                        pixels[gridPixelIndex + 1] = (byte)0;
                        pixels[gridPixelIndex + 2] = (byte)0;
                        pixels[gridPixelIndex + 3] = (byte)fineVerticalGridColor;

                      
                    }
                }



            }





            // Number of samples in the zoomed range; both channels use the same range.
            modifiedLength = zoomPoint2 - zoomPoint1;

             int theDataIndex;
             int offsetDataIndex;

            double[] ch1ModifiedSignal;

            // Each sample in the zoomed range becomes a pixel row: row = height × (top − v) / (1.2
            // × range). With a maximum of 3 V and a minimum of 1 V the range is 2 and top is 3.2,
            // so 3 V lands on row height / 12 and 1 V on row 11 × height / 12, leaving a margin
            // above and below the trace.
            if (ch1 == true)
            {
                ch1ModifiedSignal = new double[modifiedLength];
                for (theDataIndex = zoomPoint1; theDataIndex < zoomPoint2; theDataIndex++)
                {
                    offsetDataIndex = theDataIndex - zoomPoint1;
                    ch1ModifiedSignal[offsetDataIndex] = gridImage.Height*(ch1TopVoltage - ch1Signal[theDataIndex]) / (1.2*ch1RangeInVolts);
                }

                // Colour for this set: set 0 uses the channel colour, later sets get a shade
                // computed from their index.
                Color tempColor = new Color();

                tempColor.A = 255;
                tempColor.B = 0;

                byte red = Oscilloscope.ch1C.R;
                byte green = Oscilloscope.ch1C.G;
                byte blue = Oscilloscope.ch1C.B;


                if (theNumberOFOfDataSetThatIsbeingPlotted == 0)
                {
                    tempColor.R = Oscilloscope.ch1C.R;
                    tempColor.G = Oscilloscope.ch1C.G;
                    tempColor.B = Oscilloscope.ch1C.B;
                    Ch1Color1.Background = new SolidColorBrush(Oscilloscope.ch1C);
                }
                else
                {
                    byte redTempColorWhenGrenZero;
                    byte greenTempColorWhenRedIs255;

                    // Red falls by 25.5 per set while it stays above 150, with green full: set 1
                    // gives red 229, set 4 red 153. From set 5 on red is 255 and green is 25.5 ×
                    // set, so 127 for set 5 and 229 for set 9. Blue stays 0 throughout.
                    redTempColorWhenGrenZero = (byte)(255 - 25.5 * theNumberOFOfDataSetThatIsbeingPlotted);
                    
                    if (redTempColorWhenGrenZero > 150)
                    {
                        tempColor.R = redTempColorWhenGrenZero;
                        tempColor.G = (byte)255;
                    }
                    else
                    {
                        tempColor.R = (byte)255;
                        greenTempColorWhenRedIs255 = (byte)(25.5 * theNumberOFOfDataSetThatIsbeingPlotted);
                        tempColor.G = greenTempColorWhenRedIs255;
                    }

                    // Sets 1 to 9 paint swatches Ch1Color2 to Ch1Color10; a set with a higher
                    // index gets a colour but no swatch.
                    if (theNumberOFOfDataSetThatIsbeingPlotted == 1)
                    {
                        Ch1Color2.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 2)
                    {
                        Ch1Color3.Background = new SolidColorBrush(tempColor);
                    }


                    if (theNumberOFOfDataSetThatIsbeingPlotted == 3)
                    {
                        Ch1Color4.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 4)
                    {
                        Ch1Color5.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 5)
                    {
                        Ch1Color6.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 6)
                    {
                        Ch1Color7.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 7)
                    {
                        Ch1Color8.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 8)
                    {
                        Ch1Color9.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 9)
                    {
                        Ch1Color10.Background = new SolidColorBrush(tempColor);
                    }
                }

                // The computed colour replaces the channel colour read above before the trace is
                // rasterised.
                red = tempColor.R;
                green = tempColor.G;
                blue = tempColor.B;
                makeThePixels(red, green, blue, ch1ModifiedSignal);

            }

            double[] ch2ModifiedSignal;

            if (ch2 == true)
            {
                // Channel 2 uses the same row mapping with its own top voltage and range.
                ch2ModifiedSignal = new double[modifiedLength];
                for (theDataIndex = zoomPoint1; theDataIndex < zoomPoint2; theDataIndex++)
                {
                    offsetDataIndex = theDataIndex - zoomPoint1;
                    ch2ModifiedSignal[offsetDataIndex] = gridImage.Height * (ch2TopVoltage - ch2Signal[theDataIndex]) / (1.2 * ch2RangeInVolts);
                }


                // Channel 2 shades keep red at 0 and vary blue and green the way channel 1 varies
                // red and green.
                Color tempColor = new Color();

                tempColor.A = 255;
                tempColor.R = 0;

                byte red = Oscilloscope.ch2C.R;
                byte green = Oscilloscope.ch2C.G;
                byte blue = Oscilloscope.ch2C.B;


                if (theNumberOFOfDataSetThatIsbeingPlotted == 0)
                {
                    tempColor.R = Oscilloscope.ch2C.R;
                    tempColor.G = Oscilloscope.ch2C.G;
                    tempColor.B = Oscilloscope.ch2C.B;
                    Ch2Color1.Background = new SolidColorBrush(Oscilloscope.ch2C);

                }
                else
                {
                    byte blueTempColorWhenGrenZero;
                    byte greenTempColorWhenBlueIs255;

                    // Blue falls by 25.5 per set above 150 with green full (set 1: blue 229), then
                    // blue is 255 and green rises (set 5: green 127).
                    blueTempColorWhenGrenZero = (byte)(255 - 25.5 * theNumberOFOfDataSetThatIsbeingPlotted);

                    if (blueTempColorWhenGrenZero > 150)
                    {
                        tempColor.B = blueTempColorWhenGrenZero;
                        tempColor.G = (byte)255;
                    }
                    else
                    {
                        tempColor.B = (byte)255;
                        greenTempColorWhenBlueIs255 = (byte)(25.5 * theNumberOFOfDataSetThatIsbeingPlotted);
                        tempColor.G = greenTempColorWhenBlueIs255;
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 1)
                    {
                        Ch2Color2.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 2)
                    {
                        Ch2Color3.Background = new SolidColorBrush(tempColor);
                    }


                    if (theNumberOFOfDataSetThatIsbeingPlotted == 3)
                    {
                        Ch2Color4.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 4)
                    {
                        Ch2Color5.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 5)
                    {
                        Ch2Color6.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 6)
                    {
                        Ch2Color7.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 7)
                    {
                        Ch2Color8.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 8)
                    {
                        Ch2Color9.Background = new SolidColorBrush(tempColor);
                    }

                    if (theNumberOFOfDataSetThatIsbeingPlotted == 9)
                    {
                        Ch2Color10.Background = new SolidColorBrush(tempColor);
                    }
                }



                red = tempColor.R;
                green = tempColor.G;
                blue = tempColor.B;
                makeThePixels(red, green, blue, ch2ModifiedSignal);

            }

            // Labels are refreshed after the traces, once per drawn set.
            getTheLabels();

            // History: wherever the new frame left a pixel fully transparent, the previous frame's
            // colour is copied in at 0.9 of its alpha, so old traces fade over successive frames,
            // 255 then 229, 206, 185. The new frame, faded pixels included, is then saved as the
            // next previous frame.
            if (history == true)
            {
                // Only indices that are multiples of 4 start a pixel, so the alpha test and copy
                // run once per pixel, while the save below copies each byte.
                for (int historyDataIndex = 0; historyDataIndex < pixels.Length - 3; historyDataIndex++)
                {
                    if (historyDataIndex % 4 == 0 && pixels[historyDataIndex + 3] == 0)
                    {
                        pixels[historyDataIndex] = historyPixels[historyDataIndex];
                        pixels[historyDataIndex + 1] = historyPixels[historyDataIndex + 1];
                        pixels[historyDataIndex + 2] = historyPixels[historyDataIndex + 2];
                        pixels[historyDataIndex + 3] = (byte)(0.9 * historyPixels[historyDataIndex + 3]);
                    }
                    historyPixels[historyDataIndex] = pixels[historyDataIndex];
                }
            }


            // The stride is 4 × scopeScreenWidth bytes, matching the row length used by the index
            // computations above.
            bitMap1.WritePixels(scopeImage, pixels, 4 * scopeScreenWidth, 0);
            gridImage.Source = bitMap1;
        }
        /// <summary>
        /// Turns one channel's mapped samples into one row value per screen column in signal. In
        /// decimate mode the whole input is fitted to the width; otherwise a width-long window
        /// starting at memoryOffset × length is copied. The inputs are already pixel rows, not
        /// volts.
        /// </summary>
        void resizeTheSignalToFitTheScreen(double[] signalToBePlotted)
        {
            if (decimate)
            {
                // Fewer samples than columns: each column takes the sample at the nearest lower
                // index. 400 samples on 800 columns give a factor of 0.5, so columns 6 and 7 both
                // show sample 3.
                if (signalToBePlotted.Length <= gridImage.Width)
                {
                    double relativeConstant = 1.0 * signalToBePlotted.Length / signal.Length;
                    for (int signalIndex = 0; signalIndex < gridImage.Width; signalIndex++)
                    {
                        signal[signalIndex] = signalToBePlotted[(int)(signalIndex * relativeConstant)];
                    }
                }
                else
                {
                    // More samples than columns: the input is split into width / 2 buckets of 2 ×
                    // length / width samples each, and every bucket keeps its minimum and maximum
                    // as two columns, so narrow peaks still show. 10000 samples on 800 columns
                    // give 400 buckets of 25 samples.
                    double relativeConstant = 2.0 * signalToBePlotted.Length / signal.Length;

                    double[] minAmplitudes = new double[signal.Length / 2];
                    double[] maxAmplitudes = new double[signal.Length / 2];
                    int[] maxIndexes = new int[signal.Length / 2];
                    int[] minIndexes = new int[signal.Length / 2];

                    int signalIndex;

                    for (signalIndex = 0; signalIndex < signal.Length / 2; signalIndex++)
                    {
                        double startToBeScannedInSignalToBeplotted;
                        double endToBeScannedInSignalToBeplotted;

                        startToBeScannedInSignalToBeplotted = signalIndex * relativeConstant;
                        endToBeScannedInSignalToBeplotted = (signalIndex + 1) * relativeConstant;
                        int signalToBeScannedIndex;

                        // Start values lie outside any pixel row, so the first sample of a bucket
                        // replaces them.
                        double maxAmp = -100000;
                        double minAmp = 100000;
                        int maxInte = 0;
                        int minInte = 0;

                        for (signalToBeScannedIndex = (int)startToBeScannedInSignalToBeplotted; 
                            signalToBeScannedIndex < endToBeScannedInSignalToBeplotted; signalToBeScannedIndex++)
                        {
                            // The last bucket's end is a fractional bound that can fall past the
                            // input; the scan stops there.
                            if (signalToBeScannedIndex >= signalToBePlotted.Length)
                            {break;}
                            
                            else{


                            if (signalToBePlotted[signalToBeScannedIndex] > maxAmp)
                            {
                                maxAmp = signalToBePlotted[signalToBeScannedIndex];
                                maxInte = signalToBeScannedIndex;
                            }

                            if (signalToBePlotted[signalToBeScannedIndex] < minAmp)
                            {
                                minAmp = signalToBePlotted[signalToBeScannedIndex];
                                minInte = signalToBeScannedIndex;
                            }
                            }
                            
                        }

                        minAmplitudes[signalIndex] = minAmp;
                        maxAmplitudes[signalIndex] = maxAmp;
                        minIndexes[signalIndex] = minInte;
                        maxIndexes[signalIndex] = maxInte;
                    }

                    // Each bucket fills columns 2k and 2k + 1 with its min and max in the order
                    // they occurred, so a rising stretch is drawn low then high and a falling one
                    // high then low. An odd width would leave the last column unwritten;
                    // resizeTheWindow rounds the width up to even.
                    for (signalIndex = 0; signalIndex < signal.Length / 2; signalIndex++)
                    {
                        int signalIndexx = 2 * signalIndex;

                        if (minIndexes[signalIndex] < maxIndexes[signalIndex])
                        {
                            signal[signalIndexx] = minAmplitudes[signalIndex];
                            signal[signalIndexx + 1] = maxAmplitudes[signalIndex];
                        }
                        else
                        {
                            signal[signalIndexx] = maxAmplitudes[signalIndex];
                            signal[signalIndexx + 1] = minAmplitudes[signalIndex];
                        }
                    }

                }
            }
            else
            {
               
                // Scroll mode copies width consecutive samples starting at the scroll fraction of
                // the length. Positions at or past dataLength repeat the final sample, so with 500
                // samples, offset 0 and width 800, columns 500 to 799 all hold sample 499.
                int offset = (int)(memoryOffset*signalToBePlotted.Length);
                int maxOffsset = offset + (int)gridImage.Width;
                int maxDataLengh = dataLength - 1;


                for (int index = offset ; index < maxOffsset; index++)
                {
                    int signalIndex = index - offset;

                    if (index < dataLength)
                    {
                        signal[signalIndex] = signalToBePlotted[index];
                    }

                    else
                    {
                        signal[signalIndex] = signalToBePlotted[maxDataLengh];
                    }
                }

                
               
            }
        }
        /// <summary>
        /// Rasterises one channel into pixels in the given colour after fitting it to the width.
        /// Flat runs are drawn as horizontal strokes and row changes as vertical strokes in the
        /// column before the change, each with a one-pixel fringe whose alpha ramps along the
        /// stroke to soften its edges. Alpha values are only raised here, never lowered, though the
        /// colour of each touched pixel is replaced.
        /// </summary>
        void makeThePixels(int redColor, int greenColor, int blueColor, double[] signalToBePlotted)
        {

            resizeTheSignalToFitTheScreen(signalToBePlotted);

            int alpha = 255;
            int remainder = 0;
            int red = redColor;
            int green = greenColor;
            int blue = blueColor;
            int index;
            int coloredIndex = 0;
            int counter = 0;
            int previous = 1;
            int indexx = 0;


            // The first column's pixel is painted outright; the loop then handles columns 1
            // onwards relative to their left neighbour.
            int startingPixelIndex = (int)(signal[0]) * 4 * (int)gridImage.Width + pixelShift;

            pixels[startingPixelIndex] = (byte)blue;
            pixels[startingPixelIndex + 1] = (byte)green;
            pixels[startingPixelIndex + 2] = (byte)red;
            pixels[startingPixelIndex + 3] = (byte)alpha;


            // JDS counts how many columns the current flat run spans; it starts at 1 for the pixel
            // just painted.
            int JDS = 1;


            for (int signalIndex = 1; signalIndex < gridImage.Width; signalIndex++)
            {
                int curr = 1;

                // Byte index of this column's pixel, the target the vertical stroke below walks
                // toward.
                int startIndex = (signalIndex << 2) + (int)(signal[signalIndex]) * 4 * (int)gridImage.Width + pixelShift;

                // Row change from the previous column, truncated to whole rows; positive means the
                // trace moves down the screen.
                counter = (int)(signal[signalIndex] - signal[signalIndex - 1]);


                // A flat run that reaches the last column is forced to draw by treating it as a
                // one-row step.
                if (signalIndex == gridImage.Width - 1 && counter == 0)
                {
                    counter = 1;
                }

                // curr is the direction of the step, +1 downward or −1 upward, and multiplies each
                // row offset below.
                if (counter < 0) curr = -1;

                // No row change: the flat run grows and nothing is drawn yet.
                if (counter == 0)
                {
                    JDS++;
                }
                else
                {
                    // A step ends the pending flat run, which is drawn starting JDS columns back
                    // at that column's row.
                    indexx = (signalIndex - JDS << 2) + (int)(signal[signalIndex - JDS]) * 4 * (int)gridImage.Width + pixelShift;

                    coloredIndex = indexx;

                    // Fringe ramp step of 255 / JDS, so a five-column run steps by 51.
                    remainder = alpha / JDS;


                    for (int a = 0; a < JDS; a++)

                    {
                        pixels[indexx] = (byte)blue;
                        pixels[indexx + 1] = (byte)green;
                        pixels[indexx + 2] = (byte)red;
                        pixels[indexx + 3] = (byte)alpha;

                       

                        indexx = coloredIndex + (a << 2);

                        index = indexx + curr * 4 * (int)gridImage.Width;


                        // When this step goes the same way as the last one, the row on the step's
                        // side gets alpha rising along the run (0, 51, 102 …) and the opposite row
                        // the complement (255, 204 …), blending the run into the step. When the
                        // direction flips, the step-side row is painted solid instead.
                        if (previous == curr)
                        {
                            pixels[index] = (byte)blue;
                            pixels[index + 1] = (byte)green;
                            pixels[index + 2] = (byte)red;
                            byte smooth = (byte)(a * remainder);

                            if (pixels[index + 3] < smooth)
                            {
                                pixels[index + 3] = smooth;
                            }

                            index = indexx - curr * 4 * (int)gridImage.Width;

                            pixels[index] = (byte)blue;
                            pixels[index + 1] = (byte)green;
                            pixels[index + 2] = (byte)red;

                            smooth = (byte)(alpha - smooth);
                            if (pixels[index + 3] < smooth)
                            {
                                pixels[index + 3] = smooth;
                            }
                        }
                        else
                        {
                            pixels[index] = (byte)blue;
                            pixels[index + 1] = (byte)green;
                            pixels[index + 2] = (byte)red;
                            pixels[index + 3] = (byte)alpha;
                        }

                        indexx = coloredIndex + (a << 2);
  
                    }


                    // This step's direction is kept for the next flat run, and a new run starts at
                    // the current column.
                    previous = curr;

                    JDS = 1;


                    // Vertical stroke: starts at the previous column's pixel and walks row by row
                    // toward startIndex.
                    indexx = (signalIndex - 1 << 2) + (int)(signal[signalIndex - 1]) *  4 * (int)gridImage.Width + pixelShift;

                    coloredIndex = indexx;


                    // curr × counter is the row count of the step, so a ten-row step gives a ramp
                    // of 25 per row.
                    remainder = alpha / (curr * counter);

                    int divisionCounter = 0;
                    int multiplicationCounter = 0;
                    

                    // Multiplying both sides by curr flips the comparison for upward steps, so the
                    // loop walks down or up until the index reaches the current column's pixel.
                    while (indexx * curr < startIndex * curr)
                    {

                        // Each row of the stroke is painted solid; its right neighbour gets alpha
                        // rising with divisionCounter and its left neighbour the complement.
                        index = indexx;

                        pixels[index] = (byte)blue;
                        pixels[index + 1] = (byte)green;
                        pixels[index + 2] = (byte)red;
                        pixels[index + 3] = (byte)255;

                        byte smooth = (byte)(divisionCounter * remainder);

                        index = indexx + 4;

                        pixels[index] = (byte)blue;
                        pixels[index + 1] = (byte)green;
                        pixels[index + 2] = (byte)red;


                        if (pixels[index + 3] < smooth)
                        {
                            pixels[index + 3] = smooth;
                        }

                        // For signalIndex 1 the stroke lies in column 0, which has no left
                        // neighbour, so the left pixel is not recoloured.
                        if (signalIndex > 1)
                        {
                            index = indexx - 4;

                            pixels[index] = (byte)blue;
                            pixels[index + 1] = (byte)green;
                            pixels[index + 2] = (byte)red;
                        }

                        smooth = (byte)(alpha - smooth);

                        if (pixels[index + 3] < smooth)
                        {
                            pixels[index + 3] = smooth;
                        }

                        // multiplicationCounter advances one row per pass in the step's direction;
                        // divided by counter it stays 0 until it reaches the full step, when the
                        // column advances by one and the index equals startIndex, ending the loop.
                        indexx = coloredIndex + ((int)(multiplicationCounter / counter) << 2) + multiplicationCounter * 4 * (int)gridImage.Width;

                        divisionCounter++;
                        multiplicationCounter += curr;
                    }
                }
            }
        }

        

        /// <summary>
        /// Prints an image of the whole window: the window is rendered to a 96-dpi bitmap, drawn
        /// into a DrawingVisual sized to the page's imageable width and its imageable height times
        /// scale, and sent to the chosen printer. Any failure is shown in a message box titled with
        /// the window title.
        /// </summary>
        protected void print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.PrintDialog thePrintDlg = new System.Windows.Controls.PrintDialog();
                if (thePrintDlg.ShowDialog() == true)
                {
                    PrintCapabilities capabilities = thePrintDlg.PrintQueue.GetPrintCapabilities(thePrintDlg.PrintTicket);

                    double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth,
                                                 capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);

                         scale = 56.0/99.0;

                   
                    System.Windows.Size size = new System.Windows.Size(capabilities.PageImageableArea.ExtentWidth,
                                                             capabilities.PageImageableArea.ExtentHeight * scale);

                    RenderTargetBitmap rtb = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                  
                    rtb.Render(this);

                    DrawingVisual dv = new DrawingVisual();
                    DrawingContext ctx = dv.RenderOpen();

                    ctx.DrawImage(rtb, new Rect(size));
                    ctx.Close();

                    thePrintDlg.PrintVisual(dv, "Data Plot ");

                }
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message, this.Title);
            }
        }

        

        /// <summary>
        /// Opens the manual link with the shell's default handler; any exception is ignored.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Process.Start(new ProcessStartInfo("http://www.scope-maker.example/PDFs/Oscilloscope%20Manual.pdf") { UseShellExecute = true });
            }
            catch { }

        }



        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            
            Close();
            
            
        }

        /// <summary>
        /// Dragging the custom title bar with the left button held moves the window.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            maximizeTheWindow();
        }

        /// <summary>
        /// Fills the screen's work area and then recomputes the layout and redraws through
        /// resizeTheWindow.
        /// </summary>
        void maximizeTheWindow()
        {
            Top = 0;
            Left = 0;
          Width = SystemParameters.WorkArea.Width;
          Height = SystemParameters.WorkArea.Height;
          resizeTheWindow();

        }

        /// <summary>
        /// Recomputes every size that depends on the window and redraws. Shown marker pairs are
        /// re-placed at their default positions, and the history buffer is flagged for reallocation
        /// because the next frame may have another size. Any exception is swallowed, in which case
        /// previousWindowWidth and previousWindowHeight keep their old values and the next resize
        /// measures from them.
        /// </summary>
        void resizeTheWindow()
        {
            try
            {
                if (measureVoltCh1) { removeCh1Horizontal(); AddCh1Horizontal(); }
                if (measureVoltCh2) { removeCh2Horizontal(); AddCh2Horizontal(); }
                if (measureTime) { removeVerticalLines(); addVerticalLines(); }

                historyPixelesAreMade = false;

                // Minimum window size is 390 × 300.
                if (this.Width < 390) this.Width = 390;

                if (this.Height < 300) this.Height = 300;


                // Size changes since the last resize, applied as deltas to the panels below.
                double wm = this.Width - previousWindowWidth;



                double hm = this.Height - previousWindowHeight;

                // A shrink past zero is remembered in mainGridHeightShoratge and repaid on the
                // next growth: height 20 shrinking by 50 stores −30 and sets 0, and growing by 40
                // then gives 0 + 40 − 30 = 10.
                double newh = mainGrid.Height + hm + mainGridHeightShoratge;

                if (newh < 0)
                {
                    mainGridHeightShoratge = newh;
                    newh = 0;

                }
                else
                {
                    mainGridHeightShoratge = 0;
                }

                mainGrid.Height = newh;



                // Width has no carry-over: a negative result is clamped to 0.
                double neww = mainGrid.Width + wm;
                if (neww < 0) neww = 0;
                mainGrid.Width = neww;
                borderTitleBar.Width = borderTitleBar.Width + wm;
                stackPanelresizingTheWindow.Width = stackPanelresizingTheWindow.Width + wm;


                // labelTime's width uses the same carry-over through labelWidthShortage.
                double neww2 = labelTime.Width + wm + labelWidthShortage;

                if (neww2 < 0) { labelWidthShortage = neww2; neww2 = 0; }
                else { labelWidthShortage = 0; }

                labelTime.Width = neww2;

                scopeScreenHeight = (int)this.Height;
                scopeScreenWidth = (int)this.Width;

                // The plot area is the window less 150 pixels of height and 120 of width.
                scopeScreenHeight = scopeScreenHeight - 150;
                scopeScreenWidth = scopeScreenWidth - 120;

                scrollBarMemory.Width = scopeScreenWidth;

                // At least 1 pixel, rounded up to even; an even width lets the width / 2
                // decimation buckets fill every column and keeps width / 2 and height / 2 whole.
                if (scopeScreenHeight < 1) scopeScreenHeight = 1;
                if (scopeScreenWidth < 1) scopeScreenWidth = 1;
                if (scopeScreenHeight % 2 == 1) scopeScreenHeight += 1;
                if (scopeScreenWidth % 2 == 1) scopeScreenWidth += 1;


                // Redraw at the new size: all saved sets if several are overlaid, otherwise the
                // arrays already held.
                if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
                else
                {
                    plotTheDataSet(false, 0);
                }

                locateThePanelsAtTheProperPlace();

                // Stored last, so the next call's deltas are measured from this size.
                previousWindowWidth = this.Width;
                previousWindowHeight = this.Height;
            }
            catch { }
        }

        /// <summary>
        /// Places the plot 50 pixels from the left and top, the offset the mouse handlers subtract
        /// from window coordinates, then sets the logo panel's right margin to width − 1300 below a
        /// width of 1380 (negative below 1300) and to 60 from there up, and refreshes the labels.
        /// </summary>
        void locateThePanelsAtTheProperPlace()
        {
            plotterGrid.Margin = new Thickness(50, 50, 0, 0);

           if (this.Width < 1380)
              {
              stackPanelCompanyLogo.Margin = new Thickness(0, 0, this.Width - 1300, 0);
              }
           else
              {
              stackPanelCompanyLogo.Margin = new Thickness(0, 0, 60, 0);
              }

           getTheLabels();
           

        }

        /// <summary>
        /// Refreshes all axis labels. The time axis is recomputed each time; the vertical scaling
        /// is recomputed until history is on, then frozen through scalingIsDoneForHistory so the
        /// labels keep matching the fading older frames. Turning history off clears the freeze.
        /// </summary>
        void getTheLabels()
        {
            getTimeDiv();
            if (scalingIsDoneForHistory == false)
            {
                getScaling();
                if (history == true) { scalingIsDoneForHistory = true; }
            }
            fillCh1VoltLabels();
            fillCh2VoltLabels();
            fillTheTimeLabels();
        }

#region fillTheLabels       
        /// <summary>
        /// Writes the nine channel 1 voltage labels, top to bottom one division apart and scaled by
        /// the user factor, and hides some of them when divisions get short. With channel 1 off,
        /// all of them and the unit are blanked.
        /// </summary>
        void fillCh1VoltLabels()
        {
            if (ch1 == true)
            {
                // Each division is height / 8 pixels; label 0 and the unit label share the half
                // division above the first line.
                double neww = scopeScreenHeight;
                if (neww < 0) neww = 0;
                double defaultLabelHeight = neww / 8;
                stackPanelCh1VoltDivLabels.Height = neww + 50;

                ch1DivUnit = textBoxCh1Unit.Text;
                labelUnitCh1.Content = ch1DivUnit;

                // The factor text box is read on every refresh; an invalid entry shows a message
                // and keeps the last valid factor.
                getCh1ScalingFactor();

                // Example: range 2 and top 3.2 give 0.3 per division, so the labels read 3.200,
                // 2.900 … 0.800; a factor of 10 turns them into 32.000, 29.000 … 8.000.
                double ddd = ch1ScalingFactor * ch1VerticalScalePerDiv;

                double ccc = ch1VoltageAtTheTop * ch1ScalingFactor;

                labelv0Ch1.Content = String.Format("{0:0.000}", ccc);
                labelv1Ch1.Content = String.Format("{0:0.000}", ccc - ddd);
                labelv2Ch1.Content = String.Format("{0:0.000}", ccc - 2 * ddd);
                labelv3Ch1.Content = String.Format("{0:0.000}", ccc - 3 * ddd);
                labelv4Ch1.Content = String.Format("{0:0.000}", ccc - 4 * ddd);
                labelv5Ch1.Content = String.Format("{0:0.000}", ccc - 5 * ddd);
                labelv6Ch1.Content = String.Format("{0:0.000}", ccc - 6 * ddd);
                labelv7Ch1.Content = String.Format("{0:0.000}", ccc - 7 * ddd);
                labelv8Ch1.Content = String.Format("{0:0.000}", ccc - 8 * ddd);


                labelv0Ch1.Height = defaultLabelHeight / 2;
                labelUnitCh1.Height = defaultLabelHeight / 2;
                labelv1Ch1.Height = defaultLabelHeight;
                labelv2Ch1.Height = defaultLabelHeight;
                labelv3Ch1.Height = defaultLabelHeight;
                labelv4Ch1.Height = defaultLabelHeight;
                labelv5Ch1.Height = defaultLabelHeight;
                labelv6Ch1.Height = defaultLabelHeight;
                labelv7Ch1.Height = defaultLabelHeight;

                // Under 14 pixels per division only labels 0 and 4 show, each four divisions tall;
                // under 28 the unit label returns beside label 0; under 55 every second label
                // shows, each two divisions tall. With a height of 400 a division is 50 pixels, so
                // labels 0, 2, 4 and 6 are shown.
                if (defaultLabelHeight < 14)
                {
                    defaultLabelHeight = 4 * defaultLabelHeight;
                    labelv0Ch1.Height = defaultLabelHeight;
                    labelUnitCh1.Height = 0;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = defaultLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }
                else if (defaultLabelHeight < 28)
                {
                    defaultLabelHeight = 4 * defaultLabelHeight;
                    labelv0Ch1.Height = defaultLabelHeight / 2;
                    labelUnitCh1.Height = defaultLabelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = 0;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = defaultLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = 0;
                    labelv7Ch1.Height = 0;
                }

                else if (defaultLabelHeight < 55)
                {

                    defaultLabelHeight = 2 * defaultLabelHeight;
                    labelv0Ch1.Height = defaultLabelHeight / 2;
                    labelUnitCh1.Height = defaultLabelHeight / 2;
                    labelv1Ch1.Height = 0;
                    labelv2Ch1.Height = defaultLabelHeight;
                    labelv3Ch1.Height = 0;
                    labelv4Ch1.Height = defaultLabelHeight;
                    labelv5Ch1.Height = 0;
                    labelv6Ch1.Height = defaultLabelHeight;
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
        /// Channel 2 counterpart of fillCh1VoltLabels, with its own text boxes, range and top
        /// voltage.
        /// </summary>
        void fillCh2VoltLabels()
        {
            if (ch2 == true)
            {
                double neww = scopeScreenHeight;
                if (neww < 0) neww = 0;
                double defaultLabelHeight = neww / 8;
                stackPanelCh2VoltDivLabels.Height = neww + 50;

                ch2DivUnit = textBoxCh2Unit.Text;
                labelUnitCh2.Content = ch2DivUnit;

                getCh2ScalingFactor();

                double ddd = ch2ScalingFactor * ch2VerticalScalePerDiv;
                double ccc = ch2VoltageAtTheTop * ch2ScalingFactor;


                labelv0Ch2.Content = String.Format("{0:0.000}", ccc);
                labelv1Ch2.Content = String.Format("{0:0.000}", ccc - ddd);
                labelv2Ch2.Content = String.Format("{0:0.000}", ccc - 2 * ddd);
                labelv3Ch2.Content = String.Format("{0:0.000}", ccc - 3 * ddd);
                labelv4Ch2.Content = String.Format("{0:0.000}", ccc - 4 * ddd);
                labelv5Ch2.Content = String.Format("{0:0.000}", ccc - 5 * ddd);
                labelv6Ch2.Content = String.Format("{0:0.000}", ccc - 6 * ddd);
                labelv7Ch2.Content = String.Format("{0:0.000}", ccc - 7 * ddd);
                labelv8Ch2.Content = String.Format("{0:0.000}", ccc - 8 * ddd);




                labelv0Ch2.Height = defaultLabelHeight / 2;
                labelUnitCh2.Height = defaultLabelHeight / 2;
                labelv1Ch2.Height = defaultLabelHeight;
                labelv2Ch2.Height = defaultLabelHeight;
                labelv3Ch2.Height = defaultLabelHeight;
                labelv4Ch2.Height = defaultLabelHeight;
                labelv5Ch2.Height = defaultLabelHeight;
                labelv6Ch2.Height = defaultLabelHeight;
                labelv7Ch2.Height = defaultLabelHeight;

                if (defaultLabelHeight < 14)
                {
                    defaultLabelHeight = 4 * defaultLabelHeight;
                    labelv0Ch2.Height = defaultLabelHeight;
                    labelUnitCh2.Height = 0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = defaultLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }
                else if (defaultLabelHeight < 28)
                {
                    defaultLabelHeight = 4 * defaultLabelHeight;
                    labelv0Ch2.Height = defaultLabelHeight / 2;
                    labelUnitCh2.Height = defaultLabelHeight / 2;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = 0;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = defaultLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = 0;
                    labelv7Ch2.Height = 0;
                }

                else if (defaultLabelHeight < 55)
                {

                    defaultLabelHeight = 2 * defaultLabelHeight;
                    labelv0Ch2.Height = defaultLabelHeight / 2.0;
                    labelUnitCh2.Height = defaultLabelHeight / 2.0;
                    labelv1Ch2.Height = 0;
                    labelv2Ch2.Height = defaultLabelHeight;
                    labelv3Ch2.Height = 0;
                    labelv4Ch2.Height = defaultLabelHeight;
                    labelv5Ch2.Height = 0;
                    labelv6Ch2.Height = defaultLabelHeight;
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
        /// Writes the eleven time labels, one per vertical division starting at initialPlotTime
        /// with the unit on the first, and hides some of them as divisions narrow; all are blank
        /// when neither channel is shown.
        /// </summary>
        void fillTheTimeLabels()
        {
            if ((ch1 == true) || (ch2 == true))
            {
                double neww = scopeScreenWidth;
                if (neww < 0) neww = 0;
                // Each label is one division wide, width / 10 pixels.
                double defaultLabelHeight = neww / 10;
                stackPanelTimeDivlabels.Width = neww + 50;

               

                labelt0.Width = defaultLabelHeight;
                labelt1.Width = defaultLabelHeight;
                labelt2.Width = defaultLabelHeight;
                labelt3.Width = defaultLabelHeight;
                labelt4.Width = defaultLabelHeight;
                labelt5.Width = defaultLabelHeight;
                labelt6.Width = defaultLabelHeight;
                labelt7.Width = defaultLabelHeight;
                labelt8.Width = defaultLabelHeight;
                labelt9.Width = defaultLabelHeight;

                

                // Below 10 pixels per division only label 0 shows, ten divisions wide; below 20
                // labels 0 and 5, five wide; below 40 every second label, two wide. A width of 300
                // gives 30 pixels, so labels 0, 2, 4, 6 and 8 show.
                if (defaultLabelHeight < 10)
                {
                    defaultLabelHeight = 10 * defaultLabelHeight;
                    labelt0.Width = defaultLabelHeight;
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
                else if (defaultLabelHeight < 20)
                {
                    defaultLabelHeight = 5 * defaultLabelHeight;
                    labelt0.Width = defaultLabelHeight;
                    labelt1.Width = 0;
                    labelt2.Width = 0;
                    labelt3.Width = 0;
                    labelt4.Width = 0;
                    labelt5.Width = defaultLabelHeight;
                    labelt6.Width = 0;
                    labelt7.Width = 0;
                    labelt8.Width = 0;
                    labelt9.Width = 0;
                }
                else if (defaultLabelHeight < 40)
                {

                    defaultLabelHeight = 2 * defaultLabelHeight;
                    labelt0.Width = defaultLabelHeight;
                    labelt1.Width = 0;
                    labelt2.Width = defaultLabelHeight;
                    labelt3.Width = 0;
                    labelt4.Width = defaultLabelHeight;
                    labelt5.Width = 0;
                    labelt6.Width = defaultLabelHeight;
                    labelt7.Width = 0;
                    labelt8.Width = defaultLabelHeight;
                    labelt9.Width = 0;
                }


                // The values are already in timeLabelUnit, which getTimeDiv chose: 5.12 mS per
                // division starting from 0 reads 0.0 mS, 5.1, 10.2 and so on.
                labelt0.Content = String.Format("{0:0.0}", initialPlotTime) + " " + timeLabelUnit;
                labelt1.Content = String.Format("{0:0.0}", timeDiv + initialPlotTime);
                labelt2.Content = String.Format("{0:0.0}", 2 * timeDiv + initialPlotTime);
                labelt3.Content = String.Format("{0:0.0}", 3 * timeDiv + initialPlotTime);
                labelt4.Content = String.Format("{0:0.0}", 4 * timeDiv + initialPlotTime);
                labelt5.Content = String.Format("{0:0.0}", 5 * timeDiv + initialPlotTime);
                labelt6.Content = String.Format("{0:0.0}", 6 * timeDiv + initialPlotTime);
                labelt7.Content = String.Format("{0:0.0}", 7 * timeDiv + initialPlotTime);
                labelt8.Content = String.Format("{0:0.0}", 8 * timeDiv + initialPlotTime);
                labelt9.Content = String.Format("{0:0.0}", 9 * timeDiv + initialPlotTime);
                labelt10.Content = String.Format("{0:0.0}", 10 * timeDiv + initialPlotTime);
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
#endregion

        private void window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            resizeTheWindow();
        }

        private void window_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();
        }

        /// <summary>
        /// Resets the display, clears the recorder's plotterWindowIsAdded flag and requests a
        /// garbage collection.
        /// </summary>
        void getClosingSetUP()
        {
            reset();

            dataRecorder.plotterWindowIsAdded = false;
            
            GC.Collect();
        }

        ~dataRecorderSaveDataPlotter() 
        { 
           
            GC.Collect(); 

        }

        /// <summary>
        /// Derives the volts per division from the range: 8 divisions span 1.2 × range, the same
        /// span the row mapping uses, so gridlines and labels agree. Above 1000 V per division the
        /// step and the top voltage are shown in kilovolts; a range of 10000 gives 1500 V per
        /// division, shown as 1.5 KV.
        /// </summary>
        void getScaling()
        {


            ch1DivUnit = "V";
            ch1VoltageAtTheTop = ch1TopVoltage;

            ch1VerticalScalePerDiv = 1.2 * ch1RangeInVolts / 8;

            if (ch1VerticalScalePerDiv > 1000)
            {
                ch1VerticalScalePerDiv = ch1VerticalScalePerDiv / 1000;
                ch1DivUnit = "KV";
                ch1VoltageAtTheTop = ch1VoltageAtTheTop / 1000;
            }

            ch2DivUnit = "V";
            ch2VoltageAtTheTop = ch2TopVoltage;
        ch2VerticalScalePerDiv = 1.2 * ch2RangeInVolts / 8;

            if (ch2VerticalScalePerDiv > 1000)
            {
                ch2VerticalScalePerDiv = ch2VerticalScalePerDiv / 1000;
                ch2DivUnit = "KV";
                ch2VoltageAtTheTop = ch2VoltageAtTheTop / 1000;
            }
        }
        /// <summary>
        /// Derives the time axis. conversionTime is seconds per sample; startingTime, the left-edge
        /// time in microseconds, adds the record's first time, the scroll position in scroll mode
        /// and the zoom offset. The plot spans modifiedLength samples when fitting to width, or
        /// width samples when scrolling, split into 10 divisions.
        /// </summary>
        void getTimeDiv()
        {
            double firstTime = 0;

            conversionTime = 1 / (dataRate);

            if (decimate == false)
            {
                // In scroll mode the first visible sample is memoryOffset × modifiedLength,
                // converted here to microseconds.
                double memory = memoryOffset * modifiedLength;
                firstTime = memory * conversionTime * 1000000;
            }
            startingTime = firstdataTime + firstTime + zoomTimeOffset;
            
            initialPlotTime = startingTime / 1000000;

            totalPlottime = modifiedLength * conversionTime;

            if (decimate == false) totalPlottime = gridImage.Width * conversionTime;

            timeDiv = totalPlottime / 10;

            // The unit is picked so the per-division value is above 1 in it, and the start time is
            // scaled the same way. At 10000 samples per second and 512 samples the span is 0.0512
            // s, so a timeDiv of 0.00512 s becomes 5.12 mS.
            if (timeDiv > Math.Pow(10, 0))
            {
                timeLabelUnit = "S";
            }
            else if (timeDiv > Math.Pow(10, -3))
            {
                timeLabelUnit = "mS";
                initialPlotTime = 1000 * initialPlotTime;
                timeDiv = 1000 * timeDiv;
            }
            else if (timeDiv > Math.Pow(10, -6))
            {
                timeLabelUnit = "uS";
                initialPlotTime = 1000000 * initialPlotTime;
                timeDiv = 1000000 * timeDiv;
            }
            else if (timeDiv > Math.Pow(10, -9))
            {
                timeLabelUnit = "nS";
                initialPlotTime = 1000000000 * initialPlotTime;
                timeDiv = 1000000000 * timeDiv;
            }
            else
            {
                timeLabelUnit = "pS";
                initialPlotTime = 1000000000000 * initialPlotTime;
                timeDiv = 1000000000000 * timeDiv;
            }
        }

#region buttonClicks

        /// <summary>
        /// Lets the user pick a saved image and opens it with the shell's default viewer; errors
        /// are shown in a message box.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                Microsoft.Win32.OpenFileDialog openGraph = new Microsoft.Win32.OpenFileDialog();

                openGraph.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";

                openGraph.FileName = "DataPlot";
                openGraph.DefaultExt = ".bmp";
                openGraph.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                Nullable<bool> result = openGraph.ShowDialog();

                if (result == true)
                {
                   string fileName = openGraph.FileName;
                   Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
                }
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message, this.Title);
            }
        }

        /// <summary>
        /// Saves an image of the whole window, rendered at its actual size at 96 dpi and encoded by
        /// the chosen extension. Any other extension returns without writing, and an existing file
        /// of that name is replaced.
        /// </summary>
        private void save_Click(object sender, RoutedEventArgs e)
        {
            try
            {

            	SaveFileDialog saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();

                saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";

                saveFileDialog1.FileName = "dataPlot";
                saveFileDialog1.DefaultExt = ".bmp";
                saveFileDialog1.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                Nullable<bool> result = saveFileDialog1.ShowDialog();

                if (result == true)
                {
                
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;
                    
                    RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);

                	rtb.Render(this);

                	string filename = saveFileDialog1.FileName;

                	string Extension = System.IO.Path.GetExtension(saveFileDialog1.FileName).ToLower();

                	BitmapEncoder encoder;

                	if (Extension == ".bmp")
                		encoder = new BmpBitmapEncoder();
                	else if (Extension == ".gif")
                		encoder = new GifBitmapEncoder();
                	else if (Extension == ".png")
                		encoder = new PngBitmapEncoder();
					else if (Extension == ".jpg")
                		encoder = new JpegBitmapEncoder();		
                	else
                		return;

                encoder.Frames.Add(BitmapFrame.Create(rtb));

                using (System.IO.Stream stream = System.IO.File.Create(filename))
                	{
                		encoder.Save(stream);
                	}

                
                }

            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.Message, this.Title);
            }
        }

        private void loadData_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {

                Microsoft.Win32.OpenFileDialog openGraph = new Microsoft.Win32.OpenFileDialog();

                openGraph.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                openGraph.Filter = " .txt|*.txt|.m|*.m";
                openGraph.DefaultExt = ".txt";
               
                Nullable<bool> result = openGraph.ShowDialog();

                if (result == true)
                {
                    labelFileName.Content = openGraph.SafeFileName;

                    bool fourDecimalPlaces = false;
                    bool withTime = false;
                    ch1 = false;
                    ch2 = false;

                    firstdataTime = 0;

                    // Defaults in place before parsing; any exception while reading is caught
                    // below and reported as a wrong data set.
                    dataRate = 1;
                    dataLength = 1;

                    string fileName = openGraph.FileName;
                    using (StreamReader textFile = new StreamReader(fileName))
                    {

                    textFile.ReadLine();
                    string line2 = textFile.ReadLine().Replace("%Sampling Rate =", "");
                    line2 = line2.Replace("Hz", "");
                    dataRate = Convert.ToDouble(line2);
                    
                    string line3 = textFile.ReadLine().Replace("%Number of Samples =", "");
                    dataLength = Convert.ToInt32(line3);

                    string line4 = textFile.ReadLine();

                    if (line4.Contains('1')) { ch1 = true; }
                    if (line4.Contains('2')) { ch2 = true; }

                    string line5 = textFile.ReadLine();

                    if (line5.Contains(','))
                    {
                        withTime = true;
                    }

                    string line6 = textFile.ReadLine();
                   
                    if (line6.Contains('['))
                    {
                        fourDecimalPlaces = true;
                    }

                    if (fourDecimalPlaces == true)
                    {
                        
                        line6 = textFile.ReadLine();
                    }

                    // The comma count of the first data row; a row such as time,ch1,ch2 has 2.
                    int numberOfColumns = line6.Count(x => x == ',');
                    char[] stringSeparators = new char[] { ',' };


                    

                    if (ch1 == true && ch2 == true)
                    {
                        ch1Signal = new double[dataLength];
                        ch2Signal = new double[dataLength];

                           
                           // Interleaved layout: each row holds both channels.
                           if (withTime)
                            {

                                
                                    // Three commas: column 0 is skipped, column 1 holds the time
                                    // of the first row, then channel 1 and channel 2.
                                    if (numberOfColumns == 3)
                                    {
                                        string[] lineSplit1 = line6.Split(stringSeparators);
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit2 = line6.Split(stringSeparators);
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit3 = line6.Split(stringSeparators);
                                        firstdataTime = Convert.ToDouble(lineSplit1[1]);
                                        ch1Signal[0] = Convert.ToDouble(lineSplit2[2]);
                                        ch2Signal[0] = Convert.ToDouble(lineSplit3[3]);

                                        for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                        {
                                            string line10 = textFile.ReadLine();

                                            stringSeparators = new char[] { ',' };
                                            string[] line12 = line10.Split(stringSeparators);

                                            stringSeparators = new char[] { ',' };
                                            string[] line13 = line10.Split(stringSeparators);

                                            ch1Signal[dataIndex] = Convert.ToDouble(line12[2]);
                                            ch2Signal[dataIndex] = Convert.ToDouble(line13[3]);
                                        }
                                    }

                                    // Two commas: time, channel 1, channel 2; the time is read
                                    // only when its text has more than one character.
                                    if (numberOfColumns == 2)
                                    {
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit1 = line6.Split(stringSeparators);
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit2 = line6.Split(stringSeparators);
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit3 = line6.Split(stringSeparators);
                                        if (lineSplit1[0].Length > 1)
                                        {
                                            firstdataTime = Convert.ToDouble(lineSplit1[0]);
                                        }
                                        ch1Signal[0] = Convert.ToDouble(lineSplit2[1]);
                                        ch2Signal[0] = Convert.ToDouble(lineSplit3[2]);

                                        for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                        {
                                            string line10 = textFile.ReadLine();

                                            stringSeparators = new char[] { ',' };
                                            string[] line12 = line10.Split(stringSeparators);

                                            stringSeparators = new char[] { ',' };
                                            string[] line13 = line10.Split(stringSeparators);

                                            ch1Signal[dataIndex] = Convert.ToDouble(line12[1]);
                                            ch2Signal[dataIndex] = Convert.ToDouble(line13[2]);
                                        }
                                    }

                                    // One comma: channel 1 and channel 2 with no time.
                                    if (numberOfColumns == 1)
                                    {
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit2 = line6.Split(stringSeparators);
                                        stringSeparators = new char[] { ',' };
                                        string[] lineSplit3 = line6.Split(stringSeparators);
                                        ch1Signal[0] = Convert.ToDouble(lineSplit2[0]);
                                        ch2Signal[0] = Convert.ToDouble(lineSplit3[1]);

                                        for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                        {
                                            string line10 = textFile.ReadLine();

                                            stringSeparators = new char[] { ',' };
                                            string[] line12 = line10.Split(stringSeparators);

                                            stringSeparators = new char[] { ',' };
                                            string[] line13 = line10.Split(stringSeparators);

                                            ch1Signal[dataIndex] = Convert.ToDouble(line12[0]);
                                            ch2Signal[dataIndex] = Convert.ToDouble(line13[1]);
                                        }
                                    }
                            }
                            else
                            {
                                // Block layout: dataLength rows of channel 1, one line that is
                                // skipped, then dataLength rows of channel 2. With two commas,
                                // column 1 of the first row is the time and column 2 the value.
                                if (numberOfColumns == 2)
                                {
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit2 = line6.Split(stringSeparators);
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit3 = line6.Split(stringSeparators);
                                    firstdataTime = Convert.ToDouble(lineSplit2[1]);
                                    ch1Signal[0] = Convert.ToDouble(lineSplit3[2]);

                                    for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                    {
                                        string line10 = textFile.ReadLine();

                                        stringSeparators = new char[] { ',' };
                                        string[] line12 = line10.Split(stringSeparators);

                                        ch1Signal[dataIndex] = Convert.ToDouble(line12[2]);
                                    }

                                    textFile.ReadLine();
                                    for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                                    {
                                        string line10 = textFile.ReadLine();

                                        stringSeparators = new char[] { ',' };
                                        string[] line13 = line10.Split(stringSeparators);

                                        ch2Signal[dataIndex] = Convert.ToDouble(line13[2]);
                                    }

                                }
                                
                                
                                // One comma: an optional time in column 0 and the value in column
                                // 1, in the same two blocks.
                                if (numberOfColumns == 1)
                                {
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit1 = line6.Split(stringSeparators);
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit2 = line6.Split(stringSeparators);
                                    if (lineSplit1[0].Length > 1)
                                    {
                                        firstdataTime = Convert.ToDouble(lineSplit1[0]);
                                    }
                                    ch1Signal[0] = Convert.ToDouble(lineSplit2[1]);

                                    for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                    {
                                        string line10 = textFile.ReadLine();

                                        stringSeparators = new char[] { ',' };
                                        string[] line12 = line10.Split(stringSeparators);

                                        ch1Signal[dataIndex] = Convert.ToDouble(line12[1]);
                                    }

                                    // The single line between the two channel blocks is skipped.
                                    textFile.ReadLine();
                                    for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                                    {
                                        string line10 = textFile.ReadLine();

                                        stringSeparators = new char[] { ',' };
                                        string[] line13 = line10.Split(stringSeparators);

                                        ch2Signal[dataIndex] = Convert.ToDouble(line13[1]);
                                    }
                                    
                                }
                                
                                
                                // No comma: one value per line, in the same two blocks.
                                if (numberOfColumns == 0)
                                {
                                    string line1 = line6;
                                    ch1Signal[0] = Convert.ToDouble(line1);

                                    for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                    {
                                        
                                        string line10 = textFile.ReadLine();
                                        line1 = line10;
                                        ch1Signal[dataIndex] = Convert.ToDouble(line1);
                                    }

                                    textFile.ReadLine();

                                    for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                                    {
                                        
                                        string line10 = textFile.ReadLine();
                                        string line11 = line10;
                                        ch2Signal[dataIndex] = Convert.ToDouble(line11);
                                    }
                                }
                            }

                    }
                    else if (ch1 == true)
                    {
                            // Channel 1 only, with the same column layouts as the blocks above.
                            ch1Signal = new double[dataLength];
                            
                            if (numberOfColumns == 2)
                            {
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit2 = line6.Split(stringSeparators);
                                    stringSeparators = new char[] { ',' };
                                    string[] lineSplit3 = line6.Split(stringSeparators);
                                    firstdataTime = Convert.ToDouble(lineSplit2[1]);
                                    ch1Signal[0] = Convert.ToDouble(lineSplit3[2]);

                                    for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                    {
                                        string line10 = textFile.ReadLine();

                                        stringSeparators = new char[] { ',' };
                                        string[] line12 = line10.Split(stringSeparators);

                                        ch1Signal[dataIndex] = Convert.ToDouble(line12[2]);
                                    }

                            }
                            
                            if (numberOfColumns == 1)
                            {
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit1 = line6.Split(stringSeparators);
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit2 = line6.Split(stringSeparators);
                                if (lineSplit1[0].Length > 1)
                                {
                                    firstdataTime = Convert.ToDouble(lineSplit1[0]);
                                }
                                ch1Signal[0] = Convert.ToDouble(lineSplit2[1]);

                                for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                {
                                    string line10 = textFile.ReadLine();

                                    stringSeparators = new char[] { ',' };
                                    string[] line12 = line10.Split(stringSeparators);

                                    ch1Signal[dataIndex] = Convert.ToDouble(line12[1]);
                                }

                                

                            }
                            
                            if (numberOfColumns == 0)
                            {
                                string line1 = line6;
                                ch1Signal[0] = Convert.ToDouble(line1);

                                for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                {
                                    string line10 = textFile.ReadLine();
                                    line1 = line10;
                                    ch1Signal[dataIndex] = Convert.ToDouble(line1);
                                }
                            }
                    }

                    else
                    {
                        ch2Signal = new double[dataLength];

                        if (numberOfColumns == 2)
                            {
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit2 = line6.Split(stringSeparators);
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit3 = line6.Split(stringSeparators);
                                firstdataTime = Convert.ToDouble(lineSplit2[1]);
                                ch2Signal[0] = Convert.ToDouble(lineSplit3[2]);

                                for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                {
                                    string line10 = textFile.ReadLine();

                                    stringSeparators = new char[] { ',' };
                                    string[] line12 = line10.Split(stringSeparators);

                                    ch2Signal[dataIndex] = Convert.ToDouble(line12[2]);
                                }

                            }
                            
                            if (numberOfColumns == 1)
                            {
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit1 = line6.Split(stringSeparators);
                                stringSeparators = new char[] { ',' };
                                string[] lineSplit2 = line6.Split(stringSeparators);
                                if (lineSplit1[0].Length > 1)
                                {
                                    firstdataTime = Convert.ToDouble(lineSplit1[0]);
                                }
                                ch2Signal[0] = Convert.ToDouble(lineSplit2[1]);

                                for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                {
                                    string line10 = textFile.ReadLine();

                                    stringSeparators = new char[] { ',' };
                                    string[] line12 = line10.Split(stringSeparators);

                                    ch2Signal[dataIndex] = Convert.ToDouble(line12[1]);
                                }

                                

                            }
                            
                            if (numberOfColumns == 0)
                            {
                                string line1 = line6;
                                ch2Signal[0] = Convert.ToDouble(line1);

                                for (int dataIndex = 1; dataIndex < dataLength; dataIndex++)
                                {
                                    string line10 = textFile.ReadLine();
                                    line1 = line10;
                                    ch2Signal[dataIndex] = Convert.ToDouble(line1);
                                }
                            }
                    }
                     
                    }
                     
                }

                       
                // This runs even when the dialog was cancelled, recomputing from the arrays
                // already held. The range is max − min, replaced by 1 for a flat record so the row
                // mapping does not divide by zero, and top is max plus a tenth of the range:
                // samples from 1 to 3 V give range 2 and top 3.2.
                if (ch1 == true)
                {
                    double theMax = -1000000;
                    double theMin = 1000000;
                    int datIndex;
                    
                    for (datIndex = 0; datIndex < ch1Signal.Length; datIndex++)
                    {
                        if (ch1Signal[datIndex] > theMax)
                        {
                            theMax = ch1Signal[datIndex];
                        }
                        
                        if (ch1Signal[datIndex] < theMin)
                        {
                            theMin = ch1Signal[datIndex];
                        }
                    }

                    ch1RangeInVolts = Math.Abs(theMax - theMin);
                    if (ch1RangeInVolts == 0) ch1RangeInVolts = 1;
                    ch1TopVoltage = theMax + ch1RangeInVolts / 10;
                }
                

                if (ch2 == true)
                {
                   
                    double theMax2 = -1000000;
                    double theMin2 = 1000000;
                    int datIndex2;

                    for (datIndex2 = 0; datIndex2 < ch2Signal.Length; datIndex2++)
                    {
                        if (ch2Signal[datIndex2] > theMax2)
                        {
                            theMax2 = ch2Signal[datIndex2];
                        }

                        if (ch2Signal[datIndex2] < theMin2)
                        {
                            theMin2 = ch2Signal[datIndex2];
                        }
                    }
                   
                   ch2RangeInVolts = Math.Abs(theMax2 - theMin2);
                   if (ch2RangeInVolts == 0) ch2RangeInVolts = 1;
                   ch2TopVoltage = theMax2 + ch2RangeInVolts / 10;
                }
               
               // A new record starts unzoomed, with every sample shown.
               zoomTimeOffset = 0;
               zoomPoint1 = 0;
               zoomPoint2 = dataLength;

               resetPlottingColorLabels();
                plotTheDataSet(false, 0);

                // Marker lines are taken down and re-added at their default positions for the
                // channels still present; a voltage marker for a channel now absent is switched
                // off.
                removeCh1Horizontal();
                removeCh2Horizontal();
                removeVerticalLines();

                if (ch1 == false) { measureVoltCh1 = false; ch1Marker.Header = "CH1"; }
                if (ch2 == false) { measureVoltCh2 = false; ch2Marker.Header = "CH2"; }

                if (measureVoltCh1 == true) { AddCh1Horizontal(); }
                if (measureVoltCh2 == true) { AddCh2Horizontal(); }

                if (measureTime == true) { addVerticalLines(); }
            }

            
            catch (Exception)
            {
                
                System.Windows.MessageBox.Show("Please load the right data set.", this.Title);
            }
        }

        /// <summary>
        /// Redraws from the recorder's saved data.
        /// </summary>
        void loadFile_Click(object sender, RoutedEventArgs e)
        {

            plotTheDataSet();
           
        }

        /// <summary>
        /// Prepares a redraw of the recorder's saved sets: takes the channel choice from the scope,
        /// derives the per-channel length from the saved row length, resets the zoom and clears the
        /// swatches, then getDataSets converts and draws every set.
        /// </summary>
        void plotTheDataSet()
        {
            int signalAmplitudeLength = dataRecorder.internallySavedData.GetLength(1);
            // The recorder keeps every decimationFactor-th sample (as its files' rate says).
            dataRate = SignalGenerator.samplingRate / dataRecorder.decimationFactor;
            zoomTimeOffset = 0;
            zoomPoint1 = 0;
           
            ch1 = Oscilloscope.ch1On;
            ch2 = Oscilloscope.ch2On;

            // With both channels each saved row holds channel 1 in its first half and channel 2 in
            // its second, so a row of 1024 values gives 512 samples per channel.
            if (ch1 == true && ch2 == true)
            {dataLength = signalAmplitudeLength / 2;}
            else{dataLength = signalAmplitudeLength;}

            zoomPoint2 = dataLength;

            resetPlottingColorLabels();
            
            getDataSets();
                          
        }

        /// <summary>
        /// Draws all saved sets over one another. The minimum and maximum raw values are found
        /// first across all sets per channel, so every set shares one vertical scale. Each set is
        /// then converted to volts and drawn with plotTheDataSet(true, index): index 0 clears the
        /// buffer and each later set is drawn on top in its own shade. Any exception is swallowed.
        /// </summary>
        void getDataSets()
        {
            
           try
            {
                
               double theMax = -1000000;
               double theMin = 1000000;
               double theMax2 = -1000000;
               double theMin2 = 1000000;
               
                if (ch1 == true && ch2 == true)
                {
                    // Channel 1 extremes over the first half of each saved row, channel 2 extremes
                    // over the second half.
                    for (int dataSetIndex = 0; dataSetIndex < dataRecorder.numberOfDataSetThatIsBeingSaved; dataSetIndex++)
                    {
                        for (int dataPointIndex = 0; dataPointIndex < dataLength; dataPointIndex++)
                        {
                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] > theMax)
                            {
                                theMax = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }

                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] < theMin)
                            {
                                theMin = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }
                        }
                    }

                    for (int dataSetIndex1 = 0; dataSetIndex1 < dataRecorder.numberOfDataSetThatIsBeingSaved; dataSetIndex1++)
                    {
                        for (int dataPointIndex1 = dataLength; dataPointIndex1 < 2 * dataLength; dataPointIndex1++)
                        {
                            if (dataRecorder.internallySavedData[dataSetIndex1, dataPointIndex1] > theMax2)
                            {
                                theMax2 = dataRecorder.internallySavedData[dataSetIndex1, dataPointIndex1];
                            }

                            if (dataRecorder.internallySavedData[dataSetIndex1, dataPointIndex1] < theMin2)
                            {
                                theMin2 = dataRecorder.internallySavedData[dataSetIndex1, dataPointIndex1];
                            }
                        }
                    }
                    

                }
                else if (ch1 == true)
                {
                    for (int dataSetIndex = 0; dataSetIndex < dataRecorder.numberOfDataSetThatIsBeingSaved; dataSetIndex++)
                    {
                        for (int dataPointIndex = 0; dataPointIndex < dataLength; dataPointIndex++)
                        {
                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] > theMax)
                            {
                                theMax = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }

                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] < theMin)
                            {
                                theMin = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }
                        }
                    }
                }
                else if (ch2 == true)
                {
                    // With only channel 2 on, its samples occupy the start of each row.
                    for (int dataSetIndex = 0; dataSetIndex < dataRecorder.numberOfDataSetThatIsBeingSaved; dataSetIndex++)
                    {
                        for (int dataPointIndex = 0; dataPointIndex < dataLength; dataPointIndex++)
                        {
                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] > theMax2)
                            {
                                theMax2 = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }

                            if (dataRecorder.internallySavedData[dataSetIndex, dataPointIndex] < theMin2)
                            {
                                theMin2 = dataRecorder.internallySavedData[dataSetIndex, dataPointIndex];
                            }
                        }
                    }
                    

                }



               // Raw values count in steps of range / 255: volts = range / 255 × (raw − bias) − DC
               // offset. The conversion is linear with a positive slope for a positive range, so
               // converting the raw extremes gives the extremes in volts; with range 10 V, bias
               // 128 and no offset, raw 255 becomes about 4.98 V.
               double theBinaryConst1 = Oscilloscope.ch1RangeInVolts / 255.0;
               double theBinaryConst2 = Oscilloscope.ch2RangeInVolts / 255.0;

               
               theMax = theBinaryConst1 * (theMax - SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
               theMin = theBinaryConst1 * (theMin - SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
               ch1RangeInVolts = Math.Abs(theMax - theMin);
               // A flat record gets range 1 so the row mapping does not divide by zero; top is max
               // plus a tenth of the range.
               if (ch1RangeInVolts == 0) ch1RangeInVolts = 1;
               ch1TopVoltage = theMax + ch1RangeInVolts / 10;

               theMax2 = theBinaryConst2 * (theMax2 - SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
               theMin2 = theBinaryConst2 * (theMin2 - SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
               ch2RangeInVolts = Math.Abs(theMax2 - theMin2);
               if (ch2RangeInVolts == 0) ch2RangeInVolts = 1;
               ch2TopVoltage = theMax2 + ch2RangeInVolts / 10;
                
                // The arrays are reallocated per set, so after the loop they hold the last set.
                for (int internallySavedDataIndex = 0; internallySavedDataIndex < dataRecorder.numberOfDataSetThatIsBeingSaved; internallySavedDataIndex++)
                {
                    

                    if (ch1 == true && ch2 == true)
                    {
                        ch1Signal = new double[dataLength];
                        ch2Signal = new double[dataLength];

                       

                        for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                        {

                            // Each value is copied from the saved row and converted in place.
                            ch1Signal[dataIndex] = dataRecorder.internallySavedData[internallySavedDataIndex, dataIndex];
                            ch1Signal[dataIndex] = theBinaryConst1 * (ch1Signal[dataIndex] - SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
                        }

                        for (int dataIndex = dataLength; dataIndex < 2 * dataLength; dataIndex++)
                        {
                            int kkl = dataIndex - dataLength;

                            ch2Signal[kkl] = dataRecorder.internallySavedData[internallySavedDataIndex, dataIndex];
                            ch2Signal[kkl] = theBinaryConst2 * (ch2Signal[kkl] - SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                        }
                    }
                    else if (ch1 == true)
                    {
                        ch1Signal = new double[dataLength];

                        

                        for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                        {

                            ch1Signal[dataIndex] = dataRecorder.internallySavedData[internallySavedDataIndex, dataIndex];

                            ch1Signal[dataIndex] = theBinaryConst1 * (ch1Signal[dataIndex] - SignalGenerator.bias) - OscilloscopeMouse.ch1DCOffset;
                        }
                    }
                    else if (ch2 == true)
                    {
                        ch2Signal = new double[dataLength];

                       

                        for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                        {

                            ch2Signal[dataIndex] = dataRecorder.internallySavedData[internallySavedDataIndex, dataIndex];

                            ch2Signal[dataIndex] = theBinaryConst2 * (ch2Signal[dataIndex] - SignalGenerator.bias) - OscilloscopeMouse.ch2DCOffset;
                        }
                    }

                    plotTheDataSet(true, internallySavedDataIndex);

                }
                

                // As after loading a file, markers are re-placed at their defaults and switched
                // off for absent channels.
                removeCh1Horizontal();
                removeCh2Horizontal();
                removeVerticalLines();

                if (ch1 == false) { measureVoltCh1 = false; ch1Marker.Header = "CH1"; }
                if (ch2 == false) { measureVoltCh2 = false; ch2Marker.Header = "CH2"; }

                if (measureVoltCh1 == true) { AddCh1Horizontal(); }
                if (measureVoltCh2 == true) { AddCh2Horizontal(); }

                if (measureTime == true) { addVerticalLines(); }
            
            
            }
            catch {}
        }

        /// <summary>
        /// Toggles the fading history display and zeroes the saved previous frame either way, so
        /// persistence restarts from blank. Turning it off also lifts the frozen vertical scaling
        /// and lets the next frame reallocate the history buffer.
        /// </summary>
        void buttonHistory_Click(object sender, RoutedEventArgs e)
        {
            history = !history;

            if (history == true)
            {
                
                buttonHistory.Background = paint.getOnBrush();
                for (int historyPixelIndex = 0; historyPixelIndex < historyPixels.Length; historyPixelIndex++)
                {           
                    historyPixels[historyPixelIndex] = 0;
                }
            }
            else
            {
                scalingIsDoneForHistory = false;
                historyPixelesAreMade = false;
                buttonHistory.Background = paint.getOffBrush();
                
                for (int historyPixelIndex = 0; historyPixelIndex < historyPixels.Length; historyPixelIndex++)
                {
                    historyPixels[historyPixelIndex] = 0;
                }
            }
        }

        /// <summary>
        /// Switches to scroll mode: time markers off, zoom reset to the whole record and the scroll
        /// bar shown. The bar is removed before it is added because adding an element that is
        /// already a child of the grid throws.
        /// </summary>
        void buttonScroll_Click(object sender, RoutedEventArgs e)
        {


            measureTime = false;
            timeMarker.Header = "Time";
            removeVerticalLines();
            zoomTimeOffset = 0;
            zoomPoint1 = 0;
            zoomPoint2 = dataLength;

            decimate = false;
            buttonDecimate.Background = paint.getOffBrush();
            buttonScroll.Background = paint.getOnBrush();
            

            historyPixelesAreMade = false;

            mainGrid.Children.Remove(scrollBarMemory);
            mainGrid.Children.Add(scrollBarMemory);

            if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
            else
            {
                plotTheDataSet(false, 0);
            }
        }
        
        /// <summary>
        /// Returns to fit-to-width mode and hides the scroll bar; the zoom range is kept.
        /// </summary>
        void buttonDecimate_Click(object sender, RoutedEventArgs e)
        {
            decimate = true;
            buttonDecimate.Background = paint.getOnBrush();
            buttonScroll.Background = paint.getOffBrush();
            mainGrid.Children.Remove(scrollBarMemory);
            if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
            else { plotTheDataSet(false, 0); }
        }

        /// <summary>
        /// Moves the scrolled window; the value is taken as a fraction of the record, as
        /// memoryOffset describes, and the view is redrawn at once.
        /// </summary>
        private void scrollBarMemory_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            memoryOffset = scrollBarMemory.Value;
            if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
            else { plotTheDataSet(false, 0); }
        }

        /// <summary>
        /// Cursor readouts appear only for channels that are shown; the time readout needs at least
        /// one of them.
        /// </summary>
        private void plotterGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ch1 == true) { ch1V.Foreground = ch1Color; }
            else { ch1V.Foreground = System.Windows.Media.Brushes.Transparent; }

            if (ch2 == true) { ch2V.Foreground = ch2Color; }
            else { ch2V.Foreground = System.Windows.Media.Brushes.Transparent; }

            if (ch1 == true || ch2 == true) { time.Foreground = System.Windows.Media.Brushes.Orange; }
            else { time.Foreground = System.Windows.Media.Brushes.Transparent; }

        }

        private void plotterGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            time.Foreground = System.Windows.Media.Brushes.Transparent; 
            ch1V.Foreground = System.Windows.Media.Brushes.Transparent;
            ch2V.Foreground = System.Windows.Media.Brushes.Transparent;

        }

        /// <summary>
        /// Ends any marker drag.
        /// </summary>
        private void plotterGrid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseDrag = false;
        }

        /// <summary>
        /// Picks the marker line nearest the click and starts dragging it. Window coordinates
        /// become plotterGrid ones by subtracting 50 horizontally and 30 + 50 vertically, matching
        /// plotterGrid_MouseMove. Lines of a hidden pair count as 1,000,000 away, and on a tie the
        /// earlier line wins, in the order time 1, time 2, CH1 first, CH1 second, CH2 first, CH2
        /// second.
        /// </summary>
        private void plotterGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            mouseInitialXPosition = (int)e.GetPosition(null).X;

            mousePositionX = mouseInitialXPosition-50;
            mousePositionY = (this.Height + 41) - mouseInitialYPosition;

            if (mousePositionX > this.Width -1) { mousePositionX = this.Width - 1; }
            if (mousePositionX < 0) { mousePositionX = 10; }
            x1 = mouseInitialXPosition - 50;
            x2 = x1;

            ch1Y1 = mouseInitialYPosition-50;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;



            mouseHorizontalPosition = (int)mousePositionX;
            mouseVerticalPosition = (int)mousePositionY;
            mouseDrag = true;

            int arrayLength = 6;
            double[] distancesX = new double[arrayLength];

            double absolutel1;
            double absolutel2;
            double absolutel3;
            double absolutel4;
            double absolutel5;
            double absolutel6;

            absolutel1 = Math.Abs(mousePositionX - vertical1.X1);
            absolutel2 = Math.Abs(mousePositionX - vertical2.X1);
            absolutel3 = Math.Abs(ch1Y1 - ch1Horizontal1.Y1);
            absolutel4 = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);
            absolutel5 = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
            absolutel6 = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);

            if (addVeticalMarkers == true)
            {
                distancesX[0] = absolutel1;
                distancesX[1] = absolutel2;
            }
            else
            {
                distancesX[0] = 1000000;
                distancesX[1] = 1000000;
            }

            if (measureVoltCh1 == true)
            {
                distancesX[2] = absolutel3;
                distancesX[3] = absolutel4;
  
            }
            else
            {
                distancesX[2] = 1000000;
                distancesX[3] = 1000000;
            }

            if (measureVoltCh2 == true)
            {
                distancesX[4] = absolutel5;
                distancesX[5] = absolutel6;
  
            }
            else
            {
                distancesX[4] = 1000000;
                distancesX[5] = 1000000;
            }

            
            int min = 0;

            double holderX = distancesX[min];

            for (int index = 1; index < arrayLength; index++)
            {
                if (distancesX[index] < holderX)
                {
                    holderX = distancesX[index];
                    min = index;
                }
            }


            // The && group binds tighter than ||, so a line is grabbed only when some marker pair
            // is shown and the nearest line lies within 10 pixels.
            if ((measureVoltCh1==false) && (measureVoltCh2 == false) && (addVeticalMarkers==false) || (holderX) > 10 )
            {markerMove = false;}
            else{markerMove = true;}

            if (markerMove)
            {

                ch1Line1 = false;
                ch1Line2 = false;
                ch2Line1 = false;
                ch2Line2 = false;

                vLine1 = false;
                vLine2 = false;

                // The chosen line jumps to the click position at once and its readouts update.
                switch (min)
                {
                    case 0:
                        if (addVeticalMarkers == false) { vLine1 = false; }
                        else { vLine1 = true; verticalLine1(); }
                        break;
                    case 1:
                        if (addVeticalMarkers == false) { vLine2 = false; }
                        else { vLine2 = true; verticalLine2(); }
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


                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tracks the cursor: moves the dragged marker, positions the three readout labels near the
        /// pointer and fills them with the time and voltages under it.
        /// </summary>
        private void plotterGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
           

            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y;
            x1 = mousePositionX - 50;
            x2 = x1;
            // 80 is the 30 used at mouse-down plus plotterGrid's 50-pixel top margin.
            ch1Y1 = mousePositionY - 80;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;


            if (mouseDrag == true)
            {
                if (vLine1 == true) { verticalLine1(); }
                else if (vLine2 == true) { verticalLine2(); }
                else if (ch1Line1 == true) { ch1HorizontalLine1(); }
                else if (ch1Line2 == true) { ch1HorizontalLine2(); }
                else if (ch2Line1 == true) { ch2HorizontalLine1(); }
                else if (ch2Line2 == true) { ch2HorizontalLine2(); }

            }


           int mousePositionXInt = (int)mousePositionX;
           int mousePositionYInt = (int)(this.Height - (int) mousePositionY);


            int xOffSet;
            int yOffSet;

            // The label offsets change sides at the window's horizontal and vertical midpoints.
            if (mousePositionXInt > this.Width / 2) { xOffSet = 120; }
            else { xOffSet = -15; }

            if (mousePositionYInt > this.Height / 2) { yOffSet = -100; }
            else { yOffSet = -20; }

            time.Margin = new Thickness(mousePositionXInt - xOffSet, 0, 0, mousePositionYInt + yOffSet - 15);
            ch1V.Margin = new Thickness(mousePositionXInt - xOffSet, 0, 0, mousePositionYInt + yOffSet);
            ch2V.Margin = new Thickness(mousePositionXInt - xOffSet, 0, 0, mousePositionYInt + yOffSet - 30);
           

            string unit1 = " ms";


            // Time under the cursor: the left-edge time in seconds plus the span times the
            // fraction of plot width. With start 0, a span of 0.0512 s and the cursor halfway
            // across, this is 0.0256 s, shown as 25.60 ms.
            double mms = startingTime / 1000000;
            double theTimeInSec = mms + totalPlottime * ((mousePositionX - 50) / plotterGrid.Width);

            

            

            // Units run from days down to nanoseconds, each chosen when the magnitude exceeds one
            // of that unit.
            if (Math.Abs(theTimeInSec) > 86400)
            {
                theTimeInSec = theTimeInSec / 86400;
                unit1 = " D";
            }
            else if (Math.Abs(theTimeInSec) > 3600)
            {
                theTimeInSec = theTimeInSec / 3600;
                unit1 = " H";
            }

            else if (Math.Abs(theTimeInSec) > 60)
            {
                theTimeInSec = theTimeInSec / 60;
                unit1 = " min.";
            }

            else if (Math.Abs(theTimeInSec) > Math.Pow(10, 0))
            {
                unit1 = " s";
            }


            else if (Math.Abs(theTimeInSec) > Math.Pow(10, -3))
            {
                theTimeInSec = 1000 * theTimeInSec;
                unit1 = " ms";
            }


            else if (Math.Abs(theTimeInSec) > Math.Pow(10, -6))
            {
                theTimeInSec = 1000000 * theTimeInSec;
                unit1 = " us";
            }

            else
            {
                theTimeInSec = 1000000000 * theTimeInSec;
                unit1 = " ns";
            }


            time.Content = String.Format("{0:0.00}", theTimeInSec) + unit1;


            string unit = "V";
            string unit2 = "V";

            // The voltage under the cursor inverts the row mapping: v = top − row × 1.2 × range /
            // height. Top 3.2, range 2, height 400 and row 100 give 2.6 V; values under 1 V are
            // shown in mV.
            double mol = ch1TopVoltage - (mousePositionY - 80) * 1.2 * ch1RangeInVolts / plotterGrid.Height;
            double mol2 = ch2TopVoltage - (mousePositionY - 80) * 1.2 * ch2RangeInVolts / plotterGrid.Height;
            if (Math.Abs(mol) >= 1) { ch1V.Content = String.Format("{0:0.00}", mol) + unit; }
            else { ch1V.Content = String.Format("{0:0.00}", mol * 1000) + "m" + unit; }

            if (Math.Abs(mol2) >= 1) { ch2V.Content = String.Format("{0:0.00}", mol2) + unit2; }
            else { ch2V.Content = String.Format("{0:0.00}", mol2 * 1000) + "m" + unit2; }
        }


        #endregion

        #region verticalLines

        /// <summary>
        /// Moves time marker 1 to x1 over the full plot height and refreshes the time and frequency
        /// readouts.
        /// </summary>
        void verticalLine1()
        {
            plotterGrid.Children.Remove(vertical1);
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;

            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = plotterGrid.Height;

            plotterGrid.Children.Add(vertical1);
            refreshTimeLabels();
        }

        /// <summary>
        /// Same as verticalLine1 for time marker 2 at x2.
        /// </summary>
        void verticalLine2()
        {
            plotterGrid.Children.Remove(vertical2);
            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;


            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = plotterGrid.Height;

            plotterGrid.Children.Add(vertical2);
            refreshTimeLabels();
        }

        /// <summary>
        /// Moves CH1's first voltage marker to ch1Y1 across the plot, puts its label 22 pixels
        /// above it and refreshes the CH1 readings.
        /// </summary>
        void ch1HorizontalLine1()
        {
            plotterGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;

            ch1Horizontal1.Y1 = ch1Y1;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Y1;
            ch1Horizontal1.X2 = plotterGrid.Width;

            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);

            plotterGrid.Children.Add(ch1Horizontal1);
            refreshCh1Voltlabels();
        }

        void ch1HorizontalLine2()
        {
            plotterGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;

            ch1Horizontal2.Y1 = ch1Y2;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Y2;
            ch1Horizontal2.X2 = plotterGrid.Width;

            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 -22, 0, 0);


            plotterGrid.Children.Add(ch1Horizontal2);
            refreshCh1Voltlabels();
        }

        /// <summary>
        /// Same placement for CH2's markers, refreshing the CH2 readings.
        /// </summary>
        void ch2HorizontalLine1()
        {
            plotterGrid.Children.Remove(ch2Horizontal1);
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;

            ch2Horizontal1.Y1 = ch2Y1;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = ch2Y1;
            ch2Horizontal1.X2 = plotterGrid.Width;

            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 -22, 0, 0);

            plotterGrid.Children.Add(ch2Horizontal1);
            refreshCh2Voltlabels();
        }

        void ch2HorizontalLine2()
        {
            plotterGrid.Children.Remove(ch2Horizontal2);
            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;

            ch2Horizontal2.Y1 = ch2Y2;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = ch2Y2;
            ch2Horizontal2.X2 = plotterGrid.Width;

            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 -22, 0, 0);

            plotterGrid.Children.Add(ch2Horizontal2);
            refreshCh2Voltlabels();
        }
        
        /// <summary>
        /// Shows CH1's marker pair at a third and two thirds of the height, colours its labels and
        /// refreshes the readings.
        /// </summary>
        void AddCh1Horizontal()
        {
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = (plotterGrid.Height / 3);
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = (plotterGrid.Height / 3);
            ch1Horizontal1.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch1Horizontal1);
            plotterGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = 2 * (plotterGrid.Height / 3);
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = 2 * (plotterGrid.Height / 3);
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

        /// <summary>
        /// CH2's pair starts at a quarter and three quarters of the height, so it does not sit on
        /// CH1's pair.
        /// </summary>
        void AddCh2Horizontal()
        {
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 =(plotterGrid.Height / 4);
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = (plotterGrid.Height / 4);
            ch2Horizontal1.X2 = plotterGrid.Width;
            plotterGrid.Children.Remove(ch2Horizontal1);
            plotterGrid.Children.Add(ch2Horizontal1);

            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = 3 * (plotterGrid.Height /4);
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = 3 * (plotterGrid.Height /4);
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

        /// <summary>
        /// Shows the time markers at an eighth and seven eighths of the width and makes them
        /// grabbable by setting addVeticalMarkers, which removeVerticalLines clears.
        /// </summary>
        void addVerticalLines()
        {
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;

            vertical1.X1 = plotterGrid.Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = plotterGrid.Width / 8;
            vertical1.Y2 = plotterGrid.Height;


            plotterGrid.Children.Remove(vertical1);
            plotterGrid.Children.Add(vertical1);


            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;


            vertical2.X1 = 7 * plotterGrid.Width / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * plotterGrid.Width / 8;
            vertical2.Y2 = plotterGrid.Height;

            plotterGrid.Children.Remove(vertical2);
            plotterGrid.Children.Add(vertical2);

            deltaTimeLabel.Foreground = System.Windows.Media.Brushes.Orange;
            freqLabel.Foreground = System.Windows.Media.Brushes.Orange;


            refreshTimeLabels();

            addVeticalMarkers = true;

        }

        /// <summary>
        /// Detaches the pair and hides its labels by making them transparent; their text is left as
        /// it was.
        /// </summary>
        void removeCh1Horizontal()
        {
            plotterGrid.Children.Remove(ch1Horizontal1);
            plotterGrid.Children.Remove(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = System.Windows.Media.Brushes.Transparent;
            ch1Line1Voltage.Foreground = System.Windows.Media.Brushes.Transparent;
            ch1Line2Voltage.Foreground = System.Windows.Media.Brushes.Transparent;
        }

        void removeCh2Horizontal()
        {
            plotterGrid.Children.Remove(ch2Horizontal1);
            plotterGrid.Children.Remove(ch2Horizontal2);

            deltaVoltCh2Label.Foreground = System.Windows.Media.Brushes.Transparent;
            ch2Line1Voltage.Foreground = System.Windows.Media.Brushes.Transparent;
            ch2Line2Voltage.Foreground = System.Windows.Media.Brushes.Transparent;
        }

        void removeVerticalLines()
        {
            plotterGrid.Children.Remove(vertical1);
            plotterGrid.Children.Remove(vertical2);
            deltaTimeLabel.Foreground = System.Windows.Media.Brushes.Transparent;
            freqLabel.Foreground = System.Windows.Media.Brushes.Transparent;

            addVeticalMarkers = false;

        }

        /// <summary>
        /// Converts both CH1 marker rows to volts with the inverse row mapping and shows each value
        /// and their absolute difference. Values of 1 V or more show two decimals in V, smaller
        /// ones whole mV, so 0.345 V reads 345mV.
        /// </summary>
        void refreshCh1Voltlabels()
        {
            if (measureVoltCh1 == true)
            {
                double volt1 = ch1TopVoltage - ch1Horizontal1.Y1 * 1.2 * ch1RangeInVolts / plotterGrid.Height;
                double volt2 = ch1TopVoltage - ch1Horizontal2.Y1 * 1.2 * ch1RangeInVolts / plotterGrid.Height;

                string vLine1String = "";
                string vLine2String = "";
                string dltaVString = "";
                string sign = "V";

                double deltaV = Math.Abs(volt2 - volt1);

                if (Math.Abs(volt1) >= 1) { vLine1String = String.Format("{0:0.00}", volt1) + sign; }
                else { vLine1String = String.Format("{0:0}", volt1 * 1000) + "m" + sign; }

                if (Math.Abs(volt2) >= 1) { vLine2String = String.Format("{0:0.00}", volt2) + sign; }
                else { vLine2String = String.Format("{0:0}", volt2 * 1000) + "m" + sign; }

                if (deltaV >= 1) { dltaVString = "Delta V = " + String.Format("{0:0.00}", deltaV) + sign; }
                else { dltaVString = "Delta V = " + String.Format("{0:0}", deltaV * 1000) + "m" + sign; }

                deltaVoltCh1Label.Content = dltaVString;
                ch1Line1Voltage.Content = vLine1String;
                ch1Line2Voltage.Content = vLine2String;
            }

        }
        
        /// <summary>
        /// Channel 2 counterpart of refreshCh1Voltlabels.
        /// </summary>
        void refreshCh2Voltlabels()
        {
            if (measureVoltCh2 == true)
            {
                double volt1 = ch2TopVoltage - ch2Horizontal1.Y1 * 1.2 * ch2RangeInVolts / plotterGrid.Height;
                double volt2 = ch2TopVoltage - ch2Horizontal2.Y1 * 1.2 * ch2RangeInVolts / plotterGrid.Height;

                string vLine1String = "";
                string vLine2String = "";
                string dltaVString = "";
                string sign = "V";

                double deltaV = Math.Abs(volt2 - volt1);

                if (Math.Abs(volt1) >= 1) { vLine1String = String.Format("{0:0.00}", volt1) + sign; }
                else { vLine1String = String.Format("{0:0}", volt1 * 1000) + "m" + sign; }

                if (Math.Abs(volt2) >= 1) { vLine2String = String.Format("{0:0.00}", volt2) + sign; }
                else { vLine2String = String.Format("{0:0}", volt2 * 1000) + "m" + sign; }

                if (deltaV >= 1) { dltaVString = "Delta V = " + String.Format("{0:0.00}", deltaV) + sign; }
                else { dltaVString = "Delta V = " + String.Format("{0:0}", deltaV * 1000) + "m" + sign; }

                deltaVoltCh2Label.Content = dltaVString;
                ch2Line1Voltage.Content = vLine1String;
                ch2Line2Voltage.Content = vLine2String;
            }
        }

        /// <summary>
        /// Converts the two time marker positions to seconds, stores them in ascending order in
        /// timeMarker1 and timeMarker2 for zooming, and shows their difference and its reciprocal
        /// as a frequency. Markers 0.002 s apart read 2.00 ms and 500.00 Hz.
        /// </summary>
        void refreshTimeLabels()
        {
            double th1 = vertical1.X1;
            double th2 = vertical2.X1;

            if (th1 > th2)
            {
                th2 = vertical1.X1;
                th1 = vertical2.X1;

            }

            string deltTUnit = " ms";
            string freqUnit = " KHz";
            double mmss = startingTime / 1000000;
            timeMarker1 = mmss + totalPlottime * (th1 / plotterGrid.Width);
            timeMarker2 = mmss + totalPlottime * (th2 / plotterGrid.Width);
            double deltT = timeMarker2 - timeMarker1;
            // When both markers share an x, deltT is 0 and double division gives positive
            // infinity, which falls into the GHz branch.
            double freqc = 1 / deltT;
            
            
            // Each value gets the unit in which its number is above 1, from days down to
            // nanoseconds and from GHz down to nHz.
            if (deltT > 86400)
            {
                deltT = deltT / 86400;
                deltTUnit = " D";
            }

            else if (deltT > 3600)
            {
                deltT = deltT / 3600;
                deltTUnit = " H";
            }
            else if (deltT > 60)
            {
                deltT = deltT / 60;
                deltTUnit = " min.";
            }
            else if (deltT > Math.Pow(10, 0))
            {
                deltTUnit = " s";
            }
            else if (deltT > Math.Pow(10, -3))
            {
                deltT = 1000 * deltT;
                deltTUnit = " ms";
            }
            else if (deltT > Math.Pow(10, -6))
            {
                deltT = 1000000 * deltT;
                deltTUnit = " us";
            }
            else
            {
                deltT = 1000000000 * deltT;
                deltTUnit = " ns";
            }

            if (freqc > Math.Pow(10, 9))
            {
                freqUnit = " GHz";
                freqc = freqc / Math.Pow(10, 9);
            }
            else if (freqc > Math.Pow(10, 6))
            {
                freqUnit = " MHz";
                freqc = freqc / Math.Pow(10, 6);
            }
            else if (freqc > Math.Pow(10, 3))
            {
                freqUnit = " KHz";
                freqc = freqc / Math.Pow(10, 3);
            }
            else if (freqc > Math.Pow(10, 0))
            {
                freqUnit = " Hz";
            }
            else if (freqc > Math.Pow(10, -3))
            {
                freqUnit = " mHz";
                freqc = 1000 * freqc;
            }
            else if (freqc > Math.Pow(10, -6))
            {
                freqUnit = " uHz";
                freqc = 1000000 * freqc;
            }
            else
            {
                freqUnit = " nHz";
                freqc = 1000000000 * freqc;
            }

            deltaTimeLabel.Content = "Delta T = " + String.Format("{0:0.00}", deltT) + deltTUnit;
            freqLabel.Content = "Frequency = " + String.Format("{0:0.00}", freqc) + freqUnit;
        }

        /// <summary>
        /// Toggles the time markers when a channel is shown; turning them on re-places them at
        /// their defaults.
        /// </summary>
        void timeMarker_Click(object sender, RoutedEventArgs e)
        {
            if (ch1 == true || ch2 == true)
            {
                measureTime = !measureTime;
                if (measureTime == true) 
                { 
                    timeMarker.Header = "√ Time"; 
                    
                    removeVerticalLines();
                    addVerticalLines();
                }
                else 
                { 
                    removeVerticalLines();
                    timeMarker.Header = "Time"; 
                }

                
            }
        }

        /// <summary>
        /// Toggles CH1's voltage markers, only while channel 1 is shown.
        /// </summary>
        void ch1Marker_Click(object sender, RoutedEventArgs e)
        {
            if (ch1 == true)
            {
                measureVoltCh1 = !measureVoltCh1;
                if (measureVoltCh1 == true) 
                {
                    ch1Marker.Header = "√ CH1";
                    removeCh1Horizontal();
                    AddCh1Horizontal();
                    
                }
                else 
                {
                    removeCh1Horizontal();
                    ch1Marker.Header = "CH1";
                    
                }
            }
        }

        /// <summary>
        /// Channel 2 counterpart of ch1Marker_Click.
        /// </summary>
        void ch2Marker_Click(object sender, RoutedEventArgs e)
        {
            if (ch2 == true)
            {
                measureVoltCh2 = !measureVoltCh2;
                if (measureVoltCh2 == true) 
                {
                    ch2Marker.Header = "√ CH2"; removeCh2Horizontal();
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
            menuMarkers.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Zoom in takes two clicks in fit-to-width mode: the first shows the time markers, the
        /// second zooms to the interval between them and hides them.
        /// </summary>
        void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (decimate == true)
            {
                if (ch1 == true || ch2 == true)
                {
                    if (measureTime == false)
                    {
                        measureTime = true;
                        timeMarker.Header = "√ Time";
                       
                        removeVerticalLines();
                        addVerticalLines();
                    }
                    else
                    {
                        // The left-edge time becomes time marker 1 in microseconds, since
                        // startingTime adds firstdataTime back.
                        zoomTimeOffset = timeMarker1 * 1000000 - firstdataTime;

                        measureTime = false;
                        timeMarker.Header = "Time";
                        removeVerticalLines();

                        double firstTimeInSec = firstdataTime / 1000000;
                        // Marker times become sample indices relative to the record start: at
                        // 10000 samples per second, markers at 0.01 and 0.03 s give samples 100
                        // and 300. The marker times already include any earlier zoom, so zooms
                        // nest; at least one sample is kept.
                        zoomPoint1 = (int)((timeMarker1 - firstTimeInSec) / conversionTime);
                        zoomPoint2 = (int)((timeMarker2 - firstTimeInSec) / conversionTime);

                        if (zoomPoint2 - zoomPoint1 < 1) zoomPoint2 = zoomPoint1 + 1;

                        if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
                        else
                        {
                            plotTheDataSet(false, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Widens the range by half its width on each side, at least 100 samples, clamped to the
        /// record: 100–300 becomes 0–400.
        /// </summary>
        void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (ch1 == true || ch2 == true)
            {
                measureTime = false;
                timeMarker.Header = "Time";
                removeVerticalLines();

                double firstTimeInSec = firstdataTime / 1000000;

                int diff = (int)(0.5 * (zoomPoint2 - zoomPoint1));
                if (diff < 100) diff = 100;
                zoomPoint1 = zoomPoint1 - diff;
                zoomPoint2 = zoomPoint2 + diff;
                if (zoomPoint2 > dataLength) zoomPoint2 = dataLength;
                if (zoomPoint1 < 0) zoomPoint1 = 0;

                // The time offset is recomputed from the new zoomPoint1.
                zoomTimeOffset = firstTimeInSec + zoomPoint1 * conversionTime * 1000000;

                if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
                else
                {
                    plotTheDataSet(false, 0);
                }
            }
        }

        /// <summary>
        /// Shows the whole record again and hides the time markers.
        /// </summary>
        void buttonHome_Click(object sender, RoutedEventArgs e)
        {
            if (ch1 == true || ch2 == true)
            {
                measureTime = false;
                timeMarker.Header = "Time";
                removeVerticalLines();

                zoomTimeOffset = 0;
                zoomPoint1 = 0;
                zoomPoint2 = dataLength;

                if (theNumberOFOfDataSetThatIsbeingPlotted != 0) { getDataSets(); }
                else
                {
                    plotTheDataSet(false, 0);
                }
            }
        }

        private void dataFormatOptions_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            menuMarkers.Visibility = System.Windows.Visibility.Hidden;
        }
        
        
#endregion

        #region changePlottingParameters

        /// <summary>
        /// Blanks all twenty set swatches; plotTheDataSet colours only those of the sets it draws.
        /// </summary>
        void resetPlottingColorLabels()
        {
            

            Ch1Color1.Background = System.Windows.Media.Brushes.Black;
            Ch1Color2.Background = System.Windows.Media.Brushes.Black;
            Ch1Color3.Background = System.Windows.Media.Brushes.Black;
            Ch1Color4.Background = System.Windows.Media.Brushes.Black;
            Ch1Color5.Background = System.Windows.Media.Brushes.Black;
            Ch1Color6.Background = System.Windows.Media.Brushes.Black;
            Ch1Color7.Background = System.Windows.Media.Brushes.Black;
            Ch1Color8.Background = System.Windows.Media.Brushes.Black;
            Ch1Color9.Background = System.Windows.Media.Brushes.Black;
            Ch1Color10.Background = System.Windows.Media.Brushes.Black;
            Ch2Color1.Background = System.Windows.Media.Brushes.Black;
            Ch2Color2.Background = System.Windows.Media.Brushes.Black;
            Ch2Color3.Background = System.Windows.Media.Brushes.Black;
            Ch2Color4.Background = System.Windows.Media.Brushes.Black;
            Ch2Color5.Background = System.Windows.Media.Brushes.Black;
            Ch2Color6.Background = System.Windows.Media.Brushes.Black;
            Ch2Color7.Background = System.Windows.Media.Brushes.Black;
            Ch2Color8.Background = System.Windows.Media.Brushes.Black;
            Ch2Color9.Background = System.Windows.Media.Brushes.Black;
            Ch2Color10.Background = System.Windows.Media.Brushes.Black;
        }

        /// <summary>
        /// Parses the factor with the current culture; on failure it shows the message and leaves
        /// ch1ScalingFactor unchanged. It runs on every label refresh, so an invalid entry is
        /// reported on each redraw until the text parses.
        /// </summary>
        void getCh1ScalingFactor()
        {
            string errorMessage = "\"" + textBoxCh1ScalingFactor.Text + "\"  is not a valid entry.";
            

                try
                {
                    double temporary = Convert.ToDouble(textBoxCh1ScalingFactor.Text);
                    ch1ScalingFactor = temporary;
                    
                }
                catch {System.Windows.MessageBox.Show(errorMessage, this.Title); }
            }

        /// <summary>
        /// Channel 2 counterpart of getCh1ScalingFactor.
        /// </summary>
        void getCh2ScalingFactor()
        {
            string errorMessage = "\"" + textBoxCh2ScalingFactor.Text + "\"  is not a valid entry.";
            

                try
                {
                    double temporary = Convert.ToDouble(textBoxCh2ScalingFactor.Text);
                    ch2ScalingFactor = temporary;
                    
                }
                catch { System.Windows.MessageBox.Show(errorMessage, this.Title); }
        }
    }
#endregion
}

/*
 * Draws captured 16-channel logic data, and groups of those channels, into a WPF bitmap with text
 * labels, redrawing on every tick of the shared timer. On each tick, update first resizes the
 * drawing area if the requested width changed. It then calls getBits, which samples dataLogic1 and
 * dataLogic2 into one on/off value per channel per pixel column. Next, triggerTheSignal searches
 * the generator memory and copies a new window into those two arrays, so each frame's bits come
 * from the previous tick's copy. Finally, updateImage draws the clock row, channel rows, analog
 * traces and decoded labels. decodeGroupsForPlotting packs a group's channel bits into one integer
 * per column, or runs the SPI, I2C, SIM or 1-Wire decoder over the shared decodedData array and
 * resamples it to the plot width. Decoded values of one million and above are markers that the
 * label code turns into short text codes instead of numbers.
 */
using CyUSB;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Text;
using System.Printing;
using System.Windows.Documents;
using System.Globalization;

namespace DorroVex
{
    /// <summary>
    /// The mixed signal plotter class. This class represents the plotter grid object of the mixed signal graphical user interface.
    /// </summary>

    // ___________________________________________________________________________________________________________________________________________________
    // BEGIN: definition of the mixed signal plotter class
    // ___________________________________________________________________________________________________________________________________________________
    public partial class mixedSignalPlotter : UserControl
    {
        /// <summary>
        /// the scope scope vertical length in pixels*/
        /// </summary>
        public static double scopeVerticalHeight = 10;

        /// <summary>
        /// Identifies if the trigger condition has been met or not*/
        /// </summary>
        public static bool triggerIsFound = false;

        /// <summary>
        /// defines the top y pixel of the scope plotter*/
        /// </summary>
        public static int topCoordinateOfThescope = 1;
        
        /// <summary>
        /// defines the bottom y pixel of the scope plotter*/
        /// </summary>
        public static int bottomCoordinateOfTheScope = 1;

        /// <summary>
        /// The plotter width in pixels*/
        /// </summary>
        public static int plotterWidth = 1200;

        /// <summary>
        /// the plotter height in pixels*/
        /// </summary>
        public static int plotterHeight = 477;

        /// <summary>
        /// The value of the data at the trigger transition, used for the value reference on/off feature*/
        /// </summary>
        public static int valueOfTheDataAtTheTrigger = 0;

        /// <summary>
        /// A flag used to cause the trigger to only trigger once*/
        /// </summary>
        public static bool singleTriggerdatahasbeencaptured = false;

        /// <summary>
        /// Because of the mouse events that are possible, the first time loaded only we must change the compoents to the current plotterwidth */
        /// </summary>
        private bool firstTime;

        /// <summary>
        /// The labels are cleared if the point of this variable are different from keepData */
        /// </summary>
        private bool previousKeepData;

        /// <summary>
        /// Set again on every frame in updateImage from mixedSignal.historyLogic. When true, the
        /// new frame is merged into historyPixels so old traces fade out over several frames, and
        /// the quarter-alpha fill under high levels on channel rows is skipped.
        /// </summary>
        private bool keepData;

        /// <summary>
        /// The indecator that becomes true if maximum number of rows reachd in the plotter*/
        /// </summary>
        private bool maxPixelNumberReached;

        /// <summary>
        /// The history pixels gradual dimming version */
        /// </summary>
        private byte[] historyPixels;

        /// <summary>
        /// The temporary logic readings data (used to transfer data for decoding)*/
        /// </summary>
        private byte[] tempDataLogic;
        
        /// <summary>
        /// The number of transition pixles for the labeling shift*/
        /// </summary>
        private int transitionNumberOfPixels;

        /// <summary>
        /// A polarity parameter used to time the clock high is used to control space state attenuation*/
        /// </summary>
        private int polarity;

        /// <summary>
        /// The distance between two vertical scope slots in the plotter*/
        /// </summary>
        private int distanceBetweenTwoSlots;

        /// <summary>
        /// The height in pixels of the clock waveform:*/
        /// </summary>
        private int clockHeight;

        /// <summary>
        /// Number of plotter pixels*/
        /// </summary>
        private int pixelSize;

        /// <summary>
        /// The full alpha intensity*/
        /// </summary>
        private int fullIntensity;

        /// <summary>
        /// The dimmed alpha intensity*/
        /// </summary>
        private int dimIntensity;

        /// <summary>
        /// The number of bytes in the plotter pixel buffer*/
        /// </summary>
        private int maxPixNumber;

        /// <summary>
        /// The largest plotter width in pixels*/
        /// </summary>
        private int maxPlotterWidth;

        /// <summary>
        /// The memory location where the trigger condition has been met*/
        /// </summary>
        private int triggerIndex;

        /// <summary>
        /// The alpha value of the clock row*/
        /// </summary>
        private int alphaClock;

        /// <summary>
        /// The alpha value of each plotter row*/
        /// </summary>
        private int[] alpha;

        /// <summary>
        /// initialized the object properties and calls the mixed sinal plotter update method with a 60 Hz
        /// frequency
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: A constructor to initialize the mixed signal plotter properties to display the signal related data
        // ___________________________________________________________________________________________________________________________________________________
        public mixedSignalPlotter()
        {
            firstTime = true;

            // Width in columns of each sloped bus transition and the column where label scanning
            // begins. updateImage overwrites it at every transition with the spacing divided by
            // 10, capped at 6, so this value only matters for the first frame.
            transitionNumberOfPixels = 4;

            polarity = -1;

            fullIntensity = 255;

            dimIntensity = 150;

            // Every per-column array below is sized from this value. Widths that update takes from
            // mixedSignal.newPlotterWidth must stay within it, or the column loops in getBits and
            // updateImage would index past those arrays.
            maxPlotterWidth = 1200;

            // Creates the XAML-declared children (img, screenGrid, labelCoding and the ch2 arrow)
            // that updateImage and update draw into and rearrange every frame.
            InitializeComponent();

            // With the defaults 1200 × 477 this is 572,400 pixels, and maxPixNumber becomes
            // 2,289,600 bytes because each BGRA pixel takes four bytes. update recomputes both
            // values whenever the width changes.
            pixelSize = maxPlotterWidth * plotterHeight;
            // One alpha per list-box item, indexed by the item index j, which updateImage resets
            // every frame to full or dim intensity.
            alpha = new int[mixedSignal.maxNumberOfItemsInTheListBox];
            maxPixNumber = 4 * pixelSize;
            
            // Allocated once at the largest width so it never needs reallocating when update
            // changes the width. At this point pixelSize still covers the whole array, so
            // zeroHistoryPixels clears every byte.
            historyPixels = new byte[maxPixNumber];
            zeroHistoryPixels();

            SignalGenerator.reset();


            // The clock row draws its high level at row distanceBetweenTwoSlots (6) and its low
            // level clockHeight rows lower, at row 28. Channel rows then start from pixel row 22.
            clockHeight = 22;
            distanceBetweenTwoSlots = 6;

            // Text of the label shown at each column for each group, stored by updateImage so code
            // outside this class can read the value under a given column.
            plotlabels = new string[mixedSignal.maxNumberOfGroups, maxPlotterWidth];

            // Define a bit value array to be used to determine what the status of each row is
            bitValue = new bool[mixedSignal.maxNumberOfChannels, maxPlotterWidth];


            // stored captured logic data
            dataLogic1 = new byte[2 * mixedSignal.memory];
            // getBits reads dataLogic2 bit i as channel i and dataLogic1 bit i as channel i + 8.
            // triggerTheSignal fills only the first mixedSignal.memory entries of each array.
            dataLogic2 = new byte[2 * mixedSignal.memory];
            tempDataLogic = new byte[2 * SignalGenerator.memorySize];

            // Shared by all four protocol decoders. Each call rewrites it from index 1 to memory -
            // 2, so its contents always belong to the group decoded last.
            decodedData = new int[2 * mixedSignal.memory];
            clock = new bool[maxPlotterWidth];
            // update runs on every refresh tick of the shared timer. The Loaded handler below
            // detaches it when the hosting window closes, so the static event stops calling into a
            // plotter whose window is gone.
            timer.refresh += update;

            Loaded += (sender, e) =>
            {
                // Window.GetWindow returns null when the control is not inside a window, and in
                // that case no Closed handler is attached.
                System.Windows.Window win = System.Windows.Window.GetWindow(this);
                if (win != null)
                {
                    win.Closed += (sender2, e2) => timer.refresh -= update;
                }
            };
        }

        // ___________________________________________________________________________________________________________________________________________________
        // END: A constructor to initialize the mixed signal plotter properties to display the signal related data
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// gets the analog bits and trigger off analog data if needed. Updates the plotter graphical items as well
        /// as the labels (text and structures such as arrows lines squares) in the labels column
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: An update immage method
        // ___________________________________________________________________________________________________________________________________________________
        private void updateImage()
        {
            // Clearing the children removes the previous frame's bus labels, the image and the
            // arrow together. update adds the arrow and the image back after this method returns.
            screenGrid.Children.Clear();


            // The allows for the clear of the closing statement

            // Then all other writing gets placed on top 
            labelCoding.Foreground = Brushes.Transparent;

            // Set when a computed byte index reaches beyond maxPixNumber. The row loop then stops
            // after the current row, so no further rows are drawn this frame.
            maxPixelNumberReached = false;
            // Tracks the widest label seen this frame: measured text width, at least the width of
            // the largest code, plus 20 pixels. It starts at 21 and is published to mixedSignal at
            // the end of the method.
            int maxNumberOfPixelsCharactersInThisRun = 21;
            int prevLabelStartPosition = 0;
            int pixelIndex = 0;
            bool clockHigh = false;
            bool previousClockHigh = false;
            // Reset every frame, then set only while history mode is on, so the fading style
            // follows mixedSignal.historyLogic from frame to frame.
            keepData = false;

            // keepData here is used for a different style, and requires the mouse middle button be pressed down
            if (mixedSignal.historyLogic)
            {
                keepData = true;
            }

            // The labels if changed, need to clear the history when going out of the gradual fading style.
            if (keepData ^ previousKeepData)
            {
                // The XOR is true only on the frame the mode changes, in either direction, so
                // stale history never mixes with a fresh style.
                zeroHistoryPixels();
            }

            previousKeepData = keepData;

            // Bgra32 stores each pixel as four bytes in blue, green, red, alpha order. That is why
            // every write below sets index, +1, +2 and +3 in that order.
            WriteableBitmap output = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);
            // A new zero-filled array each frame, so every pixel this method does not write stays
            // fully transparent.
            byte[] pixels = new byte[((int)img.Width) * ((int)img.Height) * output.Format.BitsPerPixel / 4];

            // Only the fractional part of the memory offset is kept, for example 0.25 from 10.25.
            // It shifts the clock phase so the clock moves smoothly while scrolling between whole
            // samples.
            double frac = mixedSignal.memoryOffset - (int)mixedSignal.memoryOffset;
            // The next half-sample boundary, in the same units as dataX below. Each time dataX
            // crosses it the clock level flips and the boundary moves up by one.
            int edge = 1;
            bool leadingEdge = false;

            int startPos = 0;
            int sumOfPixelHeights = 0;

            // Adds item heights from the first visible item until the total passes plotterHeight.
            // For example, with 40-pixel items from item 0, the sum reaches 480 > 477 at item 11,
            // so startPos becomes 11 and then 12 below.
            for (int j = (int)mixedSignal.scrollerOffset; j < mixedSignal.numberOfItemsInTheListBox; j++)
            {
                sumOfPixelHeights += mixedSignal.itemHeight[j];
                startPos = j;

                if (sumOfPixelHeights > plotterHeight)
                {
                    break;
                }
            }

            if (mixedSignal.numberOfItemsInTheListBox > 0)
            {
                // Makes startPos an exclusive end index for the row loops. If the heights never
                // exceed the plot height, it ends one past the last item.
                startPos++;
            }
            
            // The clock always starts high at column 0. The loop below fills the remaining columns
            // from the previous one.
            clock[0] = true;

            alphaClock = fullIntensity;
            // In normal trigger mode the clock row starts dimmed. The selection rules below can
            // raise it back to full intensity.
            if(Oscilloscope.normalTrigger)
            {
                alphaClock = dimIntensity;
            }

            // With clockColorChange set, the clock row stays bright and every visible item is
            // dimmed.
            if (mixedSignal.clockColorChange == true)
            {
                alphaClock = fullIntensity;
                    
                for (int i = (int)mixedSignal.scrollerOffset; i < startPos; i++)
                {
                    alpha[i] = dimIntensity;
                }
                    
            }
            else
            {
                // The first visible item marked by dimColorChange dims every visible item and the
                // clock. Items before it were briefly given full intensity and are then
                // overwritten. The marked item itself is raised back to full intensity when its
                // row is drawn, so it stands out.
                for (int i = (int)mixedSignal.scrollerOffset; i < startPos; i++)
                {
                    if (mixedSignal.dimColorChange[i] == true)
                    {
                        for (int j = (int)mixedSignal.scrollerOffset; j < startPos; j++)
                        {
                            alpha[j] = dimIntensity;
                        }
                        alphaClock = dimIntensity;
                        break;
                    }
                    else
                    {
                        alpha[i] = fullIntensity;
                    }
                }
            }
            
            // dataX counts half-samples: it grows by 2 per captured sample (scaled by the zoom
            // factor), so the level flips about twice per sample and each sample gets one high and
            // one low half. The flipping starts at false because column 0 is already high.
            for (int i = 1; i < plotterWidth; i++)
            {
                double dataX = (2 * (i * mixedSignal.memory * mixedSignal.logicZoomFactor / plotterWidth + frac));

                // Each column copies the previous level unless a boundary is crossed. At most one
                // flip is recorded per column.
                clock[i] = clock[i - 1];
                
                if (dataX >= edge)
                {
                    clock[i] = leadingEdge;
                    ++edge;
                    leadingEdge = !leadingEdge;
                }
            }

            // clockHigh and previousClockHigh hold the levels of the last and the second-last
            // column drawn. The edge logic below uses them to tell a normal edge from a one-column
            // pulse.
            clockHigh = clock[0];
            previousClockHigh = clockHigh; 

            // Phase of the dotted vertical lines drawn for one-column pulses. It cycles through 2,
            // 0, 1 so neighbouring dotted edges do not line up.
            int shift = 1;
            
            // build the clock signals column
            for (int i = 0; i < plotterWidth; i++)
            {
                // highLevel 0 puts the pixel on the high row (row 6) and 1 on the low row (row
                // 28). For column 10 at width 1200 the high pixel starts at byte 4 × (10 + 6 ×
                // 1200) = 28,840.
                int highLevel = 1;
                if (clock[i] == true)
                {
                    highLevel = 0;
                }

                pixelIndex = 4 * (i + (highLevel * clockHeight + distanceBetweenTwoSlots) * plotterWidth);

                pixels[pixelIndex] = mixedSignal.blueColorClock;
                pixels[pixelIndex + 1] = mixedSignal.greenColorClock;
                pixels[pixelIndex + 2] = mixedSignal.redColorClock;

                pixels[pixelIndex + 3] = (byte)alphaClock;

                // While the clock stays high, the rows between the high and low lines in this
                // column are filled at a quarter of the clock alpha, shading the high interval.
                // The fill covers rows 7 through 27.
                if (i != 0 && clock[i] == true)
                {
                    if (clockHigh == true)
                    {
                        // vanish lines
                        for (int k = 1; k < clockHeight; k++)
                        {
                            int vanisher = pixelIndex + 4 * k * plotterWidth;
                            pixels[vanisher] = mixedSignal.blueColorClock;
                            pixels[vanisher + 1] = mixedSignal.greenColorClock;
                            pixels[vanisher + 2] = mixedSignal.redColorClock;
                            pixels[vanisher + 3] = (byte)(alphaClock / 4);
                        }
                    }
                }

                // An edge is drawn when this column's level differs from the previous one. A
                // falling edge (previous high) starts on the low row and draws upward, polarity
                // -1. A rising edge starts on the high row and draws downward, polarity 1.
                if(clock[i] ^ clockHigh)
                {
                    int increment = 1;
                    // When the previous column was also an edge, the column holds a one-column
                    // pulse. Its line is drawn dotted, one pixel in three, starting at the
                    // rotating shift.
                    if (clockHigh ^ previousClockHigh)
                    {
                        increment = 3;
                        shift++;
                        shift %= increment;
                    }

                    if(clockHigh == true)
                    {
                        polarity = -1;
                    }else
                    {
                        polarity = 1;
                    }
                    
                    // vertical line
                    for (int k = shift; k < clockHeight; k += increment)
                    {
                        // The offset moves k rows up or down from the edge pixel. Each row is 4 ×
                        // plotterWidth bytes.
                        int extra = pixelIndex + 4 * polarity * k * plotterWidth;
                        pixels[extra] = mixedSignal.blueColorClock;
                        pixels[extra + 1] = mixedSignal.greenColorClock;
                        pixels[extra + 2] = mixedSignal.redColorClock;
                        pixels[extra + 3] = (byte)alphaClock;
                    }
                }


                previousClockHigh = clockHigh;
                clockHigh = clock[i];
            }

            // From here on pixelIndex holds the top pixel row of the current item, not a byte
            // index. It starts just below the clock row and grows by one item height per item.
            pixelIndex = clockHeight;
                
            // decode the logic
            for (int j = (int)mixedSignal.scrollerOffset; j < startPos; j++)
            {
                // Stops before an item whose top would fall within 12 rows of the bottom, so a
                // partly visible last item is left out.
                if (pixelIndex > plotterHeight - 2 * distanceBetweenTwoSlots)
                {
                    break;
                }

                // subtract a little to allow enough separation from the next while staying consistent with the analog signals heights
                int testItemHeight = mixedSignal.itemHeight[j] -distanceBetweenTwoSlots;

                // testItemHeight is the item height minus 6, for example 34 pixels for a 40-pixel
                // item. The low level of a channel is drawn this many rows, converted to bytes
                // here, below the high level.
                int pixelsNextLine = testItemHeight * 4 * plotterWidth;

                int pixelPerforationHigh = 0;
                int shifter = 1;

                // The highlighted item gets full alpha back. The selection loop above dimmed it
                // along with every other visible item.
                if (mixedSignal.dimColorChange[j] == true)
                {
                    alpha[j] = fullIntensity;
                }

                // Values below maxNumberOfChannels in plotterList are single channels. Larger
                // values encode a group, which the else branch recovers by integer division by
                // maxNumberOfChannels + 4.
                if (mixedSignal.plotterList[j] < mixedSignal.maxNumberOfChannels)
                {
                    for (int i = 0; i < plotterWidth; i++)
                    {
                        pixelPerforationHigh = pixelsNextLine;

                        if (bitValue[mixedSignal.plotterList[j], i] == true)
                        {
                            pixelPerforationHigh = 0;
                        }


                        // The high level sits at row pixelIndex + 12. For example, with pixelIndex
                        // 22 at width 1200, column 5 high gives byte 4 × (34 × 1200 + 5) =
                        // 163,220, and a low level adds testItemHeight more rows.
                        int channelPixel = 4 * pixelIndex * plotterWidth + pixelPerforationHigh + 4 * (i + 2 * distanceBetweenTwoSlots * plotterWidth);


                        // An index past the pixel area is pinned to maxPixNumber and the overflow
                        // flag is raised, which ends the row loop after this item.
                        if (channelPixel > maxPixNumber)
                        {
                            channelPixel = maxPixNumber;
                            maxPixelNumberReached = true;
                        }

                        pixels[channelPixel] = mixedSignal.blueColor[j];
                        pixels[channelPixel + 1] = mixedSignal.greenColor[j];
                        pixels[channelPixel + 2] = mixedSignal.redColor[j];
                        pixels[channelPixel + 3] = (byte)alpha[j];

                        // clockHigh and previousClockHigh are reused here for this channel's
                        // previous-column levels. Column 0 is only plotted and does not update
                        // them.
                        if (i != 0)
                        {
                            // vanish lines
                            if (keepData == false && bitValue[mixedSignal.plotterList[j], i] == true)
                            {
                                // Shades the interval under a level that stays high at a quarter
                                // alpha, as on the clock row. This is skipped in history mode.
                                if (clockHigh == true)
                                {
                                    for (int k = 1; k < testItemHeight; k++)
                                    {
                                        int vanisher = channelPixel + 4 * k * plotterWidth;
                                        pixels[vanisher] = mixedSignal.blueColor[j];
                                        pixels[vanisher + 1] = mixedSignal.greenColor[j];
                                        pixels[vanisher + 2] = mixedSignal.redColor[j];
                                        pixels[vanisher + 3] = (byte)(alpha[j] / 4);
                                    }
                                }
                            }

                            // Same edge rules as the clock row: the direction comes from the
                            // previous level, and a line is drawn dotted when it follows another
                            // edge in the next column.
                            if (bitValue[mixedSignal.plotterList[j], i] ^ clockHigh)
                            {
                                int increment = 1;
                                if (clockHigh ^ previousClockHigh)
                                {
                                    increment = 3;
                                    shifter++;
                                    shifter %= increment;
                                }

                                if (clockHigh == true)
                                {
                                    polarity = -1;
                                }
                                else
                                {
                                    polarity = 1;
                                }

                                // vertical line
                                for (int k = shifter; k < testItemHeight; k += increment)
                                {
                                    // Steps k rows from the current level toward the other level,
                                    // at full item alpha.
                                    int extra = channelPixel + 4 * polarity * k * plotterWidth;
                                    pixels[extra] = mixedSignal.blueColor[j];
                                    pixels[extra + 1] = mixedSignal.greenColor[j];
                                    pixels[extra + 2] = mixedSignal.redColor[j];
                                    pixels[extra + 3] = (byte)alpha[j];
                                }
                            }


                            previousClockHigh = clockHigh;
                            clockHigh = bitValue[mixedSignal.plotterList[j], i];
                        }
                    }
                }
                else
                {
                    // Group index recovered from the list value. The same index selects the
                    // group's format flags, decoder and plotlabels row below.
                    int thegroup = mixedSignal.plotterList[j] / (mixedSignal.maxNumberOfChannels + 4);


                    // One integer per plot column: a packed channel value or a protocol decoder
                    // output, possibly carrying a marker of one million and above.
                    int[] decodedGroupVector = decodeGroupsForPlotting(thegroup);
                    // The arrow is hidden unless the analog branch below draws group 0. That
                    // branch sets the arrow's content again.
                    ch2ZeroPositionArrow.Content = "";
                    // redecoding the group to prep for labeling
                    // decideing how many lables to show based on how many elements in that group 
                    // if the group is large (many pixels) we get to show more labels -- decode index has to change as well
                    if (mixedSignal.isGroupDisplayedInAnalogFormat[thegroup] == true)
                    {
                        // this signal is an analog signal based on a true in the group number


                        int j2 = 1;
                        // Pixels per code step. An 8-bit group in a 34-pixel row gives 34 / 256 ≈
                        // 0.133, so full scale spans about the whole row height.
                        double factor = testItemHeight/System.Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[thegroup]);

                        // Group 0 shown as analog is drawn as the oscilloscope channel 2 trace. It
                        // publishes its vertical extent through the static scope coordinates and
                        // gets a grid, tick marks and an offset arrow.
                        if (thegroup == 0)
                        {
                            scopeVerticalHeight = testItemHeight;
                            // Top of the trace area, lifted by half a code step so that code
                            // values line up with the grid.
                            int topCoordinateOfCh2 = pixelIndex + 2 * distanceBetweenTwoSlots - (int)(factor/2D);
                            topCoordinateOfThescope = topCoordinateOfCh2;
                            bottomCoordinateOfTheScope = topCoordinateOfCh2 + testItemHeight;

                            // Gain is 0.5 with ch2Gain1, 2 with ch2Gain4, and 1 otherwise.
                            // ch2Gain4 is checked last, so it wins if both are set.
                            double gain = 1;
                            if(Oscilloscope.ch2Gain1 == true)
                            {
                                gain = .5;
                            }
                            if(Oscilloscope.ch2Gain4 == true)
                            {
                                gain = 2;
                            }
                           
                            

                            // Arrow position: the trace centre plus the mouse offset as a fraction
                            // of the DAC adjustment range, scaled by gain and by the trace height,
                            // minus a quarter of the arrow's own height.
                            double ch2Arrow = testItemHeight * (gain * mixedSignalMouse.offset/OscilloscopeMouse.offsetDACAdjustmentRange) + topCoordinateOfCh2 + testItemHeight / 2 - ch2ZeroPositionArrow.Height/4 - 3;
                            ch2ZeroPositionArrow.Margin = new Thickness(0, ch2Arrow, -6,0);

                            // Nine horizontal white grid lines at eighths of the trace height. The
                            // middle one (k = 4) uses alpha 200 and the others 100.
                            for (int i = 0; i < plotterWidth; i++)
                            {
                                for (int k = 0; k < 9; k++)
                                {
                                    int alpha1 = 100;

                                    if (k == 4)
                                    {
                                        alpha1 = 200;
                                    }

                                    // Shifting the column left by 2 multiplies it by 4 to get the
                                    // byte offset. The row term adds k eighths of the trace
                                    // height.
                                    j2 = (i << 2) + (topCoordinateOfCh2 + k * (testItemHeight / 8)) * 4 * plotterWidth;
                                    pixels[j2] = 255;  // blue
                                    pixels[j2 + 1] = 255;  // green
                                    pixels[j2 + 2] = 255;  // red
                                    pixels[j2 + 3] = (byte)alpha1;
                                }
                            }
                            // Seven-row tick marks around the centre line at 40 evenly spaced
                            // columns, every 30 pixels at width 1200. The tick at column 0 is
                            // transparent.
                            for (int i = testItemHeight / 2 - 3; i < (testItemHeight / 2 + 4); i++)
                            {
                                for (int k = 0; k < 40; k++)
                                {
                                    int alpha1 = 200;
                                    if (k == 0)
                                    {
                                        alpha1 = 0;
                                    }
                                    j2 = ((k * plotterWidth / 40) << 2) + (i + topCoordinateOfCh2) * 4 * (plotterWidth);
                                    pixels[j2] = 255;  // blue
                                    pixels[j2 + 1] = 255;  // green
                                    pixels[j2 + 2] = 255;  // red
                                    pixels[j2 + 3] = (byte)alpha1;
                                }
                            }
                            // For the two smallest volts-per-division settings, samples are scaled
                            // by ch2GainFactor and clipped at 255. Low values are not clipped
                            // here.
                            if(Oscilloscope.ch2VDivIndex < 2)
                            {
                                for (int i = 0; i < plotterWidth; i++)
                                {
                                    decodedGroupVector[i] = (int)(Oscilloscope.ch2GainFactor * decodedGroupVector[i]);
                                    if(decodedGroupVector[i] > 255)
                                    {
                                        decodedGroupVector[i] = 255;
                                    }
                                }
                            }
                            ch2ZeroPositionArrow.Content = "◄";
                            
                             // A one-shot request from elsewhere: the stored mouse position is
                             // recomputed from the trace centre and the request flag is cleared.
                             if (mixedSignal.offsetResetPlotter)
                             {
                                 mixedSignalMouse.ch2PreviousMousePosition = 481 - (topCoordinateOfCh2 + testItemHeight/2) - ch2ZeroPositionArrow.Height/4;
                                 mixedSignal.offsetResetPlotter = false;
                             }

                             // Moves the whole trace by the mouse offset and clamps every sample
                             // to the 0..255 code range, so the trace stays inside its row.
                             if (Math.Abs(mixedSignalMouse.signalPositionShiftToAdjustOffset) > 0)
                             {
                                 for (int i = 0; i < plotterWidth; i++)
                                 {
                                     decodedGroupVector[i] = decodedGroupVector[i] - mixedSignalMouse.signalPositionShiftToAdjustOffset;

                                     if (decodedGroupVector[i] > 255)
                                     {
                                         decodedGroupVector[i] = 255;
                                     }
                                     if (decodedGroupVector[i] < 0)
                                     {
                                         decodedGroupVector[i] = 0;
                                     }
                                 }
                             }
                             
                        }


                        // With two's complement on, codes above 2^(n-1) − 1 are folded to
                        // negatives. For 8 bits, 200 becomes −(256 − 200) = −56. decodeAdjust then
                        // lifts the trace by half the range so zero sits near the middle of the
                        // row.
                        int decodeAdjust = 0;
                        if (mixedSignal.isGroupDisplayedIn2sComplementFormat[thegroup] == true)
                        {
                            int maxValue = (int)System.Math.Pow(2, (mixedSignal.numberOfelementsInTheGroup[thegroup] - 1)) - 1;

                            decodeAdjust = (int)(maxValue*factor);

                            for (int i = 0; i < plotterWidth; i++)
                            {
                                if (decodedGroupVector[i] > maxValue)
                                {
                                    int decodedValue = (int)System.Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[thegroup]) - decodedGroupVector[i];
                                    decodedGroupVector[i] = -decodedValue;
                                }

                            }
                        }


                        // normalize the digital signal for proper analog display
                        for (int i = 0; i < plotterWidth; i++)
                        {
                            // Converts each code to a pixel height: for example, 255 × 0.133 = 33
                            // pixels.
                            decodedGroupVector[i] = (int)(factor * decodedGroupVector[i]);
                        }
                        // make the signal follow the pre determined dc offset
                        for (int i = 0; i < plotterWidth; i++)
                        {
                            // Turns heights into pixel rows, with larger values drawn higher. For
                            // 8-bit unsigned data, pixelIndex 22 and height 34, a value of 255
                            // lands on row 35 and 0 on row 68.
                            decodedGroupVector[i] = pixelIndex + 2 * distanceBetweenTwoSlots - decodedGroupVector[i] + testItemHeight - (int)(factor / 2D) - decodeAdjust;
                        }

                        // now plot the signal found in the analog decoded buffer
                        
                        int gradientPixels = 0;
                        // The trace is drawn in runs. ctr counts equal consecutive values, and at
                        // each change the finished flat run is drawn with soft edges, followed by
                        // a vertical connector to the new value.
                        int index1 = 0;
                        int diff = 0;
                        int sign = 1;
                        int buffSize = 0;
                        // set the first pixel
                        pixelPerforationHigh = decodedGroupVector[0] * 4 * plotterWidth;
                        // Column 0 is plotted directly because the loop below compares each column
                        // with the one before.
                        pixels[pixelPerforationHigh] = mixedSignal.blueColor[j];
                        pixels[pixelPerforationHigh + 1] = mixedSignal.greenColor[j];
                        pixels[pixelPerforationHigh + 2] = mixedSignal.redColor[j];
                        pixels[pixelPerforationHigh + 3] = (byte)alpha[j];

                        // ctr starts at 1 because column 0 already begins a run.
                        int ctr = 1;
                        for (int i = 1; i < plotterWidth; i++)
                        {
                            int tempSign = 1;

                            // Byte index of this column's point, which is the target of the
                            // vertical connector drawn below.
                            pixelPerforationHigh = 4 * i + 4 * decodedGroupVector[i] * plotterWidth;

                            // The step since the previous column. Its sign chooses the direction
                            // of the connector and of the run's shading.
                            diff = decodedGroupVector[i] - decodedGroupVector[i - 1];

                            // sets the flat buffer signal to continue to plot to the end of the scope
                            if (i == plotterWidth - 1 && diff == 0)
                            {
                                // Forcing a non-zero step on the last column makes a flat ending
                                // run get drawn, since runs are only drawn when the value changes.
                                diff = 1;
                            }

                            if (diff < 0)
                            {
                                tempSign = -1;
                            }
                            // Flat columns only lengthen the run, and nothing is drawn until the
                            // value changes.
                            if (diff != 0)
                            {
                                // vertical line
                                buffSize = 4 * (i - ctr) + 4 * decodedGroupVector[i - ctr] * plotterWidth;

                                // A run start past the pixel area is pinned to maxPixNumber and
                                // ends the row loop after this item.
                                if (buffSize > maxPixNumber)
                                {
                                    buffSize = maxPixNumber;
                                    maxPixelNumberReached = true;
                                }


                                index1 = buffSize;
                                // Alpha step per column along the run. For a 4-column run at alpha
                                // 255 it is 63.
                                gradientPixels = alpha[j] / ctr;
                                for (int i1 = 0; i1 < ctr; i1++)
                                {
                                    pixels[buffSize] = mixedSignal.blueColor[j];
                                    pixels[buffSize + 1] = mixedSignal.greenColor[j];
                                    pixels[buffSize + 2] = mixedSignal.redColor[j];
                                    pixels[buffSize + 3] = (byte)alpha[j];

                                    buffSize = index1 + 4 * i1;

                                    // The pixel one row toward the coming step. If the step goes
                                    // the same way as the previous one, its alpha ramps up along
                                    // the run while the row on the other side ramps down,
                                    // smoothing the slope.
                                    int vector1 = buffSize + 4 * plotterWidth * tempSign;
                                    if (sign == tempSign)
                                    {
                                        pixels[vector1] = mixedSignal.blueColor[j];
                                        pixels[vector1 + 1] = mixedSignal.greenColor[j];
                                        pixels[vector1 + 2] = mixedSignal.redColor[j];
                                        byte temp = (byte)(i1 * gradientPixels);
                                        // Alpha is only ever raised, so overlapping ramps keep the
                                        // brighter of the two values.
                                        if (pixels[vector1 + 3] < temp)
                                        {
                                            pixels[vector1 + 3] = temp;    // alpha  byte
                                        }

                                        vector1 = buffSize - 4 * plotterWidth * tempSign;

                                        // Clamps the neighbour index at the top of the buffer,
                                        // which happens when the run lies on row 0.
                                        if (vector1 < 0)
                                        {
                                            vector1 = 0;
                                        }

                                        pixels[vector1] = mixedSignal.blueColor[j];
                                        pixels[vector1 + 1] = mixedSignal.greenColor[j];
                                        pixels[vector1 + 2] = mixedSignal.redColor[j];
                                        temp = (byte)(alpha[j] - temp);
                                        if (pixels[vector1 + 3] < temp)
                                        {
                                            pixels[vector1 + 3] = temp;    // alpha  byte
                                        }
                                    }
                                    else
                                    {
                                        pixels[vector1] = mixedSignal.blueColor[j];
                                        pixels[vector1 + 1] = mixedSignal.greenColor[j];
                                        pixels[vector1 + 2] = mixedSignal.redColor[j];
                                        pixels[vector1 + 3] = (byte)alpha[j];    // alpha  byte
                                    }
                                    buffSize = index1 + 4 * i1;
                                }

                                // The step direction is remembered for the next run's shading, and
                                // a new run of one column begins.
                                sign = tempSign;
                                ctr = 1;



                                // connect the two analog pixels from the last point to the present analog point at the same x value

                                buffSize = 4 * (i - 1) + 4 * decodedGroupVector[i - 1] * plotterWidth;
                                // The vertical connector starts at the previous column's point.
                                index1 = buffSize;

                                // Alpha step per row of the connector. A step of 4 rows at alpha
                                // 255 gives 63.
                                gradientPixels = alpha[j] / (tempSign * diff);               // this will not work well if low alpha level


                                int c1 = 0;
                                int a1 = 0;
                                // Multiplying both indexes by the sign lets one comparison walk
                                // downward or upward until the connector reaches the new point.
                                while (buffSize * tempSign < pixelPerforationHigh * tempSign)
                                {
                                    int extraPixelVector = buffSize;
                                    pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                    pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                    pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                    pixels[extraPixelVector + 3] = (byte)alpha[j];
                                    // Each connector row is drawn at full alpha. The right
                                    // neighbour's alpha ramps up (0, 63, 126, 189 for a 4-row
                                    // step) and the left neighbour's ramps down from 255.
                                    byte temp = (byte)(c1 * gradientPixels);

                                    extraPixelVector = buffSize + 4;
                                    pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                    pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                    pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                    if (pixels[extraPixelVector + 3] < temp)
                                    {
                                        pixels[extraPixelVector + 3] = temp;    // alpha  byte
                                    }

                                    if (i > 1)
                                    {
                                        extraPixelVector = buffSize - 4;
                                        pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                        pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                        pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                    }
                                    temp = (byte)(alpha[j] - temp);
                                    if (pixels[extraPixelVector + 3] < temp)
                                    {
                                        pixels[extraPixelVector + 3] = temp;
                                    }

                                    // Moves one row per iteration in the step direction. a1 / diff
                                    // stays 0 while a1 is smaller in size than diff, so the
                                    // connector stays in the same column.
                                    buffSize = index1 + 4 * (a1 / diff) + 4 * a1 * plotterWidth;

                                    c1++;
                                    a1 += tempSign;
                                }

                            }
                            else
                            {
                                // An equal value extends the current flat run by one column.
                                ctr++;
                            }
                        }
                    }
                    else
                    {
                        // ******************************************************************
                        // this is for a digital signal, character decoding then need to be done

                        double numberOfDigitalSamples = 1d * mixedSignal.numberOfelementsInTheGroup[thegroup] / 4;
                        // Digits needed per value: bits / 4 for hex and bits / 3 for octal,
                        // rounded up below. A 10-bit group gives 3 hex digits and 4 octal digits.
                        double numberOfDigitalSamplesOthers = 1d * mixedSignal.numberOfelementsInTheGroup[thegroup] / 3;
                        string code = "";

                        // For protocols the digit counts come from the decoded word instead of the
                        // channel count. SPI (code 0) uses bits per word, and QSPI (code 1) packs
                        // 4 bits per clock. All other protocols produce bytes, so they get 2 hex
                        // and 3 octal digits.
                        if (mixedSignal.isTheGroupAProtocol[thegroup] == true)
                        {
                            if (mixedSignal.protocolCode[thegroup] == 0)
                            {
                                numberOfDigitalSamples = 1d * mixedSignal.SPINumberOfBitsToDecode[thegroup] / 4;
                                numberOfDigitalSamplesOthers = 1d * mixedSignal.SPINumberOfBitsToDecode[thegroup] / 3;
                            }
                            else if (mixedSignal.protocolCode[thegroup] == 1)
                            {
                                numberOfDigitalSamples = 1d * mixedSignal.SPINumberOfBitsToDecode[thegroup];
                                numberOfDigitalSamplesOthers = 4 * 1d * mixedSignal.SPINumberOfBitsToDecode[thegroup] / 3;
                            }
                            else
                            {
                                numberOfDigitalSamples = 2;
                                numberOfDigitalSamplesOthers = 3;

                            }
                        }

                        // Rounds the digit counts up. For example, 2.5 hex digits become 3 and
                        // 3.33 octal digits become 4.
                        int indexToDecodeDigitalData = (int)(numberOfDigitalSamples);
                        int indexToDecodeOthers = (int)(numberOfDigitalSamplesOthers);
                        if (1d * numberOfDigitalSamples > indexToDecodeDigitalData)
                        {
                            indexToDecodeDigitalData++;
                        }
                        if (1d * numberOfDigitalSamplesOthers > indexToDecodeOthers)
                        {
                            indexToDecodeOthers++;
                        }

                        // 2^n is the largest code plus one, and its decimal text is used as the
                        // width of the widest expected label. 8 bits gives "256", padded with
                        // three spaces in octal mode.
                        int alphabet = (int)System.Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[thegroup]);

                        code = System.Convert.ToString(alphabet);
                        if(mixedSignal.isGroupDisplayedInOctalFormat[thegroup] == true)
                        {
                            code = "   " + code;
                        }

                        // Width in device-independent pixels of the widest code in 12-point Arial.
                        // It sets a minimum label width for this group.
                        FormattedText MaxCodeWidth = new FormattedText(code, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
                        int maxWidth = (int)MaxCodeWidth.Width;

                        // no more code and character lables to be displayed
                        labelCoding.Content = "";

                        // The label brush copies the row colour and alpha. Color.FromArgb takes
                        // alpha, red, green and blue in that order.
                        Brush brush = new SolidColorBrush(Color.FromArgb((byte)alpha[j], mixedSignal.redColor[j], mixedSignal.greenColor[j], mixedSignal.blueColor[j]));
                        labelCoding.Foreground = brush;
                            
                        // labelCoding is placed at the middle of this row.
                        labelCoding.Margin = new Thickness(0, pixelIndex + distanceBetweenTwoSlots + testItemHeight/2, 0, 0);
                        bool msgPresence = false;
                        string label = "";
                        prevLabelStartPosition = 0;
                        int labelStartPixel = 0;

                        int charWidthPixel = 0;
                        int prevCharWidthPixel = 0;
                        int pixelValleyIndex = 0;
                        
                        // Scans for value changes from the current taper width onward. At each
                        // change a label is built for the value before the change, spanning from
                        // prevLabelStartPosition to the change.
                        for (int i = transitionNumberOfPixels; i < plotterWidth; i++)
                        {
                            int i1 = i - 1;
                            // Protects the first comparison when the taper width is 0 or 1, which
                            // would otherwise read column −1.
                            if (i1 < 1)
                            {
                                i1 = 1;
                            }
                            // A change between adjacent columns marks a bus transition, where a
                            // label ends and a new segment begins.
                            if (decodedGroupVector[i] != decodedGroupVector[i1])
                            {
                                Label m_Lbl = new Label();
                                m_Lbl.Background = Brushes.Transparent;
                                m_Lbl.BorderBrush = Brushes.Transparent;

                                m_Lbl.Foreground = brush;



                                // The label ends half a taper before the transition. Negative
                                // widths are clamped to 0.
                                int w = i - prevLabelStartPosition - transitionNumberOfPixels/2;
                                if (w < 0)
                                {
                                    w = 0;
                                }
                                m_Lbl.Width = w;
                                if (m_Lbl.Width < 0)
                                {
                                    m_Lbl.Width = 0;
                                }
                                m_Lbl.Height = testItemHeight;

                                m_Lbl.HorizontalAlignment = HorizontalAlignment.Left;
                                m_Lbl.VerticalAlignment = VerticalAlignment.Top;
                                // The label's left edge is the previous segment start, and its top
                                // sits just under the high line of this row.
                                m_Lbl.Margin = new Thickness(prevLabelStartPosition, pixelIndex + 2 * distanceBetweenTwoSlots + 2, 0, 0);

                                m_Lbl.FontSize = 12;
                                m_Lbl.FontFamily = new FontFamily("Arial");
                                m_Lbl.FontWeight = FontWeights.Normal;
                                m_Lbl.HorizontalContentAlignment = HorizontalAlignment.Center;
                                m_Lbl.VerticalContentAlignment = VerticalAlignment.Center;

                                // Marker labels set this so they are shown even when the segment
                                // is too narrow for the text.
                                bool showEvenIfQuickTransition = false;
                                msgPresence = false;
                                // Values of one million and above are decoder markers. 1000000 is
                                // a blank segment; 1000001 to 1000005 are the I2C start, ACK,
                                // NACK, repeated start and stop; 1000006 and 1000007 are the SIM
                                // parity-error and garbled-data codes.
                                if (decodedGroupVector[i1] > 999999)
                                {
                                    if (decodedGroupVector[i1] == 1000000)  // a string between two transitions
                                    {
                                        code = "";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000001)  // a string between two transitions
                                    {
                                        code = "S";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000002)  // a string between two transitions
                                    {
                                        code = "A";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000003)  // a string between two transitions
                                    {
                                        code = "N";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000004)  // a string between two transitions
                                    {
                                        code = "SR";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000005)  // a string between two transitions
                                    {
                                        code = "P";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000006)  // a string between two transitions
                                    {
                                        code = "PE";
                                        showEvenIfQuickTransition = true;
                                    }
                                    if (decodedGroupVector[i1] == 1000007)  // a string between two transitions
                                    {
                                        code = "GE";
                                        showEvenIfQuickTransition = true;
                                    }
                                }
                                else
                                {
                                    // I2C command bytes arrive tagged as 500000 plus the byte. The
                                    // tag is removed, the low bit picks "W:" for even or "R:" for
                                    // odd, and the value is halved. For example, 500161 gives "R:"
                                    // and 80.
                                    if (decodedGroupVector[i1] > 499999 && decodedGroupVector[i1] < 699999)  // i2c read and write messages
                                    {
                                        msgPresence = true;
                                        decodedGroupVector[i1] = decodedGroupVector[i1] - 500000;

                                        if (decodedGroupVector[i1] % 2 == 0)
                                        {
                                            label = "W:";
                                        }
                                        else
                                        {
                                            label = "R:";
                                        }

                                        decodedGroupVector[i1] = decodedGroupVector[i1] / 2;
                                    }
                                    // The format checks run in sequence, and each one overwrites
                                    // code. If several formats are enabled, the last one wins, in
                                    // the order decimal, binary, hex, octal, ASCII, HTML.
                                    if (mixedSignal.isGroupDisplayedInDecimalFormat[thegroup] == true)
                                    {
                                        code = System.Convert.ToString(decodedGroupVector[i1]);
                                        // Signed decimal for n bits. With 8 bits, 200 shows as
                                        // "-56" (256 − 200) and 100 as "+100".
                                        if (mixedSignal.isGroupDisplayedIn2sComplementFormat[thegroup])
                                        {
                                            int maxValue = (int)System.Math.Pow(2, (mixedSignal.numberOfelementsInTheGroup[thegroup] - 1)) - 1;

                                            if (decodedGroupVector[i1] > maxValue)
                                            {
                                                int decodedValue = (int)System.Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[thegroup]) - decodedGroupVector[i1];
                                                code = "-" + System.Convert.ToString(decodedValue);
                                            }
                                            else
                                            {
                                                code = "+" + System.Convert.ToString(decodedGroupVector[i1]);
                                            }
                                        }

                                    }
                                    if (mixedSignal.isGroupDisplayedInBinaryFormat[thegroup] == true)
                                    {
                                        // Binary text is left-padded with zeros: to bits per word
                                        // for SPI, 4 × bits for QSPI, and 2 × the configured bit
                                        // count for the other protocols. Plain groups are padded
                                        // to their channel count.
                                        string intermediateformat = System.Convert.ToString(decodedGroupVector[i1], 2);

                                        if (mixedSignal.isTheGroupAProtocol[thegroup] == true)
                                        {
                                            int samplesReq = 2;
                                            if (mixedSignal.protocolCode[thegroup] == 0)
                                            {
                                                samplesReq = 1;
                                            }
                                            if (mixedSignal.protocolCode[thegroup] == 1)
                                            {
                                                samplesReq = 4;
                                            }
                                            while (intermediateformat.Length < samplesReq * mixedSignal.SPINumberOfBitsToDecode[thegroup])
                                            {
                                                intermediateformat = "0" + intermediateformat;
                                            }
                                        }
                                        else
                                        {
                                            while (intermediateformat.Length < mixedSignal.numberOfelementsInTheGroup[thegroup])
                                            {
                                                intermediateformat = "0" + intermediateformat;
                                            }
                                        }

                                        code = intermediateformat + "b";
                                    }

                                    if (mixedSignal.isGroupDisplayedInHexFormat[thegroup] == true)
                                    {
                                        

                                        int hexTest = decodedGroupVector[i1];
                                        // The "X" format with a digit count pads with leading
                                        // zeros. With 3 digits, 42 becomes "02A".
                                        string myHex = hexTest.ToString("X" + System.Convert.ToString(indexToDecodeDigitalData));
                                        code = myHex + "h";
                                    }
                                    if (mixedSignal.isGroupDisplayedInOctalFormat[thegroup] == true)
                                    {
                                        // Octal text is zero-padded to the rounded-up digit count
                                        // and given the "'o" suffix.
                                        string intermediateformat = System.Convert.ToString(decodedGroupVector[i1], 8);
                                        while (intermediateformat.Length < indexToDecodeOthers)
                                        {
                                            intermediateformat = "0" + intermediateformat;
                                        }
                                        code = intermediateformat + "'o";
                                    }
                                    if (mixedSignal.isGroupDisplayedInASCIIFormat[thegroup] == true)
                                    {
                                        int intermediateval = decodedGroupVector[i1];
                                        // The value is cast directly to a UTF-16 character, so
                                        // codes outside the printable range produce control
                                        // characters.
                                        char temp = (char)intermediateval;
                                        code = System.Convert.ToString(temp);


                                    }

                                    if (mixedSignal.isGroupDisplayedInHTMLFormat[thegroup] == true)
                                    {
                                        // Shows the value as an HTML numeric character reference,
                                        // for example "&#65;".
                                        code = "&#" + System.Convert.ToString(decodedGroupVector[i1]) + ";";
                                    }
                                }

                                if(msgPresence == true)
                                {
                                    code = label + code;
                                }
                                m_Lbl.Content = code;

                                // Stores the label text for every column of the segment, leaving
                                // out its first three columns.
                                for(int labelPixel = prevLabelStartPosition + 3; labelPixel < i; labelPixel++)
                                {
                                    plotlabels[thegroup, labelPixel] = code;
                                }

                                // Measures the label at the same font and size used for display,
                                // then applies the minimum width and a 20-pixel margin before
                                // comparing with the widest label seen so far.
                                FormattedText fmtCode = new FormattedText(code, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
                                charWidthPixel = (int)fmtCode.Width;

                                if(charWidthPixel < maxWidth)
                                {
                                    charWidthPixel = maxWidth;
                                }

                                charWidthPixel = charWidthPixel + 20;

                                if (charWidthPixel > maxNumberOfPixelsCharactersInThisRun)
                                {
                                    maxNumberOfPixelsCharactersInThisRun = charWidthPixel;
                                }
                                // transitionSpacing is the distance in columns since the previous
                                // transition. The label is added only if that exceeds its width
                                // plus 10 pixels, or if it is a marker.
                                int transitionSpacing = i - prevCharWidthPixel;

                                // don't push out the image if the space is too big, so use the prior sized one if convenient, but let it stand out anyway if it is important
                                if (transitionSpacing - 10 > charWidthPixel || showEvenIfQuickTransition)
                                {
                                    screenGrid.Children.Add(m_Lbl);
                                }

                                // Taper width for the next transition is the spacing divided by
                                // 10, capped at 6. A 45-column segment gives 4, and a 200-column
                                // one gives 6.
                                transitionNumberOfPixels = transitionSpacing/10; 

                                if(transitionNumberOfPixels > 6)
                                {
                                    transitionNumberOfPixels = 6;
                                }

                                // The next segment starts half a taper before the transition,
                                // clamped at column 0.
                                prevLabelStartPosition = i - transitionNumberOfPixels / 2;
                                if (prevLabelStartPosition < 0)
                                {
                                    prevLabelStartPosition = 0;
                                }
                                // By default the horizontal bus lines run from labelStartPixel to
                                // the new segment start, with the top line at h3 + 6 rows below
                                // pixelIndex. That matches the channel high row, pixelIndex + 12.
                                int j1 = 0;
                                int k1 = prevLabelStartPosition;
                                int pixelValleyIndex2 = labelStartPixel;
                                int h3 = distanceBetweenTwoSlots;

                                // vertical line
                                if(decodedGroupVector[i1] == 1000000)
                                {
                                    // A blank segment is drawn as a single line at mid-height,
                                    // extended by half a taper at both ends because no tapers are
                                    // drawn for it.
                                    h3 = distanceBetweenTwoSlots + testItemHeight/2;
                                    pixelValleyIndex2 = labelStartPixel - transitionNumberOfPixels/2;
                                    k1 = prevLabelStartPosition + transitionNumberOfPixels/2;
                                }
                                else
                                {
                                    // Draws one pixel per row over the lower half, moving right by
                                    // 4 × k × taper / testItemHeight bytes from the offset held in
                                    // pixelValleyIndex. With the upper stroke below this forms a
                                    // "<" whose point is at mid-height.
                                    for (int k = testItemHeight / 2; k < testItemHeight; k++)
                                    {
                                        // gradual taper reaching half the line height with half the number of pixels as the transitions
                                        int diffent = 4 * k * transitionNumberOfPixels / testItemHeight;

                                        // pixelValleyIndex still holds the segment start stored by
                                        // the previous transition, or 0 before the first.
                                        int extraPixelVector = pixelValleyIndex + 4 * (k * plotterWidth) + diffent;
                                        // Rounds the byte index up to the next pixel boundary.
                                        // 4803 becomes 4804, and an index already on a boundary
                                        // such as 4800 also moves on by one pixel, to 4804.
                                        extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;
                                        // entend to the left
                                        if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                        {
                                            // Only indexes between maxPixNumber / 16 and
                                            // maxPixNumber minus maxPixNumber / 512 are written.
                                            // At width 1200 that leaves out the first 143,100
                                            // bytes (about 29.8 rows) and the last 4,471 bytes.
                                            pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                            pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                            pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                            pixels[extraPixelVector + 3] = (byte)alpha[j];
                                        }
                                    }

                                    // The upper stroke starts half a row band higher and 6 × taper
                                    // bytes to the right, then moves left as k grows, meeting the
                                    // lower stroke at mid-height.
                                    j1 = pixelValleyIndex - 4 * (testItemHeight/2 * plotterWidth) + 6 * transitionNumberOfPixels;

                                    for (int k = testItemHeight / 2; k < testItemHeight; k++)
                                    {
                                        // gradual taper reaching half the line height with half the number of pixels as the transitions
                                        int diffent = -(4 * k * transitionNumberOfPixels) / testItemHeight;

                                        int extraPixelVector = j1 + 4 * (k * plotterWidth) + diffent;
                                        extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;
                                        // entend to the left
                                        if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                        {
                                            pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                            pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                            pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                            pixels[extraPixelVector + 3] = (byte)alpha[j];
                                        }
                                    }
                                }

                                // Draws the horizontal lines of the finished segment. For example,
                                // with pixelIndex 22 and h3 6 the top line lies on row 34.
                                for (j1 = pixelValleyIndex2; j1 < k1; j1++)
                                {
                                    pixelValleyIndex = 4 * (j1 + pixelIndex * plotterWidth + (h3 + distanceBetweenTwoSlots) * plotterWidth);
                                    // Indexes past the pixel area are pinned to maxPixNumber and
                                    // end the row loop after this item.
                                    if (pixelValleyIndex > maxPixNumber)
                                    {
                                        pixelValleyIndex = maxPixNumber;
                                        maxPixelNumberReached = true;
                                    }
                                    pixels[pixelValleyIndex] = mixedSignal.blueColor[j];
                                    pixels[pixelValleyIndex + 1] = mixedSignal.greenColor[j];
                                    pixels[pixelValleyIndex + 2] = mixedSignal.redColor[j];
                                    pixels[pixelValleyIndex + 3] = (byte)alpha[j];

                                    // Valued segments also get a bottom line testItemHeight rows
                                    // lower. Blank segments keep only their single middle line.
                                    if (decodedGroupVector[i1] != 1000000)
                                    {
                                        pixelValleyIndex = pixelValleyIndex + 4 * testItemHeight * plotterWidth;
                                        pixels[pixelValleyIndex] = mixedSignal.blueColor[j];
                                        pixels[pixelValleyIndex + 1] = mixedSignal.greenColor[j];
                                        pixels[pixelValleyIndex + 2] = mixedSignal.redColor[j];
                                        pixels[pixelValleyIndex + 3] = (byte)alpha[j];
                                    }
                                }



                                // has to do a gradual attenuation of the pixels
                                pixelValleyIndex = 4 * (prevLabelStartPosition - 1 + pixelIndex * plotterWidth + 2 * distanceBetweenTwoSlots * plotterWidth);

                                // vertical line

                                if (decodedGroupVector[i1 - 1] != 1000000)
                                {
                                    // Unless the value two columns back was blank, two strokes are
                                    // drawn around the new segment start. The lower one moves left
                                    // from 4 × taper bytes toward 0, and the upper one moves right
                                    // from 0 to 2 × taper bytes, forming a ">" with its point at
                                    // mid-height.
                                    for (int k = testItemHeight / 2; k < testItemHeight; k++)
                                    {
                                        // gradual taper reaching half the line height with half the number of pixels as the transitions
                                        int diffent = -4 * transitionNumberOfPixels + 4 * k * transitionNumberOfPixels / testItemHeight;

                                        int extraPixelVector = pixelValleyIndex + 4 * (k * plotterWidth) - diffent;
                                        extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;
                                        // entend to the left
                                        if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                        {
                                            pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                            pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                            pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                            pixels[extraPixelVector + 3] = (byte)alpha[j];
                                        }
                                    }

                                    // The upper stroke starts half a row band higher and 2 × taper
                                    // bytes to the right of the segment start.
                                    j1 = pixelValleyIndex - 4 * (testItemHeight / 2 * plotterWidth) + 2 * transitionNumberOfPixels;

                                    for (int k = testItemHeight / 2; k < testItemHeight; k++)
                                    {
                                        // gradual taper reaching half the line height with half the number of pixels as the transitions
                                        int diffent = -4 * transitionNumberOfPixels + 4 * k * transitionNumberOfPixels / testItemHeight;

                                        int extraPixelVector = j1 + 4 * (k * plotterWidth) + diffent;
                                        extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;
                                        // entend to the left
                                        if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                        {
                                            pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                            pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                            pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                            pixels[extraPixelVector + 3] = (byte)alpha[j];
                                        }
                                    }

                                }

                                // Stores the new segment start (top-line row, one column before
                                // prevLabelStartPosition). The next transition's "<" strokes and
                                // the final segment read this value.
                                pixelValleyIndex = 4 * (prevLabelStartPosition - 1 + pixelIndex * plotterWidth + 2 * distanceBetweenTwoSlots * plotterWidth);



                                // prevCharWidthPixel marks this transition for the spacing
                                // measured at the next one.
                                prevCharWidthPixel = i;
                                // Skips the taper columns, so a second change inside a taper is
                                // not taken as a new transition.
                                i += transitionNumberOfPixels;
                            }
                            // labelStartPixel, where the next horizontal lines begin, is the
                            // segment start plus one taper. It only moves once the scan is past
                            // twice the taper width.
                            if (i > 2 * transitionNumberOfPixels)
                            {
                                labelStartPixel = prevLabelStartPosition + transitionNumberOfPixels;
                            }
                        }
                        ///**********************************************************************
                        // This is for the last transition pixel only^^^^

                        Label m_LbltoFill = new Label();
                        // The last segment has no closing transition, so a label reaching to the
                        // right edge is built here in the same way as in the loop.
                        m_LbltoFill.Background = Brushes.Transparent;
                        m_LbltoFill.BorderBrush = Brushes.Transparent;

                        m_LbltoFill.Foreground = brush;



                        // Width from the last segment start to the right edge minus half a taper,
                        // clamped at 0.
                        int widPixel = plotterWidth - prevLabelStartPosition - transitionNumberOfPixels/2;
                        if (widPixel < 0)
                        {
                            widPixel = 0;
                        }
                        m_LbltoFill.Width = widPixel;
                        if (m_LbltoFill.Width < 0)
                        {
                            m_LbltoFill.Width = 0;
                        }
                        m_LbltoFill.Height = testItemHeight;

                        m_LbltoFill.HorizontalAlignment = HorizontalAlignment.Left;
                        m_LbltoFill.VerticalAlignment = VerticalAlignment.Top;
                        m_LbltoFill.Margin = new Thickness(prevLabelStartPosition, pixelIndex + 2 * distanceBetweenTwoSlots + 2, 0, 0);

                        m_LbltoFill.FontSize = 12;
                        m_LbltoFill.FontFamily = new FontFamily("Arial");
                        m_LbltoFill.FontWeight = FontWeights.Normal;
                        m_LbltoFill.HorizontalContentAlignment = HorizontalAlignment.Center;
                        m_LbltoFill.VerticalContentAlignment = VerticalAlignment.Center;

                        bool showEvenIfQuickTransition1 = false;
                        msgPresence = false;
                        // The last column's value decides the text and line style of the final
                        // segment.
                        int indexLast = plotterWidth - 1;
                        // Same marker mapping as in the transition loop.
                        if (decodedGroupVector[indexLast] > 999999)
                        {
                            if (decodedGroupVector[indexLast] == 1000000)  // a string between two transitions
                            {
                                code = "";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000001)  // a string between two transitions
                            {
                                code = "S";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000002)  // a string between two transitions
                            {
                                code = "A";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000003)  // a string between two transitions
                            {
                                code = "N";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000004)  // a string between two transitions
                            {
                                code = "SR";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000005)  // a string between two transitions
                            {
                                code = "P";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000006)  // a string between two transitions
                            {
                                code = "PE";
                                showEvenIfQuickTransition1 = true;
                            }
                            if (decodedGroupVector[indexLast] == 1000007)  // a string between two transitions
                            {
                                code = "GE";
                                showEvenIfQuickTransition1 = true;
                            }
                        }
                        else
                        {
                            // Same I2C command tag handling as in the loop: subtract 500000, even
                            // gives "W:" and odd gives "R:", then halve.
                            if (decodedGroupVector[indexLast] > 499999 && decodedGroupVector[indexLast] < 699999)  // i2c read and write messages
                            {
                                msgPresence = true;
                                decodedGroupVector[indexLast] = decodedGroupVector[indexLast] - 500000;

                                if (decodedGroupVector[indexLast] % 2 == 0)
                                {
                                    label = "W:";
                                }
                                else
                                {
                                    label = "R:";
                                }

                                decodedGroupVector[indexLast] = decodedGroupVector[indexLast] / 2;
                            }

                            // Same signed decimal rule as in the loop, using the last column's
                            // value.
                            if (mixedSignal.isGroupDisplayedInDecimalFormat[thegroup] == true)
                            {
                                code = System.Convert.ToString(decodedGroupVector[indexLast]);
                                if (mixedSignal.isGroupDisplayedIn2sComplementFormat[thegroup])
                                {
                                    int maxValue = (int)System.Math.Pow(2, (mixedSignal.numberOfelementsInTheGroup[thegroup] - 1)) - 1;

                                    if (decodedGroupVector[indexLast] > maxValue)
                                    {
                                        int decodedValue = (int)System.Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[thegroup]) - decodedGroupVector[indexLast];
                                        code = "-" + System.Convert.ToString(decodedValue);
                                    }
                                    else
                                    {
                                        code = "+" + System.Convert.ToString(decodedGroupVector[indexLast]);
                                    }
                                }
                            }
                            if (mixedSignal.isGroupDisplayedInBinaryFormat[thegroup] == true)
                            {
                                string intermediateformat = System.Convert.ToString(decodedGroupVector[indexLast], 2);


                                // Here the binary padding is 4 × bits for QSPI and 1 × bits for
                                // the other protocols, and plain groups are padded to their
                                // channel count.
                                int samplesReq = 1;
                                if (mixedSignal.protocolCode[thegroup] == 1)
                                {
                                    samplesReq = 4;
                                }
                                if (mixedSignal.isTheGroupAProtocol[thegroup] == true)
                                {
                                    while (intermediateformat.Length < samplesReq * mixedSignal.SPINumberOfBitsToDecode[thegroup])
                                    {
                                        intermediateformat = "0" + intermediateformat;
                                    }
                                }
                                else
                                {
                                    while (intermediateformat.Length < mixedSignal.numberOfelementsInTheGroup[thegroup])
                                    {
                                        intermediateformat = "0" + intermediateformat;
                                    }
                                }

                                code = intermediateformat + "b";
                            }

                            if (mixedSignal.isGroupDisplayedInHexFormat[thegroup] == true)
                            {
                                // Zero-padded hex using the rounded-up digit count, with the "h"
                                // suffix.
                                int hexTest = decodedGroupVector[indexLast];
                                string myHex = hexTest.ToString("X" + System.Convert.ToString(indexToDecodeDigitalData));
                                code = myHex + "h";
                            }

                            // Zero-padded octal, with the "'o" suffix.
                            if (mixedSignal.isGroupDisplayedInOctalFormat[thegroup] == true)
                            {
                                string intermediateformat = System.Convert.ToString(decodedGroupVector[indexLast], 8);
                                while (intermediateformat.Length < indexToDecodeOthers)
                                {
                                    intermediateformat = "0" + intermediateformat;
                                }
                                code = intermediateformat + "'o";
                            }
                            if (mixedSignal.isGroupDisplayedInASCIIFormat[thegroup] == true)
                            {
                                int intermediateval = decodedGroupVector[indexLast];
                                char temp = (char)intermediateval;
                                code = System.Convert.ToString(temp);

                            }
                            if (mixedSignal.isGroupDisplayedInHTMLFormat[thegroup] == true)
                            {
                                code = "&#" + System.Convert.ToString(decodedGroupVector[indexLast]) + ";";
                            }
                        }

                        // vertical line
                        int pixelValleyIndex3 = distanceBetweenTwoSlots; // h
                        // The final lines start one taper past the last segment start and run to
                        // the right edge.
                        int k11 = prevLabelStartPosition + transitionNumberOfPixels;

                        // A blank final segment gets a single mid-height line starting half a
                        // taper earlier, with no tapers.
                        if (decodedGroupVector[indexLast] == 1000000)
                        {
                            pixelValleyIndex3 = distanceBetweenTwoSlots + testItemHeight/2;
                            k11 = k11 - transitionNumberOfPixels/2;
                        }
                        else
                        {
                            // The same "<" pair as in the loop, drawn from the segment start
                            // stored at the last transition.
                            for (int k = testItemHeight / 2; k < testItemHeight; k++)
                            {
                                // gradual taper reaching half the line height with half the number of pixels as the transitions
                                int diffent = 4 * k * transitionNumberOfPixels/testItemHeight;

                                int extraPixelVector = pixelValleyIndex + 4 * (k * plotterWidth) + diffent;
                                extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;

                                // entend to the right
                                if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                {
                                    pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                    pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                    pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                    pixels[extraPixelVector + 3] = (byte)alpha[j];
                                }
                            }

                            // The upper stroke starts half a row band higher and 6 × taper bytes
                            // to the right.
                            int pixelValleyIndex1 = pixelValleyIndex - 4 * (testItemHeight/2 * plotterWidth) + 6 * transitionNumberOfPixels;

                            for (int k = testItemHeight / 2; k < testItemHeight; k++)
                            {
                                // gradual taper reaching half the line height with half the number of pixels as the transitions
                                int diffent = -(4 * k * transitionNumberOfPixels)/testItemHeight;

                                int extraPixelVector = pixelValleyIndex1 + 4 * (k * plotterWidth) + diffent;
                                extraPixelVector = 4 - (extraPixelVector % 4) + extraPixelVector;
                                // entend to the left
                                if (extraPixelVector > (maxPixNumber / 16) && extraPixelVector < (maxPixNumber - ((int)maxPixNumber / 512)))
                                {
                                    pixels[extraPixelVector] = mixedSignal.blueColor[j];
                                    pixels[extraPixelVector + 1] = mixedSignal.greenColor[j];
                                    pixels[extraPixelVector + 2] = mixedSignal.redColor[j];
                                    pixels[extraPixelVector + 3] = (byte)alpha[j];
                                }
                            }
                        }

                        // Top line of the final segment, or its middle line when the segment is
                        // blank.
                        for (int i = k11; i < plotterWidth; i++)
                        {
                            pixelValleyIndex = 4 * (i + pixelIndex * plotterWidth + (pixelValleyIndex3 + distanceBetweenTwoSlots) * plotterWidth);
                            pixels[pixelValleyIndex] = mixedSignal.blueColor[j];
                            pixels[pixelValleyIndex + 1] = mixedSignal.greenColor[j];
                            pixels[pixelValleyIndex + 2] = mixedSignal.redColor[j];
                            pixels[pixelValleyIndex + 3] = (byte)alpha[j];
                        }

                        // Valued final segments also get a bottom line testItemHeight rows below
                        // the top line.
                        if (decodedGroupVector[indexLast] != 1000000)
                        {
                            for (int i = k11; i < plotterWidth; i++)
                            {
                                // The row pixelIndex + testItemHeight + 12 is the same bottom row
                                // used by the loop's bottom lines.
                                pixelValleyIndex = 4 * (i + (testItemHeight + pixelIndex) * plotterWidth + 2 * distanceBetweenTwoSlots * plotterWidth);
                                pixels[pixelValleyIndex] = mixedSignal.blueColor[j];
                                pixels[pixelValleyIndex + 1] = mixedSignal.greenColor[j];
                                pixels[pixelValleyIndex + 2] = mixedSignal.redColor[j];
                                pixels[pixelValleyIndex + 3] = (byte)alpha[j];
                            }
                        }

                        if (msgPresence == true)
                        {
                            code = label + code;
                        }
                        m_LbltoFill.Content = code;

                        // Stores the final label text for every column of the last segment except
                        // its first three.
                        for (int j1 = prevLabelStartPosition + 3; j1 < plotterWidth; j1++)
                        {
                            plotlabels[thegroup, j1] = code;
                        }

                        FormattedText fmtCode2 = new FormattedText(code, CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
                        charWidthPixel = (int)fmtCode2.Width;

                        // The final label is compared against its raw measured width, before the
                        // maxWidth floor below is applied.
                        if (plotterWidth - prevLabelStartPosition - 10 > charWidthPixel || showEvenIfQuickTransition1)
                        {
                            screenGrid.Children.Add(m_LbltoFill);
                        }

                        // The minimum width and 20-pixel margin are applied after the visibility
                        // decision, for the widest-label tracking only.
                        if (charWidthPixel < maxWidth)
                        {
                            charWidthPixel = maxWidth;
                        }

                        charWidthPixel = charWidthPixel + 20;

                        if (charWidthPixel > maxNumberOfPixelsCharactersInThisRun)
                        {
                            maxNumberOfPixelsCharactersInThisRun = charWidthPixel;
                        }
                    }
                }

                // After an overflow no further items are drawn. Otherwise pixelIndex advances by
                // testItemHeight + 6, which is exactly the item height, for example 40 for a
                // 40-pixel item.
                if (maxPixelNumberReached == true)
                {
                    break;
                }


                //*********************************************************************
                // Now move to the next line of data
                pixelIndex = testItemHeight + pixelIndex + distanceBetweenTwoSlots;
            }

            // clear space below the plotter
            for (int i = 0; i < 2; i++)
            {
                // Zeroes pixel columns 0 and 1 over the full height, making them fully
                // transparent.
                for (int i1 = 0; i1 < plotterHeight; i1++)
                {
                    int contrastPixel = 4 * (i + i1 * plotterWidth);
                    pixels[contrastPixel] = 0;
                    pixels[contrastPixel + 1] = 0;
                    pixels[contrastPixel + 2] = 0;
                    pixels[contrastPixel + 3] = 0;
                }
            }
            // *******************************************************************
            // transfer history logic samples to crediting

            if (keepData == true)
            {
                // Each frame, history alpha bytes above 130 drop by 8, and each history byte keeps
                // the larger of its own value and the new frame's value. The result then replaces
                // the frame. A pixel drawn once at 255 fades over 16 frames to 127 and stays
                // there.
                for (int i = 0; i < historyPixels.Length; i++)
                {
                    // Every fourth byte of a BGRA buffer is alpha, so only alpha fades. Colour
                    // bytes only follow the maximum.
                    if (((i + 1) % 4) == 0)
                    {
                        if (historyPixels[i] > 130)
                        {
                            historyPixels[i] = (byte)(historyPixels[i] - 8);
                        }

                    }

                    if (historyPixels[i] < pixels[i])
                    {
                        historyPixels[i] = pixels[i];
                    }

                    pixels[i] = historyPixels[i];
                }
            }

            // Only changes of more than 18 pixels are published, so small width changes between
            // frames do not resize the label column. Going from 21 to 35 is ignored, while going
            // to 40 is published.
            if(Math.Abs(maxNumberOfPixelsCharactersInThisRun - mixedSignal.maxNumberOfPixelsCharactersInThedataFormat) > 18)
            {
                mixedSignal.maxNumberOfPixelsCharactersInThedataFormat = maxNumberOfPixelsCharactersInThisRun;
            }

            // The published width never goes below mixedSignal.minLabelWidth.
            if(mixedSignal.maxNumberOfPixelsCharactersInThedataFormat < mixedSignal.minLabelWidth)
            {
                mixedSignal.maxNumberOfPixelsCharactersInThedataFormat = mixedSignal.minLabelWidth;
            }
            
            // The stride is one row of BGRA bytes. It matches the bitmap because update keeps
            // img.Width equal to plotterWidth.
            output.WritePixels(rect, pixels, 4 * plotterWidth, 0);
            img.Source = output;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: An update immage method
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// Each group that is a protocol gets a special protocol decoder. Each protocol is decoded over the memory
        /// locatoin that can only be seen on the plotter
        /// &#160;
        /// &#160;
        /// Currently supported protocols are SPI, I2C, 1wire, and SIM
        /// </summary>
        /// <param name="groupIndex">The group index being analyzed. A group with one high pixel is also counted as a group, so groupIndex = item index - 4. If the first two items in the lister box are analog signals and channels 0 and 1, then row index 2 (3rd row) is actually the first group index = 0 row and index 6 (7th row) would be teh fourth group index (index = 3) row</param>
        /// <returns></returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: Group Decoder method
        // ___________________________________________________________________________________________________________________________________________________
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            // Filled with zeros, which is the result for a protocol code outside 0 to 4.
            int[] groupVector;
            groupVector = new int[plotterWidth];

            if (mixedSignal.isTheGroupAProtocol[groupIndex] == true)
            {
                // Codes 0 and 1 share the SPI decoder, which handles plain SPI and the four-line
                // variant.
                if(mixedSignal.protocolCode[groupIndex] == 0 || mixedSignal.protocolCode[groupIndex] == 1)
                {
                    groupVector = decodeSPI(groupIndex);
                }
                if(mixedSignal.protocolCode[groupIndex] == 2)
                {
                    groupVector = decodeI2C(groupIndex);
                }
                if(mixedSignal.protocolCode[groupIndex] == 3)
                {
                    groupVector = decodeSIM(groupIndex);
                }
                if (mixedSignal.protocolCode[groupIndex] == 4)
                {
                    groupVector = decode1Wire(groupIndex);
                }
            }
            else
            {
                // A plain group packs its channel bits into one integer per column.
                bool reverseTheGroup = false;

                // Only the first two channel entries are compared to find the listing order.
                if (mixedSignal.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    // With isMsbMsb, the higher-numbered channel always becomes the most
                    // significant bit. For channels {5, 4, 3} the order is reversed, giving
                    // weights 4, 2, 1. For {3, 4, 5} it is kept, giving weights 1, 2, 4. With the
                    // flag off, the lowest-numbered channel becomes the MSB.
                    if (mixedSignal.isMsbMsb[groupIndex] == true)
                    {
                        if (mixedSignal.groups[groupIndex, 1] < mixedSignal.groups[groupIndex, 0])
                        {
                            reverseTheGroup = true;
                        }
                    }
                    else
                    {
                        if (mixedSignal.groups[groupIndex, 1] > mixedSignal.groups[groupIndex, 0])
                        {
                            reverseTheGroup = true;
                        }
                    }
                }
                for (int j = 0; j < plotterWidth; j++)
                {
                    groupVector[j] = 0;

                    // Each group channel adds 2^index to the column's value when its bit is set in
                    // that column.
                    for (int i = 0; i < mixedSignal.numberOfelementsInTheGroup[groupIndex]; i++)
                    {
                        int index = i;
                        if (reverseTheGroup == true)
                        {
                            index = mixedSignal.numberOfelementsInTheGroup[groupIndex] - index - 1;
                        }

                        // Channel numbers 0 to 15 index bitValue rows. Rows 0 to 7 come from
                        // dataLogic2 and rows 8 to 15 from dataLogic1.
                        int item = mixedSignal.groups[groupIndex, i];

                        if (bitValue[item, j] == true)
                        {
                            groupVector[j] = groupVector[j] + (int)Math.Pow(2, index);
                        }
                    }
                }
            }

            return groupVector;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: Group Decoder method
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// This is the callback function that the main screen update timer will call. It manages the status of the overall plotter buffer, the restricted logic items to be analyzed
        /// to suit the visible mixed signal plotter window only.
        /// </summary>
        /// <param name="sender">the timer dispatcher</param>
        /// <param name="e">the event args</param>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The display update method. This method gets called 60 times/second
        // ___________________________________________________________________________________________________________________________________________________
        private void update(object sender, EventArgs e)
        {

            // In state-list mode nothing is drawn and the width is set to 0. That guarantees the
            // size check below fires on the first tick after the list closes.
            if (mixedSignal.showStateList == false)
            {
                // The pixel counts, plotterWidth and the widths of the grid, image and control
                // change together, so the stride and bitmap size in updateImage stay consistent.
                // The window-closed flag forces this once even when the width is unchanged.
                if (plotterWidth != mixedSignal.newPlotterWidth || mixedSignal.thelogicWindowHasJustBeenClosed == true)
                {
                    int itemWidth = mixedSignal.newPlotterWidth;
                    pixelSize = itemWidth * plotterHeight;
                    maxPixNumber = 4 * pixelSize;
                    plotterWidth = itemWidth;

                    screenGrid.Width = itemWidth;
                    img.Width = itemWidth;
                    Width = itemWidth;
                    mixedSignal.thelogicWindowHasJustBeenClosed = false;
                }

                // getBits runs before triggerTheSignal, so this frame shows bits from the data
                // copied on the previous tick.
                getBits();

                triggerTheSignal();


                // polarity is a field shared by all edge drawing, so it is reset before each
                // frame.
                polarity = -1;
                updateImage();
                // Removing first keeps the arrow from being added twice. Adding the image last
                // places it above the labels and arrow in the grid's z-order.
                screenGrid.Children.Remove(ch2ZeroPositionArrow);
                screenGrid.Children.Add(ch2ZeroPositionArrow);
                screenGrid.Children.Add(img);
            }
            else
            {
                plotterWidth = 0;
            }
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END EBEGIN: The display update method. This method gets called 60 times/second
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// This checks if the lever trigger condition has been met for a single sample
        /// </summary>
        /// <param name="i">The index of bit to be checked between 1 and 7 -- each logic port has 8 channels in 1 8-bit byte</param>
        /// <param name="j">the sample index of that 8 bit logic rawdata</param>
        /// <returns>returns trun if the logic trigger pattern is met for that particular bit</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The general trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool triggerFound = false;

            // first bit pattern
            string currentLogicValue = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);

            // By the copy in triggerTheSignal and the mapping in getBits, bit i of data2 is
            // channel i and bit i of data1 is channel i + 8. Pattern entries i and i + 8 are
            // therefore the two channels that share bit position i.
            string logicValueOfPreviousSample = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);
           
            // Pattern entries are "0", "1" or "X" for don't care. Bits are compared as the strings
            // "0" and "1".
            string triggerPatternBitFirst = mixedSignal.triggerPatternA[i];

            string triggerPatternBitSecond = mixedSignal.triggerPatternA[i + 8];
            // The bit position passes when both entries are "X", when both match, or when one
            // matches and the other is "X". For example, "1" with "X" passes whenever channel i is
            // high.
            if (triggerPatternBitFirst == "X" && triggerPatternBitSecond == "X")  // all samples accepted no matter what, just let the trigger event fill the buffer
            {
                triggerFound = true;
            }
            else if ((logicValueOfPreviousSample == triggerPatternBitFirst && currentLogicValue == triggerPatternBitSecond) || (logicValueOfPreviousSample == triggerPatternBitFirst && triggerPatternBitSecond == "X") || (triggerPatternBitFirst == "X" && currentLogicValue == triggerPatternBitSecond))  // both bits match or both bits don't care
            {
                triggerFound = true;
            }
            else
            {
                triggerFound = false;
            }

            return triggerFound;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The general trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// This checks if the lever trigger edge condition has been met for a single sample
        /// </summary>
        /// <param name="i">The index of bit to be checked between 1 and 7 -- each logic port has 8 channels in 1 8-bit byte</param>
        /// <param name="j">the sample index of that 8 bit logic rawdata</param>
        /// <returns>returns trun if the edge logic trigger pattern is met for that particular bit</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The edge trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            // Edges are found by comparing sample j with j − 1 for both channels, so j must be at
            // least 1.
            bool triggerFound = false;

            string currentLogicValueEdge = "0";

            string logicValueOfPreviousSampleEdge = "0";

            bool edgeCurrentLogicValue = false;

            bool edgepreviousCurrentLogicValue = false;

            bool edgelogicValueOfPreviousSample = false;

            bool edgelogicValueOfPreviousSamplePrev = false;

            // Values are shifted and taken modulo 2, giving 0 or 1 for the selected bit.
            if (((SignalGenerator.data1[j] >> i) % 2) == 1)
            {
                edgeCurrentLogicValue = true;
            }

            if (((SignalGenerator.data1[j - 1] >> i) % 2) == 1)
            {
                edgepreviousCurrentLogicValue = true;
            }

            if (((SignalGenerator.data2[j] >> i) % 2) == 1)
            {
                edgelogicValueOfPreviousSample = true;
            }

            if (((SignalGenerator.data2[j - 1] >> i) % 2) == 1)
            {
                edgelogicValueOfPreviousSamplePrev = true;
            }
            // first bit



            if (edgeCurrentLogicValue == true && edgepreviousCurrentLogicValue == false)
            {
                // Each channel gets "↑" for a rise, "↓" for a fall, or keeps "0" when its level
                // did not change between j − 1 and j.
                currentLogicValueEdge = "↑";
            }

            if (edgeCurrentLogicValue == false)
            {
                if (edgepreviousCurrentLogicValue == true)
                {
                    currentLogicValueEdge = "↓";
                }
            }

            // Second Bit

            if (edgelogicValueOfPreviousSample == true && edgelogicValueOfPreviousSamplePrev == false)
            {
                logicValueOfPreviousSampleEdge = "↑";
            }

            if (edgelogicValueOfPreviousSample == false)
            {
                if (edgelogicValueOfPreviousSamplePrev == true)
                {
                    logicValueOfPreviousSampleEdge = "↓";
                }
            }




            // Entry i is the edge pattern for channel i and entry i + 8 for channel i + 8. An
            // empty string means don't care and "↨" means either edge.
            string triggerPatternBitEdgeFirst = mixedSignal.triggerPatternEdgeA[i];

            string triggerPatternBitEdgeSecond = mixedSignal.triggerPatternEdgeA[i + 8];

            // flag1 and flag2 accept any edge ("↑" or "↓") on channel i and on channel i + 8.
            bool flag1 = false;
            if (triggerPatternBitEdgeFirst == "↨")
            {
                flag1 = true;
            }

            bool flag2 = false;
            if (triggerPatternBitEdgeSecond == "↨")
            {
                flag2 = true;
            }

            // Both entries empty accepts every sample.
            if (triggerPatternBitEdgeFirst == "" && triggerPatternBitEdgeSecond == "")  // all samples accepted no matter what, just let the trigger event fill the buffer
            {
                triggerFound = true;
            }
            else if ((logicValueOfPreviousSampleEdge == triggerPatternBitEdgeFirst && currentLogicValueEdge == triggerPatternBitEdgeSecond) || (logicValueOfPreviousSampleEdge == triggerPatternBitEdgeFirst && triggerPatternBitEdgeSecond == "") || (triggerPatternBitEdgeFirst == "" && currentLogicValueEdge == triggerPatternBitEdgeSecond)
                || (flag1 == true && logicValueOfPreviousSampleEdge != "0" && flag2 == true && currentLogicValueEdge != "0") || (flag1 == true && logicValueOfPreviousSampleEdge != "0" && (currentLogicValueEdge == triggerPatternBitEdgeSecond || triggerPatternBitEdgeSecond == "")) || ((logicValueOfPreviousSampleEdge == triggerPatternBitEdgeFirst || triggerPatternBitEdgeFirst == "") && (flag2 == true && currentLogicValueEdge != "0")))  // both bits match or both bits don't care
            {
                // Passes when each channel either matches its entry exactly, has an empty entry,
                // or has "↨" and shows some edge. At least one of the two entries must be
                // non-empty to get here. For example, "↨" with "" passes on any change of channel
                // i.
                triggerFound = true;
            }
            else
            {
                triggerFound = false;
            }

            return triggerFound;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The edge trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// This checks if the lever trigger condition has been met for a single sample
        /// </summary>
        /// <param name="i">The index of bit to be checked between 1 and 7 -- each logic port has 8 channels in 1 8-bit byte -- this is for the higher 8 channels, 8 - 15</param>
        /// <param name="j">the sample index of that 8 bit logic rawdata</param>
        /// <returns>returns trun if the logic trigger pattern is met for that particular bit</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The general trigger condition checker method for a single logic bit in a single logic sample for high speed operation
        // ___________________________________________________________________________________________________________________________________________________
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            // Checks one bit of tempDataLogic against pattern entry i + 8 only, with no second
            // channel involved.
            bool triggerFound = false;

            // first bit pattern
            string currentLogicValue = Convert.ToString((tempDataLogic[j] >> i) % 2);


            int trackRemainingBit = i + 8;
            string triggerPatternBitFirst = mixedSignal.triggerPatternA[trackRemainingBit];

            // "X" accepts the sample. Otherwise the bit, as the string "0" or "1", must equal the
            // entry.
            if (triggerPatternBitFirst == "X")  // all samples accepted no matter what, just let the trigger event fill the buffer
            {
                triggerFound = true;
            }
            else if (currentLogicValue == triggerPatternBitFirst)  // both bits match or both bits don't care
            {
                triggerFound = true;
            }
            else
            {
                triggerFound = false;
            }

            return triggerFound;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The general trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// This checks if the lever trigger edge condition has been met for a single sample
        /// </summary>
        /// <param name="i">The index of bit to be checked between 1 and 7 -- each logic port has 8 channels in 1 8-bit byte - this is for the higher 8 channels, 8 - 15</param>
        /// <param name="j">the sample index of that 8 bit logic rawdata</param>
        /// <returns>returns trun if the edge logic trigger pattern is met for that particular bit</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The edge trigger condition checker method for a single high speed logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            // Compares tempDataLogic at j and j − 1, so j must be at least 1.
            bool triggerFound = false;

            string currentLogicValueEdge = "0";


            bool edgeCurrentLogicValue = false;


            bool edgepreviousCurrentLogicValue = false;


            // The current and previous bit values give "↑", "↓" or "0", as in the two-channel edge
            // check.
            if (((tempDataLogic[j] >> i) % 2) == 1)
            {
                edgeCurrentLogicValue = true;
            }

            if (((tempDataLogic[j - 1] >> i) % 2) == 1)
            {
                edgepreviousCurrentLogicValue = true;
            }

            if (edgeCurrentLogicValue == true && edgepreviousCurrentLogicValue == false)
            {
                currentLogicValueEdge = "↑";
            }

            if (edgeCurrentLogicValue == false)
            {
                if (edgepreviousCurrentLogicValue == true)
                {
                    currentLogicValueEdge = "↓";
                }
            }


            // Only pattern entry i + 8 applies: an empty entry accepts, an exact match accepts,
            // and "↨" accepts any edge.
            int trackRemainingBit = i + 8;

            string triggerPatternBitEdgeFirst = mixedSignal.triggerPatternEdgeA[trackRemainingBit];


            bool flag1 = false;
            if (triggerPatternBitEdgeFirst == "↨")
            {
                flag1 = true;
            }


            if (triggerPatternBitEdgeFirst == "")  // all samples accepted no matter what, just let the trigger event fill the buffer
            {
                triggerFound = true;
            }
            else if (currentLogicValueEdge == triggerPatternBitEdgeFirst || (flag1 == true && currentLogicValueEdge != "0"))
            {
                triggerFound = true;
            }
            else
            {
                triggerFound = false;
            }

            return triggerFound;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The edge trigger condition checker method for a single logic bit in a single logic sample 
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// Searches the raw logic memory for the first sample where the level and the edge trigger conditions set in the logic interface window
        /// are met for all eight bit positions, then copies the captured logic data starting from the pre-trigger fill position.
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The trigger method
        // ___________________________________________________________________________________________________________________________________________________
        private void triggerTheSignal()
        {

            // Cleared every tick, so triggerIsFound reports only a trigger found in this search.
            triggerIsFound = false;

            // j runs from the pre-fill count up to memorySize − (memory − preFill). This ensures a
            // full memory-length window starting preFill samples before j fits in the generator
            // arrays. With memory 1000, preFill 100 and memorySize 4000, j runs from 100 to 3099.
            for (int i = mixedSignal.memory - mixedSignal.memoryPreTriggerFill, j = mixedSignal.memoryPreTriggerFill; j < (SignalGenerator.memorySize - i); j++)
            {
                // After the first position, samples equal to the previous one in both bytes are
                // skipped, so triggers are only tested where some channel changed.
                if (j > mixedSignal.memoryPreTriggerFill && ((SignalGenerator.data1[j] == SignalGenerator.data1[j - 1]) && (SignalGenerator.data2[j] == SignalGenerator.data2[j - 1]))) // only check for a trigger condition if the data memory locations (two consecutive samples are not identical)
                    continue;

                // All eight bit positions must pass both the edge and the level check. The first
                // failure breaks out, and passing position 7 means all eight passed.
                for (int i1 = 0; i1 < 8; i1++)
                {
                    if (checkForEdgePatternToSeeIfTheTriggerConditionIsMet(i1, j) && checkForPatternToSeeIfTheTriggerConditionIsMet(i1, j))
                    {
                        if (i1 == 7)
                        {
                            triggerIndex = j;
                            triggerIsFound = true;
                            // Combines the two bytes into one 16-bit value, with data1 as the high
                            // byte (channels 8 to 15).
                            valueOfTheDataAtTheTrigger = 256 * SignalGenerator.data1[triggerIndex] + SignalGenerator.data2[triggerIndex];
                            // Setting j to memorySize ends the outer search after the first match.
                            j = SignalGenerator.memorySize;
                        }
                    }
                    else
                    {
                        break;  // break so that the 8 times crossover check for that item doesn't continue
                    }
                }
            }


            // Unless the logic capture is stopped, copy the data on a new trigger or in auto mode
            if(!mixedSignal.logicStop)
            {
                // Copies on a trigger not yet used in single mode, or on every tick in auto mode.
                // In auto mode without a trigger, triggerIndex still holds the last position found
                // (0 before any), so the window is copied from there.
                if ((triggerIsFound == true && singleTriggerdatahasbeencaptured == false) || mixedSignal.auto == true)
                {
                    // Only the first mixedSignal.memory entries of dataLogic1 and dataLogic2 are
                    // refreshed.
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        // Copies memory samples starting pre-fill samples before the trigger. A
                        // start that would fall before the first sample is held at 0.
                        int nextMemoryLocation = Math.Max(triggerIndex - mixedSignal.memoryPreTriggerFill, 0) + i;
                        dataLogic1[i] = SignalGenerator.data1[nextMemoryLocation];
                        dataLogic2[i] = SignalGenerator.data2[nextMemoryLocation];
                    }
                }
            }


            // Any trigger marks the data as captured. Outside single mode the mark is cleared
            // again below, so only single mode holds on to the first triggered capture.
            if (triggerIsFound)
            {
                singleTriggerdatahasbeencaptured = true;
            }


            // The condition to assert is where single trigger ends:
            if (mixedSignal.single == false)
            {
                // While single is on, the mark survives between ticks, and later triggers no
                // longer replace the copied data.
                singleTriggerdatahasbeencaptured = false;
            }
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The trigger method
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// Sets the bit values on the bit values to be printed on the plottter only.
        /// This is to release the bit values checking from the main plotter update iteration on the GUI computer window only.
        /// Since there are only a few bits, this sets the state of those bits to be plotted in the next iteration
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: The bit-pixel converter method
        // ___________________________________________________________________________________________________________________________________________________
        private void getBits()
        {
            // pixelLocation is the sample index of the previous column. extensionEnabled is the
            // previous column's level, used to catch pulses between sampled columns.
            int pixelLocation = 0;
            bool extensionEnabled = false;

            // For each bit position, one pass writes channel i from dataLogic2 and a second pass
            // writes channel i + 8 from dataLogic1.
            for (int i = 0; i < 8; i++)
            {
                // get the high signals
                for (int i1 = 0; i1 < plotterWidth; i1++)
                {

                    // Maps column i1 to one sample. For example, with a span of 4800 samples at
                    // width 1200, each column advances by 4 samples, and the samples in between
                    // are only checked by the scans below.
                    int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);

                    // When the sampled bit is high and the previous column was also high, any low
                    // among the skipped samples turns this column low. That way a short low pulse
                    // between columns still shows as an edge.
                    if ((dataLogic2[j] >> i) % 2 == 1)
                    {
                        bitValue[i, i1] = true;
                        
                        if (extensionEnabled == true)
                        {
                           for (int j2 = pixelLocation; j2 < j; j2++)
                             {
                                 if (((dataLogic2[j2] >> i) % 2) != 1)
                                 {
                                     bitValue[i, i1] = false;
                                     break;
                                 }
                            }
                        }
                    }
                    else
                    {
                        bitValue[i, i1] = false;

                        // When the sampled bit is low and the previous column was also low, any
                        // high among the skipped samples turns this column high. With 4 samples
                        // per column, a one-sample pulse at sample 2 shows up in column 1.
                        if (extensionEnabled == false)
                        {
                            for (int j2 = pixelLocation; j2 < j; j2++)
                            {
                                if (((dataLogic2[j2] >> i) % 2) == 1)
                                {
                                    bitValue[i, i1] = true;
                                    break;
                                }
                            }
                        }
                    }


                    // The column's final level, after any pulse correction, is what the next
                    // column compares against.
                    extensionEnabled = bitValue[i, i1];

                    pixelLocation = j;
                }

                // Reset before the pass over dataLogic1 for channel i + 8.
                pixelLocation = 0;
                extensionEnabled = false;
                for (int i1 = 0; i1 < plotterWidth; i1++)
                {

                    int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);


                    if ((dataLogic1[j] >> i) % 2 == 1)
                    {
                        bitValue[i + 8, i1] = true;

                        if (extensionEnabled == true)
                        {
                            for (int j2 = pixelLocation; j2 < j; j2++)
                            {
                                if (((dataLogic1[j2] >> i) % 2) != 1)
                                {
                                    bitValue[i + 8, i1] = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        bitValue[i + 8, i1] = false;

                        if (extensionEnabled == false)
                        {
                            for (int j2 = pixelLocation; j2 < j; j2++)
                            {
                                if (((dataLogic1[j2] >> i) % 2) == 1)
                                {
                                    bitValue[i + 8, i1] = true;
                                    break;
                                }
                            }
                        }
                    }


                    extensionEnabled = bitValue[i + 8, i1];

                    pixelLocation = j;
                }
            }
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: The bit-pixel converter method
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// Resets teh history pixels to 0 values each time it is called
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: zero history pixels method
        // ___________________________________________________________________________________________________________________________________________________
        private void zeroHistoryPixels()
        {
            // Clears the first 4 × pixelSize bytes, the BGRA area at the current plot width.
            for (int i = 0; i < (4 * pixelSize); i++)
            {
                historyPixels[i] = 0;
            }
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: zero history pixels method
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// SPI decoding method. Visible memory only is decoded from a given byte's group of bits. These groups are labeled differently just to identify them based on 
        /// protocol specific bus label definition.
        /// &#160;
        /// &#160;
        /// The clock edge, the chip select active low or active high, the decode start clock edge, the clock cycles between two words and the number of bits
        /// per word are the important paramterrs that define the characteristics of the protocol. Quad SPI groups are decoded from the IO0 to IO3 lines.
        /// </summary>
        /// <param name="groupIndex">The group that must be decoded. Assigning a certain number of bus definitions to act as a protocol group has to be met</param>
        /// <returns>groups bitwise for every sample bit</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: SPI decoder method
        // ___________________________________________________________________________________________________________________________________________________
        private int[] decodeSPI(int groupIndex)
        {
            int[] decodedVector;
            decodedVector = new int[plotterWidth];

            // Role channels default to 0, so a role without a label in the group reads channel 0.
            int item_SS = 0;
            int item_SCLK = 0;
            int item_MOSI = 0;
            int item_MISO = 0;
            int item_IO0 = 0;
            int item_IO1 = 0;
            int item_IO2 = 0;
            int item_IO3 = 0;
            int item_Recieve_Data = 0;

            // decodedValue collects the current word. bitCounter counts edges since the last word,
            // clockCounter counts edges since the frame began, and j2 holds the bit within the
            // upper byte for channels 8 to 15.
            int decodedValue = 0;
            int bitCounter = 0;
            int j2 = 0;
            int clockCounter = 0;

            // Sampling edge: in rising mode a bit is taken when the clock is high now and was low
            // on the previous sample. In falling mode it is taken when the clock is low now and
            // was high before, which is why falling is the required previous level.
            bool clockMode = true;
            bool chipSelectMode = true;
            bool falling = false;
            bool mosiIsMapped = false;

            // proper clock edge position and stop position logic
            if (mixedSignal.isSPIModeRisingClock[groupIndex] == false)
            {
                clockMode = false;
                falling = true;
            }

            // chipSelectMode is the level at which chip select counts as active.
            if (mixedSignal.isSPIChipSelectActiveHigh[groupIndex] == false)
            {
                chipSelectMode = false;
            }


            // subprotocol identification
            for (int i = 0; i < mixedSignal.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                // Labels are looked up by the group index and the channel number.
                int item = mixedSignal.groups[groupIndex, i];
                // SCLK and SS are shared by both variants. Code 0 also reads MOSI and MISO, and
                // other codes read IO0 to IO3.
                string label = mixedSignal.protocol[groupIndex, item];

                if (label == "SCLK")
                {
                    item_SCLK = mixedSignal.groups[groupIndex, i];
                }
                else if (label == "SS")
                {
                    item_SS = mixedSignal.groups[groupIndex, i];
                }
                else
                {
                    if (mixedSignal.protocolCode[groupIndex] == 0)
                    {
                        if (label == "MOSI")
                        {
                            item_MOSI = mixedSignal.groups[groupIndex, i];
                            mosiIsMapped = true;
                        }
                        else if (label == "MISO")
                        {
                            item_MISO = mixedSignal.groups[groupIndex, i];
                        }
                    }
                    else
                    {
                        if (label == "IO0")
                        {
                            item_IO0 = mixedSignal.groups[groupIndex, i];
                        }
                        if (label == "IO1")
                        {
                            item_IO1 = mixedSignal.groups[groupIndex, i];
                        }
                        if (label == "IO2")
                        {
                            item_IO2 = mixedSignal.groups[groupIndex, i];
                        }
                        if (label == "IO3")
                        {
                            item_IO3 = mixedSignal.groups[groupIndex, i];
                        }
                    }
                }
            }

            // If both MOSI and MISO are mapped, MOSI is decoded.
            if (mosiIsMapped == true)
            {
                item_Recieve_Data = item_MOSI;
            }
            else
            {
                item_Recieve_Data = item_MISO;
            }


            // One boolean per captured sample for each line, so decoding covers the whole capture
            // and not only the visible columns.
            bool[] arrSCLK;
            arrSCLK = new bool[mixedSignal.memory];

            bool[] arrCS;
            arrCS = new bool[mixedSignal.memory];

            bool[] arrRXST0;
            arrRXST0 = new bool[mixedSignal.memory];

            bool[] SPIIO0;
            SPIIO0 = new bool[mixedSignal.memory];

            bool[] SPIIO1;
            SPIIO1 = new bool[mixedSignal.memory];

            bool[] SPIIO2;
            SPIIO2 = new bool[mixedSignal.memory];

            bool[] SPIIO3;
            SPIIO3 = new bool[mixedSignal.memory];


            // clock tap
            if (item_SCLK < 8)
            {
                // Channels 0 to 7 come from dataLogic2 bit item. Channels 8 to 15 come from
                // dataLogic1 bit item − 8, the same split getBits uses.
                for (int i = 0; i < (mixedSignal.memory); i++)
                {

                    if (((dataLogic2[i] >> item_SCLK) % 2) == 1)
                    {
                        arrSCLK[i] = true;
                    }
                    else
                    {
                        arrSCLK[i] = false;
                    }
                }
            }
            else
            {
                // Upper-byte channels use bit item − 8 of dataLogic1.
                j2 = item_SCLK - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {

                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arrSCLK[i] = true;
                    }
                    else
                    {
                        arrSCLK[i] = false;
                    }
                }
            }


            // chip select tap
            if (item_SS < 8)
            {
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic2[i] >> item_SS) % 2) == 1)
                    {
                        arrCS[i] = true;
                    }

                    else
                    {
                        arrCS[i] = false;
                    }
                }
            }
            else
            {
                j2 = item_SS - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arrCS[i] = true;
                    }

                    else
                    {
                        arrCS[i] = false;
                    }
                }
            }


            // optional standard SPI decoder if chosen
            if (mixedSignal.protocolCode[groupIndex] == 0)
            {
                // Plain SPI needs only the single data line picked above.
                if (item_Recieve_Data < 8)
                {
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic2[i] >> item_Recieve_Data) % 2) == 1)
                        {
                            arrRXST0[i] = true;
                        }
                        else
                        {
                            arrRXST0[i] = false;
                        }
                    }
                }
                else
                {

                    j2 = item_Recieve_Data - 8;
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic1[i] >> j2) % 2) == 1)
                        {
                            arrRXST0[i] = true;
                        }
                        else
                        {
                            arrRXST0[i] = false;
                        }
                    }
                }
            }
            // opotional QSPI decoder if chosen
            else
            {
                // IO0 tap
                if (item_IO0 < 8)
                {
                    // Each of the four IO lines is tapped the same way, from dataLogic2 for
                    // channels below 8 and from dataLogic1 otherwise.
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic2[i] >> item_IO0) % 2) == 1)
                        {
                            SPIIO0[i] = true;
                        }
                        else
                        {
                            SPIIO0[i] = false;
                        }
                    }
                }
                else
                {
                    j2 = item_IO0 - 8;
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic1[i] >> j2) % 2) == 1)
                        {
                            SPIIO0[i] = true;
                        }
                        else
                        {
                            SPIIO0[i] = false;
                        }
                    }
                }

                // IO1 tap
                if (item_IO1 < 8)
                {
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic2[i] >> item_IO1) % 2) == 1)
                        {
                            SPIIO1[i] = true;
                        }
                        else
                        {
                            SPIIO1[i] = false;
                        }
                    }
                }
                else
                {
                    j2 = item_IO1 - 8;
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic1[i] >> j2) % 2) == 1)
                        {
                            SPIIO1[i] = true;
                        }
                        else
                        {
                            SPIIO1[i] = false;
                        }
                    }
                }

                // IO2 tap
                if (item_IO2 < 8)
                {
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic2[i] >> item_IO2) % 2) == 1)
                        {
                            SPIIO2[i] = true;
                        }
                        else
                        {
                            SPIIO2[i] = false;
                        }
                    }
                }
                else
                {
                    j2 = item_IO2 - 8;
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic1[i] >> j2) % 2) == 1)
                        {
                            SPIIO2[i] = true;
                        }
                        else
                        {
                            SPIIO2[i] = false;
                        }
                    }
                }

                // IO3 tap
                if (item_IO3 < 8)
                {
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic2[i] >> item_IO3) % 2) == 1)
                        {
                            SPIIO3[i] = true;
                        }
                        else
                        {
                            SPIIO3[i] = false;
                        }
                    }
                }
                else
                {
                    j2 = item_IO3 - 8;
                    for (int i = 0; i < (mixedSignal.memory); i++)
                    {
                        if (((dataLogic1[i] >> j2) % 2) == 1)
                        {
                            SPIIO3[i] = true;
                        }
                        else
                        {
                            SPIIO3[i] = false;
                        }
                    }
                }
            }


            // memory cycling
            int newMemoryVectorPosition = 0;
            // newMemoryVectorPosition is the bit weight of the current bit. start is the sample
            // where the current word's marker sits.
            int start = 0;
            // Each sample first gets the blank marker. A frame then starts where chip select
            // becomes active (when synced to the enable line), or at any sample past
            // memoryLocationOfRefLine (when not synced).
            for (int s1 = 1; s1 < (mixedSignal.memory - 1); s1++)
            {
                int s2 = s1 - 1;
                // Samples that no frame covers stay blank (1000000).
                decodedData[s1] = 1000000;

                start = s1;

                int t = 0;
                decodedValue = 0;
                bitCounter = 0;
                clockCounter = 0;
                // follow the cycle before starting to decode. If the cycle is waiting for a rising clock
                if ((arrCS[s1] == chipSelectMode && arrCS[s2] != chipSelectMode && mixedSignal.isProtocolSynchedWithEnable[groupIndex] == true) || (mixedSignal.isProtocolSynchedWithEnable[groupIndex] == false && s1 > mixedSignal.memoryLocationOfRefLine))
                {

                    // The frame walks forward inside the while loop, and the outer for loop
                    // continues from where the frame ended.
                    start = s1;

                    // Samples are consumed only while chip select is at its active level.
                    while (arrCS[s1] == chipSelectMode)
                    {
                        // Only sampling edges are counted. Other samples just advance s1.
                        if (arrSCLK[s1] == clockMode && arrSCLK[s2] == falling)
                        {
                            // Both counters rise on each edge. clockCounter is never reset inside
                            // a frame, while bitCounter restarts after each word.
                            clockCounter++;
                            bitCounter++;


                            // allow the first rising clock before enabling data accquisition
                            if (clockCounter > mixedSignal.SPIStartAtClockEdgeToDecode[groupIndex] && bitCounter > mixedSignal.SPIClockCyclesBetweenWords[groupIndex])
                            {

                                // A bit is stored once more than SPIStartAtClockEdgeToDecode edges
                                // have passed since the frame began, and more than
                                // SPIClockCyclesBetweenWords edges since the last word.
                                newMemoryVectorPosition = t;
                                // MSB first reverses the weight: with 8 bits, the first bit (t =
                                // 0) gets weight 2^7.
                                if (mixedSignal.isSPIMSBIstransferedFirst[groupIndex] == true)
                                {
                                    newMemoryVectorPosition = mixedSignal.SPINumberOfBitsToDecode[groupIndex] - 1 - t;
                                }
                                if (mixedSignal.protocolCode[groupIndex] == 0)
                                {
                                    if (arrRXST0[s1] == true)
                                    {
                                        decodedValue = decodedValue + (int)Math.Pow(2, newMemoryVectorPosition);
                                    }
                                }
                                else
                                {
                                    // Four-line mode takes a nibble per clock. IO0 through IO3 are
                                    // weights 1, 2, 4 and 8 within nibble t, so with 2 clocks MSB
                                    // first the first nibble fills bits 4 to 7.
                                    newMemoryVectorPosition = 4 * newMemoryVectorPosition;

                                    if (SPIIO0[s1] == true)
                                    {
                                        decodedValue = decodedValue + (int)Math.Pow(2, newMemoryVectorPosition);
                                    }

                                    if (SPIIO1[s1] == true)
                                    {
                                        decodedValue = decodedValue + (int)(2 * Math.Pow(2, newMemoryVectorPosition));
                                    }

                                    if (SPIIO2[s1] == true)
                                    {
                                        decodedValue = decodedValue + (int)(4 * Math.Pow(2, newMemoryVectorPosition));
                                    }

                                    if (SPIIO3[s1] == true)
                                    {
                                        decodedValue = decodedValue + (int)(8 * Math.Pow(2, newMemoryVectorPosition));
                                    }
                                }



                                // t counts stored bits (or nibbles) in the current word.
                                t++;

                                // when the measly 8 or more of 16 bits are acquired
                                if (t == mixedSignal.SPINumberOfBitsToDecode[groupIndex])
                                {
                                    // A finished word keeps the blank marker at its first sample
                                    // and fills the samples up to the current edge with its value.
                                    // The blank then separates adjacent words into separate
                                    // labels.
                                    decodedData[start] = 1000000;
                                    for (int i = (start + 1); i < (s1); i++)
                                    {
                                        decodedData[i] = decodedValue;
                                    }
                                    start = s1;

                                    t = 0;
                                    decodedValue = 0;
                                    bitCounter = 0;
                                }
                            }
                        }

                        // Stops two samples before the end, so s1 + 1 and the arrays below stay in
                        // range.
                        if (s1 >= (mixedSignal.memory - 2))
                        {
                            break;
                        }

                        // Advancing s1 here moves the outer loop's position too, so samples inside
                        // a frame are not tested again as frame starts.
                        s1++;
                        s2 = s1 - 1;

                    }

                    // if bits spill into the next byte group, then clear the memory vector
                    if (t != 0)
                    {
                        // An unfinished word at the end of the frame is erased back to blank from
                        // its start to where the frame ended.
                        for (int i = start; i < s1; i++)
                        {
                            decodedData[i] = 1000000;
                        }

                        start = s1;
                        t = 0;
                        decodedValue = 0;
                        bitCounter = 0;
                    }
                }
            }
            // Resamples decodedData to one value per column. When a column's value equals the
            // previous column's, the skipped samples are searched for a different value, so short
            // markers are not lost.
            int previousSample = 0;
            int x1 = 0;

            // For example, with columns at samples 0, 4 and 8, values 1000000 at samples 0 and 8
            // and 1000001 at sample 5, column 2 shows 1000001.
            for (int i1 = 0; i1 < plotterWidth; i1++)
            {
                int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);

                decodedVector[i1] = decodedData[j];

                if (x1 == decodedVector[i1])
                {
                    for (int i = previousSample; i < j; i++)
                    {
                        if (decodedData[i] != decodedVector[i1])
                        {
                            decodedVector[i1] = decodedData[i];
                            break;
                        }

                    }
                }
                x1 = decodedVector[i1];
                previousSample = j;
            }

            return decodedVector;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: SPI decoder method
        // ___________________________________________________________________________________________________________________________________________________



        /// <summary>
        /// The I2C decoder
        /// </summary>
        /// <param name="groupIndex">Decodes the visible plottter pixels group bus according to the I2C protocol</param>
        /// <returns>Returns bitwise comaptible group bus version</returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: I2C decoder method
        // ___________________________________________________________________________________________________________________________________________________
        private int[] decodeI2C(int groupIndex)
        {
            int[] decodedVector;
            decodedVector = new int[plotterWidth];

            // ___________________________________________________________________________________________________________________________________________________
            // BEGIN: These decoded values will only be used in the lable plotter sector
            // ___________________________________________________________________________________________________________________________________________________      
            const int EXTINVALIDACCESSTYPE = 1000000;
            // These markers are turned by the label code into "S", "A", "N", "SR" and "P". The
            // blank value 1000000 draws an empty segment.
            const int EXTSTARTCONDITION = 1000001;
            const int EXTACKCONDITION = 1000002;
            const int EXTNACKCONDITION = 1000003;
            const int EXTREPEATSTARTCONDITION = 1000004;
            const int EXTSTOPCONDITION = 1000005;
            // ___________________________________________________________________________________________________________________________________________________
            // END: These decoded values will only be used in the lable plotter sector
            // ___________________________________________________________________________________________________________________________________________________

            int item_SCL = 0;
            // Both roles default to channel 0 when the group has no SCL or SDA label.
            int item_SDA = 0;

            // Labels are looked up by group index and channel number. Only "SCL" and "SDA" are
            // used.
            for (int i = 0; i < mixedSignal.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int item = mixedSignal.groups[groupIndex, i];
                string label = mixedSignal.protocol[groupIndex, item];

                if (label == "SCL")
                {
                    item_SCL = mixedSignal.groups[groupIndex, i];
                }
                else if (label == "SDA")
                {
                    item_SDA = mixedSignal.groups[groupIndex, i];
                }
            }

            // One boolean per captured sample for each line, taken from the byte that holds the
            // channel.
            bool[] arr_linecl;
            arr_linecl = new bool[mixedSignal.memory];


            bool[] arr_linedt;
            arr_linedt = new bool[mixedSignal.memory];

            int j2 = 0;

            // clock tap
            if (item_SCL < 8)
            {
                // Channels 0 to 7 come from dataLogic2, and channels 8 to 15 come from dataLogic1
                // bit item − 8.
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic2[i] >> item_SCL) % 2) == 1)
                    {
                        arr_linecl[i] = true;
                    }
                    else
                    {
                        arr_linecl[i] = false;
                    }
                }
            }
            else
            {
                j2 = item_SCL - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arr_linecl[i] = true;
                    }
                    else
                    {
                        arr_linecl[i] = false;
                    }
                }
            }


            // SDA data tap
            if (item_SDA < 8)
            {
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic2[i] >> item_SDA) % 2) == 1)
                    {
                        arr_linedt[i] = true;
                    }
                    else
                    {
                        arr_linedt[i] = false;
                    }
                }
            }
            else
            {
                j2 = item_SDA - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arr_linedt[i] = true;
                    }
                    else
                    {
                        arr_linedt[i] = false;
                    }
                }
            }
            // eff_address collects the current byte. i2c_ctr2 and i2c_ctr1 hold the samples of the
            // 8th and 9th clock rises, and i2c_time_length is half their distance.
            int eff_address = 0;
            int i2c_time_length = 0;
            int i2c_ctr1 = 0;
            int i2c_ctr2 = 0;
            bool WR = true;
            bool start_condition = false;


            // decode the buffer
            int tempMemLoc = 0;
            // tempMemLoc1 is the first sample not yet labelled in the current transfer. tempMemLoc
            // is where the 9th bit was read.
            int tempMemLoc1 = 0;
            bool invalidAccessType = true;

            // Each sample is blank unless a transfer covers it. j is also advanced inside the
            // transfer loops, so the for loop resumes after each transfer.
            for (int j = 1; j < (mixedSignal.memory - 1); j++)
            {
                int j1 = j - 1;

                // Marking the sample blank first means any sample a transfer does not reach stays
                // blank.
                decodedData[j] = EXTINVALIDACCESSTYPE;

                tempMemLoc1 = j;
                WR = true;

                int counter2 = 0;
                eff_address = 0;

                // begin with a initial start bit
                if (arr_linecl[j] == true && arr_linedt[j] == false && arr_linedt[j1] == true)
                {
                    // A start is SDA falling while SCL is high. invalidAccessType stays true until
                    // the first byte after a start, which is the byte tagged as a command.
                    invalidAccessType = true;
                    // mark the start condition while the clock stays high
                    for (; arr_linecl[j] == true; j++)
                    {
                        // Every sample until SCL falls is marked as the start condition.
                        decodedData[j] = EXTSTARTCONDITION;

                        if (j >= (mixedSignal.memory - 2))
                        {
                            break;
                        }
                    }
                    // Byte labels begin where the start marker ends.
                    tempMemLoc1 = j;


                    // The loop runs until a stop condition, SDA rising while SCL is high. The loop
                    // ends when all three of its tests fail at once.
                    while ((arr_linecl[j] == false || arr_linedt[j] == false || arr_linedt[j1] == true))  // do not start decoding until a start bit is found and end decoding at the next start bit
                    {
                        // deal with the re-start pulse after a 9 bit word completion
                        if (arr_linecl[j] == true && arr_linedt[j] == false && arr_linedt[j1] == true)
                        {
                            // A repeated start clears any partial byte to blank, marks this
                            // sample, and resets the bit count. The next byte is then tagged as a
                            // command again.
                            start_condition = true;
                            invalidAccessType = true;
                            counter2 = 0;

                            eff_address = 0;
                            // Samples since the last label are reset to blank because their
                            // partial byte is discarded.
                            for (int i1 = tempMemLoc1 + 1; i1 < j; i1++)
                            {
                                decodedData[i1] = EXTINVALIDACCESSTYPE;
                            }
                            tempMemLoc1 = j;

                            // Marked so the label code shows "SR" at this point.
                            decodedData[j] = EXTREPEATSTARTCONDITION;
                            if (j >= (mixedSignal.memory - 2))
                            {
                                break;
                            }
                            // One sample is consumed here because SDA already changed with SCL
                            // high.
                            j++; // since the arr_linedt state just changed with the clock already high just proceed
                        }
                        else
                        {
                            // decode the signal if the next logic decoding is turned on for this data memory location
                            if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] == true || j > mixedSignal.memoryLocationOfRefLine)
                            {
                                // if the clock rising edge is captured, then decode the 1 bit data line in this rising edge mark
                                if (arr_linecl[j] == true && arr_linecl[j1] == false)
                                {
                                    // Bits are read on SCL rising edges. Decoding is done always
                                    // when synced, and otherwise only past
                                    // memoryLocationOfRefLine.
                                    start_condition = false;
                                    // The first eight bits are shifted in MSB first: bit 0 of the
                                    // byte gets weight 2^7.
                                    int i2c_shift = 7 - counter2;
                                    if (counter2 < 8)
                                    {
                                        if (arr_linedt[j] == true)
                                        {
                                            eff_address = eff_address + (int)Math.Pow(2, i2c_shift);
                                        }
                                    }

                                    counter2++;






                                    // After the eighth bit, the first byte of a transfer is tagged
                                    // as 500000 plus the byte when command decoding is on. The
                                    // label code then shows it with a "W:" or "R:" prefix.
                                    if (counter2 == 8)
                                    {
                                        i2c_ctr2 = j;
                                        if (mixedSignal.I2CdecodeCommandBytes[groupIndex] == true)
                                        {
                                            if (invalidAccessType == true)
                                            {
                                                eff_address = 500000 + eff_address;
                                            }
                                        }
                                        invalidAccessType = false;
                                    }
                                    // The ninth rising edge reads the acknowledge bit: SDA high
                                    // gives NACK and low gives ACK.
                                    if (counter2 == 9)
                                    {
                                        i2c_ctr1 = j;

                                        if (arr_linedt[j] == true)
                                        {
                                            WR = false;
                                        }
                                        else
                                        {
                                            WR = true;
                                        }

                                        // The byte value covers the samples from tempMemLoc1 up to
                                        // the ninth rising edge.
                                        tempMemLoc = j;
                                        for (int i1 = tempMemLoc1; i1 < tempMemLoc; i1++)
                                        {
                                            decodedData[i1] = eff_address;
                                        }


                                        // The ACK or NACK marker covers half the distance from the
                                        // eighth to the ninth rising edge. For example, edges at
                                        // 100 and 120 mark samples 120 to 129, and the next byte's
                                        // labels start at 130.
                                        i2c_time_length = (i2c_ctr1 - i2c_ctr2) / 2;

                                        tempMemLoc1 = j + i2c_time_length;

                                        // Stops when the marker would reach exactly the last
                                        // sample.
                                        if (tempMemLoc1 == (mixedSignal.memory - 1))
                                        {
                                            break;
                                        }
                                        if (WR == true)
                                        {
                                            for (int i1 = tempMemLoc; i1 < tempMemLoc1; i1++)
                                            {
                                                decodedData[i1] = EXTACKCONDITION;
                                            }
                                        }
                                        else
                                        {
                                            for (int i1 = tempMemLoc; i1 < tempMemLoc1; i1++)
                                            {
                                                decodedData[i1] = EXTNACKCONDITION;
                                            }
                                        }

                                        counter2 = 0;
                                        eff_address = 0;
                                    }
                                }
                            }
                            if (j >= (mixedSignal.memory - 2))
                            {
                                break;
                            }

                            // Advancing j moves both this loop and the outer for loop, since they
                            // share the variable.
                            j++;

                            // After a repeated start, each later sample is also marked as a
                            // repeated start until the next clock rising edge clears the flag.
                            if (start_condition == true)
                            {
                                decodedData[j] = EXTREPEATSTARTCONDITION;
                            }
                            j1 = j - 1;
                        }
                    }
                    // bits remaining so clear all the contiguous memory locations in just one readout instead of decoding 4 times over
                    if (counter2 != 0)
                    {
                        // An unfinished byte at a stop is cleared back to blank.
                        for (int i = tempMemLoc1; i < j; i++)
                        {
                            decodedData[i] = EXTINVALIDACCESSTYPE;
                        }

                        tempMemLoc1 = j;
                        counter2 = 0;
                        eff_address = 0;
                    }

                    // stop bit decoded
                    j = j + i2c_time_length;
                    // After a stop, the next i2c_time_length samples are labelled as the stop
                    // marker. Before any complete byte that length is 0, so no stop marker is
                    // drawn.
                    if (j >= (mixedSignal.memory - 2))
                    {
                        break;
                    }

                    // The stop marker covers the samples just skipped. The outer loop then
                    // continues after them.
                    for (int i = (j - i2c_time_length); i < j; i++)
                    {
                        decodedData[i] = EXTSTOPCONDITION;
                    }
                }
            }

            // Same column resampling as the SPI decoder: if a column repeats the previous value,
            // the skipped samples are searched for a different one.
            int transferDecodedVectorLocation = 0;
            int garbledDecodedValueDetector = 0;

            for (int i1 = 0; i1 < plotterWidth; i1++)
            {
                int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);

                decodedVector[i1] = decodedData[j];

                if (garbledDecodedValueDetector == decodedVector[i1])
                {
                    for (int i = transferDecodedVectorLocation; i < j; i++)
                    {
                        if (decodedData[i] != decodedVector[i1])
                        {
                            decodedVector[i1] = decodedData[i];
                            break;
                        }

                    }
                }
                garbledDecodedValueDetector = decodedVector[i1];
                transferDecodedVectorLocation = j;
            }

            return decodedVector;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: I2C decoder method
        // ___________________________________________________________________________________________________________________________________________________





        /// <summary>
        /// The SIM compatible data frame decoder. Input data is decoded bitwise on the visible plotter memory from a grou of bytes and returned in the decodedVector
        /// </summary>
        /// <param name="groupIndex">group index to be consdered in outputrs</param>
        /// <returns></returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: SIM Card decoder method
        // ___________________________________________________________________________________________________________________________________________________
        private int[] decodeSIM(int groupIndex)
        {
            int[] decodedVector;
            decodedVector = new int[plotterWidth];

            // Besides the blank marker, a failed parity bit gives 1000006 ("PE") and a start edge
            // that comes too early gives 1000007 ("GE").
            const int EXTINVALIDACCESSTYPE = 1000000;
            const int EXTPARITYERROR = 1000006;
            const int EXTGARBLEDDATA = 1000007;

            // The line is the group's first channel, and any other channels in the group are
            // ignored.
            int item_SIO = mixedSignal.groups[groupIndex, 0];

            bool[] arr_linesio;
            arr_linesio = new bool[mixedSignal.memory];
            int j2 = 0;
            // Channels 0 to 7 come from dataLogic2, and channels 8 to 15 from dataLogic1 bit item
            // − 8.
            if (item_SIO < 8)
            {
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic2[i] >> item_SIO) % 2) == 1)
                    {
                        arr_linesio[i] = true;
                    }
                    else
                    {
                        arr_linesio[i] = false;
                    }
                }
            }
            else
            {
                j2 = item_SIO - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arr_linesio[i] = true;
                    }
                    else
                    {
                        arr_linesio[i] = false;
                    }
                }
            }
            // bitCounter is the weight of the current data bit. i2c_ctr1 holds the last packet
            // start, and lastStopMemLocation is where the current packet's labels begin.
            int bitCounter = 0;
            int i2c_ctr1 = 0;
            int lastStopMemLocation = 0;
            int receivedBits = 0;
            int eff_address = 0;

            // Seconds per bit divided by seconds per sample gives samples per bit. At 9600 baud
            // and a 1000 ns clock period this is 104.17 µs / 1 µs, truncated to 104.
            double avgBaudPixelSampleTime = 1d / mixedSignal.SIMBaudRate[groupIndex];
            double clockPeriodInSecondTime = mixedSignal.clockPeriod / 1000000000d;
            int baudPixelTransition = (int)(avgBaudPixelSampleTime / clockPeriodInSecondTime);

            // A packet occupies 11 bit times, or 12 when SIMGuardTimeIsOneBit is false. At 104
            // samples per bit that is 1144 or 1248 samples.
            int maxAsyncPacketSamples = 11 * baudPixelTransition;

            if (mixedSignal.SIMGuardTimeIsOneBit[groupIndex] == false)
            {
                maxAsyncPacketSamples = 12 * baudPixelTransition;
            }
            // Starting at minus one packet length lets the first falling edge always pass the
            // spacing test.
            i2c_ctr1 = -maxAsyncPacketSamples;

            // Each sample is blank unless a packet covers it. Decoding is done always when synced,
            // and otherwise only past memoryLocationOfRefLine.
            for (int i = 1; i < (mixedSignal.memory - 1); i++)
            {

                decodedData[i] = EXTINVALIDACCESSTYPE;


                receivedBits = 0;
                eff_address = 0;

                if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] == true || i > mixedSignal.memoryLocationOfRefLine)
                {
                    // detect a high to low transition
                    if (arr_linesio[i] == false && arr_linesio[i - 1] == true)
                    {
                        // A falling edge less than one packet length after the previous start is
                        // treated as an error.
                        if (i - i2c_ctr1 < maxAsyncPacketSamples)  // not enough time has elapsed since the previous start condition for a complete packet
                        {
                            // Ten bit times from this edge are marked garbled, and everything
                            // after is cleared to blank.
                            int endMemLoc = i + 10 * baudPixelTransition;
                            // A start bit arrived too early, so the data from here on is marked as garbled and the rest of the memory is cleared
                            for (int j = i; j < endMemLoc - 1; j++)
                            {
                                decodedData[j] = EXTGARBLEDDATA;
                                if (j >= (mixedSignal.memory - 2))
                                {
                                    break;
                                }
                            }

                            // The rest of the capture is cleared because decoding stops at this
                            // edge.
                            for (int j = endMemLoc; j < mixedSignal.memory; j++)
                            {
                                decodedData[j] = EXTINVALIDACCESSTYPE;
                            }

                            // Leaves the sample loop entirely, so no later packet in the capture
                            // is decoded.
                            break;
                        }
                        else
                        {
                            // If code is entered here, then enough time has elapsed that this line is the start of an async smartcard packet transmission start condition
                            i2c_ctr1 = i;                                       // store the beginning of the bit stream transition
                            // The position is then moved half a bit past the edge, and each step
                            // below adds a full bit. Samples are therefore read at 1.5, 2.5, and
                            // so on bit times after the start edge; with 104 samples per bit, at
                            // +156, +260, and so on.
                            lastStopMemLocation = i;                            // the packet begins here

                            // proceed to decode 10 bits in the first pass or 10 bits at the end of a direct guard time
                            i = (int)(i + 0.5 * baudPixelTransition);  // aligns the data points with the center of the bits

                            // Ten reads per packet: eight data bits, the parity bit, and a tenth
                            // read that only brings the count back to 0.
                            for (int ctr1 = 0; ctr1 < 10; ctr1 = ctr1 + 1)
                            {
                                i = i + baudPixelTransition;

                                // Running out of memory leaves receivedBits non-zero, and the
                                // partial packet is then cleared below.
                                if (i >= (mixedSignal.memory - 2))
                                {
                                    break;
                                }

                                // Direct convention stores bits LSB first with high meaning 1.
                                // Inverse convention stores them MSB first (weight 7 − n) with low
                                // meaning 1.
                                bitCounter = receivedBits;
                                if (receivedBits < 8)
                                {
                                    // Normal convention data transmission
                                    if (mixedSignal.SIMConventionIsDirect[groupIndex] == true)
                                    {
                                        if (arr_linesio[i] == true)
                                        {
                                            eff_address = eff_address + (int)Math.Pow(2, bitCounter);
                                        }
                                    }
                                    // Inverse convention data transmission
                                    else
                                    {
                                        bitCounter = 7 - receivedBits;
                                        if (arr_linesio[i] == false)
                                        {
                                            eff_address = eff_address + (int)Math.Pow(2, bitCounter);
                                        }
                                    }
                                }
                                if (receivedBits == 8 && mixedSignal.SIMReportParityErrors[groupIndex] == true)
                                {
                                    // perform the parity check on the 9th data point
                                    int odd = 0;
                                    // Counts the ones among the eight data bits.
                                    bool evenParity = false;
                                    for (int i1 = 0; i1 < 8; i1++)
                                    {
                                        if (((eff_address >> i1) % 2) == 1)
                                        {
                                            odd++;
                                        }
                                    }

                                    if (odd % 2 == 0)
                                    {
                                        evenParity = true;
                                    }
                                    // In inverse convention the parity line is inverted as well,
                                    // so its logical value is compared.
                                    bool isTheDataBitPassingParity = arr_linesio[i] ^ (!mixedSignal.SIMConventionIsDirect[groupIndex]);

                                    // The check passes only when the data ones plus the parity bit
                                    // give an even total. For example, data 0x03 has two ones, so
                                    // the parity bit must be 0. A failure replaces the byte with
                                    // the parity-error marker.
                                    if (!(isTheDataBitPassingParity ^ evenParity))
                                    {
                                        eff_address = EXTPARITYERROR;
                                    }
                                }

                                // After the tenth read the count returns to 0, which is how a
                                // complete packet is recognised below.
                                receivedBits++;
                                if (receivedBits == 10)
                                {
                                    // reset
                                    receivedBits = 0;
                                }

                            }


                            // clear all the remaining bits in the data segment field since now just an end is found. Start over again from the reset condition
                            if (receivedBits != 0)
                            {
                                // Partial packet: its samples are cleared back to blank.
                                for (int j = lastStopMemLocation; j < i; j++)
                                {
                                    decodedData[j] = EXTINVALIDACCESSTYPE;
                                }

                                lastStopMemLocation = i;
                                receivedBits = 0;
                                eff_address = 0;
                            }
                            else // the packet has been received completely, so now it is OK to print it
                            {
                                // Complete packet: the value fills one full packet length from its
                                // start edge. Scanning continues after it, and stops if that
                                // passes the end of memory.
                                i = lastStopMemLocation + maxAsyncPacketSamples;
                                if (i >= (mixedSignal.memory - 2))
                                {
                                    break;
                                }

                                for (int j = lastStopMemLocation; j < i; j++)
                                {
                                    decodedData[j] = eff_address;
                                }

                            }
                        }
                    }
                }
            }

            // Same column resampling as the other decoders: repeated column values trigger a
            // search of the skipped samples for a different value.
            int previousSample = 0;
            int x1 = 0;

            for (int i1 = 0; i1 < plotterWidth; i1++)
            {
                int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);

                decodedVector[i1] = decodedData[j];

                if (x1 == decodedVector[i1])
                {
                    for (int i = previousSample; i < j; i++)
                    {
                        if (decodedData[i] != decodedVector[i1])
                        {
                            decodedVector[i1] = decodedData[i];
                            break;
                        }

                    }
                }
                x1 = decodedVector[i1];
                previousSample = j;
            }

            return decodedVector;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // END: SIM decoder method
        // ___________________________________________________________________________________________________________________________________________________





        /// <summary>
        /// The one wire data frame decoder. Input data is decoded bitwise on the visible plotter memory from a grou of bytes and returned in the decodedVector
        /// </summary>
        /// <param name="groupIndex">group index to be consdered in outputrs</param>
        /// <returns></returns>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: One Wire decoder method
        // ___________________________________________________________________________________________________________________________________________________
        private int[] decode1Wire(int groupIndex)
        {
            int[] decodedVector;
            decodedVector = new int[plotterWidth];

            // Only the blank marker is used: incomplete bytes become 1000000 and valid bytes keep
            // their values.
            const int EXTINVALIDACCESSTYPE = 1000000;

            // The line is the group's first channel.
            int item_SIO = mixedSignal.groups[groupIndex, 0];
            bool[] arr_linesio;
            arr_linesio = new bool[mixedSignal.memory];
            int j2 = 0;
            if (item_SIO < 8)
            {
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic2[i] >> item_SIO) % 2) == 1)
                    {
                        arr_linesio[i] = true;
                    }
                    else
                    {
                        arr_linesio[i] = false;
                    }
                }
            }
            else
            {
                j2 = item_SIO - 8;
                for (int i = 0; i < (mixedSignal.memory); i++)
                {
                    if (((dataLogic1[i] >> j2) % 2) == 1)
                    {
                        arr_linesio[i] = true;
                    }
                    else
                    {
                        arr_linesio[i] = false;
                    }
                }
            }
            // start is the first falling edge of the current byte, and bitCount counts bits read,
            // LSB first.
            int start = 0;
            int eff_address = 0;
            int bitCount = 0;
            // A bit slot of 60 µs at standard speed, or 8 µs otherwise.
            double data2Period = 60 * (1d / 1000000 );
            if (mixedSignal.oneWireDataTransferRateIsStandard[groupIndex] == false)
            {
                data2Period = 8 * (1d / 1000000 );
            }

            double timeperiod = mixedSignal.clockPeriod / 1000000000d;
            // Half a slot in samples, where each bit is read. With a 1000 ns clock period this is
            // 30 samples at standard speed and 4 otherwise.
            int allData2 = (int)(0.5*data2Period / timeperiod);

            // Each sample is blank unless a byte covers it. Decoding is done always when synced,
            // and otherwise only past memoryLocationOfRefLine.
            for (int i = 1; i < (mixedSignal.memory - 1); i++)
            {
                decodedData[i] = EXTINVALIDACCESSTYPE;

                bitCount = 0;
                eff_address = 0;

                if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] == true || i > mixedSignal.memoryLocationOfRefLine)
                {
                    // detect a high to low transition
                    if (arr_linesio[i] == false && arr_linesio[i - 1] == true)
                    {
                        // A falling edge starts a byte. The loop below rechecks the same sample,
                        // so the first bit is read from this edge.
                        start = i;

                        // Searches forward for eight falling edges and reads the line half a slot
                        // after each.
                        while (bitCount < 8)
                        {
                            if (arr_linesio[i] == false && arr_linesio[i - 1] == true)
                            {
                                // The line level half a slot after the falling edge gives the bit:
                                // high means 1.
                                i = i + allData2;

                                if (i >= (mixedSignal.memory - 2))
                                {
                                    break;
                                }
                                int temp = bitCount;
                                if (bitCount < 8)
                                {
                                    if (arr_linesio[i] == true)
                                    {
                                        eff_address = eff_address + (int)Math.Pow(2, temp);
                                    }
                                }

                                bitCount++;

                                // After eight bits the value fills the samples from the first edge
                                // to the last read point.
                                if (bitCount == 8)
                                {
                                    for (int i1 = start; i1 < i; i1++)
                                    {
                                        decodedData[i1] = eff_address;
                                    }

                                    bitCount = 0;
                                    eff_address = 0;
                                    break;
                                }
                            }
                            // The search advances one sample at a time. It gives up at the end of
                            // memory, or after 17 half-slots (510 samples at standard speed with a
                            // 1000 ns period) from the first edge.
                            if (bitCount < 8)
                            {
                                i++;
                                if (i >= (mixedSignal.memory - 2) || i - start > 17*allData2)
                                {
                                    break;
                                }
                            }
                        }
                        // Steps back one sample so that the outer loop's increment lands on the
                        // sample where the search stopped.
                        i--;

                        // An unfinished byte is cleared back to blank over the samples searched.
                        if (bitCount != 0)
                        {
                            for (int i1 = start; i1 < i; i1++)
                            {
                                decodedData[i1] = EXTINVALIDACCESSTYPE;
                            }

                            start = i;

                            bitCount = 0;
                            eff_address = 0;
                        }
                    }
                }
            }

            // Same column resampling as the other decoders, searching skipped samples when a
            // column repeats the previous value.
            int previousSample = 0;
            int x1 = 0;

            for (int i1 = 0; i1 < plotterWidth; i1++)
            {
                int j = (int)(mixedSignal.memoryOffset + i1 * mixedSignal.memorySpan/ plotterWidth);

                decodedVector[i1] = decodedData[j];

                if (x1 == decodedVector[i1])
                {
                    for (int i = previousSample; i < j; i++)
                    {
                        if (decodedData[i] != decodedVector[i1])
                        {
                            decodedVector[i1] = decodedData[i];
                            break;
                        }

                    }
                }
                x1 = decodedVector[i1];
                previousSample = j;
            }

            return decodedVector;
        }
        // ___________________________________________________________________________________________________________________________________________________
        // End: One Wire decoder method
        // ___________________________________________________________________________________________________________________________________________________




        /// <summary>
        /// Forces a garbage collection when the plotter is finalized
        /// </summary>
        ~mixedSignalPlotter()
        {
            System.GC.Collect();
        }




        /// <summary>
        /// Members of this class:
        /// 
        /// These are the static class members that relate to the plotter only. This allows access to the plotter related logic reads from outside of the class if needed
        /// </summary>
        // ___________________________________________________________________________________________________________________________________________________
        // BEGIN: List of members of the mixedSignalPlotter class
        // ___________________________________________________________________________________________________________________________________________________
        public static int[] decodedData;
        /// <summary>
        /// Channels 8 to 15, copied from SignalGenerator.data1 by triggerTheSignal.
        /// </summary>
        public static byte[] dataLogic1;
        /// <summary>
        /// Channels 0 to 7, copied from SignalGenerator.data2 by triggerTheSignal.
        /// </summary>
        public static byte[] dataLogic2;
        public static char[] chStatus;
        /// <summary>
        /// Indexed [channel, column] and rewritten for channels 0 to 15 by getBits on every drawn
        /// tick.
        /// </summary>
        public static bool[,] bitValue;
        /// <summary>
        /// Clock level per column, computed by updateImage from the zoom and memory offset.
        /// </summary>
        public static bool[] clock;

        // store to display pixel texts on the row
        public static string[,] plotlabels;
        // ___________________________________________________________________________________________________________________________________________________
        // END: List of members of the mixedSignalPlotter class
        // ___________________________________________________________________________________________________________________________________________________
    }
    //____________________________________________________________________________________________________________________________________________________
    // END: definition of the mixed signal plotter class
    // ___________________________________________________________________________________________________________________________________________________
}

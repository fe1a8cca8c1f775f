using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Globalization;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for MSOPlotter.xaml
    /// </summary>
    public partial class MSOPlotter
    {
        /// <summary>
        /// Persistence mode of the previous frame. updateImage compares it with keepData so that
        /// historyPixels is cleared whenever persistence is switched on or off, rather than mixing
        /// old and new frames.
        /// </summary>
        private bool previousKeepData = false;
		
        /// <summary>
        /// Copy of MSO.historyLogic for the current frame. When true, each frame is merged into
        /// historyPixels, and the quarter-alpha fill under the high level of single channels is
        /// left out so the stacked frames stay readable.
        /// </summary>
        private bool keepData = false;
		
        /// <summary>
        /// Set when a pixel offset had to be clamped to maxPixNumber. The item loop in updateImage
        /// checks it after each item and stops, so nothing is drawn below the item that ran past
        /// the end of the frame.
        /// </summary>
        private bool maxPixelNumberReached = false;
		
        /// <summary>
        /// Persistence buffer with one byte per bitmap byte (maxPixNumber long once update has
        /// sized it). It keeps the larger of the old and new value of each byte across frames,
        /// while its alpha bytes slowly decay.
        /// </summary>
        private byte[] historyPixels = null;
		
        private byte[] tempDataLogic = null;
		
        /// <summary>
        /// Scratch byte offset into the pixel array, reused by several drawing passes. In the
        /// bus-label pass it also carries the position of the previous value change from one label
        /// to the next and on into the right-border drawing, so it must not be reset between those
        /// steps.
        /// </summary>
        private int pipeLineDelayFix = 0;
		
        /// <summary>
        /// Width in columns of the slanted crossing drawn at each change of a bus value. It is
        /// recomputed from each label's span, and because it is a field, its last value also sets
        /// the first column scanned for changes in the next frame.
        /// </summary>
        private int transitionNumberOfPixels = 4;
		
        /// <summary>
        /// Vertical drawing direction of an edge: -1 walks rows upward from the current pixel and
        /// +1 walks them downward, because the byte offset is multiplied by it.
        /// </summary>
        private int polarity = -1;
		
        /// <summary>
        /// Gap in rows between stacked items. It is also the top margin of the clock lane and is
        /// added twice to each item's top row.
        /// </summary>
        private int distanceBetweenTwoSlots = 6;
		
        /// <summary>
        /// Height in rows of the clock lane drawn at the top of the image; edges and the fill under
        /// high levels span this many rows.
        /// </summary>
        private int clockHeight = 22;
		
        /// <summary>
        /// Pixel count of the image, plotter width times plotterHeight, set by update when it
        /// reallocates buffers. It is zero until the first such reallocation.
        /// </summary>
        private int pixelSize;
		
        /// <summary>
        /// Alpha for normally drawn items; dimIntensity below is used for items and the clock when
        /// another item is highlighted or normal trigger mode is on.
        /// </summary>
        private int fullIntensity = 255;
		
        private int dimIntensity = 150;
		
        /// <summary>
        /// Byte length of one frame, 4 bytes per pixel. Drawing offsets are clamped to it or
        /// range-checked against fractions of it.
        /// </summary>
        private int maxPixNumber;
		
        /// <summary>
        /// Sample index in the SignalGenerator arrays where the last trigger was found. It keeps
        /// its old value when a search fails, and auto mode then reuses it to place the copy
        /// window.
        /// </summary>
        private int triggerIndex = 0;
		
        /// <summary>
        /// Alpha of the clock lane for the current frame, chosen at the start of updateImage.
        /// </summary>
        private int alphaClock;
		
        /// <summary>
        /// Alpha per list item, indexed like MSO.itemHeight; updateImage sets full or dim values
        /// for the visible items before drawing them.
        /// </summary>
        private int[] alpha = null;
		/// <summary>
		/// Rows of the top and bottom of the group-0 analog lane, and in the next fields of the
		/// group-1 lane, written each frame that lane is drawn as a scope trace; bottom is always
		/// top plus the lane height.
		/// </summary>
		public static int ch1TopCoordinateOfThescope = 1;
		
        public static int ch1BottomCoordinateOfTheScope = 1;
		
        public static int ch2TopCoordinateOfThescope = 1;
		
        public static int ch2BottomCoordinateOfTheScope = 1;
		
        /// <summary>
        /// Result of the latest triggerTheSignal search; reset to false at the start of every
        /// search.
        /// </summary>
        public static bool triggerIsFound = false;
		
        /// <summary>
        /// Latched once a trigger has been found. While it is set and MSO.single is on, later
        /// triggers no longer replace the capture buffers.
        /// </summary>
        public static bool singleTriggerdatahasbeencaptured = false;
		
        /// <summary>
        /// All 32 channel bits at the trigger sample packed into one word: data3 in the top byte,
        /// then data4, data1 and data2.
        /// </summary>
        public static uint valueOfTheDataAtTheTrigger = 0;
		
        /// <summary>
        /// Per-sample scratch shared by all protocol decoders. Each decoder overwrites it for the
        /// whole capture and then resamples it to one value per column. Values of 1000000 and above
        /// are markers, and values from 500000 hold I2C command bytes.
        /// </summary>
        public static int[] decodedData = null;
		
        /// <summary>
        /// Set by update to plotterHeight minus the gap between slots.
        /// </summary>
        public static double height = 481;
		
        /// <summary>
        /// Image width in columns. update sets it to MSO.actualPlotterWidth, and sets it to 0 while
        /// the state list is shown so the next plot goes through the reallocation branch.
        /// </summary>
        public static double plotterWidth = 1200;
		
        /// <summary>
        /// Image height in rows; every row offset in updateImage assumes the bitmap has this
        /// height.
        /// </summary>
        public static double plotterHeight = 487;
		
        /// <summary>
        /// Height in rows of the group-0 analog lane, updated each frame it is drawn; Ch2Height
        /// holds the same for group 1.
        /// </summary>
        public static double Ch1Height = 22;
		
        public static double Ch2Height = 22;
		
        public static byte[] highSpeedData = null;
		
        /// <summary>
        /// Captured window copied by triggerTheSignal from SignalGenerator.data1; its bits are
        /// channels 8–15. dataLogic2 holds channels 0–7, dataLogic4 channels 16–23 and dataLogic3
        /// channels 24–31.
        /// </summary>
        public static byte[] dataLogic1 = null;
		
        public static byte[] dataLogic2 = null;
		
        public static byte[] dataLogic3 = null;
		
        public static byte[] dataLogic4 = null;
		
        /// <summary>
        /// Channel level for each screen column, indexed [channel, column]. getBits fills it, and
        /// updateImage reads it for single channels and plain groups.
        /// </summary>
        public static bool[,] bitValue = null;
		
        /// <summary>
        /// Level of the clock lane for each column, rebuilt at the start of every updateImage call.
        /// </summary>
        public static bool[] clock = null; // clock wave
		/// <summary>
		/// Text of the bus label covering each column, indexed [group, column], filled as labels
		/// are formatted.
		/// </summary>
		public static string[,] plotlabels = null;
        public MSOPlotter()
        {
            InitializeComponent();

            // One alpha slot for every possible list item, so any item index from the list can be
            // used.
            alpha = new int[MSO.maxNumberOfItemsInTheListBox];
            // pixelSize is still zero here, so maxPixNumber and historyPixels start empty. update
            // sizes them once the real width is known, which happens on the first tick because the
            // width then differs.
            maxPixNumber = 4 * pixelSize;
            historyPixels = new byte[maxPixNumber];
            zeroHistoryPixels();
            SignalGenerator.reset();
            clockHeight = 22;
            distanceBetweenTwoSlots = 6;
            height = 481; // reserving space for the clock
            plotterWidth = 1200;
            plotterHeight = 487;
            Ch1Height = 22;
            Ch2Height = 22;
            // update sizes bitValue from maxNumberOfChannels and plotlabels from
            // maxNumberOfGroups, so both must be set before the first timer tick.
            MSO.maxNumberOfChannels = 32;
            MSO.maxNumberOfGroups = 32;
            // Capture buffers hold twice MSO.memory bytes. triggerTheSignal copies MSO.memory
            // samples into them, and getBits reads at memoryOffset plus up to memorySpan.
            dataLogic3 = new byte[2 * MSO.memory];
            dataLogic4 = new byte[2 * MSO.memory];
            dataLogic1 = new byte[2 * MSO.memory];
            dataLogic2 = new byte[2 * MSO.memory];
            tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            highSpeedData = new byte[2 * MSO.memory];
            // decodedData is indexed by sample position, so it must be at least MSO.memory long
            // for the decoder loops.
            decodedData = new int[2 * MSO.memory];
            // From here on, update runs on every refresh tick of timer.
            timer.refresh += update;
            // The handler is removed when the hosting window closes, so the timer no longer calls
            // into a closed plotter.
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= update;
                    };
            };
        }

        ~MSOPlotter()
        {
            System.GC.Collect();
        }

        /// <summary>
        /// Redraws the whole plot into a new bitmap on each call. The clock lane comes first, then
        /// each visible list item takes itemHeight rows below the previous one. Bus labels are
        /// added as Label controls on screenGrid. It reads bitValue, which getBits must have filled
        /// for the current width, and it calls the protocol decoders for group items.
        /// </summary>
        private void updateImage()
        {
            // Labels from the previous frame are removed here. update re-adds the zero arrows and
            // the image after this method returns.
            screenGrid.Children.Clear();
            labelCoding.Foreground = System.Windows.Media.Brushes.Transparent;

            maxPixelNumberReached = false;

            int availablespaceforscales = 21; // this is the minimum width of the label, if the data words are shorter than 21 pixices then the labels will have minimum 21 pixels wide.
            int verticalOffset = 0;
            int pixelCounter = 0;
            bool previousBitValue = false;
            bool currentBitValue = false;
            keepData = false;
            if (MSO.historyLogic == true)
            {
                keepData = true;
            }
            // Clearing on either change means persistence always starts from a blank history, and
            // no old data is left over for the next time it is switched on.
            if (keepData ^ previousKeepData)
            {
                zeroHistoryPixels();
            }
            previousKeepData = keepData;

            // A new bitmap is made for each frame. update has set img.Width and img.Height to the
            // plotter size, and all row and column offsets below assume that size.
            WriteableBitmap bmp = new WriteableBitmap((int)img.Width, (int)img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)img.Width, (int)img.Height);
            RenderOptions.SetBitmapScalingMode(img, BitmapScalingMode.HighQuality);

            // Bgra32 has 32 bits per pixel, so dividing by 4 gives 8 bytes per pixel, twice the 4
            // bytes each pixel uses. WritePixels reads only the first width × height × 4 bytes.
            byte[] pixels = new byte[(int)img.Width * (int)img.Height * bmp.Format.BitsPerPixel / 4];

            // Fractional part of the scroll position; 12.75 gives 0.75. It shifts the clock phase
            // so the clock lane moves smoothly between whole samples.
            double fractionOfSample = MSO.memoryOffset - (int)MSO.memoryOffset;
            int tempMemCounter = 1;
            bool logicValue = false;
            int scrollerOffsetIndex = 0;
            int scrollingHeight = 0;
            // Finds the exclusive end of the visible items by summing heights from scrollerOffset
            // until the sum exceeds plotterHeight. With heights of 100 and 487 rows, the sum
            // passes 487 at index 4; the increment below makes the end 5, so the partly visible
            // fifth item is still drawn.
            for (int itemIndex = (int)MSO.scrollerOffset; itemIndex < MSO.numberOfItemsInTheListBox; itemIndex++)
            {
                scrollingHeight += MSO.itemHeight[itemIndex];
                scrollerOffsetIndex = itemIndex;
                if (scrollingHeight > MSOPlotter.plotterHeight)
                {
                    break;
                }
            }
            // With no items the end stays 0, and the drawing loops below do not run.
            if (MSO.numberOfItemsInTheListBox > 0)
            {
                scrollerOffsetIndex++;
            }
            // The clock lane starts high; the first toggle in the loop below writes low.
            clock[0] = true;
            alphaClock = fullIntensity;
            // The clock lane is dimmed in normal trigger mode unless the colour rules below
            // override it.
            if (Oscilloscope.normalTrigger == true)
            {
                alphaClock = dimIntensity;
            }
            // When the clock is highlighted, it is drawn at full alpha and every visible item is
            // dimmed.
            if (MSO.clockColorChange == true)
            {
                alphaClock = fullIntensity;
                for (int loopIndex = (int)MSO.scrollerOffset; loopIndex < scrollerOffsetIndex; loopIndex++)
                {
                    alpha[loopIndex] = dimIntensity;
                }
            }
            else
            {
                // Otherwise, if any visible item has dimColorChange set, all visible items and the
                // clock are dimmed. The item loop later gives full alpha back to each item with
                // that flag, so those items stand out. With no such item, every visible item gets
                // full alpha and the clock keeps the alpha chosen above.
                for (int loopIndex = (int)MSO.scrollerOffset; loopIndex < scrollerOffsetIndex; loopIndex++)
                {
                    if (MSO.dimColorChange[loopIndex])
                    {
                        for (int loopIndex2 = (int)MSO.scrollerOffset; loopIndex2 < scrollerOffsetIndex; loopIndex2++)
                        {
                            alpha[loopIndex2] = dimIntensity;
                        }

                        alphaClock = dimIntensity;
                        break;
                    }
                    alpha[loopIndex] = fullIntensity;
                }
            }

            // *************** clocking each one bit of resolution + 1 more one to keep the switch-back direction during full direction change************ //
            for (int i = 1; i < plotterWidth; i++)
            {
				// halfCycleIndex counts half clock periods. Each time it reaches the next whole
				// count the lane toggles, so one sample spans one full clock period. With memory
				// times logicZoomFactor of 60 over 1200 columns it grows by 0.1 per column, and
				// the clock changes every 10 columns. At most one toggle happens in a column.
				double halfCycleIndex = 2*(i*MSO.memory*MSO.logicZoomFactor / plotterWidth + fractionOfSample);
				// Each column takes the previous level unless a toggle falls within it.
				clock[i] = clock[i-1];
                if (halfCycleIndex >= tempMemCounter)
                {
					clock[i]=logicValue;
					tempMemCounter++;
                    logicValue = !logicValue;
                }
            }

            pixelCounter = 0;
            currentBitValue = clock[0];
            previousBitValue = currentBitValue;
            // Start row of the edge pattern; it cycles through 0, 1 and 2 while edges follow one
            // another in adjacent columns.
            verticalOffset = 1;
            for (int i = 0; i < plotterWidth; i++)
            {
                // The level is drawn at row distanceBetweenTwoSlots (6) when high and clockHeight
                // rows lower (28) when low.
                int clockLevel = 1;
                if (clock[i] == true)
                {
                    clockLevel = 0;
                }

                // Byte offset of this column's level pixel: 4 × (column + row × width).
                pixelCounter = (int)(4 * (i + (clockLevel * clockHeight + distanceBetweenTwoSlots) * plotterWidth));
                pixels[pixelCounter] = MSO.blueColorClock;
                pixels[pixelCounter + 1] = MSO.greenColorClock;
                pixels[pixelCounter + 2] = MSO.redColorClock;
                pixels[pixelCounter + 3] = (byte)alphaClock;

                // Column 0 only sets the starting level; fills and edges need a previous column to
                // compare with.
                if (i != 0)
                {
                    if (clock[i] == true)
                    {
                        // currentBitValue still holds the previous column's level here, so the
                        // quarter-alpha fill under the high line appears only where the clock
                        // stays high across two columns.
                        if (currentBitValue == true)
                        {
                            for (int vScan = 1; vScan < clockHeight; vScan++)
                            {
                                int tempPixelCounter = pixelCounter + 4 * vScan * (int)plotterWidth;
                                pixels[tempPixelCounter] = MSO.blueColorClock;
                                pixels[tempPixelCounter + 1] = MSO.greenColorClock;
                                pixels[tempPixelCounter + 2] = MSO.redColorClock;
                                pixels[tempPixelCounter + 3] = (byte)(alphaClock / 4);
                            }
                        }
                    }

                    // A level change between the previous column and this one draws a vertical
                    // edge.
                    if (clock[i] ^ currentBitValue)
                    {
                        int inc = 1;
                        // If the previous column was also a change, edges come back to back. Then
                        // only every third row is drawn and the start row rotates, which gives a
                        // dotted edge instead of a solid block.
                        if ((currentBitValue ^ previousBitValue) == true)
                        {
                            inc = 3;
                            verticalOffset++;
                            verticalOffset %= inc;
                        }

                        // Coming from high, the current pixel is on the low row, so the edge is
                        // drawn upward toward the high row. Coming from low, it is drawn downward
                        // from the high row.
                        if (currentBitValue == true)
                        {
                            polarity = -1;
                        }
                        else
                        {
                            polarity = 1;
                        }

                        for (int vScan = verticalOffset; vScan < clockHeight; vScan += inc)
                        {
                            int tempPixelCounter = pixelCounter + 4 * polarity * vScan * (int)plotterWidth;
                            pixels[tempPixelCounter] = MSO.blueColorClock;
                            pixels[tempPixelCounter + 1] = MSO.greenColorClock;
                            pixels[tempPixelCounter + 2] = MSO.redColorClock;
                            pixels[tempPixelCounter + 3] = (byte)alphaClock;
                        }
                    }
                    // Shifts the level history by one column: previousBitValue takes the previous
                    // column's level, and currentBitValue takes this one's.
                    previousBitValue = currentBitValue;
                    currentBitValue = clock[i];
                }
            }

            // *******  plotting the digital data  ***************** //

            int pixelsSent = clockHeight;
            int pixelOffset;
            int holdingHeight;
            int increment;
            // Items are stacked downward. pixelsSent counts the rows already used, starting below
            // the clock lane, and grows by each item's height once the item is drawn.
            for (int loopIndex = (int)MSO.scrollerOffset; loopIndex < scrollerOffsetIndex; loopIndex++)
            {
                // Stops when the next item would start within two slot gaps of the bottom.
                if (pixelsSent > plotterHeight - 2 * distanceBetweenTwoSlots)
                {
                    break;
                }
                increment = 1;
                verticalOffset = 1;

                // Rows between an item's high and low levels; the item takes holdingHeight plus
                // one slot gap in total.
                holdingHeight = MSO.itemHeight[loopIndex] - distanceBetweenTwoSlots;
                pixelOffset = 4 * holdingHeight * (int)plotterWidth;
                int tempMemPixelCounter = 0;

                // An item flagged for highlight is drawn at full alpha even when the others were
                // dimmed above.
                if (MSO.dimColorChange[loopIndex])
                {
                    alpha[loopIndex] = fullIntensity;
                }
                // plotterList entries below maxNumberOfChannels name a single channel; larger
                // entries name a group.
                if (MSO.plotterList[loopIndex] < MSO.maxNumberOfChannels)
                {
                    // digital signal processing
                    for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                    {
                        // Low levels are drawn holdingHeight rows below the high row.
                        tempMemPixelCounter = pixelOffset;

                        if (bitValue[MSO.plotterList[loopIndex], resolutionIndex] == true)
                        {
                            tempMemPixelCounter = 0;
                        }

                        // Row is pixelsSent + 2 slot gaps, plus holdingHeight when the level is
                        // low. For the first item, pixelsSent is 22, so the high level is on row
                        // 34.
                        pixelCounter = (int)(4 * pixelsSent * plotterWidth + tempMemPixelCounter + 4 * (resolutionIndex + 2 * distanceBetweenTwoSlots * plotterWidth));
                        // Clamping keeps the write inside the frame's bytes and ends the item loop
                        // after this item.
                        if (pixelCounter > maxPixNumber)
                        {
                            pixelCounter = maxPixNumber;
                            maxPixelNumberReached = true;
                        }

                        pixels[pixelCounter] = MSO.blueColor[loopIndex];
                        pixels[pixelCounter + 1] = MSO.greenColor[loopIndex];
                        pixels[pixelCounter + 2] = MSO.redColor[loopIndex];
                        pixels[pixelCounter + 3] = (byte)alpha[loopIndex];

                        if (!(resolutionIndex == 0))
                        {
                            // In persistence mode the fill under high levels is left out.
                            if (keepData == false)
                            {
                                // *********    digital data   ********************** //
                                if (bitValue[MSO.plotterList[loopIndex], resolutionIndex] == true)
                                {
                                    // Fill only where the previous column was high too, as in the
                                    // clock lane.
                                    if (currentBitValue)
                                    {
                                        for (int vScan = 1; vScan < holdingHeight; vScan++)
                                        {
                                            int tempPixelCounter = pixelCounter + 4 * vScan * (int)plotterWidth;
                                            pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                            pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                            pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                            pixels[tempPixelCounter + 3] = (byte)(alpha[loopIndex] / 4);
                                        }
                                    }
                                }
                                // *********   end of digital data   **************** //
                            }

                            // Same edge rules as the clock lane, with holdingHeight as the edge
                            // length: dotted for back-to-back edges, drawn up from a low point and
                            // down from a high one.
                            if ((bitValue[MSO.plotterList[loopIndex], resolutionIndex]) ^ currentBitValue)
                            {
                                increment = 1;
                                if ((currentBitValue ^ previousBitValue) == true)
                                {
                                    increment = 3; // diagonal line
                                    verticalOffset++;
                                    verticalOffset %= increment;
                                }

                                if (currentBitValue == true)
                                {
                                    polarity = -1;
                                }
                                else
                                {
                                    polarity = 1;
                                }

                                for (int vScan = verticalOffset; vScan < holdingHeight; vScan += increment)
                                {
                                    int tempPixelCounter = pixelCounter + 4 * polarity * vScan * (int)plotterWidth;
                                    pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                    pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                    pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                    pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                }
                            }

                            previousBitValue = currentBitValue;
                            currentBitValue = bitValue[MSO.plotterList[loopIndex], resolutionIndex];
                        }
                    }
                }
                else
                {
                    // Group entries are decoded by dividing by maxNumberOfChannels + 1 (33): an
                    // entry of 32 gives group 0, entries 33 to 65 give group 1, and 66 gives group
                    // 2.
                    int groupsIndex = MSO.plotterList[loopIndex] / (MSO.maxNumberOfChannels + 1);
                    // Gives one value per column: a weighted sum of channel bits for plain groups,
                    // or the decoder's per-column values for protocol groups.
                    int[] decodedIntegerData = decodeGroupsForPlotting(groupsIndex);
                    // groups Rendering
                    if (MSO.isGroupDisplayedInAnalogFormat[groupsIndex] == true)
                    {
                        // Rows per code step, holdingHeight / 2^n. An 8-channel group in a 256-row
                        // lane gets 1 row per step.
                        double elementHeight = holdingHeight / (System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex]));

                        // Groups 0 and 1 are drawn as scope channels, with a graticule, a
                        // zero-position arrow and the channel gain applied to the codes.
                        if (groupsIndex == 0 || groupsIndex == 1)
                        {
                            // Top row of the graticule, moved up half a step so it lines up with
                            // the trace.
                            int midPointOffset = pixelsSent + 2 * distanceBetweenTwoSlots - (int)(elementHeight / 2);
                            double ratioOffset = 1;
                            SolidColorBrush gridColor = new SolidColorBrush(Color.FromArgb((byte)alpha[loopIndex], MSO.redColor[loopIndex], MSO.greenColor[loopIndex], MSO.blueColor[loopIndex]));
                            for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                            {
                                // Nine horizontal grid lines at eighths of the lane height across
                                // every column, white at alpha 200.
                                for (int octGridIndex = 0; octGridIndex < 9; octGridIndex++)
                                {
                                    byte temp = 200;
                                    pixelCounter = (int)((resolutionIndex << 2) + (midPointOffset + octGridIndex * holdingHeight / 8) * 4 * (int)plotterWidth);
                                    pixels[pixelCounter] = 255;
                                    pixels[pixelCounter + 1] = 255;
                                    pixels[pixelCounter + 2] = 255;
                                    pixels[pixelCounter + 3] = temp;
                                }
                            }

                            // Seven columns around the horizontal centre each carry 32 ticks down
                            // the lane, forming the vertical centre scale.
                            for (int resolutionIndex = (int)(plotterWidth / 2.0) - 3; resolutionIndex < (int)(plotterWidth / 2.0) + 4; resolutionIndex++)
                            {
                                for (int octGridIndex = 0; octGridIndex < 32; octGridIndex++)
                                {
                                    byte temp = 200;
                                    pixelCounter = (int)((resolutionIndex << 2) + (midPointOffset + octGridIndex * holdingHeight / 32) * 4 * (int)plotterWidth);
                                    pixels[pixelCounter] = 255;
                                    pixels[pixelCounter + 1] = 255;
                                    pixels[pixelCounter + 2] = 255;
                                    pixels[pixelCounter + 3] = temp;
                                }
                            }

                            // Seven rows around the vertical centre each carry 40 dots spread
                            // evenly across the width, forming the horizontal centre scale.
                            for (int octGridIndex = holdingHeight / 2 - 3; octGridIndex < holdingHeight / 2 + 4; octGridIndex++)
                            {
                                for (int resolutionIndex = 0; resolutionIndex < 40; resolutionIndex++)
                                {
                                    byte temp = 200;
                                    pixelCounter = (int)(resolutionIndex * (int)plotterWidth / 40 * 4 + (octGridIndex + midPointOffset) * 4 * (int)plotterWidth);
                                    pixels[pixelCounter] = 255;
                                    pixels[pixelCounter + 1] = 255;
                                    pixels[pixelCounter + 2] = 255;
                                    pixels[pixelCounter + 3] = temp;
                                }
                            }

                            // Gain scales how far the arrow moves for a given offset: 0.5 for
                            // Gain1, 2 for Gain4 (Gain4 wins if both are set), and 1 otherwise.
                            if (groupsIndex == 0)
                            {
                                if (Oscilloscope.ch1Gain1)
                                {
                                    ratioOffset = 0.5;
                                }
                                if (Oscilloscope.ch1Gain4)
                                {
                                    ratioOffset = 2;
                                }

                                // Lane bounds are written to the static fields each frame this
                                // lane is drawn.
                                MSOPlotter.ch1TopCoordinateOfThescope = midPointOffset;
                                MSOPlotter.ch1BottomCoordinateOfTheScope = midPointOffset + holdingHeight;
                                ch1ZeroPositionArrow.Content = "◄";
                                ch1ZeroPositionArrow.Foreground = gridColor;
                                // Arrow top that puts the arrow's centre on the middle row of the
                                // lane.
                                double ch1VerticalScreenCenter = (double)(midPointOffset + holdingHeight / 2 - ch1ZeroPositionArrow.Height / 2);

                                // The arrow moves from the centre by holdingHeight × ratio ×
                                // offset / range. With holdingHeight 200, ratio 1 and an offset of
                                // a quarter of the range, it sits 50 rows below the middle.
                                double ch1SignalCenter = (double)(holdingHeight * (ratioOffset * MSOmouse.ch1Offset / OscilloscopeMouse.offsetDACAdjustmentRange) + ch1VerticalScreenCenter);
                                ch1ZeroPositionArrow.Margin = new Thickness(0, ch1SignalCenter, -6, 0);
                                // For the two lowest volts-per-division settings, the codes are
                                // multiplied by ch1GainFactor and capped at 255, the top of an
                                // 8-bit code.
                                if (Oscilloscope.ch1VDivIndex < 2)
                                {
                                    for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                                    {
                                        decodedIntegerData[resolutionIndex] = (int)(Oscilloscope.ch1GainFactor * decodedIntegerData[resolutionIndex]);
                                        if (decodedIntegerData[resolutionIndex] > 255)
                                        {
                                            decodedIntegerData[resolutionIndex] = 255;
                                        }
                                    }
                                }
                                MSOPlotter.Ch1Height = (double)holdingHeight;
                                // A non-zero position shift is subtracted from every code, and the
                                // result is clamped to 0..255.
                                if (Math.Abs(MSOmouse.ch1SignalPositionShiftToAdjustOffset) > 0)
                                {
                                    for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                                    {
                                        decodedIntegerData[resolutionIndex] = decodedIntegerData[resolutionIndex] - MSOmouse.ch1SignalPositionShiftToAdjustOffset;
                                        if (decodedIntegerData[resolutionIndex] > 255)
                                        {
                                            decodedIntegerData[resolutionIndex] = 255;
                                        }
                                        if (decodedIntegerData[resolutionIndex] < 0)
                                        {
                                            decodedIntegerData[resolutionIndex] = 0;
                                        }
                                    }
                                }
                            }
                            // Same steps for group 1 with the channel-2 settings, arrow and static
                            // fields.
                            if (groupsIndex == 1)
                            {
                                if (Oscilloscope.ch2Gain1)
                                {
                                    ratioOffset = 0.5;
                                }
                                if (Oscilloscope.ch2Gain4)
                                {
                                    ratioOffset = 2;
                                }

                                MSOPlotter.ch2TopCoordinateOfThescope = midPointOffset;
                                MSOPlotter.ch2BottomCoordinateOfTheScope = midPointOffset + holdingHeight;
                                ch2ZeroPositionArrow.Content = "◄";
                                ch2ZeroPositionArrow.Foreground = gridColor;
                                double ch2VerticalScreenCenter = (double)(midPointOffset + holdingHeight / 2 - ch2ZeroPositionArrow.Height / 2);

                                double ch2SignalCenter = (double)(holdingHeight * (ratioOffset * MSOmouse.ch2Offset / OscilloscopeMouse.offsetDACAdjustmentRange) + ch2VerticalScreenCenter);
                                ch2ZeroPositionArrow.Margin = new Thickness(0, ch2SignalCenter, -6, 0);
                                if (Oscilloscope.ch2VDivIndex < 2)
                                {
                                    for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                                    {
                                        decodedIntegerData[resolutionIndex] = (int)(Oscilloscope.ch2GainFactor * decodedIntegerData[resolutionIndex]);
                                        if (decodedIntegerData[resolutionIndex] > 255)
                                        {
                                            decodedIntegerData[resolutionIndex] = 255;
                                        }
                                    }
                                }
                                MSOPlotter.Ch2Height = (double)holdingHeight;
                                if (Math.Abs(MSOmouse.ch2SignalPositionShiftToAdjustOffset) > 0)
                                {
                                    for (int resolutionIndex = 0; resolutionIndex < plotterWidth; resolutionIndex++)
                                    {
                                        decodedIntegerData[resolutionIndex] = decodedIntegerData[resolutionIndex] - MSOmouse.ch2SignalPositionShiftToAdjustOffset;
                                        if (decodedIntegerData[resolutionIndex] > 255)
                                        {
                                            decodedIntegerData[resolutionIndex] = 255;
                                        }
                                        if (decodedIntegerData[resolutionIndex] < 0)
                                        {
                                            decodedIntegerData[resolutionIndex] = 0;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other groups shown as traces have no arrows, so both arrows are
                            // hidden.
                            ch1ZeroPositionArrow.Foreground = System.Windows.Media.Brushes.Transparent;
                            ch2ZeroPositionArrow.Foreground = System.Windows.Media.Brushes.Transparent;
                        }

                        int offsetForNegativeNumberDisplaying = 0;
                        // In two's complement, codes above 2^(n-1)-1 become negative: for n = 8,
                        // 200 becomes 200 - 256 = -56. offsetForNegativeNumberDisplaying raises
                        // the baseline by maxPositive steps so negative values stay inside the
                        // lane.
                        if (MSO.isGroupDisplayedIn2sComplementFormat[groupsIndex])
                        {
                            int maxPositiveNumber = (int)(System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex] - 1) - 1);
                            offsetForNegativeNumberDisplaying = (int)(maxPositiveNumber * elementHeight);
                            for (int width = 0; width < plotterWidth; width++)
                            {
                                if (decodedIntegerData[width] > maxPositiveNumber)
                                {
                                    int boundCampedNegativeNumber = (int)System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex]) - decodedIntegerData[width];
                                    decodedIntegerData[width] = -boundCampedNegativeNumber;
                                }
                            }
                        }
                        // expanding the rendering to fill up the pixels for the group
                        for (int width = 0; width < plotterWidth; width++)
                        {
                            // Codes become heights in rows above the bottom of the lane.
                            decodedIntegerData[width] = (int)(elementHeight * decodedIntegerData[width]);
                        }
                        // now applying offsets and vertical flipping the waveform
                        for (int width = 0; width < plotterWidth; width++)
                        {
                            // Turns each height into an image row counted downward: pixelsSent + 2
                            // gaps + holdingHeight − height − half a step − the negative offset.
                            // With pixelsSent 22, holdingHeight 256 and 1-row steps, code 0 lands
                            // on row 290 and code 255 on row 35.
                            decodedIntegerData[width] = pixelsSent + 2 * distanceBetweenTwoSlots - decodedIntegerData[width] + holdingHeight - (int)(elementHeight / 2) - offsetForNegativeNumberDisplaying;
                        }
                        // now driving the plotted outputs
                        int loopCounter = 0;
                        // Row change from the previous column; zero extends a flat run.
                        int extendedWith = 0;
                        // Length in columns of the flat run still waiting to be drawn.
                        int count = 0;
                        int direction = 1; // direction of the plotting, left <-> right, right <-> left
                        int tempPixelMemPosition = 0;
                        // The first column's point is plotted directly; later points are drawn
                        // when the row changes.
                        pixelCounter = (int)(decodedIntegerData[0] * 4 * plotterWidth);
                        pixels[pixelCounter] = MSO.blueColor[loopIndex];
                        pixels[pixelCounter + 1] = MSO.greenColor[loopIndex];
                        pixels[pixelCounter + 2] = MSO.redColor[loopIndex];
                        pixels[pixelCounter + 3] = (byte)alpha[loopIndex];

                        count = 1;
                        for (int width = 1; width < plotterWidth; width++)
                        {
                            int tempDirection = 1;
                            pixelCounter = (int)(4 * width + 4 * decodedIntegerData[width] * plotterWidth);

                            extendedWith = decodedIntegerData[width] - decodedIntegerData[width - 1];
                            // A flat run that reaches the last column is flushed by treating that
                            // column as a one-row change.
                            if ((width == plotterWidth - 1) && (extendedWith == 0))
                            {
                                extendedWith = 1;
                            }

                            if (extendedWith < 0)
                            {
                                tempDirection = -1;
                            }
                            // On a flat column the run only grows; it is drawn when the next
                            // change arrives.
                            if (extendedWith == 0)
                            {
                                count++;
                            }
                            else
                            {
                                // Start of the pending run: column width-count, at that column's
                                // row.
                                pipeLineDelayFix = 4 * (width - count) + (int)(4 * decodedIntegerData[width - count] * plotterWidth);
                                if (pipeLineDelayFix > maxPixNumber)
                                {
                                    pipeLineDelayFix = maxPixNumber;
                                    maxPixelNumberReached = true;
                                }
                                tempPixelMemPosition = pipeLineDelayFix;
                                // Alpha step for the shading ramp along the run: alpha divided by
                                // the run length.
                                loopCounter = (byte)alpha[loopIndex] / count;
                                for (int pixAdvancer = 0; pixAdvancer < count; pixAdvancer++)
                                {
                                    pixels[pipeLineDelayFix] = MSO.blueColor[loopIndex];
                                    pixels[pipeLineDelayFix + 1] = MSO.greenColor[loopIndex];
                                    pixels[pipeLineDelayFix + 2] = MSO.redColor[loopIndex];
                                    pixels[pipeLineDelayFix + 3] = (byte)alpha[loopIndex];
                                    pipeLineDelayFix = tempPixelMemPosition + 4 * pixAdvancer;

                                    int tempPix = pipeLineDelayFix + 4 * (int)plotterWidth * tempDirection;
                                    // If the trace keeps its direction, the rows above and below
                                    // the run get opposite ramps, one rising along the run and the
                                    // other falling, and each keeps whichever alpha is already
                                    // larger. On a change of direction, only the neighbour toward
                                    // the new direction is drawn, solid.
                                    if (direction == tempDirection)
                                    {
                                        pixels[tempPix] = MSO.blueColor[loopIndex];
                                        pixels[tempPix + 1] = MSO.greenColor[loopIndex];
                                        pixels[tempPix + 2] = MSO.redColor[loopIndex];
                                        byte temp = (byte)(pixAdvancer * loopCounter);
                                        if (pixels[tempPix + 3] < temp)
                                        {
                                            pixels[tempPix + 3] = temp;
                                        }

                                        tempPix = pipeLineDelayFix - 4 * (int)plotterWidth * tempDirection;
                                        if (tempPix < 0)
                                        {
                                            tempPix = 0;
                                        }
                                        pixels[tempPix] = MSO.blueColor[loopIndex];
                                        pixels[tempPix + 1] = MSO.greenColor[loopIndex];
                                        pixels[tempPix + 2] = MSO.redColor[loopIndex];
                                        temp = (byte)(alpha[loopIndex] - temp);
                                        if (pixels[tempPix + 3] < temp)
                                        {
                                            pixels[tempPix + 3] = temp;
                                        }
                                    }
                                    else
                                    {
                                        pixels[tempPix] = MSO.blueColor[loopIndex];
                                        pixels[tempPix + 1] = MSO.greenColor[loopIndex];
                                        pixels[tempPix + 2] = MSO.redColor[loopIndex];
                                        pixels[tempPix + 3] = (byte)alpha[loopIndex];
                                    }
                                    pipeLineDelayFix = tempPixelMemPosition + 4 * pixAdvancer;
                                }
                                // Keeps the direction for the next run's shading and starts a new
                                // run of one column.
                                direction = tempDirection;
                                count = 1;
                                pipeLineDelayFix = 4 * (width - 1) + (int)(4 * decodedIntegerData[width - 1] * plotterWidth);
                                tempPixelMemPosition = pipeLineDelayFix;

                                // Alpha step for the vertical segment: alpha divided by the row
                                // change. For a 5-row rise at alpha 255 it is 51, so the right
                                // neighbour ramps 0, 51, 102, 153, 204 while the left one falls
                                // from 255.
                                loopCounter = (byte)alpha[loopIndex] / (tempDirection * extendedWith);
                                int loopCounter2 = 0;
                                int loopCounter3 = 0;
                                // Walks the vertical segment from the previous column's point one
                                // row per step in tempDirection until the byte offset reaches the
                                // current point. The column advances only after the number of
                                // steps equals the row change, so the segment stays in the
                                // previous column.
                                while (pipeLineDelayFix * tempDirection < pixelCounter * tempDirection)
                                {
                                    int temp = (int)pipeLineDelayFix;
                                    pixels[temp] = MSO.blueColor[loopIndex];
                                    pixels[temp + 1] = MSO.greenColor[loopIndex];
                                    pixels[temp + 2] = MSO.redColor[loopIndex];
                                    pixels[temp + 3] = (byte)alpha[loopIndex];

                                    byte temp2 = (byte)(loopCounter2 * loopCounter);
                                    temp = (int)(pipeLineDelayFix + 4);
                                    pixels[temp] = MSO.blueColor[loopIndex];
                                    pixels[temp + 1] = MSO.greenColor[loopIndex];
                                    pixels[temp + 2] = MSO.redColor[loopIndex];
                                    if (pixels[temp + 3] < temp2)
                                    {
                                        pixels[temp + 3] = temp2;
                                    }

                                    if (width > 1)
                                    {
                                        temp = (int)(pipeLineDelayFix - 4);
                                        pixels[temp] = MSO.blueColor[loopIndex];
                                        pixels[temp + 1] = MSO.greenColor[loopIndex];
                                        pixels[temp + 2] = MSO.redColor[loopIndex];
                                    }
                                    temp2 = (byte)(((byte)alpha[loopIndex] - temp2));
                                    if (pixels[temp + 3] < temp2)
                                    {
                                        pixels[temp + 3] = temp2;
                                    }

                                    pipeLineDelayFix = tempPixelMemPosition + 4 * (loopCounter3 / extendedWith) + 4 * loopCounter3 * (int)plotterWidth;
                                    loopCounter2++;
                                    loopCounter3 += tempDirection;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Digits for hex (n/4) and octal (n/3) labels, rounded up below. A
                        // 10-channel group gives 2.5, so 3 hex digits, and 3.33, so 4 octal
                        // digits.
                        double dataCounterD = 1.0 * MSO.numberOfelementsInTheGroup[groupsIndex] / 4.0;
                        double octalDataCounterD = 1.0 * MSO.numberOfelementsInTheGroup[groupsIndex] / 3.0;
                        string numStr = "";
                        // Protocol groups size the digits by the decoded word instead: SPI by its
                        // bit count, quad SPI by four bits per clock, and other protocols by one
                        // byte (2 hex, 3 octal).
                        if (MSO.isTheGroupAProtocol[groupsIndex])
                        {
                            if (MSO.protocolCode[groupsIndex] == 0)
                            {
                                dataCounterD = 1.0 * MSO.SPINumberOfBitsToDecode[groupsIndex] / 4.0;
                                octalDataCounterD = 1.0 * MSO.SPINumberOfBitsToDecode[groupsIndex] / 3.0;
                            }
                            else if (MSO.protocolCode[groupsIndex] == 1)
                            {
                                dataCounterD = 1.0 * MSO.SPINumberOfBitsToDecode[groupsIndex];
                                octalDataCounterD = 4.0 * MSO.SPINumberOfBitsToDecode[groupsIndex] / 3.0;
                            }
                            else
                            {
                                dataCounterD = 2;
                                octalDataCounterD = 3;
                            }
                        }
                        int dataCounter = (int)dataCounterD;
                        int octalDataCounter = (int)octalDataCounterD;
                        if (dataCounterD > dataCounter)
                        {
                            dataCounter++;
                        }
                        if (octalDataCounterD > octalDataCounter)
                        {
                            octalDataCounter++;
                        }

                        // Text of 2^n, such as "256" for 8 channels, measured in Arial 12 as the
                        // minimum label width. Octal labels get three extra spaces of room.
                        int numOfChars = (int)System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex]);
                        numStr = Convert.ToString(numOfChars);
                        if (MSO.isGroupDisplayedInOctalFormat[groupsIndex])
                        {
                            numStr = "   " + numStr;
                        }
                        FormattedText textSpacing = new FormattedText(numStr, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
                        int numOfCharsWidth = (int)textSpacing.Width;

                        if (dataCounterD > dataCounter)
                        {
                            dataCounter = dataCounter++;
                        }
                        if (octalDataCounterD > octalDataCounter)
                        {
                            octalDataCounter = octalDataCounter++;
                        }

                        // labelCoding is only coloured and placed here; the values themselves
                        // appear as separate labels.
                        labelCoding.Content = "";
                        SolidColorBrush solidColorBrush = new SolidColorBrush(Color.FromArgb((byte)alpha[loopIndex], MSO.redColor[loopIndex], MSO.greenColor[loopIndex], MSO.blueColor[loopIndex]));
                        labelCoding.Foreground = solidColorBrush;
                        labelCoding.Margin = new Thickness(0, pixelsSent + distanceBetweenTwoSlots + holdingHeight / 2, 0, 0);
                        string dataBefore = "";
                        bool writeCommandOrRead = false;
                        int widthAdder = 0;
                        int startingCounter = 0;
                        int finishingCounter = 0;
                        int counterDifferencerForWidthCalc = 0;
                        int startingCounterForHeight = 0;
                        int finishing = 0;
                        pipeLineDelayFix = 0;
                        // Scans the columns for value changes. Each change closes the label that
                        // started at widthAdder and draws the bus outline for it. The scan starts
                        // at the crossing width left by the last label.
                        for (int resolutionIndex = transitionNumberOfPixels; resolutionIndex < plotterWidth; resolutionIndex++)
                        {
                            // Compares each column with the one before it, never going below
                            // column 1.
                            int temp = resolutionIndex - 1;
                            if (temp < 1)
                            {
                                temp = 1;
                            }
                            if (decodedIntegerData[resolutionIndex] != decodedIntegerData[temp])
                            {
                                // rendering data labels on the screen
                                Label tempLabel = new System.Windows.Controls.Label();

                                tempLabel.Background = System.Windows.Media.Brushes.Transparent;
                                tempLabel.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                tempLabel.Foreground = solidColorBrush;
                                // The label runs from widthAdder to half a crossing before this
                                // change, and is never negative in width.
                                int tempWidth = resolutionIndex - widthAdder - transitionNumberOfPixels / 2;
                                if (tempWidth < 0)
                                {
                                    tempWidth = 0;
                                }
                                tempLabel.Width = tempWidth;
                                if (tempLabel.Width < 0)
                                {
                                    tempLabel.Width = 0;
                                }
								
                                tempLabel.Height = (double)(holdingHeight);
                                tempLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                tempLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                // Placed two rows below the lane's top row, at the left edge of
                                // its segment.
                                tempLabel.Margin = new Thickness((double)widthAdder, (double)(pixelsSent + 2 * distanceBetweenTwoSlots + 2), 0, 0);
                                tempLabel.FontSize = 12;
                                tempLabel.FontFamily = new FontFamily("Arial");
                                tempLabel.FontWeight = FontWeights.Normal;
                                tempLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                                tempLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

                                // Marker labels are added even when they are narrow, and marker
                                // segments are drawn as marker outlines instead of values.
                                bool breakClockLine = false;
                                writeCommandOrRead = false;
                                // Markers become short texts: 1000000 (no data) is empty, 1000001
                                // S, 1000002 A, 1000003 N, 1000004 SR and 1000005 P are written by
                                // decodeI2C, and 1000006 PE and 1000007 GE by decodeSIM.
                                if (decodedIntegerData[temp] > 999999)
                                {
                                    if (decodedIntegerData[temp] == 1000000)
                                    {
                                        numStr = "";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000001)
                                    {
                                        numStr = "S";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000002)
                                    {
                                        numStr = "A";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000003)
                                    {
                                        numStr = "N";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000004)
                                    {
                                        numStr = "SR";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000005)
                                    {
                                        numStr = "P";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000006)
                                    {
                                        numStr = "PE";
                                        breakClockLine = true;
                                    }
                                    if (decodedIntegerData[temp] == 1000007)
                                    {
                                        numStr = "GE";
                                        breakClockLine = true;
                                    }
                                }
                                else
                                {
                                    // Codes from 500000 hold an I2C first byte. After removing
                                    // 500000, the low bit gives W when even and R when odd, and
                                    // the rest is the 7-bit address: 500161 gives 161, which is
                                    // odd, so "R:" with address 80.
                                    if (decodedIntegerData[temp] > 499999 && decodedIntegerData[temp] < 699999) // label for I2C read or write
                                    {
                                        writeCommandOrRead = true;
                                        decodedIntegerData[temp] = decodedIntegerData[temp] - 500000;
                                        if (decodedIntegerData[temp] % 2 == 0)
                                        {
                                            dataBefore = "W:";
                                        }
                                        else
                                        {
                                            dataBefore = "R:";
                                        }
                                        decodedIntegerData[temp] = decodedIntegerData[temp] / 2;
                                    }
                                    // Formats are checked in order, and each match overwrites
                                    // numStr, so the last enabled format wins.
                                    if (MSO.isGroupDisplayedInDecimalFormat[groupsIndex])
                                    {
                                        numStr = Convert.ToString(decodedIntegerData[temp]);
                                        // The sign is shown explicitly: for n = 8, 200 shows as
                                        // -56 and 100 as +100.
                                        if (MSO.isGroupDisplayedIn2sComplementFormat[groupsIndex])
                                        {
                                            int maxPositiveNumber = (int)(System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex] - 1) - 1);
                                            if (decodedIntegerData[temp] > maxPositiveNumber)
                                            {
                                                int boundCampedNegativeNumber = (int)System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex]) - decodedIntegerData[temp];
                                                numStr = "-" + Convert.ToString(boundCampedNegativeNumber);
                                            }
                                            else
                                            {
                                                numStr = "+" + Convert.ToString(decodedIntegerData[temp]);
                                            }
                                        }
                                    }
                                    if (MSO.isGroupDisplayedInBinaryFormat[groupsIndex])
                                    {
                                        string tempNumericString = Convert.ToString(decodedIntegerData[temp], 2);
                                        // Binary is zero-padded to the word width: the bit count
                                        // for SPI, four per bit for quad SPI, two per bit for
                                        // other protocols, or the channel count for plain groups.
                                        if (MSO.isTheGroupAProtocol[groupsIndex])
                                        {
                                            int bitMultiplierFactor = 2;
                                            if (MSO.protocolCode[groupsIndex] == 0)
                                            {
                                                bitMultiplierFactor = 1;
                                            }
                                            if (MSO.protocolCode[groupsIndex] == 1)
                                            {
                                                bitMultiplierFactor = 4;
                                            }
                                            while (tempNumericString.Length < bitMultiplierFactor * MSO.SPINumberOfBitsToDecode[groupsIndex])
                                            {
                                                tempNumericString = "0" + tempNumericString;
                                            }
                                        }
                                        else
                                        {
                                            while (tempNumericString.Length < MSO.numberOfelementsInTheGroup[groupsIndex])
                                            {
                                                tempNumericString = "0" + tempNumericString;
                                            }
                                        }
                                        numStr = tempNumericString + "b";
                                    }
                                    if (MSO.isGroupDisplayedInHexFormat[groupsIndex])
                                    {
                                        int tempWordInteger = decodedIntegerData[temp];
                                        // Hex is padded to dataCounter digits; format "X3" turns
                                        // 10 into "00A".
                                        string tempNumericString = tempWordInteger.ToString("X" + Convert.ToString(dataCounter));
                                        numStr = tempNumericString + "h";
                                    }
                                    if (MSO.isGroupDisplayedInOctalFormat[groupsIndex])
                                    {
                                        string tempNumericString = Convert.ToString(decodedIntegerData[temp], 8);
                                        while (tempNumericString.Length < octalDataCounter)
                                        {
                                            tempNumericString = "0" + tempNumericString;
                                        }
                                        numStr = tempNumericString + "'o";
                                    }
                                    // ASCII shows the code as a single UTF-16 character.
                                    if (MSO.isGroupDisplayedInASCIIFormat[groupsIndex])
                                    {
                                        int tempWordInteger = decodedIntegerData[temp];
                                        char[] tempCharArray;
                                        tempCharArray = new char[1];
                                        tempCharArray[0] = (char)tempWordInteger;
                                        numStr = Convert.ToString(tempCharArray[0]);
                                    }
                                    // HTML shows a numeric character reference, such as &#65; for
                                    // 65.
                                    if (MSO.isGroupDisplayedInHTMLFormat[groupsIndex])
                                    {
                                        numStr = "&#" + Convert.ToString(decodedIntegerData[temp]) + ";";
                                    }

                                }

                                if (writeCommandOrRead)
                                {
                                    numStr = dataBefore + numStr;
                                }

                                tempLabel.Content = numStr;

								// Every column from three past the label's left edge up to this
								// change records the label text.
								for( int i=widthAdder+3; i<resolutionIndex; ++i )
								{
									plotlabels[ groupsIndex, i ]=numStr;
								}
								
                                // Width the label needs: its text width, at least the 2^n
                                // reference width, plus 20. The largest need seen grows
                                // availablespaceforscales.
                                FormattedText textWidth = new FormattedText(numStr, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
                                startingCounter = (int)textWidth.Width;

                                if (startingCounter < numOfCharsWidth)
                                {
                                    startingCounter = numOfCharsWidth;
                                }
                                startingCounter = startingCounter + 20;
                                if (startingCounter > availablespaceforscales)
                                {
                                    availablespaceforscales = startingCounter;
                                }

                                // Columns since the previous change. The text is added only if
                                // this exceeds the needed width by more than 10, so short segments
                                // get an outline but no text.
                                int labelSpan = resolutionIndex - finishingCounter;
                                if ((labelSpan - 10 > startingCounter) || breakClockLine)
                                {
                                    screenGrid.Children.Add(tempLabel);
                                }

                                // The next crossing is a tenth of this span, capped at 6: a span
                                // of 45 gives 4, 120 gives 6, and 8 gives 0.
                                transitionNumberOfPixels = labelSpan / 10;
                                if (transitionNumberOfPixels > 6)
                                {
                                    transitionNumberOfPixels = 6;
                                }
                                // Left edge of the next label, half a crossing before the change.
                                widthAdder = resolutionIndex - transitionNumberOfPixels / 2;

                                if (widthAdder < 0)
                                {
                                    widthAdder = 0;
                                }
                                finishing = 0;
                                int lineEnd = widthAdder;
                                int lineStart = startingCounterForHeight;
                                counterDifferencerForWidthCalc = distanceBetweenTwoSlots;
                                // A no-data segment is drawn as a single line at mid-height that
                                // runs through the crossing, without slanted strokes.
                                if (decodedIntegerData[temp] == 1000000)
                                {
                                    counterDifferencerForWidthCalc = distanceBetweenTwoSlots + holdingHeight / 2;
                                    lineStart = startingCounterForHeight - transitionNumberOfPixels / 2;
                                    lineEnd = widthAdder + transitionNumberOfPixels / 2;
                                }
                                else
                                {
                                    // Draws two slanted strokes over the lower half of the lane
                                    // around the previous change held in pipeLineDelayFix. Each
                                    // stroke's column offset moves by transitionNumberOfPixels
                                    // over the lane height, one leaning each way, forming the
                                    // crossing.
                                    for (int height = holdingHeight / 2; height < holdingHeight; height++)
                                    {
                                        int tempClockCorrector = 4 * height * transitionNumberOfPixels / holdingHeight;
                                        int tempPixelCounter = pipeLineDelayFix + 4 * (height * (int)plotterWidth) + tempClockCorrector;
                                        // Rounds the offset up to the next multiple of 4 so it
                                        // points at a blue byte; an offset already aligned moves
                                        // one pixel right (1001 and 1000 both give 1004).
                                        tempPixelCounter = (4 - tempPixelCounter % 4 + tempPixelCounter);
                                        // Writes only between maxPixNumber/16 and maxPixNumber −
                                        // maxPixNumber/512. At 1200 × 487 that leaves out about
                                        // the top 30 rows and the last row.
                                        if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                        {
                                            pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                            pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                            pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                            pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                        }
                                    }

                                    finishing = pipeLineDelayFix - 4 * (holdingHeight / 2 * (int)plotterWidth) + 6 * transitionNumberOfPixels;
                                    for (int height = holdingHeight / 2; height < holdingHeight; height++)
                                    {
                                        int tempClockCorrector = -(4 * height * transitionNumberOfPixels) / holdingHeight;
                                        int tempPixelCounter = finishing + 4 * (height * (int)plotterWidth) + tempClockCorrector;
                                        tempPixelCounter = (4 - tempPixelCounter % 4 + tempPixelCounter);
                                        if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                        {
                                            pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                            pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                            pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                            pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                        }
                                    }
                                }

                                // Top and bottom edges of the outline from lineStart to lineEnd; a
                                // no-data segment gets only its mid-height line.
                                for (int width = lineStart; width < lineEnd; width++)
                                {
                                    // Row is pixelsSent + counterDifferencerForWidthCalc + one
                                    // gap: pixelsSent + 12 for the top edge, or the middle of the
                                    // lane for no data.
                                    pipeLineDelayFix = 4 * (width + pixelsSent * (int)plotterWidth + (counterDifferencerForWidthCalc + distanceBetweenTwoSlots) * (int)plotterWidth);
                                    if (pipeLineDelayFix > maxPixNumber)
                                    {
                                        pipeLineDelayFix = maxPixNumber;
                                        maxPixelNumberReached = true;
                                    }
                                    pixels[pipeLineDelayFix] = MSO.blueColor[loopIndex];
                                    pixels[pipeLineDelayFix + 1] = MSO.greenColor[loopIndex];
                                    pixels[pipeLineDelayFix + 2] = MSO.redColor[loopIndex];
                                    pixels[pipeLineDelayFix + 3] = (byte)alpha[loopIndex];

                                    if (decodedIntegerData[temp] != 1000000)
                                    {

                                        pipeLineDelayFix = pipeLineDelayFix + 4 * holdingHeight * (int)plotterWidth;
                                        pixels[pipeLineDelayFix] = MSO.blueColor[loopIndex];
                                        pixels[pipeLineDelayFix + 1] = MSO.greenColor[loopIndex];
                                        pixels[pipeLineDelayFix + 2] = MSO.redColor[loopIndex];
                                        pixels[pipeLineDelayFix + 3] = (byte)alpha[loopIndex];
                                    }
                                }
                                // Position of the new crossing, one column before the next label's
                                // left edge, on the lane's top row. It stays in pipeLineDelayFix
                                // for the next change and for the right border.
                                pipeLineDelayFix = 4 * ((widthAdder - 1) + pixelsSent * (int)plotterWidth + 2 * distanceBetweenTwoSlots * (int)plotterWidth);
                                // The crossing strokes are skipped when the column before temp
                                // holds the no-data code.
                                if (decodedIntegerData[temp - 1] != 1000000)
                                {
                                    for (int height = holdingHeight / 2; height < holdingHeight; height++)
                                    {
                                        int tempClockCorrector = -4 * transitionNumberOfPixels + 4 * height * transitionNumberOfPixels / holdingHeight;
                                        int tempPixelCounter = pipeLineDelayFix + 4 * (height * (int)plotterWidth) - tempClockCorrector;
                                        tempPixelCounter = 4 - (tempPixelCounter) % 4 + tempPixelCounter;
                                        if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                        {
                                            pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                            pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                            pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                            pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                        }
                                    }
                                    finishing = pipeLineDelayFix - 4 * (holdingHeight / 2 * (int)plotterWidth) + 2 * transitionNumberOfPixels;
                                    for (int height = holdingHeight / 2; height < holdingHeight; height++)
                                    {
                                        int tempClockCorrector = -4 * transitionNumberOfPixels + 4 * height * transitionNumberOfPixels / holdingHeight;
                                        int tempPixelCounter = finishing + 4 * (height * (int)plotterWidth) + tempClockCorrector;
                                        tempPixelCounter = 4 - (tempPixelCounter) % 4 + tempPixelCounter;
                                        if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                        {
                                            pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                            pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                            pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                            pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                        }
                                    }
                                }
                                pipeLineDelayFix = 4 * ((widthAdder - 1) + pixelsSent * (int)plotterWidth + 2 * distanceBetweenTwoSlots * (int)plotterWidth);
                                // end of the forming a clock line before between the data and the leading Edge of the printed label
                                finishingCounter = resolutionIndex;
                                // Skips the crossing columns so the slanted region is not scanned
                                // for changes.
                                resolutionIndex = resolutionIndex + transitionNumberOfPixels;
                            }

                            // begin to know where to start the right shore
                            if (resolutionIndex > 2 * transitionNumberOfPixels)
                            {
                                // Left end of the outline edges for the next segment, just past
                                // the crossing; set only once the scan is more than two crossing
                                // widths in.
                                startingCounterForHeight = (int)widthAdder + transitionNumberOfPixels;
                            }
                        }

                        // rendering the right border of the channel block
                        Label borderLabel = new System.Windows.Controls.Label();

                        borderLabel.Background = System.Windows.Media.Brushes.Transparent;
                        borderLabel.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        borderLabel.Foreground = solidColorBrush;
                        // The last segment has no closing change, so it runs from widthAdder to
                        // the right edge and takes its value from the last column.
                        int tempWidthBorder = (int)plotterWidth - widthAdder - transitionNumberOfPixels / 2;
                        if (tempWidthBorder < 0)
                        {
                            tempWidthBorder = 0;
                        }
                        borderLabel.Width = tempWidthBorder;
                        if (borderLabel.Width < 0)
                        {
                            borderLabel.Width = 0;
                        }
						
                        borderLabel.Height = (double)(holdingHeight);
                        borderLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        borderLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        borderLabel.Margin = new Thickness((double)widthAdder, (double)(pixelsSent + 2 * distanceBetweenTwoSlots + 2), 0, 0);
                        borderLabel.FontSize = 12;
                        borderLabel.FontFamily = new FontFamily("Arial");
                        borderLabel.FontWeight = FontWeights.Normal;
                        borderLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        borderLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;

                        bool breakClockLineBorder = false;
                        writeCommandOrRead = false;
                        // The last column's value is formatted by the same rules as above, except
                        // for binary padding.
                        int tempRegisterPos = (int)plotterWidth - 1;
                        if (decodedIntegerData[tempRegisterPos] > 999999)
                        {
                            if (decodedIntegerData[tempRegisterPos] == 1000000)
                            {
                                numStr = "";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000001)
                            {
                                numStr = "S";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000002)
                            {
                                numStr = "A";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000003)
                            {
                                numStr = "N";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000004)
                            {
                                numStr = "SR";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000005)
                            {
                                numStr = "P";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000006)
                            {
                                numStr = "PE";
                                breakClockLineBorder = true;
                            }
                            if (decodedIntegerData[tempRegisterPos] == 1000007)
                            {
                                numStr = "GE";
                                breakClockLineBorder = true;
                            }
                        }
                        else
                        {
                            if (decodedIntegerData[tempRegisterPos] > 499999 && decodedIntegerData[tempRegisterPos] < 699999) // label for I2C read or write
                            {
                                writeCommandOrRead = true;
                                decodedIntegerData[tempRegisterPos] = decodedIntegerData[tempRegisterPos] - 500000;
                                if (decodedIntegerData[tempRegisterPos] % 2 == 0)
                                {
                                    dataBefore = "W:";
                                }
                                else
                                {
                                    dataBefore = "R:";
                                }
                                decodedIntegerData[tempRegisterPos] = decodedIntegerData[tempRegisterPos] / 2;
                            }
                            if (MSO.isGroupDisplayedInDecimalFormat[groupsIndex])
                            {
                                numStr = Convert.ToString(decodedIntegerData[tempRegisterPos]);
                                if (MSO.isGroupDisplayedIn2sComplementFormat[groupsIndex])
                                {
                                    int maxPositiveNumber = (int)(System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex] - 1) - 1);
                                    if (decodedIntegerData[tempRegisterPos] > maxPositiveNumber)
                                    {
                                        int boundCampedNegativeNumber = (int)System.Math.Pow(2, MSO.numberOfelementsInTheGroup[groupsIndex]) - decodedIntegerData[tempRegisterPos];
                                        numStr = "-" + Convert.ToString(boundCampedNegativeNumber);
                                    }
                                    else
                                    {
                                        numStr = "+" + Convert.ToString(decodedIntegerData[tempRegisterPos]);
                                    }
                                }
                            }
                            if (MSO.isGroupDisplayedInBinaryFormat[groupsIndex])
                            {
                                string tempNumericString = Convert.ToString(decodedIntegerData[tempRegisterPos], 2);
                                // Binary padding here uses four per bit for quad SPI, the bit
                                // count for other protocol groups, or the channel count for plain
                                // groups.
                                int bitMultiplierFactor = 1;
                                if (MSO.protocolCode[groupsIndex] == 1)
                                {
                                    bitMultiplierFactor = 4;
                                }
                                if (MSO.isTheGroupAProtocol[groupsIndex])
                                {
                                    while (tempNumericString.Length < bitMultiplierFactor * MSO.SPINumberOfBitsToDecode[groupsIndex])
                                    {
                                        tempNumericString = "0" + tempNumericString;
                                    }
                                }
                                else
                                {
                                    while (tempNumericString.Length < MSO.numberOfelementsInTheGroup[groupsIndex])
                                    {
                                        tempNumericString = "0" + tempNumericString;
                                    }
                                }
                                numStr = tempNumericString + "b";
                            }
                            if (MSO.isGroupDisplayedInHexFormat[groupsIndex])
                            {
                                int tempWordInteger = decodedIntegerData[tempRegisterPos];
                                string tempNumericString = tempWordInteger.ToString("X" + Convert.ToString(dataCounter));
                                numStr = tempNumericString + "h";
                            }
                            if (MSO.isGroupDisplayedInOctalFormat[groupsIndex])
                            {
                                string tempNumericString = Convert.ToString(decodedIntegerData[tempRegisterPos], 8);
                                while (tempNumericString.Length < octalDataCounter)
                                {
                                    tempNumericString = "0" + tempNumericString;
                                }
                                numStr = tempNumericString + "'o";
                            }
                            if (MSO.isGroupDisplayedInASCIIFormat[groupsIndex])
                            {
                                int tempWordInteger = decodedIntegerData[tempRegisterPos];
                                char[] tempCharArray;
                                tempCharArray = new char[1];
                                tempCharArray[0] = (char)tempWordInteger;
                                numStr = Convert.ToString(tempCharArray[0]);
                            }
                            if (MSO.isGroupDisplayedInHTMLFormat[groupsIndex])
                            {
                                numStr = "&#" + Convert.ToString(decodedIntegerData[tempRegisterPos]) + ";";
                            }

                        }

                        // finishingCounter now serves as the row offset of the top edge, as
                        // counterDifferencerForWidthCalc did above.
                        finishingCounter = distanceBetweenTwoSlots;
                        // Outline edges of the last segment start just past its crossing, or half
                        // a crossing earlier for no data.
                        startingCounterForHeight = widthAdder + transitionNumberOfPixels;
                        if (decodedIntegerData[tempRegisterPos] == 1000000)
                        {
                            finishingCounter = distanceBetweenTwoSlots + holdingHeight / 2;
                            startingCounterForHeight -= transitionNumberOfPixels / 2;
                        }
                        else
                        {
                            // Same crossing strokes as above, drawn at the position of the last
                            // change.
                            for (int height = holdingHeight / 2; height < holdingHeight; height++)
                            {
                                int tempClockCorrector = 4 * height * transitionNumberOfPixels / holdingHeight;
                                int tempPixelCounter = pipeLineDelayFix + 4 * (height * (int)plotterWidth) + tempClockCorrector;
                                tempPixelCounter = 4 - (tempPixelCounter) % 4 + tempPixelCounter;
                                if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                {
                                    pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                    pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                    pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                    pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                }
                            }
                            finishing = pipeLineDelayFix - 4 * (holdingHeight / 2 * (int)plotterWidth) + 6 * transitionNumberOfPixels;
                            for (int height = holdingHeight / 2; height < holdingHeight; height++)
                            {
                                int tempClockCorrector = -(4 * height * transitionNumberOfPixels) / holdingHeight;
                                int tempPixelCounter = finishing + 4 * (height * (int)plotterWidth) + tempClockCorrector;
                                tempPixelCounter = 4 - (tempPixelCounter) % 4 + tempPixelCounter;
                                if ((tempPixelCounter > maxPixNumber / 16) && (tempPixelCounter < maxPixNumber - maxPixNumber / 512))
                                {
                                    pixels[tempPixelCounter] = MSO.blueColor[loopIndex];
                                    pixels[tempPixelCounter + 1] = MSO.greenColor[loopIndex];
                                    pixels[tempPixelCounter + 2] = MSO.redColor[loopIndex];
                                    pixels[tempPixelCounter + 3] = (byte)alpha[loopIndex];
                                }
                            }
                        }
                        // Top edge of the last segment out to the right edge; the bottom edge
                        // follows unless the segment is no data.
                        for (int width = startingCounterForHeight; width < plotterWidth; width++)
                        {
                            pipeLineDelayFix = 4 * (width + pixelsSent * (int)plotterWidth + (finishingCounter + distanceBetweenTwoSlots) * (int)plotterWidth);
                            pixels[pipeLineDelayFix] = MSO.blueColor[loopIndex];
                            pixels[pipeLineDelayFix + 1] = MSO.greenColor[loopIndex];
                            pixels[pipeLineDelayFix + 2] = MSO.redColor[loopIndex];
                            pixels[pipeLineDelayFix + 3] = (byte)alpha[loopIndex];
                        }
                        if (decodedIntegerData[tempRegisterPos] != 1000000)
                        {
                            for (int width = startingCounterForHeight; width < plotterWidth; width++)
                            {
                                pipeLineDelayFix = 4 * (width + (holdingHeight + pixelsSent) * (int)plotterWidth + 2 * distanceBetweenTwoSlots * (int)plotterWidth);
                                pixels[pipeLineDelayFix] = MSO.blueColor[loopIndex];
                                pixels[pipeLineDelayFix + 1] = MSO.greenColor[loopIndex];
                                pixels[pipeLineDelayFix + 2] = MSO.redColor[loopIndex];
                                pixels[pipeLineDelayFix + 3] = (byte)alpha[loopIndex];
                            }
                        }

                        if (writeCommandOrRead)
                        {
                            numStr = dataBefore + numStr;
                        }

                        borderLabel.Content = numStr;

						// The right border text covers the remaining columns, starting three past
						// its left edge.
						var maxRightEdge=(int)plotterWidth;
						for( int i=widthAdder+3; i < maxRightEdge; ++i )
						{
							plotlabels[ groupsIndex, i ]=numStr;
						}
						
                        FormattedText textWidthBorder = new FormattedText(numStr, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
                        startingCounter = (int)textWidthBorder.Width;
                        // The right border label is shown only when the remaining width exceeds
                        // its text by more than 10, or when it is a marker.
                        if (((plotterWidth - widthAdder - 10) > startingCounter) || breakClockLineBorder)
                        {
                            screenGrid.Children.Add(borderLabel);
                        }


                        if (startingCounter < numOfCharsWidth)
                        {
                            startingCounter = numOfCharsWidth;
                        }
                        startingCounter = startingCounter + 20;
                        if (startingCounter > availablespaceforscales)
                        {
                            availablespaceforscales = startingCounter;
                        }
                    }
                }
                // After a clamped write, the remaining items are not drawn.
                if (maxPixelNumberReached)
                {
                    break;
                }
                // The next item starts after this one's rows and a slot gap, which together equal
                // its itemHeight.
                pixelsSent = holdingHeight + pixelsSent + distanceBetweenTwoSlots;
            }

            // blanking the first two columns
            for (int columnIndex = 0; columnIndex < 2; columnIndex++)
            {
                // Clears columns 0 and 1 to fully transparent on every row.
                for (int rowIndex = 0; rowIndex < plotterHeight; rowIndex++)
                {
                    pipeLineDelayFix = 4 * (columnIndex + rowIndex * (int)plotterWidth);
                    pixels[pipeLineDelayFix] = 0;
                    pixels[pipeLineDelayFix + 1] = 0;
                    pixels[pipeLineDelayFix + 2] = 0;
                    pixels[pipeLineDelayFix + 3] = 0;
                }
            }

            // plot persistence
            if (keepData)
            {
                // Persistence: alpha bytes (every fourth byte) decay by 8 while above 130, then
                // each byte keeps the larger of the history and the new frame, and the frame shows
                // the history. A full-alpha pixel no longer drawn fades 255, 247 … 135, 127 over
                // 16 frames and then stays at 127.
                for (int i = 0; i < historyPixels.Length; i++)
                {
                    if ((i + 1) % 4 == 0)
                    {
                        if (historyPixels[i] > 130)
                        {
                            historyPixels[i] -= 8;
                        }
                    }
                    if (historyPixels[i] < pixels[i])
                    {
                        historyPixels[i] = pixels[i];
                    }
                    pixels[i] = historyPixels[i];
                }
            }
            // The widest label need is published only when it differs by more than 18 pixels from
            // the current value, so small changes do not resize the label column. It is never set
            // below MSO.minLabelWidth.
            if (Math.Abs(availablespaceforscales - MSO.maxNumberOfPixelsCharactersInThedataFormat) > 18)
            {
                MSO.maxNumberOfPixelsCharactersInThedataFormat = availablespaceforscales;
            }
            if (MSO.maxNumberOfPixelsCharactersInThedataFormat < MSO.minLabelWidth)
            {
                MSO.maxNumberOfPixelsCharactersInThedataFormat = MSO.minLabelWidth;
            }
            // The stride is 4 bytes per column, so exactly plotterWidth × plotterHeight pixels are
            // copied.
            bmp.WritePixels(rect, pixels, 4 * (int)plotterWidth, 0);
            img.Source = bmp;
        }

        /// <summary>
        /// Returns one value per column for a group. Protocol groups go to their decoder by
        /// protocolCode: 0 and 1 SPI, 2 I2C, 3 SIM, 4 1-Wire and 6 CAN; any other code gives an
        /// all-zero array. Plain groups are weighted sums of their channels' bits in bitValue.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] decodedGroupsForPlotting = new int[(int)plotterWidth];
            if (MSO.isTheGroupAProtocol[groupIndex])
            {
                if (MSO.protocolCode[groupIndex] == 0 || MSO.protocolCode[groupIndex] == 1)
                {
                    decodedGroupsForPlotting = decodeSPI(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 2)
                {
                    decodedGroupsForPlotting = decodeI2C(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 3)
                {
                    decodedGroupsForPlotting = decodeSIM(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 4)
                {
                    decodedGroupsForPlotting = decode1Wire(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 6)
                {
                    decodedGroupsForPlotting = decodeCAN(groupIndex);
                }
            }
            else
            {
                bool reverseDecoding = false;
                // Bit order follows the listed order of the first two channels. It is reversed
                // when isMsbMsb is set and the second channel number is lower, or when it is not
                // set and the second is higher. Channels {3,4,5} with isMsbMsb false are reversed,
                // so channel 3 weighs 4 and channel 5 weighs 1.
                if (MSO.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (MSO.isMsbMsb[groupIndex])
                    {
                        if (MSO.groups[groupIndex, 1] < MSO.groups[groupIndex, 0])
                        {
                            reverseDecoding = true;
                        }
                    }
                    else
                    {
                        if (MSO.groups[groupIndex, 1] > MSO.groups[groupIndex, 0])
                        {
                            reverseDecoding = true;
                        }
                    }
                }

                for (int width = 0; width < plotterWidth; width++)
                {
                    decodedGroupsForPlotting[width] = 0;
                    for (int height = 0; height < MSO.numberOfelementsInTheGroup[groupIndex]; height++)
                    {
                        int power = height;
                        if (reverseDecoding)
                        {
                            power = MSO.numberOfelementsInTheGroup[groupIndex] - power - 1;
                        }
                        // The height-th member of the group gives the channel read for this bit.
                        int channelIndex = MSO.groups[groupIndex, height];
                        if (bitValue[channelIndex, width])
                        {
                            decodedGroupsForPlotting[width] += (int)System.Math.Pow(2, power);
                        }
                    }
                }
            }
            return decodedGroupsForPlotting;
        }

        /// <summary>
        /// Timer handler. It does nothing to the image while the state list is shown. Otherwise it
        /// reallocates the buffers if the width or height changed, resamples, searches for a
        /// trigger and redraws.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            if (!MSO.showStateList)
            {
                // When plotter width has changed then Bit location memory needs to be reallocated and re indexed.
                if (plotterWidth != MSO.actualPlotterWidth || img.Height != (int)plotterHeight || MSO.thelogicWindowHasJustBeenClosed)
                {
                    // New width in columns; all per-column buffers and the persistence buffer are
                    // sized from it.
                    int argh = MSO.actualPlotterWidth;
                    pixelSize = argh * (int)plotterHeight;
                    maxPixNumber = 4 * pixelSize;
                    bitValue = new bool[MSO.maxNumberOfChannels, argh];
                    clock = new bool[argh]; // clock wave
					historyPixels = new byte[maxPixNumber];
					plotlabels=new string[MSO.maxNumberOfGroups,maxPixNumber];
					
                    plotterWidth = argh;
                    screenGrid.Width = argh;
                    img.Width = argh;
                    img.Height = (int)plotterHeight;
                    this.Width = argh;
                    MSO.thelogicWindowHasJustBeenClosed = false;
                    // Height value derived from the new plotter height.
                    height = plotterHeight - distanceBetweenTwoSlots;
                }
                // getBits resamples whatever is in dataLogic1..4 at this moment. triggerTheSignal
                // may then replace their contents, and the decoders called from updateImage read
                // them directly.
                this.getBits();

                this.triggerTheSignal();

                // The edge direction is reset before each redraw.
                polarity = -1;

                updateImage();

                screenGrid.Children.Remove(ch1ZeroPositionArrow); // so that arrows don't disapear when the image is updated
                screenGrid.Children.Add(ch1ZeroPositionArrow);
                screenGrid.Children.Remove(ch2ZeroPositionArrow);
                screenGrid.Children.Add(ch2ZeroPositionArrow);

                // img was removed by Children.Clear in updateImage, so it is added back after the
                // labels and arrows.
                screenGrid.Children.Add(img);
            }
            else
            {
                // A zero width forces the reallocation branch on the first tick after the list is
                // hidden.
                plotterWidth = 0;
            }
        }

        /* ************      find a pattern in the signal data to see if it is the trigger pattern ************** */

        // this function looks for a trigger pattern, when it is found then it returns true, if no trigger has been found then it returns false
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            // i is the bit position 0–7 and j the sample index. The first call checks channels i
            // and i+8, the second channels i+16 and i+24, so both calls together cover that bit
            // position in all four bytes.
            return (checkForPatternToSeeIfTheTriggerConditionIsMet(true, i, j) && checkForPatternToSeeIfTheTriggerConditionIsMet(false, i, j));
        }

        /// <summary>
        /// Level match for bit i of sample j against MSO.triggerPatternA. Entry i is compared with
        /// data2 and entry i+8 with data1 when scope is true; otherwise entry i+16 with data4 and
        /// i+24 with data3. "X" matches any level, and other entries are compared with the bit
        /// written as "0" or "1".
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(bool scope, int i, int j)
        {
            if (scope == true)
            {
                string controlRegStr1 = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
                string controlRegStr2 = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);
                string referenceStr1 = MSO.triggerPatternA[i];
                string referenceStr2 = MSO.triggerPatternA[i + 8];
                // The match holds if both entries are X, or if each entry that is not X equals its
                // bit. && binds tighter than ||, so the last term needs the first entry to be X
                // and the data1 bit to match the second entry.
                return ((((referenceStr1 == "X" && referenceStr2 == "X") || (controlRegStr2 == referenceStr1 && controlRegStr1 == referenceStr2)) || ((controlRegStr2 == referenceStr1 && referenceStr2 == "X")) || (referenceStr1 == "X") && (controlRegStr1 == referenceStr2)));
            }
            string controlRegStr31 = Convert.ToString((SignalGenerator.data3[j] >> i) % 2);
            string controlRegStr41 = Convert.ToString((SignalGenerator.data4[j] >> i) % 2);
            string referenceStr31 = MSO.triggerPatternA[i + 16];
            string referenceStr41 = MSO.triggerPatternA[i + 24];
            return ((((referenceStr31 == "X" && referenceStr41 == "X") || (controlRegStr41 == referenceStr31 && controlRegStr31 == referenceStr41)) || ((controlRegStr41 == referenceStr31 && referenceStr41 == "X")) || (referenceStr31 == "X") && (controlRegStr31 == referenceStr41)));
        }

        // this function looks for an edge based trigger pattern, when it is found then it returns true, if no trigger has been found then it returns false
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            // Edge counterpart of the level check above, covering all four bytes for bit position
            // i.
            return (checkForEdgePatternToSeeIfTheTriggerConditionIsMet(true, i, j) && checkForEdgePatternToSeeIfTheTriggerConditionIsMet(false, i, j));
        }

        /// <summary>
        /// Edge match for bit i between samples j-1 and j, so j must be at least 1. Each line's
        /// change is recorded as "↑", "↓" or "0" for none, then compared with
        /// MSO.triggerPatternEdgeA, where "" means don't care and "↨" accepts either edge.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(bool scope, int i, int j)
        {
            bool returnValue = false;
            string registeredEdge2 = "0";
            string registeredEdge1 = "0";
            bool bitValue = false;
            bool previousBitValue = false;
            bool bitValue2 = false;
            bool previousBitValue2 = false;
            // Entry i pairs with data2 (registeredEdge2) and entry i+8 with data1
            // (registeredEdge1); the else branch switches to i+16 with data4 and i+24 with data3.
            string triggerReferenceMsb = MSO.triggerPatternEdgeA[i];
            string triggerReferenceLsb = MSO.triggerPatternEdgeA[i + 8];
            if (scope == true)
            {
                if (((SignalGenerator.data1[j] >> i) % 2) == 1)
                {
                    bitValue = true;
                }

                if (((SignalGenerator.data1[j - 1] >> i) % 2) == 1)
                {
                    previousBitValue = true;
                }

                if (((SignalGenerator.data2[j] >> i) % 2) == 1)
                {
                    bitValue2 = true;
                }

                if (((SignalGenerator.data2[j - 1] >> i) % 2) == 1)
                {
                    previousBitValue2 = true;
                }
            }
            else
            {
                if (((SignalGenerator.data3[j] >> i) % 2) == 1)
                {
                    bitValue = true;
                }

                if (((SignalGenerator.data3[j - 1] >> i) % 2) == 1)
                {
                    previousBitValue = true;
                }

                if (((SignalGenerator.data4[j] >> i) % 2) == 1)
                {
                    bitValue2 = true;
                }

                if (((SignalGenerator.data4[j - 1] >> i) % 2) == 1)
                {
                    previousBitValue2 = true;
                }
                triggerReferenceMsb = MSO.triggerPatternEdgeA[i + 16];
                triggerReferenceLsb = MSO.triggerPatternEdgeA[i + 24];
            }

            if (bitValue && !previousBitValue)
            {
                registeredEdge1 = "↑";
            }
            if (!bitValue && previousBitValue)
            {
                registeredEdge1 = "↓";
            }

            if (bitValue2 && !previousBitValue2)
            {
                registeredEdge2 = "↑";
            }
            if (!bitValue2 && previousBitValue2)
            {
                registeredEdge2 = "↓";
            }

            bool lessThanEqual = false;
            if (triggerReferenceMsb == "↨")
            {
                lessThanEqual = true;
            }
            bool lessThanEqual1 = false;
            if (triggerReferenceLsb == "↨")
            {
                lessThanEqual1 = true;
            }

            // With both entries empty, the condition holds whatever the edges are.
            if ((triggerReferenceMsb == "") && (triggerReferenceLsb == ""))
            {
                returnValue = true;
            }
            else
            {
                // Each entry must be satisfied by an exact edge match, by being empty, or by ↨
                // with any edge present. Together with the both-empty case, the six terms cover
                // every pairing of those three options.
                if (
                ((registeredEdge2 == triggerReferenceMsb) && (registeredEdge1 == triggerReferenceLsb)) ||
                ((registeredEdge2 == triggerReferenceMsb) && (triggerReferenceLsb == "")) ||
                ((triggerReferenceMsb == "") && (registeredEdge1 == triggerReferenceLsb)) ||
                (lessThanEqual && (registeredEdge2 != "0") && lessThanEqual1 && (registeredEdge1 != "0")) ||
                (lessThanEqual && (registeredEdge2 != "0") && ((registeredEdge1 == triggerReferenceLsb) || (triggerReferenceLsb == ""))) ||
                ((((registeredEdge2 == triggerReferenceMsb) || (triggerReferenceMsb == "")) && (lessThanEqual1) && (registeredEdge1 != "0")))
                )
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue; // true if trigger condition has been met
        }


        /// <summary>
        /// Searches the SignalGenerator arrays for the first sample where all 32 channels meet both
        /// the level and edge patterns. Then, unless the logic view is stopped, it copies
        /// MSO.memory samples starting memoryPreTriggerFill before the trigger into dataLogic1..4.
        /// </summary>
        private void triggerTheSignal()
        {
            triggerIsFound = false;
            int tempMemorySize = (MSO.memory - MSO.memoryPreTriggerFill);
            int tempShift = 256 * 256;
            // The search ends early enough that the samples after the trigger still fit. With
            // memorySize 20000, memory 4000 and a pre-trigger fill of 1000, i runs from 1000 to
            // 16999.
            for (int i = MSO.memoryPreTriggerFill; i < SignalGenerator.memorySize - tempMemorySize; i++)
            {
                if (i > MSO.memoryPreTriggerFill && SignalGenerator.data1[i] == SignalGenerator.data1[i - 1] && SignalGenerator.data2[i] == SignalGenerator.data2[i - 1] && SignalGenerator.data3[i] == SignalGenerator.data3[i - 1] && SignalGenerator.data4[i] == SignalGenerator.data4[i - 1])
                {
                    continue; // skipping identical pixels to make plotting faster
                }
                // All eight bit positions must pass, and the first failure breaks out, so reaching
                // j == 7 means all 32 channels matched.
                for (int j = 0; j < 8; j++)
                {
                    if (checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(j, i) && checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(j, i))
                    {
                        if (j == 7)
                        {
                            this.triggerIndex = i;
                            triggerIsFound = true;
                            // Packs the four bytes into one word, top byte first: data3, data4,
                            // data1, data2. So 0x12, 0x34, 0x56, 0x78 give 0x12345678.
                            valueOfTheDataAtTheTrigger = (uint)(tempShift * (256 * SignalGenerator.data3[this.triggerIndex] + SignalGenerator.data4[this.triggerIndex]));
                            valueOfTheDataAtTheTrigger += (uint)(256 * SignalGenerator.data1[this.triggerIndex] + SignalGenerator.data2[this.triggerIndex]);
                            i = SignalGenerator.memorySize; // exit the loop
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (MSO.logicStop == false)
            {
                // New data is copied on a fresh trigger not yet latched in single mode, or on
                // every tick in auto mode, where a failed search reuses the previous triggerIndex.
                if ((triggerIsFound && !singleTriggerdatahasbeencaptured) || MSO.auto)
                {
                    // The window starts memoryPreTriggerFill samples before the trigger, clamped
                    // at 0. A trigger at 5000 with a fill of 1000 copies samples 4000 to 4000 +
                    // memory - 1.
                    int windowStart = Math.Max(0, this.triggerIndex - MSO.memoryPreTriggerFill);
                    for (int i = 0; i < MSO.memory; i++)
                    {
                        int tempCounter = (windowStart + i);
                        dataLogic1[i] = SignalGenerator.data1[tempCounter];
                        dataLogic2[i] = SignalGenerator.data2[tempCounter];
                        dataLogic3[i] = SignalGenerator.data3[tempCounter];
                        dataLogic4[i] = SignalGenerator.data4[tempCounter];
                    }
                }
            }
            // Any found trigger sets the latch, which blocks further copies while single mode
            // stays on; leaving single mode clears the latch on the same tick.
            if (triggerIsFound)
            {
                singleTriggerdatahasbeencaptured = true;
            }
            if (!MSO.single)
            {
                singleTriggerdatahasbeencaptured = false;
            }
        }

        // ***** decode all the logic data points ****** //
        // the data needs to be re-sampled to fit the size of the panel or the area that the probe signals need to be plotted
        private void getBits()
        {
            // Resamples the captured window into bitValue, reading one sample per column at
            // memoryOffset + column × memorySpan / plotterWidth. With an offset of 100, a span of
            // 2400 and 1200 columns, the columns read samples 100, 102, 104 and so on.
            int lastIndex = 0;
            bool lastBit = false;
            // Bit i of each byte gives channels i (dataLogic2), i+8 (dataLogic1), i+16
            // (dataLogic4) and i+24 (dataLogic3).
            for (int i = 0; i < 8; i++) // decoding bits
            {
                // Channels 0–15 take only the sampled level.
                for (int j = 0; j < plotterWidth; j++)
                {
                    int pos = (int)(MSO.memoryOffset + j * MSO.memorySpan / plotterWidth);
                    if (((dataLogic2[pos] >> i) % 2) == 1)
                    {
                        bitValue[i, j] = true;
                    }
                    else
                    {
                        bitValue[i, j] = false;
                    }
                    lastBit = bitValue[i, j];
                    lastIndex = pos;
                }

                lastIndex = 0;
                lastBit = false;
                for (int j = 0; j < plotterWidth; j++)
                {
                    int pos = (int)(MSO.memoryOffset + j * MSO.memorySpan / plotterWidth);
                    if (((dataLogic1[pos] >> i) % 2) == 1)
                    {
                        bitValue[i + 8, j] = true;
                    }
                    else
                    {
                        bitValue[i + 8, j] = false;
                    }
                    lastBit = bitValue[i + 8, j];
                    lastIndex = pos;
                }

                lastIndex = 0;
                lastBit = false;
                // Channels 16–31 also look at the skipped samples. When the sampled level equals
                // the previous column's, any opposite level in samples lastIndex..pos-1 is shown
                // instead, so a pulse shorter than a column still appears. Previous column high at
                // sample 100, sample 101 low and sample 102 high give a low column.
                for (int j = 0; j < plotterWidth; j++)
                {
                    int pos = (int)(MSO.memoryOffset + j * MSO.memorySpan / plotterWidth);
                    if (((dataLogic4[pos] >> i) % 2) == 1)
                    {
                        bitValue[i + 16, j] = true;

                        if (lastBit == true)
                        {
                            for (int k = lastIndex; k < pos; k++)
                            {
                                if (((dataLogic4[k] >> i) % 2) == 0)
                                {
                                    bitValue[i + 16, j] = false;
                                    break;
                                }
                            } // for k					
                        }
                    }
                    else
                    {
                        bitValue[i + 16, j] = false;
                        if (lastBit == false)
                        {
                            for (int k = lastIndex; k < pos; k++)
                            {
                                if (((dataLogic4[k] >> i) % 2) == 1)
                                {
                                    bitValue[i + 16, j] = true;
                                    break;
                                }
                            }
                        }
                    }
                    lastBit = bitValue[i + 16, j];
                    lastIndex = pos;
                }

                // Same pulse-keeping resampling for channels 24–31 from dataLogic3.
                lastIndex = 0;
                lastBit = false;
                for (int j = 0; j < plotterWidth; j++)
                {
                    int pos = (int)(MSO.memoryOffset + j * MSO.memorySpan / plotterWidth);
                    if (((dataLogic3[pos] >> i) % 2) == 1)
                    {
                        bitValue[i + 24, j] = true;
                        if (lastBit == true)
                        {
                            for (int k = lastIndex; k < pos; k++)
                            {
                                if (((dataLogic3[k] >> i) % 2) == 0)
                                {
                                    bitValue[i + 24, j] = false;
                                    break;
                                }
                            } // for
                        }
                    }
                    else
                    {
                        bitValue[i + 24, j] = false;
                        if (lastBit == false)
                        {
                            for (int k = lastIndex; k < pos; k++)
                            {
                                if (((dataLogic3[k] >> i) % 2) == 1)
                                {
                                    bitValue[i + 24, j] = true;
                                    break;
                                }
                            }
                        }
                    }
                    lastBit = bitValue[i + 24, j];
                    lastIndex = pos;
                }
            } // for i
        }

        /// <summary>
        /// Clears the first 4 × pixelSize bytes of historyPixels, which after update is its whole
        /// length.
        /// </summary>
        private void zeroHistoryPixels()
        {
            for (int i = 0; i < 4 * pixelSize; i++)
            {
                historyPixels[i] = 0;
            }
        }

        /// <summary>
        /// Decodes SPI (protocolCode 0, one data line) or quad SPI (code 1, IO0–IO3) from the
        /// captured window. It copies each role's line into a per-sample array, builds words on
        /// active clock edges while chip select is active, writes them into decodedData and
        /// resamples to one value per column.
        /// </summary>
        private int[] decodeSPI(int groupIndex)
        {
            int[] outputInteger = new int[(int)plotterWidth];
            int ssBit = 0;
            int clkBit = 0;
            int mosiBit = 0;
            int misoBit = 0;
            int io0 = 0;
            int io1 = 0;
            int io2 = 0;
            int io3 = 0;
            int trueBits = 0;
            int tempDynamicBitHolder = 0;
            int offset = 0;
            int totalNumBitsCalculated = 0;
            bool activeClockDirectionBitValue = true;
            bool chipSelectBitValue = true;
            bool earlyBitValuePolarity = false;
            bool mosiDetected = false;
            // The active clock edge is low-to-high in rising mode and high-to-low otherwise;
            // earlyBitValuePolarity is the level required on the previous sample.
            if (!MSO.isSPIModeRisingClock[groupIndex])
            {
                activeClockDirectionBitValue = false;
                earlyBitValuePolarity = true;
            }
            // Chip select counts as active when high, or when low if active-low is configured.
            if (!MSO.isSPIChipSelectActiveHigh[groupIndex])
            {
                chipSelectBitValue = false;
            }
            // Assigns channels to roles by the names in MSO.protocol; roles not found stay at
            // channel 0.
            for (int group = 0; group < MSO.numberOfelementsInTheGroup[groupIndex]; group++)
            {
                int index = MSO.groups[groupIndex, group];
                string pro = MSO.protocol[groupIndex, index];
                if (pro == "SCLK")
                {
                    clkBit = MSO.groups[groupIndex, group];
                }
                else if (pro == "SS")
                {
                    ssBit = MSO.groups[groupIndex, group];
                }
                else if (MSO.protocolCode[groupIndex] == 0)
                {
                    if (pro == "MOSI")
                    {
                        mosiBit = MSO.groups[groupIndex, group];
                        mosiDetected = true;
                    }
                    else if (pro == "MISO")
                    {
                        misoBit = MSO.groups[groupIndex, group];
                    }
                }
                else if (pro == "IO0")
                {
                    io0 = MSO.groups[groupIndex, group];
                }
                else if (pro == "IO1")
                {
                    io1 = MSO.groups[groupIndex, group];
                }
                else if (pro == "IO2")
                {
                    io2 = MSO.groups[groupIndex, group];
                }
                else if (pro == "IO3")
                {
                    io3 = MSO.groups[groupIndex, group];
                }
            }
            int dataBitToUse;
            // MOSI is decoded when present, otherwise MISO.
            if (mosiDetected)
            {
                dataBitToUse = mosiBit;
            }
            else
            {
                dataBitToUse = misoBit;
            }

            bool[] clkArray = new bool[MSO.memory];
            bool[] ssArray = new bool[MSO.memory];
            bool[] dataArrayMosi = new bool[MSO.memory];
            bool[] dataArrayIo0 = new bool[MSO.memory];
            bool[] dataArrayIo1 = new bool[MSO.memory];
            bool[] dataArrayIo2 = new bool[MSO.memory];
            bool[] dataArrayIo3 = new bool[MSO.memory];
            // Channel numbers map to bytes as in getBits: below 8 dataLogic2, below 16 dataLogic1,
            // below 24 dataLogic4, otherwise dataLogic3. Every line below and in the other
            // decoders uses the same mapping.
            if (clkBit < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> clkBit) % 2) == 1)
                    {
                        clkArray[i] = true;
                    }
                    else
                    {
                        clkArray[i] = false;
                    }
                }
            }
            else
            {
                if (clkBit < 16)
                {
                    int pos = clkBit - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos) % 2) == 1)
                        {
                            clkArray[i] = true;
                        }
                        else
                        {
                            clkArray[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (clkBit < 24)
                    {
                        int pos = clkBit - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos) % 2) == 1)
                            {
                                clkArray[i] = true;
                            }
                            else
                            {
                                clkArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos = clkBit - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos) % 2) == 1)
                            {
                                clkArray[i] = true;
                            }
                            else
                            {
                                clkArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }
            // *****************      ss array   *************************************

            if (ssBit < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> ssBit) % 2) == 1)
                    {
                        ssArray[i] = true;
                    }
                    else
                    {
                        ssArray[i] = false;
                    }
                }
            }
            else
            {
                if (ssBit < 16)
                {
                    int pos = ssBit - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos) % 2) == 1)
                        {
                            ssArray[i] = true;
                        }
                        else
                        {
                            ssArray[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (ssBit < 24)
                    {
                        int pos = ssBit - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos) % 2) == 1)
                            {
                                ssArray[i] = true;
                            }
                            else
                            {
                                ssArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos = ssBit - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos) % 2) == 1)
                            {
                                ssArray[i] = true;
                            }
                            else
                            {
                                ssArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }

            // Single-line SPI fills only dataArrayMosi; quad SPI fills the four IO arrays instead.
            if (MSO.protocolCode[groupIndex] == 0)
            {
                if (dataBitToUse < 8)
                {
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic2[i] >> dataBitToUse) % 2) == 1)
                        {
                            dataArrayMosi[i] = true;
                        }
                        else
                        {
                            dataArrayMosi[i] = false;
                        }
                    }
                }
                else
                {
                    if (dataBitToUse < 16)
                    {
                        int pos = dataBitToUse - 8;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic1[i] >> pos) % 2) == 1)
                            {
                                dataArrayMosi[i] = true;
                            }
                            else
                            {
                                dataArrayMosi[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        if (dataBitToUse < 24)
                        {
                            int pos = dataBitToUse - 16;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic4[i] >> pos) % 2) == 1)
                                {
                                    dataArrayMosi[i] = true;
                                }
                                else
                                {
                                    dataArrayMosi[i] = false;
                                }
                            }
                            // decoding bits
                        }
                        else
                        {
                            int pos = dataBitToUse - 24;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic3[i] >> pos) % 2) == 1)
                                {
                                    dataArrayMosi[i] = true;
                                }
                                else
                                {
                                    dataArrayMosi[i] = false;
                                }
                            }
                            // decoding bits
                        }
                    }
                }
            }
            else
            {
                // for io0
                if (io0 < 8)
                {
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic2[i] >> io0) % 2) == 1)
                        {
                            dataArrayIo0[i] = true;
                        }
                        else
                        {
                            dataArrayIo0[i] = false;
                        }
                    }
                }
                else
                {
                    if (io0 < 16)
                    {
                        int pos0 = io0 - 8;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic1[i] >> pos0) % 2) == 1)
                            {
                                dataArrayIo0[i] = true;
                            }
                            else
                            {
                                dataArrayIo0[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        if (io0 < 24)
                        {
                            int pos0 = io0 - 16;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic4[i] >> pos0) % 2) == 1)
                                {
                                    dataArrayIo0[i] = true;
                                }
                                else
                                {
                                    dataArrayIo0[i] = false;
                                }
                            }
                            // decoding bits
                        }
                        else
                        {
                            int pos0 = io0 - 24;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic3[i] >> pos0) % 2) == 1)
                                {
                                    dataArrayIo0[i] = true;
                                }
                                else
                                {
                                    dataArrayIo0[i] = false;
                                }
                            }
                            // decoding bits
                        }
                    }
                }

                // for io1
                if (io1 < 8)
                {
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic2[i] >> io1) % 2) == 1)
                        {
                            dataArrayIo1[i] = true;
                        }
                        else
                        {
                            dataArrayIo1[i] = false;
                        }
                    }
                }
                else
                {
                    if (io1 < 16)
                    {
                        int pos1 = io1 - 8;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic1[i] >> pos1) % 2) == 1)
                            {
                                dataArrayIo1[i] = true;
                            }
                            else
                            {
                                dataArrayIo1[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        if (io1 < 24)
                        {
                            int pos1 = io1 - 16;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic4[i] >> pos1) % 2) == 1)
                                {
                                    dataArrayIo1[i] = true;
                                }
                                else
                                {
                                    dataArrayIo1[i] = false;
                                }
                            }
                            // decoding bits
                        }
                        else
                        {
                            int pos1 = io1 - 24;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic3[i] >> pos1) % 2) == 1)
                                {
                                    dataArrayIo1[i] = true;
                                }
                                else
                                {
                                    dataArrayIo1[i] = false;
                                }
                            }
                            // decoding bits
                        }
                    }
                }

                // for io2
                if (io2 < 8)
                {
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic2[i] >> io2) % 2) == 1)
                        {
                            dataArrayIo2[i] = true;
                        }
                        else
                        {
                            dataArrayIo2[i] = false;
                        }
                    }
                }
                else
                {
                    if (io2 < 16)
                    {
                        int pos2 = io2 - 8;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic1[i] >> pos2) % 2) == 1)
                            {
                                dataArrayIo2[i] = true;
                            }
                            else
                            {
                                dataArrayIo2[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        if (io2 < 24)
                        {
                            int pos2 = io2 - 16;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic4[i] >> pos2) % 2) == 1)
                                {
                                    dataArrayIo2[i] = true;
                                }
                                else
                                {
                                    dataArrayIo2[i] = false;
                                }
                            }
                            // decoding bits
                        }
                        else
                        {
                            int pos2 = io2 - 24;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic3[i] >> pos2) % 2) == 1)
                                {
                                    dataArrayIo2[i] = true;
                                }
                                else
                                {
                                    dataArrayIo2[i] = false;
                                }
                            }
                            // decoding bits
                        }
                    }
                }

                // for io3
                if (io3 < 8)
                {
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic2[i] >> io3) % 2) == 1)
                        {
                            dataArrayIo3[i] = true;
                        }
                        else
                        {
                            dataArrayIo3[i] = false;
                        }
                    }
                }
                else
                {
                    if (io3 < 16)
                    {
                        int pos3 = io3 - 8;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic1[i] >> pos3) % 2) == 1)
                            {
                                dataArrayIo3[i] = true;
                            }
                            else
                            {
                                dataArrayIo3[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        if (io3 < 24)
                        {
                            int pos3 = io3 - 16;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic4[i] >> pos3) % 2) == 1)
                                {
                                    dataArrayIo3[i] = true;
                                }
                                else
                                {
                                    dataArrayIo3[i] = false;
                                }
                            }
                            // decoding bits
                        }
                        else
                        {
                            int pos3 = io3 - 24;
                            for (int i = 0; i < MSO.memory; i++) // decoding bits
                            {
                                if (((dataLogic3[i] >> pos3) % 2) == 1)
                                {
                                    dataArrayIo3[i] = true;
                                }
                                else
                                {
                                    dataArrayIo3[i] = false;
                                }
                            }
                            // decoding bits
                        }
                    }
                }
            }
            int pixelFillerCounter = 0;
            // Each sample starts as the no-data code 1000000. The inner loop advances i itself, so
            // each frame is read only once.
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                decodedData[i] = 1000000;
                offset = i;
                trueBits = 0;
                tempDynamicBitHolder = 0;
                pixelFillerCounter = 0;
                totalNumBitsCalculated = 0;
                // When synched with enable, a frame starts at the sample where chip select becomes
                // active. Otherwise decoding starts at any sample past memoryLocationOfRefLine
                // while chip select is active.
                if ((ssArray[i] == chipSelectBitValue) && !(ssArray[i - 1] == chipSelectBitValue) && MSO.isProtocolSynchedWithEnable[groupIndex] || (!(MSO.isProtocolSynchedWithEnable[groupIndex]) && (i > MSO.memoryLocationOfRefLine)))
                { // ss active
                    offset = i;
                    while (ssArray[i] == chipSelectBitValue)
                    {
                        // Only active clock edges count: pixelFillerCounter from the start of the
                        // frame, and totalNumBitsCalculated since the last word.
                        if ((clkArray[i] == activeClockDirectionBitValue) && (clkArray[i - 1] == earlyBitValuePolarity))
                        {
                            pixelFillerCounter++;
                            totalNumBitsCalculated++;
                            // The first SPIStartAtClockEdgeToDecode edges of a frame, and the
                            // first SPIClockCyclesBetweenWords edges before each word, are
                            // skipped.
                            if (pixelFillerCounter > MSO.SPIStartAtClockEdgeToDecode[groupIndex] && totalNumBitsCalculated > MSO.SPIClockCyclesBetweenWords[groupIndex])
                            {
                                int bitShifterFix = trueBits;
                                // LSB first puts edge k at bit k; MSB first puts it at bit N-1-k.
                                // In an 8-bit MSB-first word the first edge weighs 128.
                                if (MSO.isSPIMSBIstransferedFirst[groupIndex])
                                {
                                    bitShifterFix = MSO.SPINumberOfBitsToDecode[groupIndex] - 1 - trueBits;
                                }
                                if (MSO.protocolCode[groupIndex] == 0)
                                {
                                    if (dataArrayMosi[i])
                                    {
                                        tempDynamicBitHolder += (int)(System.Math.Pow(2, bitShifterFix));
                                    }
                                }
                                else
                                {
                                    // Quad SPI takes four bits per edge, IO0 lowest and IO3
                                    // highest, in the nibble at 4 × position. With N = 2 and MSB
                                    // first, the first edge fills bits 4–7.
                                    bitShifterFix = 4 * bitShifterFix;
                                    if (dataArrayIo0[i])
                                    {
                                        tempDynamicBitHolder += (int)(System.Math.Pow(2, bitShifterFix));
                                    }
                                    if (dataArrayIo1[i])
                                    {
                                        tempDynamicBitHolder += (int)(2 * System.Math.Pow(2, bitShifterFix));
                                    }
                                    if (dataArrayIo2[i])
                                    {
                                        tempDynamicBitHolder += (int)(4 * System.Math.Pow(2, bitShifterFix));
                                    }
                                    if (dataArrayIo3[i])
                                    {
                                        tempDynamicBitHolder += (int)(8 * System.Math.Pow(2, bitShifterFix));
                                    }
                                }
                                trueBits++;
                                // A full word marks its first sample with 1000000, which keeps
                                // adjacent words apart, and fills the rest up to this edge with
                                // the value.
                                if (trueBits == MSO.SPINumberOfBitsToDecode[groupIndex])
                                {
                                    decodedData[offset] = 1000000;
                                    for (int j = offset + 1; j < i; j++)
                                    {
                                        decodedData[j] = tempDynamicBitHolder;
                                    }
                                    offset = i;
                                    trueBits = 0;
                                    tempDynamicBitHolder = 0;
                                    totalNumBitsCalculated = 0;
                                }
                            }
                        }
                        // Stops at the end of memory even if chip select is still active.
                        if (!(i < (int)MSO.memory - 2))
                        {
                            break;
                        }
                        i++;
                    }

                    // A partial word left when chip select ends is shown as no data.
                    if (trueBits != 0)
                    {
                        for (int k = offset; k < i; k++)
                        {
                            decodedData[k] = 1000000;
                        }
                        offset = i;
                        trueBits = 0;
                        tempDynamicBitHolder = 0;
                        totalNumBitsCalculated = 0;
                    }
                }
            }

            // Resamples to columns at the same positions getBits uses. If a column matches the
            // previous one, the samples in between are searched for a different value, so short
            // words between sampled positions are not lost.
            int counter = 0;
            int lastRef = 0;
            for (int i = 0; i < plotterWidth; i++)
            {
                int index = (int)(MSO.memoryOffset + i * MSO.memorySpan / plotterWidth);
                outputInteger[i] = decodedData[index];
                if (lastRef == outputInteger[i])
                {
                    for (int j = counter; j < index; j++)
                    {
                        if (decodedData[j] != outputInteger[i])
                        {
                            outputInteger[i] = decodedData[j];
                            break;
                        }
                    }
                }
                lastRef = outputInteger[i];
                counter = index;
            }
            return outputInteger;
        }

        /// <summary>
        /// Decodes I2C from SCL and SDA. Start, repeated start, bytes with ACK or NACK, and stop
        /// are written to decodedData as values or marker codes, then resampled per column as in
        /// decodeSPI.
        /// </summary>
        private int[] decodeI2C(int groupIndex)
        {
            int[] outputInteger = new int[(int)plotterWidth];
            int sdaBit = 0;
            int sclBit = 0;
            int dataBitCounter = 0;
            int pixelFillerCounter = 0;

            for (int group = 0; group < MSO.numberOfelementsInTheGroup[groupIndex]; group++)
            {
                int index = MSO.groups[groupIndex, group];
                string pro = MSO.protocol[groupIndex, index];
                if (pro == "SCL")
                {
                    sclBit = MSO.groups[groupIndex, group];
                }
                else if (pro == "SDA")
                {
                    sdaBit = MSO.groups[groupIndex, group];
                }
            }

            bool[] sclArray = new bool[MSO.memory];
            bool[] sdaArray = new bool[MSO.memory];

            if (sclBit < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> sclBit) % 2) == 1)
                    {
                        sclArray[i] = true;
                    }
                    else
                    {
                        sclArray[i] = false;
                    }
                }
            }
            else
            {
                if (sclBit < 16)
                {
                    int pos = sclBit - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos) % 2) == 1)
                        {
                            sclArray[i] = true;
                        }
                        else
                        {
                            sclArray[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (sclBit < 24)
                    {
                        int pos = sclBit - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos) % 2) == 1)
                            {
                                sclArray[i] = true;
                            }
                            else
                            {
                                sclArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos = sclBit - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos) % 2) == 1)
                            {
                                sclArray[i] = true;
                            }
                            else
                            {
                                sclArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }

            // *************************            sda data decoding      ********************

            if (sdaBit < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> sdaBit) % 2) == 1)
                    {
                        sdaArray[i] = true;
                    }
                    else
                    {
                        sdaArray[i] = false;
                    }
                }
            }
            else
            {
                if (sdaBit < 16)
                {
                    int pos = sdaBit - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos) % 2) == 1)
                        {
                            sdaArray[i] = true;
                        }
                        else
                        {
                            sdaArray[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (sdaBit < 24)
                    {
                        int pos = sdaBit - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos) % 2) == 1)
                            {
                                sdaArray[i] = true;
                            }
                            else
                            {
                                sdaArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos = sdaBit - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos) % 2) == 1)
                            {
                                sdaArray[i] = true;
                            }
                            else
                            {
                                sdaArray[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }

            int lastDataChangeIndex = 0;
            int lastStart = 0;
            int lastStop = 0;
            int trueBits = 0;
            bool firstBytePassed = true;
            bool repeatedStart = false;
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                /***************      the decoding of i2c only works for 7 bit address write and 7 bit address read and 8 bit data read and 8 bit write all happening in the capture plane      ************/
                int currentRef = i - 1;
                decodedData[i] = 1000000;
                int offset = i;
                bool acknowledgeBit = true;
                dataBitCounter = 0;
                trueBits = 0;
                // Start condition: SDA falls while SCL is high. Samples are marked 1000001 (S)
                // until SCL goes low.
                if (sclArray[i] && !sdaArray[i] && sdaArray[currentRef])
                { // a start condition is detected
                    firstBytePassed = true;
                    // push into outputInteger
                    while (sclArray[i] == true)
                    {
                        decodedData[i] = 1000001;
                        if (!(i < (int)MSO.memory - 2))
                        {
                            break;
                        }
                        i++;
                    }
                    offset = i;
                    // Runs until a stop condition, which is SDA rising while SCL is high, or until
                    // the end of memory.
                    while ((!sclArray[i]) || ((!sdaArray[i]) || (sdaArray[currentRef])))
                    {
                        // SDA falling again with SCL high is a repeated start. The pending bits
                        // are dropped and the sample is marked 1000004 (SR).
                        if (sclArray[i] && !sdaArray[i] && sdaArray[currentRef])
                        {
                            repeatedStart = true;
                            firstBytePassed = true;
                            trueBits = 0;
                            dataBitCounter = 0;
                            trueBits = 0;
                            for (int j = offset + 1; j < i; j++)
                            {
                                decodedData[j] = 1000000;
                            }
                            offset = i;
                            decodedData[i] = 1000004;
                            if (!(i < (int)MSO.memory - 2))
                            {
                                break;
                            }
                            i++;

                        }
                        else
                        {
                            // Bits are decoded only when synched with enable or past
                            // memoryLocationOfRefLine.
                            if (MSO.isProtocolSynchedWithEnable[groupIndex] || (i > MSO.memoryLocationOfRefLine))
                            {
                                // Each SCL rising edge reads one bit; the first eight fill the
                                // byte MSB first.
                                if ((sclArray[i] == true) && (sclArray[currentRef] == false))
                                { // a clock transition is detected					
                                    repeatedStart = false;
                                    int tempBitOrder = 7 - dataBitCounter;
                                    if (dataBitCounter < 8) // a bit is being read off
                                    {
                                        if (sdaArray[i] == true) // if the bit is high
                                        {
                                            // the bits are valid
                                            trueBits = (int)(trueBits + System.Math.Pow(2, tempBitOrder));
                                        }
                                    }
                                    dataBitCounter++;
                                    // After the eighth bit, the first byte after a start gets
                                    // 500000 added when command bytes are decoded, so its label
                                    // can show R/W and the address.
                                    if (dataBitCounter == 8)
                                    {
                                        lastStop = i;
                                        if (MSO.I2CdecodeCommandBytes[groupIndex])
                                        {
                                            if (firstBytePassed == true)
                                            {
                                                trueBits = 500000 + trueBits;
                                            }
                                        }
                                        firstBytePassed = false;
                                    }
                                    // The ninth edge is ACK when SDA is low and NACK when high.
                                    // The byte fills offset up to this edge, then ACK (1000002) or
                                    // NACK (1000003) fills half the distance between the eighth
                                    // and ninth edges. Edges at 1000 and 1010 give the byte up to
                                    // 1009 and the marker on 1010–1014.
                                    if (dataBitCounter == 9) //  acknowledge bit
                                    {
                                        lastStart = i;
                                        if (sdaArray[i] == true) // not acknowledged
                                        {
                                            acknowledgeBit = false;
                                        }
                                        else
                                        { // acknowledged
                                            acknowledgeBit = true;
                                        }
                                        lastDataChangeIndex = i;

                                        for (int j = offset; j < lastDataChangeIndex; j++)
                                        { // push into outputInteger
                                            decodedData[j] = trueBits;
                                        }
                                        pixelFillerCounter = (lastStart - lastStop) / 2;
                                        offset = i + pixelFillerCounter;
                                        if (offset == (int)MSO.memory - 1)
                                        {
                                            break;
                                        }
                                        if (acknowledgeBit == true)
                                        {
                                            for (int j = lastDataChangeIndex; j < offset; j++)
                                            { // push into outputInteger
                                                decodedData[j] = 1000002; // ack
                                            }
                                        }
                                        else
                                        {
                                            for (int j = lastDataChangeIndex; j < offset; j++)
                                            { // push into outputInteger
                                                decodedData[j] = 1000003; // nack
                                            }
                                        }
                                        dataBitCounter = 0;
                                        trueBits = 0;
                                    }
                                }
                            }
                            if (!(i < (int)MSO.memory - 2))
                            {
                                break;
                            }
                            i++;
                            // After a repeated start, each advanced sample is marked SR until the
                            // next clock edge.
                            if (repeatedStart == true)
                            {
                                decodedData[i] = 1000004; // repeated start read
                            }
                            currentRef = i - 1;
                        }
                    }
                    // A byte cut short by the stop is shown as no data.
                    if (dataBitCounter != 0)
                    {
                        for (int j = offset; j < i; j++)
                        { // push into outputInteger
                            decodedData[j] = 1000000;
                        }
                        offset = i;
                        dataBitCounter = 0;
                        trueBits = 0;
                    }
                    // After the stop, the next pixelFillerCounter samples (the width of the last
                    // ACK or NACK marker) get the stop marker 1000005 (P).
                    i = i + pixelFillerCounter;
                    if (!(i < (int)MSO.memory - 2))
                    {
                        break;
                    }
                    for (int j = i - pixelFillerCounter; j < i; j++)
                    { // push into outputInteger
                        decodedData[j] = 1000005; // generating the label
                    }
                }
            }
            int lastIndex = 0;
            int lastValue = 0;
            for (int i = 0; i < plotterWidth; i++)
            {
                int index = (int)(MSO.memoryOffset + i * MSO.memorySpan / plotterWidth);
                outputInteger[i] = decodedData[index];
                if (lastValue == outputInteger[i])
                {
                    for (int j = lastIndex; j < index; j++)
                    {
                        if (decodedData[j] != outputInteger[i])
                        {
                            outputInteger[i] = decodedData[j];
                            break;
                        }
                    }
                }
                lastValue = outputInteger[i];
                lastIndex = index;
            }

            return outputInteger;
        }

        /// <summary>
        /// Decodes a single-line asynchronous byte stream from the group's first channel. A falling
        /// edge starts a character, ten bit times are sampled at their middles, and the character's
        /// samples are filled with its byte, a parity-error marker or a guard-time marker.
        /// </summary>
        private int[] decodeSIM(int groupIndex)
        {
            int[] outputInteger = new int[(int)plotterWidth];
            int io0 = MSO.groups[groupIndex, 0];
            bool[] dataArrayIo0 = new bool[MSO.memory];

            // for io0
            if (io0 < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> io0) % 2) == 1)
                    {
                        dataArrayIo0[i] = true;
                    }
                    else
                    {
                        dataArrayIo0[i] = false;
                    }
                }
            }
            else
            {
                if (io0 < 16)
                {
                    int pos0 = io0 - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos0) % 2) == 1)
                        {
                            dataArrayIo0[i] = true;
                        }
                        else
                        {
                            dataArrayIo0[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (io0 < 24)
                    {
                        int pos0 = io0 - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos0) % 2) == 1)
                            {
                                dataArrayIo0[i] = true;
                            }
                            else
                            {
                                dataArrayIo0[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos0 = io0 - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos0) % 2) == 1)
                            {
                                dataArrayIo0[i] = true;
                            }
                            else
                            {
                                dataArrayIo0[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }

            int everyEdgeWillResultInThisDataOverTimePeriod = 0;
            int oneByte = 0;
            int upcomingStartBitEdge = 0;
            int decodedByte = 0;
            // Samples per bit time: (1 / baud) / clock period. At 9600 baud and a 1000 ns clock
            // period, 104.17 µs / 1 µs gives 104 samples.
            double acceptableBaudtimeSpan = 1.0 / MSO.SIMBaudRate[groupIndex];
            double clockPeriodInSeconds = MSO.clockPeriod / 1000000000.0;
            int numOfSamplesInATickPeriod = (int)(acceptableBaudtimeSpan / clockPeriodInSeconds);
            // A character with guard time spans 11 bit times, or 12 when the guard time is not one
            // bit; at 104 samples that is 1144 or 1248 samples.
            int oneByteTickCount = 11 * numOfSamplesInATickPeriod;
            if (!MSO.SIMGuardTimeIsOneBit[groupIndex])
            {
                oneByteTickCount = 12 * numOfSamplesInATickPeriod;
            }
            // Starting one character time back lets the first edge pass the guard check.
            upcomingStartBitEdge = -oneByteTickCount;
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                decodedData[i] = 1000000;
                everyEdgeWillResultInThisDataOverTimePeriod = 0;
                decodedByte = 0;
                if (MSO.isProtocolSynchedWithEnable[groupIndex] || (i > MSO.memoryLocationOfRefLine))
                {
                    // IO0 falling edge is detected, this is the start bit
                    if (!dataArrayIo0[i] && dataArrayIo0[i - 1])
                    { // on either case, the data bit transition is discovered	
                        // A start edge closer than one character time to the previous one is a
                        // guard-time error. Ten bit times get marker 1000007 (GE), the rest of
                        // memory is set to no data, and decoding stops.
                        if ((i - upcomingStartBitEdge) < oneByteTickCount) // guard time error start bit detected too fast, edge comes too early 	
                        { // guard time error 	
                            for (int j = i; j < (i + 10 * numOfSamplesInATickPeriod - 1); j++)
                            {
                                decodedData[j] = 1000007;
                                if (!(j < (int)MSO.memory - 2))
                                {
                                    break;
                                }
                            }
                            for (int j = (i + 10 * numOfSamplesInATickPeriod); j < MSO.memory; j++)
                            {
                                decodedData[j] = 1000000;
                            }
                            break;
                        }
                        else
                        {
                            upcomingStartBitEdge = i;
                            oneByte = i;
                            // start bit, falling edge assumed somewhere in the middle of the baud time
                            i = (int)(i + 0.5 * numOfSamplesInATickPeriod);
                            // Stepping one bit time from half a bit past the edge samples the
                            // middle of each bit: data bits 0–7, then parity, then one more bit.
                            for (int byteLength = 0; byteLength < 10; byteLength++)
                            {
                                i += numOfSamplesInATickPeriod; // passed the unknown edge, entering the middle of the tick period
                                if (!(i < (int)MSO.memory - 2))
                                {
                                    break;
                                }
                                int bitShifter = everyEdgeWillResultInThisDataOverTimePeriod;
                                if (everyEdgeWillResultInThisDataOverTimePeriod < 8) // 8 data bits
                                {
                                    // Direct convention: LSB first, and high means 1. Otherwise
                                    // MSB first, and low means 1.
                                    if (MSO.SIMConventionIsDirect[groupIndex]) // data IS directly represented
                                    {
                                        if (dataArrayIo0[i]) // if the data bit is 1
                                        {
                                            decodedByte += (int)(System.Math.Pow(2, bitShifter));
                                            // the bits are valid
                                        }
                                    }
                                    else
                                    {
                                        bitShifter = 7 - everyEdgeWillResultInThisDataOverTimePeriod;
                                        if (!dataArrayIo0[i]) // if the data bit is 0
                                        {
                                            // the bits are valid
                                            decodedByte += (int)(System.Math.Pow(2, bitShifter));
                                        }
                                    }
                                }

                                // Even parity over the eight data bits plus the parity bit; the
                                // sampled parity level is inverted for the inverse convention. A
                                // mismatch replaces the byte with marker 1000006 (PE).
                                if (everyEdgeWillResultInThisDataOverTimePeriod == 8) // parity bit
                                {
                                    if (MSO.SIMReportParityErrors[groupIndex])
                                    {
                                        int counter = 0;
                                        bool tempParityIsCorrect = false;
                                        for (int tempCounter = 0; tempCounter < 8; tempCounter++)
                                        {
                                            if (((decodedByte >> tempCounter) % 2) == 1)
                                            {
                                                counter++;
                                            }
                                        }

                                        if (counter % 2 == 0)
                                        {
                                            tempParityIsCorrect = true; // even parity
                                        }

                                        bool correctBitPolarityIsExisting = dataArrayIo0[i] ^ (!MSO.SIMConventionIsDirect[groupIndex]);
                                        if (!(correctBitPolarityIsExisting ^ tempParityIsCorrect))
                                        {
                                            decodedByte = 1000006; // PE, parity error
                                        }
                                    }
                                }
                                everyEdgeWillResultInThisDataOverTimePeriod++;
                                if (everyEdgeWillResultInThisDataOverTimePeriod == 10)
                                {
                                    everyEdgeWillResultInThisDataOverTimePeriod = 0;
                                }
                            }
                            // A non-zero counter means the end of memory cut the character short,
                            // so it is shown as no data. Otherwise the character's full time from
                            // the start edge is filled with its value, and scanning resumes after
                            // it.
                            if (everyEdgeWillResultInThisDataOverTimePeriod != 0)
                            {
                                for (int j = oneByte; j < i; j++)
                                {
                                    decodedData[j] = 1000000;
                                }
                                oneByte = i;
                                everyEdgeWillResultInThisDataOverTimePeriod = 0;
                                decodedByte = 0;
                            }
                            else
                            {
                                i = oneByte + oneByteTickCount;
                                if (!(i < (int)MSO.memory - 2))
                                {
                                    break;
                                }
                                for (int j = oneByte; j < i; j++)
                                {
                                    decodedData[j] = decodedByte;
                                }
                            }
                        }
                    }
                }
            }

            // scanning the decoded data to the plotter
            int lastIndex = 0;
            int lastValue = 0;
            for (int i = 0; i < plotterWidth; i++)
            {
                int simDataIndex = (int)(MSO.memoryOffset + i * MSO.memorySpan / plotterWidth);
                outputInteger[i] = decodedData[simDataIndex];
                if (lastValue == outputInteger[i])
                {
                    for (int j = lastIndex; j < simDataIndex; j++)
                    {
                        if (decodedData[j] != outputInteger[i])
                        {
                            outputInteger[i] = decodedData[j];
                            break;
                        }
                    }
                }
                lastValue = outputInteger[i];
                lastIndex = simDataIndex;
            }

            return outputInteger;
        }

        /// <summary>
        /// Decodes bytes on a single line. Each falling edge starts a time slot, the line is
        /// sampled half a slot later, high reads as 1, and eight slots, LSB first, form a byte
        /// written over the samples they span.
        /// </summary>
        private int[] decode1Wire(int groupIndex)
        {
            int[] outputInteger = new int[(int)plotterWidth];
            int channelIndexForTransferLine = MSO.groups[groupIndex, 0];
            bool[] dataArrayIo0 = new bool[MSO.memory];

            // for temporary link channel
            if (channelIndexForTransferLine < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    if (((dataLogic2[i] >> channelIndexForTransferLine) % 2) == 1)
                    {
                        dataArrayIo0[i] = true;
                    }
                    else
                    {
                        dataArrayIo0[i] = false;
                    }
                }
            }
            else
            {
                if (channelIndexForTransferLine < 16)
                {
                    int pos0 = channelIndexForTransferLine - 8;
                    for (int i = 0; i < MSO.memory; i++) // decoding bits
                    {
                        if (((dataLogic1[i] >> pos0) % 2) == 1)
                        {
                            dataArrayIo0[i] = true;
                        }
                        else
                        {
                            dataArrayIo0[i] = false;
                        }
                    }
                    // decoding bits
                }
                else
                {
                    if (channelIndexForTransferLine < 24)
                    {
                        int pos0 = channelIndexForTransferLine - 16;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic4[i] >> pos0) % 2) == 1)
                            {
                                dataArrayIo0[i] = true;
                            }
                            else
                            {
                                dataArrayIo0[i] = false;
                            }
                        }
                        // decoding bits
                    }
                    else
                    {
                        int pos0 = channelIndexForTransferLine - 24;
                        for (int i = 0; i < MSO.memory; i++) // decoding bits
                        {
                            if (((dataLogic3[i] >> pos0) % 2) == 1)
                            {
                                dataArrayIo0[i] = true;
                            }
                            else
                            {
                                dataArrayIo0[i] = false;
                            }
                        }
                        // decoding bits
                    }
                }
            }
            int everyEdgeWillResultInThisDataOverTimePeriod = 0;
            int upcomingStartBitEdge = 0;
            int decodedByte = 0;
            // Slot time is 60 µs, or 8 µs when the standard rate is not selected; the sample point
            // is half a slot after the edge. At 60 µs and a 1000 ns clock period that is 30
            // samples.
            double acceptableBaudtimeSpan = 0.00006;
            if (!MSO.oneWireDataTransferRateIsStandard[groupIndex])
            {
                acceptableBaudtimeSpan = 0.000008;
            }
            double clockPeriodInSeconds = MSO.clockPeriod / 1000000000.0;
            int numOfSamplesInATickPeriod = (int)(acceptableBaudtimeSpan / 2 / clockPeriodInSeconds);
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                decodedData[i] = 1000000;
                everyEdgeWillResultInThisDataOverTimePeriod = 0;
                decodedByte = 0;
                if (MSO.isProtocolSynchedWithEnable[groupIndex] || (i > MSO.memoryLocationOfRefLine))
                {
                    if (!dataArrayIo0[i] && dataArrayIo0[i - 1])
                    {
                        // IO0 transition is detected
                        upcomingStartBitEdge = i;
                        // Between slots the scan advances one sample at a time. It gives up after
                        // 17 half-slots from the byte's first edge (510 samples at 30 per
                        // half-slot) or at the end of memory.
                        while (everyEdgeWillResultInThisDataOverTimePeriod < 8)
                        {
                            if ((!dataArrayIo0[i]) && (dataArrayIo0[i - 1]))
                            {
                                i += numOfSamplesInATickPeriod;
                                if (!(i < (int)MSO.memory - 2))
                                {
                                    break;
                                }
                                int bitShifter = everyEdgeWillResultInThisDataOverTimePeriod;
                                if (everyEdgeWillResultInThisDataOverTimePeriod < 8) // 8 data bits
                                {
                                    if (dataArrayIo0[i]) // if the data bit is 1
                                    {
                                        decodedByte += (int)(System.Math.Pow(2, bitShifter));
                                        // the bits are valid
                                    }
                                }
                                everyEdgeWillResultInThisDataOverTimePeriod++;
                                if (everyEdgeWillResultInThisDataOverTimePeriod == 8)
                                {
                                    for (int j = upcomingStartBitEdge; j < i; j++)
                                    {
                                        decodedData[j] = decodedByte;
                                    }
                                    everyEdgeWillResultInThisDataOverTimePeriod = 0;
                                    decodedByte = 0;
                                    break;
                                }
                            }

                            if (everyEdgeWillResultInThisDataOverTimePeriod < 8)
                            {
                                i++;
                                if ((!(i < (int)MSO.memory - 2)) || ((i - upcomingStartBitEdge) > 17 * numOfSamplesInATickPeriod))
                                {
                                    break;
                                }
                            }
                        }
                        // Steps back one sample so the outer loop's increment resumes right after
                        // the last position examined.
                        i--;
                        // An unfinished byte is shown as no data.
                        if (everyEdgeWillResultInThisDataOverTimePeriod != 0)
                        {
                            for (int j = upcomingStartBitEdge; j < i; j++)
                            {
                                decodedData[j] = 1000000;
                            }
                            upcomingStartBitEdge = i;
                            everyEdgeWillResultInThisDataOverTimePeriod = 0;
                            decodedByte = 0;
                        }
                    }
                }
            }

            // scanning the decoded data to the plotter
            int lastIndex = 0;
            int lastValue = 0;
            for (int i = 0; i < plotterWidth; i++)
            {
                int oneWireDataIndex = (int)(MSO.memoryOffset + i * MSO.memorySpan / plotterWidth);
                outputInteger[i] = decodedData[oneWireDataIndex];
                if (lastValue == outputInteger[i])
                {
                    for (int j = lastIndex; j < oneWireDataIndex; j++)
                    {
                        if (decodedData[j] != outputInteger[i])
                        {
                            outputInteger[i] = decodedData[j];
                            break;
                        }
                    }
                }
                lastValue = outputInteger[i];
                lastIndex = oneWireDataIndex;
            }
            return outputInteger;
        }

        private int[] decodeCAN(int groupIndex)
        {
            int[] outputInteger = new int[(int)plotterWidth];
            // The group's first two channels are taken as CANtx and CANrx.
            int CANtx = MSO.groups[groupIndex, 0];
            int CANrx = MSO.groups[groupIndex, 1];
            bool[] dataArrayCANTx = new bool[MSO.memory];
            if (CANtx < 8)
            {
                for (int i = 0; i < MSO.memory; i++) // decoding bits
                {
                    bool io0BitValue;
                    if (((dataLogic2[i] >> CANtx) % 2) == 1)
                    {
                        io0BitValue = true;
                    }
                    else
                    {
                        io0BitValue = false;
                    }
                    bool io1BitValue;
                    if (((dataLogic2[i] >> CANrx) % 2) == 1)
                    {
                        io1BitValue = true;
                    }
                    else
                    {
                        io1BitValue = false;
                    }
                    dataArrayCANTx[i] = io0BitValue ^ io1BitValue;
                }
            }
            return outputInteger;
        }
    }
}

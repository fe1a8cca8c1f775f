/*
 * Draws the logic-analyzer plot as a WPF control on every timer refresh. update resizes the shared
 * buffers when the plot size changes, turns the held sample window into one level per channel and
 * pixel column, searches the generator memory for the trigger and copies a new window, then calls
 * updateImage. updateImage paints a clock row, channel rows and group rows into a BGRA byte array
 * shown through a WriteableBitmap, and adds Labels for decoded values. Group values come from
 * decodeGroupsForPlotting, which weights channel bits into a bus value or runs a protocol decoder
 * that fills the shared decodedData and reduces it to columns.
 */
namespace DorroVex
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class logicPlotter : UserControl
    {
        // declare variables and arrays;
        public static bool triggerIsFound = false;
        /// <summary>
        /// Plot width in pixel columns. It is the length of clock, of each bitValue row and of
        /// every decoder's result, and the row stride of the pixel buffer (4 bytes per column).
        /// update resets it to LogicAnalyzer.actualPlotterWidth when they differ. It sets it to 0
        /// while the state list is shown, so the next plotting pass reallocates unless
        /// actualPlotterWidth is also 0.
        /// </summary>
        public static double plotterWidth = 1200;
        /// <summary>
        /// Plot height in pixel rows, fixed at 487 here. It limits how many list items count as
        /// visible and where row drawing stops, and together with plotterWidth it sets pixelSize
        /// and the history buffer length.
        /// </summary>
        public static double plotterHeight = 487;

        /// <summary>
        /// Sample word at the trigger index, set only when a trigger is found. In 32-bit mode the
        /// four bytes are packed as data3, data4, data1, data2 from high to low, so 0x12, 0x34,
        /// 0x56, 0x78 give 0x12345678. In 16-bit mode it is 256 * data1 + data2, and in high-speed
        /// mode it is the single interleaved byte.
        /// </summary>
        public static uint valueOfTheDataAtTheTrigger = 0;
        /// <summary>
        /// Latch set whenever a trigger is found. While it is set, a later trigger no longer copies
        /// a new window, though auto still does. It is cleared at the end of every trigger pass in
        /// which LogicAnalyzer.single is false, so it only holds a capture in single mode.
        /// </summary>
        public static bool singleTriggerdatahasbeencaptured = false;
        /// <summary>
        /// keepData from the previous redraw. When the two differ, the history buffer is zeroed, so
        /// switching persistence on or off never shows stale trails.
        /// </summary>
        private bool previousKeepData;
        /// <summary>
        /// Copy of LogicAnalyzer.historyLogic taken at the start of each redraw. When true, bit
        /// rows skip their faint high-level fill and the finished frame is merged with
        /// historyPixels.
        /// </summary>
        private bool keepData;
        /// <summary>
        /// Set when a computed pixel index had to be clamped to maxPixNumber. updateImage resets it
        /// per frame and stops drawing further list items once it is set.
        /// </summary>
        private bool maxPixelNumberReached;
        /// <summary>
        /// Persistence frame of maxPixNumber bytes in the same BGRA layout as one frame. Each byte
        /// keeps the largest value seen, and its alpha bytes decay a little every frame.
        /// </summary>
        private byte[] historyPixels;
        /// <summary>
        /// In high-speed mode holds data2[j] at 2j and data1[j] at 2j + 1, a byte stream twice
        /// memorySize long. The high-speed trigger search and the copy into highSpeedData read it.
        /// </summary>
        private byte[] tempDataLogic; // temporaty holding varable
        /// <summary>
        /// Width of the slanted edge drawn where a bus value changes. It starts at 4 and is
        /// recomputed at every label as a tenth of the columns since the previous label, capped at
        /// 6. Being a field, it carries over between frames and sets the column where the next
        /// frame's label scan starts.
        /// </summary>
        private int transitionNumberOfPixels;
        /// <summary>
        /// Sign of the vertical step used when drawing an edge: -1 walks up the image from the
        /// current pixel (after a high column) and 1 walks down (after a low one). Both drawing
        /// loops set it before each edge.
        /// </summary>
        private int polarity;
        /// <summary>
        /// Gap in pixels between rows. The clock's high line sits this far from the top, each list
        /// item's drawn height is its itemHeight minus this gap, and data rows start twice this gap
        /// below their slot top.
        /// </summary>
        private int distanceBetweenTwoSlots;
        /// <summary>
        /// Height in rows of the clock trace. The low clock level is drawn this many rows below the
        /// high one, and the first list item's slot starts this far down.
        /// </summary>
        private int clockHeight;
        /// <summary>
        /// Pixel count of one frame, plotterWidth * plotterHeight. It stays 0 until update first
        /// resizes, so the constructor's maxPixNumber and historyPixels start at zero length.
        /// </summary>
        private int pixelSize;
        /// <summary>
        /// Alpha for normal drawing, fully opaque.
        /// </summary>
        private int fullIntensity;
        /// <summary>
        /// Alpha used to dim the clock and list items, 150 of 255.
        /// </summary>
        private int dimIntensity;
        /// <summary>
        /// Byte length of one frame, 4 * pixelSize. Row drawing clamps indices above it and sets
        /// maxPixelNumberReached. Edge strokes are only drawn between maxPixNumber / 16 and
        /// maxPixNumber - maxPixNumber / 512; for 1200 by 487 (2,337,600 bytes) that range is
        /// 146,100 to 2,333,035.
        /// </summary>
        private int maxPixNumber;
        /// <summary>
        /// It keeps its value between passes. When auto copies a window without a new trigger, the
        /// copy starts from the previous trigger index, or from 0 before any trigger.
        /// </summary>
        private int triggerIndex; // will point to the location where the trigger conditions are met for the first time
        /// <summary>
        /// Alpha for the clock trace. It is full by default and dimmed while
        /// Oscilloscope.normalTrigger is set or when a single list item is highlighted.
        /// </summary>
        private int alphaClock;
        /// <summary>
        /// Alpha per list item index, sized to the maximum list length. It is recomputed for the
        /// visible items at each redraw.
        /// </summary>
        private int[] alpha;
        /// <summary>
        /// Per-sample output shared by all protocol decoders, 2 * memory long. It holds a decoded
        /// value, 1000000 for no data, codes 1000001 to 1000008 that updateImage shows as fixed
        /// labels, or a value plus 500000 that is shown with an R: or W: prefix. Each decoder
        /// overwrites it, so it only holds the last group decoded.
        /// </summary>
        public static int[] decodedData;
        /// <summary>
        /// High-speed window copied from tempDataLogic at the trigger. Bit n of each byte is
        /// channel n + 8.
        /// </summary>
        public static byte[] highSpeedData;
        /// <summary>
        /// Captured window for channels 8 to 15 (bit n is channel n + 8), filled from
        /// SignalGenerator.data1 starting memoryPreTriggerFill samples before the trigger.
        /// </summary>
        public static byte[] dataLogic1;
        /// <summary>
        /// Captured window for channels 0 to 7, filled from SignalGenerator.data2.
        /// </summary>
        public static byte[] dataLogic2;
        /// <summary>
        /// Captured window for channels 24 to 31, filled from data3. It is allocated only when
        /// calibrate.CH32Bits is set.
        /// </summary>
        public static byte[] dataLogic3;
        /// <summary>
        /// Captured window for channels 16 to 23, filled from data4. It is allocated only when
        /// calibrate.CH32Bits is set.
        /// </summary>
        public static byte[] dataLogic4;
        /// <summary>
        /// Level of each channel at each pixel column, indexed [channel, column]. getBits or
        /// getHighSpeedBits fill it, and both channel rows and bus groups read it.
        /// </summary>
        public static bool[,] bitValue;
        /// <summary>
        /// Clock level per pixel column. It is generated from the zoom factor rather than read from
        /// any channel.
        /// </summary>
        public static bool[] clock;
        /// <summary>
        /// Label text per group and pixel column, written for every column a decoded block covers.
        /// Its second dimension is allocated as maxPixNumber.
        /// </summary>
        public static string[,] plotlabels;

        /// <summary>
        /// Sets the drawing constants, allocates the capture buffers and hooks update to
        /// timer.refresh. The buffers are twice LogicAnalyzer.memory long, and dataLogic3 and
        /// dataLogic4 exist only in 32-bit mode, where the channel and group limits rise to 32. The
        /// subscription is removed when the hosting window closes. Removing a newly created
        /// delegate works because delegates with the same target and method compare equal.
        /// </summary>
        public logicPlotter()
        {
            this.transitionNumberOfPixels = 4;
            this.polarity = -1;
            this.fullIntensity = 255;
            this.dimIntensity = 150; // dim everything when the trigger occurrs
            InitializeComponent();
            // alpha is indexed by list item number, so it is sized to the largest possible list
            // rather than the current one.
            this.alpha = new int[LogicAnalyzer.maxNumberOfItemsInTheListBox];
            // pixelSize is still 0 here, so maxPixNumber and historyPixels are empty and
            // zeroHistoryPixels does nothing until update resizes them.
            this.maxPixNumber = 4 * this.pixelSize;
            this.historyPixels = new byte[this.maxPixNumber];
            this.zeroHistoryPixels();
            SignalGenerator.reset(); // resets the memory array to zeros
            this.clockHeight = 22; // this has to be an even number
            plotterWidth = 1200;
            plotterHeight = 487;
            this.distanceBetweenTwoSlots = 6;
            // In 32-bit mode both limits become 32, so plotterList values of 32 and above are
            // groups, and data3 and data4 get their own windows.
            if (calibrate.CH32Bits)
            {
                LogicAnalyzer.maxNumberOfChannels = LogicAnalyzer.maxNumberOfGroups = 32;
                dataLogic3 = new byte[2 * LogicAnalyzer.memory];
                dataLogic4 = new byte[2 * LogicAnalyzer.memory];
            }

            // Both 16-bit windows always exist. Every decoder reads dataLogic2 for channels below
            // 8 and dataLogic1 for channels 8 to 15.
            dataLogic1 = new byte[2 * LogicAnalyzer.memory];
            dataLogic2 = new byte[2 * LogicAnalyzer.memory];
            // Two bytes per generator sample, because high-speed mode interleaves data2 and data1
            // into one byte stream.
            this.tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            highSpeedData = new byte[2 * LogicAnalyzer.memory];
            decodedData = new int[2 * LogicAnalyzer.memory];
            // update runs on every refresh tick for as long as this subscription lasts.
            timer.refresh += new EventHandler(this.update);
            // Window.GetWindow finds the host only once the control sits in a window's tree, which
            // is the case by Loaded. If no window is found, the handler stays subscribed.
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (closedSender, closedArgs) =>
                    {
                        timer.refresh -= new EventHandler(this.update);
                    };
                }
            };
        }

        /// <summary>
        /// Builds one frame. It picks the visible list items and their alphas, then draws the
        /// generated clock. It then walks the items top to bottom: channel items as two-level
        /// traces from bitValue, and groups either as an analog line or as outlined blocks with a
        /// Label per value. imageHeightCounter tracks the top of the current slot and grows by each
        /// item's height. Finally it clears the left margin, merges persistence history, publishes
        /// the widest label width and writes the bytes to a new WriteableBitmap.
        /// </summary>
        private void updateImage()
        {
            // Removes the previous frame's Labels and also the image; update adds img back after
            // this method returns.
            this.screenGrid.Children.Clear();
            // Stays hidden unless a value group is drawn below, which recolors it to that group's
            // color.
            this.labelCoding.Foreground = Brushes.Transparent;
            this.maxPixelNumberReached = false;
            int imageHeightCounter = 0;
            // Widest label width seen this frame in pixels, text plus 20 of padding. It starts at
            // 21 and is published to LogicAnalyzer at the end.
            int stateAsInteger = 21;
            int y = 0;
            bool isUp = false;
            bool isDown = false;

            // check boxes
            this.keepData = false;
            if (LogicAnalyzer.historyLogic == true)
                this.keepData = true;
            // The XOR is true only on the frame where history was switched on or off.
            if (this.keepData ^ this.previousKeepData)
                this.zeroHistoryPixels();
            this.previousKeepData = this.keepData;

            // Bgra32 stores each pixel as blue, green, red and alpha bytes, which is the order
            // every pixel write below uses.
            WriteableBitmap writeableBitmap = new WriteableBitmap((int)this.img.Width, (int)this.img.Height, 96, 96, PixelFormats.Bgra32, null);
            Int32Rect rect = new Int32Rect(0, 0, (int)this.img.Width, (int)this.img.Height);
            RenderOptions.SetBitmapScalingMode(this.img, BitmapScalingMode.HighQuality);
            // BitsPerPixel is 32, so this allocates 8 bytes per pixel: 4,675,200 bytes for 1200 by
            // 487. WritePixels copies only the first 4 * width * height bytes, with a stride of 4
            // * plotterWidth.
            byte[] pixels = new byte[(int)this.img.Width * (int)this.img.Height * writeableBitmap.Format.BitsPerPixel / 4];
            // Fractional part of the scroll position in samples, for example 0.75 for an offset of
            // 12.75. It shifts the clock phase so the clock moves with sub-sample scrolling.
            double partialBits = LogicAnalyzer.memoryOffset - (int)LogicAnalyzer.memoryOffset;
            int bitTransition = 1;
            int lastVisibleVerticalItem = 0;
            int pix = 0;
            // Sums item heights from the first visible item until they pass plotterHeight; the
            // item that crosses the bottom is kept as partly visible. With 40-pixel items and a
            // height of 487, the sum passes 487 at the 13th item, so lastVisibleVerticalItem
            // becomes 12.
            for (int listBoxItemNumber = (int)(LogicAnalyzer.scrollerOffset);
            listBoxItemNumber < LogicAnalyzer.numberOfItemsInTheListBox; listBoxItemNumber++)
            {
                pix += LogicAnalyzer.itemHeight[listBoxItemNumber];
                lastVisibleVerticalItem = listBoxItemNumber;
                if (pix > plotterHeight)
                    break;
            }

            // Turns the last index into an exclusive bound for the loops below, 13 in that
            // example.
            if (LogicAnalyzer.numberOfItemsInTheListBox > 0)
                lastVisibleVerticalItem += 1;

            // Fixed starting level; every later column copies it or toggles from it.
            clock[0] = true; // first cycle clock edge is high
            this.alphaClock = this.fullIntensity; // default alpha
            if (Oscilloscope.normalTrigger == true)
                this.alphaClock = this.dimIntensity;

            // Either the clock is highlighted and every visible item dimmed, or the first item
            // with dimColorChange dims all items and the clock. In the second case, items before
            // it are first set to full, then overwritten by the dimming loop. The flagged item
            // itself gets full alpha again when its row is drawn.
            if (LogicAnalyzer.clockColorChange == true)
            {
                this.alphaClock = this.fullIntensity;
                for (int i = (int)(LogicAnalyzer.scrollerOffset); i < lastVisibleVerticalItem; i++)
                {
                    this.alpha[i] = this.dimIntensity;
                }
            }
            else
            {
                for (int i = (int)(LogicAnalyzer.scrollerOffset); i < lastVisibleVerticalItem; i++)
                {
                    // check if all are displayed in the same format
                    if (LogicAnalyzer.dimColorChange[i] == true) // use dim color
                    {
                        for (int j = (int)(LogicAnalyzer.scrollerOffset); j < lastVisibleVerticalItem; j++)
                        {
                            this.alpha[j] = this.dimIntensity;
                        }// dim the data lines
                        this.alphaClock = this.dimIntensity;
                        break;
                    }
                    else // make it full intensity
                    {
                        this.alpha[i] = this.fullIntensity;
                    }
                }
            }

            // Generates the clock. partialBitspos counts half periods, two per sample, and each
            // time it reaches the next whole number the level toggles, the first toggle going low.
            // With memory * logicZoomFactor / plotterWidth = 0.25 and no fraction, column 2
            // reaches 1.0 and goes low and column 4 reaches 2.0 and goes high, a period of 4
            // columns. bitTransition rises by one per toggle, so the level changes at most once
            // per column.
            for (int j = 1; j < plotterWidth; j++) // draw clock
            {
                double partialBitspos = 2 * (j * LogicAnalyzer.memory * LogicAnalyzer.logicZoomFactor / plotterWidth + partialBits); // find out the memory offser
                clock[j] = clock[j - 1];
                if (partialBitspos >= bitTransition)
                {
                    clock[j] = isUp;
                    bitTransition += 1;
                    isUp = !isUp;
                }
            }

            isUp = clock[0];
            isDown = isUp;
            // polarityCounter sets the row where a dotted edge starts. It advances each time an
            // edge directly follows another edge.
            int polarityCounter = 1;
            for (int j = 0; j < plotterWidth; j++)
            {
                // upOrDown 0 puts the pixel on the high row (distanceBetweenTwoSlots); 1 puts it
                // on the low row, clockHeight rows further down.
                int upOrDown = 1;
                if (clock[j])
                {
                    upOrDown = 0;
                }

                // Byte index of column j on the chosen row: 4 bytes per pixel, plotterWidth pixels
                // per row. For column 10 on the high row with a width of 1200: 4 * (10 + 6 * 1200)
                // = 28,840.
                y = 4 * (j + (upOrDown * this.clockHeight + this.distanceBetweenTwoSlots) * (int)plotterWidth);
                pixels[y] = LogicAnalyzer.blueColorClock;
                pixels[y + 1] = LogicAnalyzer.greenColorClock;
                pixels[y + 2] = LogicAnalyzer.redColorClock;
                pixels[y + 3] = (byte)this.alphaClock;
                if (j != 0)
                {
                    if (clock[j])
                    {
                        // A high column that follows a high column gets a faint fill down to the
                        // low row at a quarter of the clock alpha, which shades the high part of
                        // each period.
                        if (isUp)
                        {
                            for (int k = 1; k < this.clockHeight; k++)
                            {
                                int s = y + 4 * k * (int)plotterWidth;
                                pixels[s] = LogicAnalyzer.blueColorClock;
                                pixels[s + 1] = LogicAnalyzer.greenColorClock;
                                pixels[s + 2] = LogicAnalyzer.redColorClock;
                                pixels[s + 3] = (byte)(this.alphaClock / 4);
                            }
                        }
                    }

                    // An edge, where the level differs from the previous column. It is drawn as a
                    // vertical line from the current pixel toward the other level: upward after a
                    // high column, downward after a low one.
                    if (clock[j] ^ isUp)
                    {
                        int skipValue = 1;
                        // isDown holds the level two columns back, so this is true when the
                        // previous column was itself an edge. Back-to-back edges are drawn dotted,
                        // every third row, with the start row rotating through 0, 1 and 2 so that
                        // neighbouring dotted lines are staggered.
                        if (isUp ^ isDown)
                        {
                            skipValue = 3;
                            polarityCounter++;
                            polarityCounter %= skipValue;
                        }

                        if (isUp)
                        {
                            this.polarity = -1;
                        }
                        else
                        {
                            this.polarity = 1;
                        }

                        // k starts at polarityCounter, so the first row drawn depends on how many
                        // dotted edges came before.
                        for (int k = polarityCounter; k < this.clockHeight; k += skipValue)
                        {
                            int s = y + 4 * this.polarity * k * (int)plotterWidth;
                            pixels[s] = LogicAnalyzer.blueColorClock;
                            pixels[s + 1] = LogicAnalyzer.greenColorClock;
                            pixels[s + 2] = LogicAnalyzer.redColorClock;
                            pixels[s + 3] = (byte)this.alphaClock;
                        }
                    }

                    // Shifts the level history by one column for the next edge test.
                    isDown = isUp;
                    isUp = clock[j];
                }
            }

            // The first list item's slot starts right under the clock trace.
            imageHeightCounter = this.clockHeight;

            // start drawing the suite of pulses in the list box
            for (int i = (int)(LogicAnalyzer.scrollerOffset); i < lastVisibleVerticalItem; i++)
            {
                // Stops before an item whose slot would start within two gaps of the bottom of the
                // image.
                if (imageHeightCounter > plotterHeight - 2 * this.distanceBetweenTwoSlots)
                    break;

                // Drawn height of the item, its slot height minus the gap; for example 40 - 6 = 34
                // rows.
                int reducedImageHeight = LogicAnalyzer.itemHeight[i] - this.distanceBetweenTwoSlots;
                // Byte offset from the high row down to the low row of this item.
                y = 4 * reducedImageHeight * (int)plotterWidth;
                int skipValue1 = 0;
                int polarityCounter1 = 1;

                // A flagged item was dimmed above along with the others; here it alone goes back
                // to full alpha, so it stands out.
                if (LogicAnalyzer.dimColorChange[i])
                    this.alpha[i] = this.fullIntensity;

                // plotterList values below maxNumberOfChannels are single channels; larger values
                // are groups, numbered in steps of maxNumberOfChannels + 1. With 16 channels, 16
                // is group 0 and 17 to 33 are group 1.
                if (LogicAnalyzer.plotterList[i] < LogicAnalyzer.maxNumberOfChannels) // bits
                {
                    // get ready to draw data lines
                    for (int x = 0; x < plotterWidth; x++)
                    {
                        // Low levels are drawn reducedImageHeight rows lower; high levels are
                        // drawn on the item's top row.
                        skipValue1 = y;
                        if (bitValue[LogicAnalyzer.plotterList[i], x] == true)
                        {
                            skipValue1 = 0;
                        }

                        // Byte index of column x for this item: the top row is imageHeightCounter
                        // + 2 * distanceBetweenTwoSlots, plus the low-level offset when the bit is
                        // 0. An index past the frame is clamped to maxPixNumber, which also ends
                        // row drawing after this item.
                        int j = 4 * imageHeightCounter * (int)plotterWidth + skipValue1 + 4 * (x + 2 * this.distanceBetweenTwoSlots * (int)plotterWidth);
                        if (j > this.maxPixNumber)
                        {
                            j = this.maxPixNumber;
                            this.maxPixelNumberReached = true;
                        }

                        pixels[j] = LogicAnalyzer.blueColor[i];
                        pixels[j + 1] = LogicAnalyzer.greenColor[i];
                        pixels[j + 2] = LogicAnalyzer.redColor[i];
                        pixels[j + 3] = (byte)this.alpha[i];

                        if (x != 0)
                        {
                            // Without history, a high column after a high column gets a
                            // quarter-alpha fill down to the low row, as in the clock.
                            if (this.keepData == false)
                            {
                                if (bitValue[LogicAnalyzer.plotterList[i], x])
                                {
                                    if (isUp)
                                    {
                                        for (int k = 1; k < reducedImageHeight; k++)
                                        {
                                            int s = j + 4 * k * (int)plotterWidth;
                                            pixels[s] = LogicAnalyzer.blueColor[i];
                                            pixels[s + 1] = LogicAnalyzer.greenColor[i];
                                            pixels[s + 2] = LogicAnalyzer.redColor[i];
                                            pixels[s + 3] = (byte)(this.alpha[i] / 4);
                                        }
                                    }
                                }
                            }

                            // Edges follow the same rules as the clock: a vertical line toward the
                            // other level, dotted every third row when two edges are adjacent.
                            if (bitValue[LogicAnalyzer.plotterList[i], x] ^ isUp)
                            {
                                int skipValue = 1;
                                if (isUp ^ isDown)
                                {
                                    skipValue = 3;
                                    polarityCounter1++;
                                    polarityCounter1 %= skipValue;
                                }

                                if (isUp)
                                {
                                    this.polarity = -1;
                                }
                                else
                                {
                                    this.polarity = 1;
                                }

                                for (int k = polarityCounter1; k < reducedImageHeight; k += skipValue)
                                {
                                    int s = j + 4 * this.polarity * k * (int)plotterWidth;
                                    pixels[s] = LogicAnalyzer.blueColor[i];
                                    pixels[s + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[s + 2] = LogicAnalyzer.redColor[i];
                                    pixels[s + 3] = (byte)this.alpha[i];
                                }
                            }

                            isDown = isUp;
                            isUp = bitValue[LogicAnalyzer.plotterList[i], x];
                        }
                    } // done drawing one line
                }
                else // protocols
                {
                    // get the group number
                    int groupIndex = LogicAnalyzer.plotterList[i] / (LogicAnalyzer.maxNumberOfChannels + 1);

                    // decode the group to be plotted
                    int[] data = this.decodeGroupsForPlotting(groupIndex);

                    // Analog will be displayed if the plot format is analog

                    if (LogicAnalyzer.isGroupDisplayedInAnalogFormat[groupIndex])
                    {
                        // Analog view: the value is scaled so the full range 2^n fills the item
                        // height. For an 8-bit group 34 rows high the scale is 34 / 256, so 255
                        // maps to 33 rows.
                        double scaleFactor = (double)(reducedImageHeight) / Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]);
                        int offset = 0;
                        // In two's complement, values above 2^(n-1) - 1 become negative: 200 in 8
                        // bits becomes 200 - 256 = -56. offset lifts the baseline by (int)(127 *
                        // scale) rows, 16 in the example, so that zero sits near mid-height.
                        if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex])
                        {
                            int maxNumForTwosComp = (int)(Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - 1) - 1);
                            offset = (int)(maxNumForTwosComp * scaleFactor);
                            for (int x = 0; x < plotterWidth; x++) // 2'scomplement conversion for negative numbers
                            {
                                if (data[x] > maxNumForTwosComp)
                                {
                                    int partParallel = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) - data[x];
                                    data[x] = -partParallel;
                                }
                            }
                        }

                        for (int x = 0; x < plotterWidth; x++)
                        {
                            data[x] = (int)(scaleFactor * data[x]);
                        }

                        for (int x = 0; x < plotterWidth; x++)
                        {
                            // Converts each scaled value into an absolute pixel row. Larger values
                            // land higher because the value is subtracted from the bottom of the
                            // item.
                            data[x] = imageHeightCounter + 2 * this.distanceBetweenTwoSlots - data[x] + reducedImageHeight - (int)(scaleFactor / 2) - offset;
                        }

                        int fillCount = 0;
                        int y1 = 0;
                        int lineDiff = 0;
                        int direction = 1;
                        int c = 0;
                        // Byte index of column 0 on the first value's row.
                        int n = (int)(data[0] * 4 * plotterWidth);
                        pixels[n] = LogicAnalyzer.blueColor[i];
                        pixels[n + 1] = LogicAnalyzer.greenColor[i];
                        pixels[n + 2] = LogicAnalyzer.redColor[i];
                        pixels[n + 3] = (byte)this.alpha[i];
                        int sameNumberCount = 1;
                        // Walks the columns, counting a run of equal rows in sameNumberCount. When
                        // the row changes, the finished run is drawn as a horizontal stroke, and
                        // then a vertical stroke joins the old row to the new one.
                        for (int x = 1; x < plotterWidth; x++)
                        {
                            int directionalCount = 1;
                            n = (int)(4 * x + 4 * data[x] * plotterWidth);

                            lineDiff = data[x] - data[x - 1];

                            // Forces the last run to be flushed at the final column when the line
                            // is flat, since runs are only drawn when the row changes.
                            if (x == plotterWidth - 1 && lineDiff == 0)
                            {
                                lineDiff = 1;
                            }

                            if (lineDiff < 0)
                            {
                                directionalCount = -1;
                            }

                            if (lineDiff == 0)
                            {
                                sameNumberCount++;
                            }
                            else
                            {
                                // Start of the finished run, sameNumberCount columns back on the
                                // old row, clamped like the other indices.
                                c = 4 * (x - sameNumberCount) + (int)(4 * data[x - sameNumberCount] * plotterWidth);
                                if (c > this.maxPixNumber)
                                {
                                    c = this.maxPixNumber;
                                    this.maxPixelNumberReached = true;
                                }
                                y1 = c;
                                // Alpha step across the run. When the line keeps stepping the same
                                // way as before, the row beside the run on the side of the coming
                                // step fades in by k * fillCount while the opposite row fades out.
                                // After a change of direction, the neighbouring row is drawn at
                                // full alpha instead. Alpha is only raised, never lowered, so
                                // overlapping strokes keep the stronger value.
                                fillCount = (byte)this.alpha[i] / sameNumberCount;
                                for (int k = 0; k < sameNumberCount; k++)
                                {
                                    pixels[c] = LogicAnalyzer.blueColor[i];
                                    pixels[c + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[c + 2] = LogicAnalyzer.redColor[i];
                                    pixels[c + 3] = (byte)this.alpha[i];
                                    c = y1 + 4 * k;
                                    int s = c + 4 * (int)plotterWidth * directionalCount;
                                    if (direction == directionalCount)
                                    {
                                        pixels[s] = LogicAnalyzer.blueColor[i];
                                        pixels[s + 1] = LogicAnalyzer.greenColor[i];
                                        pixels[s + 2] = LogicAnalyzer.redColor[i];

                                        byte fillInTheGapWith = (byte)(k * fillCount);
                                        if (pixels[s + 3] < fillInTheGapWith)
                                            pixels[s + 3] = fillInTheGapWith;

                                        s = c - 4 * (int)plotterWidth * directionalCount;
                                        if (s < 0)
                                        {
                                            s = 0;
                                        }

                                        pixels[s] = LogicAnalyzer.blueColor[i];
                                        pixels[s + 1] = LogicAnalyzer.greenColor[i];
                                        pixels[s + 2] = LogicAnalyzer.redColor[i];
                                        fillInTheGapWith = (byte)(this.alpha[i] - fillInTheGapWith);
                                        if (pixels[s + 3] < fillInTheGapWith)
                                            pixels[s + 3] = fillInTheGapWith;
                                    }
                                    else
                                    {
                                        pixels[s] = LogicAnalyzer.blueColor[i];
                                        pixels[s + 1] = LogicAnalyzer.greenColor[i];
                                        pixels[s + 2] = LogicAnalyzer.redColor[i];
                                        pixels[s + 3] = (byte)this.alpha[i];
                                    }
                                    c = y1 + 4 * k;
                                }

                                direction = directionalCount;
                                sameNumberCount = 1;
                                // Vertical stroke from column x - 1 on the old row to column x on
                                // the new row, one row per step. kk3 / lineDiff stays 0 until the
                                // last step, so the stroke runs down column x - 1 and ends on
                                // pixel n.
                                c = 4 * (x - 1) + (int)(4 * data[x - 1] * plotterWidth);
                                y1 = c;
                                // Alpha step for the side pixels, alpha / |lineDiff|. Stepping 5
                                // rows at alpha 255 gives 51, so the right neighbour gets 0, 51,
                                // 102, 153, 204 while the left gets 255, 204, 153, 102, 51, which
                                // shades the stroke as a slope.
                                fillCount = (byte)this.alpha[i] / (directionalCount * lineDiff);
                                int kk = 0;
                                int kk3 = 0;
                                int pixelIndex;
                                while (c * directionalCount < n * directionalCount) // makes sure that the highest pixel is lit
                                {
                                    pixelIndex = c;
                                    pixels[pixelIndex] = LogicAnalyzer.blueColor[i];
                                    pixels[pixelIndex + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[pixelIndex + 2] = LogicAnalyzer.redColor[i];
                                    pixels[pixelIndex + 3] = (byte)this.alpha[i];
                                    byte fillInTheGapWith = (byte)(kk * fillCount);
                                    pixelIndex = c + 4;
                                    pixels[pixelIndex] = LogicAnalyzer.blueColor[i];
                                    pixels[pixelIndex + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[pixelIndex + 2] = LogicAnalyzer.redColor[i];
                                    if (pixels[pixelIndex + 3] < fillInTheGapWith)
                                        pixels[pixelIndex + 3] = fillInTheGapWith;
                                    if (x > 1)
                                    {
                                        pixelIndex = c - 4;
                                        pixels[pixelIndex] = LogicAnalyzer.blueColor[i];
                                        pixels[pixelIndex + 1] = LogicAnalyzer.greenColor[i];
                                        pixels[pixelIndex + 2] = LogicAnalyzer.redColor[i];
                                    }

                                    fillInTheGapWith = (byte)((byte)this.alpha[i] - fillInTheGapWith);
                                    if (pixels[pixelIndex + 3] < fillInTheGapWith)
                                        pixels[pixelIndex + 3] = fillInTheGapWith;
                                    c = y1 + 4 * (kk3 / lineDiff) + 4 * kk3 * (int)plotterWidth;
                                    kk++;
                                    kk3 += directionalCount;
                                }
                            }
                        }
                    }
                    else // Hex or decimal format
                    {
                        double maximumNumberOfCharactersInDataFeilds = (double)(LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) / 4; // assuming four bits per hex character
                        double maximumNumberOfCharactersInDataFeilds1 = (double)(LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) / 3; // assuming three bits per oct character
                        // Protocol groups size the field from the decoded word instead of the
                        // channel count. SPI uses numberOfBitsToDecode bits, QSPI four bits per
                        // clock (one hex digit per clock), and the other protocols one byte (2 hex
                        // and 3 octal digits).
                        if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
                        {
                            if (LogicAnalyzer.protocolCode[groupIndex] == 0) // SPI
                            {
                                maximumNumberOfCharactersInDataFeilds = (double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 4;
                                maximumNumberOfCharactersInDataFeilds1 = (double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 3;
                            }
                            else if (LogicAnalyzer.protocolCode[groupIndex] == 1) // QSPI
                            {
                                maximumNumberOfCharactersInDataFeilds = (double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]);
                                maximumNumberOfCharactersInDataFeilds1 = 4.0 * LogicAnalyzer.numberOfBitsToDecode[groupIndex] / 3;
                            }
                            else // I2C and 1 Wire
                            {
                                maximumNumberOfCharactersInDataFeilds = 2;
                                maximumNumberOfCharactersInDataFeilds1 = 3;
                            }
                        }

                        // Rounds the character counts up: a 10-bit group needs 2.5 hex digits, so
                        // 3, and 3.33 octal digits, so 4.
                        int numberOfCharacters = (int)(maximumNumberOfCharactersInDataFeilds);
                        int numberOfCharactersOct = (int)(maximumNumberOfCharactersInDataFeilds1);
                        if (maximumNumberOfCharactersInDataFeilds > numberOfCharacters)
                            numberOfCharacters += 1;
                        if (maximumNumberOfCharactersInDataFeilds1 > numberOfCharactersOct)
                            numberOfCharactersOct += 1;
                        // find out the number of digits in the decimal to hex numbers
                        int n = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]);

                        // The text of 2^n, measured in Arial 12, gives the minimum label width:
                        // for 8 bits, the width of 256, with three spaces added in octal mode.
                        string dummyString = Convert.ToString(n);
                        if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex])
                            dummyString = "   " + dummyString;
                        FormattedText GetFormattedText = new FormattedText(
                               dummyString,
                               CultureInfo.GetCultureInfo("en-us"),
                               FlowDirection.LeftToRight,
                               new Typeface("Arial"),
                               12,
                               Brushes.Black);
                        // Minimum width in pixels that any label of this group is treated as
                        // having.
                        int numberOfCharactersInDataFeilds = (int)(GetFormattedText.Width);

                        // labelCoding is placed at mid-height of this item and takes its color;
                        // when several groups are drawn, it ends up with the last one.
                        this.labelCoding.Content = "";
                        SolidColorBrush color = new SolidColorBrush(Color.FromArgb((byte)(this.alpha[i]), LogicAnalyzer.redColor[i],
                         LogicAnalyzer.greenColor[i], LogicAnalyzer.blueColor[i]));
                        this.labelCoding.Foreground = color;
                        this.labelCoding.Margin = new Thickness(0, imageHeightCounter + this.distanceBetweenTwoSlots + reducedImageHeight / 2, 0, 0);
                        string hCharacter = dummyString;
                        string addString = "";
                        bool isReadOrWrite = false;
                        bool write = false;
                        int widthOfTheDataBlock2 = 0;
                        int transitionPixel = 0;
                        int bitTransitionCounter = 0;
                        int widthOfTheDataBlock1 = 0;
                        int lastLabelPosition = 0;
                        int lineStartPosition = 0;
                        int lastTransition = 0;
                        // Scans the decoded columns; each change of value closes the block that
                        // started at lastTransition. The scan starts at transitionNumberOfPixels
                        // as the previous label left it, which may be from the previous frame.
                        for (int x = this.transitionNumberOfPixels; x < plotterWidth; x++)
                        {
                            // add a label
                            int tempx = x - 1;
                            // tempx is the column before x, floored at 1, so data[tempx] is the
                            // value of the block being closed.
                            if (tempx < 1)
                                tempx = 1;
                            if (data[x] != data[tempx])
                            {
                                Label label = new Label();
                                label.Background = Brushes.Transparent;
                                label.BorderBrush = Brushes.Transparent;
                                label.Foreground = color;
                                // The label spans the closed block minus half an edge width, and
                                // never less than 0.
                                int widthOfTheDataBlock = x - lastTransition - this.transitionNumberOfPixels / 2;
                                if (widthOfTheDataBlock < 0)
                                    widthOfTheDataBlock = 0;
                                label.Width = widthOfTheDataBlock;
                                if (label.Width < 0)
                                    label.Width = 0;
                                label.Height = reducedImageHeight;
                                label.HorizontalAlignment = HorizontalAlignment.Left;
                                label.VerticalAlignment = VerticalAlignment.Top;
                                label.Margin = new Thickness(lastTransition, imageHeightCounter + 2 * this.distanceBetweenTwoSlots + 2, 0, 0);
                                label.FontSize = 12;
                                label.FontFamily = new FontFamily("Arial");
                                label.FontWeight = FontWeights.Normal;
                                label.HorizontalContentAlignment = HorizontalAlignment.Center;
                                label.VerticalContentAlignment = VerticalAlignment.Center;
                                bool isStateEntry = false;
                                isReadOrWrite = false;

                                // Codes above 999999 map to fixed texts: 1000000 is empty, and
                                // 1000001 to 1000008 are S, A, N, SR, P, PE, GE and SBE. They set
                                // isStateEntry so the label is shown even when narrow. A code
                                // outside that table keeps the text of the previous block.
                                if (data[tempx] > 999999)
                                {
                                    if (data[tempx] == 1000000)
                                    {
                                        hCharacter = "";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000001)
                                    {
                                        hCharacter = "S";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000002)
                                    {
                                        hCharacter = "A";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000003)
                                    {
                                        hCharacter = "N";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000004)
                                    {
                                        hCharacter = "SR";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000005)
                                    {
                                        hCharacter = "P";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000006)
                                    {
                                        hCharacter = "PE";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000007)
                                    {
                                        hCharacter = "GE";
                                        isStateEntry = true;
                                    }
                                    if (data[tempx] == 1000008)
                                    {
                                        hCharacter = "SBE";
                                        isStateEntry = true;
                                    }
                                }
                                else
                                {
                                    // Values from 500000 up to 699998 carry a direction.
                                    // Subtracting 500000 leaves a byte whose low bit gives W: when
                                    // 0 or R: when 1, and the byte is halved for display: an I2C
                                    // byte 0xA1 arrives as 500161 and shows as R: and 80. This
                                    // rewrites data in place.
                                    if (data[tempx] > 499999 && data[tempx] < 699999)
                                    {
                                        isReadOrWrite = true;
                                        data[tempx] = data[tempx] - 500000;
                                        if (data[tempx] % 2 == 0)
                                        {
                                            addString = "W:";
                                        }
                                        else
                                        {
                                            addString = "R:";
                                        }

                                        data[tempx] = data[tempx] / 2;
                                    }

                                    // decimal format
                                    if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true)
                                    {
                                        // The format flags are checked in the order decimal,
                                        // binary, hex, octal, ASCII, HTML. Each flag that is set
                                        // overwrites hCharacter, so the last set flag wins; with
                                        // none set, the previous text stays.
                                        hCharacter = Convert.ToString(data[tempx]);
                                        if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true)
                                        {
                                            // Two's complement in decimal: with 8 bits, 200
                                            // exceeds 127 and shows as -56, while 100 shows as
                                            // +100.
                                            int maxNumForTwosComp = (int)(Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - 1) - 1);
                                            if (data[tempx] > maxNumForTwosComp)
                                            {
                                                int partParallel = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) - data[tempx];
                                                hCharacter = "-" + Convert.ToString(partParallel);
                                            }
                                            else
                                            {
                                                hCharacter = "+" + Convert.ToString(data[tempx]);
                                            }
                                        }
                                    }

                                    // binary or bit format
                                    if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex] == true)
                                    {
                                        // Binary is zero-padded to the word width. That is one
                                        // character per decoded bit for SPI, four for QSPI, two
                                        // for other protocols, and the channel count for plain
                                        // groups, so 5 in a 4-bit group shows as 0101b.
                                        string b = Convert.ToString(data[tempx], 2);
                                        if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
                                        {
                                            int bitsperData = 2;
                                            if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                                                bitsperData = 1;
                                            if (LogicAnalyzer.protocolCode[groupIndex] == 1)
                                                bitsperData = 4;
                                            while (b.Length < bitsperData * LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                                            {
                                                b = "0" + b;
                                            }
                                        }
                                        else
                                        {
                                            while (b.Length < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex])
                                            {
                                                b = "0" + b;
                                            }
                                        }

                                        hCharacter = b + "b";
                                    }

                                    // Hexadecimal format
                                    if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex] == true)
                                    {
                                        int num = data[tempx];
                                        // X followed by a count pads with zeros to that many
                                        // upper-case digits, so 10 with three digits gives 00Ah.
                                        string hString2 = num.ToString("X" + Convert.ToString(numberOfCharacters));
                                        hCharacter = hString2 + "h";
                                    }

                                    // Octal format
                                    if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex] == true)
                                    {
                                        // Octal text is left-padded to numberOfCharactersOct
                                        // digits, so 8 in a 3-digit field gives 010'o.
                                        string b = Convert.ToString(data[tempx], 8);
                                        while (b.Length < numberOfCharactersOct)
                                        {
                                            b = "0" + b;
                                        }

                                        hCharacter = b + "'o";
                                    }

                                    // ASCII format
                                    if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex] == true)
                                    {
                                        // The value is cast to a UTF-16 char, so 65 shows as A.
                                        int chInt = data[tempx];
                                        char ch = (char)chInt;
                                        hCharacter = Convert.ToString(ch);
                                    }

                                    // HTML format
                                    if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex] == true)
                                    {
                                        // Shows the value as an HTML numeric character reference,
                                        // for example 65 becomes "&#65;".
                                        hCharacter = "&#" + Convert.ToString(data[tempx]) + ";";
                                    }
                                }

                                // add a string to the grouped data
                                if (isReadOrWrite)
                                {
                                    // Only a block that carried a direction gets the R: or W:
                                    // prefix; addString itself keeps its last value.
                                    hCharacter = addString + hCharacter;
                                }

                                label.Content = hCharacter;
                                // Stores the text for each column of the block, skipping its first
                                // three columns.
                                for (int k = lastTransition + 3; k < x; k++)
                                {
                                    plotlabels[groupIndex, k] = hCharacter;
                                }
                                // calculating the rough label length
                                GetFormattedText = new FormattedText(
                                       hCharacter,
                                       CultureInfo.GetCultureInfo("en-us"),
                                       FlowDirection.LeftToRight,
                                       new Typeface("Arial"),
                                       12,
                                       Brushes.Black);
                                // Measured text width, raised to the group minimum and padded by
                                // 20; stateAsInteger keeps the widest.
                                widthOfTheDataBlock2 = (int)(GetFormattedText.Width);
                                if (widthOfTheDataBlock2 < numberOfCharactersInDataFeilds)
                                    widthOfTheDataBlock2 = numberOfCharactersInDataFeilds;
                                widthOfTheDataBlock2 += 20; // padding all around
                                if (widthOfTheDataBlock2 > stateAsInteger)
                                    stateAsInteger = widthOfTheDataBlock2;

                                bitTransitionCounter = x - lastLabelPosition;
                                // The label is added only when the columns since the previous
                                // label exceed its padded width by more than 10, or when it is a
                                // state code. A 30-pixel text padded to 50 needs more than 60
                                // columns.
                                if (bitTransitionCounter - 10 > widthOfTheDataBlock2 || isStateEntry)
                                    this.screenGrid.Children.Add(label);

                                // The edge width shrinks for close labels: 35 columns give 3, 60
                                // or more give the cap of 6, and fewer than 10 give 0.
                                this.transitionNumberOfPixels = bitTransitionCounter / 10;
                                if (this.transitionNumberOfPixels > 6)
                                    this.transitionNumberOfPixels = 6;


                                // The next block starts half an edge before the change.
                                lastTransition = x - this.transitionNumberOfPixels / 2;
                                if (lastTransition < 0)
                                    lastTransition = 0;
                                widthOfTheDataBlock1 = 0;
                                int m = lastTransition;
                                int m1 = lineStartPosition;
                                int transitionOffset = distanceBetweenTwoSlots;

                                // draw transition
                                if (data[tempx] == 1000000) // erasing the last value
                                {
                                    // An empty block is drawn as one line at mid-height, with no
                                    // lower line and no slanted edges; its span is widened by half
                                    // an edge at each end.
                                    transitionOffset = distanceBetweenTwoSlots + reducedImageHeight / 2;
                                    m1 = lineStartPosition - this.transitionNumberOfPixels / 2;
                                    m = lastTransition + this.transitionNumberOfPixels / 2;
                                    // no need to draw transitions when erasing the labels
                                }
                                else // draw the transitions
                                {
                                    // Two slanted strokes over the lower and upper halves of the
                                    // item, anchored at transitionPixel. That still holds the
                                    // top-line pixel just before the previous transition. The
                                    // first stroke moves right by z * transitionNumberOfPixels /
                                    // reducedImageHeight pixels as it goes down; the second moves
                                    // the other way.
                                    for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                                    {
                                        widthOfTheDataBlock = 4 * z * this.transitionNumberOfPixels / reducedImageHeight; // tilt is on the negative slope with downward pointing triangle at the beginning and up pointing triangle at the end
                                        int v2 = transitionPixel + (4 * z * (int)plotterWidth) + widthOfTheDataBlock;
                                        // Rounds up to the next multiple of 4 so the index lands
                                        // on a blue byte. An index that is already aligned moves a
                                        // whole pixel: 100 becomes 104, and 102 also becomes 104.
                                        v2 = 4 - (v2 % 4) + v2; // making sure that the pixel numbers are multiple of four
                                        if (v2 > this.maxPixNumber / 16 && v2 < (this.maxPixNumber - this.maxPixNumber / 512))
                                        {
                                            pixels[v2] = LogicAnalyzer.blueColor[i];
                                            pixels[v2 + 1] = LogicAnalyzer.greenColor[i];
                                            pixels[v2 + 2] = LogicAnalyzer.redColor[i];
                                            pixels[v2 + 3] = (byte)this.alpha[i];
                                        }
                                    }

                                    // Moves the anchor up by half the item height, so this stroke
                                    // covers the upper half while the first covered the lower
                                    // half.
                                    widthOfTheDataBlock1 = transitionPixel - 4 * (int)(reducedImageHeight / 2) * (int)plotterWidth + 6 * this.transitionNumberOfPixels; // 6 gives clearer separation
                                    for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                                    {
                                        int x1 = -(4 * z * this.transitionNumberOfPixels) / reducedImageHeight; // tilt is on negative the slope its left facing triangle
                                        int y1 = widthOfTheDataBlock1 + (4 * z * (int)plotterWidth) + x1; // making sure that the pixel numbers are multiple of four
                                        y1 = 4 - (y1 % 4) + y1;
                                        if (y1 > this.maxPixNumber / 16 && y1 < (this.maxPixNumber - this.maxPixNumber / 512))
                                        {
                                            pixels[y1] = LogicAnalyzer.blueColor[i];
                                            pixels[y1 + 1] = LogicAnalyzer.greenColor[i];
                                            pixels[y1 + 2] = LogicAnalyzer.redColor[i];
                                            pixels[y1 + 3] = (byte)this.alpha[i];
                                        }
                                    }
                                }

                                // Draws the block outline: the top line from lineStartPosition to
                                // the new transition and, unless the block is empty, the bottom
                                // line reducedImageHeight rows below. transitionOffset puts the
                                // top line at the normal gap, or at mid-height for empty blocks.
                                for (int l = m1; l < m; l++)
                                {
                                    transitionPixel = 4 * (l + imageHeightCounter * (int)plotterWidth + (transitionOffset + this.distanceBetweenTwoSlots) * (int)plotterWidth);
                                    if (transitionPixel > this.maxPixNumber)
                                    {
                                        transitionPixel = this.maxPixNumber;
                                        this.maxPixelNumberReached = true;
                                    }

                                    pixels[transitionPixel] = LogicAnalyzer.blueColor[i];
                                    pixels[transitionPixel + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[transitionPixel + 2] = LogicAnalyzer.redColor[i];
                                    pixels[transitionPixel + 3] = (byte)this.alpha[i];

                                    // draw the lower line
                                    if (data[tempx] != 1000000)
                                    {
                                        transitionPixel += 4 * reducedImageHeight * (int)plotterWidth;
                                        pixels[transitionPixel] = LogicAnalyzer.blueColor[i];
                                        pixels[transitionPixel + 1] = LogicAnalyzer.greenColor[i];
                                        pixels[transitionPixel + 2] = LogicAnalyzer.redColor[i];
                                        pixels[transitionPixel + 3] = (byte)this.alpha[i];
                                    }
                                }
                                // erasing the transition
                                transitionPixel = 4 * (lastTransition - 1 + imageHeightCounter * (int)plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)plotterWidth);
                                // Draws a second pair of slanted strokes anchored at the new
                                // transition's top-line pixel. This is skipped when the value two
                                // columns before the change is empty.
                                if (data[tempx - 1] != 1000000)
                                {
                                    for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                                    {
                                        int x1 = -4 * this.transitionNumberOfPixels + (4 * z * this.transitionNumberOfPixels) / reducedImageHeight; // tilt is on the negative slope with downward pointing triangle at the beginning and up pointing triangle at the end
                                        int v2 = transitionPixel + (4 * z * (int)plotterWidth) - x1;
                                        v2 = 4 - (v2 % 4) + v2; // making sure that the pixel numbers are multiple of four
                                        if (v2 > this.maxPixNumber / 16 && v2 < (this.maxPixNumber - this.maxPixNumber / 512))
                                        {
                                            pixels[v2] = LogicAnalyzer.blueColor[i];
                                            pixels[v2 + 1] = LogicAnalyzer.greenColor[i];
                                            pixels[v2 + 2] = LogicAnalyzer.redColor[i];
                                            pixels[v2 + 3] = (byte)this.alpha[i];
                                        }
                                    }

                                    widthOfTheDataBlock1 = transitionPixel - 4 * (int)(reducedImageHeight / 2) * (int)plotterWidth + 2 * this.transitionNumberOfPixels;
                                    for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                                    {
                                        int x1 = -4 * this.transitionNumberOfPixels + (4 * z * this.transitionNumberOfPixels) / reducedImageHeight; // tilt is on negative the slope its left facing triangle
                                        int y1 = widthOfTheDataBlock1 + (4 * z * (int)plotterWidth) + x1;
                                        y1 = 4 - (y1 % 4) + y1; // making sure that the pixel numbers are multiple of four
                                        if (y1 > this.maxPixNumber / 16 && y1 < (this.maxPixNumber - this.maxPixNumber / 512))
                                        {
                                            pixels[y1] = LogicAnalyzer.blueColor[i];
                                            pixels[y1 + 1] = LogicAnalyzer.greenColor[i];
                                            pixels[y1 + 2] = LogicAnalyzer.redColor[i];
                                            pixels[y1 + 3] = (byte)this.alpha[i];
                                        }
                                    }
                                }
                                // transitionPixel now holds the top-line pixel just before this
                                // transition; the next change and the final block anchor their
                                // first strokes on it.
                                transitionPixel = 4 * (lastTransition - 1 + imageHeightCounter * (int)plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)plotterWidth);

                                // Jumps past the edge so its columns are not compared;
                                // lastLabelPosition measures the spacing that sizes the next edge.
                                lastLabelPosition = x;
                                x += this.transitionNumberOfPixels;
                            }

                            // Once past the first two edge widths, the next top line starts one
                            // edge width after the transition.
                            if (x > 2 * this.transitionNumberOfPixels)
                                lineStartPosition = lastTransition + this.transitionNumberOfPixels;
                        } // done analyzing the transition

                        // add a label
                        Label lastLabel = new Label();
                        // The block after the last change has no closing change, so it is labelled
                        // here from the value in the final column and runs to the right edge.
                        lastLabel.Background = Brushes.Transparent;
                        lastLabel.BorderBrush = Brushes.Transparent;
                        lastLabel.Foreground = color;
                        // Width from the last transition to the right edge minus half an edge,
                        // floored at 0.
                        int lastLabelWidth = (int)(plotterWidth) - lastTransition - this.transitionNumberOfPixels / 2;
                        if (lastLabelWidth < 0)
                            lastLabelWidth = 0;
                        lastLabel.Width = lastLabelWidth;
                        if (lastLabel.Width < 0)
                            lastLabel.Width = 0;
                        lastLabel.Height = reducedImageHeight;
                        lastLabel.HorizontalAlignment = HorizontalAlignment.Left;
                        lastLabel.VerticalAlignment = VerticalAlignment.Top;
                        lastLabel.Margin = new Thickness(lastTransition, imageHeightCounter + 2 * this.distanceBetweenTwoSlots + 2, 0, 0);
                        lastLabel.FontSize = 12;
                        lastLabel.FontFamily = new FontFamily("Arial");
                        lastLabel.FontWeight = FontWeights.Normal;
                        lastLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                        lastLabel.VerticalContentAlignment = VerticalAlignment.Center;
                        write = false;
                        bool isReadOrWrite2 = false;
                        int endPoint = (int)plotterWidth - 1;
                        // Same code table as above for 1000000 to 1000007; write plays the role of
                        // isStateEntry.
                        if (data[endPoint] > 999999)
                        {
                            if (data[endPoint] == 1000000)
                            {
                                hCharacter = "";
                                write = true;
                            }
                            if (data[endPoint] == 1000001)
                            {
                                hCharacter = "S";
                                write = true;
                            }

                            if (data[endPoint] == 1000002)
                            {
                                hCharacter = "A";
                                write = true;
                            }
                            if (data[endPoint] == 1000003)
                            {
                                hCharacter = "N";
                                write = true;
                            }
                            if (data[endPoint] == 1000004)
                            {
                                hCharacter = "SR";
                                write = true;
                            }
                            if (data[endPoint] == 1000005)
                            {
                                hCharacter = "P";
                                write = true;
                            }
                            if (data[endPoint] == 1000006)
                            {
                                hCharacter = "PE";
                                write = true;
                            }
                            if (data[endPoint] == 1000007)
                            {
                                hCharacter = "GE";
                                write = true;
                            }
                        }
                        else
                        {
                            // The direction prefix and format conversions follow the per-block
                            // rules, applied to data[endPoint].
                            if (data[endPoint] > 499999 && data[endPoint] < 699999)
                            {
                                isReadOrWrite2 = true;
                                data[endPoint] = data[endPoint] - 500000;
                                if (data[endPoint] % 2 == 0)
                                {
                                    addString = "W:";
                                }
                                else
                                {
                                    addString = "R:";
                                }

                                data[endPoint] = data[endPoint] / 2;
                            }

                            // decimal format
                            if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex] == true)
                            {
                                hCharacter = Convert.ToString(data[endPoint]);
                                if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex] == true)
                                {
                                    int maxNumForTwosComp = (int)(Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - 1) - 1);
                                    if (data[endPoint] > maxNumForTwosComp)
                                    {
                                        int partParallel = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) - data[endPoint];
                                        hCharacter = "-" + Convert.ToString(partParallel);
                                    }
                                    else
                                    {
                                        hCharacter = "+" + Convert.ToString(data[endPoint]);
                                    }
                                }
                            }

                            // binary or bit format
                            if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex])
                            {
                                // Binary padding here: four characters per decoded bit for QSPI,
                                // one for other protocols, and the channel count for plain groups.
                                string b = Convert.ToString(data[endPoint], 2);
                                int bitsPerData = 1;
                                if (LogicAnalyzer.protocolCode[groupIndex] == 1)
                                    bitsPerData = 4;
                                if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
                                {
                                    while (b.Length < (bitsPerData * LogicAnalyzer.numberOfBitsToDecode[groupIndex]))
                                    {
                                        b = "0" + b;
                                    }
                                }
                                else
                                {
                                    while (b.Length < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex])
                                    {
                                        b = "0" + b;
                                    }
                                }

                                hCharacter = b + "b";
                            }

                            // Hexadecimal format
                            if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex])
                            {
                                int num = data[endPoint];
                                string hString2 = num.ToString("X" + Convert.ToString(numberOfCharacters));
                                hCharacter = hString2 + "h";
                            }

                            // Octal format
                            if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex])
                            {
                                string b = Convert.ToString(data[endPoint], 8);
                                while (b.Length < numberOfCharactersOct)
                                {
                                    b = "0" + b;
                                }

                                hCharacter = b + "'o";
                            }

                            // ASCII format
                            if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex])
                            {
                                int chInt = data[endPoint];
                                char ch = (char)chInt;
                                hCharacter = Convert.ToString(ch);
                            }

                            // HTML format
                            if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex])
                            {
                                hCharacter = "&#" + Convert.ToString(data[endPoint]) + ";";
                            }
                        }

                        // Final outline: a normal value gets the top and bottom lines plus one
                        // pair of slanted strokes at the last transition. An empty value gets a
                        // single mid-height line that starts half an edge earlier.
                        int lineOffset = this.distanceBetweenTwoSlots;
                        int labelPosition = lastTransition + this.transitionNumberOfPixels;
                        if (data[endPoint] == 1000000)
                        {
                            lineOffset = this.distanceBetweenTwoSlots + reducedImageHeight / 2;
                            labelPosition -= this.transitionNumberOfPixels / 2;
                        }
                        else
                        {
                            for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                            {
                                int x1 = 4 * z * this.transitionNumberOfPixels / reducedImageHeight; // tilt is on the negative slope with downward pointing triangle at the beginning and  up pointing triangle at the end
                                int v2 = transitionPixel + 4 * (z * (int)plotterWidth) + x1;
                                v2 = 4 - (v2 % 4) + v2; // making sure that the pixel numbers are multiple of four
                                if (v2 > this.maxPixNumber / 16 && v2 < (this.maxPixNumber - this.maxPixNumber / 512))
                                {
                                    pixels[v2] = LogicAnalyzer.blueColor[i];
                                    pixels[v2 + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[v2 + 2] = LogicAnalyzer.redColor[i];
                                    pixels[v2 + 3] = (byte)this.alpha[i];
                                }
                            }

                            widthOfTheDataBlock1 = transitionPixel - 4 * (int)(reducedImageHeight / 2) * (int)plotterWidth + 6 * this.transitionNumberOfPixels; // 6 gives clearer separation
                            for (int z = (int)(reducedImageHeight / 2); z < reducedImageHeight; z++)
                            {
                                int x1 = -(4 * z * this.transitionNumberOfPixels) / reducedImageHeight; // tilt is on negative the slope its left facing triangle
                                int y1 = widthOfTheDataBlock1 + (4 * z * (int)plotterWidth) + x1;
                                y1 = 4 - (y1 % 4) + y1; // making sure that the pixel numbers are multiple of four
                                if (y1 > this.maxPixNumber / 16 && y1 < (this.maxPixNumber - this.maxPixNumber / 512))
                                {
                                    pixels[y1] = LogicAnalyzer.blueColor[i];
                                    pixels[y1 + 1] = LogicAnalyzer.greenColor[i];
                                    pixels[y1 + 2] = LogicAnalyzer.redColor[i];
                                    pixels[y1 + 3] = (byte)this.alpha[i];
                                }
                            }
                        }

                        // The lines run from the label position to the right edge of the plot.
                        for (int k = labelPosition; k < plotterWidth; k++)
                        {
                            y = 4 * (k + imageHeightCounter * (int)plotterWidth + (lineOffset + this.distanceBetweenTwoSlots) * (int)plotterWidth);
                            pixels[y] = LogicAnalyzer.blueColor[i];
                            pixels[y + 1] = LogicAnalyzer.greenColor[i];
                            pixels[y + 2] = LogicAnalyzer.redColor[i];
                            pixels[y + 3] = (byte)this.alpha[i];
                        } // draw the top line
                        if (data[endPoint] != 1000000)
                        {
                            for (int k = labelPosition; k < plotterWidth; k++)
                            {
                                y = 4 * (k + (reducedImageHeight + imageHeightCounter) * (int)plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)plotterWidth);
                                pixels[y] = LogicAnalyzer.blueColor[i];
                                pixels[y + 1] = LogicAnalyzer.greenColor[i];
                                pixels[y + 2] = LogicAnalyzer.redColor[i];
                                pixels[y + 3] = (byte)this.alpha[i];
                            } // draw the bottom line
                        }

                        if (isReadOrWrite2)
                        {
                            hCharacter = addString + hCharacter;
                        }

                        lastLabel.Content = hCharacter;
                        // Fills the label text for the remaining columns, again skipping the first
                        // three after the transition.
                        for (int k = lastTransition + 3; k < plotterWidth; k++)
                        {
                            plotlabels[groupIndex, k] = hCharacter;
                        }
                        // calculating the rough label length
                        GetFormattedText = new FormattedText(
                               hCharacter,
                               CultureInfo.GetCultureInfo("en-us"),
                               FlowDirection.LeftToRight,
                               new Typeface("Arial"),
                               12,
                               Brushes.Black);
                        widthOfTheDataBlock2 = (int)(GetFormattedText.Width);
                        // The last label is added when the space to the right edge exceeds the
                        // unpadded text width by more than 10, or for a state code. The padded
                        // width still updates the widest-label measure.
                        if (plotterWidth - lastTransition - 10 > widthOfTheDataBlock2 || write)
                            this.screenGrid.Children.Add(lastLabel);
                        if (widthOfTheDataBlock2 < numberOfCharactersInDataFeilds)
                            widthOfTheDataBlock2 = numberOfCharactersInDataFeilds;
                        widthOfTheDataBlock2 += 20; // padding all around
                        if (widthOfTheDataBlock2 > stateAsInteger)
                            stateAsInteger = widthOfTheDataBlock2;
                    } // end of decoding the data if not analog
                } // end of the protocol decoding
                // Stops drawing further items once any index of this item had to be clamped to the
                // frame.
                if (this.maxPixelNumberReached == true)
                {
                    break;
                }

                // Advances by the full slot height, the drawn height plus the gap.
                imageHeightCounter += reducedImageHeight + this.distanceBetweenTwoSlots; // addition done to accommodate bus lines in the image
            }

            // Clears the two leftmost columns on every row to fully transparent.
            for (int x = 0; x < 2; x++) // this is the margin area
            {
                for (int z = 0; z < plotterHeight; z++)
                {
                    int y1 = 4 * (x + z * (int)plotterWidth);
                    pixels[y1] = 0;
                    pixels[y1 + 1] = 0;
                    pixels[y1 + 2] = 0;
                    pixels[y1 + 3] = 0;
                }
            }

            // Persistence: each frame, history alpha bytes above 130 drop by 8, then every byte
            // takes the larger of history and the new frame, and the result is shown. A pixel
            // drawn once at 255 and then not again fades 255, 247, ..., 135, then reaches 127
            // after 16 frames and stays there. Colour bytes never decay; they only rise.
            if (this.keepData == true)
            {
                for (int i = 0; i < this.historyPixels.Length; i++)
                {
                    if ((i + 1) % 4 == 0)
                    {
                        if (this.historyPixels[i] > 130)
                        {
                            this.historyPixels[i] -= 8; // to make the plots look like a 3d plot in its slow decar
                        }
                    }

                    if (this.historyPixels[i] < pixels[i])
                        this.historyPixels[i] = pixels[i];
                    pixels[i] = this.historyPixels[i];
                }
            }

            // Changes of 18 pixels or less are ignored, so small frame-to-frame differences leave
            // the published width unchanged; minLabelWidth is the floor.
            if (Math.Abs(stateAsInteger - LogicAnalyzer.maxNumberOfPixelsCharactersInThedataFormat) > 18)
            {
                LogicAnalyzer.maxNumberOfPixelsCharactersInThedataFormat = stateAsInteger;
            }

            if (LogicAnalyzer.maxNumberOfPixelsCharactersInThedataFormat < LogicAnalyzer.minLabelWidth)
                LogicAnalyzer.maxNumberOfPixelsCharactersInThedataFormat = LogicAnalyzer.minLabelWidth;

            // The stride is 4 * plotterWidth bytes per row, matching how every index above was
            // computed.
            writeableBitmap.WritePixels(rect, pixels, 4 * (int)plotterWidth, 0);
            this.img.Source = writeableBitmap;
        }

        /// <summary>
        /// Returns one value per pixel column for a group. Protocol groups go to the decoder chosen
        /// by protocolCode: 0 and 1 to decodeSPI, 2 to I2C, 3 to SIM, 4 to 1-Wire, 5 to RS-232 and
        /// 6 to CAN. Any other code leaves the zero-filled array. Plain groups sum 2^z for each set
        /// channel in bitValue.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
            {
                if (LogicAnalyzer.protocolCode[groupIndex] == 0 || LogicAnalyzer.protocolCode[groupIndex] == 1)
                {
                    mixedSignal = this.decodeSPI(groupIndex);
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 2)
                {
                    mixedSignal = this.decodeI2C(groupIndex);
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 3)
                {
                    mixedSignal = this.decodeSIM(groupIndex);
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 4)
                {
                    mixedSignal = this.decode1Wire(groupIndex);
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 5)
                {
                    mixedSignal = this.decodeRS232(groupIndex);
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 6)
                {
                    mixedSignal = this.decodeCAN(groupIndex);
                }
            }
            else
            {
                // order reverses the weights. With isMsbMsb and channels listed as 3, 2, 1, 0, the
                // second entry is lower than the first, so channel 3 weighs 8 and channel 0 weighs
                // 1. Without isMsbMsb, an ascending list sets order instead. Only the first two
                // entries are compared, and a one-channel group is never reversed.
                bool order = false;
                if (LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (LogicAnalyzer.isMsbMsb[groupIndex])
                    {
                        if (LogicAnalyzer.groups[groupIndex, 1] < LogicAnalyzer.groups[groupIndex, 0])
                        {
                            order = true;
                        }
                    }
                    else
                    {
                        if (LogicAnalyzer.groups[groupIndex, 1] > LogicAnalyzer.groups[groupIndex, 0])
                        {
                            order = true;
                        }
                    }
                }
                for (int j = 0; j < plotterWidth; j++)
                {
                    mixedSignal[j] = 0;
                    for (int i = 0; i < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; i++)
                    {
                        int z = i;
                        if (order == true)
                        {
                            z = LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - z - 1;
                        }

                        // channelIndex is the group's i-th channel. Its weight depends on its
                        // position in the list, not on its channel number.
                        int channelIndex = LogicAnalyzer.groups[groupIndex, i];
                        if (logicPlotter.bitValue[channelIndex, j])
                        {
                            mixedSignal[j] = (int)(mixedSignal[j] + Math.Pow(2, z));
                        }
                    }
                }
            }

            return mixedSignal;
        }

        /// <summary>
        /// Refresh handler. While the state list is hidden, it reallocates the size-dependent
        /// buffers if the width, height or window state changed, converts the held window into
        /// bitValue, runs the trigger search and copy, and redraws. Because the bits are read
        /// before triggerTheSignal copies a new window, each frame shows the window copied on the
        /// previous tick.
        /// </summary>
        private void update(object sender, EventArgs e)
        {
            if (LogicAnalyzer.showStateList == false)
            {
                // plotterWidth is 0 after the state list was shown, so leaving that view takes
                // this branch unless actualPlotterWidth is also 0.
                if (plotterWidth != LogicAnalyzer.actualPlotterWidth || this.img.Height != (int)plotterHeight || LogicAnalyzer.thelogicWindowHasJustBeenClosed == true)
                {
                    // every time the zoom factor is changed this event is called
                    int pw = LogicAnalyzer.actualPlotterWidth;

                    // All per-frame buffers are sized from the new width: bitValue and clock per
                    // column, historyPixels per byte of a frame. For 1200 by 487, pixelSize is
                    // 584,400 and maxPixNumber 2,337,600.
                    this.pixelSize = pw * (int)plotterHeight;
                    this.maxPixNumber = 4 * this.pixelSize;
                    logicPlotter.bitValue = new bool[LogicAnalyzer.maxNumberOfChannels, pw];
                    logicPlotter.clock = new bool[pw];
                    this.historyPixels = new byte[this.maxPixNumber];
                    // plotlabels uses the frame byte count as its column dimension, so it has far
                    // more columns than are drawn.
                    plotlabels = new string[LogicAnalyzer.maxNumberOfGroups, this.maxPixNumber];

                    plotterWidth = pw;
                    this.screenGrid.Width = pw;
                    this.img.Width = pw;
                    this.img.Height = (int)plotterHeight;
                    this.Width = pw;
                    LogicAnalyzer.thelogicWindowHasJustBeenClosed = false;
                }

                // Fills bitValue from the window held since the previous tick: 16 or 32 channels
                // normally, and only channels 8 to 15 in high-speed mode.
                if (!LogicAnalyzer.highSpeedMode)
                    this.getBits();
                else
                    this.getHighSpeedBits();
                this.triggerTheSignal();

                this.polarity = -1;
                this.updateImage();

                // updateImage cleared the grid, so the image is added back after the labels, which
                // puts it above them in the grid's drawing order.
                this.screenGrid.Children.Add(this.img);
            }
            else
            {
                // clear the plottter when stateview window is opened
                plotterWidth = 0;
            }
        }

        /// <summary>
        /// 32-bit level check for one bit position. Both halves must match: the lower half covers
        /// channels b and b + 8, the upper half b + 16 and b + 24.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(int bitIndex, int memoryIndex)
        {
            return this.checkForPatternToSeeIfTheTriggerConditionIsMet(true, bitIndex, memoryIndex) && this.checkForPatternToSeeIfTheTriggerConditionIsMet(false, bitIndex, memoryIndex);
        }

        /// <summary>
        /// Level trigger for one bit position of sample memoryIndex, comparing bits crosswise:
        /// data2 (channels 0 to 7) against triggerPatternA[b], data1 (8 to 15) against [b + 8]. The
        /// four-way condition is equivalent to this: each of the two entries is X or equals its bit
        /// as the string 0 or 1. For example, entry b = 1 with entry b + 8 = X matches whenever
        /// data2 has bit b set.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(bool lowerBits, int bitIndex, int memoryIndex)
        {
            if (lowerBits)
            {
                string channelBit = Convert.ToString((SignalGenerator.data1[memoryIndex] >> bitIndex) % 2);
                string groupBit = Convert.ToString((SignalGenerator.data2[memoryIndex] >> bitIndex) % 2);
                string channelPattern = LogicAnalyzer.triggerPatternA[bitIndex];
                string groupPattern = LogicAnalyzer.triggerPatternA[bitIndex + 8];
                return (channelPattern == "X" && groupPattern == "X") || ((groupBit == channelPattern && channelBit == groupPattern) || (groupBit == channelPattern && groupPattern == "X") || (channelPattern == "X" && channelBit == groupPattern));
            }
            else
            {
                // Upper half: data4 holds channels 16 to 23 and is compared with [b + 16]; data3
                // holds 24 to 31 and is compared with [b + 24].
                string channelBit = Convert.ToString((SignalGenerator.data3[memoryIndex] >> bitIndex) % 2);
                string groupBit = Convert.ToString((SignalGenerator.data4[memoryIndex] >> bitIndex) % 2);
                string channelPattern = LogicAnalyzer.triggerPatternA[bitIndex + 16];
                string groupPattern = LogicAnalyzer.triggerPatternA[bitIndex + 24];
                return (channelPattern == "X" && groupPattern == "X") || ((groupBit == channelPattern && channelBit == groupPattern) || (groupBit == channelPattern && groupPattern == "X") || (channelPattern == "X" && channelBit == groupPattern));
            }
        }

        /// <summary>
        /// Edge trigger over all four bytes; both halves must pass.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(int bitIndex, int memoryIndex)
        {
            return this.checkForEdgePatternToSeeIfTheTriggerConditionIsMet(true, bitIndex, memoryIndex) && this.checkForEdgePatternToSeeIfTheTriggerConditionIsMet(false, bitIndex, memoryIndex);
        }

        /// <summary>
        /// Edge trigger for one bit position. Each bit is classed as ↑ (low at memoryIndex - 1,
        /// high now), ↓ (high to low) or 0 (no change), then compared with triggerPatternEdgeA. It
        /// reads the previous sample, so memoryIndex must be at least 1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(bool lowerBits, int bitIndex, int memoryIndex)
        {
            bool isMatched = false;
            string currentChannelTransition = "0";
            string currentGroupTransition = "0";
            bool currentChannelBitIsHigh = false;
            bool previousChannelBitIsHigh = false;
            bool currentGroupBitIsHigh = false;
            bool previousGroupBitIsHigh = false;
            // Lower-half pattern entries; the upper half replaces them with [b + 16] and [b + 24]
            // below.
            string edgeOfChannelPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex];
            string edgeOfGroupPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex + 8];
            if (lowerBits)
            {
                if ((SignalGenerator.data1[memoryIndex] >> bitIndex) % 2 == 1)
                    currentChannelBitIsHigh = true;
                if ((SignalGenerator.data1[memoryIndex - 1] >> bitIndex) % 2 == 1)
                    previousChannelBitIsHigh = true;
                if ((SignalGenerator.data2[memoryIndex] >> bitIndex) % 2 == 1)
                    currentGroupBitIsHigh = true;
                if ((SignalGenerator.data2[memoryIndex - 1] >> bitIndex) % 2 == 1)
                    previousGroupBitIsHigh = true;
            }
            else
            {
                if ((SignalGenerator.data3[memoryIndex] >> bitIndex) % 2 == 1)
                    currentChannelBitIsHigh = true;
                if ((SignalGenerator.data3[memoryIndex - 1] >> bitIndex) % 2 == 1)
                    previousChannelBitIsHigh = true;
                if ((SignalGenerator.data4[memoryIndex] >> bitIndex) % 2 == 1)
                    currentGroupBitIsHigh = true;
                if ((SignalGenerator.data4[memoryIndex - 1] >> bitIndex) % 2 == 1)
                    previousGroupBitIsHigh = true;
                edgeOfChannelPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex + 16];
                edgeOfGroupPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex + 24];
            }

            if (currentChannelBitIsHigh && !previousChannelBitIsHigh)
                currentChannelTransition = "↑";
            if (!currentChannelBitIsHigh)
            {
                if (previousChannelBitIsHigh)
                    currentChannelTransition = "↓";
            }

            if (currentGroupBitIsHigh && !previousGroupBitIsHigh)
                currentGroupTransition = "↑";
            if (!currentGroupBitIsHigh)
            {
                if (previousGroupBitIsHigh)
                    currentGroupTransition = "↓";
            }

            // ↨ matches either edge but not 0.
            bool edgeOfChannelPatternIsEither = false;
            if (edgeOfChannelPattern == "↨")
                edgeOfChannelPatternIsEither = true;
            bool edgeOfGroupPatternIsEither = false;
            if (edgeOfGroupPattern == "↨")
                edgeOfGroupPatternIsEither = true;

            // An empty entry is don't care. The long condition below is equivalent to this: each
            // entry is empty, equals its transition, or is ↨ with a transition present. As with
            // levels, the transition of data2 (data4 in the upper half) is checked against the
            // first entry, and the other byte's against the second.
            if (edgeOfChannelPattern == "" && edgeOfGroupPattern == "")
            {
                isMatched = true;
            }
            else if ((currentGroupTransition == edgeOfChannelPattern && currentChannelTransition == edgeOfGroupPattern) || (currentGroupTransition == edgeOfChannelPattern && edgeOfGroupPattern == "") || (edgeOfChannelPattern == "" && currentChannelTransition == edgeOfGroupPattern) || ((edgeOfChannelPatternIsEither && currentGroupTransition != "0" && edgeOfGroupPatternIsEither != false && currentChannelTransition != "0")) || (edgeOfChannelPatternIsEither && currentGroupTransition != "0" && (currentChannelTransition == edgeOfGroupPattern || edgeOfGroupPattern == "")) || (currentGroupTransition == edgeOfChannelPattern || edgeOfChannelPattern == "") && (edgeOfGroupPatternIsEither && currentChannelTransition != "0"))
                isMatched = true;
            else
                isMatched = false;
            return isMatched;
        }

        /// <summary>
        /// 16-bit level check, identical to the lower half of the 32-bit version: data2 against
        /// entry b and data1 against entry b + 8.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int bitIndex, int memoryIndex)
        {
            string channelBit = Convert.ToString((SignalGenerator.data1[memoryIndex] >> bitIndex) % 2);
            string groupBit = Convert.ToString((SignalGenerator.data2[memoryIndex] >> bitIndex) % 2);
            string channelPattern = LogicAnalyzer.triggerPatternA[bitIndex];
            string groupPattern = LogicAnalyzer.triggerPatternA[bitIndex + 8];
            return (channelPattern == "X" && groupPattern == "X") || ((groupBit == channelPattern && channelBit == groupPattern) || (groupBit == channelPattern && groupPattern == "X") || (channelPattern == "X" && channelBit == groupPattern));
        }

        /// <summary>
        /// 16-bit edge check, with the same classification and matching as the lower half above;
        /// memoryIndex must be at least 1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int bitIndex, int memoryIndex)
        {
            bool isMatched = false;
            String currentChannelTransition = "0";
            String currentGroupTransition = "0";
            bool currentChannelBitIsHigh = false;
            bool previousChannelBitIsHigh = false;
            bool currentGroupBitIsHigh = false;
            bool previousGroupBitIsHigh = false;
            if ((SignalGenerator.data1[memoryIndex] >> bitIndex) % 2 == 1)
                currentChannelBitIsHigh = true;
            if ((SignalGenerator.data1[memoryIndex - 1] >> bitIndex) % 2 == 1)
                previousChannelBitIsHigh = true;
            if ((SignalGenerator.data2[memoryIndex] >> bitIndex) % 2 == 1)
                currentGroupBitIsHigh = true;
            if ((SignalGenerator.data2[memoryIndex - 1] >> bitIndex) % 2 == 1)
                previousGroupBitIsHigh = true;
            if (currentChannelBitIsHigh && !previousChannelBitIsHigh)
                currentChannelTransition = "↑";
            if (!currentChannelBitIsHigh)
            {
                if (previousChannelBitIsHigh)
                    currentChannelTransition = "↓";
            }

            if (currentGroupBitIsHigh && !previousGroupBitIsHigh)
                currentGroupTransition = "↑";
            if (!currentGroupBitIsHigh)
            {
                if (previousGroupBitIsHigh)
                    currentGroupTransition = "↓";
            }

            string edgeOfChannelPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex];
            string edgeOfGroupPattern = LogicAnalyzer.triggerPatternEdgeA[bitIndex + 8];
            bool edgeOfChannelPatternIsEither = false;
            if (edgeOfChannelPattern == "↨")
                edgeOfChannelPatternIsEither = true;
            bool edgeOfGroupPatternIsEither = false;
            if (edgeOfGroupPattern == "↨")
                edgeOfGroupPatternIsEither = true;

            if (edgeOfChannelPattern == "" && edgeOfGroupPattern == "")
            {
                isMatched = true;
            }
            else if ((currentGroupTransition == edgeOfChannelPattern && currentChannelTransition == edgeOfGroupPattern) || (currentGroupTransition == edgeOfChannelPattern && edgeOfGroupPattern == "") || (edgeOfChannelPattern == "" && currentChannelTransition == edgeOfGroupPattern) || ((edgeOfChannelPatternIsEither && currentGroupTransition != "0" && edgeOfGroupPatternIsEither && currentChannelTransition != "0")) || (edgeOfChannelPatternIsEither && currentGroupTransition != "0" && (currentChannelTransition == edgeOfGroupPattern || edgeOfGroupPattern == "")) || ((currentGroupTransition == edgeOfChannelPattern || edgeOfChannelPattern == "") && edgeOfGroupPatternIsEither && currentChannelTransition != "0"))
                isMatched = true;
            else
                isMatched = false;
            return isMatched;
        }

        /// <summary>
        /// High-speed level check. Each byte carries channels 8 to 15 only, so only pattern entry b
        /// + 8 is used; X or an equal bit matches.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int bitIndex, int memoryIndex)
        {
            bool matchFound = false;
            string channelBit = Convert.ToString((this.tempDataLogic[memoryIndex] >> bitIndex) % 2);
            int actualIndex = bitIndex + 8;
            string channelPattern = LogicAnalyzer.triggerPatternA[actualIndex];
            if (channelPattern == "X")
            {
                matchFound = true;
            }
            else if (channelBit == channelPattern)
            {
                matchFound = true;
            }
            else
            {
                matchFound = false;
            }

            return matchFound;
        }

        /// <summary>
        /// High-speed edge check on the interleaved stream. memoryIndex - 1 is the neighbouring
        /// byte in tempDataLogic, so a data2 byte is compared with the data1 byte of the previous
        /// sample and the other way round.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int bitIndex, int memoryIndex)
        {
            bool matchFound = false;
            String currentChannelTransition = "0";
            bool currentChannelBitIsHigh = false;
            bool previousChannelBitIsHigh = false;
            if ((this.tempDataLogic[memoryIndex] >> bitIndex) % 2 == 1)
                currentChannelBitIsHigh = true;
            if ((this.tempDataLogic[memoryIndex - 1] >> bitIndex) % 2 == 1)
                previousChannelBitIsHigh = true;
            if (currentChannelBitIsHigh && !previousChannelBitIsHigh)
                currentChannelTransition = "↑";
            if (!currentChannelBitIsHigh)
            {
                if (previousChannelBitIsHigh)
                    currentChannelTransition = "↓";
            }

            int actualIndex = bitIndex + 8;
            string edgeOfChannelPattern = LogicAnalyzer.triggerPatternEdgeA[actualIndex];
            bool edgeOfChannelPatternIsEither = false;
            if (edgeOfChannelPattern == "↨")
                edgeOfChannelPatternIsEither = true;

            if (edgeOfChannelPattern == "")
            {
                matchFound = true;
            }
            else if (currentChannelTransition == edgeOfChannelPattern || (edgeOfChannelPatternIsEither && currentChannelTransition != "0"))
            {
                matchFound = true;
            }
            else
            {
                matchFound = false;
            }

            return matchFound;
        }

        /// <summary>
        /// Finds the first sample at which all eight bit positions pass both the edge and the level
        /// check. Unless stopped, it copies memory samples, starting memoryPreTriggerFill before
        /// that sample, into the display windows. A copy happens on a new trigger while no single
        /// capture is held, or on every pass in auto mode. It then inverts negative-polarity RS-232
        /// channels in a fresh copy and updates the single-capture latch.
        /// </summary>
        private void triggerTheSignal()
        {
            logicPlotter.triggerIsFound = false;
            // The search stops memorySize - lastSample short, so a trigger still leaves room for
            // the full window after it. With memory 1000, a pre-fill of 100 and memorySize 2000, i
            // runs 100 to 1099, and the copy reads indices 0 up to at most 1998.
            int lastSample = LogicAnalyzer.memory - LogicAnalyzer.memoryPreTriggerFill;
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (calibrate.CH32Bits)
                {
                    // Weight of the upper 16 bits when packing the trigger value.
                    int upper16bitOffset = 256 * 256;
                    // will look for the trigger event in the memoryPreTriggerFill of the SignalGenerator.data[] array.
                    // Lastsample indicates the last sample that should be considered continguous memory
                    for (int i = LogicAnalyzer.memoryPreTriggerFill; i < SignalGenerator.memorySize - lastSample; i++)
                    {
                        // A sample identical to the one before has no edges and the same levels as
                        // a sample already tested, so it is skipped; the first sample of the range
                        // is always tested.
                        if (i > LogicAnalyzer.memoryPreTriggerFill && (SignalGenerator.data1[i] == SignalGenerator.data1[i - 1] && SignalGenerator.data2[i] == SignalGenerator.data2[i - 1] && SignalGenerator.data3[i] == SignalGenerator.data3[i - 1] && SignalGenerator.data4[i] == SignalGenerator.data4[i - 1]))
                        {
                            continue;
                        }

                        // Stops at the first bit position that fails; reaching position 7 means
                        // all eight passed. Setting i to memorySize ends the outer loop, so the
                        // earliest match wins.
                        for (int j = 0; j < 8; j++) // look for the trigger bits one by one
                        {
                            if (this.checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(j, i) && this.checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(j, i))
                            {
                                if (j == 7) // all trigger conditions are satisfied
                                {
                                    this.triggerIndex = i;
                                    logicPlotter.triggerIsFound = true;
                                    logicPlotter.valueOfTheDataAtTheTrigger = (uint)upper16bitOffset * (uint)(256 * SignalGenerator.data3[this.triggerIndex] + SignalGenerator.data4[this.triggerIndex]) + 256 * (uint)(SignalGenerator.data1[this.triggerIndex]) + (uint)(SignalGenerator.data2[this.triggerIndex]);
                                    i = SignalGenerator.memorySize;
                                }
                                else
                                {
                                    continue; // still in the matching loop; so will not jump to the outer loop
                                }
                            }
                            else
                                break;
                        }
                    }

                    // copy the data into the displayed array
                    if (!LogicAnalyzer.logicStop)
                    {
                        // Copies only on a trigger while no single capture is held, or always in
                        // auto mode; otherwise the displayed windows keep their last contents.
                        if ((logicPlotter.triggerIsFound && logicPlotter.singleTriggerdatahasbeencaptured != true) || LogicAnalyzer.auto)
                        {
                            for (int j = 0; j < LogicAnalyzer.memory; j++)
                            {
                                int arrayIndex = this.triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;
                                logicPlotter.dataLogic1[j] = SignalGenerator.data1[arrayIndex];
                                logicPlotter.dataLogic2[j] = SignalGenerator.data2[arrayIndex];
                                logicPlotter.dataLogic3[j] = SignalGenerator.data3[arrayIndex];
                                logicPlotter.dataLogic4[j] = SignalGenerator.data4[arrayIndex];
                            }
                        }
                    }
                }
                else
                {
                    for (int i = LogicAnalyzer.memoryPreTriggerFill; i < SignalGenerator.memorySize - lastSample; i++)
                    {
                        if (i > LogicAnalyzer.memoryPreTriggerFill && SignalGenerator.data1[i] == SignalGenerator.data1[i - 1] && SignalGenerator.data2[i] == SignalGenerator.data2[i - 1]) // skip if the memory value is same as before to speedup reading the trigger
                        {
                            continue;
                        }

                        for (int j = 0; j < 8; j++) // look for the trigger bits one by one
                        {
                            if (this.checkForEdgePatternToSeeIfTheTriggerConditionIsMet(j, i) && this.checkForPatternToSeeIfTheTriggerConditionIsMet(j, i))
                            {
                                if (j == 7) // all trigger conditions are satisfied
                                {
                                    this.triggerIndex = i;
                                    logicPlotter.triggerIsFound = true;
                                    // 16-bit trigger value: data1 in the high byte and data2 in
                                    // the low byte.
                                    logicPlotter.valueOfTheDataAtTheTrigger = 256 * (uint)(SignalGenerator.data1[this.triggerIndex]) + (uint)(SignalGenerator.data2[this.triggerIndex]);
                                    i = SignalGenerator.memorySize;
                                }
                                else
                                {
                                    continue; // still in the matching loop; so will not jump to the outer loop
                                }
                            }
                            else
                                break;
                        }
                    }

                    // copy the data into the displayed array
                    if (LogicAnalyzer.logicStop == false)
                    {
                        if ((logicPlotter.triggerIsFound && logicPlotter.singleTriggerdatahasbeencaptured != true) || LogicAnalyzer.auto)
                        {
                            for (int j = 0; j < LogicAnalyzer.memory; j++)
                            {
                                int arrayIndex = this.triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;
                                logicPlotter.dataLogic1[j] = SignalGenerator.data1[arrayIndex];
                                logicPlotter.dataLogic2[j] = SignalGenerator.data2[arrayIndex];
                            }
                        }
                    }
                }

                // Inverts RS-232 lines with negative polarity so the decoder always sees idle-high
                // data. The channel index is stored 1-based, and 0 means none. Only a freshly
                // copied capture is inverted; a held one (paused, untriggered, single) already is.
                if (!LogicAnalyzer.logicStop && ((logicPlotter.triggerIsFound && logicPlotter.singleTriggerdatahasbeencaptured != true) || LogicAnalyzer.auto))
                for (int i = 0; i < LogicAnalyzer.maxNumberOfGroups; i++)
                {
                    // Maps the channel to its window: 0 to 7 in dataLogic2, 8 to 15 in dataLogic1,
                    // 16 to 23 in dataLogic4, and 24 to 31 in dataLogic3. A stored 10 means
                    // channel 9, which is bit 1 of dataLogic1. The latch is only set further down,
                    // so the enclosing test sees the same state the copy did.
                    int index = LogicAnalyzer.RS232ChIndexInProtocol[i];
                    if (index > 0)
                    {
                        index--;
                        if (LogicAnalyzer.IsRS232LogicPolarityIsPositive[i] == false)
                        {
                            if (index < 8)
                            {
                                for (int j = 0; j < LogicAnalyzer.memory; j++)
                                {
                                    // XOR with 1 << index flips just that channel's bit in every
                                    // sample of the window.
                                    logicPlotter.dataLogic2[j] = (byte)(logicPlotter.dataLogic2[j] ^ (1 << index));
                                }
                            }
                            else
                            {
                                if (index < 16)
                                {
                                    index -= 8;
                                    for (int j = 0; j < LogicAnalyzer.memory; j++)
                                    {
                                        logicPlotter.dataLogic1[j] = (byte)(logicPlotter.dataLogic1[j] ^ (1 << index));
                                    }
                                }
                                else
                                {
                                    if (index < 24)
                                    {
                                        index -= 16;
                                        for (int j = 0; j < LogicAnalyzer.memory; j++)
                                        {
                                            logicPlotter.dataLogic4[j] = (byte)(logicPlotter.dataLogic4[j] ^ (1 << index));
                                        }
                                    }
                                    else
                                    {
                                        index -= 24;
                                        for (int j = 0; j < LogicAnalyzer.memory; j++)
                                        {
                                            logicPlotter.dataLogic3[j] = (byte)(logicPlotter.dataLogic3[j] ^ (1 << index));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // high speed merge data word
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    // Interleaves the two generator bytes into one stream, data2[j] first and then
                    // data1[j], giving twice as many 8-channel samples.
                    this.tempDataLogic[2 * j] = SignalGenerator.data2[j];
                    this.tempDataLogic[2 * j + 1] = SignalGenerator.data1[j];
                }

                // Same search on the interleaved stream, whose length is 2 * memorySize; the copy
                // then reads memory bytes starting at triggerIndex - memoryPreTriggerFill.
                for (int j = LogicAnalyzer.memoryPreTriggerFill; j < 2 * SignalGenerator.memorySize - lastSample; j++)
                {
                    if (j > LogicAnalyzer.memoryPreTriggerFill && this.tempDataLogic[j] == this.tempDataLogic[j - 1]) // skip if the memory value is same as before to speedup reading the trigger
                    {
                        continue;
                    }

                    for (int i = 0; i < 8; i++) // look for the trigger bits one by one
                    {
                        // full speed trigger path
                        if (this.checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(i, j) && this.checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(i, j))
                        {
                            if (i == 7) // all trigger conditions are satisfied
                            {
                                this.triggerIndex = j;
                                logicPlotter.triggerIsFound = true;
                                // In high-speed mode the trigger value is the single byte at the
                                // trigger.
                                logicPlotter.valueOfTheDataAtTheTrigger = this.tempDataLogic[this.triggerIndex];
                                j = 2 * SignalGenerator.memorySize;
                            }
                            else
                            {
                                continue; // still in the matching loop; so will not jump to the outer loop
                            }
                        }
                        else
                            break;
                    }
                }

                // copy the data into the displayed array
                if (LogicAnalyzer.logicStop != true)
                {
                    if ((logicPlotter.triggerIsFound && logicPlotter.singleTriggerdatahasbeencaptured != true) || LogicAnalyzer.auto)
                    {
                        for (int j = 0; j < LogicAnalyzer.memory; j++)
                        {
                            int arrayIndex = this.triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;
                            logicPlotter.highSpeedData[j] = this.tempDataLogic[arrayIndex];
                        }
                    }
                }
            }

            // The latch is set on any trigger found, even on a pass that copied nothing.
            if (logicPlotter.triggerIsFound)
            {
                logicPlotter.singleTriggerdatahasbeencaptured = true; // to prevent single capture when an external event triggers the capture
            }

            // if single capture is canceled then data will be available for triggering again.
            if (LogicAnalyzer.single == false)
            {
                // Outside single mode the latch never survives a pass.
                logicPlotter.singleTriggerdatahasbeencaptured = false;
            }
        }

        /// <summary>
        /// Turns the held windows into one level per channel and pixel column. If a column's
        /// sampled level equals the previous column's, the samples in between are scanned, and any
        /// opposite level found there wins, so pulses shorter than a column still show. With 10
        /// samples per column, a one-sample low pulse between two high columns makes the second
        /// column low. Channels 0 to 7 come from dataLogic2 and 8 to 15 from dataLogic1; in 32-bit
        /// mode, 16 to 23 come from dataLogic4 and 24 to 31 from dataLogic3.
        /// </summary>
        private void getBits()
        {
            int x = 0;
            bool previousState = false;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < plotterWidth; j++)
                {
                    // Column-to-sample mapping: with memoryOffset 0, a span of 12000 and 1200
                    // columns, column 11 reads sample 110.
                    int position = (int)(LogicAnalyzer.memoryOffset + j * LogicAnalyzer.memorySpan / plotterWidth);
                    if ((dataLogic2[position] >> i) % 2 == 1)
                    {
                        logicPlotter.bitValue[i, j] = true;
                        if (previousState)
                        {
                            // The previous column was high and this one is high: any low sample
                            // since the previous position turns this column low.
                            for (int k = x; k < position; k++)
                            {
                                if ((dataLogic2[k] >> i) % 2 == 0)
                                {
                                    logicPlotter.bitValue[i, j] = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        logicPlotter.bitValue[i, j] = false;
                        // Mirror case: a high sample between two low columns turns this column
                        // high.
                        if (!previousState)
                        {
                            for (int k = x; k < position; k++)
                            {
                                if ((dataLogic2[k] >> i) % 2 == 1)
                                {
                                    logicPlotter.bitValue[i, j] = true;
                                    break;
                                }
                            }
                        }
                    }

                    previousState = logicPlotter.bitValue[i, j];
                    x = position;
                }

                // Resets the scan start and the previous level for the next byte's channel.
                x = 0;
                previousState = false;
                for (int j = 0; j < plotterWidth; j++) // for upper bits
                {
                    int position = (int)(LogicAnalyzer.memoryOffset + j * LogicAnalyzer.memorySpan / plotterWidth);
                    if ((dataLogic1[position] >> i) % 2 == 1)
                    {
                        logicPlotter.bitValue[i + 8, j] = true;
                        if (previousState)
                        {
                            for (int k = x; k < position; k++)
                            {
                                if ((dataLogic1[k] >> i) % 2 == 0)
                                {
                                    logicPlotter.bitValue[i + 8, j] = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        logicPlotter.bitValue[i + 8, j] = false;
                        if (!previousState)
                        {
                            for (int k = x; k < position; k++)
                            {
                                if ((dataLogic1[k] >> i) % 2 == 1)
                                {
                                    logicPlotter.bitValue[i + 8, j] = true;
                                    break;
                                }
                            }
                        }
                    }
                    previousState = logicPlotter.bitValue[i + 8, j];
                    x = position;
                }

                if (calibrate.CH32Bits)
                {
                    x = 0;
                    previousState = false;
                    for (int j = 0; j < plotterWidth; j++)
                    {
                        int position = (int)(LogicAnalyzer.memoryOffset + j * LogicAnalyzer.memorySpan / plotterWidth);
                        if ((dataLogic4[position] >> i) % 2 == 1)
                        {
                            logicPlotter.bitValue[i + 16, j] = true;
                            if (previousState)
                            {
                                for (int k = x; k < position; k++)
                                {
                                    if ((dataLogic4[k] >> i) % 2 == 0)
                                    {
                                        logicPlotter.bitValue[i + 16, j] = false;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            logicPlotter.bitValue[i + 16, j] = false;
                            if (!previousState)
                            {
                                for (int k = x; k < position; k++)
                                {
                                    if ((dataLogic4[k] >> i) % 2 == 1)
                                    {
                                        logicPlotter.bitValue[i + 16, j] = true;
                                        break;
                                    }
                                }
                            }
                        }
                        previousState = logicPlotter.bitValue[i + 16, j];
                        x = position;
                    }

                    x = 0;
                    previousState = false;
                    for (int j = 0; j < plotterWidth; j++)
                    {
                        int position = (int)(LogicAnalyzer.memoryOffset + j * LogicAnalyzer.memorySpan / plotterWidth);
                        if ((dataLogic3[position] >> i) % 2 == 1)
                        {
                            logicPlotter.bitValue[i + 24, j] = true;
                            if (previousState)
                            {
                                for (int k = x; k < position; k++)
                                {
                                    if ((dataLogic3[k] >> i) % 2 == 0)
                                    {
                                        logicPlotter.bitValue[i + 24, j] = false;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            logicPlotter.bitValue[i + 24, j] = false;
                            if (!previousState)
                            {
                                for (int k = x; k < position; k++)
                                {
                                    if ((dataLogic3[k] >> i) % 2 == 1)
                                    {
                                        logicPlotter.bitValue[i + 24, j] = true;
                                        break;
                                    }
                                }
                            }
                        }
                        previousState = logicPlotter.bitValue[i + 24, j];
                        x = position;
                    }
                }
            }
        }

        /// <summary>
        /// High-speed version of getBits. The single interleaved window supplies channels 8 to 15
        /// only, with the same between-column pulse detection; bitValue rows 0 to 7 keep whatever
        /// they held.
        /// </summary>
        private void getHighSpeedBits()
        {
            int x = 0;
            bool previousState = false;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < plotterWidth; j++)
                {
                    int position = (int)(LogicAnalyzer.memoryOffset + j * LogicAnalyzer.memorySpan / plotterWidth);
                    if ((highSpeedData[position] >> i) % 2 == 1)
                    {
                        logicPlotter.bitValue[i + 8, j] = true;
                        if (previousState)
                        {
                            for (int k = x; k < position; k++)
                            {
                                if ((highSpeedData[k] >> i) % 2 == 0)
                                {
                                    logicPlotter.bitValue[i + 8, j] = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        logicPlotter.bitValue[i + 8, j] = false;
                        if (!previousState)
                        {
                            for (int k = x; k < position; k++)
                            {
                                if ((highSpeedData[k] >> i) % 2 == 1)
                                {
                                    logicPlotter.bitValue[i + 8, j] = true;
                                    break;
                                }
                            }
                        }
                    }

                    previousState = logicPlotter.bitValue[i + 8, j];
                    x = position;
                }
            }
        }

        /// <summary>
        /// Zeroes 4 * pixelSize bytes, which matches historyPixels once update has sized both from
        /// the same width and height.
        /// </summary>
        private void zeroHistoryPixels()
        {
            for (int i = 0; i < 4 * this.pixelSize; i++)
            {
                this.historyPixels[i] = 0;
            }
        }

        /// <summary>
        /// Decodes an SPI or QSPI group into decodedData and returns one value per column. Channel
        /// roles come from the names in LogicAnalyzer.protocol; a role that is not found stays at
        /// channel 0. While chip select is active, each sampling clock edge adds one data bit (SPI)
        /// or one four-bit nibble from IO0 to IO3 (QSPI) to the word. Decoding begins after a set
        /// number of skipped edges and leaves a gap of edges between words. Finished words fill the
        /// samples they span; everything else is 1000000.
        /// </summary>
        private int[] decodeSPI(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            int chipSelectChannelIndex = 0;
            int clockChannelIndex = 0;
            int MOSIChannelIndex = 0;
            int MISOChannelIndex = 0;
            int IO0ChannelIndex = 0;
            int IO1ChannelIndex = 0;
            int IO2ChannelIndex = 0;
            int IO3ChannelIndex = 0;
            int dataChannelIndex = 0;
            int dataChannelIndexEnd = 0;
            int numberOfRefClocks = 0;
            int dataCounter = 0;
            int dummyCounter = 0;
            bool ssActive = true;
            bool ssPolActive = true;
            bool makeZeroClockHigh = false;
            bool useMOSIHere = false;
            // ssActive and makeZeroClockHigh choose the sampling edge. In rising mode a bit is
            // taken where SCLK is high now and was low before; otherwise it is taken where SCLK is
            // low now and was high before.
            if (!LogicAnalyzer.isSPIModeRisingClock[groupIndex])
            {
                ssActive = false;
                makeZeroClockHigh = true;
            }

            // ssPolActive is the chip-select level that counts as active.
            if (!LogicAnalyzer.isSPIChipSelectActiveHigh[groupIndex])
            {
                ssPolActive = false;
            }

            for (int i = 0; i < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int channelIndex = LogicAnalyzer.groups[groupIndex, i];
                string channelName = LogicAnalyzer.protocol[groupIndex, channelIndex];
                if (channelName == "SCLK")
                {
                    clockChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                }
                else
                {
                    if (channelName == "SS")
                    {
                        chipSelectChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                    }
                    else
                    {
                        if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                        {
                            if (channelName == "MOSI")
                            {
                                MOSIChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                                useMOSIHere = true;
                            }
                            else if (channelName == "MISO")
                            {
                                MISOChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                            }
                        }
                        else
                        {
                            if (channelName == "IO0")
                            {
                                IO0ChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                            }
                            else if (channelName == "IO1")
                            {
                                IO1ChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                            }
                            else if (channelName == "IO2")
                            {
                                IO2ChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                            }
                            else if (channelName == "IO3")
                            {
                                IO3ChannelIndex = LogicAnalyzer.groups[groupIndex, i];
                            }
                        }
                    }
                }
            }

            // MOSI is the SPI data line when the group names one; otherwise MISO is used.
            if (useMOSIHere)
                dataChannelIndex = MOSIChannelIndex;
            else
                dataChannelIndex = MISOChannelIndex;
            bool[] SCLK = new bool[LogicAnalyzer.memory]; // array to store the clock channel
            bool[] SS = new bool[LogicAnalyzer.memory]; // array to store the chip select channel
            bool[] IO0 = new bool[LogicAnalyzer.memory]; // array to store the IO0 channel
            bool[] IO1 = new bool[LogicAnalyzer.memory]; // array to store the IO1 channel
            bool[] IO2 = new bool[LogicAnalyzer.memory]; // array to store the IO2 channel
            bool[] IO3 = new bool[LogicAnalyzer.memory]; // array to store the IO3 channel
            bool[] dataChannel = new bool[LogicAnalyzer.memory]; // array to store the data channel
            if (!LogicAnalyzer.highSpeedMode) // run it even in memory memory mode; only disble from the calling bit
            {
                // Channel-to-window mapping: channels below 8 are in dataLogic2. In 32-bit mode, 8
                // to 15 are in dataLogic1, 16 to 23 in dataLogic4 and 24 and up in dataLogic3; in
                // 16-bit mode, every channel from 8 is in dataLogic1 at channel - 8. The same
                // mapping is repeated for chip select, data and the four IO lines.
                if (clockChannelIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> clockChannelIndex) % 2) == 1)
                        {
                            SCLK[x] = true;
                        }
                        else
                        {
                            SCLK[x] = false;
                        }
                    }
                }
                else
                {
                    if (calibrate.CH32Bits)
                    {
                        if (clockChannelIndex < 16)
                        {
                            int channelOffset = clockChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    SCLK[x] = true;
                                }
                                else
                                {
                                    SCLK[x] = false;
                                }
                            }
                        }
                        else if (clockChannelIndex < 24)
                        {
                            int channelOffset = clockChannelIndex - 16;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                {
                                    SCLK[x] = true;
                                }
                                else
                                {
                                    SCLK[x] = false;
                                }
                            }
                        }
                        else
                        {
                            int channelOffset = clockChannelIndex - 24;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                {
                                    SCLK[x] = true;
                                }
                                else
                                {
                                    SCLK[x] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // compensated for the 16 bit memory
                        int channelOffset = clockChannelIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                SCLK[x] = true;
                            }
                            else
                            {
                                SCLK[x] = false;
                            }
                        }
                    }
                }

                if (chipSelectChannelIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> chipSelectChannelIndex) % 2) == 1)
                        {
                            SS[x] = true;
                        }
                        else
                        {
                            SS[x] = false;
                        }
                    }
                }
                else
                {
                    if (calibrate.CH32Bits)
                    {
                        if (chipSelectChannelIndex < 16)
                        {
                            int channelOffset = chipSelectChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    SS[x] = true;
                                }
                                else
                                {
                                    SS[x] = false;
                                }
                            }
                        }
                        else if (chipSelectChannelIndex < 24)
                        {
                            int channelOffset = chipSelectChannelIndex - 16;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                {
                                    SS[x] = true;
                                }
                                else
                                {
                                    SS[x] = false;
                                }
                            }
                        }
                        else
                        {
                            int channelOffset = chipSelectChannelIndex - 24;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                {
                                    SS[x] = true;
                                }
                                else
                                {
                                    SS[x] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // compensated for the 16 bit memory
                        int channelOffset = chipSelectChannelIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                SS[x] = true;
                            }
                            else
                            {
                                SS[x] = false;
                            }
                        }
                    }
                }

                // SPI needs only the data line; QSPI reads IO0 to IO3 instead.
                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                {
                    if (dataChannelIndex < 8)
                    {
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic2[x] >> dataChannelIndex) % 2) == 1)
                            {
                                dataChannel[x] = true;
                            }
                            else
                            {
                                dataChannel[x] = false;
                            }
                        }
                    }
                    else
                    {
                        if (calibrate.CH32Bits)
                        {
                            if (dataChannelIndex < 16)
                            {
                                int channelOffset = dataChannelIndex - 8;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                    {
                                        dataChannel[x] = true;
                                    }
                                    else
                                    {
                                        dataChannel[x] = false;
                                    }
                                }
                            }
                            else if (dataChannelIndex < 24)
                            {
                                int channelOffset = dataChannelIndex - 16;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                    {
                                        dataChannel[x] = true;
                                    }
                                    else
                                    {
                                        dataChannel[x] = false;
                                    }
                                }
                            }
                            else
                            {
                                int channelOffset = dataChannelIndex - 24;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                    {
                                        dataChannel[x] = true;
                                    }
                                    else
                                    {
                                        dataChannel[x] = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // compensated for the 16 bit memory
                            int channelOffset = dataChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    dataChannel[x] = true;
                                }
                                else
                                {
                                    dataChannel[x] = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (IO0ChannelIndex < 8)
                    {
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic2[x] >> IO0ChannelIndex) % 2) == 1)
                            {
                                IO0[x] = true;
                            }
                            else
                            {
                                IO0[x] = false;
                            }
                        }
                    }
                    else
                    {
                        if (calibrate.CH32Bits)
                        {
                            if (IO0ChannelIndex < 16)
                            {
                                int channelOffset = IO0ChannelIndex - 8;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO0[x] = true;
                                    }
                                    else
                                    {
                                        IO0[x] = false;
                                    }
                                }
                            }
                            else if (IO0ChannelIndex < 24)
                            {
                                int channelOffset = IO0ChannelIndex - 16;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO0[x] = true;
                                    }
                                    else
                                    {
                                        IO0[x] = false;
                                    }
                                }
                            }
                            else
                            {
                                int channelOffset = IO0ChannelIndex - 24;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO0[x] = true;
                                    }
                                    else
                                    {
                                        IO0[x] = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // compensated for the 16 bit memory
                            int channelOffset = IO0ChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    IO0[x] = true;
                                }
                                else
                                {
                                    IO0[x] = false;
                                }
                            }
                        }
                    }

                    if (IO1ChannelIndex < 8)
                    {
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic2[x] >> IO1ChannelIndex) % 2) == 1)
                            {
                                IO1[x] = true;
                            }
                            else
                            {
                                IO1[x] = false;
                            }
                        }
                    }
                    else
                    {
                        if (calibrate.CH32Bits)
                        {
                            if (IO1ChannelIndex < 16)
                            {
                                int channelOffset = IO1ChannelIndex - 8;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO1[x] = true;
                                    }
                                    else
                                    {
                                        IO1[x] = false;
                                    }
                                }
                            }
                            else if (IO1ChannelIndex < 24)
                            {
                                int channelOffset = IO1ChannelIndex - 16;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO1[x] = true;
                                    }
                                    else
                                    {
                                        IO1[x] = false;
                                    }
                                }
                            }
                            else
                            {
                                int channelOffset = IO1ChannelIndex - 24;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO1[x] = true;
                                    }
                                    else
                                    {
                                        IO1[x] = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // compensated for the 16 bit memory
                            int channelOffset = IO1ChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    IO1[x] = true;
                                }
                                else
                                {
                                    IO1[x] = false;
                                }
                            }
                        }
                    }

                    if (IO2ChannelIndex < 8)
                    {
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic2[x] >> IO2ChannelIndex) % 2) == 1)
                            {
                                IO2[x] = true;
                            }
                            else
                            {
                                IO2[x] = false;
                            }
                        }
                    }
                    else
                    {
                        if (calibrate.CH32Bits)
                        {
                            if (IO2ChannelIndex < 16)
                            {
                                int channelOffset = IO2ChannelIndex - 8;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO2[x] = true;
                                    }
                                    else
                                    {
                                        IO2[x] = false;
                                    }
                                }
                            }
                            else if (IO2ChannelIndex < 24)
                            {
                                int channelOffset = IO2ChannelIndex - 16;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO2[x] = true;
                                    }
                                    else
                                    {
                                        IO2[x] = false;
                                    }
                                }
                            }
                            else
                            {
                                int channelOffset = IO2ChannelIndex - 24;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO2[x] = true;
                                    }
                                    else
                                    {
                                        IO2[x] = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // compensated for the 16 bit memory
                            int channelOffset = IO2ChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    IO2[x] = true;
                                }
                                else
                                {
                                    IO2[x] = false;
                                }
                            }
                        }
                    }

                    if (IO3ChannelIndex < 8)
                    {
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic2[x] >> IO3ChannelIndex) % 2) == 1)
                            {
                                IO3[x] = true;
                            }
                            else
                            {
                                IO3[x] = false;
                            }
                        }
                    }
                    else
                    {
                        if (calibrate.CH32Bits)
                        {
                            if (IO3ChannelIndex < 16)
                            {
                                int channelOffset = IO3ChannelIndex - 8;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO3[x] = true;
                                    }
                                    else
                                    {
                                        IO3[x] = false;
                                    }
                                }
                            }
                            else if (IO3ChannelIndex < 24)
                            {
                                int channelOffset = IO3ChannelIndex - 16;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO3[x] = true;
                                    }
                                    else
                                    {
                                        IO3[x] = false;
                                    }
                                }
                            }
                            else
                            {
                                int channelOffset = IO3ChannelIndex - 24;
                                for (int x = 0; x < LogicAnalyzer.memory; x++)
                                {
                                    if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                                    {
                                        IO3[x] = true;
                                    }
                                    else
                                    {
                                        IO3[x] = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // compensated for the 16 bit memory
                            int channelOffset = IO3ChannelIndex - 8;
                            for (int x = 0; x < LogicAnalyzer.memory; x++)
                            {
                                if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                                {
                                    IO3[x] = true;
                                }
                                else
                                {
                                    IO3[x] = false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // High-speed mode has one window holding channels 8 to 15, so every role is read
                // at channel - 8 from highSpeedData.
                int channelOffset = clockChannelIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        SCLK[x] = true;
                    }
                    else
                    {
                        SCLK[x] = false;
                    }
                }

                channelOffset = chipSelectChannelIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        SS[x] = true;
                    }
                    else
                    {
                        SS[x] = false;
                    }
                }

                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                {
                    channelOffset = dataChannelIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                        {
                            dataChannel[x] = true;
                        }
                        else
                        {
                            dataChannel[x] = false;
                        }
                    }
                }
                else
                {
                    channelOffset = IO0ChannelIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                        {
                            IO0[x] = true;
                        }
                        else
                        {
                            IO0[x] = false;
                        }
                    }

                    channelOffset = IO1ChannelIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                        {
                            IO1[x] = true;
                        }
                        else
                        {
                            IO1[x] = false;
                        }
                    }
                }

                channelOffset = IO2ChannelIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        IO2[x] = true;
                    }
                    else
                    {
                        IO2[x] = false;
                    }
                }

                channelOffset = IO3ChannelIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        IO3[x] = true;
                    }
                    else
                    {
                        IO3[x] = false;
                    }
                }
            }

            // Scans samples 1 to memory - 2, each starting as 1000000. A frame starts where chip
            // select becomes active when the group is synced with the enable line; otherwise it
            // may start at any sample past memoryLocationOfRefLine. The inner loop consumes
            // samples while chip select stays active.
            for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
            {
                int previousIndex = i - 1;
                logicPlotter.decodedData[i] = 1000000;
                int startOfWhiteSpace = i;
                dataChannelIndexEnd = 0;
                dataCounter = 0;
                dummyCounter = 0;
                numberOfRefClocks = 0;
                if (SS[i] == ssPolActive && SS[previousIndex] != ssPolActive && LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex] || !LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex] && i > LogicAnalyzer.memoryLocationOfRefLine)
                {
                    startOfWhiteSpace = i;
                    while (SS[i] == ssPolActive)
                    {
                        // Only sampling edges count. dataChannelIndexEnd counts edges in the frame
                        // and dummyCounter counts edges since the last word. A bit is taken once
                        // the first exceeds SPIStartAtClockEdgeToDecode and the second exceeds
                        // SPIClockCyclesBetweenWords. With a gap of 2, the first two edges after a
                        // word are skipped and the third is the next word's first bit.
                        if (SCLK[i] == ssActive && SCLK[previousIndex] == makeZeroClockHigh)
                        {
                            dataChannelIndexEnd++;
                            dummyCounter++;
                            if (dataChannelIndexEnd > LogicAnalyzer.SPIStartAtClockEdgeToDecode[groupIndex] && dummyCounter > LogicAnalyzer.SPIClockCyclesBetweenWords[groupIndex])
                            {
                                int j = dataCounter;
                                // MSB first reverses the weight, so with 8 bits the first bit
                                // weighs 2^7.
                                if (LogicAnalyzer.isMSBTranferedFirst[groupIndex])
                                {
                                    j = LogicAnalyzer.numberOfBitsToDecode[groupIndex] - 1 - dataCounter;
                                }

                                if (LogicAnalyzer.protocolCode[groupIndex] == 0) // normal SPI
                                {
                                    if (dataChannel[i])
                                    {
                                        numberOfRefClocks = (int)(numberOfRefClocks + Math.Pow(2, j));
                                    }
                                }
                                else // QSPI has four IO ports
                                {
                                    // QSPI takes a nibble per edge: IO0 to IO3 weigh 1, 2, 4 and 8
                                    // times 16^j. Two MSB-first clocks carrying A and then 5 give
                                    // 0xA5, which is 165.
                                    j *= 4;
                                    if (IO0[i])
                                    {
                                        numberOfRefClocks = (int)(numberOfRefClocks + Math.Pow(2, j));
                                    }
                                    if (IO1[i])
                                    {
                                        numberOfRefClocks = (int)(numberOfRefClocks + 2 * Math.Pow(2, j));
                                    }
                                    if (IO2[i])
                                    {
                                        numberOfRefClocks = (int)(numberOfRefClocks + 4 * Math.Pow(2, j));
                                    }
                                    if (IO3[i])
                                    {
                                        numberOfRefClocks = (int)(numberOfRefClocks + 8 * Math.Pow(2, j));
                                    }
                                }

                                dataCounter++;
                                // A complete word: its first sample stays 1000000, which marks the
                                // boundary, and the samples after it up to the current edge get
                                // the value. The next word starts at this edge.
                                if (dataCounter == LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                                {
                                    logicPlotter.decodedData[startOfWhiteSpace] = 1000000;
                                    for (int s = (startOfWhiteSpace + 1); s < i; s++)
                                    {
                                        logicPlotter.decodedData[s] = numberOfRefClocks;
                                    }

                                    startOfWhiteSpace = i;
                                    dataCounter = 0;
                                    numberOfRefClocks = 0;
                                    dummyCounter = 0;
                                }
                            }
                        }

                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        i++;
                        previousIndex = i - 1;
                    }

                    // Chip select ended mid-word, so the partial word is shown as empty.
                    if (dataCounter != 0)
                    {
                        for (int s = startOfWhiteSpace; s < i; s++)
                            logicPlotter.decodedData[s] = 1000000;
                        startOfWhiteSpace = i; // just extending the canvas with white pixels
                        dataCounter = 0;
                        numberOfRefClocks = 0;
                        dummyCounter = 0;
                    }
                }
            }

            // Reduces samples to columns. Each column takes the sample at its position, but if
            // that equals the previous column's value, the samples between the two positions are
            // scanned and the first different value is used, so short words and gaps still appear.
            int previousMemoryPosition = 0;
            int tempValue2 = 0;
            for (int x = 0; x < plotterWidth; x++)
            {
                int position = (int)(LogicAnalyzer.memoryOffset + x * LogicAnalyzer.memorySpan / plotterWidth);
                mixedSignal[x] = logicPlotter.decodedData[position];
                if (tempValue2 == mixedSignal[x])
                {
                    for (int j = previousMemoryPosition; j < position; j++)
                    {
                        if (logicPlotter.decodedData[j] != mixedSignal[x])
                        {
                            mixedSignal[x] = logicPlotter.decodedData[j];
                            break;
                        }
                    }
                }

                tempValue2 = mixedSignal[x];
                previousMemoryPosition = position;
            }

            return mixedSignal;
        }

        /// <summary>
        /// Decodes an I2C group. After SDA falls while SCL is high (the start condition), bytes are
        /// read MSB first on SCL rising edges until SDA rises while SCL is high (stop). Each byte
        /// fills the samples it spans. The ninth clock gives an acknowledge marker, and start,
        /// repeated start and stop get their own codes, shown by updateImage as S, SR, A, N and P.
        /// </summary>
        private int[] decodeI2C(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            int sdaIndex = 0;
            int sclIndex = 0;
            int temporaryIntegerNumber = 0;
            int tempValue = 0;
            // SCL and SDA are found by channel name; a missing one stays at channel 0.
            for (int x = 0; x < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; x++)
            {
                int channelIndex = LogicAnalyzer.groups[groupIndex, x];
                string channelName = LogicAnalyzer.protocol[groupIndex, channelIndex];
                if (channelName == "SCL")
                {
                    sclIndex = LogicAnalyzer.groups[groupIndex, x];
                }
                else if (channelName == "SDA")
                {
                    sdaIndex = LogicAnalyzer.groups[groupIndex, x];
                }
            }

            bool[] SCL = new bool[LogicAnalyzer.memory]; // array to store the clock channel
            bool[] SDA = new bool[LogicAnalyzer.memory]; // array to store the data channel
            // Same channel-to-window mapping as in decodeSPI.
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (sclIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> sclIndex) % 2) == 1)
                        {
                            SCL[x] = true;
                        }
                        else
                        {
                            SCL[x] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (sclIndex < 16)
                    {
                        int channelOffset = sclIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                SCL[x] = true;
                            }
                            else
                            {
                                SCL[x] = false;
                            }
                        }
                    }
                    else if (sclIndex < 24)
                    {
                        int channelOffset = sclIndex - 16;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                            {
                                SCL[x] = true;
                            }
                            else
                            {
                                SCL[x] = false;
                            }
                        }
                    }
                    else
                    {
                        int channelOffset = sclIndex - 24;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                            {
                                SCL[x] = true;
                            }
                            else
                            {
                                SCL[x] = false;
                            }
                        }
                    }
                }
                else
                {
                    // compensated for the 16 bit memory
                    int channelOffset = sclIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                        {
                            SCL[x] = true;
                        }
                        else
                        {
                            SCL[x] = false;
                        }
                    }
                }

                if (sdaIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> sdaIndex) % 2) == 1)
                        {
                            SDA[x] = true;
                        }
                        else
                        {
                            SDA[x] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (sdaIndex < 16)
                    {
                        int channelOffset = sdaIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                SDA[x] = true;
                            }
                            else
                            {
                                SDA[x] = false;
                            }
                        }
                    }
                    else if (sdaIndex < 24)
                    {
                        int channelOffset = sdaIndex - 16;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                            {
                                SDA[x] = true;
                            }
                            else
                            {
                                SDA[x] = false;
                            }
                        }
                    }
                    else
                    {
                        int channelOffset = sdaIndex - 24;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                            {
                                SDA[x] = true;
                            }
                            else
                            {
                                SDA[x] = false;
                            }
                        }
                    }
                }
                else
                {
                    // compensated for the 16 bit memory
                    int channelOffset = sdaIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                        {
                            SDA[x] = true;
                        }
                        else
                        {
                            SDA[x] = false;
                        }
                    }
                }
            }
            else
            {
                int channelOffset = sclIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        SCL[x] = true;
                    }
                    else
                    {
                        SCL[x] = false;
                    }
                }

                channelOffset = sdaIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        SDA[x] = true;
                    }
                    else
                    {
                        SDA[x] = false;
                    }
                }
            }

            int startOfWhiteSpace = 0;
            int endOfWhiteSpace = 0;
            int numberOfRefClocks = 0;
            int counter = 0;
            bool ack = true;
            bool startIsNew = false;
            int halfClockCount = 0;
            for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
            {
                int previousIndex = i - 1;
                logicPlotter.decodedData[i] = 1000000;
                int lastWhitespacePosition = i;
                bool ackState = true;
                counter = 0;
                numberOfRefClocks = 0;
                // Start: code 1000001 covers the samples while SCL stays high after SDA falls.
                if (SDA[i] == false && SDA[previousIndex] == true && SCL[i] == true)
                {
                    ack = true;
                    while (SCL[i])
                    {
                        logicPlotter.decodedData[i] = 1000001;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        i++;
                    }

                    lastWhitespacePosition = i;
                    // Runs until SDA rises while SCL is high.
                    while ((SDA[i] != true || SCL[i] != true || SDA[previousIndex] != false))
                    {
                        // SDA falling while SCL is high inside a transfer is a repeated start. The
                        // partial byte is cleared, the first byte after it is again treated as the
                        // address byte, and samples are marked 1000004 until the next rising
                        // clock.
                        if (SDA[i] == false && SDA[previousIndex] == true && SCL[i] == true)
                        {
                            startIsNew = true;
                            ack = true;
                            numberOfRefClocks = 0;
                            counter = 0;
                            for (int z = lastWhitespacePosition + 1; z < i; z++)
                            {
                                logicPlotter.decodedData[z] = 1000000;
                            }

                            lastWhitespacePosition = i;
                            logicPlotter.decodedData[i] = 1000004; // to change state
                            if (i >= LogicAnalyzer.memory - 2)
                            {
                                break; // the analog array overflow love
                            }

                            i++;
                            continue;
                        }

                        // Bits are taken on SCL rising edges when the group is synced with the
                        // enable line or past the reference line. The first eight go MSB first
                        // into the byte, with 7 - counter giving the weight.
                        if ((LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex] || i > LogicAnalyzer.memoryLocationOfRefLine) && SCL[i] && !SCL[previousIndex])
                        {
                            startIsNew = false;
                            int reverseCounter = 7 - counter; // counter from right to left so must subtract from 7
                            if (counter < 8)
                            {
                                if (SDA[i])
                                {
                                    numberOfRefClocks = (int)(numberOfRefClocks + Math.Pow(2, reverseCounter));
                                }
                            }

                            counter++;
                            if (counter == 8)
                            {
                                startOfWhiteSpace = i;
                                // ack is true only for the first byte after a start. With command
                                // decoding, that byte gets 500000 added, and updateImage shows it
                                // with R: or W: and halved: 0xA0 shows as W: 80.
                                if (LogicAnalyzer.I2CdecodeCommandBytes[groupIndex])
                                {
                                    if (ack)
                                    {
                                        numberOfRefClocks = 500000 + numberOfRefClocks;
                                    }
                                }

                                ack = false;
                            }

                            // Ninth clock: SDA low is an acknowledge (1000002, A) and high is not
                            // (1000003, N). The byte value fills from the previous boundary to
                            // this edge, and the marker runs on for half the spacing between the
                            // eighth and ninth edges.
                            if (counter == 9)
                            {
                                endOfWhiteSpace = i;
                                if (SDA[i])
                                {
                                    ackState = false;
                                }
                                else
                                {
                                    ackState = true;
                                }

                                temporaryIntegerNumber = i;
                                for (int z = lastWhitespacePosition; z < temporaryIntegerNumber; z++)
                                {
                                    logicPlotter.decodedData[z] = numberOfRefClocks;
                                }

                                halfClockCount = (endOfWhiteSpace - startOfWhiteSpace) / 2; // to sync the ack bit to the middle of the bit cell
                                lastWhitespacePosition = i + halfClockCount;
                                if (lastWhitespacePosition == LogicAnalyzer.memory - 1)
                                {
                                    // something is wrong
                                    break;
                                }

                                if (ackState)
                                {
                                    for (int z = temporaryIntegerNumber; z < lastWhitespacePosition; z++)
                                    {
                                        logicPlotter.decodedData[z] = 1000002;
                                    }
                                }
                                else
                                {
                                    for (int z = temporaryIntegerNumber; z < lastWhitespacePosition; z++)
                                    {
                                        logicPlotter.decodedData[z] = 1000003;
                                    }
                                }

                                counter = 0;
                                numberOfRefClocks = 0;
                            }
                        }

                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        i++;
                        // After a repeated start, every sample is marked 1000004 until the first
                        // rising clock clears startIsNew.
                        if (startIsNew)
                        {
                            logicPlotter.decodedData[i] = 1000004;
                        }

                        previousIndex = i - 1;
                    }

                    // A stop in the middle of a byte leaves that byte shown as empty.
                    if (counter != 0)
                    {
                        for (int z = lastWhitespacePosition; z < i; z++)
                            logicPlotter.decodedData[z] = 1000000;
                        lastWhitespacePosition = i; // just extending the canvas with white pixels
                        counter = 0;
                        numberOfRefClocks = 0;
                    }

                    // The stop marker 1000005 covers halfClockCount samples past the stop, half
                    // the last measured bit spacing.
                    i += halfClockCount;
                    if (i >= LogicAnalyzer.memory - 2)
                    {
                        break; // the analog array overflow love
                    }

                    for (int z = i - halfClockCount; z < i; z++)
                    {
                        logicPlotter.decodedData[z] = 1000005;
                    }
                }
            }

            // Same column reduction as in decodeSPI.
            int previousMemoryPosition = 0;
            for (int x = 0; x < plotterWidth; x++)
            {
                int position = (int)(LogicAnalyzer.memoryOffset + x * LogicAnalyzer.memorySpan / plotterWidth);
                mixedSignal[x] = decodedData[position];
                if (tempValue == mixedSignal[x])
                {
                    for (int j = previousMemoryPosition; j < position; j++)
                    {
                        if (decodedData[j] != mixedSignal[x])
                        {
                            mixedSignal[x] = decodedData[j];
                            break;
                        }
                    }
                }

                tempValue = mixedSignal[x];
                previousMemoryPosition = position;
            }

            return mixedSignal;
        }

        /// <summary>
        /// Decodes a single-line character stream from the group's first channel, timed by the baud
        /// rate rather than a clock. Each falling edge starts a character, and ten positions one
        /// bit apart are sampled from the middle of the start bit: eight data bits, a parity bit
        /// and one more. Characters closer together than the guard interval end decoding with code
        /// 1000007 (GE), and a parity mismatch gives 1000006 (PE).
        /// </summary>
        private int[] decodeSIM(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];
            bool[] data = new bool[LogicAnalyzer.memory]; // array to store the data1 channel
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> dataIndex) % 2) == 1)
                        {
                            data[x] = true;
                        }
                        else
                        {
                            data[x] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int channelOffset = dataIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                data[x] = true;
                            }
                            else
                            {
                                data[x] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int channelOffset = dataIndex - 16;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                            {
                                data[x] = true;
                            }
                            else
                            {
                                data[x] = false;
                            }
                        }
                    }
                    else
                    {
                        int channelOffset = dataIndex - 24;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                            {
                                data[x] = true;
                            }
                            else
                            {
                                data[x] = false;
                            }
                        }
                    }
                }
                else
                {
                    // do the 16 bit shift here
                    int channelOffset = dataIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                        {
                            data[x] = true;
                        }
                        else
                        {
                            data[x] = false;
                        }
                    }
                }
            }
            else
            {
                int channelOffset = dataIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        data[x] = true;
                    }
                    else
                    {
                        data[x] = false;
                    }
                }
            }

            int tempInteger = 0;
            int lastWhitespacePosition = 0;
            int bitCount = 0;
            int insideBytePosition = 0;
            int dataPresent = 0;
            // quantity2 is samples per bit, the bit time 1 / baud divided by the clock period in
            // seconds: 104 for 9600 baud and a 1000 ns clock.
            double quantity = 1 / (double)LogicAnalyzer.baudRate[groupIndex];
            double quantity1 = (double)(LogicAnalyzer.clockPeriod) / 1000000000;
            int quantity2 = (int)(quantity / quantity1);
            // Minimum spacing between character starts: 11 bit times, or 12 when the guard time is
            // not one bit.
            int quantity3 = 11 * quantity2;
            if (!LogicAnalyzer.SIMGuardTimeIsOneBit[groupIndex])
            {
                quantity3 = 12 * quantity2;
            }
            // Starting one guard interval before sample 0 lets the first character pass the
            // spacing check.
            lastWhitespacePosition = -quantity3;

            int startOfTheMemoryNumber = LogicAnalyzer.memoryLocationOfRefLine + 1; // if its set then skip one therotically byte from the beginning of the memory
            // When synced with the enable line, decoding starts at sample 1; otherwise it starts
            // just after the reference line.
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                startOfTheMemoryNumber = 1;
            }

            for (int i = startOfTheMemoryNumber; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                insideBytePosition = 0;
                dataPresent = 0;
                if (!data[i] && data[i - 1])
                {
                    // A start that comes too soon marks about ten bit times as 1000007, blanks the
                    // rest of memory and ends decoding.
                    if (i - lastWhitespacePosition < quantity3)
                    {
                        tempInteger = i + 10 * quantity2;
                        for (int z = i; z < tempInteger - 1; z++)
                        {
                            logicPlotter.decodedData[z] = 1000007; // to change the state
                            if (z >= LogicAnalyzer.memory - 2)
                            {
                                break; // the analog array overflow love
                            }
                        }

                        for (int z = tempInteger; z < LogicAnalyzer.memory; z++)
                        {
                            logicPlotter.decodedData[z] = 1000000;
                        }

                        break; // something very wrong and the the decoding did not work
                    }

                    lastWhitespacePosition = i;
                    // Half a bit moves to the middle of the start bit, so each step below lands in
                    // the middle of the next bit.
                    i = (int)(i + 0.5 * quantity2);
                    for (int k = 0; k < 10; k++)
                    {
                        i += quantity2;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        bitCount = insideBytePosition;
                        if (insideBytePosition < 8) // to weed out the parity bit
                        {
                            // Direct convention: high is 1, least significant bit first. Inverse
                            // convention: low is 1, most significant bit first, so position 0
                            // weighs 2^7.
                            if (LogicAnalyzer.SIMConventionIsDirect[groupIndex])
                            {
                                if (data[i])
                                {
                                    dataPresent = (int)(dataPresent + Math.Pow(2, bitCount));
                                }
                            }
                            else
                            {
                                bitCount = 7 - insideBytePosition;
                                if (!data[i])
                                {
                                    dataPresent = (int)(dataPresent + Math.Pow(2, bitCount));
                                }
                            }
                        }

                        // check the parity bit
                        if (insideBytePosition == 8 && LogicAnalyzer.SIMReportParityErrors[groupIndex])
                        {
                            // Parity: parity is true for an even count of ones in the byte. The
                            // line's parity bit, inverted under the inverse convention, must
                            // differ from it; equal values replace the byte with 1000006.
                            int sum = 0;
                            bool parity = false;
                            for (int k1 = 0; k1 < 8; k1++)
                            {
                                if (((dataPresent >> k1) % 2) == 1)
                                {
                                    sum++;
                                }
                            }

                            if (sum % 2 == 0)
                            {
                                parity = true;
                            }

                            bool parityData = data[i] ^ (!LogicAnalyzer.SIMConventionIsDirect[groupIndex]);
                            if (!(parityData ^ parity))
                            {
                                dataPresent = 1000006;
                            }
                        }

                        insideBytePosition++;
                        if (insideBytePosition == 10)
                        {
                            insideBytePosition = 0;
                        }
                    }

                    // Memory ran out mid-character, so it is blanked.
                    if (insideBytePosition != 0)
                    {
                        for (int k = lastWhitespacePosition; k < i; k++)
                            logicPlotter.decodedData[k] = 1000000;
                        lastWhitespacePosition = i; // just extending the canvas with white pixels
                        insideBytePosition = 0;
                        dataPresent = 0;
                    }
                    else
                    {
                        // A full character fills from its start edge to one guard interval later,
                        // and scanning resumes there, so edges inside that span are ignored.
                        i = lastWhitespacePosition + quantity3; // so that the number of clocks between bytes can be insured
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        for (int k = lastWhitespacePosition; k < i; k++)
                            logicPlotter.decodedData[k] = dataPresent;
                    }
                }
            }

            // Same column reduction as the other decoders.
            int previousMemoryPosition = 0;
            int tempValue3 = 0;
            for (int x = 0; x < plotterWidth; x++)
            {
                int position = (int)(LogicAnalyzer.memoryOffset + x * LogicAnalyzer.memorySpan / plotterWidth);
                mixedSignal[x] = logicPlotter.decodedData[position];
                if (tempValue3 == mixedSignal[x])
                {
                    for (int j = previousMemoryPosition; j < position; j++)
                    {
                        if (logicPlotter.decodedData[j] != mixedSignal[x])
                        {
                            mixedSignal[x] = logicPlotter.decodedData[j];
                            break;
                        }
                    }
                }

                tempValue3 = mixedSignal[x];
                previousMemoryPosition = position;
            }

            return mixedSignal;
        }

        /// <summary>
        /// Decodes a single-line group one byte at a time, least significant bit first. After the
        /// first falling edge, each falling edge is followed by a jump of half the slot time and a
        /// sample, where high means 1. Eight bits fill the samples from the first edge; too long a
        /// wait or the end of memory blanks them.
        /// </summary>
        private int[] decode1Wire(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];
            bool[] Data = new bool[LogicAnalyzer.memory]; // array to store the data1 channel
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> dataIndex) % 2) == 1)
                        {
                            Data[x] = true;
                        }
                        else
                        {
                            Data[x] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int channelOffset = dataIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int channelOffset = dataIndex - 16;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                    else
                    {
                        int channelOffset = dataIndex - 24;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                }
                else
                {
                    // do the 16 bit shift here
                    int channelOffset = dataIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                        {
                            Data[x] = true;
                        }
                        else
                        {
                            Data[x] = false;
                        }
                    }
                }
            }
            else
            {
                int channelOffset = dataIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        Data[x] = true;
                    }
                    else
                    {
                        Data[x] = false;
                    }
                }
            }

            int bitCount = 0;
            int totalCount = 0;
            int numberOfRefClocks = 0;
            // The slot time is 60 µs at the standard rate and 8 µs otherwise. quantity2 is half of
            // it in samples: 300 at the standard rate with a 100 ns clock.
            double quantity = 0.000060;
            if (!LogicAnalyzer.oneWireDataTransferRateIsStandard[groupIndex])
            {
                quantity = 0.000008;
            }

            double quantity1 = (double)(LogicAnalyzer.clockPeriod) / 1000000000;
            int quantity2 = (int)(0.5 * quantity / quantity1);
            int startOfTheMemoryNumber = LogicAnalyzer.memoryLocationOfRefLine + 1; // if its set then skip one therotically byte from the beginning of the memory
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                startOfTheMemoryNumber = 1;
            }

            for (int i = startOfTheMemoryNumber; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                totalCount = 0;
                numberOfRefClocks = 0;
                if (!Data[i] && Data[i - 1])
                {
                    int previousValue = i; // put a marker at the beginning of the low peroid
                    // Collects up to eight bits, advancing i one sample at a time between edges.
                    while (totalCount < 8) // exit the wait loop if 8 data bits have been realized
                    {
                        if (!Data[i] && Data[i - 1])
                        {
                            i += quantity2;
                            if (i >= LogicAnalyzer.memory - 2)
                            {
                                break; // the analog array overflow love
                            }

                            bitCount = totalCount;
                            if (totalCount < 8 && Data[i]) // To make sure that the 8th bit does not get decoded too
                            {
                                // this step makes LSB first and MSB second
                                numberOfRefClocks = (int)(numberOfRefClocks + Math.Pow(2, bitCount));
                            }

                            totalCount++;
                            if (totalCount == 8)
                            {
                                for (int z = previousValue; z < i; z++)
                                    logicPlotter.decodedData[z] = numberOfRefClocks;
                                totalCount = 0;
                                numberOfRefClocks = 0;
                                break; // exit the wait loop if 8 bits are realized
                            }
                        }

                        if (totalCount < 8)
                        {
                            i++;
                            // Gives up when memory ends or more than 17 half-slots have passed
                            // since the first edge, 5,100 samples in the example above.
                            if (i >= LogicAnalyzer.memory - 2 || i - previousValue > 17 * quantity2)
                            {
                                break; // the analog array overflow love
                            }
                        }
                    }

                    // Steps back one sample so that the for loop's increment resumes at the
                    // current sample.
                    i--;
                    // An incomplete byte is shown as empty.
                    if (totalCount != 0)
                    {
                        for (int z = previousValue; z < i; z++)
                            logicPlotter.decodedData[z] = 1000000;
                        previousValue = i; // just extending the canvas with white pixels
                        totalCount = 0;
                        numberOfRefClocks = 0;
                    }
                }
            }

            // Same column reduction as the other decoders.
            int previousMemoryPosition = 0;
            int tempValue3 = 0;
            for (int x = 0; x < plotterWidth; x++)
            {
                int position = (int)(LogicAnalyzer.memoryOffset + x * LogicAnalyzer.memorySpan / plotterWidth);
                mixedSignal[x] = logicPlotter.decodedData[position];
                if (tempValue3 == mixedSignal[x])
                {
                    for (int j = previousMemoryPosition; j < position; j++)
                    {
                        if (logicPlotter.decodedData[j] != mixedSignal[x])
                        {
                            mixedSignal[x] = logicPlotter.decodedData[j];
                            break;
                        }
                    }
                }

                tempValue3 = mixedSignal[x];
                previousMemoryPosition = position;
            }

            return mixedSignal;
        }

        /// <summary>
        /// Reads the group's first entry as the data channel and its second entry as a further
        /// channel, for channels below 8 outside high-speed mode, and combines the two into one
        /// level per sample.
        /// </summary>
        private int[] decodeCAN(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];

            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];
            int clockIndex = LogicAnalyzer.groups[groupIndex, 1];
            bool[] Data = new bool[LogicAnalyzer.memory]; // array to store the data1 channel
            if (!LogicAnalyzer.highSpeedMode) // no CAN in the high speed mode
            {
                if (dataIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        bool bit1;
                        bool bit2;
                        if (((logicPlotter.dataLogic2[x] >> dataIndex) % 2) == 1)
                            bit1 = true;
                        else
                            bit1 = false;

                        if (((logicPlotter.dataLogic2[x] >> clockIndex) % 2) == 1)
                            bit2 = true;
                        else
                            bit2 = false;
                        Data[x] = bit1 ^ bit2; // xor function combining clock and data
                    }
                }
            }

            return mixedSignal;
        }

        /// <summary>
        /// Decodes an RS-232 style group from its first channel. Each falling edge starts a frame,
        /// and bits are sampled in the middle of each bit time after the start bit. The data bits
        /// come first, then stop bits that must be high (1000008, SBE, on failure), then the parity
        /// bit in the last position when parity is set (1000006, PE). Frames closer together than
        /// one frame length end decoding with 1000007 (GE). The input can be glitch-filtered first.
        /// </summary>
        private int[] decodeRS232(int groupIndex)
        {
            int[] mixedSignal = new int[(int)plotterWidth];
            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];
            bool[] Data = new bool[LogicAnalyzer.memory]; // array to store the data1 channel
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic2[x] >> dataIndex) % 2) == 1)
                        {
                            Data[x] = true;
                        }
                        else
                        {
                            Data[x] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int channelOffset = dataIndex - 8;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int channelOffset = dataIndex - 16;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic4[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                    else
                    {
                        int channelOffset = dataIndex - 24;
                        for (int x = 0; x < LogicAnalyzer.memory; x++)
                        {
                            if (((logicPlotter.dataLogic3[x] >> channelOffset) % 2) == 1)
                            {
                                Data[x] = true;
                            }
                            else
                            {
                                Data[x] = false;
                            }
                        }
                    }
                }
                else
                {
                    // do the 16 bit shift here
                    int channelOffset = dataIndex - 8;
                    for (int x = 0; x < LogicAnalyzer.memory; x++)
                    {
                        if (((logicPlotter.dataLogic1[x] >> channelOffset) % 2) == 1)
                        {
                            Data[x] = true;
                        }
                        else
                        {
                            Data[x] = false;
                        }
                    }
                }
            }
            else
            {
                int channelOffset = dataIndex - 8;
                for (int x = 0; x < LogicAnalyzer.memory; x++)
                {
                    if (((highSpeedData[x] >> channelOffset) % 2) == 1)
                    {
                        Data[x] = true;
                    }
                    else
                    {
                        Data[x] = false;
                    }
                }
            }

            bool hasEvenParity = false;
            bool hasOddParity = false;
            // RS232ParityIndex: 1 is odd parity, 2 is even, 0 is none.
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 1)
                hasOddParity = true;
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 2)
                hasEvenParity = true;
            int numberOfRefClocks = 0;
            int totalCount = 0;
            int quantity = 0;
            int previousvalue = 0;
            int quantity4 = 0;
            double quantity1 = 1 / (double)LogicAnalyzer.baudRate[groupIndex];
            double quantity2 = (double)(LogicAnalyzer.clockPeriod) / 1000000000;
            // quantity3 is samples per bit, as in decodeSIM.
            int quantity3 = (int)(quantity1 / quantity2);
            int numberOfBitsToStop = 2;
            if (LogicAnalyzer.isRS232NumberOfStopBitsIs1[groupIndex])
                numberOfBitsToStop = 1;
            int parity = 1;
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 0)
                parity = 0; // no parity
            // Bit positions after the start bit: data, stop and parity bits. For example, 8 data
            // bits, 1 stop bit and parity give 10, and quantity5 is that many bit times in
            // samples.
            int totalBitLength = LogicAnalyzer.numberOfBitsToDecode[groupIndex] + numberOfBitsToStop + parity;
            int quantity5 = totalBitLength * quantity3;
            // Placing the previous frame start one frame before sample 0 lets the first edge pass
            // the spacing check.
            quantity4 = -quantity5;
            if (LogicAnalyzer.isRS232GlitchFiltered[groupIndex])
            {
                // Removes single-sample glitches: a sample takes its predecessor's level whenever
                // its two neighbours agree, so 1, 0, 1 becomes 1, 1, 1. The pass runs left to
                // right over values already filtered.
                for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
                {
                    if (!(Data[i] ^ Data[i - 1]) || !(Data[i + 1] ^ Data[i - 1]))
                        Data[i] = Data[i - 1];
                }
            }

            int startOfTheMemoryNumber = LogicAnalyzer.memoryLocationOfRefLine + 1; // if its set then skip one therotically byte from the beginning of the memory
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                startOfTheMemoryNumber = 1;
            }

            for (int i = startOfTheMemoryNumber; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                numberOfRefClocks = 0;
                quantity = 0;
                if (!Data[i] && Data[i - 1])
                {
                    // A start edge within one frame length of the previous start marks this frame
                    // as 1000007, blanks the rest of memory and stops decoding.
                    if (i - quantity4 < quantity5)
                    {
                        previousvalue = i + quantity5;
                        for (int z = i; z < previousvalue - 1; z++)
                        {
                            logicPlotter.decodedData[z] = 1000007; // to change the state
                            if (z >= LogicAnalyzer.memory - 2)
                            {
                                break; // the analog array overflow love
                            }
                        }

                        for (int z = previousvalue; z < LogicAnalyzer.memory; z++)
                        {
                            logicPlotter.decodedData[z] = 1000000;
                        }

                        break; // something very wrong and the the decoding did not work
                    }

                    quantity4 = i;
                    // Moves half a bit to the centre of the start bit, then one bit time per
                    // position.
                    i = (int)(i + 0.5 * quantity3);
                    for (int k = 0; k < totalBitLength; k++)
                    {
                        i += quantity3;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        totalCount = quantity;
                        int mf = totalCount;
                        // MSB first reverses the weights, so with 8 bits position 0 weighs 2^7.
                        if (LogicAnalyzer.isMSBTranferedFirst[groupIndex])
                        {
                            mf = LogicAnalyzer.numberOfBitsToDecode[groupIndex] - 1 - totalCount;
                        }

                        // Only the data positions add data weight; MSB-first order reverses the
                        // weights.
                        if (quantity < LogicAnalyzer.numberOfBitsToDecode[groupIndex] && Data[i])
                        {
                            numberOfRefClocks = (int)(numberOfRefClocks + Math.Pow(2, mf));
                        }

                        // The positions after the data are checked as stop bits; a low level there
                        // marks SBE (1000008).
                        if (quantity == LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                        {
                            // Position numberOfBitsToDecode must be high; a low level replaces the
                            // value with 1000008.
                            bool stateOfStop = Data[i];
                            if (!stateOfStop)
                            {
                                // something wrong
                                numberOfRefClocks = 1000000 + 8; // to indicate that some thing is wrong
                            }
                        }

                        // With two stop bits, the next position is checked the same way.
                        if (quantity == LogicAnalyzer.numberOfBitsToDecode[groupIndex] + 1 && numberOfBitsToStop == 2)
                        {
                            bool stateOfStop = Data[i];
                            if (!stateOfStop)
                            {
                                // something wrong
                                numberOfRefClocks = 1000000 + 8; // to indicate that some thing is wrong
                            }
                        }

                        // On the last position, counts the ones in the data bits. Even parity
                        // fails when the line bit equals the even flag, so an even count needs 0
                        // and an odd count needs 1. Odd parity fails when they differ.
                        if (quantity == totalBitLength - 1)
                        {
                            int numberOfSetBits = 0;
                            bool parityIsEven = false;
                            int a0 = 0;
                            while (a0 < LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                            {
                                if (((numberOfRefClocks >> a0) % 2) == 1)
                                {
                                    numberOfSetBits++;
                                }

                                a0++;
                            }

                            if (numberOfSetBits % 2 == 0)
                            {
                                parityIsEven = true;
                            }

                            if (hasEvenParity || hasOddParity)
                            {
                                bool bit = Data[i];

                                if (hasEvenParity && bit == parityIsEven)
                                {
                                    // something wrong
                                    numberOfRefClocks = 1000000 + 6; // to indicate that some thing is wrong
                                }

                                if (hasOddParity)
                                {
                                    if (bit != parityIsEven)
                                    {
                                        // something wrong
                                        numberOfRefClocks = 1000000 + 6; // to indicate that some thing is wrong
                                    }
                                }
                            }
                        }

                        quantity++;
                        if (quantity == totalBitLength)
                        {
                            quantity = 0;
                        }
                    }

                    // A frame cut off by the end of memory is blanked.
                    if (quantity != 0)
                    {
                        for (int z = quantity4; z < i; z++)
                            logicPlotter.decodedData[z] = 1000000;
                        quantity4 = i; // just extending the canvas with white pixels
                        quantity = 0;
                        numberOfRefClocks = 0;
                    }
                    else
                    {
                        // A complete frame fills its span, and scanning resumes one frame length
                        // after its start edge.
                        i = quantity4 + quantity5; // to mask the extra bits from the RS232
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break; // the analog array overflow love
                        }

                        for (int z = quantity4; z < i; z++)
                            logicPlotter.decodedData[z] = numberOfRefClocks;
                    }
                }
            }

            // Same column reduction as the other decoders.
            int previousMemoryPosition = 0;
            int tempValue4 = 0;
            for (int x = 0; x < plotterWidth; x++)
            {
                int position = (int)(LogicAnalyzer.memoryOffset + x * LogicAnalyzer.memorySpan / plotterWidth);
                mixedSignal[x] = logicPlotter.decodedData[position];
                if (tempValue4 == mixedSignal[x])
                {
                    for (int j = previousMemoryPosition; j < position; j++)
                    {
                        if (logicPlotter.decodedData[j] != mixedSignal[x])
                        {
                            mixedSignal[x] = logicPlotter.decodedData[j];
                            break;
                        }
                    }
                }

                tempValue4 = mixedSignal[x];
                previousMemoryPosition = position;
            }

            return mixedSignal;
        }

        ~logicPlotter()
        {
            GC.Collect();
        }
    }
}

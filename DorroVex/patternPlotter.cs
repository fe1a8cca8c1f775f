using System;

namespace DorroVex {
    public partial class patternPlotter : System.Windows.Controls.UserControl {
        /// <summary>
        /// The nine vertical grid lines; getGridLines removes the previous set from screenGrid and
        /// creates a new set on every refresh.
        /// </summary>
        private System.Windows.Shapes.Line[] vertical;
        /// <summary>
        /// Set whenever a computed pixel index is clamped to maxPixNumber; updateImage then stops
        /// after the current slot, so no further items are drawn in that frame.
        /// </summary>
        private bool maxPixelNumberReached;
        /// <summary>
        /// Sized to maxPixNumber and reallocated by update whenever the plot is resized;
        /// zeroHistoryPixels clears it.
        /// </summary>
        private byte[] historyPixels;
        /// <summary>
        /// Sample bytes read by the high-speed trigger checks, which take bit n of a byte as one
        /// channel's level; it holds 2 × memorySize entries.
        /// </summary>
        private byte[] tempDataLogic;
        /// <summary>
        /// Width in columns of the slanted transition drawn where a bus value changes. It starts at
        /// 4, and each change recomputes it as one tenth of the segment just finished, capped at 6;
        /// because it is a field, the last value carries into the next slot and the next frame and
        /// sets the column where that scan begins.
        /// </summary>
        private int transitionNumberOfPixels;
        /// <summary>
        /// Direction, in rows, of the vertical edge drawn at a level change: -1 walks up from the
        /// new low pixel when the level was high before, +1 walks down from the new high pixel when
        /// it was low, so the edge always joins both levels.
        /// </summary>
        private int polarity;
        /// <summary>
        /// Gap in pixel rows between slots (6); it also offsets the clock strip and every trace
        /// from the top of its slot.
        /// </summary>
        private int distanceBetweenTwoSlots;
        /// <summary>
        /// Height in rows between the high and low clock levels (22); the first item slot starts at
        /// this row.
        /// </summary>
        private int clockHeight;
        /// <summary>
        /// Number of pixels in the plot, width × height; it stays 0 until update first sizes the
        /// plot from the real width.
        /// </summary>
        private int pixelSize;
        /// <summary>
        /// Alpha used for the highlighted or undimmed traces; dimIntensity below is used for the
        /// rest.
        /// </summary>
        private int fullIntensity;
        private int dimIntensity;
        /// <summary>
        /// Byte count of one frame (4 × pixelSize); pixel indices past it are clamped and
        /// maxPixelNumberReached is set.
        /// </summary>
        private int maxPixNumber;
        /// <summary>
        /// Row just below the last slot drawn, published after each frame for other code.
        /// </summary>
        public static int verticalMax;
        /// <summary>
        /// Alpha for the clock strip in the current frame, chosen from trigger mode and
        /// highlighting.
        /// </summary>
        private int alphaClock;
        /// <summary>
        /// Alpha per list item, indexed like PatternGenerator's item arrays; only the entries of
        /// visible items are set each frame.
        /// </summary>
        private int[] alpha;
        /// <summary>
        /// One decoded value per memory sample for the group being decoded, overwritten by each
        /// decoder call. Ordinary values are data words; 1000000 means no data and draws a middle
        /// line, 1000001 to 1000007 are shown as the label texts S, A, N, SR, P, PE and GE, and
        /// 500000 to 699998 are shown with a W: or R: prefix.
        /// </summary>
        public static int[] decodedData;
        /// <summary>
        /// Level of each channel per screen column, indexed [channel, column], filled by getBits so
        /// that short pulses stay visible.
        /// </summary>
        public static bool[,] bitValue;
        /// <summary>
        /// Synthetic clock level per screen column, rebuilt at the start of every updateImage call.
        /// </summary>
        public static bool[] clock;
        /// <summary>
        /// Label text per group and column, indexed [group, column], filled for boxed bus segments
        /// so other code can look up the value shown at a column.
        /// </summary>
        public static string[,] plotlabels;

        /// <summary>
        /// Current plot size in pixels; update replaces the width with
        /// PatternGenerator.actualPlotterWidth and sets it to 0 while the state list is shown,
        /// which sends the next visible tick through the resize branch.
        /// </summary>
        public static double plotterWidth = 1200d;
        public static double plotterHeight = 477d;
        public static int valueOfTheDataAtTheTrigger = 0;
        public static bool singleTriggerdatahasbeencaptured = false;

        /// <summary>
        /// Sets drawing defaults, allocates the decode buffers and hooks the control to the shared
        /// refresh timer. InitializeComponent must run before the named elements such as img or
        /// screenGrid can be used. The owner window is looked up in the Loaded handler rather than
        /// here, because Window.GetWindow only finds it once the control sits in a window's tree;
        /// closing that window removes update from timer.refresh so the static event stops calling
        /// into this control.
        /// </summary>
        public patternPlotter() {
            this.transitionNumberOfPixels = 4;
            this.polarity = -1;
            this.fullIntensity = 255;
            this.dimIntensity = 150;
            System.Windows.RoutedEventHandler eventHandler = null;
            this.InitializeComponent();
            // These limits are static on PatternGenerator, so creating this control changes the
            // channel and group counts for every piece of code that reads them.
            if(calibrate.CH32Bits) {
                PatternGenerator.maxNumberOfChannels = 32;
                PatternGenerator.maxNumberOfGroups = 32;
            }
            this.vertical = new System.Windows.Shapes.Line[9];
            // One alpha slot per possible list item, so alpha[item] can be indexed with the same
            // item numbers as PatternGenerator's colour and height arrays.
            this.alpha = new int[PatternGenerator.maxNumberOfItemsInTheListBox];
            // pixelSize has not been assigned yet and is 0, so maxPixNumber and historyPixels
            // start empty; update sizes them from the real width before the first draw.
            this.maxPixNumber = 4 * this.pixelSize;
            this.historyPixels = new byte[this.maxPixNumber];
            this.zeroHistoryPixels();
            SignalGenerator.reset();
            patternPlotter.plotterWidth = 1200d;
            patternPlotter.plotterHeight = 487d;
            this.clockHeight = 22;
            this.distanceBetweenTwoSlots = 6;
            // Both per-sample buffers hold 2 × memorySize entries; the decoders index decodedData
            // by memory sample number.
            this.tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            patternPlotter.decodedData = new int[2 * SignalGenerator.memorySize];

            // update runs on every tick of the shared timer and does all the drawing for this
            // control.
            timer.refresh += new System.EventHandler(this.update);

            if(eventHandler == null) {
                // The handler is a lambda so it can capture this control; the null check above is
                // true on every construction because eventHandler was just set to null.
                eventHandler = (object sender, System.Windows.RoutedEventArgs e) => {
                    System.Windows.Window window = System.Windows.Window.GetWindow(this);
                    System.EventHandler closedHandler = null;
                    if(window != null) {
                        System.Windows.Window ownerWindow = window;
                        if(closedHandler == null) {
                            closedHandler = (object sender2, System.EventArgs e2) => {
                                // A new delegate for the same method and target compares equal to
                                // the one that was added, so this removes the earlier
                                // subscription.
                                timer.refresh -= (new System.EventHandler(this.update));
                                return;
                            };
                        }
                        ownerWindow.Closed += closedHandler;
                    }
                    return;
                };
            }
            // Hooking Loaded defers the window lookup until the control is attached to a window.
            base.Loaded += eventHandler;
        }


        /// <summary>
        /// Paints one full frame. It clears screenGrid (labels, image and grid lines), picks the
        /// visible items, sets each trace's alpha, draws the clock strip, then walks the visible
        /// items top to bottom, one per slot, and finally writes the pixel array into a new
        /// WriteableBitmap. A pixel at column x and row y starts at byte 4 × (x + y × plotterWidth)
        /// in blue, green, red, alpha order; for width 1200 the pixel at x 10, y 34 starts at byte
        /// 163240. It relies on update having sized bitValue, clock and plotlabels to the current
        /// width first.
        /// </summary>
        private void updateImage() {
            this.screenGrid.Children.Clear();
            // labelCoding stays invisible unless a boxed group slot gives it a colour further
            // down.
            this.labelCoding.Foreground = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
            this.maxPixelNumberReached = false;
            // Widest label seen in this frame, measured text width plus 20; it starts at 21 and is
            // published at the end of the frame.
            int maxLabelWidth = 21;
            int rowTop = 0;
            int pixelIndex = 0;
            bool previousLevel = false;
            bool olderLevel = false;
            // A new bitmap is made every frame at 96 dpi, with one Bgra32 pixel per plot pixel.
            System.Windows.Media.Imaging.WriteableBitmap writeableBitmap = new System.Windows.Media.Imaging.WriteableBitmap((int)this.img.Width, (int)this.img.Height, 96.0, 96.0, System.Windows.Media.PixelFormats.Bgra32, null);
            System.Windows.Int32Rect sourceRect = new System.Windows.Int32Rect(0, 0, (int)this.img.Width, (int)this.img.Height);
            System.Windows.Media.RenderOptions.SetBitmapScalingMode(this.img, System.Windows.Media.BitmapScalingMode.HighQuality);


            // Bgra32 has 32 bits per pixel, so dividing by 4 gives width × height × 8 bytes;
            // WritePixels with a stride of 4 × width reads only the first width × height × 4 of
            // them.
            byte[] pixels = new byte[(int)this.img.Width * (int)this.img.Height * writeableBitmap.Format.BitsPerPixel / 4];
            // Fractional part of the scroll offset, e.g. memoryOffset 10.25 gives 0.25; it shifts
            // the clock phase when the view is scrolled by part of a sample.
            double offsetFraction = (double)PatternGenerator.memoryOffset - (int)PatternGenerator.memoryOffset;
            int clockEdgeCount = 1;
            bool clockLevel = false;
            int lastVisibleItem = 0;
            int accumulatedHeight = 0;
            int itemIndex;
            // Sums item heights from the first scrolled-in item until they pass the plot height.
            // With items of 40 rows and a height of 487, the 13th item brings the sum to 520 and
            // ends the loop; the increment below turns lastVisibleItem into an exclusive bound, so
            // that partly visible item is still included.
            for(itemIndex = (int)PatternGenerator.scrollerOffset; itemIndex < PatternGenerator.numberOfItemsInTheListBox; itemIndex++) {
                accumulatedHeight += PatternGenerator.itemHeight[itemIndex];
                lastVisibleItem = itemIndex;
                if((double)accumulatedHeight > patternPlotter.plotterHeight) {
                    break;
                }
            }
            // With an empty list the loop never runs and the bound stays 0, so no item slot is
            // drawn.
            if(PatternGenerator.numberOfItemsInTheListBox > 0) {
                lastVisibleItem++;
            }
            // The first column's clock level is forced high; each later column copies the one
            // before until an edge flips it.
            patternPlotter.clock[0] = true;
            this.alphaClock = this.fullIntensity;
            // In normal trigger mode the clock strip is dimmed, unless clock highlighting sets it
            // back to full just below.
            if(Oscilloscope.normalTrigger) {
                this.alphaClock = this.dimIntensity;
            }
            // Highlighting: when the clock is selected, every visible item is dimmed and the clock
            // stays at full alpha. Otherwise items get full alpha until one has dimColorChange
            // set; then all visible items and the clock are dimmed, and the slot loop later gives
            // that one item full alpha again.
            if(PatternGenerator.clockColorChange) {
                this.alphaClock = this.fullIntensity;
                for(int j = (int)PatternGenerator.scrollerOffset; j < lastVisibleItem; j++) {
                    this.alpha[j] = this.dimIntensity;
                }
            } else {
                for(int k = (int)PatternGenerator.scrollerOffset; k < lastVisibleItem; k++) {
                    if(PatternGenerator.dimColorChange[k]) {
                        for(int l = (int)PatternGenerator.scrollerOffset; l < lastVisibleItem; l++) {
                            this.alpha[l] = this.dimIntensity;
                        }
                        this.alphaClock = this.dimIntensity;
                        break;
                    }
                    this.alpha[k] = this.fullIntensity;
                }
            }
            // Builds the clock with at most one toggle per column. The position is twice the
            // sample index under the column plus the fractional offset, so each sample is worth
            // two edges, one full period. With width 1200 and memorySize × zoom of 600, columns 2,
            // 3, 4 and 5 reach positions 2, 2, 4 and 4, passing edge counts 1, 2, 3 and 4, so
            // their levels go false, true, false, true. When samples are narrower than a column,
            // edges beyond one per column are dropped.
            for(int column = 1; column < (int)patternPlotter.plotterWidth; column++) {
                double clockPosition = 2.0 * (double)((int)((double)column * (double)SignalGenerator.memorySize * (double)PatternGenerator.logicZoomFactor / patternPlotter.plotterWidth) + offsetFraction);
                patternPlotter.clock[column] = patternPlotter.clock[column - 1];
                if(clockPosition >= (double)clockEdgeCount) {
                    patternPlotter.clock[column] = clockLevel;
                    clockEdgeCount++;
                    clockLevel = !clockLevel;
                }
            }
            previousLevel = patternPlotter.clock[0];
            olderLevel = previousLevel;
            int clockDashPhase = 1;
            // Draws the clock strip. Each column sets one pixel at the high row (the gap, 6) or at
            // the low row 22 rows further down, shades the area below a high level at a quarter of
            // the alpha, and draws a vertical edge wherever the level differs from the previous
            // column.
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int clockRow = 1;
                if(patternPlotter.clock[column]) {
                    clockRow = 0;
                }
                // clockRow is 0 for high and 1 for low, so a low column 5 starts at byte 4 × (5 +
                // 28 × width).
                pixelIndex = 4 * (column + (clockRow * this.clockHeight + this.distanceBetweenTwoSlots) * (int)patternPlotter.plotterWidth);
                pixels[pixelIndex] = PatternGenerator.blueColorClock;
                pixels[pixelIndex + 1] = PatternGenerator.greenColorClock;
                pixels[pixelIndex + 2] = PatternGenerator.redColorClock;
                pixels[pixelIndex + 3] = (byte)this.alphaClock;
                // While the clock stays high, the rows down to the low level are shaded with a
                // quarter of the alpha, e.g. 255 gives 63.
                if(column != 0) {
                    if(patternPlotter.clock[column]) {
                        if(previousLevel) {
                            for(int row = 1; row < this.clockHeight; row++) {
                                int fillIndex = pixelIndex + 4 * row * (int)patternPlotter.plotterWidth;
                                pixels[fillIndex] = PatternGenerator.blueColorClock;
                                pixels[fillIndex + 1] = PatternGenerator.greenColorClock;
                                pixels[fillIndex + 2] = PatternGenerator.redColorClock;
                                pixels[fillIndex + 3] = (byte)(this.alphaClock / 4);
                            }
                        }
                    }
                    // If the column before was also an edge, this edge is dotted on every third
                    // row and its first row rotates by one, so the dots of neighbouring edges are
                    // offset from each other instead of lining up.
                    if(patternPlotter.clock[column] ^ previousLevel) {
                        int dashStep = 1;
                        if(previousLevel ^ olderLevel) {
                            dashStep = 3;
                            clockDashPhase++;
                            clockDashPhase %= dashStep;
                        }
                        // An edge after a high level is drawn upward from the new low pixel; one
                        // after a low level is drawn downward from the new high pixel.
                        if(previousLevel) {
                            this.polarity = -1;
                        } else {
                            this.polarity = 1;
                        }
                        for(int dashRow = clockDashPhase; dashRow < this.clockHeight; dashRow += dashStep) {
                            int dashIndex = pixelIndex + 4 * this.polarity * dashRow * (int)patternPlotter.plotterWidth;
                            pixels[dashIndex] = PatternGenerator.blueColorClock;
                            pixels[dashIndex + 1] = PatternGenerator.greenColorClock;
                            pixels[dashIndex + 2] = PatternGenerator.redColorClock;
                            pixels[dashIndex + 3] = (byte)this.alphaClock;
                        }
                    }
                    // previousLevel and olderLevel are not reset before the item slots, so column
                    // 1 of each trace is compared against the last level of the trace drawn above
                    // it.
                    olderLevel = previousLevel;
                    previousLevel = patternPlotter.clock[column];
                }
            }
            // Item slots start just below the clock strip.
            rowTop = this.clockHeight;
            for(int item = (int)PatternGenerator.scrollerOffset; item < lastVisibleItem; item++) {
                // Stops once a slot would begin less than two gaps above the bottom of the plot.
                if(rowTop > (int)patternPlotter.plotterHeight - 2 * this.distanceBetweenTwoSlots) {
                    break;
                }
                // Each item's height includes the gap, so the drawable height is 6 rows less; an
                // item height of 40 gives a trace spanning 34 rows.
                int slotHeight = PatternGenerator.itemHeight[item] - this.distanceBetweenTwoSlots;
                // Byte offset from a trace's high row down to its low row, slotHeight rows below.
                int lowOffset = 4 * slotHeight * (int)patternPlotter.plotterWidth;
                int levelOffset = 0;
                int slotDashPhase = 1;
                // The item that caused the dimming is drawn at full alpha, so it stands out from
                // the dimmed rest.
                if(PatternGenerator.dimColorChange[item]) {
                    this.alpha[item] = this.fullIntensity;
                }
                // A list entry below maxNumberOfChannels is one channel, drawn as a two-level
                // trace; larger entries name a group.
                if(PatternGenerator.plotterList[item] < PatternGenerator.maxNumberOfChannels) {
                    for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                        levelOffset = lowOffset;
                        if(patternPlotter.bitValue[PatternGenerator.plotterList[item], column]) {
                            levelOffset = 0;
                        }
                        // The high level sits at row rowTop + 2 × gap and the low level slotHeight
                        // rows lower: with rowTop 22 and gap 6 the high row is 34, and with
                        // slotHeight 34 the low row is 68.
                        pixelIndex = 4 * rowTop * (int)patternPlotter.plotterWidth + levelOffset + 4 * (column + 2 * this.distanceBetweenTwoSlots * (int)patternPlotter.plotterWidth);
                        // Clamping keeps the write inside the frame and ends the drawing after
                        // this slot.
                        if(pixelIndex > this.maxPixNumber) {
                            pixelIndex = this.maxPixNumber;
                            this.maxPixelNumberReached = true;
                        }
                        pixels[pixelIndex] = PatternGenerator.blueColor[item];
                        pixels[pixelIndex + 1] = PatternGenerator.greenColor[item];
                        pixels[pixelIndex + 2] = PatternGenerator.redColor[item];
                        pixels[pixelIndex + 3] = (byte)this.alpha[item];
                        // Same high-level shading and edge drawing as for the clock strip, using
                        // the item's own colour and alpha.
                        if(column != 0) {
                            if(patternPlotter.bitValue[PatternGenerator.plotterList[item], column]) {
                                if(previousLevel) {
                                    for(int row = 1; row < slotHeight; row++) {
                                        int fillIndex = pixelIndex + 4 * row * (int)patternPlotter.plotterWidth;
                                        pixels[fillIndex] = PatternGenerator.blueColor[item];
                                        pixels[fillIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[fillIndex + 2] = PatternGenerator.redColor[item];
                                        pixels[fillIndex + 3] = (byte)(this.alpha[item] / 4);
                                    }
                                }
                            }
                            if(patternPlotter.bitValue[PatternGenerator.plotterList[item], column] ^ previousLevel) {
                                int dashStep = 1;
                                if(previousLevel ^ olderLevel) {
                                    dashStep = 3;
                                    slotDashPhase++;
                                    slotDashPhase %= dashStep;
                                }
                                if(previousLevel) {
                                    this.polarity = -1;
                                } else {
                                    this.polarity = 1;
                                }
                                for(int dashRow = slotDashPhase; dashRow < slotHeight; dashRow += dashStep) {
                                    int dashIndex = pixelIndex + 4 * this.polarity * dashRow * (int)patternPlotter.plotterWidth;
                                    pixels[dashIndex] = PatternGenerator.blueColor[item];
                                    pixels[dashIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[dashIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[dashIndex + 3] = (byte)this.alpha[item];
                                }
                            }
                            olderLevel = previousLevel;
                            previousLevel = patternPlotter.bitValue[PatternGenerator.plotterList[item], column];
                        }
                    }
                } else {
                    // The group number is the entry divided by maxNumberOfChannels + 1; with 32
                    // channels, entries 33 to 65 map to group 1.
                    int group = PatternGenerator.plotterList[item] / (PatternGenerator.maxNumberOfChannels + 1);
                    // One value per column, which for protocol groups may include the marker
                    // codes.
                    int[] values = this.decodeGroupsForPlotting(group);
                    // Analog view: values are scaled so that 2^bits steps fill slotHeight rows,
                    // e.g. 8 bits in 34 rows gives 34 / 256, about 0.133 rows per step.
                    if(PatternGenerator.isGroupDisplayedInAnalogFormat[group]) {
                        double scale = (double)slotHeight / Math.Pow(2.0, (double)PatternGenerator.numberOfelementsInTheGroup[group]);
                        int signedOffset = 0;
                        // Two's complement: values above the largest positive number become
                        // negative, e.g. with 8 bits the largest is 127 and 200 becomes -(256 -
                        // 200) = -56; signedOffset then lifts zero up to mid-slot.
                        if(PatternGenerator.isGroupDisplayedIn2sComplementFormat[group]) {
                            int maxPositive = (int)Math.Pow(2.0, (double)(PatternGenerator.numberOfelementsInTheGroup[group] - 1)) - 1;
                            signedOffset = (int)((double)maxPositive * scale);
                            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                                if(values[column] > maxPositive) {
                                    int magnitude = (int)Math.Pow(2.0, (double)PatternGenerator.numberOfelementsInTheGroup[group]) - values[column];
                                    values[column] = -magnitude;
                                }
                            }
                        }
                        for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                            values[column] = (int)(scale * (double)values[column]);
                        }
                        for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                            // Turns each scaled value into a screen row: the slot's bottom row
                            // minus the value, half a step and the signed offset, so larger values
                            // sit higher in the slot.
                            values[column] = rowTop + 2 * this.distanceBetweenTwoSlots - values[column] + slotHeight - (int)(scale / 2.0) - signedOffset;
                        }
                        // Draws the curve column by column. Columns on the same row are collected
                        // into a run and drawn at once as a horizontal stroke; when the row
                        // changes, the run is flushed and a vertical stroke joins the previous
                        // column to the new row. Neighbour pixels are faded in linearly for
                        // smoothing, and a fade only ever raises an alpha already present.
                        int alphaStep = 0;
                        int runStart = 0;
                        int delta = 0;
                        int previousDirection = 1;
                        int runIndex = 0;
                        // A row of 0 or above the plot falls back to byte 0.
                        if(values[0] > 0) {
                            pixelIndex = (int)((double)(values[0] * 4) * patternPlotter.plotterWidth);
                        } else {
                            pixelIndex = 0;
                        }
                        pixels[pixelIndex] = PatternGenerator.blueColor[item];
                        pixels[pixelIndex + 1] = PatternGenerator.greenColor[item];
                        pixels[pixelIndex + 2] = PatternGenerator.redColor[item];
                        pixels[pixelIndex + 3] = (byte)this.alpha[item];
                        int runLength = 1;
                        for(int column = 1; column < (int)patternPlotter.plotterWidth; column++) {
                            int direction = 1;
                            if(values[column] > 0) {
                                // Target pixel for this column; rows at or above 0 again collapse
                                // to byte 0.
                                pixelIndex = (int)((double)(4 * column) + (double)(4 * values[column]) * patternPlotter.plotterWidth);
                            } else {
                                pixelIndex = 0;
                            }
                            delta = values[column] - values[column - 1];
                            // On the last column a zero change is treated as a one-row change so
                            // the pending run is still drawn.
                            if((double)column == patternPlotter.plotterWidth - 1.0 && delta == 0) {
                                delta = 1;
                            }
                            if(delta < 0) {
                                direction = -1;
                            }
                            // Unchanged row: extend the run and draw nothing yet.
                            if(delta == 0) {
                                runLength++;
                            } else {
                                // Flush the run, which began runLength columns back: a run of 5
                                // flushed at column 40 covers columns 35 to 39.
                                if(values[column - runLength] > 0) {
                                    runIndex = (int)((double)(4 * (column - runLength)) + (double)(4 * values[column - runLength]) * patternPlotter.plotterWidth);
                                } else {
                                    runIndex = 0;
                                }
                                // Clamp into the frame; an index past the end ends drawing after
                                // this slot.
                                if(runIndex > this.maxPixNumber) {
                                    runIndex = this.maxPixNumber;
                                    this.maxPixelNumberReached = true;
                                }
                                if(runIndex < 0) {
                                    runIndex = 0;
                                }
                                runStart = runIndex;
                                // Alpha is split along the run, e.g. 255 over a run of 5 gives
                                // steps of 51. When the direction matches the last change, the
                                // neighbour on one side fades in along the run and the one on the
                                // other side fades out; after a change of direction the neighbour
                                // is drawn solid.
                                alphaStep = (int)((byte)this.alpha[item]) / runLength;
                                for(int step = 0; step < runLength; step++) {
                                    pixels[runIndex] = PatternGenerator.blueColor[item];
                                    pixels[runIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[runIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[runIndex + 3] = (byte)this.alpha[item];
                                    runIndex = runStart + 4 * step;
                                    int neighbourIndex = runIndex + 4 * (int)patternPlotter.plotterWidth * direction;
                                    if(previousDirection == direction) {
                                        pixels[neighbourIndex] = PatternGenerator.blueColor[item];
                                        pixels[neighbourIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[neighbourIndex + 2] = PatternGenerator.redColor[item];
                                        byte fade = (byte)(step * alphaStep);
                                        if(pixels[neighbourIndex + 3] < fade) {
                                            pixels[neighbourIndex + 3] = fade;
                                        }
                                        neighbourIndex = runIndex - 4 * (int)patternPlotter.plotterWidth * direction;
                                        if(neighbourIndex < 0) {
                                            neighbourIndex = 0;
                                        }
                                        pixels[neighbourIndex] = PatternGenerator.blueColor[item];
                                        pixels[neighbourIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[neighbourIndex + 2] = PatternGenerator.redColor[item];
                                        fade = (byte)(this.alpha[item] - fade);
                                        if(pixels[neighbourIndex + 3] < fade) {
                                            pixels[neighbourIndex + 3] = fade;
                                        }
                                    } else {
                                        pixels[neighbourIndex] = PatternGenerator.blueColor[item];
                                        pixels[neighbourIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[neighbourIndex + 2] = PatternGenerator.redColor[item];
                                        pixels[neighbourIndex + 3] = (byte)this.alpha[item];
                                    }
                                    runIndex = runStart + 4 * step;
                                }
                                // Remembered so the next run knows whether the curve turned.
                                previousDirection = direction;
                                runLength = 1;
                                // The vertical stroke starts at the previous column's pixel.
                                if(values[column - 1] > 0) {
                                    runIndex = (int)((double)(4 * (column - 1)) + (double)(4 * values[column - 1]) * patternPlotter.plotterWidth);
                                } else {
                                    runIndex = 0;
                                }
                                runStart = runIndex;
                                // Fade step per row of the stroke: alpha over the size of the
                                // change, e.g. 255 and a drop of 5 rows gives 51. delta cannot be
                                // 0 here because zero changes took the run branch above.
                                alphaStep = (int)((byte)this.alpha[item]) / (direction * delta);
                                int stepCount = 0;
                                int rowStep = 0;
                                // Steps one row at a time toward this column's pixel until the
                                // index passes it in the stroke's direction. The horizontal shift
                                // rowStep / delta is integer division, so it stays 0 until the
                                // whole change is covered; each row paints the pixel solid, its
                                // right neighbour fading in and its left neighbour fading out.
                                while(runIndex * direction < pixelIndex * direction) {
                                    int drawIndex = runIndex;
                                    pixels[drawIndex] = PatternGenerator.blueColor[item];
                                    pixels[drawIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[drawIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[drawIndex + 3] = (byte)this.alpha[item];
                                    byte fade = (byte)(stepCount * alphaStep);
                                    drawIndex = runIndex + 4;
                                    pixels[drawIndex] = PatternGenerator.blueColor[item];
                                    pixels[drawIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[drawIndex + 2] = PatternGenerator.redColor[item];
                                    if(pixels[drawIndex + 3] < fade) {
                                        pixels[drawIndex + 3] = fade;
                                    }
                                    // In column 1 the left neighbour would fall before column 0,
                                    // so drawIndex stays on the right neighbour and only the alpha
                                    // test below applies to it.
                                    if(column > 1) {
                                        drawIndex = runIndex - 4;
                                        pixels[drawIndex] = PatternGenerator.blueColor[item];
                                        pixels[drawIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[drawIndex + 2] = PatternGenerator.redColor[item];
                                    }
                                    fade = (byte)((byte)this.alpha[item] - fade);
                                    if(pixels[drawIndex + 3] < fade) {
                                        pixels[drawIndex + 3] = fade;
                                    }
                                    runIndex = runStart + 4 * (rowStep / delta) + 4 * rowStep * (int)patternPlotter.plotterWidth;
                                    stepCount++;
                                    rowStep += direction;
                                }
                            }
                        }
                    } else {
                        // Boxed bus view. Digit counts are the bit count divided by 4 or by 3,
                        // rounded up, e.g. 10 bits need 3 hex and 4 octal digits. Protocol codes 0
                        // and 1 take the bit count from numberOfBitsToDecode, and other protocols
                        // use 2 hex and 3 octal digits.
                        double hexDigitsExact = (double)PatternGenerator.numberOfelementsInTheGroup[group] / 4.0;
                        double octalDigitsExact = (double)PatternGenerator.numberOfelementsInTheGroup[group] / 3.0;
                        string text = "";
                        if(PatternGenerator.isTheGroupAProtocol[group]) {
                            if(PatternGenerator.protocolCode[group] == 0) {
                                hexDigitsExact = (double)PatternGenerator.numberOfBitsToDecode[group] / 4.0;
                                octalDigitsExact = (double)PatternGenerator.numberOfBitsToDecode[group] / 3.0;
                            } else if(PatternGenerator.protocolCode[group] == 1) {
                                hexDigitsExact = (double)PatternGenerator.numberOfBitsToDecode[group] / 4.0;
                                octalDigitsExact = (double)PatternGenerator.numberOfBitsToDecode[group] / 3.0;
                            } else {
                                hexDigitsExact = 2.0;
                                octalDigitsExact = 3.0;
                            }
                        }
                        int hexDigits = (int)hexDigitsExact;
                        int octalDigits = (int)octalDigitsExact;
                        if(hexDigitsExact > (double)hexDigits) {
                            hexDigits++;
                        }
                        if(octalDigitsExact > (double)octalDigits) {
                            octalDigits++;
                        }
                        // The width of 2^bits printed in decimal (e.g. "256" for 8 bits), with
                        // three extra spaces in octal, becomes the smallest width counted for any
                        // label.
                        int maxValue = (int)Math.Pow(2.0, (double)PatternGenerator.numberOfelementsInTheGroup[group]);
                        text = Convert.ToString(maxValue);
                        if(PatternGenerator.isGroupDisplayedInOctalFormat[group]) {
                            text = "   " + text;
                        }
                        // Measured in Arial at 12, the same font the labels use, with en-US
                        // culture.
                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 12.0, System.Windows.Media.Brushes.Black);
                        int minTextWidth = (int)formattedText.Width;
                        this.labelCoding.Content = "";
                        // Labels and labelCoding take the item's colour with its alpha for this
                        // frame.
                        System.Windows.Media.SolidColorBrush solidColorBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)this.alpha[item], PatternGenerator.redColor[item], PatternGenerator.greenColor[item], PatternGenerator.blueColor[item]));
                        this.labelCoding.Foreground = (System.Windows.Media.Brush)solidColorBrush;
                        // labelCoding is moved to the vertical middle of this slot.
                        this.labelCoding.Margin = new System.Windows.Thickness(0.0, (double)(rowTop + this.distanceBetweenTwoSlots + slotHeight / 2), 0.0, 0.0);
                        string accessPrefix = "";
                        bool hasAccessPrefix = false;
                        int textWidth = 0;
                        int nextLineStart = 0;
                        int segmentStart = 0;
                        int lineIndex = 0;
                        int lastTransition = 0;
                        // Scans for value changes. At each change it adds a label for the segment
                        // that just ended, draws that segment's top and bottom edges and the
                        // slanted transition, then skips over the transition width. The scan
                        // starts at transitionNumberOfPixels, which may still hold the value left
                        // by the previous slot or frame.
                        for(int column = this.transitionNumberOfPixels; column < (int)patternPlotter.plotterWidth; column++) {
                            // The value formatted is the one just before the change, and it is
                            // never taken from column 0.
                            int valueColumn = column - 1;
                            if(valueColumn < 1) {
                                valueColumn = 1;
                            }
                            if(values[column] != values[valueColumn]) {
                                System.Windows.Controls.Label label = new System.Windows.Controls.Label();
                                label.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
                                label.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
                                label.Foreground = (System.Windows.Media.Brush)solidColorBrush;
                                // The label spans from the segment start to just before the
                                // transition and is never negative.
                                int labelWidth = column - segmentStart - this.transitionNumberOfPixels / 2;
                                if(labelWidth < 0) {
                                    labelWidth = 0;
                                }
                                label.Width = (double)labelWidth;
                                if(label.Width < 0.0) {
                                    label.Width = 0.0;
                                }
                                label.Height = (double)slotHeight;
                                label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                label.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                // Labels sit at the segment's start, 2 rows below the slot's top
                                // edge.
                                label.Margin = new System.Windows.Thickness((double)segmentStart, (double)(rowTop + 2 * this.distanceBetweenTwoSlots + 2), 0.0, 0.0);
                                label.FontSize = 12.0;
                                label.FontFamily = new System.Windows.Media.FontFamily("Arial");
                                label.FontWeight = System.Windows.FontWeights.Normal;
                                label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                                label.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                                bool isMarker = false;
                                hasAccessPrefix = false;
                                // Marker codes get fixed texts and are added even when the segment
                                // is too narrow for them.
                                if(values[valueColumn] > 999999) {
                                    if(values[valueColumn] == 1000000) {
                                        text = "";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000001) {
                                        text = "S";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000002) {
                                        text = "A";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000003) {
                                        text = "N";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000004) {
                                        text = "SR";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000005) {
                                        text = "P";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000006) {
                                        text = "PE";
                                        isMarker = true;
                                    }
                                    if(values[valueColumn] == 1000007) {
                                        text = "GE";
                                        isMarker = true;
                                    }
                                } else {
                                    // Values from 500000 to 699998 carry a direction bit: 500000
                                    // is removed, an even rest gives W: and an odd one R:, and the
                                    // rest is halved. E.g. 500161 gives 161, odd, so R: and 80.
                                    // The number in values is changed in place, so later checks on
                                    // this column see the reduced value.
                                    if(values[valueColumn] > 499999 && values[valueColumn] < 699999) {
                                        hasAccessPrefix = true;
                                        values[valueColumn] -= 500000;
                                        if(values[valueColumn] % 2 == 0) {
                                            accessPrefix = "W:";
                                        } else {
                                            accessPrefix = "R:";
                                        }
                                        values[valueColumn] /= 2;
                                    }
                                    // The format tests run in the order decimal, binary, hex,
                                    // octal, ASCII, HTML, and each one overwrites text, so when
                                    // several flags are set the last matching one wins.
                                    if(PatternGenerator.isGroupDisplayedInDecimalFormat[group]) {
                                        text = Convert.ToString(values[valueColumn]);
                                        // Signed decimal: with 8 bits, 200 prints as -56 and 100
                                        // as +100.
                                        if(PatternGenerator.isGroupDisplayedIn2sComplementFormat[group]) {
                                            int maxPositive = (int)Math.Pow(2.0, (double)(PatternGenerator.numberOfelementsInTheGroup[group] - 1)) - 1;
                                            if(values[valueColumn] > maxPositive) {
                                                int magnitude = (int)Math.Pow(2.0, (double)PatternGenerator.numberOfelementsInTheGroup[group]) - values[valueColumn];
                                                text = "-" + Convert.ToString(magnitude);
                                            } else {
                                                text = "+" + Convert.ToString(values[valueColumn]);
                                            }
                                        }
                                    }
                                    // Binary is zero-padded: plain groups to their channel count,
                                    // protocol groups to numberOfBitsToDecode digits for code 0
                                    // and twice that for other codes, e.g. 5 in an 8-bit plain
                                    // group gives 00000101b.
                                    if(PatternGenerator.isGroupDisplayedInBinaryFormat[group]) {
                                        string binary = Convert.ToString(values[valueColumn], 2);
                                        if(PatternGenerator.isTheGroupAProtocol[group]) {
                                            int bitsPerValue = 2;
                                            if(PatternGenerator.protocolCode[group] == 0) {
                                                bitsPerValue = 1;
                                            }
                                            while(binary.Length < bitsPerValue * PatternGenerator.numberOfBitsToDecode[group]) {
                                                binary = "0" + binary;
                                            }
                                        } else {
                                            while(binary.Length < PatternGenerator.numberOfelementsInTheGroup[group]) {
                                                binary = "0" + binary;
                                            }
                                        }
                                        text = binary + "b";
                                    }
                                    if(PatternGenerator.isGroupDisplayedInHexFormat[group]) {
                                        int hexValue = values[valueColumn];
                                        // Hex with a fixed digit count, e.g. 42 with 3 digits
                                        // gives 02Ah.
                                        string hex = hexValue.ToString("X" + Convert.ToString(hexDigits));
                                        text = hex + "h";
                                    }
                                    if(PatternGenerator.isGroupDisplayedInOctalFormat[group]) {
                                        string octal = Convert.ToString(values[valueColumn], 8);
                                        while(octal.Length < octalDigits) {
                                            octal = "0" + octal;
                                        }
                                        text = octal + "'o";
                                    }
                                    // ASCII shows the value as one UTF-16 character; HTML shows it
                                    // as a numeric reference such as &#65;.
                                    if(PatternGenerator.isGroupDisplayedInASCIIFormat[group]) {
                                        int code = values[valueColumn];
                                        char character = (char)code;
                                        text = Convert.ToString(character);
                                    }
                                    if(PatternGenerator.isGroupDisplayedInHTMLFormat[group]) {
                                        text = "&#" + Convert.ToString(values[valueColumn]) + ";";
                                    }
                                }
                                if(hasAccessPrefix) {
                                    text = accessPrefix + text;
                                }
                                label.Content = text;
                                // Stores the text for the columns of this segment, from three
                                // columns in up to the change.
                                for(int labelColumn = segmentStart + 3; labelColumn < column; labelColumn++) {
                                    patternPlotter.plotlabels[group, labelColumn] = text;
                                }
                                System.Windows.Media.FormattedText labelText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 12.0, System.Windows.Media.Brushes.Black);
                                // The measured width is raised to at least minTextWidth and gets a
                                // 20-pixel margin before it feeds the frame-wide maximum.
                                textWidth = (int)labelText.Width;
                                if(textWidth < minTextWidth) {
                                    textWidth = minTextWidth;
                                }
                                textWidth += 20;
                                if(textWidth > maxLabelWidth) {
                                    maxLabelWidth = textWidth;
                                }
                                int segmentWidth = column - lastTransition;
                                // A label is placed only when the segment is more than 10 columns
                                // wider than this padded width: text measuring 20 pixels counts as
                                // 40, so a 60-column segment (60 - 10 = 50 > 40) gets its label,
                                // while narrower ones keep only the box outline.
                                if(segmentWidth - 10 > textWidth || isMarker) {
                                    this.screenGrid.Children.Add((System.Windows.UIElement)label);
                                }
                                // The transition width follows the segment: a 25-column segment
                                // gives 2 columns, and anything from 60 columns up gives the cap
                                // of 6.
                                this.transitionNumberOfPixels = segmentWidth / 10;
                                if(this.transitionNumberOfPixels > 6) {
                                    this.transitionNumberOfPixels = 6;
                                }
                                // The next segment starts half a transition before this change,
                                // never before column 0.
                                segmentStart = column - this.transitionNumberOfPixels / 2;
                                if(segmentStart < 0) {
                                    segmentStart = 0;
                                }
                                int slopeStart = 0;
                                // The finished segment's edges run from nextLineStart to the new
                                // segmentStart.
                                int lineEnd = segmentStart;
                                int lineStart = nextLineStart;
                                int lineOffset = this.distanceBetweenTwoSlots;
                                // A no-data segment (1000000) is drawn as a single middle line
                                // widened by half a transition at each end; any other value gets
                                // the two opening slants at lineIndex, where the previous
                                // segment's edges ended.
                                if(values[valueColumn] == 1000000) {
                                    lineOffset = this.distanceBetweenTwoSlots + slotHeight / 2;
                                    lineStart = nextLineStart - this.transitionNumberOfPixels / 2;
                                    lineEnd += this.transitionNumberOfPixels / 2;
                                } else {
                                    for(int row = slotHeight / 2; row < slotHeight; row++) {
                                        // The shift grows with the row from mid-slot downward,
                                        // which makes the stroke diagonal.
                                        int shift = 4 * row * this.transitionNumberOfPixels / slotHeight;
                                        int slopeIndex = lineIndex + 4 * (row * (int)patternPlotter.plotterWidth) + shift;
                                        // Rounds the index up to the next whole pixel, strictly
                                        // above it: 4001 becomes 4004, and 4000 also becomes 4004.
                                        slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                        // Slant pixels are only written between one sixteenth of
                                        // the frame and 1/512 of it short of the end.
                                        if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                            pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                            pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                            pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                            pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                        }
                                    }
                                    // The second slant starts half a slot higher and 6 ×
                                    // transition bytes further right, and leans the other way.
                                    slopeStart = lineIndex - 4 * (slotHeight / 2 * (int)patternPlotter.plotterWidth) + 6 * this.transitionNumberOfPixels;
                                    for(int row = slotHeight / 2; row < slotHeight; row++) {
                                        int shift = -(4 * row * this.transitionNumberOfPixels) / slotHeight;
                                        int slopeIndex = slopeStart + 4 * (row * (int)patternPlotter.plotterWidth) + shift;
                                        slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                        if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                            pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                            pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                            pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                            pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                        }
                                    }
                                }
                                // Draws the top and bottom edges of the segment, or only the
                                // middle line for no-data; columns past the plot width end the
                                // loop.
                                for(int lineColumn = lineStart; lineColumn < lineEnd; lineColumn++) {
                                    if(lineColumn > (int)patternPlotter.plotterWidth) {
                                        break;
                                    }
                                    // Row rowTop + lineOffset + gap, which is 12 rows into the
                                    // slot for the top edge or mid-slot for no-data.
                                    lineIndex = 4 * (lineColumn + rowTop * (int)patternPlotter.plotterWidth + (lineOffset + this.distanceBetweenTwoSlots) * (int)patternPlotter.plotterWidth);
                                    if(lineIndex > this.maxPixNumber) {
                                        lineIndex = this.maxPixNumber;
                                        this.maxPixelNumberReached = true;
                                    }
                                    pixels[lineIndex] = PatternGenerator.blueColor[item];
                                    pixels[lineIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[lineIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[lineIndex + 3] = (byte)this.alpha[item];
                                    if(values[valueColumn] != 1000000) {
                                        // The bottom edge lies slotHeight rows below the top edge.
                                        lineIndex += 4 * slotHeight * (int)patternPlotter.plotterWidth;
                                        pixels[lineIndex] = PatternGenerator.blueColor[item];
                                        pixels[lineIndex + 1] = PatternGenerator.greenColor[item];
                                        pixels[lineIndex + 2] = PatternGenerator.redColor[item];
                                        pixels[lineIndex + 3] = (byte)this.alpha[item];
                                    }
                                }
                                // Closing slants at the segment's right end, skipped when the
                                // column before the formatted one holds no-data.
                                if((double)lineEnd < patternPlotter.plotterWidth) {
                                    lineIndex = 4 * (lineEnd - 1 + rowTop * (int)patternPlotter.plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)patternPlotter.plotterWidth);
                                    if(values[valueColumn - 1] != 1000000) {
                                        for(int row = slotHeight / 2; row < slotHeight; row++) {
                                            int shift = -4 * this.transitionNumberOfPixels + 4 * row * this.transitionNumberOfPixels / slotHeight;
                                            int slopeIndex = lineIndex + 4 * (row * (int)patternPlotter.plotterWidth) - shift;
                                            slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                            if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                                pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                                pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                                pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                                pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                            }
                                        }
                                        slopeStart = lineIndex - 4 * (slotHeight / 2 * (int)patternPlotter.plotterWidth) + 2 * this.transitionNumberOfPixels;
                                        for(int row = slotHeight / 2; row < slotHeight; row++) {
                                            int shift = -4 * this.transitionNumberOfPixels + 4 * row * this.transitionNumberOfPixels / slotHeight;
                                            int slopeIndex = slopeStart + 4 * (row * (int)patternPlotter.plotterWidth) + shift;
                                            slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                            if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                                pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                                pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                                pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                                pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                            }
                                        }
                                    }
                                    // lineIndex is left at the top edge's last column, where the
                                    // next segment's opening slants begin.
                                    lineIndex = 4 * (lineEnd - 1 + rowTop * (int)patternPlotter.plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)patternPlotter.plotterWidth);
                                }
                                // Jump over the transition; the loop increment then adds one more
                                // column.
                                lastTransition = column;
                                column += this.transitionNumberOfPixels;
                            }
                            // Once past the first two transition widths, the next segment's edges
                            // start one transition after segmentStart.
                            if(column > 2 * this.transitionNumberOfPixels) {
                                nextLineStart = segmentStart + this.transitionNumberOfPixels;
                            }
                        }
                        // The segment still open at the right edge gets its label and outline
                        // here, using the same marker codes and formats as the scan.
                        System.Windows.Controls.Label lastLabel = new System.Windows.Controls.Label();
                        lastLabel.Background = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
                        lastLabel.BorderBrush = (System.Windows.Media.Brush)System.Windows.Media.Brushes.Transparent;
                        lastLabel.Foreground = (System.Windows.Media.Brush)solidColorBrush;
                        // Spans from segmentStart to the plot's right edge and is never negative.
                        int lastLabelWidth = (int)patternPlotter.plotterWidth - segmentStart - this.transitionNumberOfPixels / 2;
                        if(lastLabelWidth < 0) {
                            lastLabelWidth = 0;
                        }
                        lastLabel.Width = (double)lastLabelWidth;
                        if(lastLabel.Width < 0.0) {
                            lastLabel.Width = 0.0;
                        }
                        lastLabel.Height = (double)slotHeight;
                        lastLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        lastLabel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                        lastLabel.Margin = new System.Windows.Thickness((double)segmentStart, (double)(rowTop + 2 * this.distanceBetweenTwoSlots + 2), 0.0, 0.0);
                        lastLabel.FontSize = 12.0;
                        lastLabel.FontFamily = new System.Windows.Media.FontFamily("Arial");
                        lastLabel.FontWeight = System.Windows.FontWeights.Normal;
                        lastLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        lastLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                        bool lastIsMarker = false;
                        hasAccessPrefix = false;
                        // The last column decides the final segment's text.
                        int lastColumn = (int)patternPlotter.plotterWidth - 1;
                        if(values[lastColumn] > 999999) {
                            if(values[lastColumn] == 1000000) {
                                text = "";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000001) {
                                text = "S";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000002) {
                                text = "A";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000003) {
                                text = "N";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000004) {
                                text = "SR";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000005) {
                                text = "P";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000006) {
                                text = "PE";
                                lastIsMarker = true;
                            }
                            if(values[lastColumn] == 1000007) {
                                text = "GE";
                                lastIsMarker = true;
                            }
                        } else {
                            // Same direction-bit handling as in the scan, e.g. 500160 gives W: and
                            // 80.
                            if(values[lastColumn] > 499999 && values[lastColumn] < 699999) {
                                hasAccessPrefix = true;
                                values[lastColumn] -= 500000;
                                if(values[lastColumn] % 2 == 0) {
                                    accessPrefix = "W:";
                                } else {
                                    accessPrefix = "R:";
                                }
                                values[lastColumn] /= 2;
                            }
                            if(PatternGenerator.isGroupDisplayedInDecimalFormat[group]) {
                                text = Convert.ToString(values[lastColumn]);
                                if(PatternGenerator.isGroupDisplayedIn2sComplementFormat[group]) {
                                    int maxPositive = (int)Math.Pow(2.0, (double)(PatternGenerator.numberOfelementsInTheGroup[group] - 1)) - 1;
                                    if(values[lastColumn] > maxPositive) {
                                        int magnitude = (int)Math.Pow(2.0, (double)PatternGenerator.numberOfelementsInTheGroup[group]) - values[lastColumn];
                                        text = "-" + Convert.ToString(magnitude);
                                    } else {
                                        text = "+" + Convert.ToString(values[lastColumn]);
                                    }
                                }
                            }
                            if(PatternGenerator.isGroupDisplayedInBinaryFormat[group]) {
                                string binary = Convert.ToString(values[lastColumn], 2);
                                // Here every protocol group pads binary to numberOfBitsToDecode
                                // digits.
                                int bitsPerValue = 1;
                                if(PatternGenerator.isTheGroupAProtocol[group]) {
                                    while(binary.Length < bitsPerValue * PatternGenerator.numberOfBitsToDecode[group]) {
                                        binary = "0" + binary;
                                    }
                                } else {
                                    while(binary.Length < PatternGenerator.numberOfelementsInTheGroup[group]) {
                                        binary = "0" + binary;
                                    }
                                }
                                text = binary + "b";
                            }
                            if(PatternGenerator.isGroupDisplayedInHexFormat[group]) {
                                int hexValue = values[lastColumn];
                                string hex = hexValue.ToString("X" + Convert.ToString(hexDigits));
                                text = hex + "h";
                            }
                            if(PatternGenerator.isGroupDisplayedInOctalFormat[group]) {
                                string octal = Convert.ToString(values[lastColumn], 8);
                                while(octal.Length < octalDigits) {
                                    octal = "0" + octal;
                                }
                                text = octal + "'o";
                            }
                            if(PatternGenerator.isGroupDisplayedInASCIIFormat[group]) {
                                int code = values[lastColumn];
                                char character = (char)code;
                                text = Convert.ToString(character);
                            }
                            if(PatternGenerator.isGroupDisplayedInHTMLFormat[group]) {
                                text = "&#" + Convert.ToString(values[lastColumn]) + ";";
                            }
                        }
                        // The final edges run from one transition after segmentStart to the right
                        // border, or along the middle of the slot for no-data.
                        int lastLineOffset = this.distanceBetweenTwoSlots;
                        int lastLineStart = segmentStart + this.transitionNumberOfPixels;
                        if(values[lastColumn] == 1000000) {
                            lastLineOffset = this.distanceBetweenTwoSlots + slotHeight / 2;
                            lastLineStart -= this.transitionNumberOfPixels / 2;
                        } else {
                            // Opening slants start where the previous segment's top edge ended, as
                            // left in lineIndex.
                            for(int row = slotHeight / 2; row < slotHeight; row++) {
                                int shift = 4 * row * this.transitionNumberOfPixels / slotHeight;
                                int slopeIndex = lineIndex + 4 * (row * (int)patternPlotter.plotterWidth) + shift;
                                slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                    pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                    pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                }
                            }
                            int lastSlopeStart = lineIndex - 4 * (slotHeight / 2 * (int)patternPlotter.plotterWidth) + 6 * this.transitionNumberOfPixels;
                            for(int row = slotHeight / 2; row < slotHeight; row++) {
                                int shift = -(4 * row * this.transitionNumberOfPixels) / slotHeight;
                                int slopeIndex = lastSlopeStart + 4 * (row * (int)patternPlotter.plotterWidth) + shift;
                                slopeIndex = 4 - slopeIndex % 4 + slopeIndex;
                                if(slopeIndex > this.maxPixNumber / 16 && slopeIndex < this.maxPixNumber - this.maxPixNumber / 512) {
                                    pixels[slopeIndex] = PatternGenerator.blueColor[item];
                                    pixels[slopeIndex + 1] = PatternGenerator.greenColor[item];
                                    pixels[slopeIndex + 2] = PatternGenerator.redColor[item];
                                    pixels[slopeIndex + 3] = (byte)this.alpha[item];
                                }
                            }
                        }
                        // Top edge, or middle line for no-data, up to the last column.
                        for(int lineColumn = lastLineStart; lineColumn < (int)patternPlotter.plotterWidth; lineColumn++) {
                            lineIndex = 4 * (lineColumn + rowTop * (int)patternPlotter.plotterWidth + (lastLineOffset + this.distanceBetweenTwoSlots) * (int)patternPlotter.plotterWidth);
                            pixels[lineIndex] = PatternGenerator.blueColor[item];
                            pixels[lineIndex + 1] = PatternGenerator.greenColor[item];
                            pixels[lineIndex + 2] = PatternGenerator.redColor[item];
                            pixels[lineIndex + 3] = (byte)this.alpha[item];
                        }
                        // The bottom edge is drawn only for a value, not for no-data.
                        if(values[lastColumn] != 1000000) {
                            for(int lineColumn = lastLineStart; lineColumn < (int)patternPlotter.plotterWidth; lineColumn++) {
                                lineIndex = 4 * (lineColumn + (slotHeight + rowTop) * (int)patternPlotter.plotterWidth + 2 * this.distanceBetweenTwoSlots * (int)patternPlotter.plotterWidth);
                                pixels[lineIndex] = PatternGenerator.blueColor[item];
                                pixels[lineIndex + 1] = PatternGenerator.greenColor[item];
                                pixels[lineIndex + 2] = PatternGenerator.redColor[item];
                                pixels[lineIndex + 3] = (byte)this.alpha[item];
                            }
                        }
                        if(hasAccessPrefix) {
                            text = accessPrefix + text;
                        }
                        lastLabel.Content = text;
                        // Stores the text for the last columns, from three after segmentStart to
                        // the end.
                        for(int labelColumn = segmentStart + 3; labelColumn < (int)patternPlotter.plotterWidth; labelColumn++) {
                            patternPlotter.plotlabels[group, labelColumn] = text;
                        }
                        System.Windows.Media.FormattedText lastLabelText = new System.Windows.Media.FormattedText(text, new System.Globalization.CultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Arial"), 12.0, System.Windows.Media.Brushes.Black);
                        textWidth = (int)lastLabelText.Width;
                        // This placement test uses the measured width before the minimum and
                        // margin are applied, e.g. a 30-pixel text is placed when more than 40
                        // columns remain.
                        if(patternPlotter.plotterWidth - (double)segmentStart - 10.0 > (double)textWidth || lastIsMarker) {
                            this.screenGrid.Children.Add((System.Windows.UIElement)lastLabel);
                        }
                        if(textWidth < minTextWidth) {
                            textWidth = minTextWidth;
                        }
                        textWidth += 20;
                        if(textWidth > maxLabelWidth) {
                            maxLabelWidth = textWidth;
                        }
                    }
                }
                // A clamped index in this slot ends the frame here.
                if(this.maxPixelNumberReached) {
                    break;
                }
                // The next slot starts below this one plus the gap: rowTop 22, slotHeight 34 and
                // gap 6 give 62.
                rowTop = slotHeight + rowTop + this.distanceBetweenTwoSlots;
            }
            // The first two columns of every row are made fully transparent.
            for(int column = 0; column < 2; column++) {
                for(int row = 0; row < (int)patternPlotter.plotterHeight; row++) {
                    int index = 4 * (column + row * (int)patternPlotter.plotterWidth);
                    pixels[index] = 0;
                    pixels[index + 1] = 0;
                    pixels[index + 2] = 0;
                    pixels[index + 3] = 0;
                }
            }
            // Bottom of the last drawn slot, published for other code.
            patternPlotter.verticalMax = rowTop;
            // The published label width only changes when it differs by more than 18, e.g. 40
            // against 50 keeps 40 while 40 against 60 takes 60; it is then kept at or above
            // PatternGenerator.minLabelWidth.
            if(Math.Abs(maxLabelWidth - PatternGenerator.maxNumberOfPixelsCharactersInThedataFormat) > 18) {
                PatternGenerator.maxNumberOfPixelsCharactersInThedataFormat = maxLabelWidth;
            }
            if(PatternGenerator.maxNumberOfPixelsCharactersInThedataFormat < PatternGenerator.minLabelWidth) {
                PatternGenerator.maxNumberOfPixelsCharactersInThedataFormat = PatternGenerator.minLabelWidth;
            }
            // Stride is 4 bytes per pixel; the new bitmap replaces img.Source every frame.
            writeableBitmap.WritePixels(sourceRect, pixels, 4 * (int)patternPlotter.plotterWidth, 0);
            this.img.Source = (System.Windows.Media.ImageSource)writeableBitmap;
        }

        /// <summary>
        /// Returns one value per column for a group. Protocol groups dispatch on protocolCode: 0
        /// and 1 use the SPI decoder, 2 I2C, 3 SIM, 4 1-Wire and 5 RS232, and any other code
        /// returns all zeros. Plain groups add 2^position for each high channel of the group.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            if(PatternGenerator.isTheGroupAProtocol[groupIndex]) {
                if(PatternGenerator.protocolCode[groupIndex] == 0 || PatternGenerator.protocolCode[groupIndex] == 1) {
                    values = this.decodeSPI(groupIndex);
                }
                if(PatternGenerator.protocolCode[groupIndex] == 2) {
                    values = this.decodeI2C(groupIndex);
                }
                if(PatternGenerator.protocolCode[groupIndex] == 3) {
                    values = this.decodeSIM(groupIndex);
                }
                if(PatternGenerator.protocolCode[groupIndex] == 4) {
                    values = this.decode1Wire(groupIndex);
                }
                if(PatternGenerator.protocolCode[groupIndex] == 5) {
                    values = this.decodeRS232(groupIndex);
                }
            } else {
                // By default the j-th listed channel is bit j; the order is reversed when the
                // order of the first two channels disagrees with isMsbMsb. Channels listed 3, 2,
                // 1, 0 with isMsbMsb set are reversed, so channel 3 becomes bit 3, and channels 3
                // and 0 high give 9.
                bool reversed = false;
                if(PatternGenerator.numberOfelementsInTheGroup[groupIndex] > 1) {
                    if(PatternGenerator.isMsbMsb[groupIndex]) {
                        if(PatternGenerator.groups[groupIndex, 1] < PatternGenerator.groups[groupIndex, 0]) {
                            reversed = true;
                        }
                    } else if(PatternGenerator.groups[groupIndex, 1] > PatternGenerator.groups[groupIndex, 0]) {
                        reversed = true;
                    }
                }
                // Each column's value is built from bitValue, so it carries the same pulse-keeping
                // as the single-channel traces.
                for(int i = 0; i < (int)patternPlotter.plotterWidth; i++) {
                    values[i] = 0;
                    for(int j = 0; j < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; j++) {
                        int bitPosition = j;
                        if(reversed) {
                            bitPosition = PatternGenerator.numberOfelementsInTheGroup[groupIndex] - bitPosition - 1;
                        }
                        int channel = PatternGenerator.groups[groupIndex, j];
                        if(patternPlotter.bitValue[channel, i]) {
                            values[i] = (int)((double)values[i] + Math.Pow(2.0, (double)bitPosition));
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Timer handler. While the state list is shown it only zeroes plotterWidth. Otherwise it
        /// reallocates the per-column arrays when the width or image height changed or the logic
        /// window was just closed, then rebuilds the whole view.
        /// </summary>
        private void update(object sender, System.EventArgs e) {
            if(!PatternGenerator.showStateList) {
                if(patternPlotter.plotterWidth != (double)PatternGenerator.actualPlotterWidth || this.img.Height != (double)((int)patternPlotter.plotterHeight) || PatternGenerator.thelogicWindowHasJustBeenClosed) {
                    int width = PatternGenerator.actualPlotterWidth;
                    // All size-dependent buffers are rebuilt together; plotlabels gets one column
                    // slot per frame byte, 4 × width × height.
                    this.pixelSize = width * (int)patternPlotter.plotterHeight;
                    this.maxPixNumber = 4 * this.pixelSize;
                    patternPlotter.bitValue = new bool[PatternGenerator.maxNumberOfChannels, width];
                    patternPlotter.clock = new bool[width];
                    this.historyPixels = new byte[this.maxPixNumber];
                    patternPlotter.plotlabels = new string[PatternGenerator.maxNumberOfGroups, this.maxPixNumber];
                    patternPlotter.plotterWidth = (double)width;
                    this.screenGrid.Width = (double)width;
                    this.img.Width = (double)width;
                    this.img.Height = (double)((int)patternPlotter.plotterHeight);
                    base.Width = (double)width;
                    PatternGenerator.thelogicWindowHasJustBeenClosed = false;
                }
                // Order matters: getBits fills bitValue, updateImage clears screenGrid and draws
                // from bitValue, and the image and grid lines are added back after the labels, so
                // in the grid's order they come after them.
                this.getBits();
                this.polarity = -1;
                this.updateImage();
                this.screenGrid.Children.Add(this.img);
                this.getGridLines();
                return;
            }
            // The zero width makes the size test differ on the next visible tick, unless
            // actualPlotterWidth is itself 0.
            patternPlotter.plotterWidth = 0.0;
        }



        /// <summary>
        /// Tests one channel bit at one sample against level patterns on two sample words. data2's
        /// bit is compared with triggerPatternA[bit] and data1's with triggerPatternA[bit + 8],
        /// each as the string "0" or "1", and "X" means don't care. It returns true when both
        /// patterns are X, when both non-X patterns match, or when one is X and the other matches.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int bit, int sampleIndex) {
            bool result = false;
            string data1Level = Convert.ToString((SignalGenerator.data1[sampleIndex] >> bit) % 2);
            string data2Level = Convert.ToString((SignalGenerator.data2[sampleIndex] >> bit) % 2);
            string data2Pattern = PatternGenerator.triggerPatternA[bit];
            string data1Pattern = PatternGenerator.triggerPatternA[bit + 8];
            if(!(data2Pattern == "X") || !(data1Pattern == "X")) {
                if(data2Level == data2Pattern && data1Level == data1Pattern || (data2Level == data2Pattern && data1Pattern == "X" || data2Pattern == "X" && data1Level == data1Pattern)) {
                    result = true;
                } else {
                    result = false;
                }
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Level test on one word: the bit of tempDataLogic at sampleIndex against
        /// triggerPatternA[bit + 8]; X matches any level.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int bit, int sampleIndex) {
            bool result = false;
            string level = Convert.ToString((this.tempDataLogic[sampleIndex] >> bit) % 2);
            int patternIndex = bit + 8;
            string pattern = PatternGenerator.triggerPatternA[patternIndex];
            if(!(pattern == "X")) {
                if(level == pattern) {
                    result = true;
                } else {
                    result = false;
                }
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Edge test comparing the bit at sampleIndex with the one before it, so sampleIndex must
        /// be at least 1. A rise gives ↑, a fall ↓ and no change "0"; the pattern ↨ matches either
        /// edge, and an empty pattern matches everything. E.g. 0 then 1 gives ↑, which matches ↑ or
        /// ↨ but not ↓.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int bit, int sampleIndex) {
            bool result = false;
            string edge = "0";
            bool isHigh = false;
            bool wasHigh = false;
            if((this.tempDataLogic[sampleIndex] >> bit) % 2 == 1) {
                isHigh = true;
            }
            if((this.tempDataLogic[sampleIndex - 1] >> bit) % 2 == 1) {
                wasHigh = true;
            }
            if(isHigh && !wasHigh) {
                edge = "↑";
            }
            if(!isHigh && wasHigh) {
                edge = "↓";
            }
            int patternIndex = bit + 8;
            string pattern = PatternGenerator.triggerPatternEdgeA[patternIndex];
            bool anyEdge = false;
            if(pattern == "↨") {
                anyEdge = true;
            }
            if(!(pattern == "")) {
                if(edge == pattern || anyEdge && edge != "0") {
                    result = true;
                } else {
                    result = false;
                }
                return result;
            }
            result = true;
            return result;
        }

        /// <summary>
        /// Reduces each channel to one level per column. Column c reads sample memoryOffset + c ×
        /// memorySpan / plotterWidth; if that level equals the previous column's level but the
        /// opposite level occurs between the two sample positions, the column takes the opposite
        /// level, so pulses shorter than a column stay visible. E.g. previous column high at sample
        /// 100, a low at 104 and high again at 110 makes this column low.
        /// </summary>
        private void getBits() {
            int previousSample = 0;
            bool previousLevel = false;
            for(int channel = 0; channel < PatternGenerator.maxNumberOfChannels; channel++) {
                for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                    int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                    if(PatternGenerator.dataBits[channel, sample]) {
                        patternPlotter.bitValue[channel, column] = true;
                        if(previousLevel) {
                            for(int i = previousSample; i < sample; i++) {
                                if(!PatternGenerator.dataBits[channel, i]) {
                                    patternPlotter.bitValue[channel, column] = false;
                                    break;
                                }
                            }
                        }
                    } else {
                        patternPlotter.bitValue[channel, column] = false;
                        if(!previousLevel) {
                            for(int i = previousSample; i < sample; i++) {
                                if(PatternGenerator.dataBits[channel, i]) {
                                    patternPlotter.bitValue[channel, column] = true;
                                    break;
                                }
                            }
                        }
                    }
                    previousLevel = patternPlotter.bitValue[channel, column];
                    previousSample = sample;
                }
                // Reset per channel, so each channel's first column is checked against samples
                // from 0 with a previous level of low.
                previousSample = 0;
                previousLevel = false;
            }
        }

        private void zeroHistoryPixels() {
            for(int i = 0; i < 4 * this.pixelSize; i++) {
                this.historyPixels[i] = 0;
            }
        }

        /// <summary>
        /// SPI decoding. Channel roles come from the group's protocol labels: SCLK, SS and, for
        /// code 0, one data line, MOSI if present or else MISO; other codes read IO0 to IO3 but add
        /// only the line named by PatternGenerator.IO. The signals are copied into arrays, decoded
        /// into decodedData per sample, then reduced to one value per column. Roles with no
        /// labelled channel stay on channel 0.
        /// </summary>
        private int[] decodeSPI(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            int chipSelectChannel = 0;
            int clockChannel = 0;
            int mosiChannel = 0;
            int misoChannel = 0;
            int io0Channel = 0;
            int io1Channel = 0;
            int io2Channel = 0;
            int io3Channel = 0;
            int dataChannel = 0;
            int bitCount = 0;
            int clockEdgeCount = 0;
            bool activeClockLevel = true;
            bool chipSelectActiveLevel = true;
            bool idleClockLevel = false;
            bool hasMosi = false;
            // The active clock edge is rising (idle low) or falling (idle high), chosen by
            // isSPIModeRisingClock.
            if(PatternGenerator.isSPIModeRisingClock[groupIndex]) {
                activeClockLevel = true;
            } else {
                activeClockLevel = false;
                idleClockLevel = true;
            }
            if(PatternGenerator.isSPIChipSelectActiveHigh[groupIndex]) {
                chipSelectActiveLevel = true;
            } else {
                chipSelectActiveLevel = false;
            }
            // Roles are looked up through protocol[group, channel]; channels whose label matches
            // no role are ignored.
            for(int i = 0; i < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; i++) {
                int channel = PatternGenerator.groups[groupIndex, i];
                string text = PatternGenerator.protocol[groupIndex, channel];
                if(text == "SCLK") {
                    clockChannel = PatternGenerator.groups[groupIndex, i];
                } else if(text == "SS") {
                    chipSelectChannel = PatternGenerator.groups[groupIndex, i];
                } else if(PatternGenerator.protocolCode[groupIndex] == 0) {
                    if(text == "MOSI") {
                        mosiChannel = PatternGenerator.groups[groupIndex, i];
                        hasMosi = true;
                    } else if(text == "MISO") {
                        misoChannel = PatternGenerator.groups[groupIndex, i];
                    }
                } else if(text == "IO0") {
                    io0Channel = PatternGenerator.groups[groupIndex, i];
                } else if(text == "IO1") {
                    io1Channel = PatternGenerator.groups[groupIndex, i];
                } else if(text == "IO2") {
                    io2Channel = PatternGenerator.groups[groupIndex, i];
                } else if(text == "IO3") {
                    io3Channel = PatternGenerator.groups[groupIndex, i];
                }
            }
            if(hasMosi) {
                dataChannel = mosiChannel;
            } else {
                dataChannel = misoChannel;
            }
            // Whole channels are copied so the scan reads plain arrays; for code 0 the IO arrays
            // stay all false and for other codes the serial array does.
            bool[] clockBits = new bool[SignalGenerator.memorySize];
            bool[] chipSelectBits = new bool[SignalGenerator.memorySize];
            bool[] serialBits = new bool[SignalGenerator.memorySize];
            bool[] io0Bits = new bool[SignalGenerator.memorySize];
            bool[] io1Bits = new bool[SignalGenerator.memorySize];
            bool[] io2Bits = new bool[SignalGenerator.memorySize];
            bool[] io3Bits = new bool[SignalGenerator.memorySize];
            for(int j = 0; j < SignalGenerator.memorySize; j++) {
                clockBits[j] = PatternGenerator.dataBits[clockChannel, j];
                chipSelectBits[j] = PatternGenerator.dataBits[chipSelectChannel, j];
            }
            if(PatternGenerator.protocolCode[groupIndex] == 0) {
                for(int k = 0; k < SignalGenerator.memorySize; k++) {
                    serialBits[k] = PatternGenerator.dataBits[dataChannel, k];
                }
            } else {
                for(int l = 0; l < SignalGenerator.memorySize; l++) {
                    io0Bits[l] = PatternGenerator.dataBits[io0Channel, l];
                    io1Bits[l] = PatternGenerator.dataBits[io1Channel, l];
                    io2Bits[l] = PatternGenerator.dataBits[io2Channel, l];
                    io3Bits[l] = PatternGenerator.dataBits[io3Channel, l];
                }
            }
            int decodedValue = 0;
            // Each sample is first set to no-data. A word starts where chip select turns active
            // (synced mode) or at any sample past the reference line (unsynced), and the inner
            // loop then advances sample itself while chip select stays active.
            for(int sample = 1; sample < SignalGenerator.memorySize - 1; sample++) {
                int previous = sample - 1;
                patternPlotter.decodedData[sample] = 1000000;
                int wordStart = sample;
                bitCount = 0;
                decodedValue = 0;
                clockEdgeCount = 0;
                if(chipSelectBits[sample] == chipSelectActiveLevel && chipSelectBits[previous] != chipSelectActiveLevel && PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || (!PatternGenerator.isProtocolSynchedWithEnable[groupIndex] && sample > PatternGenerator.memoryLocationOfRefLine)) {
                    wordStart = sample;
                    while(chipSelectBits[sample] == chipSelectActiveLevel) {
                        if(clockBits[sample] == activeClockLevel && clockBits[previous] == idleClockLevel) {
                            clockEdgeCount++;
                            // Only edges after SPIStartAtClockEdgeToDecode take a bit; with 8 bits
                            // MSB first, the first bit taken is bit 7.
                            if(clockEdgeCount > PatternGenerator.SPIStartAtClockEdgeToDecode[groupIndex]) {
                                int bitPosition = bitCount;
                                if(PatternGenerator.isMSBTranferedFirst[groupIndex]) {
                                    bitPosition = PatternGenerator.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                                }
                                if(PatternGenerator.protocolCode[groupIndex] == 0) {
                                    if(serialBits[sample]) {
                                        decodedValue = (int)((double)decodedValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                } else {
                                    // Only the line named by PatternGenerator.IO adds to the
                                    // value; the other IO lines are copied but not read.
                                    if(PatternGenerator.IO == "IO0" && io0Bits[sample]) {
                                        decodedValue = (int)((double)decodedValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                    if(PatternGenerator.IO == "IO1" && io1Bits[sample]) {
                                        decodedValue = (int)((double)decodedValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                    if(PatternGenerator.IO == "IO2" && io2Bits[sample]) {
                                        decodedValue = (int)((double)decodedValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                    if(PatternGenerator.IO == "IO3" && io3Bits[sample]) {
                                        decodedValue = (int)((double)decodedValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                }
                                bitCount++;
                                // A complete word covers the samples after its start, and its
                                // first sample stays no-data, so two equal words in a row still
                                // show a boundary.
                                if(bitCount == PatternGenerator.numberOfBitsToDecode[groupIndex]) {
                                    patternPlotter.decodedData[wordStart] = 1000000;
                                    for(int index = wordStart + 1; index < sample; index++) {
                                        patternPlotter.decodedData[index] = decodedValue;
                                    }
                                    wordStart = sample;
                                    bitCount = 0;
                                    decodedValue = 0;
                                }
                            }
                        }
                        // Stops two samples short of the end so sample + 1 stays inside the
                        // arrays.
                        if(sample >= SignalGenerator.memorySize - 2) {
                            break;
                        }
                        sample++;
                        previous = sample - 1;
                    }
                    // A word cut short by chip select turning inactive is shown as no-data.
                    if(bitCount != 0) {
                        for(int index = wordStart; index < sample; index++) {
                            patternPlotter.decodedData[index] = 1000000;
                        }
                        wordStart = sample;
                        bitCount = 0;
                        decodedValue = 0;
                    }
                }
            }
            // Reduces the samples to one value per column while keeping changes: if a column's
            // value equals the previous column's, the samples in between are searched and the
            // first different value is shown instead, so a short word or marker between two
            // columns is not lost. The same reduction ends every decoder.
            int previousSample = 0;
            int previousValue = 0;
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                values[column] = patternPlotter.decodedData[sample];
                if(previousValue == values[column]) {
                    for(int index = previousSample; index < sample; index++) {
                        if(patternPlotter.decodedData[index] != values[column]) {
                            values[column] = patternPlotter.decodedData[index];
                            break;
                        }
                    }
                }
                previousValue = values[column];
                previousSample = sample;
            }
            return values;
        }

        /// <summary>
        /// I2C decoding. A start is SDA falling while SCL is high; the samples while SCL then stays
        /// high are marked 1000001, and bytes are decoded until SDA rises while SCL is high. Each
        /// byte takes eight SCL rising edges MSB first; the ninth edge reads SDA, and low marks
        /// 1000002 while high marks 1000003, over a span half the gap between the eighth and ninth
        /// edges. After the closing condition, a span of that same half width is marked 1000005.
        /// </summary>
        private int[] decodeI2C(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            int sdaChannel = 0;
            int sclChannel = 0;
            int bitCount = 0;
            int halfAckWidth = 0;
            for(int i = 0; i < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; i++) {
                int channel = PatternGenerator.groups[groupIndex, i];
                string text = PatternGenerator.protocol[groupIndex, channel];
                if(text == "SCL") {
                    sclChannel = PatternGenerator.groups[groupIndex, i];
                } else if(text == "SDA") {
                    sdaChannel = PatternGenerator.groups[groupIndex, i];
                }
            }
            bool[] sclBits = new bool[SignalGenerator.memorySize];
            bool[] sdaBits = new bool[SignalGenerator.memorySize];
            for(int j = 0; j < SignalGenerator.memorySize; j++) {
                sclBits[j] = PatternGenerator.dataBits[sclChannel, j];
                sdaBits[j] = PatternGenerator.dataBits[sdaChannel, j];
            }
            int eighthEdge = 0;
            int ninthEdge = 0;
            int byteValue = 0;
            int ackStart = 0;
            bool isFirstByte = true;
            bool isRepeatedStart = false;
            for(int sample = 1; sample < SignalGenerator.memorySize - 1; sample++) {
                int previous = sample - 1;
                patternPlotter.decodedData[sample] = 1000000;
                int byteStart = sample;
                bool isAck = true;
                bitCount = 0;
                byteValue = 0;
                // Start condition: SCL high while SDA falls from the previous sample.
                if(sclBits[sample] && !sdaBits[sample] && sdaBits[previous]) {
                    isFirstByte = true;
                    while(sclBits[sample]) {
                        patternPlotter.decodedData[sample] = 1000001;
                        if(sample >= SignalGenerator.memorySize - 2) {
                            break;
                        }
                        sample++;
                    }
                    byteStart = sample;
                    // The byte loop ends when SCL is high and SDA has just risen.
                    while(!sclBits[sample] || !sdaBits[sample] || sdaBits[previous]) {
                        // SDA falling while SCL is high inside a transfer is a repeated start: the
                        // partial byte becomes no-data, counting restarts and the sample is marked
                        // 1000004.
                        if(sclBits[sample] && !sdaBits[sample] && sdaBits[previous]) {
                            isRepeatedStart = true;
                            isFirstByte = true;
                            byteValue = 0;
                            bitCount = 0;
                            for(int index = byteStart + 1; index < sample; index++) {
                                patternPlotter.decodedData[index] = 1000000;
                            }
                            byteStart = sample;
                            patternPlotter.decodedData[sample] = 1000004;
                            if(sample >= SignalGenerator.memorySize - 2) {
                                break;
                            }
                            sample++;
                        } else {
                            // Bits are only taken in synced mode or past the reference line.
                            if(PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || sample > PatternGenerator.memoryLocationOfRefLine) {
                                if(sclBits[sample] && !sclBits[previous]) {
                                    isRepeatedStart = false;
                                    // The first edge gives bit 7 and the eighth bit 0; the ninth
                                    // edge's level is not added to the byte.
                                    int bitPosition = 7 - bitCount;
                                    if(bitCount < 8 && sdaBits[sample]) {
                                        byteValue = (int)((double)byteValue + Math.Pow(2.0, (double)bitPosition));
                                    }
                                    bitCount++;
                                    if(bitCount == 8) {
                                        eighthEdge = sample;
                                        // With command-byte decoding on, the first byte after a
                                        // start gets 500000 added, which the drawing code turns
                                        // into a W: or R: prefix and a halved value.
                                        if(PatternGenerator.I2CdecodeCommandBytes[groupIndex] && isFirstByte) {
                                            byteValue = 500000 + byteValue;
                                        }
                                        isFirstByte = false;
                                    }
                                    if(bitCount == 9) {
                                        ninthEdge = sample;
                                        if(sdaBits[sample]) {
                                            isAck = false;
                                        } else {
                                            isAck = true;
                                        }
                                        ackStart = sample;
                                        for(int index = byteStart; index < ackStart; index++) {
                                            patternPlotter.decodedData[index] = byteValue;
                                        }
                                        // E.g. an eighth edge at sample 1000 and a ninth at 1040
                                        // give a half width of 20, so the acknowledge span covers
                                        // 1040 to 1059 and the next byte starts at 1060.
                                        halfAckWidth = (ninthEdge - eighthEdge) / 2;
                                        byteStart = sample + halfAckWidth;
                                        if(byteStart == SignalGenerator.memorySize - 1) {
                                            break;
                                        }
                                        if(isAck) {
                                            for(int index = ackStart; index < byteStart; index++) {
                                                patternPlotter.decodedData[index] = 1000002;
                                            }
                                        } else {
                                            for(int index = ackStart; index < byteStart; index++) {
                                                patternPlotter.decodedData[index] = 1000003;
                                            }
                                        }
                                        bitCount = 0;
                                        byteValue = 0;
                                    }
                                }
                            }
                            if(sample >= SignalGenerator.memorySize - 2) {
                                break;
                            }
                            sample++;
                            // Until the next SCL rising edge clears the flag, each advanced sample
                            // after a repeated start is marked 1000004.
                            if(isRepeatedStart) {
                                patternPlotter.decodedData[sample] = 1000004;
                            }
                            previous = sample - 1;
                        }
                    }
                    // A byte cut short by the closing condition is shown as no-data.
                    if(bitCount != 0) {
                        for(int index = byteStart; index < sample; index++) {
                            patternPlotter.decodedData[index] = 1000000;
                        }
                        byteStart = sample;
                        bitCount = 0;
                        byteValue = 0;
                    }
                    // Skips past the closing condition by the last half width and marks that span.
                    sample += halfAckWidth;
                    if(sample >= SignalGenerator.memorySize - 2) {
                        break;
                    }
                    for(int index = sample - halfAckWidth; index < sample; index++) {
                        patternPlotter.decodedData[index] = 1000005;
                    }
                }
            }
            int previousSample = 0;
            int previousValue = 0;
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                values[column] = patternPlotter.decodedData[sample];
                if(previousValue == values[column]) {
                    for(int index = previousSample; index < sample; index++) {
                        if(patternPlotter.decodedData[index] != values[column]) {
                            values[column] = patternPlotter.decodedData[index];
                            break;
                        }
                    }
                }
                previousValue = values[column];
                previousSample = sample;
            }
            return values;
        }

        /// <summary>
        /// Decodes a single-line character stream sampled at bit centres. samplesPerBit = (1 /
        /// baudRate) / (clockPeriod in seconds), e.g. 9600 baud at a 100 ns clock period gives
        /// 1041. Each character occupies 11 bit times, or 12 when SIMGuardTimeIsOneBit is false.
        /// Starts at or before the reference line are skipped unless decoding is synced.
        /// </summary>
        private int[] decodeSIM(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            int channel = PatternGenerator.groups[groupIndex, 0];
            bool[] line = new bool[SignalGenerator.memorySize];
            for(int i = 0; i < SignalGenerator.memorySize; i++) {
                line[i] = PatternGenerator.dataBits[channel, i];
            }
            int bitPosition = 0;
            int lastCharacterStart = 0;
            int characterStart = 0;
            int bitCount = 0;
            int characterValue = 0;
            double bitTime = 1.0 / PatternGenerator.baudRate[groupIndex];
            double samplePeriod = PatternGenerator.clockPeriod / 1000000000.0;
            int samplesPerBit = (int)(bitTime / samplePeriod);
            int characterLength = 11 * samplesPerBit;
            if(!PatternGenerator.SIMGuardTimeIsOneBit[groupIndex]) {
                characterLength = 12 * samplesPerBit;
            }
            // Set one character length back so the first start is never treated as too soon.
            lastCharacterStart = -characterLength;
            for(int sample = 1; sample < SignalGenerator.memorySize - 1; sample++) {
                patternPlotter.decodedData[sample] = 1000000;
                bitCount = 0;
                characterValue = 0;
                if(!PatternGenerator.isProtocolSynchedWithEnable[groupIndex] && sample <= PatternGenerator.memoryLocationOfRefLine) {
                    continue;
                }
                // A character starts on a high-to-low change.
                if(line[sample] || !line[sample - 1]) {
                    continue;
                }
                // A start within one character length of the previous start marks the next 10 bit
                // times as 1000007, clears the rest of the memory to no-data and stops decoding.
                if(sample - lastCharacterStart < characterLength) {
                    int errorEnd = sample + 10 * samplesPerBit;
                    for(int index = sample; index < errorEnd - 1; index++) {
                        patternPlotter.decodedData[index] = 1000007;
                        if(index >= SignalGenerator.memorySize - 2) {
                            break;
                        }
                    }
                    for(int index = errorEnd; index < SignalGenerator.memorySize; index++) {
                        patternPlotter.decodedData[index] = 1000000;
                    }
                    break;
                }
                lastCharacterStart = sample;
                characterStart = sample;
                // Moves half a bit in; each step below adds a full bit, so the first read lands
                // 1.5 bits after the start edge, in the middle of the first data bit.
                sample = (int)((double)sample + 0.5 * (double)samplesPerBit);
                for(int bitIndex = 0; bitIndex < 10; bitIndex++) {
                    sample += samplesPerBit;
                    if(sample >= SignalGenerator.memorySize - 2) {
                        break;
                    }
                    bitPosition = bitCount;
                    if(bitCount < 8) {
                        // Direct convention reads high as 1 with the first bit least significant;
                        // otherwise low is 1 and the first bit is most significant.
                        if(PatternGenerator.SIMConventionIsDirect[groupIndex]) {
                            if(line[sample]) {
                                characterValue = (int)((double)characterValue + Math.Pow(2.0, (double)bitPosition));
                            }
                        } else {
                            bitPosition = 7 - bitCount;
                            if(!line[sample]) {
                                characterValue = (int)((double)characterValue + Math.Pow(2.0, (double)bitPosition));
                            }
                        }
                    }
                    // Parity check on the ninth read: the character becomes 1000006 when the
                    // parity bit, adjusted for the convention, equals the even flag of the data
                    // bits, that is when data and parity together hold an odd number of ones. E.g.
                    // data with two ones and a parity level of 1 in direct convention is flagged.
                    if(bitCount == 8 && PatternGenerator.SIMReportParityErrors[groupIndex]) {
                        int onesCount = 0;
                        bool evenParity = false;
                        for(int shift = 0; shift < 8; shift++) {
                            if((characterValue >> shift) % 2 == 1) {
                                onesCount++;
                            }
                        }
                        if(onesCount % 2 == 0) {
                            evenParity = true;
                        }
                        bool parityBit = line[sample] ^ !PatternGenerator.SIMConventionIsDirect[groupIndex];
                        if(!(parityBit ^ evenParity)) {
                            characterValue = 1000006;
                        }
                    }
                    bitCount++;
                    // bitCount returns to 0 only after all 10 reads, so a nonzero count after the
                    // loop means the memory ended mid-character.
                    if(bitCount == 10) {
                        bitCount = 0;
                    }
                }
                // A character cut off by the end of memory is shown as no-data.
                if(bitCount != 0) {
                    for(int index = characterStart; index < sample; index++) {
                        patternPlotter.decodedData[index] = 1000000;
                    }
                    characterStart = sample;
                    bitCount = 0;
                    characterValue = 0;
                } else {
                    // A complete character is written over its whole length, and scanning resumes
                    // after it.
                    sample = characterStart + characterLength;
                    if(sample >= SignalGenerator.memorySize - 2) {
                        break;
                    }
                    for(int index = characterStart; index < sample; index++) {
                        patternPlotter.decodedData[index] = characterValue;
                    }
                }
            }
            int previousSample = 0;
            int previousValue = 0;
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                values[column] = patternPlotter.decodedData[sample];
                if(previousValue == values[column]) {
                    for(int index = previousSample; index < sample; index++) {
                        if(patternPlotter.decodedData[index] != values[column]) {
                            values[column] = patternPlotter.decodedData[index];
                            break;
                        }
                    }
                }
                previousValue = values[column];
                previousSample = sample;
            }
            return values;
        }

        /// <summary>
        /// 1-Wire decoding on one line. Each bit starts at a falling edge, and the level half a
        /// time slot later is the bit, high meaning 1, least significant bit first. The slot is 60
        /// µs at the standard rate and 8 µs otherwise; at a 100 ns clock period the read falls 0.5
        /// × 60 µs / 100 ns = 300 samples after the edge.
        /// </summary>
        private int[] decode1Wire(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            int channel = PatternGenerator.groups[groupIndex, 0];
            bool[] line = new bool[SignalGenerator.memorySize];
            for(int i = 0; i < SignalGenerator.memorySize; i++) {
                line[i] = PatternGenerator.dataBits[channel, i];
            }
            int bitPosition = 0;
            int byteStart = 0;
            int bitCount = 0;
            int byteValue = 0;
            double slotTime = 0.00006;
            if(!PatternGenerator.oneWireDataTransferRateIsStandard[groupIndex]) {
                slotTime = 0.000008;
            }
            double samplePeriod = PatternGenerator.clockPeriod / 1000000000.0;
            int sampleDelay = (int)(0.5 * slotTime / samplePeriod);
            for(int sample = 1; sample < SignalGenerator.memorySize - 1; sample++) {
                patternPlotter.decodedData[sample] = 1000000;
                bitCount = 0;
                byteValue = 0;
                if(!PatternGenerator.isProtocolSynchedWithEnable[groupIndex] && sample <= PatternGenerator.memoryLocationOfRefLine) {
                    continue;
                }
                // A byte starts at a falling edge, which is also its first bit's edge, so the loop
                // below reads that bit first.
                if(line[sample] || !line[sample - 1]) {
                    continue;
                }
                byteStart = sample;
                while(bitCount < 8) {
                    if(!line[sample] && line[sample - 1]) {
                        sample += sampleDelay;
                        if(sample >= SignalGenerator.memorySize - 2) {
                            break;
                        }
                        bitPosition = bitCount;
                        if(bitCount < 8 && line[sample]) {
                            byteValue = (int)((double)byteValue + Math.Pow(2.0, (double)bitPosition));
                        }
                        bitCount++;
                        if(bitCount == 8) {
                            // Eight bits complete the byte, which covers the samples from its
                            // first edge to its last read.
                            for(int index = byteStart; index < sample; index++) {
                                patternPlotter.decodedData[index] = byteValue;
                            }
                            bitCount = 0;
                            byteValue = 0;
                            break;
                        }
                    }
                    if(bitCount < 8) {
                        sample++;
                        // A byte that has not finished within 17 read delays of its start is
                        // abandoned.
                        if(sample >= SignalGenerator.memorySize - 2 || sample - byteStart > 17 * sampleDelay) {
                            break;
                        }
                    }
                }
                // Steps back one so the outer increment lands on the sample where the inner loop
                // stopped.
                sample--;
                // An unfinished byte is shown as no-data.
                if(bitCount != 0) {
                    for(int index = byteStart; index < sample; index++) {
                        patternPlotter.decodedData[index] = 1000000;
                    }
                    byteStart = sample;
                    bitCount = 0;
                    byteValue = 0;
                }
            }
            int previousSample = 0;
            int previousValue = 0;
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                values[column] = patternPlotter.decodedData[sample];
                if(previousValue == values[column]) {
                    for(int index = previousSample; index < sample; index++) {
                        if(patternPlotter.decodedData[index] != values[column]) {
                            values[column] = patternPlotter.decodedData[index];
                            break;
                        }
                    }
                }
                previousValue = values[column];
                previousSample = sample;
            }
            return values;
        }

        /// <summary>
        /// RS232 decoding on one line, inverted first when the polarity is not positive. A frame
        /// starts on a high-to-low change; reads begin 1.5 bits later and step one bit at a time
        /// over the data, parity and stop bits, least significant first unless isMSBTranferedFirst.
        /// E.g. 8 data bits, 1 stop bit and no parity give 9 reads and a frame length of 9 bit
        /// times from the start edge. Unlike the SIM and 1-Wire decoders, it does not check the
        /// reference line.
        /// </summary>
        private int[] decodeRS232(int groupIndex) {
            int[] values = new int[(int)patternPlotter.plotterWidth];
            int channel = PatternGenerator.groups[groupIndex, 0];
            bool[] line = new bool[SignalGenerator.memorySize];
            if(PatternGenerator.IsRS232LogicPolarityIsPositive[groupIndex]) {
                for(int i = 0; i < SignalGenerator.memorySize; i++) {
                    line[i] = PatternGenerator.dataBits[channel, i];
                }
            } else {
                for(int i = 0; i < SignalGenerator.memorySize; i++) {
                    line[i] = !PatternGenerator.dataBits[channel, i];
                }
            }
            int bitPosition = 0;
            int frameStart = 0;
            int bitCount = 0;
            int frameValue = 0;
            double bitTime = 1.0 / PatternGenerator.baudRate[groupIndex];
            double samplePeriod = PatternGenerator.clockPeriod / 1000000000.0;
            int samplesPerBit = (int)(bitTime / samplePeriod);
            int stopBits = 2;
            if(PatternGenerator.isRS232NumberOfStopBitsIs1[groupIndex]) {
                stopBits = 1;
            }
            int parityBits = 1;
            if(PatternGenerator.RS232ParityIndex[groupIndex] == 0) {
                parityBits = 0;
            }
            // bitsPerFrame counts data, parity and stop bits but not the start bit.
            int bitsPerFrame = PatternGenerator.numberOfBitsToDecode[groupIndex] + stopBits + parityBits;
            int frameLength = bitsPerFrame * samplesPerBit;
            for(int sample = 1; sample < SignalGenerator.memorySize - 1; sample++) {
                patternPlotter.decodedData[sample] = 1000000;
                bitCount = 0;
                frameValue = 0;
                if(line[sample] || !line[sample - 1]) {
                    continue;
                }
                frameStart = sample;
                sample = (int)((double)sample + 0.5 * (double)samplesPerBit);
                for(int bitIndex = 0; bitIndex < bitsPerFrame; bitIndex++) {
                    sample += samplesPerBit;
                    if(sample >= SignalGenerator.memorySize - 2) {
                        break;
                    }
                    bitPosition = bitCount;
                    if(PatternGenerator.isMSBTranferedFirst[groupIndex]) {
                        // MSB first: with 8 data bits the first read is bit 7.
                        bitPosition = PatternGenerator.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                    }
                    // Only the data bit slots can add to the value. Parity and stop slots
                    // beyond them are stepped over but ignored.
                    if(bitCount < PatternGenerator.numberOfBitsToDecode[groupIndex] && line[sample]) {
                        frameValue = (int)((double)frameValue + Math.Pow(2.0, (double)bitPosition));
                    }
                    bitCount++;
                    if(bitCount == bitsPerFrame) {
                        bitCount = 0;
                    }
                }
                // Memory ended mid-frame, so the partial frame is shown as no-data.
                if(bitCount != 0) {
                    for(int index = frameStart; index < sample; index++) {
                        patternPlotter.decodedData[index] = 1000000;
                    }
                    frameStart = sample;
                    bitCount = 0;
                    frameValue = 0;
                } else {
                    // A complete frame covers frameLength samples from its start edge, and
                    // decoding resumes after it.
                    sample = frameStart + frameLength;
                    if(sample >= SignalGenerator.memorySize - 2) {
                        break;
                    }
                    for(int index = frameStart; index < sample; index++) {
                        patternPlotter.decodedData[index] = frameValue;
                    }
                }
            }
            int previousSample = 0;
            int previousValue = 0;
            for(int column = 0; column < (int)patternPlotter.plotterWidth; column++) {
                int sample = (int)((double)PatternGenerator.memoryOffset + (double)column * PatternGenerator.memorySpan / patternPlotter.plotterWidth);
                values[column] = patternPlotter.decodedData[sample];
                if(previousValue == values[column]) {
                    for(int index = previousSample; index < sample; index++) {
                        if(patternPlotter.decodedData[index] != values[column]) {
                            values[column] = patternPlotter.decodedData[index];
                            break;
                        }
                    }
                }
                previousValue = values[column];
                previousSample = sample;
            }
            return values;
        }

        /// <summary>
        /// Redraws nine white one-pixel vertical lines at tenths of the image width, e.g. 120, 240,
        /// … 1080 for a width of 1200, each 8 pixels taller than the image. The previous lines are
        /// removed before the new ones are added.
        /// </summary>
        private void getGridLines() {
            if(!PatternGenerator.showStateList) {
                for(int i = 0; i < 9; i++) {
                    this.screenGrid.Children.Remove(this.vertical[i]);
                }
                for(int j = 0; j < 9; j++) {
                    this.vertical[j] = new System.Windows.Shapes.Line();
                    this.vertical[j].Stroke = (System.Windows.Media.Brush)System.Windows.Media.Brushes.White;
                    this.vertical[j].StrokeThickness = 1.0;
                    this.vertical[j].SnapsToDevicePixels = true;
                    this.vertical[j].Y1 = 0.0;
                    this.vertical[j].X1 = (double)(j + 1) * this.img.Width / 10.0;
                    this.vertical[j].Y2 = this.img.Height + this.vertical[j].Y1 + 8.0;
                    this.vertical[j].X2 = this.vertical[j].X1;
                    this.screenGrid.Children.Add(this.vertical[j]);
                }
            }
        }

        /// <summary>
        /// The finalizer forces a garbage collection when the control itself is collected.
        /// </summary>
        ~patternPlotter() {
            System.GC.Collect();
        }
    }
}

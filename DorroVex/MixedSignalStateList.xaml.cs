namespace DorroVex
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;


    public partial class mixedSignalStateList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Rows shown at once. It is static and public, so all instances share it. It sizes bits,
        /// listViewContent and the time panel, and the limit memory - numberOfVisibleRows keeps the
        /// last visible row inside the capture.
        /// </summary>
        static public int numberOfVisibleRows = 29;
        /// <summary>
        /// Set by fillList whenever the window start moves: true when this control moved it, false
        /// when it only followed a memoryOffset written elsewhere. It is static, so other code can
        /// read it across instances.
        /// </summary>
        static public bool memoryOffsetIsChanged = false;
        /// <summary>
        /// Separator lines indexed by column. Entry 0 is never created;
        /// getSizesAndDrawTheverticalLines removes the old lines from mainGrid and builds new ones
        /// on every layout pass.
        /// </summary>
        Line[] vertical;
        /// <summary>
        /// Header text for the time column. fill switches it between refHeading and triggerHeading
        /// according to referenceIsTrigger.
        /// </summary>
        string timeHeading;
        string triggerHeading;
        string refHeading;

        /// <summary>
        /// Column headers. Entry 0 is the time heading, and entries 1 to numberOfItemsInTheLisView
        /// - 1 are padded channel or group names built in getSizesAndDrawTheverticalLines.
        /// </summary>
        string[] labels;

        /// <summary>
        /// Cap on table columns, time column included. It sizes vertical, itemsInTheListBox and the
        /// first dimension of listViewContent, so indexes run up to 33: at most 33 channel or group
        /// columns plus the time column.
        /// </summary>
        int maxNumberOfItemsInTheListView;
        /// <summary>
        /// Sample index shown in the first row. The scroll handlers keep it between 1 and
        /// mixedSignal.memory - numberOfVisibleRows, so the last row, start + 28, stays inside the
        /// captured buffers.
        /// </summary>
        int memoryStartingPoint = 1;
        /// <summary>
        /// Start used by the last fillList call. The handlers compare against it so the table is
        /// not rebuilt when the window did not move.
        /// </summary>
        int previousMemoryStartingPoint = 1;
        /// <summary>
        /// Number of table columns including the time column, which is one more than the channel
        /// and group entries found in the list box.
        /// </summary>
        int numberOfItemsInTheLisView;
        /// <summary>
        /// Index into SignalGenerator.data1/data2 of the last matching sample. It is a field, so in
        /// auto mode a tick without a new match reuses the previous position.
        /// </summary>
        int triggerIndex;
        /// <summary>
        /// Read by update as a gate: redraw, bit reading and the trigger search run only while it
        /// is 0, which is its default value.
        /// </summary>
        int updateRate;
        /// <summary>
        /// Sample index that the row labels count from: mixedSignal.memoryLocationOfRefLine, or
        /// mixedSignal.memoryPreTriggerFill when referenceIsTrigger is set.
        /// </summary>
        int referenceMemory;

        /// <summary>
        /// Top margin of the scroll thumb roll in pixels, kept between 20 and 494. The scroll
        /// handlers map it to and from memoryStartingPoint.
        /// </summary>
        double rollerVerticalPosition = 0;
        /// <summary>
        /// Thumb position from the previous drag move. The move handlers use it to skip recomputing
        /// the start when the pointer has not moved vertically.
        /// </summary>
        double previousRollerVerticalPosition = 0;

        /// <summary>
        /// Offsets read from the ScrollViewer inside dataListView. The horizontal offset shifts the
        /// separator lines left by the scrolled amount.
        /// </summary>
        double scrollerVerticalOffset;
        double scrollerHorizontalOffset;
        /// <summary>
        /// Horizontal offset from the previous scroll event, so the separators are redrawn only
        /// when horizontal scrolling actually happened.
        /// </summary>
        double previousScrollerHorizontalOffset = 0;

        /// <summary>
        /// True from a left press on the thumb until a left release on the thumb, the list view or
        /// label1. Both move handlers scroll only while it is set.
        /// </summary>
        bool drag;
        /// <summary>
        /// Static, so all instances share it. The first active update lays out the columns and then
        /// clears it; nothing else in this class sets it again.
        /// </summary>
        static public bool windowIsJustLoaded = true;
        /// <summary>
        /// Set by update when it copies an offset from mixedSignal.memoryOffset, so the following
        /// fillList does not raise memoryOffsetIsChanged. fillList always clears it again.
        /// </summary>
        bool changeComingFromAnotherWindow = false;
        /// <summary>
        /// Static choice of row-label origin. The two menu handlers set it, and all instances share
        /// it.
        /// </summary>
        static public bool referenceIsTrigger = false;

        /// <summary>
        /// Column widths in pixels, taken from the measured header text. Bindng2DArrayToListview
        /// uses them for the GridView columns and the time panel uses entry 0.
        /// </summary>
        double[] labelsWidth;
        /// <summary>
        /// Maps each table column to its source: a channel number below
        /// mixedSignal.maxNumberOfChannels, or maxNumberOfChannels plus a group index.
        /// </summary>
        int[] itemsInTheListBox;

        /// <summary>
        /// Byte buffer of twice SignalGenerator.memorySize, read by the two high-speed trigger
        /// checks.
        /// </summary>
        byte[] tempDataLogic;
        /// <summary>
        /// Channel levels for the visible rows, indexed [channel, row]. getBits fills it;
        /// updateValues and the plain-group branch of decodeGroupsForPlotting read it.
        /// </summary>
        bool[,] bits;
        /// <summary>
        /// Cell text indexed [column, row]. fill transposes it to [row, column] before binding.
        /// </summary>
        string[,] listViewContent;
        // Init

        public mixedSignalStateList()
        {
            // The reference and trigger headings differ only in text. timeHeading starts as the
            // reference variant, and fill swaps it when the origin changes.
            timeHeading = " Relative to Reference    ";
            triggerHeading = "   Relative to Trigger      ";
            refHeading = " Relative to Reference    ";

            maxNumberOfItemsInTheListView = 34;

            referenceMemory = mixedSignal.memoryLocationOfRefLine;

            // Must run before the menu headers below, because the named menu items exist only
            // after the XAML is loaded.
            InitializeComponent();

            // The check marks follow the shared mixedSignal.showTime and referenceIsTrigger, so a
            // newly opened list shows the mode already chosen elsewhere.
            if (mixedSignal.showTime)
            {
                menuShowTime.Header = "√ Show Time";
                menuShowsamples.Header = "  Show Samples";
            }
            else
            {
                menuShowsamples.Header = "√ Show Samples";
                menuShowTime.Header = "  Show Time";

            }

            if (referenceIsTrigger)
            {
                Menutrigger.Header = "√ Relative To Trigger";
                MenuRef.Header = "  Relative To Reference";
            }
            else
            {
                Menutrigger.Header = "  Relative To Trigger";
                MenuRef.Header = "√ Relative To Reference";
            }

            // Publishes the visible row count and the current start to mixedSignal. update reads
            // memoryOffset back on every tick to pick up moves made by other windows.
            mixedSignal.memorySpan = numberOfVisibleRows;
            mixedSignal.memoryOffset = memoryStartingPoint;
            tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            // bits holds only the visible rows, one column per row, and getBits refills it from
            // the current window on each tick.
            bits = new bool[mixedSignal.maxNumberOfChannels, numberOfVisibleRows];
            listViewContent = new string[maxNumberOfItemsInTheListView, numberOfVisibleRows];
            vertical = new Line[maxNumberOfItemsInTheListView];
            itemsInTheListBox = new int[maxNumberOfItemsInTheListView];

            // update runs on every timer.refresh. The Loaded handler below detaches it when the
            // host window closes, so a closed list stops decoding and redrawing.
            timer.refresh += new EventHandler(this.update);

            // Window.GetWindow only finds the host once the control sits in a window, which Loaded
            // guarantees. Removing a new delegate built from the same instance and method removes
            // the one added above, because delegates with equal target and method compare equal.
            Loaded += (sender, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {timer.refresh -= new EventHandler(this.update);};
                }
            };
        }
        /// <summary>
        /// Builds the column headers and measures them in 12 px Arial to get each column's x
        /// position and width, then redraws the white separators. It runs on the first active
        /// update and again whenever the list scrolls horizontally.
        /// </summary>
        void getSizesAndDrawTheverticalLines()
        {
            // Vcoord holds the previous column's left edge. Starting it at 3.2 makes the time
            // column 3.2 px narrower than its measured heading.
            double VcoordPrevious = 3.2;
            double Vcoord = 3.2;

            labels = new string[vertical.Length];
            labelsWidth = new double[vertical.Length];
            labels[0] = timeHeading;

            int index = 0;
            // Walks the list-box order so the table columns follow it. Entries that are neither a
            // channel nor a group header are skipped and get no column.
            for (int i = 0; i < mixedSignal.numberOfItemsInTheListBox; i++)
            {
                // Values below maxNumberOfChannels are plain channel numbers and become a column
                // headed by the channel's modified name.
                if (mixedSignal.inThisPositionIs[i] < mixedSignal.maxNumberOfChannels)
                {
                    index++;
                    int j = mixedSignal.inThisPositionIs[i];
                    labels[index] = "  " + mixedSignal.modifiedChannelNames[j] + "    ";
                    itemsInTheListBox[index] = j;
                }
                else if (mixedSignal.inThisPositionIs[i] >= mixedSignal.maxNumberOfChannels && (mixedSignal.inThisPositionIs[i] % (mixedSignal.maxNumberOfChannels + 1)) == mixedSignal.maxNumberOfChannels)
                {
                    // A group entry leaves a remainder of maxNumberOfChannels when divided by
                    // maxNumberOfChannels + 1, and its group index is plotterList[i] divided by
                    // that number. For example, with 16 channels an entry of 50 = 2 × 17 + 16
                    // qualifies, and a plotterList value of 50 gives group 2.
                    index++;
                    int j = mixedSignal.plotterList[i] / (mixedSignal.maxNumberOfChannels + 1);

                    labels[index] = "  " + mixedSignal.groupNames[j] + "    ";

                    // Pads the header evenly on both sides until it has at least one character per
                    // group bit, and at least 2.2 per bit for binary display, so the column fits
                    // its values. An 8-bit binary group pads to 18 characters or more.
                    while (labels[index].Length < mixedSignal.numberOfelementsInTheGroup[j])
                    {
                        labels[index] = " " + labels[index] + " ";
                    }
                    if (mixedSignal.isGroupDisplayedInBinaryFormat[j])
                    {
                        while (labels[index].Length < 2.2 * mixedSignal.numberOfelementsInTheGroup[j])
                        {
                            labels[index] = " " + labels[index] + " ";
                        }
                    }
                    // Groups are stored after the channel numbers, so updateValues can tell a
                    // group column from a channel column by comparing with maxNumberOfChannels.
                    itemsInTheListBox[index] = j + mixedSignal.maxNumberOfChannels;
                }
            }
            // The count includes the time column at index 0.
            numberOfItemsInTheLisView = index + 1;

            string[] allLabels = new string[vertical.Length];

            // allLabels[i] is the concatenation of headers i onward.
            // labels[numberOfItemsInTheLisView] is null, and concatenating null adds nothing.
            for (int i = 0; i < numberOfItemsInTheLisView + 1; i++)
            {
                for (int j = i; j < numberOfItemsInTheLisView + 1; j++)
                {
                    allLabels[i] = allLabels[i] + labels[j];
                }
            }

            // position[i] is the pixel width of headers 0 to i-1: the total width minus the width
            // of the tail that starts at i. If the whole string measures about 300 px and the tail
            // from header 1 measures 180 px, column 1 starts at 120.
            int[] position = new int[vertical.Length];
            position[0] = 0;
            var formattedText = new FormattedText(allLabels[0], System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
            int totalWidth = (int)formattedText.Width;
            for (int i = 1; i < numberOfItemsInTheLisView + 1; i++)
            {
                formattedText = new FormattedText(allLabels[i], System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, System.Windows.Media.Brushes.Black);
                position[i] = totalWidth - (int)formattedText.Width;
            }

            // Removes the previous separators before rebuilding them, so lines do not pile up
            // across redraws.
            for (int i = 0; i < vertical.Length; i++)
            {
                mainGrid.Children.Remove(vertical[i]);
            }

            // Separators run from y 23, below the header row, down to ymax. The time panel below
            // gets the same height.
            int ymax = 525;
            for (int i = 1; i < 1 + numberOfItemsInTheLisView; i++)
            {

                vertical[i] = new Line();
                vertical[i].Stroke = System.Windows.Media.Brushes.White;
                vertical[i].StrokeThickness = 1.0;
                vertical[i].SnapsToDevicePixels = true;

                VcoordPrevious = position[i];
                // The last separator is pushed 10 px right to close the final column. This extra
                // space also goes into that column's width.
                if (i == numberOfItemsInTheLisView)
                {
                    VcoordPrevious = VcoordPrevious + 10;
                }
                vertical[i].Y1 = 23;

                // Subtracting the horizontal scroll offset moves each separator with its scrolled
                // column.
                vertical[i].X1 = VcoordPrevious - (int)scrollerHorizontalOffset;
                vertical[i].Y2 = ymax;
                vertical[i].X2 = vertical[i].X1;

                // Adds only separators to the right of the time column and left of x 1114. i > 1
                // also skips the line between the time column and the first data column. All lines
                // are still created, so the width bookkeeping below stays complete.
                if (vertical[i].X1 > labelsWidth[0] && i > 1 && vertical[i].X1 < 1114)
                {
                    mainGrid.Children.Add(vertical[i]);
                }
                // The width of column i-1 is the distance between consecutive left edges. For
                // example, edges at 120 and 200 give 80 px.
                labelsWidth[i - 1] = VcoordPrevious - Vcoord;
                Vcoord = VcoordPrevious;
            }
            // The time panel is sized to the separators' height and to the time column's width
            // plus 3 px.
            borderTime.Height = ymax;
            borderTime.Width = labelsWidth[0] + 3;

            stackPanelTime.Height = ymax;
            stackPanelTime.Width = borderTime.Width;
        }

        /// <summary>
        /// Publishes the start to mixedSignal.memoryOffset, records whether this control moved it,
        /// and redraws.
        /// </summary>
        void fillList()
        {

            mixedSignal.memoryOffset = memoryStartingPoint;

            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                // A local move raises the shared flag. A move copied from memoryOffset in update
                // sets it to false instead.
                memoryOffsetIsChanged = !changeComingFromAnotherWindow;
            }

            changeComingFromAnotherWindow = false;
            previousMemoryStartingPoint = memoryStartingPoint;


            fill();

        }

        /// <summary>
        /// Rebuilds the row labels in stackPanelTime and rebinds the table from listViewContent.
        /// </summary>
        void fill()
        {


            // The panel is cleared and rebuilt on every call: one header label plus one label per
            // visible row.
            stackPanelTime.Children.Clear();
            Label label = new Label();
            label.Background = System.Windows.Media.Brushes.Black;
            label.BorderBrush = System.Windows.Media.Brushes.White;
            label.BorderThickness = new Thickness(1, 2, 5, 0);
            label.Foreground = System.Windows.Media.Brushes.White;
            label.Height = 20;
            label.Width = borderTime.Width;
            label.FontSize = 12;
            label.Padding = new Thickness(0, 2, 2, 0);
            label.Content = timeHeading;
            label.FontFamily = new FontFamily("Arial");
            label.FontWeight = FontWeights.Normal;
            stackPanelTime.Children.Add(label);

            // Row labels use absolute sample indexes, memoryStartingPoint up to
            // memoryStartingPoint + numberOfVisibleRows - 1.
            for (int i = memoryStartingPoint; i < memoryStartingPoint + numberOfVisibleRows; i++)
            {

                label = new Label();
                label.Background = System.Windows.Media.Brushes.Black;
                label.BorderBrush = System.Windows.Media.Brushes.White;
                label.BorderThickness = new Thickness(1, 0.7, 5, 0);
                label.Foreground = System.Windows.Media.Brushes.White;
                label.Height = 17.3;
                label.Width = borderTime.Width;
                label.FontSize = 12;
                label.Padding = new Thickness(2, 2, 2, 2);
                // The origin is re-read for each row, so a menu change or a moved reference line
                // shows on the next fill. The new heading only reaches the header on the fill
                // after that, because the header label above is already built.
                if (!referenceIsTrigger)
                {
                    referenceMemory = mixedSignal.memoryLocationOfRefLine;
                    timeHeading = refHeading;
                }
                else
                {
                    referenceMemory = mixedSignal.memoryPreTriggerFill;
                    timeHeading = triggerHeading;
                }

                if (mixedSignal.showTime)
                {
                    // Time is the sample distance times mixedSignal.clockPeriod in nanoseconds,
                    // with at most one decimal. For example, row 105, origin 100 and a clock
                    // period of 2.5 give +12.5 nS.
                    label.Content = String.Format("{0:+0.#;-0.#}", (i - referenceMemory) * mixedSignal.clockPeriod) + "  nS ";
                }
                else
                {
                    // In sample mode the label shows the signed sample offset from the origin
                    // instead.
                    label.Content = String.Format("{0:+0#;-0#}", (i - referenceMemory)) + "   ";
                }


                label.FontFamily = new FontFamily("Arial");
                label.FontWeight = FontWeights.Normal;
                label.HorizontalContentAlignment = HorizontalAlignment.Right;
                stackPanelTime.Children.Add(label);
            }

            // The binder reads rows from the first dimension, so the [column, row] content is
            // transposed to [row, column].
            string[,] tempListViewContent1 = new string[numberOfVisibleRows, numberOfItemsInTheLisView];

            for (int j = 0; j < numberOfItemsInTheLisView; j++)
            {
                for (int i = 0; i < numberOfVisibleRows; i++)
                {
                    tempListViewContent1[i, j] = listViewContent[j, i];
                }
            }

            Bindng2DArrayToListview(dataListView, tempListViewContent1, labels);

            // Removing and re-adding labelScreen makes it the last child of mainGrid, so it is
            // drawn above the rebuilt content.
            mainGrid.Children.Remove(labelScreen);
            mainGrid.Children.Add(labelScreen);
        }

        /// <summary>
        /// Turns bits and decoded group values into cell text for every column. It reads the bits
        /// stored by the previous getBits call, because update calls getBits after this method.
        /// </summary>
        void updateValues()
        {
            for (int j = 0; j < numberOfItemsInTheLisView; j++)
            {
                int i = itemsInTheListBox[j];
                // A channel column shows 1 or 0 for each row.
                if (i < mixedSignal.maxNumberOfChannels)
                {
                    for (int k = 0; k < numberOfVisibleRows; k++)
                    {

                        if (bits[i, k])
                        {
                            listViewContent[j, k] = "1";
                        }
                        else
                        {
                            listViewContent[j, k] = "0";
                        }
                    }
                }
                else
                {
                    // Subtracting the channel count recovers the group index stored by
                    // getSizesAndDrawTheverticalLines.
                    int position = itemsInTheListBox[j] - mixedSignal.maxNumberOfChannels;

                    int[] inputSignal = decodeGroupsForPlotting(position);
                    // Analog display shows plain decimal numbers. The other formats are handled in
                    // the else branch.
                    if (mixedSignal.isGroupDisplayedInAnalogFormat[position])
                    {
                        if (mixedSignal.isGroupDisplayedIn2sComplementFormat[position])
                        {
                            // In two's complement, values above 2^(n-1) - 1 become value - 2^n.
                            // For a 4-bit group, 13 is above 7 and shows as -3.
                            int maxposivle2sNumber = (int)Math.Pow(2, (mixedSignal.numberOfelementsInTheGroup[position] - 1)) - 1;
                            for (int k = 0; k < numberOfVisibleRows; k++)
                            {
                                if (inputSignal[k] > maxposivle2sNumber)
                                {
                                    int j2sCompliment = (int)Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[position]) - inputSignal[k];
                                    inputSignal[k] = -j2sCompliment;
                                }
                            }
                        }
                        for (int k = 0; k < numberOfVisibleRows; k++)
                        {
                            listViewContent[j, k] = Convert.ToString(inputSignal[k]);
                        }
                    }
                    else
                    {
                        // The minimum hex and octal digit counts are n/4 and n/3 rounded up: the
                        // value is truncated below and one is added when a fraction was lost. For
                        // example, 10 bits give 2.5 → 3 hex digits and 3.33 → 4 octal digits.
                        double minNumberOfHexadecimalDigits = 1.0 * mixedSignal.numberOfelementsInTheGroup[position] / 4;
                        double minNumberOfOctalDigits = 1.0 * mixedSignal.numberOfelementsInTheGroup[position] / 3;
                        string totalNumberOfElements = "";
                        if (mixedSignal.isTheGroupAProtocol[position])
                        {

                            // Protocol groups size their digits from SPINumberOfBitsToDecode
                            // instead. Code 0 uses the bit count, code 1 uses four bits per count,
                            // and the other protocols use one byte: 2 hex digits, 3 octal digits.
                            if (mixedSignal.protocolCode[position] == 0)
                            {
                                minNumberOfHexadecimalDigits = 1.0 * mixedSignal.SPINumberOfBitsToDecode[position] / 4;
                                minNumberOfOctalDigits = 1.0 * mixedSignal.SPINumberOfBitsToDecode[position] / 3;
                            }
                            else if (mixedSignal.protocolCode[position] == 1)
                            {
                                minNumberOfHexadecimalDigits = 1.0 * mixedSignal.SPINumberOfBitsToDecode[position];
                                minNumberOfOctalDigits = 4.0 * mixedSignal.SPINumberOfBitsToDecode[position] / 3;
                            }
                            else
                            {
                                minNumberOfHexadecimalDigits = 2.0;
                                minNumberOfOctalDigits = 9.0 / 3;
                            }
                        }
                        
                        int minimumNumberOfHexadecimalDigits = (int)minNumberOfHexadecimalDigits;
                        int minimumNumberOfOctalDigits = (int)minNumberOfOctalDigits;
                        if (minNumberOfHexadecimalDigits > minimumNumberOfHexadecimalDigits)
                        {
                            minimumNumberOfHexadecimalDigits++;
                        }
                        if (minNumberOfOctalDigits > minimumNumberOfOctalDigits)
                        {
                            minimumNumberOfOctalDigits++;
                        }

                        // 2^n is only the starting text. Each row replaces it when one of the
                        // format branches below matches.
                        int maximumNumber = (int)Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[position]);
                        totalNumberOfElements = Convert.ToString(maximumNumber);
                        if (mixedSignal.isGroupDisplayedInOctalFormat[position])
                        {
                            totalNumberOfElements = "   " + totalNumberOfElements;
                        }
                        string SPIorI2Cdirection = "";
                        bool SPIorI2C = false;

                        for (int k = 0; k < numberOfVisibleRows; k++)
                        {
                            SPIorI2C = false;
                            // Values above 999999 are decoder markers. 1000000 shows NA, and
                            // 1000001 to 1000007 show S, A, N, SR, P, PE and GE.
                            if (inputSignal[k] > 999999)
                            {
                                if (inputSignal[k] == 1000000)
                                {
                                    totalNumberOfElements = "NA";
                                }
                                if (inputSignal[k] == 1000001)
                                {
                                    totalNumberOfElements = "S";
                                }
                                if (inputSignal[k] == 1000002)
                                {
                                    totalNumberOfElements = "A";
                                }
                                if (inputSignal[k] == 1000003)
                                {
                                    totalNumberOfElements = "N";
                                }
                                if (inputSignal[k] == 1000004)
                                {
                                    totalNumberOfElements = "SR";
                                }
                                if (inputSignal[k] == 1000005)
                                {
                                    totalNumberOfElements = "P";
                                }
                                if (inputSignal[k] == 1000006)
                                {
                                    totalNumberOfElements = "PE";
                                }
                                if (inputSignal[k] == 1000007)
                                {
                                    totalNumberOfElements = "GE";
                                }
                            }
                            else
                            {
                                // Values from 500000 are I2C command bytes tagged by decodeI2C.
                                // After removing the tag, an even value means W and an odd value
                                // means R, and halving drops that bit. For example, 500161 shows
                                // as R: with 80, which is 50h in hex.
                                if (inputSignal[k] > 499999 && inputSignal[k] < 699999)
                                {
                                    SPIorI2C = true;
                                    inputSignal[k] = inputSignal[k] - 500000;
                                    if ((inputSignal[k] % 2) == 0)
                                    {
                                        SPIorI2Cdirection = "W:";
                                    }
                                    else
                                    {
                                        SPIorI2Cdirection = "R:";
                                    }
                                    inputSignal[k] = inputSignal[k] / 2;
                                }
                                // The format branches run one after another, so if several display
                                // flags are set, the last matching one decides the text.
                                if (mixedSignal.isGroupDisplayedInDecimalFormat[position])
                                {
                                    totalNumberOfElements = Convert.ToString(inputSignal[k]);

                                    // Signed decimal uses the same two's complement rule as the
                                    // analog path but adds an explicit + or - sign.
                                    if (mixedSignal.isGroupDisplayedIn2sComplementFormat[position])
                                    {
                                        int maxposivle2sNumber = (int)Math.Pow(2, (mixedSignal.numberOfelementsInTheGroup[position] - 1)) - 1;
                                        if (inputSignal[k] > maxposivle2sNumber)
                                        {
                                            int j2sCompliment = (int)Math.Pow(2, mixedSignal.numberOfelementsInTheGroup[position]) - inputSignal[k];
                                            totalNumberOfElements = "-" + Convert.ToString(j2sCompliment);
                                        }
                                        else
                                        {
                                            totalNumberOfElements = "+" + Convert.ToString(inputSignal[k]);
                                        }
                                    }
                                }

                                // Binary text always gets leading zeros and a trailing b.
                                if (mixedSignal.isGroupDisplayedInBinaryFormat[position])
                                {
                                    string binaryNumber = Convert.ToString(inputSignal[k], 2);

                                    // Protocol groups pad binary to SPINumberOfBitsToDecode times
                                    // 1 for code 0, 4 for code 1 and 2 for other protocols. Plain
                                    // groups pad to the group width.
                                    if (mixedSignal.isTheGroupAProtocol[position])
                                    {
                                        int multiplyer = 2;
                                        if (mixedSignal.protocolCode[position] == 0)
                                        {
                                            multiplyer = 1;
                                        }
                                        else if (mixedSignal.protocolCode[position] == 1)
                                        {
                                            multiplyer = 4;
                                        }

                                        while (binaryNumber.Length < multiplyer * mixedSignal.SPINumberOfBitsToDecode[position])
                                        {
                                            binaryNumber = "0" + binaryNumber;
                                        }
                                    }
                                    else
                                    {
                                        while (binaryNumber.Length < mixedSignal.numberOfelementsInTheGroup[position])
                                        {
                                            binaryNumber = "0" + binaryNumber;
                                        }
                                    }
                                    totalNumberOfElements = binaryNumber + "b";
                                }

                                if (mixedSignal.isGroupDisplayedInHexFormat[position])
                                {
                                    int numberToConvert = inputSignal[k];
                                    // The X format with a digit count pads hex to the minimum
                                    // computed above. For example, 5 with 3 digits gives 005h.
                                    string temp = numberToConvert.ToString("X" + Convert.ToString(minimumNumberOfHexadecimalDigits));
                                    totalNumberOfElements = temp + "h";
                                }

                                if (mixedSignal.isGroupDisplayedInOctalFormat[position])
                                {
                                    // Octal is padded with leading zeros to the minimum octal
                                    // digit count and marked with 'o.
                                    string octalNumber = Convert.ToString(inputSignal[k], 8);
                                    while (octalNumber.Length < minimumNumberOfOctalDigits)
                                    {
                                        octalNumber = "0" + octalNumber;
                                    }
                                    totalNumberOfElements = octalNumber + "'o";
                                }

                                if (mixedSignal.isGroupDisplayedInASCIIFormat[position])
                                {
                                    int s = inputSignal[k];
                                    // ASCII display casts the value to a UTF-16 char and shows
                                    // that single character.
                                    char c = (char)s;
                                    totalNumberOfElements = Convert.ToString(c);
                                }

                                if (mixedSignal.isGroupDisplayedInHTMLFormat[position])
                                {
                                    // HTML display shows a numeric character reference, such as
                                    // &#65; for 65.
                                    totalNumberOfElements = "&#" + Convert.ToString(inputSignal[k]) + ";";
                                }
                            }

                            if (SPIorI2C)
                            {
                                // The direction prefix goes in front of whichever format was
                                // chosen.
                                totalNumberOfElements = SPIorI2Cdirection + totalNumberOfElements;
                            }
                            listViewContent[j, k] = totalNumberOfElements;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one integer per visible row for a group. Protocol groups are decoded over the
        /// whole capture and then cut to the window; plain groups are built from bits. Protocol
        /// codes other than 0 to 4 return all zeros.
        /// </summary>
        int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] inputSignal = new int[numberOfVisibleRows];

            if (mixedSignal.isTheGroupAProtocol[groupIndex])
            {
                if (mixedSignal.protocolCode[groupIndex] == 0 || mixedSignal.protocolCode[groupIndex] == 1)
                {
                    inputSignal = decodeSPI(groupIndex);
                }
                if (mixedSignal.protocolCode[groupIndex] == 2)
                {
                    inputSignal = decodeI2C(groupIndex);
                }
                if (mixedSignal.protocolCode[groupIndex] == 3)
                {
                    inputSignal = decodeSIM(groupIndex);
                }
                if (mixedSignal.protocolCode[groupIndex] == 4)
                {
                    inputSignal = decode1Wire(groupIndex);
                }
            }
            else
            {
                bool isMSBFirst = false;

                // Bit order follows the order of the group's channels. With isMsbMsb, a descending
                // first pair makes element 0 the most significant bit; without it, an ascending
                // pair does. A single-element group keeps element 0 as bit 0.
                if (mixedSignal.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (mixedSignal.isMsbMsb[groupIndex])
                    {
                        if (mixedSignal.groups[groupIndex, 1] < mixedSignal.groups[groupIndex, 0])
                        {
                            isMSBFirst = true;
                        }
                    }
                    else
                    {
                        if (mixedSignal.groups[groupIndex, 1] > mixedSignal.groups[groupIndex, 0])
                        {
                            isMSBFirst = true;
                        }
                    }
                }

                for (int i = 0; i < numberOfVisibleRows; i++)
                {
                    inputSignal[i] = 0;
                    for (int j = 0; j < mixedSignal.numberOfelementsInTheGroup[groupIndex]; j++)
                    {
                        // Element j adds 2^k, where k is j or n-1-j. For example, channels {3, 2,
                        // 1} read MSB first with levels 1, 0, 1 give 4 + 1 = 5.
                        int k = j;
                        if (isMSBFirst)
                        {
                            k = mixedSignal.numberOfelementsInTheGroup[groupIndex] - k - 1;
                        }
                        int groupElement = mixedSignal.groups[groupIndex, j];


                        if (bits[groupElement, i])
                        {
                            inputSignal[i] = (int)(inputSignal[i] + Math.Pow(2, k));
                        }

                    }

                }
            }

            return inputSignal;
        }

        /// <summary>
        /// Timer handler that does nothing while the list is hidden or logic capture is stopped.
        /// The order of steps matters: offset sync, text from the existing bits, redraw, then fresh
        /// bits and a new trigger search whose results the next tick shows.
        /// </summary>
        internal void update(object sender, EventArgs e)
        {


            if (mixedSignal.showStateList && !mixedSignal.logicStop)
            {

                // The column layout is built on the first active tick, before updateValues needs
                // itemsInTheListBox and numberOfItemsInTheLisView.
                if (windowIsJustLoaded)
                {
                    getSizesAndDrawTheverticalLines();
                    windowIsJustLoaded = false;
                }

                if ((int)mixedSignal.memoryOffset != memoryStartingPoint)
                {
                    // An offset set by another window is applied as it is, and
                    // changeComingFromAnotherWindow stops fillList from reporting it back as a
                    // local move.
                    memoryStartingPoint = (int)mixedSignal.memoryOffset;
                    // The thumb top is 20 plus the usable track height scaled by start / (memory -
                    // rows), clamped to 494. The largest start gives 20 + border1.Height - 3
                    // before clamping.
                    rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

                    if (rollerVerticalPosition > 494)
                    {
                        rollerVerticalPosition = 494;
                    }

                    roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
                    changeComingFromAnotherWindow = true;
                }

                updateValues();

                if (updateRate == 0)
                {
                    fillList();
                    getBits();
                    // triggerTheSignal refreshes mixedSignalPlotter.dataLogic1/2. getBits and the
                    // protocol decoders read that data on the next tick.
                    triggerTheSignal();
                }
            }
        }

        /// <summary>
        /// Level test for bit i at sample j. Pattern entry i is compared with bit i of data2 and
        /// entry i+8 with bit i of data1, as "0" or "1" text. X is don't-care: both X always match,
        /// and with one side X only the other side must match.
        /// </summary>
        bool checkForPatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool triggerConditionMet = false;
            string bInhigherByte = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
            string bInLowerByte = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);

            string aInhigherByte = mixedSignal.triggerPatternA[i];
            string aInLowerByte = mixedSignal.triggerPatternA[i + 8];

            if (aInhigherByte == "X" && aInLowerByte == "X")
            {
                triggerConditionMet = true;
            }
            else if (((bInLowerByte == aInhigherByte && bInhigherByte == aInLowerByte)) || ((bInLowerByte == aInhigherByte) && aInLowerByte == "X") || (aInhigherByte == "X" && bInhigherByte == aInLowerByte))
            {
                triggerConditionMet = true;
            }
            else
            {
                triggerConditionMet = false;
            }


            return triggerConditionMet;
        }

        /// <summary>
        /// Edge test for bit i at sample j against sample j-1, so j must be at least 1. Each side
        /// is classed as ↑ (0→1), ↓ (1→0) or 0 (no change). The classes are compared like the level
        /// test: entry i against data2, entry i+8 against data1.
        /// </summary>
        bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool triggerConditionMet = false;
            string bInhigherByte = "0";
            string bInlowerByte = "0";

            bool currentInhigherByte = false;
            bool currentInlowerByte = false;
            bool previousInhigherByte = false;
            bool previousInlowerByte = false;
            if (((SignalGenerator.data1[j] >> i) % 2) == 1)
            {
                currentInhigherByte = true;
            }
            if (((SignalGenerator.data1[j - 1] >> i) % 2) == 1)
            {
                previousInhigherByte = true;
            }
            if (((SignalGenerator.data2[j] >> i) % 2) == 1)
            {
                currentInlowerByte = true;
            }
            if (((SignalGenerator.data2[j - 1] >> i) % 2) == 1)
            {
                previousInlowerByte = true;
            }

            if (currentInhigherByte && (!previousInhigherByte))
            {
                bInhigherByte = "↑";
            }
            if (!currentInhigherByte)
            {
                if (previousInhigherByte)
                {
                    bInhigherByte = "↓";
                }
            }

            if (currentInlowerByte && (!previousInlowerByte))
            {
                bInlowerByte = "↑";
            }

            if (!currentInlowerByte)
            {
                if (previousInlowerByte)
                {
                    bInlowerByte = "↓";
                }
            }

            string aInhigherByte = mixedSignal.triggerPatternEdgeA[i];
            string aInlowerByte = mixedSignal.triggerPatternEdgeA[i + 8];

            bool sameOrDifferent1 = false;
            if (aInhigherByte == "↨")
            {
                sameOrDifferent1 = true;
            }

            bool sameOrDifferent2 = false;
            if (aInlowerByte == "↨")
            {
                sameOrDifferent2 = true;
            }

            // Two empty entries accept the sample. Otherwise the clauses cover an exact match or
            // empty don't-care on each side, and ↨ on either side or both, where ↨ needs that bit
            // to be ↑ or ↓ rather than 0.
            if (aInhigherByte == "" && aInlowerByte == "")
            {
                triggerConditionMet = true;
            }
            else if (((bInlowerByte == aInhigherByte && bInhigherByte == aInlowerByte)) || ((bInlowerByte == aInhigherByte) && aInlowerByte == "") || ((aInhigherByte == "" && bInhigherByte == aInlowerByte))
                || (sameOrDifferent1 && (bInlowerByte != "0" && sameOrDifferent2 != false && bInhigherByte != "0")) || (sameOrDifferent1 && (bInlowerByte != "0" && (bInhigherByte == aInlowerByte || aInlowerByte == ""))) || (((bInlowerByte == aInhigherByte) || (aInhigherByte == "")) && (sameOrDifferent2 && bInhigherByte != "0")))
            {
                triggerConditionMet = true;
            }
            else
            {
                triggerConditionMet = false;
            }


            return triggerConditionMet;
        }

        /// <summary>
        /// Single-byte level test on tempDataLogic. Only pattern entry i+8 is used, and X means
        /// don't-care.
        /// </summary>
        bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            bool triggerConditionMet = false;
            string bInLowerByte = Convert.ToString((tempDataLogic[j] >> i) % 2);

            int k = i + 8;
            string aInLowerByte = mixedSignal.triggerPatternA[k];

            if (aInLowerByte == "X")
            {
                triggerConditionMet = true;
            }
            else if (bInLowerByte == aInLowerByte)
            {
                triggerConditionMet = true;
            }
            else
            {
                triggerConditionMet = false;
            }


            return triggerConditionMet;
        }

        /// <summary>
        /// Single-byte edge test on tempDataLogic[j] against [j-1], so j must be at least 1. It
        /// uses entry i+8, with empty as don't-care and ↨ accepting either edge.
        /// </summary>
        bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {

            bool triggerConditionMet = false;
            string bInlowerByte = "0";
            bool currentInlowerByte = false;
            bool previousInlowerByte = false;

            if (((tempDataLogic[j] >> i) % 2) == 1)
            {
                currentInlowerByte = true;
            }
            if (((tempDataLogic[j - 1] >> i) % 2) == 1)
            {
                previousInlowerByte = true;
            }
            if (currentInlowerByte && (!previousInlowerByte))
            {
                bInlowerByte = "↑";
            }

            if (!currentInlowerByte)
            {
                if (previousInlowerByte)
                {
                    bInlowerByte = "↓";
                }
            }




            int k = i + 8;
            string aInlowerByte = mixedSignal.triggerPatternEdgeA[k];
            bool sameOrDifferent2 = false;
            if (aInlowerByte == "↨")
            {
                sameOrDifferent2 = true;
            }

            if (aInlowerByte == "")
            {
                triggerConditionMet = true;
            }
            else if ((bInlowerByte == aInlowerByte) || (sameOrDifferent2 && bInlowerByte != "0"))
            {
                triggerConditionMet = true;
            }
            else
            {
                triggerConditionMet = false;
            }


            return triggerConditionMet;
        }

        /// <summary>
        /// Finds the first sample where all eight bit positions pass both the edge and the level
        /// test. It then copies mixedSignal.memory samples around that point into the plotter
        /// buffers, with memoryPreTriggerFill samples before the trigger.
        /// </summary>
        void triggerTheSignal()
        {
            mixedSignalPlotter.triggerIsFound = false;

            // The scan range leaves memoryPreTriggerFill samples before j and memory -
            // memoryPreTriggerFill samples from j on. For example, memory 1000, pre-fill 100 and
            // memorySize 4000 give j = 100 to 3099.
            int postdata = mixedSignal.memory - mixedSignal.memoryPreTriggerFill;
            for (int j = mixedSignal.memoryPreTriggerFill; j < SignalGenerator.memorySize - postdata; j++)
            {
                // A sample equal to its predecessor in both bytes is skipped; the first sample of
                // the range is always tested.
                if (j > mixedSignal.memoryPreTriggerFill && SignalGenerator.data1[j] == SignalGenerator.data1[j - 1] && SignalGenerator.data2[j] == SignalGenerator.data2[j - 1])
                {
                    continue;
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        // Any failing bit abandons this sample. Reaching bit 7 means all eight
                        // bits passed.
                        if ((!checkForEdgePatternToSeeIfTheTriggerConditionIsMet(i, j)) || (!(checkForPatternToSeeIfTheTriggerConditionIsMet(i, j))))
                        {
                            break;
                        }
                        else if (i == 7)
                        {
                            triggerIndex = j;
                            mixedSignalPlotter.triggerIsFound = true;
                            // The value at the trigger packs data1 as the high byte and data2 as
                            // the low byte. For example, 0x12 and 0x34 give 0x1234.
                            mixedSignalPlotter.valueOfTheDataAtTheTrigger = 256 * SignalGenerator.data1[triggerIndex] + SignalGenerator.data2[triggerIndex];
                            // Setting j to memorySize ends the outer loop after this match.
                            j = SignalGenerator.memorySize;
                        }
                    }
                }
            }


            if (!mixedSignal.logicStop)
            {

                // Copies on a new trigger unless a single capture is already held, and on every
                // tick in auto mode. In auto mode without a match, the previous triggerIndex is
                // used.
                if ((mixedSignalPlotter.triggerIsFound && !mixedSignalPlotter.singleTriggerdatahasbeencaptured) || mixedSignal.auto)
                {
                    // The clamp keeps triggerIndex + i - pre-fill from going negative. For
                    // example, a trigger at 2500 with pre-fill 100 copies samples 2400 to 3399 for
                    // memory 1000.
                    if (triggerIndex < mixedSignal.memoryPreTriggerFill)
                    {
                        triggerIndex = mixedSignal.memoryPreTriggerFill;
                    }
                    for (int i = 0; i < mixedSignal.memory; i++)
                    {
                        int j = triggerIndex + i - mixedSignal.memoryPreTriggerFill;
                        mixedSignalPlotter.dataLogic1[i] = SignalGenerator.data1[j];
                        mixedSignalPlotter.dataLogic2[i] = SignalGenerator.data2[j];
                    }
                }
            }
            // In single mode a found trigger blocks further copies. Turning single off clears the
            // flag on the next call, which allows copying again.
            if (mixedSignalPlotter.triggerIsFound)
            {
                mixedSignalPlotter.singleTriggerdatahasbeencaptured = true;
            }
            if (!mixedSignal.single)
            {
                mixedSignalPlotter.singleTriggerdatahasbeencaptured = false;
            }
        }


        /// <summary>
        /// Reads the visible rows, starting at memoryStartingPoint, from both bytes: channel i from
        /// bit i of dataLogic2 and channel i+8 from bit i of dataLogic1.
        /// </summary>
        void getBits()
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    int k = j + memoryStartingPoint;
                    if (((mixedSignalPlotter.dataLogic2[k] >> i) % 2) == 1)
                    {
                        bits[i, j] = true;
                    }
                    else
                    {
                        bits[i, j] = false;
                    }
                }

                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    int k = j + memoryStartingPoint;
                    if (((mixedSignalPlotter.dataLogic1[k] >> i) % 2) == 1)
                    {
                        bits[i + 8, j] = true;
                    }
                    else
                    {
                        bits[i + 8, j] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Decodes an SPI group over the whole capture into mixedSignalPlotter.decodedData, then
        /// returns the visible window. Code 0 reads one data line, MOSI if one is assigned and
        /// otherwise MISO. Other codes read IO0–IO3 and collect four bits per clock.
        /// </summary>
        int[] decodeSPI(int groupIndex)
        {
            int[] inputSignal = new int[numberOfVisibleRows];

            int ssChannel = 0;
            int clockChannel = 0;
            int mosiChannel = 0;
            int misoChannel = 0;
            int io0Channel = 0;
            int io1Channel = 0;
            int io2Channel = 0;
            int io3Channel = 0;
            int wordLocation = 0;
            int dataChannel = 0;
            int wordCount = 0;
            int timeCount = 0;
            int j, k;
            bool current = true;
            bool clockModeSync = false;
            bool isMosi = false;
            bool signalGoesHigh = true;

            // Sampling edge: rising mode needs clk high now and low on the previous sample; the
            // other mode needs the reverse.
            if (!mixedSignal.isSPIModeRisingClock[groupIndex])
            {
                current = false;
                clockModeSync = true;
            }
            // signalGoesHigh is the chip-select level treated as active.
            if (!mixedSignal.isSPIChipSelectActiveHigh[groupIndex])
            {
                signalGoesHigh = false;
            }

            string inputName;

            // Roles are looked up by name in mixedSignal.protocol for each channel of the group. A
            // role that is not found stays on channel 0.
            for (j = 0; j < mixedSignal.numberOfelementsInTheGroup[groupIndex]; j++)
            {
                k = mixedSignal.groups[groupIndex, j];
                inputName = mixedSignal.protocol[groupIndex, k];

                if (inputName == "SCLK")
                {
                    clockChannel = mixedSignal.groups[groupIndex, j];
                }
                else if (inputName == "SS")
                {
                    ssChannel = mixedSignal.groups[groupIndex, j];
                }
                else if (mixedSignal.protocolCode[groupIndex] == 0)
                {
                    if (inputName == "MOSI")
                    {
                        mosiChannel = mixedSignal.groups[groupIndex, j];
                        isMosi = true;
                    }
                    else if (inputName == "MISO")
                    {
                        misoChannel = mixedSignal.groups[groupIndex, j];
                    }
                }
                else if (inputName == "IO0")
                {
                    io0Channel = mixedSignal.groups[groupIndex, j];
                }
                else if (inputName == "IO1")
                {
                    io1Channel = mixedSignal.groups[groupIndex, j];
                }
                else if (inputName == "IO2")
                {
                    io2Channel = mixedSignal.groups[groupIndex, j];
                }
                else if (inputName == "IO3")
                {
                    io3Channel = mixedSignal.groups[groupIndex, j];
                }
            }

            // MOSI wins when both MOSI and MISO are assigned.
            if (isMosi)
            {
                dataChannel = mosiChannel;
            }
            else
            {
                dataChannel = misoChannel;
            }



            // Per-sample levels for the whole capture. Channels below 8 are read from dataLogic2
            // and the others from dataLogic1 at channel - 8, as in getBits.
            bool[] clk = new bool[mixedSignal.memory];
            bool[] ss = new bool[mixedSignal.memory];
            bool[] dataLogic = new bool[mixedSignal.memory];
            bool[] io0 = new bool[mixedSignal.memory];
            bool[] io1 = new bool[mixedSignal.memory];
            bool[] io2 = new bool[mixedSignal.memory];
            bool[] io3 = new bool[mixedSignal.memory];

            int i;


            // clk timing
            if (clockChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> clockChannel) % 2) == 1)
                    {
                        clk[i] = true;
                    }
                    else
                    {
                        clk[i] = false;
                    }
                }
            }
            else
            {
                int k1 = clockChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> k1) % 2) == 1)
                    {
                        clk[i] = true;
                    }
                    else
                    {
                        clk[i] = false;
                    }
                }
            }



            //ss

            if (ssChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> ssChannel) % 2) == 1)
                    {
                        ss[i] = true;
                    }
                    else
                    {
                        ss[i] = false;
                    }
                }
            }
            else
            {
                int j1 = ssChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                    {
                        ss[i] = true;
                    }
                    else
                    {
                        ss[i] = false;
                    }
                }
            }




            if (mixedSignal.protocolCode[groupIndex] == 0)
            {
                if (dataChannel < 8)
                {
                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic2[i] >> dataChannel) % 2) == 1)
                        {
                            dataLogic[i] = true;
                        }
                        else
                        {
                            dataLogic[i] = false;
                        }
                    }
                }
                else
                {
                    int j1 = dataChannel - 8;

                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                        {
                            dataLogic[i] = true;
                        }
                        else
                        {
                            dataLogic[i] = false;
                        }
                    }
                }
            }
            else
            {
                if (io0Channel < 8)
                {
                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic2[i] >> io0Channel) % 2) == 1)
                        {
                            io0[i] = true;
                        }
                        else
                        {
                            io0[i] = false;
                        }
                    }
                }
                else
                {
                    int j1 = io0Channel - 8;

                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                        {
                            io0[i] = true;
                        }
                        else
                        {
                            io0[i] = false;
                        }
                    }
                }

                ////////////////////////////

                if (io1Channel < 8)
                {
                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic2[i] >> io1Channel) % 2) == 1)
                        {
                            io1[i] = true;
                        }
                        else
                        {
                            io1[i] = false;
                        }
                    }
                }
                else
                {
                    int j1 = io1Channel - 8;

                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                        {
                            io1[i] = true;
                        }
                        else
                        {
                            io1[i] = false;
                        }
                    }
                }

                //////////////////////////////////

                if (io2Channel < 8)
                {
                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic2[i] >> io2Channel) % 2) == 1)
                        {
                            io2[i] = true;
                        }
                        else
                        {
                            io2[i] = false;
                        }
                    }
                }
                else
                {
                    int j1 = io2Channel - 8;

                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                        {
                            io2[i] = true;
                        }
                        else
                        {
                            io2[i] = false;
                        }
                    }
                }
                //////////////////////////////

                if (io3Channel < 8)
                {
                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic2[i] >> io3Channel) % 2) == 1)
                        {
                            io3[i] = true;
                        }
                        else
                        {
                            io3[i] = false;
                        }
                    }
                }
                else
                {
                    int j1 = io3Channel - 8;

                    for (i = 0; i < mixedSignal.memory; i++)
                    {
                        if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                        {
                            io3[i] = true;
                        }
                        else
                        {
                            io3[i] = false;
                        }
                    }
                }
            }


            // decodedData is one array shared by all decoders. Each call rewrites it, and the
            // visible slice is copied into inputSignal before the next group is decoded.
            int incomingData = 0;

            // Finally decoding data
            for (i = 1; i < mixedSignal.memory - 1; i++)
            {
                int i_1 = i - 1;
                // Every sample defaults to 1000000, shown as NA, until a completed word covers it.
                mixedSignalPlotter.decodedData[i] = 1000000;
                int wordStart = i;
                wordCount = 0;
                incomingData = 0;
                timeCount = 0;
                wordLocation = 0;
                // When synched with enable, a frame starts where chip select enters its active
                // level. Otherwise a frame can start at any sample past the reference line where
                // chip select is already active.
                if (((ss[i] == signalGoesHigh && (ss[i_1] != signalGoesHigh)) && mixedSignal.isProtocolSynchedWithEnable[groupIndex]) || ((!mixedSignal.isProtocolSynchedWithEnable[groupIndex]) && (i > mixedSignal.memoryLocationOfRefLine)))
                {
                    wordStart = i;

                    while (ss[i] == signalGoesHigh)
                    {
                        if (clk[i] == current && (clk[i_1] == clockModeSync))
                        {
                            wordLocation++;
                            timeCount++;

                            // Bits are taken only after SPIStartAtClockEdgeToDecode edges in this
                            // frame and after SPIClockCyclesBetweenWords edges since the last
                            // word. wordLocation is not reset within the frame, so the start
                            // offset applies once, while timeCount restarts for each word.
                            if (wordLocation > mixedSignal.SPIStartAtClockEdgeToDecode[groupIndex] && timeCount > mixedSignal.SPIClockCyclesBetweenWords[groupIndex])
                            {
                                int bitNumber = wordCount;

                                if (mixedSignal.isSPIMSBIstransferedFirst[groupIndex])
                                {
                                    // With MSB first, bits are numbered from the top. For 8 bits,
                                    // the first sampled bit becomes bit 7.
                                    bitNumber = mixedSignal.SPINumberOfBitsToDecode[groupIndex] - 1 - wordCount;
                                }
                                if (mixedSignal.protocolCode[groupIndex] == 0)
                                {
                                    if (dataLogic[i])
                                    {
                                        incomingData = (int)(incomingData + Math.Pow(2, bitNumber));
                                    }
                                }
                                else
                                {
                                    // Four-line mode stores a nibble per clock: IO0 to IO3 weigh
                                    // 1, 2, 4 and 8 times 2^(4·bitNumber). For example, with 2
                                    // counts MSB first, the first nibble lands in bits 4–7.
                                    bitNumber = 4*bitNumber;
                                    if (io0[i] == true)
                                    {
                                        incomingData = (int)(incomingData + Math.Pow(2, bitNumber));
                                    }
                                    if (io1[i] == true)
                                    {
                                        incomingData = (int)(incomingData + 2 * Math.Pow(2, bitNumber));
                                    }
                                    if (io2[i] == true)
                                    {
                                        incomingData = (int)(incomingData + 4 * Math.Pow(2, bitNumber));
                                    }
                                    if (io3[i] == true)
                                    {
                                        incomingData = (int)(incomingData + 8 * Math.Pow(2, bitNumber));
                                    }
                                }
                                wordCount++;
                                // On a complete word, the first sample keeps NA and the samples
                                // after it, up to but not including the current edge, get the
                                // value.
                                if (wordCount == mixedSignal.SPINumberOfBitsToDecode[groupIndex])
                                {
                                    mixedSignalPlotter.decodedData[wordStart] = 1000000;
                                    for (int j1 = wordStart + 1; j1 < i; j1++)
                                    {
                                        mixedSignalPlotter.decodedData[j1] = incomingData;
                                    }

                                    wordStart = i;
                                    wordCount = 0;
                                    incomingData = 0;
                                    timeCount = 0;
                                }

                            }
                        }

                        // Stops two samples before the end, so i and i_1 stay inside the arrays.
                        if (i >= mixedSignal.memory - 2)
                        {
                            break;
                        }
                        i++;
                        i_1 = i - 1;
                    }
                    // A word cut short by chip select going inactive leaves NA over its samples.
                    if (wordCount != 0)
                    {
                        for (int j1 = wordStart; j1 < i; j1++)
                        {
                            mixedSignalPlotter.decodedData[j1] = 1000000;
                        }

                        wordStart = i;
                        wordCount = 0;
                        incomingData = 0;
                        timeCount = 0;
                    }
                }
            }

            // Copies the visible window, starting at memoryStartingPoint, out of the shared
            // buffer.
            for (i = 0; i < numberOfVisibleRows; i++)
            {
                int j1 = i + memoryStartingPoint;
                inputSignal[i] = mixedSignalPlotter.decodedData[j1];
            }

            return inputSignal;
        }

        /// <summary>
        /// Decodes an I2C group, with SCL and SDA found by name, over the whole capture into
        /// decodedData. Byte values are surrounded by markers for S, SR, A, N and P, and command
        /// bytes after a start can be tagged with +500000.
        /// </summary>
        int[] decodeI2C(int groupIndex)
        {
            int[] inputSignal = new int[numberOfVisibleRows];

            int clockChannel = 0;
            int dataChannel = 0;
            int wordLocation = 0;
            int incomingData = 0;
            int wordCount = 0;
            int j, k1;
            string inputName;




            for (j = 0; j < mixedSignal.numberOfelementsInTheGroup[groupIndex]; j++)
            {
                k1 = mixedSignal.groups[groupIndex, j];
                inputName = mixedSignal.protocol[groupIndex, k1];

                if (inputName == "SCL")
                {
                    clockChannel = mixedSignal.groups[groupIndex, j];
                }
                else if (inputName == "SDA")
                {
                    dataChannel = mixedSignal.groups[groupIndex, j];
                }

            }


            bool[] clk = new bool[mixedSignal.memory];
            bool[] dataLogic = new bool[mixedSignal.memory];
            int i;
            // clk timing
            if (clockChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> clockChannel) % 2) == 1)
                    {
                        clk[i] = true;
                    }
                    else
                    {
                        clk[i] = false;
                    }
                }
            }
            else
            {
                int j1 = clockChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                    {
                        clk[i] = true;
                    }
                    else
                    {
                        clk[i] = false;
                    }
                }
            }



            if (dataChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> dataChannel) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }
            else
            {
                int j1 = dataChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> j1) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }


            // bitPlace, acknowledgeBitPlace and controlBitPlace carry positions across bytes.
            // controlBitPlace keeps its last value into the stop handling after the frame loop.
            int bitPlace = 0;
            int controlBitPlace = 0;
            int startBitLocation = 0;
            int acknowledgeBitPlace = 0;
            bool startRestart = true;
            bool isStopped = false;

            for (int j1 = 1; j1 < mixedSignal.memory - 1; j1++)
            {
                int j1_1 = j1 - 1;
                mixedSignalPlotter.decodedData[j1] = 1000000;
                int wordStart = j1;
                bool isNotStopped = true;
                wordLocation = 0;
                incomingData = 0;
                // Start condition: SDA falls while SCL is high. The rest of that high clock is
                // marked S (1000001).
                if (clk[j1] && (!dataLogic[j1]) && dataLogic[j1_1])
                {
                    startRestart = true;
                    while (clk[j1])
                    {
                        mixedSignalPlotter.decodedData[j1] = 1000001;
                        if (j1 >= mixedSignal.memory - 2)
                        {
                            break;
                        }
                        j1++;
                    }
                    wordStart = j1;

                    // The frame runs until SDA rises while SCL is high, the stop condition.
                    while (!clk[j1] || !dataLogic[j1] || dataLogic[j1_1])
                    {

                        // SDA falling with SCL high inside a frame is a repeated start. The
                        // partial byte becomes NA, SR (1000004) is marked, and isStopped keeps
                        // marking SR until the next SCL rising edge.
                        if ((clk[j1]) && (!dataLogic[j1]) && dataLogic[j1_1])
                        {
                            isStopped = true;
                            startRestart = true;
                            wordLocation = 0;
                            incomingData = 0;
                            for (int k = wordStart + 1; k < j1; k++)
                            {
                                mixedSignalPlotter.decodedData[k] = 1000000;
                            }
                            wordStart = j1;
                            mixedSignalPlotter.decodedData[j1] = 1000004;
                            if (j1 >= mixedSignal.memory - 2)
                            {
                                break;
                            }
                            j1++;

                        }
                        else
                        {
                            // Bits are read only when the group is synched with enable or the
                            // sample is past the reference line.
                            if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] || j1 > mixedSignal.memoryLocationOfRefLine)
                            {

                                if (clk[j1] && (!clk[j1_1]))
                                {
                                    isStopped = false;

                                    // Bytes arrive MSB first on SCL rising edges, and the ninth
                                    // edge carries the acknowledge bit.
                                    int bitNumber = 7 - wordLocation;

                                    if ((wordLocation < 8 && dataLogic[j1]))
                                    {
                                        incomingData = (int)(incomingData + Math.Pow(2, bitNumber));
                                    }
                                    wordLocation++;
                                    if (wordLocation == 8)
                                    {
                                        bitPlace = j1;
                                        if (mixedSignal.I2CdecodeCommandBytes[groupIndex])
                                        {
                                            if (startRestart)
                                            {
                                                // With I2CdecodeCommandBytes, the first byte after a
                                                // start or repeated start gets +500000, which
                                                // updateValues shows with an R: or W: prefix.
                                                incomingData = 500000 + incomingData;
                                            }
                                        }

                                        startRestart = false;
                                    }
                                    if (wordLocation == 9)
                                    {
                                        acknowledgeBitPlace = j1;
                                        // SDA high on the ninth clock is a NACK, marked N
                                        // (1000003); SDA low is an ACK, marked A (1000002).
                                        if (dataLogic[j1])
                                        {
                                            isNotStopped = false;
                                        }
                                        else
                                        {
                                            isNotStopped = true;
                                        }
                                        startBitLocation = j1;

                                        for (int k = wordStart; k < startBitLocation; k++)
                                        {
                                            mixedSignalPlotter.decodedData[k] = incomingData;
                                        }
                                        // controlBitPlace is half the gap between the 8th and 9th
                                        // rising edges, about half a bit time. The byte value
                                        // fills from wordStart up to the ack edge, and A or N
                                        // fills the next half bit.
                                        controlBitPlace = (acknowledgeBitPlace - bitPlace)/2;
                                        wordStart = j1 + controlBitPlace;
                                        if (wordStart == mixedSignal.memory - 1)
                                        {
                                            break;
                                        }
                                        if (isNotStopped)
                                        {
                                            for (int k = startBitLocation; k < wordStart; k++)
                                            {
                                                mixedSignalPlotter.decodedData[k] = 1000002; //"A";
                                            }
                                        }
                                        else
                                        {
                                            for (int k = startBitLocation; k < wordStart; k++)
                                            {
                                                mixedSignalPlotter.decodedData[k] = 1000003; // "N";
                                            }
                                        }
                                        wordLocation = 0;
                                        incomingData = 0;

                                    }
                                }
                            }
                            if (j1 >= mixedSignal.memory - 2)
                            {
                                break;
                            }
                            j1++;
                            if (isStopped)
                            {
                                mixedSignalPlotter.decodedData[j1] = 1000004;
                            }
                            j1_1 = j1 - 1;
                        }
                    }

                    // A byte cut off by the stop is set to NA.
                    if (wordLocation != 0)
                    {
                        for (int k = wordStart; k < j1; k++)
                        {
                            mixedSignalPlotter.decodedData[k] = 1000000;
                        }

                        wordStart = j1;
                        wordLocation = 0;
                        incomingData = 0;
                    }
                    // After the stop, the next controlBitPlace samples are marked P (1000005), and
                    // the outer scan resumes past them.
                    j1 = j1 + controlBitPlace;
                    if (j1 >= mixedSignal.memory - 2)
                    {
                        break;
                    }
                    for (int k = j1 - controlBitPlace; k < j1; k++)
                    {
                        mixedSignalPlotter.decodedData[k] = 1000005;
                    }

                }

            }

            for (i = 0; i < numberOfVisibleRows; i++)
            {
                int j1 = i + memoryStartingPoint;
                inputSignal[i] = mixedSignalPlotter.decodedData[j1];
            }

            return inputSignal;
        }

        /// <summary>
        /// Decodes a single-line SIM group on channel groups[g, 0] as asynchronous characters. A
        /// falling edge starts a character, bits are sampled at their centres, parity can be
        /// checked, and a guard-time error ends decoding for the rest of the capture.
        /// </summary>
        int[] decodeSIM(int groupIndex)
        {

            int[] inputSignal = new int[numberOfVisibleRows];
            int dataChannel = mixedSignal.groups[groupIndex, 0];
            bool[] dataLogic = new bool[mixedSignal.memory];
            int i;
            if (dataChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> dataChannel) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }
            else
            {
                int k = dataChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> k) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }
            int j = 0;
            int mark = 0;
            int wordNumber = 0;
            int wordBitNumber = 0;
            int incomingData = 0;
            double simclockPeriod = 1.0 / mixedSignal.SIMBaudRate[groupIndex];
            double clockPeriod = mixedSignal.clockPeriod / 1E9;
            // Samples per bit equal (1 / baud) divided by the sample period in seconds, truncated.
            // For example, 9600 baud at 1000 ns per sample gives 104.
            int clockMultiplyer = (int)(simclockPeriod / clockPeriod);
            // A character slot is 11 bit times, or 12 when the guard time is not one bit. A start
            // bit closer than one slot to the previous one raises GE.
            int timeForEachByte = 11 * clockMultiplyer;
            if (!mixedSignal.SIMGuardTimeIsOneBit[groupIndex])
            {
                timeForEachByte = 12 * clockMultiplyer;
            }
            // Starting the mark one slot back lets the first start bit pass the guard check.
            mark = -timeForEachByte;

            for (i = 1; i < mixedSignal.memory - 1; i++)
            {

                mixedSignalPlotter.decodedData[i] = 1000000;
                wordBitNumber = 0;
                incomingData = 0;
                if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] || i > mixedSignal.memoryLocationOfRefLine)
                {

                    if (!dataLogic[i] && dataLogic[i - 1])
                    {
                        // A start bit that comes too soon gets GE (1000007) over about ten bit
                        // times and NA over the rest of the capture, and the outer loop stops.
                        if (i - mark < timeForEachByte)
                        {
                            int k = i + 10 * clockMultiplyer;
                            for (int k1 = i; k1 < k-1; k1++)
                            {
                                mixedSignalPlotter.decodedData[k1] = 1000007; //"GE";
                                if (k1 >= mixedSignal.memory - 2)
                                {
                                    break;
                                }
                            }
                            for (int k1 = k; k1 < mixedSignal.memory; k1++)
                            {
                                mixedSignalPlotter.decodedData[k1] = 1000000;
                            }
                            break;
                        }
                        mark = i;
                        wordNumber = i;
                        // Moves to the middle of the start bit. Each of the 10 steps then lands
                        // mid-bit on data bits 0–7, the parity bit and one further bit.
                        i = (int)(i + 0.5 * clockMultiplyer);
                        for (int k1 = 0; k1 < 10; k1++)
                        {
                            i = i + clockMultiplyer;

                            if (i >= mixedSignal.memory - 2)
                            {
                                break;
                            }

                            j = wordBitNumber;
                            if (wordBitNumber < 8)
                            {
                                // Direct convention reads LSB first with high as 1; inverse
                                // convention reads MSB first with low as 1.
                                if (mixedSignal.SIMConventionIsDirect[groupIndex])
                                {
                                    if (dataLogic[i])
                                    {
                                        incomingData = (int)(incomingData + Math.Pow(2, j));
                                    }
                                }
                                else
                                {
                                    j = 7 - wordBitNumber;
                                    if (!dataLogic[i])
                                    {
                                        incomingData = (int)(incomingData + Math.Pow(2, j));
                                    }
                                }
                            }
                            if (wordBitNumber == 8 && mixedSignal.SIMReportParityErrors[groupIndex])
                            {
                                int oneCount = 0;
                                bool isParityOdd = false;
                                int k;
                                for (k = 0; k < 8; k++)
                                {
                                    if (((incomingData >> k) % 2) == 1)
                                    {
                                        oneCount++;
                                    }
                                }
                                if (oneCount % 2 == 0)
                                {
                                    isParityOdd = true;
                                }

                                // The parity check expects an even number of ones across the data
                                // and the parity bit, with the parity level inverted under the
                                // inverse convention. For example, data with three ones passes
                                // only with a parity 1.
                                bool isBitHigh = dataLogic[i] ^ !mixedSignal.SIMConventionIsDirect[groupIndex];

                                if (!(isBitHigh ^ isParityOdd))
                                {
                                    incomingData = 1000006; // "PE";
                                }


                            }
                            wordBitNumber++;
                            if (wordBitNumber == 10)
                            {
                                wordBitNumber = 0;
                            }

                        }

                        // A character cut off by the end of memory stays NA.
                        if (wordBitNumber != 0)
                        {
                            for (int k1 = wordNumber; k1 < i; k1++)
                            {
                                mixedSignalPlotter.decodedData[k1] = 1000000;
                            }


                            wordNumber = i;
                            wordBitNumber = 0;
                            incomingData = 0;

                        }
                        else
                        {
                            // A completed character fills one slot from its start bit, and
                            // scanning resumes just after that slot.
                            i = wordNumber + timeForEachByte;
                            if (i >= mixedSignal.memory - 2)
                            {
                                break;
                            }
                            for (int k1 = wordNumber; k1 < i; k1++)
                            {
                                mixedSignalPlotter.decodedData[k1] = incomingData;
                            }

                        }
                    }
                }
            }


            for (i = 0; i < numberOfVisibleRows; i++)
            {
                int j1 = i + memoryStartingPoint;
                inputSignal[i] = mixedSignalPlotter.decodedData[j1];
            }

            return inputSignal;
        }

        int[] decode1Wire(int groupIndex)
        {
            int[] inputSignal = new int[numberOfVisibleRows];

            int dataChannel = mixedSignal.groups[groupIndex, 0];
            bool[] dataLogic = new bool[mixedSignal.memory];

            int i;
            // Data timing
            if (dataChannel < 8)
            {
                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic2[i] >> dataChannel) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }
            else
            {
                int k = dataChannel - 8;

                for (i = 0; i < mixedSignal.memory; i++)
                {
                    if (((mixedSignalPlotter.dataLogic1[i] >> k) % 2) == 1)
                    {
                        dataLogic[i] = true;
                    }
                    else
                    {
                        dataLogic[i] = false;
                    }
                }
            }

            int j = 0;
            int wordNumber = 0;
            int wordBitNumber = 0;
            int incomingData = 0;
            double oneWireclockPeriod = 60E-6; //60uS slew rate
            if (!mixedSignal.oneWireDataTransferRateIsStandard[groupIndex])
            {
                oneWireclockPeriod = 8E-6; // 8uS slew rate
            }

            double clockPeriod = mixedSignal.clockPeriod / 1E9;
            // Samples per half slot. For example, 60 µs at 1000 ns per sample gives 30, and at 10
            // ns gives 3000.
            int clockMultiplyer = (int)(oneWireclockPeriod / (2.0 * clockPeriod));

            for (i = 1; i < mixedSignal.memory - 1; i++)
            {

                mixedSignalPlotter.decodedData[i] = 1000000;
                wordBitNumber = 0;
                incomingData = 0;
                if (mixedSignal.isProtocolSynchedWithEnable[groupIndex] || i > mixedSignal.memoryLocationOfRefLine)
                {
                    if (!dataLogic[i] && dataLogic[i - 1])
                    {
                        wordNumber = i;
                        while (wordBitNumber < 8)
                        {
                            if (!dataLogic[i] && dataLogic[i - 1])
                            {
                                // The line is read clockMultiplyer samples after the falling edge:
                                // still high is 1, pulled low is 0.
                                i = i + clockMultiplyer;

                                if (i >= mixedSignal.memory - 2)
                                {
                                    break;
                                }

                                j = wordBitNumber;
                                if (wordBitNumber < 8 && dataLogic[i])
                                {
                                    incomingData = (int)(incomingData + Math.Pow(2, j));
                                }
                                wordBitNumber++;
                                if (wordBitNumber == 8)
                                {
                                    for (int k = wordNumber; k < i; k++)
                                    {
                                        mixedSignalPlotter.decodedData[k] = incomingData;
                                    }
                                    wordBitNumber = 0;
                                    incomingData = 0;
                                    break;
                                }
                            }
                            if (wordBitNumber < 8)
                            {
                                i++;

                                if (i >= mixedSignal.memory - 2)
                                {
                                    break;
                                }
                                // A byte is dropped to NA if its eight falling edges do not arrive
                                // within 17 half slots of its first edge.
                                if (i - wordNumber > 17 * clockMultiplyer)
                                {
                                    break;
                                }
                            }
                        }
                        // Steps back one sample, so the outer loop's increment lands on the
                        // current sample, where the next falling edge may begin.
                        i--;
                        if (wordBitNumber != 0)
                        {
                            for (int k = wordNumber; k < i; k++)
                            {
                                mixedSignalPlotter.decodedData[k] = 1000000;
                            }
                            wordNumber = i;
                            wordBitNumber = 0;
                            incomingData = 0;
                        }
                    }
                }
            }


            for (i = 0; i < numberOfVisibleRows; i++)
            {
                int j1 = i + memoryStartingPoint;
                inputSignal[i] = mixedSignalPlotter.decodedData[j1];
            }

            return inputSignal;
        }

        /// <summary>
        /// The thumb uses paint's enabled colour while the pointer is over it, and the disabled
        /// colour after the pointer leaves.
        /// </summary>
        private void roll_MouseEnter(object sender, MouseEventArgs e)
        {
            roll.Background = paint.scrollBarEnabeledColor();
        }

        private void roll_MouseLeave(object sender, MouseEventArgs e)
        {
            roll.Background = paint.scrollBarDisabeledColor();
        }

        /// <summary>
        /// Moves the window one sample later, capped at memory - rows. It updates the thumb and
        /// redraws only when the start actually changed.
        /// </summary>
        private void buttonRollDownVertically_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint++;
            if (memoryStartingPoint > mixedSignal.memory - numberOfVisibleRows)
            {
                memoryStartingPoint = mixedSignal.memory - numberOfVisibleRows;
            }
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

            if (rollerVerticalPosition > 494)
            {
                rollerVerticalPosition = 494;
            }

            roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        /// <summary>
        /// Moves the window one sample earlier, with a floor of 1, and then follows the same thumb
        /// and redraw steps.
        /// </summary>
        private void buttonRollUpVertically_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint--;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

            if (rollerVerticalPosition > 494)
            {
                rollerVerticalPosition = 494;
            }

            roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        private void roll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            drag = true;
        }

        private void roll_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Thumb drag: the pointer's y minus 150 becomes the thumb top. At 20 or above 494 the
        /// window snaps to the first or last start; in between, start = (memory - rows) × (y - 20)
        /// / (border1.Height - 3).
        /// </summary>
        private void border1_MouseMove(object sender, MouseEventArgs e)
        {
            if (drag)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (rollerVerticalPosition <= 20)
                {
                    rollerVerticalPosition = 20;
                    memoryStartingPoint = 1;
                }
                else if (rollerVerticalPosition >= 494)
                {
                    rollerVerticalPosition = 494;
                    memoryStartingPoint = mixedSignal.memory - numberOfVisibleRows;
                }
                else if (previousRollerVerticalPosition != rollerVerticalPosition)
                {
                    memoryStartingPoint = (int)((mixedSignal.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));
                }
                previousRollerVerticalPosition = rollerVerticalPosition;
                roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);

                if (previousMemoryStartingPoint != memoryStartingPoint)
                {
                    fillList();
                }
            }
        }

        private void dataListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Dragging that continues over the list uses the same mapping plus 1, so the top of the
        /// track maps to start 1.
        /// </summary>
        private void dataListView_MouseMove(object sender, MouseEventArgs e)
        {
            if (drag)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (rollerVerticalPosition < 20)
                {
                    rollerVerticalPosition = 20;
                }
                if (rollerVerticalPosition > 494)
                {
                    rollerVerticalPosition = 494;
                }

                if (previousRollerVerticalPosition != rollerVerticalPosition)
                {
                    memoryStartingPoint = 1 + (int)((mixedSignal.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));
                    previousRollerVerticalPosition = rollerVerticalPosition;
                    roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
                    if (previousMemoryStartingPoint != memoryStartingPoint)
                    {
                        fillList();
                    }
                }
            }
        }

        /// <summary>
        /// Horizontal scrolling shifts the columns, so the separators are redrawn to follow them.
        /// The vertical offset is only recorded.
        /// </summary>
        private void dataListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetDescendantByType(dataListView, typeof(ScrollViewer)) as ScrollViewer;
            scrollerVerticalOffset = scrollViewer.VerticalOffset;
            scrollerHorizontalOffset = scrollViewer.HorizontalOffset;
         
            if (previousScrollerHorizontalOffset != scrollerHorizontalOffset)
            {
                getSizesAndDrawTheverticalLines();
            }
            previousScrollerHorizontalOffset = scrollerHorizontalOffset;
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose type is exactly the
        /// given type; subclasses do not match. ApplyTemplate creates templated children, such as
        /// the ScrollViewer inside a ListView, before they are counted. Returns null when nothing
        /// matches.
        /// </summary>
        public System.Windows.Media.Visual GetDescendantByType(System.Windows.Media.Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        /// <summary>
        /// A downward wheel delta moves 1 sample later, another 20 below -200 and another 1000
        /// below -400, so -480 moves 1021. Upward deltas mirror this with a floor of 1, and one
        /// standard 120 notch moves one row.
        /// </summary>
        private void label1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                memoryStartingPoint++;
                if (e.Delta < -200)
                {
                    memoryStartingPoint = memoryStartingPoint + 20;
                }
                if (e.Delta < -400)
                {
                    memoryStartingPoint = memoryStartingPoint + 1000;
                }
                if (memoryStartingPoint > mixedSignal.memory - numberOfVisibleRows)
                {
                    memoryStartingPoint = mixedSignal.memory - numberOfVisibleRows;
                }
            }
            else
            {
                memoryStartingPoint--;
                if (e.Delta > 200)
                {
                    memoryStartingPoint = memoryStartingPoint - 20;
                }
                if (e.Delta > 400)
                {
                    memoryStartingPoint = memoryStartingPoint - 1000;
                }
                if (memoryStartingPoint < 1)
                {
                    memoryStartingPoint = 1;
                }
            }
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

            if (rollerVerticalPosition > 494)
            {
                rollerVerticalPosition = 494;
            }

            roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }

        }

        private void label1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Builds a GridView with one column per index of data's second dimension, headed from
        /// columnNames and sized from labelsWidth. Rows reach WPF as string[] items through
        /// ArrayVisitor, so the binding path indexes into each row.
        /// </summary>
        private void Bindng2DArrayToListview(ListView listview, string[,] data, string[] columnNames)
        {
            GridView gridView = new GridView();

            // Create columns
            for (int col = 0; col < data.GetLength(1); col++)
            {
                // create what the column will look like
                GridViewColumn gridCol = new GridViewColumn();

                // set the header name
                gridCol.Header = columnNames[col];

                // set the width of the column
                gridCol.Width = labelsWidth[col];

                // set up the binding
                // note that the "[col]" is **WAY** more important than i thought
                gridCol.DisplayMemberBinding = new Binding("[" + col + "]");

                // add the column to the GridView
                gridView.Columns.Add(gridCol);

                // Each header gets its own style with a black background and white text.
                Style style = new Style();
                style.Setters.Add(new Setter(BackgroundProperty, System.Windows.Media.Brushes.Black));
                style.Setters.Add(new Setter(ForegroundProperty, System.Windows.Media.Brushes.White));

                gridCol.SetValue(GridViewColumn.HeaderContainerStyleProperty, style);
            }

            // call our helper class to help us set up the binding
            // we need this helper class because our actual data is not in the
            // format WPF loves (collection of objects)
            ArrayVisitor visitor = new ArrayVisitor(data);

            // set up the binding to the ListView
            listview.View = gridView;

            // assign the source of the data to the visitor object
            listview.ItemsSource = visitor;
        }

        ~mixedSignalStateList()
        {
            GC.Collect();
        }

        /// <summary>
        /// Changes the shared showTime; the row labels switch on the next fill.
        /// </summary>
        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            mixedSignal.showTime = true;
            menuShowTime.Header = "√ Show Time";
            menuShowsamples.Header = "  Show Samples";
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            mixedSignal.showTime = false;
            menuShowsamples.Header = "√ Show Samples";
            menuShowTime.Header = "  Show Time";
        }

        /// <summary>
        /// The origin switches on the next fill, which re-reads referenceIsTrigger for every row.
        /// </summary>
        private void MenuRef_Click(object sender, RoutedEventArgs e)
        {
            referenceIsTrigger = false;
            Menutrigger.Header = "  Relative To Trigger";
            MenuRef.Header = "√ Relative To Reference";
        }

        private void Menutrigger_Click(object sender, RoutedEventArgs e)
        {
            referenceIsTrigger = true;
            Menutrigger.Header = "√ Relative To Trigger";
            MenuRef.Header = "  Relative To Reference";
        }

        /// <summary>
        /// Opens stateMenu near the pointer. The position is clamped to x 900 and y 550 before the
        /// 140 px upward shift.
        /// </summary>
        private void labelScreen_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            double Y, X;
            var a = e.GetPosition(null);
            Y = a.Y - 44;

            if (Y > 550)
            {
                Y = 550;
            }

            X = e.GetPosition(null).X - 14;
            if (X > 900)
            {
                X = 900;
            }
            stateMenu.Margin = new Thickness(X, Y-140, 0, 0);
            stateMenu.Visibility = Visibility.Visible;
        }

        private void stateMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            stateMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Centres the trigger: start = pre-fill - rows / 2, with a floor of 1. Pre-fill 100 and 29
        /// rows give 86, which puts the trigger in row 14. It writes memoryOffset directly, so the
        /// next update redraws the table.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = mixedSignal.memoryPreTriggerFill - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            mixedSignal.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

            roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
        }

        /// <summary>
        /// Centres the reference line in the same way, using mixedSignal.memoryLocationOfRefLine.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = mixedSignal.memoryLocationOfRefLine - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            mixedSignal.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (mixedSignal.memory - numberOfVisibleRows);

            roll.Margin = new Thickness(1123, rollerVerticalPosition, 0, 0);
        }

        /// <summary>
        /// Performs the same unsubscription as the Loaded handler. If both run, two Closed handlers
        /// each remove update once.
        /// </summary>
        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Closed += (sender2, e2) =>
                { timer.refresh -= new EventHandler(this.update); };
            }
        }

        /// <summary>
        /// Helper class to provide an enumeration for the rows of a 2D array
        /// We need this to have the objects in the array accessible to WPF
        /// </summary>
        private class ArrayVisitor : System.Collections.Generic.IEnumerable<string[]>
        {
            /// <summary>
            /// The 2D array whose rows are handed out. GetEnumerator reads it when enumeration
            /// starts.
            /// </summary>
            private string[,] _data;
            public ArrayVisitor()
            {
            }
            public ArrayVisitor(string[,] data)
            {
                _data = data;
            }
            public string[,] Data
            {
                get { return _data; }
                set { _data = value; }
            }
            #region IEnumerable<string[]> Members

            /// <summary>
            /// Each enumeration yields new copies of the rows. As an iterator, it throws for null
            /// data on the first MoveNext, not when GetEnumerator is called.
            /// </summary>
            public System.Collections.Generic.IEnumerator<string[]> GetEnumerator()
            {
                // iterate through the rows of the source data
                // and yield a copy of the row's values.
                if (_data == null)
                    throw new ArgumentException("Data cannot be null.", "Data");
                int columns = _data.GetLength(1);
                for (int row = 0; row < _data.GetLength(0); row++)
                {
                    string[] rowData = new string[columns];
                    for (int col = 0; col < columns; col++)
                    {
                        rowData[col] = _data[row, col];
                    }
                    yield return rowData;
                }
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion
        }
    }
}

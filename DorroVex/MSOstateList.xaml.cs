/*
 * Shows captured logic samples as a scrolling table: one row per memory sample, a left column
 * giving each row's offset from the reference line or trigger in samples or nanoseconds, and one
 * column per channel or channel group. A shared timer's refresh event drives update, which resizes
 * the layout, builds column headers and separator lines once, follows MSO.memoryOffset, turns the
 * bits grid into cell text, then refills the list, reloads bits from the MSOPlotter.dataLogic
 * arrays and scans the SignalGenerator data for the trigger pattern, copying a window around a
 * match into those arrays. Groups become numbers either by weighting their channel bits or through
 * an SPI, I2C, SIM or 1-Wire decoder that writes MSOPlotter.decodedData, with codes from 1000000
 * up shown as short tags. Because updateValues runs before getBits in each tick, cell text is
 * built from the bits loaded on an earlier tick. Buttons, thumb drag, list drag and the mouse
 * wheel move the first shown sample and refill the list.
 */
using DorroVex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Data;


namespace DorroVex
{
    public partial class MSOstateList : UserControl
    {

        /// <summary>
        /// Rows shown at once. It starts at 29, and update replaces it with the time panel height
        /// divided by 18 pixels. It is static, so every instance shares it. It sizes the row
        /// dimension of bits and listViewContent, so those arrays are reallocated whenever it
        /// changes.
        /// </summary>
        public static int numberOfVisibleRows = 29;
        /// <summary>
        /// Column separator lines, indexed by column boundary; slot 0 is never drawn. Its length,
        /// maxNumberOfItemsInTheListView, also sizes labels and labelsWidth.
        /// </summary>
        Line[] vertical;
        /// <summary>
        /// Set by fillList. It is true when this control moved the first shown sample itself and
        /// false when it only followed MSO.memoryOffset. It is left as it is when the start did not
        /// move.
        /// </summary>
        public static bool memoryOffsetIsChanged = false;
        /// <summary>
        /// Heading of the time column. fill switches it between refHeading and triggerHeading on
        /// every row it writes.
        /// </summary>
        private string timeHeading = " Relative to Reference    ";
        private string triggerHeading = "   Relative to Trigger      ";
        private string refHeading = " Relative to Reference    ";

        /// <summary>
        /// Upper bound on list columns, the time column included. It sizes vertical,
        /// listViewContent and itemsInTheListBox, so the MSO layout must yield at most this many
        /// columns.
        /// </summary>
        private int maxNumberOfItemsInTheListView = 34;

        /// <summary>
        /// Memory index of the top row. The button, wheel and go-to handlers keep it at 1 or more,
        /// and the button and wheel handlers also keep it at or below MSO.memory minus
        /// numberOfVisibleRows. fillList copies it to MSO.memoryOffset.
        /// </summary>
        private int memoryStartingPoint = 1;
        /// <summary>
        /// Start value at the last fillList call. The scroll handlers refill only when
        /// memoryStartingPoint differs from it.
        /// </summary>
        private int previousMemoryStartingPoint = 1;
        /// <summary>
        /// Column count set by getSizesAndDrawTheverticalLines: the shown channels and groups plus
        /// one for column 0.
        /// </summary>
        private int numberOfItemsInTheLisView;
        /// <summary>
        /// Sample index in the SignalGenerator arrays where the trigger pattern last matched. It is
        /// kept across ticks on which no match is found.
        /// </summary>
        private int triggerIndex;
        /// <summary>
        /// The per-tick refill, bit reload and trigger scan in update run only while this is 0.
        /// </summary>
        private int updateRate;
        /// <summary>
        /// Static first-tick flag. While it is true, update builds headers and separator lines
        /// before anything else, and that step also creates labelsWidth, which the list binding
        /// reads.
        /// </summary>
        public static bool windowIsJustLoaded = true;
        /// <summary>
        /// Static switch for the time column: true counts from MSO.memoryPreTriggerFill, false from
        /// MSO.memoryLocationOfRefLine.
        /// </summary>
        public static bool referenceIsTrigger = false;
        /// <summary>
        /// Sample index that reads as zero in the time column; fill reloads it from the chosen
        /// source on every row.
        /// </summary>
        private int referenceMemory;
        /// <summary>
        /// Top margin of the roll thumb in pixels. The scroll handlers map memoryStartingPoint to
        /// it and back with matching formulas.
        /// </summary>
        private double rollerVerticalPosition = 0;
        /// <summary>
        /// Thumb position at the last drag step; a drag step recomputes the start only when the
        /// thumb actually moved.
        /// </summary>
        private double previousRollerVerticalPosition = 0;
        private double scrollerVerticalOffset = 0;
        /// <summary>
        /// Horizontal offset read from the list's ScrollViewer. It shifts the separator lines so
        /// they follow the scrolled columns.
        /// </summary>
        private double scrollerHorizontalOffset = 0;
        /// <summary>
        /// Horizontal offset at the last scroll event; lines are redrawn only when the offset
        /// changes.
        /// </summary>
        private double previousScrollerHorizontalOffset = 0;
        /// <summary>
        /// Set by a left press on the roll thumb and cleared by a left release on the thumb, the
        /// list or the screen label. Mouse moves scroll only while it is set.
        /// </summary>
        private bool drag;

        /// <summary>
        /// Set by update when it copies MSO.memoryOffset into memoryStartingPoint, so the following
        /// fillList does not flag that move as this control's own; fillList clears it.
        /// </summary>
        private bool changeComingFromAnotherWindow = false;


        /// <summary>
        /// Pixel width of each list column, computed by getSizesAndDrawTheverticalLines. Entry 0
        /// also sets the width of the time column.
        /// </summary>
        double[] labelsWidth;
        /// <summary>
        /// What each list column shows: a channel number below MSO.maxNumberOfChannels, or
        /// MSO.maxNumberOfChannels plus a group index. Entry 0 is left at 0.
        /// </summary>
        int[] itemsInTheListBox;
        /// <summary>
        /// Byte buffer twice the generator memory size, read bit by bit by the high-speed trigger
        /// checks.
        /// </summary>
        byte[] tempDataLogic;
        byte[] tempDataLogicFor32Channel;

        /// <summary>
        /// Channel levels of the visible rows, indexed [channel, row]. getBits loads channels 0-7
        /// from dataLogic2, 8-15 from dataLogic1, 16-23 from dataLogic4 and 24-31 from dataLogic3.
        /// </summary>
        bool[,] bits;
        /// <summary>
        /// Cell text indexed [column, row]; fill transposes it into the row-major array the list
        /// binds to.
        /// </summary>
        string[,] listViewContent;
        /// <summary>
        /// Column header texts with padding spaces. Their rendered widths set the column widths.
        /// </summary>
        String[] labels;
        


        /// <summary>
        /// Sets the menu check marks from the shared flags, publishes the row span and start to
        /// MSO, allocates buffers and hooks the shared timer. The handler is unhooked when the
        /// hosting window closes, so a closed window stops updating.
        /// </summary>
        public MSOstateList()
        {
            InitializeComponent();

            // Check marks are plain text prefixes in the menu headers: a √ marks the active choice
            // and two spaces keep the other one aligned.
            if (MSO.showTime == true)
            {
                menuShowTime.Header = "√ Show Time";
                menuShowsamples.Header = "  Show Samples";
            }
            else
            {
                menuShowsamples.Header = "√ Show Samples";
                menuShowTime.Header = "  Show Time";
            }

            // The reference menu follows the static referenceIsTrigger, so a new instance opens
            // with the last choice made.
            if (referenceIsTrigger == true)
            {
                Menutrigger.Header = "√ Relative To Trigger";
                MenuRef.Header = "  Relative To Reference";
            }
            else
            {
                Menutrigger.Header = "  Relative To Trigger";
                MenuRef.Header = "√ Relative To Reference";
            }
            // MSO.memorySpan and MSO.memoryOffset tell other code which sample range this list
            // shows.
            referenceMemory = MSO.memoryLocationOfRefLine;
            MSO.memorySpan = numberOfVisibleRows;
            MSO.memoryOffset = memoryStartingPoint;

            ////////// creating an array to store the data from the device /////////
            tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            // Both byte buffers are allocated once, here, at twice the generator memory size.
            tempDataLogicFor32Channel = new byte[2 * SignalGenerator.memorySize];
            

            // Sized with the current row count; update reallocates both when a resize changes
            // numberOfVisibleRows.
            bits = new bool[MSO.maxNumberOfChannels, numberOfVisibleRows];
            listViewContent = new string[maxNumberOfItemsInTheListView, numberOfVisibleRows];

            // Separator slots start empty; getSizesAndDrawTheverticalLines fills them and removes
            // the old lines on each call.
            vertical = new Line[maxNumberOfItemsInTheListView];

            itemsInTheListBox = new int[maxNumberOfItemsInTheListView];
            // Every refresh tick of the shared timer calls update.
            timer.refresh += new EventHandler(update);
            // The window is looked up on Loaded, because Window.GetWindow needs the control to be
            // inside a window's tree.
            this.Loaded += (sender, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        // A new delegate for the same instance and method compares equal to the
                        // one added above, so this removes it.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
            
        }

        /// <summary>
        /// Builds the column headers from the MSO layout and measures where each header starts in
        /// Arial 12. It turns those positions into column widths and draws white separator lines
        /// below the header row. It must run before the first fill, since Bindng2DArrayToListview
        /// reads labelsWidth, and it runs again whenever the horizontal scroll moves.
        /// </summary>
        private void getSizesAndDrawTheverticalLines()
        {

                // Left edge of the first column in pixels; the first width is measured from here.
                double previousRightBorder = 3.2;
                double currentRightBorder = 3.2;
                // labels and labelsWidth are recreated on each call, so the widths always match
                // the current headers.
                labels = new String[vertical.Length];
                labelsWidth = new double[vertical.Length];

                // Column 0 carries the time heading. k counts filled columns, so the first channel
                // or group lands in slot 1.
                labels[0] = timeHeading;

                int k = 0;
                int p;

                // Walks the display positions in order. A position that is neither a channel nor a
                // group header value gets no column.
                for (int j = 0; j < MSO.numberOfItemsInTheListBox; j++)
                {
                    // Values below the channel count are single channels; the header is the
                    // channel name with padding.
                    if (MSO.inThisPositionIs[j] < MSO.maxNumberOfChannels)
                    {
                        k++;
                        p = MSO.inThisPositionIs[j];
                        labels[k] = "  " + MSO.modifiedChannelNames[p] + "    ";
                        itemsInTheListBox[k] = p;
                    }
                    else if (MSO.inThisPositionIs[j] >= MSO.maxNumberOfChannels && MSO.inThisPositionIs[j] % (MSO.maxNumberOfChannels + 1) == MSO.maxNumberOfChannels)
                    {
                        // Group entries are values whose remainder by maxNumberOfChannels + 1
                        // equals maxNumberOfChannels. The group index comes from MSO.plotterList
                        // at the same position.
                        k++;
                        int n = MSO.plotterList[j] / (MSO.maxNumberOfChannels + 1);
                        labels[k] = "  " + MSO.groupNames[n] + "    ";
                        // Pads the name on both sides until it has at least one character per
                        // group bit, or at least 2.2 per bit in binary display. Example: an 8-bit
                        // group named A gives "  A    " (7 characters), which pads to 9. In binary
                        // it pads to 19, the first length not below 17.6.
                        while (labels[k].Length < MSO.numberOfelementsInTheGroup[n])
                        {
                            labels[k] = " " + labels[k] + " ";
                        }
                        if (MSO.isGroupDisplayedInBinaryFormat[n] == true)
                        {
                            while (labels[k].Length < 2.2 * MSO.numberOfelementsInTheGroup[n])
                            {
                                labels[k] = " " + labels[k] + " ";
                            }
                        }
                        // Groups are stored offset by maxNumberOfChannels so updateValues can tell
                        // them from channels.
                        itemsInTheListBox[k] = n + MSO.maxNumberOfChannels;
                    }

                }
                // Plus one for column 0.
                numberOfItemsInTheLisView = k+1;

                // comparingStringSizeArray[i] holds all headers from i to the end, joined. Null
                // entries join as empty text, so the slot after the last header is empty.
                String[] comparingStringSizeArray = new String[vertical.Length];
                ///////////////////////// to get the exact split between every items in the list //////////
                for (int i = 0; i < numberOfItemsInTheLisView + 1; i++)
                {
                    for (int j = i; j < numberOfItemsInTheLisView + 1; j++)
                    {
                        comparingStringSizeArray[i] = comparingStringSizeArray[i] + labels[j];
                    }
                }
                // stringLength[i] is where header i starts: the total width minus the width of the
                // suffix from i. Measuring suffixes keeps the spacing of the joined text. Example:
                // widths 150, 60 and 80 give a total of 290 and starts of 0, 150, 210 and 290.
                int[] stringLength = new int[vertical.Length];
                stringLength[0] = 0;
                // The width of the full joined header text is the total that every start is
                // measured against.
                FormattedText  formattedText = new FormattedText(
                    comparingStringSizeArray[0],
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Arial"),
                    12,
                    System.Windows.Media.Brushes.Black);

                int longestLength = (int)formattedText.Width;

                for (int i = 1; i < numberOfItemsInTheLisView +1; i++)
                {
                    formattedText = new FormattedText(
                    comparingStringSizeArray[i],
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface("Arial"),
                    12,
                    System.Windows.Media.Brushes.Black);

                    // Pixel widths are truncated to whole numbers before subtracting.
                    stringLength[i] = (int)longestLength - (int)formattedText.Width;
                }
                //////////////////// To Draw Vertical Lines ////////////////////////
                for (int i = 0; i < vertical.Length; i++)
                {
                    if (vertical[i] != null)
                    {
                        mainGrid.Children.Remove(vertical[i]);
                    }
                }

            
                // Lines run from just below the header row (y 23) to the bottom of the time panel.
                int gridHeight = (int)stackPanelTime.Height;
                ///////////// to plot the line in the row where "Time/Sample" is displayed to split both sections, 
                for (int i = 1; i < 1 + numberOfItemsInTheLisView; i++)
                {
                    // Each boundary gets a new one-pixel white line snapped to device pixels.
                    vertical[i] = new Line();
                    vertical[i].Stroke = System.Windows.Media.Brushes.White;
                    vertical[i].StrokeThickness = 1;
                    vertical[i].SnapsToDevicePixels = true;

                    currentRightBorder = stringLength[i];

                    if (i == numberOfItemsInTheLisView)
                    {
                        currentRightBorder += 10;
                    }

                    vertical[i].Y1 = 23;
                    // Subtracting the list's horizontal scroll keeps the lines on the scrolled
                    // column edges.
                    vertical[i].X1 = currentRightBorder - (int)scrollerHorizontalOffset;
                    vertical[i].Y2 = gridHeight;
                    vertical[i].X2 = vertical[i].X1;

                    // Three kinds of line are left off: the boundary after column 0, lines left of
                    // the time column, and lines at x 1114 or beyond. Scrolled-off separators
                    // therefore do not cover the time column. labelsWidth[0] is already set by the
                    // time i reaches 2.
                    if (vertical[i].X1 > labelsWidth[0] && i > 1 && vertical[i].X1 < 1114)
                    {
                        mainGrid.Children.Add(vertical[i]);
                    }
                    // The width of column i-1 is its gap to the previous boundary. Example, with
                    // the starts above: column 0 is 150 - 3.2 = 146.8 and column 1 is 60. A last
                    // column ending at 290 gets 290 + 10 - 210 = 90.
                    labelsWidth[i - 1] = currentRightBorder - previousRightBorder;

                    previousRightBorder = currentRightBorder;
                }


                ///// to resize the sample/time label and listview //////
                borderTime.Height = gridHeight;
                // The time column is three pixels wider than column 0, and the time panel takes
                // the same width.
                borderTime.Width = labelsWidth[0] + 3;
                stackPanelTime.Width = borderTime.Width;
            

        }
        /// <summary>
        /// Publishes the start to MSO.memoryOffset and records whether this control moved it
        /// itself. It then rebuilds the visible rows with fill.
        /// </summary>
        private void fillList()
        {
            MSO.memoryOffset = memoryStartingPoint;
            // A move counts as this control's own unless update just copied it from
            // MSO.memoryOffset. A call with an unchanged start leaves the flag as it was.
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                memoryOffsetIsChanged = !changeComingFromAnotherWindow;
            }

            changeComingFromAnotherWindow = false;
            previousMemoryStartingPoint = memoryStartingPoint;
            fill();
        }
        /// <summary>
        /// Rebuilds the time column labels and rebinds the list to listViewContent. It shows
        /// whatever updateValues last left in listViewContent, so cell text for a new start appears
        /// only after updateValues has run for it.
        /// </summary>
        private void fill()
        {

            
            ////////////// to fill the Sample/Time column ///////
                stackPanelTime.Children.Clear();
                Label l;

                // The header label is 20 pixels high so it lines up with the list's column
                // headers.
                l = new Label();
                l.Background = System.Windows.Media.Brushes.Black;
                l.BorderBrush = System.Windows.Media.Brushes.White;
                l.BorderThickness = new Thickness(1, 2, 5, 0);
                l.Foreground = System.Windows.Media.Brushes.White;
                l.Height = 20;
                l.Width = borderTime.Width;
                l.FontSize = 12;
                l.Padding = new Thickness(0, 2, 2, 0);
                l.Content = timeHeading;
                l.FontFamily = (System.Windows.Media.FontFamily)new FontFamilyConverter().ConvertFromString("Arial");
                l.FontWeight = FontWeights.Normal;
                stackPanelTime.Children.Add(l);

                // One label per visible row, for memory indexes memoryStartingPoint up to
                // memoryStartingPoint + numberOfVisibleRows - 1.
                for (int i = memoryStartingPoint; i < memoryStartingPoint + numberOfVisibleRows; i++)
                {
                    l = new Label();
                    l.Background = System.Windows.Media.Brushes.Black;
                    l.BorderBrush = System.Windows.Media.Brushes.White;
                    l.BorderThickness = new Thickness(1, 0.7, 5, 0);
                    l.Foreground = System.Windows.Media.Brushes.White;
                    l.Height = 17.3;
                    l.Width = borderTime.Width;
                    l.FontSize = 12;
                    l.Padding = new Thickness(2, 2, 2, 2);
                    // The reference and heading are re-read on every row, so a menu change takes
                    // effect on the next fill.
                    if (referenceIsTrigger == false)
                    {
                        referenceMemory = MSO.memoryLocationOfRefLine;
                        timeHeading = refHeading;

                    }
                    else
                    {
                        referenceMemory = MSO.memoryPreTriggerFill;
                        timeHeading = triggerHeading;
                    }
                    if (MSO.showTime == true)
                    {
                        // Offset times MSO.clockPeriod, with a forced sign, at most one decimal,
                        // and nS after it. Example: row 105 with reference 100 and clock period 10
                        // gives +50 nS, and row 97 gives -30 nS.
                        l.Content = String.Format("{0:+0.#;-0.#}", (i - referenceMemory) * MSO.clockPeriod) + "  nS ";
                    }
                    else
                    {
                        // Plain sample offset with a sign and a leading zero placeholder. Example:
                        // offset 5 gives +05.
                        l.Content = String.Format("{0:+0#;-0#}", (i - referenceMemory)) + "   ";
                    }

                    l.FontFamily = (System.Windows.Media.FontFamily)new FontFamilyConverter().ConvertFromString("Arial");
                    l.FontWeight = FontWeights.Normal;
                    l.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    stackPanelTime.Children.Add(l);
                }



            ////////////// to fill the Listview with channel data ////////////////////////////
                String[,] list = new String[numberOfVisibleRows, numberOfItemsInTheLisView];
                for (int j = 0; j < numberOfItemsInTheLisView; j++)
                {
                    for (int i = 0; i < numberOfVisibleRows; i++)
                    {
                        list[i, j] = listViewContent[j, i];
                    }
                }

                // The GridView columns and items are recreated on every fill.
                Bindng2DArrayToListview(dataListView, list, labels);

        // Removing and re-adding labelScreen makes it the last child of mainGrid, so it is drawn
        // above the list and the separator lines.
        mainGrid.Children.Remove(labelScreen);
        mainGrid.Children.Add(labelScreen);


        }

        /// <summary>
        /// Turns the bits grid into cell text for every column. Channels become 1 or 0, and groups
        /// become numbers, protocol values or tags in the group's chosen format.
        /// </summary>
        private void updateValues()
        {

            for (int i = 0; i < numberOfItemsInTheLisView; i++)
            {
                int n = itemsInTheListBox[i];

                // A channel column copies its row levels directly.
                if (n < MSO.maxNumberOfChannels)
                {
                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        if (bits[n, j] == true)
                        {
                            listViewContent[i, j] = "1";
                        }
                        else
                        {
                            listViewContent[i, j] = "0";
                        }
                    }
                }
                else
                {
                    // Group columns decode all visible rows at once through
                    // decodeGroupsForPlotting.
                    int index = itemsInTheListBox[i] - MSO.maxNumberOfChannels;
                    int[] decodedGroupData = decodeGroupsForPlotting(index);

                    // Analog format prints plain decimal numbers, converted to negative values
                    // first when two's complement is on.
                    if (MSO.isGroupDisplayedInAnalogFormat[index] == true)
                    {
                        if (MSO.isGroupDisplayedIn2sComplementFormat[index] == true)
                        {
                            // In n-bit two's complement, values above 2^(n-1) - 1 are negative and
                            // become -(2^n - v). Example: with 8 bits the max is 127, and v = 200
                            // becomes -(256 - 200) = -56.
                            int max = (int)Math.Pow(2, (MSO.numberOfelementsInTheGroup[index] - 1)) - 1;
                            for (int j = 0; j < numberOfVisibleRows; j++)
                            {
                                if (decodedGroupData[j] > max)
                                {
                                    int p = (int)Math.Pow(2, (double)MSO.numberOfelementsInTheGroup[index]) - decodedGroupData[j];
                                    decodedGroupData[j] = -p;
                                }
                            }
                        }
                        for (int j = 0; j < numberOfVisibleRows; j++)
                        {
                            listViewContent[i, j] = Convert.ToString(decodedGroupData[j]);
                        }
                    }
                    else
                    {

                        // Minimum digit counts are one hex digit per 4 bits and one octal digit
                        // per 3, rounded up below. Protocol groups size by the decoded word
                        // instead. Code 0 counts per decoded bit, code 1 per 4-bit clock, and
                        // other protocols use a fixed 2 hex or 3 octal digits.
                        double minLengthOfHex = (1.0 * MSO.numberOfelementsInTheGroup[index]) / 4;
                        double minLengthOfOct = (1.0 * MSO.numberOfelementsInTheGroup[index]) / 3;

                        if (MSO.isTheGroupAProtocol[index] == true)
                        {
                            if (MSO.protocolCode[index] == 0)
                            {
                                minLengthOfHex = (1.0 * MSO.SPINumberOfBitsToDecode[index]) / 4;
                                minLengthOfOct = (1.0 * MSO.SPINumberOfBitsToDecode[index]) / 3;
                            }
                            else if (MSO.protocolCode[index] == 1)
                            {
                                minLengthOfHex = (1.0 * MSO.SPINumberOfBitsToDecode[index]);
                                minLengthOfOct = (4.0 * MSO.SPINumberOfBitsToDecode[index]) / 3;
                            }
                            else
                            {
                                minLengthOfHex = 2;
                                minLengthOfOct = 3;
                            }
                        }

                        // Rounds up. Example: a 10-bit group gives 2.5, so 3 hex digits, and 3.33,
                        // so 4 octal digits.
                        int minHexRange = (int)minLengthOfHex;
                        int minOctRange = (int)minLengthOfOct;

                        if (minLengthOfHex > minHexRange)
                        {
                            minHexRange++;
                        }
                        if (minLengthOfOct > minOctRange)
                        {
                            minOctRange++;
                        }

                        // Default text 2^n, shown when no format flag below rewrites it. Each
                        // branch below overwrites the text left by the row before.
                        int asciiMax = (int)Math.Pow(2, (double)MSO.numberOfelementsInTheGroup[index]);
                        string wheelFormat = Convert.ToString(asciiMax);

                        // Octal display indents the default text by three spaces.
                        if (MSO.isGroupDisplayedInOctalFormat[index] == true)
                        {
                            wheelFormat = "   " + wheelFormat;
                        }

                        string tempreadWritePrefix = "";
                        bool isReadWriteBitCaptured = false;
                        // Formats row by row. Codes from 1000000 up come from the protocol
                        // decoders and print as tags instead of numbers.
                        for (int j = 0; j < numberOfVisibleRows; j++)
                        {
                            isReadWriteBitCaptured = false;
                            // Tags by source: NA means no decoded value. S and SR are an I2C start
                            // and repeated start, A and N an I2C acknowledge and no acknowledge, P
                            // an I2C stop. PE is a SIM parity error, and GE a SIM start that came
                            // before the previous frame's total time ran out. A code above 1000007
                            // keeps the text of the row before.
                            if (decodedGroupData[j] > 999999)
                            {
                                if (decodedGroupData[j] == 1000000)
                                {
                                    wheelFormat = "NA";
                                }
                                if (decodedGroupData[j] == 1000001)
                                {
                                    wheelFormat = "S";
                                }
                                if (decodedGroupData[j] == 1000002)
                                {
                                    wheelFormat = "A";
                                }
                                if (decodedGroupData[j] == 1000003)
                                {
                                    wheelFormat = "N";
                                }
                                if (decodedGroupData[j] == 1000004)
                                {
                                    wheelFormat = "SR";
                                }
                                if (decodedGroupData[j] == 1000005)
                                {
                                    wheelFormat = "P";
                                }
                                if (decodedGroupData[j] == 1000006)
                                {
                                    wheelFormat = "PE";
                                }
                                if (decodedGroupData[j] == 1000007)
                                {
                                    wheelFormat = "GE";
                                }
                            }
                            else
                            {
                                // Codes 500000 to 699998 are I2C first bytes tagged by decodeI2C.
                                // The low bit selects R: or W:, and the rest, halved, is shown in
                                // the chosen format. Example: 500161 leaves 161, which is odd, so
                                // R: and 80, shown as 50h in hex.
                                if (decodedGroupData[j] > 499999 && decodedGroupData[j] < 699999)
                                {
                                    isReadWriteBitCaptured = true;
                                    decodedGroupData[j] = decodedGroupData[j] - 500000;
                                    if (decodedGroupData[j] % 2 == 0)
                                    {
                                        tempreadWritePrefix = "W:";
                                    }
                                    else
                                    {
                                        tempreadWritePrefix = "R:";
                                    }
                                    decodedGroupData[j] = decodedGroupData[j] / 2;
                                }

                                // Formats are tested in the order decimal, binary, hex, octal,
                                // ASCII, HTML; when several flags are on, the last one tested
                                // wins.
                                if (MSO.isGroupDisplayedInDecimalFormat[index] == true)
                                {

                                    wheelFormat = Convert.ToString(decodedGroupData[j]);
                                    // Decimal with two's complement adds an explicit sign.
                                    // Example: with 8 bits, 255 is above 127 and gives -1, while 5
                                    // gives +5.
                                    if (MSO.isGroupDisplayedIn2sComplementFormat[index] == true)
                                    {
                                        int max = (int)Math.Pow(2, (MSO.numberOfelementsInTheGroup[index] - 1)) - 1;
                                        if (decodedGroupData[j] > max)
                                        {
                                            int p = (int)Math.Pow(2, (double)MSO.numberOfelementsInTheGroup[index]) - decodedGroupData[j];
                                            wheelFormat = "-" + Convert.ToString(p);
                                        }
                                        else
                                        {
                                            wheelFormat = "+" + Convert.ToString(decodedGroupData[j]);
                                        }
                                    }
                                }

                                if (MSO.isGroupDisplayedInBinaryFormat[index] == true)
                                {
                                    // Binary pads with leading zeros to the word width. Code 0
                                    // uses SPINumberOfBitsToDecode, code 1 four times it, other
                                    // protocols twice it, and plain groups the group size.
                                    string tempBinaryString = Convert.ToString(decodedGroupData[j], 2);
                                    if (MSO.isTheGroupAProtocol[index] == true)
                                    {
                                        int multiplyFactor = 2;
                                        if (MSO.protocolCode[index] == 0)
                                        {
                                            multiplyFactor = 1;
                                        }
                                        else if (MSO.protocolCode[index] == 1)
                                        {
                                            multiplyFactor = 4;
                                        }
                                        while (tempBinaryString.Length < multiplyFactor * MSO.SPINumberOfBitsToDecode[index])
                                        {
                                            tempBinaryString = "0" + tempBinaryString;
                                        }
                                    }
                                    else
                                    {
                                        while (tempBinaryString.Length < MSO.numberOfelementsInTheGroup[index])
                                        {
                                            tempBinaryString = "0" + tempBinaryString;
                                        }
                                    }
                                    wheelFormat = tempBinaryString + "b";

                                }

                                if (MSO.isGroupDisplayedInHexFormat[index] == true)
                                {
                                    int val = decodedGroupData[j];
                                    // The X format with a digit count pads with zeros. Example: 10
                                    // with 3 digits gives 00Ah.
                                    string hexOutput = val.ToString("X" + Convert.ToString(minHexRange));
                                    wheelFormat = hexOutput + "h";
                                }

                                if (MSO.isGroupDisplayedInOctalFormat[index] == true)
                                {
                                    // Octal pads with zeros to minOctRange digits. Example: 9 with
                                    // 4 digits gives 0011'o.
                                    string tempOctalString = Convert.ToString(decodedGroupData[j], 8);
                                    while (tempOctalString.Length < minOctRange)
                                    {
                                        tempOctalString = "0" + tempOctalString;
                                    }
                                    wheelFormat = tempOctalString + "'o";
                                }


                                if (MSO.isGroupDisplayedInASCIIFormat[index] == true)
                                {
                                    // The value is taken as a UTF-16 code unit and shown as that
                                    // single character.
                                    int tempHex = decodedGroupData[j];
                                    char ascii = (char)tempHex;
                                    wheelFormat = Convert.ToString(ascii);
                                }

                                if (MSO.isGroupDisplayedInHTMLFormat[index] == true)
                                {
                                    // Shows the value as an HTML numeric character reference, such
                                    // as &#65; for 65.
                                    wheelFormat = "&#" + Convert.ToString(decodedGroupData[j]) + ";";
                                }
                            }
                            // The R:/W: prefix is added after formatting, so it goes in front of
                            // any format.
                            if (isReadWriteBitCaptured == true)
                            {
                                wheelFormat = tempreadWritePrefix + wheelFormat;
                            }
                            listViewContent[i, j] = wheelFormat;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the group's value for each visible row. Protocol groups go to their decoder, and
        /// any other protocol code leaves all zeros. Plain groups add 2^q for each set channel bit,
        /// where q is the element's position in the group, or its mirror position when flipped.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] decodedGroupData = new int[numberOfVisibleRows];

            if (MSO.isTheGroupAProtocol[groupIndex] == true)
            {
                if (MSO.protocolCode[groupIndex] == 0 || MSO.protocolCode[groupIndex] == 1)
                {
                    decodedGroupData = decodeSPI(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 2)
                {
                    decodedGroupData = decodeI2C(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 3)
                {
                    decodedGroupData = decodeSIM(groupIndex);
                }
                if (MSO.protocolCode[groupIndex] == 4)
                {
                    decodedGroupData = decode1Wire(groupIndex);
                }
            }
            else
            {

                ///// to check MLSB/MSB LSB or LSB MSB /// 
                bool isGroupDataFlipped = false;
                // The flip rule compares the first two channel numbers. Example: a group of
                // channels 5, 6, 7 with isMsbMsb false has 6 > 5, so it flips, and channel 5
                // weighs 4, 6 weighs 2 and 7 weighs 1. With isMsbMsb true it does not flip, and
                // channel 5 weighs 1. A single-channel group never flips.
                if (MSO.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (MSO.isMsbMsb[groupIndex] == true)
                    {
                        if (MSO.groups[groupIndex, 1] < MSO.groups[groupIndex, 0])
                        {
                            isGroupDataFlipped = true;
                        }
                    }
                    else
                    {
                        if (MSO.groups[groupIndex, 1] > MSO.groups[groupIndex, 0])
                        {
                            isGroupDataFlipped = true;
                        }
                    }
                }

                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    decodedGroupData[j] = 0;
                    for (int i = 0; i < MSO.numberOfelementsInTheGroup[groupIndex]; i++)
                    {
                        int q = i;
                        if (isGroupDataFlipped == true)
                        {
                            q = MSO.numberOfelementsInTheGroup[groupIndex] - q - 1;
                        }
                        int index = MSO.groups[groupIndex, i];
                        if (bits[index, j] == true)
                        {
                            decodedGroupData[j] = decodedGroupData[j] + (int)Math.Pow(2, q);
                        }
                    }
                }
            }


            return decodedGroupData;
        }

        /// <summary>
        /// Presents a 2-D string array as a sequence of rows, each a new string[] holding the
        /// second dimension. A GridView column bound to [i] then shows entry i of each row.
        /// </summary>
        private class ArrayVisitor : IEnumerable<string[]>
        {
            private string[,] _data;

            public ArrayVisitor()
            {
            }

            public ArrayVisitor(string[,] data)
            {
                this._data = data;
            }

            public string[,] Data { get { return this._data; } set { this._data = value; } }

            /// <summary>
            /// This is an iterator, so the null check runs on the first MoveNext, not when
            /// GetEnumerator is called. Each enumeration reads the array as it is at that moment,
            /// so assigning Data changes later enumerations.
            /// </summary>
            public IEnumerator<string[]> GetEnumerator()
            {
                if (this._data == null)
                {
                    throw new ArgumentException("Data cannot be null.", "Data");
                }

                int colLength = this._data.GetLength(1);

                for (int i = 0; i < this._data.GetLength(0); i++)
                {
                    string[] row = new string[colLength];
                    for (int j = 0; j < colLength; j++)
                    {
                        row[j] = this._data[i, j] as string;
                    }
                    yield return row;
                }
            }

            /// <summary>
            /// The non-generic form returns the same row enumerator.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
        /// <summary>
        /// Timer handler. It first matches the control size to the MSO screen size and resizes the
        /// panels and row arrays. While the state list is shown and capture is not stopped, it
        /// builds headers once, follows MSO.memoryOffset and refreshes cell text. When updateRate
        /// is 0 it also refills the list, reloads bits and runs the trigger scan.
        /// </summary>
        internal void update(object sender, EventArgs e)
        {
            // Runs whenever the size differs from the one derived from the screen; an unset Width
            // or Height is NaN, which never compares equal, so it also runs then.
            if (this.Width != MSO.MSOScreenWidth - 20 || this.Height != MSO.MSOScreenHeight - 165)
            {
                 // The control is 20 pixels narrower and 165 pixels lower than the MSO screen, and
                 // the inner parts are sized relative to it.
                 this.Width = MSO.MSOScreenWidth - 20;
                 this.Height = MSO.MSOScreenHeight - 165;
                
                border1.Height = this.Height - 19;
                borderTime.Height = this.Height - 40;
                stackPanelTime.Height = borderTime.Height - 3;
                labelScreen.Height = this.Height - 54;
                labelScreen.Width = this.Width - 37;

                // Rows fit at 18 pixels each, truncated. Example: a screen height of 800 gives a
                // control of 635, a time border of 595, a panel of 592 and 32 rows.
                numberOfVisibleRows = (int)(stackPanelTime.Height /18);

                ////////// creating an array to store the data to show in the display /////////
                bits = new bool[MSO.maxNumberOfChannels, numberOfVisibleRows];
                listViewContent = new string[maxNumberOfItemsInTheListView, numberOfVisibleRows];
            }

            if (MSO.showStateList == true && MSO.logicStop == false)
            {
                if (windowIsJustLoaded == true)
                {
                    // Headers and separators are built on the first active tick only; later
                    // rebuilds come from horizontal scrolling.
                    getSizesAndDrawTheverticalLines();
                    windowIsJustLoaded = false;
                }

                // MSO.memoryOffset may be moved by another window. This copy follows it, and
                // the roller is moved to match. The flag stops fillList from reporting the move
                // back.
                if ((int)MSO.memoryOffset != memoryStartingPoint)
                {
                    memoryStartingPoint = (int)MSO.memoryOffset;
                    // Maps the start to a thumb margin, capped at border1.Height - 20. Example:
                    // with border1.Height 616, MSO.memory 1000, 32 rows and start 484, the margin
                    // is 20 + 613 × 484 / 968 = 326.5.
                    rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
                    if (rollerVerticalPosition > border1.Height - 20)
                    {
                        rollerVerticalPosition = border1.Height - 20;
                    }
                    roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);

                    changeComingFromAnotherWindow = true;
                }


                // Uses the bits that getBits loaded on an earlier tick.
                updateValues();

                // fillList runs before getBits and the trigger scan in the same tick, so a newly
                // captured window reaches bits on the next tick and the cell text one tick after
                // that.
                if (updateRate == 0)
                {
                    fillList();
                    getBits();
                    triggerTheSignal();
                }
                
               
            }
        }

        /// <summary>
        /// Level check for bit i of sample j across the two low bytes. Slot i of triggerPatternA
        /// applies to data2 and slot i+8 to data1, and each slot is 0, 1 or X for don't care.
        /// Returns true when every slot either equals the sampled level or is X.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool isConditionMet = false;
            string tempData1Str = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
            string tempData2Str = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);
            string originalData2StateString = MSO.triggerPatternA[i];
            string originalData1StateString = MSO.triggerPatternA[i + 8];

            if (originalData2StateString == "X" && originalData1StateString == "X")
            {
                isConditionMet = true;
            }
            else if ((tempData2Str == originalData2StateString && tempData1Str == originalData1StateString) || (tempData2Str == originalData2StateString && originalData1StateString == "X") || (originalData2StateString == "X" && tempData1Str == originalData1StateString))
            {
                isConditionMet = true;
            }
            else
            {
                isConditionMet = false;
            }

            return isConditionMet;
        }
        /// <summary>
        /// Edge check for bit i at sample j against sample j-1, so j must be at least 1. Each line
        /// becomes ↑ for a rise, ↓ for a fall, or 0 when it did not change, whatever its level.
        /// Pattern slots hold "" for don't care, ↑, ↓, or ↨ for either edge. triggerPatternEdgeA[i]
        /// applies to data2 and [i+8] to data1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool isConditionMet = false;
            string tempData1Str = "0";
            string tempData2Str = "0";
            bool tempData1Bool = false;
            bool tempData1PreviousBool = false;
            bool tempData2Bool = false;
            bool tempData2PreviousBool = false;

            if ((SignalGenerator.data1[j] >> i) % 2 == 1)
            {
                tempData1Bool = true;
            }
            if ((SignalGenerator.data1[j - 1] >> i) % 2 == 1)
            {
                tempData1PreviousBool = true;
            }
            if ((SignalGenerator.data2[j] >> i) % 2 == 1)
            {
                tempData2Bool = true;
            }
            if ((SignalGenerator.data2[j - 1] >> i) % 2 == 1)
            {
                tempData2PreviousBool = true;
            }

            if (tempData1Bool == true)
            {
                if (tempData1PreviousBool == false)
                {
                    tempData1Str = "↑";
                }
            }
            if (tempData1Bool == false)
            {
                if (tempData1PreviousBool == true)
                {
                    tempData1Str = "↓";
                }
            }
            if (tempData2Bool == true)
            {
                if (tempData2PreviousBool == false)
                {
                    tempData2Str = "↑";
                }
            }

            if (tempData2Bool == false)
            {
                if (tempData2PreviousBool == true)
                {
                    tempData2Str = "↓";
                }
            }

            string originalData2StateString = MSO.triggerPatternEdgeA[i];
            string originalData1StateString = MSO.triggerPatternEdgeA[i + 8];
            bool isOneBit = false;
            if (originalData2StateString == "↨")
            {
                isOneBit = true;
            }
            bool isOneBit2 = false;
            if (originalData1StateString == "↨")
            {
                isOneBit2 = true;
            }



            // All don't-care slots match at once. Otherwise each slot must match, be "", or be ↨
            // with an edge on that line. Example: slots ↨ and "" match any sample where the data2
            // bit changed.
            if (originalData2StateString == "" && originalData1StateString == "")
            {
                isConditionMet = true;
            }
            else if ((tempData2Str == originalData2StateString && tempData1Str == originalData1StateString) ||
                (tempData2Str == originalData2StateString && originalData1StateString == "") ||
                (originalData2StateString == "" && tempData1Str == originalData1StateString) ||
                (isOneBit && tempData2Str != "0" && isOneBit2 != false && tempData1Str != "0") ||
                (isOneBit && tempData2Str != "0" && (tempData1Str == originalData1StateString || originalData1StateString == "")) ||
                ((tempData2Str == originalData2StateString || originalData2StateString == "") && isOneBit2 && tempData1Str != "0"))
            {
                isConditionMet = true;
            }
            else
            {
                isConditionMet = false;
            }

            return isConditionMet;

        }

        /// <summary>
        /// Four-byte form of the level check: triggerPatternA slots i, i+8, i+16 and i+24 apply to
        /// data2, data1, data4 and data3.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            
            string tempData1Str = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
            string tempData2Str = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);
            string tempData3Str = Convert.ToString((SignalGenerator.data3[j] >> i) % 2);
            string tempData4Str = Convert.ToString((SignalGenerator.data4[j] >> i) % 2);
            string originalData2StateString = MSO.triggerPatternA[i];
            string originalData1StateString = MSO.triggerPatternA[i + 8];
            string originalData4StateString = MSO.triggerPatternA[i + 16];
            string originalData3StateString = MSO.triggerPatternA[i + 24];

            if (originalData2StateString == "X" && originalData1StateString == "X" && originalData4StateString == "X" && originalData3StateString == "X")
            {
                return true;
            }
            // This case accepts each slot when it matches or is "X". The cases after it test the
            // sampled text against "X". The sampled text is only ever "0" or "1", so they never
            // return true.
            if ((tempData2Str == originalData2StateString || originalData2StateString == "X") && (tempData1Str == originalData1StateString || originalData1StateString == "X") && (tempData4Str == originalData4StateString || originalData4StateString == "X") && (tempData3Str == originalData3StateString || originalData3StateString == "X"))
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == "X" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "X" && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == "X" && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "X" && tempData4Str == "X" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == "X" && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "X" && tempData4Str == originalData4StateString && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == originalData1StateString && tempData4Str == "X" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "X" && tempData4Str == "X" && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == originalData1StateString && tempData4Str == "X" && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == "X" && tempData4Str == originalData4StateString && tempData3Str == "X")
            {
                return true;
            }
            if (tempData2Str == "X" && tempData1Str == "X" && tempData4Str == "X" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Four-byte form of the edge check, with the same slot layout as the level version. A line
        /// with any edge whose slot is ↨ is first rewritten to ↨, so plain equality then covers
        /// either-edge slots.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            string tempData1Str = "0";
            string tempData2Str = "0";
            string tempData3Str = "0";
            string tempData4Str = "0";
            bool tempData1Bool = false;
            bool tempData1PreviousBool = false;
            bool tempData2Bool = false;
            bool tempData2PreviousBool = false;
            bool tempData3Bool = false;
            bool tempData3PreviousBool = false;
            bool tempData4Bool = false;
            bool tempData4PreviousBool = false;
            if ((SignalGenerator.data1[j] >> i) % 2 == 1)
            {
                tempData1Bool = true;
            }
            if ((SignalGenerator.data1[j - 1] >> i) % 2 == 1)
            {
                tempData1PreviousBool = true;
            }
            if ((SignalGenerator.data2[j] >> i) % 2 == 1)
            {
                tempData2Bool = true;
            }
            if ((SignalGenerator.data2[j - 1] >> i) % 2 == 1)
            {
                tempData2PreviousBool = true;
            }
            if ((SignalGenerator.data3[j] >> i) % 2 == 1)
            {
                tempData3Bool = true;
            }
            if ((SignalGenerator.data3[j - 1] >> i) % 2 == 1)
            {
                tempData3PreviousBool = true;
            }
            if ((SignalGenerator.data4[j] >> i) % 2 == 1)
            {
                tempData4Bool = true;
            }
            if ((SignalGenerator.data4[j - 1] >> i) % 2 == 1)
            {
                tempData4PreviousBool = true;
            }

            if (tempData1Bool == true)
            {
                if (tempData1PreviousBool == false)
                {
                    tempData1Str = "↑";
                }
            }
            if (tempData1Bool == false)
            {
                if (tempData1PreviousBool == true)
                {
                    tempData1Str = "↓";
                }
            }
            if (tempData2Bool == true)
            {
                if (tempData2PreviousBool == false)
                {
                    tempData2Str = "↑";
                }
            }

            if (tempData2Bool == false)
            {
                if (tempData2PreviousBool == true)
                {
                    tempData2Str = "↓";
                }
            }
            if (tempData3Bool == true)
            {
                if (tempData3PreviousBool == false)
                {
                    tempData3Str = "↑";
                }
            }
            if (tempData3Bool == false)
            {
                if (tempData3PreviousBool == true)
                {
                    tempData3Str = "↓";
                }
            }
            if (tempData4Bool == true)
            {
                if (tempData4PreviousBool == false)
                {
                    tempData4Str = "↑";
                }
            }

            if (tempData4Bool == false)
            {
                if (tempData4PreviousBool == true)
                {
                    tempData4Str = "↓";
                }
            }

            string originalData2StateString = MSO.triggerPatternEdgeA[i];
            string originalData1StateString = MSO.triggerPatternEdgeA[i + 8];
            string originalData4StateString = MSO.triggerPatternEdgeA[i + 16];
            string originalData3StateString = MSO.triggerPatternEdgeA[i + 24];
            if (originalData2StateString == "↨" && tempData2Str != "0")
            {
                tempData2Str = "↨";
            }
            if (originalData1StateString == "↨" && tempData1Str != "0")
            {
                tempData1Str = "↨";
            }
            if (originalData4StateString == "↨" && tempData4Str != "0")
            {
                tempData4Str = "↨";
            }
            if (originalData3StateString == "↨" && tempData3Str != "0")
            {
                tempData3Str = "↨";
            }

            if (originalData2StateString == "" && originalData1StateString == "" && originalData4StateString == "" && originalData3StateString == "")
            {
                return true;
            }
            // This case accepts each slot when it matches or is "". As in the level version, the
            // later cases compare the sampled text with "". The sampled text is never empty, so
            // they never return true.
            if ((tempData2Str == originalData2StateString || originalData2StateString == "") && (tempData1Str == originalData1StateString || originalData1StateString == "") && (tempData4Str == originalData4StateString || originalData4StateString == "") && (tempData3Str == originalData3StateString || originalData3StateString == ""))
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == "" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "" && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == originalData1StateString && tempData4Str == "" && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "" && tempData4Str == "" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == "" && tempData4Str == originalData4StateString && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "" && tempData4Str == originalData4StateString && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == originalData1StateString && tempData4Str == originalData4StateString && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == originalData1StateString && tempData4Str == "" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            if (tempData2Str == originalData2StateString && tempData1Str == "" && tempData4Str == "" && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == originalData1StateString && tempData4Str == "" && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == "" && tempData4Str == originalData4StateString && tempData3Str == "")
            {
                return true;
            }
            if (tempData2Str == "" && tempData1Str == "" && tempData4Str == "" && tempData3Str == originalData3StateString)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Single-byte level check on tempDataLogic: bit i of sample j is tested against
        /// triggerPatternA slot i+8, where X matches anything.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            bool isConditionMet = false;
            string tempData1Str = Convert.ToString((tempDataLogic[j] >> i) % 2);
            int secondByteIndex = i + 8;
            string originalData2StateString = MSO.triggerPatternA[secondByteIndex];
            if (originalData2StateString == "X")
            {
                isConditionMet = true;
            }
            else if (tempData1Str == originalData2StateString)
            {
                isConditionMet = true;
            }
            else
            {
                isConditionMet = false;
            }

            return isConditionMet;
        }
        /// <summary>
        /// Single-byte edge check on tempDataLogic against triggerPatternEdgeA slot i+8. It uses
        /// the same symbols as the two-byte version, and j must be at least 1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            bool isConditionMet = false;
            string tempData1Str = "0";
            bool tempData1Bool = false;
            bool tempData1PreviousBool = false;

            if ((tempDataLogic[j] >> i) % 2 == 1)
            {
                tempData1Bool = true;
            }
            if ((tempDataLogic[j - 1] >> i) % 2 == 1)
            {
                tempData1PreviousBool = true;
            }

            if (tempData1Bool == true)
            {
                if (tempData1PreviousBool == false)
                {
                    tempData1Str = "↑";
                }
            }
            if (tempData1Bool == false)
            {
                if (tempData1PreviousBool == true)
                {
                    tempData1Str = "↓";
                }
            }


            int secondByteIndex = i + 8;
            string originalData2StateString = MSO.triggerPatternEdgeA[secondByteIndex];
            bool isOneBit = false;
            if (originalData2StateString == "↨")
            {
                isOneBit = true;
            }

            if (originalData2StateString == "")
            {
                isConditionMet = true;
            }
            else if (tempData1Str == originalData2StateString || (isOneBit && tempData1Str != "0"))
            {
                isConditionMet = true;
            }
            else
            {
                isConditionMet = false;
            }

            return isConditionMet;
        }

        /// <summary>
        /// Scans the generator samples for the first one where all 8 bit positions pass both the
        /// four-byte edge check and the level check, and records it as the trigger. It then copies
        /// MSO.memory samples around it, MSO.memoryPreTriggerFill of them before it, into the
        /// MSOPlotter.dataLogic arrays. Single mode keeps the first capture.
        /// </summary>
        private void triggerTheSignal()
        {
            MSOPlotter.triggerIsFound = false;

            // The scan starts at the pre-trigger count and stops early enough that the copied
            // window stays inside the generator memory. Example: memory 1000, pre-trigger 100 and
            // memorySize 4000 scan samples 100 to 3099, and the last window ends at sample 3998.
            int memoryDiff = MSO.memory - MSO.memoryPreTriggerFill;
            int stackMultiplyFactor = 256 * 256;

                for (int j = MSO.memoryPreTriggerFill; j < SignalGenerator.memorySize - memoryDiff; j++)
                {
                    // After the first sample, any sample equal to its predecessor in all four
                    // bytes is skipped, so a trigger can only land where some byte changed.
                    if ((j > MSO.memoryPreTriggerFill) && (SignalGenerator.data1[j] == SignalGenerator.data1[j - 1]) && (SignalGenerator.data2[j] == SignalGenerator.data2[j - 1]) && (SignalGenerator.data3[j] == SignalGenerator.data3[j - 1]) && (SignalGenerator.data4[j] == SignalGenerator.data4[j - 1]))
                    {
                        continue;
                    }
                    // A bit position that fails either check ends this sample; reaching the eighth
                    // position means all of them passed.
                    for (int i = 0; i < 8; i++)
                    {
                        if (checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(i, j) == false || checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(i, j) == false)
                        {
                            break;
                        }
                        if (i == 7)
                        {
                            triggerIndex = j;
                            MSOPlotter.triggerIsFound = true;
                            // Packs the four bytes from high to low as data3, data4, data1, data2.
                            // Example: 0x12, 0x34, 0x56 and 0x78 give 0x12345678.
                            MSOPlotter.valueOfTheDataAtTheTrigger = (uint)stackMultiplyFactor * ((uint)256 * SignalGenerator.data3[triggerIndex] + (uint)SignalGenerator.data4[triggerIndex]) + (uint)256 * SignalGenerator.data1[triggerIndex] + SignalGenerator.data2[triggerIndex];
                            // Setting j to the memory size ends the outer loop once this position
                            // finishes.
                            j = (int)SignalGenerator.memorySize;

                        }
                    }
                }
                
            


            if (MSO.logicStop == false)
            {
                // The copy runs on a new trigger not yet captured in single mode, or on every tick
                // in auto mode. In auto mode without a match it uses triggerIndex from the last
                // match.
                if (((MSOPlotter.triggerIsFound == true) && (MSOPlotter.singleTriggerdatahasbeencaptured == false)) || MSO.auto == true)
                {
                    // Sample i of the display window is generator sample triggerIndex -
                    // MSO.memoryPreTriggerFill + i, so the trigger lands at index
                    // MSO.memoryPreTriggerFill.
                    for (int i = 0; i < MSO.memory; i++)
                    {
                        int j = triggerIndex + i - MSO.memoryPreTriggerFill;
                        MSOPlotter.dataLogic1[i] = SignalGenerator.data1[j];
                        MSOPlotter.dataLogic2[i] = SignalGenerator.data2[j];
                        MSOPlotter.dataLogic3[i] = SignalGenerator.data3[j];
                        MSOPlotter.dataLogic4[i] = SignalGenerator.data4[j];
                    }
                }
            }
            // Outside single mode the captured flag is cleared at once, so every matching tick
            // copies again. In single mode it stays set, and later matches are not copied.
            if (MSOPlotter.triggerIsFound == true)
            {
                MSOPlotter.singleTriggerdatahasbeencaptured = true;
            }
            if (MSO.single == false)
            {
                MSOPlotter.singleTriggerdatahasbeencaptured = false;
            }
        }
        /// <summary>
        /// Loads channel levels for the visible rows from the four MSOPlotter.dataLogic arrays,
        /// reading bit i1 of each byte at memory index memoryStartingPoint + row. That index must
        /// stay inside those arrays.
        /// </summary>
        private void getBits()
        {
       
                for (int i1 = 0; i1 < 8; i1++)
                {
                    for (int j1 = 0; j1 < numberOfVisibleRows; j1++)
                    {
                        int indexFor = j1 + memoryStartingPoint;
                        if (((MSOPlotter.dataLogic2[indexFor] >> i1) % 2) == 1)
                        {
                            bits[i1, j1] = true;
                        }
                        else
                        {
                            bits[i1, j1] = false;
                        }
                    }

                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        int indexFor = j + memoryStartingPoint;
                        if (((MSOPlotter.dataLogic1[indexFor] >> i1) % 2) == 1)
                        {
                            bits[i1 + 8, j] = true;
                        }
                        else
                        {
                            bits[i1 + 8, j] = false;
                        }
                    }

                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        int j2 = j + memoryStartingPoint;
                        if (((MSOPlotter.dataLogic4[j2] >> i1) % 2) == 1)
                        {
                            bits[i1 + 16, j] = true;
                        }
                        else
                        {
                            bits[i1 + 16, j] = false;
                        }
                    }

                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        int j3 = j + memoryStartingPoint;
                        if (((MSOPlotter.dataLogic3[j3] >> i1) % 2) == 1)
                        {
                            bits[i1 + 24, j] = true;
                        }
                        else
                        {
                            bits[i1 + 24, j] = false;
                        }
                    }


                }

                
                
        }

        

        /// <summary>
        /// Decodes an SPI group across the whole capture. Channels get their roles from their names
        /// in MSO.protocol, and an unnamed role uses channel 0. Code 0 reads one data line, MOSI
        /// when present and MISO otherwise. Code 1 reads IO0 to IO3 as one 4-bit digit per clock.
        /// Results go into the shared MSOPlotter.decodedData, and the visible rows are copied out.
        /// </summary>
        private int[] decodeSPI(int groupIndex)
        {
            int[] decodedGroupData = new int[numberOfVisibleRows];
            /////// to find the data line for SPI //////////

            int ssLine = 0;
            int clockLine = 0;
            int mosiLine = 0;

            int outCounter = 0;
            int misoLine = 0;
            int io0Line = 0;
            int io1Line = 0;
            int io2Line = 0;
            int io3Line = 0;
            int decodeInt = 0;
            bool decodeEdge = true;


            bool isSS = true;
            int countAt = 0;
            int countAt2 = 0;
            bool misoIsMosi = false;
            // decodeEdge is the clock level after the sampling edge, so true samples on rising
            // edges. isSS is the chip-select level that means active.
            if (MSO.isSPIModeRisingClock[groupIndex] == false)
            {
                decodeEdge = false;
            }
            if (MSO.isSPIChipSelectActiveHigh[groupIndex] == false)
            {
                isSS = false;
            }

            // Role names are looked up by channel number, not by position in the group. Any role
            // whose name is not found stays on channel 0.
            for (int j = 0; j < MSO.numberOfelementsInTheGroup[groupIndex]; j++)
            {
                int index = MSO.groups[groupIndex, j];
                string s = MSO.protocol[groupIndex, index];
                if (s == "SCLK")
                {
                    clockLine = MSO.groups[groupIndex, j];
                }
                else if (s == "SS")
                {
                    ssLine = MSO.groups[groupIndex, j];
                }
                else if (MSO.protocolCode[groupIndex] == 0)
                {
                    if (s == "MOSI")
                    {
                        mosiLine = MSO.groups[groupIndex, j];
                        misoIsMosi = true;
                    }
                    else if (s == "MISO")
                    {
                        misoLine = MSO.groups[groupIndex, j];
                    }
                }
                else if (s == "IO0")
                {
                    io0Line = MSO.groups[groupIndex, j];
                }
                else if (s == "IO1")
                {
                    io1Line = MSO.groups[groupIndex, j];
                }
                else if (s == "IO2")
                {
                    io2Line = MSO.groups[groupIndex, j];
                }
                else if (s == "IO3")
                {
                    io3Line = MSO.groups[groupIndex, j];
                }

            }

            // When both are named, MOSI replaces MISO as the data line.
            if (misoIsMosi == true)
            {
                misoLine = mosiLine;
            }



            // Per-sample levels of each role line over the capture. Channels 0-7, 8-15, 16-23 and
            // 24-31 come from dataLogic2, 1, 4 and 3, as in getBits.
            bool[] clockState = new bool[MSO.memory];
            bool[] ssState = new bool[MSO.memory];
            bool[] misoState = new bool[MSO.memory];

            bool[] io3State = new bool[MSO.memory];
            bool[] io2State = new bool[MSO.memory];
            bool[] io1State = new bool[MSO.memory];
            bool[] io0State = new bool[MSO.memory];
                    
            if (clockLine < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> clockLine) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else if (clockLine < 16)
            {
                int checker2 = clockLine - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else if (clockLine < 24)
            {
                int checker2 = clockLine - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = clockLine - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }



            if (ssLine < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> ssLine) % 2) == 1)
                    {
                        ssState[j] = true;
                    }
                    else
                    {
                        ssState[j] = false;
                    }
                }
            }
            else if (ssLine < 16)
            {
                int checker2 = ssLine - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        ssState[j] = true;
                    }
                    else
                    {
                        ssState[j] = false;
                    }
                }
            }
            else if (ssLine < 24)
            {
                int checker2 = ssLine - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        ssState[j] = true;
                    }
                    else
                    {
                        ssState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = ssLine - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        ssState[j] = true;
                    }
                    else
                    {
                        ssState[j] = false;
                    }
                }
            }




            // Code 0 fills only misoState, and the other codes fill only the four IO arrays; the
            // unfilled arrays stay false.
            if (MSO.protocolCode[groupIndex] == 0)
            {
                if (misoLine < 8)
                {
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic2[j] >> misoLine) % 2) == 1)
                        {
                            misoState[j] = true;
                        }
                        else
                        {
                            misoState[j] = false;
                        }
                    }
                }
                else if (misoLine < 16)
                {
                    int checker2 = misoLine - 8;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                        {
                            misoState[j] = true;
                        }
                        else
                        {
                            misoState[j] = false;
                        }
                    }
                }
                else if (misoLine < 24)
                {
                    int checker2 = misoLine - 16;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                        {
                            misoState[j] = true;
                        }
                        else
                        {
                            misoState[j] = false;
                        }
                    }
                }
                else
                {
                    int checker2 = misoLine - 24;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                        {
                            misoState[j] = true;
                        }
                        else
                        {
                            misoState[j] = false;
                        }
                    }
                }
            }
            else
            {
                if (io0Line < 8)
                {
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic2[j] >> io0Line) % 2) == 1)
                        {
                            io0State[j] = true;
                        }
                        else
                        {
                            io0State[j] = false;
                        }
                    }
                }
                else if (io0Line < 16)
                {
                    int checker2 = io0Line - 8;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                        {
                            io0State[j] = true;
                        }
                        else
                        {
                            io0State[j] = false;
                        }
                    }
                }
                else if (io0Line < 24)
                {
                    int checker2 = io0Line - 16;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                        {
                            io0State[j] = true;
                        }
                        else
                        {
                            io0State[j] = false;
                        }
                    }
                }
                else
                {
                    int checker2 = io0Line - 24;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                        {
                            io0State[j] = true;
                        }
                        else
                        {
                            io0State[j] = false;
                        }
                    }
                }

                if (io1Line < 8)
                {
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic2[j] >> io1Line) % 2) == 1)
                        {
                            io1State[j] = true;
                        }
                        else
                        {
                            io1State[j] = false;
                        }
                    }
                }
                else if (io1Line < 16)
                {
                    int checker2 = io1Line - 8;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                        {
                            io1State[j] = true;
                        }
                        else
                        {
                            io1State[j] = false;
                        }
                    }
                }
                else if (io1Line < 24)
                {
                    int checker2 = io1Line - 16;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                        {
                            io1State[j] = true;
                        }
                        else
                        {
                            io1State[j] = false;
                        }
                    }
                }
                else
                {
                    int checker2 = io1Line - 24;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                        {
                            io1State[j] = true;
                        }
                        else
                        {
                            io1State[j] = false;
                        }
                    }
                }

                if (io2Line < 8)
                {
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic2[j] >> io2Line) % 2) == 1)
                        {
                            io2State[j] = true;
                        }
                        else
                        {
                            io2State[j] = false;
                        }
                    }
                }
                else if (io2Line < 16)
                {
                    int checker2 = io2Line - 8;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                        {
                            io2State[j] = true;
                        }
                        else
                        {
                            io2State[j] = false;
                        }
                    }
                }
                else if (io2Line < 24)
                {
                    int checker2 = io2Line - 16;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                        {
                            io2State[j] = true;
                        }
                        else
                        {
                            io2State[j] = false;
                        }
                    }
                }
                else
                {
                    int checker2 = io2Line - 24;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                        {
                            io2State[j] = true;
                        }
                        else
                        {
                            io2State[j] = false;
                        }
                    }
                }

                if (io3Line < 8)
                {
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic2[j] >> io3Line) % 2) == 1)
                        {
                            io3State[j] = true;
                        }
                        else
                        {
                            io3State[j] = false;
                        }
                    }
                }
                else if (io3Line < 16)
                {
                    int checker2 = io3Line - 8;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                        {
                            io3State[j] = true;
                        }
                        else
                        {
                            io3State[j] = false;
                        }
                    }
                }
                else if (io3Line < 24)
                {
                    int checker2 = io3Line - 16;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                        {
                            io3State[j] = true;
                        }
                        else
                        {
                            io3State[j] = false;
                        }
                    }
                }
                else
                {
                    int checker2 = io3Line - 24;
                    for (int j = 0; j < MSO.memory; j++)
                    {
                        if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                        {
                            io3State[j] = true;
                        }
                        else
                        {
                            io3State[j] = false;
                        }
                    }
                }
            }

            /////////////////// to decode SPI ////////////////
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                int prev = i - 1;
                // Every position starts as NA (1000000); a frame overwrites the samples it covers.
                MSOPlotter.decodedData[i] = 1000000;
                int st = i;
                outCounter = 0;
                decodeInt = 0;
                countAt = 0;
                countAt2 = 0;
                // When synched with enable, a frame starts where chip select becomes active.
                // Otherwise it starts at any sample past the reference line where chip select is
                // already active. The inner loop advances i itself through the active period.
                if ((ssState[i] == isSS && ssState[prev] != isSS && MSO.isProtocolSynchedWithEnable[groupIndex] == true) || (MSO.isProtocolSynchedWithEnable[groupIndex] == false && i > MSO.memoryLocationOfRefLine))
                {
                    st = i;
                    while (ssState[i] == isSS)
                    {
                        // On each sampling edge, countAt2 counts edges since the frame began and
                        // countAt counts edges since the last word. A bit is taken only after more
                        // than SPIStartAtClockEdgeToDecode edges in the frame and more than
                        // SPIClockCyclesBetweenWords since the last word. Example: with both set
                        // to 0 every edge is a bit, and with a gap of 2 the two edges after each
                        // word are dropped.
                        if (clockState[i] == decodeEdge && clockState[prev] == (!decodeEdge))
                        {
                            countAt2++;
                            countAt++;
                            if (countAt2 > MSO.SPIStartAtClockEdgeToDecode[groupIndex])
                            {
                                if (countAt > MSO.SPIClockCyclesBetweenWords[groupIndex])
                                {
                                    int g = outCounter;
                                    // MSB first fills the weights from the top. Example: with
                                    // 8-bit words the first bit goes to 2^7 and the last to 2^0.
                                    if (MSO.isSPIMSBIstransferedFirst[groupIndex] == true)
                                    {
                                        g = MSO.SPINumberOfBitsToDecode[groupIndex] - 1 - outCounter;
                                    }
                                    if (MSO.protocolCode[groupIndex] == 0)
                                    {
                                        if (misoState[i] == true)
                                        {
                                            decodeInt = decodeInt + (int)Math.Pow(2, g);
                                        }
                                    }
                                    else
                                    {
                                        // Each clock carries a 4-bit digit, with IO3 weighing 1,
                                        // IO2 2, IO1 4 and IO0 8 within it. Example: with two
                                        // clocks MSB first, IO0 high on the first clock adds 8 ×
                                        // 16 = 128.
                                        g = 4 * g;
                                        if (io3State[i] == true)
                                        {
                                            decodeInt = decodeInt + (int)Math.Pow(2, g);
                                        }
                                        if (io2State[i] == true)
                                        {
                                            decodeInt = decodeInt + 2 * (int)Math.Pow(2, g);
                                        }
                                        if (io1State[i] == true)
                                        {
                                            decodeInt = decodeInt + 4 * (int)Math.Pow(2, g);
                                        }
                                        if (io0State[i] == true)
                                        {
                                            decodeInt = decodeInt + 8 * (int)Math.Pow(2, g);
                                        }
                                    }
                                    outCounter++;
                                    // A full word fills the samples after its start sample, up to
                                    // but not including the edge of its last bit. The start sample
                                    // stays NA, and the next word starts at this edge.
                                    if (outCounter == MSO.SPINumberOfBitsToDecode[groupIndex])
                                    {
                                        MSOPlotter.decodedData[st] = 1000000;
                                        for (int p = st + 1; p < i; p++)
                                        {
                                            MSOPlotter.decodedData[p] = decodeInt;
                                        }
                                        st = i;
                                        outCounter = 0;
                                        decodeInt = 0;
                                        countAt = 0;
                                    }
                                }
                            }
                        }
                        // The frame scan stops two samples before the end of memory.
                        if (i >= MSO.memory - 2)
                        {
                            break;
                        }
                        i++;
                        prev = i - 1;
                    }
                    // A word left unfinished when chip select goes inactive is shown as NA.
                    if (outCounter != 0)
                    {
                        for (int p = st; p < i; p++)
                        {
                            MSOPlotter.decodedData[p] = 1000000;
                        }
                        st = i;
                        outCounter = 0;
                        decodeInt = 0;
                        countAt = 0;
                    }
                }
            }

            // decodedData is shared by every decoder, so the visible rows are copied out before
            // another group's decode overwrites it.
            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int indexFor = i + memoryStartingPoint;
                decodedGroupData[i] = MSOPlotter.decodedData[indexFor];
            }
            return decodedGroupData;
        }




        /// <summary>
        /// Decodes I2C across the whole capture from the channels named SCL and SDA, each channel 0
        /// when unnamed. A start (SDA falling while SCL is high) opens a transaction that runs
        /// until a stop (SDA rising while SCL is high). Inside it, bytes are read MSB first on SCL
        /// rising edges, each followed by an acknowledge bit. Bytes and tags go to
        /// MSOPlotter.decodedData, and the visible rows are copied out.
        /// </summary>
        private int[] decodeI2C(int groupIndex)
        {
            int[] decodedGroupData = new int[numberOfVisibleRows];
            /////// to find the data line for I2C //////////

            int sclLine = 0;
            int sdaLine = 0;

            int outCounter = 0;
            int g = 0;

            // Role names are looked up by channel number; a role whose name is not found stays on
            // channel 0.
            for (int j = 0; j < MSO.numberOfelementsInTheGroup[groupIndex]; j++)
            {
                int index = MSO.groups[groupIndex, j];
                string s = MSO.protocol[groupIndex, index];
                if (s == "SCL")
                {
                    sclLine = MSO.groups[groupIndex, j];
                }
                if (s == "SDA")
                {
                    sdaLine = MSO.groups[groupIndex, j];
                }

            }

            bool[] clockState = new bool[MSO.memory];
            bool[] dataState = new bool[MSO.memory];

            // Levels over the whole capture, using the same channel banks as getBits.
            if (sclLine < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> sclLine) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else if (sclLine < 16)
            {
                int checker2 = sclLine - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else if (sclLine < 24)
            {
                int checker2 = sclLine - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = sclLine - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        clockState[j] = true;
                    }
                    else
                    {
                        clockState[j] = false;
                    }
                }
            }



            if (sdaLine < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> sdaLine) % 2) == 1)
                    {
                        dataState[j] = true;
                    }
                    else
                    {
                        dataState[j] = false;
                    }
                }
            }
            else if (sdaLine < 16)
            {
                int checker2 = sdaLine - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        dataState[j] = true;
                    }
                    else
                    {
                        dataState[j] = false;
                    }
                }
            }
            else if (sdaLine < 24)
            {
                int checker2 = sdaLine - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        dataState[j] = true;
                    }
                    else
                    {
                        dataState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = sdaLine - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        dataState[j] = true;
                    }
                    else
                    {
                        dataState[j] = false;
                    }
                }
            }


            // at8 and at22 hold the samples of the 8th and 9th rising edges. Half their gap, g,
            // sets how long the A/N tag and the stop tag last.
            int at8 = 0;
            int at22 = 0;
            int ackValue2 = 0;
            int ackValue = 0;
            bool isCommandByte = true;
            bool isRepeatedStart = false;
            /////////////////// to decode I2C ////////////////
            for (int i = 1; i < MSO.memory - 1; i++)
            {
                int prev = i - 1;
                // Positions outside any transaction read NA.
                MSOPlotter.decodedData[i] = 1000000;
                int st = i;
                bool isDataSent = true;
                outCounter = 0;
                ackValue2 = 0;
                // Start condition: SCL high, with SDA high on the previous sample and low now.
                if (clockState[i] == true && dataState[i] == false && dataState[prev] == true)
                {
                    isCommandByte = true;
                    // The S tag covers the rest of the SCL-high period after the start.
                    while (clockState[i] == true)
                    {
                        MSOPlotter.decodedData[i] = 1000001;
                        if (i >= MSO.memory - 2)
                        {
                            break;
                        }
                        i++;
                    }
                    st = i;
                    // Loops until a stop condition: SCL high with SDA rising.
                    while (clockState[i] == false || dataState[i] == false || dataState[prev] == true)
                    {
                        // A repeated start drops the byte in progress: samples since the last byte
                        // become NA, the start sample gets SR, and the next byte counts as a
                        // command byte again.
                        if (clockState[i] == true && dataState[i] == false && dataState[prev] == true)
                        {
                            isRepeatedStart = true;
                            isCommandByte = true;
                            ackValue2 = 0;
                            outCounter = 0;
                            for (int p = st + 1; p < i; p++)
                            {
                                MSOPlotter.decodedData[p] = 1000000;
                            }
                            st = i;
                            MSOPlotter.decodedData[i] = 1000004;
                            if (i >= MSO.memory - 2)
                            {
                                break;
                            }
                            i++;

                        }
                        else
                        {
                            // When not synched with enable, bits are read only past the reference
                            // line.
                            if (MSO.isProtocolSynchedWithEnable[groupIndex] == true || i > MSO.memoryLocationOfRefLine)
                            {
                                if (clockState[i] == true && clockState[prev] == false)
                                {
                                    isRepeatedStart = false;
                                    int checker1 = 7 - outCounter;
                                    // Only the first 8 clocks add to the byte, MSB first.
                                    if (outCounter < 8)
                                    {
                                        if (dataState[i] == true)
                                        {
                                            ackValue2 = ackValue2 + (int)Math.Pow(2, checker1);
                                        }
                                    }
                                    outCounter++;
                                    if (outCounter == 8)
                                    {
                                        at8 = i;
                                        // With command decoding on, the first byte after a start
                                        // or repeated start gets 500000 added, which updateValues
                                        // shows with an R: or W: prefix.
                                        if (MSO.I2CdecodeCommandBytes[groupIndex] == true)
                                        {
                                            if (isCommandByte == true)
                                            {
                                                ackValue2 = 500000 + ackValue2;
                                            }
                                        }
                                        isCommandByte = false;
                                    }
                                    // The 9th clock is the acknowledge: SDA low means A (1000002),
                                    // high means N (1000003), and the byte fills from st up to
                                    // this clock. Example: 8th edge at 200 and 9th at 220 give g =
                                    // 10. The byte covers samples up to 219, the tag covers 220 to
                                    // 229, and the next byte starts at 230.
                                    if (outCounter == 9)
                                    {
                                        at22 = i;
                                        if (dataState[i] == true)
                                        {
                                            isDataSent = false;
                                        }
                                        else
                                        {
                                            isDataSent = true;
                                        }

                                        ackValue = i;

                                        for (int p = st; p < ackValue; p++)
                                        {
                                            MSOPlotter.decodedData[p] = ackValue2;
                                        }
                                        g = (at22 - at8) / 2;
                                        st = i + g;
                                        // Leaves the transaction loop when the tag would end
                                        // exactly at the last sample.
                                        if (st == MSO.memory - 1)
                                        {
                                            break;
                                        }
                                        if (isDataSent == true)
                                        {
                                            for (int p = ackValue; p < st; p++)
                                            {
                                                MSOPlotter.decodedData[p] = 1000002;
                                            }
                                        }
                                        else
                                        {
                                            for (int p = ackValue; p < st; p++)
                                            {
                                                MSOPlotter.decodedData[p] = 1000003;
                                            }
                                        }

                                        outCounter = 0;
                                        ackValue2 = 0;
                                    }
                                }
                            }
                            if (i >= MSO.memory - 2)
                            {
                                break;
                            }

                            i++;
                            // After a repeated start, each following sample is tagged SR until the
                            // next SCL rising edge clears isRepeatedStart.
                            if (isRepeatedStart == true)
                            {
                                MSOPlotter.decodedData[i] = 1000004;
                            }
                            prev = i - 1;
                        }
                    }
                    // A byte left unfinished at the stop becomes NA.
                    if (outCounter != 0)
                    {
                        for (int p = st; p < i; p++)
                        {
                            MSOPlotter.decodedData[p] = 1000000;
                        }
                        st = i;
                        outCounter = 0;
                        ackValue2 = 0;
                    }
                    // After the stop, g samples get the P tag. g keeps the last value set, from
                    // the latest acknowledged byte. If the skip runs past the end of memory, the
                    // scan ends.
                    i = i + g;
                    if (i >= MSO.memory - 2)
                    {
                        break;
                    }
                    for (int p = i - g; p < i; p++)
                    {
                        MSOPlotter.decodedData[p] = 1000005;
                    }
                }
            }

            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int indexFor = i + memoryStartingPoint;
                decodedGroupData[i] = MSOPlotter.decodedData[indexFor];
            }
            return decodedGroupData;

        }

        /// <summary>
        /// Decodes a single-line SIM stream from the group's first channel. The bit time in samples
        /// comes from MSO.SIMBaudRate and MSO.clockPeriod in nanoseconds. Each falling edge starts
        /// a frame sampled at bit centers: 8 data bits, a parity bit and one more step. The decoder
        /// then skips to the end of the frame plus guard time.
        /// </summary>
        private int[] decodeSIM(int groupIndex)
        {
            int[] decodedGroupData = new int[numberOfVisibleRows];
            /////// to find the data line for SIM //////////

            int pin = MSO.groups[groupIndex, 0];

            bool[] pinState = new bool[MSO.memory];
            if (pin < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> pin) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else if (pin < 16)
            {
                int checker2 = pin - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else if (pin < 24)
            {
                int checker2 = pin - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = pin - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }

            /////////////////// to decode SIM ////////////////
            int at = 0;
            int st = 0;
            int en = 0;
            int decodeInt = 0;

            int bn;
            // Bit time in samples. Example: 9600 baud is 104.17 µs, which with a 10 ns clock
            // period is 10416 samples.
            double singledit = (1.0 / MSO.SIMBaudRate[groupIndex]);
            double xpwaw = MSO.clockPeriod / 1000000000.0;
            int waittime = (int)(singledit / xpwaw);
            // A frame with guard time spans 11 bit times, or 12 when the guard time is not one
            // bit.
            int totaltime = 11 * waittime;
            if (MSO.SIMGuardTimeIsOneBit[groupIndex] == false)
            {
                totaltime = 12 * waittime;
            }


            for (int i = 1; i < MSO.memory - 1; i++)
            {
                MSOPlotter.decodedData[i] = 1000000;
                decodeInt = 0;
                bn = 0;
                if (MSO.isProtocolSynchedWithEnable[groupIndex] == true || i > MSO.memoryLocationOfRefLine)
                {
                    // A falling edge is a start bit.
                    if (pinState[i] == false && pinState[i - 1] == true)
                    {
                        // A start less than totaltime after the previous frame start marks the
                        // samples up to 10 bit times ahead as GE and the rest of memory as NA, and
                        // then ends the decode.
                        if (en != 0 && i - en < totaltime)
                        {
                            int p = i + 10 * waittime;

                            for (int j = i; j < p - 1; j++)
                            {
                                MSOPlotter.decodedData[j] = 1000007;
                                if (j >= MSO.memory - 2)
                                {
                                    break;
                                }
                            }
                            for (int j = p; j < MSO.memory; j++)
                            {
                                MSOPlotter.decodedData[j] = 1000000;
                            }
                            break;
                        }
                        // en and st mark the frame's start edge; en is also what the next start is
                        // timed against.
                        en = i;
                        st = i;
                        // Moves to the middle of the start bit. Each of the 10 steps then lands on
                        // the next bit middle, so data bit 0 is sampled 1.5 bit times after the
                        // edge.
                        i = (int)(i + 0.5 * waittime);
                        for (int j = 0; j < 10; j++)
                        {
                            i = i + waittime;
                            if (i >= MSO.memory - 2)
                            {
                                break;
                            }
                            at = decodeInt;
                            // In the direct convention, bit k weighs 2^k when high (LSB first). In
                            // the inverse convention, bit k weighs 2^(7-k) when low (MSB first,
                            // with low meaning 1).
                            if (decodeInt < 8)
                            {
                                if (MSO.SIMConventionIsDirect[groupIndex] == true)
                                {
                                    if (pinState[i])
                                    {
                                        bn = bn + (int)Math.Pow(2, at);
                                    }
                                }
                                else
                                {
                                    at = 7 - decodeInt;
                                    if (pinState[i] == false)
                                    {
                                        bn = bn + (int)Math.Pow(2, at);
                                    }
                                }
                            }
                            // The ninth step is the parity bit. The frame passes when the ones in
                            // the byte plus the parity bit, all as logical values, make an even
                            // count; otherwise the value becomes PE (1000006). Example, direct
                            // convention: a byte with 3 ones passes when the parity line is high
                            // and gives PE when it is low.
                            if (decodeInt == 8)
                            {

                                if (MSO.SIMReportParityErrors[groupIndex] == true)
                                {
                                    int paritycount = 0;
                                    bool parityerr = false;
                                    for (int g = 0; g < 8; g++)
                                    {
                                        if (((bn >> g) % 2) == 1)
                                        {
                                            paritycount++;
                                        }
                                    }
                                    if ((paritycount % 2) == 0)
                                    {
                                        parityerr = true;
                                    }
                                    bool parityptr = pinState[i] ^ !MSO.SIMConventionIsDirect[groupIndex];
                                    if (!(parityptr ^ parityerr))
                                    {
                                        bn = 1000006;
                                    }
                                }
                            }
                            // decodeInt wraps to 0 after the tenth step, so a value of 0 after the
                            // loop means the frame completed.
                            decodeInt++;
                            if (decodeInt == 10)
                            {
                                decodeInt = 0;
                            }
                        }
                        // A frame cut off by the end of memory is shown as NA.
                        if (decodeInt != 0)
                        {
                            for (int j = en; j < i; j++)
                            {
                                MSOPlotter.decodedData[j] = 1000000;
                            }
                            en = i;
                            decodeInt = 0;
                            bn = 0;
                        }
                        else
                        {
                            // A full frame shows its byte from the start edge to the end of the
                            // guard time, and the scan resumes after it.
                            i = en + totaltime;
                            if (i >= MSO.memory - 2)
                            {
                                break;
                            }
                            for (int j = en; j < i; j++)
                            {
                                MSOPlotter.decodedData[j] = bn;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int indexFor = i + memoryStartingPoint;
                decodedGroupData[i] = MSOPlotter.decodedData[indexFor];
            }
            return decodedGroupData;
        }
        /// <summary>
        /// Decodes a 1-Wire line from the group's first channel. Each byte starts at a falling
        /// edge, and each of its 8 bits, LSB first, is read half a slot after its own falling edge,
        /// with high meaning 1. Results go to MSOPlotter.decodedData, and the visible rows are
        /// copied out.
        /// </summary>
        private int[] decode1Wire(int groupIndex)
        {
            int[] decodedGroupData = new int[numberOfVisibleRows];
            /////// to find the data line for 1 wire //////////

            int pin = MSO.groups[groupIndex, 0];

            bool[] pinState = new bool[MSO.memory];
            if (pin < 8)
            {
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic2[j] >> pin) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else if (pin < 16)
            {
                int checker2 = pin - 8;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic1[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else if (pin < 24)
            {
                int checker2 = pin - 16;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic4[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }
            else
            {
                int checker2 = pin - 24;
                for (int j = 0; j < MSO.memory; j++)
                {
                    if (((MSOPlotter.dataLogic3[j] >> checker2) % 2) == 1)
                    {
                        pinState[j] = true;
                    }
                    else
                    {
                        pinState[j] = false;
                    }
                }
            }

            /////////////////// to decode 1 wire ////////////////
            int at = 0;
            int st = 0;
            int decodeInt = 0;
            int outCounter2 = 0;

            // Slot length in seconds: 60 µs at standard rate, 8 µs otherwise. The bit is sampled
            // half a slot after the edge. Example: standard rate with a 10 ns clock gives 3000
            // samples.
            double temp1 = 0.00006;
            if (MSO.oneWireDataTransferRateIsStandard[groupIndex] == false)
            {
                temp1 = 0.000008;
            }
            double realt = MSO.clockPeriod / 1000000000.0;
            int waittime = (int)(0.5 * temp1 / realt);

            for (int i = 1; i < MSO.memory - 1; i++)
            {
                // Positions outside any byte read NA.
                MSOPlotter.decodedData[i] = 1000000;
                decodeInt = 0;
                outCounter2 = 0;
                if (MSO.isProtocolSynchedWithEnable[groupIndex] == true || i > MSO.memoryLocationOfRefLine)
                {
                    if (pinState[i] == false && pinState[i - 1] == true)
                    {
                        // st marks the byte's first falling edge.
                        st = i;
                        // Between bit edges, i moves one sample at a time. The byte is abandoned
                        // at the end of memory or once it runs past 17 half slots. Example: with
                        // 3000-sample half slots it gives up after 51000 samples.
                        while (decodeInt < 8)
                        {
                            if (pinState[i] == false && pinState[i - 1] == true)
                            {
                                // Jumps half a slot past this bit's falling edge and reads the
                                // level there.
                                i = i + waittime;
                                if (i >= MSO.memory - 2)
                                {
                                    break;
                                }
                                at = decodeInt;
                                if (decodeInt < 8 && pinState[i] == true)
                                {
                                    outCounter2 = outCounter2 + (int)Math.Pow(2, at);
                                }
                                decodeInt++;
                                // Eight bits fill the byte over the samples from its first edge up
                                // to the last sample point.
                                if (decodeInt == 8)
                                {
                                    for (int j = st; j < i; j++)
                                    {
                                        MSOPlotter.decodedData[j] = outCounter2;
                                    }
                                    decodeInt = 0;
                                    outCounter2 = 0;
                                    break;
                                }
                            }

                            if (decodeInt < 8)
                            {
                                i++;
                                if (i >= MSO.memory - 2 || i - st > 17 * waittime)
                                {
                                    break;
                                }
                            }

                        }
                        // Steps back one, so the outer loop's increment lands on the sample where
                        // this byte stopped.
                        i--;
                        // An abandoned byte is shown as NA.
                        if (decodeInt != 0)
                        {
                            for (int j = st; j < i; j++)
                            {
                                MSOPlotter.decodedData[j] = 1000000;
                            }
                            st = i;
                            decodeInt = 0;
                            outCounter2 = 0;
                        }
                    }
                }
            }

            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int indexFor = i + memoryStartingPoint;
                decodedGroupData[i] = MSOPlotter.decodedData[indexFor];
            }
            return decodedGroupData;
        }


        /// <summary>
        /// Highlights the roll thumb while the pointer is over it.
        /// </summary>
        private void roll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            roll.Background = paint.scrollBarEnabeledColor();
        }

        private void roll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            roll.Background = paint.scrollBarDisabeledColor();
        }

        

        /// <summary>
        /// Moves one row down, capped so the last page ends at MSO.memory. It moves the thumb and
        /// refills only when the start changed.
        /// </summary>
        private void buttonRollDownVertically_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = memoryStartingPoint + 1;
            if (memoryStartingPoint > MSO.memory - numberOfVisibleRows)
            {
                memoryStartingPoint = MSO.memory - numberOfVisibleRows;
            }
            // Same start-to-thumb mapping as in update.
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height -20))
            {
                rollerVerticalPosition = (border1.Height - 20);
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);


            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }


        }

        /// <summary>
        /// Moves one row up, stopping at 1.
        /// </summary>
        private void buttonRollUpVertically_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = memoryStartingPoint - 1;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height - 20))
            {
                rollerVerticalPosition = (border1.Height - 20);
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);


            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        /// <summary>
        /// Starts a thumb drag; moves over border1 or the list then scroll.
        /// </summary>
        private void roll_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = true;
        }

        /// <summary>
        /// Releasing the button over the thumb ends the drag.
        /// </summary>
        private void roll_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Drag on the scroll track. The thumb margin is the pointer's y in window coordinates
        /// minus 150, and the ends snap to the first or last page. Between them, the start inverts
        /// the thumb mapping. Example: a thumb at 326.5 with border1.Height 616, memory 1000 and 32
        /// rows gives 968 × 306.5 / 613 = 484.
        /// </summary>
        private void border1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (drag == true)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (rollerVerticalPosition <= 20)
                {
                    rollerVerticalPosition = 20;
                    memoryStartingPoint = 1;
                }
                else if (rollerVerticalPosition >= (border1.Height - 20))
                {
                    rollerVerticalPosition = (border1.Height - 20);
                    memoryStartingPoint = MSO.memory - numberOfVisibleRows;
                }
                else if (previousRollerVerticalPosition != rollerVerticalPosition)
                {
                    memoryStartingPoint = (int)((MSO.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));
                }
                previousRollerVerticalPosition = rollerVerticalPosition;
                roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);

                if (previousMemoryStartingPoint != memoryStartingPoint)
                {
                    fillList();
                }
            }
        }

        /// <summary>
        /// Releasing the button over the list also ends a drag.
        /// </summary>
        private void dataListView_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
           drag = false;

        }

        /// <summary>
        /// Drag over the list uses the same mapping as the track, plus one. The thumb is clamped to
        /// between 20 and border1.Height - 20 first, and nothing changes unless the thumb moved.
        /// </summary>
        private void dataListView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (drag == true)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (rollerVerticalPosition < 20)
                {
                    rollerVerticalPosition = 20;
                }
                if (rollerVerticalPosition > (border1.Height - 20))
                {
                    rollerVerticalPosition = (border1.Height - 20);
                }

                if (previousRollerVerticalPosition != rollerVerticalPosition)
                {
                    memoryStartingPoint = 1 + (int)((MSO.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));

                    previousRollerVerticalPosition = rollerVerticalPosition;
                    roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);

                    if (previousMemoryStartingPoint != memoryStartingPoint)
                    {
                        fillList();
                    }
                }
            }


        }

        /// <summary>
        /// Keeps the separator lines on the column edges when the list scrolls sideways, by
        /// rebuilding them with the new offset. The ScrollViewer is found inside the list's
        /// template on each event.
        /// </summary>
        private void dataListView_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer sv = GetDescendantByType(dataListView, typeof(ScrollViewer)) as ScrollViewer;
            scrollerVerticalOffset = sv.VerticalOffset;
            scrollerHorizontalOffset = sv.HorizontalOffset;

            if (previousScrollerHorizontalOffset != scrollerHorizontalOffset)
            {
                getSizesAndDrawTheverticalLines();
            }

            previousScrollerHorizontalOffset = scrollerHorizontalOffset;
        }


        /// <summary>
        /// Depth-first search of the visual tree for the first element whose exact type is type;
        /// subclasses do not match. Templates are applied on the way, so templated parts such as a
        /// ListView's ScrollViewer exist before the search walks into them. Returns null when
        /// nothing matches.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null) return null;
            if (element.GetType() == type) return element;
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
                    break;
            }
            return foundElement;
        }

        /// <summary>
        /// Wheel scrolling: a negative delta moves down, and anything else, zero included, moves
        /// up. One notch (120) moves 1 row, a delta beyond 200 adds 20 more rows, and one beyond
        /// 400 adds another 1000. Example: a delta of -480 moves down 1021 rows, capped at the last
        /// page.
        /// </summary>
        private void label1_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                memoryStartingPoint = memoryStartingPoint + 1;

                if (e.Delta < -200)
                {
                    memoryStartingPoint = memoryStartingPoint + 20;
                }
                if (e.Delta < -400)
                {
                    memoryStartingPoint = memoryStartingPoint + 1000;
                }
                if (memoryStartingPoint > MSO.memory - numberOfVisibleRows)
                {
                    memoryStartingPoint = MSO.memory - numberOfVisibleRows;
                }
            }
            else
            {
                memoryStartingPoint = memoryStartingPoint - 1;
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

            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height - 20))
            {
                rollerVerticalPosition = (border1.Height - 20);
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);

            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        /// <summary>
        /// Ends any drag and hides the context menu.
        /// </summary>
        private void label1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = false;
            stateMenu.Visibility = Visibility.Hidden;
            
        }

       

        /// <summary>
        /// Builds a GridView with one column per entry of the second dimension. Each column is
        /// headed by columnNames[i], sized from labelsWidth[i] and bound to index i of the rows
        /// that ArrayVisitor yields. Headers get a black background and white text. labelsWidth
        /// must already hold a width for each column.
        /// </summary>
        private void Bindng2DArrayToListview(System.Windows.Controls.ListView listview, string[,] data, string[] columnNames)
        {
            GridView gridView = new GridView();
            for (int i = 0; i < data.GetLength(1); i++)
            {
                GridViewColumn gridViewColumn = new GridViewColumn();
                gridViewColumn.Header = columnNames[i];
                gridViewColumn.Width = labelsWidth[i];
                gridViewColumn.DisplayMemberBinding = new Binding("[" + i + "]");
                gridView.Columns.Add(gridViewColumn);

                Style s = new Style();
                s.Setters.Add(new Setter(GridViewColumnHeader.BackgroundProperty, Brushes.Black));
                s.Setters.Add(new Setter(GridViewColumnHeader.ForegroundProperty, Brushes.White));
                gridViewColumn.SetValue(GridViewColumn.HeaderContainerStyleProperty, s);


            }
            ArrayVisitor v = new ArrayVisitor(data);
            listview.View = gridView;
            listview.ItemsSource = v;
          
        }

        /// <summary>
        /// Finalizer that requests a garbage collection.
        /// </summary>
        ~MSOstateList()
        {
            GC.Collect();
        }

        /// <summary>
        /// The menu choices set only the shared flags and the check marks; fill reads MSO.showTime
        /// and referenceIsTrigger on its next run.
        /// </summary>
        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            MSO.showTime = true;
            menuShowTime.Header = "√ Show Time";
            menuShowsamples.Header = "  Show Samples";
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            MSO.showTime = false;
            menuShowsamples.Header = "√ Show Samples";
            menuShowTime.Header = "  Show Time";
        }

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
        /// Places the context menu near a right click. Its top is 44 pixels less than the pointer's
        /// y, capped at labelScreen.Height, then moved up 140; its left is 14 less than the
        /// pointer's x, kept at least 300 from the right edge. Example: a click at 500, 400 gives a
        /// margin of 486, 216.
        /// </summary>
        private void labelScreen_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            double height, width;
            var val = e.GetPosition(null);
            height = val.Y - 44;

            if (height > (labelScreen.Height))
            {
                height = labelScreen.Height;
            }
            width = e.GetPosition(null).X - 14;
            if (width > labelScreen.Width - 300)
            {
                width = labelScreen.Width - 300;
            }
            stateMenu.Margin = new Thickness(width,  height - 140, 0, 0);
            stateMenu.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The context menu closes as soon as the pointer leaves it.
        /// </summary>
        private void stateMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            stateMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Centres the trigger sample in the view: the start is MSO.memoryPreTriggerFill minus half
        /// the rows, at least 1. Only MSO.memoryOffset and the thumb change here. The rows refresh
        /// on the next tick's fillList, which sees that the start differs from the last one.
        /// Example: pre-trigger 500 and 32 rows give a start of 484.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = MSO.memoryPreTriggerFill - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            MSO.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
        }

        /// <summary>
        /// Same as goToTrigger, centred on MSO.memoryLocationOfRefLine.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = MSO.memoryLocationOfRefLine - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            MSO.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1.0 * memoryStartingPoint / (MSO.memory - numberOfVisibleRows);
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
        }
    }
}

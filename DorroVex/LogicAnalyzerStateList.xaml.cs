/*
 * Shows a scrollable table of captured logic-analyzer samples: one row per sample, one column per
 * channel or channel group, and a first column giving each row's offset or time from the reference
 * line or the trigger. A shared refresh timer calls update. It first resizes the view and adopts
 * any window start set elsewhere through LogicAnalyzer.memoryOffset. It then formats values
 * through updateValues and redraws through fillList, and only after that reads new bits and
 * searches the raw capture for the trigger. Groups marked as protocols are decoded over the whole
 * capture into logicPlotter.decodedData, and codes above 999999 come out as short tags. Most state
 * lives in static fields of LogicAnalyzer, SignalGenerator, logicPlotter and calibrate, so row
 * counts, channel maps and buffer sizes must agree whenever update runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using CyUSB;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Printing;
namespace DorroVex
{
    public partial class logicAnalyzerStateList : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Row count of the visible window. It is static, so every instance shares it. update
        /// recomputes it from the time panel height at 18 pixels per row. The bits and
        /// listViewContent arrays are sized from it, so it must never change without reallocating
        /// them, as update does.
        /// </summary>
        public static int numberOfVisibleRows = 29;
        /// <summary>
        /// fillList sets this true when this view moved its own window. It leaves it false when the
        /// move only adopted LogicAnalyzer.memoryOffset from elsewhere. Other views can read it to
        /// decide whether to follow this one.
        /// </summary>
        public static bool memoryOffsetIsChanged = false;
        /// <summary>
        /// While true, the next update that runs builds the column headings and separator lines
        /// before any refill. update clears it after that first layout, and it is static, so a new
        /// instance only re-lays out if something sets it true again.
        /// </summary>
        public static Boolean windowIsJustLoaded = true;
        /// <summary>
        /// Chooses the zero point of the first column. When true, offsets count from
        /// LogicAnalyzer.memoryPreTriggerFill, the index at which triggerTheSignal places the
        /// trigger sample in the copied data. When false, they count from
        /// LogicAnalyzer.memoryLocationOfRefLine. It is static, so the choice outlives an instance,
        /// and the constructor shows it as a menu tick.
        /// </summary>
        public static bool referenceIsTrigger = false;
        /// <summary>
        /// Setup order matters here. Defaults are set first. InitializeComponent then creates the
        /// named menu items whose headers are set next. The working arrays are then sized from
        /// numberOfVisibleRows, maxNumberOfChannels and the column limit, and last the view joins
        /// the shared refresh timer.
        /// </summary>
        public logicAnalyzerStateList()
        {
            timeHeading = " Relative to Reference    ";
            triggerHeading = "   Relative to Trigger      ";
            refHeading = " Relative to Reference    ";
            // Fixed cap of 34 columns, the time column included. vertical, itemsInTheListBox and
            // listViewContent are all sized by it, so at most 33 channels and groups can be laid
            // out at once.
            maxNumberOfItemsInTheListView = 34;
            // Windows start at capture sample 1, the lowest start the scroll handlers allow.
            // previousMemoryStartingPoint starts equal to it, so the first fillList sees no move
            // and leaves memoryOffsetIsChanged alone.
            memoryStartingPoint = 1;
            previousMemoryStartingPoint = 1;

            // Provisional zero point only. fill overwrites it on every refill from the current
            // referenceIsTrigger choice.
            referenceMemory = LogicAnalyzer.memoryLocationOfRefLine;
            InitializeComponent();
            // The menu ticks mirror the static LogicAnalyzer.showTime flag, and the √ prefix marks
            // whichever choice is active. The click handlers further down set the same header
            // texts, so both places must be kept in step.
            if (LogicAnalyzer.showTime)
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
            // Publishes this window's span and start to LogicAnalyzer, so other views that share
            // memoryOffset start in step with this one.
            LogicAnalyzer.memorySpan = numberOfVisibleRows;
            LogicAnalyzer.memoryOffset = memoryStartingPoint;
            // Holds 2 × memorySize bytes because, in high-speed mode, triggerTheSignal interleaves
            // data2 and data1 into one byte stream, two bytes per captured sample.
            tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            tempDataLogicFor32Channel = new byte[2 * SignalGenerator.memorySize];
            // bits is indexed [channel, visible row] and is filled by getBits or getHighSpeedBits.
            // listViewContent is indexed [column, visible row] and is filled by updateValues. fill
            // transposes it to rows for the list.
            bits = new bool[LogicAnalyzer.maxNumberOfChannels, numberOfVisibleRows];
            listViewContent = new string[maxNumberOfItemsInTheListView, numberOfVisibleRows];
            vertical = new Line[maxNumberOfItemsInTheListView];
            itemsInTheListBox = new int[maxNumberOfItemsInTheListView];
            // The shared timer drives update. The handler is removed when the host window closes,
            // so a closed view stops being refreshed. The removal is hooked in Loaded because
            // Window.GetWindow only finds a window once the control is in a visual tree. If win is
            // still null there, nothing is hooked.
            timer.refresh += new EventHandler(update);
            
            Loaded += (sender, e) =>
            {
                Window win = Window.GetWindow(this);
                if (win != null) win.Closed += (sender2, e2) => { timer.refresh -= update; };
            };
        }
        //----------------------------------------Functions-----------------------------------------------\\

        //-------------------to get the size of the time grid and chanel grid and draw vertical lines -----


        private Line[] vertical;
        /// <summary>
        /// Text of the first column header. fill switches it between triggerHeading and refHeading
        /// to follow referenceIsTrigger.
        /// </summary>
        private String timeHeading;
        private String triggerHeading;
        private String refHeading;
        private int maxNumberOfItemsInTheListView;
        /// <summary>
        /// Absolute capture index shown in the first visible row. The scroll handlers keep it
        /// between 1 and LogicAnalyzer.memory - numberOfVisibleRows, so row j reads sample
        /// memoryStartingPoint + j.
        /// </summary>
        private int memoryStartingPoint;
        /// <summary>
        /// Start used at the last fillList. The handlers compare against it to skip refills when
        /// the window has not moved, and fillList compares against it to detect a local move.
        /// </summary>
        private int previousMemoryStartingPoint;
        /// <summary>
        /// Column count including the time column. It is set by getSizesAndDrawTheverticalLines,
        /// and updateValues and fill both loop over it.
        /// </summary>
        private int numberOfItemsInTheLisView;
        /// <summary>
        /// Index, in SignalGenerator data or in tempDataLogic in high-speed mode, where the last
        /// trigger was found. It is kept between calls, so auto mode with no new trigger copies
        /// around the old position.
        /// </summary>
        private int triggerIndex;
        /// <summary>
        /// Top margin of the scroll thumb roll. Every handler that moves it keeps it between 20 and
        /// border1.Height - 20.
        /// </summary>
        private double rollerVerticalPosition;
        /// <summary>
        /// Thumb position at the previous mouse move. The drag handlers recompute the window start
        /// only when the position changes.
        /// </summary>
        private double previousRollerVerticalPosition;
        private double scrollerVerticalOffset;
        /// <summary>
        /// Horizontal offset of the list's inner ScrollViewer. Separator lines subtract it so they
        /// stay over their columns while the list scrolls sideways.
        /// </summary>
        private double scrollerHorizontalOffset;
        /// <summary>
        /// True between a left press on the thumb and a left release. The mouse-move handlers
        /// scroll only while it is set.
        /// </summary>
        private bool drag;
        private bool[,] bits;
        /// <summary>
        /// Lays out the columns in four steps. It builds one label per visible channel or group,
        /// measures their joined text in Arial 12 to find where each column starts, redraws the
        /// white separators at those x positions, and stores each column width in labelsWidth.
        /// Because fill uses labels and labelsWidth for the GridView, this must run before the
        /// first fill and again whenever the horizontal scroll or the channel list changes.
        /// </summary>
        private void getSizesAndDrawTheverticalLines()
        {
            // Left edge of the first column. labelsWidth[0] is measured from 3.2, so the time
            // column comes out 3.2 narrower than the first separator position.
            double oldPosition = 3.2;
            double previousPosition = 3.2;
            // Both arrays are rebuilt on each call with one slot per column, matching the vertical
            // array's length.
            labels = new String[vertical.Length];
            labelsWidth = new double[vertical.Length];

            labels[0] = timeHeading;
            int labelIndex = 0;
            // Walks the channel list in display order. Entries below maxNumberOfChannels are
            // single channels. Larger entries whose remainder by maxNumberOfChannels + 1 equals
            // maxNumberOfChannels become group columns, and other larger entries get no column.
            // With 32 channels, 65 % 33 = 32 gives a group column, while 40 % 33 = 7 is skipped.
            for (int j = 0; j < LogicAnalyzer.numberOfItemsInTheListBox; j++)
            {
                if (LogicAnalyzer.inThisPositionIs[j] < LogicAnalyzer.maxNumberOfChannels)
                {
                    labelIndex++;
                    int channelNumber = LogicAnalyzer.inThisPositionIs[j];
                    // Spaces on both sides widen the measured text, so the column leaves room
                    // around the name.
                    labels[labelIndex] = "  " + LogicAnalyzer.modifiedChannelNames[channelNumber] + "    ";
                    // Maps the column to its data source: a channel number, or a group index plus
                    // maxNumberOfChannels, so updateValues can tell the two kinds apart by
                    // comparing with maxNumberOfChannels.
                    itemsInTheListBox[labelIndex] = channelNumber;
                }
                else if (LogicAnalyzer.inThisPositionIs[j] >= LogicAnalyzer.maxNumberOfChannels && LogicAnalyzer.inThisPositionIs[j] % (LogicAnalyzer.maxNumberOfChannels + 1) == LogicAnalyzer.maxNumberOfChannels)
                {
                    labelIndex++;
                    // Group index from plotterList[j] divided by maxNumberOfChannels + 1. With 32
                    // channels, an entry of 65 gives 65 / 33 = group 1.
                    int channelGroup = LogicAnalyzer.plotterList[j] / (LogicAnalyzer.maxNumberOfChannels + 1);
                    labels[labelIndex] = "  " + LogicAnalyzer.groupNames[channelGroup] + "    ";

                    // Pads both sides, two characters per pass, until the label has at least one
                    // character per group bit. Binary groups need 2.2 characters per bit. For
                    // example, an 8-bit binary group labelled "  D    " (7 characters) must reach
                    // 17.6, so it grows in steps of two to 19.
                    while (labels[labelIndex].Length < LogicAnalyzer.numberOfelementsInTheGroup[channelGroup])
                    {
                        labels[labelIndex] = " " + labels[labelIndex] + " ";
                    }
                    if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[channelGroup])
                    {
                        while (labels[labelIndex].Length < 2.2 * LogicAnalyzer.numberOfelementsInTheGroup[channelGroup])
                        {
                            labels[labelIndex] = " " + labels[labelIndex] + " ";
                        }
                    }
                    itemsInTheListBox[labelIndex] = channelGroup + LogicAnalyzer.maxNumberOfChannels;
                }
            }
            // One column for time plus one for each channel or group label written above.
            numberOfItemsInTheLisView = labelIndex + 1;
            String[] stringForMakingHeadings = new String[vertical.Length];



            // stringForMakingHeadings[j] is labels j through the end joined together, and the slot
            // just past the last label is null, which concatenation treats as empty. Total width
            // minus the width of the suffix from j gives the x at which column j starts, using one
            // measurement per column.
            for (int j = 0; j < numberOfItemsInTheLisView + 1; j++)
            {
                for (int k = j; k < numberOfItemsInTheLisView + 1; k++)
                {
                    stringForMakingHeadings[j] = stringForMakingHeadings[j] + labels[k];
                }
            }
            int[] positionList = new int[vertical.Length];

            positionList[0] = 0;
            // Measured with Arial 12, the font the time labels use, so positions follow the
            // rendered text widths rather than character counts.
            FormattedText FT = new FormattedText(stringForMakingHeadings[0], System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);

            int widthOfTheList = (int)FT.Width;

            for (int j = 1; j < numberOfItemsInTheLisView + 1; j++)
            {
                FT = new FormattedText(stringForMakingHeadings[j], System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);

                // Example with label widths 120, 40 and 60: the total is 220. The suffix from
                // column 1 measures 100, giving position 120, and the suffix from column 2
                // measures 60, giving 160.
                positionList[j] = widthOfTheList - (int)FT.Width;
            }
            // Takes the previous layout's lines off the grid before new ones are created, so
            // repeated calls do not stack separators.
            for (int j = 0; j < vertical.Length; j++)
            {

                mainGrid.Children.Remove(vertical[j]);
            }

            // Lines run from y 23 down to the time panel height, so they span the rows under the
            // header.
            int height = (int)stackPanelTime.Height;
            for (int j = 1; j < 1 + numberOfItemsInTheLisView; j++)
            {

                vertical[j] = new Line();
                vertical[j].Stroke = Brushes.White;
                vertical[j].StrokeThickness = 1;
                vertical[j].SnapsToDevicePixels = true;

                // Continuing the example, the positions are 120, 160 and, for the last column, 220
                // + 10 = 230. labelsWidth becomes 116.8, 40 and 70, so the last column gets 10
                // extra units.
                oldPosition = positionList[j];
                if (j == numberOfItemsInTheLisView) // for the last one
                {
                    oldPosition = oldPosition + 10;
                }
                vertical[j].Y1 = 23; //  the y coordinates of the starting point
                // Subtracts the horizontal scroll. A line is added only if it lies right of the
                // time column, is not the left edge of column 1 (j > 1), and is left of x 1114.
                vertical[j].X1 = oldPosition - (int)scrollerHorizontalOffset;
                vertical[j].Y2 = height;
                vertical[j].X2 = vertical[j].X1;
                if (vertical[j].X1 > labelsWidth[0] && j > 1 && vertical[j].X1 < 1114)
                {
                    mainGrid.Children.Add(vertical[j]);
                }
                // The gap to the previous position is the width of column j - 1. It sizes the
                // GridView columns in Bindng2DArrayToListview and the time panel below.
                labelsWidth[j - 1] = oldPosition - previousPosition;
                previousPosition = oldPosition;
            }
            borderTime.Height = height;
            // The time panel is 3 wider than the first column width so its labels line up with the
            // list.
            borderTime.Width = labelsWidth[0] + 3;
            stackPanelTime.Width = borderTime.Width;
        }

        /// <summary>
        /// Column-to-source map filled by getSizesAndDrawTheverticalLines. Entries below
        /// maxNumberOfChannels are channel numbers, and larger entries are group index +
        /// maxNumberOfChannels.
        /// </summary>
        private int[] itemsInTheListBox;
        // ------------------------------ Filling the List with bits and then displaying them on list view


        private void fillList()
        {
            // Writes the window start to LogicAnalyzer.memoryOffset so other views that read it
            // can follow this one.
            LogicAnalyzer.memoryOffset = memoryStartingPoint;
            // A move is reported through memoryOffsetIsChanged only when it was local. update sets
            // changeComingFromAnotherWindow when it adopts an outside offset. The flag is cleared
            // right after, so the next local scroll is reported again.
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                memoryOffsetIsChanged = !changeComingFromAnotherWindow;
            }
            changeComingFromAnotherWindow = false;
            previousMemoryStartingPoint = memoryStartingPoint;
            fill();
        }
        /// <summary>
        /// Rebuilds the time column and the table from listViewContent as it stands. It does not
        /// recompute values, so the cells show whatever updateValues last produced.
        /// </summary>
        private void fill()
        {
            // All time labels are rebuilt on every call. The header comes first, then one label
            // per visible row.
            stackPanelTime.Children.Clear();

            Label label1 = new Label();
            label1.Background = Brushes.Black;
            label1.BorderBrush = Brushes.White;
            label1.BorderThickness = new Thickness(1, 2, 5, 0);
            label1.Foreground = Brushes.White;
            label1.Height = 20;
            label1.Width = borderTime.Width;
            label1.FontSize = 12;
            label1.Padding = new Thickness(0, 2, 2, 0);
            label1.Content = timeHeading;
            label1.FontFamily = new FontFamily("Arial");
            label1.FontWeight = FontWeights.Normal;
            stackPanelTime.Children.Add(label1);

            // i is the absolute capture index of each visible row, from memoryStartingPoint to
            // memoryStartingPoint + numberOfVisibleRows - 1.
            for (int i = memoryStartingPoint; i < memoryStartingPoint + numberOfVisibleRows; i++)
            {
                label1 = new Label();
                label1.Background = Brushes.Black;
                label1.BorderBrush = Brushes.White;
                label1.BorderThickness = new Thickness(1, .7, 5, 0);
                label1.Foreground = Brushes.White;
                label1.Height = 17.3;
                label1.Width = borderTime.Width;
                label1.FontSize = 12;
                label1.Padding = new Thickness(2, 2, 2, 2);
                // The zero point is re-read on every refill, so a menu change takes effect on the
                // next fill without further work.
                if (!referenceIsTrigger)
                {
                    referenceMemory = LogicAnalyzer.memoryLocationOfRefLine;
                    timeHeading = refHeading;
                }
                else
                {
                    
                    referenceMemory = LogicAnalyzer.memoryPreTriggerFill;
                    timeHeading = triggerHeading;
                }

                if (LogicAnalyzer.showTime)
                {
                    // Example: i 105, reference 100, clockPeriod 10 gives 50, shown as "+50  nS ".
                    // The format has separate positive and negative sections, so a sign is always
                    // printed and at most one decimal is kept.
                    label1.Content = string.Format("{0:+0.#;-0.#}", (i - referenceMemory) * LogicAnalyzer.clockPeriod) + "  nS ";
                }
                else
                {
                    // Sample mode prints a signed count of at least two digits. An offset of 5
                    // becomes "+05" and -12 becomes "-12".
                    label1.Content = string.Format("{0:+0#;-0#}", (i - referenceMemory)) + "   ";
                }
                label1.FontFamily = new FontFamily("Arial");
                label1.FontWeight = FontWeights.Normal;
                label1.HorizontalContentAlignment = HorizontalAlignment.Right;
                stackPanelTime.Children.Add(label1);
                
                
            }
            // Transposes [column, row] into [row, column], because ArrayVisitor yields each
            // first-dimension entry as one list row.
            string[,] values = new string[numberOfVisibleRows, numberOfItemsInTheLisView];
            for (int i = 0; i < numberOfItemsInTheLisView; i++)
            {
                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    values[j, i] = listViewContent[i, j];
                }
            }

            // Replaces the list's whole view and source on each refill. labelScreen is then
            // removed and added again so it is the grid's last child and is drawn over the list.
            Bindng2DArrayToListview(dataListView, values, labels);
            mainGrid.Children.Remove(labelScreen);
            mainGrid.Children.Add(labelScreen);
        }

        /// <summary>
        /// Cell text per [column, visible row], written by updateValues and read by fill. update
        /// reallocates it on resize, which leaves nulls until the next updateValues.
        /// </summary>
        String[,] listViewContent;
        // --------------- Updating the values to be displayed using the captured bits   ---------------

        private void updateValues()
        {
            for (int i = 0; i < numberOfItemsInTheLisView; i++)
            {
                int x = itemsInTheListBox[i];
                // A single channel shows its bit for each row as "1" or "0".
                if (x < LogicAnalyzer.maxNumberOfChannels)  // Updating to display for channels
                {
                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        if (bits[x, j] == true)
                        {
                            listViewContent[i, j] = "1";
                        }
                        else
                        {
                            listViewContent[i, j] = "0";
                        }
                    }
                }
                else // Updating to display for bit groups
                {

                    // Removes the offset added in getSizesAndDrawTheverticalLines to get the group
                    // index back.
                    int groupIndex = itemsInTheListBox[i] - LogicAnalyzer.maxNumberOfChannels;
                    // Returns one integer per visible row. For protocol groups it also rewrites
                    // logicPlotter.decodedData for the whole capture.
                    int[] data = decodeGroupsForPlotting(groupIndex);

                    // Analog format prints the plain decimal value, signed when 2's complement is
                    // also selected.
                    if (LogicAnalyzer.isGroupDisplayedInAnalogFormat[groupIndex])
                    {
                        if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex])
                        {
                            // Largest positive value for the group width. For an 8-bit group it is
                            // 127, and a raw 200 becomes -(256 - 200) = -56.
                            int maxPossiblePositivevalue = ((int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - 1)) - 1;
                            for (int j = 0; j < numberOfVisibleRows; j++)
                            {
                                if (data[j] > maxPossiblePositivevalue)
                                {
                                    int maxPossibleValue = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) - data[j];

                                    data[j] = -maxPossibleValue;
                                }
                            }
                        }

                        for (int j = 0; j < numberOfVisibleRows; j++)
                        {
                            listViewContent[i, j] = Convert.ToString(data[j]);
                        }
                    }
                    else
                    {
                        // Digits needed are bits/4 for hex and bits/3 for octal, rounded up just
                        // below. A 10-bit group gives 2.5 → 3 hex digits and 3.33 → 4 octal
                        // digits.
                        double numberOfHexDigitsInTheGroup = ((double)(LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) / 4);
                        double numberOfOctalDigitsInTheGroup = ((double)(LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) / 3);
                        String shortStr = "";
                        if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
                        {
                            // Protocol groups size their digits by the decoded word. SPI uses
                            // numberOfBitsToDecode bits. Code 1 takes 4 bits per clock, so one hex
                            // digit per clock. Other protocols give bytes, so 2 hex and 3 octal
                            // digits.
                            if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                            {
                                numberOfHexDigitsInTheGroup = ((double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 4);
                                numberOfOctalDigitsInTheGroup = ((double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 3);
                            }
                            else if (LogicAnalyzer.protocolCode[groupIndex] == 1)
                            {
                                numberOfHexDigitsInTheGroup = ((double)(LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 1);
                                numberOfOctalDigitsInTheGroup = ((double)(4 * LogicAnalyzer.numberOfBitsToDecode[groupIndex]) / 3);
                            }
                            else
                            {
                                numberOfHexDigitsInTheGroup = 2;
                                numberOfOctalDigitsInTheGroup = 3;
                            }
                        }

                        // Integer part plus one when there was a fraction; this is a ceiling done
                        // by hand.
                        int numberOfHexDigits = (int)numberOfHexDigitsInTheGroup;
                        int numberOfOctalDigits = (int)numberOfOctalDigitsInTheGroup;
                        if (numberOfHexDigitsInTheGroup > numberOfHexDigits)
                        {
                            numberOfHexDigits++;
                        }
                        if (numberOfOctalDigitsInTheGroup > numberOfOctalDigits)
                        {
                            numberOfOctalDigits++;
                        }
                        // Starting text is 2^group size. The format branches below replace it for
                        // each row.
                        int maxPossibleValue = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]);
                        shortStr = Convert.ToString(maxPossibleValue);

                        if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex])
                        {
                            shortStr = "   " + shortStr;
                        }
                        String temporaryPrefix = "";
                        bool tilda = false;

                        // For each row, formats are tried in order: decimal, binary, hex, octal,
                        // ASCII, HTML. If several format flags are set, the last one checked
                        // decides the text.
                        for (int j = 0; j < numberOfVisibleRows; j++)
                        {
                            tilda = false;
                            // Values above 999999 are tags written by the protocol decoders, not
                            // data. Each recognised code becomes the short text set below.
                            if (data[j] > 999999)
                            {
                                if (data[j] == 1000000)
                                {
                                    shortStr = "NA";
                                }
                                if (data[j] == 1000001)
                                {
                                    shortStr = "S";
                                }
                                if (data[j] == 1000002)
                                {
                                    shortStr = "A";
                                }
                                if (data[j] == 1000003)
                                {
                                    shortStr = "N";
                                }
                                if (data[j] == 1000004)
                                {
                                    shortStr = "SR";
                                }
                                if (data[j] == 1000005)
                                {
                                    shortStr = "P";
                                }
                                if (data[j] == 1000006)
                                {
                                    shortStr = "PE";
                                }
                                if (data[j] == 1000007)
                                {
                                    shortStr = "GE";
                                }
                                if (data[j] == 1000008)
                                {
                                    shortStr = "SBE";

                                }
                            }
                            else
                            {
                                // Values from 500000 to 699998 mark the first I2C byte after a
                                // start, which decodeI2C offsets by 500000. The lowest bit picks
                                // "W:" for 0 or "R:" for 1, and halving leaves the 7-bit address.
                                // For example, 500161 gives 161, which is odd, so "R:" with
                                // address 80.
                                if (data[j] > 499999 && data[j] < 699999)
                                {
                                    tilda = true;
                                    data[j] = data[j] - 500000;
                                    if (data[j] % 2 == 0)
                                    {
                                        temporaryPrefix = "W:";
                                    }
                                    else
                                    {
                                        temporaryPrefix = "R:";
                                    }
                                    data[j] = data[j] / 2;
                                }
                                if (LogicAnalyzer.isGroupDisplayedInDecimalFormat[groupIndex])
                                {
                                    shortStr = Convert.ToString(data[j]);
                                    if (LogicAnalyzer.isGroupDisplayedIn2sComplementFormat[groupIndex])
                                    {

                                        int maxPossiblePositivevalue = ((int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - 1)) - 1;
                                        // In 2's complement the decimal text carries an explicit
                                        // sign. With 8 bits, 200 gives "-56" and 100 gives "+100".
                                        if (data[j] > maxPossiblePositivevalue)
                                        {
                                            int maxPossibleValue2 = (int)Math.Pow(2, LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]) - data[j];

                                            shortStr = "-" + Convert.ToString(maxPossibleValue2);
                                        }
                                        else
                                        {
                                            shortStr = "+" + Convert.ToString(data[j]);
                                        }
                                    }
                                }
                                if (LogicAnalyzer.isGroupDisplayedInBinaryFormat[groupIndex])
                                {
                                    String str = Convert.ToString(data[j], 2);
                                    // Protocol binary width is bits per decoded unit times
                                    // numberOfBitsToDecode, where SPI uses 1, code 1 uses 4 and
                                    // the rest use 2. Code 1 with 2 clocks pads to 8 digits.
                                    if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
                                    {
                                        int sizeOfThestring = 2;
                                        if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                                        {
                                            sizeOfThestring = 1;
                                        }
                                        if (LogicAnalyzer.protocolCode[groupIndex] == 1)
                                        {
                                            sizeOfThestring = 4;
                                        }

                                        while (str.Length < sizeOfThestring * LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                                        {
                                            str = "0" + str;
                                        }
                                    }
                                    else
                                    {
                                        // Plain groups pad to the group width. A 4-bit group
                                        // holding 5 shows "0101b".
                                        while (str.Length < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex])
                                        {
                                            str = "0" + str;
                                        }
                                    }
                                    shortStr = str + "b";
                                }
                                if (LogicAnalyzer.isGroupDisplayedInHexFormat[groupIndex])
                                {
                                    int num = data[j];
                                    // The "X" format specifier pads to the digit count. 255 with 3
                                    // hex digits gives "0FFh".
                                    string hex = num.ToString("X" + Convert.ToString(numberOfHexDigits));

                                    shortStr = hex + "h";
                                }
                                if (LogicAnalyzer.isGroupDisplayedInOctalFormat[groupIndex])
                                {
                                    // Octal is left-padded with zeros. 8 with 4 octal digits
                                    // becomes "0010'o".
                                    String str = Convert.ToString(data[j], 8);
                                    while (str.Length < numberOfOctalDigits)
                                    {
                                        str = "0" + str;
                                    }
                                    shortStr = str + "'o";
                                }
                                if (LogicAnalyzer.isGroupDisplayedInASCIIFormat[groupIndex])
                                {
                                    int num = data[j];
                                    // The value is cast to a char, so 65 shows "A".
                                    char ascii = (char)num;
                                    shortStr = Convert.ToString(ascii);
                                }

                                if (LogicAnalyzer.isGroupDisplayedInHTMLFormat[groupIndex])
                                {


                                    // This is an HTML numeric character reference: 65 gives
                                    // "&#65;".
                                    shortStr = "&#" + Convert.ToString(data[j]) + ";";
                                }

                            }
                            // Puts the "W:" or "R:" marker in front of the address formatted
                            // above.
                            if (tilda)
                            {
                                shortStr = temporaryPrefix + shortStr;
                            }
                            
                            listViewContent[i, j] = shortStr;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Produces one value per visible row for a group. Protocol groups go to their decoder by
        /// protocolCode: 0 and 1 to SPI, 2 to I2C, 3 to SIM, 4 to 1-Wire and 5 to RS-232. Any other
        /// code returns zeros. Plain groups assemble an integer from their channel bits.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] decodedData = new int[numberOfVisibleRows];
            if (LogicAnalyzer.isTheGroupAProtocol[groupIndex])
            {
                if (LogicAnalyzer.protocolCode[groupIndex] == 0 || LogicAnalyzer.protocolCode[groupIndex] == 1)
                {
                    decodedData = decodeSPI(groupIndex);
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 2)
                {
                    decodedData = decodeI2C(groupIndex);
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 3)
                {
                    decodedData = decodeSIM(groupIndex);
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 4)
                {
                    decodedData = decode1Wire(groupIndex);
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 5)
                {
                    decodedData = decodeRS232(groupIndex);
                }
            }
            else
            {
                // Element e of the group adds weight 2^e. The order is reversed when the first two
                // channels' order disagrees with isMsbMsb. For channels {3, 4, 5} with isMsbMsb
                // false, 4 > 3 reverses the order, so channel 3 weighs 4 and channel 5 weighs 1.
                // With isMsbMsb true the same channels keep channel 3 at weight 1.
                bool reverseTheOrderOfTheBits = false;
                if (LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (LogicAnalyzer.isMsbMsb[groupIndex])
                    {
                        if (LogicAnalyzer.groups[groupIndex, 1] < LogicAnalyzer.groups[groupIndex, 0])
                        {
                            reverseTheOrderOfTheBits = true;
                        }
                    }
                    else
                    {
                        if (LogicAnalyzer.groups[groupIndex, 1] > LogicAnalyzer.groups[groupIndex, 0])
                        {
                            reverseTheOrderOfTheBits = true;
                        }
                    }

                }
                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    decodedData[j] = 0;
                    for (int e = 0; e < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; e++)
                    {
                        int tempExp = e;
                        if (reverseTheOrderOfTheBits)
                        {
                            tempExp = LogicAnalyzer.numberOfelementsInTheGroup[groupIndex] - tempExp - 1;
                        }
                        // groups[groupIndex, e] is a channel number and indexes bits directly, so
                        // bits must hold the current window for all channels of the group.
                        int bitIndex = LogicAnalyzer.groups[groupIndex, e];
                        if (bits[bitIndex, j])
                        {
                            decodedData[j] = decodedData[j] + (int)Math.Pow(2, tempExp);
                        }
                    }
                }
            }
            return decodedData;
        }
        double previousScrollerHorizontalOffset;
        /// <summary>
        /// Timer handler. It resizes the view to the analyzer screen, runs only while the state
        /// list is shown and capture is running, and adopts outside window moves. It then formats,
        /// redraws, reads bits and searches for the trigger, in that order. Values are formatted
        /// before getBits runs, so cells show bits read on the previous tick, and after a scroll
        /// they follow on later ticks.
        /// </summary>
        internal void update(object sender, EventArgs e)
        {
            // Example: with a screen height of 765 the control becomes 600 high, borderTime 560
            // and the time panel 557, so 557 / 18 = 30 visible rows. bits and listViewContent are
            // reallocated to match, which drops their contents.
            if (this.Width != LogicAnalyzer.logicAnalyzerScreenWidth - 20 || this.Height != LogicAnalyzer.logicAnalyzerScreenHeight - 165)
            {
                this.Width = LogicAnalyzer.logicAnalyzerScreenWidth-20;
                this.Height = LogicAnalyzer.logicAnalyzerScreenHeight - 165;
                border1.Height = this.Height - 19;
                borderTime.Height = this.Height - 40;
                stackPanelTime.Height = borderTime.Height - 3;
                labelScreen.Height = this.Height - 54 ;
                labelScreen.Width = this.Width -37 ;

                numberOfVisibleRows = (int)(stackPanelTime.Height) / 18;
                bits = new bool[LogicAnalyzer.maxNumberOfChannels, numberOfVisibleRows];
                listViewContent = new string[maxNumberOfItemsInTheListView, numberOfVisibleRows];
            }
            
            
            
            
            
            // Nothing is refreshed unless the state list is shown and capture is not stopped, so
            // the view freezes on stop.
            if (LogicAnalyzer.showStateList && !LogicAnalyzer.logicStop)
            {
                if (windowIsJustLoaded)
                {
                    getSizesAndDrawTheverticalLines(); //------------- sizes for time grid and channel grid will be found  and vertical lines will be drawn to the screen 
                    windowIsJustLoaded = false;
                }

                // Another view has moved LogicAnalyzer.memoryOffset. This takes that position and
                // moves the roller to match. changeComingFromAnotherWindow stops
                // fillList from flagging it as a local scroll.
                if ((int)LogicAnalyzer.memoryOffset != memoryStartingPoint)
                {
                    memoryStartingPoint = (int)LogicAnalyzer.memoryOffset;
                    // Maps the start to a thumb margin: 20 + (border1.Height - 3) × start /
                    // (memory - rows). With border1 581, memory 1000, rows 30 and start 485, the
                    // margin is 20 + 578 × 485 / 970 = 309. The clamp below keeps it off the
                    // bottom.
                    rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);

                    if (rollerVerticalPosition > (border1.Height - 20))
                    {
                        rollerVerticalPosition = border1.Height - 20;
                    }
                    roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
                    changeComingFromAnotherWindow = true;
                }



                updateValues();

                // updateRate is zero by default, and while it stays zero the refill, bit read and
                // trigger search run on every tick.
                if (updateRate == 0)
                {
                    fillList();

                    if (!LogicAnalyzer.highSpeedMode) 
                    {
                        // getBits reads the new window from logicPlotter. triggerTheSignal then
                        // refreshes those buffers from SignalGenerator, so the next tick's
                        // decoders and bits see the new capture.
                        getBits();
                    }
                    else
                    {
                        getHighSpeedBits();
                    }
                    triggerTheSignal();
                }
            }
        }

        /// <summary>
        /// Gates the refill in update. The refill runs only while it is 0.
        /// </summary>
        private int updateRate;
        /// <summary>
        /// Absolute sample index used as the zero of the time column. fill re-reads it on every
        /// refill.
        /// </summary>
        private int referenceMemory;
        /// <summary>
        /// Level test for bit i at SignalGenerator sample j with 16 channels. triggerPatternA[i]
        /// applies to channel i (bit i of data2) and [i + 8] to channel i + 8 (bit i of data1).
        /// Each entry must be "X" for don't care or equal the bit as "0" or "1". The branches below
        /// enumerate those four combinations.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool theNextConditionIsChecked = false;

            string workingBit1 = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
            string workingBit2 = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);

            string trigger_A = LogicAnalyzer.triggerPatternA[i];
            string trigger_B = LogicAnalyzer.triggerPatternA[i + 8];



            if (trigger_A == "X" && trigger_B == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "X") //compares A high, B triggerpattern X
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && workingBit1 == trigger_B) //compares A triggerpattern X, B high
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }
        /// <summary>
        /// Edge test for bit i between samples j - 1 and j. Each channel's change becomes "↑", "↓",
        /// or "0" for no change. A pattern of "" is don't care, "↨" accepts either edge, and "↑" or
        /// "↓" must match exactly. The branches cover all nine combinations of match, "" and "↨"
        /// for the two channels. j must be at least 1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int i, int j)
        {
            bool theNextConditionIsChecked = false;
            string workingBit1 = "0";
            string workingBit2 = "0";
            bool newWorkingBit1 = false;
            bool oldWorkingBit1 = false;
            bool newWorkingBit2 = false;
            bool oldWorkingBit2 = false;




            if ((SignalGenerator.data1[j] >> i) % 2 == 1)
            {
                newWorkingBit1 = true;
            }
            if ((SignalGenerator.data1[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit1 = true;
            }
            if ((SignalGenerator.data2[j] >> i) % 2 == 1)
            {
                newWorkingBit2 = true;
            }
            if ((SignalGenerator.data2[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit2 = true;
            }
            if (newWorkingBit1 && !oldWorkingBit1)
            {
                workingBit1 = "↑";
            }
            if (!newWorkingBit1)
            {
                if (oldWorkingBit1)
                {
                    workingBit1 = "↓";
                }
            }
            if (newWorkingBit2 && !oldWorkingBit2)
            {
                workingBit2 = "↑";
            }
            if (!newWorkingBit2)
            {
                if (oldWorkingBit2)
                {
                    workingBit2 = "↓";
                }
            }

            string trigger_A = LogicAnalyzer.triggerPatternEdgeA[i];
            string trigger_B = LogicAnalyzer.triggerPatternEdgeA[i + 8];
            bool anyEdgeTrigger_A = false;
            if (trigger_A == "↨")
            {
                anyEdgeTrigger_A = true;
            }

            bool anyEdgeTrigger_B = false;
            if (trigger_B == "↨")
            {
                anyEdgeTrigger_B = true;
            }

            if (trigger_A == "" && trigger_B == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "") //compares A high, B triggerpattern X
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && workingBit1 == trigger_B) //compares A triggerpattern X, B high
            {
                theNextConditionIsChecked = true;
            }
            else if (anyEdgeTrigger_A && workingBit2 != "0" && anyEdgeTrigger_B && workingBit1 != "0")
            {
                theNextConditionIsChecked = true;
            }
            else if (anyEdgeTrigger_A && workingBit2 != "0" && (workingBit1 == trigger_B || trigger_B == ""))
            {
                theNextConditionIsChecked = true;
            }
            else if (((workingBit2 == trigger_A) || (trigger_A == "")) && (anyEdgeTrigger_B && workingBit1 != "0"))
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }



        /// <summary>
        /// Level test for 32 channels. The four planes map as data2 → channel i, data1 → i + 8,
        /// data4 → i + 16 and data3 → i + 24. The sixteen branches list every mix of exact match
        /// and "X" across the four channels.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            bool theNextConditionIsChecked = false;

            string workingBit1 = Convert.ToString((SignalGenerator.data1[j] >> i) % 2);
            string workingBit2 = Convert.ToString((SignalGenerator.data2[j] >> i) % 2);
            string workingBit3 = Convert.ToString((SignalGenerator.data3[j] >> i) % 2);
            string workingBit4 = Convert.ToString((SignalGenerator.data4[j] >> i) % 2);

            string trigger_A = LogicAnalyzer.triggerPatternA[i];
            string trigger_B = LogicAnalyzer.triggerPatternA[i + 8];
            string trigger_C = LogicAnalyzer.triggerPatternA[i + 16];
            string trigger_D = LogicAnalyzer.triggerPatternA[i + 24];


            if (trigger_A == "X" && trigger_B == "X" && trigger_C == "X" && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && workingBit4 == trigger_C && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && trigger_C == "X" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "X" && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && workingBit1 == trigger_B && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && trigger_C == "X" && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "X" && trigger_C == "X" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && trigger_B == "X" && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "X" && workingBit4 == trigger_C && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && workingBit1 == trigger_B && workingBit4 == trigger_C && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && workingBit1 == trigger_B && trigger_C == "X" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "X" && trigger_C == "X" && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && workingBit1 == trigger_B && trigger_C == "X" && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && trigger_B == "X" && workingBit4 == trigger_C && trigger_D == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "X" && trigger_B == "X" && trigger_C == "X" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }
        /// <summary>
        /// 32-channel edge test with the same plane mapping. The edges are computed first as in the
        /// 16-channel test.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(int i, int j)
        {
            bool theNextConditionIsChecked = false;
            string workingBit1 = "0";
            string workingBit2 = "0";
            string workingBit3 = "0";
            string workingBit4 = "0";
            bool newWorkingBit1 = false;
            bool oldWorkingBit1 = false;
            bool newWorkingBit2 = false;
            bool oldWorkingBit2 = false;
            bool newWorkingBit3 = false;
            bool oldWorkingBit3 = false;
            bool newWorkingBit4 = false;
            bool oldWorkingBit4 = false;

            if ((SignalGenerator.data1[j] >> i) % 2 == 1)
            {
                newWorkingBit1 = true;
            }
            if ((SignalGenerator.data1[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit1 = true;
            }
            if ((SignalGenerator.data2[j] >> i) % 2 == 1)
            {
                newWorkingBit2 = true;
            }
            if ((SignalGenerator.data2[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit2 = true;
            }
            if ((SignalGenerator.data3[j] >> i) % 2 == 1)
            {
                newWorkingBit3 = true;
            }
            if ((SignalGenerator.data3[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit3 = true;
            }
            if ((SignalGenerator.data4[j] >> i) % 2 == 1)
            {
                newWorkingBit4 = true;
            }
            if ((SignalGenerator.data4[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit4 = true;
            }
            if (newWorkingBit1 && !oldWorkingBit1)
            {
                workingBit1 = "↑";
            }
            if (!newWorkingBit1)
            {
                if (oldWorkingBit1)
                {
                    workingBit1 = "↓";
                }
            }
            if (newWorkingBit2 && !oldWorkingBit2)
            {
                workingBit2 = "↑";
            }
            if (!newWorkingBit2)
            {
                if (oldWorkingBit2)
                {
                    workingBit2 = "↓";
                }
            }
            if (newWorkingBit3 && !oldWorkingBit3)
            {
                workingBit3 = "↑";
            }
            if (!newWorkingBit3)
            {
                if (oldWorkingBit3)
                {
                    workingBit3 = "↓";
                }
            }
            if (newWorkingBit4 && !oldWorkingBit4)
            {
                workingBit4 = "↑";
            }
            if (!newWorkingBit4)
            {
                if (oldWorkingBit4)
                {
                    workingBit4 = "↓";
                }
            }


            string trigger_A = LogicAnalyzer.triggerPatternEdgeA[i];
            string trigger_B = LogicAnalyzer.triggerPatternEdgeA[i + 8];
            string trigger_C = LogicAnalyzer.triggerPatternEdgeA[i + 16];
            string trigger_D = LogicAnalyzer.triggerPatternEdgeA[i + 24];

            // Where the pattern asks for any edge and an edge occurred, the edge text is replaced
            // by "↨". The sixteen branches below then only need to test equality or "".
            if (trigger_A == "↨" && workingBit2 != "0")
            {
                workingBit2 = "↨";
            }
            if (trigger_B == "↨" && workingBit1 != "0")
            {
                workingBit1 = "↨";
            }
            if (trigger_C == "↨" && workingBit4 != "0")
            {
                workingBit4 = "↨";
            }
            if (trigger_D == "↨" && workingBit3 != "0")
            {
                workingBit3 = "↨";
            }


            if (trigger_A == "" && trigger_B == "" && trigger_C == "" && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && workingBit4 == trigger_C && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && trigger_C == "" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "" && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && workingBit1 == trigger_B && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && workingBit1 == trigger_B && trigger_C == "" && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "" && trigger_C == "" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && trigger_B == "" && workingBit4 == trigger_C && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "" && workingBit4 == trigger_C && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && workingBit1 == trigger_B && workingBit4 == trigger_C && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && workingBit1 == trigger_B && trigger_C == "" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit2 == trigger_A && trigger_B == "" && trigger_C == "" && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && workingBit1 == trigger_B && trigger_C == "" && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && trigger_B == "" && workingBit4 == trigger_C && trigger_D == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (trigger_A == "" && trigger_B == "" && trigger_C == "" && workingBit3 == trigger_D)
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }


        /// <summary>
        /// High-speed level test on one byte of the interleaved tempDataLogic stream. That stream
        /// carries only channels 8 to 15, so the pattern is read at i + 8.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            bool theNextConditionIsChecked = false;

            string workingBit1 = Convert.ToString((tempDataLogic[j] >> i) % 2);


            int com = i + 8;
            string trigger_B = LogicAnalyzer.triggerPatternA[com];



            if (trigger_B == "X")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit1 == trigger_B)
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }
        /// <summary>
        /// High-speed edge test against the previous byte of the interleaved stream. Changes
        /// between the two halves of a captured sample pair therefore count as edges. j must be at
        /// least 1.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int j)
        {
            bool theNextConditionIsChecked = false;
            string workingBit1 = "0";
            bool newWorkingBit1 = false;
            bool oldWorkingBit1 = false;




            if ((tempDataLogic[j] >> i) % 2 == 1)
            {
                newWorkingBit1 = true;
            }
            if ((tempDataLogic[j - 1] >> i) % 2 == 1)
            {
                oldWorkingBit1 = true;
            }
            if (newWorkingBit1 && !oldWorkingBit1)
            {
                workingBit1 = "↑";
            }
            if (!newWorkingBit1)
            {
                if (oldWorkingBit1)
                {
                    workingBit1 = "↓";
                }
            }

            int com = i + 8;
            string trigger_B = LogicAnalyzer.triggerPatternEdgeA[com];
            bool anyEdgeTrigger_B = false;
            if (trigger_B == "↨")
            {
                anyEdgeTrigger_B = true;
            }

            if (trigger_B == "")
            {
                theNextConditionIsChecked = true;
            }
            else if (workingBit1 == trigger_B)
            {
                theNextConditionIsChecked = true;
            }
            else if (anyEdgeTrigger_B && workingBit1 != "0")
            {
                theNextConditionIsChecked = true;
            }
            else
            {
                theNextConditionIsChecked = false;
            }
            return theNextConditionIsChecked;
        }

        /// <summary>
        /// Finds the first sample at or after the pre-trigger fill where every channel passes both
        /// the edge and the level pattern. It copies a window of LogicAnalyzer.memory samples
        /// around that sample into logicPlotter's buffers, with the trigger landing at index
        /// memoryPreTriggerFill. Single and auto modes decide whether the copy happens.
        /// </summary>
        private void triggerTheSignal()
        {
            logicPlotter.triggerIsFound = false;
            // Samples that must follow the trigger. Stopping the search memory - pre samples
            // before the buffer end keeps the copy in range. For example, with memory 1000 and pre
            // 100, remaining is 900, and the last copied index is triggerIndex + 899, at most
            // memorySize - 2.
            int remainingPoints = LogicAnalyzer.memory - LogicAnalyzer.memoryPreTriggerFill;


            if (!LogicAnalyzer.highSpeedMode)
            {
                if (calibrate.CH32Bits)
                {
                    uint MSB24BitsValue = 65536;
                    // Tests only the first sample and samples where any plane changed from the one
                    // before. Between changes the data is constant, so no new match can appear
                    // there.
                    for (int j = LogicAnalyzer.memoryPreTriggerFill; j < SignalGenerator.memorySize - remainingPoints; j++)
                    {
                        if ((j <= LogicAnalyzer.memoryPreTriggerFill) || (SignalGenerator.data1[j] != SignalGenerator.data1[j - 1]) || (SignalGenerator.data2[j] != SignalGenerator.data2[j - 1]) || (SignalGenerator.data3[j] != SignalGenerator.data3[j - 1]) || (SignalGenerator.data4[j] != SignalGenerator.data4[j - 1]))
                        {
                            // Each bit position i checks one channel in each plane. The first
                            // failing position breaks out, and reaching i == 7 means every channel
                            // passed.
                            for (int i = 0; i < 8; i++)
                            {
                                if (!(checkForEdgePatternToSeeIfTheTriggerConditionIsMetFor32Bits(i, j)))
                                {
                                    break;
                                }
                                if (!(checkForPatternToSeeIfTheTriggerConditionIsMetFor32Bits(i, j)))
                                {
                                    break;
                                }
                                if (i == 7)
                                {
                                    triggerIndex = j;
                                    logicPlotter.triggerIsFound = true;
                                    // Trigger value as one 32-bit word: data3 is the top byte,
                                    // then data4, data1, and data2 lowest, the same channel order
                                    // getBits uses.
                                    logicPlotter.valueOfTheDataAtTheTrigger = (uint)((MSB24BitsValue* (256 * SignalGenerator.data3[triggerIndex] + SignalGenerator.data4[triggerIndex])) + 256 * SignalGenerator.data1[triggerIndex] + SignalGenerator.data2[triggerIndex]);
                                    // Setting j past the bound ends the outer search after this
                                    // first match.
                                    j = SignalGenerator.memorySize;

                                }
                            }
                        }

                    }
                    if (!LogicAnalyzer.logicStop)
                    {
                        // Copies on a new trigger unless single mode already captured one, or
                        // always in auto mode even without a new trigger.
                        if ((logicPlotter.triggerIsFound && !logicPlotter.singleTriggerdatahasbeencaptured) || LogicAnalyzer.auto)
                        {
                            for (int j = 0; j < LogicAnalyzer.memory; j++)
                            {
                                // Source index for copy slot j. With pre 100 and triggerIndex 350,
                                // slot 0 takes sample 250 and slot 100 takes the trigger sample
                                // 350.
                                int l = triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;
                                logicPlotter.dataLogic1[j] = SignalGenerator.data1[l];
                                logicPlotter.dataLogic2[j] = SignalGenerator.data2[l];
                                logicPlotter.dataLogic3[j] = SignalGenerator.data3[l];
                                logicPlotter.dataLogic4[j] = SignalGenerator.data4[l];

                            }
                        }
                    }
                }
                else
                {
                    for (int j = LogicAnalyzer.memoryPreTriggerFill; j < SignalGenerator.memorySize - remainingPoints; j++)
                    {
                        if ((j <= LogicAnalyzer.memoryPreTriggerFill) || (SignalGenerator.data1[j] != SignalGenerator.data1[j - 1]) || (SignalGenerator.data2[j] != SignalGenerator.data2[j - 1]))
                        {



                            for (int i = 0; i < 8; i++)
                            {
                                if (!(checkForEdgePatternToSeeIfTheTriggerConditionIsMet(i, j)))
                                {
                                    break;
                                }
                                if (!(checkForPatternToSeeIfTheTriggerConditionIsMet(i, j)))
                                {
                                    break;
                                }
                                if (i == 7)
                                {
                                    triggerIndex = j;
                                    logicPlotter.triggerIsFound = true;
                                    // 16-channel trigger value: data1 is the high byte and data2
                                    // the low byte.
                                    logicPlotter.valueOfTheDataAtTheTrigger = (uint)(256 * SignalGenerator.data1[triggerIndex] + SignalGenerator.data2[triggerIndex]);
                                    j = SignalGenerator.memorySize;

                                }
                            }
                        }

                    }
                    if (!LogicAnalyzer.logicStop)
                    {

                        if ((logicPlotter.triggerIsFound && !logicPlotter.singleTriggerdatahasbeencaptured) || LogicAnalyzer.auto)
                        {
                            for (int j = 0; j < LogicAnalyzer.memory; j++)
                            {
                                int l = triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;


                                logicPlotter.dataLogic1[j] = SignalGenerator.data1[l];

                                logicPlotter.dataLogic2[j] = SignalGenerator.data2[l];



                            }
                        }
                    }
                }
                // Negative-polarity RS-232 lines are inverted in a freshly copied capture, as the
                // plotter does, so the decoder sees idle-high data (1-based index, 0 for none).
                if (!LogicAnalyzer.logicStop && ((logicPlotter.triggerIsFound && !logicPlotter.singleTriggerdatahasbeencaptured) || LogicAnalyzer.auto))
                    for (int g = 0; g < LogicAnalyzer.maxNumberOfGroups; g++)
                    {
                        int index = LogicAnalyzer.RS232ChIndexInProtocol[g] - 1;
                        if (index < 0 || LogicAnalyzer.IsRS232LogicPolarityIsPositive[g]) continue;
                        // Picks the plane holding the channel with the same mapping as getBits,
                        // then flips that bit across the copied window. A stored 12 is channel 11,
                        // so bit 3 of dataLogic1 is flipped.
                        byte[] plane = index < 8 ? logicPlotter.dataLogic2 : index < 16 ? logicPlotter.dataLogic1 : index < 24 ? logicPlotter.dataLogic4 : logicPlotter.dataLogic3;
                        for (int j = 0; j < LogicAnalyzer.memory; j++) plane[j] ^= (byte)(1 << (index % 8));
                    }
            }
            else
            {
                // Interleaves each sample pair into one byte stream: even bytes come from data2
                // and odd bytes from data1. Each byte is one 8-channel sample.
                for (int j = 0; j < SignalGenerator.memorySize; j++)
                {
                    tempDataLogic[2 * j] = SignalGenerator.data2[j];
                    tempDataLogic[2 * j + 1] = SignalGenerator.data1[j];
                }
                // The stream holds twice as many bytes as samples, so the search bound doubles.
                // remainingPoints is still subtracted once, in stream units.
                for (int j = LogicAnalyzer.memoryPreTriggerFill; j < 2 * SignalGenerator.memorySize - remainingPoints; j++)
                {
                    if ((j <= LogicAnalyzer.memoryPreTriggerFill) || (tempDataLogic[j] != tempDataLogic[j - 1]))
                    {



                        for (int i = 0; i < 8; i++)
                        {
                            if (!(checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(i, j)))
                            {
                                break;
                            }
                            if (!(checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(i, j)))
                            {
                                break;
                            }
                            if (i == 7)
                            {
                                triggerIndex = j;
                                logicPlotter.triggerIsFound = true;
                                // In high-speed mode the trigger value is the single stream byte.
                                logicPlotter.valueOfTheDataAtTheTrigger = tempDataLogic[triggerIndex];
                                j = 2 * SignalGenerator.memorySize;

                            }
                        }
                    }

                }
                if (!LogicAnalyzer.logicStop)
                {

                    if ((logicPlotter.triggerIsFound && !logicPlotter.singleTriggerdatahasbeencaptured) || LogicAnalyzer.auto)
                    {
                        for (int j = 0; j < LogicAnalyzer.memory; j++)
                        {
                            int l = triggerIndex + j - LogicAnalyzer.memoryPreTriggerFill;
                            logicPlotter.highSpeedData[j] = tempDataLogic[l];



                        }
                    }
                }
            }
            // A found trigger marks single-shot data as captured, which blocks later copies.
            // Outside single mode the mark is cleared at once, so every trigger copies again.
            if (logicPlotter.triggerIsFound)
            {
                logicPlotter.singleTriggerdatahasbeencaptured = true;
            }
            if (!LogicAnalyzer.single)
            {
                logicPlotter.singleTriggerdatahasbeencaptured = false;
            }
        }

        // ------------------------  to get the plotted signal on a byte basis ---------------------------------- 








        private byte[] tempDataLogic;
        private byte[] tempDataLogicFor32Channel;
        /// <summary>
        /// Reads the visible window from logicPlotter into bits. Bit i of dataLogic2 feeds channel
        /// i and dataLogic1 feeds i + 8. In 32-channel mode, dataLogic4 feeds i + 16 and dataLogic3
        /// feeds i + 24. Row j reads sample memoryStartingPoint + j, so the start must leave
        /// numberOfVisibleRows samples in the buffers.
        /// </summary>
        private void getBits()
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    int g = j + memoryStartingPoint;
                    if ((logicPlotter.dataLogic2[g] >> i) % 2 == 1)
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
                    int g = j + memoryStartingPoint;
                    if ((logicPlotter.dataLogic1[g] >> i) % 2 == 1)
                    {
                        bits[i + 8, j] = true;
                    }
                    else
                    {
                        bits[i + 8, j] = false;
                    }
                }
                if (calibrate.CH32Bits)
                {
                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        int g = j + memoryStartingPoint;
                        if ((logicPlotter.dataLogic4[g] >> i) % 2 == 1)
                        {
                            bits[i + 16, j] = true;
                        }
                        else
                        {
                            bits[i + 16, j] = false;
                        }
                    }
                    for (int j = 0; j < numberOfVisibleRows; j++)
                    {
                        int g = j + memoryStartingPoint;
                        if ((logicPlotter.dataLogic3[g] >> i) % 2 == 1)
                        {
                            bits[i + 24, j] = true;
                        }
                        else
                        {
                            bits[i + 24, j] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// High-speed data has one 8-channel plane, so only channels 8 to 15 are written. Rows for
        /// channels 0 to 7 keep whatever bits already held.
        /// </summary>
        private void getHighSpeedBits()
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < numberOfVisibleRows; j++)
                {
                    int g = j + memoryStartingPoint;
                    if ((logicPlotter.highSpeedData[g] >> i) % 2 == 1)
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
        /// Decodes SPI (code 0) or 4-line SPI (code 1) over the whole capture into
        /// logicPlotter.decodedData. It finds each channel's role, turns the needed lines into
        /// per-sample booleans, and walks the capture. During each active chip-select period it
        /// samples data on the chosen clock edge and writes each finished word across the samples
        /// it spanned. It returns the visible slice.
        /// </summary>
        private int[] decodeSPI(int groupIndex)
        {
            int[] data = new int[numberOfVisibleRows];
            int chipSelectIndex = 0;
            int clockIndex = 0;
            int MOSIIndex = 0;
            int MISOIndex = 0;
            int IO0Index = 0;
            int IO1Index = 0;
            int IO2Index = 0;
            int IO3Index = 0;
            int SPIindex = 0;
            int groupIndex2 = 0;
            int temporaryHolder = 0;
            int currentClockCycles = 0;
            int bitCount = 0;
            bool ActiveLogicLevel = true;
            bool ClockActiveLogicLevel = true;
            bool ClockActiveIsLow = false;
            bool isThereAnMOSIGroup = false;
            // Rising-clock mode samples where the clock is high now and was low one sample before.
            // Otherwise the two levels swap, so sampling happens on falling edges.
            if (!LogicAnalyzer.isSPIModeRisingClock[groupIndex])
            {
                ClockActiveLogicLevel = false;
                ClockActiveIsLow = true;
            }
            // Chip select counts as active when high, unless it is configured active low.
            if (!LogicAnalyzer.isSPIChipSelectActiveHigh[groupIndex])
            {
                ActiveLogicLevel = false;
            }
            // Roles come from the text in protocol[group, channel]. A role that no channel carries
            // stays at channel 0.
            for (int i = 0; i < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                groupIndex2 = LogicAnalyzer.groups[groupIndex, i];
                String risingFalling = LogicAnalyzer.protocol[groupIndex, groupIndex2];

                if (risingFalling == "SCLK")
                {
                    clockIndex = LogicAnalyzer.groups[groupIndex, i];
                }
                else if (risingFalling == "SS")
                {
                    chipSelectIndex = LogicAnalyzer.groups[groupIndex, i];
                }
                else
                {
                    if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                    {
                        if (risingFalling == "MOSI")
                        {
                            MOSIIndex = LogicAnalyzer.groups[groupIndex, i];
                            isThereAnMOSIGroup = true;
                        }
                        else if (risingFalling == "MISO")
                        {
                            MISOIndex = LogicAnalyzer.groups[groupIndex, i];

                        }
                    }
                    else
                    {
                        if (risingFalling == "IO0")
                        {
                            IO0Index = LogicAnalyzer.groups[groupIndex, i];

                        }
                        else if (risingFalling == "IO1")
                        {
                            IO1Index = LogicAnalyzer.groups[groupIndex, i];

                        }
                        else if (risingFalling == "IO2")
                        {
                            IO2Index = LogicAnalyzer.groups[groupIndex, i];

                        }
                        else if (risingFalling == "IO3")
                        {
                            IO3Index = LogicAnalyzer.groups[groupIndex, i];

                        }
                    }
                }
            }
            // Code 0 decodes one data line, taking MOSI when the group has one and MISO otherwise.
            if (isThereAnMOSIGroup)
            {
                SPIindex = MOSIIndex;
            }
            else
            {
                SPIindex = MISOIndex;
            }
            // The arrays cover the whole capture rather than the window, because words extend past
            // the visible rows and decodedData is filled for every sample.
            bool[] clockIn = new bool[LogicAnalyzer.memory];
            bool[] chipSelectIn = new bool[LogicAnalyzer.memory];
            bool[] SPIindexIn = new bool[LogicAnalyzer.memory];
            bool[] IO0Index_IN = new bool[LogicAnalyzer.memory];
            bool[] IO1Index_IN = new bool[LogicAnalyzer.memory];
            bool[] IO2Index_IN = new bool[LogicAnalyzer.memory];
            bool[] IO3Index_IN = new bool[LogicAnalyzer.memory];

            // Channel-to-plane mapping as in getBits. Without 32-channel mode any channel of 8 or
            // above reads dataLogic1 at channel - 8.
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (clockIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> clockIndex) % 2 == 1)
                        {
                            clockIn[i] = true;
                        }
                        else
                        {
                            clockIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (clockIndex < 16)
                    {
                        int j = clockIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                    else if (clockIndex < 24)
                    {
                        int j = clockIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = clockIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = clockIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            clockIn[i] = true;
                        }
                        else
                        {
                            clockIn[i] = false;
                        }
                    }
                }
                if (chipSelectIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> chipSelectIndex) % 2 == 1)
                        {
                            chipSelectIn[i] = true;
                        }
                        else
                        {
                            chipSelectIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (chipSelectIndex < 16)
                    {
                        int j = chipSelectIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                chipSelectIn[i] = true;
                            }
                            else
                            {
                                chipSelectIn[i] = false;
                            }
                        }
                    }
                    else if (chipSelectIndex < 24)
                    {
                        int j = chipSelectIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                chipSelectIn[i] = true;
                            }
                            else
                            {
                                chipSelectIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = chipSelectIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                chipSelectIn[i] = true;
                            }
                            else
                            {
                                chipSelectIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = chipSelectIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            chipSelectIn[i] = true;
                        }
                        else
                        {
                            chipSelectIn[i] = false;
                        }
                    }
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                {
                    if (SPIindex < 8)
                    {
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic2[i] >> SPIindex) % 2 == 1)
                            {
                                SPIindexIn[i] = true;
                            }
                            else
                            {
                                SPIindexIn[i] = false;
                            }
                        }
                    }
                    else if (calibrate.CH32Bits)
                    {
                        if (SPIindex < 16)
                        {
                            int j = SPIindex - 8;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                                {
                                    SPIindexIn[i] = true;
                                }
                                else
                                {
                                    SPIindexIn[i] = false;
                                }
                            }
                        }
                        else if (SPIindex < 24)
                        {
                            int j = SPIindex - 16;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                                {
                                    SPIindexIn[i] = true;
                                }
                                else
                                {
                                    SPIindexIn[i] = false;
                                }
                            }
                        }
                        else
                        {
                            int j = SPIindex - 24;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                                {
                                    SPIindexIn[i] = true;
                                }
                                else
                                {
                                    SPIindexIn[i] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        int j = SPIindex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                SPIindexIn[i] = true;
                            }
                            else
                            {
                                SPIindexIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    if (IO0Index < 8)
                    {
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic2[i] >> IO0Index) % 2 == 1)
                            {
                                IO0Index_IN[i] = true;
                            }
                            else
                            {
                                IO0Index_IN[i] = false;
                            }
                        }
                    }
                    else if (calibrate.CH32Bits)
                    {
                        if (IO0Index < 16)
                        {
                            int j = IO0Index - 8;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                                {
                                    IO0Index_IN[i] = true;
                                }
                                else
                                {
                                    IO0Index_IN[i] = false;
                                }
                            }
                        }
                        else if (IO0Index < 24)
                        {
                            int j = IO0Index - 16;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                                {
                                    IO0Index_IN[i] = true;
                                }
                                else
                                {
                                    IO0Index_IN[i] = false;
                                }
                            }
                        }
                        else
                        {
                            int j = IO0Index - 24;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                                {
                                    IO0Index_IN[i] = true;
                                }
                                else
                                {
                                    IO0Index_IN[i] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        int j = IO0Index - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                IO0Index_IN[i] = true;
                            }
                            else
                            {
                                IO0Index_IN[i] = false;
                            }
                        }
                    }
                    if (IO1Index < 8)
                    {
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic2[i] >> IO1Index) % 2 == 1)
                            {
                                IO1Index_IN[i] = true;
                            }
                            else
                            {
                                IO1Index_IN[i] = false;
                            }
                        }
                    }
                    else if (calibrate.CH32Bits)
                    {
                        if (IO1Index < 16)
                        {
                            int j = IO1Index - 8;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                                {
                                    IO1Index_IN[i] = true;
                                }
                                else
                                {
                                    IO1Index_IN[i] = false;
                                }
                            }
                        }
                        else if (IO1Index < 24)
                        {
                            int j = IO1Index - 16;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                                {
                                    IO1Index_IN[i] = true;
                                }
                                else
                                {
                                    IO1Index_IN[i] = false;
                                }
                            }
                        }
                        else
                        {
                            int j = IO1Index - 24;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                                {
                                    IO1Index_IN[i] = true;
                                }
                                else
                                {
                                    IO1Index_IN[i] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        int j = IO1Index - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                IO1Index_IN[i] = true;
                            }
                            else
                            {
                                IO1Index_IN[i] = false;
                            }
                        }
                    }
                    if (IO2Index < 8)
                    {
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic2[i] >> IO2Index) % 2 == 1)
                            {
                                IO2Index_IN[i] = true;
                            }
                            else
                            {
                                IO2Index_IN[i] = false;
                            }
                        }
                    }
                    else if (calibrate.CH32Bits)
                    {
                        if (IO2Index < 16)
                        {
                            int j = IO2Index - 8;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                                {
                                    IO2Index_IN[i] = true;
                                }
                                else
                                {
                                    IO2Index_IN[i] = false;
                                }
                            }
                        }
                        else if (IO2Index < 24)
                        {
                            int j = IO2Index - 16;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                                {
                                    IO2Index_IN[i] = true;
                                }
                                else
                                {
                                    IO2Index_IN[i] = false;
                                }
                            }
                        }
                        else
                        {
                            int j = IO2Index - 24;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                                {
                                    IO2Index_IN[i] = true;
                                }
                                else
                                {
                                    IO2Index_IN[i] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        int j = IO2Index - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                IO2Index_IN[i] = true;
                            }
                            else
                            {
                                IO2Index_IN[i] = false;
                            }
                        }
                    }
                    if (IO3Index < 8)
                    {
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic2[i] >> IO3Index) % 2 == 1)
                            {
                                IO3Index_IN[i] = true;
                            }
                            else
                            {
                                IO3Index_IN[i] = false;
                            }
                        }
                    }
                    else if (calibrate.CH32Bits)
                    {
                        if (IO3Index < 16)
                        {
                            int j = IO3Index - 8;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                                {
                                    IO3Index_IN[i] = true;
                                }
                                else
                                {
                                    IO3Index_IN[i] = false;
                                }
                            }
                        }
                        else if (IO3Index < 24)
                        {
                            int j = IO3Index - 16;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                                {
                                    IO3Index_IN[i] = true;
                                }
                                else
                                {
                                    IO3Index_IN[i] = false;
                                }
                            }
                        }
                        else
                        {
                            int j = IO3Index - 24;
                            for (int i = 0; i < LogicAnalyzer.memory; i++)
                            {
                                if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                                {
                                    IO3Index_IN[i] = true;
                                }
                                else
                                {
                                    IO3Index_IN[i] = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        int j = IO3Index - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                IO3Index_IN[i] = true;
                            }
                            else
                            {
                                IO3Index_IN[i] = false;
                            }
                        }
                    }
                }
            }
            else
            {
                int j = clockIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        clockIn[i] = true;
                    }
                    else
                    {
                        clockIn[i] = false;
                    }
                }
                j = chipSelectIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        chipSelectIn[i] = true;
                    }
                    else
                    {
                        chipSelectIn[i] = false;
                    }
                }
                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                {
                    j = SPIindex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                        {
                            SPIindexIn[i] = true;
                        }
                        else
                        {
                            SPIindexIn[i] = false;
                        }
                    }
                }
                else
                {
                    j = IO0Index - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                        {
                            IO0Index_IN[i] = true;
                        }
                        else
                        {
                            IO0Index_IN[i] = false;
                        }
                    }
                    j = IO1Index - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                        {
                            IO1Index_IN[i] = true;
                        }
                        else
                        {
                            IO1Index_IN[i] = false;
                        }
                    }
                }
                j = IO2Index - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        IO2Index_IN[i] = true;
                    }
                    else
                    {
                        IO2Index_IN[i] = false;
                    }
                }

                j = IO3Index - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        IO3Index_IN[i] = true;
                    }
                    else
                    {
                        IO3Index_IN[i] = false;
                    }
                }
            }
            int numberOfClockCounts = 0;
            // Walks samples 1 to memory - 2, so k = i - 1 and the inner loops' checks stay in
            // range. Each sample defaults to 1000000, shown as "NA". The inner loops advance i
            // themselves through a whole chip-select period.
            for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
            {

                {
                    int k = i - 1;
                    logicPlotter.decodedData[i] = (int)1000000;
                    int address = i;
                    bitCount = 0;
                    temporaryHolder = 0;
                    numberOfClockCounts = 0;
                    currentClockCycles = 0;
                    if (chipSelectIn[i] == ActiveLogicLevel)
                    {
                        // Synced mode starts a period only where chip select has just become
                        // active. Otherwise decoding begins at any active sample after the
                        // reference line.
                        if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
                        {
                            if (chipSelectIn[k] != ActiveLogicLevel)
                            {
                                address = i;
                                while (chipSelectIn[i] == ActiveLogicLevel) // MAIN body of the loop
                                {

                                    if (clockIn[i] == ClockActiveLogicLevel)
                                    {
                                        if (clockIn[k] == ClockActiveIsLow)
                                        {
                                            currentClockCycles++;
                                            numberOfClockCounts++;
                                            // Skips the first SPIStartAtClockEdgeToDecode edges of
                                            // a period and SPIClockCyclesBetweenWords edges after
                                            // each word. With both at 0, every sampling edge is a
                                            // data bit.
                                            if (currentClockCycles > LogicAnalyzer.SPIStartAtClockEdgeToDecode[groupIndex] && numberOfClockCounts > LogicAnalyzer.SPIClockCyclesBetweenWords[groupIndex])
                                            {
                                                int expo = bitCount;
                                                if (LogicAnalyzer.isMSBTranferedFirst[groupIndex])
                                                {
                                                    // MSB-first weighting: with 8 bits, the first
                                                    // sampled bit weighs 2^7 = 128 and the last weighs
                                                    // 1.
                                                    expo = LogicAnalyzer.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                                                }
                                                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                                                {
                                                    if (SPIindexIn[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo);
                                                    }

                                                }
                                                else
                                                {
                                                    // Code 1 takes four lines per clock, IO0 lowest.
                                                    // With 2 clocks MSB first, the first clock fills
                                                    // bits 4 to 7 and the second fills bits 0 to 3,
                                                    // making one byte.
                                                    expo = 4 * expo;
                                                    if (IO0Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo);
                                                    }
                                                    if (IO1Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 1);
                                                    }
                                                    if (IO2Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 2);
                                                    }
                                                    if (IO3Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 3);
                                                    }
                                                }
                                                bitCount++;
                                                // When a word is complete, its first sample is
                                                // marked "NA" as a separator and the rest of its
                                                // span gets the value. The next word then starts at
                                                // this sample with its counters reset.
                                                if (bitCount == LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                                                {
                                                    logicPlotter.decodedData[address] = (int)1000000; //NA
                                                    for (int j = address + 1; j < i; j++)
                                                    {
                                                        logicPlotter.decodedData[j] = temporaryHolder;
                                                    }
                                                    address = i;
                                                    bitCount = 0;
                                                    temporaryHolder = 0;
                                                    numberOfClockCounts = 0;
                                                }

                                            }
                                        }
                                    }
                                    // Stops at memory - 2 so the sample reads and the outer loop's
                                    // bounds stay inside the arrays.
                                    if (i >= LogicAnalyzer.memory - 2)
                                    {
                                        break;
                                    }
                                    i++;
                                    k = i - 1;
                                }
                                // Bits left over when chip select drops form no full word, so
                                // their span is marked "NA".
                                if (bitCount != 0)
                                {
                                    for (int j = address; j < i; j++)
                                    {
                                        logicPlotter.decodedData[j] = (int)1000000;
                                    }
                                    address = i;
                                    bitCount = 0;
                                    temporaryHolder = 0;
                                    numberOfClockCounts = 0;
                                }
                            }
                        }
                        else
                        {
                            if (i > LogicAnalyzer.memoryLocationOfRefLine)
                            {
                                address = i;
                                while (chipSelectIn[i] == ActiveLogicLevel) // MAIN body of the loop
                                {

                                    if (clockIn[i] == ClockActiveLogicLevel)
                                    {
                                        if (clockIn[k] == ClockActiveIsLow)
                                        {
                                            currentClockCycles++;
                                            numberOfClockCounts++;
                                            if (currentClockCycles > LogicAnalyzer.SPIStartAtClockEdgeToDecode[groupIndex] && numberOfClockCounts > LogicAnalyzer.SPIClockCyclesBetweenWords[groupIndex])
                                            {
                                                int expo = bitCount;
                                                if (LogicAnalyzer.isMSBTranferedFirst[groupIndex])
                                                {
                                                    expo = LogicAnalyzer.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                                                }
                                                if (LogicAnalyzer.protocolCode[groupIndex] == 0)
                                                {
                                                    if (SPIindexIn[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo);
                                                    }

                                                }
                                                else
                                                {
                                                    expo = 4 * expo;
                                                    if (IO0Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo);
                                                    }
                                                    if (IO1Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 1);
                                                    }
                                                    if (IO2Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 2);
                                                    }
                                                    if (IO3Index_IN[i])
                                                    {
                                                        temporaryHolder = temporaryHolder + (int)Math.Pow(2, expo + 3);
                                                    }
                                                }
                                                bitCount++;
                                                if (bitCount == LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                                                {
                                                    logicPlotter.decodedData[address] = (int)1000000; //NA
                                                    for (int j = address + 1; j < i; j++)
                                                    {
                                                        logicPlotter.decodedData[j] = temporaryHolder;
                                                    }
                                                    address = i;
                                                    bitCount = 0;
                                                    temporaryHolder = 0;
                                                    numberOfClockCounts = 0;
                                                }

                                            }
                                        }
                                    }
                                    if (i >= LogicAnalyzer.memory - 2)
                                    {
                                        break;
                                    }
                                    i++;
                                    k = i - 1;
                                }
                                if (bitCount != 0)
                                {
                                    for (int j = address; j < i; j++)
                                    {
                                        logicPlotter.decodedData[j] = (int)1000000;
                                    }
                                    address = i;
                                    bitCount = 0;
                                    temporaryHolder = 0;
                                    numberOfClockCounts = 0;
                                }
                            }
                        }
                    }
                }
            }
            // Takes the visible slice now. decodedData is shared, and the next protocol group
            // decoded in updateValues overwrites it.
            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int j = i + memoryStartingPoint;

                data[i] = logicPlotter.decodedData[j];
            }

            return data;
        }





        



        /// <summary>
        /// Decodes I2C over the whole capture into decodedData. It marks start ("S"), repeated
        /// start ("SR") and stop ("P"). Each byte fills its span, MSB first, and the 9th clock
        /// gives "A" or "N" according to SDA. With command decoding on, the first byte after a
        /// start carries a 500000 offset, which updateValues shows as "W:" or "R:" plus the
        /// address. It returns the visible slice.
        /// </summary>
        private int[] decodeI2C(int groupIndex)
        {
            int[] data = new int[numberOfVisibleRows];
            int dataIndex = 0;
            int clockIndex = 0;
            int releaseCount = 0;
            int bitCount = 0;
            for (int i = 0; i < LogicAnalyzer.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int groupIndex2 = LogicAnalyzer.groups[groupIndex, i];
                string risingFalling = LogicAnalyzer.protocol[groupIndex, groupIndex2];
                if (risingFalling == "SCL")
                {
                    clockIndex = LogicAnalyzer.groups[groupIndex, i];
                }
                else if (risingFalling == "SDA")
                {
                    dataIndex = LogicAnalyzer.groups[groupIndex, i];
                }
            }
            bool[] clockIn = new bool[LogicAnalyzer.memory];
            bool[] dataIn = new bool[LogicAnalyzer.memory];
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (clockIndex < 8)
                {

                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> clockIndex) % 2 == 1)
                        {
                            clockIn[i] = true;
                        }
                        else
                        {
                            clockIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (clockIndex < 16)
                    {
                        int j = clockIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                    else if (clockIndex < 24)
                    {
                        int j = clockIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = clockIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                clockIn[i] = true;
                            }
                            else
                            {
                                clockIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = clockIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            clockIn[i] = true;
                        }
                        else
                        {
                            clockIn[i] = false;
                        }
                    }
                }
                if (dataIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> dataIndex) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int j = dataIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int j = dataIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = dataIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = dataIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
            }
            else
            {
                int j = clockIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        clockIn[i] = true;
                    }
                    else
                    {
                        clockIn[i] = false;
                    }
                }
                j = dataIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        dataIn[i] = true;
                    }
                    else
                    {
                        dataIn[i] = false;
                    }
                }
            }




            int commandStartTime = 0;
            int commandEndTime = 0;
            int aa = 0;
            int correction = 0;
            bool ack = true;
            bool hubris = false;
            for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
            {
                int l = i - 1;
                logicPlotter.decodedData[i] = 1000000;
                int address = i;
                bool writeReq = true;
                bitCount = 0;
                aa = 0;
                // Start condition: SCL is high while SDA falls from the previous sample.
                if (clockIn[i] == true && (dataIn[i] == false) && dataIn[l] == true)
                {
                    ack = true;
                    // Samples are marked "S" for as long as SCL stays high after the start. The
                    // first byte begins where SCL first goes low.
                    while (clockIn[i] == true)
                    {
                        logicPlotter.decodedData[i] = (int)1000001; //S
                        if ((i >= (LogicAnalyzer.memory - 2)))
                        {
                            break;
                        }
                        i++;
                    }
                    address = i; // starting
                    // Decodes bytes until a stop condition, meaning SCL is high while SDA rises,
                    // or until the end of the capture.
                    while ((clockIn[i] != true) || ((dataIn[i] != true) || (dataIn[l] != false)))
                    {
                        // A falling SDA while SCL is high is a repeated start. The partial byte is
                        // cleared to "NA", counters reset, and ack returns to true so the next
                        // byte is treated as an address again.
                        if ((clockIn[i] == true) && (dataIn[i] == false) && dataIn[l] == true)
                        {
                            hubris = true;
                            bitCount = 0;
                            aa = 0;
                            ack = true;
                            for (int j = address + 1; j < i; j++)
                            {
                                logicPlotter.decodedData[j] = (int)1000000;
                            }
                            address = i;
                            logicPlotter.decodedData[i] = (int)1000004; //SR


                            if ((i >= LogicAnalyzer.memory - 2))
                            {
                                break;
                            }
                            i += 1;
                        }
                        else
                        {

                            // Bits are collected in synced mode, or otherwise only past the
                            // reference line.
                            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex] || (i > LogicAnalyzer.memoryLocationOfRefLine))
                            {
                                if (clockIn[i] && !(clockIn[l]))
                                {    // check for edge of the clock

                                    hubris = false;

                                    // Bits arrive MSB first on SCL rising edges, so the first bit
                                    // weighs 2^7 = 128.
                                    int k = 7 - bitCount;
                                    if ((bitCount < 8) && (dataIn[i]))
                                    {
                                        aa = aa + (int)Math.Pow(2, k);
                                    }
                                    bitCount = bitCount + 1;
                                    if (bitCount == 8)
                                    {
                                        commandStartTime = i;
                                        // With command decoding on, only the first byte after a
                                        // start or repeated start, while ack is still true, gets
                                        // the 500000 offset.
                                        if (LogicAnalyzer.I2CdecodeCommandBytes[groupIndex])
                                        {
                                            if (ack)
                                            {
                                                aa = 500000 + aa;
                                            }
                                        }
                                        ack = false;
                                    }
                                    if (bitCount == 9)
                                    {
                                        commandEndTime = i;
                                        // SDA high on the 9th clock is shown as "N" (1000003); SDA
                                        // low is shown as "A" (1000002).
                                        if (dataIn[i]) //check for the 9 th clock for ACK
                                        {
                                            writeReq = false;
                                        }
                                        else
                                        {
                                            writeReq = true;
                                        }
                                        releaseCount = i;
                                        for (int j = address; j < releaseCount; j++)
                                        {
                                            logicPlotter.decodedData[j] = aa; // 8 bit data
                                        }

                                        // The acknowledge tag spans half the gap between the 8th
                                        // and 9th clock edges. With edges at 400 and 410,
                                        // correction is 5: the byte fills up to 409, the tag
                                        // covers 410 to 414, and the next byte starts at 415.
                                        correction = (commandEndTime - commandStartTime) / 2;
                                        address = i + correction;
                                        // An address that lands exactly on the last index ends the
                                        // decode before the tag is written.
                                        if (address == LogicAnalyzer.memory - 1)
                                        {
                                            break;
                                        }

                                        if (writeReq)
                                        {
                                            for (int j = releaseCount; j < address; j++)
                                            {
                                                logicPlotter.decodedData[j] = (int)1000002; //ACK
                                            }
                                        }
                                        else
                                        {
                                            for (int j = releaseCount; j < address; j++)
                                            {
                                                logicPlotter.decodedData[j] = (int)1000003;  //NAK
                                            }
                                        }

                                        bitCount = 0;
                                        aa = 0;
                                    }
                                }
                            }
                            if ((i >= LogicAnalyzer.memory - 2))
                            {
                                break;
                            }
                            i = i + 1;
                            // After a repeated start, samples keep the "SR" mark until the next
                            // SCL rising edge clears hubris.
                            if (hubris)
                            {
                                logicPlotter.decodedData[i] = (int)1000004;
                            }
                            l = i - 1;
                        }
                    }
                    // Bits left when the stop arrives form no full byte, so their span becomes
                    // "NA".
                    if (bitCount != 0)
                    {
                        for (int j = address; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;
                        }
                        address = i;
                        bitCount = 0;
                        aa = 0;
                    }
                    // After the stop, the next correction samples are tagged 1000005, shown as
                    // "P", and the scan resumes after them.
                    i = i + correction;
                    if ((i >= LogicAnalyzer.memory - 2))
                    {
                        break;
                    }
                    for (int j = i - correction; j < i; j++)
                    {
                        logicPlotter.decodedData[j] = (int)1000005; //p
                    }
                }
            }
            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int j = i + memoryStartingPoint;
                data[i] = logicPlotter.decodedData[j];
            }

            return data;
        }

        //-------------------more functions-------------

        private int[] decodeSIM(int groupIndex)
        {
            // Decodes the SIM protocol on one line. After a falling start edge it samples 10 bit
            // times: 8 data bits, a parity bit and one more. Each full frame's value fills one
            // frame window. Parity errors show as "P", and start edges arriving too soon show as
            // "GE". It returns the visible slice.
            int[] data = new int[numberOfVisibleRows];


            // The protocol uses one line, the group's first member.
            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];


            bool[] dataIn = new bool[LogicAnalyzer.memory];
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> dataIndex) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int j = dataIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int j = dataIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = dataIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = dataIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
            }
            else
            {
                int j = dataIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        dataIn[i] = true;
                    }
                    else
                    {
                        dataIn[i] = false;
                    }
                }
            }



            int dataEndTime = 0;
            int dataStartTime = 0;
            int bitCount = 0;
            int temporaryHolder = 0;
            // Bit timing in samples. Example: at 9600 baud with clockPeriod 100 ns, a bit lasts
            // about 104.17 µs and a sample 0.1 µs, so samplesPerPeriod is 1041 after truncation.
            double Period = 1 / (double)LogicAnalyzer.baudRate[groupIndex];
            double samplingPeriod = LogicAnalyzer.clockPeriod / 1000000000;
            int samplesPerPeriod = (int)(Period / samplingPeriod);
            // The frame window is 11 bit times, or 12 when the guard time is not one bit. It
            // serves both as the minimum spacing between start edges and as the span filled with a
            // frame's value.
            int numberOfSamplesInTenClocks = 11 * samplesPerPeriod;
            if (!LogicAnalyzer.SIMGuardTimeIsOneBit[groupIndex])
            {
                numberOfSamplesInTenClocks = 12 * samplesPerPeriod;
            }
            // Starting one window back lets the first start edge pass the spacing test.
            dataEndTime = -numberOfSamplesInTenClocks;
            // Synced mode decodes from sample 1. Otherwise decoding starts just after the
            // reference line.
            int start = LogicAnalyzer.memoryLocationOfRefLine + 1;
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                start = 1;
            }
            for (int i = start; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                bitCount = 0;
                temporaryHolder = 0;
                if (dataIn[i] == false && dataIn[i - 1] == true)
                {
                    // A start edge too close to the previous one marks ten bit times as GE, clears
                    // the rest of the window to NA, and ends the decode.
                    if (i - dataEndTime < numberOfSamplesInTenClocks)  //guardTime
                    {
                        int tempTime = i + 10 * samplesPerPeriod;
                        for (int j = i; j < tempTime - 1; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000007; //GE
                            if (j >= LogicAnalyzer.memory - 2)
                            {
                                break;
                            }
                        }
                        for (int j = tempTime; j < LogicAnalyzer.memory; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;
                        }
                        break;
                    }
                    dataEndTime = i;
                    dataStartTime = i;
                    // Half a bit moves i to the middle of the start bit, and each step of one bit
                    // then samples the middle of the next bit.
                    i = (int)(i + 0.5 * samplesPerPeriod);
                    for (int j = 0; j < 10; j++)
                    {
                        i = i + samplesPerPeriod;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break;
                        }
                        int tempInt = bitCount;
                        if (bitCount < 8)
                        {
                            // Direct convention reads LSB first with a high line as 1. The other
                            // convention reads MSB first with a low line as 1.
                            if (LogicAnalyzer.SIMConventionIsDirect[groupIndex])
                            {
                                if (dataIn[i])
                                {
                                    temporaryHolder = temporaryHolder + (int)Math.Pow(2, tempInt);
                                }
                            }
                            else
                            {
                                tempInt = 7 - bitCount;
                                if (dataIn[i] == false)
                                {
                                    temporaryHolder = temporaryHolder + (int)Math.Pow(2, tempInt);
                                }
                            }
                        }
                        if (bitCount == 8)
                        {
                            // Counts the ones in the byte and compares them with the parity bit,
                            // read through the same convention. The frame is flagged when data
                            // plus parity bit hold an odd number of ones. For example, 0x03 with a
                            // parity bit of 0 passes.
                            if (LogicAnalyzer.SIMReportParityErrors[groupIndex])
                            {
                                int k = 0;
                                Boolean parity = false;
                                for (int l = 0; l < 8; l++)
                                {
                                    if (((temporaryHolder >> l) % 2) == 1)
                                    {
                                        k = k + 1;
                                    }
                                }
                                if (k % 2 == 0)
                                {
                                    parity = true;
                                }
                                Boolean tempBool = ((dataIn[i]) ^ (!LogicAnalyzer.SIMConventionIsDirect[groupIndex]));
                                if (!(tempBool ^ parity))
                                {
                                    temporaryHolder = 1000006;  //P
                                }
                            }
                        }

                        // bitCount wraps to 0 after the 10th bit. A non-zero count after the loop
                        // therefore means the loop ended early at the buffer end.
                        bitCount = bitCount + 1;
                        if (bitCount == 10)
                        {
                            bitCount = 0;
                        }
                    }
                    if (bitCount != 0)
                    {
                        for (int j = dataStartTime; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;  //NA
                        }
                        dataStartTime = i;
                        bitCount = 0;
                        temporaryHolder = 0;
                    }
                    else
                    {
                        // A full frame fills its whole window with the value or the parity tag,
                        // and the scan resumes after the window.
                        i = dataStartTime + numberOfSamplesInTenClocks;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break;
                        }
                        for (int j = dataStartTime; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = temporaryHolder;
                        }

                    }
                }
            }

            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int j = i + memoryStartingPoint;

                data[i] = logicPlotter.decodedData[j];
            }

            return data;
        }








        /// <summary>
        /// Decodes 1-Wire bytes on one line. Each falling edge opens a bit slot, and the line is
        /// sampled a fixed time later: high reads as 1. Bits are taken LSB first and 8 make a byte,
        /// which fills the samples from the first slot to the last sample point. It returns the
        /// visible slice.
        /// </summary>
        private int[] decode1Wire(int groupIndex)
        {
            int[] data = new int[numberOfVisibleRows];
            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];

            bool[] dataIn = new bool[LogicAnalyzer.memory];
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> dataIndex) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int j = dataIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int j = dataIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = dataIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = dataIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
            }
            else
            {
                int j = dataIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        dataIn[i] = true;
                    }
                    else
                    {
                        dataIn[i] = false;
                    }
                }
            }



            int dataStartTime = 0;
            int aa = 0;
            int bitCount = 0;
            // Standard speed uses 60 µs and the other speed 8 µs. Half of that, in samples, is the
            // delay from the falling edge to the sample point.
            double periodPerByte = 0.00006;
            if (!LogicAnalyzer.oneWireDataTransferRateIsStandard[groupIndex])
            {
                periodPerByte = 0.000008;
            }
            double samplingPeriod = LogicAnalyzer.clockPeriod / 1000000000;
            // Example: standard speed with clockPeriod 100 ns gives 0.5 × 60 µs / 0.1 µs = 300
            // samples.
            int samplesPerQS = (int)(0.5 * periodPerByte / samplingPeriod);

            int start = LogicAnalyzer.memoryLocationOfRefLine + 1;
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                start = 1;
            }
            for (int i = start; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                bitCount = 0;
                aa = 0;
                if (dataIn[i] == false && dataIn[i - 1] == true)
                {
                    dataStartTime = i;
                    // Collects up to 8 bits. It samples after each falling edge and otherwise
                    // steps one sample at a time looking for the next edge.
                    while (bitCount < 8)
                    {
                        if (dataIn[i] == false && dataIn[i - 1] == true)
                        {
                            i = i + samplesPerQS;
                            if (i >= LogicAnalyzer.memory - 2)
                            {
                                break;
                            }
                            int tempInt = bitCount;
                            if (bitCount < 8)
                            {
                                if (dataIn[i])
                                {
                                    aa = aa + (int)Math.Pow(2, tempInt);
                                }
                            }
                            bitCount = bitCount + 1;
                            if (bitCount == 8)
                            {
                                for (int j = dataStartTime; j < i; j++)
                                {
                                    logicPlotter.decodedData[j] = aa;
                                }
                                bitCount = 0;
                                aa = 0;
                                break;
                            }
                        }
                        if (bitCount < 8)
                        {
                            i = i + 1;
                            // Gives up on the byte at the buffer end or after more than 17 sample
                            // delays from its first slot. With 300-sample delays that is 5100
                            // samples.
                            if ((i >= LogicAnalyzer.memory - 2) || (i - dataStartTime) > 17 * samplesPerQS)
                            {
                                break;
                            }
                        }
                    }
                    // Steps back one so the outer loop's increment re-examines the sample where
                    // collection stopped.
                    i = i - 1;
                    if (bitCount != 0)
                    {
                        for (int j = dataStartTime; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;
                        }
                        dataStartTime = i;
                        bitCount = 0;
                        aa = 0;

                    }
                }
            }

            for (int i = 0; i < numberOfVisibleRows; i++)
            {
                int j = i + memoryStartingPoint;

                data[i] = logicPlotter.decodedData[j];
            }

            return data;
        }








        /// <summary>
        /// Decodes RS-232 frames on one line. An optional glitch filter runs first. Each falling
        /// edge starts a frame whose data bits are sampled mid-bit in the configured order,
        /// followed by checks for stop bits and parity. The value or an error tag fills the frame
        /// window, and start edges that arrive too soon give "GE". It returns the visible slice,
        /// adjusted so a value hidden between rows still appears.
        /// </summary>
        private int[] decodeRS232(int groupIndex)
        {

            int[] data = new int[numberOfVisibleRows];


            int dataIndex = LogicAnalyzer.groups[groupIndex, 0];

            bool[] dataIn = new bool[LogicAnalyzer.memory];
            if (!LogicAnalyzer.highSpeedMode)
            {
                if (dataIndex < 8)
                {
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic2[i] >> dataIndex) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
                else if (calibrate.CH32Bits)
                {
                    if (dataIndex < 16)
                    {
                        int j = dataIndex - 8;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else if (dataIndex < 24)
                    {
                        int j = dataIndex - 16;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic4[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                    else
                    {
                        int j = dataIndex - 24;
                        for (int i = 0; i < LogicAnalyzer.memory; i++)
                        {
                            if ((logicPlotter.dataLogic3[i] >> j) % 2 == 1)
                            {
                                dataIn[i] = true;
                            }
                            else
                            {
                                dataIn[i] = false;
                            }
                        }
                    }
                }
                else
                {
                    int j = dataIndex - 8;
                    for (int i = 0; i < LogicAnalyzer.memory; i++)
                    {
                        if ((logicPlotter.dataLogic1[i] >> j) % 2 == 1)
                        {
                            dataIn[i] = true;
                        }
                        else
                        {
                            dataIn[i] = false;
                        }
                    }
                }
            }
            else
            {
                int j = dataIndex - 8;
                for (int i = 0; i < LogicAnalyzer.memory; i++)
                {
                    if ((logicPlotter.highSpeedData[i] >> j) % 2 == 1)
                    {
                        dataIn[i] = true;
                    }
                    else
                    {
                        dataIn[i] = false;
                    }
                }
            }



            bool pairedParity = false;
            bool oddParity = false;

            // Parity index 1 selects odd parity, 2 selects the pairedParity check, and 0 means no
            // parity bit.
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 1)
            {
                oddParity = true;
            }
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 2)
            {
                pairedParity = true;
            }

            int dataEndTime = 0;

            int dataStartTime = 0;
            int aa = 0;
            int bitCount = 0;
            // Bit timing in samples, as for SIM. At 115200 baud with clockPeriod 10 ns, a bit is
            // about 8.68 µs, giving 868 samples.
            double periodPerByte = 1 / (double)LogicAnalyzer.baudRate[groupIndex];
            double samplingPeriod = LogicAnalyzer.clockPeriod / 1000000000;
            int samplesPerPeriod = (int)(periodPerByte / samplingPeriod);
            int numberOfStopBits = 2;
            if (LogicAnalyzer.isRS232NumberOfStopBitsIs1[groupIndex])
            {
                numberOfStopBits = 1;
            }
            int numberOfPArityBits = 1;
            if (LogicAnalyzer.RS232ParityIndex[groupIndex] == 0)
            {
                numberOfPArityBits = 0;
            }
            // Sampled positions per frame are the data bits plus stop bits plus the parity bit,
            // with the start bit not counted. For 8 data bits, 1 stop bit and parity that makes 10
            // positions.
            int numberOftotalBits = LogicAnalyzer.numberOfBitsToDecode[groupIndex] + numberOfStopBits + numberOfPArityBits;
            int numberOfSamplesInTenClocks = numberOftotalBits * samplesPerPeriod;
            dataEndTime = -numberOfSamplesInTenClocks;



            // Removes single-sample pulses. A sample that differs from both neighbours, which
            // agree with each other, takes the previous level, so 1,0,1 becomes 1,1,1. A real step
            // such as 1,1,0,0 is kept.
            if (LogicAnalyzer.isRS232GlitchFiltered[groupIndex])
            {
                for (int i = 1; i < LogicAnalyzer.memory - 1; i++)
                {
                    if (!(dataIn[i] ^ dataIn[i - 1]) || !(dataIn[i + 1] ^ dataIn[i - 1]))
                    {
                        dataIn[i] = dataIn[i - 1];
                    }
                }
            }







            int start = LogicAnalyzer.memoryLocationOfRefLine + 1;
            if (LogicAnalyzer.isProtocolSynchedWithEnable[groupIndex])
            {
                start = 1;
            }
            for (int i = start; i < LogicAnalyzer.memory - 1; i++)
            {
                logicPlotter.decodedData[i] = 1000000;
                bitCount = 0;
                aa = 0;
                if (dataIn[i] == false && dataIn[i - 1] == true)
                {
                    // A start edge within one frame window of the previous one marks ten bit times
                    // as "GE", clears the rest to "NA" and ends the decode.
                    if (i - dataEndTime < numberOfSamplesInTenClocks)  //guardTime
                    {
                        int tempTime = i + 10 * samplesPerPeriod;
                        for (int j = i; j < tempTime - 1; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000007; //GE
                            if (j >= LogicAnalyzer.memory - 2)
                            {
                                break;
                            }
                        }
                        for (int j = tempTime; j < LogicAnalyzer.memory; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;
                        }
                        break;
                    }

                    dataEndTime = i;
                    dataStartTime = i;
                    // Half a bit moves i to the middle of the start bit, and each step of one bit
                    // then lands mid-way through the next position.
                    i = (int)(i + 0.5 * samplesPerPeriod);
                    for (int j = 0; j < numberOftotalBits; j++)
                    {
                        i = i + samplesPerPeriod;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break;
                        }
                        int tempInt = bitCount;
                        // MSB first reverses the weights: with 8 bits, the first data bit weighs
                        // 128.
                        if (LogicAnalyzer.isMSBTranferedFirst[groupIndex])
                        {
                            tempInt = LogicAnalyzer.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                        }
                        if (bitCount < LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                        {
                            if (dataIn[i])
                            {
                                aa = aa + (int)Math.Pow(2, tempInt);
                            }
                        }
                        // The position right after the data bits must read high; otherwise the
                        // value becomes 1000008, shown as "SBE". With two stop bits, the next
                        // position is checked the same way.
                        if (bitCount == LogicAnalyzer.numberOfBitsToDecode[groupIndex])
                        {
                            Boolean stopIsDataIn = dataIn[i];
                            if (!stopIsDataIn)
                            {
                                aa = 1000008;  //SBE   //STOP bit error
                            }
                        }
                        if (bitCount == LogicAnalyzer.numberOfBitsToDecode[groupIndex] + 1)
                        {
                            if (numberOfStopBits == 2)
                            {
                                Boolean stopIsDataIn = dataIn[i];
                                if (!stopIsDataIn)
                                {
                                    aa = 1000008;  //SBE   //STOP bit error
                                }

                            }
                        }
                        // The last sampled position is compared with the parity of the data ones.
                        // With the pairedParity check, the frame is flagged "P" when data plus
                        // that bit hold an odd number of ones. Odd parity flags an even total.
                        if (bitCount == numberOftotalBits - 1)
                        {
                            int k = 0;
                            Boolean parity = false;
                            for (int l = 0; l < LogicAnalyzer.numberOfBitsToDecode[groupIndex]; l++)
                            {
                                if (((aa >> l) % 2) == 1)
                                {
                                    k = k + 1;
                                }
                            }
                            if (k % 2 == 0)
                            {
                                parity = true;
                            }
                            if (pairedParity || oddParity)
                            {
                                Boolean tempBool = dataIn[i];
                                if (pairedParity && !(tempBool ^ parity))
                                {
                                    aa = 1000006;  //P
                                }
                                if (oddParity && !(tempBool ^ (!parity)))
                                {
                                    aa = 1000006;  //P
                                }
                            }


                        }

                        bitCount = bitCount + 1;
                        if (bitCount == numberOftotalBits)
                        {
                            bitCount = 0;
                        }
                    }
                    if (bitCount != 0)
                    {
                        for (int j = dataStartTime; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = (int)1000000;  //NA
                        }
                        dataStartTime = i;
                        bitCount = 0;
                        aa = 0;
                    }
                    else
                    {
                        i = dataStartTime + numberOfSamplesInTenClocks;
                        if (i >= LogicAnalyzer.memory - 2)
                        {
                            break;
                        }
                        for (int j = dataStartTime; j < i; j++)
                        {
                            logicPlotter.decodedData[j] = aa;
                        }

                    }
                }
            }

            // Builds the visible rows from decodedData. When a row repeats the previous row's
            // value, the samples from the previous row's index up to this one are scanned, and the
            // first differing decoded value is shown instead.
            int previousData = 0;
            int previousbit = memoryStartingPoint;
            for (int i = 0; i < numberOfVisibleRows; i++)
            {

                // Row i maps to memoryStartingPoint + i, as in the other decoders.
                int j = i + memoryStartingPoint;
                data[i] = logicPlotter.decodedData[j];
                if (previousData == data[i])
                {
                    for (int bitcounter = previousbit; bitcounter < j; bitcounter++)
                    {
                        if (logicPlotter.decodedData[bitcounter] != data[i])
                        {
                            data[i] = logicPlotter.decodedData[bitcounter];
                            break;
                        }
                    }
                }
                previousData = data[i];
                previousbit = j;
            }

            return data;
        }


        /// <summary>
        /// Highlights the scroll thumb while the pointer is over it, using the brush from
        /// paint.scrollBarEnabeledColor.
        /// </summary>
        private void roll_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            roll.Background = (System.Windows.Media.Brush)paint.scrollBarEnabeledColor();
        }

        private void roll_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            roll.Background = (System.Windows.Media.Brush)paint.scrollBarDisabeledColor();
        }

        /// <summary>
        /// Scrolls down one sample, clamped so the window never runs past LogicAnalyzer.memory. It
        /// moves the thumb with the same mapping update uses and refills only if the start changed.
        /// </summary>
        private void buttonRollDownVertically_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = memoryStartingPoint + 1;
            if (memoryStartingPoint > LogicAnalyzer.memory - numberOfVisibleRows)
            {
                memoryStartingPoint = LogicAnalyzer.memory - numberOfVisibleRows;
            }

            // Example: border1 581, memory 1000, rows 30 and start 100 give 20 + 578 × 100 / 970 ≈
            // 79.6 as the thumb margin.
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height - 20))
            {
                rollerVerticalPosition = border1.Height - 20;
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        private void buttonRollUpVertically_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls up one sample, never below sample 1.
            memoryStartingPoint = memoryStartingPoint - 1;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height - 20))
            {
                rollerVerticalPosition = border1.Height - 20;
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }


        /// <summary>
        /// Starts a thumb drag. The mouse-move handlers scroll only while drag is set.
        /// </summary>
        private void roll_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = true;
        }


        private void roll_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Drags the thumb. The pointer's window Y minus 150 becomes the thumb margin. The ends
        /// snap to the first or last window, and positions in between map back linearly. With
        /// border1 581, memory 1000, rows 30 and margin 309, the start is 970 × 289 / 578 = 485.
        /// </summary>
        private void border1_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (drag)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;

                if (rollerVerticalPosition <= 20)
                {
                    rollerVerticalPosition = 20;
                    memoryStartingPoint = 1;
                }
                else if (rollerVerticalPosition >= (border1.Height - 20))
                {
                    rollerVerticalPosition = border1.Height - 20;
                    memoryStartingPoint = LogicAnalyzer.memory - numberOfVisibleRows;
                }
                else
                {
                    if (previousRollerVerticalPosition != rollerVerticalPosition)
                    {
                        // Inverse of the start-to-thumb mapping used by the scroll buttons. It is
                        // recomputed only when the thumb actually moved.
                        memoryStartingPoint = (int)((LogicAnalyzer.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));
                    }
                }
                previousRollerVerticalPosition = rollerVerticalPosition;
                roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
                if (previousMemoryStartingPoint != memoryStartingPoint)
                {
                    fillList();

                }
            }

        }

        private void dataListView_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = false;
        }

        /// <summary>
        /// Continues a thumb drag while the pointer is over the list. Unlike the border handler, it
        /// adds 1, so the top of the track maps to start 1.
        /// </summary>
        private void dataListView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            if (drag)
            {
                rollerVerticalPosition = e.GetPosition(null).Y - 150;

                if (rollerVerticalPosition < 20)
                {
                    rollerVerticalPosition = 20;
                }
                if (rollerVerticalPosition > (border1.Height - 20))
                {
                    rollerVerticalPosition = border1.Height - 20;
                }
                if (previousRollerVerticalPosition != rollerVerticalPosition)
                {
                    memoryStartingPoint = 1 + (int)((LogicAnalyzer.memory - numberOfVisibleRows) * (rollerVerticalPosition - 20) / (border1.Height - 3));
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
        /// Keeps the separator lines aligned with the columns. The list's inner ScrollViewer is
        /// found on each event, and a change in horizontal offset triggers a full re-layout.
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
        /// Depth-first search of the visual tree for the first element whose exact runtime type
        /// equals type; subclasses do not match. ApplyTemplate runs first so templated children
        /// such as a ScrollViewer exist before the search. It returns null when nothing matches or
        /// element is null.
        /// </summary>
        public Visual GetDescendantByType(Visual element, Type type)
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
                    break;
            }
            return foundElement;
        }

        /// <summary>
        /// Wheel scrolling. One standard notch (delta 120) moves one sample. A delta beyond 200
        /// adds 20 more, and beyond 400 adds another 1000, so -480 moves down 1021. The result is
        /// clamped to the same range as the buttons.
        /// </summary>
        private void label1_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta < 0) //down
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
                if (memoryStartingPoint > LogicAnalyzer.memory - numberOfVisibleRows)
                {
                    memoryStartingPoint = LogicAnalyzer.memory - numberOfVisibleRows;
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
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);
            if (rollerVerticalPosition > (border1.Height - 20))
            {
                rollerVerticalPosition = border1.Height - 20;
            }
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
            if (previousMemoryStartingPoint != memoryStartingPoint)
            {
                fillList();
            }
        }

        /// <summary>
        /// A left release ends any drag and hides the context menu.
        /// </summary>
        private void label1_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            drag = false;
            stateMenu.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Set by update when it adopts an outside LogicAnalyzer.memoryOffset. The next fillList
        /// then leaves memoryOffsetIsChanged false, and fillList clears this flag.
        /// </summary>
        private bool changeComingFromAnotherWindow = false;
        /// <summary>
        /// Column widths from getSizesAndDrawTheverticalLines. Index 0 is the time column, and
        /// index n sizes GridView column n.
        /// </summary>
        private double[] labelsWidth;
        /// <summary>
        /// Column header texts. Index 0 is the time heading, and the rest are padded channel or
        /// group names.
        /// </summary>
        private string[] labels;

        /// <summary>
        /// Replaces the list's view with a new GridView, one column per second-dimension entry of
        /// data. Column n binds to index n of each row that ArrayVisitor yields. columnNames and
        /// labelsWidth must have at least as many entries as data has columns.
        /// </summary>
        private void Bindng2DArrayToListview(System.Windows.Controls.ListView listview, String[,] data, string[] columnNames)
        {
            // Create GridView object
            GridView gv = new GridView();
            // For each column
            for (int columnNumber = 0; columnNumber < data.GetLength(1); columnNumber++)

            {
                // Create column
                GridViewColumn column = new GridViewColumn();

                // Create column header
                column.Header = columnNames[columnNumber];
                // Widths come from the measured header text, so cells line up with the separator
                // lines drawn at the same positions.
                column.Width = labelsWidth[columnNumber];
                // Set binding to a 2D array
                column.DisplayMemberBinding = new Binding("[" + columnNumber + "]");
                // Add column to the GridView
                gv.Columns.Add(column);
                // Black-on-white header styling is built per column and set through the header
                // container style.
                Style style = new Style();
                style.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Black));
                style.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
                column.SetValue(GridViewColumn.HeaderContainerStyleProperty, style);
            }
            // Create Data object
            ArrayVisitor visitor = new ArrayVisitor(data);

            // Set GridView object to the list view

            listview.View = gv;
            // Set data to the list view
            listview.ItemsSource = visitor;

        }

        /// <summary>
        /// Visitor class based on array list comes here
        /// </summary>
        private class ArrayVisitor : System.Collections.Generic.IEnumerable<string[]>
        {
            /// <summary>
            /// The row-major grid being exposed: the first dimension is rows, the second is
            /// columns.
            /// </summary>
            private string[,] _data;

            public ArrayVisitor()
            {
            }

            public ArrayVisitor(string[,] data)
            {
                _data = data;
            }

            #region IEnumerable<string[]> Members

            public string[,] Data
            {
                get { return _data; }
                set { _data = value; }
            }

            /// <summary>
            /// Yields each first-dimension entry as a new string[] copy of its second-dimension
            /// values; rows holds that second length. As an iterator, the null check throws only
            /// when enumeration starts, not when the visitor is built.
            /// </summary>
            public System.Collections.Generic.IEnumerator<string[]> GetEnumerator()
            {
                if (_data == null)
                {
                    throw new ArgumentException("Data cannot be null.", "Data");
                }
                int rows = _data.GetLength(1);
                for (int i = 0; i < _data.GetLength(0); i++)
                {

                    string[] row = new string[rows];
                    for (int j = 0; j < rows; j++)
                    {
                        row[j] = _data[i, j];
                    }

                    yield return row;

                }
            }

            #endregion

            #region IEnumerable Members

            IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }




        /// <summary>
        /// Switches the time column to nanoseconds. fill reads the flag, so the change shows at the
        /// next refill. The flag is static and therefore shared by all instances.
        /// </summary>
        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            LogicAnalyzer.showTime = true;
            menuShowTime.Header = "√ Show Time";
            menuShowsamples.Header = "  Show Samples";
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            LogicAnalyzer.showTime = false;
            menuShowsamples.Header = "√ Show Samples";
            menuShowTime.Header = "  Show Time";
        }

        /// <summary>
        /// Measures the time column from the reference line, starting at the next refill.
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
        /// Opens the context menu near the pointer. The vertical position is Y - 44, capped at
        /// labelScreen.Height, then placed 140 higher. The horizontal position is X - 14, capped
        /// 300 short of the right edge so the menu stays inside the list.
        /// </summary>
        private void labelScreen_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            double horPos;
            double verPos;
            Point wasd = new Point();
            wasd = e.GetPosition(null);
            verPos = wasd.Y - 44;
            if (verPos > labelScreen.Height)
            {
                verPos = labelScreen.Height;
            }
            horPos = e.GetPosition(null).X - 14;
            if (horPos > labelScreen.Width - 300)
            {
                horPos = labelScreen.Width - 300;
            }
            stateMenu.Margin = new Thickness(horPos, verPos - 140, 0, 0);

            stateMenu.Visibility = Visibility.Visible;


        }

        /// <summary>
        /// The menu closes as soon as the pointer leaves it.
        /// </summary>
        private void stateMenu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            stateMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Centres the trigger, which sits at memoryPreTriggerFill in the copied data, by starting
        /// half a window before it, never below sample 1. There is no refill here: on the next tick
        /// fillList sees the start differ from previousMemoryStartingPoint and reports it as a
        /// local move.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = LogicAnalyzer.memoryPreTriggerFill - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            LogicAnalyzer.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
        }

        /// <summary>
        /// Centres the reference line the same way, half a window before memoryLocationOfRefLine
        /// and never below sample 1. The next timer tick then redraws the list.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            memoryStartingPoint = LogicAnalyzer.memoryLocationOfRefLine - numberOfVisibleRows / 2;
            if (memoryStartingPoint < 1)
            {
                memoryStartingPoint = 1;
            }
            LogicAnalyzer.memoryOffset = memoryStartingPoint;
            rollerVerticalPosition = 20 + (border1.Height - 3) * 1 * memoryStartingPoint / ((LogicAnalyzer.memory) - numberOfVisibleRows);
            roll.Margin = new Thickness(0, rollerVerticalPosition, 12, 0);
        }

        ~logicAnalyzerStateList()
        {
            GC.Collect();
        }

    }



}

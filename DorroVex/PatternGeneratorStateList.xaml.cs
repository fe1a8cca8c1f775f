/*
 * Shows the captured pattern memory as a scrolling table with one row per sample, a time or
 * sample-count column on the left, and one column per displayed channel or channel group. On each
 * timer.refresh tick, update does several things in order: it re-lays out the control when the
 * PatternGenerator screen size changes, adopts scroll moves published in
 * PatternGenerator.memoryOffset, turns the cached bits into cell text with updateValues, redraws
 * through fillList and fill, and finally reloads the visible bits with getBits. Protocol groups
 * are decoded over the whole memory into patternPlotter.decodedData, where values from 1000000 up
 * are markers that updateValues prints as short codes. The scroll buttons, roller drag and mouse
 * wheel move memoryStartingPoint and call fillList directly, while the go-to menu items only move
 * it and leave the redraw to the next tick.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CyUSB;
using System.Collections;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Printing;

namespace DorroVex
{
    public partial class PatterngeneratorStateList : UserControl

    {
        /// <summary>
        /// Number of table rows. update recomputes it from the time panel height divided by 18, and
        /// the per-row arrays (bits, listViewContent, the decoders' output) are sized from it, so
        /// bits and listViewContent are reallocated whenever it changes. Being static, it is shared
        /// by every instance of this control.
        /// </summary>
        public static int numberOfVisibleRows = 29;
        /// <summary>
        /// fillList sets this to true when the start row moved because of scrolling in this
        /// control. It sets it to false when the move was adopted from
        /// PatternGenerator.memoryOffset in update. It is not read anywhere in this file.
        /// </summary>
        public static bool memoryOffsetIsChanged = false;
        /// <summary>
        /// While true, the next update tick measures the column headings and draws the separator
        /// lines before anything else, and then clears it. It is static, so one control clearing it
        /// affects all instances.
        /// </summary>
        public static bool windowIsJustLoaded = true;
        /// <summary>
        /// Chooses which sample the row labels count from. False uses
        /// PatternGenerator.memoryLocationOfRefLine and true uses
        /// PatternGenerator.memoryPreTriggerFill; fill switches timeHeading to the matching heading
        /// text.
        /// </summary>
        public static bool referenceIsTrigger = false;
        /// <summary>
        /// Holds one separator Line per list column, placed in mainGrid rather than inside the
        /// list. getSizesAndDrawTheverticalLines uses indexes 1 up to the column count.
        /// </summary>
        private System.Windows.Shapes.Line[] vertical;
        private string timeHeading;
        private string triggerHeading;
        private string refHeading;
        /// <summary>
        /// Upper bound on list columns including the time column. It sizes vertical, labels,
        /// labelsWidth, itemsInTheListBox and the first dimension of listViewContent, so more
        /// channels and groups than this would run past those arrays.
        /// </summary>
        private int maxNumberOfItemsInTheListView = 34;
        /// <summary>
        /// Memory index shown on the first table row. The scroll handlers keep it at least 1, and
        /// the downward ones keep it at most memorySize minus numberOfVisibleRows.
        /// </summary>
        private int memoryStartingPoint;
        /// <summary>
        /// Start row that fillList last drew. The scroll handlers compare against it so that a
        /// clamped move that leaves the start row unchanged does not trigger a redraw.
        /// </summary>
        private int previousMemoryStartingPoint = 1;
        /// <summary>
        /// Column count set by getSizesAndDrawTheverticalLines: the number of channels and groups
        /// found plus one, because labels[0] holds the time heading.
        /// </summary>
        private int numberOfItemsInTheLisView;
        /// <summary>
        /// fillList and getBits run on an update tick only while this is 0.
        /// </summary>
        private int updateRate;
        /// <summary>
        /// Sample index that the row labels are relative to. fill refreshes it for every row from
        /// referenceIsTrigger before formatting the label.
        /// </summary>
        private int referenceMemory;
        /// <summary>
        /// Top margin of the scroll roller in pixels, kept between 20 and border1.Height - 20 by
        /// every handler that moves it, except the go-to menu items.
        /// </summary>
        private double rollerVerticalPosition;
        private double previousRollerVerticalPosition;
        /// <summary>
        /// Offsets read from the list's inner ScrollViewer. The horizontal offset shifts the
        /// separator lines, because those lines live in mainGrid and do not scroll with the list.
        /// </summary>
        private double scrollerVerticalOffset;
        private double scrollerHorizontalOffset;
        private double previousScrollerHorizontalOffset;
        /// <summary>
        /// True from a left-button press on the roll until a left-button release on the roll, list
        /// or label. The mouse-move handlers only scroll while it is set.
        /// </summary>
        private bool drag = false;
        /// <summary>
        /// Set by update when it adopts a start row from PatternGenerator.memoryOffset, so that the
        /// following fillList does not raise memoryOffsetIsChanged for a move it did not make.
        /// fillList clears it after one use.
        /// </summary>
        private bool changeComingFromAnotherWindow;
        /// <summary>
        /// Pixel width of each list column, computed from measured heading text. Index 0 also sets
        /// the width of the time column border.
        /// </summary>
        private double[] labelsWidth;
        /// <summary>
        /// For each list column, holds either the channel number it shows or maxNumberOfChannels
        /// plus the group index for a group column. updateValues uses this split to choose between
        /// bit and group rendering.
        /// </summary>
        private int[] itemsInTheListBox;

        /// <summary>
        /// Buffer of two bytes per memory sample. Only the high-speed trigger checks read it, each
        /// testing bit i of one byte.
        /// </summary>
        private byte[] tempDataLogic;
        /// <summary>
        /// Cached channel levels for the visible rows, indexed [channel, row]. getBits fills it
        /// after each redraw, and updateValues and the plain group decoding read it on the next
        /// tick.
        /// </summary>
        private bool[,] bits;
        /// <summary>
        /// Cell text indexed [column, row]. fill transposes it to [row, column] because the list
        /// binds one string array per row.
        /// </summary>
        private string[,] listViewContent;

        /// <summary>
        /// Column headings. labels[0] is the time heading and the others are channel or group names
        /// padded with spaces to steer measured column widths.
        /// </summary>
        private string[] labels;

        /// <summary>
        /// The 32-bit calibration check must run before any array sized from
        /// PatternGenerator.maxNumberOfChannels is allocated. bits and listViewContent get their
        /// initial size from the static row count here and are reallocated later by update.
        /// </summary>
        public PatterngeneratorStateList()
        {
            // timeHeading starts out as the reference heading; fill swaps it for triggerHeading or
            // refHeading as referenceIsTrigger changes.
            timeHeading = " Relative to Reference    ";
            triggerHeading = "   Relative to Trigger      ";
            refHeading = " Relative to Reference    ";
            this.memoryStartingPoint = 1;
            this.previousMemoryStartingPoint = 1;
            this.referenceMemory = PatternGenerator.memoryLocationOfRefLine;

            // InitializeComponent must run before the menu headers below are touched, since those
            // menu items are created from the XAML.
            InitializeComponent();
            
            // A leading check mark marks whichever of the two row label modes is active; the click
            // handlers keep the same convention.
            if (PatternGenerator.showTime)
            {
                this.menuShowTime.Header = "√ Show Time";
                this.menuShowsamples.Header = "  Show Samples";
            }
            else
            {
                this.menuShowsamples.Header = "√ Show Samples";
                this.menuShowTime.Header = "  Show Time";
            }

            if (calibrate.CH32Bits)
            {
                PatternGenerator.maxNumberOfChannels = 32;
                PatternGenerator.maxNumberOfGroups = 32;
            }
            // Publishes the visible window (row count and first row) to PatternGenerator so that
            // other views can follow this one.
            PatternGenerator.memorySpan = PatterngeneratorStateList.numberOfVisibleRows;
            PatternGenerator.memoryOffset = this.memoryStartingPoint;
            this.tempDataLogic = new byte[2 * SignalGenerator.memorySize];
            this.bits = new bool[PatternGenerator.maxNumberOfChannels, PatterngeneratorStateList.numberOfVisibleRows];
            this.listViewContent = new string[this.maxNumberOfItemsInTheListView, PatterngeneratorStateList.numberOfVisibleRows];
            this.vertical = new System.Windows.Shapes.Line[this.maxNumberOfItemsInTheListView];
            this.itemsInTheListBox = new int[this.maxNumberOfItemsInTheListView];
            // Every timer.refresh tick calls update. The handler is removed when the hosting
            // window closes; removal works with a new delegate because delegates built from the
            // same method and target compare equal.
            timer.refresh += new EventHandler(update);
            this.Loaded += (sender, e) =>
            {
                // Window.GetWindow returns null when the control has no window ancestor. In that
                // case no Closed hook is attached and the timer subscription stays in place.
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }

        /// <summary>
        /// Builds the column headings and measures them to get each column's pixel width and
        /// separator position, then redraws the separator lines shifted by the horizontal scroll
        /// offset. update calls it on the first tick and after a resize, and
        /// dataListView_ScrollChanged calls it when the list scrolls sideways; fill depends on its
        /// labels, labelsWidth and numberOfItemsInTheLisView.
        /// </summary>
        private void getSizesAndDrawTheverticalLines()
        {
            // Starting x used for the first width, so labelsWidth[0] is the first separator
            // position minus 3.20.
            double xvalue = 3.20;
            double previousXvalue = 3.20;

            this.labels = new string[this.vertical.Length];
            this.labelsWidth = new double[this.vertical.Length];

            this.labels[0] = this.timeHeading;
            int j = 0;
            int index;
            int itemNumberOnScreen = 0;

            // First modify all the labels.
            for (int i = 0; i < PatternGenerator.numberOfItemsInTheListBox; i++)
            {
                // Positions holding a value below maxNumberOfChannels are single channels. Group
                // entries are recognised by value mod (maxNumberOfChannels + 1) equalling
                // maxNumberOfChannels; any other value adds no column.
                if (PatternGenerator.inThisPositionIs[i] < PatternGenerator.maxNumberOfChannels)
                {
                    j++;
                    itemNumberOnScreen = PatternGenerator.inThisPositionIs[i];
                    this.labels[j] = "  " + PatternGenerator.modifiedChannelNames[itemNumberOnScreen] + "    ";
                    this.itemsInTheListBox[j] = itemNumberOnScreen;
                }
                else if ((PatternGenerator.inThisPositionIs[i] >= PatternGenerator.maxNumberOfChannels) && ((PatternGenerator.inThisPositionIs[i] % (PatternGenerator.maxNumberOfChannels + 1)) == PatternGenerator.maxNumberOfChannels))
                {
                    j++;
                    // The group index is taken from PatternGenerator.plotterList at the same
                    // position, divided by maxNumberOfChannels + 1.
                    index = PatternGenerator.plotterList[i] / (PatternGenerator.maxNumberOfChannels + 1);
                    this.labels[j] = "  " + PatternGenerator.groupNames[index] + "    ";

                    // Adds one space on each side until the heading is at least as long as the
                    // group's bit count. Binary groups must reach 2.2 times the count, so an 8-bit
                    // binary group named DATA grows from 10 characters to 18 in four steps.
                    while (this.labels[j].Length < PatternGenerator.numberOfelementsInTheGroup[index])
                    {
                        this.labels[j] = " " + this.labels[j] + " ";
                    }
                    if (PatternGenerator.isGroupDisplayedInBinaryFormat[index])
                    {
                        while (this.labels[j].Length < 2.2 * PatternGenerator.numberOfelementsInTheGroup[index])
                        {
                            this.labels[j] = " " + this.labels[j] + " ";
                        }
                    }
                    // Group columns are stored above the channel range so that updateValues can
                    // tell them apart by comparing against maxNumberOfChannels.
                    this.itemsInTheListBox[j] = index + PatternGenerator.maxNumberOfChannels;
                }
            }
            // j counts the channel and group columns, so j + 1 includes the time column at index
            // 0.
            this.numberOfItemsInTheLisView = j + 1;

            string[] fullLabel = new string[this.vertical.Length];
            // fullLabel[i] is the concatenation of labels i through the last. The width of
            // fullLabel[0] minus the width of fullLabel[i] then gives where column i starts, with
            // kerning between neighbouring headings included.
            for (int i = 0; i < this.numberOfItemsInTheLisView + 1; i++)
            {
                for (int k = i; k < this.numberOfItemsInTheLisView + 1; k++)
                {
                    fullLabel[i] += this.labels[k];
                }
            }

            int[] points = new int[this.vertical.Length];
            points[0] = 0;
            // Arial 12 at en-us matches the font of the row labels in fill. If a heading font
            // changes, the measured positions drift from the drawn text.
            FormattedText formattedText = new FormattedText(fullLabel[0], CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);
            int startingX = (int)formattedText.Width;
            for (int i = 1; i < this.numberOfItemsInTheLisView + 1; i++)
            {
                formattedText = new FormattedText(fullLabel[i], 
                    CultureInfo.GetCultureInfo("en-us"), 
                    FlowDirection.LeftToRight, 
                    new Typeface("Arial"), 12,
                    Brushes.Black);
                // For example, if the full string measures 300 and the suffix from column 2
                // measures 180, column 2 starts at x = 120.
                points[i] = startingX - (int)formattedText.Width;
            }
            // remove the previous lines.
            for (int i = 0; i < this.vertical.Length; i++)
            {
                // The previous lines are taken out of mainGrid first; otherwise each redraw would
                // stack another set of separators.
                this.mainGrid.Children.Remove(this.vertical[i]);
            }
            int height = (int)this.stackPanelTime.Height;
            
            // plot the column separator lines
            for (int i = 1; i < 1 + this.numberOfItemsInTheLisView; i++)
            {
                this.vertical[i] = new System.Windows.Shapes.Line();

                this.vertical[i].Stroke = System.Windows.Media.Brushes.White;
                this.vertical[i].StrokeThickness = 1.0;
                this.vertical[i].SnapsToDevicePixels = true;
                xvalue = points[i];

                // The last separator is pushed 10 pixels right, which also widens the last column
                // by 10.
                if (i == this.numberOfItemsInTheLisView)
                {
                    xvalue += 10;
                }
                this.vertical[i].Y1 = 23;
                // Subtracting the list's horizontal offset keeps each line on its column border as
                // the list scrolls sideways.
                this.vertical[i].X1 = xvalue - (int)this.scrollerHorizontalOffset;
                this.vertical[i].Y2 = height;
                this.vertical[i].X2 = this.vertical[i].X1;
                // A line is added only when it lies right of the time column and left of x = 1114.
                // The first separator (i = 1) is never added, though it still sets labelsWidth[0].
                if (this.vertical[i].X1 > labelsWidth[0] && i > 1 && this.vertical[i].X1 < 1114)
                {
                    this.mainGrid.Children.Add(this.vertical[i]);
                }
                // The width of column i - 1 is the gap between consecutive separator positions.
                // For example, positions 120 and 180 give widths 116.8 and 60.
                this.labelsWidth[i - 1] = xvalue - previousXvalue;
                previousXvalue = xvalue;
            }
            
            // The time column is sized from the first column width, and fill uses borderTime.Width
            // for every row label.
            this.borderTime.Height = height;
            this.borderTime.Width = labelsWidth[0] + 3;
            this.stackPanelTime.Width = this.borderTime.Width;
        }

        /// <summary>
        /// Publishes the current start row to PatternGenerator.memoryOffset, records whether the
        /// move should be reported through memoryOffsetIsChanged, and then rebuilds the table.
        /// previousMemoryStartingPoint is updated here, so the handlers' redraw checks compare
        /// against the last drawn row.
        /// </summary>
        private void fillList()
        {
            PatternGenerator.memoryOffset = this.memoryStartingPoint;
            if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
            {
                // The flag is raised only for moves made in this control. A move adopted from
                // another window leaves it false.
                PatterngeneratorStateList.memoryOffsetIsChanged = !this.changeComingFromAnotherWindow;
            }
            this.changeComingFromAnotherWindow = false;
            this.previousMemoryStartingPoint = this.memoryStartingPoint;

            this.fill();
        }
            
        /// <summary>
        /// Rebuilds the time column labels and rebinds the list to the current listViewContent. It
        /// does no decoding itself, so the cell text is whatever updateValues produced last.
        /// </summary>
        private void fill()
        {
            // clear the items in the timeSection;
            this.stackPanelTime.Children.Clear();

            // add the header to the timeSection;

            Label tb = new Label();
            tb.Background = System.Windows.Media.Brushes.Black;
            tb.BorderBrush = System.Windows.Media.Brushes.White;
            tb.BorderThickness = new Thickness(1, 2, 5, 0);
           tb.Foreground = System.Windows.Media.Brushes.White;
            tb.Height = 20;
            tb.Width = this.borderTime.Width;
            tb.FontSize = 12;
            tb.Padding = new Thickness(0, 2, 2, 0);
            tb.Content = timeHeading;
            tb.FontFamily = new FontFamily("Arial");
            tb.FontWeight = FontWeights.Normal;
            this.stackPanelTime.Children.Add(tb);

            // Row labels cover memoryStartingPoint through memoryStartingPoint +
            // numberOfVisibleRows - 1, one label per visible sample.
            for (int i = this.memoryStartingPoint; i < this.memoryStartingPoint + PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                tb = new Label();

                tb.Background = System.Windows.Media.Brushes.Black;
                tb.BorderBrush = System.Windows.Media.Brushes.White;
                tb.BorderThickness = new Thickness(1, 0.7, 5, 0);
                tb.Foreground = System.Windows.Media.Brushes.White;
                tb.Height = 17.3;
                tb.Width = this.borderTime.Width;
                tb.FontSize = 12;
                tb.Padding = new Thickness(2, 2, 2, 2);
                
                // The reference is re-read for every row, so switching referenceIsTrigger takes
                // effect on the next redraw without any other call.
                if (!PatterngeneratorStateList.referenceIsTrigger)
                {
                    this.referenceMemory = PatternGenerator.memoryLocationOfRefLine;
                    timeHeading = refHeading;
                }
                else
                {
                    this.referenceMemory = PatternGenerator.memoryPreTriggerFill;
                    timeHeading = triggerHeading;
                }
                
                if (PatternGenerator.showTime)
                {
                    // Time mode scales the sample distance by clockPeriod, with an explicit sign
                    // and at most one decimal. For example, 5 samples after the reference at a
                    // clockPeriod of 10 gives "+50  nS "; the reference row itself prints "+0".
                    tb.Content = string.Format("{0:+0.#;-0.#}", (i - this.referenceMemory) * PatternGenerator.clockPeriod) + "  nS ";
                }
                else
                {
                    // Sample mode prints the signed distance with at least two digits, so 5
                    // becomes +05 and -3 becomes -03.
                    tb.Content = string.Format("{0:+0#;-0#}", (i - this.referenceMemory)) + "   ";
                }
                
                tb.FontFamily = new FontFamily("Arial");
                tb.FontWeight = FontWeights.Normal;
                tb.HorizontalContentAlignment = HorizontalAlignment.Right;
                this.stackPanelTime.Children.Add(tb);
            }
            // The array is transposed because ArrayVisitor yields one string array per row, while
            // listViewContent is stored column first.
            string[,] twoDarray = new string[PatterngeneratorStateList.numberOfVisibleRows, this.numberOfItemsInTheLisView];

            for (int j = 0; j <this.numberOfItemsInTheLisView; j++)
            {
                for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                {
                    twoDarray[i, j] = this.listViewContent[j, i];
                }
            }
            // A new GridView and data source are created on every redraw, so the column widths
            // always follow the latest labelsWidth.
            Bindng2DArrayToListview(this.dataListView, twoDarray, this.labels);
            // labelScreen is removed and added again so that it becomes the last child of mainGrid
            // and is drawn over the freshly added separator lines.
            this.mainGrid.Children.Remove(this.labelScreen);
            this.mainGrid.Children.Add(this.labelScreen);
        }

        /// <summary>
        /// Turns the cached bits into cell text for every column. Channels show "1" or "0". Groups
        /// are composed or protocol-decoded and then shown as analog numbers or formatted as
        /// decimal, binary, hex, octal, ASCII or HTML; protocol markers appear as short codes. The
        /// results go into listViewContent for fill to display.
        /// </summary>
        private void updateValues()
        {
            for (int j = 0; j < this.numberOfItemsInTheLisView; j++)
            {
                // k is a channel number when below maxNumberOfChannels; otherwise it is
                // maxNumberOfChannels plus the group index.
                int k = this.itemsInTheListBox[j];
                if (k < PatternGenerator.maxNumberOfChannels)
                {
                    for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                    {
                        if (this.bits[k, i])
                        {
                            this.listViewContent[j, i] = "1";
                        }
                        else
                        {
                            this.listViewContent[j, i] = "0";
                        }
                    }
                }
                else
                {
                    int groupIndex = this.itemsInTheListBox[j] - PatternGenerator.maxNumberOfChannels;
                    int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
                   
                    // decodeGroupsForPlotting returns a new array of one value per visible row,
                    // which replaces the one allocated just above.
                    decodedValues = decodeGroupsForPlotting(groupIndex);

                    // The analog format prints plain integers and skips the marker and read/write
                    // handling used by the other formats.
                    if (PatternGenerator.isGroupDisplayedInAnalogFormat[groupIndex])
                    {
                        if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex])
                        {
                            // For n bits, values above 2^(n-1) - 1 are negative and become -(2^n -
                            // value). For example, with 8 bits, 200 becomes -(256 - 200) = -56.
                            int thresholdForNegativeCode = (int)(Math.Pow(2, PatternGenerator.numberOfelementsInTheGroup[groupIndex] - 1)) - 1;
                            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                            {
                                if (decodedValues[i] > thresholdForNegativeCode)
                                {
                                    int temp = (int)(Math.Pow(2, PatternGenerator.numberOfelementsInTheGroup[groupIndex])) - decodedValues[i];
                                    decodedValues[i] = -temp;
                                }
                            }
                        }

                        for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                        {
                            this.listViewContent[j, i] = Convert.ToString(decodedValues[i]);
                        }
                    }
                    else
                    {
                        // The digit counts default to the group's bit count divided by 4 for hex
                        // and 3 for octal; protocol groups replace them below.
                        double numberOfCharactersForHex = 1.0 * PatternGenerator.numberOfelementsInTheGroup[groupIndex] / 4.0;
                        double numberOfCharactersForOctal = 1.0 * PatternGenerator.numberOfelementsInTheGroup[groupIndex] / 3.0;
                        string zeroPadding = "";

                        if (PatternGenerator.isTheGroupAProtocol[groupIndex])
                        {
                            // protocolCode 0 spans numberOfBitsToDecode bits and protocolCode 1
                            // spans four bits per counted unit. Every other protocol is sized as
                            // one byte, that is two hex or three octal digits.
                            if (PatternGenerator.protocolCode[groupIndex] == 0)
                            {
                                numberOfCharactersForHex = 1.0 * PatternGenerator.numberOfBitsToDecode[groupIndex] / 4.0;
                                numberOfCharactersForOctal = 1.0 * PatternGenerator.numberOfBitsToDecode[groupIndex] / 3.0;
                            }
                            else if (PatternGenerator.protocolCode[groupIndex] == 1)
                            {
                                numberOfCharactersForHex = 1.0 * PatternGenerator.numberOfBitsToDecode[groupIndex]; ;
                                numberOfCharactersForOctal = 4.0 * PatternGenerator.numberOfBitsToDecode[groupIndex] / 3.0;
                            }
                            else
                            {
                                numberOfCharactersForHex = 2;
                                numberOfCharactersForOctal = 3;
                            }
                        }
                        // The counts are rounded up. For example, a 10-bit group needs 2.5 hex
                        // digits, so the hex format becomes X3.
                        int intPartOfNumberOfCharactersForHex = (int)numberOfCharactersForHex;
                        int intPartOfNumberOfCharactersForOctal = (int)numberOfCharactersForOctal;
                        if (numberOfCharactersForHex > intPartOfNumberOfCharactersForHex)
                        {
                            intPartOfNumberOfCharactersForHex++;
                        }
                        if (numberOfCharactersForOctal > intPartOfNumberOfCharactersForOctal)
                        {
                            intPartOfNumberOfCharactersForOctal++;
                        }
                        // The default text is 2^n as a decimal string, with three leading spaces
                        // in octal mode. Each branch below replaces it, and the value carries over
                        // to the next row when no branch applies.
                        int max =(int) Math.Pow(2, PatternGenerator.numberOfelementsInTheGroup[groupIndex]);
                        zeroPadding = Convert.ToString(max);
                        if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex])
                        {
                            zeroPadding = "   "+zeroPadding;
                        }
                        string preFix = "";
                        bool isRead_orWrite = false;
                        // preFix is set only when a read/write value is seen; isRead_orWrite is
                        // reset for every row, so the prefix is added only to that row.
                        for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                        {
                            isRead_orWrite = false;
                            // Values above 999999 are protocol markers printed as codes: 1000000
                            // NA, 1000001 S, 1000002 A, 1000003 N, 1000004 SR, 1000005 P, 1000006
                            // PE and 1000007 GE.
                            if (decodedValues[i] > 999999)
                            {
                                if (decodedValues[i] == 1000000)
                                {
                                    zeroPadding = "NA";
                                }
                                if (decodedValues[i] == 1000001)
                                {
                                    zeroPadding = "S";
                                }
                                if (decodedValues[i] == 1000002)
                                {
                                    zeroPadding = "A";
                                }
                                if (decodedValues[i] == 1000003)
                                {
                                    zeroPadding = "N";
                                }

                                if (decodedValues[i] == 1000004)
                                {
                                    zeroPadding = "SR";
                                }
                                if (decodedValues[i] == 1000005)
                                {
                                    zeroPadding = "P";
                                }
                                if (decodedValues[i] == 1000006)
                                {
                                    zeroPadding = "PE";
                                }
                                if (decodedValues[i] == 1000007)
                                {
                                    zeroPadding = "GE";
                                }
                            }
                            else
                            {
                                // Values from 500000 up to 699998 carry a read/write tag. After
                                // 500000 is taken off, an even remainder gives "W:" and an odd one
                                // gives "R:", and the value is halved. For example, 500161 becomes
                                // 161, which is odd, so it shows as R: followed by 80.
                                if (decodedValues[i] > 499999 && decodedValues[i] < 699999)
                                {
                                    isRead_orWrite = true;
                                    decodedValues[i] = decodedValues[i] - 500000;
                                    if (decodedValues[i] % 2 == 0)
                                    {
                                        preFix = "W:";
                                    }
                                    else
                                    {
                                        preFix = "R:";
                                    }
                                    decodedValues[i] = decodedValues[i] / 2;
                                    
                                }

                                // The format branches run in sequence and each overwrites the
                                // text, so if several format flags are set for a group, the last
                                // matching one wins.
                                if (PatternGenerator.isGroupDisplayedInDecimalFormat[groupIndex])
                                {
                                    zeroPadding = Convert.ToString(decodedValues[i]);
                                    if (PatternGenerator.isGroupDisplayedIn2sComplementFormat[groupIndex])
                                    {
                                        // This uses the same two's-complement rule as the analog
                                        // path, but it adds an explicit plus sign to non-negative
                                        // values.
                                        int thresholdForNegativeCode = (int)(Math.Pow(2, PatternGenerator.numberOfelementsInTheGroup[groupIndex] - 1)) - 1;
                                        if (decodedValues[i] > thresholdForNegativeCode)
                                        {
                                            int temp = (int)(Math.Pow(2, PatternGenerator.numberOfelementsInTheGroup[groupIndex])) - decodedValues[i];
                                            zeroPadding = "-" + Convert.ToString(temp);
                                        }
                                        else
                                        {
                                            zeroPadding = "+" + Convert.ToString(decodedValues[i]);
                                        }

                                    }
                                }

                                // Plain groups are zero-padded to their bit count. Protocol groups
                                // are padded to numberOfBitsToDecode times a factor: 1 for
                                // protocolCode 0, 4 for protocolCode 1, and 2 for the others.
                                if (PatternGenerator.isGroupDisplayedInBinaryFormat[groupIndex])
                                {
                                    zeroPadding = Convert.ToString(decodedValues[i], 2);
                                    if (PatternGenerator.isTheGroupAProtocol[groupIndex])
                                    {
                                        int factor = 2;
                                        if (PatternGenerator.protocolCode[groupIndex] == 0)
                                        {
                                            factor = 1;
                                        }
                                        else if (PatternGenerator.protocolCode[groupIndex] == 1)
                                        {
                                            factor = 4;
                                        }

                                        while (zeroPadding.Length < factor * PatternGenerator.numberOfBitsToDecode[groupIndex])
                                        {
                                            zeroPadding = "0" + zeroPadding;
                                        }
                                    }
                                    else
                                    {
                                        while (zeroPadding.Length < PatternGenerator.numberOfelementsInTheGroup[groupIndex])
                                        {
                                            zeroPadding = "0" + zeroPadding;
                                        }
                                    }

                                    zeroPadding = zeroPadding + "b";
                                }
                                // The X format specifier with a digit count pads with leading
                                // zeros. For example, 10 with X3 gives "00A" and is shown as
                                // "00Ah".
                                if (PatternGenerator.isGroupDisplayedInHexFormat[groupIndex])
                                {
                                    int value = decodedValues[i];
                                    String hex = value.ToString("X" + Convert.ToString(intPartOfNumberOfCharactersForHex));
                                    zeroPadding = hex + "h";
                                }
                                // Convert.ToString with base 8 gives the octal digits, which are
                                // padded to the rounded-up digit count and followed by 'o.
                                if (PatternGenerator.isGroupDisplayedInOctalFormat[groupIndex])
                                {
                                    zeroPadding = Convert.ToString(decodedValues[i], 8);
                                    while (zeroPadding.Length < intPartOfNumberOfCharactersForOctal)
                                    {
                                        zeroPadding = "0" + zeroPadding;
                                    }
                                    zeroPadding = zeroPadding + "'o";
                                }
                                // The decoded value is cast straight to a UTF-16 char, so values
                                // below 32 give control characters.
                                if (PatternGenerator.isGroupDisplayedInASCIIFormat[groupIndex])
                                {
                                    int value = decodedValues[i];
                                    char c = (char)value;
                                    zeroPadding = Convert.ToString(c);
                                }
                                if (PatternGenerator.isGroupDisplayedInHTMLFormat[groupIndex])
                                {
                                    // The value is shown as an HTML numeric character reference,
                                    // such as "&#65;".
                                    zeroPadding = "&#" + Convert.ToString(decodedValues[i]) + ";";
                                }
                            }

                            // The R:/W: prefix goes in front of whatever format was produced,
                            // including hex and binary.
                            if (isRead_orWrite)
                            {
                                zeroPadding = preFix + zeroPadding;
                            }
                            this.listViewContent[j, i] = zeroPadding;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns one value per visible row for a group. Protocol groups are sent to the matching
        /// decoder; plain groups are built by summing weighted bits from the cached visible rows. A
        /// protocolCode outside 0 to 5 leaves every row 0.
        /// </summary>
        private int[] decodeGroupsForPlotting(int groupIndex)
        {
            int[] values = new int[PatterngeneratorStateList.numberOfVisibleRows];
            
            if (PatternGenerator.isTheGroupAProtocol[groupIndex])
            {
                if (PatternGenerator.protocolCode[groupIndex] == 0 || PatternGenerator.protocolCode[groupIndex] == 1)
                {
                    values = decodeSPI(groupIndex);
                }
                if (PatternGenerator.protocolCode[groupIndex] == 2)
                {

                    values = decodeI2C(groupIndex);
                }
                if (PatternGenerator.protocolCode[groupIndex] == 3)
                {

                    values = decodeSIM(groupIndex);
                }

                if (PatternGenerator.protocolCode[groupIndex] == 4)
                {

                    values = decode1Wire(groupIndex);
                }

                if (PatternGenerator.protocolCode[groupIndex] == 5)
                {

                    values = decodeRS232(groupIndex);
                }
            }
            else
            {
                // The bit order is reversed when the second listed channel is lower than the first
                // in MSB-first mode, or higher in the other mode. Single-channel groups are never
                // reversed.
                bool isRevrseOrder = false;
                if (PatternGenerator.numberOfelementsInTheGroup[groupIndex] > 1)
                {
                    if (PatternGenerator.isMsbMsb[groupIndex])
                    {
                        if (PatternGenerator.groups[groupIndex, 1] < PatternGenerator.groups[groupIndex, 0])
                        {
                            isRevrseOrder = true;
                        }
                    }
                    else
                    {
                        if (PatternGenerator.groups[groupIndex, 1] > PatternGenerator.groups[groupIndex, 0])
                        {
                            isRevrseOrder = true;
                        }
                    }
                }

                // Listed channel j gets weight 2^j, or 2^(n-1-j) when reversed. For example,
                // channels [5, 4, 3] in MSB-first mode are reversed, so channel 5 weighs 4 and
                // channel 3 weighs 1.
                for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
                {
                    values[i] = 0;
                    for (int j = 0; j < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; j++)
                    {
                        int power = j;
                        if (isRevrseOrder)
                        {
                            power = PatternGenerator.numberOfelementsInTheGroup[groupIndex] - power - 1;
                        }
                        int bitIndexInTheGroup = PatternGenerator.groups[groupIndex, j];
                        if (this.bits[bitIndexInTheGroup, i])
                        {
                            values[i] += (int)Math.Pow(2, power);
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Per-tick refresh that does nothing while PatternGenerator.showStateList is false. The
        /// order matters: layout comes first, then a possible start-row sync, then text from the
        /// cached bits, then the redraw, and only then getBits. As a result, each tick shows the
        /// bits captured on the previous tick.
        /// </summary>
        internal void update(System.Object sender, EventArgs e)
        {
            if(PatternGenerator.showStateList)
            {
                if (PatterngeneratorStateList.windowIsJustLoaded)
                {
                    this.getSizesAndDrawTheverticalLines();

                    PatterngeneratorStateList.windowIsJustLoaded = false;
                }

                // The size tracks the PatternGenerator screen size minus fixed margins, and the
                // inner borders, panel and label follow from it.
                if ((this.Width != PatternGenerator.patternGeneratorScreenWidth - 20) || (this.Height != PatternGenerator.patternGeneratorScreenHeight - 165))
                {
                    this.Width = PatternGenerator.patternGeneratorScreenWidth - 20;
                    this.Height = PatternGenerator.patternGeneratorScreenHeight - 165;
                    this.border1.Height = this.Height - 19;
                    this.borderTime.Height = this.Height - 40;
                    this.stackPanelTime.Height = this.borderTime.Height - 3;
                    this.labelScreen.Height = this.Height - 54;
                    this.labelScreen.Width = this.Width - 37;
                    // For example, a screen height of 700 gives a control height of 535, a time
                    // border of 495, a panel of 492 and 27 rows. bits and listViewContent are
                    // reallocated because they are sized by row count.
                    PatterngeneratorStateList.numberOfVisibleRows = (int)(this.stackPanelTime.Height / 18);
                    this.bits = new bool[PatternGenerator.maxNumberOfChannels, PatterngeneratorStateList.numberOfVisibleRows];
                    this.listViewContent = new string[this.maxNumberOfItemsInTheListView, PatterngeneratorStateList.numberOfVisibleRows];
                    this.getSizesAndDrawTheverticalLines();
                }

                // A different PatternGenerator.memoryOffset means another view scrolled. This
                // control then shows from offset + 1, moves its roller, and marks the change as
                // external so fillList does not echo it back.
                if ((int)PatternGenerator.memoryOffset != this.memoryStartingPoint)
                {
                    this.memoryStartingPoint = (int)PatternGenerator.memoryOffset + 1;
                    // The roller is mapped linearly from the start row. For example, with
                    // border1.Height 500, memorySize 1029 and 29 rows, start row 500 gives 20 +
                    // 497 * 500 / 1000 = 268.5, which is then clamped to at most 480.
                    this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
                    if (this.rollerVerticalPosition > this.border1.Height - 20.0)
                    {
                        this.rollerVerticalPosition = this.border1.Height - 20.0;
                    }
                    this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
                    this.changeComingFromAnotherWindow = true;
                }

                this.updateValues();
                if (this.updateRate == 0)
                {
                    this.fillList();
                    this.getBits();
                }
            }
        }

        /// <summary>
        /// Tests whether channel pair i matches the trigger pattern at sample k. The level of data1
        /// is checked against triggerPatternA[i + 8] and the level of data2 against
        /// triggerPatternA[i], where "X" means don't care. The pair matches when both patterns are
        /// "X", when both levels match, or when one pattern is "X" and the other level matches.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMet(int i, int k)
        {
            bool isTriggerConditionAMatch = false;
            string string1 = Convert.ToString((SignalGenerator.data1[k] >> i) % 2);
            string string2 = Convert.ToString((SignalGenerator.data2[k] >> i) % 2);
            string string1Disered = PatternGenerator.triggerPatternA[i];
            string string2Disered = PatternGenerator.triggerPatternA[i + 8];

            if (string1Disered == "X" && string2Disered == "X")
            {
                isTriggerConditionAMatch = true;
            }
            else
            {
                if (
                    (string2 == string1Disered && string1 == string2Disered)
                    || (string2 == string1Disered && string2Disered == "X")
                    || (string1Disered == "X" && string1 == string2Disered)
                    )
                {
                    isTriggerConditionAMatch = true;
                }
                else
                {
                    isTriggerConditionAMatch = false;
                }
            }
            return isTriggerConditionAMatch;
        }
        /// <summary>
        /// Edge version of the pair check. Each level becomes "↑" for a 0 to 1 change from sample k
        /// - 1, "↓" for 1 to 0, and otherwise "0", so k must be at least 1. The levels are compared
        /// against triggerPatternEdgeA, where an empty string means don't care and "↨" sets the
        /// clock flags used by the conditions below.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMet(int i, int k)
        {
            bool isTriggerConditionAMatch = false;
            string string1 = "0";
            string string2 = "0";
            bool state = false;
            bool previousState = false;
            bool state2 = false;
            bool previousState2 = false;

            if (((SignalGenerator.data1[k] >> i) % 2) == 1)
            {
                state = true;
            }
            if (((SignalGenerator.data1[k - 1] >> i) % 2) == 1)
            {
                previousState = true;
            }
            if (((SignalGenerator.data2[k] >> i) % 2) == 1)
            {
                state2 = true;
            }
            if (((SignalGenerator.data2[k - 1] >> i) % 2) == 1)
            {
                previousState2 = true;
            }

            if (state && !previousState)
            {
                string1 = "↑";
            }
            if (!state)
            {
                if (previousState)
                {
                    string1 = "↓";
                }
            }
            if (state2 && !previousState2)
            {
                string2 = "↑";
            }
            if (!state2)
            {
                if (previousState2)
                {
                    string2 = "↓";
                }
            }
            string string1Disered = PatternGenerator.triggerPatternEdgeA[i];
            string string2Disered = PatternGenerator.triggerPatternEdgeA[i + 8];

            bool isEitherOfThePatternClock = false;

            if (string1Disered == "↨")
            {
                isEitherOfThePatternClock = true;
            }

            bool isCrossingOrDebouncePatternClock = false;

            if (string2Disered == "↨")
            {
                isCrossingOrDebouncePatternClock = true;
            }

            // When both edge patterns are empty, any sample matches, even with no edge.
            if (string1Disered == "" && string2Disered == "")
            {
                isTriggerConditionAMatch = true;
            }
            else
            {
                // Besides the exact and don't-care matches, "↨" in the first pattern slot accepts
                // any edge on data2 combined with a matching or empty second slot, or with any
                // edge on data1 when the second slot is also "↨". "↨" in the second slot accepts
                // any edge on data1 with a matching or empty first slot.
                if (
                    (string2 == string1Disered && string1 == string2Disered) 
                    || (string2 == string1Disered && string2Disered == "")
                    || (string1Disered == "" && string1 == string2Disered)
                    || (isEitherOfThePatternClock && ((string2 != "0") && (isCrossingOrDebouncePatternClock != false) && (string1 != "0")))
                    || (isEitherOfThePatternClock && ((string2 != "0")  && (string1 == string2Disered|| string2Disered == "")))
                    || ((string2 == string1Disered|| string1Disered == "") && (isCrossingOrDebouncePatternClock && string1 != "0"))
                    )
                {
                    isTriggerConditionAMatch = true;
                }
                else
                {
                    isTriggerConditionAMatch = false;
                }
            }
            return isTriggerConditionAMatch;
        }

        /// <summary>
        /// Single-line check on byte k of tempDataLogic. Bit i is compared with triggerPatternA[i +
        /// 8], and "X" accepts either level.
        /// </summary>
        private bool checkForPatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int k)
        {
            bool isTriggerConditionAMatch = false;
            string string1 = Convert.ToString((tempDataLogic[k] >> i) % 2);
            int index = i + 8;
            string string1Disered = PatternGenerator.triggerPatternA[index];

            if (string1Disered == "X")
            {
                isTriggerConditionAMatch = true;
            }
            else
            {
                if (
                    (string1Disered == string1)
                    )
                {
                    isTriggerConditionAMatch = true;
                }
                else
                {
                    isTriggerConditionAMatch = false;
                }
            }
            return isTriggerConditionAMatch;
        }
        /// <summary>
        /// Single-line edge check on tempDataLogic; it reads byte k - 1, so k must be at least 1.
        /// An empty pattern accepts anything, "↨" accepts either edge, and otherwise the edge
        /// symbol must match exactly.
        /// </summary>
        private bool checkForEdgePatternToSeeIfTheTriggerConditionIsMetForHighSpeed(int i, int k)
        {
            bool isTriggerConditionAMatch = false;
            string string1 = "0";
            bool state = false;
            bool previousState = false;
            if (((tempDataLogic[k] >> i) % 2) == 1)
            {
                state = true;
            }
            if (((tempDataLogic[k - 1] >> i) % 2) == 1)
            {
                previousState = true;
            }
            if (state && !previousState)
            {
                string1 = "↑";
            }
            if (!state)
            {
                if (previousState)
                {
                    string1 = "↓";
                }
            }
            int index = i + 8;
            string string1Disered = PatternGenerator.triggerPatternEdgeA[index];

            bool isEitherOfThePatternClock = false;

            if (string1Disered == "↨")
            {
                isEitherOfThePatternClock = true;
            }
           
            if (string1Disered == "" )
            {
                isTriggerConditionAMatch = true;
            }
            else
            {
                if (
                    (string1Disered == string1)
                     || (isEitherOfThePatternClock && string1 != "0")
                    )
                {
                    isTriggerConditionAMatch = true;
                }
                else
                {
                    isTriggerConditionAMatch = false;
                }
            }
            return isTriggerConditionAMatch;
        }

        /// <summary>
        /// Copies each channel's levels for the visible rows out of PatternGenerator.dataBits;
        /// update calls it after the redraw.
        /// </summary>
        private void getBits()
        {
            for (int i = 0; i < PatternGenerator.maxNumberOfChannels; i++)
            {
                for (int j = 0; j < PatterngeneratorStateList.numberOfVisibleRows; j++)
                {
                    // Row j reads sample j + memoryStartingPoint - 1, while the protocol decoders
                    // copy their visible rows from memoryStartingPoint + j.
                    int k = j + this.memoryStartingPoint - 1;
                    this.bits[i, j] = PatternGenerator.dataBits[i, k];
                }
            }
        }
        /// <summary>
        /// Decodes an SPI group (protocolCode 0) or a four-line group (protocolCode 1) across the
        /// whole memory into patternPlotter.decodedData, then copies out the visible rows. Each
        /// word fills the samples between its first and last active clock edges, and everything
        /// else stays 1000000. That buffer is shared, so each decoder call overwrites the previous
        /// group's results.
        /// </summary>
        private int[] decodeSPI(int groupIndex)
        {
            int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
           
            int MOSI_or_IO0 = 0;
            int CLK = 0;
            int CS = 0;
            int MISO_or_IO = 0;
            int IO0 = 0;
            int IO1 = 0;
            int IO2 = 0;
            int IO3 = 0;

            int qSPIOffset = 0;
            int buffer = 0;
            int bitCount = 0;
            int decodedData = 0;
            bool isModeRisingClock = true;
            bool isEnableActiveHigh = true;
            bool isQPI = false;
       
            if (!PatternGenerator.isSPIModeRisingClock[groupIndex])
            {
                isModeRisingClock = false;
            }
            if (!PatternGenerator.isSPIChipSelectActiveHigh[groupIndex])
            {
                isEnableActiveHigh = false;
            }

            // Line roles come from PatternGenerator.protocol, indexed by the channel number rather
            // than the position in the group. Roles that are not found default to channel 0.
            for (int i = 0; i < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int bitIndexInTheGroup = PatternGenerator.groups[groupIndex, i];
                string protocolName = PatternGenerator.protocol[groupIndex, bitIndexInTheGroup];
                if (protocolName == "SCLK")
                {
                   
                    CLK=  PatternGenerator.groups[groupIndex, i];
                }
                else if (protocolName == "SS")
                {
                   
                    CS = PatternGenerator.groups[groupIndex, i];
                }
                else if (PatternGenerator.protocolCode[groupIndex] == 0)
                {
                    if (protocolName == "MOSI")
                    {
                      
                        MOSI_or_IO0 = PatternGenerator.groups[groupIndex, i];
                        isQPI =true;
                    }
                    else if (protocolName == "MISO")
                    {
                       
                        MISO_or_IO =PatternGenerator.groups[groupIndex, i];
                    }
                }
                else
                {
                    if (protocolName == "IO0")
                    {
                
                        IO0 = PatternGenerator.groups[groupIndex, i];
                    }
                    else if (protocolName == "IO1")
                    {
                      
                        IO1 =PatternGenerator.groups[groupIndex, i];
                    }
                    else if (protocolName == "IO2")
                    {
                       
                        IO2 = PatternGenerator.groups[groupIndex, i];
                    }
                    else if (protocolName == "IO3")
                    {
                     
                        IO3 = PatternGenerator.groups[groupIndex, i];
                    }
                }
            }

            // For protocolCode 0 the data line is MOSI when one is assigned and MISO otherwise.
            if (isQPI)
            {
                qSPIOffset = MOSI_or_IO0;
            }
            else
            {
                qSPIOffset = MISO_or_IO;
            }

            // Whole-memory copies of each line, so the scan below reads plain arrays.
            bool[] CLKArray = new bool[SignalGenerator.memorySize];
            bool[] CSArray = new bool[SignalGenerator.memorySize];
            bool[] MOSI_or_IO0Array = new bool[SignalGenerator.memorySize];
            bool[] IO0Array = new bool[SignalGenerator.memorySize];
            bool[] IO1Array = new bool[SignalGenerator.memorySize];
            bool[] IO2Array = new bool[SignalGenerator.memorySize];
            bool[] IO3Array = new bool[SignalGenerator.memorySize];

            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                CLKArray[i] = PatternGenerator.dataBits[CLK, i];
                CSArray[i] = PatternGenerator.dataBits[CS, i];
            }
          
            if (PatternGenerator.protocolCode[groupIndex] == 0)
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    MOSI_or_IO0Array[i] = PatternGenerator.dataBits[qSPIOffset, i];
                }
            }
            else
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {
                    IO0Array[i] =  PatternGenerator.dataBits[IO0, i];
                    IO1Array[i] = PatternGenerator.dataBits[IO1, i];
                    IO2Array[i] =  PatternGenerator.dataBits[IO2, i];
                    IO3Array[i] = PatternGenerator.dataBits[IO3, i];
                }
            }

            // The scan starts at 1 because every edge test reads sample i - 1, and every sample
            // the outer loop passes is preset to 1000000 (NA).
            for (int i = 1; i < SignalGenerator.memorySize - 1; i++)
            {
                int previous = i - 1;
                patternPlotter.decodedData[i] = 1000000;
                int startingIndex = i;
                buffer = 0;
                decodedData = 0;
                bitCount = 0;

                // Decoding starts only on a transition into the active chip-select level. It also
                // requires that the group is synched with enable, or that the edge lies after the
                // reference line.
                if (CSArray[i] == isEnableActiveHigh && CSArray[previous] != isEnableActiveHigh && (PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || i > PatternGenerator.memoryLocationOfRefLine))
                {
                    while (CSArray[i] == isEnableActiveHigh)
                    {
                        // The active clock edge is a change into the isModeRisingClock level from
                        // the opposite level.
                        if (CLKArray[i] == isModeRisingClock && CLKArray[previous] == !isModeRisingClock)
                        {
                            bitCount++;
                            // The first SPIStartAtClockEdgeToDecode active edges of a frame are
                            // counted but not decoded.
                            if (bitCount > PatternGenerator.SPIStartAtClockEdgeToDecode[groupIndex])
                            {
                                // buffer counts the decoded edges of the current word; with MSB
                                // first the position is mirrored. For example, with 8 bits, the
                                // first edge then sets weight 128.
                                int itrBit = buffer;
                                if (PatternGenerator.isMSBTranferedFirst[groupIndex])
                                {
                                    itrBit = PatternGenerator.numberOfBitsToDecode[groupIndex] - 1 - buffer;
                                }
                                if (PatternGenerator.protocolCode[groupIndex] == 0)
                                {
                                   
                                    if (MOSI_or_IO0Array[i])
                                    {
                                        decodedData += (int)Math.Pow(2, itrBit);
                                    }
                                }
                                else
                                {
                                    // protocolCode 1 takes four bits per clock, IO0 through IO3 as
                                    // weights 1, 2, 4 and 8 of the nibble at 4 * itrBit. With MSB
                                    // first and 2 units, the first clock fills bits 4 to 7.
                                    itrBit = 4 * itrBit;
                                    if (IO0Array[i])
                                    {
                                        decodedData += (int)Math.Pow(2, itrBit);
                                    }
                                    if (IO1Array[i])
                                    {
                                        decodedData += 2 * (int)Math.Pow(2, itrBit);
                                    }
                                    if (IO2Array[i])
                                    {
                                        decodedData += 4 * (int)Math.Pow(2, itrBit);
                                    }
                                    if (IO3Array[i])
                                    {
                                        decodedData += 8 * (int)Math.Pow(2, itrBit);
                                    }

                                }

                                buffer = buffer + 1;
                                // When a word is complete, its value covers the samples strictly
                                // between the previous boundary and this edge, and the boundary
                                // sample is marked 1000000. For example, boundaries at 100 and 180
                                // give samples 101 to 179 the word.
                                if (buffer == PatternGenerator.numberOfBitsToDecode[groupIndex])
                                {
                                    patternPlotter.decodedData[startingIndex] = 1000000;
                                    for (int k = startingIndex + 1; k < i; k++)
                                    {
                                        patternPlotter.decodedData[k] = decodedData;
                                    }
                                    startingIndex = i;
                                    buffer = 0;
                                    decodedData = 0;
                                }
                            }
                        }
                        // The frame scan stops two samples before the end of memory, so i stays
                        // inside the arrays.
                        if (i >= SignalGenerator.memorySize - 2)
                        {

                            break;
                        }
                        i++;
                        previous = i - 1;
                    }
                    // A word cut short by chip select going inactive is shown as 1000000 over its
                    // partial span.
                    if (buffer != 0)
                    {
                        for (int k = startingIndex; k < i; k++)
                        {
                             patternPlotter.decodedData[k] = 1000000;
                        }
                        startingIndex = i;
                        buffer = 0;
                        decodedData = 0;
                    }
                }
            }
            // Visible row i reads decodedData at memoryStartingPoint + i.
            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                int k = i + this.memoryStartingPoint;
                decodedValues[i] = patternPlotter.decodedData[k];
            }

            return decodedValues;

        }

        /// <summary>
        /// Decodes an I2C group over the whole memory into patternPlotter.decodedData. A start is
        /// SDA falling while SCL is high, and decoding continues until SDA rises while SCL is high.
        /// Each byte is read MSB first on SCL rising edges and followed by an acknowledge span.
        /// Marker values show start, repeated start, ACK, NACK and the final span as S, SR, A, N
        /// and P in updateValues.
        /// </summary>
        private int[] decodeI2C(int groupIndex)
        {
            int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
            int SDA = 0;
            int SCL = 0;
            int bitCount = 0;
            int decodedData;

            for (int i = 0; i < PatternGenerator.numberOfelementsInTheGroup[groupIndex]; i++)
            {
                int bitIndexInTheGroup = PatternGenerator.groups[groupIndex, i];
                string protocolName = PatternGenerator.protocol[groupIndex, bitIndexInTheGroup];
                if (protocolName == "SCL")
                {
                    SCL = PatternGenerator.groups[groupIndex, i];
                }
                else if (protocolName == "SDA")
                {
                    SDA = PatternGenerator.groups[groupIndex, i];
                }
            }

            bool[] CLKArray = new bool[SignalGenerator.memorySize];
            bool[] SDAArray = new bool[SignalGenerator.memorySize];

            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                CLKArray[i] = PatternGenerator.dataBits[SCL, i];
                SDAArray[i] = PatternGenerator.dataBits[SDA, i];
            }

            int startingIndex = 0;
            int arrayIndex = 0;
            int clocksTemp = 0;
            bool isStart = true;
            bool isRder = false;

            // Every sample the outer loop passes starts as 1000000 and keeps it unless a
            // transaction overwrites it.
            for (int i = 1; i < SignalGenerator.memorySize - 1; i++)
            {
                int previous = i - 1;

                patternPlotter.decodedData[i] = 1000000;  
                
                int initialIndex = i;
                bool ack = true;
                bitCount = 0;
                decodedData = 0;
                if (CLKArray[i] && !SDAArray[i] && SDAArray[previous])
                {
                    isStart = true;
                    // 1000001 covers the samples from the start condition until SCL first goes
                    // low.
                    while (CLKArray[i])
                    {
                        patternPlotter.decodedData[i] = 1000001;
                        if (i >= SignalGenerator.memorySize - 2)
                        {
                            break;
                        }
                        i++;
                    }
                    initialIndex = i;

                    // The loop runs until SDA rises while SCL is high, or until one of the
                    // end-of-memory breaks inside it.
                    while (!CLKArray[i] || !SDAArray[i] || SDAArray[previous])
                    {
                        // A repeated start resets the bit count and byte, turns the span since the
                        // last boundary into 1000000, and marks the sample with 1000004.
                        if (CLKArray[i] && !SDAArray[i] && SDAArray[previous])
                        {
                            isRder = true;
                            isStart = true;
                            bitCount = 0;
                            decodedData = 0;
                            arrayIndex = 0;
                            for (int j = initialIndex + 1; j < i; j++)
                            {
                                patternPlotter.decodedData[j] = 1000000;
                            }
                            initialIndex = i;
                            patternPlotter.decodedData[i] = 1000004;
                            if (i >= SignalGenerator.memorySize - 2)
                            {

                                break;
                            }
                            i++;
                        }
                        else
                        {

                            // Bits are counted only when the group is synched with enable or the
                            // sample lies after the reference line.
                            if (PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || i > PatternGenerator.memoryLocationOfRefLine)
                            {
                                
                                if (CLKArray[i] && !CLKArray[previous])
                                {

                                    isRder = false;
                                    // Data bits arrive MSB first, so clock n of a byte sets weight
                                    // 2^(7 - n).
                                    int bitIndex = 7 - bitCount;
                                    if (bitCount < 8)
                                    {
                                        if (SDAArray[i])
                                        {
                                            decodedData += (int)Math.Pow(2, bitIndex);
                                        }
                                    }

                                    bitCount++;
                                    // When the I2C command-byte option is set, 500000 is added to
                                    // the first byte after a start or repeated start. updateValues
                                    // turns this into an R:/W: prefix from the byte's lowest bit
                                    // and shows the upper seven bits. For example, 0xA1 becomes
                                    // 500161 and shows as R: with 80.
                                    if (bitCount == 8)
                                    {
                                        startingIndex = i;
                                        if (PatternGenerator.I2CdecodeCommandBytes[groupIndex])
                                        {
                                            if (isStart)
                                            {
                                                decodedData += 500000;
                                            }
                                        }
                                        isStart = false;
                                    }
                               
                                    // On the ninth rising clock edge, SDA is read as the
                                    // acknowledge: low means ACK and high means NACK.
                                    if (bitCount == 9)
                                    {
                                        arrayIndex = i;
                                        if (SDAArray[i])
                                        {
                                            ack = false;
                                        }
                                        else
                                        {
                                            ack = true;
                                        }
                                       
                                        // clocksTemp is half the sample distance from the eighth
                                        // to the ninth clock edge. For example, edges at 400 and
                                        // 420 give a byte span ending at 419 and a marker span
                                        // from 420 to 429.
                                        clocksTemp = (arrayIndex - startingIndex) / 2;
                            
                                        for (int k = initialIndex; k < arrayIndex; k++)
                                        {
                                            patternPlotter.decodedData[k] = decodedData;
                                        }
                                        
                                        initialIndex = i + clocksTemp;

                                        // A marker span that reaches the last memory sample ends
                                        // the transaction scan.
                                        if (initialIndex == SignalGenerator.memorySize - 1)
                                        {
                                           break;   
                                        }

                                        if (ack)
                                        {
                                            //ACK
                                            for (int k = arrayIndex; k < initialIndex; k++)
                                            {	
                                                patternPlotter.decodedData[k] = 1000002;
                                            }
                                        }
                                        else
                                        {
                                            //nACK
                                            for (int k = arrayIndex; k < initialIndex; k++)
                                            {
                                                patternPlotter.decodedData[k] = 1000003;
                                            }
                                        }
                                        bitCount = 0;
                                        decodedData = 0;
                                    }
                                }
                            }
                            if (i >= SignalGenerator.memorySize - 2)
                            {
                                break;
                            }
                            i++;
                            // After a repeated start, each sample is marked 1000004 until the next
                            // SCL rising edge clears isRder.
                            if (isRder)
                            {
                                patternPlotter.decodedData[i] = 1000004;
                            }
                            previous = i - 1;   
                        }
                    }
                        
                    // A byte still incomplete when the loop ends is shown as 1000000 over its
                    // partial span.
                    if (bitCount != 0)
                    {
                        for (int k = initialIndex; k < i; k++)
                        {
                            patternPlotter.decodedData[k] = 1000000;
                        }
                        initialIndex = i;
                        bitCount = 0;
                        decodedData = 0;
                    }
                    // After the end condition, the scan skips ahead by the last clocksTemp and
                    // marks those samples 1000005.
                    i = i + clocksTemp;
                    if (i >= SignalGenerator.memorySize - 2)
                    {
                       
                        break;
                    }
                    for (int j = i - clocksTemp; j < i; j++)
                    {
                        patternPlotter.decodedData[j] = 1000005;
                    }
                }
            }

            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                int k = i + this.memoryStartingPoint;
                decodedValues[i] = patternPlotter.decodedData[k];
            }
           

            return decodedValues;
        }

        /// <summary>
        /// Decodes a single-line SIM group, with bit timing derived from the group's baud rate and
        /// the sample clock. Each falling edge starts a 10-bit character sampled at mid-bit. The
        /// value fills a guard-length span from the edge; parity errors, guard violations and
        /// frames cut off at the end of memory are stored as markers.
        /// </summary>
        private int[] decodeSIM(int groupIndex)
        {
            int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
            int SIM = PatternGenerator.groups[groupIndex, 0];

            bool[] SIMArray = new bool[SignalGenerator.memorySize];

            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                SIMArray[i] = PatternGenerator.dataBits[SIM, i];
            }

            int bitIndex = 0;

            int startFrame = 0;

            int bitCount = 0;
            int arrayIndex = 0;

            int decodedData = 0;
            
            // clockPeriod is in nanoseconds, so dividing by 1e9 gives seconds. For example, 9600
            // baud with a 1000 ns clock gives about 104 samples per bit.
            double bitPeriod = 1.0 / PatternGenerator.baudRate[groupIndex];
            double samplePeriod = PatternGenerator.clockPeriod/1000000000;
            int clkSpeed = (int)(bitPeriod / samplePeriod);

            // The guard is 11 bit times when SIMGuardTimeIsOneBit is set and 12 otherwise. It is
            // both the minimum spacing between character starts and the length each decoded value
            // is drawn over.
            int guard = 11* clkSpeed;
            
            if (!PatternGenerator.SIMGuardTimeIsOneBit[groupIndex])
            {
                guard = 12 * clkSpeed;
            }
            // Starting one guard before sample 0 lets the first falling edge pass the spacing
            // check.
            startFrame = -guard;

            // A frame cut off by the end of memory marks this last sample with 1000006.
            int frameIndex = SignalGenerator.memorySize - 1;
          

            for (int i = 1; i < SignalGenerator.memorySize - 1; i++)
            {
                
                patternPlotter.decodedData[i] = 1000000;
                bitCount = 0;
                decodedData = 0;

                // Samples up to the reference line are skipped unless the group is synched with
                // enable, and they stay 1000000.
                if (!(PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || i > PatternGenerator.memoryLocationOfRefLine))
                {
                    continue;
                }
                if (SIMArray[i] == false && SIMArray[i - 1] == true)
                {
                    // A new start closer than one guard to the previous one marks about ten bit
                    // times with 1000007 and sets the rest of memory to 1000000. Decoding of this
                    // group then stops for the whole memory.
                    if (i - startFrame < guard)
                    {
                        int lastIndex = i + 10 * clkSpeed;
                        for (int j = i; j < lastIndex - 1; j++)
                        {

                            patternPlotter.decodedData[j] = 1000007;
                            if (j >= SignalGenerator.memorySize - 2)
                            {
                                break;
                            }
                        }
                        for (int j = lastIndex; j < SignalGenerator.memorySize; j++)
                        {
                            patternPlotter.decodedData[j] = 1000000;
                        }
                        break;
                    }
                    startFrame = i;
                    arrayIndex = i;
                    // The first half-bit step lands mid start bit, and each following whole step
                    // lands mid bit, so the ten samples cover eight data bits, parity and one more
                    // bit.
                    i = (int)(i + 0.5 * clkSpeed);
                    for (int j = 0; j < 10; j++)
                    {
                        i = i + clkSpeed;
                        if (i >= SignalGenerator.memorySize - 2)
                        {
                            patternPlotter.decodedData[frameIndex] = 1000006;
                            break;
                        }
                        bitIndex = bitCount;
                        // In the direct convention, bits arrive LSB first and a high level is 1.
                        // Otherwise they arrive MSB first and a low level is 1.
                        if (bitCount < 8)
                        {

                            if (PatternGenerator.SIMConventionIsDirect[groupIndex])
                            {
                                if (SIMArray[i])
                                {

                                    decodedData += (int)Math.Pow(2, bitIndex);
                                }
                            }
                            else
                            {
                                bitIndex = 7 - bitCount;

                                if (!SIMArray[i])
                                {

                                    decodedData += (int)Math.Pow(2, bitIndex);
                                }
                               
                            }
                        }
                        // parityExpected is true when the data has an even number of ones. The
                        // character is replaced by 1000006 when the parity sample, inverted for
                        // the inverse convention, equals it. For example, data 0x03 in the direct
                        // convention fails with a high parity sample and passes with a low one.
                        if (bitCount == 8 && PatternGenerator.SIMReportParityErrors[groupIndex])
                        {
                            int numberOfBitsThatIsOn = 0;
                            bool parityExpected = false;
                            for (int k = 0; k < 8; k++)
                            {
                                if (((decodedData >> k) % 2) == 1)
                                {
                                    numberOfBitsThatIsOn++;
                                }
                            }
                            if (numberOfBitsThatIsOn % 2 == 0)
                            {
                                parityExpected = true;
                            }
                            bool parity = SIMArray[i] ^ !PatternGenerator.SIMConventionIsDirect[groupIndex];
                            if (!(parity ^ parityExpected))
                            {
                                decodedData = 1000006;
                            }
                        }

                        bitCount++;
                        // bitCount returns to 0 only after all ten samples, so a non-zero count
                        // below means the frame was cut off.
                        if (bitCount == 10)
                        {
                            bitCount = 0;
                        }
                    }
                    if (bitCount != 0)
                    {
                        for (int j = arrayIndex; j < i; j++)
                        {
                            patternPlotter.decodedData[j] = 1000000;
                        }
                        arrayIndex = i;
                        bitCount = 0;
                        decodedData = 0;
                    }
                    else
                    {
                        // A complete character is drawn from its start edge over one guard length,
                        // and the scan resumes after that span.
                        i = arrayIndex + guard;
                        if (i >= SignalGenerator.memorySize - 2)
                        {
                            patternPlotter.decodedData[frameIndex] = 1000006;
                            break;
                        }

                        for (int j = arrayIndex; j < i; j++)
                        {
                            patternPlotter.decodedData[j] = decodedData;
                        }
                    }

                }
            }
            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                int k = i + this.memoryStartingPoint;
                decodedValues[i] = patternPlotter.decodedData[k];
            }


            return decodedValues;
        }

        private int[] decode1Wire(int groupIndex)
        {
            int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
            int OneWire = PatternGenerator.groups[groupIndex, 0];

            bool[] OneWireArray = new bool[SignalGenerator.memorySize];

            for (int i = 0; i < SignalGenerator.memorySize; i++)
            {
                OneWireArray[i] = PatternGenerator.dataBits[OneWire, i];
            }

            int bitIndex = 0;

            int bitCount = 0;
            int arrayIndex = 0;

            int decodedData = 0;


            // The unit is 60 microseconds at standard speed and 8 otherwise.
            double oneUnit = 60.0 / 1000000.0;
            if (!PatternGenerator.oneWireDataTransferRateIsStandard[groupIndex])
            {
                oneUnit = 8.0 / 1000000.0;
            }
            double samplePeriod = PatternGenerator.clockPeriod / 1000000000;
            // For example, a 100 ns clock at standard speed gives 0.5 * 60 µs / 0.1 µs = 300
            // samples.
            int halfClockOneWIre = (int)(0.5 * oneUnit / samplePeriod);

            for (int i = 1; i < SignalGenerator.memorySize - 1; i++)
            {

                patternPlotter.decodedData[i] = 1000000;


                bitCount = 0;
                decodedData = 0;

                // As in the other decoders, samples up to the reference line are skipped unless
                // the group is synched with enable.
                if (!(PatternGenerator.isProtocolSynchedWithEnable[groupIndex] || i > PatternGenerator.memoryLocationOfRefLine))
                {
                    continue;
                }

                if (OneWireArray[i] == false && OneWireArray[i - 1] == true)
                {
                    
                    arrayIndex = i;
                    while (bitCount < 8)
                    {


                        // Only falling edges start a bit, and the sample is taken halfClockOneWIre
                        // samples later.
                        if (OneWireArray[i] == false && OneWireArray[i - 1] == true)
                        {

                            i = i + halfClockOneWIre;
                            if (i >= SignalGenerator.memorySize - 2)
                            {
                                break;
                            }
                            bitIndex = bitCount;

                            if (bitCount < 8)
                            {


                                if (OneWireArray[i])
                                {

                                    decodedData += (int)Math.Pow(2, bitIndex);
                                }
                            }



                            bitCount++;
                            if (bitCount == 8)
                            {
                                for (int j = arrayIndex; j < i; j++)
                                {
                                    patternPlotter.decodedData[j] = decodedData;
                                }
                                bitCount = 0;
                                decodedData = 0;
                                break;
                            }
                        }
                        if (bitCount < 8)
                        {
                            i++;

                            // A byte is abandoned when the scan passes 17 half units from its
                            // first edge, or comes near the end of memory.
                            if (i >= SignalGenerator.memorySize - 2 || i - arrayIndex > 17 * halfClockOneWIre)
                            {
                                break;
                            }


                        }

                    }
                    // Stepping back one sample lets the outer loop's increment revisit the current
                    // position, so an edge found here can start the next byte.
                    i--;
                    if (bitCount != 0)
                    {
                        for (int j = arrayIndex; j < i; j++)
                        {
                            patternPlotter.decodedData[j] = 1000000;
                        }
                        arrayIndex = i;
                        bitCount = 0;
                        decodedData = 0;
                    }
                }
            }
            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                int k = i + this.memoryStartingPoint;
                decodedValues[i] = patternPlotter.decodedData[k];
            }
            return decodedValues;

        }

        /// <summary>
        /// Decodes a single-line asynchronous serial group over the whole memory. Each falling edge
        /// is a start bit; data bits are sampled at mid-bit, LSB or MSB first, and the frame's
        /// value is drawn over totalBits bit times from that edge. Unlike the SIM and 1-Wire
        /// decoders, no reference-line or enable check is made.
        /// </summary>
        private int[] decodeRS232(int groupIndex)
        {
            int[] decodedValues = new int[PatterngeneratorStateList.numberOfVisibleRows];
            int RS232 = PatternGenerator.groups[groupIndex, 0];
            bool[] RS232Array = new bool[SignalGenerator.memorySize];
            // When the positive-polarity flag is not set, the levels are inverted so that the
            // decoding below always treats idle as high and the start bit as low.
            if (PatternGenerator.IsRS232LogicPolarityIsPositive[groupIndex])
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {


                    RS232Array[i] = PatternGenerator.dataBits[RS232, i];

                }
            }
            else
            {
                for (int i = 0; i < SignalGenerator.memorySize; i++)
                {


                    RS232Array[i] = !PatternGenerator.dataBits[RS232, i];

                }
            }
            int bitIndex = 0;

            int startFrame = 0;

            int bitCount = 0;

            int decodedData = 0;

            double bitPeriod = 1.0 / PatternGenerator.baudRate[groupIndex];
            double samplePeriod = PatternGenerator.clockPeriod / 1000000000;

            int clkSpeed = (int)(bitPeriod / samplePeriod);
            int numberOfStopBits = 2;

            if (PatternGenerator.isRS232NumberOfStopBitsIs1[groupIndex])
            {
                numberOfStopBits = 1;
            }
            int numberOfBitPasity = 1;
            if (PatternGenerator.RS232ParityIndex[groupIndex] == 0)
            {
                numberOfBitPasity = 0;
            }
            // Each frame holds data bits, the parity bit unless RS232ParityIndex is 0, and one or
            // two stop bits. For example, 8 data bits, no parity and 1 stop bit gives 9.
            int totalBits = PatternGenerator.numberOfBitsToDecode[groupIndex] + numberOfStopBits + numberOfBitPasity;


            // The guard is the frame length after the start bit. Jumping by it from the start edge
            // lands at the beginning of the last stop bit, so the next start search resumes there.
            int guard = totalBits * clkSpeed;


            for (int i = 1; i < SignalGenerator.memorySize - 1; i++)
            {
              
                patternPlotter.decodedData[i] = 1000000;
                bitCount = 0;
                decodedData = 0;


                if (RS232Array[i] == false && RS232Array[i - 1] == true)
                {
                    startFrame = i;
                    // The half-bit step puts each later whole-bit step at mid-bit, so the first
                    // sample is the first data bit.
                    i = (int)(i + 0.5 * clkSpeed);
                    for (int j = 0; j < totalBits; j++)
                    {
                        i = i + clkSpeed;
                        if (i >= SignalGenerator.memorySize - 2)
                        {
                            break;
                        }
                        bitIndex = bitCount;

                        if (PatternGenerator.isMSBTranferedFirst[groupIndex])
                        {
                            // With MSB first the first data bit goes to the top of
                            // numberOfBitsToDecode. Bits at position numberOfBitsToDecode or later
                            // in the frame are never added, so parity and stop bits stay out of the
                            // value.
                            bitIndex = PatternGenerator.numberOfBitsToDecode[groupIndex] - 1 - bitCount;
                        }

                        // Only the first numberOfBitsToDecode samples add to the value, so parity
                        // and stop samples never change it.
                        if (bitCount < PatternGenerator.numberOfBitsToDecode[groupIndex] && RS232Array[i])
                        {


                            decodedData += (int)Math.Pow(2, bitIndex);
                        }

                        bitCount++;
                        if (bitCount == totalBits)
                        {
                            bitCount = 0;
                        }
                    }
                    // A frame cut off by the end of memory is shown as 1000000 from its start
                    // edge.
                    if (bitCount != 0)
                    {
                        for (int j = startFrame; j < i; j++)
                        {
                            patternPlotter.decodedData[j] = 1000000;
                        }
                        startFrame = i;
                        bitCount = 0;
                        decodedData = 0;
                    }
                    else
                    {
                        i = startFrame + guard;
                        if (i >= SignalGenerator.memorySize - 2)
                        {
                            break;
                        }

                        for (int j = startFrame; j < i; j++)
                        {
                            patternPlotter.decodedData[j] = decodedData;
                        }
                    }
                }
            }
            // When a row repeats the previous row's value, the samples from the previous row's
            // position up to this one are searched. The first different decoded value found there
            // is shown instead.
            int diff = this.memoryStartingPoint;
            int sameValue = 0;
            for (int i = 0; i < PatterngeneratorStateList.numberOfVisibleRows; i++)
            {
                // Row i maps to memoryStartingPoint + i, as in the other decoders.
                int k = i + this.memoryStartingPoint;
            
                decodedValues[i] = patternPlotter.decodedData[k];
                if (sameValue == decodedValues[i])
                {
                    for (int temp = diff; temp < k; temp++)
                    {
                        if (patternPlotter.decodedData[temp] != decodedValues[i])
                        {
                            decodedValues[i] = patternPlotter.decodedData[temp];
                            break;
                        }
                    }
                }
                sameValue = decodedValues[i];
                diff = k;
            
            }
            return decodedValues;
        }
        /// <summary>
        /// The roll's background is taken from the shared paint colours while the pointer is over
        /// it.
        /// </summary>
        private void roll_MouseEnter(object sender, MouseEventArgs e)
        {
            this.roll.Background = paint.scrollBarEnabeledColor();
        }

        private void roll_MouseLeave(object sender, MouseEventArgs e)
        {
            this.roll.Background = paint.scrollBarDisabeledColor();
        }

        /// <summary>
        /// Moves the view one sample down, limited so that the last row stays within memory. The
        /// roller is repositioned with the same linear mapping update uses, and the table is
        /// redrawn only if the start row changed.
        /// </summary>
        private void buttonRollDownVertically_Click(object sender, RoutedEventArgs e)
        {
            this.memoryStartingPoint++;
            if (this.memoryStartingPoint > SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows)
            {
                this.memoryStartingPoint = SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows;
            }
            this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
            if (this.rollerVerticalPosition > this.border1.Height - 20.0)
            {
                this.rollerVerticalPosition = this.border1.Height - 20.0;
            }
            this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
            if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
            {
                this.fillList();
            }
        }

        /// <summary>
        /// Moves the view one sample up, stopping at 1, then repositions the roller and redraws if
        /// the start row changed.
        /// </summary>
        private void buttonRollUpVertically_Click(object sender, RoutedEventArgs e)
        {
            this.memoryStartingPoint--;
            if (this.memoryStartingPoint < 1)
            {
                this.memoryStartingPoint = 1;
            }
            this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
            if (this.rollerVerticalPosition > this.border1.Height - 20.0)
            {
                this.rollerVerticalPosition = this.border1.Height - 20.0;
            }
            this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
            if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
            {
                this.fillList();
            }
        }

        private void roll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.drag = true;
        }
        private void roll_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.drag = false;
        }


        /// <summary>
        /// Dragging over border1 maps the pointer position to a start row. The top and bottom
        /// limits snap to the first and last possible start rows, and the table is redrawn only
        /// when the start row actually changes.
        /// </summary>
        private void border1_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.drag)
            {
                // The pointer's window Y is shifted by a fixed 150 to become the roller's top
                // margin.
                this.rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (this.rollerVerticalPosition <= 20.0)
                {
                    this.rollerVerticalPosition = 20.0;
                    this.memoryStartingPoint = 1;
                }
                else if (this.rollerVerticalPosition > this.border1.Height - 20.0)
                {
                    this.rollerVerticalPosition = this.border1.Height - 20.0;
                    this.memoryStartingPoint = SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows;
                }
                else if (this.previousRollerVerticalPosition != this.rollerVerticalPosition)
                {
                    // This inverts the roller mapping. For example, with border1.Height 500,
                    // memorySize 1029 and 29 rows, a roller at 268.5 gives start row 500.
                    this.memoryStartingPoint = (int)((SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows) * (this.rollerVerticalPosition - 20.0) / (this.border1.Height - 3));
                }
                this.previousRollerVerticalPosition = this.rollerVerticalPosition;
                this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
                if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
                {
                    this.fillList();
                }
            }
        }


        private void dataListView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.drag = false;
        }
        /// <summary>
        /// Same drag mapping as border1_MouseMove, but it clamps instead of snapping and adds 1 to
        /// the computed start row.
        /// </summary>
        private void dataListView_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.drag)
            {
                this.rollerVerticalPosition = e.GetPosition(null).Y - 150;
                if (this.rollerVerticalPosition < 20.0)
                {
                    this.rollerVerticalPosition = 20.0; ;
                }
                if (this.rollerVerticalPosition > this.border1.Height - 20.0)
                {
                    this.rollerVerticalPosition = this.border1.Height - 20.0;
                }

                if (this.previousRollerVerticalPosition != this.rollerVerticalPosition)
                {
                    this.memoryStartingPoint = 1 + (int)((SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows) * (this.rollerVerticalPosition - 20.0) / (this.border1.Height - 3));
                    this.previousRollerVerticalPosition = this.rollerVerticalPosition;
                    this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
                    if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
                    {
                        this.fillList();
                    }
                }
            }
        }

        /// <summary>
        /// Only a change in the horizontal offset redraws the separators, because vertical
        /// scrolling moves no columns.
        /// </summary>
        private void dataListView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The ScrollViewer comes from the list's template; GetDescendantByType returns null if
            // none is found.
            ScrollViewer scrollviewer = GetDescendantByType(this.dataListView, typeof(ScrollViewer)) as ScrollViewer;

            this.scrollerVerticalOffset = scrollviewer.VerticalOffset;
            this.scrollerHorizontalOffset = scrollviewer.HorizontalOffset;

            if (this.previousScrollerHorizontalOffset != this.scrollerHorizontalOffset)
            {
                this.getSizesAndDrawTheverticalLines();
            }
            this.previousScrollerHorizontalOffset = this.scrollerHorizontalOffset;
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose runtime type is
        /// exactly the given type, so subclasses do not match. Returns null when nothing matches.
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
            // ApplyTemplate builds a templated element's visual children first, so the search can
            // reach parts that have not been generated yet.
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
        /// Scrolls by wheel delta: one row per event, plus 20 more past 200 and 1000 more past 400
        /// in either direction. For example, a delta of -480 moves down 1021 rows before clamping.
        /// </summary>
        private void label1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                this.memoryStartingPoint++;
                if (e.Delta < -200)
                {
                    this.memoryStartingPoint += 20;
                }
                if (e.Delta < -400)
                {
                    this.memoryStartingPoint += 1000;
                }
                if (this.memoryStartingPoint > SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows)
                {
                    this.memoryStartingPoint = SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows;
                }
            }
            else
            {
                this.memoryStartingPoint--;
                if (e.Delta > 200)
                {
                    this.memoryStartingPoint -= 20;
                }
                if (e.Delta > 400)
                {
                    this.memoryStartingPoint -= 1000;
                }
                if (this.memoryStartingPoint < 1)
                {
                    this.memoryStartingPoint = 1;
                }
            }
            this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
            if (this.rollerVerticalPosition > this.border1.Height - 20.0)
            {
                this.rollerVerticalPosition = this.border1.Height - 20.0;
            }
            this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
            if (this.previousMemoryStartingPoint != this.memoryStartingPoint)
            {
                this.fillList();
            }
        }

        private void label1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.drag = false;
        }

        /// <summary>
        /// Replaces the list's view with a fresh GridView, one column per data column. Each column
        /// is bound by indexer path to position columnIndex of the row arrays from ArrayVisitor.
        /// columnNames and labelsWidth must have at least as many entries as there are data
        /// columns.
        /// </summary>
        private void Bindng2DArrayToListview(ListView listview, string[,] data, string[] columnNames)
        {
            // Create the GridView
            GridView gridView = new GridView();

            // Create columns for the GridView and bind them to the array columns (index)
            for (int columnIndex = 0; columnIndex < data.GetLength(1); columnIndex++)
            {
                GridViewColumn column = new GridViewColumn();
                column.Header = columnNames[columnIndex];
                // Column widths come from the measured headings, so they line up with the
                // separator lines drawn in mainGrid.
                column.Width = this.labelsWidth[columnIndex];
                // The binding path "[i]" reads element i of each string array row.
                column.DisplayMemberBinding = new Binding("[" + columnIndex + "]");
                gridView.Columns.Add(column);
                // Each header gets its own style with a black background and white text.
                Style liststyle = new Style();
                liststyle.Setters.Add(new Setter(GridViewColumnHeader.BackgroundProperty, Brushes.Black));
                liststyle.Setters.Add(new Setter(GridViewColumnHeader.ForegroundProperty, Brushes.White));
                column.SetValue(GridViewColumn.HeaderContainerStyleProperty, liststyle);
            }

            // Add data source
            ArrayVisitor visitor = new ArrayVisitor(data);

            // Assign view and data source to the listview
            listview.View = gridView;
            listview.ItemsSource = visitor;
        }
        // Gives the GridView a datasource of array elements.
        // Each row is an array element with indices equivalent
        // to the order of columns they are bound to.

        #region NestedParentClass

        class ArrayVisitor : IEnumerable<string[]>
        {
            public ArrayVisitor() { }
            private string[,] _data;
            public ArrayVisitor(string[,] data) : this()
            {
                _data = data;
            }
            public string[,] Data
            {
                get { return _data; }
                set { _data = value; }
            }

            /// <summary>
            /// Because this is an iterator, the null check and its exception run on the first
            /// MoveNext, not when GetEnumerator is called.
            /// </summary>
            public IEnumerator<string[]> GetEnumerator()
            {
                if (_data == null)
                    throw new ArgumentException("Data cannot be null.", "Data");
                int columns = _data.GetLength(1); // number of Columns
                for (int row = 0; row < _data.GetLength(0); row++) // rows
                {
                    // Every row is copied into a new array, so the list holds arrays separate from
                    // the two-dimensional source.
                    string[] record = new string[columns];  // record
                    for (int c = 0; c < columns; c++)
                    {
                        record[c] = _data[row, c];
                    }
                    yield return record;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {

                return GetEnumerator();
            }
        }
        #endregion // NestedParentClass

        ~PatterngeneratorStateList()
        {
            GC.Collect();
        }

        /// <summary>
        /// Only the flag and the check marks change here; fill applies the new row label mode on
        /// its next run.
        /// </summary>
        private void menuShowTime_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.showTime = true;
            this.menuShowTime.Header = "√ Show Time";
            this.menuShowsamples.Header = "  Show Samples";
        }

        private void menuShowsamples_Click(object sender, RoutedEventArgs e)
        {
            PatternGenerator.showTime = false;
            this.menuShowsamples.Header = "√ Show Samples";
            this.menuShowTime.Header = "  Show Time";
        }

        /// <summary>
        /// Places stateMenu near the right-click point, held within the screen label's height and
        /// at least 300 pixels from its right edge, using fixed offsets.
        /// </summary>
        private void labelScreen_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(null);
            double mouseYPosition = position.Y - 44;
            if (mouseYPosition > this.labelScreen.Height)
            {
                mouseYPosition = this.labelScreen.Height;
            }
            double mouseXPosition = e.GetPosition(null).X - 14;
            if (mouseXPosition > this.labelScreen.Width - 300)
            {
                mouseXPosition = this.labelScreen.Width - 300;
            }
            this.stateMenu.Margin = new Thickness(mouseXPosition, mouseYPosition - 140, 0, 0);
            this.stateMenu.Visibility = Visibility.Visible;
        }

        private void stateMenu_MouseLeave(object sender, MouseEventArgs e)
        {
            this.stateMenu.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Centres the trigger sample by starting half a screen of rows before
        /// memoryPreTriggerFill, but no earlier than 1. For example, 500 with 29 rows starts at
        /// 486. The offset is published and the roller moved, and the table itself is redrawn on
        /// the next update tick.
        /// </summary>
        private void goToTrigger_Click(object sender, RoutedEventArgs e)
        {
            this.memoryStartingPoint = PatternGenerator.memoryPreTriggerFill - PatterngeneratorStateList.numberOfVisibleRows / 2;
            if (this.memoryStartingPoint < 1)
            {
                this.memoryStartingPoint = 1;
            }
            PatternGenerator.memoryOffset = this.memoryStartingPoint;
            this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
            this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
        }

        /// <summary>
        /// Same as goToTrigger_Click, but centred on PatternGenerator.memoryLocationOfRefLine.
        /// </summary>
        private void goToReference_Click(object sender, RoutedEventArgs e)
        {
            this.memoryStartingPoint = PatternGenerator.memoryLocationOfRefLine - PatterngeneratorStateList.numberOfVisibleRows / 2;
            if (this.memoryStartingPoint < 1)
            {
                this.memoryStartingPoint = 1;
            }
            PatternGenerator.memoryOffset = this.memoryStartingPoint;
            this.rollerVerticalPosition = 20.0 + (this.border1.Height - 3) * 1 * this.memoryStartingPoint / (SignalGenerator.memorySize - PatterngeneratorStateList.numberOfVisibleRows);
            this.roll.Margin = new Thickness(0, this.rollerVerticalPosition, 12, 0);
        }
    }
}

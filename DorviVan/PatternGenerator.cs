/*
 * Holds the state and named controls of the pattern generator window, and its constructor builds
 * that state in a fixed order. It first sets the top clock rate and, for the 32-channel build, the
 * channel, group and list-box capacities. Only then does it allocate the per-channel, per-group,
 * per-item and per-sample arrays from those capacities, which is why the capacity step must come
 * first. It then runs hardware setup and reset, and ties update to the refresh timer until the
 * window closes. Most arrays are public static, so every instance and any class reading them
 * through the class name see the same objects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorviVan
{
    public partial class PatternGenerator : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Static, so one value is shared by every PatternGenerator and by any code that reads it
        /// through the class name.
        /// </summary>
        public static string unit = "s";

        public static bool samplingClockActive = true;
        /// <summary>
        /// Each of these three flags starts false because it is set by a press or drag, not at
        /// construction.
        /// </summary>
        bool externalClockRateIsPressed = false, clockRateIsPressed = false, minimemoryIsMoving = false;
        /// <summary>
        /// An index into sample memory, not a pixel position, so it stays valid when zoom or scroll
        /// changes.
        /// </summary>
        public static int memoryLocationOfRefLine = 0;
        int memoryShiftToFindTheRequiredEdge = 0;
        public static int unitFactor = 3;

        /// <summary>
        /// Both start at zero and, being static, keep whatever value the last writer left across
        /// window instances.
        /// </summary>
        public static int memoryPreTriggerFill = 0;
        public static int memoryPreMarkerA = 0;

        /// <summary>
        /// Only the channel id column counts as added at start, and the other optional columns are
        /// off.
        /// </summary>
        bool chIdColumnAdded = true, chStatusColumnAdded = false;
        bool triggerPatternAColumnAdded = false, triggerPatternEdgeAColumnAdded = false;
        bool invertClock = false, previousInverClock = false;
        /// <summary>
        /// All three channels start at 255, so the clock colour begins as white until something
        /// writes new values.
        /// </summary>
        public static byte redColorClock = 255, greenColorClock = 255, blueColorClock = 255;

        double mousePositionY = 0.0;

        /// <summary>
        /// Drag-to-resize state: the item being resized, the pointer start, the item's size before
        /// the drag, and flags for whether a resize is active and its direction has been settled.
        /// </summary>
        int resizingIndex = 0;
        double resizingAmount = 0.0;
        double initialResizingPoint = 0;
        int itemSizeBeforeResizing = 0;
        bool resizing = false;
        bool resizingDirectionIsFound = false;
        bool resizingIstakingPlace = false;

        /// <summary>
        /// Source and target list positions for a channel being dragged to a new place in the list.
        /// </summary>
        int indexOfChannelToBeMoved = 0;
        int indexOfDestinationOfChannelToBeMoved = 0;

        bool v1ColumnIsAdded = false, v2ColumnIsAdded = false, markerRefColumnIsAdded = false;
        bool edittextBoxesAreGood = false, doEditing = false;
        bool movingMiniRefLine = false, settingsAreRecalled = false;

        /// <summary>
        /// Allocated in the constructor with one entry per list-box item,
        /// maxNumberOfItemsInTheListBox in all.
        /// </summary>
        int[] itemSize;

        /// <summary>
        /// Allocated with one more slot than there are list-box items, so index
        /// maxNumberOfItemsInTheListBox is still in range.
        /// </summary>
        public static int[] inThisPositionIs;
        /// <summary>
        /// Sized from the channel-name list box height minus 3, truncated to int. A height of 500
        /// gives 497 entries, which is why it can only be allocated after InitializeComponent has
        /// loaded that height.
        /// </summary>
        int[] inThisVerticalCoordinatesIs;
        public static int[] itemHeight;

        int[] indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames;
        public static string[] groupNames;
        public static string[] defaultGroupNames;
        public static bool[] groupIsAddedToThePlotterWindow;
        public static string[] channelsIntheAddChannelsListBox;
        bool isThisGroupAProtocol = false;
        /// <summary>
        /// Per-channel string tables, each given maxNumberOfChannels slots in the constructor and
        /// starting as null entries.
        /// </summary>
        public static string[] modifiedChannelNames;
        public static string[] channelsFormula;
        public static string[] channelNames;
        public static string[] triggerPatternA;
        public static string[] triggerPatternEdgeA;
        public static bool[] isTheChannelDisplayed;
        /// <summary>
        /// A two-dimensional table of groups by channels, maxNumberOfGroups rows of
        /// maxNumberOfChannels ints, all zero after allocation.
        /// </summary>
        public static int[,] groups;
        public static bool[] isTheGroupDisPlayed;
        public static int[] numberOfelementsInTheGroup;
        public static int[] plotterList;
        /// <summary>
        /// Same groups-by-channels shape as groups, but holding strings, so every cell is null
        /// until filled.
        /// </summary>
        public static string[,] protocol;
        public static int[] protocolCode;
        public static bool[] isGroupDisplayedInAnalogFormat;

        /// <summary>
        /// Per-group protocol decode settings, one slot per group. The bool arrays start false and
        /// the int arrays start at zero when the constructor allocates them.
        /// </summary>
        public static int[] SPINumberOfBitsToDecode;
        public static int[] SPIStartAtClockEdgeToDecode;
        public static int[] SPIClockCyclesBetweenWords;
        public static bool[] isTheGroupAProtocol;
        public static bool[] isSPIChipSelectActiveHigh;
        public static bool[] isSPIMSBIstransferedFirst;
        public static bool[] isSPIModeRisingClock;
        public static bool[] isProtocolSynchedWithEnable;
        public static bool[] oneWireDataTransferRateIsStandard;
        public static bool[] I2CdecodeCommandBytes;
        public static bool[] SIMGuardTimeIsOneBit;
        public static bool[] SIMConventionIsDirect;
        public static int[] SIMBaudRate;
        public static bool[] SIMReportParityErrors;

        /// <summary>
        /// Per-group display-format flags, all false after allocation. The shown code does not
        /// force only one format per group to be true.
        /// </summary>
        public static bool[] isTheGroupBuilt;
        public static bool[] isGroupDisplayedInBinaryFormat;
        public static bool[] isGroupDisplayedInASCIIFormat;
        public static bool[] isGroupDisplayedInOctalFormat;
        public static bool[] isGroupDisplayedInHTMLFormat;
        public static bool[] isGroupDisplayedInHexFormat;
        public static bool[] isGroupDisplayedInDecimalFormat;
        public static bool[] isGroupDisplayedIn2sComplementFormat;
        public static bool[] isMsbMsb;
        public static bool[] addGroup;
        public static bool[] addSignal;
        public static bool[] removeGroup;
        public static bool[] removeSignal;
        bool groupsAreMade = false;

        /// <summary>
        /// Allocated at twice the sample memory size, so with a memorySize of 4096 it holds 8192
        /// flags.
        /// </summary>
        bool[] selectedBits;
        bool logic = false;

        bool signalColumnOnly = false;

        bool refLineIsOffScreen = false, previousRefLineIsOffScreen = true;
        double previousRefLineXPosition = 0.0;

        bool addGroupWindow = false;
        bool addSignalWindow = false;
        bool addProtocolWindow = false;
        /// <summary>
        /// Per-item colour state, one byte per channel per list-box item. redC, greenC and blueC
        /// are private copies of the same size, separate from the public static arrays.
        /// </summary>
        public static bool[] dimColorChange;

        public static byte[] redColor;
        public static byte[] greenColor;
        public static byte[] blueColor;
        byte[] redC;
        byte[] greenC;
        byte[] blueC;

        /// <summary>
        /// One shared rename box and list item, built here and reused for every rename. Its event
        /// handlers are attached once in the constructor.
        /// </summary>
        TextBox textBoxRename = new TextBox();
        ListBoxItem itemForTheRenameTextBox = new ListBoxItem();
        bool alternate = false;

        /// <summary>
        /// Static time values shared across instances; timeOrigin and timeEnd have no initializer
        /// and so start at 0.0.
        /// </summary>
        public static double timeOriginAtTheClickOfTheMouseLeftButton = 0.0;
        bool positionIsTakingPlace = false;
        public static double timeOrigin, timeEnd;
        public static double logicZoomFactor = 2000.0;
        public static double spanTime = 0.5;
        double listBoxesMouseVerticalPosition = 0.0, previousListBoxesMouseVerticalPosition = 0.0;

        /// <summary>
        /// Text shown on an item's toggle: "-" when it can be contracted and "+" when it can be
        /// expanded.
        /// </summary>
        string contractSign = "-", expandSign = "+";
        string chTitle, selectedName;
        /// <summary>
        /// Both lines are created with the window, so they exist before anything positions them.
        /// </summary>
        Line triggerLine = new Line(), RefLine = new Line();
        /// <summary>
        /// new Line[9] creates only the array, and all nine elements stay null until code assigns
        /// Line objects to them.
        /// </summary>
        Line[] vertical = new Line[9];
        ScrollViewer _listboxScrollViewer = null;

        /// <summary>
        /// Three fixed colours from hex strings. The brushes and rang fields below stay null until
        /// the constructor wraps r1, r2 and r3 in SolidColorBrush objects.
        /// </summary>
        private ColorPicker c = new ColorPicker();
        private Color r1 = ColorConverter.getColor("#303030");
        private Color r2 = ColorConverter.getColor("#404040");
        private Color r3 = ColorConverter.getColor("#a0a0a0");
        private SolidColorBrush brush1, brush2, brush3;
        private Brush rang1, rang2, rang3;

        bool externalCk = false;
        bool selectionFromListBoxesIsInitiated = false;
        /// <summary>
        /// The clock rate starts at 100000000.0 within the 100000 to maxClockRate range. The
        /// constructor overwrites maxClockRate according to the calibration flags.
        /// </summary>
        double clockRate = 100000000.0, previousClockrate = 1.0;
        int minClockRate = 100000;
        int maxClockRate = 100000000;
        int initialZoomfactor = 0;
        /// <summary>
        /// Positions kept as fractions rather than pixels or samples, 0.25 and 0.5 here.
        /// </summary>
        double startingTriggerPositionNormalized = 0.25;
        double startingRefPositionNormalized = 0.5;
        /// <summary>
        /// Sample memory range bounds, both starting at zero.
        /// </summary>
        int fromMemory = 0, toMemory = 0;
        double verticalDeltaFromDefault = 0.0;
        string previousTime = "";
        bool runPattern = true;
        int itemChosen;
        /// <summary>
        /// These flags start true, apart from renameIsPressed, which starts false.
        /// </summary>
        bool colorIsDone = true, isRenameDone = true, isColorHighLightDone = true, renameIsPressed = false;

        int listBoxSelectionIndex;
        int previousListBoxSelectionIndex;
        int renameSelectionIndex;
        /// <summary>
        /// The starting highlight colour is pure green: red 0, green 255, blue 0.
        /// </summary>
        byte rC = 0, gC = 255, bC = 0;

        double borderMiniRefHorzitontalPosition = 0.0;
        bool pasting = false;
        /// <summary>
        /// A row height in pixels, also used to size the rename text box so it fits a list row.
        /// </summary>
        int defaultListBoxHeight = 28;
        /// <summary>
        /// A fixed starting plotter width in pixels, with previousPlotterWidth set to 0 so the
        /// first comparison sees a change.
        /// </summary>
        int plotterFullWidth = 1115, previousPlotterWidth = 0;
        int columnSelection = 0;
        int protocoloIndex = 0;

        /// <summary>
        /// Only listBoxChannelsWidth has an initializer (40). The other widths are fields, so they
        /// start at 0.
        /// </summary>
        int vmarkerAWidth, v1Width, v2Width, vTWidth, chStatusWidth, triggerPatternAWidth, triggerPatternEdgeAWidth, listBoxChannelsWidth = 40;
        int whichOneToUpdate;
        int previousMaxNumberOfPixelsCharactersInThedataFormat;

        bool previousSynchronizedSampling = true;

        bool mouseInTheBufferLabelIsPressedDown = false;
        int initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel = 0, finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel = 0;
        /// <summary>
        /// previousmathWindow has no initializer and, as a field, starts false.
        /// </summary>
        bool doNotChangeTheSynchStatus = false, previousmathWindow;

        int initialEditPoint = 0;
        int copyLength = 0;
        int indexOfTheItemThatIsBeingEdited = 0;
        int copyStartingPoint = 0;

        /// <summary>
        /// Channels by samples, one bool per sample per channel. With 32 channels and a memorySize
        /// of 1,048,576 this is 32 MiB, since .NET stores each bool array element in a byte.
        /// </summary>
        public static bool[,] dataBits;
        bool[] tempBits;
        bool[] tempBitsCopy;

        /// <summary>
        /// Static and reallocated by every constructor call, so opening a second window replaces
        /// the array seen by the first.
        /// </summary>
        static uint[] signalInThememoryForThePatternGenerator;

        /// <summary>
        /// Named element references. InitializeComponent fills them through the component
        /// connector, and they stay null until then.
        /// </summary>
        internal DorviVan.PatternGenerator pattern;
        
        internal System.Windows.Controls.Grid mainGrid;
        
        internal System.Windows.Controls.Border border5;
        
        internal System.Windows.Controls.Border border2;
        
        internal System.Windows.Controls.Border border3;

        /// <summary>
        /// Named element of the type shown; set by InitializeComponent like the others.
        /// </summary>
        internal DorviVan.PatterngeneratorStateList plsl;
        
        internal System.Windows.Controls.Border miniBufferBorder;
        
        internal System.Windows.Controls.Label labelMemory;
        
        internal System.Windows.Controls.Label LabelMiniRef;
        
        internal System.Windows.Controls.Label labelBufferPosition;
        
        internal System.Windows.Controls.Border borderMiniRef;
        
        internal System.Windows.Controls.StackPanel stackPanelListBoxLabels;
        
        internal System.Windows.Controls.Label labelClockChannelHeading;
        
        internal System.Windows.Controls.Label labelClockSignalHeading;
        
        internal System.Windows.Controls.Label labelClockStatusHeading;
        
        internal System.Windows.Controls.Label labelClockTriggerPatternAHeading;
        
        internal System.Windows.Controls.Label labelClockTriggerPatternEdgeAHeading;
        
        internal System.Windows.Controls.Label labelClockValueAtRefHeading;
        
        internal System.Windows.Controls.Label labelClockValueAtTriggerHeading;
        
        internal System.Windows.Controls.Label labelClockValueAtT1Heading;
        
        internal System.Windows.Controls.Label labelClockValueAtT2Heading;
        
        internal System.Windows.Controls.ListBox listBoxAtTheRight;
        
        internal System.Windows.Controls.StackPanel stackPannelClockrate;
        
        internal System.Windows.Controls.StackPanel stackPannelClockRateTextBox;
        
        internal System.Windows.Controls.TextBox textBoxClockrate;
        
        internal System.Windows.Controls.StackPanel stackPannelExternalClockrate;
        
        internal System.Windows.Controls.StackPanel stackPannelExternalClockRateTextBox;
        
        internal System.Windows.Controls.TextBox textBoxExternalClockrate;
        
        internal System.Windows.Controls.Grid plotterGrid;

        /// <summary>
        /// Named elements of the types shown; set by InitializeComponent like the others.
        /// </summary>
        internal DorviVan.patternPlotter pp;

        internal DorviVan.patternGeneratorrMouse m;
        
        internal System.Windows.Controls.Label labelSpan;
        
        internal System.Windows.Controls.Button buttonSynchronized;
        
        internal System.Windows.Controls.Button buttonAsynchronized;
        
        internal System.Windows.Controls.Button buttonInvertClock;
        
        internal System.Windows.Controls.StackPanel stackPanelListBoxes;
        
        internal System.Windows.Controls.ListBox listBoxChannels;
        
        internal System.Windows.Controls.ListBox listBoxChannelNames;
        
        internal System.Windows.Controls.ListBox listBoxChannelStatus;
        
        internal System.Windows.Controls.ListBox listBoxChannelTriggerPatternA;
        
        internal System.Windows.Controls.ListBox listBoxChannelTriggerPatternEdgeA;
        
        internal System.Windows.Controls.ListBox listBoxValueAtRef;
        
        internal System.Windows.Controls.ListBox listBoxValueAtTrigger;
        
        internal System.Windows.Controls.ListBox listBoxValueAtT1;
        
        internal System.Windows.Controls.ListBox listBoxValueAtT2;
        
        internal System.Windows.Controls.StackPanel stackPanelCk;
        
        internal System.Windows.Controls.Label labelClockChannel;
        
        internal System.Windows.Controls.Label labelClockSignal;
        
        internal System.Windows.Controls.Label labelClockStatus;
        
        internal System.Windows.Controls.Label labelClockTriggerPatternA;
        
        internal System.Windows.Controls.Label labelClockTriggerPatternEdgeA;
        
        internal System.Windows.Controls.Label labelClockValueAtRef;
        
        internal System.Windows.Controls.Label labelClockValueAtTrigger;
        
        internal System.Windows.Controls.Label labelClockValueAtT1;
        
        internal System.Windows.Controls.Label labelClockValueAtT2;
        
        internal System.Windows.Controls.StackPanel stackPanelUtilityButtons;
        
        internal System.Windows.Controls.Button resetBotton;
        
        internal System.Windows.Controls.Button buttonStateWaveform;
        
        internal System.Windows.Controls.Button buttonSavePlot;
        
        internal System.Windows.Controls.Button buttonRecallPlot;
        
        internal System.Windows.Controls.Button saveSettings;
        
        internal System.Windows.Controls.Button buttonRecallSettings;
        
        internal System.Windows.Controls.Button buttonPrint;
        
        internal System.Windows.Controls.Button buttonHelp;
        
        internal System.Windows.Controls.Border borderLabel;
        
        internal System.Windows.Controls.Border borderScreen;
        
        internal System.Windows.Controls.Border borderListBoxes;
        
        internal System.Windows.Controls.Menu dataFormatMenu;
        
        internal System.Windows.Controls.MenuItem analogOption;
        
        internal System.Windows.Controls.MenuItem binaryOption;
        
        internal System.Windows.Controls.MenuItem HexlOption;
        
        internal System.Windows.Controls.MenuItem DecimalOption;
        
        internal System.Windows.Controls.MenuItem ASCOption;
        
        internal System.Windows.Controls.MenuItem octalOption;
        
        internal System.Windows.Controls.MenuItem HTMLOption;
        
        internal System.Windows.Controls.MenuItem twosComplimentOption;
        
        internal System.Windows.Controls.MenuItem MSBMSBption;
        
        internal System.Windows.Controls.MenuItem MSBLSBOption;
        
        internal System.Windows.Controls.Menu columnMenu;
        
        internal System.Windows.Controls.MenuItem menuChID;
        
        internal System.Windows.Controls.MenuItem menuMarker1;
        
        internal System.Windows.Controls.MenuItem menuMarker2;
        
        internal System.Windows.Controls.MenuItem MenuMarkerA;
        
        internal System.Windows.Controls.StackPanel stackPanelTimelabels;
        
        internal System.Windows.Controls.Label labelOffsetTime;
        
        internal System.Windows.Controls.Label labelTime1;
        
        internal System.Windows.Controls.Label labelTime2;
        
        internal System.Windows.Controls.Label labelTime3;
        
        internal System.Windows.Controls.Label labelTime4;
        
        internal System.Windows.Controls.Label labelTime5;
        
        internal System.Windows.Controls.Label labelTime6;
        
        internal System.Windows.Controls.Label labelTime7;
        
        internal System.Windows.Controls.Label labelTime8;
        
        internal System.Windows.Controls.Label labelTime9;
        
        internal System.Windows.Controls.Menu chOptionMenu;
        
        internal System.Windows.Controls.MenuItem menuAddInterpreter;
        
        internal System.Windows.Controls.MenuItem menuRename;
        
        internal System.Windows.Controls.MenuItem RemoveCh;
        
        internal System.Windows.Controls.MenuItem menuColor;
        
        internal System.Windows.Controls.MenuItem dataFormat;
        
        internal System.Windows.Controls.MenuItem MSBOnTopption;
        
        internal System.Windows.Controls.MenuItem LSBOnTopOption;
        
        internal System.Windows.Controls.MenuItem menuAddColumn;
        
        internal System.Windows.Controls.MenuItem menuSignalColumnOnly;
        
        internal System.Windows.Controls.MenuItem menuRemoveAll;
        
        internal System.Windows.Controls.MenuItem menuExpandAll;
        
        internal System.Windows.Controls.MenuItem menuCollapseAll;
        
        internal System.Windows.Controls.Menu removeAndAddColumnsMenu;
        
        internal System.Windows.Controls.MenuItem removeTheColumn;
        
        internal System.Windows.Controls.MenuItem addExtraColumns;
        
        internal System.Windows.Controls.Menu plotterMenu;
        
        internal System.Windows.Controls.MenuItem menuMarkers1and2;
        
        internal System.Windows.Controls.MenuItem MenuMarkerRef;
        
        internal System.Windows.Controls.MenuItem menuShowTime;
        
        internal System.Windows.Controls.MenuItem menuShowsamples;
        
        internal System.Windows.Controls.MenuItem goToReference;
        
        internal System.Windows.Controls.Menu editrMenu;
        
        internal System.Windows.Controls.MenuItem menuResetToLow;
        
        internal System.Windows.Controls.MenuItem menuResetToHigh;
        
        internal System.Windows.Controls.MenuItem menuCopy;
        
        internal System.Windows.Controls.MenuItem menuPaste;
        
        internal System.Windows.Controls.MenuItem menuMath;
        
        internal System.Windows.Controls.StackPanel stackPanelMemory;
        
        internal System.Windows.Controls.Label labelFrom;
        
        internal System.Windows.Controls.TextBox textBoxInitialMemory;
        
        internal System.Windows.Controls.Label labelTo;
        
        internal System.Windows.Controls.TextBox textBoxEndingMemory;
        
        internal System.Windows.Controls.Border border1;
        
        internal System.Windows.Controls.Label labelSampleRate;
        
        internal System.Windows.Controls.Button buttonGoToThebeginningOfTheMemory;
        
        internal System.Windows.Controls.Button buttonGoToTheEndOfTheMemory;
        
        internal System.Windows.Controls.StackPanel stackPanel1;
        
        internal System.Windows.Controls.Button buttonHome;
        
        internal System.Windows.Controls.Button zoomPlus;
        
        internal System.Windows.Controls.Button zoomMinus;
        
        internal System.Windows.Controls.Button nextRisingEdge;
        
        internal System.Windows.Controls.Button nextFallingEdge;
        
        internal System.Windows.Controls.Button lastRisingEdge;
        
        internal System.Windows.Controls.Button lastFallingEdge;
        
        internal System.Windows.Controls.Button buttonSamplesOrTime;
        
        internal System.Windows.Controls.Border border4;
        
        internal System.Windows.Controls.Border border6;
        
        internal System.Windows.Controls.StackPanel stackPanelEdit;
        
        internal System.Windows.Controls.Label labelEditor;
        
        internal System.Windows.Controls.Button buttonEditGroup;
        
        internal System.Windows.Controls.Button buttonEdit;
        
        internal System.Windows.Controls.Button buttonMath;
        
        internal System.Windows.Controls.Button buttonLoadDataCapturedByLogicAnalyzer;
        
        internal System.Windows.Controls.Border borderTitleBar;
        
        internal System.Windows.Controls.StackPanel stackPanelresizingTheWindow;
        
        internal System.Windows.Controls.Image imageIcon;
        
        internal System.Windows.Controls.Label labelModelNumber;
        
        internal System.Windows.Controls.Label labelTime;
        
        internal System.Windows.Controls.Button buttonMinimize;
        
        internal System.Windows.Controls.Button buttonXout;
        
        internal System.Windows.Controls.Menu EditorchOptionMenu;
        
        internal System.Windows.Controls.MenuItem EditormenuAddInterpreter;
        
        internal System.Windows.Controls.Button buttonRunPattern;
        
        internal System.Windows.Controls.Button buttonStopPattern;
        
        internal System.Windows.Controls.Button buttonUpdateHardware;
        
        /// <summary>
        /// Set once the component markup has been loaded, so InitializeComponent loads it only once
        /// per instance.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The order inside matters. Elements must exist before they are styled, capacities must be
        /// final before arrays are sized, and arrays must exist before setup and reset run.
        /// </summary>
        public PatternGenerator()
        {
            // Must come first, because every following step reads or writes named elements such as
            // borderTitleBar or listBoxChannelNames.
            InitializeComponent();

            // A positive FreqCode selects 100000000 and zero or negative selects 50000000. Either
            // value can be replaced by the flags that follow.
            if (calibrate.FreqCode > 0)
            {
                maxClockRate = 100000000;
            }
            else
            {
                maxClockRate = 50000000;
            }

            // The 16-channel flag only raises the clock limit and leaves channel and group
            // capacities as they were.
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer) { maxClockRate = 125000000; }
            // The 32-channel flag raises capacities before any array below is allocated. Moving
            // this block after the allocations would leave arrays sized for the old counts.
            if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
            {
                maxClockRate = 125000000;
                maxNumberOfChannels = 32;
                maxNumberOfGroups = 32;
                // Items are the channels in every group plus the channels plus the groups: 32*32 +
                // 32 + 32 = 1088.
                maxNumberOfItemsInTheListBox = maxNumberOfChannels * maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups;
                numberOfCyclesForThegroup = new int[maxNumberOfGroups];
                // Replaces these tables so they have one row per group, each row holding 1000
                // string slots.
                protocolAddress = new string[maxNumberOfGroups, 1000];
                protocolData = new string[maxNumberOfGroups, 1000];
            }
            // For the title bar
            borderTitleBar.Background = (System.Windows.Media.Brush)Menu.titleBackgroundBrush;
            // Builds the heading text from the product name plus a fixed suffix.
            labelModelNumber.Content = Menu.productName + " Pattern Generator";

            // Each rang field ends up holding the same brush object as its brush field, not a
            // copy.
            brush1 = new SolidColorBrush(r1);
            rang1 = brush1;
            brush2 = new SolidColorBrush(r2);
            rang2 = brush2;
            brush3 = new SolidColorBrush(r3);
            rang3 = brush3;

            // Height matches defaultListBoxHeight (28) so the box sits inside one list row. The -2
            // left padding shifts its text slightly left.
            textBoxRename.Height = defaultListBoxHeight;
            textBoxRename.Width = 54;
            textBoxRename.Padding = new Thickness(-2, 4, 0, 0);
            // Attached once here. Since the same text box is reused for each rename, attaching
            // again elsewhere would fire the handlers more than once.
            textBoxRename.TextChanged += textBoxRename_TextChanged;
            textBoxRename.KeyDown += textBoxRename_KeyDown;

            createListBoxesMice();

            // Styling needs the elements from InitializeComponent. The run button gets the on
            // brush, while the heading labels get the off brush.
            buttonLoadDataCapturedByLogicAnalyzer.Background = (System.Windows.Media.Brush)paint.getBrush();
            buttonEditGroup.Background = (System.Windows.Media.Brush)paint.getBrush();
            buttonRunPattern.Background = (System.Windows.Media.Brush)paint.getOnBrush();
            buttonStopPattern.Background = (System.Windows.Media.Brush)paint.getBrush();
            buttonUpdateHardware.Background = (System.Windows.Media.Brush)paint.getBrush();
            labelClockChannelHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockSignalHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockStatusHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockTriggerPatternAHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockTriggerPatternEdgeAHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockValueAtRefHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockValueAtTriggerHeading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockValueAtT1Heading.Background = (System.Windows.Media.Brush)paint.getOffBrush();
            labelClockValueAtT2Heading.Background = (System.Windows.Media.Brush)paint.getOffBrush();

            buttonSamplesOrTime.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonHelp.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            resetBotton.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            zoomMinus.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            zoomPlus.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonHome.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonPrint.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonSavePlot.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonRecallPlot.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            nextFallingEdge.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            nextRisingEdge.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            lastFallingEdge.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            lastRisingEdge.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonStateWaveform.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonGoToThebeginningOfTheMemory.Background = (System.Windows.Media.Brush)paint.getBrush();
            buttonGoToTheEndOfTheMemory.Background = (System.Windows.Media.Brush)paint.getBrush();
            buttonRecallSettings.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            saveSettings.Background = (System.Windows.Media.Brush)paint.getUtilityBrush();
            buttonInvertClock.Background = (System.Windows.Media.Brush)paint.getBrush();

            // Every per-sample buffer is sized from SignalGenerator.memorySize at construction, so
            // later changes to that size do not resize them.
            signalInThememoryForThePatternGenerator = new uint[SignalGenerator.memorySize];
            tempBits = new bool[SignalGenerator.memorySize];
            tempBitsCopy = new bool[SignalGenerator.memorySize];
            // Twice the memory size, matching the field's doubled length.
            selectedBits = new bool[2 * SignalGenerator.memorySize];
            // Per-item arrays use maxNumberOfItemsInTheListBox, which already reflects the
            // 32-channel adjustment when that flag is set.
            dimColorChange = new bool[maxNumberOfItemsInTheListBox];
            redColor = new byte[maxNumberOfItemsInTheListBox];
            greenColor = new byte[maxNumberOfItemsInTheListBox];
            blueColor = new byte[maxNumberOfItemsInTheListBox];
            redC = new byte[maxNumberOfItemsInTheListBox];
            greenC = new byte[maxNumberOfItemsInTheListBox];
            blueC = new byte[maxNumberOfItemsInTheListBox];
            // Reads the list box height set by the markup. The int cast truncates a fractional
            // height.
            inThisVerticalCoordinatesIs = new int[(int)(listBoxChannelNames.Height - 3)];
            modifiedChannelNames = new string[maxNumberOfChannels];
            channelsFormula = new string[maxNumberOfChannels];
            channelNames = new string[maxNumberOfChannels];
            triggerPatternA = new string[maxNumberOfChannels];
            triggerPatternEdgeA = new string[maxNumberOfChannels];
            isTheGroupDisPlayed = new bool[maxNumberOfGroups];
            plotterList = new int[maxNumberOfItemsInTheListBox];
            itemSize = new int[maxNumberOfItemsInTheListBox];
            // One slot more than the item count.
            inThisPositionIs = new int[maxNumberOfItemsInTheListBox + 1];
            itemHeight = new int[maxNumberOfItemsInTheListBox];
            indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames = new int[maxNumberOfGroups];
            groupNames = new string[maxNumberOfGroups];
            defaultGroupNames = new string[maxNumberOfGroups];
            groupIsAddedToThePlotterWindow = new bool[maxNumberOfGroups];
            channelsIntheAddChannelsListBox = new string[maxNumberOfChannels];
            isTheChannelDisplayed = new bool[maxNumberOfChannels];
            numberOfelementsInTheGroup = new int[maxNumberOfChannels];
            isGroupDisplayedInAnalogFormat = new bool[maxNumberOfGroups];
            protocolCode = new int[maxNumberOfGroups];
            SPINumberOfBitsToDecode = new int[maxNumberOfGroups];
            SPIStartAtClockEdgeToDecode = new int[maxNumberOfGroups];
            SPIClockCyclesBetweenWords = new int[maxNumberOfGroups];
            isTheGroupAProtocol = new bool[maxNumberOfGroups];
            isSPIChipSelectActiveHigh = new bool[maxNumberOfGroups];
            isSPIMSBIstransferedFirst = new bool[maxNumberOfGroups];
            isSPIModeRisingClock = new bool[maxNumberOfGroups];
            isProtocolSynchedWithEnable = new bool[maxNumberOfGroups];
            oneWireDataTransferRateIsStandard = new bool[maxNumberOfGroups];
            I2CdecodeCommandBytes = new bool[maxNumberOfGroups];
            SIMGuardTimeIsOneBit = new bool[maxNumberOfGroups];
            SIMConventionIsDirect = new bool[maxNumberOfGroups];
            SIMBaudRate = new int[maxNumberOfGroups];
            SIMReportParityErrors = new bool[maxNumberOfGroups];
            isTheGroupBuilt = new bool[maxNumberOfGroups];
            isGroupDisplayedInBinaryFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedInASCIIFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedInOctalFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedInHTMLFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedInHexFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedInDecimalFormat = new bool[maxNumberOfGroups];
            isGroupDisplayedIn2sComplementFormat = new bool[maxNumberOfGroups];
            isMsbMsb = new bool[maxNumberOfGroups];
            addGroup = new bool[maxNumberOfGroups];
            addSignal = new bool[maxNumberOfChannels];
            removeGroup = new bool[maxNumberOfGroups];
            removeSignal = new bool[maxNumberOfGroups];
            // Zero-filled groups-by-channels tables, rebuilt on every construction.
            groups = new int[maxNumberOfGroups, maxNumberOfChannels];
            protocol = new string[maxNumberOfGroups, maxNumberOfChannels];
            // The largest allocation here, channels times memorySize.
            dataBits = new bool[maxNumberOfChannels, SignalGenerator.memorySize];

            // Runs only after every array above exists.
            arrangeCpldAndUSBSetup();

            Title = Menu.patternTitle;

            // Called after all allocations, so anything it indexes is already allocated.
            reset();

            // From here on, update runs on every refresh raised by the timer.
            timer.refresh += new EventHandler(update);

            // The unsubscribe is wired through Loaded and the host window's Closed event. Without
            // it, the timer's event list would keep a reference to this window and keep calling
            // update after it closes.
            this.Loaded += (sender, e) => {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (sender2, e2) => {
                        // A new EventHandler for the same method on the same object compares equal
                        // to the one added, so this removes the earlier subscription.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }
    }
}

/*
 * Builds the logic analyzer window and sets up the state it shares with the rest of the program,
 * most of it as public static fields that other code can read and set. The constructor first fixes
 * the hardware limits: maximum clock rate, channel count, group count and the list box item count,
 * all based on calibrate and Menu flags. It then styles the controls and allocates every per-item,
 * per-channel and per-group array from those limits, so the limits must be settled before any
 * allocation. It calls reset() only after all arrays exist. Finally it subscribes update to
 * timer.refresh and removes that subscription when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using System.IO.Ports;

using CyUSB;
using System.Printing;

using System.Windows.Media.Effects;
using System.Windows.Threading;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LogicAnalyzer.xaml
    /// </summary>
    public partial class LogicAnalyzer : Window
    {
        #region Used by Entire Project
        /// <summary>
        /// Default width budget for a value shown in a data format, in characters or pixels;
        /// previousMaxNumberOfPixelsCharactersInThedataFormat keeps an earlier value of it for
        /// comparison.
        /// </summary>
        public static int maxNumberOfPixelsCharactersInThedataFormat = 21;
        /// <summary>
        /// One slot for each channel-in-group row, plus one for each channel and one for each
        /// group: 16 * 16 + 16 + 16 = 288. The constructor enlarges it on 32-channel units.
        /// </summary>
        public static int maxNumberOfItemsInTheListBox = 18 * 16;
        public static int minLabelWidth = 45;
        /// <summary>
        /// Count of rows currently in use, as opposed to maxNumberOfItemsInTheListBox, which is the
        /// capacity of the per-item arrays.
        /// </summary>
        public static int numberOfItemsInTheListBox = 0;
        public static int actualPlotterWidth = 850;
        public static int plotterGridLeftHorizontalAlignmentMargin = 270;
        /// <summary>
        /// These defaults match previousWindowWidth and previousWindowHeight, so the size restored
        /// after leaving full screen starts at the default window size.
        /// </summary>
        public static int logicAnalyzerScreenWidth = 1175;
        public static int logicAnalyzerScreenHeight = 720;
        /// <summary>
        /// Static and false by default, so the constructor removes the external trigger button
        /// unless other code sets this to true before the window is built.
        /// </summary>
        public static bool externalTriggerIsAvailable = false;
        #endregion

        #region Signal and Group and Protocol Generation
        /// <summary>
        /// On 32-channel units the constructor raises both group and channel limits to 32; every
        /// group-sized and channel-sized array is allocated from these values afterwards.
        /// </summary>
        public static int maxNumberOfGroups = 16;
        public static int maxNumberOfChannels = 16;
        public static int groupIndexToBeAdded = 0;
        public static int groupIndexToBeRemoved = 0;
        public static int signalIndexToBeAdded = 0;
        public static int signalIndexToBeRemoved = 0;
        public static int numberOfBuiltGroups = 0;

        /// <summary>
        /// One-shot flags that other windows or the timer-driven update can raise and that this
        /// window can act on; they are static so they work without a reference to the window
        /// instance.
        /// </summary>
        public static bool aGroupIsRemoved = false;
        public static bool aSignalIsRemoved = false;
        public static bool resetAndCloseGroupWindow = false;
        public static bool resetAndCloseSignalWindow = false;
        public static bool resetAndCloseProtocolWindow = false;
        public static bool groupIsTakenOutOfTheListBoxes = false;
        public static bool closeGroupWindow = false;
        public static bool closeSignalWindow = false;
        public static bool closeProtocolWindow = false;
        public static bool groupWindowIsAdded = false;
        public static bool protocolWindowIsAdded = false;
        public static bool bringGroupWindowToFront = false;
        public static bool bringProtocolWindowToFront = false;
        public static bool bringSignalWindowToFront = false;
        public static bool signalWindowIsAdded = false;
        public static bool rs232BusMessageHasBeenConveyed = false;
        public static bool canBusMessageHasBeenConveyed = false;
        // Prevents showing Time when the group has been changed
        public static bool showTime = true;
        #endregion

        #region Run Setup
        /// <summary>
        /// Sampling clock in Hz and its period in nanoseconds; the two change together.
        /// </summary>
        public static double clockRate = 100000000;
        /// <summary>
        /// Example: 1e9 / 100000000 Hz gives 10 ns. Keep this value in step with clockRate whenever
        /// either one changes.
        /// </summary>
        public static double clockPeriod = 10;
        /// <summary>
        /// Run mode flags: auto for continuous capture and single for a single capture.
        /// </summary>
        public static bool auto = true;
        public static bool single = false;
        public static bool showStateList = false;
        public static bool fillListBoxes = false;
        public static bool logicStop = false;
        public static bool initialVerticalLinesAdded = false;
        public static bool logicReset = false;
        public static bool historyLogic = false;
        public static bool samplingClockActive = false;
        public static bool synchronizedSampling = false;
        public static bool clockRateIsNotKnown = false;
        public static bool invertClock = false;
        public static bool externalCk = false;
        public static bool clockColorChange = false;
        public static bool updatemarkersInfo = false;
        public static bool resetData = false;
        public static bool updategroupAndSignalWindowsForAChange = false;
        public static bool thelogicWindowHasJustBeenClosed = false;
        public static bool startSavingLogicAnalyzerData = false;
        public static bool autoSavingLogicAnalyzerInProgress = false;
        public static bool dataLogicAnalyzerSavingCanBeDoneNow = false;
        #endregion

        #region Markers
        public static bool addMarkers = false;
        public static bool addRefMarker = false;
        public static int longestNameInPixels = 60;
        #endregion

        #region Scroll Bar
        /// <summary>
        /// A quarter of the generator memory; memory, zoomEnd and memorySpan start from it.
        /// </summary>
        public static int adjustedMemorySizeForTriggering = SignalGenerator.memorySize / 4;
        /// <summary>
        /// C# runs static initializers in the order they are written, so
        /// adjustedMemorySizeForTriggering must stay declared above memory, zoomEnd and memorySpan,
        /// or those fields would read 0.
        /// </summary>
        public static int memory = adjustedMemorySizeForTriggering;
        public static double bufferLabelMouseMovementdelta = 0;
        public static double scrollerOffset = 0;
        /// <summary>
        /// The visible zoom window into the memory, in samples. It starts as the whole span, from 0
        /// to adjustedMemorySizeForTriggering.
        /// </summary>
        public static double zoomOrigion = 0;
        public static double zoomEnd = adjustedMemorySizeForTriggering;
        public static double memoryOffset = 0;
        public static double memorySpan = adjustedMemorySizeForTriggering;
        /// <summary>
        /// Fractions (0 to 1) of the memory span.
        /// </summary>
        public static double triggerPositionInTheMemoryNormalized = 0.25;
        /// <summary>
        /// Example: with a span of 1024 samples, the trigger at 0.25 sits at sample 256 and the
        /// reference at 0.50 sits at sample 512.
        /// </summary>
        public static double refPositionInTheMemoryNormalized = 0.50;
        public static bool refLinePositionMustChangeBeauseOfMini = true;
        public static bool refLineUpdateIsRequired = false;
        #endregion


        private Window logicSpectrumAnalyzer;
        private Window histogram;
        // Save the state of the widow to go back to its previous size
        private bool windowIsMaximized=false;
        // Save the window size before changing to full screen
        private double previousWindowWidth = 1175, previousWindowHeight = 720;

        private double labelWidthShortage = 0;
            private double mainGridHeightShoratge = 0;

            /// <summary>
            /// A single rename box reused for every list box row. Its handlers are attached once in
            /// the constructor, so it must not be recreated.
            /// </summary>
            private TextBox textBoxRename = new TextBox();
        private ListBoxItem itemForTheRenameTextBox = new ListBoxItem();
        private Line triggerLine = new Line(), RefLine = new Line();
        /// <summary>
        /// Grid lines of the plot; the constructor allocates nine of them.
        /// </summary>
        private Line[] vertical;

        double previousRefLineXPosition;
        private string autoSaveFilePostfix = "";
        private string previousTime = "";
        /// <summary>
        /// Text shown on the toggle that contracts or expands a group row.
        /// </summary>
        string contractSign = "-", expandSign = "+";
        private string chTitle;
        private string selectedName;

        private bool refLineIsOffScreen = false, previousRefLineIsOffScreen = true;
        /// <summary>
        /// Has one more slot than the list box capacity (see the constructor), unlike the other
        /// per-item arrays.
        /// </summary>
        public static int[] inThisPositionIs;
        public static int[] itemHeight;
        /// <summary>
        /// minClockRate is 100 kHz. The constructor always overwrites maxClockRate on both
        /// branches, so the 200 MHz initializer never takes effect.
        /// </summary>
        int minClockRate = 100000, maxClockRate = 200000000;
        /// <summary>
        /// Clock threshold for high-speed mode. On 32-channel units it also becomes the maximum
        /// clock rate, and the application-specific 125 MHz variant raises it to 125000000.
        /// </summary>
        int clockThresholdForTheHighSpeedMode = 100000000;
        public static int[] numberOfelementsInTheGroup;
        public static int[] plotterList;
        private bool chIdColumnAdded = true;
        private bool chStatusColumnAdded = false;
        private bool triggerPatternAColumnAdded = false;
        private bool triggerPatternEdgeAColumnAdded = false;

        /// <summary>
        /// Zoom state: timeOrigin to timeEnd is the visible time window, spanTime is its length,
        /// and logicZoomFactor is the current zoom level.
        /// </summary>
        private int initialZoomfactor;
        public static double timeOriginAtTheClickOfTheMouseLeftButton;
        public static double timeOrigin;
        public static double timeEnd;
        public static double logicZoomFactor;
        public static double spanTime;

        /// <summary>
        /// Set while the user drags the trigger line or the reference line in the mini memory view.
        /// </summary>
        bool movingMiniTriggeringLine = false,
             movingMiniRefLine = false;

        /// <summary>
        /// Source and destination rows of a drag that moves a channel.
        /// </summary>
        int indexOfChannelToBeMoved, indexOfDestinationOfChannelToBeMoved;

        public static string unit;
        public static bool highSpeedMode;
        /// <summary>
        /// memoryLocationOfRefLine is a sample index; the normalized reference position is a
        /// fraction of the span.
        /// </summary>
        public static int memoryLocationOfRefLine;
        public static int unitFactor;
        public static int memoryPreTriggerFill;
        public static int memoryPreMarkerA;        

        private bool settingsAreRecalled = false;
        bool previousInverClock = false;
        private bool letTheUserKnowAboutSave = true;
        /// <summary>
        /// Output formats for saving data; text is the default.
        /// </summary>
        private bool saveBinary;
        private bool saveText= true;
        private bool saveMatlab;
        /// <summary>
        /// Auto-save progress: autSaveDataNumber counts the data sets saved so far against
        /// autoSaveNumberOfDataSetsToBeSaved.
        /// </summary>
        private int autSaveDataNumber = 0;
        private int autoSaveNumberOfDataSetsToBeSaved = 1;
        private bool v1ColumnIsAdded;
        private bool v2ColumnIsAdded;
        private bool markerRefColumnIsAdded;
        public static byte redColorClock;
        public static byte greenColorClock;
        public static byte blueColorClock;
        /// <summary>
        /// Per-group settings, each indexed by group number and allocated in the constructor with
        /// length maxNumberOfGroups.
        /// </summary>
        public static bool[] isTheGroupBuilt;
        public static bool[] isTheGroupAProtocol;
        public static bool[] isSPIChipSelectActiveHigh; 
        public static bool[] isSPIModeRisingClock;  
        public static bool[] I2CdecodeCommandBytes;
        public static bool[] SIMGuardTimeIsOneBit;   
        public static bool[] SIMConventionIsDirect;
        public static bool[] oneWireDataTransferRateIsStandard;
        public static bool[] isProtocolSynchedWithEnable;  
        public static bool[] isProtocolCAN2A;     
        public static bool[] IsRS232LogicPolarityIsPositive;  
        public static bool[] isMSBTranferedFirst;
        public static int[] RS232ParityIndex;
        public static int[] RS232ChIndexInProtocol;
        public static bool[] isRS232NumberOfStopBitsIs1;
        public static bool[] isRS232GlitchFiltered;
        private int memoryShiftToFindTheRequiredEdge;
        public static bool[] SIMReportParityErrors;
        public static bool[] isGroupDisplayedInAnalogFormat;
        public static bool[] isGroupDisplayedInBinaryFormat;
        public static bool[] isGroupDisplayedInASCIIFormat;
        public static bool[] isGroupDisplayedInHexFormat;
        public static bool[] isGroupDisplayedInOctalFormat;
        public static bool[] isGroupDisplayedInHTMLFormat;
        public static bool[] isGroupDisplayedInDecimalFormat;
        public static bool[] isGroupDisplayedIn2sComplementFormat;
        /// <summary>
        /// Per-group protocol decoder parameters, also indexed by group.
        /// </summary>
        public static int[] protocolCode;
        public static int[] numberOfBitsToDecode;
        public static int[] SPIStartAtClockEdgeToDecode;
        public static int[] SPIClockCyclesBetweenWords;
        public static bool[] isMsbMsb;
        /// <summary>
        /// Per-channel arrays (isTheChannelDisplayed, channelNames, trigger patterns) are sized by
        /// maxNumberOfChannels. The per-group ones are sized by maxNumberOfGroups.
        /// </summary>
        public static bool[] isTheChannelDisplayed;
        public static bool[] isTheGroupDisPlayed;
        public static bool[] removeGroup;
        public static bool[] removeSignal;
        public static bool[] dimColorChange;
        public static bool[] addGroup;
        public static bool[] addSignal;
        public static int[] baudRate;
        /// <summary>
        /// Colour channels per list box item, sized to maxNumberOfItemsInTheListBox. redC, greenC
        /// and blueC are a second set of the same size.
        /// </summary>
        public static byte[] redColor;
        public static byte[] greenColor;
        public static byte[] blueColor;
        public static string[] modifiedChannelNames;
        public static string[] channelNames;
        public static string[] triggerPatternA;
        public static string[] triggerPatternEdgeA;
        public static string[] groupNames;
        public static string[] defaultGroupNames;
        public static bool[] groupIsAddedToThePlotterWindow;
        public static string[] channelsIntheAddChannelsListBox;
        ColorPicker colorPallet = new ColorPicker();

        /// <summary>
        /// Indexed as [group, channel slot], a 16 by 16 or 32 by 32 table; protocol uses the same
        /// shape.
        /// </summary>
        public static int[,] groups;
        public static string[,] protocol;

        int previousPlotterWidth;
        int defaultListBoxHeight = 28;
        private double verticalDeltaFromDefault;
        /// <summary>
        /// Full plot width in pixels, matched to the main data graph.
        /// </summary>
        int plotterFullWidth = 1115;      //to adapt it to the main data graph
        int columnSelection;

        int protocoloIndex;
        int vmarkerAWidth, v1Width, v2Width, vTWidth, chStatusWidth, triggerPatternAWidth, triggerPatternEdgeAWidth;
        /// <summary>
        /// Default widths, in pixels, of list box columns and rows; defaultListBoxHeight also sets
        /// the rename box height.
        /// </summary>
        int listBoxChannelsWidth = 40;
        int whichOneToUpdate;
        int previousMaxNumberOfPixelsCharactersInThedataFormat;
        
        /// <summary>
        /// Flags that hold which optional windows are requested and whether a selection or
        /// positioning step is in progress, so that handlers do not start the same work twice.
        /// </summary>
        private bool groupsAreMade;
        private bool signalColumnOnly = false;
        private bool addGroupWindow = false;
        private bool addSignalWindow = false;
        private bool addProtocolWindow = false;
        private bool alternate = false;
        double previousClockrate = 1;
        private bool positionIsTakingPlace = false;
        private bool selectionFromListBoxesIsInitiated = false;
        private bool clockRateIsPressed;
        private bool externalClockRateIsPressed; 

        string directoryPath;
        /// <summary>
        /// Each ...Done flag stays true until its edit starts and returns to true when the edit
        /// finishes.
        /// </summary>
        private bool colorIsDone = true;
        private bool isRenameDone = true;
        private bool isColorHighLightDone = true;
        private bool renameIsPressed = false; 
        private bool normal = false;
        private bool previousSynchronizedSampling = true;

        int listBoxSelectionIndex;
        int previousListBoxSelectionIndex;

        /// <summary>
        /// Drag state in the buffer label: mouse-down position, final position, and the press flag
        /// that gates movement.
        /// </summary>
        private bool mouseInTheBufferLabelIsPressedDown = false; 
        private int initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel, finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        /// <summary>
        /// Starting trigger and reference fractions, matching the static defaults of 0.25 and 0.50.
        /// </summary>
        double startingTriggerPositionNormalized = 0.25,
              startingRefPositionNormalized = 0.5;

        int renameSelectionIndex;
        bool addTriggerMarker = false;

        /// <summary>
        /// Row resize state: which row, its size before the drag, the pointer start point, and how
        /// far it has moved.
        /// </summary>
        private int resizingIndex;
        bool resizing = false, resizingDirectionIsFound = false;
        int itemSizeBeforeResizing;
        double resizingAmount, initialResizingPoint;
        private bool resizingIstakingPlace = false;
        private int[] itemSize;

        bool previousHighSpeedMode;
        bool doNotChangeTheSynchStatus;
        private bool minimemoryIsMoving;

        /// <summary>
        /// Horizontal positions of the trigger and reference markers in the mini memory view.
        /// </summary>
        double borderMiniTriggerHorzitontalPosition = 0,
               borderMiniRefHorzitontalPosition = 0;

        double mousePositionY = .0;
        /// <summary>
        /// Track whether the spectrum and histogram windows held in logicSpectrumAnalyzer and
        /// histogram are open.
        /// </summary>
        private bool logicSpectrumAnalyzerIsOn = false, logicHistogramIsOn=false;
        bool[] selectedBits;
        private double previousListBoxesMouseVerticalPosition, listBoxesMouseVerticalPosition;
        /// <summary>
        /// Cached ScrollViewer of the list boxes, used when tracking vertical mouse movement.
        /// </summary>
        private ScrollViewer _listboxScrollViewer;

        private byte[] redC;
        private byte[] greenC;
        private byte[] blueC;

        /// <summary>
        /// Three grey shades from dark to light. The constructor wraps them in brush1 to brush3 and
        /// stores the same instances in rang1 to rang3.
        /// </summary>
        System.Windows.Media.Color r1 = ColorConverter.getColor("#303030"),
                                   r2 = ColorConverter.getColor("#404040"),
                                   r3 = ColorConverter.getColor("#a0a0a0");
        SolidColorBrush brush1;
        SolidColorBrush brush2;
        SolidColorBrush brush3;
        Brush rang1, rang2, rang3;

        /// <summary>
        /// One slot per group, to record where a group chosen for removal sits in the channel name
        /// list box.
        /// </summary>
        int[] indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames;

        private bool isThisGroupAProtocol;

        /// <summary>
        /// The order here matters: limits first, then styling, then array allocation, then reset(),
        /// then the timer subscription.
        /// </summary>
        public LogicAnalyzer()
        {
            InitializeComponent();

            // Because externalTriggerIsAvailable is static, it is read here once, at construction
            // time.
            if (!externalTriggerIsAvailable)
            {
                stackPanelTrigger.Children.Remove(buttonExternalTrigger);
            }
            
            //***************Set up range and ranges
            if (calibrate.FreqCode > 0)
            {
                maxClockRate = 200000000;
            }
            else
            {
                maxClockRate = 100000000;
            }

            // Overrides the FreqCode choice whenever Menu.VNAIsAvailable is set.
            if (Menu.VNAIsAvailable)
                maxClockRate = 100000000;

            // Checked last, so on 32-channel units it overrides both earlier choices. Example:
            // FreqCode 3, VNA present, CH32Bits set and the 125 MHz flag set gives maxClockRate
            // 125000000.
            if (calibrate.CH32Bits)
            {
                if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                    clockThresholdForTheHighSpeedMode = 125000000;

                maxClockRate = clockThresholdForTheHighSpeedMode;
                maxNumberOfChannels = 32;
                maxNumberOfGroups = 32;
                // Example: 32 * 32 + 32 + 32 = 1088 list box slots, up from the default of 288.
                maxNumberOfItemsInTheListBox = maxNumberOfChannels * maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups;
            }

            borderTitleBar.Background = Menu.titleBackgroundBrush;

            labelModelNumber.Content = Menu.productName + " Logic Analyzer";

            brush1 = new SolidColorBrush(r1);
            rang1 = brush1;
            brush2 = new SolidColorBrush(r2);
            rang2 = brush2;
            brush3 = new SolidColorBrush(r3);
            rang3 = brush3;

            // Set before arrangeCpldAndUSBSetup runs below.
            USBDevice.timeOutTime = 30000u;

            // The rename box takes the default row height so it fits over a list box item.
            textBoxRename.Height = defaultListBoxHeight;
            textBoxRename.Width = 54;
            textBoxRename.Padding = new Thickness(-2, 4, 0, 0);
            

            textBoxRename.TextChanged += new TextChangedEventHandler(textBoxRename_TextChanged);
            textBoxRename.KeyDown += new KeyEventHandler(textBoxRename_KeyDown);

            //*********GridLines*************************************  
            vertical = new Line[9];
            // Called after the nine-element vertical array is allocated on the line above.
            getGridLines();

            createListBoxesMice();

            arrangeCpldAndUSBSetup();


            //Color Rectangle button
            buttonAutoSave.Background = paint.getBrush();
            // Themed brushes from paint: getBrush for main buttons, getOffBrush for headings and
            // the stop button, getUtilityBrush for tool buttons.
            buttonAutoSaveCancel.Background = paint.getBrush();
            buttomSignalEditor.Background = paint.getBrush();


            // color the listBox labels
            labelClockChannelHeading.Background = paint.getOffBrush();
            labelClockSignalHeading.Background = paint.getOffBrush();
            labelClockStatusHeading.Background = paint.getOffBrush();
            labelClockTriggerPatternAHeading.Background = paint.getOffBrush();
            labelClockTriggerPatternEdgeAHeading.Background = paint.getOffBrush();
            labelClockValueAtRefHeading.Background = paint.getOffBrush();
            labelClockValueAtTriggerHeading.Background = paint.getOffBrush();
            labelClockValueAtT1Heading.Background = paint.getOffBrush();
            labelClockValueAtT2Heading.Background = paint.getOffBrush();

            //color the utility button
            buttonSamplesOrTime.Background = paint.getUtilityBrush();
            buttonHelp.Background = paint.getUtilityBrush();
            resetBotton.Background = paint.getUtilityBrush();
            stop.Background = paint.getOffBrush();
            zoomMinus.Background = paint.getUtilityBrush();
            zoomPlus.Background = paint.getUtilityBrush();
            buttonHome.Background = paint.getUtilityBrush();
            buttonPrint.Background = paint.getUtilityBrush();
            buttonSavePlot.Background = paint.getUtilityBrush();
            buttonRecallPlot.Background = paint.getUtilityBrush();
            nextFallingEdge.Background = paint.getUtilityBrush();
            nextRisingEdge.Background = paint.getUtilityBrush();
            lastFallingEdge.Background = paint.getUtilityBrush();
            lastRisingEdge.Background = paint.getUtilityBrush();
            goToTrigger.Background = paint.getUtilityBrush();
            comboBoxLogic.Background = paint.getUtilityBrush();
            buttonStateWaveform.Background = paint.getUtilityBrush();
            buttonInvertClock.Background = paint.getBrush();
            buttonGoToThebeginningOfTheMemory.Background = paint.getBrush();
            buttonGoToTheEndOfTheMemory.Background = paint.getBrush();
            buttonRecallSettings.Background = paint.getUtilityBrush();
            saveSettings.Background = paint.getUtilityBrush();
            menuSpectrumAnalyzer.Background = paint.getBrush();
            menuHistogram.Background = paint.getBrush();


            // Sized at twice the quarter memory, which is about half of
            // SignalGenerator.memorySize. Integer division rounds down: a memorySize of 10 gives
            // 10 / 4 = 2, then 2 * 2 = 4.
            selectedBits = new bool[2 * adjustedMemorySizeForTriggering];

            // Every array below takes its length from the limits set above, so on 32-channel units
            // they are all sized for 32 groups and 32 channels.
            dimColorChange = new bool[maxNumberOfItemsInTheListBox];
            redColor = new byte[maxNumberOfItemsInTheListBox];
            greenColor = new byte[maxNumberOfItemsInTheListBox];
            blueColor = new byte[maxNumberOfItemsInTheListBox];
            redC = new byte[maxNumberOfItemsInTheListBox];
            greenC = new byte[maxNumberOfItemsInTheListBox];
            blueC = new byte[maxNumberOfItemsInTheListBox];
            modifiedChannelNames = new string[maxNumberOfChannels];
            channelNames = new string[maxNumberOfChannels];
            triggerPatternA = new string[maxNumberOfChannels];
            triggerPatternEdgeA = new string[maxNumberOfChannels];
            isTheGroupDisPlayed = new bool[maxNumberOfGroups];

            plotterList = new int[maxNumberOfItemsInTheListBox];
            itemSize = new int[maxNumberOfItemsInTheListBox];
            // One longer than the item capacity, for example 289 slots for 288 items.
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
            numberOfBitsToDecode = new int[maxNumberOfGroups];
            SPIStartAtClockEdgeToDecode = new int[maxNumberOfGroups];
            SPIClockCyclesBetweenWords = new int[maxNumberOfGroups];
            isTheGroupAProtocol = new bool[maxNumberOfGroups];
            isSPIChipSelectActiveHigh = new bool[maxNumberOfGroups];
            isMSBTranferedFirst = new bool[maxNumberOfGroups];
            isSPIModeRisingClock = new bool[maxNumberOfGroups];
            isProtocolSynchedWithEnable = new bool[maxNumberOfGroups];
            isProtocolCAN2A = new bool[maxNumberOfGroups];
            oneWireDataTransferRateIsStandard = new bool[maxNumberOfGroups];
            RS232ParityIndex = new int[maxNumberOfGroups];
            RS232ChIndexInProtocol = new int[maxNumberOfGroups];
            IsRS232LogicPolarityIsPositive = new bool[maxNumberOfGroups];
            isRS232NumberOfStopBitsIs1 = new bool[maxNumberOfGroups];
            isRS232GlitchFiltered = new bool[maxNumberOfGroups];
            I2CdecodeCommandBytes = new bool[maxNumberOfGroups];
            SIMGuardTimeIsOneBit = new bool[maxNumberOfGroups];
            SIMConventionIsDirect = new bool[maxNumberOfGroups];
            baudRate = new int[maxNumberOfGroups];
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
            // Both tables use the group count as the first dimension and the channel count as the
            // second.
            groups = new int[maxNumberOfGroups, maxNumberOfChannels];
            protocol = new string[maxNumberOfGroups, maxNumberOfChannels];

            // reset() runs next and can rely on every array above already being allocated.
            Title = Menu.logicTitle;
            // These lines initialize all the windows variables

            reset();

            // Subscribes update to timer.refresh. The subscription is removed only by the Closed
            // handler attached below.
            timer.refresh += new EventHandler(update);

            // For a Window, GetWindow returns the window itself. Removing a new
            // EventHandler(update) works because delegates with the same target and method compare
            // equal, so it detaches the handler added above. Without this step the subscription
            // would outlive the window and keep calling update after close.
            Loaded += (sender, e) =>
            {
                //Find Window of this control
                Window window = Window.GetWindow(this);

                // Set an event in the window to stop calling it when the window is closed   
                if (window != null)
                    window.Closed += (sender2, e2) =>
                    {
                        //stop the asynchronous timer
                        timer.refresh -= new EventHandler(update);

                    };
            };
        }

    }
}

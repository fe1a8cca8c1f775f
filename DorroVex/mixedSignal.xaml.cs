/*
 * Builds the mixed-signal (logic analyser) window and prepares all of its state before any
 * plotting happens. The constructor first writes a few bytes to the USB device and sends them,
 * then sets fixed oscilloscope channel settings and calibrates gains. After that it styles the
 * controls and allocates the per-channel, per-group and per-list-item arrays, most of them public
 * static so other code can read them. Only once those arrays exist does it call reset() and
 * subscribe update to the timer's refresh event. It removes that subscription when the window
 * closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using Microsoft.Win32;
using System;
using System.Windows.Input;
using System.Printing;
using System.Windows.Automation.Provider;

namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        #region variableDeclaration

        string previousTime = "";
        bool shutdown;
        string contractSign = "-";
        string expandSign = "+";
        string chTitle;
        string selectedName;
        /// <summary>
        /// With the default clockRate of 100000000, the ratio between this floor and the internal
        /// clock is 1000.
        /// </summary>
        int minClockRate = 100000; // Hz to Make the mimimum plottable frequency > sampleRate / memorySize
        /// <summary>
        /// This threshold equals the starting value of clockRate, so the window begins exactly at
        /// this limit.
        /// </summary>
        int maxClockThreshold = 100000000; // Beyond this frequency there is no need to pint every sample on the plotter
        int initialZoomfactor;
        int listBoxSelectionIndex;
        int previousListBoxSelectionIndex;
        int resizingIndex;
        int indexOfChannelToBeMoved;
        int indexOfDestinationOfChannelToBeMoved;
        int whichOneToUpdate;
        int previousMaxNumberOfPixelsCharactersInThedataFormat;
        /// <summary>
        /// This is static, so every instance of the window and any other code share one unit
        /// string. Its starting value is nanoseconds.
        /// </summary>
        public static string unit = "ns";
        int memoryShiftToFindTheRequiredEdge;
        public static bool samplingClockActive;
        /// <summary>
        /// One rename TextBox is created per window and reused. Its handlers are attached once in
        /// the constructor, so it must not be replaced with a new instance without re-attaching
        /// them.
        /// </summary>
        TextBox textBoxRename = new System.Windows.Controls.TextBox();
        ListBoxItem itemForTheRenameTextBox = new ListBoxItem();
        ScrollViewer _listboxScrollViewer;
        /// <summary>
        /// The rename TextBox height is taken from this value in the constructor. Changing it
        /// changes both.
        /// </summary>
        int defaultListBoxHeight = 28;
        /// <summary>
        /// This is a fixed pixel width for the plotter. The listBoxChannelsWidth below is a
        /// separate fixed width of 40.
        /// </summary>
        int plotterFullWidth = 1115;
        int previousPlotterWidth;
        int listBoxChannelsWidth = 40;
        int initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        int finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        public static int memoryLocationOfRefLine;
        int renameSelectionIndex;
        int itemSizeBeforeResizing;
        /// <summary>
        /// This starts at 10000, so it differs from any small index on the first comparison against
        /// it.
        /// </summary>
        int previousScopeRangeIndex = 10000;
        public static int unitFactor;
        public static int memoryPreTriggerFill;
        public static int memoryPreMarkerA;

        double previousRefLineXPosition;
        double mousePositionY;
        double resizingAmount;
        double initialResizingPoint;
        /// <summary>
        /// This is a double, unlike the int fields minClockRate and maxClockThreshold. Comparisons
        /// against them promote the int to double.
        /// </summary>
        double clockRate = 100000000d; //internal clockRate
        /// <summary>
        /// It starts at 1, so it differs from clockRate (100000000) until it is first assigned.
        /// </summary>
        double previousClockrate = 1;
        double verticalDeltaFromDefault;
        double listBoxesMouseVerticalPosition; // used to snap each listBoxElementList to its vertical mouse position in the mixedSignalMouse class
        double previousListBoxesMouseVerticalPosition; // only updated when previous event is mouse down.
        public static double timeOriginAtTheClickOfTheMouseLeftButton;
        /// <summary>
        /// This starts at 0.25, below the reference line's starting value of 0.5, so the trigger
        /// begins to the left of the reference in normalized terms.
        /// </summary>
        double startingTriggerPositionNormalized = 0.25;
        double startingRefPositionNormalized = 0.5;
        double borderMiniTriggerHorzitontalPosition;
        double borderMiniRefHorzitontalPosition;
        public static double timeOrigin;
        public static double timeEnd;
        public static double logicZoomFactor;
        public static double spanTime;
        bool refLineIsOffScreen;
        /// <summary>
        /// This starts true while refLineIsOffScreen starts false, so the two flags disagree before
        /// any update.
        /// </summary>
        bool previousRefLineIsOffScreen = true;
        bool chIdColumnAdded = true;
        bool chStatusColumnAdded;
        bool triggerPatternAColumnAdded;
        bool triggerPatternEdgeAColumnAdded;
        bool movingMiniTriggeringLine;
        bool movingMiniRefLine;
        bool settingsAreRecalled;
        bool v1ColumnIsAdded;
        bool v2ColumnIsAdded;
        bool markerRefColumnIsAdded;
        bool isThisGroupAProtocol;
        bool groupsAreMade;
        bool signalColumnOnly;
        bool addGroupWindow;
        bool addSignalWindow;
        bool addProtocolWindow;
        bool alternate;
        bool positionIsTakingPlace;
        bool externalCk;
        bool selectionFromListBoxesIsInitiated;
        bool clockRateIsPressed;
        bool externalClockRateIsPressed;
        /// <summary>
        /// These three completion flags start true, meaning no color, rename or highlight operation
        /// is pending when the window opens.
        /// </summary>
        bool colorIsDone = true;
        bool isRenameDone = true;
        bool isColorHighLightDone = true;
        bool renameIsPressed;

        int columnSelection;
        int protocoloIndex;

        bool[] selectedBits;
        byte[] redC;
        byte[] greenC;
        byte[] blueC;

        bool normal;
        /// <summary>
        /// This starts true. Synchronized sampling is tracked only through this previous value
        /// here.
        /// </summary>
        bool previousSynchronizedSampling = true;
        bool mouseInTheBufferLabelIsPressedDown;
        bool addTriggerMarker;
        bool resizing;
        bool resizingDirectionIsFound;
        bool resizingIstakingPlace;
        bool doNotChangeTheSynchStatus;
        bool minimemoryIsMoving;
        /// <summary>
        /// isDCcoupled starts true and previousIsDCcoupled starts false, so the two disagree at
        /// startup.
        /// </summary>
        bool isDCcoupled = true;
        bool previousIsDCcoupled;
        bool is10X = true;
        bool previousDivideByEight;

        public static byte redColorClock;
        public static byte greenColorClock;
        public static byte blueColorClock;

        int previousDivideByFour = 1000;
        /// <summary>
        /// These static arrays are reallocated by every constructor call. Opening a new window
        /// replaces the arrays any earlier instance was using.
        /// </summary>
        public static string[] modifiedChannelNames;
        public static string[] channelNames;
        public static string[] triggerPatternA;
        public static string[] triggerPatternEdgeA;
        public static string[] groupNames;
        public static string[] defaultGroupNames;
        public static bool[] groupIsAddedToThePlotterWindow;
        public static string[] channelsIntheAddChannelsListBox;
        /// <summary>
        /// Holds channel indexes, indexed as [group, channel]. It is sized maxNumberOfGroups by
        /// maxNumberOfChannels in the constructor.
        /// </summary>
        public static int[,] groups;
        int[] indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames;
        /// <summary>
        /// Has the same [group, channel] shape as groups, but holds strings.
        /// </summary>
        public static string[,] protocol;
        int[] itemSize;
        public static int[] inThisPositionIs;
        public static int[] itemHeight;

        double previousDDSfrequency = 1000;
        public static int[] numberOfelementsInTheGroup;
        public static int[] plotterList;
        
        public static bool[] isTheChannelDisplayed;
        public static int[] protocolCode;
        public static int[] SPINumberOfBitsToDecode;
        public static int[] SPIStartAtClockEdgeToDecode;
        public static int[] SPIClockCyclesBetweenWords;

        public static bool[] isTheGroupBuilt;
        public static bool[] isTheGroupAProtocol;
        public static bool[] isSPIChipSelectActiveHigh;
        public static bool[] isSPIMSBIstransferedFirst;
        public static bool[] isSPIModeRisingClock;
        public static bool[] I2CdecodeCommandBytes;
        public static bool[] SIMGuardTimeIsOneBit;
        public static bool[] SIMConventionIsDirect;
        public static bool[] SIMReportParityErrors;
        public static bool[] oneWireDataTransferRateIsStandard;
        public static bool[] isProtocolSynchedWithEnable;
        public static bool[] isGroupDisplayedInAnalogFormat;
        public static bool[] isGroupDisplayedInBinaryFormat;
        public static bool[] isGroupDisplayedInASCIIFormat;
        public static bool[] isGroupDisplayedInHexFormat;
        public static bool[] isGroupDisplayedInOctalFormat;
        public static bool[] isGroupDisplayedInHTMLFormat;
        public static bool[] isGroupDisplayedInDecimalFormat;
        public static bool[] isGroupDisplayedIn2sComplementFormat;
        public static bool[] isMsbMsb;
        public static bool[] isTheGroupDisPlayed;
        public static bool[] removeGroup;
        public static bool[] removeSignal;
        public static bool[] dimColorChange;
        /// <summary>
        /// Created once with the window and kept for its lifetime.
        /// </summary>
        ColorPicker c = new ColorPicker();
        public static bool[] addGroup;
        public static bool[] addSignal;
        public static int[] SIMBaudRate;
        public static byte[] redColor;
        public static byte[] greenColor;
        public static byte[] blueColor;

        /// <summary>
        /// These three colors are parsed from hex strings once at construction. The brushes built
        /// from them are created in the constructor.
        /// </summary>
        Color r1 = ColorConverter.getColor("#303030");
        Color r2 = ColorConverter.getColor("#404040");
        Color r3 = ColorConverter.getColor("#a0a0a0");

        SolidColorBrush brush1;
        SolidColorBrush brush2;
        SolidColorBrush brush3;
        /// <summary>
        /// These Brush fields are assigned the same objects as brush1, brush2 and brush3. Each pair
        /// refers to one brush instance, not a copy.
        /// </summary>
        Brush rang1;
        Brush rang2;
        Brush rang3;

        Line triggerLine = new Line();
        /// <summary>
        /// Allocated with 9 elements in the constructor just before getGridLines() is called, so
        /// that call always sees a non-null array.
        /// </summary>
        Line[] vertical;
        Line RefLine = new Line();
        

        int vmarkerAWidth;
        int v1Width;
        int v2Width;
        int vTWidth;
        int chStatusWidth;
        int triggerPatternAWidth;
        int triggerPatternEdgeAWidth;
        #endregion variableDeclaration

        public mixedSignal()
        {
            // InitializeComponent must run first, because every named control touched below
            // (borderTitleBar, labelModelNumber, the buttons) is only assigned by it.
            InitializeComponent();

            // Set up parameters for scope acquisition:
            USBDevice.dataOut[1] = 1;
            // Three bytes of the shared dataOut buffer are set before send() is called on the next
            // line. Any byte written after the send is not part of this transfer.
            USBDevice.dataOut[0] = 0;
            USBDevice.dataOut[3] = 51;
            USBDevice.send();
            // The channel 2 setting is fixed here and is not restored afterwards.
            Oscilloscope.ch2VDivIndex = 6; // Fixed at 1V/Div, this is set by bivariant to access the triggering function
            // Channel 1 is switched on only for the gain lookup and calibration calls that follow,
            // then switched off again. Those calls therefore run with ch1On true, while the window
            // itself continues with it false.
            Oscilloscope.ch1On = true;
            Oscilloscope.ch1VDivIndex = 8; // sets the gain to 500mV/Div
            Oscilloscope.timeDiv = 10000; // value in Nanoseconds; set the correct sampling rate.
            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.changeGainsAndCalibrate();
            Oscilloscope.ch1On = false;

            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName + " Mixed Signal";
  
            brush1 = new SolidColorBrush(r1);
            rang1 = brush1;
            brush2 = new SolidColorBrush(r2);
            rang2 = brush2;
            brush3 = new SolidColorBrush(r3);
            rang3 = brush3;
 
            // The timeout is raised before arrangeCpldAndUSBSetup runs, so that setup and all
            // later USB traffic use the new value.
            USBDevice.timeOutTime = 30000;

            // The rename box gets the same height as a default list item so it can sit in place of
            // one. The negative left padding pulls its text two units left.
            textBoxRename.Height = (double)defaultListBoxHeight;
            textBoxRename.Width = 54;
            textBoxRename.Padding = new Thickness( -2, 4, 0, 0);
            // Both handlers are added once here. Adding them again elsewhere would make each
            // keystroke or text change fire them twice.
            textBoxRename.TextChanged += new TextChangedEventHandler(textBoxRename_TextChanged);
            textBoxRename.KeyDown +=new KeyEventHandler(textBoxRename_KeyDown);

            // The array must exist before getGridLines is called.
            vertical = new Line[9];
            getGridLines();

            createListBoxesMice();

            // This runs after the USB timeout is set and after the list boxes are prepared.
            arrangeCpldAndUSBSetup();

            // Control colors come from the paint helper. "Off" brushes are used for the clock
            // heading labels and the stop button, and utility brushes are used for most tool
            // buttons.
            buttonVoltageLess.Background = paint.getBrush();
            buttonVoltageMore.Background = paint.getBrush();

            buttomSignalEditor.Background = paint.getBrush();

            labelClockChannelHeading.Background = paint.getOffBrush();
            labelClockSignalHeading.Background = paint.getOffBrush();
            labelClockStatusHeading.Background = paint.getOffBrush();
            labelClockTriggerPatternAHeading.Background = paint.getOffBrush();
            labelClockTriggerPatternEdgeAHeading.Background = paint.getOffBrush();
            labelClockValueAtRefHeading.Background = paint.getOffBrush();
            labelClockValueAtTriggerHeading.Background = paint.getOffBrush();
            labelClockValueAtT1Heading.Background = paint.getOffBrush();
            labelClockValueAtT2Heading.Background = paint.getOffBrush();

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

            buttonGoToThebeginningOfTheMemory.Background = paint.getBrush();
            buttonGoToTheEndOfTheMemory.Background = paint.getBrush();
            buttonRecallSettings.Background = paint.getUtilityBrush();
            saveSettings.Background = paint.getUtilityBrush();

            // The array holds twice adjustedMemorySizeForTriggering entries. For example, a value
            // of 4096 gives 8192 flags.
            selectedBits = new bool[2*adjustedMemorySizeForTriggering];
            
            // These arrays hold one slot per list box item, indexed 0 to
            // maxNumberOfItemsInTheListBox minus 1.
            dimColorChange = new bool[maxNumberOfItemsInTheListBox];
            redColor = new byte[maxNumberOfItemsInTheListBox];
            greenColor = new byte[maxNumberOfItemsInTheListBox];
            blueColor = new byte[maxNumberOfItemsInTheListBox];

            redC = new byte[maxNumberOfItemsInTheListBox];
            greenC = new byte[maxNumberOfItemsInTheListBox];
            blueC = new byte[maxNumberOfItemsInTheListBox];

            // These four string arrays are per channel. Their elements stay null until assigned
            // elsewhere.
            modifiedChannelNames = new string[maxNumberOfChannels];
            channelNames = new string[maxNumberOfChannels];
            triggerPatternA = new string[maxNumberOfChannels];
            triggerPatternEdgeA = new string[maxNumberOfChannels];

            isTheGroupDisPlayed = new bool[maxNumberOfGroups];
            plotterList = new int[maxNumberOfItemsInTheListBox];
            itemSize = new int[maxNumberOfItemsInTheListBox];
            // This array has one more slot than the list box holds. For example, 16 items give
            // indexes 0 through 16.
            inThisPositionIs = new int[maxNumberOfItemsInTheListBox + 1];

            itemHeight = new int[maxNumberOfItemsInTheListBox];

            indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames = new int[maxNumberOfGroups];
            groupNames = new string[maxNumberOfGroups];
            defaultGroupNames = new string[maxNumberOfGroups];
            groupIsAddedToThePlotterWindow = new bool[maxNumberOfGroups];

            channelsIntheAddChannelsListBox = new string[maxNumberOfChannels];
            isTheChannelDisplayed = new bool[maxNumberOfChannels];
            
            numberOfelementsInTheGroup = new int[maxNumberOfChannels];

            // These per-group flags and settings all start at false or 0 for every group when the
            // window is built.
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

            // Both two-dimensional tables are allocated together with the same bounds, so a
            // [group, channel] index valid in one is valid in the other.
            groups = new int[maxNumberOfGroups, maxNumberOfChannels];
            protocol = new string[maxNumberOfGroups, maxNumberOfChannels];

            this.Title = Menu.logicTitle;
            // reset() is called only after every array above has been allocated, so it can index
            // any of them without finding null.
            this.reset();
            // The update handler is attached last, after reset, so it is hooked up only once the
            // window's state has been initialized.
            timer.refresh += new EventHandler(update);

            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                // The host window is looked up when Loaded fires, and the Closed handler is
                // attached only if a host window is found.
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (object sender2, EventArgs e2) =>
                    {
                        // A new delegate for the same method and target compares equal to the one
                        // added in the constructor, so this removes that subscription. Without it,
                        // the timer's event would keep referencing this window and keep calling
                        // update after the window closes.
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }
    }
}

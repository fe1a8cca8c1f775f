/*
 * Backs the pattern generator window, a WPF partial class whose state is mostly static arrays
 * indexed by channel, group, list-box item or memory sample. Because those arrays are static,
 * every PatternGenerator shares them. Each time the window is constructed, the constructor calls
 * initialize, which re-sizes and re-allocates them all. That throws away any values an earlier
 * window left in them. The constructor styles the controls, prepares the in-place rename TextBox,
 * and runs initialize, the CPLD/USB setup and reset in that order. It then ties update to the
 * shared timer's refresh event and detaches it again when the hosting window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO; //for the data logging puproses 
using System.IO.Ports; //for the data logging puproses 
using System.Diagnostics; //to play with the system's processes 
using System.Runtime.InteropServices; //like HID 
using System.Timers;


namespace DorroVex
{
    /// <summary>
    /// Interaction logic for PatternGenerator.xaml
    /// </summary>
    public partial class PatternGenerator : Window{


        //some private variables 
        private TextBox textBoxRename = new TextBox();
        /// <summary>
        /// List-box item paired with textBoxRename. Nothing shown here attaches them to each other
        /// yet.
        /// </summary>
        private ListBoxItem itemForTheRenameTextBox = new ListBoxItem();
        private ScrollViewer _listboxScrollViewer;


        //Varaiables which the class above uses
        private string contractSign = "-";
        private string expandSign = "+";
        private string chTitle;
        private string selectedName;
        private string previousTime = "";
        /// <summary>
        /// Default color components, starting as pure green (0, 255, 0). This is the same default
        /// held by redColorClock, greenColorClock and blueColorClock further down.
        /// </summary>
        byte rC=0, gC=255, bC=0;
        private int fromMemory;
        private int toMemory;
        private int itemChosen;
        private int listBoxSelectionIndex;
        private int previousListBoxSelectionIndex;
        private int resizingIndex;
        private int indexOfChannelToBeMoved;
        private int indexOfDestinationOfChannelToBeMoved;
        private int initialZoomfactor;
        private int memoryShiftToFindTheRequiredEdge;
        private int initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        private int finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        /// <summary>
        /// Row height of a channel list-box item in pixels. The constructor also gives this height
        /// to the rename TextBox so the box covers exactly one row.
        /// </summary>
        private int defaultListBoxHeight = 28;
        private int renameSelectionIndex;
        private int itemSizeBeforeResizing;
        /// <summary>
        /// Width in pixels that the plotter is given by default. previousPlotterWidth is kept next
        /// to it so a later width can be compared with an earlier one.
        /// </summary>
        private int plotterFullWidth = 1115;
        private int previousPlotterWidth;
        private int columnSelection;
        private int protocoloIndex;
        private int vmarkerAWidth;
        private int v1Width;
        private int v2Width;
        private int vTWidth;
        private int chStatusWidth;
        private int triggerPatternAWidth;
        private int triggerPatternEdgeAWidth;
        private int listBoxChannelsWidth = 40;
        private int whichOneToUpdate;
        private int previousMaxNumberOfPixelsCharactersInThedataFormat;
        private int initialEditPoint;
        private int copyLength;
        private int indexOfTheItemThatIsBeingEdited;
        private int copyStartingPoint;

        private double previousRefLineXPosition;
        private double mousePositionY;
        private double resizingAmount;
        private double initialResizingPoint;
        private double verticalDeltaFromDefault;
        private double listBoxesMouseVerticalPosition;
        private double previousListBoxesMouseVerticalPosition;
        /// <summary>
        /// A fraction between 0 and 1 rather than a pixel or sample count. With 0.25, the starting
        /// trigger position is placed one quarter of the way across the span.
        /// </summary>
        private double startingTriggerPositionNormalized=0.25;
        private double borderMiniRefHorzitontalPosition;

        private bool windowIsMaximized;
        /// <summary>
        /// Window size that is remembered while the window is maximized. The starting values, 1175
        /// by 720, are the size used before any change of state.
        /// </summary>
        private double previousWindowWidth = 1175;
        private double previousWindowHeight = 720;

        private double labelWidthShortage;
        private double mainGridHeightShoratge;

        private bool refLineIsOffScreen;
        private bool previousRefLineIsOffScreen = true;
        private bool edittextBoxesAreGood;
        private bool doEditing;
        private bool movingMiniRefLine;
        private bool logic ;
        private bool settingsAreRecalled;
        private bool v2ColumnIsAdded;
        private bool isThisGroupAProtocol;
        private bool groupsAreMade;
        private bool addGroupWindow;
        private bool addSignalWindow;
        private bool addProtocolWindow;
        public static string unit;
        private bool alternate;
        private bool positionIsTakingPlace;
        /// <summary>
        /// Allocated in initialize with maxNumberOfItemsInTheListBox + 1 entries, one more than the
        /// per-item arrays. The extra entry lets an index one past the last item still be valid.
        /// </summary>
        public static int[] inThisPositionIs;
        /// <summary>
        /// Public and static, so the size stored for an item is shared by every window. initialize
        /// re-creates it with one entry per possible list-box item.
        /// </summary>
        public static int[] itemHeight;
        public static int unitFactor;
        private bool selectionFromListBoxesIsInitiated;
        private bool clockRateIsPressed;
        private bool externalClockRateIsPressed;
        private bool colorIsDone = true;
        private bool isRenameDone = true;
        private bool isColorHighLightDone = true;
        private bool renameIsPressed;
        public static int[] numberOfelementsInTheGroup;
        /// <summary>
        /// Sized in initialize to twice SignalGenerator.memorySize. By contrast, tempBits and
        /// tempBitsCopy below get exactly memorySize entries.
        /// </summary>
        private static bool[] selectedBits;
        private static bool[] tempBits;
        private static bool[] tempBitsCopy;
        private bool pasting;
        public static int memoryPreTriggerFill;
        public static int memoryPreMarkerA;
        public static int[] plotterList;
        private bool mouseInTheBufferLabelIsPressedDown;
        public static int[] protocolCode;
        public static int[] numberOfBitsToDecode;
        public static int[] SPIStartAtClockEdgeToDecode;
        public static int[] SPIClockCyclesBetweenWords;
        public static bool[] customProtocolStartBit;
        public static bool[] customProtocolStopBit;
        public static bool[] customProtocolDataIsClock;


        /// <summary>
        /// Static, and saved when the mouse is pressed, so a later drag can compare the current
        /// timeOrigin against it.
        /// </summary>
        public static double timeOriginAtTheClickOfTheMouseLeftButton;
        //Now, let us declare some some data that are going to be read from the part of the 
        //memory that is allowed to use for the data in the Patterngenerator
        bool resizing;
        bool resizingDirectionIsFound;
        bool resizingIstakingPlace;
        bool previousmathWindow;
        bool minimemoryIsMoving;

        public static double timeOrigin;//the time in ms that corresponds to t=0 in the plot which is t(this.time)-timeOrigin
        public static double timeEnd;
        public static double logicZoomFactor;
        public static double spanTime;
        /// <summary>
        /// These initializers use the channel and group limits as they stand when the type is first
        /// loaded. initialize allocates the arrays again from the limits in force at that moment.
        /// Code running after initialize therefore sees the 32-entry sizes whenever CH32Bits is
        /// set.
        /// </summary>
        public static bool[] isCustomProtocolChData = new bool[maxNumberOfChannels];
        public static bool[] isTheGroupBuilt = new bool[maxNumberOfGroups];
        public static bool[] isTheGroupAProtocol = new bool[maxNumberOfGroups];
        public static bool[] isSPIChipSelectActiveHigh = new bool[maxNumberOfGroups];
        public static bool[] isMSBTranferedFirst = new bool[maxNumberOfGroups];
        public static bool[] isSPIModeRisingClock = new bool[maxNumberOfGroups];
        public static bool[] I2CdecodeCommandBytes = new bool[maxNumberOfGroups];
        public static bool[] SIMGuardTimeIsOneBit = new bool[maxNumberOfGroups];
        public static bool[] SIMConventionIsDirect = new bool[maxNumberOfGroups];
        public static bool[] SIMReportParityErrors = new bool[maxNumberOfGroups];
        public static bool[] oneWireDataTransferRateIsStandard = new bool[maxNumberOfGroups];
        public static bool[] IsRS232LogicPolarityIsPositive=new bool[maxNumberOfGroups];
        public static int[] RS232ParityIndex = new int[maxNumberOfGroups];
        public static int[] RS232ChIndexInProtocol = new int[maxNumberOfGroups];
        public static bool[] isRS232NumberOfStopBitsIs1 = new bool[maxNumberOfGroups];
        public static bool[] isRS232GlitchFiltered = new bool[maxNumberOfGroups];
        public static bool[] isProtocolSynchedWithEnable = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInAnalogFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInBinaryFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInASCIIFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInHexFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInOctalFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInHTMLFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedInDecimalFormat = new bool[maxNumberOfGroups];
        public static bool[] isGroupDisplayedIn2sComplementFormat = new bool[maxNumberOfGroups];
        public static bool[] isMsbMsb = new bool[maxNumberOfGroups];
        public static bool[] isTheChannelDisplayed = new bool[maxNumberOfChannels];
        public static bool[] isTheGroupDisPlayed;
        public static bool[] removeGroup = new bool[maxNumberOfGroups];
        public static bool[] removeSignal = new bool[maxNumberOfGroups];
        /// <summary>
        /// One entry per list-box item, so it is indexed the same way as the per-item color arrays
        /// below.
        /// </summary>
        public static bool[] dimColorChange = new bool[maxNumberOfItemsInTheListBox];
        public static bool[] addGroup = new bool[maxNumberOfGroups];
        public static bool[] addSignal = new bool[maxNumberOfChannels];
        public static int[] baudRate = new int[maxNumberOfGroups];
        /// <summary>
        /// Colors for each list-box item, one byte per channel of color because WPF's Color takes
        /// bytes. Item i uses redColor[i], greenColor[i] and blueColor[i] together.
        /// </summary>
        public static byte[] redColor = new byte[maxNumberOfItemsInTheListBox];
        public static byte[] greenColor = new byte[maxNumberOfItemsInTheListBox];
        public static byte[] blueColor = new byte[maxNumberOfItemsInTheListBox];
        /// <summary>
        /// Private second set of per-item color bytes, kept next to the public one. initialize
        /// re-allocates both sets with the same length.
        /// </summary>
        private static byte[] redC = new byte[maxNumberOfItemsInTheListBox];
        private static byte[] greenC= new byte[maxNumberOfItemsInTheListBox];
        private static byte[] blueC = new byte[maxNumberOfItemsInTheListBox];
        /// <summary>
        /// The clock trace starts green (0, 255, 0). That matches the rC, gC and bC defaults above.
        /// </summary>
        public static byte redColorClock=00;
        public static byte greenColorClock=255;
        public static byte blueColorClock=00;

        /// <summary>
        /// Every per-channel string array here and below is allocated in initialize with
        /// maxNumberOfChannels entries. Entries start out null until they are assigned.
        /// </summary>
        public static string[] channelsFormula;
        public static string[] modifiedChannelNames;
        public static string[] channelNames;
        public static string[] triggerPatternA ;
        public static string[] triggerPatternEdgeA;
        public static string[] groupNames;
        public static string[] defaultGroupNames;
        public static bool[] groupIsAddedToThePlotterWindow;
        public static string[] channelsIntheAddChannelsListBox;
        /// <summary>
        /// Indexed [group, channel] and allocated as maxNumberOfGroups by maxNumberOfChannels. For
        /// a 32-bit device that gives 32 by 32 entries.
        /// </summary>
        public static int[,] groups;
        /// <summary>
        /// Has the same [group, channel] shape as groups, but holds a string per slot.
        /// </summary>
        public static string[,] protocol;
        /// <summary>
        /// Indexed [channel, memory sample] and sized maxNumberOfChannels by
        /// SignalGenerator.memorySize. This holds the bit value of each channel at each memory
        /// location.
        /// </summary>
        public static bool[,] dataBits;

        private static int[] indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames = new int [maxNumberOfGroups];
        /// <summary>
        /// Holds one uint per memory sample. A uint has 32 bits, enough for one bit per channel at
        /// the 32-channel maximum.
        /// </summary>
        private static uint[] signalInThememoryForThePatternGenerator;
        private static int[] itemSize;
        /// <summary>
        /// Allocated twice. initialize first gives it 447 entries (a display height of 450 minus
        /// 3). The constructor then replaces that array with one sized from
        /// listBoxChannelNames.Height minus 3, and the constructor's size is the one that remains.
        /// </summary>
        private static int[] inThisVerticalCoordinatesIs;
        ColorPicker c = new ColorPicker();
        /// <summary>
        /// Three gray tones given as hex strings. The constructor wraps each one in a
        /// SolidColorBrush and stores it in rang1, rang2 or rang3.
        /// </summary>
        Color r1 = ColorConverter.getColor("#303030");
        Color r2 = ColorConverter.getColor("#404040");
        Color r3 = ColorConverter.getColor("#a0a0a0");
        private SolidColorBrush brush1;
        private SolidColorBrush brush2;
        private SolidColorBrush brush3;
        private Brush rang1;// Grey
        private Brush rang2;
        private Brush rang3;

        /// <summary>
        /// Order matters throughout the constructor. Named controls can only be used after
        /// InitializeComponent. initialize has to run before listBoxChannelNames' height re-sizes
        /// inThisVerticalCoordinatesIs and before the setup and reset calls. The timer handler is
        /// attached last, after the state it reads has been set up.
        /// </summary>
        public PatternGenerator(){
            // Creates the elements declared in XAML. Before this call, references such as
            // borderTitleBar and labelModelNumber are null, so every line below depends on it
            // running first.
            InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
           labelModelNumber.Content = Menu.productName + " Pattern Generator";
           // Each brush is kept twice: as the SolidColorBrush in brush1 to brush3, and as a plain
           // Brush in rang1 to rang3. The rang fields refer to the same brush objects.
           brush1 = new SolidColorBrush(r1);
           rang1 = brush1;
           brush2 = new SolidColorBrush(r2);
           rang2 = brush2;
           brush3 = new SolidColorBrush(r3);
           rang3 = brush3;
           //The following lines are extra lines to make a pretty looking TextBox
           //for the editable list box 
           textBoxRename.Height = defaultListBoxHeight;
           textBoxRename.Width = 54;
           textBoxRename.Padding = new Thickness(-2, 4, 0, 0);
           // The TextBox is created in code rather than in XAML, so its text and key events have
           // to be wired by hand here.
           textBoxRename.TextChanged += new TextChangedEventHandler(textBoxRename_TextChanged);
           textBoxRename.KeyDown += new KeyEventHandler(textBoxRename_KeyDown);



           createListBoxesMice();
         
            // Every background comes from paint, which offers getBrush, getOnBrush, getOffBrush
            // and getUtilityBrush. Only buttonRunPattern gets the "on" brush. The clock heading
            // labels get the "off" brush, and the toolbar-style buttons get the utility brush.
            buttonLoadDataCapturedByLogicAnalyzer.Background = paint.getBrush();
            buttonEditGroup.Background = paint.getBrush();
            buttonRunPattern.Background = paint.getOnBrush();
            buttonStopPattern.Background = paint.getBrush();
            buttonUpdateHardware.Background = paint.getBrush();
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
            buttonStateWaveform.Background = paint.getUtilityBrush();
            buttonGoToThebeginningOfTheMemory.Background = paint.getBrush();
            buttonGoToTheEndOfTheMemory.Background = paint.getBrush();
            buttonRecallSettings.Background = paint.getUtilityBrush();
            saveSettings.Background = paint.getUtilityBrush();
            buttonInvertClock.Background = paint.getBrush();
            // Static, so it rebuilds the shared arrays for every PatternGenerator. It must come
            // before the next line, which replaces one of the arrays it creates.
            initialize();
            // Truncates the XAML height of the list box to an int and subtracts 3. A height of
            // 450, for example, gives 447 entries, the same count initialize used. A height below
            // 3 would make the size negative, and allocating a negative-size array throws an
            // OverflowException.
            inThisVerticalCoordinatesIs = new int[(int)(listBoxChannelNames.Height - 3)];
            arrangeCpldAndUSBSetup();
            Title = Menu.patternTitle;
            reset();
            // timer.refresh is shared outside this window, so update would keep being called after
            // close unless the handler is removed. The Loaded handler below takes care of that.
            timer.refresh += new EventHandler(update);
            // The Closed hook is attached once the window has loaded. Window.GetWindow returns the
            // window itself when given a Window, so the null check only guards against a missing
            // host.
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) => { timer.refresh -= new EventHandler(update); };
            };

        }// end of constructor

        /// <summary>
        /// Sets the device limits first, because every array size below is computed from them. The
        /// clock rate is chosen in steps. FreqCode 0 gives 50 MHz and any positive FreqCode gives
        /// 100 MHz. Either 125 MHz application flag then overrides that choice.
        /// </summary>
        private static void initialize(){
            if (calibrate.FreqCode > 0)
            {
                maxClockRate = 100000000;
            }
            else
                maxClockRate = 50000000;
            // Checked after the FreqCode choice, so this flag raises the rate to 125 MHz even when
            // FreqCode is 0.
            if (calibrate.applicationSpecific125MHz16ChannelLogicAnalyzer)
            {
                maxClockRate = 125000000;
            }
            // Only this branch changes the channel and group limits. When CH32Bits is false they
            // keep whatever values they already had, and the protocol address and data tables are
            // left as they were.
            if (calibrate.CH32Bits)
            {
                if (calibrate.applicationSpecific125MHz32ChannelLogicAnalyzer)
                    maxClockRate = 125000000;//the clock can normally go up to 100MHz, this is just for an exception
                // With 32 channels and 32 groups, the list-box item count works out to 32 * 32 +
                // 32 + 32 = 1088. That number sizes every per-item array allocated below.
                maxNumberOfChannels = 32;
                maxNumberOfGroups = 32;
                maxNumberOfItemsInTheListBox = maxNumberOfChannels * maxNumberOfGroups + maxNumberOfChannels + maxNumberOfGroups;
                numberOfCyclesForThegroup = new int[maxNumberOfGroups];
                numberOfCyclesForThegroup = new int[maxNumberOfGroups];
                // Each of these tables is indexed [group, entry] with a fixed 1000 entries per
                // group. The Q2 to Q4 variants have the same shape as the base table.
                protocolAddress = new string[maxNumberOfGroups, 1000];
                protocolAddressQ2 = new string[maxNumberOfGroups, 1000];
                protocolAddressQ3 = new string[maxNumberOfGroups, 1000];
                protocolAddressQ4 = new string[maxNumberOfGroups, 1000];
                protocolData = new string[maxNumberOfGroups, 1000];
                protocolDataQ2 = new string[maxNumberOfGroups, 1000];
                protocolDataQ3 = new string[maxNumberOfGroups, 1000];
                protocolDataQ4 = new string[maxNumberOfGroups, 1000];
            }
            // All per-sample buffers take their length from SignalGenerator.memorySize. The memory
            // size therefore has to be settled before initialize runs.
            signalInThememoryForThePatternGenerator = new uint[SignalGenerator.memorySize];
            tempBits = new bool[SignalGenerator.memorySize];
            tempBitsCopy = new bool[SignalGenerator.memorySize];
            selectedBits = new bool[2 * SignalGenerator.memorySize];
            // These per-item arrays are re-allocated even though their field initializers already
            // created them. This way their length follows maxNumberOfItemsInTheListBox after the
            // limits above have been changed.
            dimColorChange = new bool[maxNumberOfItemsInTheListBox];
            redColor = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way
            greenColor = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way
            blueColor = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way
            redC = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way
            greenC = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way
            blueC = new byte[maxNumberOfItemsInTheListBox];//using byte because the color is set that way



            // A fixed display height of 450 gives 447 entries here. The constructor replaces this
            // array afterwards with one sized from the real list-box height.
            int displayHeight = 450;
            //Let us Look at these one by one
            inThisVerticalCoordinatesIs = new int[displayHeight - 3];
          
            modifiedChannelNames = new string[maxNumberOfChannels];
            channelsFormula= new string[maxNumberOfChannels];
            channelNames = new string[maxNumberOfChannels];
            triggerPatternA = new string[maxNumberOfChannels];
            triggerPatternEdgeA = new string[maxNumberOfChannels];
            isTheGroupDisPlayed = new bool[maxNumberOfGroups];

            plotterList = new int[maxNumberOfItemsInTheListBox];
            itemSize = new int[maxNumberOfItemsInTheListBox];
            // Gets one more entry than itemSize and itemHeight, which are allocated with it and
            // are indexed by list-box item.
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
            oneWireDataTransferRateIsStandard = new bool[maxNumberOfGroups];
            I2CdecodeCommandBytes = new bool[maxNumberOfGroups];
            SIMGuardTimeIsOneBit = new bool[maxNumberOfGroups];
            SIMConventionIsDirect = new bool[maxNumberOfGroups];
            baudRate = new int[maxNumberOfGroups];
            SIMReportParityErrors = new bool[maxNumberOfGroups];
            RS232ParityIndex = new int[maxNumberOfGroups];
            RS232ChIndexInProtocol = new int[maxNumberOfGroups];
            IsRS232LogicPolarityIsPositive = new bool[maxNumberOfGroups];
            isRS232NumberOfStopBitsIs1 = new bool[maxNumberOfGroups];
            isRS232GlitchFiltered = new bool[maxNumberOfGroups];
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
            isCustomProtocolChData = new bool[maxNumberOfChannels];
            customProtocolStartBit = new bool[maxNumberOfChannels];
            customProtocolStopBit = new bool[maxNumberOfChannels];
            customProtocolDataIsClock = new bool[maxNumberOfChannels];
            removeGroup = new bool[maxNumberOfGroups];
            removeSignal = new bool[maxNumberOfGroups];
            // Both two-dimensional tables take their first size from maxNumberOfGroups and their
            // second from maxNumberOfChannels. Group indexes must therefore come first when
            // reading or writing them.
            groups = new int[maxNumberOfGroups, maxNumberOfChannels];
            protocol = new string[maxNumberOfGroups, maxNumberOfChannels];
            // Holds one bool for each channel at each memory sample. Its size grows as
            // maxNumberOfChannels times memorySize, which makes it the largest allocation in this
            // method.
            dataBits = new bool[maxNumberOfChannels, SignalGenerator.memorySize];


        }



  

    }// end of the class
}// end of the namespace

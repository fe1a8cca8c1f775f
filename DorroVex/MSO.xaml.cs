/*
 * Sets up the mixed-signal oscilloscope window. Its constructor builds the title bar and brushes,
 * prepares one reusable rename text box, runs the grid, list-box and device setup helpers, paints
 * the controls, and allocates the per-item, per-channel and per-group tables. Most of those tables
 * are public static fields, so every instance and other classes share one copy. It then asks the
 * device to clear its memory, takes its title from Menu, maximizes and resets. Last, it hooks
 * update to timer.refresh and removes that hook when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Timers;

namespace DorroVex
{    
    public partial class MSO : Window
    {
        /// <summary>
        /// One rename text box is shared by every rename. The constructor fixes its size and
        /// attaches its TextChanged and KeyDown handlers once, so a replacement box would need all
        /// of those steps again.
        /// </summary>
        private TextBox textBoxRename = new TextBox();
        private ListBoxItem itemForTheRenameTextBox = new ListBoxItem();     
        private Line triggerLine = new Line();
        /// <summary>
        /// The constructor allocates nine slots just before getGridLines runs. Each element stays
        /// null until something assigns a Line to it.
        /// </summary>
        private Line[] vertical;
        private Line RefLine = new Line();
        private ScrollViewer _listboxScrollViewer;
        /// <summary>
        /// These tables are public static and are reallocated in the constructor. Creating another
        /// MSO therefore replaces them for every reader and discards what an earlier instance
        /// stored.
        /// </summary>
        public static bool[] isTheGroupBuilt, isTheChannelDisplayed, isTheGroupAProtocol;
        /// <summary>
        /// This table is indexed as [group, channel] and sized maxNumberOfGroups by
        /// maxNumberOfChannels.
        /// </summary>
        public static int[,] groups;
        /// <summary>
        /// It is one slot longer than maxNumberOfItemsInTheListBox, unlike the other per-item
        /// arrays.
        /// </summary>
        public static int[] inThisPositionIs;
        public static int[] itemHeight, plotterList, numberOfelementsInTheGroup;
        public static bool[] isTheGroupDisPlayed;
        public static String[] channelNames, groupNames, defaultGroupNames;
        public static String[,] protocol;
        public static int[] protocolCode, SPINumberOfBitsToDecode, SPIStartAtClockEdgeToDecode, SPIClockCyclesBetweenWords;
        public static bool[] isSPIChipSelectActiveHigh, isSPIMSBIstransferedFirst, isSPIModeRisingClock, I2CdecodeCommandBytes;
        public static bool[] SIMGuardTimeIsOneBit, SIMConventionIsDirect, SIMReportParityErrors, oneWireDataTransferRateIsStandard;
        public static bool[] isProtocolSynchedWithEnable, isProtocolCAN2A;
        public static bool[] isGroupDisplayedInAnalogFormat, isGroupDisplayedInBinaryFormat, isGroupDisplayedInASCIIFormat, isGroupDisplayedInHexFormat;
        public static bool[] isGroupDisplayedInOctalFormat, isGroupDisplayedInHTMLFormat, isGroupDisplayedInDecimalFormat, isGroupDisplayedIn2sComplementFormat;
        public static bool[] isMsbMsb;
        public static bool[] removeGroup, removeSignal, dimColorChange, addGroup, addSignal;
        public static int[] SIMBaudRate;
        public static byte[] redColor, greenColor, blueColor;
        public static String[] modifiedChannelNames, triggerPatternA, triggerPatternEdgeA;
        public static bool[] groupIsAddedToThePlotterWindow;
        public static String[] channelsIntheAddChannelsListBox;
        public static string unit;
        public static bool samplingClockActive;
        public static int memoryLocationOfRefLine, unitFactor, memoryPreTriggerFill, memoryPreMarkerA;
        public static byte redColorClock, greenColorClock, blueColorClock;
        bool windowIsMaximized;
        /// <summary>
        /// The width starts at 1920 - 745 = 1175 and the height at 720.
        /// </summary>
        double previousWindowWidth = (1920-745), previousWindowHeight = 720;
        int listBoxSelectionIndex, previousListBoxSelectionIndex;
        double labelWidthShortage, mainGridHeightShoratge;
        int resizingIndex;
        int indexOfChannelToBeMoved, indexOfDestinationOfChannelToBeMoved;
        int[] indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames;
        /// <summary>
        /// maxClockRate is 1000 times minClockRate (100000000 against 100000). initialZoomfactor
        /// starts at zero.
        /// </summary>
        int maxClockRate = 100000000, minClockRate = 100000, initialZoomfactor;
        int memoryShiftToFindTheRequiredEdge;
        int initialpositionAtTheclickOfMouseleftButtonInTheBufferLabel, finalpositionAtTheclickOfMouseleftButtonInTheBufferLabel;
        int renameSelectionIndex;
        int autSaveDataNumber;
        public static double timeOriginAtTheClickOfTheMouseLeftButton;
        double mousePositionY,  resizingAmount, initialResizingPoint;
        double previousRefLineXPosition;
        /// <summary>
        /// This value starts at 1 rather than the default 0.
        /// </summary>
        double previousClockrate = 1;
        double verticalDeltaFromDefault, listBoxesMouseVerticalPosition, previousListBoxesMouseVerticalPosition;
        /// <summary>
        /// The starting normalized positions are 0.25 for the trigger and 0.5 for the reference.
        /// </summary>
        double startingTriggerPositionNormalized = 0.25, startingRefPositionNormalized = 0.5;
        double borderMiniTriggerHorzitontalPosition, borderMiniRefHorzitontalPosition;
        /// <summary>
        /// previousRefLineIsOffScreen starts true while refLineIsOffScreen starts false, so the
        /// pair starts out unequal.
        /// </summary>
        bool refLineIsOffScreen, previousRefLineIsOffScreen = true;
        bool chIdColumnAdded = true, chStatusColumnAdded, triggerPatternAColumnAdded, triggerPatternEdgeAColumnAdded;
        bool movingMiniTriggeringLine, movingMiniRefLine, settingsAreRecalled;
        bool v1ColumnIsAdded, v2ColumnIsAdded, markerRefColumnIsAdded;
        bool isThisGroupAProtocol, groupsAreMade, signalColumnOnly;
        bool addGroupWindow, addSignalWindow, addProtocolWindow;
        bool alternate, positionIsTakingPlace, selectionFromListBoxesIsInitiated, clockRateIsPressed;
        /// <summary>
        /// These three flags start true. Bool fields without an initializer default to false.
        /// </summary>
        bool colorIsDone = true, isRenameDone = true, isColorHighLightDone = true;
        bool renameIsPressed, normal, mouseInTheBufferLabelIsPressedDown;
        bool addTriggerMarker = true;
        bool resizing, resizingDirectionIsFound, resizingIstakingPlace, minimemoryIsMoving;
        bool[] selectedBits;
        byte[] redC, greenC, blueC;
        string previousTime = "";
        string contractSign = "-", expandSign = "+";
        string chTitle, selectedName;
        int[] itemSize;
        /// <summary>
        /// The constructor also uses this value of 28 as the rename text box height.
        /// </summary>
        int defaultListBoxHeight = 28;
        /// <summary>
        /// These are static, so all instances share one time window. The constructor does not
        /// assign them itself.
        /// </summary>
        public static double timeOrigin, timeEnd, logicZoomFactor, spanTime;
        int itemSizeBeforeResizing;
        int plotterFullWidth = 1115;
        int previousPlotterWidth;
        private ColorPicker c = new ColorPicker();
        int columnSelection;
        int protocoloIndex;
        /// <summary>
        /// Only listBoxChannelsWidth has a starting value (40); the other widths start at zero.
        /// </summary>
        int vmarkerAWidth, v1Width, v2Width, vTWidth, chStatusWidth, triggerPatternAWidth, triggerPatternEdgeAWidth, listBoxChannelsWidth = 40;
        int whichOneToUpdate;
        int previousMaxNumberOfPixelsCharactersInThedataFormat;
        string directoryPath;
        string autoSaveFilePostfix = "";
        int autoSaveNumberOfDataSetsToBeSaved = 1;
        bool letTheUserKnowAboutSave = true;  
        /// <summary>
        /// Of saveBinary, saveText and saveMatlab, only saveText starts enabled.
        /// </summary>
        bool saveBinary;
        bool saveText = true;
        bool saveMatlab;
        /// <summary>
        /// These fixed colors are parsed from hex strings, and the constructor wraps each one in a
        /// SolidColorBrush.
        /// </summary>
        private Color r1 = ColorConverter.getColor("#303030");
        private Color r2 = ColorConverter.getColor("#404040");
        private Color r3 = ColorConverter.getColor("#a0a0a0");
        private SolidColorBrush brush1, brush2, brush3;
        /// <summary>
        /// Each rang field refers to the same brush object as the matching brush field. The
        /// constructor assigns the reference, not a copy.
        /// </summary>
        private Brush rang1, rang2, rang3;
        int previousCh1VoltIndex = 100, previousCh2VoltIndex = 100;
        bool ch1ProbeIsSelected;

        
        
        /// <summary>
        /// The order of steps matters here. InitializeComponent runs first so that named XAML
        /// elements such as borderTitleBar exist before they are assigned. The data tables are
        /// allocated before reset() is called and before update is hooked to the timer.
        /// </summary>
        public MSO()
        {
            {
                InitializeComponent();
                //Brushes in MSO.xaml.cs are not associated with Menu.titleBackgroundBrush
                borderTitleBar.Background = Menu.titleBackgroundBrush;  //associating background of title bar with the same as that of Menu chosen
                labelModelNumber.Content = Menu.productName + " Mixed Signal Oscilloscope";
                
                // Each brush wraps one of r1, r2 and r3, and the matching rang field then points
                // at that same brush.
                brush1 = new SolidColorBrush(r1);
                rang1 = brush1;
                brush2 = new SolidColorBrush(r2);
                rang2 = brush2;
                brush3 = new SolidColorBrush(r3);
                rang3 = brush3;

                // timeOutTime is a static setting on USBDevice. This value of 30000 therefore
                // stays in force for every later USBDevice call, not only calls from this window.
                USBDevice.timeOutTime = 30000;

                // The height reuses defaultListBoxHeight (28) and the width is fixed at 54. The -2
                // left padding shifts the text slightly left inside the box.
                textBoxRename.Height = defaultListBoxHeight;
                textBoxRename.Width = 54;
                textBoxRename.Padding = new Thickness(-2, 4, 0, 0);
                textBoxRename.TextChanged += textBoxRename_TextChanged;
                textBoxRename.KeyDown += textBoxRename_KeyDown;

                
                // The three setup helpers below run before the buttons are painted and before the
                // tables further down are allocated. Any of those arrays is still unallocated
                // while they run.
                vertical = new Line[9];
                getGridLines();
                createListBoxesMice();
                arrangeCpldAndUSBSetup();
                
                // Each control takes one of three brushes from paint: getBrush, getOffBrush or
                // getUtilityBrush. A new control should take the same kind as the group it sits
                // in.
                buttonAutoSave.Background = paint.getBrush();
                buttonAutoSaveCancel.Background = paint.getBrush();
                buttonCh1VoltageLess.Background = paint.getBrush();
                buttonCh1VoltageMore.Background = paint.getBrush();
                buttonCh2VoltageLess.Background = paint.getBrush();
                buttonCh2VoltageMore.Background = paint.getBrush();
                buttonCh1Probe.Background = paint.getBrush();
                buttonCh2Probe.Background = paint.getBrush();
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

          
                // This array holds two entries for each unit of adjustedMemorySizeForTriggering.
                selectedBits= new bool[2 * adjustedMemorySizeForTriggering];                
                // Per-item tables use maxNumberOfItemsInTheListBox, per-channel tables use
                // maxNumberOfChannels and per-group tables use maxNumberOfGroups. Any index must
                // stay below the matching size, or an IndexOutOfRangeException is thrown.
                dimColorChange = new bool[maxNumberOfItemsInTheListBox];
                redColor = new byte[maxNumberOfItemsInTheListBox];
                greenColor = new byte[maxNumberOfItemsInTheListBox];
                blueColor = new byte[maxNumberOfItemsInTheListBox];
                redC = new byte[maxNumberOfItemsInTheListBox];
                greenC = new byte[maxNumberOfItemsInTheListBox];
                blueC = new byte[maxNumberOfItemsInTheListBox];
                // These arrays start with every element null, so each name must be assigned before
                // it is read as text.
                modifiedChannelNames = new String[maxNumberOfChannels];
                channelNames = new String[maxNumberOfChannels];
                triggerPatternA = new String[maxNumberOfChannels];
                triggerPatternEdgeA = new string[maxNumberOfChannels];             
                isTheGroupDisPlayed = new bool[maxNumberOfGroups];
                plotterList = new int[maxNumberOfItemsInTheListBox];
                itemSize = new int[maxNumberOfItemsInTheListBox];
                inThisPositionIs = new int[maxNumberOfItemsInTheListBox + 1];
                itemHeight = new int[maxNumberOfItemsInTheListBox];
                indexOfTheChosenGroupToBeRemovedInTheListBoxChannelNames = new int[maxNumberOfGroups];
                groupNames = new String[maxNumberOfGroups];
                defaultGroupNames = new String[maxNumberOfGroups];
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
                isProtocolCAN2A = new bool[maxNumberOfGroups];
                oneWireDataTransferRateIsStandard= new bool[maxNumberOfGroups];
                I2CdecodeCommandBytes = new bool[maxNumberOfGroups];              
                SIMGuardTimeIsOneBit = new bool[maxNumberOfGroups];
                SIMConventionIsDirect = new bool[maxNumberOfGroups];
                SIMBaudRate = new int[maxNumberOfGroups];
                SIMReportParityErrors = new bool[maxNumberOfGroups];
                isTheGroupBuilt= new bool[maxNumberOfGroups];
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
                // Both [group, channel] tables start with every element at 0 or null until they
                // are filled.
                groups = new int[maxNumberOfGroups, maxNumberOfChannels];
                protocol = new String[maxNumberOfGroups, maxNumberOfChannels];
                bool temporary = true;
                USBDevice.getSecondWordByteLSB(0, temporary);//clear the memory of Device

                

                // The title comes from Menu, which finds this window again by its mixed-signal title.
                this.Title = Menu.mixedTitle;
                // Maximizing and reset() run only after the tables above exist and the title has
                // been set.
                maximizeTheWindow();
                reset();                
                // From here on, update runs every time timer.refresh is raised. The delegate holds
                // a reference to this window, so the event source keeps the window reachable until
                // the handler is removed.
                timer.refresh += new System.EventHandler(update);//when timer.time expires, update is called again,                
                // WPF can raise Loaded more than once, and each raise attaches another Closed
                // handler. Once update has been removed, any further removal of it does nothing.
                this.Loaded += delegate {
                    //Check if window is Closed. If it is, deregister interrupt that updates this
                    //window.
                    Window window;                    
                    // The null check means no Closed handler is attached, and update stays
                    // subscribed, if no window is found.
                    window = Window.GetWindow(this);
                    if (window != null)
                    {
                        window.Closed += delegate
                        {
                            // A new EventHandler built from the same method and target compares
                            // equal to the one that was added. That is why -= removes the
                            // subscription even though it is a different delegate object.
                            timer.refresh -= new System.EventHandler(update);
                        };
                    };
   
                };
            }
        }
    }
}

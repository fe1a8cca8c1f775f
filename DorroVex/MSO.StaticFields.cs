/*
 * Holds the shared state of the MSO window: clock settings, many boolean flags, counters and
 * limits for groups, signals and list boxes, screen and plotter sizes, and the memory, zoom and
 * marker positions. Every field is public and static, so all MSO instances share one copy and any
 * code can read or change it. The memory fields all derive from one value computed from
 * SignalGenerator.memorySize when the type is first initialized.
 */
using Microsoft.Win32;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DorroVex
{
    public partial class MSO : Window
    {
        /// <summary>
        /// clockPeriod is not computed from clockRate, so changing one leaves the other stale. The
        /// pair agree when the period is counted in nanoseconds, since one second divided by
        /// 100,000,000 is 10 ns.
        /// </summary>
        public static double clockRate = 100000000;
        public static double clockPeriod = 10;
        /// <summary>
        /// All flags start false except auto, showTime and refLinePositionMustChangeBeauseOfMini,
        /// which start true.
        /// </summary>
        public static bool canBusMessageHasBeenConveyed = false;
        public static bool startSavingMSOData = false;
        public static bool autoSavingMSOInProgress = false;
        public static bool dataMSOSavingCanBeDoneNow = false;
        public static bool auto = true;
        public static bool single = false;
        public static bool showStateList = false;
        public static bool fillListBoxes = false;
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
        public static bool showTime = true;
        public static bool logicStop = false;
        public static bool initialVerticalLinesAdded = false;
        public static bool logicReset = false;
        public static bool historyLogic = false;
        public static bool addMarkers = false;
        public static bool addRefMarker = false;
        public static bool clockColorChange = false;
        public static bool updatemarkersInfo = false;
        public static bool resetData = false;
        public static bool updategroupAndSignalWindowsForAChange = false;
        public static bool refLinePositionMustChangeBeauseOfMini = true;
        public static bool refLineUpdateIsRequired = false;
        public static bool thelogicWindowHasJustBeenClosed = false;
        public static bool ch1OffsetResetMouse = false;
        public static bool ch2OffsetResetMouse = false;
        public static int maxNumberOfPixelsCharactersInThedataFormat = 21;
        public static int maxNumberOfItemsInTheListBox = 1088;
        public static int minLabelWidth = 45;
        public static int numberOfItemsInTheListBox = 0;
        public static int actualPlotterWidth = 850;
        public static int plotterGridLeftHorizontalAlignmentMargin = 270;
        public static int maxNumberOfGroups = 32;
        public static int maxNumberOfChannels = 32;
        public static int groupIndexToBeAdded = 0;
        public static int groupIndexToBeRemoved = 0;
        public static int signalIndexToBeAdded = 0;
        public static int signalIndexToBeRemoved = 0;
        public static int longestNameInPixels = 60;
        /// <summary>
        /// Integer division truncates, so a memorySize of 4099 gives 1024. Static initializers in
        /// one file run in textual order. This field must stay above memory, zoomEnd and
        /// memorySpan, which copy it; placed below them, they would read 0.
        /// </summary>
        public static int adjustedMemorySizeForTriggering = SignalGenerator.memorySize / 4;
        public static int memory = adjustedMemorySizeForTriggering;
        public static int numberOfBuiltGroups = 0;
        public static int MSOScreenWidth = 1175;
        public static int MSOScreenHeight = 720;
        public static double bufferLabelMouseMovementdelta = 0;
        public static double scrollerOffset = 0;
        public static double zoomOrigion = 0;
        /// <summary>
        /// Both zoomOrigion to zoomEnd and memoryOffset plus memorySpan start out covering the
        /// whole adjusted memory, from 0 up to its size.
        /// </summary>
        public static double zoomEnd = adjustedMemorySizeForTriggering;
        public static double memoryOffset = 0;
        public static double memorySpan = adjustedMemorySizeForTriggering;
        /// <summary>
        /// If scaled by a memorySpan of 1024, these defaults give 256 for the trigger and 512 for
        /// the reference.
        /// </summary>
        public static double triggerPositionInTheMemoryNormalized = 0.25;
        public static double refPositionInTheMemoryNormalized = 0.5;
    }
    
}

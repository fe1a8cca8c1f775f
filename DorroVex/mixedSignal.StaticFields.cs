using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CyUSB;
using System.Windows.Interop;

namespace DorroVex
{
    public partial class mixedSignal : Window
    {
        #region Used by Entire Project
        public static int maxNumberOfPixelsCharactersInThedataFormat = 21;
        /// <summary>
        /// 18 times 16 gives 288 entries.
        /// </summary>
        public static int maxNumberOfItemsInTheListBox = 18 * 16;
        public static int minLabelWidth = 45; // Make sure it is the same as the Scroller thickness !!!!!! relates to 800 300 to 900 400
        public static int numberOfItemsInTheListBox = 0; // only one is available at least one channel must be added
        public static int newPlotterWidth = 850;
        public static int plotterGridLeftHorizontalAlignmentMargin = 270;
        #endregion

        #region Signal and Group and Protocol Generation
        /// <summary>
        /// Paired with maxNumberOfChannels, this sets the 16 by 16 limit that the add group and add
        /// signal windows work within.
        /// </summary>
        public static int maxNumberOfGroups = 16;
        public static int maxNumberOfChannels = 16;
        public static int groupIndexToBeAdded = 0; // used during add group button clicked 
        public static int groupIndexToBeRemoved = 0; // used during delete group button clicked 
        public static int signalIndexToBeAdded = 0;  // used during add signal button clicked
        public static int signalIndexToBeRemoved = 0;  // used during delete signal button clicked
        public static int numberOfBuiltGroups = 0;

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

        // Prevents showing Time when the group has been changed
        public static bool showTime = true;
        #endregion
            
        #region Scope Run Setup
        /// <summary>
        /// A period of 10 matches the 100MHz clock named here, so this value is in nanoseconds.
        /// </summary>
        public static double clockPeriod = 10; // Based on 100MHz clock
        /// <summary>
        /// auto and single select the run mode; they start in auto mode.
        /// </summary>
        public static bool auto = true;
        public static bool single = false;

        public static bool showStateList = false;
        public static bool fillListBoxes = false;  // Causes listboxes to update
        public static bool logicStop = false;
        public static bool initialVerticalLinesAdded = false;
        public static bool logicReset = false;
        public static bool historyLogic = false;
        #endregion

        #region Add Markers for Delta Measurement
        // Hit the Reset to Remove
        public static bool addMarkers = false;        // This boolean variable allows adding markers to the plotter and mini-plotter
        /// <summary>
        /// Only takes effect together with addMarkers; reset clears both.
        /// </summary>
        public static bool addRefMarker = false;      // This boolean variable indicates generation of a ref line
        #endregion

        #region Mixed to Digital
        public static bool clockColorChange = false;
        public static bool updatemarkersInfo = false;
        public static bool synchronizedSampling = false;
        public static bool clockRateIsNotKnown = false;  // use for naming
        #endregion

        #region Reset the Signal and Groups
        /// <summary>
        /// While true, capture waits until the restart button is pressed.
        /// </summary>
        public static bool resetData = false; // if true, hit the restart button to start again
        public static bool updategroupAndSignalWindowsForAChange = false;  // Allows updating of windows because of the signal and group changes 
        #endregion

        #region Updated to new marker version
        public static int longestNameInPixels = 60;
        #endregion

        #region Scroll Bar
        /// <summary>
        /// A quarter of SignalGenerator.memorySize, with integer division, so any remainder is
        /// dropped; for example 1000 gives 250. memory, zoomEnd and memorySpan all start from this
        /// value.
        /// </summary>
        public static int adjustedMemorySizeForTriggering = SignalGenerator.memorySize / 4;

        // 1/4 of the memory is the minimum size should be available in the memory otherwise the ref line gets within a pixel of the right most side
        public static int memory = adjustedMemorySizeForTriggering;

        public static double bufferLabelMouseMovementdelta = 0;
        public static double scrollerOffset = 0;

        public static double zoomOrigion = 0; // The left end of the most zoomed information
        /// <summary>
        /// Together with zoomOrigion this starts the zoom range as the whole adjusted memory, from
        /// 0 to adjustedMemorySizeForTriggering.
        /// </summary>
        public static double zoomEnd = adjustedMemorySizeForTriggering;

        // Offset must not be larger than the (time span - trigger postion parameter).value. position is synced with the right border of the window.

        public static double memoryOffset = 0;
        /// <summary>
        /// With memoryOffset at 0, the initial visible span covers the whole adjusted memory.
        /// </summary>
        public static double memorySpan = adjustedMemorySizeForTriggering;

        /// <summary>
        /// Kept in the range 0 to 1; with a span of 250, 0.25 places the trigger at sample 62.5.
        /// </summary>
        public static double triggerPositionInTheMemoryNormalized = 0.25;  // 0 to 1 // multiply it with the Span parameter
        /// <summary>
        /// Same scaling as the trigger position; 0.50 of a 250 span puts the ref line at 125, to
        /// the right of the trigger.
        /// </summary>
        public static double refPositionInTheMemoryNormalized = 0.50;      // normalized position in the memory (mini), // multiply it with the Span parameter
        public static bool refLinePositionMustChangeBeauseOfMini = true;   // helps to change ref in mini if ref in mini and data length changes due to nOfGroup and nOfCh change

        // Reset the signal and group back to start conditions ************ important 
        public static bool refLineUpdateIsRequired = false;
        #endregion

        #region Error Detection 
        public static bool thelogicWindowHasJustBeenClosed = false;  // This helps to close run logic window, when the close window was hit
        #endregion

        #region Used By Zoomout
        public static bool offsetResetPlotter = false;
        #endregion

        #region Used By both Reset and Mini Plotter to Sync with Mouse movement
        public static bool offsetResetMouse = false;
        #endregion

    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using System.Printing;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using global::System.Windows.Media.Effects;

using CyUSB;
using System.Windows.Markup;


namespace DorviVan
{
    /// <summary>
    /// This is a window that lets you define the pattern of the device.
    /// </summary>
    public partial class PatternGenerator : Window
    {
        #region Variables

        public static double clockPeriod = 10; // Optional frequency in MHz (only used when synchronized samplig is checked)
        
        // bools to keep track of editor mode. There is no other way to use the memory when the editor is active
        public static bool editorIsActive = false; 
        public static bool showStateList = false; // Shows both the list of times and states in the plotter
        public static bool fillListBoxes = false;  // If true the edititems function is called and the items are laid out
        public static bool aGroupIsRemoved = false; // If true I drew the highlights one group lower
        public static bool aSignalIsRemoved = false;
        public static bool resetAndCloseGroupWindow = false; // Sometimes reset variables/defaults can only be activated when a window needs to be closed
        public static bool resetAndCloseSignalWindow = false;
        public static bool resetAndCloseProtocolWindow = false;
        public static bool groupIsTakenOutOfTheListBoxes = false;
        public static bool closeGroupWindow = false; // Sometimes reset variables/defaults can only be activated when a window needs to be closed
        public static bool closeSignalWindow = false;
        public static bool closeProtocolWindow = false;
        public static bool groupWindowIsAdded = false;  // Important to keep track of the group window position without interference from other threads
        public static bool protocolWindowIsAdded = false;
        public static bool bringGroupWindowToFront = false;  // If one of the windows is in the child state is should be brought to the front after a done button has been clicked
        public static bool bringProtocolWindowToFront = false;
        public static bool bringSignalWindowToFront = false;
        public static bool signalWindowIsAdded = false;
        public static bool showTime = true;

        // While the math window is active I don't want certain items showing their info
        public static bool mathWindowIsAdded = false;

        public static bool initialVerticalLinesAdded = false; // I don't want the initial lines drawn 

        // When a change is rejected.
        public static bool logicReset = false; // This will allow the install process to revert to the previously clicked run/stop button

        public static bool closeMathWindow = false;
        public static bool addMarkers = false;
        public static bool addRefMarker = false;
        public static bool clockColorChange = false; // I wish the clock could turn blue when there are very high frequencies

        public static bool updatemarkersInfo = false;
        public static bool synchronizedSampling = false;
        public static bool clockRateIsNotKnown = false;
        public static bool resetData = false;
        public static bool updategroupAndSignalWindowsForAChange = false;
        public static bool refLinePositionMustChangeBeauseOfMini = true; // if true the ref line position will stay the same after changing 'mini'
        public static bool refLineUpdateIsRequired = false; // after dragging the logic width scroll bar the ref line might be out of bounds
        public static bool thelogicWindowHasJustBeenClosed = false;

        public static int maxNumberOfPixelsCharactersInThedataFormat = 21; // Bit/Hamming is 21 characters wide, MS/LS is 17
        public static int maxNumberOfItemsInTheListBox = 288;



        public static int minLabelWidth = 45; // In units of pixels
        public static int numberOfItemsInTheListBox = 0;
        public static int newPlotterWidth = 850; // This one is in pixels
        public static int plotterGridLeftHorizontalAlignmentMargin = 270; // In units of pixels (70+200)

        /// <summary>
        /// These limits size the per-group arrays below and are read only once, when the statics
        /// initialize.
        /// </summary>
        public static int maxNumberOfGroups = 16;
        public static int maxNumberOfChannels = 16;

        // This number is calculated durning the update. The min is 1. The number of group that are built. The user might add and remove groups before pressing run
        public static int numberOfBuiltGroups = 0;

        /// <summary>
        /// Sized from maxNumberOfGroups when the statics initialize, so maxNumberOfGroups must stay
        /// declared above these arrays; a later change to it will not resize them. Each group holds
        /// up to 1000 protocol address and data entries, indexed [group, entry].
        /// </summary>
        public static int[] numberOfCyclesForThegroup = new int[maxNumberOfGroups];
        public static string[,] protocolAddress = new string[maxNumberOfGroups, 1000];
        public static string[,] protocolData = new string[maxNumberOfGroups, 1000];

        public static int groupIndexToBeAdded = 0; // sometimes when a group is deleted and a new one is added they both want to index the same index
        public static int groupIndexToBeRemoved = 0; // Tricky and I need to make sure when the groups are built after a grup is removed that they are indexed properly
        public static int signalIndexToBeAdded = 0; // sometimes when a group is deleted and a new one is added they both want to index the same index
        public static int signalIndexToBeRemoved = 0; // Tricky and I need to make sure when the groups are built after a grup is removed that they are indexed properly

        public static int longestNameInPixels = 60; // This keeps track of the longest widtht needed for channel names in the display window

        // When I scroll the logic window left and right I will need to move each of the bufferlabels appropriately
        public static double bufferLabelMouseMovementdelta = 0; // This is the movement of the bufferLabel in pixels during a mouse or mouse wheel move. It needs to be converted to real time which will then give the change in the zoomori and zoomend
        /// <summary>
        /// Measured in pixels; convert it to a time change before applying it to zoomOrigion and
        /// zoomEnd.
        /// </summary>
        public static double scrollerOffset = 0; // This allows me to scroll the pattern by moving one bufferlabel of the group window 
        public static double zoomOrigion = 0;
        /// <summary>
        /// memorySize is copied here when the statics initialize; a later change to it does not
        /// move zoomEnd or memorySpan.
        /// </summary>
        public static double zoomEnd = SignalGenerator.memorySize;
        public static double memoryOffset = 0;
        public static double memorySpan = SignalGenerator.memorySize; // In the graphics memory there are this many bins
        /// <summary>
        /// A fraction of the memory span, not a bin index: with a span of 4000 bins, 0.25 puts the
        /// trigger at bin 1000.
        /// </summary>
        public static double triggerPositionInTheMemoryNormalized = 0.25; // This is the x=0 location of src data in the memory
        /// <summary>
        /// Same scale as the trigger position, so 0.5 places the ref point mid-span.
        /// </summary>
        public static double refPositionInTheMemoryNormalized = 0.5; // This is the x=0 location of the ref data in the memory        

        #endregion Variables

        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {

            // Returns the window that hosts this element, or null when it is not yet in one.
            Window contain = Window.GetWindow(this); // This gets the current window within the user control class

            //events
            if (contain != null)
            {
                // The refresh handler is removed only through the closed event of the hosting
                // window. If GetWindow returns null, no hook is attached and update stays
                // subscribed.
                contain.Closed += delegate(object sender2, EventArgs e2)
                {
                    // Without this the timer keeps calling update after the window has closed, and
                    // its subscription keeps this instance reachable.
                    timer.refresh -= update;

                };
            }
                                  
        }
       
    }
}

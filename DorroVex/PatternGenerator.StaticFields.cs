/*
 * Static shared state for the PatternGenerator window: clock limits and the current rate, layout
 * sizes, flags for grid columns and child windows, per-group protocol tables, and the zoom and
 * memory view window. Public static fields hold one copy for the whole program, readable and
 * writable without an instance. Static initializers run in textual order, so fields that read
 * others (clockRate, clockPeriod, the group-sized arrays) must stay below what they read. The one
 * method detaches update from timer.refresh when the hosting window closes.
 */
namespace DorroVex
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.CodeDom.Compiler;
	using System.Windows.Markup;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Media.Effects;
	
	
	/// <summary>
	/// PatternGenerator
	/// </summary>
	public partial class PatternGenerator : System.Windows.Window
	{
	#region private members

		/// <summary>
		/// Clock rate limits in Hz, because clockPeriod divides 1e9 ns by the rate: 100 kHz to 100
		/// MHz.
		/// </summary>
		private static int minClockRate = 100000; 
		private static int maxClockRate = 100000000; 
		/// <summary>
		/// Starts at the maximum, 100000000.
		/// </summary>
		private static double clockRate = maxClockRate;
		private static double previousClockrate = 1; // at the beginning make it different from the default so it is forced to have a refresh
		/// <summary>
		/// Computed once at type initialization: 1e9 / 1e8 = 10 ns. Assigning clockRate later does
		/// not update this field. If it were moved above clockRate, it would read 0 and become
		/// infinity.
		/// </summary>
		public static double clockPeriod = 1e9 / clockRate; //[ns] 
		/// <summary>
		/// Normalized position in the range 0 to 1, so 0.5 is mid-span.
		/// </summary>
		private static double startingRefPositionNormalized = 0.5; //when a new reference is added it will be added to this positions
	
		public static int patternGeneratorScreenWidth = 1175;
		public static int patternGeneratorScreenHeight = 720;		

		private static bool runPattern = true;
		private static bool single = false;
		private static bool chIdColumnAdded = true;
		private static bool chStatusColumnAdded = false;
		private static bool triggerPatternAColumnAdded = false;
		private static bool triggerPatternEdgeAColumnAdded = false;
		private static bool v1ColumnIsAdded = false;
		private static bool markerRefColumnIsAdded = false;
		private static bool signalColumnOnly = false;
		private static bool externalCk = false;
		/// <summary>
		/// Starts true while synchronizedSampling starts false, so the first comparison of the two
		/// sees a difference.
		/// </summary>
		private static bool previousSynchronizedSampling = true;
		private static bool doNotChangeTheSynchStatus = false;
		private static bool invertClock = false;
		private static bool previousInverClock = false;

		public static string IO = "IO0";
		public static bool editorIsActive = false;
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
		public static bool mathWindowIsAdded = false;
		public static bool customProtocolInvertCK = false;
		public static bool protocolIsMade = false;
		public static bool customProtocolWindowIsAdded = false;

		public static bool initialVerticalLinesAdded = false;
		public static bool logicReset = false;
		public static bool closeMathWindow = false;
		public static bool closeCustomProtocolWindow = false;
		public static bool addMarkers = false;
		public static bool addRefMarker = false;
		public static bool clockColorChange = false;
		public static bool updatemarkersInfo = false;
		public static bool synchronizedSampling = false;
		public static bool clockRateIsNotKnown = false;
		public static bool resetData = false;
		public static bool updategroupAndSignalWindowsForAChange = false;
		public static bool refLinePositionMustChangeBeauseOfMini = true;
		public static bool refLineUpdateIsRequired = false;
		public static bool thelogicWindowHasJustBeenClosed = false;
		
		public static int customProtocolLength = 8; // in bits
		public static int maxNumberOfPixelsCharactersInThedataFormat = 21;
		/// <summary>
		/// 36 * 8 = 288 items.
		/// </summary>
		public static int maxNumberOfItemsInTheListBox = 36 * 8;
		public static int minLabelWidth = 45;
		public static int numberOfItemsInTheListBox = 0;
		public static int actualPlotterWidth = 850;
		public static int plotterGridLeftHorizontalAlignmentMargin = 270;
		public static int maxNumberOfGroups = 16;
		public static int maxNumberOfChannels = 16;
		public static int groupIndexToBeAdded = 0;
		public static int groupIndexToBeRemoved = 0;
		public static int signalIndexToBeAdded = 0;
		public static int signalIndexToBeRemoved = 0;
		public static int longestNameInPixels = 60;
		public static int numberOfBuiltGroups = 0;

		/// <summary>
		/// Sized from maxNumberOfGroups at type initialization, giving 16 entries. Changing
		/// maxNumberOfGroups later does not resize this array or the tables below.
		/// </summary>
		public static int[] numberOfCyclesForThegroup = new int[maxNumberOfGroups];
		
		/// <summary>
		/// 16 groups by 1000 entries; the Q2, Q3 and Q4 tables and the data tables have the same
		/// shape. Every entry is null until it is assigned.
		/// </summary>
		public static string[,] protocolAddress = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolAddressQ2 = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolAddressQ3 = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolAddressQ4 = new string[maxNumberOfGroups, 1000];
		
		public static string[,] protocolData = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolDataQ2 = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolDataQ3 = new string[maxNumberOfGroups, 1000];
		public static string[,] protocolDataQ4 = new string[maxNumberOfGroups, 1000];
		
		public static double bufferLabelMouseMovementdelta = 0;
		public static double scrollerOffset = 0;
		public static double zoomOrigion = 0;
		/// <summary>
		/// zoomEnd and memorySpan start at SignalGenerator.memorySize, and zoomOrigion and
		/// memoryOffset start at 0, so the initial view covers the whole memory.
		/// </summary>
		public static double zoomEnd = (double)SignalGenerator.memorySize;
		public static double memoryOffset = 0;
		public static double memorySpan = (double)SignalGenerator.memorySize;
		/// <summary>
		/// 0.25 puts the trigger a quarter of the way into memory.
		/// </summary>
		public static double triggerPositionInTheMemoryNormalized = 0.25;
		public static double refPositionInTheMemoryNormalized = 0.5;

	#endregion
		
		#region I hate these methods

		
		/// <summary>
		/// Its signature fits a routed event handler. Window.GetWindow returns null when this
		/// element has no hosting window yet, and then nothing is hooked. Each call adds one more
		/// Closed handler.
		/// </summary>
		private void unhookUpdateOnClose(object sender, RoutedEventArgs e) 
		{
			Window window = Window.GetWindow(this);
			if (window != null) 
			{
				window.Closed += new EventHandler(delegate(object sender2, EventArgs e2)
				{
					// A new delegate built from the same target and method compares equal to the
					// one that was added, so this removes the existing subscription.
					timer.refresh -= new EventHandler(this.update);
				});
			}
		}
		
		#endregion
	
	}
}

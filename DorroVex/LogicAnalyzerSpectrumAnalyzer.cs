/*
 * Runs a one-channel spectrum-analyser window. Each control handler changes a few fields and then
 * calls getSetUp, which rewrites the labels and ends in getStartAndStopFrequency; that step snaps
 * the window to FFT bin indices held in static fields that other classes read. Centres and spans
 * that are typed in, zoomed or picked with markers are first quantised by getCenterFrequency and
 * getBandwidthFrequency. Callers then copy those methods' side effects (bandwidthFrequency,
 * NIndex, lowestSpanPossible) into chNIndex and chNIndexMin before calling getSetUp. A timer event
 * runs update, which resets the window when the Nyquist frequency changes, refreshes readouts
 * every 21st tick and applies live colour-picker choices. Settings and reference traces go to
 * line-per-value text files.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Windows.Input;
namespace DorroVex
{
    /// <summary>
    /// Interaction logic for LogicAnalyzerSpectrumAnalyzer.xaml
    /// </summary>
    public partial class LogicAnalyzerSpectrumAnalyzer : Window
    {
        /// <summary>
        /// The static fields in this block are read and written by other classes as well as by this
        /// window. logicStartFrequency and logicStopFrequency hold the displayed window in Hz after
        /// getStartAndStopFrequency has snapped them to the bin grid.
        /// </summary>
        public static double logicStartFrequency;
        public static double logicStopFrequency;
        /// <summary>
        /// Displayed width in Hz. reset and a Nyquist change in update set it to the whole band,
        /// the integer part of SignalGenerator.Nyquist.
        /// </summary>
        public static double span;
        public static double logicCh1PeakAmplitude;
        /// <summary>
        /// Set true only at the end of reset, after every default and getSetUp have run.
        /// </summary>
        public static bool logicSAresetIsDone;
        /// <summary>
        /// While true, getSetUp labels the freeze button "Run", and the dB/div buttons ignore
        /// clicks.
        /// </summary>
        public static bool logicSAstop;
        /// <summary>
        /// Together with logicSAaverage, logicSAsampling and logicPeakHold this forms the display
        /// mode. Each mode button sets its own flag true and the other three false.
        /// </summary>
        public static bool logicSAhistory;
        public static bool logicMeasureFreq;
        public static bool logicCh1MeausreVolt;
        /// <summary>
        /// True when the history depth is unlimited. getnumberOfAverages sets it, and getSetUp
        /// clears it whenever history mode is off.
        /// </summary>
        public static bool logicSAhistographForever;
        public static bool logicSAaverage;
        public static bool logicSAsampling;
        public static bool logicSAshowRefSignal;
        /// <summary>
        /// Unit flags. Each unit handler and reset leave exactly one of these seven true. getSetUp,
        /// update and TextBoxRef_KeyDown test them in the same order to convert between dBV and the
        /// chosen unit.
        /// </summary>
        public  static bool logicDBVTrue;
        public  static bool logicDBuTrue;
        public  static bool logicDBuVTrue;
        public  static bool logicDBuWTrue;
        public  static bool logicVRMSTrue;
        public  static bool logicDBm50True;
        public  static bool logicDBm600True;

        /// <summary>
        /// logicCh1WindowsIndex mirrors Ch1FFtWindows.SelectedIndex. logicStart and logicStop are
        /// FFT bin indices (a frequency divided by the bin width), set in getStartAndStopFrequency.
        /// </summary>
        public static int logicCh1WindowsIndex;
        public static int logicStart;
        public static int logicStop;
        /// <summary>
        /// History depth and averaging count. getSetUp copies numberOfSamples into them while the
        /// matching mode is on.
        /// </summary>
        public static int logicNumberOfSignalsInSAhistoryMode;
        public static int logicSAnumberOfAverages;
        /// <summary>
        /// Reference level, always kept in dBV whatever unit is shown. getSetUp converts it forward
        /// for display, and TextBoxRef_KeyDown converts typed values back to dBV.
        /// </summary>
        public static double logicCh1dBVRange;
        /// <summary>
        /// dB per division, taken from DbDivVals at ch1dBDivIndex inside getSetUp.
        /// </summary>
        public static double logicCh1dBDiv;
        public static bool logicAChannelHasBeenTurned=false;
        public static bool logicChangeSamplingrate = false;

        public static bool logicPeakHold = false;
        /// <summary>
        /// Raised by the zoom, resolution and centre/span entry handlers when the frequency window
        /// changes. Nothing in this class clears it.
        /// </summary>
        public static bool logicBandwidthOrTiminghaasChanged = false;
        /// <summary>
        /// Raised on dB/div, FFT window and peak-hold changes. Like the flag above, it is only ever
        /// set here.
        /// </summary>
        public static bool logicSAch1SettinghasChanged = false;

        /// <summary>
        /// Set by getClosingSetUP when the window closes.
        /// </summary>
        public static bool logicSpectrmWindowHasJustClosed = false;
        public static int logicGuass = 1;
        /// <summary>
        /// Reference trace, one value per display point, filled by buttonLoadRef_Click. It is shown
        /// only while logicSAshowRefSignal is true.
        /// </summary>
        public static int[] logicSArefSignal = new int[SignalGenerator.numData];
        /// <summary>
        /// Channel 1 trace colour. It is also used for the ch1Ref label and for the dotted line
        /// that getGridLines draws one division below the top.
        /// </summary>
        public static Color logicSAch1C = ColorConverter.getColor("#ffff00");

        /// <summary>
        /// Last time string written to labelTime, so update writes the label only when the
        /// minute-resolution text changes.
        /// </summary>
        string previousTime = "";

        /// <summary>
        /// dB-per-division choices. ch1dBDivIndex picks one, and index 9 (10 dB/Div) is the value
        /// after reset.
        /// </summary>
        int[] DbDivVals = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };

        //the number used to divide the number of data points 
        int[] NVals = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };

        /// <summary>
        /// Pixels per division, with ten divisions across numData points.
        /// </summary>
        int pixelPerDiv = SignalGenerator.numData/10;

        /// <summary>
        /// Tick counter for update, wrapped modulo numberOfDataPointsTobeAveraged.
        /// </summary>
        int counter = 0;
        /// <summary>
        /// Index into DbDivVals, kept in 0..DbDivVals.Length-1 by ch1More_Click and ch1Less_Click.
        /// </summary>
        private int ch1dBDivIndex;

        /// <summary>
        /// chNIndexMin is the lowest chNIndex the current span allows, and buttonFFTResMore_Click
        /// cannot go below it. NIndex is the index getBandwidthFrequency computes. chNIndex is the
        /// NVals index in use.
        /// </summary>
        private int chNIndexMin = 0;
        private int NIndex;
        private int chNIndex;
        /// <summary>
        /// Divisors (1, 1000 or 1000000) that getSetUp chooses so the span and centre boxes show
        /// Hz, KHz or MHz. The entry handlers multiply typed values by them.
        /// </summary>
        private int spanFrequencyFactor = 0;
        private int centerFrequencyfactor = 0;
        /// <summary>
        /// Depth used for history, averaging and peak hold. getnumberOfAverages sets it from the
        /// text box, limited to 1..Oscilloscope.maxNumberOfAveraging.
        /// </summary>
        private int numberOfSamples;

        /// <summary>
        /// Used in update as the refresh period: readouts are rewritten once every 21 timer ticks.
        /// </summary>
        private int numberOfDataPointsTobeAveraged = 21;
        /// <summary>
        /// Set when getBandwidthFrequency has shrunk the span to a single step.
        /// getStartAndStopFrequency then places the window at 0 to bandwidthFrequency instead of
        /// around centFreq.
        /// </summary>
        private bool lowestSpanPossible;
        /// <summary>
        /// Toggled by buttonLoadRef_Click. It is true while a reference trace is shown or while the
        /// load dialog is open.
        /// </summary>
        private bool refSignalIsLoaded;


        private bool fineGridIsOn = true;
        /// <summary>
        /// Each flag is false while the shared ColorPicker c is editing that target. update copies
        /// c.SelectedColor to the target on every tick until the picker reports done.
        /// </summary>
        private bool screenColorIsDone;
        private bool gridColorIsDone;
        private bool ch1ColorIsDone;

        /// <summary>
        /// True only for the length of an Enter-key call. The validation routines also run from
        /// other paths, so this keeps their message boxes to Enter presses.
        /// </summary>
        private bool centerFrequencyEnterIsPressed;
        private bool bandWidthFrequencyEnterIsPressed;
        private bool numberOfAveragesEnterIsPressed;


        /// <summary>
        /// screenBrush paints screenGrid. GColor is the line colour that getGridLines uses.
        /// </summary>
        private SolidColorBrush screenBrush = Menu.screenColorBrush;
        private Color GColor = System.Windows.Media.Colors.Silver;
        private bool[] commentIsAlreadyWritten;
        /// <summary>
        /// Reference level in the current display unit. getSetUp computes it, and update compares
        /// the peak against it to show "clip".
        /// </summary>
        private double rangeCh1;

        /// <summary>
        /// One ColorPicker instance serves the screen, grid and channel colours. It is added to and
        /// removed from mainGrid as needed.
        /// </summary>
        ColorPicker c = new ColorPicker();

        /// <summary>
        /// centFreq is the requested centre. getStartAndStopFrequency re-quantises it on every
        /// getSetUp, and getBandwidthFrequency caps the span at twice its value. centerFrequency is
        /// the quantised result. bandwidthFrequency is written as a side effect by
        /// getCenterFrequency and getBandwidthFrequency.
        /// </summary>
        private double centFreq;
        private double bandwidthFrequency;
        /// <summary>
        /// Nyquist frequency seen at the last reset. update compares against it to detect a
        /// sample-rate change.
        /// </summary>
        private double previousNyquist;
        private double centerFrequency;
        
          /// <summary>
          /// Limits derived from SignalGenerator.Nyquist, numData and memorySize. reset and update
          /// compute them with the same formulas, so the two copies must change together.
          /// </summary>
          double bandwidthFreqResolution;  
          double bandwidthLowerLimit;
          double centerFreqResolution;
        double centerLowerLimit;
        double centerUpperLimit;
        /// <summary>
        /// Builds the window, paints the buttons, resets all settings, draws the grid and
        /// subscribes update to timer.refresh. The Loaded handler attaches a Closed handler that
        /// unsubscribes, so a closed window stops receiving ticks.
        /// </summary>
        public LogicAnalyzerSpectrumAnalyzer()
        {
       
            InitializeComponent();
            borderTitleBar.Background =Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;
            print.Background = paint.getUtilityBrush();
            savePlot.Background = paint.getUtilityBrush();
            openPlot.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();

            resetButton.Background = paint.getUtilityBrush();
            saveSetting.Background = paint.getUtilityBrush();
            recallSetting.Background = paint.getUtilityBrush();
            buttonSaveRef.Background = paint.getUtilityBrush();
            buttonLoadRef.Background = paint.getUtilityBrush();

            help.Background = paint.getUtilityBrush();
            optionButton.Background = paint.getUtilityBrush();
            // reset runs before commentIsAlreadyWritten is allocated. It calls getGridLines and
            // getSetUp, so it relies only on controls created by InitializeComponent.
            reset();
            commentIsAlreadyWritten = new bool[31];



            getGridLines();





            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                Window window1 = Window.GetWindow(this);
                if (window1 != null)
                {
                    window1.Closed += (object sender2, EventArgs e2) =>
                    {
                        timer.refresh -= new EventHandler(update);

                    };
                }
                //We could register in and un-register from the event based on IsVisible change
                //but its much easier to just do it at load/unload, unless we know we need more.
            };
            // The removal in the Closed handler uses a new EventHandler(update). It matches this
            // one because delegate equality compares target and method.
            timer.refresh += new EventHandler(update);
        }
        /// <summary>
        /// Restores every default and ends with getSetUp, then marks logicSAresetIsDone. The
        /// defaults are: full-band span centred at Nyquist/2, resolution index 0, 10 dB/div, dBV,
        /// regular sampling, running, fine grid on, default colours and no reference trace.
        /// </summary>
        public void reset()
        {
            

            // getClosingSetUP sets this back to false after calling reset, so the order of those
            // two steps matters there.
            SpectrumAnalyzer.highRes = true;
            resetColors();
            fineGrid.Header = "Remove Fine Grid";

            buttonLoadRef.Content = "Recall Ref";
            refSignalIsLoaded = false;
           fineGridIsOn = true;
            getGridLines();

            // Closes the colour picker, option menu and calibration text if they are showing.
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(menuOptions);
            textBoxNumberOfAverages.Text = "";
            
            numberOfSamples = 10;
            
            
            counter=0;
  
            // Worked example with Nyquist 1,000,000, numData 500 and memorySize 2,000,000.
            // bandwidthFreqResolution is 2·1e6·500/2e6 = 500 Hz, the smallest span accepted.
            // centerFreqResolution is 1 Hz, so the centre limits are 1·250+300 = 550 Hz and
            // 1,000,000−250 = 999,750 Hz.
            bandwidthFreqResolution = 2.00*SignalGenerator.Nyquist*SignalGenerator.numData/ SignalGenerator.memorySize;
            bandwidthLowerLimit = bandwidthFreqResolution;
             centerFreqResolution = 2.00*SignalGenerator.Nyquist/SignalGenerator.memorySize;
             centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300.00;
             centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution *(SignalGenerator.numData * 0.5);
            

            lowestSpanPossible = false;
            logicSAstop = false;
           logicSAhistory = false;
           logicPeakHold = false;
            logicSAaverage = false;
            logicSAsampling = true;

            logicSAshowRefSignal = false;

            logicCh1MeausreVolt = false;

            logicMeasureFreq = false;

           screenColorIsDone = true;
            gridColorIsDone = true;
           ch1ColorIsDone = true;

            logicDBVTrue = true;
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = false;
           

            // Full band: span is the integer part of Nyquist and the centre sits at half of it, so
            // the window runs from 0 to Nyquist.
            span = (int)SignalGenerator.Nyquist;
            centerFrequency = span / 2.00;
            centFreq = centerFrequency;

            logicStartFrequency = 0.00;
            logicStopFrequency = SignalGenerator.Nyquist;

            ch1dBDivIndex = 9;
            NIndex = 0;
            chNIndex = 0;
            chNIndexMin = 0;


            // When the index actually changes, SelectionChanged fires
            // Ch1FFtWindows_SelectionChanged, which runs an extra getSetUp.
            Ch1FFtWindows.SelectedIndex = 0;
        

            logicCh1WindowsIndex = 0;

            numberOfSamples = 10;
            logicSAnumberOfAverages = 1;

           
            DBV.Background = System.Windows.Media.Brushes.Chartreuse;
            DBu.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background = System.Windows.Media.Brushes.DarkBlue;
            // Recording Nyquist here stops update from resetting again on the next tick.
            previousNyquist = SignalGenerator.Nyquist;
            getSetUp();
            logicSAresetIsDone = true;
        }
        /// <summary>
        /// Draws the graticule into gridImage as a Bgra32 bitmap. It draws ten horizontal and ten
        /// vertical division lines, optional fine tick marks on the left and bottom edges, and a
        /// dotted line in the channel 1 colour. Byte offsets are (column + row·numData)·4, so the
        /// layout assumes numData pixels per row.
        /// </summary>
        private void getGridLines()
        {

            WriteableBitmap writeableBitmap = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            // Nearest-neighbour scaling keeps the one-pixel lines crisp if the image is stretched.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);
            //generate the image to corresponding image array, set "byte" to be the number of the color channel
            byte[] imagearray = new byte[((int)gridImage.Width) * ((int)gridImage.Height) * writeableBitmap.Format.BitsPerPixel / 4];

            int red = GColor.R;
            int green = GColor.G;
            int blue = GColor.B;
            int j, i, indx, alpha;
            // Horizontal lines on row j·numData/10 for j = 0..9, across every column. Row 0 gets
            // alpha 0, so the top edge is drawn fully transparent; the other rows use alpha 100.
            for (i = 0; i < SignalGenerator.numData; i++)
            {
                for (j = 0; j < 10; j++)
                {
                    alpha = 100;
                   if (j == 0) { alpha = 0; }
                    // Example with numData 500: j = 3 gives row 150, and column i starts at byte
                    // 4·i + 150·500·4.
                    indx = indx = (i << 2) + j * (SignalGenerator.numData / 10) * 4 * SignalGenerator.numData;
                    imagearray[indx] = (byte)blue;
                    imagearray[indx + 1] = (byte)green;
                    imagearray[indx + 2] = (byte)red;
                    imagearray[indx + 3] = (byte)alpha;
                }
            }
            // Vertical lines on column j·numData/10 for every row. Column 0 is again transparent.
            for (i = 0; i < SignalGenerator.numData; i++)
            {
                for (j = 0; j <10; j++)
                {
                    alpha = 100;
                    if (j == 0) { alpha = 0; }
                 
                    indx = indx = ((j * SignalGenerator.numData / 10) << 2) + i * 4 * SignalGenerator.numData;
                    imagearray[indx] = (byte)blue;
                    imagearray[indx + 1] = (byte)green;
                    imagearray[indx + 2] = (byte)red;
                    imagearray[indx + 3] = (byte)alpha;
                }
            }
           
            // Fine ticks: 50 per axis, 6 pixels long, alpha 200. The first loop places them at the
            // left edge on rows i·numData/50. The second places them in the bottom six rows at
            // columns i·numData/50. Tick 0 of each set is transparent.
            if (fineGridIsOn)
            {
                for (j = 0; j < 6; j++)
                {
                    for (i = 0; i < 50; i++)
                    {
                         alpha = 200;
                        if (i == 0) { alpha =0; }
                        

                        indx = indx = (j << 2) + 4 *SignalGenerator.numData * ( i*SignalGenerator.numData / 50);
                        imagearray[indx] = (byte)blue;
                        imagearray[indx + 1] = (byte)green;
                        imagearray[indx + 2] = (byte)red;
                        imagearray[indx + 3] = (byte)alpha;


                    }
                }
                for (j = SignalGenerator.numData-6; j < SignalGenerator.numData ; j++)
                {
                    for (i = 0; i < 50; i++)
                    {
                      alpha = 200;
                      if (i == 0) { alpha =0; }
                      
                        indx = indx = ((i*SignalGenerator.numData / 50) << 2) + j*4 * SignalGenerator.numData ;
                        imagearray[indx] = (byte)blue;
                        imagearray[indx + 1] = (byte)green;
                        imagearray[indx + 2] = (byte)red;
                        imagearray[indx + 3] = (byte)alpha;


                    }
                } 
               
            }
          
            // Dotted line on row numData/10. A pixel is set when i % 8 is 0 or 4, so every fourth
            // column is opaque in the channel 1 colour, for example 0, 4, 8, 12.
            for (i = 0; i <SignalGenerator.numData ; i++)
            {
                if (i % 8 == 0)
                {
                    indx = indx = (i << 2) + (SignalGenerator.numData / 10 )* 4 * SignalGenerator.numData;
                    imagearray[indx] = logicSAch1C.B;
                    imagearray[indx + 1] = logicSAch1C.G;
                    imagearray[indx + 2] = logicSAch1C.R;
                    imagearray[indx + 3] =255;
                }
                else if ((i + 4) % 8 == 0)
                {
                    indx = indx = (i << 2) + (SignalGenerator.numData / 10) * 4 * SignalGenerator.numData;
                    imagearray[indx] = logicSAch1C.B;
                    imagearray[indx + 1] = logicSAch1C.G;
                    imagearray[indx + 2] = logicSAch1C.R;
                    imagearray[indx + 3] = 255;
                }
            }

            // The stride of 2048 bytes is the length of one row of 512 Bgra32 pixels.
            writeableBitmap.WritePixels(rect, imagearray, 2048, 0);
            gridImage.Source = writeableBitmap;

        }

   
        /// <summary>
        /// Central refresh that every setting handler ends in. It first shuts the application down
        /// if InitializeTheInstrument.dll is set. It then derives the reference level in the chosen
        /// unit, the mode button states, the frequency labels and the RBW, and finally calls
        /// getStartAndStopFrequency.
        /// </summary>
        public void getSetUp()
        {
           
            if (InitializeTheInstrument.dll) { System.Windows.Application.Current.Shutdown(); }

            ch1More.Background = paint.getBrush();
            ch1Less.Background =paint.getBrush();

            Ch1FFtWindows.Background = paint.getBrush();
           
            logicCh1WindowsIndex =Ch1FFtWindows.SelectedIndex;

            // No range check here; the click handlers keep ch1dBDivIndex inside DbDivVals.
            logicCh1dBDiv = DbDivVals[ch1dBDivIndex];
           
           
            // Converts the dBV reference to the display unit. For 0 dBV: dBu gives 2.21, dBuV 120,
            // dBuW 43.01, VRMS 10^(0/20) = 1, and dBm/600 gives 30 − 27.78 = 2.22. dBm/50 gives 30
            // − 16.99 = 13.01, which its branch then rounds: the fraction 0.01 is not above 0.5,
            // so the result is 13. Only the dBm/50 result is rounded.
            string unit=" dBV";
            rangeCh1 = logicCh1dBVRange;
            if (logicDBuTrue) { rangeCh1 = logicCh1dBVRange +2.21;unit = " dBu"; }
            if (logicDBuVTrue) { rangeCh1 = logicCh1dBVRange + 120; unit = " dBuV"; }
            if (logicDBuWTrue) { rangeCh1 = logicCh1dBVRange + 43.01; unit = " dBuW"; }
            if (logicVRMSTrue) { unit = " VRMS"; rangeCh1 = Math.Pow(10, logicCh1dBVRange / 20); }
            if (logicDBm50True) { rangeCh1 = logicCh1dBVRange + 30 - 10 * Math.Log10(50); if ((rangeCh1 - (int)rangeCh1) > 0.5) { rangeCh1 = 1+(int)rangeCh1; } else { rangeCh1 = (int)rangeCh1; }
                unit = " dBm/ 50"; }
            if (logicDBm600True) { rangeCh1 = logicCh1dBVRange + 30 - 10 * Math.Log10(600); unit = " dBm/ 600"; }
            TextBoxRef.Text =" "+ string.Format("{0:0.00}", rangeCh1);
            ch1Ref.Content = "Ch1 Ref Level = " + string.Format("{0:0.00}", rangeCh1) +unit ;
            // In dBuV, a level below 1 is displayed multiplied by 1000 with an mV suffix. rangeCh1
            // itself is not changed.
            if (logicDBuVTrue&& rangeCh1<1) {
                unit = "mV"; TextBoxRef.Text = " " + string.Format("{0:0.00}", 1000*rangeCh1); 
                ch1Ref.Content = "Ch1 Ref Level = " + string.Format("{0:0.00}", 1000 * rangeCh1) + unit;
            }
            ch1DbDiv.Content =" "+ Convert.ToString(logicCh1dBDiv)+ " dB/Div" ;

            if (logicCh1MeausreVolt)
            {
                ch1DeltaV.Background = paint.getOnBrush();
            }
            else
            {
                ch1DeltaV.Background = paint.getOffBrush();
            }





            // The averages box is enabled by default, then disabled in regular sampling (showing
            // "1") and in peak hold (blank). Assigning its Text raises TextChanged when the text
            // changes, which runs getnumberOfAverages and can update numberOfSamples.
            textBoxNumberOfAverages.IsEnabled = true;
            if (logicSAsampling)
            {


                textBoxNumberOfAverages.IsEnabled = false;

                buttonRegularSampling.Background = paint.getOnBrush();
                textBoxNumberOfAverages.Text = "1";

            }
            else
            {
                buttonRegularSampling.Background = paint.getOffBrush();
                if (!logicSAhistographForever) {textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples); }
                else
                {
                    textBoxNumberOfAverages.Text = "infinity";
                }
            }

          
                // In history mode the depth comes from numberOfSamples. Leaving history mode
                // always drops the unlimited setting.
                if (logicSAhistory)
                {
                
                buttonHistory.Background = paint.getOnBrush();
                    logicNumberOfSignalsInSAhistoryMode = numberOfSamples;
                }
                else
                {
                   
                    buttonHistory.Background =paint.getOffBrush();

                   logicSAhistographForever = false;
                }

           
                // While averaging is on, every getSetUp copies numberOfSamples into
                // logicSAnumberOfAverages.
                if (logicSAaverage)
                {

                   
                    buttonChangeTheNumberOfDisplayAverages.Background = paint.getOnBrush();
                    logicSAnumberOfAverages = numberOfSamples;
                }
                else
                {
                   
                    buttonChangeTheNumberOfDisplayAverages.Background = paint.getOffBrush();


                }
            // Peak hold is handled last, so its blank, disabled box overrides the text set above.
            if(logicPeakHold)
            {

                textBoxNumberOfAverages.Text = "";
                textBoxNumberOfAverages.IsEnabled = false;
               buttonPeakHold.Background = paint.getOnBrush();
                logicNumberOfSignalsInSAhistoryMode = numberOfSamples;
            }
            else
            {
                   
                buttonPeakHold.Background = paint.getOffBrush();
            }


            if (logicSAstop)
            {
                freeze.Background = paint.getOnBrush();
                freeze.Content = "Run";
            }
            else
            {
                freeze.Background = paint.getUtilityBrush();

                freeze.Content = "Pause";
            }
            // Called for its side effect of clamping a negative chNIndex to 0. The returned value
            // is unused here.
            getN();
           
            buttonZoomOut.Background = paint.getBrush();
            buttonZoomIn.Background = paint.getBrush();
            buttonFFTResLess.Background = paint.getBrush();
            buttonFFTResMore.Background = paint.getBrush();
           

            textBoxCenterFrequency.IsEnabled = true;
            TextBoxBandwidthFrequency.IsEnabled = true;
            string hzdiv = " Hz";
            string ed = " Hz";
            string hz = " Hz/Div";
            string Ed = " (Hz)";
            string Ed1 = " (Hz)";
            string BR = " (Hz)";

            // Per-division label: span/10 in a unit chosen from the span. Span 50,000 is above
            // 10,000, so it shows 50,000/10,000 = 5.00 KHz/Div. Span 20,000,000 shows 2.00
            // MHz/Div.
            if (span > 10000000)
            { hz = " MHz/Div"; labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10000000.0)) + hz; }
            else if (span > 10000)
            { hz = " KHz/Div";labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10000.0)) + hz;  }
            else { hz = "Hz/Div";labelFeqDiv.Content = string.Format("{0:0.00}", (span / 10.0)) + hz;}
           

            // The span and centre boxes have their own thresholds: above 1,000,000 uses MHz and
            // above 1,000 uses KHz. The chosen factor is what the KeyDown handlers multiply typed
            // values by.
            if (span > 1000000)
            { Ed = " (MHz)";labelSpan.Content = "Span" + Ed; spanFrequencyFactor = 1000000; }
            else if (span > 1000)
            { Ed = " (KHz)";labelSpan.Content = "Span" + Ed; spanFrequencyFactor = 1000; }
            else { Ed = "(Hz)";labelSpan.Content = "Span" + Ed; spanFrequencyFactor = 1; }

            if (centerFrequency > 1000000)
            { Ed1 = " (MHz)";labelCenter.Content = "CF" + Ed1; centerFrequencyfactor = 1000000; }
            else if (centerFrequency > 1000)
            { Ed1 = " (KHz)";labelCenter.Content = "CF" + Ed1; centerFrequencyfactor = 1000; }
            else { Ed1 = "(Hz)";labelCenter.Content = "CF" + Ed1; centerFrequencyfactor = 1; }

            // Start and stop computed here feed only the labels. getStartAndStopFrequency
            // recomputes and snaps them at the end of this method.
            logicStartFrequency = centerFrequency - span / 2;
            if (logicStartFrequency > 1000000)
            { ed = " MHz"; labelStartFreq.Content = string.Format("{0:0.00}", (logicStartFrequency / 1000000.0)) + ed; }
            else if (logicStartFrequency > 1000)
            { ed = " KHz"; labelStartFreq.Content = string.Format("{0:0.00}", (logicStartFrequency / 1000.0)) + ed; }
            else { ed = " Hz"; labelStartFreq.Content = string.Format("{0:0.00}", logicStartFrequency) + ed; }

            logicStopFrequency = logicStartFrequency + span;
            if (logicStopFrequency > 1000000)
            { hzdiv = " MHz"; labelStopFreq.Content = string.Format("{0:0.00}", (logicStopFrequency / 1000000.0)) + hzdiv; }
            else if (logicStopFrequency > 1000)
            { hzdiv = " KHz"; labelStopFreq.Content = string.Format("{0:0.00}", (logicStopFrequency / 1000.0)) + hzdiv; }
            else { hzdiv = " Hz"; labelStopFreq.Content = string.Format("{0:0.00}", logicStopFrequency) + hzdiv; }

            
            // Resolution bandwidth shown to the user, 2·Nyquist/(2^chNIndex·1024). Nyquist
            // 1,000,000 and chNIndex 0 give 1953.125 Hz, shown as "RBW 1.95 KHz". chNIndex 3 gives
            // 244.14 Hz.
            double Id = 2.00 * (SignalGenerator.Nyquist) / (Math.Pow(2, chNIndex) * 1024.0);
            double ld = 1;
            if (Id > 1000000)
            {
                BR = " MHz";
                ld = 1000000;
            }
            else if (Id > 1000)
            {
                BR = " KHz";
                ld = 1000;
            }
            else {
                BR = "Hz";
                ld = 1;
            }

            // The boxes show centre and span divided by the factors chosen above; for example, a
            // centre of 250,000 with factor 1000 shows 250.00.
            textBoxCenterFrequency.Text = string.Format("{0:0.00}", (centerFrequency/centerFrequencyfactor));
            TextBoxBandwidthFrequency.Text = string.Format("{0:0.00}", (span/ spanFrequencyFactor));

            if (logicMeasureFreq)
            {
                buttonMeasureFreq.Background = paint.getOnBrush();
            }
            else
            {
                buttonMeasureFreq.Background = paint.getOffBrush();
            }

            LabelFFTResolution.Content = "  RBW " + string.Format("{0:0.00}", (Id / ld))+BR;

            getStartAndStopFrequency();
        }
        /// <summary>
        /// Turns centre and span into the displayed window and its bin indices. In the
        /// narrowest-span case the window starts at 0 with width bandwidthFrequency. Otherwise the
        /// centre is re-snapped from centFreq and the current span is kept. A negative start is
        /// clamped to 0.
        /// </summary>
        private void getStartAndStopFrequency()
        {
            if (lowestSpanPossible)
            {
                centerFrequency =bandwidthFrequency /2;
                span = bandwidthFrequency;
            }
            else
            {
                centerFrequency = getCenterFrequency((int)(centFreq ));
            }
            logicStartFrequency = centerFrequency - span / 2;
            if (logicStartFrequency < 0) { logicStartFrequency = 0; }
            logicStopFrequency = centerFrequency + span / 2;

            // Bin width is 2·Nyquist/(NVals[chNIndex]·numData). Nyquist 1,000,000, numData 500 and
            // chNIndex 0 (N = 2) give 2000 Hz. A 200,000–300,000 window then maps to bins 100 to
            // 150, and start and stop are rewritten as exact multiples of 2000.
            double resolution = 2.00*(SignalGenerator.Nyquist)/(getN()* SignalGenerator.numData);

            logicStart = (int)(logicStartFrequency / resolution);
            logicStop = (int)(logicStopFrequency/ resolution);

           logicStart = (int)(logicStartFrequency / resolution);
            logicStartFrequency = logicStart * resolution;
            logicStopFrequency = logicStop * resolution;
        }
        //NVals determines the total n used to set up the bandwidth frequency
        //NVals.length determines the total number of n in the array NVals
        //chNIndex is the user defined index for setting up the n value by the number of n
        public int getN()
        {
            if(chNIndex<0)
            {
                chNIndex = 0;
            }
            return NVals[chNIndex];
        }
        /// <summary>
        /// Coarser scale: steps up DbDivVals and stops at the last entry (20 dB/Div). The change
        /// flag is raised only when the index really moved. The click is ignored while paused, and
        /// the voltage delta readout is turned off.
        /// </summary>
        private void ch1More_Click(object sender, RoutedEventArgs e)
        {
            if (!logicSAstop)
            {
                ch1dBDivIndex++;
                if (ch1dBDivIndex < DbDivVals.Length) { logicSAch1SettinghasChanged = true; }

                if (ch1dBDivIndex == DbDivVals.Length) { ch1dBDivIndex--; }
               
                logicCh1MeausreVolt = false;

                getSetUp();

            }
        }
        /// <summary>
        /// Finer scale: steps down and stops at index 0 (1 dB/Div). The change flag is raised only
        /// while the new index is above 0. The click is ignored while paused.
        /// </summary>
        private void ch1Less_Click(object sender, RoutedEventArgs e)
        {
            if (!logicSAstop)
            {
                ch1dBDivIndex--;
                if (ch1dBDivIndex >0) { logicSAch1SettinghasChanged = true; }
                if (ch1dBDivIndex < 0) { ch1dBDivIndex = 0; }
                
                logicCh1MeausreVolt = false;
                getSetUp();

            }
        }
   
        /// <summary>
        /// Prints a snapshot of the window. The window is rendered at 96 dpi into a bitmap and
        /// drawn into a rectangle as wide as the printable area and 56/99 of its height. That
        /// visual is then printed, and any failure is shown in a message box.
        /// </summary>
        private void print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog pd = new PrintDialog();
                if ((bool)pd.ShowDialog().GetValueOrDefault())
                {
                    System.Printing.PrintCapabilities capabilities = pd.PrintQueue.GetPrintCapabilities(pd.PrintTicket);

                    //get scale of the print wrt to screen of WPF visual
                    double scale = Math.Min(capabilities.PageImageableArea.ExtentWidth / this.ActualWidth, capabilities.PageImageableArea.ExtentHeight / this.ActualHeight);
                    Size sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight * 56 / 99);
                    RenderTargetBitmap target = new RenderTargetBitmap((int)this.ActualWidth, (int)this.ActualHeight, 96, 96,
           PixelFormats.Pbgra32);
                    target.Render(this);

                    DrawingVisual visual = new DrawingVisual();
                    DrawingContext dc = visual.RenderOpen();
                    dc.DrawImage(target, new Rect(sz));
                    dc.Close();

                    // Print the image now
                    pd.PrintVisual(visual, "PriveLiaSpectrumPlot ");

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
         
        }

        
        /// <summary>
        /// Saves a screenshot of the whole window, choosing the encoder from the file extension.
        /// Any extension other than .bmp, .gif, .png or .jpg returns without writing a file.
        /// </summary>
        private void savePlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();

                // The file dialogs in this class open in a subfolder of the user's Documents
                // folder.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.FileName = "SpectrumPlot";
                dlg.DefaultExt = ".bmp";
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    // Save document
                    int height = (int)this.ActualHeight;
                    int width = (int)this.ActualWidth;
                    RenderTargetBitmap target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                    target.Render(this);
                    string filename = dlg.FileName;
                    string ext = Path.GetExtension(dlg.FileName).ToLower();


                    BitmapEncoder encoder;

                    if (ext == ".bmp")
                    {
                        encoder = new BmpBitmapEncoder();
                    }
                    else if (ext == ".gif")
                    {
                        encoder = new GifBitmapEncoder();
                    }
                    else if (ext == ".png")
                    {
                        encoder = new PngBitmapEncoder();
                    }
                    else if (ext == ".jpg")
                    {
                        encoder = new JpegBitmapEncoder();
                    }
                    else { return; }
                    encoder.Frames.Add(BitmapFrame.Create(target));
                    // File.Create overwrites an existing file. The using block closes the stream
                    // even if encoding throws.
                    using (Stream stm = File.Create(filename))
                    {

                        encoder.Save(stm);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
        }
        /// <summary>
        /// Hands the chosen image to the shell, which opens it in the default viewer; nothing is
        /// loaded into this window.
        /// </summary>
        private void openPlot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.FileName = "SpectrumPlot";
                dlg.DefaultExt = ".bmp";
                dlg.Filter = "bmp,gif,jpg,png documents (*.bmp)|*.bmp|*.gif)|*.gif|*.jpg)|*.jpg|*.png)|*.png";

                Nullable<bool> result = dlg.ShowDialog();
                if (result == true)
                {
                    string filename = dlg.FileName;
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filename) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
        }

        /// <summary>
        /// Toggles pause, and getSetUp relabels the button "Run" or "Pause".
        /// </summary>
        private void freeze_Click(object sender, RoutedEventArgs e)
        {
            logicSAstop = !logicSAstop;
            getSetUp();
        }
        private void resetButton_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }
        /// <summary>
        /// Restores a yellow trace, a silver grid and the screen brush from Menu.screenColorBrush.
        /// The grid is not redrawn here; reset calls getGridLines right after.
        /// </summary>
        private void resetColors()
        {
            ch1Ref.Foreground = System.Windows.Media.Brushes.Yellow;

            logicSAch1C = Colors.Yellow;
            screenBrush = Menu.screenColorBrush;
            screenGrid.Background = screenBrush;

            GColor = System.Windows.Media.Colors.Silver;
        }

        /// <summary>
        /// Writes the settings as a 40-line text file, one value per line at fixed indices that
        /// recallSetting_Click reads back. Unused slots 0, 3 and 30 are null and written as empty
        /// lines, and several slots hold a constant 0, so every value keeps its line number. Slots
        /// 24 and 26 both hold the trace colour.
        /// </summary>
        private void saveSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();

                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.Filter = "(*.txt)|*.txt";
                dlg.FileName = "SpectrumSettings.txt";
                dlg.DefaultExt = ".txt";
                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {
                    // Save document
                    string[] sys = new string[40];
                    string filename = dlg.FileName;
                    sys[1] = Convert.ToString(ch1dBDivIndex);
                    sys[2] = Convert.ToString(chNIndex);
                    sys[4] = Convert.ToString(chNIndexMin);
                    sys[5] = Convert.ToString(Ch1FFtWindows.SelectedIndex);
                
                    sys[6] = Convert.ToString(logicCh1WindowsIndex);
                
                    sys[7] = Convert.ToString(span);
                    sys[8] = Convert.ToString(centerFrequency);
                    sys[9] = Convert.ToString(logicCh1MeausreVolt);
                    sys[10] = Convert.ToString(logicMeasureFreq);
                    sys[11] = Convert.ToString(0); ;
                    sys[12] = Convert.ToString(0);
                    sys[13] = Convert.ToString(numberOfSamples);
                    sys[14] = Convert.ToString(0);
                    sys[15] = Convert.ToString(logicSAsampling);
                    sys[16] = Convert.ToString(0);
                    sys[17] = Convert.ToString(0);
                    sys[18] = Convert.ToString(logicSAaverage);
                    sys[19] = Convert.ToString(0);
                    sys[20] = Convert.ToString(0);
                    sys[21] = Convert.ToString(fineGridIsOn);
                    sys[22] = Convert.ToString(logicSAstop);
                    sys[23] = Convert.ToString(logicSAhistory);
                    // Colours and the brush are stored as their ToString text. recallSetting_Click
                    // parses the brush back with BrushConverter.
                    sys[24] = Convert.ToString(logicSAch1C);
                    sys[25] = Convert.ToString(0);
                    sys[26] = Convert.ToString(logicSAch1C);
                    sys[27] = Convert.ToString(0);
                    sys[28] = Convert.ToString(GColor);
                    sys[29] = Convert.ToString(screenBrush);
                    sys[31] = Convert.ToString(0);
                    sys[32] = Convert.ToString(logicDBVTrue);
                    sys[33] = Convert.ToString(logicDBuTrue);
                    sys[34] = Convert.ToString(logicDBuVTrue);
                    sys[35] = Convert.ToString(logicDBuWTrue);
                    sys[36] = Convert.ToString(logicVRMSTrue);
                    sys[37] = Convert.ToString(logicDBm50True);
                    sys[38] = Convert.ToString(logicDBm600True);
                    sys[39] = Convert.ToString(logicPeakHold);
                    File.WriteAllLines(filename, sys);
                }

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, this.Title);
            }
        }
        /// <summary>
        /// Reads a file written by saveSetting_Click into a 40-slot array, one line per slot,
        /// restores fields by index, redraws the grid and calls getSetUp. A parse error, or a file
        /// longer than 40 lines, lands in the catch and shows a message. Fields assigned before the
        /// failing line keep their new values.
        /// </summary>
        private void recallSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                dlg.Filter = "(*.txt)|*.txt";
                dlg.DefaultExt = ".txt";
                Nullable<bool> result = dlg.ShowDialog();

                if (result == true)
                {

                    string filename = dlg.FileName;
                    string[] dummy = new string[40];
                    int inc = 0;
                    string[] lines = System.IO.File.ReadAllLines(@filename);
                    foreach (string line in lines)
                    {
                        dummy[inc] = line;
                        inc++;
                    }

                    // A shorter file leaves later slots null, which Convert turns into 0 or false.
                    // An empty line throws instead.
                    ch1dBDivIndex = Convert.ToInt16(dummy[1]);
                    chNIndex = Convert.ToInt16(dummy[2]);
                    chNIndexMin = Convert.ToInt16(dummy[4]);
                    Ch1FFtWindows.SelectedIndex = Convert.ToInt16(dummy[5]);
                    logicCh1WindowsIndex= Convert.ToInt16(dummy[6]);

                    span = Convert.ToDouble(dummy[7]);
                    centerFrequency = Convert.ToDouble(dummy[8]);
                    // Kept in centFreq, from which getSetUp recomputes the centre; with the
                    // narrowest-span pin off, getSetUp keeps the recalled span too.
                    centFreq = centerFrequency;
                    lowestSpanPossible = false;
                    logicCh1MeausreVolt = Convert.ToBoolean(dummy[9]);
                    logicMeasureFreq = Convert.ToBoolean(dummy[10]);
                    numberOfSamples = Convert.ToInt16(dummy[13]);
                    logicSAsampling = Convert.ToBoolean(dummy[15]);
                    logicSAaverage = Convert.ToBoolean(dummy[18]);
                    fineGridIsOn = Convert.ToBoolean(dummy[21]);
                    logicSAstop = Convert.ToBoolean(dummy[22]);
                    logicSAhistory = Convert.ToBoolean(dummy[23]);
                    // Slot 26 is read after slot 24 and overwrites it, so slot 26 decides the
                    // trace colour.
                    logicSAch1C =ColorConverter.getColor(dummy[24]);
                    logicSAch1C = ColorConverter.getColor(dummy[26]);
                    ch1Ref.Foreground = new SolidColorBrush(logicSAch1C);
                    GColor = ColorConverter.getColor(dummy[28]);
                    screenBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(dummy[29]);
                    logicDBVTrue= Convert.ToBoolean(dummy[32]);
                    logicDBuTrue = Convert.ToBoolean(dummy[33]);
                    logicDBuVTrue = Convert.ToBoolean(dummy[34]);
                    logicDBuWTrue= Convert.ToBoolean(dummy[35]);
                    logicVRMSTrue = Convert.ToBoolean(dummy[36]);
                    logicDBm50True = Convert.ToBoolean(dummy[37]);
                    logicDBm600True = Convert.ToBoolean(dummy[38]);
                    logicPeakHold = Convert.ToBoolean(dummy[39]);
                    screenGrid.Background = screenBrush;
                    getGridLines();
                    getSetUp();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
        }
        /// <summary>
        /// Toggles the voltage delta readout, and getSetUp repaints the button.
        /// </summary>
        private void ch1DeltaV_Click(object sender, RoutedEventArgs e)
        {
            
            logicCh1MeausreVolt = !logicCh1MeausreVolt;
            getSetUp();
        }
        /// <summary>
        /// Records the chosen FFT window and flags a channel setting change.
        /// </summary>
        private void Ch1FFtWindows_SelectionChanged(object sender,
                                            SelectionChangedEventArgs ss)
        {
            logicSAch1SettinghasChanged = true;
             logicCh1WindowsIndex = Ch1FFtWindows.SelectedIndex;
            getSetUp();
        }
        
        /// <summary>
        /// Snaps a requested centre to a grid whose step shrinks as the centre approaches 0, using
        /// k = floor(log2(Nyquist/(2·centre))) + 1 and step = centerFreqResolution·2^(9−k). It then
        /// sets bandwidthFrequency to the widest span that fits inside 0..Nyquist. Example with
        /// Nyquist 1,000,000, a 1 Hz base and centre 250,000: k is 2, the step is 128 and freq is
        /// 1953. The residues are 16 and 112, so there is no round-up; the result is 249,984 and
        /// bandwidthFrequency is 499,968.
        /// </summary>
        double getCenterFrequency(double center)
        {
            int id;
            double centFreqResolution = centerFreqResolution;
         
            int k = (int)Math.Log((SignalGenerator.Nyquist / (2.00 * center)), 2) + 1;
            centFreqResolution = centFreqResolution * Math.Pow(2, (NVals.Length - 1 - k));
            int freq = (int)(center / centFreqResolution);
            // Rounds to the nearer grid point. It compares the distance below (centre mod
            // freq·step) with the distance above ((freq+1)·step mod centre); a tie stays on the
            // lower point.
            if (center %(freq* centFreqResolution) > (freq+1)* centFreqResolution % center) { freq++; }
           
                id = (int)(freq * centFreqResolution);
           
           
            // Above Nyquist/2 the room up to Nyquist limits the span; below it, the room down to 0
            // does. Centre 700,000 with Nyquist 1,000,000 gives 600,000.
            if (id > SignalGenerator.Nyquist/2) { bandwidthFrequency = (int)(2 * (SignalGenerator.Nyquist - id)); }
            else { bandwidthFrequency = 2 * id; }
                 
                return id;

         
        }
        /// <summary>
        /// Snaps a requested span to a multiple of a step and picks the matching divisor index
        /// NIndex, leaving both in fields. NIndex grows as the span shrinks and is capped at the
        /// last NVals index. The span is then reduced until it is at most twice centFreq. When one
        /// step remains, lowestSpanPossible is set and getStartAndStopFrequency runs at once. Any
        /// exception shows a zoom-limit message and returns the last bandwidthFrequency.
        /// </summary>
        double getBandwidthFrequency(double bandwidth)
        {
            
            try
            {

                
                double centFreqResolution = bandwidthFreqResolution;
              
                // Example: Nyquist 1,000,000 and a 100,000 Hz request give NIndex = floor(log2 10)
                // + 1 + 1 = 5, so the step is bandwidthFreqResolution·2^4. With a 500 Hz base that
                // is 8000, so freq is 12; the residues 4000 and 4000 tie, and the span becomes
                // 96,000. A span within one base step of Nyquist uses NIndex 0.
                if (bandwidth < SignalGenerator.Nyquist / 2) { NIndex = (int)Math.Log((SignalGenerator.Nyquist / bandwidth), 2) + 1; NIndex++; }
                else if ((SignalGenerator.Nyquist - bandwidth) <= centFreqResolution) { NIndex = 0; }
                else { NIndex = (int)Math.Log((SignalGenerator.Nyquist / (SignalGenerator.Nyquist - bandwidth)), 2) + 1; NIndex++; }
                if (NIndex >= NVals.Length) { NIndex = NVals.Length - 1; }
                double k = NVals.Length - 1 - NIndex;
                centFreqResolution = centFreqResolution * Math.Pow(2, k);
                int freq = (int)(bandwidth / centFreqResolution);
                // A request smaller than one step is raised to one step.
                if (freq == 0) { freq = 1; }
              if (bandwidth % ((double)freq * centFreqResolution) > (double)((freq+1)* centFreqResolution % bandwidth)) { freq++; }
              
                    bandwidthFrequency = (double)(freq * centFreqResolution);
               
                // Lowers freq one step at a time until the span fits within 2·centFreq, so the
                // window around the current centre does not reach below 0 Hz.
                while (true) { if (bandwidthFrequency <= 2.00*centFreq ) { break; } else { freq--; bandwidthFrequency = (double)(freq * centFreqResolution); } }
    

              
                    lowestSpanPossible = false;
                    if (freq == 1)
                    {
                        lowestSpanPossible = true;
                        getStartAndStopFrequency();
                       
                    }
                
                  
            }
            catch (Exception ex)
            {
                MessageBox.Show("Limit of the zoom function.");
            }
            return bandwidthFrequency;
        }
        
            /// <summary>
            /// Timer callback. If SignalGenerator.Nyquist differs from the last value seen, it
            /// recomputes the limits with reset's formulas, returns to the full band at index 0 and
            /// calls getSetUp. On one tick in 21 it refreshes the time, SNR, fundamental and peak
            /// readouts. On every tick it applies any colour being picked.
            /// </summary>
            public void update(Object o, EventArgs sender)
        {
            if (previousNyquist != SignalGenerator.Nyquist)
            {
                bandwidthFreqResolution = (double)(2.00 * SignalGenerator.Nyquist * SignalGenerator.numData / (double)SignalGenerator.memorySize);
                 bandwidthLowerLimit = bandwidthFreqResolution;
                centerFreqResolution = (double)(2.00 * SignalGenerator.Nyquist / (double)SignalGenerator.memorySize);
                 centerLowerLimit = centerFreqResolution * (SignalGenerator.numData * 0.5) + 300.00;
                 centerUpperLimit = SignalGenerator.Nyquist - centerFreqResolution * (SignalGenerator.numData * 0.5);
                // span and centre are assigned twice. The second pair is the one that holds, and
                // it also copies the centre into centFreq.
                span = (int)SignalGenerator.Nyquist;
                centerFrequency = span / 2.00;
                
                span = (int)SignalGenerator.Nyquist;
                centerFrequency = span / 2.00;
                centFreq = centerFrequency;
                NIndex = 0;
                chNIndex = 0;
                chNIndexMin = 0;
                lowestSpanPossible = false;
                previousNyquist = SignalGenerator.Nyquist;
                getSetUp();
            }

            counter++;
            counter %= numberOfDataPointsTobeAveraged;

            // counter runs 0..20, so this block runs when it reaches 20, once per 21 ticks.
            if (counter == numberOfDataPointsTobeAveraged - 1)
            {
                // The time text is left-aligned in 155 characters and shows hours and minutes. It
                // therefore changes at most once a minute, and the label is written only then.
                string ti = string.Format("{0,-155}",DateTime.Now.ToString("'                  '   dddd  hh:mm tt   MM-dd-yyyy"));
                if (previousTime != ti)
                {
                    labelTime.Content = ti;
                    previousTime = ti;
                }
                LabelSNRValue.Content = string.Format("{0:0.0}", LogicSAPlotter.logivCh1SNR);
                LabelCh1Freq0.Content = "F0 (Hz)";


                // Fundamental readout: below 2 Hz it shows NA, above 1000 it switches to KHz with
                // four decimals, and above 1,000,000 to MHz with seven. Later checks overwrite
                // earlier ones.
                ch1Frequency.Content = string.Format("{0:0.0}", SignalGenerator.ch1Frequency);
                if (SignalGenerator.ch1Frequency <2) { ch1Frequency.Content ="NA"; }

                if (SignalGenerator.ch1Frequency > 1000)
                {
                    LabelCh1Freq0.Content = "F0 (KHz)";
                    ch1Frequency.Content = string.Format("{0:0.0000}", SignalGenerator.ch1Frequency / (1000));
                }
                if (SignalGenerator.ch1Frequency > 1000000)
                {
                    LabelCh1Freq0.Content = "F0 (MHz)";
                    ch1Frequency.Content = string.Format("{0:0.0000000}", SignalGenerator.ch1Frequency / (1000000));
                }
                // Peak level relative to the dBV reference, converted with getSetUp's offsets. A
                // value above rangeCh1 shows as red "clip". In dBu, with range 0 and peak
                // amplitude 6, it gives −6 + 2.21 = −3.79 against rangeCh1 2.21, shown in lime.
                // Unlike getSetUp, the dBm/50 value here is not rounded.
                double valll = logicCh1dBVRange - logicCh1PeakAmplitude;
                if (logicDBuTrue) { valll = valll + 2.21; }
                if (logicDBuVTrue) { valll = valll + 120; }
                if (logicDBuWTrue) { valll = valll + 43.01; }
                if (logicVRMSTrue) { valll =Math.Pow(10, valll / 20.0); }
                if (logicDBm50True) { valll = valll + 30.0 - 10.0 *Math.Log10(50.0); }
                if (logicDBm600True) { valll = valll + 30.0 - 10.0 * Math.Log10(600); }
                if (valll  > rangeCh1)
                {
                    ch1PeakVoltageLabel.Content = "clip";
                    ch1PeakVoltageLabel.Foreground = Brushes.Red;

                }
                else
                {
                    ch1PeakVoltageLabel.Content = string.Format("{0:0.00}", valll);
                    ch1PeakVoltageLabel.Foreground = Brushes.Lime;

                }



            }
            // While ColorPicker.coloringIsDone is false, each tick sends the selected colour to
            // whichever target's flag is false; for the grid, that means a full redraw every tick.
            // Once the picker reports done, it is removed and all three flags reset.
            if (!ColorPicker.coloringIsDone)
            {

                if (!ch1ColorIsDone)
                {
                    logicSAch1C = c.SelectedColor;
                    ch1Ref.Foreground = new SolidColorBrush(c.SelectedColor);
                }
                if (!screenColorIsDone)
                {
                    
                    screenBrush = new SolidColorBrush(c.SelectedColor);
                    screenGrid.Background = screenBrush;
                }
                if (!gridColorIsDone)
                {
                    GColor = c.SelectedColor;
                    getGridLines();
                   
                }
            }

            else
            {
                mainGrid.Children.Remove(c);
               
                screenColorIsDone = true;
                gridColorIsDone = true;
                ch1ColorIsDone = true;
            }


        }
       
         /// <summary>
         /// Saves LogicSAPlotter.LogicSAch1SignalRef as numData values, one per line, in the format
         /// buttonLoadRef_Click reads back.
         /// </summary>
         private void buttonSaveRef_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
               dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";

                dlg.Filter = "(*.txt)|*.txt";
                dlg.FileName = "SpectrumRefSignal.txt";
                dlg.DefaultExt = ".txt";
                Nullable<bool> result = dlg.ShowDialog();
                if (result == true)
                {
                 
                    string[] sys = new string[SignalGenerator.numData];


                    string filename = dlg.FileName;

                    // Save document

                    for (int i = 0; i < SignalGenerator.numData; i++)
                    {

                        sys[i] = Convert.ToString(LogicSAPlotter.LogicSAch1SignalRef[i]);



                    }

                 

                    File.WriteAllLines(filename, sys);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.Title);
            }
        }
        /// <summary>
        /// Works as a toggle. The first press loads a file and shows the trace; the next press
        /// hides it. A cancelled dialog or a failed load clears refSignalIsLoaded again, so the
        /// next press (the button still reads "Recall Ref") opens the dialog.
        /// </summary>
        private void buttonLoadRef_Click(object sender, RoutedEventArgs e)
        {
            refSignalIsLoaded =!refSignalIsLoaded;
            if(!refSignalIsLoaded)
            {
                buttonLoadRef.Background = paint.getUtilityBrush();
                buttonLoadRef.Content = "Recall Ref";

            }
            if (!refSignalIsLoaded) { logicSAshowRefSignal = false; }
            if (refSignalIsLoaded)
            {
                try
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PriveLia\\";
                    dlg.Filter = "(*.txt)|*.txt";
                    dlg.DefaultExt = ".txt";
                    Nullable<bool> result = dlg.ShowDialog();

                    if (result == true)
                    {
                        string filename = dlg.FileName;
                        int num = SignalGenerator.numData;


                        int inc = 0;
                        foreach (string line in System.IO.File.ReadAllLines(@filename))
                        {


                            // Each line must parse as a 16-bit integer. A file with more lines
                            // than logicSArefSignal holds throws inside the loop and ends in the
                            // catch, with the earlier values already overwritten.
                            logicSArefSignal[inc] = Convert.ToInt16(line);


                            inc++;
                        }

                        // The trace is shown and the button relabelled only after the whole file
                        // has been read.
                        logicSAshowRefSignal = true;
                        buttonLoadRef.Background = paint.getOnBrush();
                        buttonLoadRef.Content = "Remove Ref";
                    }
                    else { refSignalIsLoaded = false; }
                }
                catch (Exception ex)
                {
                    refSignalIsLoaded = false;
                    MessageBox.Show(ex.Message, this.Title);
                }



            }

        }
        
        /// <summary>
        /// Removing before adding keeps menuOptions from being added twice, because WPF throws when
        /// adding an element that already has a parent. The menu closes when the mouse leaves it or
        /// when any item is chosen.
        /// </summary>
        private void optionButton_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);

            mainGrid.Children.Add(menuOptions);
        }
        private void menuOptions_MouseLeave(object sender, MouseEventArgs e)
        {

            mainGrid.Children.Remove(menuOptions);


        }
        /// <summary>
        /// Opens a WebBrowser window and sets Oscilloscope.webIsActive.
        /// </summary>
        private void help_Click(object sender, RoutedEventArgs e)
        {
             Window bowser = new WebBrowser();
            bowser.Show();
            Oscilloscope.webIsActive = true;

        }

        /// <summary>
        /// Two-step zoom. The first press only turns on marker measurement and returns. The second
        /// takes the two points from logicSpectrumMouse in either order, snaps the centre and sets
        /// the span through getBandwidthFrequency. It then locks chNIndex to NIndex, which also
        /// becomes the new lower bound, and turns measurement off.
        /// </summary>
        private void buttonZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (!logicMeasureFreq)
            {
                logicMeasureFreq = true;

                getSetUp();
                return;
            }
            logicBandwidthOrTiminghaasChanged = true;
            if (logicSpectrumMouse.logicStartPoint < logicSpectrumMouse.logicStopPoint) { logicStartFrequency = logicSpectrumMouse.logicStartPoint; logicStopFrequency = logicSpectrumMouse.logicStopPoint; }
            else { logicStopFrequency = logicSpectrumMouse.logicStartPoint; logicStartFrequency = logicSpectrumMouse.logicStopPoint; }
            int newSpan = (int)(logicStopFrequency - logicStartFrequency);
            // Markers at 300,000 and 200,000 swap to start 200,000 and stop 300,000, giving
            // newSpan 100,000 and centFreq 250,000.
            centFreq = logicStartFrequency + newSpan / 2;
            centerFrequency = getCenterFrequency((int)centFreq);
            centFreq = centerFrequency;
            span = getBandwidthFrequency(newSpan);

            chNIndex =NIndex;
            chNIndexMin =chNIndex ;
            logicMeasureFreq = false;
            getSetUp();
            getSetUp();
        }

        /// <summary>
        /// Widens the window by half a span on each side, then shifts the far edge to keep it
        /// inside 0..Nyquist. With Nyquist 1,000,000, 200,000–300,000 becomes 150,000–350,000. For
        /// 20,000–120,000 the start hits −30,000 and is clamped to 0, and the stop gains that
        /// 30,000 before adding 50,000, ending at 200,000.
        /// </summary>
        private void buttonZoomOut_Click(object sender, RoutedEventArgs e)
        {
            logicBandwidthOrTiminghaasChanged = true;
            logicStartFrequency -= span/2;
            if (logicStartFrequency < 0) { logicStopFrequency -= logicStartFrequency;logicStartFrequency = 0; }
            logicStopFrequency += span/2;
            if (logicStopFrequency > SignalGenerator.Nyquist) { logicStartFrequency -= (logicStopFrequency - SignalGenerator.Nyquist); if(logicStartFrequency<0) { logicStartFrequency=0; } logicStopFrequency = SignalGenerator.Nyquist; }
           
            int newSpan = (int)(logicStopFrequency - logicStartFrequency);
            centFreq = logicStartFrequency + newSpan / 2;
            centerFrequency = getCenterFrequency((int)centFreq);
            centFreq = centerFrequency;
            span = getBandwidthFrequency(newSpan);

            chNIndex = NIndex;
            chNIndexMin = chNIndex;
            logicMeasureFreq = false;
            getSetUp();
        }

        /// <summary>
        /// Steps chNIndex up by one, capped at the last NVals entry. The change flag is raised only
        /// when the index moved.
        /// </summary>
        private void buttonFFTResLess_Click(object sender, RoutedEventArgs e)
        {
            chNIndex++;
            if (chNIndex < NVals.Length) { logicBandwidthOrTiminghaasChanged = true; }
            if (chNIndex == NVals.Length) { chNIndex--; }
            getSetUp();

        }
        /// <summary>
        /// Steps chNIndex down, floored at chNIndexMin, the value the last zoom or span entry set.
        /// The flag is raised only when the result is still above that floor.
        /// </summary>
        private void buttonFFTResMore_Click(object sender, RoutedEventArgs e)
        {
            chNIndex--;
            if (chNIndex > chNIndexMin) { logicBandwidthOrTiminghaasChanged = true; }
            if (chNIndex < chNIndexMin) { chNIndex = chNIndexMin; }
            getSetUp();
        }
         /// <summary>
         /// Toggles marker measurement. buttonZoomIn_Click reads this flag to decide which of its
         /// two steps to take.
         /// </summary>
         private void buttonMeasureFreq_Click(object sender, RoutedEventArgs e)
        {
            logicMeasureFreq = !logicMeasureFreq;
            getSetUp();
        }

        private void textBoxCenterFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Enter validates and applies the centre with message boxes enabled; other keys do
        /// nothing.
        /// </summary>
        private void textBoxCenterFrequency_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                centerFrequencyEnterIsPressed = true;
                getTextBoxCenterFrequency();
                centerFrequencyEnterIsPressed = false;
            }
        }
        /// <summary>
        /// Parses the centre in the box's current unit and checks it against
        /// centerLowerLimit..centerUpperLimit; every entry is rejected in history mode. A valid
        /// centre is snapped, the span is re-snapped to the widest span that centre allows, and the
        /// resolution is locked to the resulting NIndex.
        /// </summary>
        private void getTextBoxCenterFrequency()
        {
            try
            {
                double enteredFrequency = Convert.ToDouble(textBoxCenterFrequency.Text);
                if (enteredFrequency*centerFrequencyfactor > centerUpperLimit || (enteredFrequency*centerFrequencyfactor) < centerLowerLimit||logicSAhistory)
                {
                    textBoxCenterFrequency.Foreground = Brushes.Red;
                    if (centerFrequencyEnterIsPressed)
                    {
                        textBoxCenterFrequency.Background = paint.getFaultBrush();
                        MessageBox.Show(textBoxCenterFrequency.Text + " is not valid.Center Frequency must be between " + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                        textBoxCenterFrequency.Text = string.Format("{0:0.00}", (centerFrequency / centerFrequencyfactor));
                        textBoxCenterFrequency.Background = Brushes.White;
                    }
                    logicBandwidthOrTiminghaasChanged = true;
                }
                else
                {
                    textBoxCenterFrequency.Foreground = Brushes.DarkGreen;
                    centerFrequency = getCenterFrequency(enteredFrequency * centerFrequencyfactor );
                    centFreq=centerFrequency;
                    logicBandwidthOrTiminghaasChanged = true;
                   
                    // bandwidthFrequency was just set by getCenterFrequency, so the new span fills
                    // the room around the new centre. For example, centre 249,984 with Nyquist
                    // 1,000,000 feeds 499,968 into getBandwidthFrequency.
                    span = getBandwidthFrequency(bandwidthFrequency);
                   
                    chNIndex = NIndex;
                    chNIndexMin = chNIndex;
                    logicMeasureFreq = false;
                    getSetUp();
                }
            }
            catch (Exception ex)
            {
                textBoxCenterFrequency.Foreground = Brushes.Red;
                if (centerFrequencyEnterIsPressed)
                {
                    MessageBox.Show(textBoxCenterFrequency.Text + " is not valid.The number must be  between " + Convert.ToString(centerLowerLimit) + " and " + Convert.ToString(centerUpperLimit) + "Hz.", Title);
                    textBoxCenterFrequency.Text = string.Format("{0:0.00}", (centerFrequency / centerFrequencyfactor));
                    textBoxCenterFrequency.Background = Brushes.White;
                }
            }
        }
 private void TextBoxBandwidthFrequency_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// The largest span allowed is twice the distance from the centre to the nearer band edge.
        /// Centre 300,000 allows 600,000, and so does centre 700,000 with Nyquist 1,000,000. The
        /// minimum is bandwidthLowerLimit, and history mode rejects every entry. A valid span keeps
        /// the current centre and locks the resolution the same way as centre entry.
        /// </summary>
        private void getTextBoxBandWidthFrequency()
        {
            double tempSpanOne = (2.00 * (double)centerFrequency);
            if (centerFrequency > SignalGenerator.Nyquist/2) { tempSpanOne = (2.00 * (SignalGenerator.Nyquist - centerFrequency)); }
            try
            {
                double enteredSpan = Convert.ToDouble(TextBoxBandwidthFrequency.Text);
                if ((enteredSpan * (double)spanFrequencyFactor)> tempSpanOne || (enteredSpan *(double)spanFrequencyFactor) < bandwidthLowerLimit || logicSAhistory)
                {
                    TextBoxBandwidthFrequency.Foreground = Brushes.Red;
                    if (bandWidthFrequencyEnterIsPressed)
                    {
                        TextBoxBandwidthFrequency.Background = paint.getFaultBrush();
                        MessageBox.Show(TextBoxBandwidthFrequency.Text + " is not valid.The number must be between " + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(tempSpanOne) + ".", Title);
                        TextBoxBandwidthFrequency.Text = string.Format("{0:0.00}", (span / spanFrequencyFactor));
                        TextBoxBandwidthFrequency.Background = Brushes.White;
                    }
                    logicBandwidthOrTiminghaasChanged = true;
                }
                else
                {
                    TextBoxBandwidthFrequency.Foreground = Brushes.DarkGreen;
                    centFreq = centerFrequency;
                    span = getBandwidthFrequency(enteredSpan*spanFrequencyFactor);
                    chNIndex = NIndex;
                    chNIndexMin = chNIndex;
                    logicMeasureFreq = false;
                    getSetUp();
                }
            }
            catch (Exception ex)
            {
                TextBoxBandwidthFrequency.Foreground = Brushes.Red;
                if (bandWidthFrequencyEnterIsPressed)
                {
                    MessageBox.Show(TextBoxBandwidthFrequency.Text + " is not valid.The number must be between " + Convert.ToString(bandwidthLowerLimit) + " and twice the center frequency, " + Convert.ToString(tempSpanOne) + ".", Title);
                    TextBoxBandwidthFrequency.Text = string.Format("{0:0.00}", (span / spanFrequencyFactor));
                    TextBoxBandwidthFrequency.Background = Brushes.White;
                }
            }
        }
       

        /// <summary>
        /// Enter applies the span with message boxes enabled.
        /// </summary>
        private void TextBoxBandwidthFrequency_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                bandWidthFrequencyEnterIsPressed = true;
                getTextBoxBandWidthFrequency();
                bandWidthFrequencyEnterIsPressed = false;
            }
        }
        /// <summary>
        /// Each of the four mode buttons sets its own flag and clears the other three before
        /// calling getSetUp.
        /// </summary>
        private void buttonRegularSampling_Click(object sender, RoutedEventArgs e)
        {
            textBoxNumberOfAverages.Text = "1";
            logicSAsampling = true;
            logicSAaverage = false;
            logicSAhistory = false;
            logicPeakHold = false;
            getSetUp();
        }
       
       
        /// <summary>
        /// Averaging starts at 10. If the box text changes to "10", TextChanged sets
        /// numberOfSamples to 10, which getSetUp then copies into logicSAnumberOfAverages.
        /// </summary>
        private void buttonChangeTheNumberOfDisplayAverages_Click(object sender, RoutedEventArgs e)
        {
            

            textBoxNumberOfAverages.Text =Convert.ToString(10);
            logicSAnumberOfAverages = 10;
            logicSAsampling = false;
            logicSAhistory = false;
            logicPeakHold = false;
            logicSAaverage = true;
            getSetUp();
        }
        /// <summary>
        /// Peak hold also flags a channel setting change. getSetUp blanks and disables the depth
        /// box.
        /// </summary>
        private void buttonPeakHold_Click(object sender, RoutedEventArgs e)
        {
            logicSAch1SettinghasChanged = true;
            logicSAnumberOfAverages = 10;
            logicSAsampling = false;
            logicSAhistory = false;
            logicPeakHold = true;
            logicSAaverage = false;
            getSetUp();
        }
        private void textBoxNumberOfAverages_TextChanged(object sender, TextChangedEventArgs e)
        {

            getnumberOfAverages();
           

        }
        /// <summary>
        /// Reads the depth box. In history mode, "0", blank, "inf", "infinity", "INF", "INFINITY",
        /// a stored depth of 257, or any text that fails to parse mean unlimited. Otherwise the
        /// text must parse as a 16-bit integer in 1..Oscilloscope.maxNumberOfAveraging; a valid
        /// value becomes numberOfSamples and triggers getSetUp. Invalid input turns the text red,
        /// and message boxes appear only on Enter.
        /// </summary>
        private void getnumberOfAverages()
        {
            int minnumberOfSamples = 1;
            int maxnumberOfAverages = Oscilloscope.maxNumberOfAveraging;
           string commentOne="For the number of averages \"" + textBoxNumberOfAverages.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(minnumberOfSamples) + "and " + Convert.ToString(maxnumberOfAverages)+ " A blank space represents infinity for the history mode." ;
            try
            {
                if(logicSAhistory)
                {
                    logicSAhistographForever = false;
                    if(textBoxNumberOfAverages.Text=="0") { logicSAhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "") { logicSAhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "inf") { logicSAhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "infinity") { logicSAhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "INF") { logicSAhistographForever = true; }
                    if (textBoxNumberOfAverages.Text == "INFINITY") { logicSAhistographForever = true; }
                    if (numberOfSamples == 257) { logicSAhistographForever = true; }
                    // Writing "infinity" can raise TextChanged again, which re-enters this method
                    // and finds the same text.
                    if (logicSAhistographForever) { textBoxNumberOfAverages.Text = "infinity";  }
                }
                   if(!logicSAhistographForever)
                {
                    int samp = Convert.ToInt16(textBoxNumberOfAverages.Text);
                    if (samp <= maxnumberOfAverages & samp >= minnumberOfSamples)
                    {
                        textBoxNumberOfAverages.Foreground = Brushes.DarkGreen;
                        numberOfSamples = samp;
                        getSetUp();
                    }
                    else
                    {
                      
                        textBoxNumberOfAverages.Foreground = Brushes.Red;
                        if (numberOfAveragesEnterIsPressed)
                        {
                            MessageBox.Show(commentOne, this.Title);
                            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
                        }
                    }
                }

            }
            catch
            {
                if (logicSAhistory)
                {
                    logicSAhistographForever = true;
                    textBoxNumberOfAverages.Text = "infinity";
                }
                else
                {
                   
                    textBoxNumberOfAverages.Foreground = Brushes.Red;
                    if (numberOfAveragesEnterIsPressed)
                    {
                        MessageBox.Show(commentOne, this.Title);
                    }
                }
              
            }

        }
        private void textBoxNumberOfAverages_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {

                numberOfAveragesEnterIsPressed = true;
                
                    getnumberOfAverages();
                numberOfAveragesEnterIsPressed = false;
            }
        }
        


        /// <summary>
        /// History starts at depth 10 and takes over the depth box. getSetUp later copies
        /// numberOfSamples into logicNumberOfSignalsInSAhistoryMode.
        /// </summary>
        private void buttonHistory_Click(object sender, RoutedEventArgs e)
        {
            textBoxNumberOfAverages.Text = Convert.ToString(10);
            logicNumberOfSignalsInSAhistoryMode = 10; 
            logicSAhistory = true;
            logicSAsampling = false;
            logicSAaverage = false;
            logicPeakHold = false;
            getSetUp();
        }

        /// <summary>
        /// Opens the shared picker for the screen colour, and update applies the choice. Removing
        /// before adding avoids adding the picker twice.
        /// </summary>
        private void screenColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            screenColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
           
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Same picker flow as the screen colour, targeting the grid lines.
        /// </summary>
        private void gridColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            gridColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
            
            mainGrid.Children.Remove(menuOptions);
        }
        /// <summary>
        /// Same picker flow, targeting the trace colour and the ch1Ref label.
        /// </summary>
        private void ch1Color_Click(object sender, RoutedEventArgs e)
        {
            ColorPicker.coloringIsDone = false;
            ch1ColorIsDone = false;
            mainGrid.Children.Remove(c);
            mainGrid.Children.Add(c);
            c.Margin = new Thickness(10, 10, 10, 10);
           
            mainGrid.Children.Remove(menuOptions);
        }

        
        /// <summary>
        /// Toggles the fine tick marks, relabels the menu item and redraws the grid.
        /// </summary>
        private void fineGrid_Click(object sender, RoutedEventArgs e)
        {
           fineGridIsOn=!fineGridIsOn;
            if(fineGridIsOn)
            fineGrid.Header = "Remove Fine Grid";
            else
            fineGrid.Header = "Add Fine Grid";

            getGridLines();
            mainGrid.Children.Remove(menuOptions);
        }
        private void exit_Click(object sender, RoutedEventArgs e)
        {
            mainGrid.Children.Remove(menuOptions);
        }

        /// <summary>
        /// Each unit button sets one flag true, relabels the amplitude and reference captions, and
        /// calls getSetUp to convert the stored dBV reference for display. The stored reference
        /// itself is unchanged.
        /// </summary>
        private void DBV_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicDBVTrue = true;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = false;
            DBV.Background =  System.Windows.Media.Brushes.Chartreuse;
            DBu.Background = System.Windows.Media.Brushes.DarkBlue; ;
            VRMS.Background = System.Windows.Media.Brushes.DarkBlue; ;
            string layma = "A0 (dBV)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(dBV)";

            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }

        private void DBu_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = true;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicDBVTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = false;
            DBu.Background = System.Windows.Media.Brushes.Chartreuse;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background = System.Windows.Media.Brushes.DarkBlue;
            string layma = "A0 (dBu)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(dBu)";

           getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }
        /// <summary>
        /// dBuV and dBuW highlight the DBu button, while the two dBm buttons highlight VRMS.
        /// </summary>
        private void DBuV_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = true;
            logicDBuWTrue = false;
            logicDBVTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = false;
            DBu.Background = System.Windows.Media.Brushes.Chartreuse;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background = System.Windows.Media.Brushes.DarkBlue;
            string layma = "A0 (dBuV)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(dBuV)";

            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }
        
        private void DBuW_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = true;
            logicDBVTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = false;
            DBu.Background = System.Windows.Media.Brushes.Chartreuse;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background = System.Windows.Media.Brushes.DarkBlue;

            string layma = "A0 (dBuW)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(dBuW)";
          
            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }

        private void VRMS_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicDBVTrue = false;
            logicVRMSTrue = true;
            logicDBm50True = false;
            logicDBm600True = false;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            DBu.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background = System.Windows.Media.Brushes.Chartreuse;
            string layma = "A0 (VRMS)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(VRMS)";
            getSetUp();
            mainGrid.Children.Remove(menuOptions);

        }
        private void DBM50_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicDBVTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = true;
            logicDBm600True = false;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            DBu.Background = System.Windows.Media.Brushes.DarkBlue;
            VRMS.Background =System.Windows.Media.Brushes.Chartreuse;
            string layma = "A0 (dBm/50)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content ="Ref(dBm/50)";
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
           
        }
        private void DBM600_Click(object sender, RoutedEventArgs e)
        {
            logicDBuTrue = false;
            logicDBuVTrue = false;
            logicDBuWTrue = false;
            logicDBVTrue = false;
            logicVRMSTrue = false;
            logicDBm50True = false;
            logicDBm600True = true;
            DBV.Background = System.Windows.Media.Brushes.DarkBlue;
            DBu.Background = System.Windows.Media.Brushes.DarkBlue; ;
            VRMS.Background = System.Windows.Media.Brushes.Chartreuse;
            string layma = "A0(dBm/600)";
            LabelCh1Amplitude0.Content = layma;
            labelCh1ReferenceLevel1.Content = "Ref(dBm/600)";
            getSetUp();
            mainGrid.Children.Remove(menuOptions);
        }

        private void TextBoxRef_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Enter converts the typed reference from the shown unit back to dBV, the inverse of
        /// getSetUp. For example, 2.21 dBu, 1 VRMS and 13.01 dBm/50 all become 0 dBV. The local
        /// named centFreq holds the typed value and leaves the field of that name untouched. A
        /// parse failure turns the centre box's text red and shows a message.
        /// </summary>
        private void TextBoxRef_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    double centFreq = Convert.ToDouble(TextBoxRef.Text);
                    logicCh1dBVRange = centFreq;
                    if (logicDBuTrue) { logicCh1dBVRange = logicCh1dBVRange-2.21; }
                    if (logicDBuVTrue) { logicCh1dBVRange = logicCh1dBVRange - 120; }
                    if (logicDBuWTrue) { logicCh1dBVRange = logicCh1dBVRange - 43.01; }
                    if (logicVRMSTrue) { logicCh1dBVRange = 20*Math.Log10(logicCh1dBVRange); }
                    if (logicDBm50True) { logicCh1dBVRange = logicCh1dBVRange - 30 + 10 * Math.Log10(50); }
                    if (logicDBm600True) { logicCh1dBVRange = logicCh1dBVRange - 30 + 10 * Math.Log10(600); }
                         getSetUp();
                }
                catch (Exception ex)
                {
                    textBoxCenterFrequency.Foreground = Brushes.Red;
                    MessageBox.Show(TextBoxRef.Text + " is not valid.", Title);
                }
            }
        }
        private void spectrumWindow_Closed(object sender, EventArgs e)
        {
           getClosingSetUP();


        }
        /// <summary>
        /// Resets all settings, then turns SpectrumAnalyzer.highRes off; reset turns it on, so the
        /// order matters. It then removes overlays from mainGrid and sets
        /// logicSpectrmWindowHasJustClosed.
        /// </summary>
        private void getClosingSetUP()
        {
            reset();
            SpectrumAnalyzer.highRes = false;
            mainGrid.Children.Remove(lm);

            mainGrid.Children.Remove(lspb);
            mainGrid.Children.Remove(c);
            logicSpectrmWindowHasJustClosed = true;


            GC.Collect();
        }
        ~LogicAnalyzerSpectrumAnalyzer()
        {


            GC.Collect();


        }
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {

            // DragMove throws unless the left button is down, so this check must stay.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();

            }

        }



    }
}

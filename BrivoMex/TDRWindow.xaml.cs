/*
 * Sets up a window for cable measurements and draws its scope grid. The constructor builds the
 * window, calls reset, then subscribes update to timer.refresh and removes that handler when the
 * window closes. reset returns this window's measurement fields and many shared Oscilloscope,
 * LogicAnalyzer and USBDevice settings to fixed starting values. It passes the clock and packet
 * flags it has just set to the device, redraws the grid, reprograms the signal output and clears
 * the display. getGridLines paints the grid into a transparent bitmap sized by
 * Oscilloscope.scopeScreenWidth and scopeScreenHeight, using GColor and fineGridIsOn.
 */
#region Using directives

using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes; 
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#endregion

namespace BrivoMex
{
    public partial class TDRWindow : Window
    {

        private Window bodePlot;

        private String previousTime = "";

        private string textBoxLossStartFrequency = "";

        private Line vertical1;
        private Line vertical2;
        private Line horizontalTop;
        private Line horizontalBottom;
        /// <summary>
        /// 32768 is 2 to the power 15.
        /// </summary>
        int fftLength = 32768;
        int peakTopeakValue = 380;

        private double signalFrequency;

        private double previousWindowWidth = 920;
        double previousWindowHeight = 720;

        double capDDSFrequency = 5000;

        double impedanceOfTheCable;
        double LengthOfTheCableInMeter;
        double capacitanceOfThecable;
        double capacitanceOfTheCableInPicoF;
        double resistanceOfTheCable;
        double inductanceOfTheCable;
        double inductanceOfTheCableInMicroH;

        double previousImpedanceOfTheCable;

        /// <summary>
        /// Default start frequency for the loss measurement. reset restores this 1e6 and writes it
        /// to both loss text boxes, matching the "Loss @ 1MHz" label it sets.
        /// </summary>
        double startFrequencyForLossMeasurement = 1e6;
        double topLimitLossStartingFrequency = 50e6;
        double bottomLimitLossStartingFrequency = 10e3;

        double sourceOutputResistance = 124;

        double sourceRiseTime = 6;

        double fftMaxAmplitude = 1;

        int previousTimedivIndex;
        bool Ohms = true;
        bool impedanceOhms = true;
        bool picoF = true;
        bool nanoHenry = false;
        bool mMhos = true;

        bool resistanceHasBeenMeasured = false;
        bool cableIsTerminated = false;

        int numberOftries = 0;

        double cableResistance = 0.5;
        double totalDelay = 0;
        double totalLength = 0;
        double totalImpedance = 0;

        double delayThroughTheCable;

        int TDRMax;
        int TDRMin;
        int TDRTopRef;

        int TDRInitialVerticalPOint;
        int TDRFinalVerticalPOint;

        int signalForLossNumber = 0;
        int previousSignalForLossNumber = 100;

        int numberOfTimesGettingTheLossSignal = 0;

        bool aShortHasbeenFound = false;
        bool cableIsShortedLengthIsNotKnown = false;

        bool automatic = true;

        int previousIndex = 0;

        int numberOfPassesThroughTDRAnalysis;
        int propsedTriggerPosition;

        int numberOfpassesForWait;

        int numberOfSamples;

        int counter;

        int numberOfDataPointsTobeAveraged = 6;

        int peakToPeakAmplitude;

        double mainGridHeightShoratge;

        double labelWidthShortage;
        double PreviousTDRArbSamplingFrequency;

        bool TDRwindowIsMaximized = false;

        // if the first time your window is maximized do not normalize the 
        // window after resizing. Only do that for the rest of the times
        bool wimdowSizeIsNormalizedAtTheStart = true;

        // help to make sure when user enter an out of bound number for 
        // loss starting frequency we do things normally . It will throw an exception
        // stops the application and the application will fail 
        bool lossStartingFrequencyFault = false;

        /// <summary>
        /// 33 entries in a 1-2-5 sequence whose numbers restart at 1 after each 500 until the last
        /// four. The same number therefore appears at several positions, and an entry means
        /// something only together with its index.
        /// </summary>
        int[] timeDivVals = {100,200,500,1,2,5,10,20,50,100,200,500,1,2,5,
                             10,20,50,100,200,500,1,2,5,10,20,50,100,200,
                             500,1000,2000,5000}; 

        /// <summary>
        /// 20 entries: -9 through 9 in order, then a trailing 0.
        /// </summary>
        int[] positionV = {-9,-8,-7,-6,-5,-4,-3,-2,-1,0,1,2,3,4,5,6,7,8,9,0};

        bool bode = false;
        bool analyzeTDR = false;
        bool analyzeFreq = false;
        bool measureCap = false;

        bool previousCh1On;
        bool previousCh2On;

        bool refSignalIsLoaded = false;

        bool once = false;

        bool screenColorIsDone = false;
        bool gridColorIsDone = false;
        bool ch1ColorIsDone = false;
        bool ch2ColorIsDone = false;

        SolidColorBrush screenBrush = new SolidColorBrush(Colors.Black);
        Color GColor = Colors.Silver;

        bool fineGridIsOn = true;

        ColorPicker c = new ColorPicker();

        bool numberOfAveragesIsPressed = false;

        /// <summary>
        /// One flag per slot. The constructor replaces this array after reset, so all 31 start
        /// false.
        /// </summary>
        bool[] commentIsAlreadyWritten = new bool[31];

        public TDRWindow()
        {
            InitializeComponent();

            vertical1 = new Line();
            vertical2 = new Line();
            horizontalTop = new Line();
            horizontalBottom = new Line();

            // The title bar and model label take their values from shared Menu fields instead of
            // from this window's own settings.
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            labelModelNumber.Content = Menu.productName;

            // reset runs before update is subscribed at 178, so the first update call sees the
            // state that reset leaves.
            this.reset();

            // A fresh array is all false, whatever reset or the methods it calls did to the
            // previous one.
            commentIsAlreadyWritten = new bool[31];

            timer.refresh += new EventHandler(update);

            this.Loaded += (sender, e) =>
            {
                // Window.GetWindow resolves the window hosting this element, so the Closed handler
                // attaches to that window.
                Window window = Window.GetWindow(this);

                if (window != null)
                {
                    // Delegates compare equal when their target and method match, so the new
                    // EventHandler here removes the one added at 178. Without this, the event
                    // source would keep calling update and holding a reference to the closed
                    // window.
                    window.Closed += delegate(Object sender2, EventArgs e2)
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }

        public void reset()
        {
            
            numberOfSamples = 5;
            textBoxNumberOfAverages.Text = Convert.ToString(numberOfSamples);
            Oscilloscope.numberOfAverages = numberOfSamples;

            setUpTheArbDDS();
            removeLines();

            startFrequencyForLossMeasurement = 1e6;
            // Both loss text boxes are reset so that whichever layout is showing displays the same
            // default.
            textBoxLoss.Text = Convert.ToString(startFrequencyForLossMeasurement);
            textBoxLossResizedWindow.Text = Convert.ToString(startFrequencyForLossMeasurement);
            labelLossAt1MHz.Content = "Loss @ 1MHz";

            signalForLossNumber = 0;

            automatic = true;
            
            // Clears the flag raised when an out-of-range loss start frequency was entered, so a
            // fresh measurement starts without it.
            lossStartingFrequencyFault = false;

            analyzeTDR = false;
            bode = false;
            analyzeFreq = false;
            measureCap = false;
            
            Meter = false;

            Ohms = true;
            impedanceOhms = true;
            picoF = true;
            nanoHenry = false;
            mMhos = true;

            numberOftries = 0;

            totalLength = 0;
            totalDelay = 0;

            totalImpedance = 0;

            aShortHasbeenFound = false;
            cableIsShortedLengthIsNotKnown = false;

            Oscilloscope.average = true;
            Oscilloscope.sampling = false;

            // After reset only channel 2 is displayed, and averaging is on with sampling off.
            Oscilloscope.ch1On = false;
            Oscilloscope.ch2On = true;

            Oscilloscope.ch1VDivIndex = 7;
            Oscilloscope.ch2VDivIndex = 7;
            Oscilloscope.timeDivIndex = 10;
            Oscilloscope.trigIndex = 2;

            Oscilloscope.acDcIndexCh1 = 0;
            Oscilloscope.acDcIndexCh2 = 0;

            SignalGenerator.trigValue = 128;

            Oscilloscope.ch1ProbeSetting = 1;
            Oscilloscope.ch2ProbeSetting = 1;

            Oscilloscope.ch1VoltageProbe = true;
            Oscilloscope.ch2VoltageProbe = true; 

            USBDevice.getDCGainregister(4, false);
            USBDevice.getDCGainregister(5, false);

            USBDevice.setDCGains();
            // resetColors runs before getGridLines at 273, so the grid is drawn in whatever GColor
            // it leaves.
            this.resetColors();

            // The menu header names the opposite action, so while the fine grid is on the item
            // offers to remove it.
            fineGridIsOn = true;
            fineGrid.Header = "Remove Fine Grid";

            chOnTop.Header = "Ch1 On Front";

            buttonRefSignal.Content = "Recall Ref";

            getGridLines();

            // The stack panels used by the resized layout are removed only when the window is
            // normalized.
            if (Oscilloscope.windowIsNormalized)
            {
                removeResizedWindowStackPanels();
            }

            // Hides the calibration text, the color picker and the options menu by detaching them
            // from mainGrid.
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(menuOptions);

            Oscilloscope.externalClock = false;
            LogicAnalyzer.samplingClockActive = false;
            USBDevice.onePacketTransfer = false; // make sure each packet that comes back is counted and plotted


            // Each flag is assigned before it is passed, so the device receives the values these
            // fields now hold. Reordering these lines would send stale values.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);

            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            Oscilloscope.numberOfAverages = 1;
            Oscilloscope.numberOfSignalsInPeakDetectMode = 1;

            Oscilloscope.showRefSignal = false;

            Oscilloscope.risingTrig = true;

            Oscilloscope.singleTrigger = false;

            Oscilloscope.holdDataForTheExternalSingleTrigger = false;
            Oscilloscope.normalTriggerCommandIsSent = false;
            Oscilloscope.normalTrigger = false;
            Oscilloscope.stop = false;
            Oscilloscope.history = false;
            Oscilloscope.xy = false;

            Oscilloscope.yt = true;
            Oscilloscope.ch1Order = true;

            Oscilloscope.singleTrigger = false;
            Oscilloscope.triggerMousePositionReset = true;
            Oscilloscope.ch1MousePositionReset = true;
            Oscilloscope.ch2MousePositionReset = true;

            Oscilloscope.zoomIn = false;
            Oscilloscope.zoomOut = false;

            screenColorIsDone = true;
            gridColorIsDone = true;
            ch1ColorIsDone = true;
            ch2ColorIsDone = true;

            Oscilloscope.ch1PositionAdustValue = 0;
            Oscilloscope.ch2PositionAdustValue = 0;
            Oscilloscope.triggerPointShift = 0;

            Oscilloscope.previousDivideByEight = false;
            Oscilloscope.previousRisingTrig = false;
            Oscilloscope.previousForNormalTrigger = true;
            Oscilloscope.previousEnableLOwFrequencyCondition = false;
            Oscilloscope.previousDontUseExternalTrigger = false;
            Oscilloscope.previousch1VDivIndex = 1000; // any number bigger than 10 will workk here
            Oscilloscope.previousch2VDivIndex = 1000;
            Oscilloscope.previousTimeDivIndex = 100; // the same
            Oscilloscope.previousClockFromDDSForSampleRate = 0;
            Oscilloscope.previousDivideByFour = 0;

            // File and utility buttons get the utility brush. The measurement and unit buttons
            // below get paint.getBrush.
            buttonRefSignal.Background = paint.getUtilityBrush();
            buttonSaveRefSignal.Background = paint.getUtilityBrush();
            buttonOptions.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush(); 
            Help.Background = paint.getUtilityBrush();
            save.Background = paint.getUtilityBrush();
            Open.Background = paint.getUtilityBrush();
            print.Background = paint.getUtilityBrush();
            buttonCalibrate.Background = paint.getUtilityBrush();
            buttonReset.Background = paint.getUtilityBrush();

            buttonGetTDRData.Background = paint.getBrush();
            buttonCableLengthUnit.Background = paint.getBrush();
            buttonImpedanceUnit.Background = paint.getBrush();
            buttonCapacitanceUnit.Background = paint.getBrush();
            buttonInductanceUnit.Background = paint.getBrush();
            buttonResistanceUnit.Background = paint.getBrush();
            buttonConductanceUnit.Background = paint.getBrush();

            buttonClear.Background = paint.getBrush();
            buttonCleaResizedWindow.Background = paint.getBrush();


            // The DAC output is zeroed first, then the amplitude and frequency are sent. clear and
            // getSetUp run last, after every field above is in place.
            zeroTheOutputOfTheArbDac();
            sendAmplitude(3600);
            updateTheDDSFrequency(500000);

            clear();
            getSetUp();

        }

        ///<summary> Get the screen printer (grid) as an image and store 
        ///it so that we can print it out if need be. 
        ///</summary>
        private void getGridLines()
        {

            // A normalized window shows no border around the screen. Otherwise the border is
            // white.
            if (Oscilloscope.windowIsNormalized)
            {
                borderScreen.BorderBrush = Brushes.Transparent;
            }

            else
            {
                borderScreen.BorderBrush = Brushes.White;
            }

            gridImage.Height = Oscilloscope.scopeScreenHeight;
            gridImage.Width = Oscilloscope.scopeScreenWidth;
            borderScreen.Height = Oscilloscope.scopeScreenHeight;
            borderScreen.Width = Oscilloscope.scopeScreenWidth; 

            // At 96 dpi one bitmap pixel equals one device-independent unit, so the bitmap exactly
            // fills gridImage's Width and Height. Bgra32 stores four bytes per pixel in blue,
            // green, red, alpha order.
            WriteableBitmap wbmp = new WriteableBitmap((int)gridImage.Width, (int)gridImage.Height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
           
            // Nearest-neighbour scaling keeps the one-pixel grid lines sharp instead of blending
            // them with neighbouring pixels.
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor); // so that we do not stretch the image

            var stride = (int)gridImage.Width * (int)gridImage.Height * wbmp.Format.BitsPerPixel / 4;
            // A new byte array is zero-filled, so every pixel the loops below do not write stays
            // at alpha 0 and is fully transparent.
            byte[] data = new byte[stride];

            
            int R = GColor.R;
            int G = GColor.G;
            int B = GColor.B;

            int i, j, iHorizAddr, iVertAddr, iVAlpha;

            // Horizontal major lines. For each column j, the line at row i*(H/8) sits at byte 4*(j
            // + row*W). With H=400 and W=500, i=4 gives row 200, the centre line drawn at alpha
            // 200. The other rows get alpha 100, and i=0, the top edge, gets alpha 0.
            for (j = 0; j < Oscilloscope.scopeScreenWidth; j++)
            {
                for (i = 0; i < 8; i++)
                {
                    iVAlpha = 100;

                    if (i == 4)
                    {
                        iVAlpha = 200;
                    }

                    if (i == 0)
                    {
                        iVAlpha = 0;
                    }

                    // H/8 is truncated before it is multiplied, so when the height is not a
                    // multiple of 8 the lines are spaced by the rounded-down step.
                    iHorizAddr = (j << 2) + i * ((Oscilloscope.scopeScreenHeight / 8) << 2) * (Oscilloscope.scopeScreenWidth);


                    data[iHorizAddr] = (byte)B;
                    data[iHorizAddr + 1] = (byte)G;


                    data[iHorizAddr + 2] = (byte)R;
                    data[iHorizAddr + 3] = (byte)iVAlpha;
                }

            }

            // Vertical major lines at column j*W/10 for every row. With W=500, j=5 gives column
            // 250, the centre line at alpha 200. j=0, the left edge, gets alpha 0.
            for (i = 0; i < Oscilloscope.scopeScreenHeight; i++)
            {
                for (j = 0; j < 10; j++)
                {
                    int ia = 100;

                    if (j == 5)
                    {
                        ia = 200;
                    }

                    if (j == 0)
                    {
                        ia = 0;
                    }

                    // The product j*W is divided before shifting, so the column is exact up to one
                    // truncation. The shift by 2 turns it into a byte offset, and i*4*W skips
                    // whole rows.
                    iVertAddr = ((j * Oscilloscope.scopeScreenWidth / 10) << 2) + i * 4 * (Oscilloscope.scopeScreenWidth);
                    data[iVertAddr] = (byte)B;
                    data[iVertAddr + 1] = (byte)G;
                    data[iVertAddr + 2] = (byte)R;
                    data[iVertAddr + 3] = (byte)ia;
                }
            }

            
            // Fine ticks are drawn only when the fine grid is on and the window is normalized.
            if (fineGridIsOn && Oscilloscope.windowIsNormalized)
            {

                // X fine grid
                for (j = Oscilloscope.scopeScreenWidth / 2 - 3; j < Oscilloscope.scopeScreenWidth / 2 + 4; j++)
                {
                    // 32 short ticks across seven columns centred on the middle column, four per
                    // major division. With H=400 the step is H/32 = 12, so they may drift from the
                    // major lines, which use H/8 = 50.
                    for (i = 0; i < 32; i++)
                    {
                        int ib = 200;

                        if (i == 0)
                        {
                            ib = 0;
                        }

                        iHorizAddr = (j << 2) + i * (Oscilloscope.scopeScreenHeight / 32) * 4 * (Oscilloscope.scopeScreenWidth);
                        data[iHorizAddr] = (byte)B;
                        data[iHorizAddr + 1] = (byte)G;
                        data[iHorizAddr + 2] = (byte)R;
                        data[iHorizAddr + 3] = (byte)ib;
                    }
                }

                // Y fine grid
                for (i = Oscilloscope.scopeScreenHeight / 2 - 3; i < Oscilloscope.scopeScreenHeight / 2 + 4; i++)
                {
                    // 40 short ticks over seven rows centred on the middle row, four per major
                    // division. With W=500, j*W/40 gives columns 0, 12, 25, 37 and so on.
                    for (j = 0; j < 40; j++)
                    {
                        int ic = 200;

                        if (j == 0)
                        {
                            ic = 0;
                        }

                        iVertAddr = ((j * Oscilloscope.scopeScreenWidth / 40) << 2) + i * 4 * (Oscilloscope.scopeScreenWidth);
                        data[iVertAddr] = (byte)B;
                        data[iVertAddr + 1] = (byte)G;
                        data[iVertAddr + 2] = (byte)R;
                        data[iVertAddr + 3] = (byte)ic;
                    }
                }

                
            }
            
            // The stride is 4*W bytes, one row of Bgra32 pixels. The whole rectangle is copied
            // from the start of the buffer.
            wbmp.WritePixels(rect, data, 4 * (Oscilloscope.scopeScreenWidth), 0); // last 0 is the offset in buffer
            gridImage.Source = wbmp;

        }
    }
}

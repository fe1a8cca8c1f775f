/*
 * Builds and resets a cable-testing window that drives shared static instrument state held by
 * Oscilloscope, SignalGenerator, USBDevice, ArbitraryGenerator and Menu. The constructor adjusts
 * the button panels for the detected model, creates four Line objects, calls reset, subscribes
 * update to timer.refresh, and on close undoes that subscription and clears Menu.TDR. reset forces
 * the scope, the trigger, the generator and the USB clock flags to fixed defaults, repaints
 * buttons and the grid, programs the arbitrary generator, then calls clear and finally getSetUp.
 * getGridLines draws the screen grid into a bitmap sized from Oscilloscope.scopeScreenWidth and
 * scopeScreenHeight, so those must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CyUSB;

# pragma warning disable 1591
namespace DorroVex
{
    /// <summary>
    /// Interaction logic for tdrWindow.xaml
    /// </summary>
    public partial class TDRWindow : Window
    {
        /// <summary>
        /// Frequency analyzer window; if it exists it is closed when this window closes.
        /// </summary>
        private Window bodePlot;
        private Window tdrTester;
        private string previousTime = "";
        private string textBoxLossStartFrequency = "";

        /// <summary>
        /// Created in the constructor before reset is called.
        /// </summary>
        private Line vertical1, vertical2, horizontalTop, horizontalBottom;

        /// <summary>
        /// topLimitLossStartingFrequency is overwritten with 150000000 in the constructor, so a
        /// constructed window never keeps the 50000000 initializer.
        /// </summary>
        private double previousWindowWidth = 920,
                      previousWindowHeight = 720,
                      capDDSFrequency = 5000,
                      capacitanceOfTheCableInPicoF,
                      inductanceOfTheCableInMicroH,
                      topLimitLossStartingFrequency = 50000000,
                      bottomLimitLossStartingFrequency = 10000;

        private int    previousTimedivIndex,
                       previousIndex;

        /// <summary>
        /// Static, so it is shared by every TDRWindow; reset sets it to 5 and shows it in the
        /// averages text box.
        /// </summary>
        private static int numberOfSamples;
        private int counter,
                    numberOfDataPointsTobeAveraged = 6;

        private double mainGridHeightShoratge,
                       labelWidthShortage;

        /// <summary>
        /// fineGridIsOn starts true and reset sets it true again, so each reset redraws the fine
        /// grid when the window is normalized.
        /// </summary>
        private bool TDRwindowIsMaximized,
                     wimdowSizeIsNormalizedAtTheStart = true,
                     fineGridIsOn = true,
                     numberOfAveragesIsPressed;

        /// <summary>
        /// Allocated with 31 entries, all false, after reset has run in the constructor.
        /// </summary>
        private bool[] commentIsAlreadyWritten;

        /// <summary>
        /// Values -9 through 9 in steps of one, then a trailing 0, twenty entries in all.
        /// </summary>
        private int[] positionV = {-9, -8, -7,-6,-5,-4,-3,-2,-1,0,1,2,3,4,5,6,7,8,9,0};

        /// <summary>
        /// Field initializers run before the constructor body, so this reads Menu.screenColorBrush
        /// as it is when the window is created.
        /// </summary>
        private SolidColorBrush screenBrush = Menu.screenColorBrush;

        /// <summary>
        /// Static flags shared across windows; reset sets screenColorIsDone and gridColorIsDone to
        /// true.
        /// </summary>
        public static bool previousCh1On,
                           previousCh2On,
                           screenColorIsDone,
                           gridColorIsDone;

        private bool ch1ColorIsDone,
                     ch2ColorIsDone;

        /// <summary>
        /// Colour written into every grid pixel by getGridLines; only the alpha byte varies between
        /// lines.
        /// </summary>
        private Color GColor = Colors.Silver;

        /// <summary>
        /// Removed from mainGrid by reset, so it stays off screen until added again.
        /// </summary>
        private ColorPicker c = new ColorPicker();

        public TDRWindow()
        {
            InitializeComponent();

            normalizeTheWindow();

            // Both auto-test buttons, one per panel, are removed unless the model flag XT995 is
            // set or the setup is for demo.
            if (!calibrate.XT995 && !calibrationWindow.setUpIsForDemo)
            {
                stackPanelDifferentMeasurements.Children.Remove(buttonAutoTester);
                stackPanelDifferentMeasurementsResizedWindow.Children.Remove(buttonAutoTest);
            }
            buttonAutoTest.Background       = paint.getBrush();
            buttonAutoTester.Background     = paint.getBrush();

            // The channel 2 volts/div buttons stay, coloured with the channel 2 colour, only on
            // VT995 or XT995; on any other model they are removed from the panel.
            if (calibrate.VT995 || calibrate.XT995)
            {
                ch2vMore.Foreground         = new SolidColorBrush(Oscilloscope.ch2C);
                ch2vLess.Foreground         = new SolidColorBrush(Oscilloscope.ch2C);
            }
            else
            {
                stackPanelVoltsDiv.Children.Remove(ch2vMore);
                stackPanelVoltsDiv.Children.Remove(ch2vLess);
            }

            topLimitLossStartingFrequency = 150000000;

            vertical1                     = new Line();
            vertical2                     = new Line();
            horizontalTop                 = new Line();
            horizontalBottom              = new Line();

            borderTitleBar.Background     = Menu.titleBackgroundBrush;
            labelModelNumber.Content      = Menu.productName;

            // Runs after the lines exist and the title bar is painted; reset ends by calling clear
            // and getSetUp.
            reset();
            
            commentIsAlreadyWritten       = new bool[31];

            // The matching unsubscribe is in the Closed handler; without it update would keep
            // firing after the window closes.
            timer.refresh                 += new EventHandler(update);

            this.Loaded += (sender, e) =>
            {
                // For a Window, GetWindow returns that window, so the handler below attaches to
                // this window's own Closed event.
                Window window = Window.GetWindow(this);

                if (window != null)
                {
                    window.Closed += delegate
                    {
                        // The frequency analyzer opened from this window closes with it.
                        if (bodePlot != null) { bodePlot.Close(); }
                        // Delegates compare by target and method, so this new delegate still
                        // removes the one added in the constructor.
                        timer.refresh -= new EventHandler(update);
                        // The menu opens another instrument only once TDR is marked closed.
                        Menu.TDR = false;
                        Menu.menuSetUpNeedsToBeChanged = true;
                    };
                }
            };

            return;
        }

        /// <summary>
        /// Puts this window and the shared static instrument state into the same starting
        /// configuration each time. Order matters: averages are set to 1 during setup, and the
        /// trailing getSetUp restores them as the existing comment notes.
        /// </summary>
        public void reset()
        {
            numberOfSamples                     = 5;

            SignalGenerator.ch1CanNotFindFrequency =
            SignalGenerator.ch2CanNotFindFrequency =
            SignalGenerator.canNotFindFrequencyByThisMethod = false;

            textBoxNumberOfAverages.Text       = Convert.ToString(numberOfSamples);
            // Set to 1 further down; getSetUp at the end of reset sets it back to numberOfSamples,
            // so the scope averages what the text box shows.
            Oscilloscope.numberOfAverages      = numberOfSamples;

            setUpTheArbDDS();
            removeLines();

            // 1000000 Hz is 1 MHz, matching the text written to labelLossAt1MHz.
            startFrequencyForLossMeasurement    = 1000000;

            textBoxLoss.Text                    = Convert.ToString(startFrequencyForLossMeasurement);
            textBoxLossResizedWindow.Text       = Convert.ToString(startFrequencyForLossMeasurement);
            labelLossAt1MHz.Content             = "Loss @ 1MHz";
            signalForLossNumber                 = 0;

            automatic                           = true;
            lossStartingFrequencyFault          = false;
            analyzeTDR                          = false;
            bode                                = false;
            analyzeFreq                         = false;
            measureCap                          = false;

            Meter                               = false;
            Ohms                                = true;
            impedanceOhms                       = true;
            picoF                               = true;
            nanoHenry                           = false;
            mMhos                               = true;

            numberOftries                       = 0;

            totalLength                         = 0;
            totalDelay                          = 0;
            totalImpedance                      = 0;

            aShortHasbeenFound                  = false;
            cableIsShortedLengthIsNotKnown      = false;

            // Starts with averaging on, channel 1 off and channel 2 on, both channels at index 7
            // and time/div at index 10.
            Oscilloscope.average                = true;
            Oscilloscope.sampling               = false;
            Oscilloscope.ch1On                  = false;
            Oscilloscope.ch2On                  = true;
            Oscilloscope.ch1VDivIndex           = 7;
            Oscilloscope.ch2VDivIndex           = 7;
            Oscilloscope.timeDivIndex           = 10;
            Oscilloscope.trigIndex              = 2;
            Oscilloscope.acDcIndexCh1           = 0;
            Oscilloscope.acDcIndexCh2           = 0;

            SignalGenerator.trigValue           = 128;

            Oscilloscope.ch1ProbeSetting        = 1;
            Oscilloscope.ch2ProbeSetting        = 1;

            Oscilloscope.ch1VoltageProbe        = true;
            Oscilloscope.ch2VoltageProbe        = true;

            // Both gain registers are prepared before setDCGains is called.
            USBDevice.getDCGainregister(4, false);
            USBDevice.getDCGainregister(5, false);
            USBDevice.setDCGains();

            Oscilloscope.ch2PositionAdustValue  = 0;
            // The volts/div label below reads ch2VerticalScalePerDiv and ch2DivUnit, so it is
            // written only after the scaling and gain calls.
            Oscilloscope.getScaling();

            Oscilloscope.getCh1USBdataForTheGainSettings();
            Oscilloscope.getCh2USBdataForTheGainSettings();

            ch2_volt_div.Content                = Convert.ToString(Oscilloscope.ch2VerticalScalePerDiv) + Oscilloscope.ch2DivUnit + "/Div";

            resetColors();
            fineGridIsOn = true;
            fineGrid.Header = "Remove Fine Grid";

            buttonRefSignal.Content             = "Recall Ref";
            // Static, so cleared for each window: its first Recall Ref click loads a reference.
            refSignalIsLoaded                   = false;

            // Called after fineGridIsOn is set, so the fine grid is part of the redraw when the
            // window is normalized.
            getGridLines();

            if (Oscilloscope.windowIsNormalized)
            {
                removeResizedWindowStackPanels();
            }

            // The calibration text, the colour picker and the options menu are taken off the main
            // grid on every reset.
            mainGrid.Children.Remove(textBlockCal);
            mainGrid.Children.Remove(c);
            mainGrid.Children.Remove(menuOptions);

            Oscilloscope.externalClock                      = false;
            LogicAnalyzer.samplingClockActive               = false;
            USBDevice.onePacketTransfer                     = false;

            // The three flags are cleared just above, so each call passes false to the device.
            USBDevice.getFirstWordByteLSB(5, USBDevice.onePacketTransfer);
            USBDevice.getThirdWordByteLSB(4, LogicAnalyzer.samplingClockActive);
            USBDevice.getThirdWordByteLSB(5, Oscilloscope.externalClock);

            Oscilloscope.numberOfAverages                   = 1;
            Oscilloscope.numberOfSignalsInPeakDetectMode    = 1;
            Oscilloscope.showRefSignal                      = false;
            Oscilloscope.risingTrig                         = true;

            // Chained assignment: all four trigger flags become false.
            Oscilloscope.singleTrigger                      =
            Oscilloscope.holdDataForTheExternalSingleTrigger=
            Oscilloscope.normalTriggerCommandIsSent         =
            Oscilloscope.normalTrigger                      = false;

            Oscilloscope.stop                               =
            Oscilloscope.history                            =
            Oscilloscope.xy                                 = false;

            Oscilloscope.yt                                 =
            Oscilloscope.ch1Order                           = true;

            Oscilloscope.singleTrigger                      = false;

            Oscilloscope.triggerMousePositionReset          =
            Oscilloscope.ch1MousePositionReset              =
            Oscilloscope.ch2MousePositionReset              = true;

            Oscilloscope.zoomIn                             =
            Oscilloscope.zoomOut                            = false;

            // All four colour flags are set true in one chained assignment.
            screenColorIsDone                               =
            gridColorIsDone                                 =
            ch1ColorIsDone                                  =
            ch2ColorIsDone                                  = true;

            Oscilloscope.ch1PositionAdustValue              = 0;
            Oscilloscope.ch2PositionAdustValue              = 0;

            Oscilloscope.triggerPointShift                  = 0;

            Oscilloscope.previousDivideByEight              = false;


            Oscilloscope.previousRisingTrig                 = false;
            Oscilloscope.previousForNormalTrigger           = true;
            Oscilloscope.previousEnableLOwFrequencyCondition=
            Oscilloscope.previousDontUseExternalTrigger     = false;

            // Set to 1000 and 100, values that differ from the indices 7 and 10 chosen above.
            Oscilloscope.previousch1VDivIndex               =
            Oscilloscope.previousch2VDivIndex               = 1000;

            Oscilloscope.previousTimeDivIndex               = 100;

            Oscilloscope.previousClockFromDDSForSampleRate  = 0;

            Oscilloscope.previousDivideByFour               = 0;

            // Utility buttons share one brush; the task buttons below get paint.getBrush instead.
            buttonRefSignal.Background                      =
            buttonSaveRefSignal.Background                  =
            buttonOptions.Background                        =
            print.Background                                =
            Help.Background                                 =
            save.Background                                 =
            buttonSaveData.Background                       =
            Open.Background                                 =
            print.Background                                =
            buttonCalibrate.Background                      =
            buttonReset.Background                          = paint.getUtilityBrush();


            buttonGetTDRData.Background                     =
            buttonCableLengthUnit.Background                =
            buttonImpedanceUnit.Background                  =
            buttonCapacitanceUnit.Background                =
            buttonInductanceUnit.Background                 =
            buttonResistanceUnit.Background                 =
            buttonConductanceUnit.Background                =
            buttonClear.Background                          =
            buttonCleaResizedWindow.Background              = paint.getBrush();

            // set up the TDR ARBDAC
            zeroTheOutputOfTheArbDac();

            // The ARB DAC output is zeroed first, then the amplitude and DDS frequency are set.
            ArbitraryGenerator.sendAmplitude(3600);
            ArbitraryGenerator.updateTheDDSFrequency(500000);

            // Set before clear and getSetUp run.
            Oscilloscope.resetIsDone = true;

            clear();

            getSetUp();
        }

        /// <summary>
        /// Builds a Bgra32 bitmap one screen in size and fills only the grid pixels; all other
        /// bytes stay 0 and so are fully transparent.
        /// </summary>
        private void getGridLines()
        {
            // No border when the window is normalized, a white border otherwise.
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

            WriteableBitmap bitmap = new WriteableBitmap((int)gridImage.Width,
                                                          (int)gridImage.Height, 96, 96,
                                                          PixelFormats.Bgra32, null);

            Int32Rect rect = new Int32Rect(0, 0, (int)gridImage.Width, (int)gridImage.Height);
            RenderOptions.SetBitmapScalingMode(gridImage, BitmapScalingMode.NearestNeighbor);
            // 32 bits per pixel divided by 4 gives 8 bytes per pixel in the buffer; WritePixels
            // with a stride of 4 times the width reads 4 bytes per pixel from its start.
            byte[] imageData = new byte[(int)gridImage.Width * (int)gridImage.Height * bitmap.Format.BitsPerPixel / 4];

            int red = GColor.R,
                green = GColor.G,
                blue = GColor.B;

            int sp, x, y;

            int i, j, v;

            // Eight one-pixel horizontal lines at rows y*(H/8); with H=400 these are rows 0, 50,
            // up to 350. Row 0 gets alpha 0 and so is invisible, row 4 is the brighter centre line
            // at 200, and the rest use 100.
            for (x = 0; x < Oscilloscope.scopeScreenWidth; x++)
            {
                for (y = 0; y < 8; y++)
                {
                    v = 100;
                    if (y == 4) { v = 200; }
                    if (y == 0) { v = 0; }
                    // Byte offset of pixel (x, row) is (row*W + x)*4, with blue, green, red and
                    // alpha in that order.
                    sp = x * 4 + y * (Oscilloscope.scopeScreenHeight / 8) * 4 * Oscilloscope.scopeScreenWidth;
                    imageData[sp] = (byte)blue;
                    imageData[sp + 1] = (byte)green;
                    imageData[sp + 2] = (byte)red;

                    imageData[sp + 3] = (byte)v;
                }
            }

            // Ten one-pixel vertical lines at columns y*W/10; with W=500 these are 0, 50, up to
            // 450. Column 0 is transparent and column 5, the centre, is brighter.
            for (x = 0; x < Oscilloscope.scopeScreenHeight; x++)
            {
                for (y = 0; y < 10; y++)
                {
                    v = 100;
                    if (y == 5) { v = 200; }
                    if (y == 0) { v = 0; }
                    sp = (y * Oscilloscope.scopeScreenWidth / 10) * 4 + x * 4 * Oscilloscope.scopeScreenWidth;
                    imageData[sp] = (byte)blue;
                    imageData[sp + 1] = (byte)green;
                    imageData[sp + 2] = (byte)red;

                    imageData[sp + 3] = (byte)v;
                }
            }

            // Fine tick marks are drawn only when the fine grid is on and the window is
            // normalized.
            if (fineGridIsOn && Oscilloscope.windowIsNormalized)
            {
                // Seven columns, from W/2-3 to W/2+3, form a band about the centre; with W=500
                // that is 247 to 253. Ticks repeat every H/32 rows, and the first is transparent.
                for (i = Oscilloscope.scopeScreenWidth / 2 - 3; i < Oscilloscope.scopeScreenWidth / 2 + 4; i++)
                {
                    for (j = 0; j < 32; j++)
                    {
                        v = 200;
                        if (j == 0) { v = 0; }
                        sp = (i) * 4 + j * (Oscilloscope.scopeScreenHeight / 32) * 4 * Oscilloscope.scopeScreenWidth;
                        imageData[sp] = (byte)blue;
                        imageData[sp + 1] = (byte)green;
                        imageData[sp + 2] = (byte)red;

                        imageData[sp + 3] = (byte)v;
                    }
                }

                // Seven rows about the centre, from H/2-3 to H/2+3, each with 40 ticks at columns
                // j*W/40; the first tick is transparent.
                for (i = Oscilloscope.scopeScreenHeight / 2 - 3; i < Oscilloscope.scopeScreenHeight / 2 + 4; i++)
                {
                    for (j = 0; j < 40; j++)
                    {
                        v = 200;
                        if (j == 0) { v = 0; }
                        sp = (j * Oscilloscope.scopeScreenWidth / 40) * 4 + i * 4 * Oscilloscope.scopeScreenWidth;
                        imageData[sp] = (byte)blue;
                        imageData[sp + 1] = (byte)green;
                        imageData[sp + 2] = (byte)red;

                        imageData[sp + 3] = (byte)v;
                    }
                }
            }

            // The stride is 4*W bytes, one screen row; the finished bitmap then replaces the grid
            // image source.
            bitmap.WritePixels(rect, imageData, 4 * Oscilloscope.scopeScreenWidth, 0);
            gridImage.Source = bitmap;
        }
    }
}

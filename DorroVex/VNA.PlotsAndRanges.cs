/*****************************************************************************
The Widget plots the real-time gain/phase response of a DUT
*****************************************************************************/
using System;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Markup;
using System.Collections.Generic;
using CyUSB;
using System.Windows.Media;
using Microsoft.Win32;

using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Linq;
using System.Timers;
using System.Diagnostics.Eventing.Reader;

using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.CodeDom;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Media;
using MessageBox = System.Windows.MessageBox;
using System.Xml.Linq;
using System.Security.Cryptography.X509Certificates;



namespace DorroVex
{
    /// <summary>
    /// Interaction logic for VNA.xaml
    /// </summary>
    public partial class VNA : Window
    {
      
        /// <summary>
        /// Redraws every Smith-chart trace from stored data, in the fixed order S11, S21, S22, S12,
        /// after the reference trace is rebuilt. For each parameter whose E flag is set, the latest
        /// saved impedance sweep is copied into that parameter's arrays. A parameter whose flag is
        /// clear keeps what it held before. Any exception ends the whole refresh silently, so later
        /// parameters would then stay undrawn.
        /// </summary>
        private void refreshTheGainAndPhasePlotForSmithChart()
        {

           
            if(referenceIsLoaded)
            {
                removeRef();
                loadRef();
            }
            
            try
            {
                if(ES11)
                {
                    // The arrays are sized from savedGain, so savedImpedanceRealPart and
                    // savedImpedanceImgPart must hold at least as many entries. Otherwise the copy
                    // throws and the catch below abandons the refresh.
                    ZR11 = new double[savedGain.Length];
                    ZI11 = new double[savedGain.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        ZR11[k] = savedImpedanceRealPart[k];
                        ZI11[k] = savedImpedanceImgPart[k];
                    }
                }
                

                // Old segments are taken off the grid before the array is replaced, because after
                // reallocation the previous Line objects can no longer be found for removal. The
                // size theNumberOfStepsRequired + 1 leaves the last two slots null in
                // keepTheSmithChartPlot.
                removeS11ZLines();
                ZLineS11 = new Line[theNumberOfStepsRequired + 1];
                if (s11Gain)
                {
                    // If s11Gain is set but ZR11 was never filled, the null data throws inside
                    // keepTheSmithChartPlot. It is swallowed there, so only this trace is skipped.
                    keepTheSmithChartPlot(ZR11, ZI11, gainCS11, ZLineS11);
                }
                
                if (ES21)
                {
                    // S21 gets the same saved impedance sweep as S11 would, not a separate
                    // measurement; which parameter receives it depends only on the E flags.
                    ZR21 = new double[savedGain.Length];
                    ZI21 = new double[savedGain.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        ZR21[k] = savedImpedanceRealPart[k];
                        ZI21[k] = savedImpedanceImgPart[k];
                    }
                }
                removeS21ZLines();
                ZLineS21 = new Line[theNumberOfStepsRequired + 1];
                if (s21Gain)
                {
                    keepTheSmithChartPlot(ZR21, ZI21, gainCS21, ZLineS21);
                }
                
                if (ES22)
                {
                    ZR22 = new double[savedGain.Length];
                    ZI22 = new double[savedGain.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        ZR22[k] = savedImpedanceRealPart[k];
                        ZI22[k] = savedImpedanceImgPart[k];
                    }
                }
                removeS22ZLines();
                ZLineS22 = new Line[theNumberOfStepsRequired + 1];
                if (s22Gain)
                {
                    keepTheSmithChartPlot(ZR22, ZI22, gainCS22, ZLineS22);
                }
                if (ES12)
                {
                    ZR12 = new double[savedGain.Length];
                    ZI12 = new double[savedGain.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        ZR12[k] = savedImpedanceRealPart[k];
                        ZI12[k] = savedImpedanceImgPart[k];
                    }
                }
                removeS12ZLines();
                ZLineS12 = new Line[theNumberOfStepsRequired + 1];
                if (s12Gain)
                {
                    keepTheSmithChartPlot(ZR12, ZI12, gainCS12, ZLineS12);
                }
                // removeLines clears the shared gainLine, phaseLine and ZLine traces and resets
                // previousXCoordinate. Only the per-parameter traces drawn above stay on screen.
                removeLines();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Rebuilds all four gain/phase plots from saved data in the order S11, S21, S22, S12. Each
        /// parameter whose E flag is set receives a copy of the latest savedGain and savedPhase,
        /// and the others redraw their earlier copy. Unlike the Smith-chart refresh,
        /// keepTheGainAndPhasePlot is called for every parameter, and its drawGain and drawPhase
        /// flags decide which lines are actually shown.
        /// </summary>
        private void refreshTheGainAndPhasePlotForSParameters()
        {
            if (referenceIsLoaded)
            {
                removeRef();
                loadRef();
            }
            try
            {
                if (ES11)
                {
                    S11 = new double[savedGain.Length];
                    // P11 is sized from savedPhase but filled up to savedGain.Length, so
                    // savedPhase must be at least as long as savedGain.
                    P11 = new double[savedPhase.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        S11[k] = savedGain[k];
                        P11[k] = savedPhase[k];
                    }
                }

                removeS11GainLines();
                removeS11PhaseLines();
                gainLineS11 = new Line[theNumberOfStepsRequired + 1];
                phaseLineS11 = new Line[theNumberOfStepsRequired + 1];

                // keepTheGainAndPhasePlot clears the UL/OL labels at its start, so after the four
                // calls they reflect only S12.
                keepTheGainAndPhasePlot(S11, P11, s11Gain, s11Phase, gainCS11, phaseCS11, gainLineS11, phaseLineS11);


                if (ES21)
                {
                    S21 = new double[savedGain.Length];
                    P21 = new double[savedPhase.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        S21[k] = savedGain[k];
                        P21[k] = savedPhase[k];
                    }
                }
                removeS21GainLines();
                removeS21PhaseLines();
                gainLineS21 = new Line[theNumberOfStepsRequired + 1];
                phaseLineS21 = new Line[theNumberOfStepsRequired + 1];
                keepTheGainAndPhasePlot(S21, P21, s21Gain, s21Phase, gainCS21, phaseCS21, gainLineS21, phaseLineS21);

                if (ES22)
                {
                    S22 = new double[savedGain.Length];
                    P22 = new double[savedPhase.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        S22[k] = savedGain[k];
                        P22[k] = savedPhase[k];
                    }
                }
                removeS22GainLines();
                removeS22PhaseLines();

                gainLineS22 = new Line[theNumberOfStepsRequired + 1];
                phaseLineS22 = new Line[theNumberOfStepsRequired + 1];
                keepTheGainAndPhasePlot(S22, P22, s22Gain, s22Phase, gainCS22, phaseCS22, gainLineS22, phaseLineS22);

                if (ES12)
                {
                    S12 = new double[savedGain.Length];
                    P12 = new double[savedPhase.Length];
                    for (int k = 0; k < savedGain.Length; k++)
                    {
                        S12[k] = savedGain[k];
                        P12[k] = savedPhase[k];
                    }
                }
                removeS12GainLines();
                removeS12PhaseLines();

                gainLineS12 = new Line[theNumberOfStepsRequired + 1];
                phaseLineS12 = new Line[theNumberOfStepsRequired + 1];
                keepTheGainAndPhasePlot(S12, P12, s12Gain, s12Phase, gainCS12, phaseCS12, gainLineS12, phaseLineS12);


                // The labels are blanked after all the redraws, so a refresh from saved data never
                // leaves a UL or OL flag showing.
                labelOverloadUnderloadGainOrImpedance.Content = "";
                labelOverloadUnderloadPhase.Content = "";
                removeLines();
            }
            catch
            {

            }
        }



         /// <summary>
         /// Converts each normalised impedance r + jx to a point on the Smith chart and joins
         /// consecutive points with 4-pixel lines. realImp is the radius of the constant-resistance
         /// circle, Rbig/(1 + r), and imgImp is the radius of the constant-reactance circle,
         /// Rbig/x. theta = 2·atan(realImp/|imgImp|) locates where the two circles meet. The result
         /// equals the reflection coefficient (z − 1)/(z + 1), scaled by
         /// SmithChartbiggestRealRadius around the screen centre.
         /// </summary>
         private void keepTheSmithChartPlot(double[] ZRData, double[] ZIData, System.Windows.Media.Color zColor,  Line[] line)
        {
            try
            {


                SolidColorBrush newCS = new SolidColorBrush(zColor);


                //------ workout the start point exactly as the screen code

                 double realImp = 1 * SmithChartbiggestRealRadius / (1 + ZRData[0]);
                 // Example with Rbig = 100 and z = 1 + j: realImp = 50, imgImp = 100 and theta =
                 // 2·atan(0.5) ≈ 0.927, so sin = 0.8 and cos = 0.6. The point lands 20 right of
                 // and 40 above the centre, which is 100·(0.2 + 0.4j), the reflection coefficient
                 // of 1 + j. When x is 0 the division yields infinity, the ratio becomes 0 and
                 // theta becomes 0, which puts the point on the horizontal axis.
                 double imgImp = 1 * SmithChartbiggestRealRadius / ZIData[0];
                 double imgImpAbs = Math.Abs(imgImp);
                 // A positive reactance moves the point up the screen, so the sign is −1 (a
                 // smaller vertical coordinate); it flips to +1 for a negative reactance.
                 double imagOrNegativeImag = -1;
                if (imgImp < 0)
                {
                    imagOrNegativeImag = +1;
                }

                 double realDividedByAbsImg = realImp / imgImpAbs;

                  double theta = 2 * Math.Atan(realDividedByAbsImg);
                 
                  // Here x1 is the vertical coordinate (built from Top and screenHeight) and y1 is
                  // the horizontal one. The Line and Margin assignments below swap them back into
                  // X and Y.
                  double x1 = borderScreen.Margin.Top + screenHeight / 2 + imagOrNegativeImag * realImp * Math.Sin(theta);
                  double y1 = borderScreen.Margin.Left + screenWidth / 2 + SmithChartbiggestRealRadius - (realImp + realImp * Math.Cos(theta));

                // Removing the old labels before creating new ones keeps exactly one Start label
                // and one Stop label in gridImg across refreshes.
                gridImg.Children.Remove(labelStart);
                gridImg.Children.Remove(labelStop);

                labelStart = new Label();
                labelStop = new Label();

                // The Start label is offset 50 pixels left of and 80 pixels above the first point.
                labelStart.Margin = new Thickness(y1-50, x1 - 80, 0, 0);
                labelStart.Content = "Start";
                SolidColorBrush settingsCS = new SolidColorBrush(GColor);

                labelStart.Foreground = settingsCS;
                gridImg.Children.Add(labelStart);
               
               
                // The loop runs from i = 2 to line.Length − 1 and plots point i − 1 into slot i −
                // 2. With line.Length = N + 1, it draws points 1 to N − 1 as N − 1 segments and
                // leaves the last two slots null. ZRData and ZIData therefore need at least N
                // entries. A shorter array throws, the exception is caught below, and the Stop
                // label is never added.
                for (int i = 2; i < line.Length; i++)
                {
                    // lineNumber is a field, so after the loop it holds the last slot that was
                    // used.
                    lineNumber = i - 2;

                   

                    //----------workout the end point

                    line[lineNumber] = new System.Windows.Shapes.Line();
                        
                     realImp = 1 * SmithChartbiggestRealRadius / (1 + ZRData[i-1]);
                     imgImp = 1 * SmithChartbiggestRealRadius / ZIData[i-1];

                     imgImpAbs = Math.Abs(imgImp);
                     imagOrNegativeImag = -1;
                    if (imgImp < 0)
                    {
                        imagOrNegativeImag = +1;
                    }

                     realDividedByAbsImg = realImp / imgImpAbs;

                     theta = 2 * Math.Atan(realDividedByAbsImg);

                    
                        double x2 = borderScreen.Margin.Top + screenHeight / 2 + imagOrNegativeImag * realImp * Math.Sin(theta);
                        double y2 = borderScreen.Margin.Left + screenWidth / 2 + SmithChartbiggestRealRadius - (realImp + realImp * Math.Cos(theta));

                        //--------- draw the line in between the point

                        line[lineNumber] = new System.Windows.Shapes.Line();
                        line[lineNumber].Stroke = newCS;
                        line[lineNumber].StrokeThickness = 4;
                        line[lineNumber].X1 = y1;
                        line[lineNumber].Y1 = x1;
                        line[lineNumber].X2 = y2;
                        line[lineNumber].Y2 = x2;

                        //---------- setup for the next time
                        x1 = x2;
                        // The end point becomes the start of the next segment. After the loop, x1
                        // and y1 hold the last point, which positions the Stop label.
                        y1 = y2;


                    // The marker moves to each new point, so when the loop ends it sits on the
                    // last plotted point.
                    smithChartFirstPoint.Margin = new Thickness(y2 - smithChartFirstPoint.Width/2, x2 - smithChartFirstPoint.Height/2, 0, 0);

                    smithChartFirstPoint.Stroke = newCS;
                    smithChartFirstPoint.Fill = newCS;
                    // The marker is removed before it is added again, because a WPF element that
                    // already has a parent cannot be added to a Panel a second time.
                    mainGrid.Children.Remove(smithChartFirstPoint);
                    
                    mainGrid.Children.Add(smithChartFirstPoint);

                    

                    mainGrid.Children.Add(line[lineNumber]);
                    // The flag is cleared on every segment, so it is already false once the first
                    // segment is on screen.
                    screenRefreshIsTakingPlace = false;
                }

                // The Stop label is offset 50 pixels left of and 60 pixels above the final point.
                labelStop.Margin = new Thickness(y1 - 50, x1 - 60, 0, 0);
                labelStop.Content = "Stop";
                labelStop.Foreground = settingsCS;
                gridImg.Children.Add(labelStop);
                
            }
            catch
            {

            }
        }

        /// <summary>
        /// Draws one parameter's gain and phase traces as line segments on a log-frequency axis.
        /// Each segment joins the previous point to point i − 1: x comes from savedFrequency, and y
        /// is scaled from the plot's top value and range, then clamped to the plot area. Lines are
        /// created and stored in gLine and pLine even when not shown, so the remove and add methods
        /// can reach them later. Only lines allowed by drawGain, drawPhase and the noise filter are
        /// added to mainGrid.
        /// </summary>
        private void keepTheGainAndPhasePlot(double[] gainData, double[] phaseData, bool drawGain, bool drawPhase, System.Windows.Media.Color gColor, System.Windows.Media.Color pColor, Line[] gLine, Line[] pLine)
        {
            try
            {
                
                //--------------- Allocating memory for the line and plotting.   


                SolidColorBrush gainCS = new SolidColorBrush(gColor);
                SolidColorBrush phaseCS = new SolidColorBrush(pColor);



                // ---------------------------------------------------------------------------
                //          plotting the signals
                // ---------------------------------------------------------------------------
                labelOverloadUnderloadGainOrImpedance.Content = "";
                // Clearing the labels here means UL/OL describe only the trace drawn by this call.
                labelOverloadUnderloadPhase.Content = "";
                
                //---------- the X-axis return loss
                double signalATXMaxFrequency = stopFrequency / plotStartFrequency;
                // The x position is the fraction
                // log10(f/plotStartFrequency)/log10(stopFrequency/plotStartFrequency) of the
                // screen width. Example: plotStartFrequency 10, stopFrequency 1e6 and f = 1000
                // give 2/5, so x = 0.4·screenWidth plus the left margin.
                double denominatorX = Math.Log10(signalATXMaxFrequency);
                double realStartFrequencyDividedByPlotStartFrequency = startingFrequency / plotStartFrequency;
                double numeratorX = Math.Log10(realStartFrequencyDividedByPlotStartFrequency);

                double x1 = screenWidth * (numeratorX / denominatorX) + borderScreen.Margin.Left;

                // y = −(screenHeight/gainRange)·(value − gainPlotTopScale) + top margin, so
                // gainPlotTopScale maps to the top edge. Example: with screenHeight 400, gainRange
                // 80 and top 20, a gain of −20 gives −5·(−40) = 200 pixels down, the middle of the
                // plot.
                double y1 = -(screenHeight / gainRange) * (gainData[0] - gainPlotTopScale) + borderScreen.Margin.Top;

                // The first point is clamped without setting a UL/OL label; only later points
                // raise the flags.
                if (y1 > screenHeight + borderScreen.Margin.Top)
                {
                    y1 = screenHeight + borderScreen.Margin.Top;
                }
                if (y1 < borderScreen.Margin.Top)
                {
                    y1 = borderScreen.Margin.Top;
                }

                // phaseLinePreviousY is a field that carries the last phase y between segments. It
                // uses the same mapping, with phaseRange and phasePlotTopScale.
                phaseLinePreviousY = -(screenHeight / phaseRange) * (phaseData[0] - phasePlotTopScale) + borderScreen.Margin.Top;

                if (phaseLinePreviousY > screenHeight + borderScreen.Margin.Top)
                {
                    phaseLinePreviousY = screenHeight + borderScreen.Margin.Top;
                }

                if (phaseLinePreviousY < borderScreen.Margin.Top)
                {
                    phaseLinePreviousY = borderScreen.Margin.Top;
                }

                // While a sweep is running, only points up to the current step are drawn. A
                // complete graph draws up to 1 + numberOfLines, capped at the data length so that
                // gainData[i − 1] stays in range.
                int j=step;
                if (graphIscomplete)
                {
                    j = 1 + numberOfLines;
                    if(gainData.Length <j)
                    {
                        j = gainData.Length;
                    }
                }
                   
                    // With j as the limit, the loop draws j − 2 segments, ending at point j − 2.
                    // savedFrequency is shared by all parameters and must hold at least as many
                    // points as gainData.
                    for (int i = 2; i < j; i++)
                    {
                        lineNumber = i - 2;

                        //-- draw the gain line
                        gLine[lineNumber] = new System.Windows.Shapes.Line();
                        gLine[lineNumber].Stroke = gainCS;
                        gLine[lineNumber].StrokeThickness = 2;
                        gLine[lineNumber].X1 = x1;
                        gLine[lineNumber].Y1 = y1;

                        double x2 = 0;
                        signalATXMaxFrequency = stopFrequency / plotStartFrequency;
                        denominatorX = Math.Log10(signalATXMaxFrequency);
                        realStartFrequencyDividedByPlotStartFrequency = savedFrequency[i - 1] / plotStartFrequency;
                        numeratorX = Math.Log10(realStartFrequencyDividedByPlotStartFrequency);

                        x2 = screenWidth * (numeratorX / denominatorX) + borderScreen.Margin.Left;

                        gLine[lineNumber].X2 = x2;
                        gLine[lineNumber].Y2 = -(screenHeight / gainRange) * (gainData[i - 1] - gainPlotTopScale) + borderScreen.Margin.Top;


                        // A point below the bottom edge is under range, so the segment is pinned
                        // to the bottom and marked UL. A point above the top is pinned to the top
                        // and marked OL. The last out-of-range point decides the label.
                        if (gLine[lineNumber].Y2 > screenHeight + borderScreen.Margin.Top)
                        {
                            gLine[lineNumber].Y2 = screenHeight + borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "UL";


                        }

                        if (gLine[lineNumber].Y2 < borderScreen.Margin.Top)
                        {
                            gLine[lineNumber].Y2 = borderScreen.Margin.Top;
                            labelOverloadUnderloadGainOrImpedance.Content = "OL";
                        }
                        // The clamped value, not the raw one, becomes the next segment's start, so
                        // the trace stays continuous along the border.
                        y1 = gLine[lineNumber].Y2;


                        //----- draw the phase linein between from the previous point

                        pLine[lineNumber] = new System.Windows.Shapes.Line();
                        pLine[lineNumber].Stroke = phaseCS;
                        pLine[lineNumber].StrokeThickness = 2;
                        pLine[lineNumber].X1 = x1;
                        pLine[lineNumber].Y1 = phaseLinePreviousY;
                        pLine[lineNumber].X2 = x2;
                        pLine[lineNumber].Y2 = -(screenHeight / phaseRange) * (phaseData[i - 1] - phasePlotTopScale) + borderScreen.Margin.Top;

                        if (pLine[lineNumber].Y2 > screenHeight + borderScreen.Margin.Top)
                        {
                            pLine[lineNumber].Y2 = screenHeight + borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "UL";
                        }

                        if (pLine[lineNumber].Y2 < borderScreen.Margin.Top)
                        {
                            pLine[lineNumber].Y2 = borderScreen.Margin.Top;
                            labelOverloadUnderloadPhase.Content = "OL";
                        }
                        phaseLinePreviousY = pLine[lineNumber].Y2;

                        //------------- setup for the next time
                        x1 = x2;



                        // When removeNoisePhaseFromThePlot is set, a phase segment is shown only
                        // if the gain at its end point is above −50. Phase is therefore hidden
                        // wherever the gain is −50 or lower.
                        if (drawPhase)
                        {
                            if (!removeNoisePhaseFromThePlot)
                            {
                                mainGrid.Children.Add(pLine[lineNumber]);

                            }
                            else
                            {
                                if (gainData[i - 1] > -50)
                                {
                                    mainGrid.Children.Add(pLine[lineNumber]);
                                }
                            }
                        }

                        if (drawGain)
                        {
                            mainGrid.Children.Add(gLine[lineNumber]);
                        }

                        screenRefreshIsTakingPlace = false;
                       
                    }
               

                
            }
            catch
            {

            }
        }
        /// <summary>
        /// Finds the FFT bin of the stimulus tone in the reference channel. It stores the magnitude
        /// and phase in the fields maxAmplitude and phase, and the bin in maxIndexBin for
        /// calculateAmplitudeAndPhaseForTheComparingSignal. The expected position accounts for
        /// aliasing: the tone frequency is folded into 0..nyquist and mirrored on odd folds. All
        /// positions are indices into the interleaved real/imaginary array, so bin k's real part is
        /// at 2k and Nyquist for N samples is at index N.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheReferenceSignal(double[] signal)
        {
            //------------- count the number of nyquist zones of the DDS external clock -----------------
            double quotient = ArbitraryGenerator.signalFrequency / nyquist;
            // The integer part of quotient counts the whole Nyquist zones passed, and remainder is
            // the position inside the current zone. Example: N = 4096, nyquist 6.5536 MHz and a 10
            // MHz tone give quotient ≈ 1.526, one (odd) fold and remainder ≈ 0.526. The expected
            // index is then 4096 − 2154 = 1942, bin 971, the 3.1072 MHz alias at a 13.1072 MHz
            // sample rate.
            nyquistNumberOfFolds = (int)quotient;
            double frequencyFromDCtoNyquist;
            double remainder = quotient - nyquistNumberOfFolds;

            // In an even zone the alias rises with frequency. In an odd zone it runs backwards
            // from Nyquist, hence N minus the offset.
            if (nyquistNumberOfFolds % 2 == 0)
            {
                frequencyFromDCtoNyquist = (int)(remainder * signal.Length);

            }
            else
            {
                frequencyFromDCtoNyquist = signal.Length - (int)(remainder * signal.Length);
            }

            // maxFrequencyError is a fraction of N, and the search spans that many indices either
            // side of the expected position.
            int fftBinError = (int)(signal.Length * maxFrequencyError);

            //----------- this is the start bin to look for the max value ------------------
            int startBin = (int)frequencyFromDCtoNyquist - fftBinError;
            // The start index is made even so the search steps land on real parts, and it is kept
            // at 4 or more to skip bin 0 and bin 1. Below 2 Hz it is forced to 2 (bin 1).
            if (startBin % 2 == 1)
            {
                startBin--;
            }
            if (startBin < 4)
            {
                startBin = 4;
            }
            if(ArbitraryGenerator.signalFrequency <2)
            {
                startBin = 2;
            }

            //--------------- this is the end bin to look for the max value -------------------
            int stopBin = (int)frequencyFromDCtoNyquist + fftBinError;
            // stopBin is capped at N, the Nyquist index. Because the loop tests i < stopBin,
            // Nyquist itself is never searched.
            if (stopBin > signal.Length)
            {
                stopBin = signal.Length;

            }

            //--------------- calculate the amplitude and the phase of the main tone (represent the signal energy) ------------------
            double[] theFFTdata = new double[signal.Length];
            // The real samples are packed into an array twice as long, with zero imaginary parts;
            // fourierTransform.FFT transforms this array in place.
            double[] ch1RealFFTdata = new double[2 * signal.Length];
            for (int ch1r = 0; ch1r < 2 * signal.Length; ch1r = ch1r + 2)
            {
                ch1RealFFTdata[ch1r] = signal[ch1r / 2];
                ch1RealFFTdata[ch1r + 1] = 0;

            }
           
            
            fourierTransform.FFT(ch1RealFFTdata, true);


            int theMaxIndexBin = startBin;
            // Below the hardware-timing threshold, adjustSamplingrate sets the conversion rate to
            // signalFrequency × FFT length. The record then holds exactly one period, so the tone
            // is in bin 1 (index 2) without any search.
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                theMaxIndexBin = 2;


                 maxAmplitude = Math.Sqrt(ch1RealFFTdata[theMaxIndexBin] * ch1RealFFTdata[theMaxIndexBin] + ch1RealFFTdata[theMaxIndexBin + 1] * ch1RealFFTdata[theMaxIndexBin + 1]);

            }
            else
            {
                 // The search starts from the amplitude at startBin, so theMaxIndexBin stays at
                 // startBin if no later index is larger.
                 maxAmplitude = Math.Sqrt(ch1RealFFTdata[startBin] * ch1RealFFTdata[startBin] + ch1RealFFTdata[startBin + 1] * ch1RealFFTdata[startBin + 1]);

                for (int i = startBin; i < stopBin; i = i + 2)
                  {
                      // theFFTdata is indexed by bin number i/2 and holds magnitudes only inside
                      // the search window.
                      int index = i / 2;
                      int realPart = i;
                      int imagPart = i + 1;

                      theFFTdata[index] = Math.Sqrt(ch1RealFFTdata[realPart] * ch1RealFFTdata[realPart] + ch1RealFFTdata[imagPart] * ch1RealFFTdata[imagPart]);

                      double currrentAmp = theFFTdata[index];

                      if (currrentAmp > maxAmplitude)
                      {
                        
                          maxAmplitude = currrentAmp;

                          theMaxIndexBin = i;

                      }
                  }
            }

            phase = Math.Atan2(ch1RealFFTdata[theMaxIndexBin + 1], ch1RealFFTdata[theMaxIndexBin]);

            // A tone aliased from an odd zone appears as a mirror image with a conjugated
            // spectrum, so its phase is negated to match the real signal.
            if (nyquistNumberOfFolds % 2 == 1)
            {
                phase = -phase;

            }

            // maxIndexBin must be set before the comparing channel is analysed, because that
            // method reuses the bin without searching.
            maxIndexBin = theMaxIndexBin;

        }

        /// <summary>
        /// Measures the comparing channel at the bin found for the reference channel and overwrites
        /// maxAmplitude and phase, so callers must read the reference results first. Using the same
        /// bin and the same fold sign keeps the two phases comparable. signal must have the
        /// reference signal's length, so that maxIndexBin means the same frequency.
        /// </summary>
        private void calculateAmplitudeAndPhaseForTheComparingSignal(double[] signal)
        {
            double[] ch2RealFFTdata = new double[2 * signal.Length];


            for (int ch2r = 0; ch2r < 2 * signal.Length; ch2r = ch2r + 2)
            {
                ch2RealFFTdata[ch2r] = signal[ch2r / 2];
                ch2RealFFTdata[ch2r + 1] = 0;
            }

            fourierTransform.FFT(ch2RealFFTdata, true);
            
            maxAmplitude = Math.Sqrt(ch2RealFFTdata[maxIndexBin] * ch2RealFFTdata[maxIndexBin] + ch2RealFFTdata[maxIndexBin + 1] * ch2RealFFTdata[maxIndexBin + 1]);
           phase = Math.Atan2(ch2RealFFTdata[maxIndexBin + 1], ch2RealFFTdata[maxIndexBin]);

            if (nyquistNumberOfFolds % 2 == 1)
            {
                phase = -phase;
            }

        }

        /// <summary>
        /// Adjusts each channel's volt-per-division index from the min and max ADC codes gathered
        /// during a software-timed capture. A code of 0 or 255, or a span above 240, counts as
        /// clipping and moves to the next higher index. A span below 80 moves to a lower index, but
        /// never below index 5. Example: max 200 and min 150 give a span of 50, so an index of 7
        /// becomes 6.
        /// </summary>
        private void adjustRangeForLowFrequency()
        {

            //----------------- increase the vertical resolution by reducing the max Vdiv ---------------
            //------------ first check for if maxamp -minamp is really small. In this case 
            //--- increate the vertical resolution by decreaing the voltage division -----------
            if ((maxampCh1 == 0) || (minampCh1 == 0) || maxampCh1 == 255 || minampCh1 == 255 || (maxampCh1 - minampCh1) > 240)
            {
                //-----------dial back the vertical resolution---------
                if (Oscilloscope.ch1VDivIndex < voltVals.Length - 1)
                {
                    Oscilloscope.ch1VDivIndex++;
                }

            }
            else if ((maxampCh1 - minampCh1) < 80 && Oscilloscope.ch1VDivIndex >5)
            {
                Oscilloscope.ch1VDivIndex--;
            }

            if ((maxampCh2 == 0) || (minampCh2 == 0) || maxampCh2 == 255 || minampCh2 == 255 || (maxampCh2 - minampCh2) > 240)
            {
                //-----------dial back the vertical resolution---------
                if (Oscilloscope.ch2VDivIndex < voltVals.Length - 1)
                {
                    Oscilloscope.ch2VDivIndex++;
                }

            }
            else if (((maxampCh2 - minampCh2) < 80) && Oscilloscope.ch2VDivIndex > 5)
            {
                Oscilloscope.ch2VDivIndex--;
            }

            // At step 0 the full pre-start ranging runs. Later, only a changed index triggers
            // reprogramming, so an unchanged setting sends nothing to the hardware.
            if (step == 0)
            {
                adjustRangepriorToStart();
            }
            else
            {
                if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
                {
                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();



                    Oscilloscope.changeGainsAndCalibrate(); // for subsequent gain increases we only need to calibrate the voltage divisions
                }
            }
            
            // Recording the current indices means the next call's comparison detects only new
            // changes.
            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;



            // The sentinels 1000 and −1000 lie outside the code range 0 to 255, so the first new
            // sample replaces both.
            minampCh1 = 1000;
            maxampCh1 = -1000;
            minampCh2 = 1000;
            maxampCh2 = -1000;

            //------------------ flush the usb pipeline ------------
            for (int i = 0; i < 100; i++)
                USBDevice.receive();
        }

        /// <summary>
        /// Repeats ranging on SignalGenerator.data1 and data2 until both channels settle,
        /// reprogramming and re-reading the hardware whenever an index changes. A channel settles
        /// when its span is at least 90 codes, or its index is 5 or lower, or it clips after just
        /// being moved lower. That last case stops it swinging between two neighbouring settings.
        /// Every pass that leaves a channel unsettled has changed its index, so fresh data is
        /// fetched before the next scan.
        /// </summary>
        private void adjustRange()
        {
            uint fftSize = (uint)SignalGenerator.memorySize;

           
                // The starting values 0 and 1000 lie outside the sample range, so the first sample
                // sets both.
                int max1 = 0;
                int min1 = 1000;
                int max2 = 0;
                int min2 = 1000;

                bool ch1Range = false;
                bool ch2Range = false;

                bool ch1TweakBack = false;
                bool ch2TweakBack = false;

                while (!ch1Range || !ch2Range)
                {
                    if (!ch1Range)
                    {
                        max1 = 0;
                        min1 = 1000;

                        for (int i = 0; i < SignalGenerator.memorySize; i++)
                        {
                            int channel1Now = SignalGenerator.data1[i];

                            if (channel1Now > max1)
                            {
                                max1 = channel1Now;

                            }
                            if (channel1Now < min1)
                            {
                                min1 = channel1Now;

                            }

                        }
                        // Clipping is acted on only while a higher index exists. At the last index
                        // the else branch runs, and the channel settles unless its span is under
                        // 90.
                        if (((max1 == 0) || (min1 == 0) || max1 == 255 || min1 == 255) && Oscilloscope.ch1VDivIndex < voltVals.Length - 1)
                        {
                            //-----------dial back the vertical resolution---------
                            Oscilloscope.ch1VDivIndex++;
                            // ch1TweakBack records that the index was lowered earlier. Clipping
                            // after that means the step back up ends ranging for this channel.
                            if (ch1TweakBack)
                            {
                                ch1Range = true;
                            }
                        }
                        else
                        {
                            int acceptedMaxMinLimit = 5;
                            if ((max1 - min1) < 90 && Oscilloscope.ch1VDivIndex > acceptedMaxMinLimit)
                            {
                                Oscilloscope.ch1VDivIndex--;
                                ch1TweakBack = true;
                            }
                            else
                            {
                                ch1Range = true;

                            }
                        }
                    }

                    if (!ch2Range)
                    {
                        max2 = 0;
                        min2 = 1000;

                        // The second channel's scan uses fftSize, which is the same memorySize
                        // cast to uint.
                        for (int i = 0; i < fftSize; i++)
                        {
                            int channel2Now = SignalGenerator.data2[i];

                            if (channel2Now > max2)
                            {
                                max2 = channel2Now;

                            }
                            if (channel2Now < min2)
                            {
                                min2 = channel2Now;

                            }

                        }

                        if (((max2 == 0) || (min2 == 0) || max2 == 255 || min2 == 255) && Oscilloscope.ch2VDivIndex < voltVals.Length - 1)
                        {
                            //-----------dial back the vertical resolution---------
                            Oscilloscope.ch2VDivIndex++;
                            if (ch2TweakBack)
                            {
                                ch2Range = true;
                            }
                        }
                        else
                        {
                            if (((max2 - min2) < 90) && Oscilloscope.ch2VDivIndex > 5)
                            {
                                Oscilloscope.ch2VDivIndex--;
                                ch2TweakBack = true;
                            }
                            else
                            {
                                ch2Range = true;
                            }
                        }

                    }
                    

                    // Both channels' gains are reprogrammed together, and the previous indices are
                    // updated only here. Later comparisons are therefore made against the setting
                    // last sent to the hardware.
                    if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
                    {
                        Oscilloscope.getCh1USBdataForTheGainSettings();
                        Oscilloscope.getCh2USBdataForTheGainSettings();



                        Oscilloscope.changeGainsAndCalibrate();

                        Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
                        Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;

                    USBDevice.receive();

                    // The data fetched here is what the next pass of the loop scans.
                    getHardwareBasedTimingData();
                }

            }

        }

   

        /// <summary>
        /// Chooses the acquisition mode and sample rate for the current stimulus frequency and
        /// pushes any changes to the hardware. Below hardbasedTimingFrequencyThresold, samples are
        /// paced by sampleClock in software; otherwise the hardware clocks the capture.
        /// previousDDSFreq, previousDivEight and previousDivFour remember the last settings, so
        /// only changed values are sent. nyquist is set at the end for the FFT bin search.
        /// </summary>
        private void adjustSamplingrate()
        {

            bool selectDivEightToOneWire = false;
            int selectDivFour = 16;
            double theSampleRate = 0;
            
            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                selectDivEightToOneWire = false;
                selectDivFour = 18;
                theSampleRate = 30E6;

                // The sample-rate command is sent only when the rate differs from the one sent
                // last.
                if (theSampleRate != previousDDSFreq)
                {
                    sendSampleRate(theSampleRate);
                }

                USBDevice.getFirstWordByteLSB(0x02, selectDivEightToOneWire);

                if (selectDivEightToOneWire != previousDivEight)
                {
                    USBDevice.setScope();

                }


                // dataOut bytes 0, 1 and 3 form the divider command. The bytes are filled every
                // time, but they are transmitted only when the divider value has changed.
                USBDevice.dataOut[1] = 0x1;  // step event
                USBDevice.dataOut[0] = 0x06;

                USBDevice.dataOut[3] = (byte)selectDivFour;
                if (selectDivFour != previousDivFour)
                {


                    USBDevice.send();

                }

                SignalGenerator.hardwareBasedTiming = false;

                    lowFreqFFtLength = SignalGenerator.memorySize;

                conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
                
                while (conversionRate >4096)
                {
                    lowFreqFFtLength /= 2;
                    conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
                }

                // The FFT length is set to 4096 here, so the conversion rate is signalFrequency ×
                // 4096 and the record spans exactly one period. Example: at 1 Hz the rate is 4096
                // samples per second, and the timer interval is 1E6/4096 ≈ 244.1 microseconds,
                // truncated to 244.
                lowFreqFFtLength = 4096;
                conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;

                double theTimerInterval = 1E6 / conversionRate;

                microTimerInterval = (int)theTimerInterval;

           

                // An interval above 200000 microseconds means fewer than 5 samples per second. In
                // that case the wait is 3 seconds instead of 1.
                if (microTimerInterval > 200000)
                {
                    numberOfMictroSecondsToWait = 3000000;
                }
                else
                {
                    numberOfMictroSecondsToWait = 1000000;
                }

                sampleClock.Interval = microTimerInterval;

                // The capture buffers are reallocated to the FFT length, which discards any
                // earlier samples.
                signal1 = new double[lowFreqFFtLength];
                signal2 = new double[lowFreqFFtLength];


            }
            else
            {
                //----- Using the timing generated by the Hardware to aquire the DUT signal
                SignalGenerator.hardwareBasedTiming = true;

                // Below 100 Hz the rate is memorySize × f divided by the largest power of two not
                // above f. This keeps it between memorySize and twice memorySize for f ≥ 1.
                // Example: f = 50 gives log2 ≈ 5.64, truncated to 5, so the rate is memorySize ×
                // 50/32 = 1.5625 × memorySize, and the value sent is 32 times that.
                if (ArbitraryGenerator.signalFrequency <100 )
                {
                    double adjustedRate = (SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency);

                    double theDenominator = Math.Log(ArbitraryGenerator.signalFrequency, 2);

                    int IntDenominator = (int)theDenominator;
                    double Denominator = Math.Pow(2, IntDenominator);

                    adjustedRate = adjustedRate / Denominator;         // ---- different mode of operation to get as close as possible to the real nyquist


                    selectDivEightToOneWire = true;
                    selectDivFour = 18;
                    theSampleRate = 32.0 * adjustedRate;


                    conversionRate = adjustedRate;
                    

                }
                else
                {
                   
                    // Above 100 Hz the search starts at 13.1072 MHz and raises the rate by 10%
                    // until the aliased tone, f mod nyquist, is at least 0.5% of f away from both
                    // DC and Nyquist. Example: f = 6.5536 MHz aliases to 0 at the start rate. One
                    // step to 14.41792 MHz gives nyquist 7.20896 MHz, the alias then sits 655360
                    // Hz below Nyquist, and the loop stops.
                    theSampleRate = 13.1072E6;

                    nyquist = theSampleRate / 2;
                    double thebinCenter = ArbitraryGenerator.signalFrequency % nyquist;
                    double differenceToNyquist = System.Math.Abs(nyquist - thebinCenter);
                    double scalar = 0.005;
                    while (thebinCenter<(scalar* ArbitraryGenerator.signalFrequency) || differenceToNyquist < (scalar * ArbitraryGenerator.signalFrequency))
                    {
                        theSampleRate =1.1*theSampleRate;
                        nyquist = theSampleRate / 2;

                        thebinCenter = ArbitraryGenerator.signalFrequency % nyquist;
                        differenceToNyquist = System.Math.Abs(nyquist - thebinCenter);
                    }


                    conversionRate = theSampleRate;
                }
               


                // setScope is issued only when the one-wire/divide-by-eight selection differs from
                // the last call.
                USBDevice.getFirstWordByteLSB(0x02, selectDivEightToOneWire);

                if (selectDivEightToOneWire != previousDivEight)
                {
                    USBDevice.setScope();

                }

               
                USBDevice.dataOut[1] = 0x1;  // step event
                USBDevice.dataOut[0] = 0x06;

                USBDevice.dataOut[3] = (byte)selectDivFour;
                if (selectDivFour != previousDivFour)
                {


                    // After a divider change, one reply is read and a fresh capture is taken, so
                    // later processing uses data from the new setting.
                    USBDevice.send();
                    USBDevice.receive();

                    getHardwareBasedTimingData();
                }

                if (theSampleRate != previousDDSFreq)
                {
                    // After a sample-rate change, four replies are read before the fresh capture
                    // is fetched.
                    sendSampleRate(theSampleRate);
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();


                    getHardwareBasedTimingData();
                }



                USBDevice.setEndpoints(0x02, 0x86);
            }



            // These values are the baseline for change detection on the next call.
            previousDivEight = selectDivEightToOneWire;
            previousDivFour = selectDivFour;
            previousDDSFreq = theSampleRate;
            // nyquist is half the conversion rate. In hardware mode above 100 Hz that is half the
            // sample rate. In software mode it is signalFrequency × 2048, so the reference-bin
            // search sees zero folds there.
            nyquist = conversionRate / 2;
        }
        /// <summary>
        /// An alternative to adjustSamplingrate with the same structure and change tracking. In the
        /// software-timed branch it uses a 10 MHz rate, divider 16 and the FFT length left by the
        /// halving loop. Above 100 Hz it takes the sample rate from
        /// get_sampling_rate(signalFrequency, fftLength). After a rate change it reads one reply
        /// instead of four.
        /// </summary>
        private void adjustSamplingrate1()
        {

            bool selectDivEightToOneWire = false;
            int selectDivFour = 16;
            double theSampleRate = 0;

            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                selectDivEightToOneWire = false;
                selectDivFour = 16;
                theSampleRate = 10E6;

                if (theSampleRate != previousDDSFreq)
                {
                    sendSampleRate(theSampleRate);
                }

                USBDevice.getFirstWordByteLSB(0x02, selectDivEightToOneWire);

                if (selectDivEightToOneWire != previousDivEight)
                {
                    USBDevice.setScope();

                }


                USBDevice.dataOut[1] = 0x1;  // step event
                USBDevice.dataOut[0] = 0x06;

                USBDevice.dataOut[3] = (byte)selectDivFour;
                if (selectDivFour != previousDivFour)
                {


                    USBDevice.send();

                }

                SignalGenerator.hardwareBasedTiming = false;


                lowFreqFFtLength = SignalGenerator.memorySize;


                conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;

                // The length is halved until signalFrequency × length is at most 4096, so the
                // one-period record is taken at no more than 4096 samples per second. Example: a
                // length of 4096 at 2 Hz gives 8192, which is halved to 2048 for a rate of 4096
                // and an interval of about 244 microseconds.
                while (conversionRate > 4096)
                {
                    lowFreqFFtLength /= 2;
                    conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
                    
                }

                conversionRate = ArbitraryGenerator.signalFrequency * lowFreqFFtLength;
                double theTimerInterval = 1E6 / conversionRate;

                microTimerInterval = (int)theTimerInterval;



                if (microTimerInterval > 200000)
                {
                    numberOfMictroSecondsToWait = 3000000;
                }
                else
                {
                    numberOfMictroSecondsToWait = 1000000;
                }

                sampleClock.Interval = microTimerInterval;

                // The buffers take the reduced length, which matches the conversion rate.
                signal1 = new double[lowFreqFFtLength];
                signal2 = new double[lowFreqFFtLength];


            }
            else
            {
                //----- Using the timing generated by the Hardware to aquire the DUT signal
                SignalGenerator.hardwareBasedTiming = true;

                if (ArbitraryGenerator.signalFrequency < 100)
                {
                    double adjustedRate = (SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency);

                    double theDenominator = Math.Log(ArbitraryGenerator.signalFrequency, 2);

                    int IntDenominator = (int)theDenominator;
                    double Denominator = Math.Pow(2, IntDenominator);

                    adjustedRate = adjustedRate / Denominator;         // ---- different mode of operation to get as close as possible to the real nyquist


                    selectDivEightToOneWire = true;
                    selectDivFour = 18;
                    theSampleRate = 32.0 * adjustedRate;


                    conversionRate = adjustedRate;


                }
                else
                {

                    theSampleRate = get_sampling_rate(ArbitraryGenerator.signalFrequency, fftLength);


                    conversionRate = theSampleRate;
                }



                USBDevice.getFirstWordByteLSB(0x02, selectDivEightToOneWire);

                if (selectDivEightToOneWire != previousDivEight)
                {
                    USBDevice.setScope();

                }


                USBDevice.dataOut[1] = 0x1;  // step event
                USBDevice.dataOut[0] = 0x06;

                USBDevice.dataOut[3] = (byte)selectDivFour;
                if (selectDivFour != previousDivFour)
                {
                    USBDevice.send();
                    USBDevice.receive();

                    getHardwareBasedTimingData();
                }

                if (theSampleRate != previousDDSFreq)
                {
                    sendSampleRate(theSampleRate);
                    USBDevice.receive();

                    getHardwareBasedTimingData();
                }



                USBDevice.setEndpoints(0x02, 0x86);
            }

            previousDivEight = selectDivEightToOneWire;
            previousDivFour = selectDivFour;
            previousDDSFreq = theSampleRate;
            nyquist = conversionRate / 2;
        }

        /// <summary>
        /// Only sets stopPlotting and shows the button as Paused; nothing here halts acquisition
        /// directly.
        /// </summary>
        private void buttonStopSweep_Click(object sender, RoutedEventArgs e)
        {
            stopPlotting = true;

            buttonStopSweep.Background = paint.getOnBrush();
            buttonStopSweep.Content = "Paused";
      
        }
        private void buttonStop_Click(object sender, RoutedEventArgs e)
        {
            stopPlot();
        }

        

        /// <summary>
        /// Resets previousXCoordinate to the x of startingFrequency, using the same log mapping as
        /// the plots, then removes the shared gainLine, phaseLine and ZLine segments from mainGrid.
        /// phaseLine and ZLine are indexed within gainLine's bounds, so they must be allocated
        /// whenever gainLine is and be at least as long.
        /// </summary>
        private void removeLines()
        {
            double signalATXMaxFrequency = stopFrequency / plotStartFrequency;
            double denominatorX = System.Math.Log10(signalATXMaxFrequency);
            double realStartFrequencyDividedByPlotStartFrequency = startingFrequency / plotStartFrequency;
            double numeratorX = System.Math.Log10(realStartFrequencyDividedByPlotStartFrequency);

            previousXCoordinate = screenWidth * (numeratorX / denominatorX) + borderScreen.Margin.Left;

            if(gainLine!=null)
            {
                for(int i=0; i<gainLine.Length; i++)
                {
                    if(gainLine[i]!=null)
                    {
                        mainGrid.Children.Remove(gainLine[i]);
                        
                    }
                    if(phaseLine[i]!=null)
                    {
                        mainGrid.Children.Remove(phaseLine[i]);
                    }
                    if(ZLine[i]!=null)
                    {
                        mainGrid.Children.Remove(ZLine[i]);
                    }
                }
            }
            

        }

        /// <summary>
        /// Removes every stored S11 gain segment from mainGrid, skipping null slots left by partial
        /// sweeps. The array itself is kept, so addS11GainLines can put the same lines back.
        /// </summary>
        private void removeS11GainLines()
        {
            //--- remove all lines
            if (gainLineS11 != null)
            {
                for (int i = 0; i < gainLineS11.Length; i++)
                {

                    if (gainLineS11[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineS11[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Re-adds every stored S11 gain segment, including ones keepTheGainAndPhasePlot created
        /// but did not show. It must follow removeS11GainLines, because a WPF element already in a
        /// panel cannot be added again.
        /// </summary>
        private void addS11GainLines()
        {
            //--- add all lines
            if (gainLineS11 != null)
            {
                for (int i = 0; i < gainLineS11.Length; i++)
                {

                    if (gainLineS11[i] != null)
                    {
                        mainGrid.Children.Add(gainLineS11[i]);
                    }
                }
            }
        }


        /// <summary>
        /// Works like removeS11GainLines, but for the S12 gain trace held in gainLineS12.
        /// </summary>
        private void removeS12GainLines()
        {
            //--- remove all lines
            if (gainLineS12 != null)
            {
                for (int i = 0; i < gainLineS12.Length; i++)
                {

                    if (gainLineS12[i] != null)
                    {
                        mainGrid.Children.Remove(gainLineS12[i]);
                    }
                }
            }
        }
    }
}

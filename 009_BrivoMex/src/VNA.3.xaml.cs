using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;

namespace BrivoMex
{
    /// <summary>
    /// Interaction logic for VNA
    /// </summary>
    /// 
    public partial class VNA : Window
    {
        /// <summary>
        /// Create the gain and phase plots of S11, S12, S21, S22 or any combination of any one
        /// of these parameters
        /// </summary>
        private void refreshTheGainAndPhasePlot()
        {
            try
            {
                #region S11

                if (ES11)                                               // if S11 has been measured
                {

                    S11 = new double[savedGain.Length];
                    P11 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S11[i] = savedGain[i];                          //      then copy the gain  and phase of S11
                        P11[i] = savedPhase[i];                         //      into local S11 and P11 variables
                    }

                }       // end // if S11 has been measured


                removeS11GainLines();                                   // remove any Gain data from the screen  (this needs to be done - erase data from screen have measured S11)
                removeS11PhaseLines();                                  // remove any Phase data from the screen (this needs to be done - erase data from screen have measured S11)
                gainLineS11 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS11 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(    // draw tthe plot of S11 - both gain and phase shown, but maybe elect not to show them depending on user requests
    S11, P11, s11Gain, s11Phase,                                       // draw the gains and phases for S11
    gainCS11, phaseCS11,                                        // colors of the plots for S11
    gainLineS11, phaseLineS11 );                                  // the lines plotted for S11


                #endregion S11

                #region S21 

                if (ES21)                                               // if S21 has been measured
                {

                    S21 = new double[savedGain.Length];
                    P21 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S21[i] = savedGain[i];                          //      then get rid of what may have been in the main S21 variables of gain and phase
                        P21[i] = savedPhase[i];                         //      and sunstitute them with the S21 measurement just made
                    }

                }   //  end if S21 has been measured

                removeS21GainLines();                                   // remove any Gain data from the screen                                                 
                removeS21PhaseLines();                                  // remove any Phase data from the screen

                gainLineS21 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS21 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(// draw tthe plot of S21 - both gain and phase shown, but maybe elect not to show them depending on user requests
    S21, P21, s21Gain, s21Phase,                                        // draw the gains and phases for S21
    gainCS21, phaseCS21,                                        // colors of the plots for S21
    gainLineS21, phaseLineS21);                                   // the lines plotted for S21

                #endregion S21

                #region S22

                if (ES22)                                                       // if S22 has been measured
                {

                    S22 = new double[savedGain.Length];
                    P22 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {
                        S22[i] = savedGain[i];                                  //      then get rid of what may have been in the main S22 variables of gain and phase
                        P22[i] = savedPhase[i];                                 //      and sunstitute them with the measurement just made
                    }

                }   // end if S22 has been measured


                removeS22GainLines();                                           // remove any Gain data from the screen                                                                     
                removeS22PhaseLines();                                          // remove any Phase data from the screen

                gainLineS22 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS22 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];


                keepTheGainAndPhasePlot(// draw tthe plot of S22 - both gain and phase shown, but maybe elect not to show them depending on user requests
                    S22, P22, s22Gain, s22Phase,                                // draw the gains and phases for S22
                    gainCS22, phaseCS22,                                        // colors of the plots for S22
                    gainLineS22, phaseLineS22);                                 // the lines plotted for S22             


                #endregion S22

                #region S12 

                if (ES12)                                                       // if S12 has been measured
                {

                    S12 = new double[savedGain.Length];
                    P12 = new double[savedPhase.Length];
                    for (int i = 0; i < savedGain.Length; i++)
                    {                                                           //      then get rid of what may have been in the main S12 variables of gain and phase
                        S12[i] = savedGain[i];
                        P12[i] = savedPhase[i];                                 //      and sunstitute them with the measurement just made
                    }

                }   // end if S12 has been measured


                removeS12GainLines();                                   // remove any Gain data from the screen                                                                     
                removeS12PhaseLines();                                  // remove any Phase data from the screen

                gainLineS12 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];
                phaseLineS12 = new System.Windows.Shapes.Line[theNumberOfStepsRequired + 1];

                keepTheGainAndPhasePlot(// draw tthe plot of S12 - both gain and phase shown, but maybe elect not to show them depending on user requests
                    S12, P12, s12Gain, s12Phase,                                // draw the gains and phases for S12
                    gainCS12, phaseCS12,                                        // colors of the plots for S12
                    gainLineS12, phaseLineS12);                                 // the lines plotted for S12                


                #endregion S12

                labelOverloadUnderloadGainOrImpedance.Content = "";             // remove any previously displayed OL/UL indicators as they may have been the result of screen updating during a refresh operation
                labelOverloadUnderloadPhase.Content = "";

                removeLines();                                                  //  remove all lines plotted on the main screen

                #region load reference if present                              // if a reference is present

                if (referenceIsLoaded)                                          // if something has been loaded into the reference buffer
                {
                    removeRef();                                                // remove it
                    loadRef();                                                  // load it again
                   
                }   // End if something has been loaded into the reference buffer

                #endregion load reference if present


            }   //  end try

            catch
            {

            }   // end catch


        }   // End of refreshTheGainAndPhasePlot
        
               
        /// <summary>
        /// Keep the gain and phase plot of a single measurement
        /// </summary>
        /// <param name="gainData">gain data to be plotted</param>
        /// <param name="phaseData">phase data to be plotted</param>
        /// <param name="drawGain">Draw the gain - true or false</param>
        /// <param name="drawPhase">Draw the phase - true or false</param>
        /// <param name="gColor">color of the gain plot</param>
        /// <param name="pColor">Color of the phase plot</param>
        /// <param name="gLine">Line plotted for the gain</param>
        /// <param name="pLine">Line plotted for the phase</param>
        private void keepTheGainAndPhasePlot(double[] gainData, double[] phaseData, 
            bool drawGain, bool drawPhase,
            System.Windows.Media.Color gColor, System.Windows.Media.Color pColor,
            System.Windows.Shapes.Line[] gLine, System.Windows.Shapes.Line[] pLine)
        {

            try
            {

                System.Windows.Media.SolidColorBrush gBrush = new System.Windows.Media.SolidColorBrush(gColor);    // color of the brush used to draw the gain line
                System.Windows.Media.SolidColorBrush pBrush = new System.Windows.Media.SolidColorBrush(pColor);    // color of the brush used to draw the phase line

                labelOverloadUnderloadGainOrImpedance.Content = "";             // remove any previously displayed OL/UL indicators as they may have been the result of screen updating during a refresh operation
                labelOverloadUnderloadPhase.Content = "";
       
                double startpoint = stopFrequency / plotStartFrequency;
                double powerBase = Math.Log10(startpoint);                      // calculate for the first frequency after plotStartFrequency
                double startpoint2 = startingFrequency / plotStartFrequency;    // the log to the base 10 of the first frequency of interest
                double powerBase2 = Math.Log10(startpoint2);

                double x1 = (screenWidth * powerBase2 / powerBase) + borderScreen.Margin.Left;                                     // start at the left ege of the working screen
                double y1 = - ( screenHeight / gainRange  )  * (gainData[0] - gainPlotTopScale) + borderScreen.Margin.Top;                     //  get the gain in using a log scale

                if (y1 > (screenHeight + borderScreen.Margin.Top))
                {
                    y1 = screenHeight + borderScreen.Margin.Top; 
                }

                if (y1 < borderScreen.Margin.Top)
                {
                    y1 = borderScreen.Margin.Top;
                }

                phaseLinePreviousY = -(screenHeight / phaseRange) * ( phaseData[0] - phasePlotTopScale ) + borderScreen.Margin.Top;         // get the phase of the first point

                if (phaseLinePreviousY > (screenHeight + borderScreen.Margin.Top))
                {
                    phaseLinePreviousY = screenHeight + borderScreen.Margin.Top;
                }

                if (phaseLinePreviousY < borderScreen.Margin.Top)
                {
                    phaseLinePreviousY = borderScreen.Margin.Top;
                }

                int lastStep = step;

                if (graphIscomplete)
                {
                    lastStep = numberOfLines + 1;
                    if (gainData.Length < lastStep)
                    {
                        lastStep = gainData.Length;
                    }
                }

                for (int i = 2; i < lastStep; i++)                                                                                                                   // display all frequencies including the last
                {

                    lineNumber = (i - 2);                                                           // index for a specific line

                    gLine[lineNumber] = new System.Windows.Shapes.Line();                           // declare the line for the gain plot (local thread so can have multiple threads)
                    gLine[lineNumber].Stroke = gBrush;                                              // color that the gain line is drawn in
                    gLine[lineNumber].StrokeThickness = 2;                                          // weight of the gain line

                    gLine[lineNumber].X1 = x1;                                                      // start at the end of the previous gain line
                    gLine[lineNumber].Y1 = y1;

                    double x2 = 0;
                    double startpoint3 = stopFrequency / plotStartFrequency;
                    double powerBase3 = Math.Log10(startpoint3);                                    // calculate for the first frequency after plotStartFrequency
                    double startpoint4 = savedFrequency[i-1] / plotStartFrequency;                  // the log to the base 10 of the first frequency of interest
                    double powerBase4 = Math.Log10(startpoint4);                                    // the log to the base 10 of the first frequency of interest
                    x2 = (screenWidth * powerBase4 / powerBase3) + borderScreen.Margin.Left;        // end point of one step after screen starting

                    gLine[lineNumber].X2 = x2;                                                      // end of the gain line is the x location of the first frequency after the starting point
                    gLine[lineNumber].Y2 = -(screenHeight / gainRange) * (gainData[i-1] - gainPlotTopScale) + borderScreen.Margin.Top;              // y coordinate of the end of the first line (gain plot). Once we have divided by the veticle range
                                                                                                                    // we get a ditance.  After multiplying by the veritcal screen size we have a vertical screen location

                    if (gLine[lineNumber].Y2 > (screenHeight + borderScreen.Margin.Top))
                    {
                        gLine[lineNumber].Y2 = screenHeight + borderScreen.Margin.Top;
                        labelOverloadUnderloadGainOrImpedance.Content = "UL";
                        
                    }

                    if (gLine[lineNumber].Y2 < borderScreen.Margin.Top)
                    {
                        gLine[lineNumber].Y2 = borderScreen.Margin.Top;
                        labelOverloadUnderloadGainOrImpedance.Content = "OL";
                    }
                                                                                                                           
                    y1 = gLine[lineNumber].Y2;                                                      // get set for the next time arround the loop                                     
                    

                    pLine[lineNumber] = new System.Windows.Shapes.Line();                           // declare the line for the phase plot (local thread so can have multiple threads)
                    pLine[lineNumber].Stroke = pBrush;
                    pLine[lineNumber].StrokeThickness = 2;

                    pLine[lineNumber].X1 = x1;                                                      // start at the left ege of the working screen
                    pLine[lineNumber].Y1 = phaseLinePreviousY;

                    pLine[lineNumber].X2 = x2;                                                      // end of the phase line is the x location of the next frequency
                    pLine[lineNumber].Y2 = -(screenHeight / phaseRange) * (phaseData[i-1] - phasePlotTopScale) + borderScreen.Margin.Top;        // y coordinate of the end of the first line (phase plot) 

                    if (pLine[lineNumber].Y2 > (screenHeight + borderScreen.Margin.Top))
                    {
                        pLine[lineNumber].Y2 = screenHeight + borderScreen.Margin.Top;
                        labelOverloadUnderloadPhase.Content = "UL";
                    }

                    if (pLine[lineNumber].Y2 < borderScreen.Margin.Top)
                    {
                        pLine[lineNumber].Y2 = borderScreen.Margin.Top;
                        labelOverloadUnderloadPhase.Content = "OL";
                    }

                    phaseLinePreviousY = pLine[lineNumber].Y2;                                      // get set for the next time arround the loop   

                    x1 = x2;                                                                        // left edge of the measurement line becomes the last right edge of a measurement  


                    if (drawPhase)                                                                  // yes - draw the phase
                    {

                        if (!removeNoisePhaseFromThePlot)
                        {
                            mainGrid.Children.Add(pLine[lineNumber]);                               // add the phase line to the screen
                        }
                        else if ( gainData[i-1] > -50 )
                        {
                            mainGrid.Children.Add(pLine[lineNumber]);                               // add the phase line to the screen
                        }
                    }

                    if (drawGain)                                                                   // yes - draw the gain
                    {
                        mainGrid.Children.Add(gLine[lineNumber]);                                   // add the gain line to the screen
                    }

                    screenRefreshIsTakingPlace = false;
                }       // End of i loop for the number of points to be displayed

            }
            catch
            {
            }

        }       // End of keepTheGainAndPhasePlot


        /// <summary>
        /// This function calculates the max amplitude of the signal acquired from the stimulus response unit (golden unit) and locates
        /// where max amplitude occurred in the data.  It also calculates the phase of the signal at the maximum amplitude.
        /// </summary>
        /// <param name="signal">Reference signal </param>
        private void calculateAmplitudeAndPhaseForTheReferenceSignal(double[] signal)
        {

            // Locate the part of the data we need to look at to find the signal
            //
            double nyquistFolds = ArbitraryGenerator.signalFrequency / nyquist;

            nyquistNumberOfFolds = (int) nyquistFolds;
            double fraction = nyquistFolds - nyquistNumberOfFolds;

            int index1;                                                         // index at which to start the search for a sine wave
            if ( ( nyquistNumberOfFolds % 2) == 0)                              // if there are an even number of nyquist folds
            {
                index1 = (int)(fraction * signal.Length);
            }
            else                                                                // if there are an odd number of nyquist folds
            {
                index1 = signal.Length - (int)( fraction * signal.Length );
            }

            int index0 = (int)(signal.Length * maxFrequencyError);              // the range on either side of index1 to be used
            int start = index1 - index0;                                        // lower end of the range to search in



            if ((start % 2 == 1))                                                                        // if start is an odd number
            {
                start -= 1;                                                                          // make it even             
            }


            if (start < 4)
            {
                start = 4;                  // can't have start = 2 (the dc value of the spectrum. (regardless of length of sine wave)
            }

            if (ArbitraryGenerator.signalFrequency < 2)
            {
                start = 2;
            }

            int finish = index1 + index0;                                                                                               // high end of range to search in

            if (finish > signal.Length)
            {
                finish = signal.Length;                                                                                                 // check to make sure we don't search over the end
            }

            double[] Y2 = new double[signal.Length];                                                                                    // temporary data - looking at frequency domain not the rray signal of time dependent data
            double[] Y = new double[2 * signal.Length];                                                                                 // array for Mathdotnet FFT
            for (int i = 0; i < (2 * signal.Length); i += 2)                                                                            // Load up the real numbers into the even indexed locations and an imaginary 
            {                                                                                                                           // zero into the odd indexed locations
                Y[i] = signal[i / 2];                                                                                                 
                Y[i + 1] = 0;
            }

            fourierTransform.FFT(Y, true);                                        // do the FFT

            int __maxIndex__ = start;

            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                __maxIndex__ = 2;
                maxAmplitude = Math.Sqrt(Y[__maxIndex__] * Y[__maxIndex__] + Y[__maxIndex__ + 1] * Y[__maxIndex__ + 1]);
            }
            else
            {
                
                maxAmplitude = Math.Sqrt(Y[__maxIndex__] * Y[__maxIndex__] + Y[__maxIndex__ + 1] * Y[__maxIndex__ + 1]);                     // set initial maximum to first point in the range        
                for (int i = start; i < finish; i += 2)                                                                                     // search through the range we identified earlier  (remember in the FFT data the impaginary component is the data immediately following the real part)                 
                {                                                                                                                           // so we jump 2 indices between the real value and then next real value                        
                    int ii = i / 2;
                    int ii1 = i + 1;
                    Y2[ii] = Math.Sqrt(Y[i] * Y[i] + Y[ii1] * Y[ii1]);
                    if (Y2[ii] > maxAmplitude)                                 
                    {
                        maxAmplitude = Y2[ii];
                        __maxIndex__ = i;                                                                                                 
                    }
                }
            }
            
            phase = Math.Atan2(Y[__maxIndex__ + 1], Y[__maxIndex__]);                       // Get the phase of the maximum
            maxIndexBin = __maxIndex__;                                                     // Save the value of the location of the maximum

        }   //  End of public calculateAmplitudeAndPhaseForTheReferenceSignal


        /// <summary>
        /// Calculate the amplitude and phase of the signal using the value of the bin where the maximum
        /// of the reference signal was found.
        /// </summary>
        /// <param name="signal">Which signal to be analyzed</param>
        private void calculateAmplitudeAndPhaseForTheComparingSignal(double[] signal)
        {

            double[] Y = new double[2 * signal.Length];                                                         // array to conform to the input format of the FFT function from MathDotNet
            for (int i = 0; i < 2 * signal.Length; i += 2)                                                      // fill up the FFT input array. Real numbers go into the even locations and zero into the odd ones.
            {
                Y[i] = signal[i / 2];
                Y[i + 1] = 0;
            }

            fourierTransform.FFT(Y, true);                                                    // do the FFT

            maxAmplitude = Math.Sqrt(Y[maxIndexBin] * Y[maxIndexBin] + Y[maxIndexBin + 1] * Y[maxIndexBin + 1]);        // calculate the amplitude of the signal using the location of the max in bin from the refernce signal analysis                   
            phase = Math.Atan2(Y[maxIndexBin + 1], Y[maxIndexBin]);                                                     // the phase at the same bin
            
        }   //  end public caluclateAmplitudeAndPhaseForTheComparingSignal


        /// <summary>
        /// Adjust the range of the instrument input amplifiers to be used for low frequencies
        /// </summary>
        private void adjustRangeForLowFrequency()
        {

            #region ch1 gain

            if (maxampCh1 == 0 || minampCh1 == 0  ||  maxampCh1 == 255 || minampCh1 == 255 || ( (maxampCh1 - minampCh1) > 240))      // if we, are at or above the top of the USB range 
            {
                if (Oscilloscope.ch1VDivIndex < (voltVals.Length - 1))                                                                  // and - if we can go up another range
                {
                    Oscilloscope.ch1VDivIndex++;                                                                                        // decrement the gain
                }
            }

            if (( maxampCh1 - minampCh1) < 80 && Oscilloscope.ch1VDivIndex > 2)                                                             // if the magnitude of the signal is greatly below the range of the USB 
            {

                    Oscilloscope.ch1VDivIndex -= 1;                                                                                         // increment the gain 


            }

            if ((maxampCh1 - minampCh1) < 40 && Oscilloscope.ch1VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch1VDivIndex -= 1;                                                                                         // increment the gain


            }

            if ((maxampCh1 - minampCh1) < 20 && Oscilloscope.ch1VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch1VDivIndex -= 1;                                                                                         // increment the gain


            }

            if ((maxampCh1 - minampCh1) < 10 && Oscilloscope.ch1VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch1VDivIndex -= 1;                                                                                         // increment the gain


            }

            if ((maxampCh1 - minampCh1) < 5 && Oscilloscope.ch1VDivIndex > 2)                                                               // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch1VDivIndex -= 1;                                                                                         // increment the gain


            }

            #endregion ch1 gain

            #region ch2 gain

            if ((maxampCh2 == 0) || (minampCh2 == 0) || (maxampCh2 == 255) || (minampCh2 == 255) || ((maxampCh2 - minampCh2) > 240))        // if we, are at or above the top of the USB range 
            {
                if (Oscilloscope.ch2VDivIndex < (voltVals.Length - 1))                                                                  // and - if we can go up another range
                {
                    Oscilloscope.ch2VDivIndex++;                                                                                        // decrement the gain
                }

            }

            if ((maxampCh2 - minampCh2 < 80)  && Oscilloscope.ch2VDivIndex > 2)                                                             // if the magnitude of the signal is greatly below the range of the USB 
            {

                    Oscilloscope.ch2VDivIndex -= 1;                                                                                         // increment the gain
                

            }

            if ((maxampCh2 - minampCh2 < 40) && Oscilloscope.ch2VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch2VDivIndex -= 1;


            }

            if ((maxampCh2 - minampCh2 < 20) && Oscilloscope.ch2VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch2VDivIndex -= 1;


            }

            if ((maxampCh2 - minampCh2 < 10) && Oscilloscope.ch2VDivIndex > 2)                                                              // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch2VDivIndex -= 1;


            }

            if ((maxampCh2 - minampCh2 < 5) && Oscilloscope.ch2VDivIndex > 2)                                                               // if the magnitude of the signal is greatly below the range of the USB 
            {

                Oscilloscope.ch2VDivIndex -= 1;


            }

            #endregion ch2 gain

            if ( step == 0)
            {
                adjustRangepriorToStart();
            }

            else if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex
                || Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)                                                          // if we changed the range
            {
                                                                                                                                            // send the changes. If you don't do this the range changes won't change
                                                                                                                                            // until after the next sweeping range                                          
                Oscilloscope.getCh1USBdataForTheGainSettings();                                                                             // get the USB value of the range
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();                                                                                     // execute the change in range for the settings
            }



            Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;                                                                  // setup so we can detect changes in the range
            Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
            minampCh1 = 1000;
            maxampCh1 = -1000;
            minampCh2 = 1000;
            maxampCh2 = -1000;

            for (int i = 0; i < 100; i++)                                                                                                   // get rid of the packets in the que  (we could have more than one due to delay)
            {
                USBDevice.receive();                                                                                                        // that came back due to changing the range. 
            }

        }   //  End of adjustRangeForLowFrequency


        /// <summary>
        /// Adjust the range of the instrument input amplifiers to be used for high frequencies - where the sinewave is many folds over the Nyquist frequency
        /// </summary>
        private void adjustRange()
        {

            int arrayLength = SignalGenerator.memorySize;
            int maxAmpD1 = 0;
            int minAmpD1 = 1000;
            int maxAmpD2 = 0;
            int minAmpD2 = 1000;


            bool ch1Done = false;           // boolean to determine if there was a change in the range of the data captured by the instrument during acquisition
            bool ch1Stop = false;
            bool ch2Done = false;
            bool ch2Stop = false;

            bool ch1RangeLowered = false;   // set once the range of a channel has been lowered, so raising it again ends the search
            bool ch2RangeLowered = false;

            while (!(ch1Done && ch2Done))                       // until both channels have settled
            {

                #region ch1 gain adjust

                if (!ch1Stop)
                {

                    maxAmpD1 = 0;
                    minAmpD1 = 1000;

                    for (int i = 0; i < SignalGenerator.memorySize; i++)
                    {
                        int temp1 = SignalGenerator.data1[i];
                        if (temp1 > maxAmpD1)
                        {
                            maxAmpD1 = temp1;
                        }
                        if (temp1 < minAmpD1)
                        {
                            minAmpD1 = temp1;
                        }
                    }



                    if ((maxAmpD1 == 0 || minAmpD1 == 0 || maxAmpD1 == 255 || minAmpD1 == 255)
                        && Oscilloscope.ch1VDivIndex < (voltVals.Length - 1))
                    {
                        Oscilloscope.ch1VDivIndex++;

                        if (ch1RangeLowered)
                        {
                            ch1Stop = true;
                        }
                    }

                    else
                    {
                        int low_ch1_gain = 5;

                        if ((maxAmpD1 - minAmpD1) < 90 && Oscilloscope.ch1VDivIndex > low_ch1_gain)
                        {
                            Oscilloscope.ch1VDivIndex -= 1;
                            ch1RangeLowered = true;
                                               
                        }

                        else
                        {
                            ch1Stop = true;
                        }
                    }


                }   // end if (!ch1Stop)

                #endregion ch1 gain adjust

                #region ch2 gain adjust

                if (!ch2Stop)
                {

                    maxAmpD2 = 0;
                    minAmpD2 = 1000;
                    for (int i = 0; i < arrayLength; i++)
                    {
                        int temp2 = SignalGenerator.data2[i];
                        if (temp2 > maxAmpD2)
                        {
                            maxAmpD2 = temp2;
                        }
                        if (temp2 < minAmpD2)
                        {
                            minAmpD2 = temp2;
                        }
                    }



                    if ((maxAmpD2 == 0 || minAmpD2 == 0 || maxAmpD2 == 255 || minAmpD2 == 255)
                        && Oscilloscope.ch2VDivIndex < (voltVals.Length - 1))
                    {
                        Oscilloscope.ch2VDivIndex++;
                        if (ch2RangeLowered)
                        {
                            ch2Stop = true;
                        }
                    }

                    else
                    {
                        int low_ch2_gain = 5;

                        if (ArbitraryGenerator.signalFrequency > 100000000)
                        {
                            low_ch2_gain = 8;
                        }


                        if ((maxAmpD2 - minAmpD2) < 90 && Oscilloscope.ch2VDivIndex > low_ch2_gain)
                        {
                            Oscilloscope.ch2VDivIndex -= 1;
                            ch2RangeLowered = true;
                        
                        }

                        else
                        {
                            ch2Stop = true;
                        }
                    }


                }   // end if (!ch2Stop)

                #endregion

                if (Oscilloscope.ch1VDivIndex != Oscilloscope.previousch1VDivIndex ||
                    Oscilloscope.ch2VDivIndex != Oscilloscope.previousch2VDivIndex)
                {
                    Oscilloscope.getCh1USBdataForTheGainSettings();
                    Oscilloscope.getCh2USBdataForTheGainSettings();
                    Oscilloscope.changeGainsAndCalibrate();
                    Oscilloscope.previousch1VDivIndex = Oscilloscope.ch1VDivIndex;
                    Oscilloscope.previousch2VDivIndex = Oscilloscope.ch2VDivIndex;
                    USBDevice.receive();
                    getHardwareBasedTiminData();
                  
                }
   
   
                ch1Done = ch1Stop ? true : false;           // if the boolean isch1Stop ==true  then ch1Done=true else ch1Done=false.  Basically ch1Done is set to to ch1Stop
                ch2Done = ch2Stop ? true : false;

            }       // End of while




        }   // End of adjustRange


        /// <summary>
        /// Set up parameters for high and low frequency  (different since low frequencies are delayed after starting and could require
        /// a non-trivial amount of time to settle out.
        /// </summary>
        private void adjustSamplingrate()
        {
            #region old

            bool div8 = false;
            int div4 = 16;
            double DDSFreq = 0;

            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)
            {
                div8 = false;
                div4 = 18;
                DDSFreq = 30000000;

                if (DDSFreq != previousDDSFreq)
                {
                    sendSampleRate(DDSFreq);
                }

                USBDevice.getFirstWordByteLSB(2, div8);                 // ResetReg = div8
                if (div8 != previousDivEight)
                {
                    USBDevice.setScope();
                }

                USBDevice.dataOut[1] = 1;
                USBDevice.dataOut[0] = 6;
                USBDevice.dataOut[3] = (byte)div4;                     // DataMSB= Divider 4 for Scope which is 1 MHz
                if (div4 != previousDivFour)
                {
                    USBDevice.send();
                }

                SignalGenerator.hardwareBasedTiming = false;                         //setsoftware based timing

                lowFreqFFtLength = SignalGenerator.memorySize;                       // make sure we are starting with the right FFT length (has been getting changed on slower systems?)
                conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength; // sample rate is a function of FFT length and signal frequency
              
                while (conversionRate > 4096)                                              // We dynamically set the sampling rate if over the conversion rate to 4 kHz
                {                                                                          // We shorten the sample lengthand thus the FFT length
                    lowFreqFFtLength = lowFreqFFtLength / 2;                               // If we use a shorter length FFT then the FFT will become coarser.  We do
                    conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength;              // what the FFT lost by interpolating at each bin.
                }

                lowFreqFFtLength = 4096;
                conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength;
                double interval_ = (double)1000000.0 / (double)conversionRate;        // calculate period in microseconds for the timer that calls upon USB to return data from the DAC
                microTimerInterval = (int)interval_;                                  // get the value as an integer
                if (microTimerInterval > 200000)                                       // if the amount of time to wait for the timer to initiate reading samples and polling USB 
                {                                                                      // is too long, a slow CPU such as atom or over loaded system, do not allow
                    numberOfMictroSecondsToWait = 3000000;
                }
                else
                {
                    numberOfMictroSecondsToWait = 1000000;
                }

                sampleClock.Interval = microTimerInterval;                             // set the timer period for sampling clock
                signal1 = new double[lowFreqFFtLength];                                // make sure our variables that hold the data for processing are the right size
                signal2 = new double[lowFreqFFtLength];


            }   //  end if we are using the low sample rate - with timing from software - i.e. if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)  

            else  // use FPGA  timing based on hardware, an FPGA located on the USB Scope module
            {

                SignalGenerator.hardwareBasedTiming = true;                                                                             // we are using hardware based timing (an FPGA on the USB scope)

                if (ArbitraryGenerator.signalFrequency < 100)                                                                           // if the frequency is below 100 Hz - it is ery tricky since the memory hole must fit very small number of divisions of memory
                {                                                                                                                       // we define specially


                    double preDiv = SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency;                                    // First pre-divide the memory size by the frequency of the signal
                    int powerTwo = (int)Math.Log(ArbitraryGenerator.signalFrequency, 2);                                                // we need to divide by a power of 2 to keep the divider integer
                    preDiv = preDiv / (Math.Pow(2, powerTwo));                                                                          // get the size in hadware terms that the signal occupies in the 8000 long array
                    div8 = true;
                    div4 = 18;                                                                                        
                    DDSFreq = 32 * preDiv;                                                                                              // this is a number that from exploration is the best choice (comes out after much messing around with modulo n division
                    conversionRate = preDiv;                                                                                            // hardware clock - assume the same as the sampling frequency.  
                }

                else                                                                                                                    // if we are not in that tricky < 100 Hz arena where we want to land in a specific place in hardware memeory
                {

                    DDSFreq = 13107200.0;                                                                                               // starting sample rate

                    double foldRemainder = ArbitraryGenerator.signalFrequency % nyquist;                                                // where the signal lands after folding about the nyquist frequency
                    double distanceToNyquist = Math.Abs(nyquist - foldRemainder);
                    double minimumDistance = 0.005 * ArbitraryGenerator.signalFrequency;                                                // the folded signal must not land too close to DC or to nyquist

                    while (foldRemainder < minimumDistance || distanceToNyquist < minimumDistance)
                    {
                        DDSFreq = 1.1 * DDSFreq;                                                                                        // raise the sample rate by 10 % and try again
                        nyquist = DDSFreq / 2.0;
                        foldRemainder = ArbitraryGenerator.signalFrequency % nyquist;
                        distanceToNyquist = Math.Abs(nyquist - foldRemainder);
                    }

                    conversionRate = DDSFreq;

                }                                                                                                                   // end else if ( ArbitraryGenerator.signalFrequency < 100)

#endregion old

                USBDevice.getFirstWordByteLSB(2, div8);                 // ResetReg = div8
                if (div8 != previousDivEight)
                {
                    USBDevice.setScope();
                }

                USBDevice.dataOut[1] = 1;
                USBDevice.dataOut[0] = 6;
                USBDevice.dataOut[3] = (byte)div4;                     // DataMSB= Divider 4 for Scope which is 1 MHz
                if (div4 != previousDivFour)
                {
                    USBDevice.send();
                    USBDevice.receive();
                    getHardwareBasedTiminData();
                }

                if (DDSFreq != previousDDSFreq)
                {
                    sendSampleRate(DDSFreq);
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();
                    USBDevice.receive();
                    getHardwareBasedTiminData();
                }

                USBDevice.setEndpoints(0x02, 134);
                
            }       // end else we using DDS based timing


            previousDivEight = div8;
            previousDivFour = div4;
            previousDDSFreq = DDSFreq;
            nyquist = conversionRate / 2;


        }   // end private void adjustSamplingrate()

        private void adjustSamplingrate1()
        {

            #region old

            bool div8 = false;
            int div4 = 16;
            double DDSFreq = 0;

            if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)              // if we are doing software-based timing
            {
                div8 = false;
                div4 = 16;
                DDSFreq = 1.0E+7;
               

                if (DDSFreq != previousDDSFreq)
                {
                    sendSampleRate(DDSFreq);
                }

                USBDevice.getFirstWordByteLSB(2, div8);                 // ResetReg = div8
                if (div8 != previousDivEight)
                {
                    USBDevice.setScope();
                }

                USBDevice.dataOut[1] = 1;
                USBDevice.dataOut[0] = 6;
                USBDevice.dataOut[3] = (byte)div4;                     // DataMSB= Divider 4 for Scope which is 1 MHz
                if (div4 != previousDivFour)
                {
                    USBDevice.send();
                }

                SignalGenerator.hardwareBasedTiming = false;                         //setsoftware based timing

                lowFreqFFtLength = SignalGenerator.memorySize;                       // start with the full FFT length
                conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength; // sample rate is a function of FFT length and signal frequency

                while (conversionRate > 4096)                                              // keep the conversion rate at or below 4 kHz
                {                                                                          // by shortening the sample length and thus the FFT length
                    lowFreqFFtLength = lowFreqFFtLength / 2;
                    conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength;
                }

                conversionRate = ArbitraryGenerator.signalFrequency * (double)lowFreqFFtLength;

                double interval_ = 1000000.0 / conversionRate;                                        // calculate period in microseconds for the timer that calls upon USB to return data from the DAC
                microTimerInterval = (int)interval_;                                                  // get the value as an integer
                if (microTimerInterval > 200000)                                                      // if the amount of time to wait for the timer to initiate reading samples and polling USB 
                {                                                                                     // is too long, a slow CPU such as atom or over loaded system, do not allow
                    numberOfMictroSecondsToWait = 3000000;
                }
                else
                {
                    numberOfMictroSecondsToWait = 1000000;
                }

                sampleClock.Interval = microTimerInterval;                                            // set the timer period for sampling clock
                signal1 = new double[lowFreqFFtLength];                                     // make sure our variables that hold the data for processing are the right size
                signal2 = new double[lowFreqFFtLength];


            }   //  end if we are using the low sample rate - with timing from software - i.e. if (ArbitraryGenerator.signalFrequency < hardbasedTimingFrequencyThresold)  

            else  // use FPGA  timing based on hardware, an FPGA located on the USB Scope module
            {

                SignalGenerator.hardwareBasedTiming = true;                                                                             // we are using hardware based timing (an FPGA on the USB scope)

                if (ArbitraryGenerator.signalFrequency < 100)                                                                           // if the frequency is below 100 Hz - it is ery tricky since the memory hole must fit very small number of divisions of memory
                {                                                                                                                       // we define specially


                    double preDiv = SignalGenerator.memorySize * ArbitraryGenerator.signalFrequency;                                    // First pre-divide the memory size by the frequency of the signal
                    int powerTwo = (int)Math.Log(ArbitraryGenerator.signalFrequency, 2);                                                // we need to divide by a power of 2 to keep the divider integer
                    preDiv = preDiv / (Math.Pow(2, powerTwo));                                                                          // get the size in hadware terms that the signal occupies in the 8000 long array
                    div8 = true;
                    div4 = 18;
                    DDSFreq = 32 * preDiv;                                                                                              // this is a number that from exploration is the best choice (comes out after much messing around with modulo n division
                    conversionRate = preDiv;                                                                                            // hardware clock - assume the same as the sampling frequency.  
                }

                else                                                                                                                    // if we are not in that tricky < 100 Hz arena where we want to land in a specific place in hardware memeory
                {
                    DDSFreq = get_sampling_rate(ArbitraryGenerator.signalFrequency, fftLength);
                    conversionRate = DDSFreq;
                    
                }                                                                                                                       // end else if ( ArbitraryGenerator.signalFrequency < 100)

#endregion old

                USBDevice.getFirstWordByteLSB(2, div8);                                                                                 // ResetReg = div8
                if (div8 != previousDivEight)
                {
                    USBDevice.setScope();
                }

                USBDevice.dataOut[1] = 1;
                USBDevice.dataOut[0] = 6;
                USBDevice.dataOut[3] = (byte)div4;                                                                                     // DataMSB= Divider 4 for Scope which is 1 MHz
                if (div4 != previousDivFour)
                {
                    USBDevice.send();
                    USBDevice.receive();
                    getHardwareBasedTiminData();
                }

                if (DDSFreq != previousDDSFreq)
                {
                    sendSampleRate(DDSFreq);
                    USBDevice.receive();
                    getHardwareBasedTiminData();
                }

                USBDevice.setEndpoints(0x02, 134);

            }       // end else we using DDS based timing


            previousDivEight = div8;
            previousDivFour = div4;
            previousDDSFreq = DDSFreq;
            nyquist = conversionRate / 2;


        }   // end private void adjustSamplingrate1()




        #region button events


        private void buttonStopSweep_Click(object sender, RoutedEventArgs e)
        {

            stopPlotting = true;                            // tell the sweep function to stop

            buttonStopSweep.Background = paint.getOnBrush();    // Make the button highlighted to show that it is in the "On" state
            buttonStopSweep.Content = "Paused";

        }   // End  buttonStopSweep_Click handler

        private void buttonStop_Click(object sender, RoutedEventArgs e)
        {

            stopPlot();

        }   // End of  buttonStop_Click() handler


        #endregion      // end button events


        #region plotting functions

        /// <summary>
        /// Remove all lines plotted 
        /// </summary>
        private void removeLines()
        {

            double startpoint = stopFrequency / plotStartFrequency;                        // calculate for the first frequency after plotStartFrequency

            double powerBase = Math.Log10(startpoint);                                 // the log to the base 10 of the first frequency of interest

            double startpoint2 = startingFrequency / plotStartFrequency;       // the log to the base 10 of the first frequency of interest
            double powerBase2 = Math.Log10(startpoint2);                               // the log to the base 10 of the first frequency of interest

            previousXCoordinate = (screenWidth * powerBase2 / powerBase) + borderScreen.Margin.Left;

            if (gainLine != null)
            {
                for (int i = 0; i < gainLine.Length; i++)
                {

                    if (gainLine[i] != null)
                    {
                        mainGrid.Children.Remove((Line)gainLine[i]);                          // remove the gain line from the screen
                    }

                    if (phaseLine[i] != null)
                    {
                        mainGrid.Children.Remove((Line)phaseLine[i]);                          // remove the phase line from the screen
                    }


                }       //end  for (int i = 0; i < gainLine.Length; i++)

            }       // end if (gainLine != null)

        }   // End of removeLines


        /// <summary>
        /// Remove all S11 gain lines plotted 
        /// </summary>
        private void removeS11GainLines()
        {

            if (gainLineS11 != null)
            {
                for (int i = 0; i < gainLineS11.Length; i++)
                {

                    if (gainLineS11[i] != null)
                    {
                        mainGrid.Children.Remove((Line)gainLineS11[i]);                          // remove the gain line from the screen
                    }


                }       //end  for (int i = 0; i < gainLineS11.Length; i++)

            }       // end if (gainLineS11 != null)

        }   // End of removeS11GainLines

        /// <summary>
        /// Add all S11 gain lines plotted 
        /// </summary>
        private void addS11GainLines()
        {

            if (gainLineS11 != null)
            {
                for (int i = 0; i < gainLineS11.Length; i++)
                {

                    if (gainLineS11[i] != null)
                    {
                        mainGrid.Children.Add((Line)gainLineS11[i]);                          // add the gain line to the screen
                    }


                }       //end  for (int i = 0; i < gainLineS11.Length; i++)

            }       // end if (gainLineS11 != null)

        }       // End addS11GainLoines


        /// <summary>
        /// Remove all S12 gain lines plotted 
        /// </summary>
        private void removeS12GainLines()
        {

            if (gainLineS12 != null)
            {
                for (int i = 0; i < gainLineS12.Length; i++)
                {

                    if (gainLineS12[i] != null)
                    {
                        mainGrid.Children.Remove((Line)gainLineS12[i]);                          // remove the gain line from the screen
                    }


                }       //end  for (int i = 0; i < gainLineS12.Length; i++)

            }       // end if (gainLineS12 != null)

        }   // End of removeS12GainLines

        /// <summary>
        /// Add all S12 gain lines plotted 
        /// </summary>
        private void addS12GainLines()
        {

            if (gainLineS12 != null)
            {
                for (int i = 0; i < gainLineS12.Length; i++)
                {

                    if (gainLineS12[i] != null)
                    {
                        mainGrid.Children.Add((Line)gainLineS12[i]);                          // add the gain line to the screen
                    }


                }       //end  for (int i = 0; i < gainLineS12.Length; i++)

            }       // end if (gainLineS12 != null)

        }       // End addS12GainLoines


        /// <summary>
        /// Remove all S21 gain lines plotted 
        /// </summary>
        private void removeS21GainLines()
        {

            if (gainLineS21 != null)
            {
                for (int i = 0; i < gainLineS21.Length; i++)
                {

                    if (gainLineS21[i] != null)
                    {
                        mainGrid.Children.Remove((Line)gainLineS21[i]);                          // remove the gain line from the screen
                    }


                }       //end  for (int i = 0; i < gainLineS21.Length; i++)

            }       // end if (gainLineS21 != null)

        }   // End of removeS21GainLines

        /// <summary>
        /// Add all S21 gain lines plotted 
        /// </summary>
        private void addS21GainLines()
        {

            if (gainLineS21 != null)
            {
                for (int i = 0; i < gainLineS21.Length; i++)
                {

                    if (gainLineS21[i] != null)
                    {
                        mainGrid.Children.Add((Line)gainLineS21[i]);                          // add the gain line to the screen
                    }


                }       //end  for (int i = 0; i < gainLineS21.Length; i++)

            }       // end if (gainLineS21 != null)

        }       // End addS21GainLoines

        /// <summary>
        /// Remove all S22 gain lines plotted 
        /// </summary>
        private void removeS22GainLines()
        {

            if (gainLineS22 != null)
            {
                for (int i = 0; i < gainLineS22.Length; i++)
                {

                    if (gainLineS22[i] != null)
                    {
                        mainGrid.Children.Remove((Line)gainLineS22[i]);                          // remove the gain line from the screen
                    }


                }       //end  for (int i = 0; i < gainLineS22.Length; i++)

            }       // end if (gainLineS22 != null)

        }   // End of removeS22GainLines

        /// <summary>
        /// Add all S22 gain lines plotted 
        /// </summary>
        private void addS22GainLines()
        {

            if (gainLineS22 != null)
            {
                for (int i = 0; i < gainLineS22.Length; i++)
                {

                    if (gainLineS22[i] != null)
                    {
                        mainGrid.Children.Add((Line)gainLineS22[i]);                          // add the gain line to the screen
                    }


                }       //end  for (int i = 0; i < gainLineS22.Length; i++)

            }       // end if (gainLineS22 != null)

        }       // End addS22GainLoines


        /// <summary>
        /// Remove all S11 phase lines plotted 
        /// </summary>
        private void removeS11PhaseLines()
        {

            if (phaseLineS11 != null)
            {
                for (int i = 0; i < phaseLineS11.Length; i++)
                {

                    if (phaseLineS11[i] != null)
                    {
                        mainGrid.Children.Remove((Line)phaseLineS11[i]);                          // remove the phase line from the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS11.Length; i++)

            }       // end if (phaseLineS11 != null)

        }   // End of removeS11PhaseLines

        /// <summary>
        /// Add all S11 phase lines plotted 
        /// </summary>
        private void addS11PhaseLines()
        {

            if (phaseLineS11 != null)
            {
                for (int i = 0; i < phaseLineS11.Length; i++)
                {

                    if (phaseLineS11[i] != null)
                    {
                        mainGrid.Children.Add((Line)phaseLineS11[i]);                          // add the phase line to the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS11.Length; i++)

            }       // end if (phaseLineS11 != null)

        }       // End addS11PhaseLoines


        /// <summary>
        /// Remove all S12 phase lines plotted 
        /// </summary>
        private void removeS12PhaseLines()
        {

            if (phaseLineS12 != null)
            {
                for (int i = 0; i < phaseLineS12.Length; i++)
                {

                    if (phaseLineS12[i] != null)
                    {
                        mainGrid.Children.Remove((Line)phaseLineS12[i]);                          // remove the phase line from the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS12.Length; i++)

            }       // end if (phaseLineS12 != null)

        }   // End of removeS12PhaseLines

        /// <summary>
        /// Add all S12 phase lines plotted 
        /// </summary>
        private void addS12PhaseLines()
        {

            if (phaseLineS12 != null)
            {
                for (int i = 0; i < phaseLineS12.Length; i++)
                {

                    if (phaseLineS12[i] != null)
                    {
                        mainGrid.Children.Add((Line)phaseLineS12[i]);                          // add the phase line to the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS12.Length; i++)

            }       // end if (phaseLineS12 != null)

        }       // End addS12PhaseLoines


        /// <summary>
        /// Remove all S21 phase lines plotted 
        /// </summary>
        private void removeS21PhaseLines()
        {

            if (phaseLineS21 != null)
            {
                for (int i = 0; i < phaseLineS21.Length; i++)
                {

                    if (phaseLineS21[i] != null)
                    {
                        mainGrid.Children.Remove((Line)phaseLineS21[i]);                          // remove the phase line from the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS21.Length; i++)

            }       // end if (phaseLineS21 != null)

        }   // End of removeS21PhaseLines

        /// <summary>
        /// Add all S21 phase lines plotted 
        /// </summary>
        private void addS21PhaseLines()
        {

            if (phaseLineS21 != null)
            {
                for (int i = 0; i < phaseLineS21.Length; i++)
                {

                    if (phaseLineS21[i] != null)
                    {
                        mainGrid.Children.Add((Line)phaseLineS21[i]);                          // add the phase line to the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS21.Length; i++)

            }       // end if (phaseLineS21 != null)

        }       // End addS21PhaseLoines

        /// <summary>
        /// Remove all S22 phase lines plotted 
        /// </summary>
        private void removeS22PhaseLines()
        {

            if (phaseLineS22 != null)
            {
                for (int i = 0; i < phaseLineS22.Length; i++)
                {

                    if (phaseLineS22[i] != null)
                    {
                        mainGrid.Children.Remove((Line)phaseLineS22[i]);                          // remove the phase line from the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS22.Length; i++)

            }       // end if (phaseLineS22 != null)

        }   // End of removeS22PhaseLines

        /// <summary>
        /// Add all S22 phase lines plotted 
        /// </summary>
        private void addS22PhaseLines()
        {

            if (phaseLineS22 != null)
            {
                for (int i = 0; i < phaseLineS22.Length; i++)
                {

                    if (phaseLineS22[i] != null)
                    {
                        mainGrid.Children.Add((Line)phaseLineS22[i]);                          // add the phase line to the screen
                    }


                }       //end  for (int i = 0; i < phaseLineS22.Length; i++)

            }       // end if (phaseLineS22 != null)

        }       // End addS22PhaseLoines


        /// <summary>
        /// Remove all S-parameter gain and phase lines from the screen
        /// </summary>
        private void clearScreen()
        {
            removeS11GainLines();
            removeS12GainLines();
            removeS21GainLines();
            removeS22GainLines();
            removeS11PhaseLines();
            removeS12PhaseLines();
            removeS21PhaseLines();
            removeS22PhaseLines();

        }       // End of clearScreen



        /// <summary>
        /// Stop the plot
        /// </summary>
        private void stopPlot()                                          // stopthechart
        {

            try
            {

                stopPlotting = true;                                         // mechanism to tell the plotting loop that it's time is up
                USBDevice.doMemorySizeTransfer();
                arbGen = true;
                USBDevice.getSecondWordByteMSB(7, !arbGen);
                USBDevice.getSecondWordByteMSB(6, !arbGen);
                USBDevice.getSecondWordByteMSB(5, !arbGen);
                USBDevice.getSecondWordByteMSB(4, !arbGen);

                USBDevice.setScope();
                dataHasBeenCollected = false;
                labelProgressBar.Content = "";                                      // remove the indication of the start frequency
                labelSignalFrequencyTitle.Content = "";
                numberOfLines = 0;

                removeLines();                                                      // remove the lines on the screen

                previousPhaseDifference = 0;
                Oscilloscope.ch1VDivIndex = 10;
                Oscilloscope.ch2VDivIndex = 10;
                Oscilloscope.getCh1USBdataForTheGainSettings();                    // get the USB values of the changed channel range
                Oscilloscope.getCh2USBdataForTheGainSettings();
                Oscilloscope.changeGainsAndCalibrate();                            // execute the change in range for the settings

                  
                myDispatcherTimer.Stop();                                           // stop and get rid of this handler
                myDispatcherTimer.Tick -= new EventHandler(Each_Tick);
                eackTickTimerIsBuilt = false;

                graphIscomplete = true;
                stopPlotting = false;                                              // set for the next plot
                screenRefreshIsTakingPlace = false;

                savedGain = null;                                                   // so we can reset the size of the plot later

                setTheOutputOfTheGeneratorTo0();

                labelOverloadUnderloadGainOrImpedance.Content = "";                        // erase any messages left over from OL or UL messages
                labelOverloadUnderloadPhase.Content = "";

                enableControls();

                waitFortheSignalToSettle = true;


                buttonStopSweep.Background = paint.getUtilityBrush();                 // Make the button put back to default form
                buttonStopSweep.Content = "Pause";

                ArbitraryGenerator.hardwareMemorySize = arbSignalPlot.arbDataSize - 1;

                getSine();
                updateArbpoints();

                GC.Collect();
                    
             
            }       // End of try

            catch
            {
            
            }   // end catch


        }   // End of stopthePlot

        #endregion plotting functions


    }   // End of VNA class

}       // End of DorroVex namespace

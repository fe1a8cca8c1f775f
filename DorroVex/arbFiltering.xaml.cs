using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;

namespace DorroVex
{
    public partial class arbFiltering : Window
    { 
        /*
         This class is for setting up and implementing the filters.
       */

        #region"declaration"
        
        public static bool filterIsSending = false;      //the graphic is being updated 
        public static bool updateMemory = false;         //the values of the memory waveform are being updated
        public static bool updateFilterImage = false;    //the filter graphic is being updated

        private bool resetIsDone;                        //Indicates if the filtering functionality is reset.
        
        //keys pressed down indicators
        private bool averagePointIsPressed;              //to check if the key is pressed down for Averaging Points control
        private bool cutOffFrequencyIsPressed;           //to check if the key is pressed down for Cut Off Frequency control
        private bool gainIsPressed;                      //to check if the key is pressed down for Gain control


        //arbFiltering parameters
        private int cutOff;                              //cut off variable
        private double gain;                             //gain variable
        public static int filterInitialPoint;             //the initial point of the filtering operation
        public static int filterFinalPoint;               //the final point of the filtering operation
        private int numberOfAveragingPoints;             //the number of averaging points

        //filter
        public int[] filterToPlot;
        public double[] filter;
       
        #endregion

        #region"Constructor"
        public arbFiltering() 
        {
            //initializing objects
            filterToPlot = new int[arbSignalPlot.arbDataSize];
            // Twice the signal length, so it can hold the mirrored bins of loadIdealLPF and the
            // real/imaginary pairs of loadFirstOrderLPF.
            filter = new double[arbSignalPlot.arbDataSize * 2];

            InitializeComponent();
            borderTitleBar.Background = (Brush)Menu.titleBackgroundBrush;

            buttonNumAvgMinus.Background = paint.getBrush();
            buttonNumAvgPlus.Background = paint.getBrush();
            buttonCutMinus.Background = paint.getBrush();
            buttonCutPlus.Background = paint.getBrush();           

            // Selecting index 0 raises SelectionChanged, which runs getSetUp before reset does.
            filterSelect.SelectedIndex = 0;  

            timer.refresh += new EventHandler(update);              //update the window on every timer tick

            // The handler is detached when the window closes. Otherwise the static timer event
            // would keep calling update on a closed dialog.
            this.Loaded += delegate
            {
                Window window = Window.GetWindow(this);

                if (window != null)
                   window.Closed += delegate
                   {                    
                       // A new delegate with the same target and method compares equal, so this
                       // removes the one added in the constructor.
                       timer.refresh -= new EventHandler(update);
                   };
            };

            reset();
        }
        #endregion  

        #region"METHODS"
        private void reset()
        {
            // The method first reloads the controls and then writes the default values into them.
            InitializeComponent();

            cutOff = 100;                             //sets the default value of the cutoff frequency to 100
            gain = 1;                                 //sets the default value of the gain to 1
            filterInitialPoint = 0;                   //default value for the initial point
            filterFinalPoint = arbSignalPlot.arbDataSize - 1;   //default value for the final point

            //setting up the values of the texts in the textboxes
            textBoxCutoffFreq.Text = Convert.ToString(cutOff);
            textBoxGain.Text = Convert.ToString(gain);
            numberOfAveragingPoints = 7;    //default value for the number of averaging points
            textBoxAvgPoints.Text = Convert.ToString(numberOfAveragingPoints);

            buttonReset.Background = paint.getUtilityBrush();
            buttonExit.Background = paint.getOnBrush();
            buttonApply.Background = paint.getUtilityBrush();
            buttonCutMinus.Background = paint.getBrush();
            buttonCutPlus.Background = paint.getBrush();
            buttonGainMinus.Background = paint.getBrush();
            buttonGainPlus.Background = paint.getBrush();
            buttonNumAvgMinus.Background = paint.getBrush();
            buttonNumAvgPlus.Background = paint.getBrush();

            // getSetUp runs before resetIsDone is set. During the first reset, the texts it writes
            // ("7", "50", "1") are not parsed back into the fields, so cutOff stays 100 and gain
            // stays 1 until the user edits a box.
            getSetUp();
            resetIsDone = true;
        }
      
        
        public void update(object o, EventArgs sender)   
        {                    
            // Runs on each timer tick. The dialog closes itself as soon as the generator window is
            // no longer active.
            if (!ArbitraryGenerator.arbGenActive)                       //arb window
                this.Close();
 
            if (arbSignalPlot.bringToFocusFilter)                      //if the focus is on the waveform generator
            {
                // The flag is cleared after one use, so focus is pulled back once per request and
                // not on every tick.
                this.Focus();                                            //keep the focus on the filter
                arbSignalPlot.bringToFocusFilter = false;
            }
        } 
        #endregion

        #region"Buttons"
        /// <summary>
        /// Resets the parameters of the active filter to their default values.
        /// </summary>
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }

        /// <summary>
        /// Filters the signal in dependence of the selected filter parameters. 
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            // Bypass only raises flags for other windows. The other filters change
            // arbSignalPlot.newSignal in place before the flags tell the graphic and memory to
            // refresh.
            switch (filterSelect.SelectedIndex)
            {
                case 0://filter is passive
                    // Bypass is set here only when Apply is pressed, while the other cases clear
                    // it as soon as they are selected in getSetUp.
                    ArbitraryGenerator.filterBypass = true;
                    filterIsSending = true;                                    
                    updateMemory = true;                                       
                    break;
                case 1://smoothing filter
                    applySmoothFilter();
                    filterIsSending = true;                                     
                    updateMemory = true;                                      
                    break;
                case 2://ideal LPF
                    // Rebuilds the spectrum with loadIdealLPF from the current cutOff and gain
                    // before this call.
                    loadIdealLPF();
                    applyFilter();
                    filterIsSending = true;                                     
                    updateMemory = true;                                       
                    break;
                case 3://1st Order LPF
                    // Rebuilds the spectrum with loadFirstOrderLPF from the current cutOff and gain
                    // before this call.
                    loadFirstOrderLPF();
                    applyFilter();
                    filterIsSending = true;                                     
                    updateMemory = true;                                        
                    break;
            }                  
        }//buttonApply_Click      
        
        #region"filtering methods"
        private void applySmoothFilter()
        {
            // Holds the averaged values as doubles; they are truncated to int only when copied
            // back into newSignal.
            double[] temp = new double[arbSignalPlot.arbDataSize];

            //'temp' represents the locally-corrected signal
            temp[filterInitialPoint] = 0; //initial value of temp
            // The window starts numberOfAveragingPoints/2 - 1 samples before filterInitialPoint
            // and wraps round the end of the buffer. With 7 points and a start of 0 on a
            // 1000-sample buffer it is (1000 - 3 + 1 + 0) % 1000 = 998, so the first average
            // covers samples 998, 999 and 0 to 4.
            int initialIndx = ((arbSignalPlot.arbDataSize - numberOfAveragingPoints / 2 + 1 + filterInitialPoint) % arbSignalPlot.arbDataSize + arbSignalPlot.arbDataSize) % arbSignalPlot.arbDataSize; 

            //initial value of temp
            for (int i = initialIndx; i < (initialIndx + numberOfAveragingPoints); i++)
                temp[filterInitialPoint] = temp[filterInitialPoint] + ((arbSignalPlot.newSignal[i % arbSignalPlot.arbDataSize] * 1.0) / numberOfAveragingPoints);

            // Running average: each step adds the sample entering the window and subtracts the one
            // leaving it, so the cost per sample does not depend on numberOfAveragingPoints. The
            // loop stops before filterFinalPoint, so that sample keeps its value.
            for (int i = filterInitialPoint + 1; i < filterFinalPoint; i++)
            {
                // Both indices are taken modulo arbDataSize, so the window wraps past the end of
                // newSignal instead of running out of range.
                temp[i] = temp[i - 1] + (((arbSignalPlot.newSignal[(initialIndx + numberOfAveragingPoints) % arbSignalPlot.arbDataSize] - arbSignalPlot.newSignal[initialIndx]) * 1.0) / numberOfAveragingPoints);
                initialIndx++;
                initialIndx = initialIndx % arbSignalPlot.arbDataSize;
            }
                //the new signal is the temporary signal
            for (int j = filterInitialPoint; j < filterFinalPoint; j++)
                arbSignalPlot.newSignal[j] = (int)temp[j];
        }

        #region"usefull for plotting the filters"
        /// <summary>
        /// Loads the filter into the array according to the active filter.
        /// Used specifically for plotting the filter onto the screen.
        /// </summary>
        private void drawFilter()
        {
            for (int i = 0; i < filterToPlot.Length; i++)
            {
                double x = (double)i / (double)filterToPlot.Length;
                int n = (int)(filter.Length * Math.Pow(10, (x - 1)));
                n -= n % 2;
                double temp = Math.Abs(filter[n]);
                filterToPlot[i] = (int)(arbSignalPlot.amplitudeResolution + 1000 * Math.Log10(temp));
            }

            plotFilterResponse(); //plotting the filter response
        }//drawFilter

        private void loadIdealLPF()
        {
            // Passes gain for the first and last 2*cutOff bins and zeroes the rest. filter holds
            // 2*arbDataSize values, and cutOff is capped at arbDataSize/2 - arbDataSize/20. With
            // arbDataSize = 1000, that cap is 450, so 2*cutOff is at most 900 and the two
            // passbands never meet.
            for (int i = 0; i < 2 * cutOff; i++)
            {
                filter[i] = gain;
                filter[filter.Length - i - 1] = gain;
            }

            // When cutOff is at its cap this range is still non-empty, so some stop-band bins are
            // always zeroed.
            for (int i = 2 * cutOff; i < filter.Length - 2 * cutOff; i++)
            {
                filter[i] = 0;
            }
        }
        #endregion

        private void applyFilter()
        {
            // Half of amplitudeResolution is passed along with the samples and the spectrum.
            fourierTransform.applyFilter(arbSignalPlot.newSignal, filter, arbSignalPlot.amplitudeResolution / 2);
        }

        private void loadFirstOrderLPF()
        {
            // Fills the spectrum as interleaved pairs: the real part at 2*i and the imaginary part
            // at 2*i+1. Each pair sums a first-order term at x = i/cutOff and its mirror at y =
            // (length - i)/cutOff, so the response is symmetric about the middle.
            for (int i = 0; i < filter.Length / 2; i++)
            {
                // cutOff is never below 1 here (the buttons and the box both clamp to 1), so this
                // division cannot be by zero.
                double x = i / (double)cutOff;
                double A = 1 + Math.Pow(x, 2);
                double y = (arbSignalPlot.newSignal.Length - i) / (double)cutOff;
                double B = 1 + Math.Pow(y, 2);
                // At i = 0, x = 0 and A = 1, so the real part is gain + gain/B. For i = cutOff, x
                // = 1 and the first term drops to gain/2.
                filter[2 * i] = gain / A + gain / B;
                filter[2 * i + 1] = gain * (-x / A + y / B);
            }
        }
        #endregion
             

        /// <summary>
        /// Opens up the WebBrowser
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            Window main = new WebBrowser();
            main.Show();
            Oscilloscope.webIsActive = true;
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region"Enter Keyboard - parsing"
            
        private void buttonCutPlus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxCutoffFreq.IsEnabled == true)                       //if the field is sensitive for input 
            {
                cutOff++;
                // Upper limit is arbDataSize/2 - arbDataSize/20; with 1000 samples that is 500 -
                // 50 = 450. getCutOffFrequency checks the same bound.
                if (cutOff > arbSignalPlot.arbDataSize / 2 - arbSignalPlot.arbDataSize / 20 )              //maximum value of the parameter            
                    cutOff = arbSignalPlot.arbDataSize / 2 - arbSignalPlot.arbDataSize / 20;            

                textBoxCutoffFreq.Text = Convert.ToString(cutOff); 
            }
        }

        private void buttonCutMinus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxCutoffFreq.IsEnabled == true)                       //if the field is sensitive for input 
            {
                cutOff--;
                if (cutOff < 1)                                         //minimum value of the parameter            
                    cutOff = 1;
               
                textBoxCutoffFreq.Text = Convert.ToString(cutOff); 
            }
        }

        private void buttonNumAvgPlus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxAvgPoints.IsEnabled == true)                       //if the field is sensitive for input 
            {
                numberOfAveragingPoints++;
                // Buttons keep the count between 3 and 99. Typing into the box accepts any value
                // from 1 to 10000.
                if (numberOfAveragingPoints > 99)                                         //maximum value of the parameter            
                    numberOfAveragingPoints = 99;
              
                textBoxAvgPoints.Text = Convert.ToString(numberOfAveragingPoints);
            }
        }

        private void buttonNumAvgMinus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxAvgPoints.IsEnabled == true)                       //if the field is sensitive for input 
            {
                numberOfAveragingPoints--;
                // 3 is the smallest value the buttons allow.
                if (numberOfAveragingPoints < 3)                                         //minimum value of the parameter            
                    numberOfAveragingPoints = 3;

                textBoxAvgPoints.Text = Convert.ToString(numberOfAveragingPoints);
            }
        }

        private void buttonGainPlus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxGain.IsEnabled == true)                       //if the field is sensitive for input 
            {
                gain += 0.1;
                textBoxGain.Text = Convert.ToString(gain);
            }
        }

        private void buttonGainMinus_Click(object sender, RoutedEventArgs e)
        {
            if (textBoxGain.IsEnabled == true)                       //if the field is sensitive for input 
            {
                gain -= 0.1;
                // Gain cannot be stepped below zero, which matches the check in getGain.
                if (gain < 0)                                         //minimum value of the parameter            
                    gain = 0;

                textBoxGain.Text = Convert.ToString(gain);
            }
        }

        /// <summary>
        /// Enables only the inputs used by the selected filter and empties the others. The low-pass
        /// cases load their spectrum before drawing it.
        /// </summary>
        private void getSetUp()
        {
            //The rest is a matter of setting tags up according to the filter in use
            switch (filterSelect.SelectedIndex)                //select the filter
            {
                case 0://filter is passive
                    textBoxAvgPoints.IsEnabled = false;
                    drawFilter();
                    textBoxAvgPoints.Text = ""; 
                    labelSmoothingNumberOfPoints.IsEnabled = false;
                    textBoxCutoffFreq.IsEnabled = false;
                    textBoxCutoffFreq.Text = "";
                    labelCutOffFreq.IsEnabled = false;
                    labelGain.IsEnabled = false;
                    textBoxGain.IsEnabled = false;
                    textBoxGain.Text = ""; 
                    buttonCutMinus.IsEnabled = false;
                    buttonCutPlus.IsEnabled = false;
                    buttonNumAvgMinus.IsEnabled = false;
                    buttonNumAvgPlus.IsEnabled = false;
                    buttonGainMinus.IsEnabled = false;
                    buttonGainPlus.IsEnabled = false;
                    textBlockFilterComment.Text = "In this mode the reconstruction filter (20 MHz, 7 poles Cauer) is disabled.";
                    break;
                case 1://smoothing filter
                    ArbitraryGenerator.filterBypass = false;
                    textBoxAvgPoints.IsEnabled = true;
                    // Writing the text raises TextChanged, which reparses the box once resetIsDone
                    // is true.
                    textBoxAvgPoints.Text = "7";
                    drawFilter();
                    labelSmoothingNumberOfPoints.IsEnabled = true;
                    textBoxCutoffFreq.IsEnabled = false;
                    textBoxCutoffFreq.Text = "";
                    labelCutOffFreq.IsEnabled = false;
                    labelGain.IsEnabled = false;
                    textBoxGain.IsEnabled = false;
                    textBoxGain.Text = "";
                    buttonCutMinus.IsEnabled = false;
                    buttonCutPlus.IsEnabled = false;
                    buttonNumAvgMinus.IsEnabled = true;
                    buttonNumAvgPlus.IsEnabled = true;
                    buttonGainMinus.IsEnabled = false;
                    buttonGainPlus.IsEnabled = false;
                    textBlockFilterComment.Text = "Avg. Points is the number of samples, which are used in the averaging process.";
                    break;
                case 2://ideal LPF
                    ArbitraryGenerator.filterBypass = false;
                    textBoxAvgPoints.IsEnabled = false;
                    textBoxAvgPoints.Text = "";
                    labelSmoothingNumberOfPoints.IsEnabled = false;
                    textBoxCutoffFreq.IsEnabled = true;
                    textBoxCutoffFreq.Text = "50";
                    labelCutOffFreq.IsEnabled = true;
                    labelGain.IsEnabled = true;
                    textBoxGain.IsEnabled = true;
                    textBoxGain.Text = "1";  
                    loadIdealLPF();
                    drawFilter();
                    buttonCutPlus.IsEnabled = true;
                    buttonCutMinus.IsEnabled = true;
                    buttonNumAvgMinus.IsEnabled = false;
                    buttonNumAvgPlus.IsEnabled = false;
                    buttonGainMinus.IsEnabled = true;
                    buttonGainPlus.IsEnabled = true;
                    textBlockFilterComment.Text = "Cut Off  theoretically sets the cutoff frequency at a percentage of he sampling frequency.";
                    break;
                case 3://1st Order LPF
                    ArbitraryGenerator.filterBypass = false;
                    textBoxAvgPoints.IsEnabled = false;
                    textBoxAvgPoints.Text = "";
                    labelSmoothingNumberOfPoints.IsEnabled = false;
                    textBoxCutoffFreq.IsEnabled = true;
                    textBoxCutoffFreq.Text = "50";
                    labelCutOffFreq.IsEnabled = true;
                    labelGain.IsEnabled = true;
                    textBoxGain.IsEnabled = true;
                    textBoxGain.Text = "1";
                    loadFirstOrderLPF();
                    drawFilter();
                    buttonCutPlus.IsEnabled = true;
                    buttonCutMinus.IsEnabled = true;
                    buttonNumAvgMinus.IsEnabled = false;
                    buttonNumAvgPlus.IsEnabled = false;
                    buttonGainMinus.IsEnabled = true;
                    buttonGainPlus.IsEnabled = true;
                    textBlockFilterComment.Text = "Cut Off  theoretically sets the cutoff frequency at a percentage of he sampling frequency.";
                    break;
            }
        }

        /// <summary>
        /// Check the values of the averaging points field
        /// </summary>
        private void textBoxAvgPoints_TextChanged(object sender, TextChangedEventArgs e)
        {
            getAveragePoint();

            drawFilter();
        }

        private void getAveragePoint()
        {
            // Text is parsed only after the first reset has finished, because the boxes are
            // written while the window is still being set up.
            if (textBoxAvgPoints.Text != "" && resetIsDone == true)
                try
                {
                    int temp = Convert.ToInt32(textBoxAvgPoints.Text);

                    if (temp >= 1 && temp <= 10000)
                    {
                        textBoxAvgPoints.Foreground = Brushes.DarkGreen; ;
                        numberOfAveragingPoints = temp;
                    }
                    else
                    {
                        textBoxAvgPoints.Foreground = Brushes.Red; ;

                        // The message box and the clearing happen only while Enter is being
                        // handled. While the user is typing, a bad value only turns the text red.
                        if (averagePointIsPressed == true)//if the key has been pressed down
                        {
                            MessageBox.Show("\"" + textBoxAvgPoints.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(2) + " and " + Convert.ToString(10000) + ".");
                            textBoxAvgPoints.Text = "";     //clears the field
                        }
                    }
                }
                catch
                {
                    textBoxAvgPoints.Foreground = Brushes.Red; ;

                    if (averagePointIsPressed == true)//if the key has been pressed down
                    {
                        MessageBox.Show("\"" + textBoxAvgPoints.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(2) + " and " + Convert.ToString(10000) + ".");
                        textBoxAvgPoints.Text = "";     //clears the field
                    }
                }
        }//getAveragePoint

        private void textBoxAvgPoints_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)            //if the enter has been pressed
            {
                // The flag is true only for the duration of this call, so a later TextChanged
                // event cannot raise the dialog.
                averagePointIsPressed = true;
                getAveragePoint();              //change the value of the text inputed in the field
                averagePointIsPressed = false;
            }
        }
                
        /// <summary>
        /// Check the values of the cut off frequency field
        /// </summary>
        private void textBoxCutoffFreq_TextChanged(object sender, TextChangedEventArgs e)
        {
            getCutOffFrequency();
            drawFilter();
        }

        private void getCutOffFrequency()
        {
            if (textBoxCutoffFreq.Text != "" && resetIsDone == true)
                try
                {
                    int temp = Convert.ToInt32(textBoxCutoffFreq.Text);

                    if (temp >= 1 && temp <= arbSignalPlot.arbDataSize / 2 - arbSignalPlot.arbDataSize / 20)
                    {
                        textBoxCutoffFreq.Foreground = Brushes.DarkGreen;
                        cutOff = temp;
                    }
                    else
                    {
                        textBoxCutoffFreq.Foreground = Brushes.Red; ;

                        if (cutOffFrequencyIsPressed == true)                                           //if the key has been pressed down
                        {
                            MessageBox.Show("\"" + textBoxCutoffFreq.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize / 2 - arbSignalPlot.arbDataSize / 20) + ".");
                            textBoxCutoffFreq.Text = "";                                  //clears the field
                        }
                    }
                }
                catch
                {
                    textBoxCutoffFreq.Foreground = Brushes.Red; ;

                    if (cutOffFrequencyIsPressed == true)                                           //if the key has been pressed down
                    {
                        MessageBox.Show("\"" + textBoxCutoffFreq.Text + "\"  is not a valid entry. Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize / 2 - arbSignalPlot.arbDataSize / 20) + ".");
                        textBoxCutoffFreq.Text = "";                                 //clears the field
                    }
                }
        }//getCutOffFrequency

        private void textBoxCutoffFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)            //if the enter has been pressed
            {
                // Same Enter-only pattern as for the averaging points: the flag lets the message
                // box appear once, on confirmation.
                cutOffFrequencyIsPressed = true;
                getCutOffFrequency();           //change the value of the text inputed in the field
                cutOffFrequencyIsPressed = false;
            }
        }
               
      
        /// <summary>
        /// Check the values of the gain field
        /// </summary>
        private void textBoxGain_TextChanged(object sender, TextChangedEventArgs e)
        {
            getGain();

            drawFilter();
        }

        private void getGain()
        {
            if (textBoxGain.Text != "" && resetIsDone == true)
                try
                {
                    double temp = Convert.ToDouble(textBoxGain.Text);

                    // Zero is accepted, so the passband of the low-pass filters can be flat at 0.
                    if (temp >= 0)
                    {
                        textBoxGain.Foreground = Brushes.DarkGreen;
                        gain = temp;
                    }
                    else
                    {
                        textBoxGain.Foreground = Brushes.Red; ;

                        if (gainIsPressed == true)											//if the key has been pressed down
                        {
                            MessageBox.Show("\"" + textBoxGain.Text + "\"  is not a valid entry. Please enter a number greater than " + Convert.ToString(0) + ".");
                            // Puts "0" back rather than clearing the box, so the gain box never
                            // stays empty after a rejected entry.
                            textBoxGain.Text = "0";                                  //resets the field
                        }
                    }
                }
                catch
                {
                    textBoxGain.Foreground = Brushes.Red; ;

                    if (gainIsPressed == true)											//if the key has been pressed down
                    {
                        MessageBox.Show("\"" + textBoxGain.Text + "\"  is not a valid entry. Please enter a number greater than " + Convert.ToString(0) + ".");
                        textBoxGain.Text = "0";                                  //resets the field
                    }
                }
        }//getGain

        private void textBoxGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)            //if the enter has been pressed
            {
                // Same Enter-only pattern as for the other two boxes.
                gainIsPressed = true;
                getGain();                      //change the value of the text inputed in the field
                gainIsPressed = false;
            }
        }

        private void filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getSetUp();
        }
        #endregion

        #region"Filtering plot - filterresponse and textbox colors - constants"
        /// <summary>
        /// The method prepares the filter's response to be plotted on the screen.
        /// </summary>
        private void plotFilterResponse()
        {
            //indexFilterResponse: it contains the truncated X axes that fit the drawing area.
            //                     This array is then used to extract the reduced amount of data fitting the screen.
            int[] indexFilterResponse = new int[arbFilterPlotForPrirevex.filterPW];

            // Vertical scale: display pixels per amplitude unit.
            double temp = (double)(arbFilterPlotForPrirevex.filterPH) / (double)(arbSignalPlot.amplitudeResolution);//voltage scaling

            int limitData = 2 * arbSignalPlot.arbDataSize;
            // Horizontal scale: source samples per display column, taken over 2*arbDataSize
            // points.
            double temp2 = (double)limitData / arbFilterPlotForPrirevex.filterPW;                       //time scaling

            // Each pair of display columns gets the minimum and the maximum of its slice. Spikes
            // narrower than a pixel therefore still show when the data are squeezed onto the
            // screen.
            for (int i = 1; i <= arbFilterPlotForPrirevex.filterPW / 2; i++)
            {
                int localmax = 0;
                int localmaxIn = 0;
                int localmin = arbSignalPlot.amplitudeResolution - 1;
                int localminIn = 0;
                for (int j = (int)((i - 1) * temp2); j < i * temp2; j++)
                {
                    // Values are clamped to the range 1 to amplitudeResolution-1 in filterToPlot
                    // itself, not only in the copy that is drawn.
                    if (filterToPlot[j] < 1)                                                        //if the value is beyond the range of the display port 
                        filterToPlot[j] = 1;                                                         //saturate it to the upper limit of the display port
                    if (filterToPlot[j] > arbSignalPlot.amplitudeResolution - 1)                    //if the value is beyond the range of the display port  
                        filterToPlot[j] = arbSignalPlot.amplitudeResolution - 1;                     //saturate it to the lower limit of the display port    

                    if (filterToPlot[j] >= localmax)
                    {
                        localmax = filterToPlot[j];
                        localmaxIn = j;
                    }

                    if (filterToPlot[j] <= localmin)
                    {
                        localmin = filterToPlot[j];
                        localminIn = j;
                    }
                }

                // Min and max are stored in the order they occur in the slice, so the drawn line
                // follows the real rise or fall.
                if (localminIn <= localmaxIn)
                {
                    indexFilterResponse[2 * i - 1] = localminIn;
                    // On the last pair, 2*i equals filterPW when filterPW is even. Skipping that
                    // write keeps the index inside indexFilterResponse.
                    if (i != arbFilterPlotForPrirevex.filterPW / 2)
                        indexFilterResponse[2 * i] = localmaxIn;
                }
                else
                {
                    indexFilterResponse[2 * i - 1] = localmaxIn;
                    if (i != arbFilterPlotForPrirevex.filterPW / 2)
                        indexFilterResponse[2 * i] = localminIn;
                }
            }
            for (int i = 0; i < arbFilterPlotForPrirevex.filterPW; i++)
            {
                // Screen y grows downward, so the value is subtracted from the plot height. The
                // result is then held 2 pixels inside the frame.
                arbFilterPlotForPrirevex.filterResponse[i] = arbFilterPlotForPrirevex.filterPH - (int)(temp * (filterToPlot[indexFilterResponse[i]])); 
                if (arbFilterPlotForPrirevex.filterResponse[i] < 2)
                    arbFilterPlotForPrirevex.filterResponse[i] = 2;
                if (arbFilterPlotForPrirevex.filterResponse[i] > arbFilterPlotForPrirevex.filterPH - 2)
                    arbFilterPlotForPrirevex.filterResponse[i] = arbFilterPlotForPrirevex.filterPH - 2;

            }            
            // Signals the plot control that filterResponse holds new data.
            updateFilterImage = true;
        }        
        #endregion

        #region"garbage"
        private void filtering_Closed(object sender, EventArgs e)
        {
            getClosingSetUP();            
        }

        private void getClosingSetUP()
        {
            // Detaches the plot control from the grid, and the flag lets the signal plot add a new
            // filtering window later.
            mainGrid.Children.Remove(arbFilterPlot);
            arbSignalPlot.filteringtWindowIsAdded = false;
         
            GC.Collect();
        }

        ~arbFiltering()
        {
            GC.Collect();
        }
        #endregion

        #region"window resizing"
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        #endregion                  
    }
}

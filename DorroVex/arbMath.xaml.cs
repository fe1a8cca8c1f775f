/*
 * Lets the user pick a span of the arbitrary-waveform memory between two markers and compute an
 * operation on it, writing the result into the shared mathResultingSignal array for the output
 * plot. Marker, gain, clip and resize text boxes validate on every edit and store their values in
 * fields. The operation combo box calls GetSetup, which shows only the controls that operation
 * needs. Preview dispatches on the combo index to one get* method that reads
 * arbSignalPlot.newSignal, and Apply only goes ahead after a preview whose operation ran. Other
 * windows are told what happened only through public static flags, which this class sets to true
 * and never clears, and a timer event closes the window whenever the generator goes inactive or
 * either instrument is calibrating.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for arbmath.xaml
    /// </summary>
    public partial class arbMath : Window
    {
        /// <summary>
        /// Raised while closing so that windows tied to this one can close as well; like the other
        /// public static flags below, this class only ever sets it to true.
        /// </summary>
        public static bool closeArbMathAssociatedWindow = false;
        /// <summary>
        /// Raised by Apply, together with zeroInsertSignal, once a preview has run, marking
        /// mathResultingSignal as ready to be taken.
        /// </summary>
        public static bool arbMathIsDone = false;
        public static bool zeroInsertSignal = false;
        /// <summary>
        /// Raised whenever the markers are accepted, so marker labels elsewhere can be redrawn.
        /// </summary>
        public static bool relabel = false;
        public static bool arbResetIsDone = false;
        /// <summary>
        /// Raised after every Preview, even a refused one, so the output plot redraws from
        /// mathResultingSignal.
        /// </summary>
        public static bool refreshOutputPlot = false; 
        /// <summary>
        /// Set once the operand-waveform window has been opened; this class never clears it, so
        /// later Select clicks do not open a second one.
        /// </summary>
        public static bool opratingWaveformWindowIsAdded = false;
        /// <summary>
        /// Raised when the markers change while the operand-waveform window is open, so that window
        /// can follow them.
        /// </summary>
        public static bool arbMathDataHasChanged = false;
        /// <summary>
        /// Raised instead of opening a window when the Select button is pressed while the insert
        /// window is already shown.
        /// </summary>
        public static bool closeInsertWindow = false;

        /// <summary>
        /// True only after a Preview whose operation ran; Apply consumes it, so each Apply follows
        /// its own preview.
        /// </summary>
        private bool previewIsDone = false;
        private bool applyIsDone = false;
        /// <summary>
        /// These four flags are true only while a Return-key handler runs its validation, so error
        /// message boxes appear on Return and not on every keystroke handled by TextChanged.
        /// </summary>
        private bool finalMemoryPointIsPressed = false;
        private bool initialMemoryPointIsPressed = false;
        private bool newXIsPressed = false;
        private bool newYIsPressed = false;
        /// <summary>
        /// Set by Preview for a two-operand operation with no span, and by getGain or getClip when
        /// their input is rejected.
        /// </summary>
        private bool operationRefused = false;

        /// <summary>
        /// Mirrors the combo box index on each selection change.
        /// </summary>
        public static int operation = 0;
        public static int initialMemoryPoint = 0;
        public static int finalMemoryPoint = 0;
        /// <summary>
        /// Resize target: newX is the number of samples written, centred in memory, and newYPercent
        /// the amplitude scale about mid-scale, so the defaults keep full length and full height.
        /// </summary>
        private int newX = arbSignalPlot.arbDataSize;
        private int newYPercent = 100;
        /// <summary>
        /// resizeInitial and resizeFinal are the span getResize reads; resizedInitial and
        /// resizedFinal are the block it last wrote, with -1 meaning no resize has run yet.
        /// </summary>
        private int resizeInitial, resizeFinal, resizedInitial = -1, resizedFinal = -1;
        /// <summary>
        /// Sized to arbDataSize in the constructor; each operation writes only its own indices, so
        /// entries outside the span keep whatever an earlier preview left there.
        /// </summary>
        public static int[] mathResultingSignal;
        /// <summary>
        /// Second operand for add, subtract and multiply, indexed like newSignal; this class reads
        /// it but never writes it.
        /// </summary>
        public static int[] operandSignal = new int[arbSignalPlot.arbDataSize];
        private double gain;
        private double highClip;
        private double lowClip;

        /// <summary>
        /// Pops up the arbMath window.
        /// </summary>
        public arbMath()
        {
            InitializeComponent();

            // sets the color of the title bar

            borderTitleBar.Background = Menu.titleBackgroundBrush;
         
            // The voltage labels show plus and minus half of voltageRange, the swing about
            // mid-scale.
            labelHighVoltage.Content = Convert.ToString(arbSignalPlot.voltageRange / 2.0);
            labelLowVoltage.Content = "-" + Convert.ToString(arbSignalPlot.voltageRange / 2.0);

            buttonSelectWaveform.Background = paint.getBrush();
            buttonPreview.Background = paint.getBrush();
            buttonExit.Background = paint.getOnBrush();
            buttonApply.Background = paint.getUtilityBrush();

            mathResultingSignal = new int[arbSignalPlot.arbDataSize];

            // update runs on every timer tick; the handler added at Loaded removes it when the
            // hosting window closes, and the removal matches because a new delegate on the same
            // instance method compares equal to the one added.
            timer.refresh += new EventHandler(update);
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                Window w = Window.GetWindow(this);
                if (w != null) w.Closed += delegate(object sender2, EventArgs e2)
                {
                    timer.refresh -= new EventHandler(update);
                };
            };
            // Reset puts the markers on the full memory and lays out the controls for the default
            // operation.
            Reset();
        }

        private void Reset()
        {
            InitializeComponent();

            initialMemoryPoint = 0;
            // The markers start on the whole memory, from 0 to arbDataSize - 1.
            finalMemoryPoint = arbSignalPlot.arbDataSize - 1;
            // Setting SelectedIndex can raise SelectionChanged, which runs GetSetup as well;
            // GetSetup is still called below because no event fires when the index is already 0.
            comboBoxOperation.SelectedIndex = 0;
            textBoxInitialMemoryPoint.Text = Convert.ToString(initialMemoryPoint);
            textBoxFinalMemoryPoint.Text = Convert.ToString(finalMemoryPoint);
            GetSetup();
            arbResetIsDone = true;
        }

        /// <summary>
        /// This ends the program when the main controller revoke availability.
        /// </summary>                 
        public void update(object o, EventArgs sender)
        {
            // Close is requested on every tick while any of these conditions holds; the Closed
            // handler then detaches this method.
            if(!ArbitraryGenerator.arbGenActive||Oscilloscope.scopeIsbeingcalibrated||ArbitraryGenerator.arbgenIsbeingcalibrated)
            {
                Close();
            }
            // One-shot focus request from the plot: the flag is cleared once the window has taken
            // focus.
            if (arbSignalPlot.bringToFocusMath)
            {
                this.Focus();
                arbSignalPlot.bringToFocusMath = false;
            }
        }

        /// <summary>
        /// Passes the data pints between the two markers into the output window.
        /// </summary>
        private void buttonPreview_Click(object sender, RoutedEventArgs e)
        {
            Preview();
            // A fresh preview means the last Apply no longer matches what is shown.
            applyIsDone = false;
        }

        private void Preview()
        {
            // Only add, subtract and multiply (indices 0 to 2) need markers at least one apart up
            // front, e.g. 10 and 11; gain and clip may still set operationRefused from their own
            // input checks.
            operationRefused = comboBoxOperation.SelectedIndex <= 2 && finalMemoryPoint - initialMemoryPoint <= 0;
            switch (comboBoxOperation.SelectedIndex)
            {
                case 0: // add
                    if (finalMemoryPoint - initialMemoryPoint > 0)
                    { 
                        getAdd(); 
                    }
                    else
                        MessageBox.Show("Please, first enter the initial and the final memory points.");
                    break;
                case 1: // substract
                    if (finalMemoryPoint - initialMemoryPoint > 0)
                    {
                        getSubtract();
                    }
                    else
                        MessageBox.Show("Please, first enter the initial and the final memory points.");
                    break;
                case 2: // multiply
                    if (finalMemoryPoint - initialMemoryPoint > 0)
                    { 
                        getMultiply(); 
                    }
                     else
                        MessageBox.Show("Please, first enter the initial and the final memory points.");
                    break;
                // The single-operand operations from here on run without the span check, over the
                // current markers.
                case 3: // gain
                    getGain();
                    break;
                case 4: // Absolute
                    getAbsolute();
                    break;
                case 5: //  clip
                    getClip();
                    break;
                case 6: // invert
                    getInvert();
                    break;
                case 7: // mirror
                    getMirror();
                    break;
                case 8: //  resize
                    getResize();
                    break;
                case 9: // expand to fit
                    getExpandToFit();
                    break;
            }
            // The output plot refreshes with whatever mathResultingSignal holds, but the preview
            // counts as done only when the operation actually ran.
            previewIsDone = !operationRefused;
            refreshOutputPlot = true;
        }

        /// <summary>
        /// Applies the math operation to the entire waveform
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            // Apply runs its own preview when none is pending; a refused preview leaves
            // previewIsDone false and Apply stops there.
            if (!previewIsDone) Preview();
            if (!previewIsDone) return;
            // Clearing the flag means the next Apply repeats the preview, picking up any changed
            // input.
            previewIsDone = false;
            arbMathIsDone = true;
            zeroInsertSignal = true;
            applyIsDone = true;
        }

        /// <summary>
        /// Hits the requested help page.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            Window webbrowser = new WebBrowser();
            webbrowser.Show();
            Oscilloscope.webIsActive = true;
        }


        /// <summary>
        /// Just closes the math window.
        /// </summary>
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This sets the math operatuon buttons and the plotting system for us in the math operation
        /// </summary>
        private void GetSetup()
        {
            // The span counts both markers, so markers 0 and 1023 give 1024.
            int memorySpan = finalMemoryPoint - initialMemoryPoint + 1;
            labelMemorySpan.Content = "Memory Span = " + Convert.ToString(memorySpan);
            applyIsDone = false;

            // Operations 0 to 2 show the operand-waveform controls and their symbol; the rest hide
            // them and show a one-line description in labelMathFunction.
            switch (comboBoxOperation.SelectedIndex)
            {
                case 0:
                    labelOperationSymbol.Content = "+";
                    AddOperatingWaveform();
                    break;
                case 1:
                    labelOperationSymbol.Content = "-";
                    AddOperatingWaveform();
                    break;
                case 2:
                    labelOperationSymbol.Content = "x";
                    AddOperatingWaveform();
                    break;
                case 3:
                    AddGainStuff();
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is multiplied by a factor.";
                    break;
                case 4:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Absolute value of data is presented.";
                    break;
                case 5:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is clipped.";
                    break;
                case 6:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is inverted.";
                    break;
                case 7:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is mirrored.";
                    break;
                case 8:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is resized.";
                    break;
                case 9:
                    RemoveOperatingWaveform();
                    labelMathFunction.Content = "Data is expanded to fit the entire memory.";
                    break;
            }
            // Gain, clip and resize inputs are shown only for their own operation and removed
            // otherwise; the Add methods remove first, so a repeated call does not add an element
            // twice, which WPF would refuse.
            if (comboBoxOperation.SelectedIndex == 3) AddGainStuff();
            else RemoveGainStuff();
            if (comboBoxOperation.SelectedIndex == 5) AddClampStuff();
            else RemoveClampStuff();
            if (comboBoxOperation.SelectedIndex == 8) AddResizeStuff();
            else RemoveResizeStuff();
            
        }

        /// <summary>
        /// Hides the operand controls and leaves labelMathFunction in the grid exactly once, since
        /// it is removed before being added back.
        /// </summary>
        private void RemoveOperatingWaveform()
        {
            mainGrid.Children.Remove(arbselectedSegment);
            mainGrid.Children.Remove(buttonSelectWaveform);
            mainGrid.Children.Remove(labelOperatingWaveform);
            mainGrid.Children.Remove(labelMathFunction);
            mainGrid.Children.Remove(labelOperationSymbol);
            mainGrid.Children.Remove(labelEqualSign);
            mainGrid.Children.Add(labelMathFunction);
        }

        /// <summary>
        /// Shows the operand controls; the call to RemoveOperatingWaveform clears any earlier
        /// copies first, and labelMathFunction, which that call adds, is taken out again at the
        /// end.
        /// </summary>
        private void AddOperatingWaveform()
        {
            RemoveOperatingWaveform();
            mainGrid.Children.Add(arbselectedSegment);
            mainGrid.Children.Add(buttonSelectWaveform);
            mainGrid.Children.Add(labelOperatingWaveform);
            mainGrid.Children.Add(labelOperationSymbol);
            mainGrid.Children.Add(labelEqualSign);
            mainGrid.Children.Remove(labelMathFunction);
        }

        private void RemoveGainStuff()
        {
            mainGrid.Children.Remove(labelGain);
            mainGrid.Children.Remove(textBoxGain);
        }

        private void AddGainStuff()
        {
            // Removing before adding keeps each element a single child of mainGrid no matter how
            // often this runs.
            RemoveGainStuff();
            mainGrid.Children.Add(labelGain);
            mainGrid.Children.Add(textBoxGain);
        }

        private void RemoveClampStuff()
        {
            mainGrid.Children.Remove(labelLowClamp);
            mainGrid.Children.Remove(labelHighClamp);
            mainGrid.Children.Remove(textBoxLowClamp);
            mainGrid.Children.Remove(textBoxHighClamp);
        }

        private void AddClampStuff()
        {
            RemoveClampStuff();
            mainGrid.Children.Add(labelLowClamp);
            mainGrid.Children.Add(labelHighClamp);
            mainGrid.Children.Add(textBoxLowClamp);
            mainGrid.Children.Add(textBoxHighClamp);
        }

        private void RemoveResizeStuff()
        {
            mainGrid.Children.Remove(labelNewX);
            mainGrid.Children.Remove(labelNewY);
            mainGrid.Children.Remove(textBoxNewX);
            mainGrid.Children.Remove(textBoxNewY);
        }

        private void AddResizeStuff()
        {
            RemoveResizeStuff();
            mainGrid.Children.Add(labelNewX);
            mainGrid.Children.Add(labelNewY);
            mainGrid.Children.Add(textBoxNewX);
            mainGrid.Children.Add(textBoxNewY);
        }

        private void comboBoxOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
             // A change of operation only re-lays the controls; it does not rerun a preview.
             operation = comboBoxOperation.SelectedIndex;
             GetSetup();
        }

        private void getAdd()
        {
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                // Samples are integer codes with mid-scale, amplitudeResolution / 2, as zero, so
                // the sum subtracts one mid to stay referenced to it; with mid 2048, 2548 + 2348 -
                // 2048 = 2848, i.e. +500 plus +300. Results are not limited to the amplitude
                // range.
                mathResultingSignal[i] = arbSignalPlot.newSignal[i] + operandSignal[i] - arbSignalPlot.amplitudeResolution / 2;
            }
        }

        private void getSubtract()
        {
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                // Adding one mid back keeps the difference referenced: 2548 - 2348 + 2048 = 2248,
                // i.e. +500 minus +300.
                mathResultingSignal[i] = arbSignalPlot.newSignal[i] - operandSignal[i] + arbSignalPlot.amplitudeResolution/2;
            }
        }

        private void getMultiply()
        {
            // Both samples become offsets from mid and the product is divided by div,
            // amplitudeResolution / 7, the same volts-to-codes scale getClip uses, so the result
            // stays in those units. With amplitudeResolution 4096, mid is 2048 and div 585:
            // offsets 585 and 1170 give 585 * 1170 / 585 = 1170, stored as 3218; integer division
            // truncates toward zero.
            int mid = arbSignalPlot.amplitudeResolution / 2;
            int div = arbSignalPlot.amplitudeResolution / 7;
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                int aa = arbSignalPlot.newSignal[i] - mid; int bb = operandSignal[i] - mid;
                mathResultingSignal[i] = aa*bb / div + mid;
            }
        }

        private void getGain()
        {
            try
            {
                gain = Convert.ToDouble(textBoxGain.Text);
                textBoxGain.Foreground = System.Windows.Media.Brushes.DarkGreen;
            }
            catch
            {
                textBoxGain.Foreground = System.Windows.Media.Brushes.Red;
                MessageBox.Show("For the gain, \"" + textBoxGain.Text + "\"  is not a valid entry.");
                operationRefused = true;
                return;
            }
            int mid = arbSignalPlot.amplitudeResolution / 2;
            // Gain 2 turns mid + 100 into mid + 200, and gain -1 gives mid - 100; the cast
            // truncates toward zero.
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {              
                // Gain scales about mid-scale, not about the raw zero count, so the DC level is
                // kept.
                mathResultingSignal[i] = (int)((arbSignalPlot.newSignal[i] - mid) * gain + mid);
            }
        }

        private void getAbsolute()
        {
            int mid = arbSignalPlot.amplitudeResolution / 2;
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                // Values below mid are folded above it, so mid - 300 becomes mid + 300, while
                // values at or above mid are unchanged.
                mathResultingSignal[i] = Math.Abs(arbSignalPlot.newSignal[i] - mid) + mid;
            }
        }

        private void getClip()
        {
            try
            {
                // Both bounds are entered in volts about mid-scale; a high below the low is
                // refused, while equal bounds are accepted and flatten the span to one level.
                double high = Convert.ToDouble(textBoxHighClamp.Text);
                double low = Convert.ToDouble(textBoxLowClamp.Text);
                if (high < low)
                {
                    textBoxLowClamp.Foreground = System.Windows.Media.Brushes.Red;
                    textBoxHighClamp.Foreground = System.Windows.Media.Brushes.Red;
                    MessageBox.Show("Please enter a high clip voltage higher than the low clip voltage.");
                    operationRefused = true;
                    return;
                }
                textBoxLowClamp.Foreground = System.Windows.Media.Brushes.DarkGreen;
                textBoxHighClamp.Foreground = System.Windows.Media.Brushes.DarkGreen;
                highClip = high;
                lowClip = low;
            }
            catch
            {
                textBoxLowClamp.Foreground = System.Windows.Media.Brushes.Red;
                textBoxHighClamp.Foreground = System.Windows.Media.Brushes.Red;
                MessageBox.Show("Please enter the high and low clip voltages.");
                operationRefused = true;
                return;
            }
            // Volts become sample codes through div: with amplitudeResolution 4096, a high clip of
            // 1.0 gives 585 + 2048 = 2633 and a low clip of -0.5 gives -292 + 2048 = 1756, the
            // cast truncating toward zero.
            int mid = arbSignalPlot.amplitudeResolution / 2;
            int div = arbSignalPlot.amplitudeResolution / 7;
            int hc = (int)(highClip * div) + mid;
            int lc = (int)(lowClip * div) + mid;
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                // Samples above hc become hc, samples below lc become lc, and the rest pass
                // through.
                mathResultingSignal[i] = arbSignalPlot.newSignal[i] > hc ? hc : arbSignalPlot.newSignal[i]<lc? lc : arbSignalPlot.newSignal[i];
            }
        }

        private void getInvert()
        {
            int mid = arbSignalPlot.amplitudeResolution / 2;
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                // Reflects about mid as 2 * mid - x, so mid + 300 becomes mid - 300.
                mathResultingSignal[i] = -arbSignalPlot.newSignal[i] + 2 * mid;
            }
        }

        private void getMirror()
        {
            // j runs back from the final marker while i runs forward, reversing the span; it reads
            // newSignal, not the result array, so no sample is overwritten before it is read.
            int j = finalMemoryPoint;
            for (int i = initialMemoryPoint; i < finalMemoryPoint + 1; i++)
            {
                mathResultingSignal[i] = arbSignalPlot.newSignal[j];
                j--;
            }
        }

        private void getResize()
        {
            // The new block is centred at arbDataSize / 2 and starts half samples before it;
            // arbDataSize 1024 and newX 512 write indices 256 to 767.
            int half = newX / 2;
            // While the markers still hold the block written by the last resize, the span read is
            // the one chosen before it.
            if (initialMemoryPoint != resizedInitial || finalMemoryPoint != resizedFinal) { resizeInitial = initialMemoryPoint; resizeFinal = finalMemoryPoint; }
            int len = resizeFinal - resizeInitial;
            // Source samples are picked, not averaged, at resizeInitial + floor(i * speed); for a
            // span 0 to 1023 and newX 512, speed is about 1.998 and the last index read is 1021.
            double speed = len * 1.0 / newX;
            for(int i=0; i<newX; i++)
            {
                int fp = arbSignalPlot.arbDataSize / 2 - half + i;
                int ip = resizeInitial+(int)(i * speed);
                // Amplitude is scaled about mid by the integer percentage, so 50 turns mid + 400
                // into mid + 200; multiplying before dividing by 100 keeps precision.
                mathResultingSignal[fp] = newYPercent * (arbSignalPlot.newSignal[ip] - arbSignalPlot.amplitudeResolution / 2) / 100 + arbSignalPlot.amplitudeResolution / 2;               
            }
            // The markers then move onto the written block; setting the text boxes fires their
            // TextChanged handlers, which revalidate the values as if typed.
            initialMemoryPoint = arbSignalPlot.arbDataSize / 2 - half;
            textBoxInitialMemoryPoint.Text = Convert.ToString(initialMemoryPoint);
            finalMemoryPoint = arbSignalPlot.arbDataSize / 2 + half - 1;
            textBoxFinalMemoryPoint.Text = Convert.ToString(finalMemoryPoint);
            // Remembering the written block lets the check above recognise it, so a later preview
            // with another newX or newYPercent resamples the original span rather than the already
            // resized block.
            resizedInitial = initialMemoryPoint;
            resizedFinal = finalMemoryPoint;
        }

        private void getExpandToFit()
        {
            // Stretches the marked span over the whole memory: each output index fp maps to ip =
            // fp / N * (final - initial) + initial. With N 1024 and markers 100 and 356, fp 512
            // maps to 228.0 and fp 513 to 228.25.
            int num = mathResultingSignal.Length;
            for (int fp = 0; fp < num; fp++)
            {
                double ip = ((double)fp) / mathResultingSignal.Length * (finalMemoryPoint - initialMemoryPoint) + initialMemoryPoint;
                // uses linear interpolation between neighbouring samples
                double t = ip - (int)ip;
                // ip 228.25 gives 0.75 of sample 228 plus 0.25 of sample 229; since fp stays below
                // N, ip stays below the final marker and the upper neighbour is at most that
                // marker.
                mathResultingSignal[fp] = (int)((1 - t) * arbSignalPlot.newSignal[(int)ip] + t * arbSignalPlot.newSignal[(int)ip + 1]);
            }
        }

        private void buttonSelectWaveform_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle: with the insert window shown, a click only asks it to close.
            if (arbSignalPlot.arbInsertWindowIsAdded)
            {
                closeInsertWindow = true;
                return;
            }
            try
            {
                // Markers are accepted only when initial >= 0, final is at least initial + 2 and
                // final is below arbDataSize; otherwise the old markers stay and a message shows
                // the ranges.
                int finalP = Convert.ToInt32(textBoxFinalMemoryPoint.Text);
                int init = Convert.ToInt32(textBoxInitialMemoryPoint.Text);
                if (init >= 0 && finalP > init + 1 && arbSignalPlot.arbDataSize > finalP)
                {
                    initialMemoryPoint = init;
                    finalMemoryPoint = finalP;
                    relabel = true;
                    if (opratingWaveformWindowIsAdded) // update the window to match the existing markers
                        arbMathDataHasChanged = true;
                    GetSetup();
                }
                else
                    MessageBox.Show("Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 2) + " for the initial memory point. For the final memory point enter a number between the initial memory point plus two and " + Convert.ToString(arbSignalPlot.arbDataSize - 1) + ".");
            }
            catch
            {
                MessageBox.Show("Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 2) + " for the initial memory point. For the final memory point enter a number between the initial memory point plus two and " + Convert.ToString(arbSignalPlot.arbDataSize - 1) + ".");
            }
            // The span label is refreshed whether or not the typed markers were accepted.
            int memorySpan = finalMemoryPoint - initialMemoryPoint + 1;
            labelMemorySpan.Content = "Memory Span = " + Convert.ToString(memorySpan);
            // The operand window opens only for markers more than two apart, and only once, since
            // opratingWaveformWindowIsAdded is never cleared here.
            if (finalMemoryPoint - initialMemoryPoint > 2)
            {
                if (!opratingWaveformWindowIsAdded)
                {
                    opratingWaveformWindowIsAdded = true;
                    Window operateWindow = new arbInsertWindow();
                    operateWindow.Show();
                GetSetup();
                }
            }
            else
            {
                MessageBox.Show("Please, first enter the initial and the final memory points.");
                return;
            }
        }

        private void textBoxFinalMemoryPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            getFinalMemoryPoint();
        }

        private void getFinalMemoryPoint()
        {
            try
            {                
                // Runs on each keystroke and on Return; a valid pair needs initial >= 0, final at
                // least initial + 2 and final below arbDataSize, and only then are both markers
                // stored. Text that is not an integer lands in the catch; either failure turns the
                // box red, with a message only on Return.
                int finalP = Convert.ToInt32(textBoxFinalMemoryPoint.Text);
                int init = Convert.ToInt32(textBoxInitialMemoryPoint.Text);                
                if (init >= 0 && finalP > init + 1 && arbSignalPlot.arbDataSize > finalP)
                {
                    textBoxFinalMemoryPoint.Foreground = System.Windows.Media.Brushes.DarkGreen;
                    initialMemoryPoint = init;
                    finalMemoryPoint = finalP;
                    relabel = true;
                    if (opratingWaveformWindowIsAdded) // update the window to match the existing markers
                        arbMathDataHasChanged = true;
                    GetSetup();                    
                }
                else
                {
                    textBoxFinalMemoryPoint.Foreground = System.Windows.Media.Brushes.Red;
                    if(finalMemoryPointIsPressed) MessageBox.Show("Please enter a number between " + Convert.ToString(initialMemoryPoint+2) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 1) + ".");
                }
            }
            catch
            {
                textBoxFinalMemoryPoint.Foreground = System.Windows.Media.Brushes.Red;
                if (finalMemoryPointIsPressed) MessageBox.Show("Please enter a number between " + Convert.ToString(initialMemoryPoint + 2) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 1) + ".");
            }
        }

        /// <summary>
        /// Return sets the flag just for this call so the validation it runs may show its message.
        /// </summary>
        private void textBoxFinalMemoryPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                finalMemoryPointIsPressed = true;
                getFinalMemoryPoint();
                finalMemoryPointIsPressed = false;
            }
        }

        private void textBoxInitialMemoryPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            getInitialmemoryPoint();
        }

        private void getInitialmemoryPoint()
        {
            try
            {
                int init;
                int finalP = Convert.ToInt32(textBoxFinalMemoryPoint.Text);
                init = Convert.ToInt32(textBoxInitialMemoryPoint.Text);
                // Same flow as getFinalMemoryPoint, but this check only needs final above initial,
                // so markers one apart pass here.
                if (init >= 0 && finalP > init && arbSignalPlot.arbDataSize > finalP)
                {
                    textBoxInitialMemoryPoint.Foreground = System.Windows.Media.Brushes.DarkGreen;
                    initialMemoryPoint = init;
                    finalMemoryPoint = finalP;
                    relabel = true;
                    if (opratingWaveformWindowIsAdded) // update the window to match the existing markers
                        arbMathDataHasChanged = true;
                    GetSetup();
                }
                else
                {
                    textBoxInitialMemoryPoint.Foreground = System.Windows.Media.Brushes.Red;
                    if (initialMemoryPointIsPressed) MessageBox.Show("Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 2) + ".");
                }
            }
            catch
            {
                textBoxInitialMemoryPoint.Foreground = System.Windows.Media.Brushes.Red;
                if (initialMemoryPointIsPressed) MessageBox.Show("Please enter a number between " + Convert.ToString(0) + " and " + Convert.ToString(arbSignalPlot.arbDataSize - 2) + ".");
            }
        }

        private void textBoxInitialMemoryPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                initialMemoryPointIsPressed = true;
                getInitialmemoryPoint();
                initialMemoryPointIsPressed = false;
            }
        }

        private void textBoxNewX_TextChanged(object sender, TextChangedEventArgs e)
        {
            getNewX();
        }

        private void textBoxNewX_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                newXIsPressed = true;
                getNewX();
                newXIsPressed = false;
            }
        }

        private void getNewX()
        {
            try
            {
                int xSize = Convert.ToInt32(textBoxNewX.Text);
                int newYP = Convert.ToInt32(textBoxNewY.Text);
                // Both boxes are parsed together, newX from 0 to arbDataSize and the Y percentage
                // from 0 to 100; both fields are stored only when both values are valid, and only
                // this box is coloured.
                if(xSize<=arbSignalPlot.arbDataSize && xSize>=0 && newYP <= 100 && newYP >= 0)
                {
                    textBoxNewX.Foreground = System.Windows.Media.Brushes.DarkGreen;
                    newX = xSize;
                    newYPercent = newYP;
                }
                else
                {
                    textBoxNewX.Foreground = System.Windows.Media.Brushes.Red;
                    if (newXIsPressed) MessageBox.Show("Invalid entry", this.Title);
                }
            }
            catch
            {
                // When textBoxNewY is still null the catch leaves the colour as it is.
                if (textBoxNewY != null)
                textBoxNewX.Foreground = System.Windows.Media.Brushes.Red;
                if (newXIsPressed) MessageBox.Show("Invalid entry", this.Title);
            }
        }

        private void textBoxNewY_TextChanged(object sender, TextChangedEventArgs e)
        {
            getnewY();
        }

        private void textBoxNewY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                newYIsPressed = true;
                getnewY();
                newYIsPressed = false;
            }
        }

        private void getnewY()
        {
            try
            {
                int xSize = Convert.ToInt32(textBoxNewX.Text);
                int newYP = Convert.ToInt32(textBoxNewY.Text);
                // Same joint check as getNewX, here colouring only the Y box.
                if (xSize <= arbSignalPlot.arbDataSize && xSize >= 0 && newYP <= 100 && newYP >= 0)
                {
                    textBoxNewY.Foreground = System.Windows.Media.Brushes.DarkGreen;
                    newX = xSize;
                    newYPercent = newYP;
                }
                else
                {
                    textBoxNewY.Foreground = System.Windows.Media.Brushes.Red;
                    if (newYIsPressed) MessageBox.Show("Invalid entry", this.Title);
                }
            }
            catch
            {
                textBoxNewY.Foreground = System.Windows.Media.Brushes.Red;                
                if (newYIsPressed) MessageBox.Show("Invalid entry", this.Title);
            }
        }

        /// <summary>
        /// Called upon closing the math window
        /// </summary>
        private void arbmath_Closed(object sender, EventArgs e)
        {
            // Closing resets the markers, detaches plot elements and raises the shared flags.
            GetClosingSetUP();
        }

        /// <summary>
        /// Cleans the deck after closing the math window 
        /// </summary>
        ~arbMath()
        {
            GC.Collect();
        }

        /// <summary>
        /// Gets the windows ready for closing.
        /// </summary>
        private void GetClosingSetUP()
        {
            // Reset restores full-span markers before the plot shapes are removed from the grid.
            Reset();
            mainGrid.Children.Remove(arbselectedArea);
            mainGrid.Children.Remove(arbselectedSegment);
            mainGrid.Children.Remove(arbresultingWave);
            // Clearing MathWindowIsAdded marks on the plot side that no math window is open, and
            // closeArbMathAssociatedWindow asks related windows to close.
            arbSignalPlot.MathWindowIsAdded = false;
            closeArbMathAssociatedWindow = true;
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // DragMove is called only while the left button is down, since WPF throws otherwise.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}

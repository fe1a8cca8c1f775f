/*
 * Builds one waveform segment from user settings, writes it into arbSignalPlot.signalbeingInserted
 * over enteredPoints samples starting at insertPoint, and reduces that span to the
 * arbInsertPlot.newWave preview. Each accepted text or button change runs getSetup, which scales
 * the entered values to sample counts, calls the generator chosen by the combo-box index and then
 * getNewWave. Apply copies the buffer into arbMath.operandSignal and, unless arbMath fixes the
 * span, moves insertPoint past it. The timer.refresh event drives update, which polls static flags
 * on arbSignalPlot and arbMath to refresh, refocus, zero, reset or close the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Media.Animation;
namespace DorroVex
{
    public partial class arbInsertWindow : Window
    {
        /// <summary>
        /// Set to true by getNewWave each time it fills arbInsertPlot.newWave, and back to false by
        /// reset; being public and static, it outlives this window instance.
        /// </summary>
        public static bool newSignalIsCreated;
        /// <summary>
        /// Set to true by Apply only when a span was accepted and insertPoint advanced; reset is
        /// the only place in this class that clears it.
        /// </summary>
        public static bool insertIsSending = false;
        /// <summary>
        /// First memory index of the span the generators write to. It is static, so every instance
        /// and the step buttons share it; the step buttons, the text parsers and Apply each check
        /// that insertPoint + enteredPoints does not pass arbDataSize.
        /// </summary>
        public static int insertPoint = 0;
        /// <summary>
        /// Length of that span in samples: 8192 after reset, or in arbMath mode the final minus the
        /// initial memory point plus one. getSinc may adjust it to keep an odd count.
        /// </summary>
        public static int enteredPoints;
        /// <summary>
        /// Whole-number settings: zero crossings on each side of a sinc kernel, cycles over the
        /// span, and duty cycle in percent of a period.
        /// </summary>
        int enteredZero, enteredCycles, enteredDuty;
        /// <summary>
        /// Phase in degrees folded into 0..360; rawPhase keeps the value as entered, in -360..360,
        /// for display.
        /// </summary>
        double enteredPhase;
        /// <summary>
        /// amplitude is the half swing in sample counts, peak is what enteredAmp and enteredOffset
        /// are divided by before scaling, cyclesPerPoint is cycles per sample and phase is
        /// enteredPhase in radians; getSetup recomputes amplitude, cyclesPerPoint and phase on
        /// every pass.
        /// </summary>
        double amplitude, peak, rawPhase=0, cyclesPerPoint, phase, enteredAmp;
        /// <summary>
        /// Offset in the same units as enteredAmp, and the damping rate per sample used by the
        /// exponential shapes.
        /// </summary>
        double enteredOffset, enteredDamp;
        /// <summary>
        /// Offset in sample counts with the mid-scale amplitudeResolution/2 already added, so an
        /// enteredOffset of 0 centres every shape.
        /// </summary>
        int offset;
        /// <summary>
        /// resetIsDone keeps the text parsers inert until the first reset completes; memoryIsFull
        /// makes getSetup disable the parameter boxes and stops the insert-point and points
        /// parsers.
        /// </summary>
        bool resetIsDone = false; bool memoryIsFull = false;
        /// <summary>
        /// Each of these flags is true only while its KeyDown handler re-runs the parser for
        /// Return, so message boxes and text reverts happen on Return and not while typing.
        /// </summary>
        bool initialPointIsPressed = false; bool PointsIsPressed = false;
        bool amplitudeIspressed = false; bool offsetIsPressed = false;
        bool cyclesIsPressed = false; bool phaseIsPressed = false;
        bool dutyCyclesIsPressed = false; bool dampingFactorIsPressed = false;
        bool zeroCrossingsIsPressed = false;
        /// <summary>
        /// Set by every TextChanged handler before parsing and cleared at the end of getSetup, so a
        /// getSetup pass caused by typing does not overwrite the parameter box the user is editing.
        /// </summary>
        bool textShouldNotBeReEntered = false;
        /// <summary>
        /// Builds the controls, hooks update to the shared refresh event and runs reset, which
        /// fills in defaults and draws the first preview.
        /// </summary>
        public arbInsertWindow()
        {
            InitializeComponent();
            // update runs on each raise of timer.refresh until the Closed handler attached below
            // removes it.
            timer.refresh += new System.EventHandler(update);
            // Hooking Closed from Loaded ties the unsubscription to the window that hosts this
            // content; the null check skips it when no host window is found.
            this.Loaded += (sender2, e2) =>
                {
                    {
                        Window window = Window.GetWindow(this);
                        if (window != null)
                            window.Closed += (sender, e) =>
                            {
                                // A new delegate for the same method and target compares equal to
                                // the one added above, so this removes that subscription.
                                timer.refresh -= new System.EventHandler(update);
                            };
                    }
                };
            // reset must run here: it sets the default entered values and resetIsDone, without
            // which every text parser returns at once.
            reset();
        }
        /// <summary>
        /// Restores defaults and redraws: clears the shared flags, repaints the buttons, sets 8192
        /// points at index 0, full-scale amplitude, zero offset and phase, one cycle, 50% duty,
        /// damping 1 and ten zero crossings, fills the whole buffer at mid-scale, then regenerates
        /// through getSetup.
        /// </summary>
        private void reset()//by pressing reset
        {
            InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            // Cleared so the next update tick does not run getSetup again for an undo or redo made
            // before this reset.
            arbSignalPlot.undoIsDone = false; arbSignalPlot.redoIsDone = false;
            arbInsertWindow.newSignalIsCreated = false;
            memoryIsFull=false;
            arbInsertWindow.insertIsSending = false;
            // Index 1 selects the getSine case in getSetup's switch.
            comboBoxWaveform.SelectedIndex = 1;
            buttonInitialMinus.Background = paint.getBrush();
            buttonInitialPlus.Background = paint.getBrush();
            buttonPointsMinus.Background = paint.getBrush();
            buttonPointsPlus.Background = paint.getBrush();
            buttonOffMinus.Background = paint.getBrush();
            buttonOffPlus.Background = paint.getBrush();
            arbInsertWindow.insertPoint = 0;
            arbInsertWindow.enteredPoints = 8192;
            buttonReset.Background = paint.getUtilityBrush();
            buttonExit.Background = paint.getOnBrush();//indicates that this action has not been done,thus can be done
            buttonApply.Background = paint.getUtilityBrush();
            enteredZero = 10; enteredCycles = 1; enteredDuty = 50; enteredPhase = 0;
            // peak and enteredAmp start equal, so the amplitude ratio in getSetup starts at 1 and
            // amplitude becomes amplitudeResolution/2 counts.
            amplitude = arbSignalPlot.voltageRange; peak = arbSignalPlot.voltageRange; enteredAmp = arbSignalPlot.voltageRange;
            enteredOffset = 0; enteredDamp = 1;
            // The whole buffer goes to mid-scale first, so memory outside the new span shows as a
            // flat midline.
            resetSignal();

            // In arbMath mode the span comes from arbMath.initialMemoryPoint and finalMemoryPoint
            // and the position and length controls are disabled; otherwise they are enabled again.
            if (arbMath.opratingWaveformWindowIsAdded)
            {
                // Both bounds are inclusive: memory points 1000 to 1999 give 1000 samples starting
                // at 1000.
                enteredPoints = arbMath.finalMemoryPoint - arbMath.initialMemoryPoint + 1;
                insertPoint = arbMath.initialMemoryPoint;
                textBoxInitialPoint.IsEnabled = false;
                textBoxPoints.IsEnabled = false;
                buttonInitialMinus.IsEnabled = false;
                buttonInitialPlus.IsEnabled = false;
                buttonPointsMinus.IsEnabled = false;
                buttonPointsPlus.IsEnabled = false;
            }
            else
            {
                textBoxInitialPoint.IsEnabled = true;
                textBoxPoints.IsEnabled = true;
                buttonInitialMinus.IsEnabled = true;
                buttonInitialPlus.IsEnabled = true;
                buttonPointsMinus.IsEnabled = true;
                buttonPointsPlus.IsEnabled = true;
            }
            // Regenerates the default shape and preview; on the first reset resetIsDone is still
            // false here, so text written by getSetup is not parsed back.
            getSetup();
            resetIsDone = true;
        }
        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }
        /// <summary>
        /// Commits the current buffer. In normal mode it also moves insertPoint past the span so
        /// consecutive applies lay segments end to end, shrinking the next span when it would not
        /// fit; in arbMath mode it only sets arbSelectedSegment.resketch.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            // Copies operandSignal.Length samples of the whole buffer, not only the span, so
            // signalbeingInserted must be at least that long.
            for (int i = 0; i < arbMath.operandSignal.Length; i++)
                arbMath.operandSignal[i] = arbSignalPlot.signalbeingInserted[i];//added for finalized
            if (!arbMath.opratingWaveformWindowIsAdded)
            {
                // An insert point already at arbDataSize leaves no room; memoryIsFull makes
                // getSetup disable the parameter boxes and skips the block below.
                if (insertPoint == arbSignalPlot.arbDataSize)
                {
                    MessageBox.Show("Memory is full.");
                    memoryIsFull = true;
                    getSetup();
                }
                if (memoryIsFull == false)
                {
                    // endpoint is one past the last sample of the span: insertPoint 0 with 8192
                    // points gives 8192, which fits exactly when arbDataSize is 8192.
                    int endpoint = insertPoint + enteredPoints;
                    if (endpoint <= arbSignalPlot.arbDataSize)
                    {
                        // The next segment starts where this one ended.
                        insertPoint = endpoint;
                        arbInsertWindow.insertIsSending = true;
                        // Looks one apply ahead: with arbDataSize 10000, insertPoint 0 and 8192
                        // points, endpoint is 8192 and the next span would end at 16384, so
                        // enteredPoints drops to 1808, exactly the room left.
                        if (endpoint + enteredPoints > arbSignalPlot.arbDataSize)
                        {
                            MessageBox.Show(" Warning! For the next apply cycle, with the specified number of points the memory would overflow. Therefore, it will be reduced.");
                            enteredPoints = arbSignalPlot.arbDataSize - endpoint;
                            // No room left: the memory is marked full and the insert box shows
                            // arbDataSize; with memoryIsFull set, getInitialPoint ignores that
                            // text.
                            if (enteredPoints==0)
                            {
                                memoryIsFull = true;
                                textBoxInitialPoint.Text = Convert.ToString(arbSignalPlot.arbDataSize);
                            }
                        }
                        // Redraws at the new insertPoint, so the preview already shows the next
                        // segment, or disables the inputs when memory is full.
                        getSetup();
                    }
                    else
                        MessageBox.Show("With the specified conditions the memory will overflow.");
                }
            }
            else
            {
                // In arbMath mode the span never moves; only the resketch flag is set.
                arbSelectedSegment.resketch = true;
            }
        }
        /// <summary>
        /// Creates and shows a new WebBrowser on every click and sets Oscilloscope.webIsActive.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            WebBrowser wB = new WebBrowser();
            wB.Show();
            Oscilloscope.webIsActive = true;
        }
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, whose handler from the constructor removes the refresh
            // subscription.
            this.Close();
        }
        /// <summary>
        /// Steps 100 samples later; if the span would then pass arbDataSize the start is pulled
        /// back so the span ends exactly there, e.g. arbDataSize 10000 with 8192 points caps the
        /// start at 1808.
        /// </summary>
        private void buttonInitialPlus_Click(object sender, RoutedEventArgs e)
        {
            insertPoint = insertPoint + 100;
            if (insertPoint + enteredPoints > arbSignalPlot.arbDataSize)
                insertPoint = arbSignalPlot.arbDataSize - enteredPoints;
            // The step itself calls no getSetup; the new value reaches the waveform through the
            // text box.
            textBoxInitialPoint.Text = Convert.ToString(insertPoint);
        }

        /// <summary>
        /// Steps 100 samples earlier, never below 0.
        /// </summary>
        private void buttonInitialMinus_Click(object sender, RoutedEventArgs e)
        {
            insertPoint = insertPoint - 100;
            if (insertPoint < 0)
                insertPoint = 0;
            textBoxInitialPoint.Text = Convert.ToString(insertPoint);
        }

        /// <summary>
        /// Adds 100 samples, capped at the room left after insertPoint: a start of 9000 in a
        /// 10000-sample memory caps the span at 1000.
        /// </summary>
        private void buttonPointsPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredPoints = enteredPoints + 100;
            if (enteredPoints + insertPoint > arbSignalPlot.arbDataSize)
                enteredPoints = arbSignalPlot.arbDataSize - insertPoint;
            textBoxPoints.Text = Convert.ToString(enteredPoints);
        }

        /// <summary>
        /// Removes 100 samples with a floor of 1, the smallest span getPoints accepts.
        /// </summary>
        private void buttonPointsMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredPoints = enteredPoints - 100;
            if (enteredPoints < 1)
                enteredPoints=1;
            textBoxPoints.Text = Convert.ToString(enteredPoints);
        }

        /// <summary>
        /// Steps by 0.1 up to peak; enteredAmp is set directly and then shown.
        /// </summary>
        private void buttonAmpPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredAmp = enteredAmp + 0.1;
            if (enteredAmp > peak)
                enteredAmp = peak;
            textBoxAmplitude.Text = Convert.ToString(enteredAmp);
        }

        /// <summary>
        /// Steps down by 0.1, never below 0.
        /// </summary>
        private void buttonAmpMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredAmp = enteredAmp - 0.1;
            if (enteredAmp < 0)
                enteredAmp = 0;
            textBoxAmplitude.Text = Convert.ToString(enteredAmp);
        }

        /// <summary>
        /// Steps by 0.1 within plus or minus half of voltageRange.
        /// </summary>
        private void buttonOffPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredOffset = enteredOffset + 0.1;
            if (enteredOffset > arbSignalPlot.voltageRange / 2)
                enteredOffset = arbSignalPlot.voltageRange / 2;
            textBoxOffset.Text = Convert.ToString(enteredOffset);
        }

        private void buttonOffMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredOffset = enteredOffset - 0.1;
            if (enteredOffset < -arbSignalPlot.voltageRange / 2)
                enteredOffset = -arbSignalPlot.voltageRange / 2;
            textBoxOffset.Text = Convert.ToString(enteredOffset);
        }

        /// <summary>
        /// Adds one cycle, capped at enteredPoints/2 so a period keeps at least two samples;
        /// integer division caps 8193 points at 4096 cycles.
        /// </summary>
        private void buttonCyclesPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredCycles = enteredCycles + 1;
            if (enteredCycles > enteredPoints / 2)
                enteredCycles = enteredPoints / 2;
            textBoxCycles.Text = Convert.ToString(enteredCycles);
        }

        /// <summary>
        /// Floored at one cycle; the generators divide by cyclesPerPoint.
        /// </summary>
        private void buttonCyclesMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredCycles = enteredCycles - 1;
            if (enteredCycles < 1)
                enteredCycles = 1;
            textBoxCycles.Text = Convert.ToString(enteredCycles);
        }

        /// <summary>
        /// Steps one degree; rawPhase wraps from 360 back to 0 and a negative rawPhase maps to 360
        /// plus itself, so -90 gives enteredPhase 270. The box shows rawPhase with two decimals.
        /// </summary>
        private void buttonPhasePlus_Click(object sender, RoutedEventArgs e)
        {
            rawPhase = rawPhase + 1;
            if (rawPhase == 360)
                rawPhase = 0;
            if (rawPhase < 0)
                enteredPhase = 360 + rawPhase;
            else
                enteredPhase = rawPhase;
            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
        }

        /// <summary>
        /// Steps down one degree and wraps at -360 to 0: from 0 the box shows -1.00 and
        /// enteredPhase becomes 359.
        /// </summary>
        private void buttonPhaseMinus_Click(object sender, RoutedEventArgs e)
        {
            rawPhase = rawPhase - 1;
            if (rawPhase == -360)
                rawPhase = 0;
            if (rawPhase < 0)
                enteredPhase = 360 + rawPhase;
            else
                enteredPhase = rawPhase;
            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
        }

        /// <summary>
        /// Raises duty by one, then backs off while the low part of a span would get under one
        /// sample: with 50 points (100 - duty) * 50 &lt; 100 holds above 98, so duty stops at 98,
        /// and with 100 or more points the limit is 99. The enteredPoints &gt; 0 test keeps the
        /// loop from spinning on an empty span.
        /// </summary>
        private void buttonDutyPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredDuty++;
            while (enteredPoints > 0 && (100 - enteredDuty) * enteredPoints < 100)
                enteredDuty--;
            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
        }

        /// <summary>
        /// Lowers duty by one, then raises it while the high part would get under one sample: with
        /// 50 points duty stays at 2 or more, and with 100 or more points the floor is 1.
        /// </summary>
        private void buttonDutyMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredDuty--;
            while (enteredPoints > 0 && enteredDuty * enteredPoints < 100)
                enteredDuty++;
            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
        }

        /// <summary>
        /// Damping has no upper limit.
        /// </summary>
        private void buttonDampPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredDamp = enteredDamp + .1;
            textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
        }

        /// <summary>
        /// Damping floors at 0; at 0 the exponential shapes stay flat at their starting level.
        /// </summary>
        private void buttonDampMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredDamp = enteredDamp - .1;
            if (enteredDamp < 0)
                enteredDamp = 0;
            textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
        }
        /// <summary>
        /// Adds one zero crossing, capped at enteredPoints/2.
        /// </summary>
        private void buttonZeroPlus_Click(object sender, RoutedEventArgs e)
        {
            enteredZero = enteredZero + 1;
            if (enteredZero > enteredPoints / 2)
                enteredZero = enteredPoints / 2;
            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
        }

        /// <summary>
        /// Floored at 1, the lower bound getZeroCrossings also uses.
        /// </summary>
        private void buttonZeroMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredZero = enteredZero - 1;
            if (enteredZero < 1)
                enteredZero = 1;
            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
        }
        /// <summary>
        /// Runs on each timer.refresh event and acts on flags set outside this class;
        /// closeInsertWindow, the undo and redo flags, bringToFocusInsert, the two arbMath change
        /// flags and zeroInsertSignal are each cleared once acted on. Close returns normally, so
        /// the later checks still run in the same tick.
        /// </summary>
        public void update(object o, EventArgs sender)
        {
            // Closes when ArbitraryGenerator.arbGenActive is false or arbMath asked for it;
            // closeInsertWindow is cleared first so the request is handled once.
            if (ArbitraryGenerator.arbGenActive == false || arbMath.closeInsertWindow== true)
            {
                arbMath.closeInsertWindow = false;
                this.Close();
            }

            if (arbSignalPlot.undoIsDone == true || arbSignalPlot.redoIsDone == true)
                //doing an Undo or Redo should update the information present in the Start and End point and 
                //Points textboxes
            {
                // Clearing the flags after getSetup makes each undo or redo refresh the position
                // and span boxes exactly once.
                getSetup();
                arbSignalPlot.undoIsDone = false;
                arbSignalPlot.redoIsDone = false;
            }
            // Consumes the focus request and calls Focus on this window.
            if (arbSignalPlot.bringToFocusInsert==true)
            {
                arbSignalPlot.bringToFocusInsert = false;
                this.Focus();
            }
            // A change to the arbMath data, or a request to close its associated windows, resets
            // this window and then closes it.
            if (arbMath.arbMathDataHasChanged == true || arbMath.closeArbMathAssociatedWindow ==true)
            {
                arbMath.closeArbMathAssociatedWindow = false;
                arbMath.arbMathDataHasChanged = false;
                reset();
                this.Close();
            }
            // Zero request: selects combo index 0, the getDc case, and sets the offset to 0, so
            // getSetup writes amplitudeResolution/2 across the span; then arbSelectedSegment is
            // asked to redraw.
            if (arbMath.zeroInsertSignal == true)
            {
                comboBoxWaveform.SelectedIndex = 0;
                enteredOffset = 0;
                getSetup();
                arbSelectedSegment.resketch = true;
                arbMath.zeroInsertSignal = false;
            }
        }

        /// <summary>
        /// Every TextChanged handler follows this pattern: mark that the user is typing, then
        /// parse; invalid text only turns red, and the message box waits for Return.
        /// </summary>
        private void textBoxInitialPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getInitialPoint();
        }
        /// <summary>
        /// Parses the insert point. It is accepted when 0 &lt;= value and value + enteredPoints
        /// &lt;= arbDataSize: the box turns dark green, insertPoint is stored and getSetup
        /// regenerates. Otherwise the box turns red, and only on Return a message gives the valid
        /// range and the box is cleared.
        /// </summary>
        private void getInitialPoint()
        {
            if (memoryIsFull == false && textBoxInitialPoint.Text != "" && resetIsDone==true)
            {
                try
                {
                    int tempInitial = Convert.ToInt32(textBoxInitialPoint.Text);
                    // With arbDataSize 10000 and 8192 points, 0 to 1808 is accepted and 1809 is
                    // refused.
                    if (tempInitial >= 0 && tempInitial + enteredPoints <= arbSignalPlot.arbDataSize)
                    {
                        textBoxInitialPoint.Foreground = Brushes.DarkGreen;
                        insertPoint = tempInitial;
                        if (insertPoint < arbSignalPlot.arbDataSize)
                            memoryIsFull = false;
                        getSetup();
                    }
                    else
                    {
                        textBoxInitialPoint.Foreground = Brushes.Red;
                        if (initialPointIsPressed)
                        {
                            MessageBox.Show("For the insert point, \"" + textBoxInitialPoint.Text + "\"  is not a valid entry. Please enter a value between "
                                + Convert.ToString(0) + " and "
                                + Convert.ToString(arbSignalPlot.arbDataSize - enteredPoints) + ".");
                            // The box is left empty, which the guard above skips, so no value is
                            // stored.
                            textBoxInitialPoint.Text = "";
                        }
                    }
                }
                catch
                {
                    // Convert.ToInt32 throws on non-numeric or out-of-range text; that case is
                    // treated like a refused value.
                    textBoxInitialPoint.Foreground = Brushes.Red;
                    if (initialPointIsPressed)
                    {
                        MessageBox.Show("For the insert point, \"" + textBoxInitialPoint.Text + "\"  is not a valid entry. Please enter a value between "
                            + Convert.ToString(0) + " and "
                            + Convert.ToString(arbSignalPlot.arbDataSize-enteredPoints) + ".");
                        textBoxInitialPoint.Text = "";
                    }
                }
            }
        }
        /// <summary>
        /// Return re-runs the parser with initialPointIsPressed set, so only this path shows the
        /// message; the flag is cleared straight after. The other KeyDown handlers work the same
        /// way.
        /// </summary>
        private void textBoxInitialPoint_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                initialPointIsPressed = true;
                getInitialPoint();
                initialPointIsPressed = false;
            }
        }

        private void textBoxPoints_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getPoints();
        }
        /// <summary>
        /// Parses the span length: accepted when positive and the span still ends at or before
        /// arbDataSize; on Return with refused text the box reverts to the last accepted
        /// enteredPoints.
        /// </summary>
        private void getPoints()
        {
            if (memoryIsFull == false && textBoxPoints.Text != ""&&resetIsDone==true)
            {
                try
                {
                    int tempPoints = Convert.ToInt32(textBoxPoints.Text);
                    // With insertPoint 2000 and arbDataSize 10000, up to 8000 points are accepted.
                    if (tempPoints > 0 && tempPoints + insertPoint <= arbSignalPlot.arbDataSize)
                    {
                        textBoxPoints.Foreground = Brushes.DarkGreen;
                        enteredPoints = tempPoints;
                        getSetup();
                    }
                    else
                    {
                        textBoxPoints.Foreground = Brushes.Red;
                        if (PointsIsPressed)
                        {
                            MessageBox.Show("For the  number of points, \"" + textBoxPoints.Text + "\"  is not a valid entry. Please enter a value between twice the number of the cycles,"
                                + Convert.ToString(2 * enteredCycles) + ", and "
                                + Convert.ToString(arbSignalPlot.arbDataSize-insertPoint) + ".");
                            textBoxPoints.Text = Convert.ToString(enteredPoints);
                        }
                    }
                }
                catch
                {
                    textBoxPoints.Foreground = Brushes.Red;
                    if (PointsIsPressed)
                    {
                        MessageBox.Show("For the  number of points, \"" + textBoxPoints.Text + "\"  is not a valid entry. Please enter a value between twice the number of the cycles,"
                            + Convert.ToString(2 * enteredCycles) + ", and "
                            + Convert.ToString(arbSignalPlot.arbDataSize-insertPoint) + ".");
                        textBoxPoints.Text = Convert.ToString(enteredPoints);
                    }
                }
            }
        }
        private void textBoxPoints_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                PointsIsPressed = true;
                getPoints();
                PointsIsPressed = false;
            }
        }
        private void textBoxAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getAmplitude();
        }
        /// <summary>
        /// Parses amplitude: accepted in 0..voltageRange and stored as enteredAmp, which getSetup
        /// scales against peak.
        /// </summary>
        private void getAmplitude()
        {
            if (textBoxAmplitude.Text != "" && textBoxAmplitude.Text != "."&&resetIsDone==true)
            {
                // Built before parsing so both the range path and the parse-failure path can show
                // it; it quotes peak as the upper bound.
                string message = "For the amplitude, \"" + textBoxAmplitude.Text + "\"  is not a valid entry. Please enter a value between"
                                    + Convert.ToString(0) + " and +"
                                    + string.Format("{0:0.00}", peak) + ".";
                double tempAmplitude;
                try
                {
                    tempAmplitude = Convert.ToDouble(textBoxAmplitude.Text);
                    if (tempAmplitude <= arbSignalPlot.voltageRange && tempAmplitude >= 0)
                    {
                        textBoxAmplitude.Foreground = Brushes.DarkGreen;
                        enteredAmp = tempAmplitude;
                        getSetup();
                    }
                    else
                    {
                        textBoxAmplitude.Foreground = Brushes.Red;
                        if (amplitudeIspressed)
                        {
                            MessageBox.Show(message, this.Title);
                            textBoxAmplitude.Text = Convert.ToString(enteredAmp);
                        }
                    }
                }
                catch
                {
                    textBoxAmplitude.Foreground = Brushes.Red;
                    if (amplitudeIspressed)
                    {
                        MessageBox.Show(message, this.Title);
                        textBoxAmplitude.Text = Convert.ToString(enteredAmp);
                    }
                }
            }
        }
        private void textBoxAmplitude_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                amplitudeIspressed = true;
                getAmplitude();
                amplitudeIspressed = false;
            }
        }
        private void textBoxOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getOffset();
        }
        /// <summary>
        /// Parses the offset: accepted while its magnitude is at most peak; the rest of the
        /// handling matches the amplitude parser.
        /// </summary>
        private void getOffset()
        {
            if (textBoxOffset.Text != "" && textBoxOffset.Text != "-" &&
                textBoxOffset.Text !="." && textBoxOffset.Text !="-."&&resetIsDone==true)
            {
                try
                {
                    double tempOffset = Convert.ToDouble(textBoxOffset.Text);
                    if (Math.Abs(tempOffset) <= peak)
                    {
                        textBoxOffset.Foreground = Brushes.DarkGreen;
                        enteredOffset = tempOffset;
                        getSetup();
                    }
                    else
                    {
                        textBoxOffset.Foreground = Brushes.Red;
                        if (offsetIsPressed)
                        {
                            MessageBox.Show("For the Offset, \"" + textBoxOffset.Text + "\"  is not a valid entry. Please enter a value between -"
                                + Convert.ToString(peak) + " and +" + Convert.ToString(peak) + ".");
                            textBoxOffset.Text = Convert.ToString(enteredOffset);
                        }
                    }
                }
                catch
                {
                    textBoxOffset.Foreground = Brushes.Red;
                    if (offsetIsPressed)
                    {
                        MessageBox.Show("For the Offset, \"" + textBoxOffset.Text + "\"  is not a valid entry. Please enter a value between -"
                            + Convert.ToString(peak) + " and +" + Convert.ToString(peak) + ".");
                        textBoxOffset.Text = Convert.ToString(enteredOffset);
                    }
                }
            }
        }
        private void textBoxOffset_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                offsetIsPressed = true;
                getOffset();
                offsetIsPressed = false;
            }
        }

        private void textBoxCycles_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getCycles();
        }
        /// <summary>
        /// Parses cycles; on Return with refused text the box reverts to enteredCycles.
        /// </summary>
        private void getCycles()
        {
            if (textBoxCycles.Text != ""&&resetIsDone==true)
            {
                try
                {
                    int tempCycles = Convert.ToInt32(textBoxCycles.Text);
                    // At least one cycle is required. Cycles are capped at half the points, so a
                    // period is at least two samples.
                    if (tempCycles >= 1 && tempCycles <= enteredPoints / 2)
                    {
                        textBoxCycles.Foreground = Brushes.DarkGreen;
                        enteredCycles = tempCycles;
                        getSetup();
                    }
                    else
                    {
                        textBoxCycles.Foreground = Brushes.Red;
                        if (cyclesIsPressed)
                        {
                            MessageBox.Show("For the Cycles, \"" + textBoxCycles.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                                + Convert.ToString(enteredPoints / 2) + ".");
                            textBoxCycles.Text = Convert.ToString(enteredCycles);
                        }
                    }
                }
                catch
                {
                    textBoxCycles.Foreground = Brushes.Red;
                    if (cyclesIsPressed)
                    {
                        MessageBox.Show("For the Cycles, \"" + textBoxCycles.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                                + Convert.ToString(enteredPoints / 2) + ".");
                        textBoxCycles.Text = Convert.ToString(enteredCycles);
                    }
                }
            }
        }
        private void textBoxCycles_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                cyclesIsPressed = true;
                getCycles();
                cyclesIsPressed = false;
            }
        }
        private void textBoxPhase_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getPhase();
        }
        /// <summary>
        /// Parses phase in degrees, accepting -360..360; rawPhase keeps the entry and enteredPhase
        /// folds negatives, so -45 becomes 315.
        /// </summary>
        private void getPhase()
        {
            if (textBoxPhase.Text != ""&&resetIsDone==true)
            {
                try
                {
                    double tempPhase = Convert.ToDouble(textBoxPhase.Text);
                    if (tempPhase >= -360 && tempPhase <= 360)
                    {
                        textBoxPhase.Foreground = Brushes.DarkGreen;
                        rawPhase = tempPhase;
                        if (rawPhase < 0)
                            enteredPhase = 360 + rawPhase;
                        else
                            enteredPhase = rawPhase;
                        getSetup();
                    }
                    else
                    {
                        textBoxPhase.Foreground = Brushes.Red;
                        if (phaseIsPressed)
                        {
                            MessageBox.Show("For the phase, \"" + textBoxPhase.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(-360) + " and "
                                + Convert.ToString(360) + ".");
                            // Reverts to rawPhase in the same two-decimal form the step buttons
                            // use.
                            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                        }
                    }
                }
                catch
                {
                    textBoxPhase.Foreground = Brushes.Red;
                    if (phaseIsPressed)
                    {
                        MessageBox.Show("For the phase, \"" + textBoxPhase.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(-360) + " and +"
                                   + Convert.ToString(360) + ".");
                        textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                    }
                }
            }
        }
        private void textBoxPhase_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                phaseIsPressed = true;
                getPhase();
                phaseIsPressed = false;
            }
        }
        private void textBoxDutyCycle_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getDutyCycle();
        }
        /// <summary>
        /// Parses the duty cycle as a whole percent from 1 to 99.
        /// </summary>
        private void getDutyCycle()
        {
            if (textBoxDutyCycle.Text != ""&&resetIsDone==true)
            {
                try
                {
                    int tempDuty = Convert.ToInt32(textBoxDutyCycle.Text);
                    if (tempDuty > 0 && tempDuty < 100)
                    {
                        textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                        enteredDuty = tempDuty;
                        getSetup();
                    }
                    else
                    {
                        textBoxDutyCycle.Foreground = Brushes.Red;
                        if (dutyCyclesIsPressed)
                        {
                            MessageBox.Show("For the duty cycle, \"" + textBoxDutyCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                                + Convert.ToString(99) + ".");
                            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                        }
                    }
                }
                catch
                {
                    textBoxDutyCycle.Foreground = Brushes.Red;
                    if (dutyCyclesIsPressed)
                    {
                        MessageBox.Show("For the duty cycle, \"" + textBoxDutyCycle.Text + "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                                + Convert.ToString(99) + ".");
                        textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                    }
                }
            }
        }
        private void textBoxDutyCycle_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                dutyCyclesIsPressed = true;
                getDutyCycle();
                dutyCyclesIsPressed = false;
            }
        }

        private void textBoxDampingFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getDampingFactor();
        }
        /// <summary>
        /// Parses damping: any value of 0 or more, with "-", "." and "-." skipped while typing; a
        /// negative number gets its own message.
        /// </summary>
        private void getDampingFactor()
        {
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text !="-"&&
                textBoxDampingFactor.Text !="." && textBoxDampingFactor.Text !="-."
                &&resetIsDone==true)
            {
                 
                try
                {
                    double tempDamp= Convert.ToDouble(textBoxDampingFactor.Text);
                    if (tempDamp >= 0 )
                    {
                        textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                        enteredDamp = tempDamp;
                        getSetup();
                    }
                    else
                    {
                        textBoxDampingFactor.Foreground = Brushes.Red;
                        if (dampingFactorIsPressed)
                        {
                            MessageBox.Show("Please enter a positive value For the damping factor.");
                            textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
                        }
                    }
                }
                catch
                {
                    textBoxDampingFactor.Foreground = Brushes.Red;
                    if (dampingFactorIsPressed)
                    {
                        MessageBox.Show("For the damping factor, \"" + textBoxDampingFactor.Text + "\"  is not a valid entry.");
                        textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
                    }
                }
            }
        }
        private void textBoxDampingFactor_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                dampingFactorIsPressed = true;
                getDampingFactor();
                dampingFactorIsPressed = false;
            }
        }
        private void textBoxZeroCrossings_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getZeroCrossings();
        }
        /// <summary>
        /// Parses zero crossings: accepted from 1 up to but not including enteredPoints/2, so with
        /// 8192 points 4095 is the largest.
        /// </summary>
        private void getZeroCrossings()
        {
            if (textBoxZeroCrossings.Text != ""&&resetIsDone==true)
            {
                try
                {
                    int tempZero = Convert.ToInt32(textBoxZeroCrossings.Text);
                    if (tempZero >= 1 && tempZero < enteredPoints / 2)
                    {
                        textBoxZeroCrossings.Foreground = Brushes.DarkGreen;
                        enteredZero = tempZero;
                        getSetup();
                    }
                    else
                    {
                        textBoxZeroCrossings.Foreground = Brushes.Red;
                        if (zeroCrossingsIsPressed)
                        {
                            MessageBox.Show("For the zero crossings, " + textBoxZeroCrossings.Text + "  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                            + Convert.ToString(enteredPoints / 2) + ".");
                            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                        }
                    }
                }
                catch
                {
                    textBoxZeroCrossings.Foreground = Brushes.Red;
                    if (zeroCrossingsIsPressed)
                    {
                        MessageBox.Show("For the zero crossings, " + textBoxZeroCrossings.Text + "  is not a valid entry. Please enter a value between " + Convert.ToString(1) + " and "
                            + Convert.ToString(enteredPoints / 2) + ".");
                        textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                    }
                }
            }
        }
        private void textBoxZeroCrossings_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                zeroCrossingsIsPressed = true;
                getZeroCrossings();
                zeroCrossingsIsPressed = false;
            }
        }

        /// <summary>
        /// Any change of waveform type regenerates the segment and enables the parameter boxes that
        /// type uses.
        /// </summary>
        private void comboBoxWaveform_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            getSetup();
        }
        /// <summary>
        /// Central refresh: unless memory is full, converts the entered values to sample units,
        /// rewrites the position and span boxes and labels, runs the generator for the selected
        /// combo index, rebuilds the preview, and enables or blanks each parameter box and its step
        /// buttons to match that generator.
        /// </summary>
        private void getSetup()
        {
            // With memory full the inputs are disabled and nothing is regenerated; the buffer
            // keeps its last contents.
            if (memoryIsFull == true)
            {
                textBoxInitialPoint.Foreground = Brushes.Red;
                textBoxPoints.IsEnabled = false;
                textBoxOffset.IsEnabled = false;
                textBoxAmplitude.IsEnabled = false;
                textBoxCycles.IsEnabled = false;
                textBoxDampingFactor.IsEnabled = false;
                textBoxPhase.IsEnabled = false;
                textBoxZeroCrossings.IsEnabled = false;
                textBoxDutyCycle.IsEnabled = false;
            }
            else
            {
                textBoxInitialPoint.Foreground = Brushes.DarkGreen;
                // In arbMath mode the span is read again from arbMath on every pass, so its bounds
                // override anything entered here.
                if (!arbMath.opratingWaveformWindowIsAdded)
                    textBoxPoints.IsEnabled = true;
                else
                {
                    enteredPoints = arbMath.finalMemoryPoint - arbMath.initialMemoryPoint + 1;
                    insertPoint = arbMath.initialMemoryPoint;
                }
                textBoxOffset.IsEnabled = true;
                // Half swing in counts, amplitudeResolution/2 times enteredAmp/peak: with
                // amplitudeResolution 4096 and enteredAmp half of peak, 2048 * 0.5 gives 1024
                // counts.
                amplitude = arbSignalPlot.amplitudeResolution / 2 * (enteredAmp * 1.0 / peak);
                // Cycles per sample: 4 cycles over 8192 points give 1/2048, so the generators,
                // which use 1/cyclesPerPoint as the period, see 2048 samples per period.
                cyclesPerPoint = enteredCycles * 1.0 / enteredPoints;
                // Degrees to radians; 90 degrees gives pi/2.
                phase = enteredPhase * Math.PI / 180;
                // Scaled by the full amplitudeResolution per peak, then shifted to mid-scale: with
                // amplitudeResolution 4096, peak 10 and enteredOffset 1, (int)409.6 is 409, plus
                // 2048 gives 2457.
                offset = (int)(arbSignalPlot.amplitudeResolution * (enteredOffset * 1.0 / peak)) + arbSignalPlot.amplitudeResolution / 2;
                // The position and span boxes are rewritten on every pass; only the parameter
                // boxes below honour textShouldNotBeReEntered.
                textBoxInitialPoint.Text = Convert.ToString(arbInsertWindow.insertPoint);
                textBoxPoints.Text = Convert.ToString(enteredPoints);
                if (textShouldNotBeReEntered == false)
                    textBoxOffset.Text = Convert.ToString(enteredOffset);
                labelMemorySpan.Content = "Memory Span = " + Convert.ToString(enteredPoints);
                // Span duration: points divided by editedSignalsamplingrate gives seconds, times
                // 1000000 gives microseconds; 8192 points at 100000000 samples per second show
                // 81.92us.
                double interval = (1.0 * enteredPoints / arbSignalPlot.editedSignalsamplingrate);
                interval = (double)1000000 * interval;
                labeldeltaTime.Content = "Time Span = " + string.Format("{0:0.00}", interval) + "us";
                // Index to generator: 0 getDc, 1 getSine, 2 getSquare, 3 getTriangle, 4
                // getRampRising, 5 getRampFalling, 6 getSinc, 7 getCardiac, 8 getExpRising, 9
                // getExpFalling, 10 getNoise. Each case also sets which parameter boxes apply; an
                // index outside 0..10 runs no generator, but the preview is still rebuilt from the
                // buffer.
                switch (comboBoxWaveform.SelectedIndex)
                {
                    case 0:
                        // DC uses only the offset, so every other parameter box is disabled.
                        getDc(); textBoxAmplitude.IsEnabled = false; textBoxCycles.IsEnabled = false; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = false; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 1:
                        getSine(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 2:
                        getSquare(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = true;
                        break;
                    case 3:
                        getTriangle(); textBoxOffset.IsEnabled = true; textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = true;
                        break;
                    case 4:
                        getRampRising(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 5:
                        getRampFalling(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 6:
                        getSinc(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = true; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 7:
                        getCardiac(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 8:
                        getExpRising(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = true;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 9:
                        getExpFalling(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = true; textBoxDampingFactor.IsEnabled = true;
                        textBoxPhase.IsEnabled = true; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 10:
                        // Noise uses only amplitude and offset.
                        getNoise(); textBoxAmplitude.IsEnabled = true; textBoxCycles.IsEnabled = false; textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = false; textBoxZeroCrossings.IsEnabled = false; textBoxDutyCycle.IsEnabled = false;
                        break;
                }

                // Runs after the generator so the preview reflects the new samples.
                getNewWave();
                //disabled setting

                if (textBoxAmplitude.IsEnabled == true)
                {
                    // For each enabled box the stored value is written back unless the user is
                    // typing, and its step buttons get the normal brush.
                    if (textShouldNotBeReEntered == false)
                        textBoxAmplitude.Text = Convert.ToString(enteredAmp);
                    buttonAmpMinus.IsEnabled = true; buttonAmpPlus.IsEnabled = true;
                    buttonAmpMinus.Background = paint.getBrush(); buttonAmpPlus.Background = paint.getBrush();
                }
                else
                {
                    // A disabled box is blanked and its step buttons are disabled and painted with
                    // the off brush.
                    textBoxAmplitude.Text = "";
                    buttonAmpMinus.IsEnabled = false; buttonAmpPlus.IsEnabled = false;
                    buttonAmpMinus.Background = paint.getOffBrush(); buttonAmpPlus.Background = paint.getOffBrush();
                }

                if (textBoxCycles.IsEnabled == true)
                {
                    if (textShouldNotBeReEntered == false)
                        textBoxCycles.Text = Convert.ToString(enteredCycles);
                    buttonCyclesMinus.IsEnabled = true; buttonCyclesPlus.IsEnabled = true;
                    buttonCyclesMinus.Background = paint.getBrush(); buttonCyclesPlus.Background = paint.getBrush();
                }
                else
                {
                    textBoxCycles.Text = "";
                    buttonCyclesMinus.IsEnabled = false; buttonCyclesPlus.IsEnabled = false;
                    buttonCyclesMinus.Background = paint.getOffBrush(); buttonCyclesPlus.Background = paint.getOffBrush();
                }

                if (textBoxDampingFactor.IsEnabled == true)
                {
                    if (textShouldNotBeReEntered == false)
                        textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
                    buttonDampMinus.IsEnabled = true; buttonDampPlus.IsEnabled = true;
                    buttonDampMinus.Background = paint.getBrush(); buttonDampPlus.Background = paint.getBrush();
                }
                else
                {
                    textBoxDampingFactor.Text = "";
                    buttonDampMinus.IsEnabled = false; buttonDampPlus.IsEnabled = false;
                    buttonDampMinus.Background = paint.getOffBrush(); buttonDampPlus.Background = paint.getOffBrush();
                }

                if (textBoxPhase.IsEnabled == true)
                {
                    if (textShouldNotBeReEntered == false)
                        textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                    buttonPhasePlus.IsEnabled = true; buttonPhaseMinus.IsEnabled = true;
                    buttonPhasePlus.Background = paint.getBrush(); buttonPhaseMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxPhase.Text = "";
                    buttonPhasePlus.IsEnabled = false; buttonPhaseMinus.IsEnabled = false;
                    buttonPhasePlus.Background = paint.getOffBrush(); buttonPhaseMinus.Background = paint.getOffBrush();
                }

                if (textBoxZeroCrossings.IsEnabled == true)
                {
                    if (textShouldNotBeReEntered == false)
                        textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                    buttonZeroPlus.IsEnabled = true; buttonZeroMinus.IsEnabled = true;
                    buttonZeroPlus.Background = paint.getBrush(); buttonZeroMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxZeroCrossings.Text = "";
                    buttonZeroPlus.IsEnabled = false; buttonZeroMinus.IsEnabled = false;
                    buttonZeroPlus.Background = paint.getOffBrush(); buttonZeroMinus.Background = paint.getOffBrush();
                }

                if (textBoxDutyCycle.IsEnabled == true)
                {
                    if (textShouldNotBeReEntered == false)
                        textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                    buttonDutyPlus.IsEnabled = true; buttonDutyMinus.IsEnabled = true;
                    buttonDutyPlus.Background = paint.getBrush(); buttonDutyMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxDutyCycle.Text = "";
                    buttonDutyPlus.IsEnabled = false; buttonDutyMinus.IsEnabled = false;
                    buttonDutyPlus.Background = paint.getOffBrush(); buttonDutyMinus.Background = paint.getOffBrush();
                }
            }
            // Cleared on every exit path, the full-memory one included, so the next getSetup not
            // caused by typing rewrites the boxes again.
            textShouldNotBeReEntered = false;
        }
        /// <summary>
        /// Writes the counts value of offset, clamped to 0..amplitudeResolution-1, across the whole
        /// span.
        /// </summary>
        private void getDc()
        {
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = offset;
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Sample n of the span is (int)(amplitude * sin(2*pi*cyclesPerPoint*n + phase)) + offset,
        /// built in a local array and then clamped into the buffer.
        /// </summary>
        private void getSine()
        {
            int[] sine = new int[enteredPoints];
            double twoPiCycles = 2 * Math.PI * cyclesPerPoint;
            for (int i = 0; i < enteredPoints; i++)
                sine[i] =(int)(amplitude*Math.Sin(twoPiCycles * i + phase))+offset;
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // Stops once i passes arbDataSize - 2, so index arbDataSize - 1 keeps whatever it
                // held.
                if (i > (arbSignalPlot.arbDataSize - 2)) return;
                arbSignalPlot.signalbeingInserted[i] = sine[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Two-level wave: within each period of 1/cyclesPerPoint samples, positions before
        /// halfPeriod get offset + amplitude and the rest offset - amplitude, after shifting by the
        /// phase in samples.
        /// </summary>
        private void getSquare()
        {
            int[] square = new int[enteredPoints];
            // Length of the high part in samples, duty percent of a period: duty 50 on a
            // 2048-sample period gives 1024. It is at least 1 so a very short period still has a
            // high sample.
            double halfPeriod = ((double)enteredDuty) /((double) 100 * cyclesPerPoint);
            if (halfPeriod < 1)
                halfPeriod = 1; 
            // Phase as a sample shift, phase/(2*pi) of a period: pi/2 on a 2048-sample period is
            // 512 samples.
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            int flag = 1;
            for (int i = 0; i < enteredPoints; i++)
            {
                // Fractional position in the period: with shift 512, period 2048 and high length
                // 1024, i = 600 gives 1112, which is low, and i = 1600 gives 2112 mod 2048 = 64,
                // which is high.
                if ((i + phaseInDataSamples) % (1/cyclesPerPoint)>= halfPeriod)
                    flag = -1;
                else
                    flag = 1;
                // Out-of-range values are clamped when copied into the buffer below.
                square[i] = (int)(flag *amplitude)+offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // Returns once i reaches arbDataSize, so no index from arbDataSize on is written.
                if (i > (arbSignalPlot.arbDataSize - 1)) return;
                arbSignalPlot.signalbeingInserted[i] = square[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Builds a sin(x)/x kernel of enteredPoints/enteredCycles samples mirrored about its
        /// centre, rotates it by the phase, lowers it so its smallest right-side value is zero,
        /// rescales and offsets it by fixed factors, then repeats the kernel across the span.
        /// </summary>
        private void getSinc()
        {
            // One cycle with 8192 points becomes 8193; at insertPoint 0 with arbDataSize 8192 that
            // no longer fits and the next step sets 8191. enteredPoints is the shared static, so
            // the change persists, and the points box and labels written earlier in getSetup show
            // it on the next pass.
            if (enteredCycles == 1 && enteredPoints % 2 == 0)//sinc is centric, so odd # of Points guarantees data
                //isn't cut off
                enteredPoints += 1;
            // Bumping to odd can pass the end of memory; one is taken off the remaining space to
            // come back under it.
            if (insertPoint + enteredPoints > arbSignalPlot.arbDataSize)
                enteredPoints = arbSignalPlot.arbDataSize - insertPoint - 1;//maintains odd #
            // Each cycle gets its own sinc kernel of points/cycles samples. If cycles is zero this
            // division throws; getCycles accepts only one or more.
            int sincArrayPoints =  enteredPoints/enteredCycles;
            // Fewer points than cycles would give an empty kernel; one sample is the minimum.
            if (sincArrayPoints == 0)
                sincArrayPoints = 1;
            // An odd length has one centre sample and equal halves: for 8193, halfPoint is 4096
            // and the mirror loop fills indices 0 to 8192 exactly.
            if (sincArrayPoints % 2 == 0)//sinc is centric, so odd # of Points guarantees data
                //isn't cut off
                sincArrayPoints += 1;
            int[] halfSinc = new int[sincArrayPoints];//saves computation time by using side symmetry
            int[] cutOffSinc = new int[sincArrayPoints];
            int[] sinc = new int[enteredPoints];
            // Radians per sample chosen so each half reaches about enteredZero * pi, giving
            // enteredZero zero crossings per side: with 8193 samples and 10 crossings, 4096 steps
            // of about 0.00767 reach about 31.4.
            double zeroDataSpace = 2 * Math.PI * enteredZero / sincArrayPoints;
            int halfPoint = sincArrayPoints / 2;
            int amp = (int)amplitude + offset;
            int muchHalfPoint = halfPoint + 1;
            halfSinc[halfPoint] = amp; //because of L'Hospital's rule for the limit sinx/x
            // i runs from 1 to halfPoint inclusive, writing the right half and copying each value
            // to the mirrored left index.
            for (int i = 1; i < muchHalfPoint; i++)
            {
                double temp = i * zeroDataSpace;
                halfSinc[halfPoint + i] = (int)((amplitude * Math.Sin(temp) / temp)+offset);
                halfSinc[halfPoint - i] = halfSinc[i + halfPoint];
            }
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);//converts phase in radians to 
            //data samples to perform data shifting
            int phaseIntInDataSamples = (int)phaseInDataSamples;
            // Cyclic rotation by the phase shift; the shift is never negative because enteredPhase
            // stays in 0..360, so the modulo index stays within the kernel.
            for (int i = 0; i < sincArrayPoints; i++)
                cutOffSinc[i] = halfSinc[(i + phaseIntInDataSamples) % sincArrayPoints];
            for (int i = 0; i < sincArrayPoints; i++)
                halfSinc[i] = cutOffSinc[i];
            // Smallest value on the right side from index halfPoint+1 to sincArrayPoints-2, taken
            // after rotation; subtracting it puts that low at zero before scaling.
            int cutBackAmp = arbSignalPlot.amplitudeResolution;
            for (int i = 1; i < halfPoint; i++)
            {
                if (halfSinc[i + halfPoint] < cutBackAmp)
                    cutBackAmp = halfSinc[i + halfPoint];
            }
            // After subtracting cutBackAmp, each sample is multiplied by a fixed factor and
            // shifted by this bias, which depends on offset and amplitude.
            double bias = offset-.364*amplitude;
            for (int i = 0; i < sincArrayPoints; i++)
            {
                halfSinc[i] = halfSinc[i] - cutBackAmp;
                halfSinc[i] = (int)(halfSinc[i] * 1.643+bias);
            }
            // Repeats the kernel over the span by index modulo its length, giving about
            // enteredCycles copies.
            for (int i = 0; i < enteredPoints; i++)
                sinc[i] = halfSinc[i % (sincArrayPoints)];
            // This loop has no end-of-memory test; the span was pulled back under arbDataSize
            // above.
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = sinc[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Builds one beat as a sequence of segments around the offset baseline, rotates it by the
        /// phase, shifts its minimum to zero, rescales and offsets it by fixed factors, then
        /// repeats the beat over the span.
        /// </summary>
        private void getCardiac()
        {
            // One cardiac beat covers points/cycles samples, rounded up to an even count. This
            // also divides by enteredCycles, which getCycles keeps at one or more.
            int cardiacPoints = enteredPoints / enteredCycles;
            if (cardiacPoints == 0)
                cardiacPoints = 1;
            // Even beat length of at least 2: 8193 points and 2 cycles give 4096, while 1 point
            // and 1 cycle give 1, then 2.
            if (cardiacPoints % 2 == 1)
                cardiacPoints += 1;
            int[] cardiac = new int[cardiacPoints];
            int[] cutOffCardiac = new int[cardiacPoints];
            int[] cardiacArray = new int[enteredPoints];
            // Segment boundaries as fractions of the beat, truncated to sample indices; for a
            // 1000-sample beat they fall near 150, 350, 400, 450, 500, 550, 600, 650 and 850.
            int p = (int)(.15 * cardiacPoints), qb = (int)(.35 * cardiacPoints), qt = (int)(.4 * cardiacPoints), qr = (int)(.45 * cardiacPoints);
            int r = (int)(.5 * cardiacPoints), sr = (int)(.55 * cardiacPoints), st = (int)(.6 * cardiacPoints), sb = (int)(.65 * cardiacPoints), t = (int)(.85 * cardiacPoints);
            // Relative heights, each multiplied by amplitude in the segments below.
            double pH = 0.1, rH = 0.07, sH = 0.15, tH = 0.2;
            for (int i=0;i<cardiacPoints;i++)
            {
                //initiate
                cardiac[i] = offset;
                // Hump from about 0.15 to 0.35 of the beat, up to 2 * pH * amplitude; sin(pi * (1
                // - t)^0.8) peaks near t = 0.58 rather than midway.
                if (i >= p && i < qb)
                {
                    // temp runs from 0 toward, but not reaching, 1 because the divisor is one more
                    // than the segment length.
                    double temp = ((double)(i -p)) / (qb -p + 1);
                    cardiac[i] += (int)(pH * 2 * amplitude * Math.Sin(Math.PI * Math.Pow(1 - temp, .8)));//p-wave
                }
                else if (i >= qt && i < qr)
                {
                    // From 0.40 to 0.45: a straight drop from the baseline to -rH * amplitude.
                    double temp = ((double)(i - qt)) / (qr - qt + 1);
                    cardiac[i] += (int)(-rH * amplitude * temp);//q-wave
                }
                else if (i >= qr && i < r)
                {
                    // From 0.45 to 0.50: a straight rise from -rH * amplitude to about +amplitude.
                    double temp = ((double)(i - qr)) / (r - qr + 1);
                    cardiac[i] += (int)((1 + rH) * amplitude * temp - rH * amplitude);//q-wave
                }
                else if (i >= r && i < sr)
                {
                    // From 0.50 to 0.55: a straight fall from amplitude to -sH * amplitude.
                    double temp = ((double)(i - r)) / (sr - r + 1);
                    cardiac[i] += (int)((1 + sH) * amplitude * (1 - temp) - sH * amplitude);//r-wave
                }
                else if (i >= sr && i < st)
                {
                    // From 0.55 to 0.60: back from -sH * amplitude toward the baseline. The
                    // stretches 0.35 to 0.40, 0.60 to 0.65 and outside 0.15 to 0.85 stay at
                    // offset.
                    double temp = ((double)(i - sr)) / (st - sr + 1);
                    cardiac[i] += (int)(-sH * amplitude * (1 - temp));//s-wave
                }
                else if (i >= sb && i < t)
                {
                    // From 0.65 to 0.85: a second lopsided hump up to tH * amplitude.
                    double temp = ((double)(i - sb)) / (t - sb + 1);
                    cardiac[i] += (int)(tH * amplitude * Math.Sin(Math.PI * Math.Pow(1 - temp, .8)));//t-wave
                }
            }
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);//converts phase in radians to 
            //data samples to perform data shifting
            int phaseIntInDataSamples = (int)phaseInDataSamples;
            // Same cyclic phase rotation as getSinc; the shift is non-negative, so the modulo
            // index stays within the beat.
            for (int i = 0; i < cardiacPoints; i++)
                cutOffCardiac[i] = cardiac[(i + phaseIntInDataSamples) % cardiacPoints];
            for (int i = 0; i < cardiacPoints; i++)
                cardiac[i] = cutOffCardiac[i];
            // Unlike getSinc, the minimum is taken over the whole beat, which is the deepest dip
            // of the segments above, about offset - 0.15 * amplitude.
            int cutBackAmp = arbSignalPlot.amplitudeResolution;
            for (int i = 0; i < cardiacPoints; i++)
            {
                if (cardiac[i] < cutBackAmp)
                    cutBackAmp = cardiac[i];
            }
            // After subtracting that minimum, each sample is multiplied by a fixed factor and
            // shifted by this bias, which depends on offset and amplitude.
            double bias = offset -.276 * amplitude;
            for (int i = 0; i < cardiacPoints; i++)
            {
                cardiac[i] = cardiac[i] - cutBackAmp;
                cardiac[i] = (int)(cardiac[i] * 1.7393 + bias);
            }
            // Tiles the beat over the span by index modulo its length.
            for (int i = 0; i < enteredPoints; i++)
                cardiacArray[i] = cardiac[i % (cardiacPoints)];
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = cardiacArray[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Triangle with an adjustable rise: over halfPeriod samples it climbs from offset -
        /// amplitude to offset + amplitude, then falls back over the rest of the period.
        /// </summary>
        private void getTriangle()
        {
            int[] triangle = new int[enteredPoints];
            // Rise length is duty percent of a period, at least 1.
            double halfPeriod = ((double)enteredDuty) / (100*cyclesPerPoint);
            if (halfPeriod < 1)
                halfPeriod = 1;
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            int halfPeriodInt = (int)halfPeriod;
            // Fall length is the period minus the whole rise, truncated: a 2048-sample period with
            // 25% duty gives a 512-sample rise and a 1536-sample fall.
            int flippedHalfPeriodInt = (int)((1 / cyclesPerPoint) - halfPeriodInt);
            // Slopes in counts per sample: amplitude 2048 over a 512-sample rise is 8, over a
            // 1536-sample fall about 2.67.
            double m1 = 2 * amplitude / halfPeriodInt;
            double m2 = 2 * amplitude / flippedHalfPeriodInt;
            for (int i = 0; i < enteredPoints; i++)
            {
                // Whole-sample position within the period after the phase shift.
                int x = (int)((i + phaseInDataSamples) % (1 / cyclesPerPoint));
                if (x < halfPeriod)
                    triangle[i] = (int)(m1 *x - amplitude+offset);
                else
                    triangle[i] = (int)(amplitude- (x-halfPeriodInt)*m2 + offset);

            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = triangle[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Sawtooth rising from offset - amplitude toward offset + amplitude over each period, then
        /// jumping back.
        /// </summary>
        private void getRampRising()
        {
            int[] ramp = new int[enteredPoints];
            // halfPeriod here holds the whole period, truncated to samples.
            int halfPeriod = (int)(1/cyclesPerPoint);
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            double m = 2 * amplitude/ halfPeriod;
            for (int i = 0; i < enteredPoints; i++)
            {
                int x = (int)((i + phaseInDataSamples) % (1 / cyclesPerPoint));
                // x reaches halfPeriod only for the fractional end of a non-whole period: with a
                // period of 3.5, i = 3 gives x = 3 and that sample gets offset.
                if (x < halfPeriod)
                    ramp[i] = (int)(m * x - amplitude + offset);
                else
                    ramp[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = ramp[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Mirror of getRampRising: starts at offset + amplitude and falls toward offset -
        /// amplitude each period.
        /// </summary>
        private void getRampFalling()
        {
            int[] ramp = new int[enteredPoints];
            int halfPeriod = (int)(1/cyclesPerPoint);
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            double m = 2 * amplitude / halfPeriod;
            for (int i = 0; i < enteredPoints; i++)
            {
                int x = (int)((i + phaseInDataSamples) % (1 / cyclesPerPoint));
                if (x < halfPeriod)
                    ramp[i] = (int)(-m * x + amplitude + offset);
                else
                    ramp[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = ramp[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Exponential rise per period, 2 * amplitude * (1 - e^(-x * enteredDamp)) + offset -
        /// amplitude: it starts at offset - amplitude and approaches offset + amplitude.
        /// </summary>
        private void getExpRising()
        {
            int[] ramp = new int[enteredPoints];
            int halfPeriod = (int)(1/cyclesPerPoint);
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            for (int i = 0; i < enteredPoints; i++)
            {
                int x = (int)((i + phaseInDataSamples) % (1 / cyclesPerPoint));
                // enteredDamp acts per sample: at 1, x = 1 already covers 1 - e^-1, about 63% of
                // the swing, and x = 5 about 99.3%; at 0 the output stays at offset - amplitude.
                if (x < halfPeriod)
                    ramp[i] = (int)(2*amplitude*(1-Math.Pow(Math.E, -x* enteredDamp)) + offset-amplitude);
                else
                    ramp[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = ramp[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Exponential fall per period from offset + amplitude toward offset - amplitude, the
        /// getExpRising curve turned upside down.
        /// </summary>
        private void getExpFalling()
        {
            int[] ramp = new int[enteredPoints];
            int halfPeriod = (int)(1/cyclesPerPoint);
            double phaseInDataSamples = phase / (2 * Math.PI * cyclesPerPoint);
            for (int i = 0; i < enteredPoints; i++)
            {
                int x = (int)((i + phaseInDataSamples) % (1 / cyclesPerPoint));
                if (x < halfPeriod)
                    ramp[i] = (int)(-2 * amplitude * (1 - Math.Pow(Math.E, -x* enteredDamp)) + offset+amplitude);
                else
                    ramp[i] = (int)amplitude;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = ramp[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Uniform random samples around offset; a new System.Random is created on each call, so
        /// the pattern is drawn again on every getSetup pass.
        /// </summary>
        private void getNoise()
        {
            int[] noise = new int[enteredPoints];
            double targetAmplitude = amplitude / 2;
            System.Random randNum = new System.Random();
            for (int i = 0; i < enteredPoints; i++)
                noise[i] =(int)(Math.PI*(randNum.NextDouble()-.5)*targetAmplitude)+offset;//multiply by PI to center at zero
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = noise[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }
        /// <summary>
        /// Builds the preview: splits the span into pw/2 buckets, keeps each bucket's lowest and
        /// highest sample indices in time order so narrow peaks survive, then maps those samples
        /// into arbInsertPlot.newWave and sets newSignalIsCreated.
        /// </summary>
        private void getNewWave()
        {
            int[] insertedMinMaxIndexes = new int[arbInsertPlot.pw];
            // ph divided by amplitudeResolution; multiplying a sample by it maps
            // 0..amplitudeResolution onto 0..ph.
            double ratio = (double)(arbInsertPlot.ph * 1.0 / (arbSignalPlot.amplitudeResolution));
            // Samples per bucket, r: the span divided over pw/2 buckets, fractional in general.
            double pixelsToPointsRatio = 2 * enteredPoints * 1.0 / arbInsertPlot.pw;
            for (int i = 1; i < 1 + arbInsertPlot.pw / 2; i++)
            {
                int minimumIndex = 0, maximumIndex=0;
                int minimumAmplitude=arbSignalPlot.amplitudeResolution-1, maximumAmplitude=0;
                // Bucket i covers indices from floor(insertPoint + (i-1)*r) up to, not including,
                // insertPoint + i*r. The floored start keeps every bucket non-empty; when r is
                // 0.25 each sample fills four consecutive buckets.
                for (int j = (int)(insertPoint + (i - 1) * pixelsToPointsRatio); j < insertPoint + i * pixelsToPointsRatio; j++)
                {
                    // Stops at arbDataSize - 2, the same bound getSine uses.
                    if(j>(arbSignalPlot.arbDataSize-2)) break;
                    // Clamps in place, so this changes the shared buffer: a scanned sample of 0
                    // becomes 1.
                    if (arbSignalPlot.signalbeingInserted[j] < 1)
                        arbSignalPlot.signalbeingInserted[j] = 1;
                    if (arbSignalPlot.signalbeingInserted[j] > arbSignalPlot.amplitudeResolution - 1)
                        arbSignalPlot.signalbeingInserted[j] = arbSignalPlot.amplitudeResolution - 1;
                    if (arbSignalPlot.signalbeingInserted[j] >= maximumAmplitude)
                    {
                        maximumAmplitude = arbSignalPlot.signalbeingInserted[j];
                        maximumIndex = j;
                    }
                    if (arbSignalPlot.signalbeingInserted[j] <= minimumAmplitude)
                    {
                        minimumAmplitude = arbSignalPlot.signalbeingInserted[j];
                        minimumIndex = j;
                    }
                }
                // The earlier of the two indices goes first, so the preview traces each bucket in
                // time order.
                if (minimumIndex <= maximumIndex)
                {
                    insertedMinMaxIndexes[2 * i - 1] = minimumIndex;
                    // The last bucket's second slot would be index pw, one past the end of the
                    // array, so only its first index is kept.
                    if (i!=arbInsertPlot.pw/2)
                    insertedMinMaxIndexes[2 * i] = maximumIndex;
                }
                else
                {
                    insertedMinMaxIndexes[2 * i - 1] = maximumIndex;
                    if (i != arbInsertPlot.pw / 2)
                    insertedMinMaxIndexes[2 * i] = minimumIndex;
                }

            }
            // Slot 0 is not assigned by the loop above and keeps 0, so newWave[0] reads buffer
            // index 0. Each entry is ph minus the scaled sample, so larger samples give smaller
            // entries, then clamped to 2..ph-2.
            for (int i = 0; i < arbInsertPlot.pw; i++)
            {
                arbInsertPlot.newWave[i] = (arbInsertPlot.ph-(int)(ratio*arbSignalPlot.signalbeingInserted[insertedMinMaxIndexes[i]]));
                if (arbInsertPlot.newWave[i] < 2)
                    arbInsertPlot.newWave[i] = 2;
                if (arbInsertPlot.newWave[i] > arbInsertPlot.ph - 2)
                    arbInsertPlot.newWave[i] = arbInsertPlot.ph - 2;
            }
            arbInsertWindow.newSignalIsCreated = true;
        }
        /// <summary>
        /// Fills all arbDataSize samples with the mid-scale value amplitudeResolution/2.
        /// </summary>
        private void resetSignal()
        {
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution / 2;
        }

        /// <summary>
        /// Runs the teardown when the window has closed.
        /// </summary>
        private void arbInsdert_Closed(object sender, EventArgs e)
        {
            closeTheApplication();
        }
        /// <summary>
        /// In normal mode it resets first, returning the shared statics and buffer to defaults;
        /// arbMath mode keeps them. It then removes arbInsert from mainGrid and clears both
        /// window-added flags last, because reset reads opratingWaveformWindowIsAdded.
        /// </summary>
        private void closeTheApplication()
        {
            if (!arbMath.opratingWaveformWindowIsAdded)
                reset();
            this.mainGrid.Children.Remove(arbInsert);
            GC.Collect();
            arbSignalPlot.arbInsertWindowIsAdded = false;
            arbMath.opratingWaveformWindowIsAdded = false;
        }
        ~arbInsertWindow()
        {
            GC.Collect();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// DragMove is valid only while the left button is down, hence the test; it lets the title
        /// bar move the window.
        /// </summary>
        private void borderTitleBar_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

    }
}

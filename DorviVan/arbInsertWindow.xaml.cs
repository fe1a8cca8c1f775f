/*
 * Builds one block of samples for an arbitrary-waveform memory from a chosen shape and its
 * parameters, and shows a small preview of it. Each text box or plus/minus button updates one
 * entered value, and getSetup turns those values into sample-scale numbers. getSetup then calls
 * the generator for the selected shape, which writes the block into
 * arbSignalPlot.signalbeingInserted starting at insertPoint, and getNewWave reduces that block to
 * preview values in arbInsertPlot.newWave. Apply copies the whole buffer into
 * arbMath.operandSignal and, unless arbMath has fixed the range, moves insertPoint past the block
 * so the next block follows it. A timer handler reads static flags set elsewhere and uses them to
 * refresh, refocus, reset or close the window.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DorviVan
{
    public partial class arbInsertWindow : Window
    {
        /// <summary>
        /// resetIsDone gates every parser, so text changes are ignored until the first reset has
        /// finished. memoryIsFull makes getSetup disable the parameter boxes. Each *IsPressed flag
        /// is true only while its Return key handler runs, and it decides whether an invalid entry
        /// shows a message and reverts the box or only turns red.
        /// </summary>
        bool resetIsDone, memoryIsFull, initialPointIsPressed, PointsIsPressed, amplitudeIspressed;
        bool offsetIsPressed, cyclesIsPressed, phaseIsPressed, dutyCyclesIsPressed;
        /// <summary>
        /// textShouldNotBeReEntered is set by each TextChanged handler before parsing and cleared
        /// at the end of getSetup. While it is set, getSetup does not write a value back into the
        /// parameter box the user is typing in.
        /// </summary>
        bool dampingFactorIsPressed, zeroCrossingsIsPressed, textShouldNotBeReEntered;
        /// <summary>
        /// Public statics that other windows read: newSignalIsCreated is set when a preview has
        /// been built, and insertIsSending is set when an Apply has moved the insert point.
        /// </summary>
        public static bool newSignalIsCreated, insertIsSending;
        /// <summary>
        /// Start index and length of the block inside arbSignalPlot.signalbeingInserted. The step
        /// buttons and parsers keep insertPoint + enteredPoints within arbSignalPlot.arbDataSize.
        /// </summary>
        public static int insertPoint, enteredPoints;
        /// <summary>
        /// Integer parameters: zero crossings on each side of a sinc frame, whole cycles in the
        /// block, and duty cycle in percent.
        /// </summary>
        int enteredZero, enteredCycles, enteredDuty;
        /// <summary>
        /// rawPhase is the phase as shown and may be negative, and enteredPhase is the same phase
        /// folded into 0..360 degrees. amplitude, cyclesPerPoint and phase are derived by getSetup
        /// for the generators.
        /// </summary>
        double enteredPhase, amplitude, rawPhase, cyclesPerPoint, phase;
        /// <summary>
        /// offset is the centre level in sample counts, set by getSetup. peak is the value that
        /// enteredAmp and enteredOffset are divided by when they are scaled to counts.
        /// </summary>
        int offset; double peak;
        /// <summary>
        /// Amplitude, offset and damping factor as the user typed or stepped them, before getSetup
        /// scales them.
        /// </summary>
        double enteredAmp, enteredOffset, enteredDamp;

        public arbInsertWindow()
        {
            InitializeComponent();
            // From here on, update runs on every timer.refresh tick. The handler attached on
            // Loaded removes it when the window closes. Building a new EventHandler for the
            // removal still works, because delegates with the same target and method compare
            // equal.
            timer.refresh += new EventHandler(update);
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += delegate 
                    { timer.refresh -= new EventHandler(update); };
            };
            // reset runs after the timer hookup and sets every default value and the first
            // preview.
            reset();
        }

        /// <summary>
        /// Restores the defaults: 8192 points at index 0, a sine wave, one cycle, amplitude equal
        /// to voltageRange, zero offset and phase, 50 percent duty, ten zero crossings and damping
        /// 1. It also resets the undo and redo flags and the static flags, fills the buffer with
        /// midscale, and regenerates the wave.
        /// </summary>
        private void reset()
        {
            this.InitializeComponent();
            borderTitleBar.Background = Menu.titleBackgroundBrush;
            arbSignalPlot.undoIsDone = false;
            arbSignalPlot.redoIsDone = false;
            newSignalIsCreated = false; memoryIsFull = false; insertIsSending = false;
            comboBoxWaveform.SelectedIndex = 1;
            buttonInitialMinus.Background = paint.getBrush();
            buttonInitialPlus.Background = paint.getBrush();
            buttonPointsMinus.Background = paint.getBrush();
            buttonPointsPlus.Background = paint.getBrush();
            buttonOffMinus.Background = paint.getBrush();
            buttonOffPlus.Background = paint.getBrush();
            // These public statics are reset too, so other code that reads them sees the default
            // span again.
            insertPoint = 0; enteredPoints = 8192;
            buttonReset.Background = paint.getUtilityBrush();
            buttonExit.Background = paint.getOnBrush();
            buttonApply.Background = paint.getUtilityBrush();
            enteredZero = 10; enteredCycles = 1; enteredDuty = 50;
            enteredPhase = 0;
            // peak and enteredAmp both start at voltageRange, so the ratio enteredAmp/peak is 1.
            // getSetup then turns this into amplitudeResolution/2 counts, a full-scale swing
            // around midscale.
            amplitude = arbSignalPlot.voltageRange; peak = arbSignalPlot.voltageRange; enteredAmp = peak;
            enteredOffset = 0;
            enteredDamp = 1;
            // Puts every buffer sample at midscale, so the parts outside the block are level
            // before the first wave is written.
            resetSignal();
            // When arbMath has opened this window for an operation, the block is fixed to
            // arbMath's selected range and the position controls are locked. For example,
            // initialMemoryPoint 1000 and finalMemoryPoint 1999 give 1000 points starting at index
            // 1000.
            if (arbMath.opratingWaveformWindowIsAdded)
            {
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
            getSetup();
            // Set last. On the first pass, text changes raised while the fields above are being
            // filled are ignored by the parsers until this point.
            resetIsDone = true;
        }

        private void buttonReset_Click(object sender, RoutedEventArgs e)
        {
            reset();
        }

        /// <summary>
        /// The buffer is copied first, so the copy holds every block applied earlier plus the block
        /// now at insertPoint. Nothing here clears the buffer between applies. Outside arbMath
        /// mode, the method then moves insertPoint to the end of that block and regenerates the
        /// wave there.
        /// </summary>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            // The loop runs over operandSignal's length, so signalbeingInserted must be at least
            // that long.
            for (int i = 0; i < arbMath.operandSignal.Length; i++)
                arbMath.operandSignal[i] = arbSignalPlot.signalbeingInserted[i];
            if (!arbMath.opratingWaveformWindowIsAdded)
            {
                // An insert point already at the end of memory leaves no room for another block.
                // The getSetup call that follows disables every parameter box.
                if (insertPoint == arbSignalPlot.arbDataSize)
                {
                    MessageBox.Show("Memory is full.");
                    memoryIsFull = true;
                    getSetup();
                }
                if (!memoryIsFull)
                {
                    // Example with arbDataSize 16384 and 6000 points. The first apply moves
                    // insertPoint to 6000 and the second to 12000. At 12000 another 6000 would
                    // reach 18000, so the warning appears and enteredPoints drops to 4384. A third
                    // apply moves insertPoint to 16384, leaves 0 points and sets memoryIsFull.
                    int insert = insertPoint + enteredPoints;
                    if (insert <= arbSignalPlot.arbDataSize)
                    {
                        insertPoint = insert;
                        // Set only after a successful advance; reset clears it again.
                        insertIsSending = true;
                        // Looks one apply ahead: if another block of the current size would not
                        // fit, the span is cut to the room that is left.
                        if (insert + enteredPoints > arbSignalPlot.arbDataSize)
                        {
                            MessageBox.Show(" Warning! For the next apply cycle, with the specified number of points the memory would overflow. Therefore, it will be reduced.");
                            enteredPoints = arbSignalPlot.arbDataSize - insert;
                            if (enteredPoints == 0)
                            {
                                memoryIsFull = true;
                                // With memory full, the insert box shows the end of memory.
                                // getInitialPoint ignores all input while memoryIsFull is set.
                                textBoxInitialPoint.Text = Convert.ToString(arbSignalPlot.arbDataSize);
                            }
                        }
                        // Regenerates the block at the new insertPoint, so the preview and buffer
                        // show what the next apply would add.
                        getSetup();
                    }
                    else
                        MessageBox.Show("With the specified conditions the memory will overflow.");
                }
            }
            else
                arbSelectedSegment.resketch = true;
        }

        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new help browser window each time and records that one is active through
            // Oscilloscope.webIsActive.
            Window web = new WebBrowser();
            web.Show();
            Oscilloscope.webIsActive = true;
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Closed, which removes the timer handler and runs the close-time
            // cleanup through the handlers wired to that event.
            Close();
        }

        private void buttonInitialPlus_Click(object sender, RoutedEventArgs e)
        {
            // Steps the insert point by 100 but caps it so the block still ends inside memory. For
            // example, 16384 memory with 8192 points caps it at 8192. This handler only updates
            // the box text; it does not call getSetup itself.
            insertPoint += 100;
            if (insertPoint + enteredPoints > arbSignalPlot.arbDataSize)
            {
                insertPoint = arbSignalPlot.arbDataSize - enteredPoints;
            }
            textBoxInitialPoint.Text = Convert.ToString(insertPoint);
        }

        private void buttonInitialMinus_Click(object sender, RoutedEventArgs e)
        {
            // Moving down cannot push the block past the end of memory, so only the floor at 0 is
            // checked.
            insertPoint -= 100;
            if (insertPoint < 0)
                insertPoint = 0;
            textBoxInitialPoint.Text = Convert.ToString(insertPoint);
        }
        private void buttonPointsPlus_Click(object sender, RoutedEventArgs e)
        {
            // Grows the span by 100, up to the room left after insertPoint. For example,
            // insertPoint 10000 in 16384 memory allows at most 6384 points.
            enteredPoints += 100;
            if (enteredPoints + insertPoint > arbSignalPlot.arbDataSize)
                enteredPoints = arbSignalPlot.arbDataSize - insertPoint;
            textBoxPoints.Text = Convert.ToString(enteredPoints);
        }

        private void buttonPointsMinus_Click(object sender, RoutedEventArgs e)
        {
            // The span never drops below one point.
            enteredPoints -= 100;
            if (enteredPoints < 1)
                enteredPoints = 1;
            textBoxPoints.Text = Convert.ToString(enteredPoints);
        }

        private void buttonAmpPlus_Click(object sender, RoutedEventArgs e)
        {
            // Capped at peak, the same value getSetup divides by, so this button never raises the
            // swing above amplitudeResolution/2 counts.
            enteredAmp += 0.1;
            if (enteredAmp > peak)
                enteredAmp = peak;
            textBoxAmplitude.Text = Convert.ToString(enteredAmp);
        }

        private void buttonAmpMinus_Click(object sender, RoutedEventArgs e)
        {
            // Floor at 0, which gives a flat line at the offset.
            enteredAmp -= 0.1;
            if (enteredAmp < 0)
                enteredAmp = 0;
            textBoxAmplitude.Text = Convert.ToString(enteredAmp);
        }

        private void buttonOffPlus_Click(object sender, RoutedEventArgs e)
        {
            // The offset step buttons limit the offset to half of voltageRange either way.
            enteredOffset += 0.1;
            if (enteredOffset > arbSignalPlot.voltageRange / 2)
                enteredOffset = arbSignalPlot.voltageRange / 2;
            textBoxOffset.Text = Convert.ToString(enteredOffset);
        }

        private void buttonOffMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredOffset -= 0.1;
            if (enteredOffset < -arbSignalPlot.voltageRange / 2)
                enteredOffset = -arbSignalPlot.voltageRange / 2;
            textBoxOffset.Text = Convert.ToString(enteredOffset);
        }
        private void buttonCyclesPlus_Click(object sender, RoutedEventArgs e)
        {
            // At most half the points, so every cycle keeps at least two points. For example, 8192
            // points allow 4096 cycles.
            enteredCycles++;
            if (enteredCycles > enteredPoints / 2)
                enteredCycles = enteredPoints / 2;
            textBoxCycles.Text = Convert.ToString(enteredCycles);
        }

        private void buttonCyclesMinus_Click(object sender, RoutedEventArgs e)
        {
            // The cycle count never drops below one.
            enteredCycles--;
            if (enteredCycles < 1)
                enteredCycles = 1;
            textBoxCycles.Text = Convert.ToString(enteredCycles);
        }

        private void buttonPhasePlus_Click(object sender, RoutedEventArgs e)
        {
            // rawPhase is what the box shows and may be negative. enteredPhase folds it into
            // 0..360 for the generators, so rawPhase -90 gives enteredPhase 270. Stepping up to
            // 360 wraps the shown value to 0.
            rawPhase++;
            if (rawPhase == 360)
                rawPhase = 0;
            if (rawPhase < 0)
                enteredPhase = 360 + rawPhase;
            else
                enteredPhase = rawPhase;
            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
        }

        private void buttonPhaseMinus_Click(object sender, RoutedEventArgs e)
        {
            // Stepping down to -360 wraps to 0. For example, -1 gives enteredPhase 359.
            rawPhase--;
            if (rawPhase == -360)
                rawPhase = 0;
            if (rawPhase < 0)
                enteredPhase = 360 + rawPhase;
            else
                enteredPhase = rawPhase;
            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
        }

        private void buttonDutyPlus_Click(object sender, RoutedEventArgs e)
        {
            // Backs off until the low part of the block, (100 - duty) percent of enteredPoints, is
            // at least one point. With 50 points and duty 99, 1·50 = 50 is below 100, so duty
            // falls to 98, where 2·50 = 100 passes. With 100 or more points this stops duty at 99.
            enteredDuty++;
            while (enteredPoints > 0 && (100 - enteredDuty) * enteredPoints < 100)
                enteredDuty--;
            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
        }

        private void buttonDutyMinus_Click(object sender, RoutedEventArgs e)
        {
            // Mirror rule: the high part, duty percent of the points, must be at least one point,
            // so with 100 or more points duty stops at 1. When enteredPoints is 0, both loops are
            // skipped.
            enteredDuty--;
            while (enteredPoints > 0 && enteredDuty * enteredPoints < 100)
                enteredDuty++;
            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
        }
        private void buttonDampPlus_Click(object sender, RoutedEventArgs e)
        {
            // The damping factor has no upper limit; only its floor is checked, in the minus
            // handler.
            enteredDamp += 0.1;
            textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
        }

        private void buttonDampMinus_Click(object sender, RoutedEventArgs e)
        {
            enteredDamp -= 0.1;
            if (enteredDamp < 0)
                enteredDamp = 0;
            textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
        }
        private void buttonZeroPlus_Click(object sender, RoutedEventArgs e)
        {
            // At most half the points.
            enteredZero++;
            if (enteredZero > enteredPoints / 2)
                enteredZero = enteredPoints / 2;
            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
        }

        private void buttonZeroMinus_Click(object sender, RoutedEventArgs e)
        {
            // At least one zero crossing.
            enteredZero--;
            if (enteredZero < 1)
                enteredZero = 1;
            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
        }

        /// <summary>
        /// Called on every timer.refresh tick. It reacts to flags set by other windows, and each
        /// one-shot flag is cleared once handled so it acts only once.
        /// </summary>
        public void update(Object o, EventArgs sender)
        {
            // Closes when the generator window is no longer active or arbMath asks for it. The
            // checks below still run in the same tick after Close returns.
            if (!ArbitraryGenerator.arbGenActive ||
                arbMath.closeInsertWindow)
            {
                arbMath.closeInsertWindow = false;
                this.Close();
            }
            // After an undo or redo elsewhere, the wave is regenerated so the buffer block and
            // preview match the current parameters again.
            if (arbSignalPlot.undoIsDone || arbSignalPlot.redoIsDone)
            {
                getSetup();
                arbSignalPlot.undoIsDone = false;
                arbSignalPlot.redoIsDone = false;
            }
            // Brings this window to the front once per request.
            if (arbSignalPlot.bringToFocusInsert)
            {
                arbSignalPlot.bringToFocusInsert = false;
                this.Focus();
            }
            // When arbMath's data changes or it closes its associated windows, the defaults are
            // restored before the window closes.
            if (arbMath.arbMathDataHasChanged || arbMath.closeArbMathAssociatedWindow)
            {
                arbMath.closeArbMathAssociatedWindow = false;
                arbMath.arbMathDataHasChanged = false;
                reset();
                this.Close();
            }
            // Switches to DC at zero offset, which is midscale in counts, regenerates the wave and
            // asks the selected segment to redraw.
            if (arbMath.zeroInsertSignal)
            {
                comboBoxWaveform.SelectedIndex = 0;
                enteredOffset = 0 ;
                getSetup();
                arbSelectedSegment.resketch = true;
                arbMath.zeroInsertSignal = false;
            }
        }

        /// <summary>
        /// Every TextChanged handler follows this pattern: it marks the edit, then parses silently,
        /// so invalid text only turns red. The matching Return handler parses again with its
        /// IsPressed flag set, so a message is shown and the box is reset.
        /// </summary>
        private void textBoxInitialPoint_TextChanged(object sender, TextChangedEventArgs e)
        {
            textShouldNotBeReEntered = true;
            getInitialPoint();
        }

        private void getInitialPoint()
        {
            // Accepts 0 up to arbDataSize - enteredPoints, so the block ends inside memory; 16384
            // memory with 8192 points accepts 0..8192. Empty text is skipped, so clearing the box
            // on an error does not parse again.
            if (!memoryIsFull && textBoxInitialPoint.Text != "" && resetIsDone)
            {
                try
                {
                    int enteredInitialtInsertPoint = Convert.ToInt32(textBoxInitialPoint.Text);
                    if (enteredInitialtInsertPoint >= 0 &&
                        enteredInitialtInsertPoint + enteredPoints <= arbSignalPlot.arbDataSize)
                    {
                        textBoxInitialPoint.Foreground = Brushes.DarkGreen;
                        insertPoint = enteredInitialtInsertPoint;
                        if (insertPoint < arbSignalPlot.arbDataSize)
                            memoryIsFull = false;
                        getSetup();
                    }
                    else
                    {
                        textBoxInitialPoint.Foreground = Brushes.Red;
                        if (initialPointIsPressed)
                        {
                            MessageBox.Show("For the insert point, \"" + textBoxInitialPoint.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(0) + " and " +
                        Convert.ToString(arbSignalPlot.arbDataSize - enteredPoints) + ".");
                            // Unlike the other fields, an invalid insert point entered with Return
                            // empties the box rather than restoring the previous value.
                            textBoxInitialPoint.Text = "";
                        }
                    }
                }
                catch
                {
                    // Text that is not an integer, or is too large for an int, reaches this branch
                    // through the exception Convert.ToInt32 throws.
                    textBoxInitialPoint.Foreground = Brushes.Red;
                    if (initialPointIsPressed)
                    {
                        MessageBox.Show("For the insert point, \"" + textBoxInitialPoint.Text +
                            "\"  is not a valid entry. Please enter a value between " + Convert.ToString(0) + " and " +
                            Convert.ToString(arbSignalPlot.arbDataSize - enteredPoints) + ".");
                        textBoxInitialPoint.Text = "";
                    }
                }
            }
        }

        private void textBoxInitialPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The flag is true only for this call, so errors are reported on Return while
                // ordinary typing stays silent.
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

        private void getPoints()
        {
            // Accepts from 1 up to the room left after insertPoint. On Return, an invalid entry
            // restores the last accepted count.
            if (!memoryIsFull && textBoxPoints.Text != "" && resetIsDone)
            {
                try
                {
                    int EnteredPoints = Convert.ToInt32(textBoxPoints.Text);
                    if (EnteredPoints > 0 &&
                        EnteredPoints + insertPoint <= arbSignalPlot.arbDataSize)
                    {
                        textBoxPoints.Foreground = Brushes.DarkGreen;
                        enteredPoints = EnteredPoints;
                        getSetup();
                    }
                    else
                    {
                        textBoxPoints.Foreground = Brushes.Red;
                        if (PointsIsPressed)
                        {
                            MessageBox.Show("For the  number of points, \"" + textBoxPoints.Text +
                        "\"  is not a valid entry. Please enter a value between twice the number of the cycles," + Convert.ToString(2 * enteredCycles) +
                        ", and " + Convert.ToString(arbSignalPlot.arbDataSize - insertPoint) + ".");
                            textBoxPoints.Text = Convert.ToString(enteredPoints);
                        }
                    }
                }
                catch
                {
                    textBoxPoints.Foreground = Brushes.Red;
                    if (PointsIsPressed)
                    {
                        MessageBox.Show("For the  number of points, \"" + textBoxPoints.Text +
                          "\"  is not a valid entry. Please enter a value between twice the number of the cycles," + Convert.ToString(2 * enteredCycles) +
                          ", and " + Convert.ToString(arbSignalPlot.arbDataSize - insertPoint) + ".");
                        textBoxPoints.Text = Convert.ToString(enteredPoints);
                    }
                }
            }
        }

        private void textBoxPoints_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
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

        private void getAmplitude()
        {
            // Skips "" and "." so a number can be typed from scratch. Accepts values from 0 up to
            // voltageRange. The message is built before parsing, so the range path and the
            // parse-failure path share it.
            if (textBoxAmplitude.Text != "" && textBoxAmplitude.Text != "." && resetIsDone)
            {
                string message;
                message = "For the amplitude, \"" + textBoxAmplitude.Text +
                        "\"  is not a valid entry. Please enter a value between" + Convert.ToString(0) +
                        " and +" + string.Format("{0:0.00}", peak) + ".";
                try
                {
                    double enteredAmplitude = Convert.ToDouble(textBoxAmplitude.Text);
                    if (enteredAmplitude <= arbSignalPlot.voltageRange && enteredAmplitude >= 0)
                    {
                        textBoxAmplitude.Foreground = Brushes.DarkGreen;
                        enteredAmp = enteredAmplitude;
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

        private void textBoxAmplitude_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return parses the amplitude again with reporting on, then switches reporting
                // off.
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

        private void getOffset()
        {
            // Skips partial entries such as "-", "." and "-.". Accepts any offset whose magnitude
            // is at most peak.
            if (textBoxOffset.Text != "" && textBoxOffset.Text != "-" && textBoxOffset.Text != "." && textBoxOffset.Text != "-." && resetIsDone)
            {
                try
                {
                    double EnteredOffset = Convert.ToDouble(textBoxOffset.Text);
                    if (Math.Abs(EnteredOffset) <= peak)
                    {
                        textBoxOffset.Foreground = Brushes.DarkGreen;
                        enteredOffset = EnteredOffset;
                        getSetup();
                    }
                    else
                    {
                        textBoxOffset.Foreground = Brushes.Red;
                        if (offsetIsPressed)
                        {
                            MessageBox.Show("For the Offset, \"" + textBoxOffset.Text +
                        "\"  is not a valid entry. Please enter a value between -" + Convert.ToString(peak) +
                        " and +" + Convert.ToString(peak) + ".");
                            textBoxOffset.Text = Convert.ToString(enteredOffset);
                        }
                    }
                }
                catch
                {
                    textBoxOffset.Foreground = Brushes.Red;
                    if (offsetIsPressed)
                    {
                        MessageBox.Show("For the Offset, \"" + textBoxOffset.Text +
                            "\"  is not a valid entry. Please enter a value between -" + Convert.ToString(peak) +
                            " and +" + Convert.ToString(peak) + ".");
                        textBoxOffset.Text = Convert.ToString(enteredOffset);
                    }
                }
            }
        }

        private void textBoxOffset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return parses the offset again with reporting on, then switches reporting off.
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
        /// Accepts 1 up to half the points, which keeps at least two points per cycle. Example:
        /// 8192 points allow up to 4096 cycles.
        /// </summary>
        private void getCycles()
        {
            if (textBoxCycles.Text != "" && resetIsDone)
            {
                try
                {
                    int enteredCycle = Convert.ToInt32(textBoxCycles.Text);
                    if (enteredCycle >= 1 && enteredCycle <= enteredPoints / 2)
                    {
                        textBoxCycles.Foreground = Brushes.DarkGreen;
                        enteredCycles = enteredCycle;
                        getSetup();
                    }
                    else
                    {
                        textBoxCycles.Foreground = Brushes.Red;
                        if (cyclesIsPressed)
                        {
                            MessageBox.Show("For the Cycles, \"" + textBoxCycles.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(enteredPoints / 2) + ".");
                            // On Return, an out-of-range cycle count restores the last accepted
                            // value.
                            textBoxCycles.Text = Convert.ToString(enteredCycles);
                        }
                    }
                }
                catch
                {
                    textBoxCycles.Foreground = Brushes.Red;
                    if (cyclesIsPressed)
                    {
                        MessageBox.Show("For the Cycles, \"" + textBoxCycles.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(enteredPoints / 2) + ".");
                        textBoxCycles.Text = Convert.ToString(enteredCycles);
                    }
                }
            }
        }

        private void textBoxCycles_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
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

        private void getPhase()
        {
            // Accepts -360..360 degrees. The typed value is kept in rawPhase for display, while
            // enteredPhase gets it folded into 0..360, so -45 becomes 315.
            if (textBoxPhase.Text != "" && resetIsDone)
            {
                try
                {
                    double enteredrawPhase = Convert.ToDouble(textBoxPhase.Text);
                    if (enteredrawPhase >= -360 && enteredrawPhase <= 360)
                    {
                        textBoxPhase.Foreground = Brushes.DarkGreen;
                        rawPhase = enteredrawPhase;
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
                            MessageBox.Show("For the phase, \"" + textBoxPhase.Text +
                         "\"  is not a valid entry. Please enter a value between " + Convert.ToString(-360) +
                         " and " + Convert.ToString(360) + ".");
                            // The box is rewritten with two decimals, the same format the phase
                            // buttons and getSetup use.
                            textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                        }
                    }
                }
                catch
                {
                    textBoxPhase.Foreground = Brushes.Red;
                    if (phaseIsPressed)
                    {
                        MessageBox.Show("For the phase, \"" + textBoxPhase.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(-360) +
                        " and +" + Convert.ToString(360) + ".");
                        textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                    }
                }
            }
        }

        private void textBoxPhase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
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

        private void getDutyCycle()
        {
            // Typed values are accepted from 1 to 99 percent. The point-count check that the step
            // buttons apply is not made here.
            if (textBoxDutyCycle.Text != "" && resetIsDone)
            {
                try
                {
                    int enteredDutyCycle = Convert.ToInt32(textBoxDutyCycle.Text);
                    if (enteredDutyCycle > 0 && enteredDutyCycle < 100)
                    {
                        textBoxDutyCycle.Foreground = Brushes.DarkGreen;
                        enteredDuty = enteredDutyCycle;
                        getSetup();
                    }
                    else
                    {
                        textBoxDutyCycle.Foreground = Brushes.Red;
                        if (dutyCyclesIsPressed)
                        {
                            MessageBox.Show("For the duty cycle, \"" + textBoxDutyCycle.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(99) + ".");
                            textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                        }
                    }
                }
                catch
                {
                    textBoxDutyCycle.Foreground = Brushes.Red;
                    if (dutyCyclesIsPressed)
                    {
                        MessageBox.Show("For the duty cycle, \"" + textBoxDutyCycle.Text +
                        "\"  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(99) + ".");
                        textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                    }
                }
            }
        }

        private void textBoxDutyCycle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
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

        private void getDampingFactor()
        {
            // Partial signs and points are skipped as in getOffset. Any value of 0 or more is
            // accepted, and 0 makes both exponential shapes stay flat at their starting level.
            if (textBoxDampingFactor.Text != "" && textBoxDampingFactor.Text != "-" && textBoxDampingFactor.Text != "." && textBoxDampingFactor.Text != "-." && resetIsDone)
            {
                try
                {
                    double EnteredDampingFactor = Convert.ToDouble(textBoxDampingFactor.Text);
                    if (EnteredDampingFactor >= 0)
                    {
                        textBoxDampingFactor.Foreground = Brushes.DarkGreen;
                        enteredDamp = EnteredDampingFactor;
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
                        MessageBox.Show("For the damping factor, \"" + textBoxDampingFactor.Text +
                            "\"  is not a valid entry.");
                        textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
                    }
                }
            }
        }

        private void textBoxDampingFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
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

        private void getZeroCrossings()
        {
            if (textBoxZeroCrossings.Text != "" && resetIsDone)
            {
                try
                {
                    int EnteredZeroCrossings = Convert.ToInt32(textBoxZeroCrossings.Text);
                    // Accepts from 1 up to, but not including, points/2.
                    if (EnteredZeroCrossings >= 1 && EnteredZeroCrossings < enteredPoints / 2)
                    {
                        textBoxZeroCrossings.Foreground = Brushes.DarkGreen;
                        enteredZero = EnteredZeroCrossings;
                        getSetup();
                    }
                    else
                    {
                        textBoxZeroCrossings.Foreground = Brushes.Red;
                        if (zeroCrossingsIsPressed)
                        {
                            MessageBox.Show("For the zero crossings, " + textBoxZeroCrossings.Text +
                        "  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(enteredPoints / 2) + ".");
                            textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                        }
                    }
                }
                catch
                {
                    textBoxZeroCrossings.Foreground = Brushes.Red;
                    if (zeroCrossingsIsPressed)
                    {
                        MessageBox.Show("For the zero crossings, " + textBoxZeroCrossings.Text +
                        "  is not a valid entry. Please enter a value between " + Convert.ToString(1) +
                        " and " + Convert.ToString(enteredPoints / 2) + ".");
                        textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                    }
                }
            }
        }

        private void textBoxZeroCrossings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                zeroCrossingsIsPressed = true;
                getZeroCrossings();
                zeroCrossingsIsPressed = false;
            }
        }

        private void comboBoxWaveform_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the waveform keeps every entered parameter and only regenerates the wave.
            getSetup();
        }

        /// <summary>
        /// Called after every change. It scales the entered values to sample numbers, runs the
        /// generator for the selected waveform and enables only the boxes that waveform uses. It
        /// then rebuilds the preview and refills the enabled boxes, except the one being typed in.
        /// </summary>
        private void getSetup()
        {
            // With memory full, every parameter box is disabled and no wave is generated or
            // previewed.
            if (memoryIsFull)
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
                // In arbMath mode, the span is read again from arbMath on every call, replacing
                // any stored insert point and point count.
                if (!arbMath.opratingWaveformWindowIsAdded)
                    textBoxPoints.IsEnabled = true;
                else
                {
                    enteredPoints = arbMath.finalMemoryPoint - arbMath.initialMemoryPoint + 1;
                    insertPoint = arbMath.initialMemoryPoint;
                }
                textBoxOffset.IsEnabled = true;
                // amplitude is in sample counts: half the resolution, scaled by enteredAmp/peak.
                // With a resolution of 256 and enteredAmp equal to peak/2, this gives 128 · 0.5 =
                // 64 counts.
                amplitude = arbSignalPlot.amplitudeResolution / 2 * (enteredAmp / peak);
                // Cycles per sample. One cycle over 8192 points gives 1/8192, and the generators
                // use 1/cyclesPerPoint as the period in points.
                cyclesPerPoint = enteredCycles * 1.0 / enteredPoints;
                // Degrees to radians, so 90 becomes π/2.
                phase = enteredPhase * Math.PI / 180;
                // Offset in counts, measured from midscale. With resolution 256, an offset of 0
                // gives 128 and an offset of peak/4 gives 64 + 128 = 192.
                offset = (int)(arbSignalPlot.amplitudeResolution * (enteredOffset / peak)) +
                    arbSignalPlot.amplitudeResolution / 2;
                // The insert point and span boxes are always written, unlike the parameter boxes
                // further down.
                textBoxInitialPoint.Text = Convert.ToString(insertPoint);
                textBoxPoints.Text = Convert.ToString(enteredPoints);
                if (!textShouldNotBeReEntered)
                    textBoxOffset.Text = Convert.ToString(enteredOffset);
                labelMemorySpan.Content = "Memory Span = " + Convert.ToString(enteredPoints);
                // Time span of the block: the number of points divided by the edited signal's
                // sampling rate, shown in microseconds. For example, 8192 points at 1,000,000
                // samples per second show as 8192.00us.
                double deltaTime = 1.0 * enteredPoints / arbSignalPlot.editedSignalsamplingrate;
                deltaTime = 1000000.0 * deltaTime;
                labeldeltaTime.Content = "Time Span = " + string.Format("{0:0.00}", deltaTime) + "us";
                // Each case runs one generator, then enables only the boxes that generator reads.
                // The if-blocks after the switch read these IsEnabled states to set the step
                // buttons and box text.
                switch (comboBoxWaveform.SelectedIndex)
                {
                    // 0 is DC, which reads only the offset.
                    case 0:
                        getDc();
                        textBoxAmplitude.IsEnabled = false;
                        textBoxCycles.IsEnabled = false;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = false;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    // 1 is a sine: amplitude, cycles and phase apply.
                    case 1:
                        getSine();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    // 2 is a square wave; duty cycle applies as well.
                    case 2:
                        getSquare();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = true;
                        break;
                    case 3:
                        getTriangle();
                        textBoxOffset.IsEnabled = true;
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = true;
                        break;
                    case 4:
                        getRampRising();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 5:
                        getRampFalling();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 6:
                        getSinc();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = true;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 7:
                        getCardiac();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    // 8 and 9 are the exponential shapes, the only ones that read the damping
                    // factor.
                    case 8:
                        getExpRising();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = true;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    case 9:
                        getExpFalling();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = true;
                        textBoxDampingFactor.IsEnabled = true;
                        textBoxPhase.IsEnabled = true;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                    // 10 is noise, which reads only amplitude and offset.
                    case 10:
                        getNoise();
                        textBoxAmplitude.IsEnabled = true;
                        textBoxCycles.IsEnabled = false;
                        textBoxDampingFactor.IsEnabled = false;
                        textBoxPhase.IsEnabled = false;
                        textBoxZeroCrossings.IsEnabled = false;
                        textBoxDutyCycle.IsEnabled = false;
                        break;
                }
                // The preview is built after the generator, so it shows the block just written.
                getNewWave();
                // An enabled box gets its value written back unless textShouldNotBeReEntered is
                // set. A disabled box is emptied and its step buttons are greyed out.
                if (textBoxAmplitude.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxAmplitude.Text = Convert.ToString(enteredAmp);
                    buttonAmpMinus.IsEnabled = true;
                    buttonAmpPlus.IsEnabled = true;
                    buttonAmpMinus.Background = paint.getBrush();
                    buttonAmpPlus.Background = paint.getBrush();
                }
                else
                {
                    // The parsers skip empty text, so clearing a disabled box leaves its stored
                    // value untouched.
                    textBoxAmplitude.Text = "";
                    buttonAmpMinus.IsEnabled = false;
                    buttonAmpPlus.IsEnabled = false;
                    buttonAmpMinus.Background = paint.getOffBrush();
                    buttonAmpPlus.Background = paint.getOffBrush();
                }
                if (textBoxCycles.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxCycles.Text = Convert.ToString(enteredCycles);
                    buttonCyclesMinus.IsEnabled = true;
                    buttonCyclesPlus.IsEnabled = true;
                    buttonCyclesMinus.Background = paint.getBrush();
                    buttonCyclesPlus.Background = paint.getBrush();
                }
                else
                {
                    textBoxCycles.Text = "";
                    buttonCyclesMinus.IsEnabled = false;
                    buttonCyclesPlus.IsEnabled = false;
                    buttonCyclesMinus.Background = paint.getOffBrush();
                    buttonCyclesPlus.Background = paint.getOffBrush();
                }
                // Damping factor
                if (textBoxDampingFactor.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxDampingFactor.Text = Convert.ToString(enteredDamp);
                    buttonDampMinus.IsEnabled = true;
                    buttonDampPlus.IsEnabled = true;
                    buttonDampMinus.Background = paint.getBrush();
                    buttonDampPlus.Background = paint.getBrush();
                }
                else
                {
                    textBoxDampingFactor.Text = "";
                    buttonDampMinus.IsEnabled = false;
                    buttonDampPlus.IsEnabled = false;
                    buttonDampMinus.Background = paint.getOffBrush();
                    buttonDampPlus.Background = paint.getOffBrush();
                }
                // Phase
                if (textBoxPhase.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxPhase.Text = string.Format("{0:0.00}", rawPhase);
                    buttonPhasePlus.IsEnabled = true;
                    buttonPhaseMinus.IsEnabled = true;
                    buttonPhasePlus.Background = paint.getBrush();
                    buttonPhaseMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxPhase.Text = "";
                    buttonPhasePlus.IsEnabled = false;
                    buttonPhaseMinus.IsEnabled = false;
                    buttonPhasePlus.Background = paint.getOffBrush();
                    buttonPhaseMinus.Background = paint.getOffBrush();
                }
                // Zero crossings
                if (textBoxZeroCrossings.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxZeroCrossings.Text = Convert.ToString(enteredZero);
                    buttonZeroPlus.IsEnabled = true;
                    buttonZeroMinus.IsEnabled = true;
                    buttonZeroPlus.Background = paint.getBrush();
                    buttonZeroMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxZeroCrossings.Text = "";
                    buttonZeroPlus.IsEnabled = false;
                    buttonZeroMinus.IsEnabled = false;
                    buttonZeroPlus.Background = paint.getOffBrush();
                    buttonZeroMinus.Background = paint.getOffBrush();
                }
                // Duty cycle
                if (textBoxDutyCycle.IsEnabled)
                {
                    if (!textShouldNotBeReEntered)
                        textBoxDutyCycle.Text = Convert.ToString(enteredDuty);
                    buttonDutyPlus.IsEnabled = true;
                    buttonDutyMinus.IsEnabled = true;
                    buttonDutyPlus.Background = paint.getBrush();
                    buttonDutyMinus.Background = paint.getBrush();
                }
                else
                {
                    textBoxDutyCycle.Text = "";
                    buttonDutyPlus.IsEnabled = false;
                    buttonDutyMinus.IsEnabled = false;
                    buttonDutyPlus.Background = paint.getOffBrush();
                    buttonDutyMinus.Background = paint.getOffBrush();
                }
            }
            // Cleared here, so the next getSetup that was not started by typing refills every
            // enabled box.
            textShouldNotBeReEntered = false;
        }

        private void getDc()
        {
            // Every sample of the block gets the same value, so it is written straight into the
            // buffer without a local array.
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = offset;
                // Every generator clips samples to the range 0 to amplitudeResolution - 1 as it
                // copies them into the shared buffer.
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getSine()
        {
            // The wave is computed in a local array first, then copied into the buffer at
            // insertPoint.
            int[] sineSignal = new int[enteredPoints];
            // Radians per point. One cycle over 8192 points gives 2π/8192, so sample 2048 is a
            // quarter cycle in.
            double FXText = cyclesPerPoint * 2 * Math.PI;
            for (int i = 0; i < enteredPoints; i++)
                sineSignal[i] = (int)(amplitude * Math.Sin(FXText * i + phase)) + offset;
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // Copying stops at index arbDataSize - 2, so when a block reaches the end of
                // memory the final slot keeps its earlier value.
                if (i > arbSignalPlot.arbDataSize - 2)
                    break;
                arbSignalPlot.signalbeingInserted[i] = sineSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getSquare()
        {
            int[] squareSignal = new int[enteredPoints];
            // length is the high part of one period in points: duty/100 of the period
            // 1/cyclesPerPoint. Duty 50 with one cycle in 8192 points gives 4096. At least one
            // point is always high.
            double length = enteredDuty * 1.0 / (100 * cyclesPerPoint);
            if (length < 1)
                length = 1;
            // Phase as a shift in points: 90 degrees with an 8192-point period gives 2048.
            double startPoint = phase / (2 * Math.PI * cyclesPerPoint);
            int signum = 1;
            for (int i = 0; i < enteredPoints; i++)
            {
                // The position inside the period, (i + startPoint) modulo the period, decides the
                // level: offset + amplitude before length, offset - amplitude after it.
                if ((i + startPoint) % (1.0 / cyclesPerPoint) >= length)
                    signum = -1;
                else
                    signum = 1;
                squareSignal[i] = (int)(signum * amplitude) + offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // This copy stops at the last memory index.
                if (i > arbSignalPlot.arbDataSize - 1)
                    break;
                arbSignalPlot.signalbeingInserted[i] = squareSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        /// <summary>
        /// Builds one odd-length frame of a sin(X)/X pulse centred on its middle sample, rotates it
        /// by the phase, rescales it and repeats the frame to fill the block.
        /// </summary>
        private void getSinc()
        {
            // With a single cycle an even span is grown by one point, when memory has room past
            // its end, so the frame has one centre sample; this changes enteredPoints itself, not a
            // local copy.
            if (enteredCycles == 1 && enteredPoints % 2 == 0 &&
                insertPoint + enteredPoints < arbSignalPlot.arbDataSize)
                enteredPoints++;
            // Keeps the span within memory size.
            if (enteredPoints > arbSignalPlot.arbDataSize)
                enteredPoints = arbSignalPlot.arbDataSize - 1;

            // Frame length per cycle, forced odd so there is a single centre sample; 8192 points
            // with 2 cycles give 4096, raised to 4097. Because the block is later filled modulo
            // the frame length, it need not hold a whole number of frames.
            int pointsPerCycles = enteredPoints / enteredCycles;
            if (pointsPerCycles == 0)
                pointsPerCycles = 1;
            if (pointsPerCycles % 2 == 0)
                pointsPerCycles++;
            int[] cycleFrame = new int[pointsPerCycles]; int[] previousCycleFrame = new int[pointsPerCycles];
            int[] SincFunction = new int[enteredPoints];

            // Radians per sample. The half-frame of myIndex samples then reaches about
            // enteredZero·π, so sin(X)/X crosses zero about enteredZero times on each side. For
            // example, 10 crossings with 4097 samples give 2048 · 2π·10/4097 ≈ 31.4 at the edge.
            double timeSpan = 2 * Math.PI * enteredZero / pointsPerCycles;
            int myIndex = pointsPerCycles / 2;
            // At X = 0, sin(X)/X tends to 1, so the centre sample is set directly to amplitude +
            // offset.
            int pointPolarity = (int)amplitude + offset;
            int cyclesPerFrame = myIndex + 1;
            cycleFrame[myIndex] = pointPolarity;
            int i;
            double X;
            // Fills the right half and mirrors each value into the left half, so the frame is
            // symmetric before rotation.
            for (i = 1; i < cyclesPerFrame; i++)
            {
                X = i * timeSpan;
                cycleFrame[myIndex + i] = (int)(amplitude * Math.Sin(X) / X + offset);
                cycleFrame[myIndex - i] = cycleFrame[i + myIndex];
            }
            // Phase calculation
            double seedPhase = phase / (2 * Math.PI * cyclesPerPoint);
            // The phase shift in points is measured against the block period 1/cyclesPerPoint and
            // then applied modulo the frame length. For example, 90 degrees with 8192 points and 2
            // cycles gives a shift of 0.25 · 4096 = 1024.
            int startPoint = (int)(seedPhase);
            // Rotates the frame left by startPoint through a scratch array, so sample i takes the
            // old value at i + startPoint.
            for (i = 0; i < pointsPerCycles; i++)
                previousCycleFrame[i] = cycleFrame[(i + startPoint) % pointsPerCycles];
            for (i = 0; i < pointsPerCycles; i++)
                cycleFrame[i] = previousCycleFrame[i];
            // shift is the smallest value at indices myIndex+1 to 2·myIndex-1 after rotation.
            // Starting from the resolution puts it above any clipped sample.
            int shift = arbSignalPlot.amplitudeResolution;
            for (i = 1; i < myIndex; i++)
            {
                if (cycleFrame[i + myIndex] < shift)
                    shift = cycleFrame[i + myIndex];
            }
            // Each frame sample is lowered by that minimum, multiplied by the fixed factor and
            // moved by delta, which depends on offset and amplitude.
            double delta = offset - .364 * amplitude;
            for (int j = 0; j < pointsPerCycles; j++)
            {
                cycleFrame[j] -= shift;
                cycleFrame[j] = (int)(cycleFrame[j] * 1.643 + delta);
            }
            // Complete full data acquisition signal memory
            for (int j = 0; j < enteredPoints; j++)
                SincFunction[j] = cycleFrame[j % pointsPerCycles];
            // The tiled block is copied into the buffer and clipped.
            for (i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = SincFunction[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        /// <summary>
        /// Builds one even-length frame from piecewise segments placed at fixed fractions of the
        /// cycle, rotates and rescales it, then repeats the frame across the block.
        /// </summary>
        private void getCardiac()
        {
            int pointsPerCycles = enteredPoints / enteredCycles;
            if (pointsPerCycles == 0)
                pointsPerCycles = 1;
            if (pointsPerCycles % 2 == 1)
                pointsPerCycles++;
            int[] cycleFrame = new int[pointsPerCycles]; int[] previousCycleFrame = new int[pointsPerCycles];
            int[] CardiacFunction = new int[enteredPoints];

            // Segment bounds for a 1000-point frame are 150, 350, 400, 450, 500, 550, 600, 650 and
            // 850. Points outside every segment (0-149, 350-399, 600-649 and 850-999) stay at
            // offset.
            int pat1a = (int)(0.15 * pointsPerCycles);
            int pat1b = (int)(0.35 * pointsPerCycles);
            int pat2a = (int)(0.40 * pointsPerCycles);
            int pat2b = (int)(0.45 * pointsPerCycles);
            int pat3a = (int)(0.50 * pointsPerCycles);
            int pat3b = (int)(0.55 * pointsPerCycles);
            int pat4a = (int)(0.60 * pointsPerCycles);
            int pat4b = (int)(0.65 * pointsPerCycles);
            int pat5a = (int)(0.85 * pointsPerCycles);
            // Segment heights as fractions of amplitude.
            double a1 = 0.1, a2 = 0.07, a3 = 0.15, a4 = 0.20;

            int i;
            for (i = 0; i < pointsPerCycles; i++)
            {
                // Every point starts at offset; a segment adds its shape on top.
                cycleFrame[i] = offset;
                if (i >= pat1a && i < pat1b)
                {
                    // First hump, rising to 2·a1 = 0.2 of amplitude and skewed by the 0.8 power.
                    // X1 runs from 0 toward 1 but never reaches it, because the divisor adds 1.
                    double X1 = (1.0 * i - pat1a) / (pat1b - pat1a + 1);
                    cycleFrame[i] += (int)(a1 * 2 * amplitude * Math.Sin(Math.PI * Math.Pow(1 - X1, 0.8)));
                }
                else if (i >= pat2a && i < pat2b)
                {
                    // Falls linearly from 0 toward -a2 of amplitude.
                    double X2 = (1.0 * i - pat2a) / (pat2b - pat2a + 1);
                    cycleFrame[i] += (int)(-a2 * amplitude * X2);
                }
                else if (i >= pat2b && i < pat3a)
                {
                    // Rises linearly from -a2 toward +1 amplitude, the tallest part of the frame.
                    double X3 = (1.0 * i - pat2b) / (pat3a - pat2b + 1);
                    cycleFrame[i] += (int)((1 + a2) * amplitude * X3 - a2 * amplitude);
                }
                else if (i >= pat3a && i < pat3b)
                {
                    // Drops from +1 amplitude toward -a3.
                    double X4 = (1.0 * i - pat3a) / (pat3b - pat3a + 1);
                    cycleFrame[i] += (int)((1 + a3) * amplitude * (1 - X4) - a3 * amplitude);
                }
                else if (i >= pat3b && i < pat4a)
                {
                    // Returns from -a3 toward 0.
                    double X5 = (1.0 * i - pat3b) / (pat4a - pat3b + 1);
                    cycleFrame[i] += (int)(-a3 * amplitude * (1 - X5));
                }
                else if (i >= pat4b && i < pat5a)
                {
                    // Last hump, rising to a4 = 0.2 of amplitude and skewed the same way as the
                    // first.
                    double X6 = (1.0 * i - pat4b) / (pat5a - pat4b + 1);
                    cycleFrame[i] += (int)(a4 * amplitude * Math.Sin(Math.PI * Math.Pow(1 - X6, 0.8)));
                }
            }

            //Phase calculation
            double seedPhase = phase / (2 * Math.PI * cyclesPerPoint);
            // Same phase rotation as in the sinc frame.
            int startPoint = (int)(seedPhase);
            for (i = 0; i < pointsPerCycles; i++)
                previousCycleFrame[i] = cycleFrame[(i + startPoint) % pointsPerCycles];
            for (i = 0; i < pointsPerCycles; i++)
                cycleFrame[i] = previousCycleFrame[i];
            // Here the minimum is taken over the whole frame, so after subtraction the lowest
            // sample is 0 before scaling.
            int shift = arbSignalPlot.amplitudeResolution;
            for (i = 0; i < pointsPerCycles; i++)
            {
                if (cycleFrame[(i)] < shift)
                    shift = cycleFrame[(i)];
            }
            // Each sample becomes (sample - shift) times the fixed factor plus delta, which
            // depends on offset and amplitude.
            double delta = (offset - .276 * amplitude);
            for (int j = 0; j < pointsPerCycles; j++)
            {
                cycleFrame[j] -= shift;
                cycleFrame[j] = (int)(cycleFrame[j] * 1.7393 + delta);
            }
            // Repeats the frame modulo its length to fill all enteredPoints samples.
            for (int j = 0; j < enteredPoints; j++)
                CardiacFunction[j] = cycleFrame[j % pointsPerCycles];
            for (i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = CardiacFunction[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getTriangle()
        {
            int[] triangleSignal = new int[enteredPoints];
            // Length of the rising part in points, taken from the duty cycle and never less than
            // 1.
            double length = enteredDuty * 1.0 / (100 * cyclesPerPoint);
            if (length < 1)
                length = 1;
            // pos1Time and pos2Time split one period into rising and falling points. An 8192-point
            // period at duty 25 gives 2048 and 6144.
            int pos1Time = (int)length;
            int pos2Time = (int)(1 / cyclesPerPoint - pos1Time);
            // Each slope covers 2·amplitude over its part, so the wave runs between offset -
            // amplitude and offset + amplitude.
            double cofficient1 = 2.0 * amplitude / pos1Time;
            double cofficient2 = 2.0 * amplitude / pos2Time;
            for (int i = 0; i < enteredPoints; i++)
            {
                // Position in the period after adding the phase shift in points, truncated to a
                // whole point.
                int relativePointPostion = (int)((i + phase / (2 * Math.PI * cyclesPerPoint)) %
                    (1 / cyclesPerPoint));
                // Rises from offset - amplitude at position 0, then falls from offset + amplitude
                // once pos1Time is reached.
                if (relativePointPostion < length)
                    triangleSignal[i] = (int)(cofficient1 * relativePointPostion -
                        amplitude + offset);
                else
                    triangleSignal[i] = (int)(amplitude -
                        (relativePointPostion - pos1Time) * cofficient2 + offset);
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // The finished wave is copied into the buffer and clipped.
                arbSignalPlot.signalbeingInserted[i] = triangleSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getRampRising()
        {
            int[] rampRising = new int[enteredPoints];
            // time is the period truncated to whole points. With 3 cycles in 8192 points the
            // period is 2730.67 but time is 2730, so position 2730 falls into the else branch and
            // gets offset.
            int time = (int)(1 / cyclesPerPoint);
            double phaseIncrement = phase / (2 * Math.PI * cyclesPerPoint);
            // The slope covers 2·amplitude over one period, from offset - amplitude up toward
            // offset + amplitude.
            double cofficient = 2.0 * amplitude / time;
            for (int i = 0; i < enteredPoints; i++)
            {
                int relativePointPostion = (int)((i + phaseIncrement) %
                    (1 / cyclesPerPoint));
                if (relativePointPostion < time)
                    rampRising[i] = (int)(cofficient * relativePointPostion - amplitude + offset);
                else
                    rampRising[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                // The finished ramp is copied into the buffer and clipped.
                arbSignalPlot.signalbeingInserted[i] = rampRising[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getRampFalling()
        {
            // Mirror of getRampRising: each period starts at offset + amplitude and falls, with
            // the same truncated-period rule.
            int[] rampFalling = new int[enteredPoints];
            int time = (int)(1 / cyclesPerPoint);
            double phaseIncrement = phase / (2 * Math.PI * cyclesPerPoint);
            double cofficient = 2.0 * amplitude / time;
            for (int i = 0; i < enteredPoints; i++)
            {
                int relativePointPostion = (int)((i + phaseIncrement) %
                    (1 / cyclesPerPoint));
                if (relativePointPostion < time)
                    rampFalling[i] = (int)(-cofficient * relativePointPostion + amplitude + offset);
                else
                    rampFalling[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = rampFalling[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getExpRising()
        {
            int[] expRisingSignal = new int[enteredPoints];
            // Same truncated period and phase shift as the ramps.
            int time = (int)(1 / cyclesPerPoint);
            double phaseIncrement = phase / (2 * Math.PI * cyclesPerPoint);
            for (int i = 0; i < enteredPoints; i++)
            {
                int relativePointPostion = (int)((i + phaseIncrement) %
                    (1 / cyclesPerPoint));
                if (relativePointPostion < time)
                    expRisingSignal[i] = (int)(2.0 * amplitude *
                        (1 - Math.Pow(Math.E, -1 * relativePointPostion * enteredDamp)) + offset - amplitude);
                else
                    expRisingSignal[i] = offset;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = expRisingSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getExpFalling()
        {
            int[] expFallingSignal = new int[enteredPoints];
            int time = (int)(1 / cyclesPerPoint);
            double phaseIncrement = phase / (2 * Math.PI * cyclesPerPoint);
            for (int i = 0; i < enteredPoints; i++)
            {
                int relativePointPostion = (int)((i + phaseIncrement) %
                    (1 / cyclesPerPoint));
                if (relativePointPostion < time)
                    expFallingSignal[i] = (int)(-2.0 * amplitude *
                        (1 - Math.Pow(Math.E, -1 * relativePointPostion * enteredDamp)) + offset + amplitude);
                else
                    expFallingSignal[i] = (int)amplitude;
            }
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = expFallingSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        private void getNoise()
        {
            int[] noiseSignal = new int[enteredPoints];
            // Half the amplitude, so the spread below stays inside the amplitude.
            double noiseAmp = amplitude / 2;
            // A new generator is created on each call, so every getSetup draws a different noise
            // block.
            Random randomCreator = new Random();
            for (int i = 0; i < enteredPoints; i++)
                noiseSignal[i] = (int)(Math.PI * (randomCreator.NextDouble() - 0.5) * noiseAmp) + offset;
            for (int i = insertPoint; i < insertPoint + enteredPoints; i++)
            {
                arbSignalPlot.signalbeingInserted[i] = noiseSignal[i - insertPoint];
                if (arbSignalPlot.signalbeingInserted[i] < 0)
                    arbSignalPlot.signalbeingInserted[i] = 0;
                if (arbSignalPlot.signalbeingInserted[i] > arbSignalPlot.amplitudeResolution - 1)
                    arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution - 1;
            }
        }

        /// <summary>
        /// Reduces the block to preview values. For each pair of preview entries it finds the
        /// lowest and highest sample in its share of the block and stores both indices in time
        /// order, so a peak or dip shorter than one entry still shows.
        /// </summary>
        private void getNewWave()
        {
            // thumbAddress holds buffer indices. The loop never writes entry 0, so it stays 0 and
            // the first preview value comes from buffer sample 0.
            int[] thumbAddress = new int[arbInsertPlot.pw];
            double pixelPerpointRatio = 1.0 * arbInsertPlot.ph / arbSignalPlot.amplitudeResolution;
            // Samples per pair of entries: twice enteredPoints divided by arbInsertPlot.pw. For
            // example, 8192 points with a pw of 512 give 32 samples per pair.
            double signalStep = 2.0 * enteredPoints / arbInsertPlot.pw;
            for (int x = 1; x < 1 + arbInsertPlot.pw / 2; x++)
            {
                int thumbPositiveAddress = 0, thumbNegativeAddress = 0;
                int maxSignal = 0, minSignal = arbSignalPlot.amplitudeResolution - 1;
                // Buffer indices for pair x run from insertPoint + (x-1)·signalStep up to
                // insertPoint + x·signalStep. With a step below 1, some pairs contain no index and
                // both addresses stay 0.
                for (int w = (int)(insertPoint + (x - 1) * signalStep); w < insertPoint + x * signalStep; w++)
                {
                    if (w > arbSignalPlot.arbDataSize - 2)
                        break;
                    // Samples are raised to at least 1 in the buffer itself, so building the
                    // preview also changes the stored block.
                    if (arbSignalPlot.signalbeingInserted[w] < 1)
                        arbSignalPlot.signalbeingInserted[w] = 1;
                    if (arbSignalPlot.signalbeingInserted[w] > arbSignalPlot.amplitudeResolution - 1)
                        arbSignalPlot.signalbeingInserted[w] = arbSignalPlot.amplitudeResolution - 1;
                    // Using >= and <= keeps the last index of a repeated maximum or minimum.
                    if (arbSignalPlot.signalbeingInserted[w] >= maxSignal)
                    {
                        maxSignal = arbSignalPlot.signalbeingInserted[w];
                        thumbPositiveAddress = w;
                    }
                    if (arbSignalPlot.signalbeingInserted[w] <= minSignal)
                    {
                        minSignal = arbSignalPlot.signalbeingInserted[w];
                        thumbNegativeAddress = w;
                    }
                }

                // Whichever extreme comes first in time goes into the odd slot and the other into
                // the next even slot. The last pair skips its even slot, because 2·x would equal
                // pw when pw is even.
                if (thumbNegativeAddress <= thumbPositiveAddress)
                {
                    thumbAddress[2 * x - 1] = thumbNegativeAddress;
                    if (x != arbInsertPlot.pw / 2)
                        thumbAddress[2 * x] = thumbPositiveAddress;
                }
                else
                {
                    thumbAddress[2 * x - 1] = thumbPositiveAddress;
                    if (x != arbInsertPlot.pw / 2)
                        thumbAddress[2 * x] = thumbNegativeAddress;
                }
            }
            for (int i = 0; i < arbInsertPlot.pw; i++)
            {
                // Each value is ph - sample·ph/amplitudeResolution, so a larger sample gives a
                // smaller value and a midscale sample gives ph/2. Results are kept between 2 and
                // ph - 2.
                arbInsertPlot.newWave[i] = arbInsertPlot.ph - (int)
                    (pixelPerpointRatio * arbSignalPlot.signalbeingInserted[thumbAddress[i]]);
                if (arbInsertPlot.newWave[i] < 2)
                    arbInsertPlot.newWave[i] = 2;
                if (arbInsertPlot.newWave[i] > arbInsertPlot.ph - 2)
                    arbInsertPlot.newWave[i] = arbInsertPlot.ph - 2;
            }
            // Other code can read this static flag to learn that a new preview is ready.
            newSignalIsCreated = true;
        }

        private void resetSignal()
        {
            // Fills the entire buffer, not only the block, with the midscale level
            // amplitudeResolution/2.
            for (int i = 0; i < arbSignalPlot.arbDataSize; i++)
                arbSignalPlot.signalbeingInserted[i] = arbSignalPlot.amplitudeResolution / 2;
        }

        private void arbInsdert_Closed(object sender, EventArgs e)
        {
            closeTheApplication();
        }

        private void closeTheApplication()
        {
            // Outside arbMath mode, reset restores the defaults. It refills the buffer with
            // midscale plus a default sine block at index 0, and resets the static insertPoint and
            // enteredPoints.
            if (!arbMath.opratingWaveformWindowIsAdded)
                reset();
            // Removes arbInsert from mainGrid and clears both window flags, so other code sees
            // that neither this window nor the arbMath-driven mode is active.
            mainGrid.Children.Remove(arbInsert);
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
            WindowState = WindowState.Minimized;
        }

        private void buttonXout_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window, then runs the cleanup directly.
            this.Close();
            closeTheApplication();
        }

        private void borderTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging the custom title bar with the left button held down moves the window.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}

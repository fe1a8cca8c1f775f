/*
 * Draws measurement cursors over a Bode plot, lets the user drag them, and shows a readout that
 * follows the mouse. There are two orange vertical lines for frequency, two lines in the channel 1
 * colour for gain (or for resistance, capacitance or inductance in impedance mode), and two in the
 * channel 2 colour for phase. Their values and deltas come from the static scales in bodeAnalyzer
 * and are written to labels. A left-button press grabs the nearest enabled line within 10 pixels,
 * and later mouse moves redraw that line until release or leave. The update handler runs on each
 * timer.refresh tick; it adds or removes line sets as the bodeAnalyzer flags change and refreshes
 * labels when a scale or frequency changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorviVan
{
    /// <summary>
    /// Interaction logic for bodeMouse.xaml
    /// </summary>
    public partial class bodeMouse : UserControl
    {
        /// <summary>
        /// The constructor creates these shapes once and they are then reused; the drawing methods
        /// remove and re-add the same Line objects on mouseGrid and never create new ones.
        /// </summary>
        Line vertical1, vertical2, ch1Horizontal1, ch1Horizontal2, ch2Horizontal1, ch2Horizontal2, ch1DCPositionLine, ch2DCPositionLine;
        /// <summary>
        /// True while the left button is held inside the plot. The press handler sets it; release,
        /// leave and any move outside the plot bounds clear it. Because it is public static, other
        /// classes can read it.
        /// </summary>
        public static bool bodeMouseDrag = false;
        /// <summary>
        /// vLine1 to ch2Line2 record which single marker the current drag moves; after a grab at
        /// most one of them is true. verticalAdded records whether the span markers are on
        /// mouseGrid, so update adds or removes them only once.
        /// </summary>
        bool vLine1 = false, vLine2 = false, ch1Line1 = false, ch1Line2 = false, ch2Line1 = false, ch2Line2 = false, verticalAdded = false;
        /// <summary>
        /// markerMove is true when the last press landed within 10 pixels of an enabled marker.
        /// transparentIsMade stops makeTransparent from running again on every leave. Clearing
        /// positioningProcessIsFinished on a press makes a later leave end the drag.
        /// previousLinearSweep holds the sweep mode that refreshFreqLabels last used.
        /// </summary>
        bool ch2HorizontalAdded = false, ch1HorizontalAdded = false, positioningProcessIsFinished = true, transparentIsMade = false, markerMove = false, previousLinearSweep = false;
        double mousePositionX = 0, mousePositionY = 0;
        /// <summary>
        /// Plot y positions of the phase and gain marker pairs, copied from the lines by the label
        /// refresh methods and exposed as public static values.
        /// </summary>
        public static double phaseY1, phaseY2, gainY1, gainY2;
        /// <summary>
        /// Candidate marker positions in plot coordinates. Every press and move sets all four y
        /// values to the same pointer y and both x values to the same pointer x; the line method
        /// picked for the drag reads only the one it needs.
        /// </summary>
        double ch1Y1, ch1Y2, ch2Y1, ch2Y2, x1, x2;
        /// <summary>
        /// midVertical and midHorizontal start at half the sample count and are reset to half the
        /// plot size on a resize. mouseInitialX/YPosition hold the previous pointer position used
        /// to compute drag deltas.
        /// </summary>
        int midVertical, midHorizontal, mouseInitialYPosition, mouseInitialXPosition;
        /// <summary>
        /// Values that update saw on the previous tick; a difference from the current bodeAnalyzer
        /// value triggers the matching label refresh. Because they start at 0, the first tick
        /// refreshes every label unless the analyzer value is also 0.
        /// </summary>
        double previousGainPlotTopScale = 0, previousPhasePlotTopScale = 0;
        double previousStartFrequency = 0, previousStopFrequency = 0;
        /// <summary>
        /// Pointer movement in pixels between the two latest move events, recorded only during a
        /// drag that did not grab a marker.
        /// </summary>
        int deltaHorizontalMovement = 0;
        int deltaVerticalMovement = 0;
        public bodeMouse()
        {
            // The control starts square, with both sizes taken from SignalGenerator's sample
            // count. getTheAdjustmentsForTheWindowResizing later replaces these sizes with the
            // screen size from bodeAnalyzer.
            midVertical = SignalGenerator.halfNumData;
            midHorizontal = SignalGenerator.halfNumData;
            InitializeComponent();
            Width = SignalGenerator.numData;
            Height = SignalGenerator.numData;
            vertical1 = new Line();
            vertical2 = new Line();
            ch1Horizontal1 = new Line();
            ch1Horizontal2 = new Line();
            ch2Horizontal1 = new Line();
            ch2Horizontal2 = new Line();
            ch1DCPositionLine = new Line();
            ch2DCPositionLine = new Line();
            MouseMove += Mouse_MouseMove;
            MouseLeave += Mouse_MouseLeave;
            MouseLeftButtonDown += Mouse_MouseLeftButtonDown;
            MouseLeftButtonUp += Mouse_MouseLeftButtonUp;
            MouseEnter += Mouse_MouseEnter;
            // update runs on every timer.refresh tick. The Loaded handler below unsubscribes it
            // when the host window closes, so the timer stops calling into a control whose window
            // is gone.
            timer.refresh += update;
            
            

            this.Loaded += (sender, e) =>
            {
                // The host window can only be found once the control is loaded into a visual tree,
                // so the close subscription is made in Loaded. If no window is found, update stays
                // subscribed.
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += (sender2, e2) =>
                    {
                       timer.refresh -= update;
                    };
            };

            reset();
        }

        void reset()
        {

        }
        private void Mouse_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Handles a press. It converts the pointer to plot coordinates, measures the distance from
        /// the press to each of the six marker lines, and grabs the nearest one if it is within 10
        /// pixels. Vertical markers are compared on x only and horizontal markers on y only.
        /// </summary>
        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {

            positioningProcessIsFinished = false;
            // The position is taken relative to the window with GetPosition(null) and moved into
            // plot coordinates by fixed offsets. Mouse_MouseMove uses the same offsets, so
            // changing them here alone would put the grabbed marker away from the pointer during
            // the drag.
            mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            mouseInitialXPosition = (int)e.GetPosition(null).X;
            mousePositionX = mouseInitialXPosition - 50;
            mousePositionY = Height + 41 - mouseInitialYPosition;
            // Keeps x within the plot before the distance test.
            if (mousePositionX > (Width - 1)) mousePositionX = Width - 1;
            if (mousePositionX < 0) mousePositionX = 10;
            // Both x candidates and all four y candidates get the same pointer value, so whichever
            // marker is grabbed below snaps to the press.
            x1 = mouseInitialXPosition - 50;
            x2 = x1;
            ch1Y1 = mouseInitialYPosition - 50;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;
            bodeMouseDrag = true;
            int numOfArray = 6;
            double[] arr = new double[numOfArray];
            // A line that has never been drawn still has coordinate 0, so its distance is just the
            // pointer's offset from the plot edge.
            double dx11 = Math.Abs(mousePositionX - vertical1.X1);
            double dx22 = Math.Abs(mousePositionX - vertical2.X1);
            double dy11 = Math.Abs(ch1Y1 - ch1Horizontal1.Y1);
            double dy22 = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);
            double dy33 = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
            double dy44 = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);
            // A disabled measurement gets the distance 1000000 for both of its markers, so they
            // can never pass the 10-pixel test. Example: with span and gain enabled and phase
            // disabled, arr could be {120, 4, 7, 90, 1000000, 1000000}; the minimum is 4 at index
            // 1, so vertical2 is grabbed.
            if (bodeAnalyzer.measureSpan)
            {
                arr[0] = dx11;
                arr[1] = dx22;
            }

            else
            {
                arr[0] = 1000000;
                arr[1] = 1000000;
            }
            if (bodeAnalyzer.ch1MeausreGain)
            {
                arr[2] = dy11;
                arr[3] = dy22;
            }

            else
            {
                arr[2] = 1000000;
                arr[3] = 1000000;
            }
            if (bodeAnalyzer.ch2MeausrePhase)
            {
                arr[4] = dy33;
                arr[5] = dy44;
            }

            else
            {
                arr[4] = 1000000;
                arr[5] = 1000000;
            }
            // The scan replaces the minimum only on a strictly smaller value, so ties go to the
            // lower index: vertical before horizontal, and channel 1 before channel 2.
            int minIndex = 0;
            double minValue = arr[minIndex];

            for (int i = 1; i < numOfArray; i++)
            {
                if (arr[i] < minValue)
                {
                    minValue = arr[i];
                    minIndex = i;
                }
            }
            // 10 pixels is the grab tolerance. A press farther than that from every enabled marker
            // starts a drag with no marker, and during that drag moves only record the pointer
            // deltas.
            if (minValue > 10) markerMove = false;
            else markerMove = true;

            if (markerMove)
            {
                // All selection flags are cleared first, so only the flag set by the switch is
                // true, and the if-else chain in Mouse_MouseMove follows just that marker.
                ch1Line1 = false;
                ch1Line2 = false;
                ch2Line1 = false;
                ch2Line2 = false;
                vLine1 = false;
                vLine2 = false;

                switch (minIndex)
                {
                    // Each case calls its line method right away, so the marker jumps to the
                    // press. Cases 2 to 5 need no flag check because a disabled pair carries the
                    // 1000000 distance and cannot be chosen.
                    case 0:
                        if (bodeAnalyzer.measureSpan)
                        {
                            vLine1 = true;
                            verticalLine1();
                        }
                        else
                            vLine1 = false;
                        break;

                    case 1:
                        if (bodeAnalyzer.measureSpan)
                        {
                            vLine2 = true;
                            verticalLine2();
                        }

                        else
                            vLine2 = false;
                        break;
                    case 2:
                        ch1Line1 = true;
                        ch1HorizontalLine1();
                        break;
                    case 3:
                        ch1Line2 = true;
                        ch1HorizontalLine2();
                        break;
                    case 4:
                        ch2Line1 = true;
                        ch2HorizontalLine1();
                        break;
                    case 5:
                        ch2Line2 = true;
                        ch2HorizontalLine2();
                        break;
                }
            }
        }
        /// <summary>
        /// Runs on every pointer move. During a drag it moves the grabbed marker, then it places
        /// and fills the floating readout next to the pointer: frequency, gain or impedance value,
        /// and phase. Outside the plot bounds it ends the drag and hides every readout element
        /// instead.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y - 30;
            // Same offsets as in the press handler, so a dragged marker stays under the pointer.
            x1 = mousePositionX - 50;
            x2 = x1;
            ch1Y1 = mousePositionY - 50;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            // With the 50-pixel shift used for x1, the x test means x1 lies strictly between 2 and
            // Width - 2. Markers are moved and the readout drawn only inside these bounds.
            if (mousePositionX > 52 && mousePositionX < (Width + 48) && mousePositionY > 52 && mousePositionY < (Width + 48))
            {
                // Clearing this allows the next leave to hide the readout again.
                transparentIsMade = false;
                if (!markerMove && bodeMouseDrag)
                {
                    // With no marker grabbed, each move records its offset from the previous
                    // position and makes the current position the new reference. The press stored
                    // mouseInitialYPosition with the same 30-pixel shift that mousePositionY has
                    // here, so the first delta is consistent.
                    deltaVerticalMovement = (int)mousePositionY - mouseInitialYPosition;
                    mouseInitialYPosition = (int)mousePositionY;

                    deltaHorizontalMovement = (int)mousePositionX - mouseInitialXPosition;
                    mouseInitialXPosition = (int)mousePositionX;
                }
                if (bodeMouseDrag && markerMove)
                {
                    // After a grab only one flag is true, so this chain redraws that single marker
                    // at the new x1 or y value.
                    if (vLine1) verticalLine1();
                    else if (vLine2) verticalLine2();
                    else if (ch1Line1) ch1HorizontalLine1();
                    else if (ch1Line2) ch1HorizontalLine2();
                    else if (ch2Line1) ch2HorizontalLine1();
                    else if (ch2Line2) ch2HorizontalLine2();
                }

                // The brushes are rebuilt on every move, so a channel colour changed in
                // bodeAnalyzer shows on the next move.
                var ch1Brush = new SolidColorBrush(bodeAnalyzer.bodeCh1C);
                var ch2Brush = new SolidColorBrush(bodeAnalyzer.bodeCh2C);
                ch1V.Foreground = ch1Brush;
                ch2V.Foreground = ch2Brush;
                freq.Foreground = Brushes.Orange;
                dot.Foreground = Brushes.Orange;
                dotGain.Foreground = Brushes.Pink;
                dotPhase.Foreground = Brushes.Pink;
                // mposx is the pointer x in plot coordinates. mposy is measured upward from the
                // bottom, because the readout elements are placed with a bottom margin.
                int mposx = (int)mousePositionX - 50, mposy = (int)(Height + 48 - (int)mousePositionY),
                    mVertical, mHorizontal;
                // The readout moves to the other side of the pointer once the pointer passes the
                // middle. On the right half it sits 70 pixels to the left, on the left half 10 to
                // the right. In the upper half it drops 25 pixels below the pointer, in the lower
                // half it rises 25 above.
                if (mposx > (Width / 2)) mVertical = 70;
                else mVertical = -10;
                if (mposy > (Height / 2)) mHorizontal = -25;
                else mHorizontal = 25;

                // The bottom margins fall by 15 each time, so ch1V sits on top, ch2V 15 pixels
                // lower and freq 30 pixels lower.
                ch1V.Margin = new Thickness(mposx - mVertical, 0, 0, mposy + mHorizontal);
                ch2V.Margin = new Thickness(mposx - mVertical, 0, 0, mposy + mHorizontal - 15);
                freq.Margin = new Thickness(mposx - mVertical, 0, 0, mposy + mHorizontal - 30);
                dot.Margin = new Thickness(mposx - 10, 0, 0, mposy - 44);

                double frequencyToShow;
                // Maps mposx to a frequency. Linear: start + span·x/Width; for 100 Hz to 10 kHz on
                // a 500-pixel plot, x = 250 gives 19.8·250 + 100 = 5050 Hz. Logarithmic:
                // start·10^(x·log10(stop/start)/Width); the same point gives 100·10^(250·2/500) =
                // 1000 Hz.
                var frequencySpan = bodeAnalyzer.stopFrequency - bodeAnalyzer.startFrequency;
                if (bodeAnalyzer.linearSweep)
                {
                    var scaleX = frequencySpan / Width;
                    frequencyToShow = (scaleX * mposx) + bodeAnalyzer.startFrequency;
                }
                else
                {
                    double power = mposx * Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.startFrequency) / Width;
                    frequencyToShow = Math.Pow(10, power) * bodeAnalyzer.startFrequency;
                }
                // The raw Hz value is kept for the saved-sample search, because frequencyToShow is
                // divided down for display.
                var cursorFrequency = frequencyToShow;
                var freqU = "Hz";
                var gainToShow = "dB";
                if (bodeAnalyzer.linearVerticalScale) gainToShow = "";
                var phaseToShow = "°";
                // Prefix selection divides by 1000 once per step and stops at MHz; for example
                // 2500000 Hz becomes 2.50MHz.
                if (frequencyToShow >= 1000)
                {
                    freqU = "KHz";
                    frequencyToShow /= 1000;

                    if (frequencyToShow >= 1000)
                    {
                        freqU = "MHz";
                        frequencyToShow /= 1000;
                    }
                }
                // Grid value under the pointer: the top of the scale minus the range times the
                // fraction of the height from the top. Example: top 20 dB, range 100 dB and y =
                // Height/4 give 20 - 25 = -5 dB. This value is shown only when no interpolated
                // sweep value is used.
                var cursorGain = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.ch1GainRange * ch2Y1 / Height;
                // In impedance mode the value is recomputed on the scale of the active quantity.
                // The flags are checked in order resistance, capacitance, inductance, so if more
                // than one is set the last one checked wins. Example: 4700 pF is shown as 4.70nF.
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        gainToShow = "Ω";
                        cursorGain = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * ch2Y1 / Height;
                        if (cursorGain >= 1000)
                        {
                            cursorGain /= 1000;
                            gainToShow = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        gainToShow = "pF";
                        cursorGain = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * ch2Y1 / Height;
                        if (cursorGain >= 1000000)
                        {
                            cursorGain /= 1000000;
                            gainToShow = "uF";
                        }
                        else if (cursorGain >= 1000)
                        {
                            cursorGain /= 1000;
                            gainToShow = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        gainToShow = "nH";
                        cursorGain = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * ch2Y1 / Height;
                        if (cursorGain >= 1000)
                        {
                            cursorGain /= 1000;
                            gainToShow = "uH";
                        }
                    }
                }
                // Phase is read from the grid the same way, using the phase scale's top and range.
                var cursorPhase = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.ch2PhaseRange * ch2Y1 / Height;
                freq.Content = string.Format("{0:0.00}", frequencyToShow) + freqU;

                // The search finds the first saved sample above the cursor frequency. If none is
                // higher, the index stays at the last sample, and the values come from the last two.
                int indexToShowFromPhaseArray = 1;
                // Interpolated values from the last sweep are used only outside impedance mode. If
                // any exception is thrown inside, for example an index out of range when
                // savedFrequency has a single sample, the catch shows the grid values and hides
                // the two dots.
                if (bodeAnalyzer.savedFrequency != null && !bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    try
                    {
                        indexToShowFromPhaseArray = bodeAnalyzer.savedFrequency.Length - 1;
                        for (int i = 1; i < bodeAnalyzer.savedFrequency.Length; i++)
                        {
                            if (bodeAnalyzer.savedFrequency[i] > cursorFrequency)
                            {
                                indexToShowFromPhaseArray = i;
                                break;
                            }
                        }
                        // Interpolates linearly between samples i-1 and i; the fraction is 0 at
                        // the lower sample and 1 at the upper. Example: samples at 1000 and 2000
                        // Hz with gains -3 and -6 dB and the cursor at 1250 Hz give fraction 0.25
                        // and gain -3.75 dB. Beyond either end of the sweep the fraction leaves
                        // 0..1 and the value is extrapolated.
                        var partialFrequency = (cursorFrequency - bodeAnalyzer.savedFrequency[indexToShowFromPhaseArray - 1]);
                        var fraction = partialFrequency / (bodeAnalyzer.savedFrequency[indexToShowFromPhaseArray] - bodeAnalyzer.savedFrequency[indexToShowFromPhaseArray - 1]);
                        var partialGain = bodeAnalyzer.savedGain[indexToShowFromPhaseArray] - bodeAnalyzer.savedGain[indexToShowFromPhaseArray - 1];
                        var partialGainSecondPart = fraction * partialGain;
                        var gain = bodeAnalyzer.savedGain[indexToShowFromPhaseArray - 1] + partialGainSecondPart;
                        var partialPhase = bodeAnalyzer.savedPhase[indexToShowFromPhaseArray] - bodeAnalyzer.savedPhase[indexToShowFromPhaseArray - 1];
                        var partialPhaseSecondPart = fraction * partialPhase;
                        var phase = bodeAnalyzer.savedPhase[indexToShowFromPhaseArray - 1] + partialPhaseSecondPart;
                        if (bodeAnalyzer.linearVerticalScale)
                            ch1V.Content = string.Format("{0:0.0000}", gain) + gainToShow;
                        else
                            ch1V.Content = string.Format("{0:0.00}", gain) + gainToShow;
                        ch2V.Content = string.Format("{0:0.00}", phase) + phaseToShow;
                        // Turns the interpolated gain back into a height above the bottom, the
                        // inverse of the grid mapping: a gain equal to the top of the scale gives
                        // Height. The clamp to 0..Height keeps the dot on the plot. Phase is
                        // handled the same way below.
                        var ypos1 = Height - (bodeAnalyzer.gainPlotTopScale - gain) * Height / bodeAnalyzer.ch1GainRange;
                        if (ypos1 < 0) ypos1 = 0;
                        if (ypos1 > Height) ypos1 = Height;
                        var ypos5 = Height - (bodeAnalyzer.phasePlotTopScale - phase) * Height / bodeAnalyzer.ch2PhaseRange;
                        if (ypos5 < 0) ypos5 = 0;
                        if (ypos5 > Height) ypos5 = Height;
                        // Both dots sit at the pointer x and at the interpolated heights, marking
                        // where the saved curves cross the cursor.
                        dotGain.Margin = new Thickness(mposx - 10, 0, 0, ypos1 - 44);
                        dotPhase.Margin = new Thickness(mposx - 10, 0, 0, ypos5 - 44);
                    }
                    catch
                    {
                        dotGain.Foreground = Brushes.Transparent;
                        dotPhase.Foreground = Brushes.Transparent;
                        if (bodeAnalyzer.linearVerticalScale)
                            ch1V.Content = string.Format("{0:0.0000}", cursorGain) + gainToShow;
                        else
                            ch1V.Content = string.Format("{0:0.00}", cursorGain) + gainToShow;
                        ch2V.Content = string.Format("{0:0.00}", cursorPhase) + phaseToShow;
                    }
                }
                else
                {
                    dotGain.Foreground = Brushes.Transparent;
                    dotPhase.Foreground = Brushes.Transparent;
                    if (bodeAnalyzer.linearVerticalScale)
                        ch1V.Content = string.Format("{0:0.0000}", cursorGain) + gainToShow;
                    else
                        ch1V.Content = string.Format("{0:0.00}", cursorGain) + gainToShow;
                    ch2V.Content = string.Format("{0:0.00}", cursorPhase) + phaseToShow;
                }
            }
            else
            {
                // Outside the bounds the drag ends and every readout element is hidden.
                // transparentIsMade is left unchanged, so a later leave still runs
                // makeTransparent.
                bodeMouseDrag = false;
                freq.Foreground = Brushes.Transparent;
                ch1V.Foreground = Brushes.Transparent;
                ch2V.Foreground = Brushes.Transparent;
                dot.Foreground = Brushes.Transparent;
                dotGain.Foreground = Brushes.Transparent;
                dotPhase.Foreground = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Ends any drag started by a press and hides the readout once. The next in-bounds move
        /// clears transparentIsMade, so the following leave hides it again.
        /// </summary>
        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!positioningProcessIsFinished)
                finishMouseProcess();
            if (!transparentIsMade)
            {
                makeTransparent();
            }
        }

        void makeTransparent()
        {
            // Besides hiding the readout, this returns the app-wide cursor override to the arrow.
            Mouse.OverrideCursor = Cursors.Arrow;
            bodeMouseDrag = false;
            freq.Foreground = Brushes.Transparent;
            ch1V.Foreground = Brushes.Transparent;
            ch2V.Foreground = Brushes.Transparent;
            dot.Foreground = Brushes.Transparent;
            dotGain.Foreground = Brushes.Transparent;
            dotPhase.Foreground = Brushes.Transparent;
            transparentIsMade = true;
        }
        private void Mouse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            finishMouseProcess();


        }
        /// <summary>
        /// Clearing markerMove is what stops later moves from redrawing the grabbed marker. The
        /// vLine and ch flags stay set but are ignored until the next press clears them.
        /// </summary>
        private void finishMouseProcess()
        {
            bodeMouseDrag = false;
            markerMove = false;
        }

        /// <summary>
        /// Redraws vertical1 as a full-height orange line at x1 and refreshes the frequency labels.
        /// The line is removed before it is added because WPF rejects adding an element that
        /// already has a parent; removing one that is not present does nothing.
        /// </summary>
        private void verticalLine1()
        {

            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = Height;
            mouseGrid.Children.Add(vertical1);
            refreshFreqLabels();
        }

        /// <summary>
        /// Same as verticalLine1 but for the second span marker, at x2.
        /// </summary>
        private void verticalLine2()
        {

            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = Height;
            mouseGrid.Children.Add(vertical2);
            refreshFreqLabels();
        }
        /// <summary>
        /// Converts both vertical marker x positions to frequencies with the same linear or log
        /// mapping as the pointer readout. It orders them so F1 is the lower and writes F1, F2 and
        /// their difference with unit prefixes. Storing previousLinearSweep at the end lets update
        /// detect a change of sweep mode.
        /// </summary>
        void refreshFreqLabels()
        {
            double f1 = 0, f2 = 0, fdelta = 0;
            var temp0 = bodeAnalyzer.stopFrequency - bodeAnalyzer.startFrequency;
            double scaleX;
            if (bodeAnalyzer.linearSweep)
            {
                scaleX = temp0 / Width;
                f1 = (scaleX * vertical1.X1) + bodeAnalyzer.startFrequency;
                f2 = (scaleX * vertical2.X1) + bodeAnalyzer.startFrequency;
            }
            else
            {
                double power = (vertical1.X1 * (Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.startFrequency)) / Width);
                f1 = Math.Pow(10, power) * bodeAnalyzer.startFrequency;
                power = vertical2.X1 * (Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.startFrequency)) / Width;
                f2 = Math.Pow(10, power) * bodeAnalyzer.startFrequency;
            }

            var t = f1;

            // The swap makes F1 ≤ F2 whichever way the markers were dragged, so the delta is never
            // negative.
            if (f1 > f2) { f1 = f2; f2 = t; }
            // The delta is taken in Hz before either end is scaled, and each of the three values
            // then gets its own prefix; for example 800 Hz and 1500 Hz show as 800.00Hz, 1.50KHz
            // and Delta 700.00Hz.
            fdelta = f2 - f1;
            var f1U = "Hz";
            var f2U = "Hz";
            var fdeltaU = "Hz";
            if (f1 >= 1000)
            {
                f1U = "KHz";
                f1 /= 1000;

                if (f1 >= 1000)
                {

                    f1U = "MHz";
                    f1 /= 1000;
                }
            }
            if (f2 >= 1000)
            {
                f2U = "KHz";
                f2 /= 1000;

                if (f2 >= 1000)
                {

                    f2U = "MHz";
                    f2 /= 1000;
                }
            }
            if (fdelta >= 1000)
            {
                fdeltaU = "KHz";
                fdelta /= 1000;

                if (fdelta >= 1000)
                {
                    fdeltaU = "MHz";
                    fdelta /= 1000;
                }
            }
            freqLabel.Content = "F1 = " + string.Format("{0:0.00}", f1) + f1U
                                        + "    F2 = " +
                                        string.Format("{0:0.00}", f2) + f2U +
                                        "   Delta = " + string.Format("{0:0.00}", fdelta) +
                                        fdeltaU;
            // The label text is still rebuilt while span measuring is off, but it is drawn
            // transparent.
            if (!bodeAnalyzer.measureSpan) freqLabel.Foreground = Brushes.Transparent;
            else freqLabel.Foreground = Brushes.Orange;
            previousLinearSweep = bodeAnalyzer.linearSweep;
        }
        /// <summary>
        /// Redraws the first gain marker across the full width at ch1Y1 in the channel 1 colour,
        /// puts its value label 22 pixels above the line, and refreshes the gain labels.
        /// </summary>
        private void ch1HorizontalLine1()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh1C);
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = mycolor;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = ch1Y1;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Y1;
            ch1Horizontal1.X2 = Width;
            ch1Line1Voltage.Margin = new Thickness(0,ch1Horizontal1.Y2-22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal1);
            refreshCh1Voltlabels();
            

        }
        /// <summary>
        /// Same as ch1HorizontalLine1 for the second gain marker, at ch1Y2.
        /// </summary>
        private void ch1HorizontalLine2()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh1C);
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = mycolor;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = ch1Y2;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Y2;
            ch1Horizontal2.X2 = Width;
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal2);
            refreshCh1Voltlabels();
        }
        /// <summary>
        /// Converts both gain marker y positions to values on the gain scale, or on the resistance,
        /// capacitance or inductance scale in impedance mode, and writes each value and their
        /// absolute difference. It does nothing while gain measuring is off. It also publishes the
        /// line positions through gainY1 and gainY2.
        /// </summary>
        void refreshCh1Voltlabels()
        {
            if (bodeAnalyzer.ch1MeausreGain)
            {
                gainY1 = ch1Horizontal1.Y1;
                gainY2 = ch1Horizontal2.Y1;
                var scale1 = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.ch1GainRange * gainY1 / Height;

                var scale2 = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.ch1GainRange * gainY2 / Height;

                // truescale keeps each value before any prefix is applied, so the delta is
                // computed in base units. For example, 800 pF and 1500 pF show as 800.00pF and
                // 1.50nF, with a delta of 700.00pF.
                double truescale1 = scale1;
                double truescale2 = scale2;

                var scale1U = "dB";
                var scale2U = "dB";
                var deltaScaleU = "dB";

                // On the linear vertical scale the gain values carry no unit text. Impedance mode
                // below replaces the units in any case.
                if (bodeAnalyzer.linearVerticalScale) { scale1U = ""; scale2U = ""; deltaScaleU = ""; }

                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        scale1U = "Ω";
                        scale1 = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * gainY1 / Height;
                        truescale1 = scale1;
                        if (scale1 >= 1000)
                        {
                            scale1 /= 1000;
                            scale1U = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        scale1U = "pF";
                        scale1 = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * gainY1 / Height;
                        truescale1 = scale1;
                        if (scale1 >= 1000000)
                        {
                            scale1 /= 1000000;
                            scale1U = "uF";
                        }
                        else if (scale1 >= 1000)
                        {
                            scale1 /= 1000;
                            scale1U = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        scale1U = "nH";
                        scale1 = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * gainY1 / Height;
                        truescale1 = scale1;
                        if (scale1 >= 1000)
                        {
                            scale1 /= 1000;
                            scale1U = "uH";
                        }
                    }
                }

                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        scale2U = "Ω";
                        scale2 = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * gainY2 / Height;
                        truescale2 = scale2;
                        if (scale2 >= 1000)
                        {
                            scale2 /= 1000;
                            scale2U = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        scale2U = "pF";
                        scale2 = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * gainY2 / Height;
                        truescale2 = scale2;
                        if (scale2 >= 1000000)
                        {
                            scale2 /= 1000000;
                            scale2U = "uF";
                        }
                        else if (scale2 >= 1000)
                        {
                            scale2 /= 1000;
                            scale2U = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        scale2U = "nH";
                        scale2 = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * gainY2 / Height;
                        truescale2 = scale2;
                        if (scale2 >= 1000)
                        {
                            scale2 /= 1000;
                            scale2U = "uH";
                        }
                    }
                }

                // Absolute value, so the delta does not depend on which marker is higher.
                var deltaScale = Math.Abs(truescale2 - truescale1);

                // The delta gets its prefix from its own size, so it can differ from the prefixes
                // of the two endpoints.
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        deltaScaleU = "Ω";
                        if (deltaScale >= 1000)
                        {
                            deltaScale /= 1000;
                            deltaScaleU = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        deltaScaleU = "pF";
                        if (deltaScale >= 1000000)
                        {
                            deltaScale /= 1000000;
                            deltaScaleU = "uF";
                        }
                        else if (deltaScale >= 1000)
                        {
                            deltaScale /= 1000;
                            deltaScaleU = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        deltaScaleU = "nH";
                        if (deltaScale >= 1000)
                        {
                            deltaScale /= 1000;
                            deltaScaleU = "uH";
                        }
                    }
                }


                // The delta label names the quantity: G for gain, or R, C or L for the active
                // impedance quantity. As above, inductance wins if several flags are set.
                string capRC = "Delta G = ";
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        capRC = "Delta R = ";

                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        capRC = "Delta C = ";
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        capRC = "Delta L = ";
                    }

                }
                // The linear vertical scale flag selects four decimals for all three labels,
                // including in impedance mode; otherwise two decimals are used.
                if (bodeAnalyzer.linearVerticalScale)
                {
                    deltaVoltCh1Label.Content = capRC + string.Format("{0:0.0000}", deltaScale) + deltaScaleU;
                    ch1Line1Voltage.Content = string.Format("{0:0.0000}", scale1) + scale1U;
                    ch1Line2Voltage.Content = string.Format("{0:0.0000}", scale2) + scale2U;
                }
                else
                {
                    deltaVoltCh1Label.Content = capRC + string.Format("{0:0.00}", deltaScale) + deltaScaleU;
                    ch1Line1Voltage.Content = string.Format("{0:0.00}", scale1) + scale1U;
                    ch1Line2Voltage.Content = string.Format("{0:0.00}", scale2) + scale2U;
                }
            }
        }
        /// <summary>
        /// Redraws the first phase marker across the full width at ch2Y1 in the channel 2 colour,
        /// puts its label 22 pixels above the line, and refreshes the phase labels.
        /// </summary>
        private void ch2HorizontalLine1()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh2C);
            mouseGrid.Children.Remove(ch2Horizontal1);
            ch2Horizontal1.Stroke = mycolor;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = ch2Y1;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = ch2Y1;
            ch2Horizontal1.X2 = Width;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal1);
            refreshCh2Voltlabels();
        }
        /// <summary>
        /// Same as ch2HorizontalLine1 for the second phase marker, at ch2Y2.
        /// </summary>
        private void ch2HorizontalLine2()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh2C);
            mouseGrid.Children.Remove(ch2Horizontal2);
            ch2Horizontal2.Stroke = mycolor;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = ch2Y2;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = ch2Y2;
            ch2Horizontal2.X2 = Width;
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal2);
            refreshCh2Voltlabels();
        }
        /// <summary>
        /// Phase uses only the phase scale and degrees, with no impedance branch and no prefixes.
        /// Example: top 180°, range 360°, lines at Height/4 and 3·Height/4 read 90.00° and -90.00°,
        /// with a delta of 180.00°. This method also publishes phaseY1 and phaseY2.
        /// </summary>
        void refreshCh2Voltlabels()
        {
            if (bodeAnalyzer.ch2MeausrePhase)
            {
                phaseY1 = ch2Horizontal1.Y1;
                phaseY2 = ch2Horizontal2.Y1;
                var scale1 = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.ch2PhaseRange * phaseY1 / Height;
                var scale2 = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.ch2PhaseRange * phaseY2 / Height;
                var deltaScale = Math.Abs(scale2 - scale1);
                var scaleU = "°";
                deltaVoltCh2Label.Content = "Delta Phase = " + string.Format("{0:0.00}", deltaScale) + scaleU;
                ch2Line1Voltage.Content = string.Format("{0:0.00}", scale1) + scaleU;
                ch2Line2Voltage.Content = string.Format("{0:0.00}", scale2) + scaleU;
            }
        }
        /// <summary>
        /// Places the default span markers at 1/8 and 7/8 of the width, for example 62.5 and 437.5
        /// on a 500-pixel plot. It makes the label visible again and sets verticalAdded so update
        /// does not add the markers twice.
        /// </summary>
        void addVerticalLines()
        {
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = Width / 8;
            vertical1.Y2 = Height;
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Add(vertical1);
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 7 * Width / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * Width / 8;
            vertical2.Y2 = Height;
            mouseGrid.Children.Remove(vertical2);
            mouseGrid.Children.Add(vertical2);
            freqLabel.Foreground = Brushes.Orange;
            refreshFreqLabels();
            verticalAdded = true;
        }
        /// <summary>
        /// Places the default gain markers at 1/3 and 2/3 of the height. The labels get the channel
        /// colour back because removeCh1Horizontal made them transparent. The refresh fills the
        /// labels before ch1HorizontalAdded is set.
        /// </summary>
        void AddCh1Horizontal()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh1C);
            ch1Horizontal1.Stroke = mycolor;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = Height / 3;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = Height / 3;
            ch1Horizontal1.X2 = Width;
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = mycolor;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = 2 * Height / 3;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = 2 * Height / 3;
            ch1Horizontal2.X2 = Width;
            mouseGrid.Children.Remove(ch1Horizontal2);
            mouseGrid.Children.Add(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = mycolor;
            ch1Line1Voltage.Foreground = mycolor;
            ch1Line2Voltage.Foreground = mycolor;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);
            refreshCh1Voltlabels();
            ch1HorizontalAdded = true;
        }
        /// <summary>
        /// Places the default phase markers at 1/4 and 3/4 of the height; otherwise it mirrors
        /// AddCh1Horizontal for channel 2.
        /// </summary>
        void AddCh2Horizontal()
        {
            var mycolor = new SolidColorBrush(bodeAnalyzer.bodeCh2C);
            ch2Horizontal1.Stroke = mycolor;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = Height / 4;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = Height / 4;
            ch2Horizontal1.X2 = Width;
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Add(ch2Horizontal1);

            ch2Horizontal2.Stroke = mycolor;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = 3 * Height / 4;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = 3 * Height / 4;
            ch2Horizontal2.X2 = Width;
            mouseGrid.Children.Remove(ch2Horizontal2);
            mouseGrid.Children.Add(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = mycolor;
            ch2Line1Voltage.Foreground = mycolor;
            ch2Line2Voltage.Foreground = mycolor;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);
            refreshCh2Voltlabels();
            ch2HorizontalAdded = true;
        }
        /// <summary>
        /// Takes both gain lines off the grid and hides their labels by making them transparent,
        /// not by collapsing them. Clearing the flag lets update add the lines again, at default
        /// positions, when gain measuring is switched back on.
        /// </summary>
        void removeCh1Horizontal()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = Brushes.Transparent;
            ch1Line1Voltage.Foreground = Brushes.Transparent;
            ch1Line2Voltage.Foreground = Brushes.Transparent;
            ch1HorizontalAdded = false;
        }
        /// <summary>
        /// Same as removeCh1Horizontal for the phase markers.
        /// </summary>
        void removeCh2Horizontal()
        {
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Remove(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = Brushes.Transparent;
            ch2Line1Voltage.Foreground = Brushes.Transparent;
            ch2Line2Voltage.Foreground = Brushes.Transparent;
            ch2HorizontalAdded = false;
        }
        /// <summary>
        /// Takes both span markers off the grid and hides the frequency label. When span measuring
        /// is switched back on, addVerticalLines puts the markers back at their default positions.
        /// </summary>
        void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            freqLabel.Foreground = Brushes.Transparent;
            verticalAdded = false;
        }

        /// <summary>
        /// Keeps the control in step with the static state of bodeAnalyzer on each timer tick. A
        /// pending resize is applied first, so the refreshes that follow use the new size. Labels
        /// are refreshed only when a scale or frequency has changed since the last tick. Marker
        /// sets are then added or removed to match the measure flags, with removals before
        /// additions.
        /// </summary>
        private void update(object o, EventArgs sender)
        {
            if (bodeAnalyzer.bodeWindowResizingIstakingPlaceForTheMouse)
            {
                getTheAdjustmentsForTheWindowResizing();
                // Clearing the request flag makes each resize request run only once.
                bodeAnalyzer.bodeWindowResizingIstakingPlaceForTheMouse = false;
            }
            if (bodeAnalyzer.gainPlotTopScale != previousGainPlotTopScale)
            {
                refreshCh1Voltlabels();
                previousGainPlotTopScale = bodeAnalyzer.gainPlotTopScale;
            }
            if (bodeAnalyzer.phasePlotTopScale != previousPhasePlotTopScale)
            {
                refreshCh2Voltlabels();
                previousPhasePlotTopScale = bodeAnalyzer.phasePlotTopScale;
            }
            if (bodeAnalyzer.startFrequency != previousStartFrequency)
            {
                refreshFreqLabels();
                previousStartFrequency = bodeAnalyzer.startFrequency;
            }
            if (bodeAnalyzer.stopFrequency != previousStopFrequency)
            {
                refreshFreqLabels();
                previousStopFrequency = bodeAnalyzer.stopFrequency;
            }
            // Turning a measurement off and on again returns its markers to their default
            // positions, because each add method resets them.
            if (!bodeAnalyzer.measureSpan && verticalAdded) removeVerticalLines();
            if (!bodeAnalyzer.ch1MeausreGain && ch1HorizontalAdded) removeCh1Horizontal();
            if (!bodeAnalyzer.ch2MeausrePhase && ch2HorizontalAdded) removeCh2Horizontal();
            if (bodeAnalyzer.ch1MeausreGain && !ch1HorizontalAdded) AddCh1Horizontal();
            if (bodeAnalyzer.ch2MeausrePhase && !ch2HorizontalAdded) AddCh2Horizontal();
            if (bodeAnalyzer.measureSpan && !verticalAdded) addVerticalLines();
            // Clears bodeResetIsDone after calling reset, so each reset request is handled once.
            if (bodeAnalyzer.bodeResetIsDone)
            {
                reset();
                bodeAnalyzer.bodeResetIsDone = false;
            }
            // previousLinearSweep is updated inside refreshFreqLabels, so this refresh fires once
            // per change of sweep mode. While span measuring is off it does not fire; the refresh
            // in addVerticalLines picks up the current mode when span is turned back on.
            if (bodeAnalyzer.linearSweep != previousLinearSweep && bodeAnalyzer.measureSpan) refreshFreqLabels();

        }
        /// <summary>
        /// Resizes the control and its grid to the screen size stored in bodeAnalyzer, then
        /// rebuilds every enabled marker set at its default fraction of the new size. Positions the
        /// user dragged to are not kept. Label margins are reset so the labels stay anchored to
        /// their edges.
        /// </summary>
        void getTheAdjustmentsForTheWindowResizing()
        {
            this.Width = bodeAnalyzer.bodeScreenWidth;
            this.Height = bodeAnalyzer.bodeScreenHeight;
            mouseGrid.Width = bodeAnalyzer.bodeScreenWidth;
            mouseGrid.Height = bodeAnalyzer.bodeScreenHeight;
            midVertical = (int)(Height / 2);
            midHorizontal = (int)(Width / 2);
            freqLabel.Margin = new Thickness(0, 0, 0, 0);
            deltaVoltCh1Label.Margin = new Thickness(0, 0, 30, 0);
            deltaVoltCh2Label.Margin = new Thickness(0, 0, 30, 0);
            if (verticalAdded) removeVerticalLines();
            if (ch1HorizontalAdded) removeCh1Horizontal();
            if (ch2HorizontalAdded) removeCh2Horizontal();
            if (bodeAnalyzer.ch1MeausreGain) AddCh1Horizontal();
            if (bodeAnalyzer.ch2MeausrePhase) AddCh2Horizontal();
            if (bodeAnalyzer.measureSpan) addVerticalLines();
        }
        ~bodeMouse()
        {
            GC.Collect();
        }

    }

}

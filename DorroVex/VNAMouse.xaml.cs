/*
 * Draws draggable measurement cursors over a network-analyser plot and shows a live readout under
 * the pointer. The mouse handlers shift window coordinates into plot pixels. A press grabs the
 * nearest enabled marker line within 10 pixels, and while the button is held only that line is
 * redrawn at the pointer. Pixel positions become frequencies on a logarithmic axis and gain or
 * phase values on linear axes, using scales read from static VNA fields; when a saved sweep
 * exists, the readout interpolates it. A shared timer tick polls those fields, adds or removes
 * marker pairs as their flags change, relabels after scale changes and rebuilds all markers after
 * a resize.
 */
namespace DorroVex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Interaction logic for VNAMouse.xaml.
    /// </summary>
    public partial class VNAMouse : UserControl
    {
        /// <summary>
        /// True while a mouse drag is in progress.
        /// </summary>
        public static bool VNAMouseDrag = false;

        /// <summary>
        /// The six marker lines are created once and kept for the control's lifetime. Two are
        /// vertical frequency cursors, two are gain (ch1) cursors and two are phase (ch2) cursors.
        /// They are removed from and re-added to mouseGrid rather than recreated.
        /// </summary>
        private Line vertical1;
        private Line vertical2;
        private Line ch1Horizontal1;
        private Line ch1Horizontal2;
        private Line ch2Horizontal1;
        private Line ch2Horizontal2;
        private Line ch1DCPositionLine;
        private Line ch2DCPositionLine;
        /// <summary>
        /// These flags record which single marker is being dragged. Mouse_MouseLeftButtonDown
        /// clears all six before setting at most one, and Mouse_MouseMove tests them in this order,
        /// so only the first true flag is acted on.
        /// </summary>
        private bool vLine1 = false;
        private bool vLine2 = false;
        private bool ch1Line1 = false;
        private bool ch1Line2 = false;
        private bool ch2Line1 = false;
        private bool ch2Line2 = false;

        /// <summary>
        /// These record whether each marker pair is currently in mouseGrid. update compares them
        /// with the VNA marker flags to decide whether to add or remove a pair, so every add or
        /// remove method sets or clears its own flag.
        /// </summary>
        private bool verticalAdded = false;
        private bool ch2HorizontalAdded = false;
        private bool ch1HorizontalAdded = false;
        /// <summary>
        /// This is cleared on each left-button press and set only in the constructor.
        /// Mouse_MouseLeave checks it to decide whether to end a drag.
        /// </summary>
        private bool positioningProcessIsFinished;
        /// <summary>
        /// This is set by makeTransparent and cleared whenever the pointer is inside the plot
        /// region, so the readout is hidden once per exit.
        /// </summary>
        private bool transparentIsMade = false;
        /// <summary>
        /// This is true when the press landed within 10 pixels of an enabled marker line. It
        /// switches Mouse_MouseMove from recording movement deltas to dragging that marker.
        /// </summary>
        private bool markerMove = false;

        /// <summary>
        /// Pointer position in window coordinates, after the 30-pixel vertical shift in the move
        /// handler; it is written by both the press and move handlers.
        /// </summary>
        private double mousePositionX = 0;
        private double mousePositionY = 0;
        /// <summary>
        ///  The chosen vertical position of line 1, then is phase value.
        /// </summary>
        public static double phaseY1;

        /// <summary>
        /// The chosen vertical position of the line 2, then is phase value.
        /// </summary>
        public static double phaseY2;

        /// <summary>
        ///  The chosen vertical position of line 1, then is gain value.
        /// </summary>
        public static double gainY1;

        /// <summary>
        /// The chosen vertical position of the line 2, then is gain value.
        /// </summary>
        public static double gainY2;
        /// <summary>
        /// Candidate y positions for the gain and phase cursors and x positions for the frequency
        /// cursors, all in plot pixels. The mouse handlers set all six from the same pointer point,
        /// and each line method reads only the one it draws.
        /// </summary>
        private double ch1Y1;
        private double ch1Y2;
        private double ch2Y1;
        private double ch2Y2;
        private double x1;
        private double x2;
        /// <summary>
        /// The midpoints start from SignalGenerator.halfNumData and are recomputed from the new
        /// size on resize.
        /// </summary>
        private int midVertical;
        private int midHorizontal;
        /// <summary>
        /// Pointer position at the last press or drag step. It is the base from which the delta
        /// fields are measured.
        /// </summary>
        private int mouseInitialYPosition;
        private int mouseInitialXPosition;
        /// <summary>
        /// The last scale and frequency limits seen by update; a difference triggers a label
        /// refresh. They start at 0, so the first tick refreshes any label whose limit is non-zero.
        /// </summary>
        private double previousGainPlotTopScale;
        private double previousPhasePlotTopScale;
        private double previousStartFrequency;
        private double previousStopFrequency;
        /// <summary>
        /// Whole-pixel movement between successive move events while the button is held without a
        /// grabbed marker.
        /// </summary>
        private int deltaHorizontalMovement = 0;
        private int deltaVerticalMovement = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="VNAMouse" /> class.
        /// </summary>
        public VNAMouse()
        {
            // The flag starts as finished, so a leave before any press does not call
            // finishMouseProcess.
            this.positioningProcessIsFinished = true;
            this.midVertical = SignalGenerator.halfNumData;
            this.midHorizontal = SignalGenerator.halfNumData;
            this.InitializeComponent();
            // The control is square, numData pixels on each side, until
            // getTheAdjustmentsForTheWindowResizing applies VNA.screenWidth and VNA.screenHeight.
            this.Width = SignalGenerator.numData;
            this.Height = SignalGenerator.numData;
            // The lines start with no coordinates. They are positioned and added to mouseGrid only
            // when update finds the matching marker flag on.
            this.vertical1 = new Line();
            this.vertical2 = new Line();
            this.ch1Horizontal1 = new Line();
            this.ch1Horizontal2 = new Line();
            this.ch2Horizontal1 = new Line();
            this.ch2Horizontal2 = new Line();
            this.ch1DCPositionLine = new Line();
            this.ch2DCPositionLine = new Line();
            this.MouseMove += this.Mouse_MouseMove;
            this.MouseLeave += this.Mouse_MouseLeave;
            this.MouseLeftButtonDown += this.Mouse_MouseLeftButtonDown;
            this.MouseLeftButtonUp += this.Mouse_MouseLeftButtonUp;
            this.MouseEnter += this.Mouse_MouseEnter;
            // update runs on every refresh of the shared timer event. The Loaded handler below
            // removes it when the host window closes; otherwise the event would still hold and
            // call this handler after the window is gone.
            timer.refresh += this.update;
            this.Loaded += (sender, e) =>
            {
                // The window is looked up on Loaded, once the control is in a window's tree,
                // because Window.GetWindow can return null otherwise.
                var w = Window.GetWindow(this);
                if (w != null)
                {
                    w.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= this.update;
                    };
                }
            };
            this.reset();
        }

        private void reset()
        {
        }

        private void Mouse_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            this.positioningProcessIsFinished = false;
            // Window coordinates are shifted by fixed offsets into plot pixels. For a press at
            // window (150, 230), mouseInitialYPosition is 200, x1 and x2 are 100, and all four y
            // cursors are 150.
            this.mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            this.mouseInitialXPosition = (int)e.GetPosition(null).X;
            this.mousePositionX = this.mouseInitialXPosition - 50;
            this.mousePositionY = this.Height + 41 - this.mouseInitialYPosition;

            // mousePositionX is clamped to the plot width before the nearest-marker test, and a
            // point left of the plot becomes 10.
            if (this.mousePositionX > this.Width - 1)
            {
                this.mousePositionX = this.Width - 1;
            }

            if (this.mousePositionX < 0)
            {
                this.mousePositionX = 10;
            }

            this.x1 = this.mouseInitialXPosition - 50;
            this.x2 = this.x1;
            this.ch1Y1 = this.mouseInitialYPosition - 50;
            this.ch1Y2 = this.ch1Y1;
            this.ch2Y1 = this.ch1Y1;
            this.ch2Y2 = this.ch1Y1;
            VNAMouseDrag = true;

            // Distances from the press to each of the six marker lines. The frequency cursors use
            // horizontal distance; the gain and phase cursors use vertical distance.
            int numberMarker = 6;
            double[] distances = new double[numberMarker];
            double d1 = Math.Abs(this.mousePositionX - this.vertical1.X1);
            double d2 = Math.Abs(this.mousePositionX - this.vertical2.X1);
            double d3 = Math.Abs(this.ch1Y1 - this.ch1Horizontal1.Y1);
            double d4 = Math.Abs(this.ch1Y2 - this.ch1Horizontal2.Y1);
            double d5 = Math.Abs(this.ch2Y1 - this.ch2Horizontal1.Y1);
            double d6 = Math.Abs(this.ch2Y2 - this.ch2Horizontal2.Y1);

            // A disabled pair gets a distance of 1000000 so it can never be nearest. With all
            // three pairs disabled, the minimum stays above the threshold and no marker is picked.
            if (VNA.frequencyMarker)
            {
                distances[0] = d1;
                distances[1] = d2;
            }
            else
            {
                distances[0] = 1000000;
                distances[1] = 1000000;
            }

            if (VNA.gainMarker)
            {
                distances[2] = d3;
                distances[3] = d4;
            }
            else
            {
                distances[2] = 1000000;
                distances[3] = 1000000;
            }

            if (VNA.phaseMarker)
            {
                distances[4] = d5;
                distances[5] = d6;
            }
            else
            {
                distances[4] = 1000000;
                distances[5] = 1000000;
            }

            // This is a linear search for the smallest distance. The strict comparison keeps the
            // lower index on ties, so vertical1 wins over vertical2 when both lines sit at the
            // same x.
            int positionMin = 0;
            double min = distances[positionMin];
            for (int cont = 1; cont < numberMarker; cont++)
            {
                if (distances[cont] < min)
                {
                    min = distances[cont];
                    positionMin = cont;
                }
            }

            // Only a press within 10 pixels of the nearest enabled line grabs it. Example: a gain
            // cursor at y 100 and a press at y 106 give distance 6, so markerMove becomes true and
            // positionMin is 2.
            if (min > 10)
            {
                this.markerMove = false;
            }
            else
            {
                this.markerMove = true;
            }

            if (this.markerMove)
            {
                // All drag flags are cleared first so that only the marker chosen below is moved
                // by later move events.
                this.ch1Line1 = false;
                this.ch1Line2 = false;
                this.ch2Line1 = false;
                this.ch2Line2 = false;
                this.vLine1 = false;
                this.vLine2 = false;
                switch (positionMin)
                {
                    // Each case sets its drag flag and redraws the chosen line at once, so the
                    // line jumps to the pressed point before any move event arrives.
                    case 0:
                        if (!VNA.frequencyMarker)
                        {
                            this.vLine1 = false;
                            break;
                        }
                        else
                        {
                            this.vLine1 = true;
                            this.verticalLine1();

                            break;
                        }

                    case 1:
                        if (!VNA.frequencyMarker)
                        {
                            this.vLine2 = false;
                            break;
                        }
                        else
                        {
                            this.vLine2 = true;
                            this.verticalLine2();

                            break;
                        }

                    case 2:
                        this.ch1Line1 = true;
                        this.ch1HorizontalLine1();

                        break;
                    case 3:
                        this.ch1Line2 = true;
                        this.ch1HorizontalLine2();
                        break;

                    case 4:
                        this.ch2Line1 = true;
                        this.ch2HorizontalLine1();
                        break;

                    case 5:
                        this.ch2Line2 = true;
                        this.ch2HorizontalLine2();
                        break;
                }
            }
        }

        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            // This applies the same shift as the press handler. The X value stays unshifted and Y
            // gets the 30-pixel shift, matching how mouseInitialXPosition and
            // mouseInitialYPosition were stored, so the deltas below compare like with like.
            this.mousePositionX = e.GetPosition(null).X;
            this.mousePositionY = e.GetPosition(null).Y - 30;

            this.x1 = this.mousePositionX - 50; // Frequency
            this.x2 = this.x1;
            this.ch1Y1 = this.mousePositionY - 50; // Gain
            this.ch1Y2 = this.ch1Y1;
            this.ch2Y1 = this.ch1Y1; // Phase
            this.ch2Y2 = this.ch1Y1;

            // The readout is shown only while the shifted pointer is inside the plot rectangle.
            // Otherwise the else branch hides everything and ends any drag.
            if (this.mousePositionX > 49 && this.mousePositionX < this.Width + 53 && this.mousePositionY > 52 && this.mousePositionY < this.Height + 48)
            {
                this.transparentIsMade = false;
                if (!this.markerMove && VNAMouseDrag)
                {
                    // When the button is held without a grabbed marker, this records the movement
                    // and moves the base point forward, so each delta covers only the step since
                    // the previous event.
                    this.deltaVerticalMovement = (int)this.mousePositionY - this.mouseInitialYPosition;
                    this.mouseInitialYPosition = (int)this.mousePositionY;
                    this.deltaHorizontalMovement = (int)this.mousePositionX - this.mouseInitialXPosition;
                    this.mouseInitialXPosition = (int)this.mousePositionX;
                }

                // At most one flag is true after a press, so this chain redraws a single line at
                // the pointer.
                if (VNAMouseDrag && this.markerMove)
                {
                    if (this.vLine1)
                    {
                        this.verticalLine1();
                    }
                    else if (this.vLine2)
                    {
                        this.verticalLine2();
                    }
                    else if (this.ch1Line1)
                    {
                        this.ch1HorizontalLine1();
                    }
                    else if (this.ch1Line2)
                    {
                        this.ch1HorizontalLine2();
                    }
                    else if (this.ch2Line1)
                    {
                        this.ch2HorizontalLine1();
                    }
                    else if (this.ch2Line2)
                    {
                        this.ch2HorizontalLine2();
                    }
                }

                // The readout colours are restored on every move because the outside branch,
                // makeTransparent and the catch below all make them transparent.
                SolidColorBrush gc = new SolidColorBrush(VNA.gainC);
                SolidColorBrush pc = new SolidColorBrush(VNA.phaseC);
                this.ch1V.Foreground = gc;
                this.ch2V.Foreground = pc;
                this.freq.Foreground = Brushes.Orange;
                this.dot.Foreground = Brushes.Orange;
                this.dotGain.Foreground = Brushes.Pink;
                this.dotPhase.Foreground = Brushes.Pink;
                // In TDR mode the phase readout and its dot stay hidden.
                if (Menu.TDR)
                {
                    this.dotPhase.Foreground = Brushes.Transparent;
                    this.ch2V.Foreground = Brushes.Transparent;
                }

                // mX is the pointer x in plot pixels. mY is the pointer's height above the plot
                // bottom and is used as a bottom margin.
                int mX = (int)this.mousePositionX - 50;
                int mY = (int)(this.Height + 48 - (int)this.mousePositionY);
                int marginX;
                int marginY;
                // The labels flip to the inner side of the pointer. In the right half they start
                // 70 pixels left of it, otherwise 10 pixels right. In the upper half they sit 25
                // pixels below it, otherwise 25 above.
                if (mX > this.Width / 2)
                {
                    marginX = 70;
                }
                else
                {
                    marginX = -10;
                }

                if (mY > this.Height / 2)
                {
                    marginY = -25;
                }
                else
                {
                    marginY = 25;
                }

                // The three labels stack 15 pixels apart: gain on top, phase below it and
                // frequency lowest.
                this.ch1V.Margin = new Thickness(mX - marginX, 0, 0, mY + marginY);
                this.ch2V.Margin = new Thickness(mX - marginX, 0, 0, mY + marginY - 15);
                this.freq.Margin = new Thickness(mX - marginX, 0, 0, mY + marginY - 30);
                this.dot.Margin = new Thickness(mX - 10, 0, 0, mY - 44);

                // The x axis is logarithmic: f = plotStartFrequency * (stopFrequency /
                // plotStartFrequency)^(mX / Width). Example: start 10 Hz, stop 10 kHz, Width 600
                // and mX 300 give power 1.5 and f of about 316.2 Hz.
                double power = (double)mX * Math.Log10(VNA.stopFrequency / VNA.plotStartFrequency) / this.Width;
                double f = Math.Pow(10, power) * (VNA.plotStartFrequency);
                string gainUnit = "dB";
                string phaseUnit = "°";
                string unitF = " uHz";
                string strTempF = "{0:0.0}";
                double divMedeF = 1000000.0;
                // The unit tests run in rising order, and each later match overwrites the earlier
                // one, so the largest unit not above f wins. An f of 2.5e6 ends as 2.5 MHz, and
                // anything below 1e-3 stays in uHz.
                if (f >= 1e-3)
                {
                    unitF = " mHz";
                    divMedeF = 1000.0;
                }

                if (f >= 1.0)
                {
                    unitF = " Hz";
                    divMedeF = 1.0;
                }

                if (f >= 1e3)
                {
                    unitF = " KHz";
                    divMedeF = 1.0e-3;
                }

                if (f >= 1e6)
                {
                    unitF = " MHz";
                    divMedeF = 1.0e-6;
                }

                // These values come from the pointer height on a linear axis: y 0 gives the top
                // scale and y Height gives top minus range. Example: top 20 dB, range 80 dB,
                // Height 400 and y 100 give 0 dB. They are shown only when no saved sweep can be
                // used.
                double valueGain = (VNA.gainPlotTopScale - VNA.gainRange * this.ch2Y1 / (this.Height));
                double valuePhase = (VNA.phasePlotTopScale - VNA.phaseRange * this.ch2Y1 / (this.Height));
                this.freq.Content = string.Format(strTempF, f * divMedeF) + unitF;
                int index = 1;

                // With a saved sweep, the readout shows data interpolated at f instead of the
                // pointer height, and the two dots mark that data on the curves.
                if (VNA.savedFrequency != null)
                {
                    try
                    {
                        // This finds the first saved point above f, starting from 1 so that index
                        // - 1 is always valid. If no saved point is above f, index stays at the
                        // last point and the interpolation uses the last two points.
                        index = VNA.savedFrequency.Length - 1;
                        for (int i = 1; i < VNA.savedFrequency.Length; i++)
                        {
                            if (VNA.savedFrequency[i] > f)
                            {
                                index = i;
                                break;
                            }
                        }

                        // This is linear interpolation between the two bracketing points. Example:
                        // frequencies [100, 200, 400], gains [-1, -3, -9] and f 300 give index 2,
                        // proportion 0.5 and gain -3 + 0.5 * -6 = -6 dB. The same proportion is
                        // applied to phase.
                        double deltaFreq = f - VNA.savedFrequency[index - 1];
                        double proportion = deltaFreq / (VNA.savedFrequency[index] - VNA.savedFrequency[index - 1]);
                        double deltaGain = VNA.savedGain[index] - VNA.savedGain[index - 1];
                        double consideredDeltaGain = proportion * deltaGain;
                        double valueFinalGain = VNA.savedGain[index - 1] + consideredDeltaGain;

                        double deltaPhase = VNA.savedPhase[index] - VNA.savedPhase[index - 1];
                        double consideredDeltaPhase = proportion * deltaPhase;
                        double valueFinalPhase = VNA.savedPhase[index - 1] + consideredDeltaPhase;

                        this.ch1V.Content = string.Format("{0:0.00}", valueFinalGain) + gainUnit;
                        this.ch2V.Content = string.Format("{0:0.00}", valueFinalPhase) + phaseUnit;
                        // The interpolated value is turned back into a pixel height above the
                        // bottom and clamped to the plot. With top 20 dB, range 80 dB and Height
                        // 400, -6 dB gives 400 - 26 * 5 = 270.
                        double posicGainY = this.Height - (VNA.gainPlotTopScale - valueFinalGain) * this.Height / VNA.gainRange;
                        if (posicGainY < 0)
                        {
                            posicGainY = 0;
                        }

                        if (posicGainY > this.Height)
                        {
                            posicGainY = this.Height;
                        }

                        double posicPhaseY = this.Height - (VNA.phasePlotTopScale - valueFinalPhase) * this.Height / VNA.phaseRange;
                        if (posicPhaseY < 0)
                        {
                            posicPhaseY = 0;
                        }

                        if (posicPhaseY > this.Height)
                        {
                            posicPhaseY = this.Height;
                        }

                        // The data dots use the same -10 and -44 offsets as the pointer dot, so
                        // they share its column.
                        this.dotGain.Margin = new Thickness(mX - 10, 0, 0, posicGainY - 44);
                        this.dotPhase.Margin = new Thickness(mX - 10, 0, 0, posicPhaseY - 44);
                    }
                    catch
                    {
                        // Any exception while reading the saved arrays falls back to hiding the
                        // dots and showing the pointer-height values. For example, a sweep with
                        // fewer than two points makes index - 1 fall outside the array.
                        this.dotGain.Foreground = Brushes.Transparent;
                        this.dotPhase.Foreground = Brushes.Transparent;
                        this.ch1V.Content = string.Format("{0:0.00}", valueGain) + gainUnit;
                        this.ch2V.Content = string.Format("{0:0.00}", valuePhase) + phaseUnit;
                    }
                }
                else
                {
                    // Without saved data, the dots are hidden and the readout shows the scale
                    // values at the pointer height.
                    this.dotGain.Foreground = Brushes.Transparent;
                    this.dotPhase.Foreground = Brushes.Transparent;
                    this.ch1V.Content = string.Format("{0:0.00}", valueGain) + gainUnit;
                    this.ch2V.Content = string.Format("{0:0.00}", valuePhase) + phaseUnit;
                }
            }
            else
            {
                // Outside the plot, the drag ends and the readout is hidden. transparentIsMade is
                // left unchanged, so a later leave still runs makeTransparent.
                VNAMouseDrag = false;
                this.freq.Foreground = Brushes.Transparent;
                this.ch1V.Foreground = Brushes.Transparent;
                this.ch2V.Foreground = Brushes.Transparent;
                this.dot.Foreground = Brushes.Transparent;
                this.dotGain.Foreground = Brushes.Transparent;
                this.dotPhase.Foreground = Brushes.Transparent;
            }
        }

        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            // Any drag is ended when the pointer leaves, because a release outside the control
            // does not raise this control's button-up event.
            if (!this.positioningProcessIsFinished)
            {
                this.finishMouseProcess();
            }

            if (!this.transparentIsMade)
            {
                this.makeTransparent();
            }
        }

        private void makeTransparent()
        {
            // Mouse.OverrideCursor applies to the whole application, so this forces the arrow
            // cursor everywhere until it is changed again.
            Mouse.OverrideCursor = Cursors.Arrow;
            VNAMouseDrag = false;
            this.freq.Foreground = Brushes.Transparent;
            this.ch1V.Foreground = Brushes.Transparent;
            this.ch2V.Foreground = Brushes.Transparent;
            this.dot.Foreground = Brushes.Transparent;
            this.dotGain.Foreground = Brushes.Transparent;
            this.dotPhase.Foreground = Brushes.Transparent;
            this.transparentIsMade = true;
        }

        private void Mouse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            this.finishMouseProcess();
        }

        private void finishMouseProcess()
        {
            // Clearing both flags stops Mouse_MouseMove from moving a marker or recording deltas
            // until the next press.
            VNAMouseDrag = false;
            this.markerMove = false;
        }

        private void verticalLine1()
        {
            // The line is removed before it is added because a WPF element can have only one
            // parent, and adding it while it is still a child throws. The re-add also puts it
            // above the other children. The line spans the full plot height at x1.
            this.mouseGrid.Children.Remove(this.vertical1);
            this.vertical1.Stroke = Brushes.Orange;
            this.vertical1.StrokeThickness = 1;
            this.vertical1.X1 = this.x1;
            this.vertical1.Y1 = 0;
            this.vertical1.X2 = this.x1;
            this.vertical1.Y2 = this.Height;
            this.mouseGrid.Children.Add(this.vertical1);
            this.refreshFreqLabels();
        }

        private void verticalLine2()
        {
            this.mouseGrid.Children.Remove(this.vertical2);
            this.vertical2.Stroke = Brushes.Orange;
            this.vertical2.StrokeThickness = 1;
            this.vertical2.X1 = this.x2;
            this.vertical2.Y1 = 0;
            this.vertical2.X2 = this.x2;
            this.vertical2.Y2 = this.Height;
            this.mouseGrid.Children.Add(this.vertical2);
            this.refreshFreqLabels();
        }

        private void refreshFreqLabels()
        {
            double f1 = 0;
            double f2 = 0;
            double chosenDeltaF = 0;
            // Both cursors use the same log mapping as the pointer readout, read from the lines'
            // X1, so the labels match wherever the lines were placed.
            double power = this.vertical1.X1 * Math.Log10(VNA.stopFrequency / VNA.plotStartFrequency) / this.Width;
            f1 = Math.Pow(10, power) * (VNA.plotStartFrequency);
            power = this.vertical2.X1 * Math.Log10(VNA.stopFrequency / VNA.plotStartFrequency) / this.Width;
            f2 = Math.Pow(10, power) * (VNA.plotStartFrequency);
            // The values are swapped when needed so F1 is the lower frequency and Delta is never
            // negative, whichever cursor is on the left.
            double ff = f1;
            if (f1 > f2)
            {
                f1 = f2;
                f2 = ff;
            }

            chosenDeltaF = f2 - f1;
            string unitF1 = " uHz";
            string unitF2 = " uHz";
            string unitF = " uHz";
            string strTempF1 = "{0:0.0}";
            string strTempF2 = "{0:0.0}";
            // Each value picks its own unit with the same overwrite chain, and Delta shows four
            // decimals. Example: F1 316.2 Hz and F2 2.5 MHz give Delta 2499683.8 Hz, shown as
            // 2.4997 MHz.
            string strTempF = "{0:0.0000}";
            double divMedeF1 = 1000000.0;
            double divMedeF2 = 1000000.0;
            double divMedeF = 1000000.0;
            if (f1 >= 1e-3)
            {
                unitF1 = " mHz";
                divMedeF1 = 1000.0;
            }

            if (f1 >= 1.0)
            {
                unitF1 = " Hz";
                divMedeF1 = 1.0;
            }

            if (f1 >= 1e3)
            {
                unitF1 = " KHz";
                divMedeF1 = 1.0e-3;
            }

            if (f1 >= 1e6)
            {
                unitF1 = " MHz";
                divMedeF1 = 1.0e-6;
            }

            if (f2 >= 1e-3)
            {
                unitF2 = " mHz";
                divMedeF2 = 1000.0;
            }

            if (f2 >= 1.0)
            {
                unitF2 = " Hz";
                divMedeF2 = 1.0;
            }

            if (f2 >= 1e3)
            {
                unitF2 = " KHz";
                divMedeF2 = 1.0e-3;
            }

            if (f2 >= 1e6)
            {
                unitF2 = " MHz";
                divMedeF2 = 1.0e-6;
            }

            if (chosenDeltaF >= 1e-3)
            {
                unitF = " mHz";
                divMedeF = 1000.0;
            }

            if (chosenDeltaF >= 1.0)
            {
                unitF = " Hz";
                divMedeF = 1.0;
            }

            if (chosenDeltaF >= 1e3)
            {
                unitF = " KHz";
                divMedeF = 1.0e-3;
            }

            if (chosenDeltaF >= 1e6)
            {
                unitF = " MHz";
                divMedeF = 1.0e-6;
            }

            this.freqLabel.Content = "F1 = " + string.Format(strTempF1, f1 * divMedeF1) + unitF1 + "    F2 = " + string.Format(strTempF2, f2 * divMedeF2) + unitF2 + "   Delta = " + string.Format(strTempF, chosenDeltaF * divMedeF) + unitF;
            // The label text is updated even when frequency markers are off; only its colour
            // decides whether it is seen.
            if (!VNA.frequencyMarker)
            {
                this.freqLabel.Foreground = Brushes.Transparent;
            }
            else
            {
                this.freqLabel.Foreground = Brushes.Orange;
            }
        }

        private void ch1HorizontalLine1()
        {
            // The brush is rebuilt from VNA.gainC on every call, so a colour change shows the next
            // time the line is redrawn.
            SolidColorBrush gc = new SolidColorBrush(VNA.gainC);
            this.mouseGrid.Children.Remove(this.ch1Horizontal1);
            this.ch1Horizontal1.Stroke = gc;
            this.ch1Horizontal1.StrokeThickness = 1;
            // The line spans the full width at the pointer's plot y, and its value label is placed
            // 22 pixels above it through the top margin.
            this.ch1Horizontal1.Y1 = this.ch1Y1;
            this.ch1Horizontal1.X1 = 0;
            this.ch1Horizontal1.Y2 = this.ch1Y1;
            this.ch1Horizontal1.X2 = this.Width;
            this.ch1Line1Voltage.Margin = new Thickness(0, this.ch1Horizontal1.Y2 - 22, 0, 0);
            this.mouseGrid.Children.Add(this.ch1Horizontal1);
            this.refreshCh1Voltlabels();
        }

        private void ch1HorizontalLine2()
        {
            SolidColorBrush gc = new SolidColorBrush(VNA.gainC);
            this.mouseGrid.Children.Remove(this.ch1Horizontal2);
            this.ch1Horizontal2.Stroke = gc;
            this.ch1Horizontal2.StrokeThickness = 1;
            this.ch1Horizontal2.Y1 = this.ch1Y2;
            this.ch1Horizontal2.X1 = 0;
            this.ch1Horizontal2.Y2 = this.ch1Y2;
            this.ch1Horizontal2.X2 = this.Width;
            this.ch1Line2Voltage.Margin = new Thickness(0, this.ch1Horizontal2.Y2 - 22, 0, 0);
            this.mouseGrid.Children.Add(this.ch1Horizontal2);
            this.refreshCh1Voltlabels();
        }

        private void refreshCh1Voltlabels()
        {
            // The static gainY1 and gainY2 are updated only while gain markers are on, so they
            // keep the last positions after the markers are switched off.
            if (VNA.gainMarker)
            {
                gainY1 = this.ch1Horizontal1.Y1;
                gainY2 = this.ch1Horizontal2.Y1;
                // This uses the same linear mapping as the pointer readout, and Delta G is an
                // absolute difference. Example: top 20, range 80, Height 400 and lines at 100 and
                // 300 give 0 dB, -40 dB and Delta G 40 dB.
                double valueFinal1 = (VNA.gainPlotTopScale - VNA.gainRange * gainY1 / (this.Height));
                double valueFinal2 = (VNA.gainPlotTopScale - VNA.gainRange * gainY2 / (this.Height));
                double f1 = valueFinal1;
                double f2 = valueFinal2;
                string unitF1 = "dB";
                string unitF2 = "dB";
                string unitF = "dB";
                double chosenF = Math.Abs(f2 - f1);
                string t1 = "Delta G = ";
                this.deltaVoltCh1Label.Content = t1 + string.Format("{0:0.00}", chosenF) + unitF;
                this.ch1Line1Voltage.Content = string.Format("{0:0.00}", valueFinal1) + unitF1;
                this.ch1Line2Voltage.Content = string.Format("{0:0.00}", valueFinal2) + unitF2;
            }
        }

        private void ch2HorizontalLine1()
        {
            SolidColorBrush pc = new SolidColorBrush(VNA.phaseC);
            this.mouseGrid.Children.Remove(this.ch2Horizontal1);
            this.ch2Horizontal1.Stroke = pc;
            this.ch2Horizontal1.StrokeThickness = 1;
            this.ch2Horizontal1.Y1 = this.ch2Y1;
            this.ch2Horizontal1.X1 = 0;
            this.ch2Horizontal1.Y2 = this.ch2Y1;
            this.ch2Horizontal1.X2 = this.Width;
            this.ch2Line1Voltage.Margin = new Thickness(0, this.ch2Horizontal1.Y2 - 22, 0, 0);
            this.mouseGrid.Children.Add(this.ch2Horizontal1);
            this.refreshCh2Voltlabels();
        }

        private void ch2HorizontalLine2()
        {
            SolidColorBrush pc = new SolidColorBrush(VNA.phaseC);
            this.mouseGrid.Children.Remove(this.ch2Horizontal2);
            this.ch2Horizontal2.Stroke = pc;
            this.ch2Horizontal2.StrokeThickness = 1;
            this.ch2Horizontal2.Y1 = this.ch2Y2;
            this.ch2Horizontal2.X1 = 0;
            this.ch2Horizontal2.Y2 = this.ch2Y2;
            this.ch2Horizontal2.X2 = this.Width;
            this.ch2Line2Voltage.Margin = new Thickness(0, this.ch2Horizontal2.Y2 - 22, 0, 0);
            this.mouseGrid.Children.Add(this.ch2Horizontal2);
            this.refreshCh2Voltlabels();
        }

        private void refreshCh2Voltlabels()
        {
            // This mirrors refreshCh1Voltlabels for phase and writes phaseY1 and phaseY2. With top
            // 180°, range 360° and Height 400, lines at 100 and 300 read 90° and -90°, so Delta
            // Phase is 180°.
            if (VNA.phaseMarker)
            {
                phaseY1 = this.ch2Horizontal1.Y1;
                phaseY2 = this.ch2Horizontal2.Y1;
                double valueFinal1 = (VNA.phasePlotTopScale - VNA.phaseRange * phaseY1 / (this.Height));
                double valueFinal2 = (VNA.phasePlotTopScale - VNA.phaseRange * phaseY2 / (this.Height));
                double chosenF = Math.Abs(valueFinal2 - valueFinal1);
                string unitF = "°";
                string t1 = "Delta Phase = ";
                this.deltaVoltCh2Label.Content = t1 + string.Format("{0:0.00}", chosenF) + unitF;
                this.ch2Line1Voltage.Content = string.Format("{0:0.00}", valueFinal1) + unitF;
                this.ch2Line2Voltage.Content = string.Format("{0:0.00}", valueFinal2) + unitF;
            }
        }

        private void addVerticalLines()
        {
            // By default the frequency cursors sit at one eighth and seven eighths of the width;
            // on a 600-pixel plot that is 75 and 525.
            this.vertical1.Stroke = Brushes.Orange;
            this.vertical1.StrokeThickness = 1;
            this.vertical1.X1 = this.Width / 8;
            this.vertical1.Y1 = 0;
            this.vertical1.X2 = this.Width / 8;
            this.vertical1.Y2 = this.Height;
            this.mouseGrid.Children.Remove(this.vertical1);
            this.mouseGrid.Children.Add(this.vertical1);
            this.vertical2.Stroke = Brushes.Orange;
            this.vertical2.StrokeThickness = 1;
            this.vertical2.X1 = 7 * this.Width / 8;
            this.vertical2.Y1 = 0;
            this.vertical2.X2 = 7 * this.Width / 8;
            this.vertical2.Y2 = this.Height;
            this.mouseGrid.Children.Remove(this.vertical2);
            this.mouseGrid.Children.Add(this.vertical2);
            this.freqLabel.Foreground = Brushes.Orange;
            this.refreshFreqLabels();
            // Setting verticalAdded stops update from adding the pair again on the next tick.
            this.verticalAdded = true;
        }

        private void AddCh1Horizontal()
        {
            // Gain cursors start at one third and two thirds of the height, while phase cursors
            // start at one quarter and three quarters, so the two pairs begin at different
            // heights.
            SolidColorBrush gc = new SolidColorBrush(VNA.gainC);
            this.ch1Horizontal1.Stroke = gc;
            this.ch1Horizontal1.StrokeThickness = 1;
            this.ch1Horizontal1.Y1 = this.Height / 3;
            this.ch1Horizontal1.X1 = 0;
            this.ch1Horizontal1.Y2 = this.Height / 3;
            this.ch1Horizontal1.X2 = this.Width;
            this.mouseGrid.Children.Remove(this.ch1Horizontal1);
            this.mouseGrid.Children.Add(this.ch1Horizontal1);
            this.ch1Horizontal2.Stroke = gc;
            this.ch1Horizontal2.StrokeThickness = 1;
            this.ch1Horizontal2.Y1 = 2 * this.Height / 3;
            this.ch1Horizontal2.X1 = 0;
            this.ch1Horizontal2.Y2 = 2 * this.Height / 3;
            this.ch1Horizontal2.X2 = this.Width;
            this.mouseGrid.Children.Remove(this.ch1Horizontal2);
            this.mouseGrid.Children.Add(this.ch1Horizontal2);
            // The labels are recoloured here because removeCh1Horizontal makes them transparent.
            this.deltaVoltCh1Label.Foreground = gc;
            this.ch1Line1Voltage.Foreground = gc;
            this.ch1Line2Voltage.Foreground = gc;
            this.ch1Line1Voltage.Margin = new Thickness(0, this.ch1Horizontal1.Y2 - 22, 0, 0);
            this.ch1Line2Voltage.Margin = new Thickness(0, this.ch1Horizontal2.Y2 - 22, 0, 0);
            this.refreshCh1Voltlabels();
            this.ch1HorizontalAdded = true;
        }

        private void AddCh2Horizontal()
        {
            // The phase cursors start at one quarter and three quarters of the height; on a
            // 400-pixel plot that is 100 and 300.
            SolidColorBrush pc = new SolidColorBrush(VNA.phaseC);
            this.ch2Horizontal1.Stroke = pc;
            this.ch2Horizontal1.StrokeThickness = 1;
            this.ch2Horizontal1.Y1 = this.Height / 4;
            this.ch2Horizontal1.X1 = 0;
            this.ch2Horizontal1.Y2 = this.Height / 4;
            this.ch2Horizontal1.X2 = this.Width;
            this.mouseGrid.Children.Remove(this.ch2Horizontal1);
            this.mouseGrid.Children.Add(this.ch2Horizontal1);
            this.ch2Horizontal2.Stroke = pc;
            this.ch2Horizontal2.StrokeThickness = 1;
            this.ch2Horizontal2.Y1 = 3 * this.Height / 4;
            this.ch2Horizontal2.X1 = 0;
            this.ch2Horizontal2.Y2 = 3 * this.Height / 4;
            this.ch2Horizontal2.X2 = this.Width;
            this.mouseGrid.Children.Remove(this.ch2Horizontal2);
            this.mouseGrid.Children.Add(this.ch2Horizontal2);
            this.deltaVoltCh2Label.Foreground = pc;
            this.ch2Line1Voltage.Foreground = pc;
            this.ch2Line2Voltage.Foreground = pc;
            this.ch2Line1Voltage.Margin = new Thickness(0, this.ch2Horizontal1.Y2 - 22, 0, 0);
            this.ch2Line2Voltage.Margin = new Thickness(0, this.ch2Horizontal2.Y2 - 22, 0, 0);
            this.refreshCh2Voltlabels();
            this.ch2HorizontalAdded = true;
        }

        private void removeCh1Horizontal()
        {
            // The line objects are only detached here. AddCh1Horizontal resets their positions to
            // the defaults when the markers return.
            this.mouseGrid.Children.Remove(this.ch1Horizontal1);
            this.mouseGrid.Children.Remove(this.ch1Horizontal2);
            this.deltaVoltCh1Label.Foreground = Brushes.Transparent;
            this.ch1Line1Voltage.Foreground = Brushes.Transparent;
            this.ch1Line2Voltage.Foreground = Brushes.Transparent;
            this.ch1HorizontalAdded = false;
        }

        private void removeCh2Horizontal()
        {
            this.mouseGrid.Children.Remove(this.ch2Horizontal1);
            this.mouseGrid.Children.Remove(this.ch2Horizontal2);
            this.deltaVoltCh2Label.Foreground = Brushes.Transparent;
            this.ch2Line1Voltage.Foreground = Brushes.Transparent;
            this.ch2Line2Voltage.Foreground = Brushes.Transparent;
            this.ch2HorizontalAdded = false;
        }

        private void removeVerticalLines()
        {
            this.mouseGrid.Children.Remove(this.vertical1);
            this.mouseGrid.Children.Remove(this.vertical2);
            this.freqLabel.Foreground = Brushes.Transparent;
            this.verticalAdded = false;
        }

        /// <summary>
        /// This runs on each timer refresh and polls the static VNA state, comparing each value
        /// with its last seen copy instead of receiving change notifications.
        /// </summary>
        private void update(object o, EventArgs sender)
        {
            // A pending resize is handled first and its flag cleared, so the rebuild runs once per
            // resize request.
            if (VNA.windowResizingIstakingPlaceForTheMouse)
            {
                this.getTheAdjustmentsForTheWindowResizing();
                VNA.windowResizingIstakingPlaceForTheMouse = false;
            }

            // A scale change re-reads both cursor lines, so their values follow the new axis
            // without the lines moving.
            if (VNA.gainPlotTopScale != this.previousGainPlotTopScale)
            {
                this.refreshCh1Voltlabels();
                this.previousGainPlotTopScale = VNA.gainPlotTopScale;
            }

            if (VNA.phasePlotTopScale != this.previousPhasePlotTopScale)
            {
                this.refreshCh2Voltlabels();
                this.previousPhasePlotTopScale = VNA.phasePlotTopScale;
            }

            if (VNA.plotStartFrequency != this.previousStartFrequency)
            {
                this.refreshFreqLabels();
                this.previousStartFrequency = VNA.plotStartFrequency;
            }

            if (VNA.stopFrequency != this.previousStopFrequency)
            {
                this.refreshFreqLabels();
                this.previousStopFrequency = VNA.stopFrequency;
            }

            // Removals run before additions. A pair switched back on is added at its default
            // positions, so any dragged position is not kept.
            if (!VNA.frequencyMarker && this.verticalAdded)
            {
                this.removeVerticalLines();
            }

            if (!VNA.gainMarker && this.ch1HorizontalAdded)
            {
                this.removeCh1Horizontal();
            }

            if (!VNA.phaseMarker && this.ch2HorizontalAdded)
            {
                this.removeCh2Horizontal();
            }

            if (VNA.gainMarker && !this.ch1HorizontalAdded)
            {
                this.AddCh1Horizontal();
            }

            if (VNA.phaseMarker && !this.ch2HorizontalAdded)
            {
                this.AddCh2Horizontal();
            }

            if (VNA.frequencyMarker && !this.verticalAdded)
            {
                this.addVerticalLines();
            }

            // The reset request is consumed here and cleared after reset runs.
            if (VNA.VNAResetIsDone)
            {
                this.reset();
                VNA.VNAResetIsDone = false;
            }
        }

        private void getTheAdjustmentsForTheWindowResizing()
        {
            // The control and grid take the new screen size. Every enabled pair is then removed
            // and added again at its default fractions of that size, which also refreshes all
            // labels.
            this.Width = VNA.screenWidth;
            this.Height = VNA.screenHeight;
            this.mouseGrid.Width = VNA.screenWidth;
            this.mouseGrid.Height = VNA.screenHeight;

            this.midVertical = (int)(this.Height / 2);
            this.midHorizontal = (int)(this.Width / 2);

            // The fixed label margins are set again for the new layout.
            this.freqLabel.Margin = new Thickness(0, 0, 0, 0);
            this.deltaVoltCh1Label.Margin = new Thickness(0, 0, 30, 0);
            this.deltaVoltCh2Label.Margin = new Thickness(0, 0, 30, 0);
            if (this.verticalAdded)
            {
                this.removeVerticalLines();
            }

            if (this.ch1HorizontalAdded)
            {
                this.removeCh1Horizontal();
            }

            if (this.ch2HorizontalAdded)
            {
                this.removeCh2Horizontal();
            }

            if (VNA.gainMarker)
            {
                this.AddCh1Horizontal();
            }

            if (VNA.phaseMarker)
            {
                this.AddCh2Horizontal();
            }

            if (VNA.frequencyMarker)
            {
                this.addVerticalLines();
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="VNAMouse" /> class.
        /// </summary>
        ~VNAMouse() => System.GC.Collect();

        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            // This attaches the same close-time unsubscription as the constructor's Loaded
            // handler. It needs the control to be inside a window for GetWindow to find one.
            var w = Window.GetWindow(this);
            if (w != null)
            {
                w.Closed += (sender2, e2) =>
                {
                    timer.refresh -= this.update;
                };
            }
        }
    }
}

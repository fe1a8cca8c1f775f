/*
 * Draws a mouse overlay on a Bode plot. It shows a live readout of frequency, gain and phase
 * beside the cursor, and lets the user drag up to six cursor lines: two vertical frequency
 * markers, two horizontal gain (ch1) lines and two horizontal phase (ch2) lines. A left-button
 * press picks the nearest enabled line within 10 pixels. Mouse moves then redraw that line, and
 * each line's draw method refreshes its own value labels. A shared timer's refresh event calls
 * update. Update compares the static settings in bodeAnalyzer with cached previous values, adds or
 * removes line sets when measurement flags change, and rebuilds every line after a resize. Pixel
 * positions become values through linear top-down scales or a logarithmic frequency axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for bodeMouse.xaml
    /// </summary>
    public partial class bodeMouse : UserControl
    {
        /// <summary>
        /// The eight cursor lines are created once and reused. Drawing one removes it from
        /// mouseGrid and adds it back, instead of making a new Line each time.
        /// </summary>
        private Line vertical1, vertical2, ch1Horizontal1, ch1Horizontal2, ch2Horizontal1, ch2Horizontal2, ch1DCPositionLine, ch2DCPositionLine;
        /// <summary>
        /// vLine1 through ch2Line2 record which single line follows the drag. verticalAdded and the
        /// two HorizontalAdded flags record whether each line set is currently in mouseGrid, so
        /// update adds or removes a set only when its state has to change.
        /// </summary>
        private bool vLine1, vLine2, ch1Line1, ch1Line2, ch2Line1, ch2Line2, verticalAdded, ch2HorizontalAdded, ch1HorizontalAdded, positioningProcessIsFinished = true, transparentIsMade = false, markerMove = false,previousLinearSweep = false;
        /// <summary>
        /// Public and static, so other classes can see whether a drag is active. It is set on a
        /// button press and cleared on release, on leave, and when the cursor leaves the plot area.
        /// </summary>
        public static bool bodeMouseDrag = false;
        private double mousePositionX = 0, mousePositionY = 0;
        /// <summary>
        /// Pixel Y positions of the two phase lines and the two gain lines. They are copied from
        /// the Line objects whenever the ch1 or ch2 labels are refreshed.
        /// </summary>
        public static double phaseY1=0, phaseY2=0, gainY1 = 0, gainY2 = 0;
        /// <summary>
        /// All four are set to the same cursor Y on every press and move. Whichever horizontal line
        /// is selected is therefore drawn at the cursor.
        /// </summary>
        private double ch1Y1 = 0, ch1Y2 = 0, ch2Y1 = 0, ch2Y2 = 0;
        private double x1 = 0, x2 = 0;//Two vertical position
        private int midVertical = SignalGenerator.halfNumData;
        private int midHorizontal = SignalGenerator.halfNumData;
        /// <summary>
        /// Anchor of the last press or drag event, in window coordinates with the vertical offset
        /// already removed.
        /// </summary>
        private int mouseInitialYPosition=0,mouseInitialXPosition = 0;
        /// <summary>
        /// Last-seen bodeAnalyzer scale and frequency values. Update compares against them so it
        /// refreshes labels only when a value has actually changed.
        /// </summary>
        private double previousGainPlotTopScale = 0, previousPhasePlotTopScale = 0, previousStartFrequency = 0, previousStopFrequency = 0;
        private int deltaHorizontalMovement = 0, deltaVerticalMovement = 0;
        public bodeMouse()
        {
            InitializeComponent();
            // The control starts as a square of SignalGenerator.numData pixels. Later sizing comes
            // from getTheAdjustmentsForTheWindowResizing.
            this.Width = SignalGenerator.numData;
            this.Height = SignalGenerator.numData;
            vertical1 = new Line();
            vertical2 = new Line();
            ch1Horizontal1 = new Line();
            ch1Horizontal2 = new Line();
            ch2Horizontal1 = new Line();
            ch2Horizontal2 = new Line();
            ch1DCPositionLine = new Line();
            ch2DCPositionLine = new Line();
            this.MouseMove += new MouseEventHandler(Mouse_MouseMove);
            this.MouseLeave += new MouseEventHandler(Mouse_MouseLeave);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(Mouse_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(Mouse_MouseLeftButtonUp);
            this.MouseEnter += new MouseEventHandler(Mouse_MouseEnter);
            // Update runs on every tick of the shared refresh event. It is the only path through
            // which measurement flag changes add or remove cursor lines.
            timer.refresh += new EventHandler(update);
            // Unsubscribes when the host window closes so the static event stops calling this
            // control. The new delegate compares equal to the one added above because it has the
            // same target and method, so -= removes it.
            Loaded += delegate { Window w = Window.GetWindow(this); if (w != null) w.Closed += delegate { timer.refresh -= new EventHandler(update); }; };
            reset();
        }

        private void reset()
        {

        }
        private void Mouse_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Starts a drag. It converts the press point to plot pixels, measures the distance to each
        /// enabled cursor line, and selects the nearest one if it lies within 10 pixels.
        /// </summary>
        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            positioningProcessIsFinished = false;
            // The fixed offsets move the window-relative position returned by GetPosition(null)
            // into the coordinate space used by the cursor lines.
            mouseInitialYPosition = (int)(e.GetPosition(null).Y-30);
            mouseInitialXPosition = (int)((int)e.GetPosition(null).X);
            mousePositionX = mouseInitialXPosition - 50;
            mousePositionY = Height + 41 - mouseInitialYPosition;
            #region compare accessible
            // Stops the press X from passing the right edge of the plot width.
            if (mousePositionX > Width - 1)
            {
                mousePositionX = Width - 1;
            }
            if (mousePositionX < 0)
            {
                mousePositionX = 10;
            }
            #endregion
            // x1 and x2 both get the press X, so vertical1 or vertical2, whichever is picked, is
            // placed under the cursor.
            x1 = mouseInitialXPosition-50;
            x2 = x1;
            ch1Y1 = mouseInitialYPosition - 50;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;
            #region find the nearest nominee
            bodeMouseDrag = true;
            int numb = 6;
            double[] distance = new double[numb];
            // Vertical markers are compared on X only and horizontal lines on Y only. A press
            // anywhere along a line's length can therefore grab it.
            double r1 = Math.Abs(mousePositionX - vertical1.X1);
            double r2 = Math.Abs(mousePositionX - vertical2.X1);
            double c1 = Math.Abs(ch1Y1 - ch1Horizontal1.Y1);
            double c2 = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);
            double c3 = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
            double c4 = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);
            if (bodeAnalyzer.measureSpan)
            {
                distance[0] = r1;
                distance[1] = r2;
            }
            else
            {
                // A disabled set gets a huge distance. It can never win the search or pass the
                // 10-pixel test below.
                distance[0] = 1000000;
                distance[1] = 1000000;
            }

            if (bodeAnalyzer.ch1MeausreGain)
            {
                distance[2] = c1;
                distance[3] = c2;
            }
            else
            {
                distance[2] = 1000000;
                distance[3] = 1000000;
            }

            if (bodeAnalyzer.ch2MeausrePhase)
            {
                distance[4] = c3;
                distance[5] = c4;
            }
            else
            {
                distance[4] = 1000000;
                distance[5] = 1000000;
            }
            // Linear minimum search using a strict less-than, so on a tie the earlier slot wins.
            // For example, if both vertical markers are 3 pixels away, vertical1 is picked.
            int index = 0;
            double min = distance[index];
            for (int i = 1; i < numb; i++)
            {
                if (distance[i] < min)
                {
                    min = distance[i];
                    index = i;
                }
            }
            #endregion
           
            // A press more than 10 pixels from every enabled line moves no marker. In that case
            // the move handler only tracks per-event deltas.
            if (min > 10)
            {
                markerMove = false;
            }
            else
            {
                markerMove = true;
            }
            if (markerMove)
            {
                // All selection flags are cleared first so exactly one can be true. The else-if
                // chain in the move handler relies on this.
                ch1Line1 = false;
                ch1Line2 = false;
                ch2Line1 = false;
                ch2Line2 = false;
                vLine1 = false;
                vLine2 = false;
                // Each case sets its flag and redraws the chosen line right away, so the line
                // jumps to the press point before any move arrives.
                switch (index)
                {
                    case 0://r1
                        {
                            if (bodeAnalyzer.measureSpan)
                            {
                                vLine1 = true;
                                verticalLine1();
                            }
                            else
                            {
                                vLine1 = false;
                            }
                        }
                        break;
                    case 1://r2
                        {
                            if (bodeAnalyzer.measureSpan)
                            {
                                vLine2 = true;
                                verticalLine2();
                            }
                            else
                            {
                                vLine2 = false;
                            }
                        }
                        break;
                    case 2://c1
                        {
                            ch1Line1 = true;
                            ch1HorizontalLine1();
                        }
                        break;
                    case 3://c2
                        {
                            ch1Line2 = true;
                                ch1HorizontalLine2();

                        }
                        break;
                    case 4://c3
                        {
                            ch2Line1 = true;
                            ch2HorizontalLine1();
                        }
                        break;
                    case 5://c4
                        {
                            ch2Line2 = true;
                            ch2HorizontalLine2();
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Runs on every mouse move. It updates the cursor coordinates, drags the selected line,
        /// and positions and fills the floating readout labels.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y-30;
            x1 = mousePositionX - 50;
            x2 = x1;
            // The four Y copies are all the cursor Y, matching what the press handler set.
            ch1Y1 = mousePositionY - 50;
            ch1Y2 = ch1Y1;
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            // The readout and dragging only work while the adjusted cursor lies inside this
            // rectangle. Outside it, the else branch hides everything and ends the drag.
            if (mousePositionX > 49 && mousePositionX < Width + 53 &&
                mousePositionY > 52 && mousePositionY < Height + 48)
            {
                // Re-arms makeTransparent so the next MouseLeave hides the labels again.
                transparentIsMade = false;
                if (!markerMove && bodeMouseDrag)
                {
                    // While dragging empty plot area, each delta is measured from the previous
                    // event and the anchor then moves forward. Each delta is the step since the
                    // last move, not the total since the press.
                    deltaVerticalMovement = (int)mousePositionY - mouseInitialYPosition;
                    mouseInitialYPosition = (int)mousePositionY;
                    deltaHorizontalMovement = (int)mousePositionX - mouseInitialXPosition;
                    mouseInitialXPosition = (int)mousePositionX;
                }
               
                // Only the line chosen at press time moves. Its draw method reads the x1, x2 or ch
                // Y fields set above.
                if (bodeMouseDrag && markerMove)
                {
                    if (vLine1)
                    {
                        verticalLine1();
                    }
                    else if (vLine2)
                    {
                        verticalLine2();
                    }
                    else if (ch1Line1)
                    {
                        ch1HorizontalLine1();
                    }
                    else if (ch1Line2)
                    {
                        ch1HorizontalLine2();
                    }
                    else if (ch2Line1)
                    {
                        ch2HorizontalLine1();
                    }
                    else if (ch2Line2)
                    {
                        ch2HorizontalLine2();
                    }
                }
                // Brushes are rebuilt on every move so colour changes in bodeAnalyzer appear at
                // once.
                var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
                var bru2 = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);
                ch1V.Foreground = bru;
                ch2V.Foreground = bru2;
                freq.Foreground = Brushes.Orange;
                dot.Foreground = Brushes.Orange;
                dotGain.Foreground = Brushes.Pink;
                dotPhase.Foreground = Brushes.Pink;
                // In TDR mode the phase readout and phase dot are hidden by making them
                // transparent.
                if(Menu.TDR)
                {
                    dotPhase.Foreground = Brushes.Transparent;
                    ch2V.Foreground = Brushes.Transparent;
                }
                // x is measured from the plot's left edge and y from its bottom edge. The readout
                // margins below are anchored with left and bottom values.
                int x = (int)mousePositionX - 50;
                int y = (int)(Height + 48 - (int)mousePositionY);
                int xOffset, yOffset;
                // The readout flips sides so it stays on the plot. Right of centre it shifts 70
                // pixels left of the cursor; left of centre it sits 10 pixels to the right. Above
                // the middle it goes below the cursor, and below the middle it goes above.
                if (x > Width / 2)
                {
                    xOffset = 70;
                }
                else
                {
                    xOffset = -10;
                }
                if (y > Height / 2)
                {
                    yOffset = -25;
                }
                else
                {
                    yOffset = 25;
                }
                // The three labels stack 15 pixels apart: gain, then phase, then frequency.
                ch1V.Margin = new Thickness(x - xOffset, 0, 0, y + yOffset);
                ch2V.Margin = new Thickness(x - xOffset, 0, 0, y + yOffset - 15);
                freq.Margin = new Thickness(x - xOffset, 0, 0, y + yOffset - 30);
                dot.Margin = new Thickness(x - 10, 0, 0, y - 44);
                // Linear sweep: f = start + (stop - start) * x / Width. Log sweep: f = start *
                // 10^(x * log10(stop / start) / Width). For example, with Width 500, start 10 and
                // stop 10000, x = 250 gives exponent 1.5 and about 316.2 Hz.
                double deltaF = bodeAnalyzer.stopFrequency - bodeAnalyzer.plotStartFrequency;
                double ratio, exponent;
                double targetFrequency = 0;
                if (bodeAnalyzer.linearSweep)
                {
                    ratio = deltaF / Width;
                    targetFrequency = ratio * x + bodeAnalyzer.plotStartFrequency;
                }
                else
                {
                    exponent = (x) * Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency) / Width;
                    targetFrequency = Math.Pow(10, exponent) * bodeAnalyzer.plotStartFrequency;
                }
                string volt = "dB";
                if (bodeAnalyzer.linearVerticalScale)
                {
                    volt = "";
                }
                string deg = "°";
                string unitFreq = " uHz";
                string ff = "{0:0.0}";
                double freqFactor = 1000000.00;
                // The thresholds run in ascending order and each later match overrides the earlier
                // ones. For example, 2500 Hz passes the 1000 test, so the factor is 0.001 and the
                // text is "2.5 KHz". Anything below 0.001 Hz stays in uHz.
                if (targetFrequency >= 0.001)
                {
                    unitFreq = " mHz";
                    freqFactor = 1000.0;
                }
                if (targetFrequency >= 1)
                {
                    unitFreq = " Hz";
                    freqFactor = 1.0;
                }
                if (targetFrequency >= 1000)
                {
                    unitFreq = " KHz";
                    freqFactor = 0.001;
                }
                if (targetFrequency >= 1000000)
                {
                    unitFreq = " MHz";
                    freqFactor = 0.000001;
                }
                // Top-down linear scale: the top of the plot is gainPlotTopScale and each pixel
                // down subtracts gainRange / Height. For example, top 20, range 80, Height 400 and
                // y = 100 give 0 dB.
                double gainvalue = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.gainRange * ch2Y1 / (Height);
                // In impedance mode the same pixel is read against the resistance, capacitance or
                // inductance scale instead. If several of these flags are set, the last matching
                // block decides the value and unit.
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        volt = "Ω";
                        gainvalue = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * ch2Y1 / (Height);
                        if(gainvalue>=1000)
                        {
                            gainvalue = gainvalue / 1000;
                            volt = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        volt = "pF";
                        gainvalue = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * ch2Y1 / (Height);
                        // Capacitance is stored in pF. Values of one million or more are shown in
                        // uF and values of 1000 or more in nF. For example, 4700 pF is shown as
                        // 4.7 nF.
                        if(gainvalue>=1000000)
                        {
                            gainvalue = gainvalue / 1000000;
                            volt = "uF";
                        }
                        else if (gainvalue >= 1000)
                        {
                            gainvalue = gainvalue / 1000;
                            volt = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        volt = "nH";
                        gainvalue = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * ch2Y1 / (Height);
                        if (gainvalue >= 1000)
                        {
                            gainvalue = gainvalue / 1000;
                            volt = "uH";
                        }
                    }
                }
                // Phase uses the same top-down mapping. For example, top 180, range 360, Height
                // 400 and y = 100 give 90°.
                double phasevalue = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.phaseRange * ch2Y1 / (Height);
                freq.Content = string.Format(ff, targetFrequency * freqFactor) + unitFreq;
                int index = 1;
                // Gain and phase are read from the saved sweep only when one exists and impedance
                // mode is off. Otherwise the labels show the scale value at the cursor height, and
                // the curve-tracking dots are hidden.
                if (bodeAnalyzer.savedFrequency != null && !bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    //interpolate to get the volt/dg value of the target frequency
                    try
                    {
                        // The scan finds the first saved frequency above the target. The target
                        // then lies between index - 1 and index. If none is larger, index stays at
                        // the last point and the last two points are used. The scan assumes
                        // savedFrequency rises with its index.
                        index = bodeAnalyzer.savedFrequency.Length - 1;
                        for (int cnt = 1; cnt < bodeAnalyzer.savedFrequency.Length; cnt++)
                        {
                            if (bodeAnalyzer.savedFrequency[cnt] > targetFrequency)
                            {
                                index = cnt;
                                break;
                            }
                        }
                        // Linear interpolation between the two bracketing samples. For example,
                        // with saved frequencies 100 and 200, gains -3 and -9, and a target of
                        // 150, ratio2 is 0.5 and the gain is -6.
                        double distance = targetFrequency - bodeAnalyzer.savedFrequency[index - 1];
                        double ratio2 = distance / (bodeAnalyzer.savedFrequency[index] - bodeAnalyzer.savedFrequency[index - 1]);
                        var gainDistance = bodeAnalyzer.savedGain[index] - bodeAnalyzer.savedGain[index - 1];//difference between saved data
                        var gainOffset = ratio2 * gainDistance;
                        var gainGrphical = bodeAnalyzer.savedGain[index - 1] + gainOffset;
                        var phaseDistance = bodeAnalyzer.savedPhase[index] - bodeAnalyzer.savedPhase[index - 1];
                        var phaseOffset = ratio2 * phaseDistance;
                        var phaseGrphical = bodeAnalyzer.savedPhase[index - 1] + phaseOffset;
                        // A linear vertical scale gets four decimals and a dB scale gets two.
                        if (bodeAnalyzer.linearVerticalScale)
                        {
                            ch1V.Content = string.Format("{0:0.0000}", gainGrphical) + volt;
                        }
                        else
                        {
                            ch1V.Content = string.Format("{0:0.00}", gainGrphical) + volt;
                        }

                        ch2V.Content = string.Format("{0:0.00}", phaseGrphical) + deg;
                        // Turns the interpolated gain back into a pixel height measured from the
                        // bottom, the inverse of the top-down scale. For example, top 20, range
                        // 80, Height 400 and gain -20 give 200. The result is clamped to 0..Height
                        // so the dot stays on the plot.
                        var dotPositionV = Height - (bodeAnalyzer.gainPlotTopScale - gainGrphical) * Height / bodeAnalyzer.gainRange;
                        if (dotPositionV < 0)
                        {
                            dotPositionV = 0;
                        }
                        if (dotPositionV > Height)
                        {
                            dotPositionV = Height;
                        }
                        // Same conversion and clamping for the phase dot, using the phase scale.
                        var dotPositionD = Height - (bodeAnalyzer.phasePlotTopScale - phaseGrphical) * Height / bodeAnalyzer.phaseRange;
                        if (dotPositionD < 0)
                        {
                            dotPositionD = 0;
                        }
                        if (dotPositionD > Height)
                        {
                            dotPositionD = Height;
                        }
                        dotGain.Margin = new Thickness(x - 10, 0, 0, dotPositionV - 44);
                        dotPhase.Margin = new Thickness(x - 10, 0, 0, dotPositionD - 44);
                    }
                    catch
                    {
                        // Any failure in the lookup lands here. One example is a saved sweep with
                        // a single point: index becomes 0 and reading index - 1 goes out of range.
                        // The readout then falls back to the cursor-height values and hides the
                        // dots.
                        dotGain.Foreground = Brushes.Transparent;
                        dotPhase.Foreground = Brushes.Transparent;

                        if (bodeAnalyzer.linearVerticalScale)
                        {
                            ch1V.Content = string.Format("{0:0.0000}", gainvalue) + volt;
                        }
                        else
                        {
                            ch1V.Content = string.Format("{0:0.00}", gainvalue) + volt;
                        }
                        ch2V.Content = string.Format("{0:0.00}", phasevalue) + deg;
                    }
                }
                else
                {
                    dotGain.Foreground = Brushes.Transparent;
                    dotPhase.Foreground = Brushes.Transparent;
                    if (bodeAnalyzer.linearVerticalScale)
                    {
                        ch1V.Content = string.Format("{0:0.0000}", gainvalue) + volt;
                    }
                    else
                    {
                        ch1V.Content = string.Format("{0:0.00}", gainvalue) + volt;
                    }
                    ch2V.Content = string.Format("{0:0.00}", phasevalue) + deg;
                }
            }//limitation
            else
            {
                // The cursor is outside the plot area, so the drag ends and every floating label
                // is hidden.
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
        /// Leaving the control ends any drag begun by a press and hides the readout. The
        /// transparentIsMade flag stops the hiding from repeating until the cursor returns to the
        /// plot area.
        /// </summary>
        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!positioningProcessIsFinished)
            {
                finishMouseProcess();
            }
            if(!transparentIsMade)
            {
                makeTransparent();
            }
        }
        /// <summary>
        /// Also resets the global override cursor to the arrow and ends any drag.
        /// </summary>
        private void makeTransparent()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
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
        /// Clearing both flags stops later moves from changing any line until a new press picks
        /// one.
        /// </summary>
        private void finishMouseProcess()
        {
            bodeMouseDrag = false;
            markerMove = false;
        }

        /// <summary>
        /// Places vertical1 at x1 across the full height. Removing before adding keeps the line a
        /// single child of mouseGrid, since WPF throws if an element that already has a parent is
        /// added again. Remove is harmless when the line is absent.
        /// </summary>
        private void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = Height;
            mouseGrid.Children.Add(vertical1);
            // Redrawing a marker changes F1, F2 and Delta, so the frequency label is rebuilt
            // straight away.
            refreshFreqLabels();
            
        }
        private void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = Height;
            mouseGrid.Children.Add(vertical2);
            refreshFreqLabels();
        }
        /// <summary>
        /// Converts both marker X positions to frequencies with the same linear or log mapping used
        /// by the cursor readout, then writes F1, F2 and their difference to freqLabel.
        /// </summary>
        private void refreshFreqLabels()
        {
            double f1 = 0, f2 = 0, df = 0;
            double deltaF = bodeAnalyzer.stopFrequency - bodeAnalyzer.plotStartFrequency;
            double ratio, exponent;
            if (bodeAnalyzer.linearSweep)
            {
                ratio = deltaF / Width;
                f1 = ratio * vertical1.X1 + bodeAnalyzer.plotStartFrequency;
                f2 = ratio * vertical2.X1 + bodeAnalyzer.plotStartFrequency;
            }
            else
            {
                exponent = (vertical1.X1) * Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency) / Width;
                f1 = Math.Pow(10, exponent) * bodeAnalyzer.plotStartFrequency;
                exponent = (vertical2.X1) * Math.Log10(bodeAnalyzer.stopFrequency / bodeAnalyzer.plotStartFrequency) / Width;
                f2 = Math.Pow(10, exponent) * bodeAnalyzer.plotStartFrequency;
            }
            // Swaps the two values if needed so F1 is the lower frequency and Delta is never
            // negative, whichever marker is further right.
            var cachef = f1;
            if (f1 > f2)
            {
                f1 = f2;
                f2 = cachef;
            }
            df = f2 - f1;
            string unitf1 = " uHz";
            string unitf2 = " uHz";
            string unitdf = " uHz";
            string ff = "{0:0.0}";
            string ff2 = "{0:0.0}";
            string ff3 = "{0:0.0000}";
            // Each of the three values picks its own unit with the same ascending cascade. For
            // example, F1 = 500 Hz, F2 = 2 MHz and Delta ≈ 1.9995 MHz each get a different factor.
            double f1Factor =1000000, f2Factor = 1000000, dfFactor = 1000000;
            if (f1 >= 0.001)
            {
                unitf1 = " mHz";
                f1Factor = 1000.0;
            }
            if (f1 >= 1)
            {
                unitf1 = " Hz";
                f1Factor = 1.0;
            }
            if (f1 >= 1000)
            {
                unitf1 = " KHz";
                f1Factor =0.001;
            }
            if (f1 >= 1000000)
            {
                unitf1 = " MHz";
                f1Factor = 0.000001;
            }
            if (f2 >= 0.001)
            {
                unitf2 = " mHz";
                f2Factor = 1000.0;
            }
            if (f2 >= 1)
            {
                unitf2 = " Hz";
                f2Factor = 1.0;
            }
            if (f2 >= 1000)
            {
                unitf2 = " KHz";
                f2Factor = 0.001;
            }
            if (f2 >= 1000000)
            {
                unitf2 = " MHz";
                f2Factor = 0.000001;
            }
            if (df >= 0.001)
            {
                unitdf = " mHz";
                dfFactor = 1000.0;
            }
            if (df >= 1)
            {
                unitdf = " Hz";
                dfFactor = 1.0;
            }
            if (df >= 1000)
            {
                unitdf = " KHz";
                dfFactor = 0.001;
            }
            if (df >= 1000000)
            {
                unitdf = " MHz";
                dfFactor = 0.000001;
            }
            freqLabel.Content = "F1 = " + string.Format(ff, f1 * f1Factor) + unitf1+ "    F2 = " + string.Format(ff2, f2 * f2Factor) + unitf2 + "   Delta = " + string.Format(ff3, df * dfFactor) + unitdf ;
            // The label text is built even when span measurement is off, but it is then made
            // transparent.
            if(!bodeAnalyzer.measureSpan)
            {
                freqLabel.Foreground = Brushes.Transparent;
            }
            else
            {
                freqLabel.Foreground = Brushes.Orange;
            }
            // Records the sweep mode used. Update compares against it and refreshes the labels
            // when the mode changes.
            previousLinearSweep = bodeAnalyzer.linearSweep;
        }
        private void ch1HorizontalLine1()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = bru;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = ch1Y1;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = ch1Y1;
            ch1Horizontal1.X2 = Width;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2-22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal1);
            refreshCh1Voltlabels();
        }
        private void ch1HorizontalLine2()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = bru;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = ch1Y2;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = ch1Y2;
            ch1Horizontal2.X2 = Width;
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2-22, 0, 0);

            mouseGrid.Children.Add(ch1Horizontal2);
            refreshCh1Voltlabels();
        }
        /// <summary>
        /// Converts both gain lines' pixel Y to values and fills the two line labels and the delta
        /// label. It does nothing unless gain measurement is enabled.
        /// </summary>
        private void refreshCh1Voltlabels()
        {
            if (bodeAnalyzer.ch1MeausreGain)
            {
                gainY1 = ch1Horizontal1.Y1;
                gainY2 = ch1Horizontal2.Y1;
                double Pvoltage = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.gainRange * gainY1 / (Height);//note that Plot is Top Down scaled
                double Pvoltage1 = bodeAnalyzer.gainPlotTopScale - bodeAnalyzer.gainRange * gainY2 / (Height);
                // The LP copies keep the unscaled values. The difference is taken in base units
                // before the delta chooses its own unit. For example, 1500 Ω and 500 Ω show as
                // 1.50 KΩ and 500.00 Ω with a delta of 1.00 KΩ.
                double LPvoltage = Pvoltage;
                double LPvoltage1 = Pvoltage1;
                double diff = Math.Abs(LPvoltage1 - LPvoltage);
                string unit = "dB";
                string unit1 = "dB";
                string gainUnit = "dB";
                String mark = "Delta G = ";
                if (bodeAnalyzer.linearVerticalScale)
                {
                    unit1 = "";
                }
                if (bodeAnalyzer.ImpedanceIsBeingMeasured)
                {
                    if (bodeAnalyzer.resistance)
                    {
                        unit1 = "Ω";
                        Pvoltage = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * gainY1 / (Height);
                        LPvoltage = Pvoltage;
                        if(Pvoltage>=1000)
                        {
                            Pvoltage = Pvoltage / 1000;
                            unit1 = "KΩ";
                        }
                        gainUnit = "Ω";
                        Pvoltage1 = bodeAnalyzer.resistancePlotTopScale - bodeAnalyzer.resistanceRange * gainY2 / (Height);
                        LPvoltage1 = Pvoltage1;
                        if (Pvoltage1 >= 1000)
                        {
                            Pvoltage1 = Pvoltage1 / 1000;
                            gainUnit = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        unit1 = "pF";
                        Pvoltage = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * gainY1 / (Height);
                        LPvoltage = Pvoltage;
                        if(Pvoltage>=1000000)
                        {
                            Pvoltage = Pvoltage / 1000000;
                            unit1 = "uF";
                        }
                        else if (Pvoltage >= 1000)
                        {
                            Pvoltage = Pvoltage / 1000;
                            unit1 = "nF";
                        }
                        gainUnit = "pF";
                        Pvoltage1 = bodeAnalyzer.capacitancePlotTopScale - bodeAnalyzer.capacitanceRange * gainY2 / (Height);
                        LPvoltage1 = Pvoltage1;
                        if (Pvoltage1 >= 1000000)
                        {
                            Pvoltage1 = Pvoltage1 / 1000000;
                            gainUnit = "uF";
                        }
                        else if (Pvoltage1 >= 1000)
                        {
                            Pvoltage1 = Pvoltage1 / 1000;
                            gainUnit = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        unit1 = "nH";
                        Pvoltage = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * gainY1 / (Height);
                        LPvoltage = Pvoltage;
                        if (Pvoltage >= 1000)
                        {
                            Pvoltage = Pvoltage / 1000;
                            unit1 = "uH";
                        }
                        gainUnit = "nH";
                        Pvoltage1 = bodeAnalyzer.inductancePlotTopScale - bodeAnalyzer.inductanceRange * gainY2 / (Height);
                        LPvoltage1 = Pvoltage1;
                        if (Pvoltage1 >= 1000)
                        {
                            Pvoltage1 = Pvoltage1 / 1000;
                            gainUnit = "uH";
                        }
                    }
                    // The delta is recomputed from the unscaled values of the active quantity and
                    // then given its own prefix.
                    diff = Math.Abs(LPvoltage1 - LPvoltage);
                    if (bodeAnalyzer.resistance)
                    {
                        mark = "Delta R = ";
                        unit = "Ω";
                        if (diff >= 1000)
                        {
                            diff = diff / 1000;
                            unit = "KΩ";
                        }
                    }
                    if (bodeAnalyzer.capacitance)
                    {
                        mark = "Delta C = ";
                        unit = "pF";
                        if (diff >= 1000000)
                        {
                            diff = diff / 1000000;
                            unit = "uF";
                        }
                        else if (diff >= 1000)
                        {
                            diff = diff / 1000;
                            unit = "nF";
                        }
                    }
                    if (bodeAnalyzer.inductance)
                    {
                        mark = "Delta L = ";
                        unit = "nH";
                        if (diff >= 1000)
                        {
                            diff = diff / 1000;
                            unit = "uH";
                        }
                    }
                }
                
                if (bodeAnalyzer.linearVerticalScale)
                {
                    deltaVoltCh1Label.Content = mark + string.Format("{0:0.0000}", diff) + unit;
                    ch1Line1Voltage.Content = string.Format("{0:0.0000}", Pvoltage) + unit1;
                    ch1Line2Voltage.Content = string.Format("{0:0.0000}", Pvoltage1) + gainUnit;
                }
                else
                {
                    deltaVoltCh1Label.Content = mark + string.Format("{0:0.00}", diff) + unit;
                    ch1Line1Voltage.Content = string.Format("{0:0.00}", Pvoltage) + unit1;
                    ch1Line2Voltage.Content = string.Format("{0:0.00}", Pvoltage1) + gainUnit;
                }
            }
        }
        /// <summary>
        /// Same as the gain line method, but with the phase colour and ch2Y1, followed by a phase
        /// label refresh.
        /// </summary>
        private void ch2HorizontalLine1()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);
            mouseGrid.Children.Remove(ch2Horizontal1);
            ch2Horizontal1.Stroke = bru;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = ch2Y1;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = ch2Y1;
            ch2Horizontal1.X2 = Width;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2-22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal1);
            refreshCh2Voltlabels();
        }
        private void ch2HorizontalLine2()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);
            mouseGrid.Children.Remove(ch2Horizontal2);
            ch2Horizontal2.Stroke = bru;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = ch2Y2;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = ch2Y2;
            ch2Horizontal2.X2 = Width;
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2-22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal2);
            refreshCh2Voltlabels();
        }
        /// <summary>
        /// Converts both phase lines' pixel Y to degrees with the top-down phase scale and fills
        /// the line labels and the absolute difference. It does nothing unless phase measurement is
        /// enabled.
        /// </summary>
        private void refreshCh2Voltlabels()
        {
            if (bodeAnalyzer.ch2MeausrePhase)
            {
                phaseY1 = ch2Horizontal1.Y1;
                phaseY2 = ch2Horizontal2.Y1;
                double Pdegree = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.phaseRange * phaseY1 / (Height);
                double Pdegree1 = bodeAnalyzer.phasePlotTopScale - bodeAnalyzer.phaseRange * phaseY2 / (Height);
                double diff = Math.Abs(Pdegree1 - Pdegree);
                string unit = "°";
                deltaVoltCh2Label.Content = "Delta Phase = " + string.Format("{0:0.00}", diff) + unit;
                ch2Line1Voltage.Content = string.Format("{0:0.00}", Pdegree) + unit;
                ch2Line2Voltage.Content = string.Format("{0:0.00}", Pdegree1) + unit;
            }
        }
        /// <summary>
        /// Places the two frequency markers at default positions, one eighth and seven eighths of
        /// the width. For example, a width of 800 gives 100 and 700. It then shows the frequency
        /// label.
        /// </summary>
        private void addVerticalLines()
        {
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = Width / 8;
            vertical1.Y2 = Height;
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Add(vertical1);


            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = Width * 7 / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = Width * 7 / 8;
            vertical2.Y2 = Height;
            mouseGrid.Children.Remove(vertical2);
            mouseGrid.Children.Add(vertical2);
            freqLabel.Foreground = Brushes.Orange;
            refreshFreqLabels();
            verticalAdded = true;
        }
        /// <summary>
        /// Places the gain lines at one third and two thirds of the height, colours their labels,
        /// and fills them. Any previous positions are discarded.
        /// </summary>
        private void AddCh1Horizontal()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodeGainC);
            ch1Horizontal1.Stroke = bru;
            ch1Horizontal1.StrokeThickness = 1;
            ch1Horizontal1.Y1 = Height / 3;
            ch1Horizontal1.X1 = 0;
            ch1Horizontal1.Y2 = Height / 3;
            ch1Horizontal1.X2 = Width;
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = bru;
            ch1Horizontal2.StrokeThickness = 1;
            ch1Horizontal2.Y1 = Height * 2 / 3;
            ch1Horizontal2.X1 = 0;
            ch1Horizontal2.Y2 = Height * 2 / 3;
            ch1Horizontal2.X2 = Width;
            mouseGrid.Children.Remove(ch1Horizontal2);
            mouseGrid.Children.Add(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = bru;
            ch1Line1Voltage.Foreground = bru;
            ch1Line2Voltage.Foreground = bru;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2-22, 0, 0);
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2-22, 0, 0);
            refreshCh1Voltlabels();
            ch1HorizontalAdded = true;
        }
        /// <summary>
        /// Places the phase lines at one quarter and three quarters of the height. These differ
        /// from the gain defaults so the two sets do not start on top of each other.
        /// </summary>
        private void AddCh2Horizontal()
        {
            var bru = new System.Windows.Media.SolidColorBrush(bodeAnalyzer.bodePhaseC);
            ch2Horizontal1.Stroke = bru;
            ch2Horizontal1.StrokeThickness = 1;
            ch2Horizontal1.Y1 = Height / 4;
            ch2Horizontal1.X1 = 0;
            ch2Horizontal1.Y2 = Height / 4;
            ch2Horizontal1.X2 = Width;
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Add(ch2Horizontal1);

            ch2Horizontal2.Stroke = bru;
            ch2Horizontal2.StrokeThickness = 1;
            ch2Horizontal2.Y1 = Height * 3 / 4;
            ch2Horizontal2.X1 = 0;
            ch2Horizontal2.Y2 = Height * 3 / 4;
            ch2Horizontal2.X2 = Width;
            mouseGrid.Children.Remove(ch2Horizontal2);
            mouseGrid.Children.Add(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = bru;
            ch2Line1Voltage.Foreground = bru;
            ch2Line2Voltage.Foreground = bru;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2-22, 0, 0);
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2-22, 0, 0);
            refreshCh2Voltlabels();
            ch2HorizontalAdded = true;
        }
        /// <summary>
        /// Takes both gain lines off the grid and hides their labels. Clearing the flag lets update
        /// or a resize add them back at default positions.
        /// </summary>
        private void removeCh1Horizontal()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = Brushes.Transparent;
            ch1Line1Voltage.Foreground = Brushes.Transparent;
            ch1Line2Voltage.Foreground = Brushes.Transparent;
            ch1HorizontalAdded = false;
        }
        private void removeCh2Horizontal()
        {
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Remove(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = Brushes.Transparent;
            ch2Line1Voltage.Foreground = Brushes.Transparent;
            ch2Line2Voltage.Foreground = Brushes.Transparent;
            ch2HorizontalAdded = false;
        }
        /// <summary>
        /// Removing the markers also hides freqLabel. Their last X values stay on the Line objects
        /// until addVerticalLines resets them.
        /// </summary>
        private void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            freqLabel.Foreground = Brushes.Transparent;
            verticalAdded = false;
        }
        /// <summary>
        /// Timer tick handler. A pending resize is handled first, so every later step uses the new
        /// size. Label refreshes run only when a watched bodeAnalyzer value differs from its cached
        /// copy. Line sets are removed before any are added, so each flag change ends with the set
        /// present only when enabled.
        /// </summary>
        void update(object o, EventArgs sender)
        {
            if (bodeAnalyzer.bodeWindowResizingIstakingPlaceForTheMouse)
            {
                getTheAdjustmentsForTheWindowResizing();
                // The resize request flag is cleared after handling so the rebuild happens once
                // per request.
                bodeAnalyzer.bodeWindowResizingIstakingPlaceForTheMouse = false;
            }
            // Exact comparison works here because the cached value is a direct copy of the field
            // being compared.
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
            if (bodeAnalyzer.plotStartFrequency != previousStartFrequency)
            {
                refreshFreqLabels();
                previousStartFrequency=bodeAnalyzer.plotStartFrequency;
            }
            if (bodeAnalyzer.stopFrequency != previousStopFrequency)
            {
                refreshFreqLabels();
                previousStopFrequency=bodeAnalyzer.stopFrequency;
            }
            if (!bodeAnalyzer.measureSpan)
            {
                if (verticalAdded)
                {
                    removeVerticalLines();
                }
            }
            if (!bodeAnalyzer.ch1MeausreGain)
            {
                if (ch1HorizontalAdded)
                {
                    removeCh1Horizontal();
                }
            }

            if (!bodeAnalyzer.ch2MeausrePhase)
            {
                if (ch2HorizontalAdded)
                {
                    removeCh2Horizontal();
                }
            }
            // A set that is enabled but not present is added at its default positions, not at its
            // last dragged positions.
            if (bodeAnalyzer.ch1MeausreGain)
            {
                if (!ch1HorizontalAdded)
                {
                    AddCh1Horizontal();
                }
            }

            if (bodeAnalyzer.ch2MeausrePhase)
            {
                if (!ch2HorizontalAdded)
                {
                    AddCh2Horizontal();
                }
            }
            if (bodeAnalyzer.measureSpan)
            {
                if (!verticalAdded)
                {
                    addVerticalLines();
                }
            }
           if(bodeAnalyzer.bodeResetIsDone)
            {
                reset();
                // Clearing the flag makes the request take effect once.
                bodeAnalyzer.bodeResetIsDone = false;
            }
            // The values stay different until refreshFreqLabels records the current mode. While
            // span measurement is off, the check simply repeats on each tick.
            if(bodeAnalyzer.linearSweep!=previousLinearSweep)
            {
                if(bodeAnalyzer.measureSpan)
                {
                    refreshFreqLabels();
                }
            }
        }
        /// <summary>
        /// Applies the new plot size from bodeAnalyzer to the control and its grid, then removes
        /// and re-adds every enabled line set. Every line, whether dragged or not, returns to its
        /// default fraction of the new size and its labels are recomputed.
        /// </summary>
        private void getTheAdjustmentsForTheWindowResizing()
        {
            this.Width = bodeAnalyzer.bodeScreenWidth;
            this.Height = bodeAnalyzer.bodeScreenHeight;
            mouseGrid.Width = bodeAnalyzer.bodeScreenWidth;
            mouseGrid.Height = bodeAnalyzer.bodeScreenHeight;
            midVertical = (int)(this.Height / 2);
            midHorizontal = (int)(this.Width / 2);
            freqLabel.Margin = new Thickness(0, 0, 0, 0);
            deltaVoltCh1Label.Margin = new Thickness(0,0,30,0);
            deltaVoltCh2Label.Margin = new Thickness(0, 0, 30, 0);
            if (verticalAdded)
            {
                removeVerticalLines();
            }
            if (ch1HorizontalAdded)
            {
                removeCh1Horizontal();//here ch1HorizontalAdded set 0
            }

            if (ch2HorizontalAdded)
            {
                removeCh2Horizontal();
            }
            // Re-adding depends only on the current measurement flags, not on whether a set was
            // present before the resize.
            if (bodeAnalyzer.ch1MeausreGain)
            {
                AddCh1Horizontal();
            }

            if (bodeAnalyzer.ch2MeausrePhase)
            {
                AddCh2Horizontal();
            }
            if (bodeAnalyzer.measureSpan)
            {
                addVerticalLines();
            }
        }

        ~bodeMouse()
        {
            GC.Collect();
        }
    }
}

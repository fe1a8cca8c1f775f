/*
 * Adds mouse interaction over the signal plot. A dot and a readout follow the pointer and show its
 * time or sample position, and two gold marker lines and a cyan reference line can be dragged. A
 * vertical drag inside the scope area shifts the channel 2 DC offset. Move and press events
 * convert the pointer into plot coordinates and keep them in instance fields, which the drag and
 * drawing helpers then read. A timer refresh handler polls static flags on mixedSignal on each
 * tick to add, remove or move the markers, follow the plot width and reset the offset, and many
 * results are published through public static fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Markup;

namespace DorroVex {
    public partial class mixedSignalMouse : UserControl {
        /// <summary>
        /// The two gold measurement lines and the cyan reference line. Each is created once and
        /// moved by changing its coordinates, then removed from mouseGrid and added back so it is
        /// never a child twice.
        /// </summary>
        Line vertical1;
        Line vertical2;
        Line MarkerA;

        /// <summary>
        /// The accumulated vertical position, in plot pixels, that adjustCh2Position turns into the
        /// channel 2 offset. It starts at 0, and each completed offset drag adds its shift.
        /// </summary>
        public static double ch2PreviousMousePosition =  0;
        /// <summary>
        /// These choose which line a marker drag moves. When lineMarkerA is true the drag moves the
        /// reference line; otherwise vLine1 picks the first or the second gold line.
        /// </summary>
        private bool vLine1;
        private bool lineMarkerA;
        /// <summary>
        /// The last channel 2 offset computed by adjustCh2Position, after gain scaling and
        /// clamping.
        /// </summary>
        public static double offset;

        /// <summary>
        /// Shared press and release state, written by the button handlers and readable from other
        /// classes.
        /// </summary>
        public static bool mouseLeftButtonIsPressedDown = false;
        public static bool mouseLeftButtonIsReleased = false;
        public static bool mouseRighttButtonIsPressedDown = false;
        /// <summary>
        /// mouseDrag is set when a press lands within 10 pixels of a line, and move events then
        /// drag that line. signalOffsetDrag is set when a press lands inside the scope band, and
        /// move events then track the vertical shift.
        /// </summary>
        private bool mouseDrag;
        private bool signalOffsetDrag;
        /// <summary>
        /// Set when the reference line is placed from the pointer rather than from the stored
        /// memory position.
        /// </summary>
        public static bool miniRefPositionMustChangeBecauseOfMouse = false;
        private bool refMarkerIsAdded;

        /// <summary>
        /// The plot size in pixels used to scale positions. update keeps the width in step with
        /// mixedSignal.newPlotterWidth, while the height stays at the value read at construction.
        /// </summary>
        private double mouseMovementWidth;
        private double mouseMovementHeight;
        /// <summary>
        /// The pointer position in plot space: X from the left edge, and Y counted upward from the
        /// bottom.
        /// </summary>
        private double mousePositionX, mousePositionY;
        private double initialMouseYPosition;
        private double initialXPositionOfTheMouse;
        private double finalXPositionOfTheMouse;
        /// <summary>
        /// The reference position last used by addMarkerA. update compares it with the current one
        /// and redraws the line when it differs.
        /// </summary>
        private double previousrefPositionInTheMemoryNormalized;

        /// <summary>
        /// Drag start and end positions and the normalized drag deltas, of which only the dominant
        /// axis is kept non-zero. They are public for other classes.
        /// </summary>
        public static double initialYPositionOfTheMouse, deltaXPosition, finalYPositionOfTheMouse, deltaYPosition;
        public static double mouseYPosition;
        /// <summary>
        /// The X pixel positions of the gold lines and the reference line as last drawn.
        /// </summary>
        public static double t1Coordinates = 0;
        public static double t2Coordinates = 0;
        public static double tMarkerACoordinates = 0;
        public static double refLineXPosition = 0;
        /// <summary>
        /// The vertical shift in pixels of the current offset drag. adjustCh2Position applies it
        /// and sets it back to zero.
        /// </summary>
        public static int signalPositionShiftToAdjustOffset = 0;

        public mixedSignalMouse() {
            this.vLine1 = true;
            this.lineMarkerA = true;
            // The plot size is read before the XAML is loaded, so a later change of height is not
            // picked up.
            this.mouseMovementWidth = mixedSignalPlotter.plotterWidth;
            this.mouseMovementHeight = mixedSignalPlotter.plotterHeight;
            this.InitializeComponent();
            // labelRef is only shown together with the reference line, so it starts detached.
            this.mouseGrid.Children.Remove(this.labelRef);
            // The four readout labels sit 100 pixels apart above the grid.
            this.labelTimeatMarker1.Margin = new Thickness(0.0, -35.0, 0.0, 0.0);
            this.labelTimeatMarker2.Margin = new Thickness(100.0, -35.0, 0.0, 0.0);
            this.labelDeltaTime.Margin = new Thickness(200.0, -35.0, 0.0, 0.0);
            this.labelFreq.Margin = new Thickness(300.0, -35.0, 0.0, 0.0);
            this.labelTimeatMarker1.Foreground = Brushes.Gold;
            this.labelTimeatMarker2.Foreground = Brushes.Gold;
            this.labelDeltaTime.Foreground = Brushes.Gold;
            this.labelFreq.Foreground = Brushes.Gold;
            this.labelT1.Foreground = Brushes.Gold;
            this.labelT2.Foreground = Brushes.Gold;
            Mouse.OverrideCursor = Cursors.Hand;
            // Detaches the measurement lines and labels and clears initialVerticalLinesAdded, so
            // the first refresh with addMarkers set builds them fresh.
            this.removeVerticalLines();
            this.vertical1 = new Line();
            this.vertical2 = new Line();
            this.MarkerA = new Line();
            // mousePositionX is still 0 here, so unless the memory-based position is requested the
            // reference line lands at X 0 and the edge rule in addMarkerA hides it.
            this.addMarkerA();

            // Unsubscribing with a new delegate works, because delegates to the same method on the
            // same instance compare equal.
            timer.refresh += new EventHandler(this.update);
            this.Loaded += delegate {
                // The host window is only known after loading. If there is none, the handler stays
                // subscribed.
                Window win = Window.GetWindow(this);
                if (win != null) {
                    win.Closed += delegate {
                        timer.refresh -= new EventHandler(this.update);
                    };
                    return;
                }
            };
        }

        /// <summary>
        /// Runs on each pointer move. It updates the drag deltas, moves a grabbed line, tracks an
        /// offset drag, and then moves the cursor dot and refreshes its readout.
        /// </summary>
        private void mouseGrid_MouseMove(object sender, MouseEventArgs e) {
            // This uses the position stored by the previous event, because the new one is read
            // further down. Only the larger axis is kept: with a width of 800 and a height of 400,
            // moving 40 right and 10 up gives 0.05 against 0.025, so the Y delta becomes 0.
            if (mouseLeftButtonIsPressedDown) {
                finalXPositionOfTheMouse = mousePositionX;
                finalYPositionOfTheMouse = mousePositionY - 8d;
                deltaXPosition = (finalXPositionOfTheMouse - initialXPositionOfTheMouse) / mouseMovementWidth;
                deltaYPosition = (finalYPositionOfTheMouse - initialYPositionOfTheMouse) / mouseMovementHeight;
                if (Math.Abs(deltaXPosition) > Math.Abs(deltaYPosition))
                {
                    deltaYPosition = 0;
                }
                else
                {
                    deltaXPosition = 0;
                }
            }

            // The line helpers read mousePositionX, which at this point still holds the previous
            // event's value.
            if (mouseDrag) {
                if (!lineMarkerA) {
                    if (this.vLine1) {
                        this.verticalLine1();
                    } else {
                        this.verticalLine2();
                    }
                } else {
                    this.addMarkerA();
                }
            }

            // GetPosition(null) is relative to the window root. The grid margin turns it into plot
            // X, and Y is flipped to count upward with a fixed added offset.
            mousePositionX = e.GetPosition(null).X - mixedSignal.plotterGridLeftHorizontalAlignmentMargin;
            mousePositionY = mouseMovementHeight - e.GetPosition(null).Y + 195;

            // Moving down lowers mousePositionY, so the shift is positive. It is taken from the
            // unclamped Y.
            if (signalOffsetDrag)
            {
                signalPositionShiftToAdjustOffset = (int)(initialMouseYPosition - mousePositionY);
            }

            // Stored before the clamps below, so it can be negative or lie above the plot.
            mouseYPosition = mousePositionY - 8d;
            if (mousePositionX < 0.0) {
                mousePositionX = 0.0;
            }
            // Within 4 pixels of the plot height, Y is pinned to the fixed top value.
            if (mousePositionY > mouseMovementHeight - 4) {
                mousePositionY = 483.0;
            }
            // Below the bottom edge, the dot and readout are hidden and the normal cursor returns.
            if (mousePositionY < 0.0) {
                mousePositionY = 0.0;
                Mouse.OverrideCursor = Cursors.Arrow;
                this.dot.Foreground = Brushes.Transparent;
                this.time.Foreground = Brushes.Transparent;
            } else {
                Mouse.OverrideCursor = Cursors.Hand;
                this.dot.Foreground = Brushes.Gold;
                this.time.Foreground = Brushes.Gold;
            }
            // The margins are measured from the left and the bottom, because Y counts upward.
            this.dot.Margin = new Thickness(mousePositionX - 10.0, 0.0, 0.0, mousePositionY - 40.0);
            // Within 100 pixels of the right edge, the readout moves 60 pixels left so it stays in
            // view.
            if (mousePositionX < mouseMovementWidth - 100.0) {
                this.time.Margin = new Thickness(mousePositionX, 0.0, 0.0, mousePositionY);
            } else {
                this.time.Margin = new Thickness(mousePositionX - 60.0, 0.0, 0.0, mousePositionY);
            }
            // The sample index under the pointer is the window start plus the pointer's share of
            // the span. With memoryOffset 1000, memoryPreTriggerFill 200, X 400, memorySpan 2000
            // and width 800, it is 800 + 1000 = 1800.
            double timeInMemoryPosition = mixedSignal.memoryOffset - mixedSignal.memoryPreTriggerFill + mousePositionX * mixedSignal.memorySpan / mouseMovementWidth;
            // Without a known clock, or with time display off, the raw index is shown and the line
            // tags read M1 and M2.
            if (mixedSignal.clockRateIsNotKnown || !mixedSignal.showTime) {
                this.time.Content = Convert.ToString((int)timeInMemoryPosition);
                labelT1.Content = "M1";
                labelT2.Content = "M2";
                return;
            }
            // Converts samples into time in the display unit. A unitFactor of 1 is shown with no
            // decimals, and any other with two.
            timeInMemoryPosition = timeInMemoryPosition * mixedSignal.clockPeriod / mixedSignal.unitFactor;
            labelT1.Content = "T1";
            labelT2.Content = "T2";
            if (mixedSignal.unitFactor == 1) {
                this.time.Content = string.Format("{0:0}", timeInMemoryPosition) + mixedSignal.unit;
                return;
            }
            this.time.Content = string.Format("{0:0.00}", timeInMemoryPosition) + mixedSignal.unit;
        }

        /// <summary>
        /// On press, grabs the nearest line if it is within 10 pixels. Otherwise it records the
        /// drag start and, inside the scope band, arms an offset drag.
        /// </summary>
        private void mouseGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            mousePositionY = mouseMovementHeight - e.GetPosition(null).Y + 195d;
            initialMouseYPosition = mousePositionY;
            mousePositionX = e.GetPosition(null).X - mixedSignal.plotterGridLeftHorizontalAlignmentMargin;
            // The gold lines' distances are counted even when those lines are not shown.
            double dist1 = Math.Abs(mousePositionX - vertical1.X1);
            double dist2 = Math.Abs(mousePositionX - vertical2.X1);
            double dist3 = Math.Abs(mousePositionX - MarkerA.X1);
            double minDist = dist1;
            if (minDist > dist2)
            {
                minDist = dist2;
            }
            if (minDist > dist3)
            {
                minDist = dist3;
            }
            deltaXPosition = 0;
            deltaYPosition = 0;
            // Grabbing a line returns early, so the pressed flag and the drag start below are not
            // set for that press. Before the gold lines are added, only the reference line can be
            // grabbed.
            if (minDist < 10d) {
                mouseDrag = true;
                if (mixedSignal.initialVerticalLinesAdded) {
                    double dist1a = Math.Abs(mousePositionX - vertical1.X1);
                    double dist2a = Math.Abs(mousePositionX - vertical2.X1);
                    double dist3a = Math.Abs(mousePositionX - MarkerA.X1);
                    // On equal distances the first gold line wins over the second, and the second
                    // wins over the reference line.
                    if (dist1a <= dist2a && dist1a <= dist3a) {
                        this.lineMarkerA = false;
                        this.vLine1 = true;
                        this.verticalLine1();
                        return;
                    } else {
                        if (dist2a <= dist3a) {
                            this.lineMarkerA = false;
                            this.vLine1 = false;
                            this.verticalLine2();
                            return;
                        }
                        this.lineMarkerA = true;
                        this.addMarkerA();
                        return;
                    }
                }
                this.lineMarkerA = true;
                this.addMarkerA();
                return;
            }

            // if click occurs inside the oscilloscope area, the drag for offset adjustment is enabled
            if ((initialMouseYPosition < 481 - mixedSignalPlotter.topCoordinateOfThescope) && (initialMouseYPosition > 481 - mixedSignalPlotter.bottomCoordinateOfTheScope))
            {
                signalOffsetDrag = true;
            }
            else
            {
                signalOffsetDrag = false;
            }

            // Saves the window start at press time, truncated to int, in a shared field. The Y
            // start gets the same 8-pixel adjustment as the move handler.
            mixedSignal.timeOriginAtTheClickOfTheMouseLeftButton= (int)mixedSignal.memoryOffset;
            this.initialXPositionOfTheMouse = mousePositionX;
            initialYPositionOfTheMouse = mousePositionY - 8d;
            mouseLeftButtonIsPressedDown = true;
            mouseLeftButtonIsReleased = false;
        }

        /// <summary>
        /// On release, a pending offset drag is applied once through adjustCh2Position, and then
        /// all drag state is cleared.
        /// </summary>
        private void mouseGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // apply the shift to the ch2 position calbration
            if (signalOffsetDrag)
            {
                adjustCh2Position(signalPositionShiftToAdjustOffset);
            }

            // do not allow offset adjustment for the next mouse events
            signalOffsetDrag = false;

            this.mouseDrag = false;
            mouseLeftButtonIsPressedDown = false;
            mouseLeftButtonIsReleased = true;
            finalYPositionOfTheMouse = mousePositionY - 8d;
        }

        /// <summary>
        /// Recomputes the marker readouts from the gold lines' X positions. Each position becomes
        /// the window start plus its share of spanTime, so T1, T2 and their difference follow the
        /// lines.
        /// </summary>
        private void refreshTimeLabels() {
            // The window start in samples, turned into display time when a clock rate is known and
            // time display is on.
            double num = mixedSignal.memoryOffset - mixedSignal.memoryPreTriggerFill;
            if (!mixedSignal.clockRateIsNotKnown && mixedSignal.showTime) {
                num = num * mixedSignal.clockPeriod / mixedSignal.unitFactor;
            }
            t1Coordinates = vertical1.X1;
            t2Coordinates = vertical2.X1;
            // With a window start of 0, X 200, spanTime 10 and width 800, T1 is 2.5.
            double num3 = num + t1Coordinates * mixedSignal.spanTime / (double)mouseMovementWidth;
            double num4 = num + t2Coordinates * mixedSignal.spanTime / (double)mouseMovementWidth;
            double num5 = num3;
            double num6 = num4;
            // Each line tag sits 11 pixels left of its line.
            this.labelT1.Margin = new Thickness(vertical1.X1 - 11d, -7d, 0.0, 0.0);
            this.labelT2.Margin = new Thickness(vertical2.X1 - 11d, -7d, 0.0, 0.0);
            if (mixedSignal.clockRateIsNotKnown || !mixedSignal.showTime) {
                labelTimeatMarker1.Content = "M1=" + Convert.ToString((int)num3);
                labelTimeatMarker2.Content = "M2=" + Convert.ToString((int)num4);
            } else if (mixedSignal.unitFactor == 1) {
                labelTimeatMarker1.Content = "T1=" + string.Format("{0:0}", num3) + mixedSignal.unit;
                labelTimeatMarker2.Content = "T2=" + string.Format("{0:0}", num4) + mixedSignal.unit;
            } else {
                labelTimeatMarker1.Content = "T1=" + string.Format("{0:0.00}", num3) + mixedSignal.unit;
                labelTimeatMarker2.Content = "T2=" + string.Format("{0:0.00}", num4) + mixedSignal.unit;
            }
            // Negative when the second line is left of the first.
            double num7 = num6 - num5;
            if (mixedSignal.clockRateIsNotKnown || !mixedSignal.showTime) {
                labelDeltaTime.Content = "ΔM=" + Convert.ToString((int)num7);
                labelFreq.Content = "";
                return;
            }
            // The frequency is 1000 / ΔT, tagged MHz at unit factor 1 and KHz otherwise. A ΔT of 0
            // gives an infinite double rather than an exception.
            if (mixedSignal.unitFactor == 1) {
                labelDeltaTime.Content = "ΔT=" + string.Format("{0:0}", num7) + mixedSignal.unit;
                labelFreq.Content = "F=" + string.Format("{0:0.00}", 1000.0 / num7) + "MHz";
                return;
            }
            labelDeltaTime.Content = "ΔT=" + string.Format("{0:0.00}", num7) + mixedSignal.unit;
            labelFreq.Content = "F=" + string.Format("{0:0.00}", 1000.0 / num7) + "KHz";
        }

        /// <summary>
        /// Draws the reference line when the reference marker is enabled and does nothing when it
        /// is disabled. The line goes to the stored memory position when that is requested, and to
        /// the pointer's X otherwise.
        /// </summary>
        private void addMarkerA() {
            if(mixedSignal.addRefMarker) {
                refMarkerIsAdded = true;
                // Removed first so that adding it back never puts the same element into the grid
                // twice, which WPF rejects.
                this.mouseGrid.Children.Remove(this.MarkerA);
                this.mouseGrid.Children.Remove(this.labelRef);
                MarkerA.Stroke = Brushes.Cyan;
                MarkerA.StrokeThickness = 2.0;
                // The memory-based flag is consumed here. With refPositionInTheMemoryNormalized
                // 0.5, memory 4000, memoryOffset 1000, newPlotterWidth 800 and memorySpan 2000, X1
                // is (2000 − 1000) × 800 / 2000 = 400.
                if (mixedSignal.refLinePositionMustChangeBeauseOfMini) {
                    MarkerA.X1 = (mixedSignal.refPositionInTheMemoryNormalized * mixedSignal.memory - mixedSignal.memoryOffset) * mixedSignal.newPlotterWidth / mixedSignal.memorySpan;
                    mixedSignal.refLinePositionMustChangeBeauseOfMini = false;
                }
                else
                {
                    // Placing the line from the pointer raises
                    // miniRefPositionMustChangeBecauseOfMouse, the counterpart of the flag
                    // consumed above.
                    MarkerA.X1 = mousePositionX;
                    miniRefPositionMustChangeBecauseOfMouse = true;
                }
                refLineXPosition = MarkerA.X1;
                MarkerA.Y1 = 18d;
                MarkerA.X2 = MarkerA.X1;
                MarkerA.Y2 = 483d;
                this.mouseGrid.Children.Add(this.MarkerA);
                this.mouseGrid.Children.Add(this.labelRef);
                tMarkerACoordinates = MarkerA.X1;
                labelRef.Margin = new Thickness(MarkerA.X1 - 11d, -7d, 0.0, 0.0);
                // Remembered so that update does not redraw until the stored position changes
                // again.
                previousrefPositionInTheMemoryNormalized = mixedSignal.refPositionInTheMemoryNormalized;
                
                // Within 20 pixels of either edge, the line and label are taken off again.
                // refMarkerIsAdded stays true and the position fields keep the value.
                if (refLineXPosition < 20 || refLineXPosition > this.mouseMovementWidth - 20)
                {
                    this.mouseGrid.Children.Remove(this.MarkerA);
                    this.mouseGrid.Children.Remove(this.labelRef);
                }
            }
        }

        ~mixedSignalMouse() {
            GC.Collect();
        }

        /// <summary>
        /// Moves the first gold line to the pointer, publishes its truncated X as zoomOrigion and
        /// refreshes the readouts.
        /// </summary>
        private void verticalLine1() {
            this.mouseGrid.Children.Remove(this.vertical1);
            vertical1.Stroke = Brushes.Gold;
            vertical1.StrokeThickness = 2.0;
                vertical1.X1 = mousePositionX;
            vertical1.Y1 = 12d;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = 483d;
            this.mouseGrid.Children.Add(this.vertical1);
            mixedSignal.zoomOrigion = (int)vertical1.X1;
            refreshTimeLabels();
        }
        
        /// <summary>
        /// Works like verticalLine1 for the second line, which sets zoomEnd instead.
        /// </summary>
        private void verticalLine2() {
            this.mouseGrid.Children.Remove(this.vertical2);
            vertical2.Stroke = Brushes.Gold;
                vertical2.StrokeThickness = 2.0;
                vertical2.X1 = mousePositionX;
            vertical2.Y1 = 12d;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = 483d;
            this.mouseGrid.Children.Add(this.vertical2);
            mixedSignal.zoomEnd = (int)vertical2.X1;
            refreshTimeLabels();
        }

        /// <summary>
        /// Places the gold lines at the fixed X positions 200 and 600, publishes them as zoom
        /// bounds and marks the lines as added. The 0 to 780 clamps leave 200 unchanged.
        /// </summary>
        private void addVerticalLines() {
  
            vertical1.Stroke = Brushes.Gold;
            vertical1.StrokeThickness = 2.0;
            vertical1.X1 = 200.0;
            if (vertical1.X1 < 0.0) {
                vertical1.X1 = 0.0;
            }
            if (vertical1.X1 > 780.0) {
                vertical1.X1 = 780.0;
            }
            vertical1.Y1 = 12d;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = 483d;
            mixedSignal.zoomOrigion = (int)vertical1.X1;
            this.mouseGrid.Children.Add(this.vertical1);
            vertical2.Stroke = Brushes.Gold;
            vertical2.StrokeThickness = 2.0;
            vertical2.X1 = 600.0;
            vertical2.Y1 = 12d;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = 483d;
            mixedSignal.zoomEnd = (int)vertical2.X1;
            this.mouseGrid.Children.Add(this.vertical2);
            mixedSignal.initialVerticalLinesAdded = true;
            refreshTimeLabels();
        }

        /// <summary>
        /// Removing an element that is not in the grid does nothing, so repeated calls change
        /// nothing.
        /// </summary>
        private void removeVerticalLines() {
            this.mouseGrid.Children.Remove(this.vertical1);
            this.mouseGrid.Children.Remove(this.vertical2);
            this.mouseGrid.Children.Remove(this.labelTimeatMarker1);
            this.mouseGrid.Children.Remove(this.labelTimeatMarker2);
            this.mouseGrid.Children.Remove(this.labelDeltaTime);
            this.mouseGrid.Children.Remove(this.labelFreq);
            this.mouseGrid.Children.Remove(this.labelT1);
            this.mouseGrid.Children.Remove(this.labelT2);
            mixedSignal.initialVerticalLinesAdded = false;
        }

        /// <summary>
        /// Timer handler that brings the overlay in line with the shared mixedSignal flags. The
        /// one-shot flags are cleared here after they are handled.
        /// </summary>
        private void update(object o, EventArgs sender) {
            // Redraws the reference line when its stored position has changed since the last draw.
            // Removing labelRef and adding it back puts it last among the grid's children, which
            // WPF draws on top.
            if (this.previousrefPositionInTheMemoryNormalized != mixedSignal.refPositionInTheMemoryNormalized && mixedSignal.addRefMarker)
            {
                addMarkerA();
                this.mouseGrid.Children.Remove(this.labelRef);
                this.mouseGrid.Children.Add(this.labelRef);
            }
            // The first tick after the reference marker is enabled.
            if (mixedSignal.addRefMarker && !refMarkerIsAdded) {
                addMarkerA();
                this.mouseGrid.Children.Remove(this.labelRef);
                this.mouseGrid.Children.Add(this.labelRef);
            }
            // The reference marker was disabled, so the line and label are taken off.
            if (!mixedSignal.addRefMarker && refMarkerIsAdded) {
                refMarkerIsAdded = false;
                this.mouseGrid.Children.Remove(this.MarkerA);
                this.mouseGrid.Children.Remove(this.labelRef);
            }
            // Keeps the scaling width in step with the plot width.
            if (this.mouseGrid.Width != (double)mixedSignal.newPlotterWidth) {
                this.mouseMovementWidth = (double)mixedSignal.newPlotterWidth;
                this.mouseGrid.Width = mixedSignal.newPlotterWidth;
            }
            // Requests a redraw from the stored memory position rather than from the pointer.
            if (mixedSignal.refLineUpdateIsRequired) {
                mixedSignal.refLinePositionMustChangeBeauseOfMini = true;
                addMarkerA();
                mixedSignal.refLineUpdateIsRequired = false;
            }
            // A one-shot refresh of the readouts, done only while the lines exist.
            if (mixedSignal.updatemarkersInfo && mixedSignal.initialVerticalLinesAdded) {
                refreshTimeLabels();
                mixedSignal.updatemarkersInfo = false;
            }
            // A reset drops the lines and labels. With addMarkers still set, the step below
            // rebuilds them at their default positions in the same tick.
            if (mixedSignal.logicReset) {
                if (mixedSignal.initialVerticalLinesAdded) {
                    removeVerticalLines();
                }
                mixedSignal.logicReset = false;
                mixedSignal.initialVerticalLinesAdded = false;
            }
            // Runs on every tick. Once the lines are already in the requested state, both calls
            // change nothing.
            if (mixedSignal.addMarkers) {
                addLinesAndLabels();
            } else {
                removeVerticalLines();
            }

            // Clears the offset and applies it again with no shift. ch2PreviousMousePosition is
            // not cleared, so the applied offset is recomputed from it.
            if(mixedSignal.offsetResetMouse && !mixedSignal.offsetResetPlotter)
            {
                offset = 0d;
                adjustCh2Position(0);
                mixedSignal.offsetResetMouse = false;
            }
        }

        /// <summary>
        /// Adds the default lines and all measurement labels, guarded by initialVerticalLinesAdded
        /// so it happens only once.
        /// </summary>
        private void addLinesAndLabels() {
            if (!mixedSignal.initialVerticalLinesAdded) {
                addVerticalLines();
                this.mouseGrid.Children.Add(this.labelTimeatMarker1);
                this.mouseGrid.Children.Add(this.labelTimeatMarker2);
                this.mouseGrid.Children.Add(this.labelDeltaTime);
                this.mouseGrid.Children.Add(this.labelFreq);
                this.mouseGrid.Children.Add(this.labelT1);
                this.mouseGrid.Children.Add(this.labelT2);
                mixedSignal.initialVerticalLinesAdded = true;
                refreshTimeLabels();
            }
        }

        private void mouseGrid_MouseEnter(object sender, MouseEventArgs e) {
            Mouse.OverrideCursor = Cursors.Hand;
            this.dot.Foreground = Brushes.Gold;
            this.time.Foreground = Brushes.Gold;
        }

        /// <summary>
        /// Leaving the grid ends marker and offset drags without applying the offset shift. The
        /// shared pressed flag is left unchanged.
        /// </summary>
        private void mouseGrid_MouseLeave(object sender, MouseEventArgs e) {
            signalOffsetDrag = false;

            this.mouseDrag = false;
            Mouse.OverrideCursor = Cursors.Arrow;
            this.dot.Foreground = Brushes.Transparent;
            this.time.Foreground = Brushes.Transparent;
        }
        /// <summary>
        /// Adds the drag shift to the stored vertical position and converts it into a DAC offset:
        /// (position − height/2) × offsetDACAdjustmentRange / height, so the midpoint gives 0. With
        /// height 400, range 1000 and position 300, the offset is 250. The stored position starts
        /// at 0, so the first call gives a negative offset.
        /// </summary>
        private void adjustCh2Position(int deltaVerticalMovement)
        {
            // Cleared first so that a later call does not apply the same shift again.
            signalPositionShiftToAdjustOffset = 0;

            double mousePositionFix = ch2PreviousMousePosition + deltaVerticalMovement;
            ch2PreviousMousePosition = mousePositionFix;
            offset = (mousePositionFix - mixedSignalPlotter.scopeVerticalHeight/2) * OscilloscopeMouse.offsetDACAdjustmentRange / mixedSignalPlotter.scopeVerticalHeight;

            // adjust the amount of DC offset to compensate for the gain
            if (Oscilloscope.ch2Gain1)
            {
                offset = offset * 2;
            }
            if (Oscilloscope.ch2Gain4)
            {
                offset = offset / 2;
            }
            // With 250, ch2Gain1 set and ch2GainFactor 2, the offset becomes 500 and then 250.
            offset = offset / Oscilloscope.ch2GainFactor;

            // make sure that the trace does not go beyond the nagative or positive DAC ranges
            if (offset > 600)
            {
                offset = 600;
            }
            if (offset < -580)
            {
                offset = -580;
            }
            // Stored before calibration, so each branch below adds the same value to its own
            // calibration amount.
            Oscilloscope.ch2PositionAdustValue = offset;

            // the calibration amounts depend on the time base and the volts/div range
            if (Oscilloscope.timeDiv < 5000) {
                // Indexes 0 to 2, 3 to 4 and all others each use their own calibration amount,
                // with a separate set for time bases of 5000 and above.
                if (Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1 || Oscilloscope.ch2VDivIndex == 2) {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain80CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
                else if (Oscilloscope.ch2VDivIndex == 3 || Oscilloscope.ch2VDivIndex == 4)
                {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain20CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
                else
                {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain4CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
            }
            else
            {
                if (Oscilloscope.ch2VDivIndex == 0 || Oscilloscope.ch2VDivIndex == 1 || Oscilloscope.ch2VDivIndex == 2) {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
                else if (Oscilloscope.ch2VDivIndex == 3 || Oscilloscope.ch2VDivIndex == 4)
                {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
                else
                {
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                }
            }
        }

        /// <summary>
        /// Only sets the shared flag. This file never reads or clears it.
        /// </summary>
        private void mouseGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            mouseRighttButtonIsPressedDown = true;
        }
    }

}

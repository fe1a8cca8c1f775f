/*
 * Overlays the plotter with a mouse layer that shows a gold dot and a sample-or-time readout under
 * the cursor. The user can drag two gold vertical markers and a cyan reference marker, and a
 * readout row shows the marker values, their difference and a frequency. A press away from any
 * marker starts a pan drag, whose normalized delta is published in public static fields, or a
 * vertical offset drag on a channel band, which is sent to calibrate when the button is released.
 * A timer.refresh tick runs update, which keeps the grid sized to the plotter and acts on flags
 * raised in MSO. The left-button-down handler must pick the drag mode before MouseMove and
 * button-up act on it.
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
    /// Interaction logic for MSOmouse.xaml
    /// </summary>
    public partial class MSOmouse : UserControl
    {
        /// <summary>
        /// Builds the static layout: the four readout labels sit 100 pixels apart, and labelRef is
        /// kept out of the grid until addMarkerA adds it back.
        /// </summary>
        public MSOmouse()
        {
            InitializeComponent();
            mouseGrid.Children.Remove(labelRef);
            labelTimeatMarker1.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            labelTimeatMarker2.Margin = new System.Windows.Thickness(100, 0, 0, 0);
            labelDeltaTime.Margin = new System.Windows.Thickness(200, 0, 0, 0);
            labelFreq.Margin = new System.Windows.Thickness(300, 0, 0, 0);
            labelTimeatMarker1.Foreground = System.Windows.Media.Brushes.Gold;
            labelTimeatMarker2.Foreground = System.Windows.Media.Brushes.Gold;
            labelDeltaTime.Foreground = System.Windows.Media.Brushes.Gold;
            labelFreq.Foreground = System.Windows.Media.Brushes.Gold;
            labelT1.Foreground = System.Windows.Media.Brushes.Gold;
            labelT2.Foreground = System.Windows.Media.Brushes.Gold;

            // OverrideCursor applies to the whole application, not just this control, so the
            // handlers below switch it back to Arrow when the pointer leaves the plot area.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
            // Runs before the Line objects exist, and its main effect here is clearing
            // MSO.initialVerticalLinesAdded, so the first update tick builds the markers and
            // labels from scratch.
            removeVerticalLines();
            vertical1 = new System.Windows.Shapes.Line();
            vertical2 = new System.Windows.Shapes.Line();
            MarkerA = new System.Windows.Shapes.Line();
            // mousePositionX is still 0 here, so unless MSO's mini flag asks for a memory-based
            // position, the marker lands at X=0, which is under the 20-pixel edge limit, and
            // addMarkerA takes it off the grid again.
            addMarkerA();

            // The handler is removed when the hosting window closes. Removal works because
            // delegates built from the same instance and method compare equal.
            timer.refresh += new EventHandler(this.update);
            Loaded += delegate
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                    window.Closed += delegate {
                        timer.refresh -= new EventHandler(this.update);
                    };
            };
        }

        /// <summary>
        /// Pan and marker updates use the position stored by the previous event, since the fields
        /// are refreshed only further down, so they lag one move behind the pointer.
        /// </summary>
        private void mouseGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseLeftButtonIsPressedDown)
            {
                finalXPositionOfTheMouse = mousePositionX;
                finalYPositionOfTheMouse = mousePositionY - 8;
                // Deltas are fractions of the plot size. For example, a press at x=100 and a
                // pointer now at x=300 with plotterWidth 1000 gives deltaXPosition 0.2.
                deltaXPosition = (finalXPositionOfTheMouse - initialXPositionOfTheMouse) / MSOPlotter.plotterWidth;
                deltaYPosition = (finalYPositionOfTheMouse - initialYPositionOfTheMouse) / MSOPlotter.plotterHeight;
                // Only the dominant axis is kept. On a tie, X is zeroed and Y survives.
                if (Math.Abs(deltaXPosition) > Math.Abs(deltaYPosition)) deltaYPosition = 0;
                else deltaXPosition = 0;
            }

            // mouseDrag is true only when the press landed within 10 pixels of a marker, and the
            // two flags below choose which marker follows the pointer.
            if (mouseDrag == true)
            {
                if (lineMarkerA == false)
                {
                    if (vLine1 == true) verticalLine1();
                    else verticalLine2();
                }
                else addMarkerA();
            }

            // Converts window coordinates to plot coordinates: X is taken relative to the grid's
            // left margin, and Y is flipped so it grows upward, shifted by the constant 195.
            mousePositionX = e.GetPosition(null).X - MSO.plotterGridLeftHorizontalAlignmentMargin;
            mousePositionY = MSOPlotter.plotterHeight - e.GetPosition(null).Y + 195;

            // The shift is the pixel distance moved since the press, positive when the pointer
            // moves down. It is applied only on button release.
            if (ch1SignalOffsetDrag == true)
                ch1SignalPositionShiftToAdjustOffset = (int)(initialMouseYPosition - mousePositionY);

            if (ch2SignalOffsetDrag == true)
              ch2SignalPositionShiftToAdjustOffset = (int)(initialMouseYPosition - mousePositionY);

            // Taken before clamping, so it can be negative or larger than the grid height.
            mouseYPosition = mousePositionY - 8;

            if (mousePositionX < 0) mousePositionX = 0;
            if (mousePositionY > mouseGrid.Height) mousePositionY = mouseGrid.Height;
            // Below the plot bottom, the dot and time readout become transparent and the arrow
            // cursor returns. Y is clamped to 0.
            if (mousePositionY < 0)
            {
                mousePositionY = 0;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                dot.Foreground = System.Windows.Media.Brushes.Transparent;
                time.Foreground = System.Windows.Media.Brushes.Transparent;
            }
            else
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
                dot.Foreground = System.Windows.Media.Brushes.Gold;
                time.Foreground = System.Windows.Media.Brushes.Gold;
            }

            dot.Margin = new System.Windows.Thickness(mousePositionX - 12, 0, 0, mousePositionY - 50);

            // Within 100 pixels of the right edge, the readout moves 60 pixels left so it stays on
            // screen.
            if (mousePositionX < MSOPlotter.plotterWidth - 100) time.Margin = new System.Windows.Thickness(mousePositionX, 0, 0, mousePositionY);
            else time.Margin = new System.Windows.Thickness(mousePositionX - 60, 0, 0, mousePositionY);
            // Sample index under the cursor: window start plus a proportional share of memorySpan.
            // For example, offset 5000, pre-trigger fill 1000, span 2000, width 1000 and x=250
            // give 4000+500=4500.
            double timeLocatedAtMouse = MSO.memoryOffset - MSO.memoryPreTriggerFill + mousePositionX * MSO.memorySpan / MSOPlotter.plotterWidth;

            if (MSO.showTime == false)
            {
                time.Content = Convert.ToString((int)timeLocatedAtMouse);
                labelT1.Content = "M1";
                labelT2.Content = "M2";
            }
            else
            {
                // In time mode, the index is scaled by clockPeriod/unitFactor. When unitFactor is
                // 1 it is shown as a whole number, otherwise with two decimals.
                timeLocatedAtMouse = timeLocatedAtMouse * MSO.clockPeriod / MSO.unitFactor;

                labelT1.Content = "T1";
                labelT2.Content = "T2";

                if (MSO.unitFactor == 1) time.Content = (String.Format("{0:0}", timeLocatedAtMouse) + MSO.unit);
                else time.Content = (String.Format("{0:0.00}", timeLocatedAtMouse) + MSO.unit);

            }

        }



        /// <summary>
        /// Finds the nearest of the three markers by horizontal distance. Within 10 pixels, it
        /// starts a marker drag; otherwise it arms pan and channel-offset dragging.
        /// </summary>
        private void mouseGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mousePositionY = MSOPlotter.plotterHeight - e.GetPosition(null).Y + 195;
            initialMouseYPosition = mousePositionY;
            mousePositionX = e.GetPosition(null).X - MSO.plotterGridLeftHorizontalAlignmentMargin;

            // Distances use each Line's X1 even when that line is not currently in the grid.
            double t1Position = Math.Abs(mousePositionX - vertical1.X1);
            double t2Position = Math.Abs(mousePositionX - vertical2.X1);
            double tARefPosition = Math.Abs(mousePositionX - MarkerA.X1);

            double mouseLocationToClosestCursorPosition = t1Position;
            if (mouseLocationToClosestCursorPosition > t2Position) mouseLocationToClosestCursorPosition = t2Position;
            if (mouseLocationToClosestCursorPosition > tARefPosition) mouseLocationToClosestCursorPosition = tARefPosition;
            deltaXPosition = 0;
            deltaYPosition = 0;


            if (mouseLocationToClosestCursorPosition < 10)
            {
                mouseDrag = true;

                if (MSO.initialVerticalLinesAdded == true)
                {
                     t1Position = Math.Abs(mousePositionX - vertical1.X1);
                     t2Position = Math.Abs(mousePositionX - vertical2.X1);
                     tARefPosition = Math.Abs(mousePositionX - MarkerA.X1);
                    // Ties go to T1 first, then T2 before the reference marker.
                    if ((t1Position <= t2Position) && (t1Position <= tARefPosition))
                    {
                        lineMarkerA = false;
                        vLine1 = true;
                        verticalLine1();
                    }
                    else
                        if (t2Position <= tARefPosition)
                        {
                            lineMarkerA = false;
                            vLine1 = false;
                            verticalLine2();
                        }
                        else
                        {
                            lineMarkerA = true;
                            addMarkerA();
                        }
                }
                else
                {
                    // Without the gold lines present, any near hit moves the reference marker,
                    // which addMarkerA ignores unless MSO.addRefMarker is set.
                    lineMarkerA = true;
                    addMarkerA();
                }
            }
            else
            {
              // The press starts an offset drag for a channel when its flipped Y falls strictly
              // inside that channel's band. If the bands overlap, both channels can be flagged.
              if (initialMouseYPosition<(MSOPlotter.height-MSOPlotter.ch1TopCoordinateOfThescope)
                    && initialMouseYPosition > (MSOPlotter.height - MSOPlotter.ch1BottomCoordinateOfTheScope))
                    ch1SignalOffsetDrag = true;
              else ch1SignalOffsetDrag = false;

              if (initialMouseYPosition < (MSOPlotter.height - MSOPlotter.ch2TopCoordinateOfThescope)
                    && initialMouseYPosition > (MSOPlotter.height - MSOPlotter.ch2BottomCoordinateOfTheScope))
                    ch2SignalOffsetDrag= true;
              else ch2SignalOffsetDrag = false;

              // Stores the memory offset at the moment of the press, truncated to int.
              MSO.timeOriginAtTheClickOfTheMouseLeftButton = (int)MSO.memoryOffset;

              initialXPositionOfTheMouse = mousePositionX;
              // Uses the same 8-pixel adjustment as MouseMove, so the Y delta starts at 0.
              initialYPositionOfTheMouse = mousePositionY - 8;
              mouseLeftButtonIsPressedDown = true;
              mouseLeftButtonIsReleased = false;
            }

        }


        /// <summary>
        /// Applies the accumulated offset shift once per drag, then clears every drag flag and
        /// publishes the released state.
        /// </summary>
        private void mouseGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ch1SignalOffsetDrag == true)
                adjustCh1Position(ch1SignalPositionShiftToAdjustOffset);
            if (ch2SignalOffsetDrag == true)
                adjustCh2Position(ch2SignalPositionShiftToAdjustOffset);

            ch1SignalOffsetDrag = false;
            ch2SignalOffsetDrag = false;
            mouseDrag = false;
            mouseLeftButtonIsPressedDown = false;
            mouseLeftButtonIsReleased = true;
            finalYPositionOfTheMouse = mousePositionY - 8;
        }
        /// <summary>
        /// Converts each gold marker's pixel X into a sample index or a time, places the T1/T2 tags
        /// over the lines and fills in the readout row.
        /// </summary>
        void refreshTimeLabels()
        {
            double timeOriginMemory, timeSpanMemory;
            // Start of the visible window. In time mode it is converted to units here, while
            // spanTime is used as given; in sample mode the memory span is used.
            double location1 = MSO.memoryOffset - MSO.memoryPreTriggerFill;
            double spanForMarkers = MSO.spanTime;
            if (MSO.showTime == true)
            {
                location1 = location1 * MSO.clockPeriod / MSO.unitFactor;
            }
            else spanForMarkers = MSO.memorySpan;

            // Publishes the marker pixel positions through public static fields.
            t1Coordinates = vertical1.X1;
            t2Coordinates = vertical2.X1;


            // For example, location1 4000, X1 200, span 2000 and width 1000 give 4000+400=4400.
            double timeAtMarker1 = location1 + t1Coordinates * spanForMarkers / MSOPlotter.plotterWidth;
            double timeAtMarker2 = location1 + t2Coordinates * spanForMarkers / MSOPlotter.plotterWidth;
            timeOriginMemory = timeAtMarker1;
            timeSpanMemory = timeAtMarker2;

            labelT1.Margin = new System.Windows.Thickness(vertical1.X1 - 11, -7, 0, 0);
            labelT2.Margin = new System.Windows.Thickness(vertical2.X1 - 11, -7, 0, 0);

            if (MSO.showTime == false)
            {
                labelTimeatMarker1.Content = "M1=" + Convert.ToString((int)timeAtMarker1);
                labelTimeatMarker2.Content = "M2=" + Convert.ToString((int)timeAtMarker2);
            }
            else
                if (MSO.unitFactor == 1)
                {
                    labelTimeatMarker1.Content = "T1=" + String.Format("{0:0}", timeAtMarker1) + MSO.unit;
                    labelTimeatMarker2.Content = "T2=" + String.Format("{0:0}", timeAtMarker2) + MSO.unit;
                }
                else
                {
                    labelTimeatMarker1.Content = "T1=" + String.Format("{0:0.00}", timeAtMarker1) + MSO.unit;
                    labelTimeatMarker2.Content = "T2=" + String.Format("{0:0.00}", timeAtMarker2) + MSO.unit;
                }

            // T2 minus T1, negative when T2 is left of T1. F is 1000/ΔT, so ΔT 250 with unitFactor
            // 1 shows F=4.00MHz. Coinciding markers give a double infinity rather than an
            // exception.
            double deltaTime = timeSpanMemory - timeOriginMemory;
            if (MSO.showTime == false)
            {
                labelDeltaTime.Content = "ΔM=" + Convert.ToString((int)deltaTime);
                labelFreq.Content = "";
            }
            else
                if (MSO.unitFactor == 1)
                {
                    labelDeltaTime.Content = "ΔT=" + String.Format("{0:0}", deltaTime) + MSO.unit;
                    labelFreq.Content = "F=" + String.Format("{0:0.00}", 1000 / deltaTime) + "MHz";
                }
                else
                {
                    labelDeltaTime.Content = "ΔT=" + String.Format("{0:0.00}", deltaTime) + MSO.unit;
                    labelFreq.Content = "F=" + String.Format("{0:0.00}", 1000 / deltaTime) + "KHz";
                }
        }

        /// <summary>
        /// Does nothing unless MSO.addRefMarker is set. It sets refMarkerIsAdded even when the edge
        /// check below then takes the marker off the grid.
        /// </summary>
        void addMarkerA()
        {
            if (MSO.addRefMarker == true)
            {
                refMarkerIsAdded = true;
                // Removing before adding prevents the InvalidOperationException WPF throws when an
                // element already in a panel is added again, and puts the line and its label last,
                // so they draw on top.
                mouseGrid.Children.Remove(MarkerA);
                mouseGrid.Children.Remove(labelRef);
                MarkerA.Stroke = System.Windows.Media.Brushes.Cyan;
                MarkerA.StrokeThickness = 2;
                if (MSO.refLinePositionMustChangeBeauseOfMini == true)
                {
                    // Maps a normalized memory position to pixels. For example, 0.5×10000=5000,
                    // minus offset 4000, times width 1000, divided by span 2000 gives 500. The
                    // flag is consumed here.
                    MarkerA.X1 = (MSO.refPositionInTheMemoryNormalized * MSO.memory - MSO.memoryOffset) * MSO.actualPlotterWidth / MSO.memorySpan;
                    MSO.refLinePositionMustChangeBeauseOfMini = false;
                }
                else
                {
                    MarkerA.X1 = mousePositionX;
                    // A mouse-placed position raises this public flag, telling code outside this
                    // control that the reference was moved here.
                    miniRefPositionMustChangeBecauseOfMouse = true;
                }
                refLineXPosition = MarkerA.X1;
                MarkerA.Y1 = 18;
                MarkerA.X2 = MarkerA.X1;
                MarkerA.Y2 = mouseGrid.Height - 4;
                mouseGrid.Children.Add(MarkerA);
                mouseGrid.Children.Add(labelRef);
                tMarkerACoordinates = MarkerA.X1;
                labelRef.Margin = new System.Windows.Thickness(MarkerA.X1 - 11, -7, 0, 0);
                // update compares this value on each tick to detect a reference position changed
                // elsewhere.
                previousrefPositionInTheMemoryNormalized = MSO.refPositionInTheMemoryNormalized;
                // A marker within 20 pixels of either plot edge is taken off the grid.
                if (refLineXPosition < 20 || refLineXPosition > MSOPlotter.plotterWidth - 20)
                {
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }
        }


        /// <summary>
        /// Redraws marker 1 at the pointer, publishes it as MSO.zoomOrigion and refreshes the
        /// readouts. verticalLine2 does the same for MSO.zoomEnd.
        /// </summary>
        void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = System.Windows.Media.Brushes.Gold;
            vertical1.StrokeThickness = 2;
            vertical1.X1 = mousePositionX;
            vertical1.Y1 = 12;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = mouseGrid.Height - 4;
            mouseGrid.Children.Add(vertical1);
            MSO.zoomOrigion = (int)vertical1.X1;
            refreshTimeLabels();
        }
        void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = System.Windows.Media.Brushes.Gold;
            vertical2.StrokeThickness = 2;
            vertical2.X1 = mousePositionX;
            vertical2.Y1 = 12;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = mouseGrid.Height - 4;
            mouseGrid.Children.Add(vertical2);
            MSO.zoomEnd = (int)vertical2.X1;
            refreshTimeLabels();
        }

        /// <summary>
        /// Places the markers at 20% and 70% of the grid width, for example at 200 and 700 for a
        /// width of 1000. It adds without removing, so it relies on addLinesAndLabels's guard to
        /// avoid adding them twice.
        /// </summary>
        void addVerticalLines()
        {
            vertical1.Stroke = System.Windows.Media.Brushes.Gold;
            vertical1.StrokeThickness = 2;
            vertical1.X1 = 0.2 * mouseGrid.Width;
            vertical1.Y1 = 12;
            vertical1.X2 = vertical1.X1;
            vertical1.Y2 = mouseGrid.Height - 4;
            MSO.zoomOrigion = (int)vertical1.X1;
            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = System.Windows.Media.Brushes.Gold;
            vertical2.StrokeThickness = 2;
            vertical2.X1 = 0.7 * mouseGrid.Width;
            vertical2.Y1 = 12;
            vertical2.X2 = vertical2.X1;
            vertical2.Y2 = mouseGrid.Height - 4;
            MSO.zoomEnd = (int)vertical2.X1;
            mouseGrid.Children.Add(vertical2);
            MSO.initialVerticalLinesAdded = true;
            refreshTimeLabels();
        }

        /// <summary>
        /// Takes the gold lines and all six readout labels off the grid and clears the added flag.
        /// update calls it on every tick while MSO.addMarkers is false.
        /// </summary>
        void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            mouseGrid.Children.Remove(labelTimeatMarker1);
            mouseGrid.Children.Remove(labelTimeatMarker2);
            mouseGrid.Children.Remove(labelDeltaTime);
            mouseGrid.Children.Remove(labelFreq);
            mouseGrid.Children.Remove(labelT1);
            mouseGrid.Children.Remove(labelT2);
            MSO.initialVerticalLinesAdded = false;
        }

        /// <summary>
        /// Runs on each timer.refresh tick. Resizing comes first, so the reference-marker blocks
        /// below can rebuild in the same tick, and the logic-reset block runs before the addMarkers
        /// check, so cleared markers return at their default positions.
        /// </summary>
        void update(Object o, EventArgs sender)
        {
            // Height is compared after truncation to int, matching how it is assigned below.
            if (mouseGrid.Width != MSO.actualPlotterWidth || mouseGrid.Height != (int)MSOPlotter.plotterHeight)
            {
                mouseGrid.Width = MSO.actualPlotterWidth;
                mouseGrid.Height = (int)MSOPlotter.plotterHeight;

                if (MSO.addMarkers == true)
                {
                    // A resize rebuilds the gold lines at 20%/70%, which drops any positions the
                    // user dragged.
                    removeVerticalLines();
                    addLinesAndLabels();
                }

                if (MSO.addRefMarker == true)
                {
                    // Clearing refMarkerIsAdded and raising the mini flag makes the block after
                    // next rebuild the marker from its memory position during this same tick.
                    refMarkerIsAdded = false;
                    MSO.refLinePositionMustChangeBeauseOfMini = true;
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }

            // Moves the marker when its normalized memory position has changed since addMarkerA
            // last ran, then moves labelRef to the end of the children again.
            if ((previousrefPositionInTheMemoryNormalized != MSO.refPositionInTheMemoryNormalized) && (MSO.addRefMarker == true))
            {
                MSO.refLinePositionMustChangeBeauseOfMini = true;
                addMarkerA();
                mouseGrid.Children.Remove(labelRef);
                mouseGrid.Children.Add(labelRef);

            }

            if ((MSO.addRefMarker == true) && (refMarkerIsAdded == false))
            {
                addMarkerA();
                mouseGrid.Children.Remove(labelRef);
                mouseGrid.Children.Add(labelRef);
            }

            // Takes the reference marker down once MSO turns it off.
            if ((MSO.addRefMarker == false) && (refMarkerIsAdded == true))
            {
                refMarkerIsAdded = false;
                mouseGrid.Children.Remove(MarkerA);
                mouseGrid.Children.Remove(labelRef);
            }


            // External request to reposition the reference from its memory position. The request
            // flag is cleared after use.
            if (MSO.refLineUpdateIsRequired == true)
            {
                MSO.refLinePositionMustChangeBeauseOfMini = true;
                addMarkerA();
                MSO.refLineUpdateIsRequired = false;
            }

            if ((MSO.updatemarkersInfo == true) && (MSO.initialVerticalLinesAdded == true))
            {
                refreshTimeLabels();
                MSO.updatemarkersInfo = false;
            }

            // Clears the markers. The addMarkers check below then rebuilds them at their defaults
            // if markers are still on.
            if (MSO.logicReset == true)
            {
                if (MSO.initialVerticalLinesAdded == true) removeVerticalLines();
                MSO.logicReset = false;
                MSO.initialVerticalLinesAdded = false;
            }


            if (MSO.addMarkers == true) addLinesAndLabels();
            else removeVerticalLines();

            // Zeroing both offsets and passing 0 sends calibrate just the calibration amount for
            // the current range.
            if (MSO.ch1OffsetResetMouse == true)
            {
                ch1Offset = 0;
                previousCh1Offset = 0;
                adjustCh1Position(0);
                MSO.ch1OffsetResetMouse = false;
            }

            if (MSO.ch2OffsetResetMouse == true)
            {
                ch2Offset = 0;
                previousCh2Offset = 0;
                adjustCh2Position(0);
                MSO.ch2OffsetResetMouse = false;
            }
        }

        /// <summary>
        /// The flag guard makes this cheap to call on every tick. The lines and labels are added
        /// only when they are absent.
        /// </summary>
        void addLinesAndLabels()
        {
            if (MSO.initialVerticalLinesAdded == false)
            {
                addVerticalLines();
                mouseGrid.Children.Add(labelTimeatMarker1);
                mouseGrid.Children.Add(labelTimeatMarker2);
                mouseGrid.Children.Add(labelDeltaTime);
                mouseGrid.Children.Add(labelFreq);
                mouseGrid.Children.Add(labelT1);
                mouseGrid.Children.Add(labelT2);
                MSO.initialVerticalLinesAdded = true;
                refreshTimeLabels();
            }
        }

        /// <summary>
        /// Makes the cursor readouts visible and sets the hand cursor. MouseLeave below hides them
        /// again.
        /// </summary>
        private void mouseGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
            dot.Foreground = System.Windows.Media.Brushes.Gold;
            time.Foreground = System.Windows.Media.Brushes.Gold;
        }

        private void mouseGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            dot.Foreground = System.Windows.Media.Brushes.Transparent;
            time.Foreground = System.Windows.Media.Brushes.Transparent;
        }

        /// <summary>
        /// Turns a pixel shift into an offset change: range×pixels/Ch1Height, doubled when ch1Gain1
        /// is set, halved when ch1Gain4 is set, then divided by ch1GainFactor. The change is
        /// accumulated onto previousCh1Offset and clamped to [-580, 600].
        /// </summary>
        void adjustCh1Position(int deltaVerticalMovement)
        {
            // Clears the pending shift so a later release does not apply it again.
            ch1SignalPositionShiftToAdjustOffset = 0;

            double adjustValue = OscilloscopeMouse.offsetDACAdjustmentRange * deltaVerticalMovement / MSOPlotter.Ch1Height;
            if (Oscilloscope.ch1Gain1 == true)
            {
                adjustValue = 2 * adjustValue;
            }
            if (Oscilloscope.ch1Gain4 == true)
            {
                adjustValue = adjustValue / 2;
            }
            adjustValue = adjustValue / Oscilloscope.ch1GainFactor;
            ch1Offset = previousCh1Offset + adjustValue;
            if (ch1Offset > 600) ch1Offset = 600;
            if (ch1Offset < -580) ch1Offset = -580;
            previousCh1Offset = ch1Offset;
            Oscilloscope.ch1PositionAdustValue = ch1Offset;

            // timeDiv below 5000 picks the standard calibration amounts, otherwise the
            // lower-sampling-rate set. V/div indices 0–2 use the Gain80 amount, 3–4 use Gain20,
            // and any other index uses Gain4.
            if (Oscilloscope.timeDiv < 5000)
            {
                if ((Oscilloscope.ch1VDivIndex == 0) || (Oscilloscope.ch1VDivIndex == 1) || (Oscilloscope.ch1VDivIndex == 2))
                    calibrate.adjustCh1Offset(Oscilloscope.ch1Gain80CalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
                else if ((Oscilloscope.ch1VDivIndex == 3) || (Oscilloscope.ch1VDivIndex == 4))
                    calibrate.adjustCh1Offset(Oscilloscope.ch1Gain20CalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
                else calibrate.adjustCh1Offset(Oscilloscope.ch1Gain4CalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
            }
            else
                if ((Oscilloscope.ch1VDivIndex == 0) || (Oscilloscope.ch1VDivIndex == 1) || (Oscilloscope.ch1VDivIndex == 2))
                calibrate.adjustCh1Offset(Oscilloscope.ch1Gain80LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
            else if ((Oscilloscope.ch1VDivIndex == 3) || (Oscilloscope.ch1VDivIndex == 4))
                calibrate.adjustCh1Offset(Oscilloscope.ch1Gain20LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
            else calibrate.adjustCh1Offset(Oscilloscope.ch1Gain4LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch1PositionAdustValue);
        }



        /// <summary>
        /// Same conversion, clamping and calibration choice as adjustCh1Position, using the channel
        /// 2 fields and Ch2Height.
        /// </summary>
        void adjustCh2Position(int deltaVerticalMovement)
        {
            ch2SignalPositionShiftToAdjustOffset = 0;

            double adjustValue = OscilloscopeMouse.offsetDACAdjustmentRange * deltaVerticalMovement / MSOPlotter.Ch2Height;
            if (Oscilloscope.ch2Gain1 == true)
            {
                adjustValue = 2 * adjustValue;
            }
            if (Oscilloscope.ch2Gain4 == true)
            {
                adjustValue = adjustValue / 2;
            }
            adjustValue = adjustValue / Oscilloscope.ch2GainFactor;
            ch2Offset = previousCh2Offset + adjustValue;
            if (ch2Offset > 600) ch2Offset = 600;
            if (ch2Offset < -580) ch2Offset = -580;
            previousCh2Offset = ch2Offset;
            Oscilloscope.ch2PositionAdustValue = ch2Offset;

            if (Oscilloscope.timeDiv < 5000)
            {
                if ((Oscilloscope.ch2VDivIndex == 0) || (Oscilloscope.ch2VDivIndex == 1) || (Oscilloscope.ch2VDivIndex == 2))
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain80CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                else if ((Oscilloscope.ch2VDivIndex == 3) || (Oscilloscope.ch2VDivIndex == 4))
                    calibrate.adjustCh2Offset(Oscilloscope.ch2Gain20CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
                else calibrate.adjustCh2Offset(Oscilloscope.ch2Gain4CalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
            }
            else
                if ((Oscilloscope.ch2VDivIndex == 0) || (Oscilloscope.ch2VDivIndex == 1) || (Oscilloscope.ch2VDivIndex == 2))
                calibrate.adjustCh2Offset(Oscilloscope.ch2Gain80LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
            else if ((Oscilloscope.ch2VDivIndex == 3) || (Oscilloscope.ch2VDivIndex == 4))
                calibrate.adjustCh2Offset(Oscilloscope.ch2Gain20LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
            else calibrate.adjustCh2Offset(Oscilloscope.ch2Gain4LowerSamplingRateCalAdjustmentAmount + Oscilloscope.ch2PositionAdustValue);
        }

        /// <summary>
        /// Requests a full garbage collection when the control is finalized.
        /// </summary>
        ~MSOmouse()
        {
            GC.Collect();
        }

        /// <summary>
        /// Sets the public flag only. This control never clears it.
        /// </summary>
        private void mouseGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseRighttButtonIsPressedDown = true;
        }

        /// <summary>
        /// Registers the same unsubscription from timer.refresh on window close as the
        /// constructor's Loaded handler.
        /// </summary>
        private  void unhookUpdateOnClose(object sender, System.Windows.RoutedEventArgs e)
        {


            Window window = Window.GetWindow(this);
            if (window != null)
                window.Closed += delegate {
                    timer.refresh -= new EventHandler(this.update);
                };
        }





        /// <summary>
        /// The two gold markers. These Line objects are reused and are only added to or removed
        /// from mouseGrid, never recreated after the constructor.
        /// </summary>
        System.Windows.Shapes.Line vertical1;
        System.Windows.Shapes.Line vertical2;
        System.Windows.Shapes.Line MarkerA;
        bool vLine1 = true;
        bool lineMarkerA = true;
        bool mouseDrag;

        bool ch1SignalOffsetDrag;
        bool ch2SignalOffsetDrag;
        /// <summary>
        /// Pointer position in flipped plot coordinates, clamped to the grid.
        /// </summary>
        double mousePositionX;
        double mousePositionY;
        double initialMouseYPosition;
        double initialXPositionOfTheMouse;
        double finalXPositionOfTheMouse;
        double previousrefPositionInTheMemoryNormalized;
        bool refMarkerIsAdded;
        double previousCh1Offset;
        double previousCh2Offset;


        /// <summary>
        /// Public static state read by other code: pan deltas are fractions of the plot size, and
        /// the marker coordinates are grid pixel X values.
        /// </summary>
        public static double initialYPositionOfTheMouse;
        public static double deltaXPosition = 0;
        public static double finalYPositionOfTheMouse;
        public static double deltaYPosition = 0;
        public static double mouseYPosition;
        public static double refLineXPosition;
        /// <summary>
        /// Accumulated channel offsets, kept within [-580, 600] by the adjust methods.
        /// </summary>
        public static double ch1Offset = 0;
        public static double ch2Offset = 0;
        public static bool mouseLeftButtonIsPressedDown = false;
        public static bool mouseLeftButtonIsReleased = false;
        public static bool mouseRighttButtonIsPressedDown = false;
        public static bool miniRefPositionMustChangeBecauseOfMouse = false;
        public static int ch1SignalPositionShiftToAdjustOffset = 0;
        public static int ch2SignalPositionShiftToAdjustOffset = 0;
        public static double t1Coordinates=0;
        public static double t2Coordinates=0;
        public static double tMarkerACoordinates = 0;

    }


}

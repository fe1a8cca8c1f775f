/*
 * Turns mouse activity over a square data-recorder display into cursor readouts, measurement
 * markers, channel zero offsets and scrolling. A left press looks for the nearest enabled marker
 * within 10 pixels and drags it. Failing that, vertical moves drag whichever channel's zero arrow
 * was pressed, and horizontal moves build a scroll distance that is committed on release. Hovering
 * shows a dot with the time and each channel's value at the cursor. A timer-driven update keeps
 * markers, colors and labels in step with flags on dataRecorder, Oscilloscope and
 * scopeMeasurements, and public static fields publish drag state, zero rows and offsets to other
 * code.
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
    public partial class dataRecorderMouse : UserControl
    {
        /// <summary>
        /// Set while a zero-position arrow is being dragged. The arrow press handlers raise it, and
        /// finishMouseProcess and makeTransparent clear it.
        /// </summary>
        public static bool DoffsetBeingChangedBymovingZeroArrow = false;
        /// <summary>
        /// Select which channel's arrow a vertical drag moves in Mouse_MouseMove. Each arrow press
        /// handler sets its own flag and clears the other, so at most one is set.
        /// </summary>
        public static bool ch1DataRecorderPositionMouseDrag = false;
        public static bool ch2DataRecorderPositionMouseDrag = false;
        /// <summary>
        /// Set on a press that grabs no marker, either because none is enabled or because the
        /// nearest is more than 10 pixels away. Cleared when a marker is grabbed.
        /// </summary>
        public static bool dataRecorderPositioningIsjustBegun = false;

        /// <summary>
        /// Published by adjustCh1Position/adjustCh2Position as minus the zero row's distance from
        /// mid-height, as a fraction of the height, times the channel range.
        /// </summary>
        public static double ch1DCOffset = 0;
        public static double ch2DCOffset = 0;

        /// <summary>
        /// Horizontal drag distance in pixels, measured from scrollInitialPoint. It is added to
        /// dataRecorder.scrollStartingPoint and zeroed on release.
        /// </summary>
        public static int mouseHorizontalMovement = 0;

        /// <summary>
        /// The two time markers span the full height. Their X1 is read for hit testing and for the
        /// delta time.
        /// </summary>
        private Line vertical1;
        private Line vertical2;

        /// <summary>
        /// Each channel has two voltage markers spanning the full width. Their Y1 is read for hit
        /// testing and for the voltage labels.
        /// </summary>
        private Line ch1Horizontal1;
        private Line ch1Horizontal2;
        private Line ch2Horizontal1;
        private Line ch2Horizontal2;

        private Line ch1DCPositionLine;
        private Line ch2DCPositionLine;

        /// <summary>
        /// Brushes for channel markers and labels, rebuilt from dataRecorder colors, or Transparent
        /// while the channel is off.
        /// </summary>
        private SolidColorBrush ch1Color;
        private SolidColorBrush ch2Color;

        /// <summary>
        /// Say which single marker the current drag moves. The press handler clears all six before
        /// it sets one.
        /// </summary>
        private bool vLine1;
        private bool vLine2;
        private bool ch1Line1;
        private bool ch1Line2;
        private bool ch2Line1;
        private bool ch2Line2;

        /// <summary>
        /// True from a press with at least one channel on until release, leave, or the cursor exits
        /// the active area.
        /// </summary>
        private bool mouseDrag;

        /// <summary>
        /// Record whether each marker group is currently in mouseGrid, so update adds or removes a
        /// group only when the matching dataRecorder flag changes.
        /// </summary>
        private bool verticalAdded;
        private bool ch2HorizontalAdded;
        private bool ch1HorizontalAdded;
        /// <summary>
        /// Set by adjustCh1Position/adjustCh2Position when the computed movement goes past its
        /// clamp. Mouse_MouseMove then discards vertical steps in that direction.
        /// </summary>
        private bool reachedCh1PositionMovemenLimitPositive;
        private bool reachedCh1PositionMovemenLimitNegative;
        private bool reachedCh2PositionMovemenLimitPositive;
        private bool reachedCh2PositionMovemenLimitNegative;

        /// <summary>
        /// True when the press grabbed a marker, so moves reposition that marker instead of an
        /// arrow or the scroll.
        /// </summary>
        private bool markerMove;

        /// <summary>
        /// False between a press and finishMouseProcess, so leaving the control mid-drag still
        /// finishes the drag.
        /// </summary>
        private bool positioningProcessIsFinished;
        /// <summary>
        /// Keeps Mouse_MouseLeave from hiding the labels again until a move inside the active area
        /// shows them.
        /// </summary>
        private bool transparentIsMade;

        private double previousVoltageRangeCh1;
        private double previousVoltageRangeCh2;
        /// <summary>
        /// Mouse_MouseMove stores window X and window Y minus 30 here. The press handler instead
        /// stores control-relative X and an upward-counting Y.
        /// </summary>
        private double mousePositionX;
        private double mousePositionY;
        private double previousCh1ProbeSetting;
        private double previousCh2ProbeSetting;
        /// <summary>
        /// Target rows for the marker methods, in control pixels. The mouse handlers set all four
        /// to the same cursor row; getScopeMeasurementsLines sets them from the scope lines.
        /// </summary>
        private double ch1Y1;
        private double ch1Y2;
        private double ch2Y1;
        private double ch2Y2;
        /// <summary>
        /// Target columns for the two time markers; the mouse handlers always set both to the
        /// cursor column.
        /// </summary>
        private double x1;
        private double x2;

        /// <summary>
        /// The initial positions are advanced after each move, so these hold the step since the
        /// last move, not the total since the press.
        /// </summary>
        private int deltaHorizontalMovement;
        private int deltaVerticalMovement;
        /// <summary>
        /// The first value is the top-margin ceiling for the zero arrows; the second is their left
        /// margin.
        /// </summary>
        private int channelsOffsetArrowsVerticalPositionLimit;
        private int channelsOffsetArrowsHorizontalPositionLimit;
        private int arrowsVerticalPositionLowerLimitFor2VPerDiv;
        /// <summary>
        /// Arrow row range enforced by update while a channel's volts-per-division index is 7.
        /// </summary>
        private int arrowsVerticalPositionUpperLimitFor2VPerDiv;

        private int midVertical;
        private int midHorizontal;
        private int ch1PreviousPosition;
        private int ch2PreviousPosition;
        /// <summary>
        /// Running arrow row per channel. Every vertical step is added to it, so it carries over
        /// from one drag to the next.
        /// </summary>
        private int ch1PreviousMousePosition;
        private int ch2PreviousMousePosition;
        /// <summary>
        /// Cursor at the last processed event. It is set on press, then advanced on every move in
        /// the arrow/scroll branch.
        /// </summary>
        private int mouseInitialYPosition;
        private int mouseInitialXPosition;

        /// <summary>
        /// Arrow travel since the last finished drag. It is published while dragging and zeroed in
        /// finishMouseProcess.
        /// </summary>
        public static int ch1DataRecorderMouseShift;
        public static int ch2DataRecorderMouseShift;

        /// <summary>
        /// Window X at press time; the scroll distance is always measured from it.
        /// </summary>
        private int scrollInitialPoint;

        /// <summary>
        /// Current arrow rows. The previous values are snapshotted at the end of each drag and act
        /// as the baseline for the shift fields.
        /// </summary>
        private int ch1ArrowPosition;
        private int ch2ArrowPosition;

        private int previousCh1ArrowPosition;
        private int previousCh2ArrowPosition;

        /// <summary>
        /// Last seen on/off and probe states. update compares them with Oscilloscope on each tick
        /// so that it reacts only to changes.
        /// </summary>
        private bool previousCh1On;
        private bool previousCh2On;
        private bool previousCh1VProbe;
        private bool previousCh2VProbe;
        private bool itIsOkayTofinishPositioning;

        /// <summary>
        /// Channel zero rows in control pixels, counted top-down. Labels compute a value as this
        /// row minus the target row, scaled by range over height.
        /// </summary>
        public static int ch1DataRecorderDCPosition;
        public static int ch2DataRecorderDCPosition;
        /// <summary>
        /// Press position published for other code: X relative to the control, Y flipped to count
        /// upward.
        /// </summary>
        public static int dataRecorderMouseHorizontalPosition;
        public static int dataRecorderMouseVerticalPosition;

        /// <summary>
        /// Sizes the control to a numData square and creates the eight marker lines once; they are
        /// reused, not recreated. It then wires the mouse handlers and the timer tick, and reset
        /// centers both channels.
        /// </summary>
        public dataRecorderMouse()
        {
            this.positioningProcessIsFinished      = true;
            this.previousVoltageRangeCh1           = 1.0;
            this.previousVoltageRangeCh2           = 1.0;
            this.channelsOffsetArrowsVerticalPositionLimit   = 510;
            this.channelsOffsetArrowsHorizontalPositionLimit = 490;
            this.arrowsVerticalPositionLowerLimitFor2VPerDiv = 64;
            this.arrowsVerticalPositionUpperLimitFor2VPerDiv = 458;
            this.midVertical       = SignalGenerator.halfNumData;
            this.midHorizontal     = SignalGenerator.halfNumData;

            this.previousCh1On     = true;
            
            InitializeComponent();
            // These are set after InitializeComponent so they replace any size from the markup.
            // The control must stay square because Mouse_MouseMove checks the vertical bound
            // against Width.
            this.Width             = SignalGenerator.numData;
            this.Height            = SignalGenerator.numData;

            this.vertical1         = new Line();  this.vertical2         = new Line();
            this.ch1Horizontal1    = new Line();  this.ch1Horizontal2    = new Line();       
            this.ch2Horizontal1    = new Line();  this.ch2Horizontal2    = new Line();

            this.ch1DCPositionLine = new Line();  this.ch2DCPositionLine = new Line();

            this.MouseMove         += new MouseEventHandler(Mouse_MouseMove);
            this.MouseLeave        += new MouseEventHandler(Mouse_MouseLeave);

            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Mouse_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Mouse_MouseLeftButtonUp);

            this.MouseEnter += new System.Windows.Input.MouseEventHandler(Mouse_MouseEnter);
            timer.refresh += new EventHandler(update);

            // Unsubscribes update from the timer when the host window closes, so ticks stop
            // reaching this control. A new delegate works for removal because delegates compare
            // equal by target and method.
            this.Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);

                if (window != null)
                {
                    window.Closed += (sender2, e2) =>
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };

            reset();
        }
        /// <summary>
        /// Returns both channels to mid-height and refreshes their colors. It then pushes the
        /// centered position through adjustCh1Position/adjustCh2Position; at mid-height the ratio
        /// is 0, so both offsets and position values come out as 0.
        /// </summary>
        private void reset()
        {
            resetCh1Position();
            resetCh2Position();

            getChannel1PositionArrowColor();
            getChannel2PositionArrowColor();

            getChannel1PositionArrowColor();
            getChannel2PositionArrowColor();

            previousVoltageRangeCh1 = Oscilloscope.ch1RangeInVolts;
            previousVoltageRangeCh2 = Oscilloscope.ch2RangeInVolts;

            // Set again after the resets so that the adjust calls work from exactly mid-height.
            ch1DataRecorderDCPosition = midVertical;
            ch2DataRecorderDCPosition = midVertical;

            adjustCh1Position();
            adjustCh2Position();
        }
        private void Mouse_MouseEnter(object sender, MouseEventArgs e)
        {
            // The override is global to the application, so makeTransparent has to restore the
            // arrow cursor when the pointer leaves.
            Mouse.OverrideCursor = Cursors.Hand;
        }
        /// <summary>
        /// Records the press point and picks what the drag will move: the nearest enabled marker,
        /// or otherwise an arrow or the scroll.
        /// </summary>
        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            positioningProcessIsFinished = false;

            // Window coordinates are shifted into the control's frame: 30 off Y here and 50 off
            // both axes below. Example: a press at window (300, 330) gives mouseInitialYPosition
            // 300, x1 250 and ch1Y1 250.
            mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            mouseInitialXPosition = (int)e.GetPosition(null).X;
            scrollInitialPoint    = mouseInitialXPosition;

            mousePositionX        = mouseInitialXPosition - 50;
            // Y is flipped to count upward from the bottom for the published vertical position.
            mousePositionY        = this.Height - mouseInitialYPosition + 41;

            // do this first, so mousePosition only gets set to legal coordinates
            //
            if (mousePositionX > this.Width - 1)
                mousePositionX = this.Width - 1;
            if (mousePositionX < 0)
                mousePositionX = 10;

            //doesn't remove line, and then updates them, just updates them
            //
            x1  = mouseInitialXPosition - 50;
            x2  = x1;

            ch1Y1 = mouseInitialYPosition - 50;
            ch1Y2 = ch1Y1;

            // Every channel's target row is the press row. Only the line chosen by the switch
            // below is redrawn, so the others stay where they were.
            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            dataRecorderMouseHorizontalPosition = (int)mousePositionX;
            dataRecorderMouseVerticalPosition   = (int)mousePositionY;

            // With both channels off, nothing is armed: mouseDrag stays false, so later moves
            // neither scroll nor move markers.
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                mouseDrag       = true;

                int i;
                int maxElementIndex;
                double maxElement;
                double[] absValuesOfDiffs;
                double mousePosX_x1_diff;
                double mousePosX_x2_diff;
                double ch1Y1_ch1HorizontalLine1_diff;
                double ch1Y2_ch1HorizontalLine2_diff;
                double ch2Y1_ch2HorizontalLine1_diff;
                double ch2Y2_ch2HorizontalLine2_diff;

                int numElements;

                numElements = 6;
                absValuesOfDiffs = new double[numElements];

                // Check all movable lines
                //
                mousePosX_x1_diff     = Math.Abs(mousePositionX - vertical1.X1);
                mousePosX_x2_diff     = Math.Abs(mousePositionX - vertical2.X1);

                ch1Y1_ch1HorizontalLine1_diff = Math.Abs(ch1Y1- ch1Horizontal1.Y1);
                ch1Y2_ch1HorizontalLine2_diff = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);

                ch2Y1_ch2HorizontalLine1_diff = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
                ch2Y2_ch2HorizontalLine2_diff = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);

                // Disabled groups get 1000000, so they can never be the nearest within the 10
                // pixel threshold.
                if (dataRecorder.measureTime)
                {
                    absValuesOfDiffs[0] = mousePosX_x1_diff;
                    absValuesOfDiffs[1] = mousePosX_x2_diff;
                }
                else
                {
                    absValuesOfDiffs[0] = 1000000;
                    absValuesOfDiffs[1] = 1000000;
                }
                if (dataRecorder.meausreVoltCh1)
                {
                    absValuesOfDiffs[2] = ch1Y1_ch1HorizontalLine1_diff;
                    absValuesOfDiffs[3] = ch1Y2_ch1HorizontalLine2_diff;
                }
                else
                {
                    absValuesOfDiffs[2] = 1000000;
                    absValuesOfDiffs[3] = 1000000;
                }
                if (dataRecorder.meausreVoltCh2)
                {
                    absValuesOfDiffs[4] = ch2Y1_ch2HorizontalLine1_diff;
                    absValuesOfDiffs[5] = ch2Y2_ch2HorizontalLine2_diff;
                }
                else
                {
                    absValuesOfDiffs[4] = 1000000;
                    absValuesOfDiffs[5] = 1000000;
                }
                // find minimum member
                //
                maxElementIndex = 0;
                // maxElement ends as the smallest distance, and a tie keeps the lower index.
                // Example: {1000000, 1000000, 4, 7, 1000000, 1000000} picks index 2 with distance
                // 4.
                maxElement = absValuesOfDiffs[maxElementIndex];

                for (i = 1; i < numElements; i++)
                {
                    if (absValuesOfDiffs[i] < maxElement)
                    {
                        maxElement      = absValuesOfDiffs[i];
                        maxElementIndex = i;
                    }
                }
                // This means that the mouse action is just initiated, but no movable marker has moved yet. This is necessary
                // because if an absurd value (1000000) is the limit of min function, the program adds the markers if mouse drag
                // is big for the first time, but those where not added. Therefore a program condition is checked separately that 
                // makes sure that those markers where not added.
                //
                if ((!dataRecorder.meausreVoltCh1 && !dataRecorder.meausreVoltCh2 && !dataRecorder.measureTime) || maxElement > 10)
                {
                    // A press more than 10 pixels from every enabled marker leaves markerMove
                    // false, so the drag goes to the arrows or the scroll instead.
                    dataRecorderPositioningIsjustBegun = true;
                    markerMove = false;
                }
                else
                {
                    dataRecorderPositioningIsjustBegun = false;
                    markerMove = true;
                }

                if (markerMove)
                {
                    this.ch1Line1 = false; this.ch1Line2 = false;
                    this.ch2Line1 = false; this.ch2Line2 = false;
                    this.vLine1   = false; this.vLine2   = false;  // don't allow two lines to be moved at once

                    // The grabbed line is redrawn at once so it jumps to the press point. Cases 0
                    // and 1 check measureTime again; for cases 2-5 the sentinel already keeps a
                    // disabled line from winning.
                    switch (maxElementIndex)
                    {
                        case 0:
                            if (dataRecorder.measureTime)  { vLine1 = true;  verticalLine1();  }
                            else { vLine1  = false; }
                            break;

                        case 1:
                            if (dataRecorder.measureTime) { vLine2  = true;  verticalLine2();  }
                            else { vLine2  = false; }
                            break;

                        case 2:
                            ch1Line1 = true; ch1HorizontalLine1();
                            break;

                        case 3:
                            ch1Line2 = true; ch1HorizontalLine2();
                            break;

                        case 4:
                            ch2Line1 = true; ch2HorizontalLine1();
                            break;

                        case 5:
                            ch2Line2 = true; ch2HorizontalLine2();
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Runs on every move. It advances arrow or scroll drags, moves the grabbed marker and
        /// redraws the hover readout; outside the active area it ends the drag and hides the
        /// readout.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            mousePositionX = e.GetPosition(null).X;
            mousePositionY = e.GetPosition(null).Y - 30;

            x1  = mousePositionX - 50;  x2  = x1;

            ch1Y1 = mousePositionY - 50;
            ch1Y2 = ch1Y1;

            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            // The active area runs from 52 to Width+48 on both axes, in window X and shifted
            // window Y. The vertical bound reuses Width, which only holds because the control is
            // square.
            if (mousePositionX > 52 && mousePositionX < this.Width + 48 && mousePositionY > 52 && mousePositionY < this.Width + 48)
            {
                transparentIsMade = false;
                Mouse.OverrideCursor = Cursors.Hand;

                // Handles arrow and scroll drags only; marker drags take the branch further down.
                if (markerMove == false && mouseDrag == true)
                {
                    // The reference point moves with each event, so each delta is the step since
                    // the last move, and the larger axis decides between arrow and scroll.
                    // Example: a step of (3, -8) moves an arrow up 8 pixels, while (9, 2) updates
                    // the scroll.
                    deltaVerticalMovement   = (int)mousePositionY - mouseInitialYPosition;
                    mouseInitialYPosition   = (int)mousePositionY;

                    deltaHorizontalMovement = (int)mousePositionX - mouseInitialXPosition;
                    mouseInitialXPosition   = (int)mousePositionX;

                    if (Math.Abs(deltaVerticalMovement) > Math.Abs(deltaHorizontalMovement))
                    {
                        if(ch1DataRecorderPositionMouseDrag == true)
                        {
                            // A step past a clamp is blocked in that direction only. The flags
                            // come from the last adjustCh1Position call, which runs when a drag
                            // finishes.
                            if (reachedCh1PositionMovemenLimitPositive == true && deltaVerticalMovement > 0)
                            {
                                ch1DataRecorderMouseShift = 0;
                                deltaVerticalMovement = 0;
                            }

                            if (reachedCh1PositionMovemenLimitNegative == true && deltaVerticalMovement < 0)
                            {
                                ch1DataRecorderMouseShift = 0;
                                deltaVerticalMovement = 0;
                            }

                            getChannel1ArrowPosition(deltaVerticalMovement);
                            // The shift is the arrow's total travel since the last finished drag,
                            // not just this step.
                            ch1DataRecorderMouseShift = ch1ArrowPosition - previousCh1ArrowPosition;

                            // The dragged arrow is drawn fully opaque and the other dimmed;
                            // finishMouseProcess restores both.
                            ch1ZeroPositionArrow.Opacity = 1.0;
                            ch2ZeroPositionArrow.Opacity = 0.5;
                        }

                        if(ch2DataRecorderPositionMouseDrag == true)
                        {
                            if (reachedCh2PositionMovemenLimitPositive == true && deltaVerticalMovement > 0)
                            {
                                ch2DataRecorderMouseShift = 0;
                                deltaVerticalMovement = 0;
                            }

                            if (reachedCh2PositionMovemenLimitNegative == true && deltaVerticalMovement < 0)
                            {
                                ch2DataRecorderMouseShift = 0;
                                deltaVerticalMovement = 0;
                            }

                            getChannel2ArrowPosition(deltaVerticalMovement);
                            ch2DataRecorderMouseShift = ch2ArrowPosition - previousCh2ArrowPosition;
                            ch1ZeroPositionArrow.Opacity = 0.5;
                            ch2ZeroPositionArrow.Opacity = 1.0;
                        }
                    }
                    else
                    {
                        // Measured from the press point, so this is the total horizontal drag. It
                        // only takes effect on release.
                        mouseHorizontalMovement   = (int)(mousePositionX - scrollInitialPoint);
                    }

                }
                
                // Marker drags follow the cursor using the x1 and ch1Y1 values computed above. The
                // else-if chain moves only one line.
                if(mouseDrag == true && markerMove == true)
                {
                  if (vLine1)                { verticalLine1(); } 
                  else if (vLine2)           { verticalLine2(); } 
                  else if (ch1Line1)         { ch1HorizontalLine1(); } 
                  else if (ch1Line2)         { ch1HorizontalLine2(); } 
                  else if (ch2Line1)         { ch2HorizontalLine1(); } 
                  else if (ch2Line2)         { ch2HorizontalLine2(); }
                }
                
                // Readout labels are shown only for channels that are on; the time label and the
                // dot need at least one channel on.
                if (Oscilloscope.ch1On == true)
                    ch1V.Foreground  = Brushes.Yellow;
                else
                    ch1V.Foreground  = Brushes.Transparent;

                if (Oscilloscope.ch2On == true)
                    ch2V.Foreground  = Brushes.SkyBlue;
                else
                    ch2V.Foreground  = Brushes.Transparent;

                if (Oscilloscope.ch1On == true || Oscilloscope.ch2On == true)
                {
                    time.Foreground = Brushes.Orange;
                    dot.Foreground  = Brushes.Orange;
                }
                else
                {
                    time.Foreground = Brushes.Transparent;
                    dot.Foreground = Brushes.Transparent;
                }
                
                if (Oscilloscope.ch1On == true)
                {
                    ch1V.Foreground = Brushes.Yellow;
                }
                else
                {
                    ch1V.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch2On == true)
                {
                    ch2V.Foreground = Brushes.SkyBlue;
                }
                else
                {
                    ch2V.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch1On == true || Oscilloscope.ch2On == true)
                {
                    time.Foreground = Brushes.Orange;
                    dot.Foreground = Brushes.Orange;
                }
                else
                {
                    time.Foreground = Brushes.Transparent;
                    dot.Foreground = Brushes.Transparent;
                }

                // Coordinates
                //
                int xCoor;
                int yCoor;
                int xOffset;
                int yOffset;
                string timeUnit;
                double showingTime;
                double ch1V_Value;
                double ch2V_Value;
                string ch1ProbeUnit;
                string ch2ProbeUnit;
                // xCoor is the cursor column in the control, and yCoor counts upward for the
                // bottom margins. Example: window (300, 330) gives xCoor 250 and yCoor 260, which
                // is 560 minus 300.
                xCoor    = (int)mousePositionX - 50;
                yCoor    = 560 - (int)mousePositionY;

                // Past the middle of the control, the labels move to the other side of the cursor
                // so they stay inside.
                if (xCoor > SignalGenerator.halfNumData) 
                    xOffset = 70;
                else 
                    xOffset = -10;

                if (yCoor > SignalGenerator.halfNumData) 
                    yOffset = -25;
                else 
                    yOffset = 25;

                // Labels are placed by left and bottom margins: time sits 15 pixels below channel
                // 1's row, and channel 2 sits 30 below it.
                time.Margin = new Thickness(xCoor - xOffset, 0, 0, yCoor + yOffset - 15);
                ch1V.Margin = new Thickness(xCoor - xOffset, 0, 0, yCoor + yOffset);
                ch2V.Margin = new Thickness(xCoor - xOffset, 0, 0, yCoor + yOffset - 30);
                dot.Margin  = new Thickness(xCoor - 13, 0, 0, yCoor - 44);

                timeUnit = " ms";
                // Cursor time in milliseconds: the width holds 10 divisions of
                // dataRecorder.timeDiv each, so one pixel is 10*timeDiv/numData. Example: timeDiv
                // 1000 and xCoor one past half of numData give 5000 ms, shown as 5.00 s.
                showingTime = 10 * (xCoor - 1) * ((double)dataRecorder.timeDiv / SignalGenerator.numData);

                // The ladder picks the largest unit the value exceeds: 86400000 ms per day,
                // 3600000 per hour, 60000 per minute and 1000 per second. Below 1 ms it switches
                // to microseconds, and below 0.001 ms to nanoseconds.
                if (showingTime > 86400000)
                {
                    showingTime = showingTime / 86400000; timeUnit = " day";
                }
                else if (showingTime > 3600000)
                {
                    showingTime = showingTime / 3600000; timeUnit = " hour";
                }
                else if (showingTime > 60000)
                {
                    showingTime = showingTime / 60000; timeUnit = " min.";

                }
                else if (showingTime > 1000)
                {
                    showingTime = showingTime / 1000; timeUnit = " s";

                }
                else if (showingTime > 1)
                {
                    timeUnit = " ms";

                }
                else if (showingTime > 0.001)
                {
                    showingTime = 1000 * showingTime; timeUnit = " us";
                }
                else         
                {
                    showingTime = 1000000  * showingTime; timeUnit = " ns";

                }


                // Value relative to the channel's zero arrow. (yCoor - Height) is minus the
                // cursor's top-down row, so the result is (zero row - cursor row) * range /
                // Height. Example: Height 500, range 10, zero row 250 and cursor row 200 give
                // 1.00.
                ch1V_Value  = (yCoor - this.Height + ch1DataRecorderDCPosition) * Oscilloscope.ch1RangeInVolts / this.Height;

                ch2V_Value  = ((yCoor - this.Height + ch2DataRecorderDCPosition)) * Oscilloscope.ch2RangeInVolts / this.Height;

                // Channels without a voltage probe are labeled in amperes.
                ch1ProbeUnit = "V";
                ch2ProbeUnit = "V";
                if (Oscilloscope.ch1VoltageProbe == false)
                    ch1ProbeUnit = "A";
                if (Oscilloscope.ch2VoltageProbe == false)
                    ch2ProbeUnit = "A";


                // Magnitudes under 1 are shown in thousandths with an m prefix, so 0.25 becomes
                // 250.00m.
                if (Math.Abs(ch1V_Value) >= 1)
                {
                    ch1V.Content = String.Format("{0:0.00}", ch1V_Value) + ch1ProbeUnit;
                }
                else
                {
                    ch1V.Content = ch1V.Content = String.Format("{0:0.00}", ch1V_Value * 1000) + "m" + ch1ProbeUnit;
                }

                if (Math.Abs(ch2V_Value) >= 1)
                {
                    ch2V.Content = String.Format("{0:0.00}", ch2V_Value) + ch2ProbeUnit;
                }
                else
                {
                    ch2V.Content = ch2V.Content = String.Format("{0:0.00}", ch2V_Value * 1000) + "m" + ch2ProbeUnit;
                }

                time.Content = String.Format("{0:0.00}", showingTime) + timeUnit;


                // Keeps the delta-time label in step with timeDiv while hovering.
                this.refreshTimeLabels();
            }
            else
            {
                // Leaving the active area only clears mouseDrag. The arrow flags stay set, so a
                // dragged arrow's offset is still applied at release or leave.
                mouseDrag = false;

                time.Foreground    = Brushes.Transparent;
                ch1V.Foreground    = Brushes.Transparent;
                ch2V.Foreground    = Brushes.Transparent;
                dot.Foreground     = Brushes.Transparent;
            }

        }
        /// <summary>
        /// Finishes a pending press before hiding the readout, so an arrow drag that exits the
        /// control still applies its offset.
        /// </summary>
        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (positioningProcessIsFinished == false)
                finishMouseProcess();

            if (transparentIsMade == false)
                makeTransparent();
        }
        /// <summary>
        /// Restores the global cursor, clears all drag flags and hides the readout.
        /// transparentIsMade prevents repeating this on later leaves.
        /// </summary>
        private void makeTransparent()
        {
            Mouse.OverrideCursor = Cursors.Arrow;

            DoffsetBeingChangedBymovingZeroArrow = false;
            ch1DataRecorderPositionMouseDrag = false;
            ch2DataRecorderPositionMouseDrag = false;
            mouseDrag = false;

            time.Foreground   = Brushes.Transparent;
            ch1V.Foreground   = Brushes.Transparent;
            ch2V.Foreground   = Brushes.Transparent;
            dot.Foreground    = Brushes.Transparent;

            transparentIsMade = true;
        }
        /// <summary>
        /// Commits the horizontal drag. Example: a start of 100 and a drag of -40 give 60. Zeroing
        /// mouseHorizontalMovement keeps a later press with no horizontal move from adding the
        /// distance again.
        /// </summary>
        private void Mouse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            finishMouseProcess();
            dataRecorder.scrollStartingPoint = mouseHorizontalMovement + dataRecorder.scrollStartingPoint;
            mouseHorizontalMovement = 0;
        }
        /// <summary>
        /// Ends any drag. It applies the new position only for the arrow that was dragged, clears
        /// the flags, and snapshots both arrow rows so the next drag's shift starts from zero.
        /// </summary>
        private void finishMouseProcess()
        {
            // Shifts describe only a drag in progress, so they return to zero here.
            ch1DataRecorderMouseShift = 0;
            ch2DataRecorderMouseShift = 0;

            ch1ZeroPositionArrow.Opacity = 1.0;
            ch2ZeroPositionArrow.Opacity = 1.0;

            if (ch1DataRecorderPositionMouseDrag == true)
                adjustCh1Position();
            if(ch2DataRecorderPositionMouseDrag == true)
                adjustCh2Position();

            DoffsetBeingChangedBymovingZeroArrow = false;
            ch1DataRecorderPositionMouseDrag = false;
            ch2DataRecorderPositionMouseDrag = false;
 
            mouseDrag = false;
            markerMove = false;
   
            // The snapshot becomes the baseline for the shift fields during the next drag.
            previousCh1ArrowPosition = ch1ArrowPosition;
            previousCh2ArrowPosition = ch2ArrowPosition;
            positioningProcessIsFinished = true;
        }
        /// <summary>
        /// Redraws time marker 1 at x1 over the full height. The remove comes first because WPF
        /// throws when an element that already has a parent is added again; removing a child that
        /// is not present does nothing.
        /// </summary>
        private void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Add(vertical1);

            // Delta time is recomputed after every move of either time marker.
            this.refreshTimeLabels();
        }
        private void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Add(vertical2);

            this.refreshTimeLabels();
        }
        /// <summary>
        /// Redraws channel 1 marker 1 at row ch1Y1 across the full width and places its value label
        /// 22 pixels above it.
        /// </summary>
        private void ch1HorizontalLine1()
        {
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = ch1Color; 
            ch1Horizontal1.StrokeThickness = 1; 
            ch1Horizontal1.Y1 = ch1Y1; 
            ch1Horizontal1.X1 = 0; 
            ch1Horizontal1.Y2 = ch1Y1;
            ch1Horizontal1.X2 = this.Width;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal1);

            refreshCh1Voltlabels();
        }
        /// <summary>
        /// Same as ch1HorizontalLine1 for the second channel 1 marker, at row ch1Y2.
        /// </summary>
        private void ch1HorizontalLine2()
        {
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = ch1Color; 
            ch1Horizontal2.StrokeThickness = 1; 
            ch1Horizontal2.Y1 = ch1Y2; 
            ch1Horizontal2.X1 = 0; 
            ch1Horizontal2.Y2 = ch1Y2;
            ch1Horizontal2.X2 = this.Width;
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal2);
            
            refreshCh1Voltlabels();
        }
        /// <summary>
        /// Recomputes channel 1 marker values only while channel 1 voltage measurement is on;
        /// otherwise the labels keep their last text.
        /// </summary>
        private void refreshCh1Voltlabels()
        {
            if (dataRecorder.meausreVoltCh1)
            {
                string deltaVoltage1;
                string line1Voltage1;
                string line2Voltage1;
                double line1Voltage;
                double line2Voltage;
                double diff;
                string voltageUnit;

                voltageUnit = "V";
                if (Oscilloscope.ch1VoltageProbe == false)
                    voltageUnit = "A";

                // Delta V uses only the two marker rows, so moving the zero arrow does not change
                // it.
                diff          = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1);

                // Values are measured from the zero row, and rows above the arrow (smaller Y) give
                // positive values. Example: zero row 250, marker row 150, range 10 and Height 500
                // give 2.00V.
                line1Voltage  = ch1DataRecorderDCPosition - ch1Horizontal1.Y1; 
                line2Voltage  = ch1DataRecorderDCPosition - ch1Horizontal2.Y1;

                deltaVoltage1 = "";
                line1Voltage1 = "";
                line2Voltage1 = "";

                line1Voltage  = line1Voltage  * Oscilloscope.ch1RangeInVolts / this.Height;
                line2Voltage  = line2Voltage  * Oscilloscope.ch1RangeInVolts / this.Height;

                diff          = diff          * Oscilloscope.ch1RangeInVolts / this.Height;

                if (Math.Abs(line1Voltage) >= 1)
                    line1Voltage1 = String.Format("{0:0.00}", line1Voltage) + voltageUnit;
                else
                    line1Voltage1 = String.Format("{0:0.00}", line1Voltage * 1000) + "m" + voltageUnit;

                if (Math.Abs(line2Voltage) >= 1)
                    line2Voltage1 = String.Format("{0:0.00}", line2Voltage) + voltageUnit;
                else
                    line2Voltage1 = String.Format("{0:0.00}", line2Voltage * 1000) + "m" + voltageUnit;

                // Delta V follows the same milli rule, so 0.04 becomes 40.00m.
                if (Math.Abs(diff) >= 1)
                    deltaVoltage1 = "Delta V = " + String.Format("{0:0.00}", diff) + voltageUnit;
                else
                    deltaVoltage1 = "Delta V = " + String.Format("{0:0.00}", diff * 1000) + "m" + voltageUnit;

                deltaVoltCh1Label.Content = deltaVoltage1;
                ch1Line1Voltage.Content   = line1Voltage1;
                ch1Line2Voltage.Content   = line2Voltage1;
            }

        }
        /// <summary>
        /// Redraws channel 2 marker 1 at row ch2Y1 with channel 2's brush and places its label 22
        /// pixels above it.
        /// </summary>
        private void ch2HorizontalLine1()
        {
            mouseGrid.Children.Remove(ch2Horizontal1);
            ch2Horizontal1.Stroke = ch2Color; 
            ch2Horizontal1.StrokeThickness = 1; 
            ch2Horizontal1.Y1 = ch2Y1; 
            ch2Horizontal1.X1 = 0; 
            ch2Horizontal1.Y2 = ch2Y1;
            ch2Horizontal1.X2 = this.Width;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal1);

            refreshCh2Voltlabels();
        }
        private void ch2HorizontalLine2()
        {
            mouseGrid.Children.Remove(ch2Horizontal2);
            ch2Horizontal2.Stroke = ch2Color; 
            ch2Horizontal2.StrokeThickness = 1; 
            ch2Horizontal2.Y1 = ch2Y2; 
            ch2Horizontal2.X1 = 0; 
            ch2Horizontal2.Y2 = ch2Y2;
            ch2Horizontal2.X2 = this.Width;
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal2);

            refreshCh2Voltlabels();
        }
        /// <summary>
        /// Same computation as refreshCh1Voltlabels, using channel 2's zero row, range and probe
        /// type.
        /// </summary>
        private void refreshCh2Voltlabels()
        {
            if (dataRecorder.meausreVoltCh2)
            {
                string deltaVoltage2;
                string line1Voltage1;
                string line2Voltage1;
                double line1Voltage;
                double line2Voltage;
                double diff;
                string voltageUnit;

                voltageUnit = "V";
                if (Oscilloscope.ch2VoltageProbe == false)
                    voltageUnit = "A";

                diff          = Math.Abs(ch2Horizontal2.Y1 - ch2Horizontal1.Y1);

                line1Voltage  = ch2DataRecorderDCPosition - ch2Horizontal1.Y1; 
                line2Voltage  = ch2DataRecorderDCPosition - ch2Horizontal2.Y1;
   
                deltaVoltage2 = "";
                line1Voltage1 = "";
                line2Voltage1 = "";

                line1Voltage  = line1Voltage  * Oscilloscope.ch2RangeInVolts / this.Height;
                line2Voltage  = line2Voltage  * Oscilloscope.ch2RangeInVolts / this.Height;

                diff          = diff          * Oscilloscope.ch2RangeInVolts / this.Height;

                if (Math.Abs(line1Voltage) >= 1)
                {
                    line1Voltage1 = String.Format("{0:0.00}", line1Voltage) + voltageUnit;
                }
                else
                {
                    line1Voltage1 = String.Format("{0:0.00}", line1Voltage * 1000) + "m" + voltageUnit;
                }

                if (Math.Abs(line2Voltage) >= 1)
                {
                    line2Voltage1 = String.Format("{0:0.00}", line2Voltage) + voltageUnit;
                }
                else
                {
                    line2Voltage1 = String.Format("{0:0.00}", line2Voltage * 1000) + "m" + voltageUnit;
                }


                if (Math.Abs(diff) >= 1)
                {
                    deltaVoltage2 = "Delta V = " + String.Format("{0:0.00}", diff) + voltageUnit;
                }
                else
                {
                    deltaVoltage2 = "Delta V = " + String.Format("{0:0.00}", diff * 1000) + "m" + voltageUnit;
                }


                deltaVoltCh2Label.Content = deltaVoltage2;
                ch2Line1Voltage.Content   = line1Voltage1;
                ch2Line2Voltage.Content   = line2Voltage1;
            }
        }
        /// <summary>
        /// Places the time markers at one eighth and seven eighths of the width, so they start
        /// three quarters of the width apart. Example: a width of 512 gives 64 and 448.
        /// </summary>
        private void addVerticalLines()
        {
            vertical1.Stroke = Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = this.Width/8;
            vertical1.Y1 = 0;
            vertical1.X2 = this.Width/8;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 7 * this.Width/8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * this.Width/8;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Remove(vertical2);
            mouseGrid.Children.Add(vertical2);

            deltaTimeLabel.Foreground = Brushes.Orange;
            refreshTimeLabels();

            verticalAdded = true;
        }
        /// <summary>
        /// Channel 1's default rows are one third and two thirds of the height. Channel 2 uses
        /// quarters, so the two pairs start at different rows.
        /// </summary>
        private void AddCh1Horizontal()
        {
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1; ch1Horizontal1.Y1 = this.Height/3; ch1Horizontal1.X1 = 0; ch1Horizontal1.Y2 = this.Height/3; ch1Horizontal1.X2 = this.Width;
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1; ch1Horizontal2.Y1 = 2 * this.Height / 3; ch1Horizontal2.X1 = 0; ch1Horizontal2.Y2 = 2 * this.Height / 3; ch1Horizontal2.X2 = this.Width;
            mouseGrid.Children.Remove(ch1Horizontal2);
            mouseGrid.Children.Add(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = ch1Color;
            ch1Line1Voltage.Foreground = ch1Color;
            ch1Line2Voltage.Foreground = ch1Color;

            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);

            this.refreshCh1Voltlabels();

            ch1HorizontalAdded = true;
        }
        /// <summary>
        /// Channel 2 markers start at a quarter and three quarters of the height, with labels
        /// colored and placed like channel 1's.
        /// </summary>
        private void AddCh2Horizontal()
        {
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1; ch2Horizontal1.Y1 = this.Height / 4; ch2Horizontal1.X1 = 0; ch2Horizontal1.Y2 = this.Height / 4; ch2Horizontal1.X2 = this.Width;
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Add(ch2Horizontal1);

            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1; ch2Horizontal2.Y1 = 3 * this.Height / 4; ch2Horizontal2.X1 = 0; ch2Horizontal2.Y2 = 3 * this.Height / 4; ch2Horizontal2.X2 = this.Width;
            mouseGrid.Children.Remove(ch2Horizontal2);
            mouseGrid.Children.Add(ch2Horizontal2);

            deltaVoltCh2Label.Foreground = ch2Color;
            ch2Line1Voltage.Foreground = ch2Color;
            ch2Line2Voltage.Foreground = ch2Color;

            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);

            this.refreshCh2Voltlabels();

            ch2HorizontalAdded = true;
        }
        /// <summary>
        /// Hides channel 1's markers. The labels stay in the tree but turn transparent, and the
        /// flag lets update add the markers back later.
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
        /// Removes both time markers and hides the delta-time label until measureTime turns on
        /// again.
        /// </summary>
        private void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            deltaTimeLabel.Foreground = Brushes.Transparent;
            verticalAdded = false;
        }
        /// <summary>
        /// Delta time between the two time markers, using the same millisecond formula and unit
        /// ladder as the hover readout. Example: markers 100 pixels apart, timeDiv 10 and numData
        /// 500 give 20 ms.
        /// </summary>
        private void refreshTimeLabels()
        {
            string timeUnit;
            double showingTime;
            timeUnit = " ms";
            showingTime = 10 * Math.Abs(vertical1.X1 - vertical2.X1) * ((double)dataRecorder.timeDiv / SignalGenerator.numData);
            if (showingTime > 86400000)
            {
                showingTime = showingTime / 86400000; timeUnit = " day";
            }
            else if (showingTime > 3600000)
            {
                showingTime = showingTime / 3600000; timeUnit = " hour";
            }
            else if (showingTime > 60000)
            {
                showingTime = showingTime / 60000; timeUnit = " min.";

            }
            else if (showingTime > 1000)
            {
                showingTime = showingTime / 1000; timeUnit = " s";

            }
            else if (showingTime > 1)
            {
                timeUnit = " ms";

            }
            else if (showingTime > 0.001)
            {
                showingTime = 1000 * showingTime; timeUnit = " us";

            }
            else         
            {
                showingTime = 1000000  * showingTime; timeUnit = " ns";

            }

            deltaTimeLabel.Content = "Delta T = " + String.Format("{0:0.00}", showingTime) + timeUnit;

        }
        /// <summary>
        /// Converts channel 1's zero row into a position value for dataRecorder and a DC offset,
        /// then triggers recalibration.
        /// </summary>
        private void adjustCh1Position()
        {
            refreshCh1Voltlabels();

            // The ratio is the zero row's distance from mid-height as a fraction of the height: 0
            // at the middle, -0.5 at the top and +0.5 at the bottom.
            double movementRatio = (ch1DataRecorderDCPosition - 0.5 * this.Height) / this.Height;
            double processedMovement = movementRatio * 750;
            // The offset negates the ratio, so a zero row above the middle yields a positive
            // offset of up to half the range.
            ch1DCOffset = -movementRatio * Oscilloscope.ch1RangeInVolts;

            // Movement is doubled for Gain1, halved for Gain4, then divided by ch1GainFactor.
            // Example: a ratio of 0.25 gives 187.5, which becomes 375 with Gain1 and 187.5 after a
            // gain factor of 2.
            if (dataRecorder.ch1Gain1 == true)
                processedMovement = 2 * processedMovement;
            if (dataRecorder.ch1Gain4 == true)
                processedMovement = processedMovement / 2;

            processedMovement = processedMovement / Oscilloscope.ch1GainFactor;

            // The limit flags are taken before clamping, so they are set only when the value goes
            // past 600 or below -580. The value is then clamped to that range.
            if (processedMovement > 600)
                reachedCh1PositionMovemenLimitPositive = true;
            else
                reachedCh1PositionMovemenLimitPositive = false;
            if (processedMovement < -580)
                reachedCh1PositionMovemenLimitNegative = true;
            else
                reachedCh1PositionMovemenLimitNegative = false;


            if (processedMovement > 600)
                processedMovement = 600;
            if (processedMovement < -580)
                processedMovement = -580;

            // The clamped value is stored before changeGainsAndCalibrate is called.
            dataRecorder.ch1PositionAdustValue = processedMovement;

            dataRecorder.changeGainsAndCalibrate();
        }
        /// <summary>
        /// Same conversion as adjustCh1Position for channel 2, using its gains, gain factor and
        /// range.
        /// </summary>
        private void adjustCh2Position()
        {
            refreshCh2Voltlabels();

            double movementRatio = (ch2DataRecorderDCPosition - 0.5 * this.Height) / this.Height;
            double processedMovement = movementRatio * 750;
            ch2DCOffset = -movementRatio * Oscilloscope.ch2RangeInVolts;

            if (dataRecorder.ch2Gain1 == true)
                processedMovement = 2 * processedMovement;
            if (dataRecorder.ch2Gain4 == true)
                processedMovement = processedMovement / 2;

            processedMovement = processedMovement / Oscilloscope.ch2GainFactor;

            if (processedMovement > 600)
                reachedCh2PositionMovemenLimitPositive = true;
            else
                reachedCh2PositionMovemenLimitPositive = false;
            if (processedMovement < -580)
                reachedCh2PositionMovemenLimitNegative = true;
            else
                reachedCh2PositionMovemenLimitNegative = false;

            if (processedMovement > 600)
                processedMovement = 600;
            if (processedMovement < -580)
                processedMovement = -580;

            dataRecorder.ch2PositionAdustValue = processedMovement;

            dataRecorder.changeGainsAndCalibrate();
        }
        /// <summary>
        /// Rebuilds channel 1's brush from dataRecorder.ch1C, or uses Transparent while the channel
        /// is off, so the arrow and labels vanish with the channel. Labels are recolored only while
        /// the markers are shown. Recording previousCh1On stops update from calling this again
        /// until the state changes.
        /// </summary>
        private void getChannel1PositionArrowColor()
        {
            ch1Color = new System.Windows.Media.SolidColorBrush(dataRecorder.ch1C);
            
            if (Oscilloscope.ch1On == false)
                ch1Color = Brushes.Transparent;

            if (ch1HorizontalAdded)
            {
                deltaVoltCh1Label.Foreground = ch1Color;
                ch1Line1Voltage.Foreground   = ch1Color;
                ch1Line2Voltage.Foreground   = ch1Color;
            }

            ch1ZeroPositionArrow.Foreground  = ch1Color;

            previousCh1On = Oscilloscope.ch1On;
        }
        /// <summary>
        /// Channel 2 counterpart of getChannel1PositionArrowColor, driven by dataRecorder.ch2C and
        /// Oscilloscope.ch2On.
        /// </summary>
        private void getChannel2PositionArrowColor()
        {
            ch2Color = new System.Windows.Media.SolidColorBrush(dataRecorder.ch2C);

            if (Oscilloscope.ch2On == false)
                ch2Color = Brushes.Transparent;

            if (ch2HorizontalAdded)
            {
                deltaVoltCh2Label.Foreground = ch2Color;
                ch2Line1Voltage.Foreground   = ch2Color;
                ch2Line2Voltage.Foreground   = ch2Color;
            }
            
            ch2ZeroPositionArrow.Foreground  = ch2Color;

            previousCh2On = Oscilloscope.ch2On;
        }
        /// <summary>
        /// Adds a vertical step to the running channel 1 position and makes the result both the
        /// zero row and the arrow row. Only the drawn top margin is clamped: above 510 becomes 510
        /// and below 2 becomes 4, then 18 is subtracted. Example: a running 300 and a step of -20
        /// give row 280 and a margin of 262.
        /// </summary>
        private void getChannel1ArrowPosition(int deltaVerticalMovement)
        {
            int arrowPosition;

            arrowPosition = deltaVerticalMovement + ch1PreviousMousePosition;
            ch1DataRecorderDCPosition = arrowPosition;

            ch1PreviousMousePosition = arrowPosition;
            ch1ArrowPosition = arrowPosition;

            int lowestArrowPosition;
            lowestArrowPosition = ch1ArrowPosition;
            if (lowestArrowPosition > this.channelsOffsetArrowsVerticalPositionLimit)
                lowestArrowPosition = this.channelsOffsetArrowsVerticalPositionLimit;
            if (lowestArrowPosition < 2)
                lowestArrowPosition = 4;

            ch1ZeroPositionArrow.Margin = new Thickness(this.channelsOffsetArrowsHorizontalPositionLimit,  lowestArrowPosition - 18, 0,0);

            // Tells dataRecorder that channel 1's setting changed.
            dataRecorder.Dch1SettinghasChanged = true;
        }
        /// <summary>
        /// Channel 2 counterpart of getChannel1ArrowPosition, with the same margin clamp.
        /// </summary>
        private void getChannel2ArrowPosition(int deltaVerticalMovement)
        {
            int arrowPosition;

            arrowPosition = deltaVerticalMovement + ch2PreviousMousePosition;
            ch2DataRecorderDCPosition = arrowPosition;

            ch2PreviousMousePosition = arrowPosition;
            ch2ArrowPosition = arrowPosition;

            int lowestArrowPosition;
            lowestArrowPosition = ch2ArrowPosition;
            if (lowestArrowPosition > this.channelsOffsetArrowsVerticalPositionLimit)
                lowestArrowPosition = this.channelsOffsetArrowsVerticalPositionLimit;
            if (lowestArrowPosition < 2)
                lowestArrowPosition = 4;

            ch2ZeroPositionArrow.Margin = new Thickness(this.channelsOffsetArrowsHorizontalPositionLimit,  lowestArrowPosition - 18, 0,0);
            dataRecorder.Dch2SettinghasChanged = true;
        }
        /// <summary>
        /// Timer tick. It copies scope measurement lines when active, clamps arrows in the index 7
        /// range, and reacts to on/off, probe and color changes. It also applies pending position
        /// resets, shows or hides marker groups to match dataRecorder, and runs a full reset when
        /// one is requested.
        /// </summary>
        private void update(Object o, EventArgs sender)
        {
            
            if (scopeMeasurements.measurementsIsBeingDone == true)
                getScopeMeasurementsLines();

            //Display out of bound for 2v range 
            //

            // Index "7" corresponds to the 2V range, the issue is that when we are getting out of bound in 2V range, the range doesn't change
            // we need this to see within which boundaries can the nob move in 2V range.
            //
            if (Oscilloscope.ch1VDivIndex == 7)
            {
                // Only the drawn arrow row is clamped to 64..458; the zero row used for offsets
                // and labels keeps its dragged value.
                if (ch1ArrowPosition < this.arrowsVerticalPositionLowerLimitFor2VPerDiv)
                    ch1ArrowPosition = this.arrowsVerticalPositionLowerLimitFor2VPerDiv;
                if (ch1ArrowPosition > this.arrowsVerticalPositionUpperLimitFor2VPerDiv)
                    ch1ArrowPosition = this.arrowsVerticalPositionUpperLimitFor2VPerDiv;

                ch1ZeroPositionArrow.Margin = new Thickness(this.channelsOffsetArrowsHorizontalPositionLimit,  ch1ArrowPosition - 19, 0,0);
            }

            if (Oscilloscope.ch2VDivIndex == 7)
            {
                if (ch2ArrowPosition < this.arrowsVerticalPositionLowerLimitFor2VPerDiv)
                    ch2ArrowPosition = this.arrowsVerticalPositionLowerLimitFor2VPerDiv;
                if (ch2ArrowPosition > this.arrowsVerticalPositionUpperLimitFor2VPerDiv)
                    ch2ArrowPosition = this.arrowsVerticalPositionUpperLimitFor2VPerDiv;

                ch2ZeroPositionArrow.Margin = new Thickness(this.channelsOffsetArrowsHorizontalPositionLimit,  ch2ArrowPosition - 19, 0,0);

            }

            // Each check compares against the last seen state, so the work runs only when that
            // state changes.
            if (Oscilloscope.ch1On != previousCh1On)
                getChannel1PositionArrowColor();

            if (Oscilloscope.ch1ProbeSetting != previousCh1ProbeSetting || Oscilloscope.ch1VoltageProbe != previousCh1VProbe)
            {
                refreshCh1Voltlabels();
                previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
                previousCh1VProbe       = Oscilloscope.ch1VoltageProbe;
            }

            if (Oscilloscope.ch2On != previousCh2On)
                getChannel2PositionArrowColor();

            if (Oscilloscope.ch2ProbeSetting != previousCh2ProbeSetting || Oscilloscope.ch2VoltageProbe != previousCh2VProbe)
            {
                refreshCh2Voltlabels();
                previousCh2ProbeSetting = Oscilloscope.ch2ProbeSetting;
                previousCh2VProbe       = Oscilloscope.ch2VoltageProbe;
            }

            // A reset request is consumed here: the offset is recomputed from the current zero row
            // and the flag is cleared.
            if (dataRecorder.Dch1MousePositionReset == true)
            {
                adjustCh1Position();
                dataRecorder.Dch1MousePositionReset = false;
            }
            if (dataRecorder.Dch2MousePositionReset == true)
            {
                adjustCh2Position();
                dataRecorder.Dch2MousePositionReset = false;
            }

            // Removals run before additions, and each check pairs a dataRecorder flag with the
            // matching added flag, so a group is never added twice.
            if (dataRecorder.measureTime == false && verticalAdded == true)
                this.removeVerticalLines();

            if (dataRecorder.meausreVoltCh1 == false && ch1HorizontalAdded == true)
                this.removeCh1Horizontal();

            if (dataRecorder.meausreVoltCh2 == false && ch2HorizontalAdded == true)
                this.removeCh2Horizontal();

            if (dataRecorder.meausreVoltCh1 == true && ch1HorizontalAdded == false)
                this.AddCh1Horizontal();

            if (dataRecorder.meausreVoltCh2 == true && ch2HorizontalAdded == false)
                this.AddCh2Horizontal();

            if (dataRecorder.measureTime == true && verticalAdded == false)
                this.addVerticalLines();

            // While ColorPicker.coloringIsDone is false, both brushes are rebuilt on every tick so
            // color changes show as they are made.
            if (ColorPicker.coloringIsDone == false)
            {
                getChannel1PositionArrowColor();
                getChannel2PositionArrowColor();
            }

            // The flag is cleared after reset runs, so each request triggers one reset.
            if (dataRecorder.DRresetIsDone == true)
            {
                reset();
   
                dataRecorder.DRresetIsDone = false;
            }
        }
        /// <summary>
        /// Centers channel 1 by putting the zero row, running position and arrow at midVertical. It
        /// also clears the limit flags and any pending reset request.
        /// </summary>
        private void resetCh1Position()
        {
            ch1DataRecorderDCPosition = this.midVertical;
            
            ch1PreviousMousePosition = midVertical;
            
            mouseInitialYPosition    = midVertical;

            // A zero step draws the arrow at the centered row without moving it.
            getChannel1ArrowPosition(0);
            previousCh1ArrowPosition = midVertical - 19; // substract extra because getChannelArrowPosition -18;

            reachedCh1PositionMovemenLimitNegative = false;
            reachedCh1PositionMovemenLimitPositive = false;
            dataRecorder.Dch1MousePositionReset = false;
        }
        private void resetCh2Position()
        {
            ch2DataRecorderDCPosition = this.midVertical;

            ch2PreviousMousePosition = midVertical;
            mouseInitialYPosition    = midVertical;

            getChannel2ArrowPosition(0);
            previousCh2ArrowPosition = midVertical - 19;

            reachedCh2PositionMovemenLimitNegative = false;
            reachedCh2PositionMovemenLimitPositive = false;
            dataRecorder.Dch2MousePositionReset = false;
        }
        /// <summary>
        /// Arms a channel 2 arrow drag, but only while channel 2 is on. Clearing channel 1's flag
        /// ensures that only one arrow moves.
        /// </summary>
        private void ch2ZeroPositionArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Oscilloscope.ch2On == true)
            {
                ch1DataRecorderPositionMouseDrag     = false;
                ch2DataRecorderPositionMouseDrag     = true;
                DoffsetBeingChangedBymovingZeroArrow = true;
            }
        }
        /// <summary>
        /// Arms a channel 1 arrow drag while channel 1 is on, clearing channel 2's flag.
        /// </summary>
        private void ch1ZeroPositionArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Oscilloscope.ch1On == true)
            {
                ch2DataRecorderPositionMouseDrag = false;
                ch1DataRecorderPositionMouseDrag = true;
                DoffsetBeingChangedBymovingZeroArrow = true;
            }
        }
        /// <summary>
        /// Mirrors the scope's measurement lines onto this display. Scope positions count upward
        /// from the center, so each row is (halfNumData - position) * Height/numData. Example:
        /// halfNumData 256, position 100 and a scale of 1 (Height equals numData, as set in the
        /// constructor) give row 156.
        /// </summary>
        private void getScopeMeasurementsLines()
        {
            // Time markers are always taken from the scope here, so measureTime is forced on.
            dataRecorder.measureTime = true;

            double diffY, diffX;

            diffY = this.Height / SignalGenerator.numData;
            diffX = this.Width  / SignalGenerator.numData;

            if (scopeMeasurements.ch1VoltageMeasurements)
            {
                dataRecorder.meausreVoltCh1 = true;
                

                ch1Y1 = diffY * (-scopeMeasurements.ch1Line1VerticalPosition + SignalGenerator.halfNumData);
                ch1HorizontalLine1();

                ch1Y2 = diffY * (-scopeMeasurements.ch1Line2VerticalPosition + SignalGenerator.halfNumData);
                ch1HorizontalLine2();
            }
            else
            {
                // Turning a channel's measurement off also removes its markers immediately.
                dataRecorder.meausreVoltCh1 = false;
                removeCh1Horizontal();
                
            }

            if (scopeMeasurements.ch2VoltageMeasurements)
            {
                dataRecorder.meausreVoltCh2 = true;

                ch2Y1 = diffY * (-scopeMeasurements.ch2Line1VerticalPosition + SignalGenerator.halfNumData);
                ch2HorizontalLine1();

                ch2Y2 = diffY * (-scopeMeasurements.ch2Line2VerticalPosition + SignalGenerator.halfNumData);
                ch2HorizontalLine2();
            }
            else
            {
                dataRecorder.meausreVoltCh2 = false;
                removeCh2Horizontal();
            }

            // Time markers map scope columns by the width ratio, with no re-centering.
            x1 = diffX * scopeMeasurements.timeLine1HorizontalPosition;
            this.verticalLine1();

            x2 = diffX * scopeMeasurements.timeLine2HorizontalPosition;
            this.verticalLine2();
        }
        /// <summary>
        /// Finalizer that requests a garbage collection when this control is finalized.
        /// </summary>
        ~dataRecorderMouse() 
        { 
            GC.Collect(); 
        }
    }
}

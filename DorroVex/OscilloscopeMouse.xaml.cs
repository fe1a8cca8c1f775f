/*
 * Turns mouse input over the scope plot into control changes and on-screen readouts. A left press
 * either picks the nearest enabled measurement marker within 10 pixels or starts a positioning
 * drag. Mouse moves then apply per-event deltas to a channel zero arrow, the trigger-position
 * arrow, a trigger-level label or the picked marker, and releasing or leaving commits the result
 * through the adjust methods. Pixel rows and columns become volts, amps, times, distances and
 * frequencies using ranges and time bases in static fields of Oscilloscope, SignalGenerator,
 * dataRecorder and Menu, and offsets and trigger settings are written back into those statics. A
 * handler on timer.refresh polls flags raised elsewhere (resize, reset, loaded settings, source,
 * probe and volt-per-division changes) and brings arrows, labels and lines back in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO.Ports;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using CyUSB;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for OscilloscopeMouse.xaml
    /// </summary>
    public partial class OscilloscopeMouse : UserControl
    {
        /// <summary>
        /// Set on a left press when at least one channel is on. It is cleared on release, on leave
        /// and whenever the pointer leaves the plot area. Every drag branch in the move handlers
        /// checks it first, so once it is false nothing moves until the next press.
        /// </summary>
        public static bool mouseDrag = false;
        /// <summary>
        /// Trigger arrow column in pixels from the left edge. It is stored as the unclamped running
        /// sum of horizontal deltas, so it can lie past either edge while the drawn arrow stays
        /// inside the limits.
        /// </summary>
        public static int triggerArrowPosition = 256;
        /// <summary>
        /// The clamped trigger arrow column divided by
        /// Oscilloscope.decimationFactorDueToWindowResizing. It is recomputed on every trigger move
        /// and on resize. refreshTimeLabels declares a local with the same name, which hides this
        /// field inside that method.
        /// </summary>
        public static int triggerArrowPositionNormalized = 256;
        /// <summary>
        /// During a channel 1 drag, holds ch1ArrowPosition minus previousCh1ArrowPosition, that is,
        /// how far the arrow has moved since the last commit. It is set to 0 while the arrow is
        /// held at a DAC limit and by finishMouseProcess.
        /// </summary>
        public static int ch1MouseShift = 0;
        public static int ch2MouseShift = 0;
        /// <summary>
        /// Raised at the end of getTheAdjustmentsForTheWindowResizing so other readers know the
        /// overlay size changed. Nothing here clears it again.
        /// </summary>
        public static bool mouseGridSizeIsChanged = false;
        /// <summary>
        /// True from a click on either zero arrow until the gesture ends, whether by release, by
        /// leave or by makeTransparent.
        /// </summary>
        public static bool offsetBeingChangedBymovingZeroArrow = false;
        /// <summary>
        /// Read by getTriggerArrowPosition only while SignalGenerator.hardwareBasedTiming is set.
        /// At the negative limit rightward deltas are dropped, and at the positive limit leftward
        /// ones are. resetTriggerPosition clears both flags.
        /// </summary>
        public static bool reachedtriggerPositionMovementNegativeLimit = false;
        public static bool reachedtriggerPositionMovementPositiveLimit = false;
        /// <summary>
        /// Choose which channel a vertical drag moves. A click on a zero arrow sets one of them,
        /// and so does the xy branch of Mouse_MouseMove; finishMouseProcess and makeTransparent
        /// clear both.
        /// </summary>
        public static bool ch1PositionMouseDrag = false;
        public static bool ch2PositionMouseDrag = false;
        /// <summary>
        /// True after a press that did not land within 10 pixels of an enabled marker, meaning the
        /// press began an arrow or label drag rather than a marker move.
        /// </summary>
        public static bool positioningIsjustBegun = false;
        public static bool zoomSectionIsSelected = false;
        /// <summary>
        /// Running sum of every vertical delta applied to the channel 1 arrow, including those from
        /// resets and loaded settings. Nothing here ever sets it back to zero.
        /// </summary>
        public static int normalTriggerOffsetChangeUntilTriggerComesCh1 = 0;
        public static int normalTriggerOffsetChangeUntilTriggerComesCh2 = 0;
        /// <summary>
        /// Channel offset in volts derived by adjustCh1Position as -(DCPosition - Height/2)/Height
        /// times the channel range. Example: Height 512, position 384 and range 8 give -2.
        /// </summary>
        public static double ch1DCOffset = 0;
        public static double ch2DCOffset = 0;
        /// <summary>
        /// Scale from the offset fraction (-0.5 to 0.5 of the height) to DAC units before the gain
        /// corrections and the clamp to 600 / -580 are applied.
        /// </summary>
        public static double offsetDACAdjustmentRange = 750;
        /// <summary>
        /// Times at the left and right time markers, computed as column × Oscilloscope.timeDiv /
        /// Width. The smaller column is always assigned to zoomTime1.
        /// </summary>
        public static double zoomTime1;
        public static double zoomTime2;
        
        /// <summary>
        /// Which marker line a marker-move drag is carrying. The press handler clears all six flags
        /// and then sets at most one, and the move handler redraws only the first one found true.
        /// </summary>
        private bool vLine1 = false;
        private bool vLine2 = false;
        private bool ch1Line1 = false;
        private bool ch1Line2 = false;
        private bool ch2Line1 = false;
        private bool ch2Line2 = false;
        /// <summary>
        /// Set by a click on any trigger-level label when the trigger arrow is not being dragged.
        /// While it is set a press cannot become a marker move, and LabelTriggerLevel_MouseMove may
        /// then choose which label follows the pointer.
        /// </summary>
        private bool movingTriggerThreshold = false;
        /// <summary>
        /// Record whether the marker lines are currently children of mouseGrid, so update adds or
        /// removes each pair only once per state change.
        /// </summary>
        private bool verticalAdded = false;
        private bool ch2HorizontalAdded = false;
        private bool ch1HorizontalAdded = false;
        /// <summary>
        /// Marker lines are built once and reused. Each redraw removes the line from mouseGrid and
        /// adds it back with new coordinates.
        /// </summary>
        private System.Windows.Shapes.Line vertical1;
        private System.Windows.Shapes.Line vertical2;
        private System.Windows.Shapes.Line ch1Horizontal1;
        private System.Windows.Shapes.Line ch1Horizontal2;
        private System.Windows.Shapes.Line ch2Horizontal1;
        private System.Windows.Shapes.Line ch2Horizontal2;
        private System.Windows.Shapes.Line ch1DCPositionLine;
        private System.Windows.Shapes.Line ch2DCPositionLine;
        /// <summary>
        /// Channel brushes taken from Oscilloscope.ch1C / ch2C, or Transparent while that channel
        /// is off. They are used by the zero arrows, the marker lines and the marker labels.
        /// </summary>
        private SolidColorBrush ch1Color;
        private SolidColorBrush ch2Color;
        /// <summary>
        /// Set by adjustCh1Position / adjustCh2Position when the computed DAC value passed 600 or
        /// -580. They are only refreshed on commit, so during a drag they reflect the position at
        /// the previous release.
        /// </summary>
        private bool reachedCh1PositionMovemenLimitPositive = false;
        private bool reachedCh1PositionMovemenLimitNegative = false;
        private bool reachedCh2PositionMovemenLimitPositive = false;
        private bool reachedCh2PositionMovemenLimitNegative = false;
        /// <summary>
        /// False between a left press and the commit, which lets Mouse_MouseLeave finish a gesture
        /// the user abandoned by leaving the control.
        /// </summary>
        private bool positioningProcessIsFinished = true;
        /// <summary>
        /// Set after makeTransparent runs so a repeated leave does nothing. It is cleared by the
        /// next move inside the plot area.
        /// </summary>
        private bool transparentIsMade = false;

        /// <summary>
        /// Rows of the channel zero arrows in pixels from the top. midVertical stands for zero
        /// offset, and rows below it give a positive DAC value in adjustCh1Position /
        /// adjustCh2Position.
        /// </summary>
        public static int ch1DCPosition;
        public static int ch2DCPosition;
        public static int triggerPosition;
        /// <summary>
        /// Rows of the two trigger-level labels in pixels from the top. The A label is only shown
        /// while Oscilloscope.trigIndex is 3.
        /// </summary>
        public static int triggerLevelPosition;
        public static int triggerLevelPositionA;
        /// <summary>
        /// Set on press, horizontally from the left and vertically measured upward from the bottom.
        /// getMousePointerData declares locals with the same names that hide these fields.
        /// </summary>
        public static int mouseHorizontalPosition;
        public static int mouseVerticalPosition;
        /// <summary>
        /// Tracks whether the trigger arrow and label were recoloured after both channels went off,
        /// so the colours are restored only once when a channel comes back.
        /// </summary>
        private bool triggerColorIsOn = true;
        private bool markerMove = false;
        /// <summary>
        /// Recomputed on every timer tick as (xy and channel 1 voltage measurement) or time
        /// measurement. It enables the two vertical markers.
        /// </summary>
        private bool addVeticalMarkers = false;
        private bool triggerLevelLabel = false;
        private bool triggerLevelLabelA = false;
        /// <summary>
        /// Last threshold sent by updateTriggerThreshold. It is compared with the raw threshold,
        /// before the -8 offset and the clamp, so the device is only updated when the label row
        /// actually changes.
        /// </summary>
        private double previousTriggerThreshold = 0;
        private double previousVoltageRangeCh1 = 1;
        private double previousVoltageRangeCh2 = 1;
        private double previousTriggerVoltage = 1;
        /// <summary>
        /// Trigger voltage of the active source. ch1TriggerVoltage and ch2TriggerVoltage stash the
        /// value of the inactive channel and are swapped in update when the source changes.
        /// </summary>
        private double triggerVoltage;
        private double ch1TriggerVoltage = 0;
        private double ch2TriggerVoltage = 0;
        /// <summary>
        /// Subtracted from an arrow's row when setting its top margin.
        /// </summary>
        private int offsetArrowsShiftForProperPositioning = 16;
        /// <summary>
        /// Position limits for arrows and labels. These starting values are replaced on every
        /// resize by Height - 2, Width - 22, Width - 2, Height - 22, Height / 8 and 7 * Height / 8.
        /// </summary>
        private int channelsOffsetArrowsVerticalPositionLimit = 510;
        private int channelsOffsetArrowsHorizontalPositionLimit = 490;
        private int triggerPointHorizontalPositionLimit = 510;
        private int triggerPointVerticalPositionLimit = 490;
        private int triggerLeveltVerticalPositionLimit = 510;
        private int arrowsVerticalPositionLowerLimitFor2VPerDiv = 64;
        private int arrowsVerticalPositionUpperLimitFor2VPerDiv = 458;
        /// <summary>
        /// Centre row and column used as the reset position. They start at
        /// SignalGenerator.halfNumData and are recomputed as half the new height and width on
        /// resize.
        /// </summary>
        private int midVertical = SignalGenerator.halfNumData;
        private int midHorizontal = SignalGenerator.halfNumData; 
        private int positionOfTheT = SignalGenerator.halfNumData;
        private int positionOfTheTA = SignalGenerator.halfNumData;
        /// <summary>
        /// Trigger column at the last adjustTriggerPosition. Mouse_MouseMove commits again only
        /// once the drag has moved more than 2 pixels away from it.
        /// </summary>
        private int triggerPreviousPosition = 0;
        private int triggerLevellabelPreviousPosition = 0;
        private int triggerLevellabelPreviousPositionA = 0;
        private int previousTrigIndex = 0;
        private int previousTimeIndex = 0;
        private int previousTime = 0;
        private double mousePositionX;
        private double mousePositionY;
        private int ch1PreviousMousePosition;
        private int ch2PreviousMousePosition;
        private int triggerPreviousMousePosition;
        private int triggerLevellabelPreviousMousePosition;
        private int triggerLevellabelPreviousMousePositionA;
        private int mouseInitialYPosition;
        private int mouseInitialXPosition;
        private double ch1Y1 = 0;
        private double ch1Y2 = 0;
        private double ch2Y1 = 0;
        private double ch2Y2 = 0;
        private double x1 = 0;
        private double x2 = 0;
        private int ch1ArrowPosition;
        private int ch2ArrowPosition;
        private int triggerLevelLabelPosition = 0;
        private int triggerLevelLabelPositionA = 0;
        /// <summary>
        /// Sentinel that can never equal a real index, so the first volt-per-division comparison in
        /// update always reports a change.
        /// </summary>
        private int previousCh1VoltPerDivIndex = -10000;
        private int previousCh2VoltPerDivIndex = -10000;
        /// <summary>
        /// Press column used in logger mode. The scroll distance is measured from this fixed point
        /// rather than accumulated per event.
        /// </summary>
        private int scrollInitialPoint = 0;
        /// <summary>
        /// Logger scroll distance of the current drag. A release adds it to
        /// dataRecorder.scrollStartingPoint and sets it back to 0.
        /// </summary>
        public static int mouseHorizontalMovement = 0;
        /// <summary>
        /// Arrow positions at the last commit. The per-channel mouse shift and the trigger
        /// comparisons are measured against them.
        /// </summary>
        private int previousCh1ArrowPosition;
        private int previousCh2ArrowPosition;
        private int previousTriggerArrowPosition;
        private int previousTriggerLevelPosition;
        private int previousTriggerLevelPositionA;
        private bool triggerMouseDrag = false;
        private int deltaHorizontalMovement;
        private int deltaVerticalMovement;
        /// <summary>
        /// Last seen channel and probe states. update compares them each tick and redoes the
        /// colours or labels only when one differs.
        /// </summary>
        private bool previousCh1On = true;
        private bool previousCh2On = false;
        private double previousCh1ProbeSetting = 0;
        private double previousCh2ProbeSetting = 0;
        private bool previousCh1VProbe = false;
        private bool previousCh2VProbe = false;
        
        /// <summary>
        /// Sizes the overlay and its trigger labels to a square of SignalGenerator.numData pixels,
        /// creates the reusable lines, hooks the mouse handlers and the timer tick, and finally
        /// calls reset to place arrows and labels at their default positions.
        /// </summary>
        public OscilloscopeMouse()
        {
            InitializeComponent();
           
            this.Width = SignalGenerator.numData;
            this.Height = SignalGenerator.numData;
            
            this.LabelTriggerLevel.Height = SignalGenerator.numData;
            this.LabelTriggerLevelTheT.Height = SignalGenerator.numData;
            this.LabelTriggerLevelA.Height = SignalGenerator.numData;
            this.LabelTriggerLevelTheTA.Height = SignalGenerator.numData;
            
            vertical1 = new System.Windows.Shapes.Line();
            vertical2 = new System.Windows.Shapes.Line();
            ch1Horizontal1 = new System.Windows.Shapes.Line();
            ch1Horizontal2 = new System.Windows.Shapes.Line();
            ch2Horizontal1 = new System.Windows.Shapes.Line();
            ch2Horizontal2 = new System.Windows.Shapes.Line();
            ch1DCPositionLine = new System.Windows.Shapes.Line();
            ch2DCPositionLine = new System.Windows.Shapes.Line();

            this.MouseMove += new MouseEventHandler(this.Mouse_MouseMove);
            this.MouseLeave += new MouseEventHandler(this.Mouse_MouseLeave);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.Mouse_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(this.Mouse_MouseLeftButtonUp);
            this.MouseEnter += new MouseEventHandler(this.Mouse_MouseEnter);

            // update runs on every timer.refresh from now on. Removing it with a new delegate
            // works because C# delegate equality compares both target and method.
            timer.refresh += new System.EventHandler(update);

            // The lookup is deferred to Loaded so the control sits in its window's tree when
            // GetWindow searches for it. If no window is found the tick stays subscribed.
            this.Loaded += (sender, e) =>
            {
                Window windo;

                windo = System.Windows.Window.GetWindow(this);
                if (windo != null)
                    windo.Closed += delegate(object sender2, EventArgs e2)
                    {
                        timer.refresh -= new System.EventHandler(update);
                    };
            };

            // reset must come last because it draws through the lines and labels that were just
            // created.
            reset();
        }

        /// <summary>
        /// Does the same Closed hook-up as the Loaded lambda in the constructor, and has a
        /// routed-event signature. Each call adds another Closed handler.
        /// </summary>
        private void unhookUpdateOnClose(object sender, RoutedEventArgs e)
        {
            Window windo;

            windo = System.Windows.Window.GetWindow(this);
            if (windo != null)
                windo.Closed += delegate(object sender2, EventArgs e2)
                {
                    timer.refresh -= new System.EventHandler(update);
                };
        }

        /***************************************************************/
        private void reset()
        {
            // Returning to the sentinels makes the next change check in update re-send the
            // threshold, and the stored trigger voltages start again from 0.
            previousCh1VoltPerDivIndex = -10000;
            previousCh2VoltPerDivIndex = -10000;
            triggerVoltage = 0;
            ch1TriggerVoltage = 0;
            ch2TriggerVoltage = 0;

            // Order matters: the channel resets may already re-centre the trigger labels when
            // trigIndex is 1, 2 or 3, and the calls that follow re-centre them again
            // unconditionally.
            resetCh1Position();
            resetCh2Position();
            resetTriggerPosition();
            resetTriggerLevelLabelPosition();
            resetTriggerLevelLabelPositionA();
            
            getChannel1PositionArrowColor();
            getChannel2PositionArrowColor();
            gettriggerPositionArrowColor();
            gettriggerLevelLabelColor();
            getChannel1PositionArrowColor();
            getChannel2PositionArrowColor();
            // The second trigger label starts detached from mouseGrid. update adds it back only
            // when trigIndex changes to 3.
            mouseGrid.Children.Remove(this.LabelTriggerLevelTheTA);
            mouseGrid.Children.Remove(this.LabelTriggerLevelA);

            previousVoltageRangeCh1 = Oscilloscope.ch1RangeInVolts;
            previousVoltageRangeCh2 = Oscilloscope.ch1RangeInVolts;

            // Both channels return to zero offset, and adjustCh1Position / adjustCh2Position then
            // push that centred offset to the hardware through changeGainsAndCalibrate.
            ch1DCPosition = midVertical;
            ch2DCPosition = midVertical;
            previousCh1ArrowPosition = ch1ArrowPosition;
            previousCh2ArrowPosition = ch2ArrowPosition;
            triggerLevellabelPreviousMousePosition = midVertical;
            adjustCh1Position();
            adjustCh2Position();
            updateTriggerThreshold();
            // Cleared after the label resets above have used Oscilloscope.triglevelFromAutoset, so
            // later resets centre the labels instead.
            Oscilloscope.autoSetIsCalling = false;
           

        }

        /// <summary>
        /// Shows the hand cursor on entry. MouseLeave restores the arrow cursor through
        /// makeTransparent.
        /// </summary>
        private void Mouse_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }
        /***************************************************************/
        private void Mouse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Opens a gesture that finishMouseProcess closes, either on release or when the
            // pointer leaves first.
            positioningProcessIsFinished = false;
            // Positions come from GetPosition(null), which is relative to the window root. The
            // fixed offsets move them into plot coordinates, and the same -30 is applied in the
            // move handler so the deltas match.
            mouseInitialYPosition = (int)(e.GetPosition(null).Y - 30);
            mouseInitialXPosition = (int)e.GetPosition(null).X;
            scrollInitialPoint = mouseInitialXPosition;

            mousePositionX = (double)mouseInitialXPosition - 50;
            // Flipped so the vertical value grows upward from the bottom. Example: Height 512 and
            // a corrected Y of 300 give 253.
            mousePositionY = this.Height + 41 - (double)mouseInitialYPosition;

            // Clamps the column into the plot. Note that a column below 0 becomes 10, not 0.
            if (mousePositionX > this.Width - 1)
            {
                mousePositionX = this.Width - 1;
            }
            if (mousePositionX < 0)
            {
                mousePositionX = 10;
            }

            // All candidate marker positions start at the press point, so whichever marker is
            // picked jumps to where the user clicked.
            x1 = (double)mouseInitialXPosition - 50;
            x2 = x1;

            ch1Y1 = (double)mouseInitialYPosition - 50;
            ch1Y2 = ch1Y1;

            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            mouseHorizontalPosition = (int)mousePositionX;
            mouseVerticalPosition = (int)mousePositionY;

            // With both channels off there is nothing to measure or position, so the press starts
            // no drag at all.
            if (Oscilloscope.ch1On || Oscilloscope.ch2On)
            {
                mouseDrag = true;
                int numberOfChoices = 6;
                double[] distance;
                distance = new double[numberOfChoices];
                double distVert1;
                double distVert2;
                double ch1DstHrz1;
                double ch1DstHrz2;
                double ch2DstHrz1;
                double ch2DstHrz2;

                // Vertical markers are compared by column and horizontal markers by row, giving
                // one pixel distance for each of the six possible markers.
                distVert1 = Math.Abs(mousePositionX - vertical1.X1);
                distVert2 = Math.Abs(mousePositionX - vertical2.X1);
                ch1DstHrz1 = Math.Abs(ch1Y1 - ch1Horizontal1.Y1);
                ch1DstHrz2 = Math.Abs(ch1Y2 - ch1Horizontal2.Y1);
                ch2DstHrz1 = Math.Abs(ch2Y1 - ch2Horizontal1.Y1);
                ch2DstHrz2 = Math.Abs(ch2Y2 - ch2Horizontal2.Y1);

                // Disabled markers get a distance of 1000000, which can never win the search below
                // nor pass the 10-pixel test.
                if (addVeticalMarkers == false)
                {
                    distance[0] = 1000000;
                    distance[1] = 1000000;
                }
                else
                {
                    distance[0] = distVert1;
                    distance[1] = distVert2;
                }

                if (Oscilloscope.meausreVoltCh1 && !Oscilloscope.xy)
                {
                    distance[2] = ch1DstHrz1;
                    distance[3] = ch1DstHrz2;
                }
                else
                {
                    distance[2] = 1000000;
                    distance[3] = 1000000;
                }
                
                if (Oscilloscope.meausreVoltCh2)
                {
                    distance[4] = ch2DstHrz1;
                    distance[5] = ch2DstHrz2;
                }
                else
                {
                    distance[4] = 1000000;
                    distance[5] = 1000000;
                }

                // Linear search for the smallest distance. Ties keep the lower index. Example:
                // {1000000, 1000000, 4, 12, 1000000, 1000000} picks index 2, the first channel 1
                // line.
                int minIndex = 0;
                double minDist = distance[minIndex];

                for (int k = 1; k < numberOfChoices; k++)
                {
                    if (distance[k] < minDist)
                    {
                        minDist = distance[k];
                        minIndex = k;
                    }

                }

                // && binds tighter than ||, so this reads (no voltage markers in use and no
                // vertical markers) or the nearest marker is more than 10 pixels away. Either way
                // the press becomes a positioning drag.
                if ((Oscilloscope.meausreVoltCh1 == false 
                    || Oscilloscope.xy )
                    && (Oscilloscope.meausreVoltCh2 == false && !addVeticalMarkers) 
                    || minDist > 10)
                {
                    positioningIsjustBegun = true;
                    markerMove = false;
                }
                else
                {
                    positioningIsjustBegun = false;
                    // A press that already started on a trigger-level label keeps that label drag,
                    // even when a marker is close by.
                    if (!movingTriggerThreshold)
                    {
                        markerMove = true;
                    }
                }

                // Only one marker flag survives, so the move handler's else-if chain never has to
                // resolve a conflict.
                if (markerMove)
                {
                    ch1Line1 = false;
                    ch1Line2 = false;
                    ch2Line1 = false;
                    ch2Line2 = false;
                    vLine1 = false;
                    vLine2 = false;

                    // The picked line is redrawn at once at the press point, which also refreshes
                    // its readout label.
                    switch (minIndex)
                    {
                        case 0:
                            if (!addVeticalMarkers)
                            {
                                vLine1 = false;
                            }
                            else
                            {
                                vLine1 = true;
                                verticalLine1();
                            }
                            break;
                        case 1:
                            if (!addVeticalMarkers)
                            {
                                vLine2 = false;
                            }
                            else
                            {
                                vLine2 = true;
                                verticalLine2();
                            }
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
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every pointer move. Inside the plot it drives whichever drag the press chose and
        /// then updates the cursor readouts; outside the plot it stops the drag and hides the
        /// readouts without committing anything.
        /// </summary>
        private void Mouse_MouseMove(object sender, MouseEventArgs e)
        {
            mousePositionX = e.GetPosition(null).X;  
            // Unlike the press handler this row is not flipped, so ch1Y1 and the other marker rows
            // stay in top-down coordinates.
            mousePositionY = e.GetPosition(null).Y - 30;

            x1 = mousePositionX - 50;
            x2 = x1;

            ch1Y1 = mousePositionY - 50;
            ch1Y2 = ch1Y1;

            ch2Y1 = ch1Y1;
            ch2Y2 = ch1Y1;

            // The band that counts as inside the plot, in the same offset window coordinates used
            // for the markers.
            if (mousePositionX > 52 && mousePositionX < this.Width + 48
                && mousePositionY > 52 && mousePositionY < this.Height + 48)
            {
                transparentIsMade = false;
                Mouse.OverrideCursor = Cursors.Hand;
                if (!markerMove)
                {
                    if (mouseDrag)
                    {
                        // Deltas are taken from the previous event and the reference is moved
                        // forward each time, so every event applies only its own movement.
                        // Example: a reference of 200 and a new Y of 205 give +5, and the next
                        // event measures from 205.
                        deltaVerticalMovement = ((int)mousePositionY - mouseInitialYPosition);
                        mouseInitialYPosition = (int)mousePositionY;

                        deltaHorizontalMovement = ((int)mousePositionX - mouseInitialXPosition);
                        mouseInitialXPosition = (int)mousePositionX;

                        // A trigger-label drag takes precedence over arrow and trigger-position
                        // drags for the whole gesture.
                        if (!triggerLevelLabel && !triggerLevelLabelA)
                        {

                            // The dominant axis chooses the action: vertical moves a channel zero
                            // arrow, horizontal moves the trigger arrow or scrolls the logger.
                            // Example: dy 3 and dx 1 count as vertical.
                            if (Math.Abs(deltaVerticalMovement) > Math.Abs(deltaHorizontalMovement))
                            {
                                // While Oscilloscope.xy is set, every vertical drag goes to
                                // channel 2 and the channel 1 arrow is hidden.
                                if(Oscilloscope.xy)
                                {
                                    ch2PositionMouseDrag = true;
                                    ch1PositionMouseDrag = false;
                                    ch1ZeroPositionArrow.Foreground = Brushes.Transparent; 
                                }
                                
                                if (ch1PositionMouseDrag)
                                {
                                    // A positive delta moves the arrow down, toward larger DAC
                                    // values. Once the last commit reached the positive limit such
                                    // moves are dropped, but the arrow is still redrawn with a
                                    // delta of 0.
                                    if (reachedCh1PositionMovemenLimitPositive && deltaVerticalMovement > 0)
                                    {
                                        ch1MouseShift = 0;
                                        deltaVerticalMovement = 0;
                                    }
                                    if (reachedCh1PositionMovemenLimitNegative && deltaVerticalMovement < 0)
                                    {
                                        ch1MouseShift = 0;
                                        deltaVerticalMovement = 0;
                                    }

                                    getChannel1ArrowPosition(deltaVerticalMovement);
                                    // When channel 1 is the trigger source the trigger-level label
                                    // moves by the same delta, so it keeps its place relative to
                                    // the trace.
                                    if (Oscilloscope.trigIndex == 1)
                                    {
                                        getTriggerLevelLabelPosition(deltaVerticalMovement);
                                    }
                                    // The shift is measured from the position at the last commit.
                                    // The opacities show which arrow is being moved.
                                    ch1MouseShift = ch1ArrowPosition - previousCh1ArrowPosition;
                                    ch1ZeroPositionArrow.Opacity = 1;
                                    ch2ZeroPositionArrow.Opacity = 0.5;
                                }

                                if(ch2PositionMouseDrag)
                                {
                                   if (reachedCh2PositionMovemenLimitPositive && deltaVerticalMovement > 0)
                                    {
                                        ch2MouseShift = 0;
                                        deltaVerticalMovement = 0;
                                    }
                                    if (reachedCh2PositionMovemenLimitNegative && deltaVerticalMovement < 0)
                                    {
                                        ch2MouseShift = 0;
                                        deltaVerticalMovement = 0;
                                    } 
                                    
                                    getChannel2ArrowPosition(deltaVerticalMovement);
                                    if (Oscilloscope.trigIndex == 2)
                                    {
                                        getTriggerLevelLabelPosition(deltaVerticalMovement);
                                    }
                                    ch2MouseShift = ch2ArrowPosition - previousCh2ArrowPosition;
                                    ch1ZeroPositionArrow.Opacity = 0.5;
                                    ch2ZeroPositionArrow.Opacity = 1;
                                }
                            }
                            else
                            {
                                // In logger mode a horizontal drag becomes a scroll distance,
                                // measured from the press point rather than per event.
                                if (Menu.logger)
                                {
                                    mouseHorizontalMovement = (int)(mousePositionX - scrollInitialPoint);
                                }
                                else
                                {
                                    triggerMouseDrag = true;
                                    getTriggerArrowPosition(deltaHorizontalMovement);

                                    // Oscilloscope.triggerPointShift is rewritten only after more
                                    // than 2 pixels of travel since the last commit.
                                    // finishMouseProcess commits the final position anyway.
                                    if (Math.Abs(triggerPosition - triggerPreviousPosition) > 2)
                                    {
                                        adjustTriggerPosition();
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (triggerLevelLabel)
                            {
                                // Both labels can be dragged this way, but the label selection
                                // handlers set only one of these flags per gesture.
                                getTriggerLevelLabelPosition(deltaVerticalMovement);
                            }
                            if (triggerLevelLabelA)
                            {
                                getTriggerLevelLabelPositionA(deltaVerticalMovement);
                            }
                        }

                    }
                }

                // In a marker move the picked line follows the pointer every event. This runs
                // after the drag block, which is skipped when markerMove is set.
                if (mouseDrag && markerMove)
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

                // Readouts take each channel's colour only while that channel is on. The time
                // readout is shown if either channel is on.
                if (Oscilloscope.ch1On)
                {
                    ch1V.Foreground = ch1Color;
                }
                else
                {
                    ch1V.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch2On)
                {
                    ch2V.Foreground = ch2Color;
                }
                else
                {
                    ch2V.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch1On || Oscilloscope.ch2On)
                {
                    time.Foreground = Brushes.Orange;
                }
                else
                {
                    time.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch1On)
                {
                    labelCh1Dot.Foreground = Brushes.Orange;
                }
                else
                {
                    labelCh1Dot.Foreground = Brushes.Transparent;
                }

                if (Oscilloscope.ch2On)
                {
                    labelCh2Dot.Foreground = Brushes.Orange;
                }
                else
                {
                    labelCh2Dot.Foreground = Brushes.Transparent;
                }

                // While Oscilloscope.xy is set, or timing is not hardware based, the time, channel
                // 1 and dot readouts are hidden even though the channels are on.
                if (Oscilloscope.xy || (!SignalGenerator.hardwareBasedTiming))
                {
                    time.Foreground = Brushes.Transparent;
                    ch1V.Foreground = Brushes.Transparent;
                    labelCh1Dot.Foreground = Brushes.Transparent;
                    labelCh2Dot.Foreground = Brushes.Transparent;
                }
                 
                // Positions the readouts and fills in their values for the current pointer
                // position.
                getMousePointerData();
            }
            else
            {
                // Leaving the plot band without leaving the control only drops mouseDrag. The
                // pending commit still happens on release or on leave.
                mouseDrag = false;
                time.Foreground = Brushes.Transparent;
                ch1V.Foreground = Brushes.Transparent;
                ch2V.Foreground = Brushes.Transparent;
                labelCh1Dot.Foreground = Brushes.Transparent;
                labelCh2Dot.Foreground = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Computes where the cursor readouts sit and what they show: elapsed time in logger mode,
        /// or time plus each channel's value at the pointer column in scope mode. Runs on every
        /// in-plot move and on every timer tick. Any exception inside is caught and only logged, so
        /// the readouts keep their previous contents.
        /// </summary>
        private void getMousePointerData()
        {
            try
            {
                int tempX;
                int tempY;

                // These locals hide the static fields of the same names. Here the vertical value
                // is measured from the bottom using +48 rather than the press handler's +41.
                int mouseHorizontalPosition;
                int mouseVerticalPosition;

                mouseHorizontalPosition = (int)mousePositionX - 50;
                mouseVerticalPosition = (int)(this.Height + 48 - (int)this.mousePositionY);

                // Past the middle of the plot the labels move to the other side of the pointer so
                // they stay on screen. Example: column 400 of 512 takes tempX 70, giving a left
                // margin of 330.
                if (mouseHorizontalPosition > this.Width / 2)
                {
                    tempX = 70;
                }
                else
                {
                    tempX = -10;
                }

                if (mouseVerticalPosition > this.Height / 2)
                {
                    tempY = -25;
                }
                else
                {
                    tempY = 25;
                }

                if (mouseHorizontalPosition < 0)
                {
                    mouseHorizontalPosition = 0;
                }

                // The three readouts share a column and are stacked 15 pixels apart through their
                // bottom margins.
                time.Margin = new Thickness(mouseHorizontalPosition - tempX, 0, 0, mouseVerticalPosition + tempY - 15);
                ch1V.Margin = new Thickness(mouseHorizontalPosition - tempX, 0, 0, mouseVerticalPosition + tempY);
                ch2V.Margin = new Thickness(mouseHorizontalPosition - tempX, 0, 0, mouseVerticalPosition + tempY - 30);

                if (Menu.logger)
                {
                    ch1V.Foreground = Brushes.Transparent;
                    ch2V.Foreground = Brushes.Transparent;
                    labelCh1Dot.Foreground = Brushes.Transparent;
                    labelCh2Dot.Foreground = Brushes.Transparent;

                    string units = " ms";
                    // Ten divisions span the width, so t = 10·(column − 1)·timeDiv/Width in
                    // milliseconds. Example: timeDiv 1000, Width 500 and column 251 give 5000 ms,
                    // shown as 5.00 s.
                    double t = 10 * (mouseHorizontalPosition - 1) * ((double)dataRecorder.timeDiv / (double)this.Width);
                    // Unit ladder with strict comparisons, so a value exactly on a boundary stays
                    // in the smaller unit. Example: exactly 60000 ms is shown as 60.00 s.
                    if (t > 86400000)
                    {
                        t = t / 86400000;
                        units = " D";
                    }
                    else if (t > 3600000)
                    {
                        t = t / 3600000;
                        units = " H";
                    }
                    else if (t > 60000)
                    {
                        t = t / 60000;
                        units = " min.";
                    }
                    else if (t > 1000)
                    {
                        t = t / 1000;
                        units = " s";
                    }
                    else if (t > 1)
                    {
                        units = " ms";
                    }
                    else
                    {
                        if (t > 1E-3)
                        {
                            t = t * 1000;
                            units = " us";
                        }
                        else
                        {
                            t = t * 1000000;
                            units = " ns";
                        }
                    }
                    this.time.Content = String.Format("{0:0.00}", t) + units;
                }
                else
                {
                    // The column is divided by the decimation factor to index the plotted sample
                    // arrays, and the result is truncated to an int. The dots are placed at the
                    // sample value scaled by the amplitude factor, measured from mid-height.
                    double xPos = 1.0 * mouseHorizontalPosition / Oscilloscope.decimationFactorDueToWindowResizing;
                    int mousePosJump = (int)xPos;
                    double tempLabelCh1Dot = this.Height / 2 - Oscilloscope.amplitudeFactorDueToWindowResizing * bitmapPlotter.ch1SignalRef[mousePosJump];
                    double tempLabelCh2Dot = this.Height / 2 - Oscilloscope.amplitudeFactorDueToWindowResizing * bitmapPlotter.ch2SignalRef[mousePosJump];

                    labelCh1Dot.Margin = new Thickness(mouseHorizontalPosition - 10, 0, 0, tempLabelCh1Dot - 44);
                    labelCh2Dot.Margin = new Thickness(mouseHorizontalPosition - 10, 0, 0, tempLabelCh2Dot - 44);

                    // Same ten-division rule as the logger branch, with
                    // Oscilloscope.timeMultiplier dividing out the display unit. Example: timeDiv
                    // 5, multiplier 1, Width 500 and column 101 give 10.00.
                    double mousetime = 10 * (mouseHorizontalPosition - 1) * 
                        ((double)Oscilloscope.timeDiv / ((double)Oscilloscope.timeMultiplier * (double)this.Width));
                    this.time.Content = String.Format("{0:0.00}", mousetime) + Oscilloscope.timeLabelUnit;

                    // The dot row is converted back to volts relative to the channel's zero arrow.
                    // Example: Height 512, dot term 256 and ch1DCPosition 256 give 512·r/512 − r =
                    // 0 for any range r.
                    double ch1Volt = (tempLabelCh1Dot + (double)ch1DCPosition) * 
                        Oscilloscope.ch1RangeInVolts / (double)this.Height - 
                        Oscilloscope.ch1RangeInVolts;
                    double ch2Volt = (tempLabelCh2Dot + (double)ch2DCPosition) * 
                        Oscilloscope.ch2RangeInVolts / (double)this.Height - 
                        Oscilloscope.ch2RangeInVolts;
                    string ch1Label = "V";
                    string ch2Label = "V";

                    // A channel not set as a voltage probe is labelled in amps. The arithmetic is
                    // the same either way.
                    if (!Oscilloscope.ch1VoltageProbe)
                    {
                        ch1Label = "A";
                    }

                    if (!Oscilloscope.ch2VoltageProbe)
                    {
                        ch2Label = "A";
                    }

                    // Values under 1 are shown in thousandths with an "m" prefix. Example: 0.25
                    // becomes 250.00mV.
                    if (Math.Abs(ch1Volt) >= 1)
                    {
                        this.ch1V.Content = String.Format("{0:0.00}", ch1Volt) + ch1Label;
                    }
                    else
                    {
                        this.ch1V.Content = String.Format("{0:0.00}", ch1Volt * 1000) + "m" + ch1Label;
                    }
                    if (Math.Abs(ch2Volt) >= 1)
                    {
                        this.ch2V.Content = String.Format("{0:0.00}", ch2Volt) + ch2Label;
                    }
                    else
                    {
                        this.ch2V.Content = String.Format("{0:0.00}", ch2Volt * 1000) + "m" + ch2Label;
                    }
                }
            }
            catch
            {
                Console.WriteLine("getMousePointerData()");
            }
        }

        /***************************************************************/
        private void Mouse_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving in the middle of a gesture commits it exactly as a release would, except
            // that a logger scroll distance is only folded in on a later release.
            if (!positioningProcessIsFinished)
            {
                finishMouseProcess();
            }
            if (!transparentIsMade)
            {
                makeTransparent();
            }
        }
        /***************************************************************/
        private void makeTransparent()
        {

            // Ends any drag and hides every readout. It leaves the marker lines and arrows where
            // they are, and marks the work as done so repeated leaves skip it.
            Mouse.OverrideCursor = Cursors.Arrow;
            offsetBeingChangedBymovingZeroArrow = false;
            ch1PositionMouseDrag = false;
            ch2PositionMouseDrag = false;
            triggerMouseDrag = false;
            mouseDrag = false;
            time.Foreground = Brushes.Transparent;
            ch1V.Foreground = Brushes.Transparent;
            ch2V.Foreground = Brushes.Transparent;
            labelCh1Dot.Foreground = Brushes.Transparent;
            labelCh2Dot.Foreground = Brushes.Transparent;
            transparentIsMade = true;
            triggerLevelLabel = false;
            movingTriggerThreshold = false;
        }
        /***************************************************************/
        private void Mouse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Commits the gesture, then adds the logger scroll distance to the recorder's start
            // point. Example: a start point of 100 and a movement of −40 give 60.
            finishMouseProcess();
            dataRecorder.scrollStartingPoint = mouseHorizontalMovement + dataRecorder.scrollStartingPoint;
            mouseHorizontalMovement = 0;
           
        }
        /***************************************************************/
        private void finishMouseProcess()
        {
            // Clears the live shifts and restores full arrow opacity before committing.
            ch1MouseShift = 0;
            ch2MouseShift = 0;
            ch1ZeroPositionArrow.Opacity = 1;
            ch2ZeroPositionArrow.Opacity = 1;

            // Only the kind of drag that was active is pushed to hardware. Marker moves and label
            // drags commit nothing here.
            if (ch1PositionMouseDrag)
            {
                adjustCh1Position();
            }
            if (ch2PositionMouseDrag)
            {
                adjustCh2Position();
            }
            if (triggerMouseDrag)
            {
                adjustTriggerPosition();
            }

            offsetBeingChangedBymovingZeroArrow = false;
            ch1PositionMouseDrag = false;
            ch2PositionMouseDrag = false;
            triggerMouseDrag = false;
            mouseDrag = false;
            triggerLevelLabelA = false;
            triggerLevelLabel = false;
            movingTriggerThreshold = false;
            markerMove = false;
            // The current positions become the new reference points, so the next drag's shifts
            // start from 0.
            previousCh1ArrowPosition = ch1ArrowPosition;
            previousCh2ArrowPosition = ch2ArrowPosition;
            previousTriggerArrowPosition = triggerArrowPosition;
            positioningProcessIsFinished = true;
            // Last, so the threshold is computed from the final label row.
            updateTriggerThreshold();
        }

        /***************************************************************/
        private void verticalLine1()
        {
            // Removing before adding lets the same Line be added back whether or not it is already
            // a child, since a WPF element can have only one parent.
            mouseGrid.Children.Remove(vertical1);
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = x1;
            vertical1.Y1 = 0;
            vertical1.X2 = x1;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Add(vertical1);
            // The delta readout depends on the mode: plain elapsed time in logger mode, otherwise
            // time, frequency, distance or marker voltages.
            if (Menu.logger)
            {
                refreshTimeLabelsForDataRecoder();
            }
            else
            {
                refreshTimeLabels();
            }

        }
        /***************************************************************/
        private void verticalLine2()
        {
            // Same as verticalLine1, for the second marker at column x2.
            mouseGrid.Children.Remove(vertical2);
            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = x2;
            vertical2.Y1 = 0;
            vertical2.X2 = x2;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Add(vertical2);
            if (Menu.logger)
            {
                refreshTimeLabelsForDataRecoder();
            }
            else
            {
                refreshTimeLabels();
            }

        }
        /***************************************************************/
        private void refreshTimeLabels()
        {
            // Sorts the two marker columns so that t1 ≤ t2 whichever marker lies further left.
            double t1;
            double t2;
            if (vertical1.X1 > vertical2.X1)
            {
                t2 = vertical1.X1;
                t1 = vertical2.X1;
            }
            else
            {
                t2 = vertical2.X1;
                t1 = vertical1.X1;
            }

            // Marker times as column·timeDiv/Width. Example: Width 500, timeDiv 2 and columns 100
            // and 350 give 0.4 and 1.4.
            zoomTime1 = t1 * Oscilloscope.timeDiv / this.Width;
            zoomTime2 = t2 * Oscilloscope.timeDiv / this.Width;

            if (Oscilloscope.xy == false)
            {
                double deltaT = zoomTime2 - zoomTime1;
                // With Menu.TDR the time difference is turned into a cable length: deltaT × 10 ×
                // 0.299792458 × velocity factor / 2, then converted to feet when TDRWindow.Meter
                // is false. Example: deltaT 1 and factor 0.66 give about 0.99 m.
                if (Menu.TDR)
                {
                    string unit;
                    double dist;
                    unit = "m";
                    if (TDRWindow.Meter == false)
                    {
                        unit = "ft";
                    }
                    
                    dist = deltaT * 10 * 0.299792458 * TDRWindow.cableVelocityFactor / 2;

                    if (TDRWindow.Meter == false)
                    {
                        dist = dist * TDRWindow.footPerMeter;
                    }

                    freqLabel.Content = "Distance = " + String.Format("{0:0.00}", dist) + unit;


                }
                else
                {
                    // Converted to display units as in the cursor readout. Continuing the example
                    // above: 1.0 × 10 / 1 = 10, so the frequency is 1000/10 = 100 in the unit from
                    // getFreqUnit.
                    deltaT = deltaT * 10 / Oscilloscope.timeMultiplier;
                
                    deltaTimeLabel.Content = "Delta T = " + String.Format("{0:0.00}", deltaT) + Oscilloscope.timeLabelUnit;
                    // With both markers on the same column deltaT is 0, and double division gives
                    // infinity instead of throwing.
                    double frequency = 1000 / deltaT;

                    freqLabel.Content = "Frequency = " + String.Format("{0:0.00}", frequency) + getFreqUnit();
                }
                if (Oscilloscope.zoomIn)
                {
                    zoomSectionIsSelected = true;
                }

                // Remembers the time base at which the labels were last computed.
                previousTimeIndex = Oscilloscope.timeDivIndex;
            }
            else
            {
                // When Oscilloscope.xy is set the vertical markers are read as channel 1 voltages
                // instead. The trigger column is rescaled into sample space first, and this local
                // hides the static field of the same name.
                int triggerArrowPositionNormalized = (int)(Oscilloscope.decimationFactorDueToWindowResizing * ((double)triggerArrowPosition * SignalGenerator.numData / this.Width - (double)SignalGenerator.halfNumData));

                double ch1Volt1 = -(triggerArrowPositionNormalized + (double)ch1DCPosition - t1);
                double ch1Volt2 = -(triggerArrowPositionNormalized + (double)ch1DCPosition - t2);
                string ch1V1Label = "";
                string ch1V2Label = "";
                string chLabel = "V";

                if (Oscilloscope.ch1VoltageProbe == false)
                {
                    chLabel = " A";
                }

                // The pixel difference is scaled by the channel range over
                // SignalGenerator.numData. Readings under 1 are shown in thousandths with an "m"
                // prefix.
                ch1Volt1 = ch1Volt1 * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;
                ch1Volt2 = ch1Volt2 * Oscilloscope.ch1RangeInVolts / SignalGenerator.numData;

                if (Math.Abs(ch1Volt1) >= 1)
                {
                    ch1V1Label = String.Format("{0:0.00}", ch1Volt1) + chLabel;
                }
                else
                {
                    ch1V1Label = String.Format("{0:0.00}", ch1Volt1 * 1000) + "m" + chLabel;
                }

                if (Math.Abs(ch1Volt2) >= 1)
                {
                    ch1V2Label = String.Format("{0:0.00}", ch1Volt2) + chLabel;
                }
                else
                {
                    ch1V2Label = String.Format("{0:0.00}", ch1Volt2 * 1000) + "m" + chLabel;
                }

                freqLabel.Content = "V1 = " + ch1V1Label;
                deltaTimeLabel.Content = "V2= " + ch1V2Label;
                // These labels stay hidden until Oscilloscope.windowIsNormalized is set, even
                // though their text is kept up to date.
                if (Oscilloscope.windowIsNormalized == false)
                {
                    freqLabel.Foreground = Brushes.Transparent;
                    deltaTimeLabel.Foreground = Brushes.Transparent;
                }

            }

        }

        /// <summary>
        /// Logger version of the delta readout. It uses the absolute distance between the markers,
        /// so their order does not matter, and the same ten-division rule as the cursor time.
        /// Example: 50 pixels with timeDiv 60000 and Width 500 give 60000 ms, shown as 60.00 s.
        /// </summary>
        private void refreshTimeLabelsForDataRecoder()
        {
            double timePeriodCounter = System.Math.Abs(vertical1.X1 - vertical2.X1);

            string units = " ms";
            double t = 10 * timePeriodCounter * ((double)dataRecorder.timeDiv / (double)this.Width);

            if (t > 86400000)
            {
                t = t / 86400000;
                units = " day";
            }
            else if (t > 3600000)
            {
                t = t / 3600000;
                units = " hour";
            }
            else if (t > 60000)
            {
                t = t / 60000;
                units = " min.";
            }
            else if (t > 1000)
            {
                t = t / 1000;
                units = " s";
            }
            else if (t > 1)
            {
                units = " ms";
            }
            else
            {
                if (t > 1E-3)
                {
                    t = t * 1000;
                    units = " us";
                }
                else
                {
                    t = t * 1000000;
                    units = " ns";
                }
            }
            deltaTimeLabel.Content = "Delta T = " + String.Format("{0:0.00}", t) + units;
        }

        /***************************************************************/
        private void ch1HorizontalLine1()
        {
            // Redraws the first channel 1 marker across the full width at row ch1Y1. Its voltage
            // label sits 22 pixels above the line through its top margin.
            mouseGrid.Children.Remove(ch1Horizontal1);
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            this.ch1Horizontal1.Y1 = ch1Y1;
            this.ch1Horizontal1.X1 = 0;
            this.ch1Horizontal1.Y2 = ch1Y1;
            this.ch1Horizontal1.X2 = this.Width;
            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal1);
            refreshCh1Voltlabels();
        }
        /***************************************************************/
        private void ch1HorizontalLine2()
        {
            // Same as ch1HorizontalLine1, for the second marker at row ch1Y2.
            mouseGrid.Children.Remove(ch1Horizontal2);
            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            this.ch1Horizontal2.Y1 = ch1Y2;
            this.ch1Horizontal2.X1 = 0;
            this.ch1Horizontal2.Y2 = ch1Y2;
            this.ch1Horizontal2.X2 = this.Width;
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch1Horizontal2);
            refreshCh1Voltlabels();
        }
        /***************************************************************/
        private void refreshCh1Voltlabels()
        {
            // Markers are read against the channel zero arrow, so rows above the arrow are
            // positive. Example: Height 512, range 8, ch1DCPosition 256 and a line at row 128 give
            // +2 V. Nothing is updated while measurement is off or Oscilloscope.xy is set.
            if (Oscilloscope.meausreVoltCh1 && !Oscilloscope.xy)
            {
                double deltaVolt = Math.Abs(ch1Horizontal2.Y1 - ch1Horizontal1.Y1) * Oscilloscope.ch1RangeInVolts / this.Height;
                double line1Volt = (ch1DCPosition - ch1Horizontal1.Y1) * Oscilloscope.ch1RangeInVolts / this.Height;
                double line2Volt = (ch1DCPosition - ch1Horizontal2.Y1) * Oscilloscope.ch1RangeInVolts / this.Height;
                string unit = "V";

                if (!Oscilloscope.ch1VoltageProbe)
                {
                    unit = "A";
                }

                deltaVoltCh1Label.Content = "Delta V = " + formatMarkerVoltage(deltaVolt, unit);
                ch1Line1Voltage.Content = formatMarkerVoltage(line1Volt, unit);
                ch1Line2Voltage.Content = formatMarkerVoltage(line2Volt, unit);
            }
        }
        /***************************************************************/
        private void ch2HorizontalLine1()
        {
            // Channel 2 counterpart of ch1HorizontalLine1, using ch2Y1 and the channel 2 colour.
            mouseGrid.Children.Remove(ch2Horizontal1);
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;
            this.ch2Horizontal1.Y1 = ch2Y1;
            this.ch2Horizontal1.X1 = 0;
            this.ch2Horizontal1.Y2 = ch2Y1;
            this.ch2Horizontal1.X2 = this.Width;
            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal1);
            refreshCh2Voltlabels();
        }
        /***************************************************************/
        private void ch2HorizontalLine2()
        {
            // Channel 2 counterpart of ch1HorizontalLine2, using ch2Y2.
            mouseGrid.Children.Remove(ch2Horizontal2);
            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;
            this.ch2Horizontal2.Y1 = ch2Y2;
            this.ch2Horizontal2.X1 = 0;
            this.ch2Horizontal2.Y2 = ch2Y2;
            this.ch2Horizontal2.X2 = this.Width;
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);
            mouseGrid.Children.Add(ch2Horizontal2);
            refreshCh2Voltlabels();
        }
        /***************************************************************/
        private void refreshCh2Voltlabels()
        {
            // Same conversion as refreshCh1Voltlabels against ch2DCPosition and the channel 2
            // range. Unlike channel 1 it is not suppressed by Oscilloscope.xy.
            if (Oscilloscope.meausreVoltCh2)
            {
                double deltaVolt = Math.Abs(ch2Horizontal2.Y1 - ch2Horizontal1.Y1) * Oscilloscope.ch2RangeInVolts / this.Height;
                double line1Volt = (ch2DCPosition - ch2Horizontal1.Y1) * Oscilloscope.ch2RangeInVolts / this.Height;
                double line2Volt = (ch2DCPosition - ch2Horizontal2.Y1) * Oscilloscope.ch2RangeInVolts / this.Height;
                string unit = "V";

                if (!Oscilloscope.ch2VoltageProbe)
                {
                    unit = "A";
                }

                deltaVoltCh2Label.Content = "Delta V = " + formatMarkerVoltage(deltaVolt, unit);
                ch2Line1Voltage.Content = formatMarkerVoltage(line1Volt, unit);
                ch2Line2Voltage.Content = formatMarkerVoltage(line2Volt, unit);
            }
        }
        /***************************************************************/
        private static string formatMarkerVoltage(double value, string unit)
        {
            // Values with magnitude of 1 or more are shown with two decimals. Smaller ones are
            // shown in whole thousandths with an "m" prefix, so 0.0456 becomes 46mV, unlike the
            // two-decimal cursor readout.
            if (Math.Abs(value) >= 1)
            {
                return String.Format("{0:0.00}", value) + unit;
            }
            return String.Format("{0:0}", value * 1000) + "m" + unit;
        }
 
        /***************************************************************/
        private void addVerticalLines()
        {

            // Default marker columns are one eighth and seven eighths of the width. Example: a
            // width of 512 gives 64 and 448.
            vertical1.Stroke = System.Windows.Media.Brushes.Orange;
            vertical1.StrokeThickness = 1;
            vertical1.X1 = this.Width / 8;
            vertical1.Y1 = 0;
            vertical1.X2 = this.Width / 8;
            vertical1.Y2 = this.Height;
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = System.Windows.Media.Brushes.Orange;
            vertical2.StrokeThickness = 1;
            vertical2.X1 = 7 * this.Width / 8;
            vertical2.Y1 = 0;
            vertical2.X2 = 7 * this.Width / 8;
            vertical2.Y2 = this.Height;
            mouseGrid.Children.Remove(vertical2);
            mouseGrid.Children.Add(vertical2);

            deltaTimeLabel.Foreground = System.Windows.Media.Brushes.Orange;
            freqLabel.Foreground = System.Windows.Media.Brushes.Orange;

            // The labels are filled straight away so the markers never appear without readings.
            if (Menu.logger)
            {
                refreshTimeLabelsForDataRecoder();
            }
            else
            {
                refreshTimeLabels();
            }
            verticalAdded = true;
        }
        /***************************************************************/
        private void AddCh1Horizontal()
        {
            // Default channel 1 rows are one third and two thirds of the height. Channel 2 uses
            // quarters, so the two pairs never overlap when first shown.
            ch1Horizontal1.Stroke = ch1Color;
            ch1Horizontal1.StrokeThickness = 1;
            this.ch1Horizontal1.Y1 = this.Height / 3;
            this.ch1Horizontal1.X1 = 0;
            this.ch1Horizontal1.Y2 = this.Height / 3;
            this.ch1Horizontal1.X2 = this.Width;
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Add(ch1Horizontal1);

            ch1Horizontal2.Stroke = ch1Color;
            ch1Horizontal2.StrokeThickness = 1;
            this.ch1Horizontal2.Y1 = 2 * this.Height / 3;
            this.ch1Horizontal2.X1 = 0;
            this.ch1Horizontal2.Y2 = 2 * this.Height / 3;
            this.ch1Horizontal2.X2 = this.Width;
            mouseGrid.Children.Remove(ch1Horizontal2);
            mouseGrid.Children.Add(ch1Horizontal2);

            deltaVoltCh1Label.Foreground = ch1Color;
            ch1Line1Voltage.Foreground = ch1Color;
            ch1Line2Voltage.Foreground = ch1Color;

            ch1Line1Voltage.Margin = new Thickness(0, ch1Horizontal1.Y2 - 22, 0, 0);
            ch1Line2Voltage.Margin = new Thickness(0, ch1Horizontal2.Y2 - 22, 0, 0);

            refreshCh1Voltlabels();

            ch1HorizontalAdded = true;
        }
        /***************************************************************/
        private void AddCh2Horizontal()
        {
            // Channel 2 defaults at one quarter and three quarters of the height, with labels and
            // colours as for channel 1.
            ch2Horizontal1.Stroke = ch2Color;
            ch2Horizontal1.StrokeThickness = 1;
            this.ch2Horizontal1.Y1 = this.Height / 4;
            this.ch2Horizontal1.X1 = 0;
            this.ch2Horizontal1.Y2 = this.Height / 4;
            this.ch2Horizontal1.X2 = this.Width;
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Add(ch2Horizontal1);

            ch2Horizontal2.Stroke = ch2Color;
            ch2Horizontal2.StrokeThickness = 1;
            this.ch2Horizontal2.Y1 = 3 * this.Height / 4;
            this.ch2Horizontal2.X1 = 0;
            this.ch2Horizontal2.Y2 = 3 * this.Height / 4;
            this.ch2Horizontal2.X2 = this.Width;
            mouseGrid.Children.Remove(ch2Horizontal2);
            mouseGrid.Children.Add(ch2Horizontal2);

            deltaVoltCh2Label.Foreground = ch2Color;
            ch2Line1Voltage.Foreground = ch2Color;
            ch2Line2Voltage.Foreground = ch2Color;

            ch2Line1Voltage.Margin = new Thickness(0, ch2Horizontal1.Y2 - 22, 0, 0);
            ch2Line2Voltage.Margin = new Thickness(0, ch2Horizontal2.Y2 - 22, 0, 0);

            refreshCh2Voltlabels();
            ch2HorizontalAdded = true;
        }
        /***************************************************************/
        private void removeCh1Horizontal()
        {
            // The lines are detached but the labels stay in the tree and are only made
            // transparent. AddCh1Horizontal brings back their colour.
            mouseGrid.Children.Remove(ch1Horizontal1);
            mouseGrid.Children.Remove(ch1Horizontal2);
            deltaVoltCh1Label.Foreground = Brushes.Transparent;
            ch1Line1Voltage.Foreground = Brushes.Transparent;
            ch1Line2Voltage.Foreground = Brushes.Transparent;
            ch1HorizontalAdded = false;
        }
        /***************************************************************/
        private void removeCh2Horizontal()
        {
            // Channel 2 counterpart of removeCh1Horizontal.
            mouseGrid.Children.Remove(ch2Horizontal1);
            mouseGrid.Children.Remove(ch2Horizontal2);
            deltaVoltCh2Label.Foreground = Brushes.Transparent;
            ch2Line1Voltage.Foreground = Brushes.Transparent;
            ch2Line2Voltage.Foreground = Brushes.Transparent;
            ch2HorizontalAdded = false;
        }

        /***************************************************************/
        private void removeVerticalLines()
        {
            // Detaches both vertical markers and hides the delta and frequency labels.
            // addVerticalLines puts the markers back at their default columns.
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);
            deltaTimeLabel.Foreground = Brushes.Transparent;
            freqLabel.Foreground = Brushes.Transparent;
            verticalAdded = false;
        }

        /***************************************************************/
        private string getFreqUnit()
        {
            // The frequency unit is chosen from the time-base index bands, not from the value:
            // above 29, 21–29, 12–20, 3–11, and 2 or below.
            if (Oscilloscope.timeDivIndex > 29)
            {
                return " " + "mHz";
            }
            else if (Oscilloscope.timeDivIndex > 20)
            {
                return " " + "Hz";
            }
            else if (Oscilloscope.timeDivIndex > 11)
            {
                return " " + "KHz";
            }
            else if (Oscilloscope.timeDivIndex > 2)
            {
                return " " + "MHz";
            }
            else
            {
                return " " + "GHz";
            }

        }

        /***************************************************************/
        private void adjustCh1Position()
        {
            // Labels are refreshed first so the marker voltages use the new zero row.
            refreshCh1Voltlabels();
            // Offset fraction of the height, from −0.5 at the top to +0.5 at the bottom. Example:
            // Height 512 and row 384 give 0.25, which is 187.5 DAC units.
            double voltageLevelInPercentage = ((double)ch1DCPosition - this.Height / 2) / this.Height;
            double offsetDACValue = voltageLevelInPercentage * offsetDACAdjustmentRange;
            ch1DCOffset = -voltageLevelInPercentage * Oscilloscope.ch1RangeInVolts;
            
            // Gain corrections: Gain1 doubles the value, Gain4 halves it, and the result is
            // divided by the gain factor. Example: 187.5 with Gain1 and factor 1 becomes 375.
            if (Oscilloscope.ch1Gain1)
            {
                offsetDACValue = 2 * offsetDACValue;
            }
            if (Oscilloscope.ch1Gain4)
            {
                offsetDACValue = offsetDACValue / 2;
            }
            offsetDACValue = offsetDACValue / Oscilloscope.ch1GainFactor;
            
            // Crossing 600 or −580 sets the limit flag that blocks further dragging that way.
            // Example: a fraction of 0.45 with Gain1 gives 675, which sets the positive flag and
            // is sent as 600.
            if (offsetDACValue > 600)
            {
                reachedCh1PositionMovemenLimitPositive = true;
            }
            else
            {
                reachedCh1PositionMovemenLimitPositive = false;
            }

            if (offsetDACValue < -580)
            {
                reachedCh1PositionMovemenLimitNegative = true;
            }
            else
            {
                reachedCh1PositionMovemenLimitNegative = false;
            }

            if(offsetDACValue>600)
            {
                offsetDACValue=600;
            }

            if(offsetDACValue<-580)
            {
                offsetDACValue=-580;
            }

            // The clamped value is handed to the hardware through changeGainsAndCalibrate.
            Oscilloscope.ch1PositionAdustValue = offsetDACValue;
            Oscilloscope.changeGainsAndCalibrate();
        }
        /***************************************************************/
        private void adjustCh2Position()
        {
            // Channel 2 counterpart of adjustCh1Position, with the same 750 scale, gain
            // corrections and 600 / −580 limits.
            refreshCh2Voltlabels();
            double voltageLevelInPercentage = ((double)ch2DCPosition - this.Height / 2) / this.Height;
            double offsetDACValue = voltageLevelInPercentage * offsetDACAdjustmentRange;
            ch2DCOffset = -voltageLevelInPercentage * Oscilloscope.ch2RangeInVolts;
            
            if (Oscilloscope.ch2Gain1)
            {
                offsetDACValue = 2 * offsetDACValue;
            }
            if (Oscilloscope.ch2Gain4)
            {
                offsetDACValue = offsetDACValue / 2;
            }
            offsetDACValue = offsetDACValue / Oscilloscope.ch2GainFactor;
          
            if (offsetDACValue > 600)
            {
                reachedCh2PositionMovemenLimitPositive = true;
            }
            else
            {
                reachedCh2PositionMovemenLimitPositive = false;
            }

            if (offsetDACValue < -580)
            {
                reachedCh2PositionMovemenLimitNegative = true;
            }
            else
            {
                reachedCh2PositionMovemenLimitNegative = false;
            }

            if (offsetDACValue > 600)
            {
                offsetDACValue = 600;
            }

            if (offsetDACValue < -580)
            {
                offsetDACValue = -580;
            }

            Oscilloscope.ch2PositionAdustValue = offsetDACValue;
            Oscilloscope.changeGainsAndCalibrate();
        }
        /***************************************************************/
        private void adjustTriggerPosition()
        {
            // Records the committed column for the 2-pixel test in Mouse_MouseMove.
            triggerPreviousPosition = triggerPosition;

            // Distance of the trigger arrow from the centre column, converted to samples by the
            // decimation factor and negated. Example: Width 512, column 306 and factor 1 give −50.
            // The int cast truncates toward zero.
            int triggerSampleShift = triggerPosition - (int)(Width / 2);

            Oscilloscope.triggerPointShift = -(int)(triggerSampleShift / Oscilloscope.decimationFactorDueToWindowResizing);
        }
        /***************************************************************/
        private void getChannel1PositionArrowColor()
        {
            // A fresh brush is built from the current channel colour on each call. A channel that
            // is off makes the arrow and its marker labels invisible.
            ch1Color = new SolidColorBrush(Oscilloscope.ch1C);

            if (Oscilloscope.ch1On == false)
            {
                ch1Color = Brushes.Transparent;
            }

            if (ch1HorizontalAdded)
            {
                deltaVoltCh1Label.Foreground = ch1Color;
                ch1Line1Voltage.Foreground = ch1Color;
                ch1Line2Voltage.Foreground = ch1Color;
            }

            ch1ZeroPositionArrow.Foreground = ch1Color;
            // Recording the state stops update from repainting on every tick until the channel is
            // switched again.
            previousCh1On = Oscilloscope.ch1On;
        }
        /***************************************************************/
        private void getChannel2PositionArrowColor()
        {
            // Channel 2 counterpart of getChannel1PositionArrowColor.
            ch2Color = new SolidColorBrush(Oscilloscope.ch2C);

            if (Oscilloscope.ch2On == false)
            {
                ch2Color = Brushes.Transparent;
            }

            if (ch2HorizontalAdded)
            {
                deltaVoltCh2Label.Foreground = ch2Color;
                ch2Line1Voltage.Foreground = ch2Color;
                ch2Line2Voltage.Foreground = ch2Color;
            }

            ch2ZeroPositionArrow.Foreground = ch2Color;
            previousCh2On = Oscilloscope.ch2On;
        }
        /***************************************************************/
        private void gettriggerPositionArrowColor()
        {
            // The trigger arrow is hidden whenever Menu.TDR or Menu.logger is set.
            triggerArrow.Foreground = Brushes.Orange;

            if (Menu.TDR || Menu.logger)
            {
                triggerArrow.Foreground = Brushes.Transparent;
            }
        }
        /***************************************************************/
        private void gettriggerLevelLabelColor()
        {
            // Every call raises triggerOrTiminghasChanged, whichever source is chosen.
            Oscilloscope.triggerOrTiminghasChanged = true;

            // With trigIndex 0 only the first label pair is hidden. The A pair keeps its colour
            // but is outside mouseGrid unless trigIndex is 3.
            if (Oscilloscope.trigIndex != 0)
            {
                LabelTriggerLevel.Foreground = Brushes.Orange;
                LabelTriggerLevelTheT.Foreground = Brushes.White;
                LabelTriggerLevelA.Foreground = Brushes.Orange;
                LabelTriggerLevelTheTA.Foreground = Brushes.White;
            }
            else
            {
                LabelTriggerLevel.Foreground = Brushes.Transparent;
                LabelTriggerLevelTheT.Foreground = Brushes.Transparent;
            }
        }
        /***************************************************************/
        private void getChannel1ArrowPosition(int deltaVerticalMovement)
        {
            // The stored position is the unclamped running sum of deltas, so it can leave the
            // screen. Only the drawn arrow is clamped. Example: a stored 530 with limit 510 is
            // drawn at 510.
            normalTriggerOffsetChangeUntilTriggerComesCh1 = normalTriggerOffsetChangeUntilTriggerComesCh1 + deltaVerticalMovement;
            int temp = ch1PreviousMousePosition + deltaVerticalMovement;
            ch1DCPosition = temp;
            ch1PreviousMousePosition = temp;
            ch1ArrowPosition = temp;

            int tempVal = ch1ArrowPosition;

            if (tempVal > channelsOffsetArrowsVerticalPositionLimit)
            {
                tempVal = channelsOffsetArrowsVerticalPositionLimit;
            }

            // Rows below 2 are drawn at 4.
            if (tempVal < 2)
            {
                tempVal = 4;
            }

            ch1ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, tempVal - offsetArrowsShiftForProperPositioning, 0, 0);
            // Tells the rest of the program that channel 1 settings changed.
            Oscilloscope.ch1SettinghasChanged = true;
        }
        /***************************************************************/
        private void getChannel2ArrowPosition(int deltaVerticalMovement)
        {
            // Channel 2 counterpart of getChannel1ArrowPosition.
            normalTriggerOffsetChangeUntilTriggerComesCh2 = normalTriggerOffsetChangeUntilTriggerComesCh2 + deltaVerticalMovement;
            int temp = ch2PreviousMousePosition + deltaVerticalMovement;
            ch2DCPosition = temp;
            ch2PreviousMousePosition = temp;
            ch2ArrowPosition = temp;

            int tempVal = ch2ArrowPosition;

            if (tempVal > channelsOffsetArrowsVerticalPositionLimit)
            {
                tempVal = channelsOffsetArrowsVerticalPositionLimit;
            }


            if (tempVal < 2)
            {
                tempVal = 4;
            }

            ch2ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, tempVal - offsetArrowsShiftForProperPositioning, 0, 0);
            Oscilloscope.ch2SettinghasChanged = true;
        }
        /***************************************************************/
        private void getTriggerArrowPosition(int deltaHorizontalMovement)
        {
            // The limit flags only apply with hardware timing. The negative limit blocks rightward
            // (positive) deltas and the positive limit blocks leftward ones.
            if(SignalGenerator.hardwareBasedTiming)
            {
                if (reachedtriggerPositionMovementNegativeLimit && deltaHorizontalMovement > 0)
                {
                    deltaHorizontalMovement = 0;
                }

                if (reachedtriggerPositionMovementPositiveLimit && deltaHorizontalMovement < 0)
                {
                    deltaHorizontalMovement = 0;
                }
            }

            // As for the channel arrows, the stored column is the unclamped sum and only the drawn
            // arrow and the normalised column are clamped.
            int temp = triggerPreviousMousePosition + deltaHorizontalMovement;
            triggerPosition = temp;
            triggerPreviousMousePosition = temp;
            triggerArrowPosition = temp;

            int tempVal = triggerArrowPosition;

            if (tempVal > triggerPointHorizontalPositionLimit)
            {
                tempVal = triggerPointHorizontalPositionLimit;
            }


            if (tempVal < 2)
            {
                tempVal = 4;
            }

            // The arrow sits on a fixed row near the bottom, and its margin is moved 12 pixels
            // left of the column.
            triggerArrow.Margin = new Thickness(tempVal - 12, triggerPointVerticalPositionLimit, 0, 0);
            triggerArrowPositionNormalized = (int)(tempVal / Oscilloscope.decimationFactorDueToWindowResizing);
        }
        /***************************************************************/
        private void getTriggerLevelLabelPosition(int deltaVerticalMovement)
        {

            // Applies a vertical delta to the trigger-level label and derives the trigger value
            // for SignalGenerator. Example: Height 512, row 256 and amplitude factor 1 give (512 −
            // 256)/2 = 128.
            int temp = triggerLevellabelPreviousMousePosition + deltaVerticalMovement;
            triggerLevelPosition = temp;
            triggerLevellabelPreviousMousePosition = temp;
            triggerLevelLabelPosition = temp;
            SignalGenerator.trigValue = (int)((this.Height - temp) / 2 / Oscilloscope.amplitudeFactorDueToWindowResizing);

            // Both formulas reduce to (zero row − label row) · range / Height. Example: zero row
            // 256, label row 128 and range 8 give 2 V. For trigIndex 0 or 3 triggerVoltage keeps
            // its previous value.
            int temp2 = (int)(this.Height - temp);
            if (Oscilloscope.trigIndex == 1)
            {
                triggerVoltage = (temp2 - this.Height + ch1DCPosition) * Oscilloscope.ch1RangeInVolts / this.Height;
            }
            if (Oscilloscope.trigIndex == 2)
            {
                triggerVoltage = (temp2 - this.Height + ch2DCPosition) * Oscilloscope.ch2RangeInVolts / this.Height;
            }

            int tempVal = triggerLevelLabelPosition;

            if (tempVal > triggerLeveltVerticalPositionLimit)
            {
                tempVal = triggerLeveltVerticalPositionLimit;
            }

            if (tempVal < 2)
            {
                tempVal = 4;
            }

            LabelTriggerLevel.Padding = new Thickness(0, tempVal - 21, 0, 0);
            LabelTriggerLevelTheT.Padding = new Thickness(3, tempVal - 8, 0, 0);
            // positionOfTheT is the clamped row used when choosing between the two labels.
            // Recording previousTrigIndex here means a source change is no longer seen by update's
            // comparison once this method has run after it.
            positionOfTheT = tempVal;
            previousTrigIndex = Oscilloscope.trigIndex;

            // With trigIndex 3 the label shows "T1" (set in update) instead of a voltage.
            if (Oscilloscope.trigIndex != 3)
            {
                LabelTriggerLevelTheT.Content = String.Format("{0:0.0}", triggerVoltage); 
            }
        }
        /***************************************************************/
        private void getTriggerLevelLabelPositionA(int deltaVerticalMovement)
        {
            // Second-label counterpart of getTriggerLevelLabelPosition. It sets
            // SignalGenerator.trigValueA and the label position but shows no voltage.
            int temp = triggerLevellabelPreviousMousePositionA + deltaVerticalMovement;
            triggerLevelPositionA = temp;
            triggerLevellabelPreviousMousePositionA = temp;
            triggerLevelLabelPositionA = temp;
            SignalGenerator.trigValueA = (int)((this.Height - temp) / 2 / Oscilloscope.amplitudeFactorDueToWindowResizing);

            int tempVal = triggerLevelLabelPositionA;

            if (tempVal > triggerLeveltVerticalPositionLimit)
            {
                tempVal = triggerLeveltVerticalPositionLimit;
            }

            if (tempVal < 2)
            {
                tempVal = 4;
            }

            LabelTriggerLevelA.Padding = new Thickness(0, tempVal - 21, 0, 0);
            LabelTriggerLevelTheTA.Padding = new Thickness(3, tempVal - 8, 0, 0);
            positionOfTheTA = tempVal;
            previousTrigIndex = Oscilloscope.trigIndex;
        }
        /***************************************************************/
        private void update(object o, EventArgs sender)
        {
                // Timer tick handler. Each tick it refreshes the readouts, applies external
                // requests (measurement lines, resize, resets, loaded settings, colour changes)
                // and brings the arrows, labels and marker lines back in step with the current
                // Oscilloscope settings.
                getMousePointerData();

                // Recomputed every tick, and then used below to add or remove the vertical
                // markers.
                addVeticalMarkers = ((Oscilloscope.xy && Oscilloscope.meausreVoltCh1) || Oscilloscope.measureTime);
                if (scopeMeasurements.measurementsIsBeingDone)
                {
                    getScopeMeasurementsLines();
                }

                // Resize work runs at most once per request because the flag is consumed here.
                if (Oscilloscope.windowResizingIstakingPlaceForTheMouse)
                {
                    getTheAdjustmentsForTheWindowResizing();
                    Oscilloscope.windowResizingIstakingPlaceForTheMouse = false;
                }

                if (Oscilloscope.singleTrigger)
                {
                    // With trigIndex 0 or Menu.Atmel the single-trigger label follows the external
                    // capture flag, otherwise it follows the internal one.
                    if (Oscilloscope.trigIndex == 0 || Menu.Atmel)
                    {
                        if (SignalGenerator.externalSignleTriggerDataIsCaputured)
                        {
                            labelSingleTrigger.Foreground = Brushes.Yellow;
                        }
                        else
                        {
                            labelSingleTrigger.Foreground = Brushes.Transparent;
                        }
                    }
                    else
                    {
                        if (SignalGenerator.internalSignleTriggerDataIsCaputured)
                        {
                            labelSingleTrigger.Foreground = Brushes.Yellow;
                        }
                        else
                        {
                            labelSingleTrigger.Foreground = Brushes.Transparent;
                        }
                    }
                }
                else
                {
                    labelSingleTrigger.Foreground = Brushes.Transparent;
                }

                // At volt-per-division index 7 the arrows are held between one eighth and seven
                // eighths of the height. Only the drawn arrow and ch1ArrowPosition are clamped,
                // not ch1DCPosition.
                if (Oscilloscope.ch1VDivIndex == 7)
                {
                    if (ch1ArrowPosition < arrowsVerticalPositionLowerLimitFor2VPerDiv)
                    {
                        ch1ArrowPosition = arrowsVerticalPositionLowerLimitFor2VPerDiv;
                        ch1ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch1ArrowPosition - offsetArrowsShiftForProperPositioning, 0, 0);
                    }
                    if (ch1ArrowPosition > arrowsVerticalPositionUpperLimitFor2VPerDiv)
                    {
                        ch1ArrowPosition = arrowsVerticalPositionUpperLimitFor2VPerDiv;
                        ch1ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch1ArrowPosition - offsetArrowsShiftForProperPositioning, 0, 0);
                    }
                }

                if (Oscilloscope.ch2VDivIndex == 7)
                {
                    if (ch2ArrowPosition < arrowsVerticalPositionLowerLimitFor2VPerDiv)
                    {
                        ch2ArrowPosition = arrowsVerticalPositionLowerLimitFor2VPerDiv;
                        ch2ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch2ArrowPosition - offsetArrowsShiftForProperPositioning, 0, 0);
                    }
                    if (ch2ArrowPosition > arrowsVerticalPositionUpperLimitFor2VPerDiv)
                    {
                        ch2ArrowPosition = arrowsVerticalPositionUpperLimitFor2VPerDiv;
                        ch2ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch2ArrowPosition - offsetArrowsShiftForProperPositioning, 0, 0);
                    }
                }
                //****************************************************************
                if (Oscilloscope.ch1On != previousCh1On)
                {
                    getChannel1PositionArrowColor();
                }
                // A probe change rescales the marker readings and moves the trigger label so it
                // keeps its stored voltage under the new scaling.
                if (Oscilloscope.ch1ProbeSetting != previousCh1ProbeSetting
                    || Oscilloscope.ch1VoltageProbe != previousCh1VProbe)
                {
                    refreshCh1Voltlabels();
                    getNewTriggerLevel();
                    previousCh1ProbeSetting = Oscilloscope.ch1ProbeSetting;
                    previousCh1VProbe = Oscilloscope.ch1VoltageProbe;
                }
                //****************************************************************
                if (Oscilloscope.ch2On != previousCh2On)
                {
                    getChannel2PositionArrowColor();
                }
                if (Oscilloscope.ch2ProbeSetting != previousCh2ProbeSetting
                    || Oscilloscope.ch2VoltageProbe != previousCh2VProbe)
                {
                    refreshCh2Voltlabels();
                    getNewTriggerLevel();
                    previousCh2ProbeSetting = Oscilloscope.ch2ProbeSetting;
                    previousCh2VProbe = Oscilloscope.ch2VoltageProbe;
                }
                //*******************************************************************
                if (previousTime != Oscilloscope.timeDivIndex)
                {
                    getLowTimeDivTriggerPosition();
                    previousTime = Oscilloscope.timeDivIndex;
                }


                if (Oscilloscope.trigIndex != previousTrigIndex)
                {
                    getLowTimeDivTriggerPosition();

                    // Each channel keeps its own trigger voltage. Example: switching from 2 to 1
                    // stores the current value as channel 2's and restores channel 1's, then moves
                    // the label to match.
                    if (Oscilloscope.trigIndex == 1)
                    {
                        ch2TriggerVoltage = triggerVoltage;
                        triggerVoltage = ch1TriggerVoltage;
                        getNewTriggerLevel();
                        updateTriggerThreshold();
                    }

                    if (Oscilloscope.trigIndex == 2)
                    {
                        ch1TriggerVoltage = triggerVoltage;
                        triggerVoltage = ch2TriggerVoltage;
                        getNewTriggerLevel();
                        updateTriggerThreshold();
                    }

                    // Switching to trigIndex 3 resets everything, unless autoset is the caller.
                    if (Oscilloscope.autoSetIsCalling == false && Oscilloscope.trigIndex == 3)
                    {
                        reset();
                    }
                    // Nested inside the source-change branch, so volt-per-division changes are
                    // only checked here when the source also changed.
                    if (Oscilloscope.ch1VDivIndex != previousCh1VoltPerDivIndex
                        || Oscilloscope.ch2VDivIndex != previousCh2VoltPerDivIndex)
                    {
                        updateTriggerThreshold();
                        previousCh1VoltPerDivIndex = Oscilloscope.ch1VDivIndex;
                        previousCh2VoltPerDivIndex = Oscilloscope.ch2VDivIndex;
                    }
                    gettriggerLevelLabelColor();

                    // The A pair is detached on every source change and only re-attached for
                    // trigIndex 3, where the first label then shows "T1".
                    mouseGrid.Children.Remove(this.LabelTriggerLevelTheTA);
                    mouseGrid.Children.Remove(this.LabelTriggerLevelA);
                    if (Oscilloscope.trigIndex == 3)
                    {
                        mouseGrid.Children.Add(this.LabelTriggerLevelA);
                        mouseGrid.Children.Add(this.LabelTriggerLevelTheTA);
                        LabelTriggerLevelTheT.Content = "T1";
                    }
                    previousTrigIndex = Oscilloscope.trigIndex;
                }

                // With both channels off the trigger marks are hidden. They are recoloured later
                // only in scope mode, or in logger mode with hardware timing.
                if (!Oscilloscope.ch1On && !Oscilloscope.ch2On)
                {
                    this.triggerArrow.Foreground = Brushes.Transparent;
                    this.LabelTriggerLevel.Foreground = Brushes.Transparent;
                    this.LabelTriggerLevelTheT.Foreground = Brushes.Transparent;
                    triggerColorIsOn = false;
                }
                else
                {
                    if (triggerColorIsOn == false)
                    {
                        if (Menu.scope || (Menu.logger && SignalGenerator.hardwareBasedTiming))
                        {
                            this.triggerArrow.Foreground = Brushes.Orange;
                            this.LabelTriggerLevel.Foreground = Brushes.Orange;
                            this.LabelTriggerLevelTheT.Foreground = Brushes.White;
                            triggerColorIsOn = true;
                        }
                    }
                }

                // Reset requests from elsewhere re-send the channel offset and move the trigger
                // label to match, then clear the request.
                if (Oscilloscope.ch1MousePositionReset)
                {
                    adjustCh1Position();
                    getNewTriggerLevel();
                    Oscilloscope.ch1MousePositionReset = false;
                }
                 
                if (Oscilloscope.ch2MousePositionReset)
                {
                    adjustCh2Position();
                    getNewTriggerLevel();
                    Oscilloscope.ch2MousePositionReset = false;
                }
                 
                // A trigger reset request is left pending while Oscilloscope.zoomIn is set.
                if (Oscilloscope.triggerMousePositionReset && !Oscilloscope.zoomIn)
                {
                    resetTriggerPosition();
                }


                // Markers are removed before they are added, so a measurement toggle settles
                // within one tick.
                if (addVeticalMarkers == false && verticalAdded == true)
                {
                    removeVerticalLines();
                }

                if (Oscilloscope.meausreVoltCh1 == false || Oscilloscope.xy)
                {
                    if (ch1HorizontalAdded)
                    {
                        removeCh1Horizontal();
                    }
                }

                if (Oscilloscope.meausreVoltCh2 == false)
                {
                    if (ch2HorizontalAdded)
                    {
                        removeCh2Horizontal();
                    }
                }

                if (Oscilloscope.meausreVoltCh1 && !Oscilloscope.xy && ch1HorizontalAdded == false)
                {
                    AddCh1Horizontal();
                }

                if (Oscilloscope.meausreVoltCh2 && ch2HorizontalAdded == false)
                {
                    AddCh2Horizontal();
                }

                if (addVeticalMarkers == true && verticalAdded == false)
                {
                    addVerticalLines();
                }

                // Loaded settings are replayed through the normal drag methods by turning each
                // saved position into a delta from the current one. Example: a saved row of 300
                // with a reference of 256 gives +44.
                if (Oscilloscope.loadSettings == true)
                {
                    if (Oscilloscope.ch1On)
                    {
                        int temp = ch1DCPosition;

                        if (temp > channelsOffsetArrowsVerticalPositionLimit)
                        {
                            temp = channelsOffsetArrowsVerticalPositionLimit;
                        }

                        if (temp < 2)
                        {
                            temp = 4;
                        }
                        int deltaVerticalMovement = temp - previousCh1ArrowPosition;
                        getChannel1ArrowPosition(deltaVerticalMovement);
                    }

                    if (Oscilloscope.ch2On)
                    {
                        int temp = ch2DCPosition;

                        if (temp > channelsOffsetArrowsVerticalPositionLimit)
                        {
                            temp = channelsOffsetArrowsVerticalPositionLimit;
                        }

                        int deltaVerticalMovement = temp - previousCh2ArrowPosition;
                        getChannel2ArrowPosition(deltaVerticalMovement);
                    }

                    int tempHor = triggerPosition;

                    if (tempHor > triggerPointHorizontalPositionLimit)
                    {
                        tempHor = triggerPointHorizontalPositionLimit;
                    }
                    if (tempHor < 2)
                    {
                        tempHor = 4;
                    }
                    int deltaHorizontalMovement = tempHor - triggerArrowPosition;
                    getTriggerArrowPosition(deltaHorizontalMovement);


                    SignalGenerator.trigValue = (int)((this.Height - triggerLevelPosition) / 2 / Oscilloscope.amplitudeFactorDueToWindowResizing);

                    // The trigger label moves to Oscilloscope.loadedTrigLevel, and that call
                    // recomputes trigValue from the new row.
                    int deltaVerticalMovementTriggerLevel = Oscilloscope.loadedTrigLevel - triggerLevellabelPreviousMousePosition;
                    getTriggerLevelLabelPosition(deltaVerticalMovementTriggerLevel);
                    gettriggerLevelLabelColor();
                    getChannel1PositionArrowColor();
                    getChannel2PositionArrowColor();

                    // Only channels that are on are pushed to the hardware.
                    if (Oscilloscope.ch1On)
                    {
                        adjustCh1Position();
                    }
                    if (Oscilloscope.ch2On)
                    {
                        adjustCh2Position();
                    }
                    Oscilloscope.loadSettings = false;
                }


                // While coloring is in progress the arrows are repainted on every tick so colour
                // picks show up straight away.
                if (ColorPicker.coloringIsDone == false)
                {
                    getChannel1PositionArrowColor();
                    getChannel2PositionArrowColor();
                }


                // A reset requested from elsewhere is carried out here and then acknowledged.
                if (Oscilloscope.resetIsDone == true)
                {
                    reset();
                    Oscilloscope.resetIsDone = false;
                }
        
        }

        /// <summary>
        /// With trigIndex 0 and not Menu.Atmel, time-base index 27 holds the trigger arrow within
        /// the first tenth of the width and index 26 within the first fifth. Example: Width 500 and
        /// column 250 at index 27 move to 50, which is then committed.
        /// </summary>
        private void getLowTimeDivTriggerPosition()
        {
            if (Oscilloscope.trigIndex == 0 && Menu.Atmel == false)
            {
                if (Oscilloscope.timeDivIndex == 27)
                {
                    if (triggerPosition > this.Width / 10)
                    {
                        triggerPosition = (int)this.Width / 10;
                    }
                    triggerPreviousMousePosition = triggerPosition;
                    getTriggerArrowPosition(0);
                    adjustTriggerPosition();
                }
                if (Oscilloscope.timeDivIndex == 26)
                {
                    if (triggerPosition > this.Width / 5)
                    {
                        triggerPosition = (int)this.Width / 5;
                    }
                    triggerPreviousMousePosition = triggerPosition;
                    getTriggerArrowPosition(0);
                    adjustTriggerPosition();
                }
            }
        }

         
        /// <summary>
        /// Puts the channel 1 arrow back at the centre row with a delta of 0, re-centres the
        /// trigger label if it depends on channel 1, and clears the limit flags and the reset
        /// request.
        /// </summary>
        private void resetCh1Position()
        {
            ch1DCPosition = midVertical;
            ch1PreviousMousePosition = midVertical;
            mouseInitialYPosition = midVertical;
            getChannel1ArrowPosition(0);
            if ((Oscilloscope.trigIndex == 1)|| (Oscilloscope.trigIndex == 3))
            {
                resetTriggerLevelLabelPosition();
            }
            // The reference is set 19 pixels above centre, so ch1ArrowPosition −
            // previousCh1ArrowPosition reads 19 until the next commit.
            previousCh1ArrowPosition = midVertical - 19;
            reachedCh1PositionMovemenLimitNegative = false;
            reachedCh1PositionMovemenLimitPositive = false;
            Oscilloscope.ch1MousePositionReset = false;
        }
        /***************************************************************/
        private void resetCh2Position()
        {
            // Channel 2 counterpart of resetCh1Position. It re-centres the first label for
            // trigIndex 2 and the second label for trigIndex 3.
            ch2DCPosition = midVertical;
            ch2PreviousMousePosition = midVertical;
            mouseInitialYPosition = midVertical;
            getChannel2ArrowPosition(0);
            if (Oscilloscope.trigIndex == 2)
            {
                resetTriggerLevelLabelPosition();
            }
            if (Oscilloscope.trigIndex == 3)
            {
                resetTriggerLevelLabelPositionA();
            }
            previousCh2ArrowPosition = midVertical - 19;
            reachedCh2PositionMovemenLimitNegative = false;
            reachedCh2PositionMovemenLimitPositive = false;
            Oscilloscope.ch2MousePositionReset = false;
        }
        /***************************************************************/
        private void resetTriggerPosition()
        {
            // Puts the trigger arrow back on the centre column. The hardware shift is set to
            // Oscilloscope.zoomInInitialPoint rather than derived from the column.
            triggerPosition = midHorizontal;
            triggerPreviousPosition = midHorizontal;
            triggerPreviousMousePosition = midHorizontal;
            mouseInitialXPosition = midHorizontal;

            getTriggerArrowPosition(0);
            Oscilloscope.triggerPointShift = Oscilloscope.zoomInInitialPoint;
            previousTriggerArrowPosition = midHorizontal-10;

            reachedtriggerPositionMovementNegativeLimit = false;
            reachedtriggerPositionMovementPositiveLimit = false;

            Oscilloscope.triggerMousePositionReset = false;
        }
        /***************************************************************/
        private void resetTriggerLevelLabelPosition()
        {
            // Centres the first trigger label. SignalGenerator.bias then replaces the trigValue
            // that the centring call computed.
            triggerLevelPosition = midVertical;
            triggerLevellabelPreviousPosition = midVertical;
            triggerLevellabelPreviousMousePosition = midVertical;
            getTriggerLevelLabelPosition(0);
            SignalGenerator.trigValue = SignalGenerator.bias;
            Oscilloscope.triggerlevelMousePositionReset = false;

            if (Oscilloscope.autoSetIsCalling)
            {
                // Autoset places the label at its level above mid-screen, scaled for window size.
                // The row is passed as a step from the centre reference set just above.
                triggerLevelPosition = midVertical - (int)(Oscilloscope.triglevelFromAutoset * Oscilloscope.amplitudeFactorDueToWindowResizing);
                triggerLevellabelPreviousPosition = midVertical;
                triggerLevellabelPreviousMousePosition = midVertical;

                getTriggerLevelLabelPosition(triggerLevelPosition - midVertical);
                previousTrigIndex = Oscilloscope.trigIndex;
            }
        }

        /***************************************************************/
        private void resetTriggerLevelLabelPositionA()
        {
            // Second-label counterpart of resetTriggerLevelLabelPosition, including the autoset
            // placement.
            triggerLevelPositionA = midVertical;
            triggerLevellabelPreviousPositionA = midVertical;
            triggerLevellabelPreviousMousePositionA = midVertical;
            getTriggerLevelLabelPositionA(0);
            SignalGenerator.trigValueA = SignalGenerator.bias;
            previousTriggerLevelPositionA = midVertical-10;
            Oscilloscope.triggerlevelMousePositionReset = false;

            if (Oscilloscope.autoSetIsCalling)
            {
                // Example: midVertical 256, autoset level 40 and amplitude factor 1.5 give row
                // 196, passed on as a delta of −60.
                triggerLevelPositionA = midVertical - (int)(Oscilloscope.triglevelFromAutoset * Oscilloscope.amplitudeFactorDueToWindowResizing);
                triggerLevellabelPreviousPositionA = midVertical;
                triggerLevellabelPreviousMousePositionA = midVertical;

                getTriggerLevelLabelPositionA(triggerLevelPositionA - midVertical);
                previousTrigIndex = Oscilloscope.trigIndex;
            }
        }

        /// <summary>
        /// Marks a trigger-position drag. While it is set, clicks on the trigger labels do not
        /// start a level drag.
        /// </summary>
        private void triggerArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            triggerMouseDrag = true;
        }

        private void LabeTriggerLevel_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A click on any of the four trigger labels arms a level drag, unless the trigger arrow is
        /// already being dragged.
        /// </summary>
        private void LabelTriggerLevelTheTA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {


            if (triggerMouseDrag == false)
            {
                movingTriggerThreshold = true;
            }
        }

        private void LabelTriggerLevelTheT_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (triggerMouseDrag == false)
            {
                movingTriggerThreshold = true;
            }
        }

        private void LabelTriggerLevelA_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (triggerMouseDrag == false)
            {
                movingTriggerThreshold = true;
            }
        }

        private void LabelTriggerLevel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (triggerMouseDrag == false)
            {
                movingTriggerThreshold = true;
            }
        }

        /// <summary>
        /// While a level drag is armed, picks the label nearer to the press point, comparing rows
        /// flipped to the bottom-up measure of mouseVerticalPosition. Example: Height 512, T at 200
        /// (312 up), TA at 300 (212 up) and a press at 250 up give 38 against 62, so the second
        /// label moves. Once one flag is set the other cannot be set until the gesture ends.
        /// </summary>
        private void LabelTriggerLevel_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDrag && movingTriggerThreshold == true)
            {
                if (Math.Abs(mouseVerticalPosition - (this.Height - positionOfTheTA))
                    < Math.Abs(mouseVerticalPosition - (this.Height - positionOfTheT)))
                {
                    if (!triggerLevelLabel)
                    {
                        triggerLevelLabelA = true;
                    }
                }
                else
                {
                    if (!triggerLevelLabelA)
                    {
                        triggerLevelLabel = true;
                    }
                }
            }
        }

        private void LabeTriggerLevelA_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Same choice as LabelTriggerLevel_MouseMove, but it does not wait for
        /// movingTriggerThreshold.
        /// </summary>
        private void LabelTriggerLevelA_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDrag)
            {
                if (Math.Abs(mouseVerticalPosition - (this.Height - positionOfTheTA))
                    < Math.Abs(mouseVerticalPosition - (this.Height - positionOfTheT)))
                {
                    if (!triggerLevelLabel)
                    {
                        triggerLevelLabelA = true;
                    }
                }
                else
                {
                    if (!triggerLevelLabelA)
                    {
                        triggerLevelLabel = true;
                    }
                }
            }
        }



        /***************************************************************/
        private void getTheAdjustmentsForTheWindowResizing()
        {
            // Resizes the overlay to the new scope screen, recomputes every limit and centre from
            // the new size, and scales the stored positions by the ratio of new to old size.
            // Example: height 512 to 1024 moves ch1DCPosition from 300 to 600.
            double widthPrevious = this.Width;
            double heightPrevious = this.Height;

            this.Width = Oscilloscope.scopeScreenWidth;
            this.Height = Oscilloscope.scopeScreenHeight;
            mouseGrid.Width = Oscilloscope.scopeScreenWidth;
            mouseGrid.Height = Oscilloscope.scopeScreenHeight;
            
            this.LabelTriggerLevelA.Height = Oscilloscope.scopeScreenHeight;
            this.LabelTriggerLevelTheTA.Height = Oscilloscope.scopeScreenHeight;
            this.LabelTriggerLevel.Height = Oscilloscope.scopeScreenHeight;
            this.LabelTriggerLevelTheT.Height = Oscilloscope.scopeScreenHeight;

            channelsOffsetArrowsVerticalPositionLimit = (int)(this.Height - 2);
            channelsOffsetArrowsHorizontalPositionLimit = (int)(this.Width - 22);

            triggerPointHorizontalPositionLimit = (int)(this.Width - 2);
            triggerPointVerticalPositionLimit = (int)(this.Height - 22);

            triggerLeveltVerticalPositionLimit = (int)(this.Height - 2);

            arrowsVerticalPositionLowerLimitFor2VPerDiv = (int)(this.Height / 8);
            arrowsVerticalPositionUpperLimitFor2VPerDiv = (int)(7 * this.Height / 8);

            midVertical = (int)(this.Height / 2);
            midHorizontal = (int)(this.Width / 2);

            double ratioHorr = this.Width / widthPrevious;
            double ratioVert = this.Height / heightPrevious;

            // The measurement labels return to fixed margins. freqLabel sits 27 pixels above
            // deltaTimeLabel.
            labelSingleTrigger.Margin = new Thickness(0, 0, 0,0);

            freqLabel.Margin = new Thickness(0, 0, 0, 27);
            deltaTimeLabel.Margin = new Thickness(0, 0, 0, 0);
            deltaVoltCh1Label.Margin = new Thickness(0, 0, 0, 0);
            deltaVoltCh2Label.Margin = new Thickness(0, 0, 0, 0);

            //CH1*************************************************************
            ch1DCPosition = (int)(ch1DCPosition * ratioVert);
            ch1ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch1DCPosition - offsetArrowsShiftForProperPositioning, 0, 0);
            ch1PreviousMousePosition = ch1DCPosition;
            ch1ArrowPosition = (int)(ch1ArrowPosition * ratioVert);
            previousCh1ArrowPosition = (int)(previousCh1ArrowPosition * ratioVert);

            //CH2*************************************************************
            ch2DCPosition = (int)(ch2DCPosition * ratioVert);
            ch2ZeroPositionArrow.Margin = new Thickness(channelsOffsetArrowsHorizontalPositionLimit, ch2DCPosition - offsetArrowsShiftForProperPositioning, 0, 0);
            ch2PreviousMousePosition = ch2DCPosition;
            ch2ArrowPosition = (int)(ch2ArrowPosition * ratioVert);
            previousCh2ArrowPosition = (int)(previousCh2ArrowPosition * ratioVert);

            //Trigger*************************************************************
            triggerPosition = (int)(triggerPosition * ratioHorr);
            triggerArrow.Margin = new Thickness(triggerPosition - 12, triggerPointVerticalPositionLimit, 0, 0);
            triggerPreviousMousePosition = triggerPosition;
            triggerArrowPositionNormalized = (int)(triggerPosition / Oscilloscope.decimationFactorDueToWindowResizing);

            triggerLevelPosition = (int)(triggerLevelPosition * ratioVert);
            LabelTriggerLevel.Padding = new Thickness(0, triggerLevelPosition - 22, 0, 0);
            LabelTriggerLevelTheT.Padding = new Thickness(3, triggerLevelPosition - 9, 0, 0);
            positionOfTheT = triggerLevelPosition;
            triggerLevellabelPreviousMousePosition = triggerLevelPosition;

            triggerLevelPositionA = (int)(triggerLevelPositionA * ratioVert);
            LabelTriggerLevelA.Padding = new Thickness(0, triggerLevelPositionA - 22, 0, 0);
            LabelTriggerLevelTheTA.Padding = new Thickness(3, triggerLevelPositionA - 9, 0, 0);
            positionOfTheTA = triggerLevelPositionA;
            triggerLevellabelPreviousMousePositionA = triggerLevelPositionA;

            //lines*************************************************************
            if (verticalAdded)
            {
                removeVerticalLines();
            }
            if (ch1HorizontalAdded)
            {
                removeCh1Horizontal();
            }
            if (ch2HorizontalAdded)
            {
                removeCh2Horizontal();
            }
            if (Oscilloscope.meausreVoltCh1 && !Oscilloscope.xy)
            {
                AddCh1Horizontal();
            }
            if (Oscilloscope.meausreVoltCh2)
            {
                AddCh2Horizontal();
            }
            if (addVeticalMarkers)
            {
                addVerticalLines();
            }

            mouseGridSizeIsChanged = true;
        }
        /***************************************************************/
        private void ch2ZeroPositionArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on an arrow moves channel 2 when it is on, otherwise channel 1, so a visible
            // arrow always moves an enabled channel.
            if (Oscilloscope.ch2On)
            {
                ch1PositionMouseDrag = false;
                ch2PositionMouseDrag = true;
                offsetBeingChangedBymovingZeroArrow = true;
            }
            else if (Oscilloscope.ch1On)
            {
                ch2PositionMouseDrag = false;
                ch1PositionMouseDrag = true;
                offsetBeingChangedBymovingZeroArrow = true;
            }
        }
        /***************************************************************/
        private void ch1ZeroPositionArrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mirror of the channel 2 arrow handler, preferring channel 1.
            if (Oscilloscope.ch1On)
            {
                ch2PositionMouseDrag = false;
                ch1PositionMouseDrag = true;
                offsetBeingChangedBymovingZeroArrow = true;
            }
            else if (Oscilloscope.ch2On)
            {
                ch1PositionMouseDrag = false;
                ch2PositionMouseDrag = true;
                offsetBeingChangedBymovingZeroArrow = true;
            }
        }
        /***************************************************************/
        private void getNewTriggerLevel()
        {
            // Moves the trigger label back to the row that matches the stored trigger voltage
            // after an offset or probe change, leaving the voltage as it was. Does nothing when
            // trigIndex is 3.
            if (Oscilloscope.trigIndex != 3)
            {
                double scale = Oscilloscope.ch1RangeInVolts;

                previousTriggerVoltage = triggerVoltage;
                double voltageAtZero = 1;
                if (Oscilloscope.trigIndex == 1)
                {
                    // The volts at the bottom row, which inverts the label formula. Example:
                    // Height 512, range 8, zero row 256 and 2 V give −4, a difference of 6, and
                    // row 512 − 6/8·512 = 128.
                    voltageAtZero = (ch1DCPosition - this.Height) * Oscilloscope.ch1RangeInVolts / this.Height;
                    scale = Oscilloscope.ch1RangeInVolts;
                }
                if (Oscilloscope.trigIndex == 2)
                {
                    voltageAtZero = (ch2DCPosition - this.Height) * Oscilloscope.ch2RangeInVolts / this.Height;
                    scale = Oscilloscope.ch2RangeInVolts;
                }

                double tempPos = triggerVoltage - voltageAtZero;
                double tempTrig = this.Height - tempPos / scale * this.Height;


                // The target row is kept at least 20 pixels from the top and bottom.
                if (tempTrig < 20)
                {
                    tempTrig = 20;
                }
                if (tempTrig > this.Height - 20)
                {
                    tempTrig = this.Height - 20;
                }

                double difference = tempTrig - triggerLevellabelPreviousMousePosition;
                getTriggerLevelLabelPosition((int)(difference));
                // The label call recomputes the voltage from the clamped, rounded row, so the
                // earlier value is put back to avoid drift.
                triggerVoltage = previousTriggerVoltage;

                if (Oscilloscope.trigIndex != 3 || Oscilloscope.trigIndex != 1)
                {
                    LabelTriggerLevelTheT.Content = String.Format("{0:0.0}", triggerVoltage); 
                }
                else
                {
                    LabelTriggerLevel.Foreground = Brushes.Transparent;
                    LabelTriggerLevelTheT.Foreground = Brushes.Transparent;
                }
            }
        }
        /***************************************************************/
        private void updateTriggerThreshold()
        {
            // Only applies with Menu.Atmel: the label height is turned into a fraction of
            // SignalGenerator.halfNumData, reduced by 8 and floored at 0 before being stored as
            // the threshold byte. Example: halfNumData 128 and row 128 of 512 give 96, so 88 is
            // sent.
            if (Menu.Atmel)
            {
                double thereshold = SignalGenerator.halfNumData * (((double)this.Height - (double)triggerLevelLabelPosition) / this.Height);
                double thresholdForDevice = thereshold - 8;
                if (thresholdForDevice < 0)
                {
                    thresholdForDevice = 0;
                }
                USBDevice.secondWordByteMSB = (byte)thresholdForDevice;

                // setScope is only called when the threshold changed since the last call.
                if (previousTriggerThreshold != thereshold)
                {
                    USBDevice.setScope();
                }

                previousTriggerThreshold = thereshold;
            }
        }
        /***************************************************************/
        private void getScopeMeasurementsLines()
        {
            // Places the marker lines from positions given in sample units by scopeMeasurements,
            // and turns on time measurement and the requested voltage measurements.
            Oscilloscope.measureTime = true;

            double ratioVertical;
            double ratioHorizontal;
            ratioVertical = this.Height / SignalGenerator.numData;
            ratioHorizontal = this.Width / SignalGenerator.numData;
            
            if (scopeMeasurements.ch1VoltageMeasurements)
            {
                Oscilloscope.meausreVoltCh1 = true;
                // Sample positions count upward from the centre. Example: numData 512 with
                // halfNumData 256, height 1024 and position 100 give row 2·(256 − 100) = 312.
                ch1Y1 = ratioVertical * (-scopeMeasurements.ch1Line1VerticalPosition + SignalGenerator.halfNumData);
                ch1HorizontalLine1();
                ch1Y2 = ratioVertical * (-scopeMeasurements.ch1Line2VerticalPosition + SignalGenerator.halfNumData);
                ch1HorizontalLine2();
            }
            else
            {
                Oscilloscope.meausreVoltCh1 = false;
                removeCh1Horizontal();
            }

            if (scopeMeasurements.ch2VoltageMeasurements)
            {
                Oscilloscope.meausreVoltCh2 = true;
                ch2Y1 = ratioVertical * (-scopeMeasurements.ch2Line1VerticalPosition + SignalGenerator.halfNumData);
                ch2HorizontalLine1();
                ch2Y2 = ratioVertical * (-scopeMeasurements.ch2Line2VerticalPosition + SignalGenerator.halfNumData);
                ch2HorizontalLine2();
            }
            else
            {
                Oscilloscope.meausreVoltCh2 = false;
                removeCh2Horizontal();
            }
             
            // The time markers are only scaled by the width ratio, then redrawn with their labels.
            x1 = ratioHorizontal * scopeMeasurements.timeLine1HorizontalPosition;
            verticalLine1();
            x2 = ratioHorizontal * scopeMeasurements.timeLine2HorizontalPosition;
            verticalLine2();
        }

        /**************************************************************/
        public static void setTriggerThreshold(double value)
        {
            // Only acts with Menu.Atmel. It sends SignalGenerator.trigValue as the threshold byte
            // and calls setScope every time, unlike updateTriggerThreshold.
            if (Menu.Atmel)
            {
                USBDevice.secondWordByteMSB =  (byte)SignalGenerator.trigValue;
                USBDevice.setScope();
            }
        }
        /***************************************************************/
        ~OscilloscopeMouse()
        {
            GC.Collect();
        }

    }
}

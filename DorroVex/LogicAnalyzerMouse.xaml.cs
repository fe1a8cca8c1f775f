/*
 * Overlays a logic-analyzer plot with a mouse layer. It shows a dot and a sample or time readout
 * under the pointer, lets the user drag two gold cursor lines and a cyan reference marker, and
 * prints each cursor's position, their difference and a frequency. State is exchanged with
 * LogicAnalyzer and logicPlotter through static fields. Mouse handlers publish press flags,
 * normalized drag deltas and cursor pixel positions, and an `update` handler hooked to
 * `timer.refresh` reacts to flags set elsewhere. `update` resizes the grid, shows or hides the
 * cursors and repositions the marker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DorroVex
{
    /// <summary>
    /// Interaction logic for logicAnalyzerMouse.xaml
    /// </summary>

    public partial class logicAnalyzerMouse : UserControl
    {
        private Line vertical1;
        private Line vertical2;
        private Line MarkerA;
        /// <summary>
        /// Chooses which cursor a drag moves: true for vertical1, false for vertical2. It only
        /// matters while lineMarkerA is false.
        /// </summary>
        private bool vLine1 = true;
        /// <summary>
        /// When true, a drag moves the reference marker instead of either cursor.
        /// </summary>
        private bool lineMarkerA = true;
        /// <summary>
        /// True from a left press within 10 pixels of a line until the button is released; while
        /// set, each mouse move repositions the grabbed line.
        /// </summary>
        private bool mouseDrag = false;
        private bool refMarkerIsAdded = false;
        /// <summary>
        /// Public static press and release flags, exposed so code outside this class can react to
        /// the gesture.
        /// </summary>
        public static bool mouseLeftButtonIsPressedDown = false;
        public static bool mouseLeftButtonIsReleased = false;
        public static bool mouseRighttButtonIsPressedDown = false;
        private double mousePositionX;
        private double mousePositionY;
        private double initialXPositionOfTheMouse;
        private double finalXPositionOfTheMouse;
        public static double initialYPositionOfTheMouse;
        /// <summary>
        /// Drag distances as fractions of the plotter size. Only the larger of the two stays
        /// nonzero after each move.
        /// </summary>
        public static double deltaXPosition;
        public static double finalYPositionOfTheMouse;
        public static double deltaYPosition;
        public static double mouseYPosition;

        /// <summary>
        /// Normalized reference position at the last marker placement; `update` compares against it
        /// to detect outside changes.
        /// </summary>
        private double previousrefPositionInTheMemoryNormalized;
        public static double refLineXPosition;
        public static bool miniRefPositionMustChangeBecauseOfMouse = false;
        /// <summary>
        /// Pixel X positions of cursor 1, cursor 2 and the reference marker, published as static
        /// fields.
        /// </summary>
        public static double t1Coordinates = 0;
        public static double t2Coordinates = 0;
        public static double tMarkerACoordinates = 0;
        


        public logicAnalyzerMouse()
        {
            InitializeComponent();

            // The reference label stays detached until `addMarkerA` places the marker.
            mouseGrid.Children.Remove(labelRef);

            // Lays the four readout labels out in a row, 100 pixels apart.
            labelTimeatMarker1.Margin = new Thickness(0, 0, 0, 0);
            labelTimeatMarker2.Margin = new Thickness(100, 0, 0, 0);
            labelDeltaTime.Margin = new Thickness(200, 0, 0, 0);
            labelFreq.Margin = new Thickness(300, 0, 0, 0);

            labelTimeatMarker1.Foreground = Brushes.Gold; labelTimeatMarker2.Foreground = Brushes.Gold; labelDeltaTime.Foreground = Brushes.Gold; labelFreq.Foreground = Brushes.Gold;
            labelT1.Foreground = Brushes.Gold; labelT2.Foreground = Brushes.Gold;

            Mouse.OverrideCursor = Cursors.Hand;

            // Detaches the cursor labels declared in markup, so they appear only once cursors are
            // enabled, and clears initialVerticalLinesAdded.
            removeVerticalLines();
            vertical1 = new Line();
            vertical2 = new Line();
            MarkerA = new Line();

            // At startup the marker is placed either from the stored normalized reference position
            // or from mousePositionX, which is still 0.
            addMarkerA();

            // Each timer tick runs `update`. The handler is removed when the hosting window
            // closes; delegate equality compares target and method, so a new EventHandler detaches
            // the original one.
            timer.refresh += new EventHandler(update);
            this.Loaded += delegate(object sender2, RoutedEventArgs e2)
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += delegate(object sender3, EventArgs e3)
                    {
                        timer.refresh -= new EventHandler(update);
                    };
                }
            };
        }
        private void mouseGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // While a pan gesture is active, the delta uses mousePositionX and mousePositionY
            // stored by the previous move event, because the new position is read further down.
            // The result therefore lags by one event.
            if (mouseLeftButtonIsPressedDown)
            {
                finalXPositionOfTheMouse = mousePositionX;
                finalYPositionOfTheMouse = mousePositionY - 8;
                // Example: a start at x=100 and a stored x=300 on an 800-pixel plotter give
                // deltaXPosition = 200/800 = 0.25.
                deltaXPosition = (finalXPositionOfTheMouse - initialXPositionOfTheMouse) / logicPlotter.plotterWidth;
                deltaYPosition = (finalYPositionOfTheMouse - initialYPositionOfTheMouse) / logicPlotter.plotterHeight;

                // Keeps only the dominant axis. Example: dx 0.25 and dy 0.05 leave dx 0.25 and set
                // dy to 0, so a gesture acts horizontally or vertically, never both.
                if (Math.Abs(deltaXPosition) > Math.Abs(deltaYPosition))
                {
                    deltaYPosition = 0;
                }
                else
                {
                    deltaXPosition = 0;
                }
            }


            // During a line drag the grabbed line jumps to the position stored by the previous
            // move. The new position is read just below.
            if (mouseDrag == true)
            {
                if (lineMarkerA == false)
                {
                    if (vLine1 == true)
                    {
                        verticalLine1();
                    }
                    else
                    {
                        verticalLine2();
                    }
                }
                else
                {
                    addMarkerA();
                }
            }

            // X is taken relative to the plot's left margin. Y is flipped so it grows upward from
            // the plot bottom, then shifted by a fixed offset.
            mousePositionX = e.GetPosition(null).X - LogicAnalyzer.plotterGridLeftHorizontalAlignmentMargin;
            mousePositionY = logicPlotter.plotterHeight - (e.GetPosition(null).Y) + 195;
            mouseYPosition = mousePositionY - 8;

            if (mousePositionX < 0)
            {
                mousePositionX = 0;
            }
            if (mousePositionY > mouseGrid.Height)
            {
                mousePositionY = mouseGrid.Height;
            }
            // A pointer below the plot area hides the dot and the readout and restores the arrow
            // cursor.
            if (mousePositionY < 0)
            {
                mousePositionY = 0;
                Mouse.OverrideCursor = Cursors.Arrow;
                dot.Foreground = Brushes.Transparent;
                time.Foreground = Brushes.Transparent;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Hand;
                dot.Foreground = Brushes.Gold;
                time.Foreground = Brushes.Gold;
            }

            // The dot is positioned through its bottom margin because Y is measured upward.
            dot.Margin = new Thickness(mousePositionX - 12, 0, 0, mousePositionY - 50);

            // Within 100 pixels of the right edge, the readout is shifted 60 pixels left so it
            // stays inside the plot.
            if (mousePositionX < (logicPlotter.plotterWidth - 100))
            {
                time.Margin = new Thickness(mousePositionX, 0, 0, mousePositionY);
            }
            else
            {
                time.Margin = new Thickness(mousePositionX - 60, 0, 0, mousePositionY);
            }

            // Converts pixel X to a sample index in memory. Example: offset 1000, pre-trigger fill
            // 200, span 500, width 1000 and x=250 give 800 + 125 = 925.
            double t = LogicAnalyzer.memoryOffset - LogicAnalyzer.memoryPreTriggerFill + mousePositionX * LogicAnalyzer.memorySpan / logicPlotter.plotterWidth;

            // Without a known clock, or with time display off, raw sample numbers are shown and
            // the cursors are labelled M1 and M2.
            if ((LogicAnalyzer.clockRateIsNotKnown == true) || (LogicAnalyzer.showTime == false))
            {
                time.Content = Convert.ToString((int)t);
                labelT1.Content = "M1";
                labelT2.Content = "M2";
            }
            else
            {
                // Scales samples to time using the clock period and unit factor. A unit factor of
                // 1 shows whole numbers; any other shows two decimals.
                t = t * LogicAnalyzer.clockPeriod / LogicAnalyzer.unitFactor;
                labelT1.Content = "T1";
                labelT2.Content = "T2";
                if (LogicAnalyzer.unitFactor == 1)
                {
                    time.Content = string.Format("{0:0}", t) + LogicAnalyzer.unit;
                }
                else
                {
                    time.Content = string.Format("{0:0.00}", t) + LogicAnalyzer.unit;
                }
            }
        }

        /// <summary>
        /// Either grabs the nearest line within 10 pixels for dragging, or starts a pan gesture by
        /// recording the start point.
        /// </summary>
        private void mouseGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mousePositionX = e.GetPosition(null).X - LogicAnalyzer.plotterGridLeftHorizontalAlignmentMargin;
            // Hidden lines keep their last X1, or 0 if never placed, so they still take part in
            // this distance test.
            double d1 = Math.Abs(mousePositionX - vertical1.X1);
            double d2 = Math.Abs(mousePositionX - vertical2.X1);
            double d3 = Math.Abs(mousePositionX - MarkerA.X1);
            double d = d1;
            if (d > d2)
            {
                d = d2;
            }
            if (d > d3)
            {
                d = d3;
            }

            deltaXPosition = 0;
            deltaYPosition = 0;

            if (d < 10)
            {
                mouseDrag = true;

                // Without cursors on screen, any grab is treated as the reference marker.
                if (LogicAnalyzer.initialVerticalLinesAdded == true)
                {
                    double d11 = Math.Abs(mousePositionX - vertical1.X1);
                    double d22 = Math.Abs(mousePositionX - vertical2.X1);
                    double d33 = Math.Abs(mousePositionX - MarkerA.X1);
                    // Ties go to vertical1 first, then vertical2, then the marker.
                    if (d11 <= d22 && d11 <= d33)
                    {
                        lineMarkerA = false;
                        vLine1 = true;
                        verticalLine1();
                    }
                    else
                    {
                        if (d22 <= d33)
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
                }
                else
                {
                    lineMarkerA = true;
                    addMarkerA();
                }
            }
            else
            {
                // Publishes the memory offset at the moment of the click, together with the start
                // point, so gesture deltas can be applied relative to it.
                LogicAnalyzer.timeOriginAtTheClickOfTheMouseLeftButton = (int)LogicAnalyzer.memoryOffset;
                initialXPositionOfTheMouse = mousePositionX;
                // Uses Y from the last move event with the same 8-pixel shift as the move handler,
                // so both ends of the gesture are measured alike.
                initialYPositionOfTheMouse = mousePositionY - 8;
                mouseLeftButtonIsPressedDown = true;
                mouseLeftButtonIsReleased = false;
            }
        }
        private void mouseGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends any line drag and any gesture. The release flag stays set for outside readers.
            mouseDrag = false;
            mouseLeftButtonIsPressedDown = false;
            mouseLeftButtonIsReleased = true;
            finalYPositionOfTheMouse = mousePositionY - 8;
        }
        /// <summary>
        /// Converts both cursor X positions into sample or time values, moves their tags above the
        /// lines, and fills the T1, T2, ΔT and F labels.
        /// </summary>
        private void refreshTimeLabels()
        {
            double t1, t2, deltaT;

            // Left edge of the view as a sample index; it is converted to time units only when
            // time display is active.
            double preTrigger = LogicAnalyzer.memoryOffset - LogicAnalyzer.memoryPreTriggerFill;

            if ((LogicAnalyzer.clockRateIsNotKnown == false) && (LogicAnalyzer.showTime == true))
            {
                preTrigger = preTrigger * LogicAnalyzer.clockPeriod / LogicAnalyzer.unitFactor;
            }

            t1Coordinates = vertical1.X1;
            t2Coordinates = vertical2.X1;

            // Example: preTrigger 800, spanTime 500, plotter width 1000 and X1 = 200 give 800 +
            // 100 = 900.
            double tMarker1Final = preTrigger + t1Coordinates * LogicAnalyzer.spanTime / logicPlotter.plotterWidth;
            double tMarker2Final = preTrigger + t2Coordinates * LogicAnalyzer.spanTime / logicPlotter.plotterWidth;          

            t1 = tMarker1Final;
            t2 = tMarker2Final;

            labelT1.Margin = new Thickness(vertical1.X1 - 11, -7, 0, 0);
            labelT2.Margin = new Thickness(vertical2.X1 - 11, -7, 0, 0);

            
            if ((LogicAnalyzer.clockRateIsNotKnown == true) || (LogicAnalyzer.showTime == false))
            {
                labelTimeatMarker1.Content = "M1=" + Convert.ToString((int)tMarker1Final);
                labelTimeatMarker2.Content = "M2=" + Convert.ToString((int)tMarker2Final);
            }
            else
            {
                if (LogicAnalyzer.unitFactor == 1)
                {
                    labelTimeatMarker1.Content = "T1=" + string.Format("{0:0}", tMarker1Final) + LogicAnalyzer.unit;
                    labelTimeatMarker2.Content = "T2=" + string.Format("{0:0}", tMarker2Final) + LogicAnalyzer.unit;
                }
                else
                {
                    labelTimeatMarker1.Content = "T1=" + string.Format("{0:0.00}", tMarker1Final) + LogicAnalyzer.unit;
                    labelTimeatMarker2.Content = "T2=" + string.Format("{0:0.00}", tMarker2Final) + LogicAnalyzer.unit;
                }
            }

            // Signed: deltaT is negative when cursor 2 sits left of cursor 1.
            deltaT = t2 - t1;

            if ((LogicAnalyzer.clockRateIsNotKnown == true) || (LogicAnalyzer.showTime == false))
            {
                labelDeltaTime.Content = "ΔM=" + Convert.ToString((int)deltaT);
                labelFreq.Content = "";
            }
            else
            {
                if (LogicAnalyzer.unitFactor == 1)
                {
                    labelDeltaTime.Content = "ΔT=" + string.Format("{0:0}", deltaT) + LogicAnalyzer.unit;
                    // The frequency is 1000/deltaT. When both cursors share an X, deltaT is 0 and
                    // double division gives infinity rather than throwing.
                    labelFreq.Content = "F=" + string.Format("{0:0.00}", 1000 / deltaT) + "MHz";
                }
                else
                {
                    labelDeltaTime.Content = "ΔT=" + string.Format("{0:0.00}", deltaT) + LogicAnalyzer.unit;
                    labelFreq.Content = "F=" + string.Format("{0:0.00}", 1000 / deltaT) + "KHz";
                }
            }
        }

        /// <summary>
        /// Places the cyan reference line only when addRefMarker is set. The X position comes from
        /// the normalized memory position or from the mouse.
        /// </summary>
        private void addMarkerA()
        {
            if (LogicAnalyzer.addRefMarker == true)
            {
                refMarkerIsAdded = true;
                // The line and label are removed before being added again, because WPF throws when
                // an element that already has a parent is added again.
                mouseGrid.Children.Remove(MarkerA);
                mouseGrid.Children.Remove(labelRef);

                MarkerA.Stroke = System.Windows.Media.Brushes.Cyan;
                MarkerA.StrokeThickness = 2;

                // Example: normalized 0.5, memory 4000, offset 1000, width 800 and span 2000 give
                // (2000 − 1000) × 800 / 2000 = 400 pixels.
                if(LogicAnalyzer.refLinePositionMustChangeBeauseOfMini == true)
				{
                    MarkerA.X1 = (LogicAnalyzer.refPositionInTheMemoryNormalized * LogicAnalyzer.memory - LogicAnalyzer.memoryOffset) * LogicAnalyzer.actualPlotterWidth / LogicAnalyzer.memorySpan;
                    LogicAnalyzer.refLinePositionMustChangeBeauseOfMini = false;
                }
                else
                {
                    MarkerA.X1 = mousePositionX;
                    // Placed by the mouse, so the flag tells the other view it must follow this
                    // position.
                    miniRefPositionMustChangeBecauseOfMouse = true;
                }

                refLineXPosition = MarkerA.X1;

                MarkerA.Y1 = 18;
                MarkerA.X2 = MarkerA.X1;
                MarkerA.Y2 = mouseGrid.Height - 4;


                mouseGrid.Children.Add(MarkerA);
                mouseGrid.Children.Add(labelRef);

                tMarkerACoordinates = MarkerA.X1;
                labelRef.Margin = new Thickness(MarkerA.X1 - 11, -7, 0, 0);

                // Recorded so `update` redraws only when the normalized position changes again.
                previousrefPositionInTheMemoryNormalized = LogicAnalyzer.refPositionInTheMemoryNormalized;

                // Within 20 pixels of either plot edge the marker is hidden, but its X stays
                // stored and published.
                if ((refLineXPosition < 20) || (refLineXPosition > (logicPlotter.plotterWidth - 20)))
                {
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }
        }

        /// <summary>
        /// Moves cursor 1 to the pointer and publishes its pixel X, truncated to int, as the zoom
        /// origin before refreshing the readouts.
        /// </summary>
        private void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);

            vertical1.Stroke = System.Windows.Media.Brushes.Gold;
            vertical1.StrokeThickness = 2;

            vertical1.X1 = mousePositionX;
            vertical1.X2 = vertical1.X1;
            vertical1.Y1 = 12;           
            vertical1.Y2 = mouseGrid.Height - 4;

            mouseGrid.Children.Add(vertical1);

            LogicAnalyzer.zoomOrigion = (int)vertical1.X1;
            refreshTimeLabels();
        }
        /// <summary>
        /// Same as `verticalLine1` for cursor 2, which supplies the zoom end.
        /// </summary>
        private void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);

            vertical2.Stroke = System.Windows.Media.Brushes.Gold;
            vertical2.StrokeThickness = 2;

            vertical2.X1 = mousePositionX;
            vertical2.X2 = vertical2.X1;
            vertical2.Y1 = 12;      
            vertical2.Y2 = mouseGrid.Height - 4;

            mouseGrid.Children.Add(vertical2);

            LogicAnalyzer.zoomEnd = (int)vertical2.X1;

            refreshTimeLabels();
        }
        /// <summary>
        /// Default cursor placement at 20% and 70% of the grid width; for example, a width of 1000
        /// puts them at 200 and 700.
        /// </summary>
        private void addVerticalLines()
        {
            vertical1.Stroke = System.Windows.Media.Brushes.Gold;
            vertical1.StrokeThickness = 2;

            vertical1.X1 = 0.2 * mouseGrid.Width;
            vertical1.X2 = vertical1.X1;
            vertical1.Y1 = 12;
            vertical1.Y2 = mouseGrid.Height - 4;

            LogicAnalyzer.zoomOrigion = (int)vertical1.X1;

            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = System.Windows.Media.Brushes.Gold;
            vertical2.StrokeThickness = 2;

            vertical2.X1 = 0.7 * mouseGrid.Width;
            vertical2.X2 = vertical2.X1;
            vertical2.Y1 = 12;
            vertical2.Y2 = mouseGrid.Height - 4;

            LogicAnalyzer.zoomEnd = (int)vertical2.X1;

            mouseGrid.Children.Add(vertical2);

            LogicAnalyzer.initialVerticalLinesAdded = true;

            refreshTimeLabels();
        }
        /// <summary>
        /// Detaches both cursors and all six cursor labels and clears initialVerticalLinesAdded, so
        /// `addLinesAndLabels` will rebuild them.
        /// </summary>
        private void removeVerticalLines()
        {
            mouseGrid.Children.Remove(vertical1);
            mouseGrid.Children.Remove(vertical2);

            mouseGrid.Children.Remove(labelTimeatMarker1);
            mouseGrid.Children.Remove(labelTimeatMarker2);
            mouseGrid.Children.Remove(labelDeltaTime);
            mouseGrid.Children.Remove(labelFreq);
            mouseGrid.Children.Remove(labelT1);
            mouseGrid.Children.Remove(labelT2);
            LogicAnalyzer.initialVerticalLinesAdded = false;
        }
        /// <summary>
        /// Runs on every timer tick and reconciles the overlay with flags that LogicAnalyzer sets.
        /// </summary>
        private void update(Object o, EventArgs sender)
        {
            // On a plotter size change, the grid is resized, the cursors are rebuilt at their
            // default fractions, and the marker is queued to be recomputed from its memory
            // position.
            if ((mouseGrid.Width != LogicAnalyzer.actualPlotterWidth) || ( mouseGrid.Height != (int)logicPlotter.plotterHeight))
            {
                mouseGrid.Width = LogicAnalyzer.actualPlotterWidth;
                mouseGrid.Height = (int)logicPlotter.plotterHeight;

                if (LogicAnalyzer.addMarkers == true)
                {
                    removeVerticalLines();
                    addLinesAndLabels();
				}

                if (LogicAnalyzer.addRefMarker == true)
                {
                    refMarkerIsAdded = false;
                    LogicAnalyzer.refLinePositionMustChangeBeauseOfMini = true;
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }

            if ((previousrefPositionInTheMemoryNormalized != LogicAnalyzer.refPositionInTheMemoryNormalized) && (LogicAnalyzer.addRefMarker == true))
            {
                // Removing and re-adding labelRef makes it the last child, so it draws above the
                // lines.
                addMarkerA();
                mouseGrid.Children.Remove(labelRef);
                mouseGrid.Children.Add(labelRef);
            }

            // Covers the marker having just been turned on, or having been dropped by a resize.
            if ((LogicAnalyzer.addRefMarker == true) && (refMarkerIsAdded == false))
            {
                addMarkerA();
                mouseGrid.Children.Remove(labelRef);
                mouseGrid.Children.Add(labelRef);
            }
            if ((LogicAnalyzer.addRefMarker == false) && (refMarkerIsAdded == true))
            {
                refMarkerIsAdded = false;
                mouseGrid.Children.Remove(MarkerA);
                mouseGrid.Children.Remove(labelRef);
            }
            // A forced refresh always repositions the marker from its memory position, not from
            // the mouse.
            if (LogicAnalyzer.refLineUpdateIsRequired == true)
            {
                LogicAnalyzer.refLinePositionMustChangeBeauseOfMini = true;
                addMarkerA();
                LogicAnalyzer.refLineUpdateIsRequired = false;
            }

            if (LogicAnalyzer.updatemarkersInfo == true)
			{
                // The request stays pending until cursors exist, so it is not lost before they are
                // added.
                if(LogicAnalyzer.initialVerticalLinesAdded == true)
				{
                    refreshTimeLabels();
                    LogicAnalyzer.updatemarkersInfo = false;
                }
			}
            if (LogicAnalyzer.logicReset == true)
			{
                if (LogicAnalyzer.initialVerticalLinesAdded == true)
                {
                    removeVerticalLines();
                }
                LogicAnalyzer.logicReset = false;                              
                LogicAnalyzer.initialVerticalLinesAdded = false;
			}

            // Runs every tick. `addLinesAndLabels` does nothing once cursors exist, and when
            // markers are off the removal simply repeats.
            if (LogicAnalyzer.addMarkers == true)
            {
                addLinesAndLabels();
            }
            else
            {
                removeVerticalLines();
            }
        }

        ~logicAnalyzerMouse()
        {
            GC.Collect();
        }

        /// <summary>
        /// Shows the hand cursor and the gold dot and readout while the pointer is over the grid.
        /// </summary>
        private void mouseGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            dot.Foreground = Brushes.Gold;
            time.Foreground = Brushes.Gold;
        }

        /// <summary>
        /// Restores the arrow cursor and hides the dot and readout when the pointer leaves.
        /// </summary>
        private void mouseGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            dot.Foreground = Brushes.Transparent;
            time.Foreground = Brushes.Transparent;
        }

        private void mouseGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only set here; nothing in this class clears it.
            mouseRighttButtonIsPressedDown = true;
        }

        private void addLinesAndLabels()
        {
            // The guard makes repeated calls harmless, which lets `update` call this on every
            // tick.
            if (LogicAnalyzer.initialVerticalLinesAdded == false)
            {
                addVerticalLines();

                mouseGrid.Children.Add(labelTimeatMarker1);
                mouseGrid.Children.Add(labelTimeatMarker2);
                mouseGrid.Children.Add(labelDeltaTime);
                mouseGrid.Children.Add(labelFreq);
                mouseGrid.Children.Add(labelT1);
                mouseGrid.Children.Add(labelT2);

                LogicAnalyzer.initialVerticalLinesAdded = true;
                refreshTimeLabels();
            }
        }
    }
}

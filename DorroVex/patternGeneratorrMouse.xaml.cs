/*
 * Draws an interactive overlay on the pattern plotter: a gold dot and readout follow the mouse,
 * and the readout shows the sample index or time under the cursor. It also manages two gold
 * vertical markers (T1/T2) and a cyan reference marker A, which the user drags with the left
 * button, and it shows their positions, difference and frequency. A left press away from every
 * marker records pan deltas in static fields that other classes read. The `update` handler runs on
 * each `timer.refresh` tick and reconciles the drawn lines and labels with the flags in
 * `PatternGenerator`.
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
    /// Interaction logic for patternGeneratorMouse.xaml
    /// </summary>
    /// 

    public partial class patternGeneratorrMouse : UserControl
    {
        /// <summary>
        /// Shared pan-state flags: a press away from every marker sets the pressed flag, and
        /// release clears it and sets the released flag. Within this class, the released flag is
        /// cleared again only by the next such press.
        /// </summary>
        public static bool mouseLeftButtonIsPressedDown = false;
        public static bool mouseLeftButtonIsReleased = false;
        /// <summary>
        /// Set on each right press; nothing in this class resets it.
        /// </summary>
        public static bool mouseRighttButtonIsPressedDown = false;
        /// <summary>
        /// Set when marker A is placed at the mouse X instead of from the normalized memory
        /// position.
        /// </summary>
        public static bool miniRefPositionMustChangeBecauseOfMouse = false;
        /// <summary>
        /// Pixel X of T1, T2 and marker A, published by `refreshTimeLabels` and `addMarkerA`.
        /// </summary>
        public static double t1Coordinates = 0;
        public static double t2Coordinates = 0;
        public static double tMarkerACoordinates = 0;

        /// <summary>
        /// Created once in the constructor and then removed from and re-added to `mouseGrid` as
        /// needed. Their X1 values are read for hit tests even while they are not in the grid.
        /// </summary>
        Line vertical1, vertical2, MarkerA;

        /// <summary>
        /// `vLine1` and `lineMarkerA` choose which marker a drag moves. `mouseDrag` is true from a
        /// press near a marker until release.
        /// </summary>
        bool vLine1 = true, lineMarkerA = true, mouseDrag=false, refMarkerIsAdded = false;

        /// <summary>
        /// Mouse position in plotter coordinates: X from the plotter's left edge, Y measured upward
        /// from its bottom, both clamped in `mouseGrid_MouseMove`.
        /// </summary>
        double mousePositionX, mousePositionY;
        double initialXPositionOfTheMouse, finalXPositionOfTheMouse, previousrefPositionInTheMemoryNormalized;
        /// <summary>
        /// Pan deltas are fractions of plotter width and height, and only one of them is nonzero at
        /// a time.
        /// </summary>
        public static double initialYPositionOfTheMouse, deltaXPosition, finalYPositionOfTheMouse, deltaYPosition, mouseYPosition, refLineXPosition;
        /// <summary>
        /// Sample index under the cursor, truncated from the computed time point.
        /// </summary>
        public static int memoryPosition;

        public patternGeneratorrMouse()
        {
            InitializeComponent();
            // `labelRef` belongs with marker A and is shown only while `addMarkerA` puts it back.
            mouseGrid.Children.Remove(labelRef);

            // Spaces the four readouts 100 px apart along the top.
            labelTimeatMarker1.Margin = new Thickness(0, 0, 0, 0);
            labelTimeatMarker2.Margin = new Thickness(100, 0, 0, 0);
            labelDeltaTime.Margin = new Thickness(200, 0, 0, 0);
            labelFreq.Margin = new Thickness(300, 0, 0, 0);

            labelTimeatMarker1.Foreground = Brushes.Gold;
            labelTimeatMarker2.Foreground = Brushes.Gold;
            labelDeltaTime.Foreground = Brushes.Gold;
            labelFreq.Foreground = Brushes.Gold;
            labelT1.Foreground = Brushes.Gold;
            labelT2.Foreground = Brushes.Gold;

            if (!PatternGenerator.editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
            else{Mouse.OverrideCursor = Cursors.Cross;}

            // Takes the marker lines and their labels out of the grid, so they appear only once
            // `update` sees `addMarkers`.
            removeVerticalLines();

            vertical1 = new Line();
            vertical2 = new Line();
            MarkerA = new Line();

            // With no mouse position yet, X is 0 unless the mini-view flag supplies one, and the
            // edge check in `addMarkerA` then hides the marker again.
            addMarkerA();

            timer.refresh += new EventHandler(update);
            // `Window.GetWindow` is resolved only after `Loaded`. The handler unsubscribes
            // `update` from the timer when the hosting window closes.
            Loaded += (sender, e) =>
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
        }
                
        private void mouseGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
            // Panning step. The deltas use the position stored by the previous move event, because
            // the new position is read further down. Example on an 800×200 plot: moving 80 px
            // right and 10 px up gives dx=0.1 and dy=0.05. Only the larger axis is kept, so dy
            // becomes 0.
            if (mouseLeftButtonIsPressedDown)
            {
                finalXPositionOfTheMouse = mousePositionX;
                finalYPositionOfTheMouse = mousePositionY - 8;
                deltaXPosition = (finalXPositionOfTheMouse - initialXPositionOfTheMouse) / patternPlotter.plotterWidth;
                deltaYPosition = (finalYPositionOfTheMouse - initialYPositionOfTheMouse) / patternPlotter.plotterHeight;
                if (Math.Abs(deltaXPosition) > Math.Abs(deltaYPosition))
                {
                    deltaYPosition = 0;
                }
                else
                {
                    deltaXPosition = 0;
                }
            }

            // Moves the selected marker to the stored mouse X while a marker drag is active.
            if (mouseDrag)
            {
                if (!lineMarkerA)
                {
                    if (vLine1)
                    {
                        verticalLine1();
                    }
                    else{verticalLine2();}
                }
                else { addMarkerA();}                
            }

            // Converts window coordinates to plotter coordinates, flipping Y so it grows upward
            // from the plotter bottom.
            mousePositionX = e.GetPosition(null).X - PatternGenerator.plotterGridLeftHorizontalAlignmentMargin;
            mousePositionY = patternPlotter.plotterHeight - e.GetPosition(null).Y + 195;

            // Published before clamping, shifted by the same 8 px used for the pan start and end
            // Y.
            mouseYPosition = mousePositionY - 8;

            if (mousePositionX < 0)
            {
                mousePositionX = 0;
            }

            if (mousePositionY > patternPlotter.plotterHeight - 4)
            {
                mousePositionY = patternPlotter.plotterHeight - 4;
            }

            // Below the plotter, the cursor dot and readout are hidden and the normal arrow cursor
            // is restored.
            if (mousePositionY < 0)
            {
                mousePositionY = 0;
                Mouse.OverrideCursor = Cursors.Arrow;
                dot.Foreground = Brushes.Transparent;
                time.Foreground = Brushes.Transparent;
            }
            else
            {
                if (!PatternGenerator.editorIsActive)
                {
                    Mouse.OverrideCursor = Cursors.Hand;
                }
                else { Mouse.OverrideCursor = Cursors.Cross; }
                
                dot.Foreground = Brushes.Gold;
                time.Foreground = Brushes.Gold;
            }        

            dot.Margin = new Thickness(mousePositionX - 12, 0, 0, mousePositionY - 46);

            // Within 100 px of the right edge, the readout shifts 60 px left to stay inside the
            // plot.
            if (mousePositionX < (patternPlotter.plotterWidth - 100))
            {
                time.Margin = new Thickness(mousePositionX, 0, 0, mousePositionY);
            }
            else
            {
                time.Margin = new Thickness(mousePositionX-60, 0, 0, mousePositionY);
            }

            // Maps cursor X to a sample index. Example: offset 1000, pre-trigger fill 200, span
            // 4000, width 800, x=200 gives 800 + 200·4000/800 = 1800.
            double timePoint = PatternGenerator.memoryOffset - PatternGenerator.memoryPreTriggerFill + mousePositionX * PatternGenerator.memorySpan / patternPlotter.plotterWidth;

            memoryPosition = (int)timePoint;

            // Without a known clock rate, or with time display off, the raw index is shown and
            // markers are labelled M1/M2. Otherwise the index is multiplied by the clock period
            // and divided by `unitFactor`, shown with no decimals when `unitFactor` is 1 and two
            // decimals otherwise.
            if (PatternGenerator.clockRateIsNotKnown || (!PatternGenerator.showTime))
            {
                time.Content = Convert.ToString(memoryPosition);
                labelT1.Content = "M1";
                labelT2.Content = "M2";
                
            }
            else
            {
                timePoint = timePoint * PatternGenerator.clockPeriod / PatternGenerator.unitFactor;
                labelT1.Content = "T1";
                labelT2.Content = "T2";
                if (PatternGenerator.unitFactor == 1)
                {
                    time.Content = String.Format("{0:0}", timePoint) + PatternGenerator.unit;
                }
                else
                {
                    time.Content = String.Format("{0:0.00}", timePoint) + PatternGenerator.unit; 
                }
            }                        
        }

        /// <summary>
        /// Only acts when the editor is inactive. A press within 10 px of the nearest marker starts
        /// dragging that marker, and any other press starts a pan.
        /// </summary>
        private void mouseGrid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!PatternGenerator.editorIsActive)
            {
                mousePositionX = e.GetPosition(null).X - PatternGenerator.plotterGridLeftHorizontalAlignmentMargin;

                double distanceFromV1 = Math.Abs(mousePositionX - vertical1.X1);
                double distanceFromV2 = Math.Abs(mousePositionX - vertical2.X1);
                double distanceFromA = Math.Abs(mousePositionX - MarkerA.X1);

                // Takes the smallest of the three distances to decide whether the press is on any
                // marker at all.
                double distanceFromMarker = distanceFromV1;

                if (distanceFromMarker > distanceFromV2) { distanceFromMarker = distanceFromV2; }
                if (distanceFromMarker > distanceFromA) { distanceFromMarker = distanceFromA; }

                deltaXPosition = 0;
                deltaYPosition = 0;

                if (distanceFromMarker < 10)
                {
                    mouseDrag = true;
                    if (PatternGenerator.initialVerticalLinesAdded)
                    {
                        double distanceFromLine1 = Math.Abs(mousePositionX - vertical1.X1);
                        double distanceFromLine2 = Math.Abs(mousePositionX - vertical2.X1);
                        double distanceFromMarkerA = Math.Abs(mousePositionX - MarkerA.X1);

                        if (distanceFromLine1 <= distanceFromLine2 && distanceFromLine1 <= distanceFromMarkerA)
                        {//move line1

                            lineMarkerA = false;
                            vLine1 = true;
                            verticalLine1();
                        }
                        else
                        {
                            if (distanceFromLine2 <= distanceFromMarkerA)
                            {//move line2
                                lineMarkerA = false;
                                vLine1 = false;
                                verticalLine2();
                            }
                            else
                            {//move marker A                
                                lineMarkerA = true;
                                addMarkerA();                   
                            }
                        }
                    }
                    else
                    {//move marker A                
                        lineMarkerA = true;
                        addMarkerA();
                    }
                }
                else
                {
                    // Pan start. It saves the memory offset at the click as the origin and the
                    // press point. Y comes from the last move event, since only X is recomputed
                    // here.
                    PatternGenerator.timeOriginAtTheClickOfTheMouseLeftButton = (int)PatternGenerator.memoryOffset;
                    initialXPositionOfTheMouse = mousePositionX;
                    initialYPositionOfTheMouse = mousePositionY - 8;
                    mouseLeftButtonIsPressedDown = true;
                    mouseLeftButtonIsReleased = false;
                }
            }
        }

        /// <summary>
        /// Ends both a marker drag and a pan, and records the final pan Y.
        /// </summary>
        private void mouseGrid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseDrag = false;

            mouseLeftButtonIsPressedDown = false;
            mouseLeftButtonIsReleased = true;
            finalYPositionOfTheMouse = mousePositionY - 8;
        }

        /// <summary>
        /// Converts the pixel X of T1 and T2 into indices or times and writes the readouts. In time
        /// mode, the memory offset is first converted into the displayed unit. The pixel term
        /// always scales by `PatternGenerator.spanTime` over plotter width.
        /// </summary>
        private void refreshTimeLabels()
        {
            double timeAtMarker1 = 0, timeAtMarker2 = 0;

            double memoryOffset = PatternGenerator.memoryOffset - PatternGenerator.memoryPreTriggerFill;

            if (!PatternGenerator.clockRateIsNotKnown && PatternGenerator.showTime)
            {
                memoryOffset = memoryOffset * PatternGenerator.clockPeriod / PatternGenerator.unitFactor;
            }

            t1Coordinates = vertical1.X1;
            t2Coordinates = vertical2.X1;


            double timePoint1 = memoryOffset + t1Coordinates * PatternGenerator.spanTime / patternPlotter.plotterWidth;
            double timePoint2 = memoryOffset + t2Coordinates * PatternGenerator.spanTime / patternPlotter.plotterWidth;

            timeAtMarker1 = timePoint1;
            timeAtMarker2 = timePoint2;

           

            // T1/T2 tags follow their lines, shifted 11 px left to centre over them.
            labelT1.Margin = new Thickness(vertical1.X1 - 11, -7, 0, 0);
            labelT2.Margin = new Thickness(vertical2.X1 - 11, -7, 0, 0);


            if (PatternGenerator.clockRateIsNotKnown || (!PatternGenerator.showTime))
            {
                labelTimeatMarker1.Content = "M1=" + Convert.ToString((int)timePoint1);
                labelTimeatMarker2.Content = "M2=" + Convert.ToString((int)timePoint2);
            }
            else
            {
                if (PatternGenerator.unitFactor == 1)
                {
                    labelTimeatMarker1.Content = "T1=" + String.Format("{0:0}", timePoint1) + PatternGenerator.unit;
                    labelTimeatMarker2.Content = "T2=" + String.Format("{0:0}", timePoint2) + PatternGenerator.unit;
                }
                else
                {
                    labelTimeatMarker1.Content = "T1=" + String.Format("{0:0.00}", timePoint1) + PatternGenerator.unit;
                    labelTimeatMarker2.Content = "T2=" + String.Format("{0:0.00}", timePoint2) + PatternGenerator.unit;
                }
            }            

            // In time mode, frequency is 1000 divided by ΔT, labelled MHz when `unitFactor` is 1
            // and KHz otherwise. With both markers at the same X, ΔT is 0 and the double division
            // gives infinity instead of throwing.
            double deltaTime = timeAtMarker2 - timeAtMarker1;

            if (PatternGenerator.clockRateIsNotKnown || (!PatternGenerator.showTime))
            {
                labelDeltaTime.Content = "ΔM=" + Convert.ToString((int)deltaTime);
                labelFreq.Content = "";
            }
            else
            {
                if (PatternGenerator.unitFactor == 1)
                {
                    labelDeltaTime.Content = "ΔT=" + String.Format("{0:0}", deltaTime) + PatternGenerator.unit;
                    labelFreq.Content = "F=" + String.Format("{0:0.00}",1000 / deltaTime) + "MHz";
                }
                else
                {
                    labelDeltaTime.Content = "ΔT=" + String.Format("{0:0.00}", deltaTime) + PatternGenerator.unit;
                    labelFreq.Content = "F=" + String.Format("{0:0.00}", 1000 / deltaTime) + "KHz";
                }
            }
        }

        /// <summary>
        /// Draws marker A only when `addRefMarker` is set. X comes from one of two sources. If the
        /// mini-view flag is set, X is derived from the normalized memory position, and the flag is
        /// consumed. Otherwise X is the mouse position, and
        /// `miniRefPositionMustChangeBecauseOfMouse` is raised so other code can follow the mouse.
        /// </summary>
        private void addMarkerA()
        {
            if (PatternGenerator.addRefMarker)
            {
                refMarkerIsAdded = true;

                // Removing before adding keeps the line and its label from being in the children
                // collection twice.
                mouseGrid.Children.Remove(MarkerA);
                mouseGrid.Children.Remove(labelRef);

                MarkerA.Stroke = Brushes.Cyan;
                MarkerA.StrokeThickness = 2;

                if (PatternGenerator.refLinePositionMustChangeBeauseOfMini)
                {
                    // Example: normalized 0.5, memory size 8192, offset 2048, width 800, span 4096
                    // gives (4096−2048)·800/4096 = 400 px.
                    MarkerA.X1 = (PatternGenerator.refPositionInTheMemoryNormalized * SignalGenerator.memorySize - PatternGenerator.memoryOffset) * PatternGenerator.actualPlotterWidth / PatternGenerator.memorySpan;
                    PatternGenerator.refLinePositionMustChangeBeauseOfMini = false;
                }
                else
                {
                    MarkerA.X1 = mousePositionX;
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

                // Snapshot that `update` compares against to detect an outside change of the
                // reference position.
                previousrefPositionInTheMemoryNormalized = PatternGenerator.refPositionInTheMemoryNormalized;

                // Within 20 px of either edge the marker is hidden, though its position is still
                // published above.
                if (refLineXPosition < 20 || refLineXPosition > patternPlotter.plotterWidth - 20)
                {
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }
        }
        
        /// <summary>
        /// Moves T1 to the stored mouse X, publishes it as the zoom origin (truncated to int), and
        /// refreshes the readouts. `verticalLine2` does the same for T2 and the zoom end.
        /// </summary>
        private void verticalLine1()
        {
            mouseGrid.Children.Remove(vertical1);

            vertical1.Stroke = Brushes.Gold;
            vertical1.StrokeThickness = 2;

            vertical1.X1 = mousePositionX;

            vertical1.Y1 = 12;

            vertical1.X2 = vertical1.X1;

            vertical1.Y2 = mouseGrid.Height - 4;

            mouseGrid.Children.Add(vertical1);

            PatternGenerator.zoomOrigion = (int)vertical1.X1;
            refreshTimeLabels();
        }

        private void verticalLine2()
        {
            mouseGrid.Children.Remove(vertical2);

            vertical2.Stroke = Brushes.Gold;
            vertical2.StrokeThickness = 2;

            vertical2.X1 = mousePositionX;

            vertical2.Y1 = 12;

            vertical2.X2 = vertical2.X1;

            vertical2.Y2 = mouseGrid.Height - 4;

            mouseGrid.Children.Add(vertical2);
            
            PatternGenerator.zoomEnd = (int)vertical2.X1;
            refreshTimeLabels();

        }

        /// <summary>
        /// Places T1 and T2 at default positions of 20% and 70% of the grid width, for example 160
        /// and 560 px on an 800 px grid. It publishes both as zoom bounds and marks the lines as
        /// added.
        /// </summary>
        private void addVerticalLines()
        {
            vertical1.Stroke = Brushes.Gold;
            vertical1.StrokeThickness = 2;

            vertical1.X1 = 0.2 * mouseGrid.Width;

            vertical1.Y1 = 12;

            vertical1.X2 = vertical1.X1;

            vertical1.Y2 = mouseGrid.Height - 4;

            PatternGenerator.zoomOrigion = (int)vertical1.X1;

            mouseGrid.Children.Add(vertical1);

            vertical2.Stroke = Brushes.Gold;
            vertical2.StrokeThickness = 2;

            vertical2.X1 = 0.7 * mouseGrid.Width;

            vertical2.Y1 = 12;

            vertical2.X2 = vertical2.X1;

            vertical2.Y2 = mouseGrid.Height - 4;

            PatternGenerator.zoomEnd = (int)vertical2.X1;

            mouseGrid.Children.Add(vertical2);
            PatternGenerator.initialVerticalLinesAdded = true;
            refreshTimeLabels();
        }

        /// <summary>
        /// Takes both lines and all six marker labels out of the grid and clears
        /// `initialVerticalLinesAdded`, so the next `addLinesAndLabels` rebuilds them at default
        /// positions.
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

            PatternGenerator.initialVerticalLinesAdded = false;
        }

        /// <summary>
        /// Runs on each timer tick. The order of steps matters: resizing and resets happen before
        /// the final `addMarkers` step, which re-adds the markers in the same tick.
        /// </summary>
        private void update(object o, EventArgs sender)
        {
            // On a size change, the grid is resized to the plotter and the markers are rebuilt at
            // default positions. Marker A is removed and flagged for recomputation from the
            // normalized position. Clearing `refMarkerIsAdded` makes the block below redraw it in
            // this same tick.
            if (mouseGrid.Width != PatternGenerator.actualPlotterWidth || mouseGrid.Height != (int)patternPlotter.plotterHeight)
            {
                mouseGrid.Width = (double)PatternGenerator.actualPlotterWidth;
                mouseGrid.Height = (double)(int)patternPlotter.plotterHeight;

                if(PatternGenerator.addMarkers)
                {
                    removeVerticalLines();
                    addLinesAndLabels();
                }

                if (PatternGenerator.addRefMarker)
                {
                    refMarkerIsAdded = false;
                    PatternGenerator.refLinePositionMustChangeBeauseOfMini = true;
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);                    
                }

            }

            // The reference position changed elsewhere, so marker A is redrawn. Removing and
            // re-adding `labelRef` moves it to the end of the children, which draws it on top.
            if (previousrefPositionInTheMemoryNormalized != PatternGenerator.refPositionInTheMemoryNormalized)
            {
                if (PatternGenerator.addRefMarker)
                {
                    addMarkerA();
                    mouseGrid.Children.Remove(labelRef);
                    mouseGrid.Children.Add(labelRef);
                }
            }

            if (PatternGenerator.addRefMarker)
            {
                if (!refMarkerIsAdded) 
                {
                    addMarkerA();
                    mouseGrid.Children.Remove(labelRef);
                    mouseGrid.Children.Add(labelRef);
                }
            }

            // Turning `addRefMarker` off removes marker A once and records that it is gone.
            if (!PatternGenerator.addRefMarker)
            {
                if (refMarkerIsAdded)
                {
                    refMarkerIsAdded = false;
                    mouseGrid.Children.Remove(MarkerA);
                    mouseGrid.Children.Remove(labelRef);
                }
            }

            // An outside request forces marker A to be recomputed from the normalized memory
            // position. The request is then consumed.
            if (PatternGenerator.refLineUpdateIsRequired)
            {                
                PatternGenerator.refLinePositionMustChangeBeauseOfMini = true;
                
                addMarkerA();

                PatternGenerator.refLineUpdateIsRequired = false;
            }

            // The request stays pending until the vertical lines exist, and is consumed only after
            // the readouts are refreshed.
            if (PatternGenerator.updatemarkersInfo)
            {
                if (PatternGenerator.initialVerticalLinesAdded)
                {                   
                    refreshTimeLabels();
                    PatternGenerator.updatemarkersInfo = false;
                }
            }

            // A reset removes the markers. If `addMarkers` is still set, the step below puts them
            // back at default positions in the same tick.
            if (PatternGenerator.logicReset)
            {
                if (PatternGenerator.initialVerticalLinesAdded)
                {
                    removeVerticalLines();
                }
                PatternGenerator.logicReset = false;
                PatternGenerator.initialVerticalLinesAdded = false;
            }

            // Evaluated every tick. `addLinesAndLabels` does nothing while the lines already
            // exist, and the other branch keeps them removed.
            if(PatternGenerator.addMarkers)
            {
                addLinesAndLabels();                
            }
            else
            {
                removeVerticalLines();
            }            

        }

        /// <summary>
        /// Adds lines and labels only when they are absent, so repeated calls from `update` do not
        /// add duplicate children.
        /// </summary>
        private void addLinesAndLabels()
        {
            if (!PatternGenerator.initialVerticalLinesAdded)
            {
                addVerticalLines();
                mouseGrid.Children.Add(labelTimeatMarker1);
                mouseGrid.Children.Add(labelTimeatMarker2);
                mouseGrid.Children.Add(labelDeltaTime);
                mouseGrid.Children.Add(labelFreq);
                mouseGrid.Children.Add(labelT1);
                mouseGrid.Children.Add(labelT2);
                PatternGenerator.initialVerticalLinesAdded = true;
                refreshTimeLabels();
                
            }            

        }
        /// <summary>
        /// Entering the plot restores the mode cursor (hand outside the editor, cross inside) and
        /// shows the dot and readout. Leaving hides them and restores the arrow.
        /// </summary>
        private void mouseGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!PatternGenerator.editorIsActive)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
            else
            {
                Mouse.OverrideCursor = Cursors.Cross;
            }

            dot.Foreground = Brushes.Gold;
            time.Foreground = Brushes.Gold;
        }

        private void mouseGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
            dot.Foreground = Brushes.Transparent;
            time.Foreground = Brushes.Transparent;
        }

        ~patternGeneratorrMouse()
        {
            GC.Collect();
        }

        /// <summary>
        /// Only records that the right button was pressed. The flag is left for other code to read
        /// and reset.
        /// </summary>
        private void mouseGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseRighttButtonIsPressedDown = true;
        }
    }

}

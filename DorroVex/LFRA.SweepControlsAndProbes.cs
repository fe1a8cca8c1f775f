/*
 * Handles the analyzer window's buttons for vertical scaling, sweep type, reference source,
 * frequency units, trace visibility, measurement mode, source impedance and probe factors. Most
 * handlers change fields on bodeAnalyzer or on the window and then call getSetUp to rebuild the
 * display. Each vertical axis is kept as a bottom value on the window plus a top scale and a range
 * on bodeAnalyzer, and most scale changes set the top to the bottom plus the range. Zoom-in takes
 * two presses: the first sets a flag on bodeAnalyzer, and a later press applies the zoom from the
 * bodeMouse selection and clears the flag.
 */
using System;
using System.Windows;

namespace DorroVex
{
  public partial class LFRA : Window
  {
    /// <summary>
    /// Switches the gain axis to a linear scale with its default range, then reloads the
    /// frequencies and grid from the controls before getSetUp rebuilds the display. clearScreen
    /// runs first, so the old plot is erased before any of the new settings are read.
    /// </summary>
    private void buttonLinearScale_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.gainRange = defaultGainRangeLinear;
      gainPlotBottom = gainPlotBottomScaleLinear;
      bodeAnalyzer.gainPlotTopScale = 2;
      bodeAnalyzer.linearVerticalScale = true;
      clearScreen();
      getStartFrequency();
      getStopFrequency();
      getGridLines();
      getSetUp();
    }

    /// <summary>
    /// The percent button selects the logarithmic sweep and the steps button the linear one, each
    /// through its own reader method.
    /// </summary>
    private void buttonSweepPercent_Click(object sender, RoutedEventArgs e)
    {
      getLogSweep();
    }

    private void buttonSweepSteps_Click(object sender, RoutedEventArgs e)
    {
      getLinearSweep();
    }

    /// <summary>
    /// In log mode this lowers the gain window by a tenth of its range, and in linear mode it
    /// doubles the range. In impedance mode it lowers each selected quantity's window by a tenth.
    /// For example, a log range of 60 with a bottom of -40 gives a bottom of -46 and a top of 14.
    /// </summary>
    private void increaseGainOffset_Click(object sender, RoutedEventArgs e)
    {
      if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
      {
        if (bodeAnalyzer.linearVerticalScale)
        {
          // Linear mode doubles the span, capped at 512, and pins the bottom to zero so the top
          // equals the new span; the top is then also held at maxlinearGainRange.
          bodeAnalyzer.gainRange *= 2;
          if (bodeAnalyzer.gainRange > 512) bodeAnalyzer.gainRange = 512;
          gainPlotBottom = 0;
          bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange;
          if (bodeAnalyzer.gainPlotTopScale > maxlinearGainRange) bodeAnalyzer.gainPlotTopScale = maxlinearGainRange;
        }
        else
        {
          gainPlotBottom -= (bodeAnalyzer.gainRange / 10);
          // The clamp stops the bottom at gainPlotBottomLimit, but the top is still the bottom
          // plus the full range, so the window keeps its height when it reaches the limit.
          if (gainPlotBottom < gainPlotBottomLimit) gainPlotBottom = gainPlotBottomLimit;
          bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange;
        }
      }
      else
      {
        // Resistance, capacitance and inductance are each tested on their own, so every flag that
        // is set has its window shifted; the quantity buttons further down set only one of them.
        if (bodeAnalyzer.resistance)
        {
          resistancePlotBottomScale -= (bodeAnalyzer.resistanceRange / 10);
          if (resistancePlotBottomScale < resistancePlotBottomLimit) resistancePlotBottomScale = resistancePlotBottomLimit;
          bodeAnalyzer.resistancePlotTopScale = resistancePlotBottomScale + bodeAnalyzer.resistanceRange;
        }
        if (bodeAnalyzer.capacitance)
        {
          capacitancePlotBottomScale -= (bodeAnalyzer.capacitanceRange / 10);
          if (capacitancePlotBottomScale < capacitancePlotBottomLimit) capacitancePlotBottomScale = capacitancePlotBottomLimit;
          bodeAnalyzer.capacitancePlotTopScale = capacitancePlotBottomScale + bodeAnalyzer.capacitanceRange;
        }
        if (bodeAnalyzer.inductance)
        {
          inductancePlotBottomScale -= (bodeAnalyzer.inductanceRange / 10);
          if (inductancePlotBottomScale < inductancePlotBottomLimit) inductancePlotBottomScale = inductancePlotBottomLimit;
          bodeAnalyzer.inductancePlotTopScale = inductancePlotBottomScale + bodeAnalyzer.inductanceRange;
        }
      }
      // The refresh flag is set before the grid is rebuilt. The plot is redrawn only when
      // graphIscomplete is true; otherwise only the grid lines are redone here.
      screenRefreshIsTakingPlace = true;
      getGridLines();
      if (graphIscomplete)refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Mirrors the increase handler. Log mode raises the window by a tenth of its range, clamped at
    /// gainPlotTopLimit. Linear mode halves the span, down to minlinearGainRange, with the bottom
    /// at zero, so a span of 8 becomes 4 with a top of 4.
    /// </summary>
    private void reduceGainOffset_Click(object sender, RoutedEventArgs e)
    {
      if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
      {
        if (bodeAnalyzer.linearVerticalScale)
        {
          bodeAnalyzer.gainRange /= 2;
          if (bodeAnalyzer.gainRange < minlinearGainRange) bodeAnalyzer.gainRange = minlinearGainRange;
          gainPlotBottom = 0;
          bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange;
        }
        else
        {
          gainPlotBottom += (bodeAnalyzer.gainRange / 10);
          if (gainPlotBottom > gainPlotTopLimit) gainPlotBottom = gainPlotTopLimit;
          bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange;
        }
      }
      else
      {
        if (bodeAnalyzer.resistance)
        {
          resistancePlotBottomScale += (bodeAnalyzer.resistanceRange / 10);
          if (resistancePlotBottomScale > resistancePlotTopLimit) resistancePlotBottomScale = resistancePlotTopLimit;
          bodeAnalyzer.resistancePlotTopScale = resistancePlotBottomScale + bodeAnalyzer.resistanceRange;
        }
        if (bodeAnalyzer.capacitance)
        {
          capacitancePlotBottomScale += (bodeAnalyzer.capacitanceRange / 10);
          if (capacitancePlotBottomScale > capacitancePlotTopLimit) capacitancePlotBottomScale = capacitancePlotTopLimit;
          bodeAnalyzer.capacitancePlotTopScale = capacitancePlotBottomScale + bodeAnalyzer.capacitanceRange;
        }
        if (bodeAnalyzer.inductance)
        {
          inductancePlotBottomScale += (bodeAnalyzer.inductanceRange / 10);
          if (inductancePlotBottomScale > inductancePlotTopLimit) inductancePlotBottomScale = inductancePlotTopLimit;
          bodeAnalyzer.inductancePlotTopScale = inductancePlotBottomScale + bodeAnalyzer.inductanceRange;
        }
      }
      screenRefreshIsTakingPlace = true;
      getGridLines();
      if (graphIscomplete)refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Lowers the phase window by a tenth of its range. If that passes phasePlotBottomLimit, the
    /// bottom is clamped and the range is reset to defaultPhaseRange, and the top is then computed
    /// from both.
    /// </summary>
    private void increasePhaseOffset_Click(object sender, RoutedEventArgs e)
    {
      phasePlotBottomScale -= (bodeAnalyzer.phaseRange / 10);
      if (phasePlotBottomScale < phasePlotBottomLimit)
      {
        phasePlotBottomScale = phasePlotBottomLimit;
        bodeAnalyzer.phaseRange = defaultPhaseRange;
      }
      bodeAnalyzer.phasePlotTopScale = phasePlotBottomScale + bodeAnalyzer.phaseRange;
      screenRefreshIsTakingPlace = true;
      getGridLines();
      if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Raises the phase window by a tenth of its range and recomputes the top from the new bottom.
    /// </summary>
    private void reducePhaseOffset_Click(object sender, RoutedEventArgs e)
    {
      phasePlotBottomScale += (bodeAnalyzer.phaseRange / 10);
      if (bodeAnalyzer.phasePlotTopScale > phasePlotTopLimit)
      {
        phasePlotBottomScale = phasePlotBottomLimit;
        bodeAnalyzer.phaseRange = defaultPhaseRange;
      }
      bodeAnalyzer.phasePlotTopScale = phasePlotBottomScale+ bodeAnalyzer.phaseRange;
      screenRefreshIsTakingPlace = true;
      getGridLines();
      if (graphIscomplete) refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Each of the three reference buttons sets one of ch1IsReference, ch2IsReference and
    /// internalIsRefrence and clears the other two, so after any press exactly one source is marked
    /// as the reference.
    /// </summary>
    private void buttonCh1IsRef_Click(object sender, RoutedEventArgs e)
    {
      ch1IsReference = true;
      ch2IsReference =false;
      internalIsRefrence = false;
      getSetUp();
    }

    private void buttonCh2IsRef_Click(object sender, RoutedEventArgs e)
    {
      ch2IsReference = true;
      ch1IsReference =false; 
      internalIsRefrence = false;
      getSetUp();
    }

    private void buttonInternalIsRef_Click(object sender, RoutedEventArgs e)
    {
      internalIsRefrence = true;
      ch1IsReference =false;
      ch2IsReference =false;
      getSetUp();
    }

    /// <summary>
    /// Cycles the stop frequency's unit by dividing the multiplier by 1000 on each press. It
    /// returns to 1 once it falls below one millionth. The start button below does the same for its
    /// own multiplier.
    /// </summary>
    private void buttonStopFrequencyUnit_Click(object sender, RoutedEventArgs e)
    {
      stopFrequencyMultiplier /= 1000;
      if(stopFrequencyMultiplier<.000001) stopFrequencyMultiplier = 1;
      getSetUp();
    }

    private void buttonStartFrequencyUnit_Click(object sender, RoutedEventArgs e)
    {
      startFrequencyMultiplier /= 1000;
      if (startFrequencyMultiplier < .000001) startFrequencyMultiplier = 1;
      getSetUp();
    }

    /// <summary>
    /// Each of the three remove handlers toggles a trace flag and redraws at once, without the
    /// graphIscomplete check that the offset handlers use.
    /// </summary>
    private void removeGain_Click(object sender, RoutedEventArgs e)
    {
      removeGainFromThePlot = !removeGainFromThePlot;
      getSetUp();
      refreshTheGainOrImpedanceAndPhasePlot();
    }

    private void removePhase_Click(object sender, RoutedEventArgs e)
    {
      removePhaseFromThePlot = !removePhaseFromThePlot;
      getSetUp();
      refreshTheGainOrImpedanceAndPhasePlot();
    }

    private void removeNoisePhase_Click(object sender, RoutedEventArgs e)
    {
      removeNoisePhaseFromThePlot = !removeNoisePhaseFromThePlot;
      getSetUp();
      refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// When the scope is not being calibrated, the first press only sets ch2MeausrePhase. A press
    /// with the flag already set runs zoomInPhase, which clears the flag when it applies a zoom.
    /// </summary>
    private void buttonPhaseZoomIn_Click(object sender, RoutedEventArgs e)
    {
      if (!Oscilloscope.scopeIsbeingcalibrated)
      {
        if (!bodeAnalyzer.ch2MeausrePhase) bodeAnalyzer.ch2MeausrePhase = true;
        else zoomInPhase();
        getSetUp();
      }
    }

    /// <summary>
    /// Zoom-out needs no earlier press and acts at once, but it also does nothing during
    /// calibration.
    /// </summary>
    private void buttonPhaseZoomOut_Click(object sender, RoutedEventArgs e)
    {
      if (!Oscilloscope.scopeIsbeingcalibrated) zoomOutPhase();
    }

    /// <summary>
    /// Uses the same two-press pattern as the phase zoom, with ch1MeausreGain. zoomInGain clears
    /// the flag whether or not the range allowed a zoom.
    /// </summary>
    private void buttonGainZoomIn_Click(object sender, RoutedEventArgs e)
    {
      if (!Oscilloscope.scopeIsbeingcalibrated)
      {
        if (!bodeAnalyzer.ch1MeausreGain) bodeAnalyzer.ch1MeausreGain = true;
        else zoomInGain();
        getSetUp();
      }
    }

    private void buttonGainZoomOut_Click(object sender, RoutedEventArgs e)
    {
      if (!Oscilloscope.scopeIsbeingcalibrated) zoomOutGain();
    }

    /// <summary>
    /// Maps the vertical pixel rows of the bodeMouse selection onto the current axis and makes that
    /// slice the new window. Row 0 is the top of the plot, so row y stands for the bottom plus
    /// range times (height - y) / height. For example, with a height of 400, a bottom of 0 and a
    /// range of 100, a selection from row 100 to row 300 gives a top of 75, a bottom of 25 and a
    /// range of 50.
    /// </summary>
    private void zoomInGain()
    {
      double top = bodeMouse.gainY1, bottom = bodeMouse.gainY2, swap;
      // The two rows can arrive in either order. After the swap, top holds the smaller row, which
      // is the higher value on the axis.
      if (top > bottom)
      {
        swap = bottom;
        bottom = top;
        top = swap;
      }
      double range = bottom - top;

      if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
      {
        // Zoom stops once the range is no more than 1 in log mode, or no more than
        // minlinearGainRange in linear mode, so repeated zooms cannot shrink the window below
        // that.
        double lowestZoomIn = 1;
        if (bodeAnalyzer.linearVerticalScale == true) lowestZoomIn = minlinearGainRange;
        if (bodeAnalyzer.gainRange > lowestZoomIn)
        {
          // The top must be computed before the bottom moves, because both formulas start from the
          // old bottom and the old range. The range is updated last for the same reason.
          bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange *
            ((double)bodeAnalyzer.bodeScreenHeight - top) / (double)bodeAnalyzer.bodeScreenHeight;
          gainPlotBottom += bodeAnalyzer.gainRange *
            ((double)bodeAnalyzer.bodeScreenHeight - bottom) / (double)bodeAnalyzer.bodeScreenHeight;
          bodeAnalyzer.gainRange = range / (double)bodeAnalyzer.bodeScreenHeight * bodeAnalyzer.gainRange;
        }
      }
      else
      {
        // Impedance mode applies the same mapping to each selected quantity whose range is above
        // 1.
        if (bodeAnalyzer.resistance && bodeAnalyzer.resistanceRange > 1)
        {
          bodeAnalyzer.resistancePlotTopScale = resistancePlotBottomScale + bodeAnalyzer.resistanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - top) / (double)bodeAnalyzer.bodeScreenHeight;
          resistancePlotBottomScale += bodeAnalyzer.resistanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - bottom) / (double)bodeAnalyzer.bodeScreenHeight;
          bodeAnalyzer.resistanceRange = range / (double)bodeAnalyzer.bodeScreenHeight * bodeAnalyzer.resistanceRange;
        }
        if (bodeAnalyzer.capacitance && bodeAnalyzer.capacitanceRange > 1)
        {
          bodeAnalyzer.capacitancePlotTopScale = capacitancePlotBottomScale + bodeAnalyzer.capacitanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - top) / (double)bodeAnalyzer.bodeScreenHeight;
          capacitancePlotBottomScale += bodeAnalyzer.capacitanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - bottom) / (double)bodeAnalyzer.bodeScreenHeight;
          bodeAnalyzer.capacitanceRange = range / (double)bodeAnalyzer.bodeScreenHeight * bodeAnalyzer.capacitanceRange;
        }
        if (bodeAnalyzer.inductance && bodeAnalyzer.inductanceRange > 1)
        {
          bodeAnalyzer.inductancePlotTopScale = inductancePlotBottomScale + bodeAnalyzer.inductanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - top) / (double)bodeAnalyzer.bodeScreenHeight;
          inductancePlotBottomScale += bodeAnalyzer.inductanceRange *
            ((double)bodeAnalyzer.bodeScreenHeight - bottom) / (double)bodeAnalyzer.bodeScreenHeight;
          bodeAnalyzer.inductanceRange = range / (double)bodeAnalyzer.bodeScreenHeight * bodeAnalyzer.inductanceRange;
        }
      }
      // The flag is cleared and the display rebuilt even when no branch above changed the scale.
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
      refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Widens the current window while keeping it within the axis limits. The linear and impedance
    /// branches lower the bottom and raise the top by half a step each, clamp both ends, and take
    /// the range from the clamped ends, so a window against one limit grows only on its free side.
    /// The log branch instead lowers only the bottom and doubles the range.
    /// </summary>
    private void zoomOutGain()
    {
      if (!bodeAnalyzer.ImpedanceIsBeingMeasured)
      {
        if (bodeAnalyzer.linearVerticalScale)
        {
          if (bodeAnalyzer.gainRange < maxlinearGainRange)
          {
            // The step is half the span, or the whole span once the span is past half the maximum.
            // For example, if maxlinearGainRange is above 80, a span from 20 to 60 becomes 10 to
            // 70, a span of 60.
            double step = bodeAnalyzer.gainRange / 2;
            if (bodeAnalyzer.gainRange > maxlinearGainRange / 2) step = bodeAnalyzer.gainRange;
            gainPlotBottom -= (step / 2);
            if (gainPlotBottom < 0) gainPlotBottom = 0;
            bodeAnalyzer.gainPlotTopScale += (step / 2);
            if (bodeAnalyzer.gainPlotTopScale >= maxlinearGainRange) bodeAnalyzer.gainPlotTopScale = maxlinearGainRange;
            bodeAnalyzer.gainRange = bodeAnalyzer.gainPlotTopScale - gainPlotBottom;
          }
        }
        else
        {
          // Log mode lowers the bottom by a quarter of the range, or by half when the bottom sits
          // at either limit, and doubles the range up to defaultGainRangeLog. For example, a range
          // of 20 with a bottom of -40 gives a bottom of -45, a range of 40 and a top of -5.
          if (bodeAnalyzer.gainRange < defaultGainRangeLog)
          {
            double step = bodeAnalyzer.gainRange / 2;
            if ((gainPlotBottom == gainPlotTopLimit) || (gainPlotBottom == gainPlotBottomLimit)) step = bodeAnalyzer.gainRange;
            gainPlotBottom -= (step / 2);
            if (gainPlotBottom < gainPlotBottomLimit) gainPlotBottom = gainPlotBottomLimit;
            if (gainPlotBottom > gainPlotTopLimit) gainPlotBottom = gainPlotTopLimit;
            bodeAnalyzer.gainRange *= 2;
            if (bodeAnalyzer.gainRange > defaultGainRangeLog) bodeAnalyzer.gainRange = defaultGainRangeLog;
            bodeAnalyzer.gainPlotTopScale = gainPlotBottom + bodeAnalyzer.gainRange;
            bodeAnalyzer.gainRange = bodeAnalyzer.gainPlotTopScale - gainPlotBottom;
            // Once the range is within 5 of the default, the view snaps back to the full default
            // window, which starts at -90.
            if ((defaultGainRangeLog - bodeAnalyzer.gainRange) < 5)
            {
              bodeAnalyzer.gainRange = defaultGainRangeLog;
              gainPlotBottom = -90;
              bodeAnalyzer.gainPlotTopScale = defaultGainRangeLog - 90;
            }
          }
        }
      }
      else
      {
        // Each selected impedance quantity grows by the same step rule while its range is below
        // its top limit. The step is the whole range when either end already sits on a limit, so
        // the free end moves twice as far.
        if ((bodeAnalyzer.resistance) && (bodeAnalyzer.resistanceRange < resistancePlotTopLimit))
        {
          double step = bodeAnalyzer.resistanceRange / 2;
          if ((bodeAnalyzer.resistancePlotTopScale == resistancePlotTopLimit) || (resistancePlotBottomScale == resistancePlotBottomLimit)) step = bodeAnalyzer.resistanceRange;
          resistancePlotBottomScale -= (step / 2);
          bodeAnalyzer.resistancePlotTopScale += (step / 2);
          if (resistancePlotBottomScale < resistancePlotBottomLimit) resistancePlotBottomScale = resistancePlotBottomLimit;
          if (bodeAnalyzer.resistancePlotTopScale > resistancePlotTopLimit) bodeAnalyzer.resistancePlotTopScale = resistancePlotTopLimit;
          bodeAnalyzer.resistanceRange = bodeAnalyzer.resistancePlotTopScale - resistancePlotBottomScale;
          // When the widened range is within 5 of the top limit, the window is set to run from the
          // bottom limit to the top limit.
          if ((resistancePlotTopLimit - bodeAnalyzer.resistanceRange) < 5)
          {
            bodeAnalyzer.resistanceRange = resistancePlotTopLimit;
            resistancePlotBottomScale = resistancePlotBottomLimit;
            bodeAnalyzer.resistancePlotTopScale = resistancePlotTopLimit;
          }
        }
        if ((bodeAnalyzer.capacitance) && (bodeAnalyzer.capacitanceRange < capacitancePlotTopLimit))
        {
          double step = bodeAnalyzer.capacitanceRange / 2;
          if ((bodeAnalyzer.capacitancePlotTopScale == capacitancePlotTopLimit) || (capacitancePlotBottomScale == capacitancePlotBottomLimit)) step = bodeAnalyzer.capacitanceRange;
          capacitancePlotBottomScale -= (step / 2);
          bodeAnalyzer.capacitancePlotTopScale += (step / 2);
          if (capacitancePlotBottomScale < capacitancePlotBottomLimit) capacitancePlotBottomScale = capacitancePlotBottomLimit;
          if (bodeAnalyzer.capacitancePlotTopScale > capacitancePlotTopLimit) bodeAnalyzer.capacitancePlotTopScale = capacitancePlotTopLimit;
          bodeAnalyzer.capacitanceRange = bodeAnalyzer.capacitancePlotTopScale - capacitancePlotBottomScale;
          if ((capacitancePlotTopLimit - bodeAnalyzer.capacitanceRange) < 5)
          {
            bodeAnalyzer.capacitanceRange = capacitancePlotTopLimit;
            capacitancePlotBottomScale = capacitancePlotBottomLimit;
            bodeAnalyzer.capacitancePlotTopScale = capacitancePlotTopLimit;
          }
        }
        if ((bodeAnalyzer.inductance) && (bodeAnalyzer.inductanceRange < inductancePlotTopLimit))
        {
          double step = bodeAnalyzer.inductanceRange / 2;
          if ((bodeAnalyzer.inductancePlotTopScale == inductancePlotTopLimit) || (inductancePlotBottomScale == inductancePlotBottomLimit)) step = bodeAnalyzer.inductanceRange;
          inductancePlotBottomScale -= (step / 2);
          bodeAnalyzer.inductancePlotTopScale += (step / 2);
          if (inductancePlotBottomScale < inductancePlotBottomLimit) inductancePlotBottomScale = inductancePlotBottomLimit;
          if (bodeAnalyzer.inductancePlotTopScale > inductancePlotTopLimit) bodeAnalyzer.inductancePlotTopScale = inductancePlotTopLimit;
          bodeAnalyzer.inductanceRange = bodeAnalyzer.inductancePlotTopScale - inductancePlotBottomScale;
          if ((inductancePlotTopLimit - bodeAnalyzer.inductanceRange) < 5)
          {
            bodeAnalyzer.inductanceRange = inductancePlotTopLimit;
            inductancePlotBottomScale = inductancePlotBottomLimit;
            bodeAnalyzer.inductancePlotTopScale = inductancePlotTopLimit;
          }
        }
      }
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
      refreshTheGainOrImpedanceAndPhasePlot();
    }

    /// <summary>
    /// Applies the selection zoom from zoomInGain to the phase axis. When the range is already 1 or
    /// less, nothing happens and ch2MeausrePhase stays set.
    /// </summary>
    private void zoomInPhase()
    {
      if (bodeAnalyzer.phaseRange > 1)
      {
        double top = bodeMouse.phaseY1;
        double bottom = bodeMouse.phaseY2;
        double swap;
        if (top > bottom)
        {
          swap = bottom;
          bottom = top;
          top = swap;
        }
        double range = bottom - top;
        bodeAnalyzer.phasePlotTopScale = phasePlotBottomScale + bodeAnalyzer.phaseRange *
          ((double)bodeAnalyzer.bodeScreenHeight - top) / (double) bodeAnalyzer.bodeScreenHeight;
        phasePlotBottomScale += bodeAnalyzer.phaseRange *
          ((double)bodeAnalyzer.bodeScreenHeight - bottom) / (double)bodeAnalyzer.bodeScreenHeight;
        bodeAnalyzer.phaseRange = range / (double)bodeAnalyzer.bodeScreenHeight * bodeAnalyzer.phaseRange;
        bodeAnalyzer.ch2MeausrePhase = false;
        getSetUp();
        refreshTheGainOrImpedanceAndPhasePlot();
      }
    }

    /// <summary>
    /// Widens the phase window by half its range, split evenly above and below, or by the whole
    /// range when an end is on a limit. It then clamps each end and takes the range from the
    /// clamped ends. Nothing changes once the range reaches defaultPhaseRange.
    /// </summary>
    private void zoomOutPhase()
    {
      if (bodeAnalyzer.phaseRange < defaultPhaseRange)
      {
        double step = bodeAnalyzer.phaseRange / 2;
        if ((bodeAnalyzer.phasePlotTopScale == phasePlotTopLimit) || (phasePlotBottomScale == phasePlotBottomLimit)) step = bodeAnalyzer.phaseRange;
        bodeAnalyzer.phasePlotTopScale += (step / 2);
        if (bodeAnalyzer.phasePlotTopScale > phasePlotTopLimit) bodeAnalyzer.phasePlotTopScale = phasePlotTopLimit;
        phasePlotBottomScale -= (step / 2);
        if (phasePlotBottomScale < phasePlotBottomLimit) phasePlotBottomScale = phasePlotBottomLimit;
        bodeAnalyzer.phaseRange = bodeAnalyzer.phasePlotTopScale - phasePlotBottomScale;
        bodeAnalyzer.ch2MeausrePhase = false;
        getSetUp();
        refreshTheGainOrImpedanceAndPhasePlot();
      }
    }

    /// <summary>
    /// Switching between gain and impedance clears ch1MeausreGain, so the next gain zoom-in press
    /// only sets the flag again and does not zoom.
    /// </summary>
    private void buttonDoGain_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.ImpedanceIsBeingMeasured = false;
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
    }

    private void buttonDoImpedance_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.ImpedanceIsBeingMeasured = true;
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
    }

    /// <summary>
    /// Each of the three quantity buttons sets one of resistance, capacitance and inductance and
    /// clears the others. The offset and zoom handlers test each flag separately, so they then act
    /// on just that quantity.
    /// </summary>
    private void buttonDoRes_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.resistance = true;
      bodeAnalyzer.capacitance = false;
      bodeAnalyzer.inductance = false;
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
    }

    private void buttonDoCap_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.resistance = false;
      bodeAnalyzer.capacitance = true;
      bodeAnalyzer.inductance = false;
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
    }

    private void buttonDoInductance_Click(object sender, RoutedEventArgs e)
    {
      bodeAnalyzer.resistance = false;
      bodeAnalyzer.capacitance = false;
      bodeAnalyzer.inductance = true;
      bodeAnalyzer.ch1MeausreGain = false;
      getSetUp();
    }

    private void removeImpedance_Click(object sender, RoutedEventArgs e)
    {
      getSetUp();
    }

    private void button50OhmImpedance_Click(object sender, RoutedEventArgs e)
    {
      getAmplitude();
      getOffset();
      // Amplitude and offset are read from the text boxes before the toggle. Going to 50 ohm
      // halves both the offset and the amplitude, and leaving it doubles both.
      inputImpedanceIs50 = !inputImpedanceIs50;
      if (inputImpedanceIs50)
      {
        peakToPeakAmplitude /= 2;
        offset /= 2;
      }
      else
      {
        peakToPeakAmplitude *= 2;
        offset *= 2;
      }
      // The stored values are 1000 times the numbers shown. For example, an amplitude shown as 2
      // is stored as 2000, becomes 1000 when switching to 50 ohm, and is written back as 1.
      TextBoxSweepAmplitude.Text = Convert.ToString(peakToPeakAmplitude / 1000);
      TextBoxSweepOffset.Text = Convert.ToString(offset / 1000);
      if (inputImpedanceIs50) button50OhmImpedance.Background = paint.getOnBrush();
      else button50OhmImpedance.Background = paint.getOffBrush();
    }

    private void buttonCh1Probe_Click(object sender, RoutedEventArgs e)
    {
      // Removing the options element before adding it again keeps it from being added twice, which
      // WPF rejects for an element that already has a parent. It also puts the element last among
      // the grid's children, so it draws above them.
      mainGrid.Children.Remove(probeOptions);
      mainGrid.Children.Add(probeOptions);
      probeOptions.Visibility = Visibility.Visible;
      // The margin places the options next to this channel's button. ch1ProbeIsSelected tells the
      // factor buttons which channel to set.
      probeOptions.Margin = new Thickness(345 , 26 , 0 , 0);
      ch1ProbeIsSelected = true;
    }

    private void buttonCh2Probe_Click(object sender, RoutedEventArgs e)
    {
      mainGrid.Children.Remove(probeOptions);
      mainGrid.Children.Add(probeOptions);
      probeOptions.Visibility = Visibility.Visible;
      probeOptions.Margin = new Thickness(425 , 26 , 0 , 0);
      ch1ProbeIsSelected = false;
    }

    /// <summary>
    /// Each factor button writes its value to channel 1 or channel 2, depending on which probe
    /// button opened the options, and then rebuilds the display. The options stay open until the
    /// mouse leaves them.
    /// </summary>
    private void pp01_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .01;
      else ch2ProbeSetting = .01;
      getSetUp();    
    }

    private void pp02_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .02;
      else ch2ProbeSetting = .02;
      getSetUp();    
    }

    private void pp05_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .05;
      else ch2ProbeSetting = .05;
      getSetUp();    
    }

    private void pp1_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .1;
      else ch2ProbeSetting = .1;
      getSetUp();     
    }

    private void pp2_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .2;
      else ch2ProbeSetting = .2;
      getSetUp();    
    }

    private void pp5_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = .5;
      else ch2ProbeSetting = .5;
      getSetUp();    
    }

    private void p1_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 1;
      else ch2ProbeSetting = 1;
      getSetUp();    
    }

    private void p2_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 2;
      else ch2ProbeSetting = 2;
      getSetUp();    
    }

    private void p5_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 5;
      else ch2ProbeSetting = 5;
      getSetUp();    
    }

    private void p10_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 10;
      else ch2ProbeSetting = 10;
      getSetUp();    
    }

    private void p20_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 20;
      else ch2ProbeSetting = 20;
      getSetUp();    
    }

    private void p50_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 50;
      else ch2ProbeSetting = 50;
      getSetUp();       
    }

    private void p100_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 100;
      else ch2ProbeSetting = 100;
      getSetUp();     
    }

    private void p200_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 200;
      else ch2ProbeSetting = 200;
      getSetUp();    
    }

    private void p500_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 500;
      else ch2ProbeSetting = 500;
      getSetUp();    
    }

    private void p1000_Click(object sender, RoutedEventArgs e)
    {
      if(ch1ProbeIsSelected) ch1ProbeSetting = 1000;
      else ch2ProbeSetting = 1000;
      getSetUp();    
    }

    private void probeOption_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
      mainGrid.Children.Remove(probeOptions);
    }

    /// <summary>
    /// Toggles the signal definition window. amplitudeWindowIsAdded records whether the window is
    /// open, so repeated presses neither open a second window nor close one that is already closed.
    /// </summary>
    private void buttonDefineSignal_Click(object sender, RoutedEventArgs e)
    {    
      defineSignal = !defineSignal;
      // The definition window reads bodeAnalyzer.defineSignal to work on a test signal (the rows
      // getTextBoxes and getSignal read back) rather than on the amplitude table.
      bodeAnalyzer.defineSignal = defineSignal;
      if (defineSignal)
      {
        if(!bodeAnalyzer.amplitudeWindowIsAdded)
        {
          defineSignalWindow = new bodeAmplitudeDefinition();
          defineSignalWindow.Show();
          bodeAnalyzer.amplitudeWindowIsAdded =true;
        }
      }
      else
      {
        if(bodeAnalyzer.amplitudeWindowIsAdded)
        {
          defineSignalWindow.Close();
          bodeAnalyzer.amplitudeWindowIsAdded = false;
        }
      }
      skipTextBoxes = true;  
      getSetUp();
    }

    /// <summary>
    /// Fills the 1000-entry break tables. Entry 0 is frequency 1 with amplitude 2, and entries 1 to
    /// 999 are evenly spaced up to maxFrequency with defaultAmplitude. For example, a maxFrequency
    /// of 999000 gives a spacing of 1000, so entry 1 is 1000 and entry 999 is 999000. Both arrays
    /// must hold at least 1000 elements.
    /// </summary>
    private void setDefaultAmplitude()
    {
      bodeAnalyzer.breakFrequency[0] = 1;
      bodeAnalyzer.breakAmplitude[0] = 2;
      for (int i = 1; i < 1000; i++)
      {
        bodeAnalyzer.breakFrequency[i] = (double)i * (bodeAnalyzer.maxFrequency / 999);
        bodeAnalyzer.breakAmplitude[i] = bodeAnalyzer.defaultAmplitude;
      }
    }
  }
}

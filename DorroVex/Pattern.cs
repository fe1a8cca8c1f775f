/*
 * Exposes a pattern generator through static pass-through methods on one class. Each method
 * forwards to the same-named or matching static method of PatternGenerator without changing
 * arguments or results. Thirty-two channels each get a load method that takes a bool array and a
 * get method that returns one, so the channel is chosen by method name, not by a parameter. The
 * clock, mode and trigger setters and the single-cycle command wrap their call in a try/catch that
 * discards any exception. The power, settings-file, channel and read-back methods let exceptions
 * from PatternGenerator reach the caller, and no state is held here.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Printing;
using System.Timers;


namespace DorroVex
{
    /// <summary>
    /// Holds no fields, so every method's behaviour, and any call order it needs, are those of
    /// PatternGenerator. Callers use the static members without creating an instance.
    /// </summary>
    public class Pattern
    {
        /// <summary>
        /// Forwards straight to PatternGenerator, so any exception it throws reaches the caller,
        /// unlike the setters further down.
        /// </summary>
        public static void turnOnThePatternGenerator()
        {
            PatternGenerator.turnOnThePatternGenerator();
        }

        /// <summary>
        /// Counterpart to turnOnThePatternGenerator, with the same unwrapped forwarding, so
        /// failures propagate.
        /// </summary>
        public static void turnOffThePatternGenerator()
        {
            PatternGenerator.turnOffThePatternGenerator();
        }

        /// <summary>
        /// Passes fileName through unchanged. No check for null, empty or missing paths is made
        /// here, so PatternGenerator decides how those cases are handled.
        /// </summary>
        public static void loadPatternGeneratorSettings(string fileName)
        {
            PatternGenerator.loadPatternGeneratorSettings(fileName);
        }

        /// <summary>
        /// Loader for channel 1; the methods through LoadCh32Pattern share this shape, each handing
        /// the caller's array to the channel-numbered PatternGenerator method. No length or null
        /// check is made here. The array reference is passed as is, so whether later changes by the
        /// caller reach the loaded pattern depends on PatternGenerator.
        /// </summary>
        public static void LoadCh1Pattern(bool[] data)
        {
            PatternGenerator.LoadCh1Pattern(data);
        }

        public static void LoadCh2Pattern(bool[] data)
        {
            PatternGenerator.LoadCh2Pattern(data);
        }

        public static void LoadCh3Pattern(bool[] data)
        {
            PatternGenerator.LoadCh3Pattern(data);
        }

        public static void LoadCh4Pattern(bool[] data)
        {
            PatternGenerator.LoadCh4Pattern(data);
        }

        public static void LoadCh5Pattern(bool[] data)
        {
            PatternGenerator.LoadCh5Pattern(data);
        }

        public static void LoadCh6Pattern(bool[] data)
        {
            PatternGenerator.LoadCh6Pattern(data);
        }

        public static void LoadCh7Pattern(bool[] data)
        {
            PatternGenerator.LoadCh7Pattern(data);
        }

        public static void LoadCh8Pattern(bool[] data)
        {
            PatternGenerator.LoadCh8Pattern(data);
        }

        public static void LoadCh9Pattern(bool[] data)
        {
            PatternGenerator.LoadCh9Pattern(data);
        }

        public static void LoadCh10Pattern(bool[] data)
        {
            PatternGenerator.LoadCh10Pattern(data);
        }

        public static void LoadCh11Pattern(bool[] data)
        {
            PatternGenerator.LoadCh11Pattern(data);
        }

        public static void LoadCh12Pattern(bool[] data)
        {
            PatternGenerator.LoadCh12Pattern(data);
        }

        public static void LoadCh13Pattern(bool[] data)
        {
            PatternGenerator.LoadCh13Pattern(data);
        }

        public static void LoadCh14Pattern(bool[] data)
        {
            PatternGenerator.LoadCh14Pattern(data);
        }

        public static void LoadCh15Pattern(bool[] data)
        {
            PatternGenerator.LoadCh15Pattern(data);
        }

        public static void LoadCh16Pattern(bool[] data)
        {
            PatternGenerator.LoadCh16Pattern(data);
        }

        public static void LoadCh17Pattern(bool[] data)
        {
            PatternGenerator.LoadCh17Pattern(data);
        }

        public static void LoadCh18Pattern(bool[] data)
        {
            PatternGenerator.LoadCh18Pattern(data);
        }

        public static void LoadCh19Pattern(bool[] data)
        {
            PatternGenerator.LoadCh19Pattern(data);
        }
        public static void LoadCh20Pattern(bool[] data)
        {
            PatternGenerator.LoadCh20Pattern(data);
        }

        public static void LoadCh21Pattern(bool[] data)
        {
            PatternGenerator.LoadCh21Pattern(data);
        }

        public static void LoadCh22Pattern(bool[] data)
        {
            PatternGenerator.LoadCh22Pattern(data);
        }

        public static void LoadCh23Pattern(bool[] data)
        {
            PatternGenerator.LoadCh23Pattern(data);
        }

        public static void LoadCh24Pattern(bool[] data)
        {
            PatternGenerator.LoadCh24Pattern(data);
        }

        public static void LoadCh25Pattern(bool[] data)
        {
            PatternGenerator.LoadCh25Pattern(data);
        }

        public static void LoadCh26Pattern(bool[] data)
        {
            PatternGenerator.LoadCh26Pattern(data);
        }

        public static void LoadCh27Pattern(bool[] data)
        {
            PatternGenerator.LoadCh27Pattern(data);
        }

        public static void LoadCh28Pattern(bool[] data)
        {
            PatternGenerator.LoadCh28Pattern(data);
        }

        public static void LoadCh29Pattern(bool[] data)
        {
            PatternGenerator.LoadCh29Pattern(data);
        }

        public static void LoadCh30Pattern(bool[] data)
        {
            PatternGenerator.LoadCh30Pattern(data);
        }

        public static void LoadCh31Pattern(bool[] data)
        {
            PatternGenerator.LoadCh31Pattern(data);
        }

        /// <summary>
        /// Last of the 32 loaders. Adding a channel means adding a LoadChNPattern here and a
        /// getChNPattern below, each with a matching PatternGenerator member, because channel
        /// numbers are fixed in the method names.
        /// </summary>
        public static void LoadCh32Pattern(bool[] data)
        {
            PatternGenerator.LoadCh32Pattern(data);
        }

        /// <summary>
        /// Read-back for channel 1; getCh2Pattern through getCh32Pattern follow it. The array is
        /// returned straight from PatternGenerator with no copy made here, and an exception thrown
        /// there reaches the caller.
        /// </summary>
        public static bool[] getCh1Pattern()
        {
            return PatternGenerator.getCh1Pattern();
        }
        public static bool[] getCh2Pattern()
        {
            return PatternGenerator.getCh2Pattern();
        }
        public static bool[] getCh3Pattern()
        {
            return PatternGenerator.getCh3Pattern();
        }
        public static bool[] getCh4Pattern()
        {
            return PatternGenerator.getCh4Pattern();
        }
        public static bool[] getCh5Pattern()
        {
            return PatternGenerator.getCh5Pattern();
        }

        public static bool[] getCh6Pattern()
        {
            return PatternGenerator.getCh6Pattern();
        }

        public static bool[] getCh7Pattern()
        {
            return PatternGenerator.getCh7Pattern();
        }

        public static bool[] getCh8Pattern()
        {
            return PatternGenerator.getCh8Pattern();
        }

        public static bool[] getCh9Pattern()
        {
            return PatternGenerator.getCh9Pattern();
        }

        public static bool[] getCh10Pattern()
        {
            return PatternGenerator.getCh10Pattern();
        }

        public static bool[] getCh11Pattern()
        {
            return PatternGenerator.getCh11Pattern();
        }

        public static bool[] getCh12Pattern()
        {
            return PatternGenerator.getCh12Pattern();
        }

        public static bool[] getCh13Pattern()
        {
            return PatternGenerator.getCh13Pattern();
        }

        public static bool[] getCh14Pattern()
        {
            return PatternGenerator.getCh14Pattern();
        }

        public static bool[] getCh15Pattern()
        {
            return PatternGenerator.getCh15Pattern();
        }

        public static bool[] getCh16Pattern()
        {
            return PatternGenerator.getCh16Pattern();
        }

        public static bool[] getCh17Pattern()
        {
            return PatternGenerator.getCh17Pattern();
        }

        public static bool[] getCh18Pattern()
        {
            return PatternGenerator.getCh18Pattern();
        }

        public static bool[] getCh19Pattern()
        {
            return PatternGenerator.getCh19Pattern();
        }

        public static bool[] getCh20Pattern()
        {
            return PatternGenerator.getCh20Pattern();
        }

        public static bool[] getCh21Pattern()
        {
            return PatternGenerator.getCh21Pattern();
        }

        public static bool[] getCh22Pattern()
        {
            return PatternGenerator.getCh22Pattern();
        }

        public static bool[] getCh23Pattern()
        {
            return PatternGenerator.getCh23Pattern();
        }

        public static bool[] getCh24Pattern()
        {
            return PatternGenerator.getCh24Pattern();
        }

        public static bool[] getCh25Pattern()
        {
            return PatternGenerator.getCh25Pattern();
        }

        public static bool[] getCh26Pattern()
        {
            return PatternGenerator.getCh26Pattern();
        }

        public static bool[] getCh27Pattern()
        {
            return PatternGenerator.getCh27Pattern();
        }

        public static bool[] getCh28Pattern()
        {
            return PatternGenerator.getCh28Pattern();
        }

        public static bool[] getCh29Pattern()
        {
            return PatternGenerator.getCh29Pattern();
        }

        public static bool[] getCh30Pattern()
        {
            return PatternGenerator.getCh30Pattern();
        }

        public static bool[] getCh31Pattern()
        {
            return PatternGenerator.getCh31Pattern();
        }

        public static bool[] getCh32Pattern()
        {
            return PatternGenerator.getCh32Pattern();
        }

        /// <summary>
        /// The value is forwarded without any range check. If PatternGenerator throws, the
        /// exception is caught and dropped, so this method returns normally either way. Call
        /// getClockFrequency afterwards to see which frequency took effect.
        /// </summary>
        public static void setClockFrequency(Double clockFrequency)
        {
            try
            {
                PatternGenerator.setClockFrequency(clockFrequency);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Forwards to makeThePatternContinuous, whose name differs from this method's, so search
        /// for that name when tracing the call. Exceptions are swallowed in the same way as in
        /// setClockFrequency.
        /// </summary>
        public static void setModeToContinuous()
        {
            try
            {
                PatternGenerator.makeThePatternContinuous();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Single-cycle counterpart of setModeToContinuous, forwarding to makeThePatternSingle.
        /// Read getRunningMode to confirm the mode, since a failure here is not reported.
        /// </summary>
        public static void setModeToSingleCycle()
        {
            try
            {
                PatternGenerator.makeThePatternSingle();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// The trigger-edge setters pair with getTriggerSlope. A failure leaves no trace for the
        /// caller, so read the slope back to check the change.
        /// </summary>
        public static void setTriggerToRisingEdge()
        {
            try
            {
                PatternGenerator.setTriggerToRisingEdge();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Falling-edge counterpart of setTriggerToRisingEdge. Any exception is discarded in the
        /// same way.
        /// </summary>
        public static void setTriggerToFallingEdge()
        {
            try
            {
                PatternGenerator.setTriggerToFallingEdge();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Forwards a one-shot run request. Because any exception is discarded, a caller cannot
        /// tell from this method alone whether a cycle was produced.
        /// </summary>
        public static void generateOneCycleOfThePattern()
        {
            try
            {
                PatternGenerator.generateOneCycleOfThePattern();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The clock-source setters pair with getclockSource. Both wrap the forwarded call and drop
        /// any exception.
        /// </summary>
        public static void setClockToInternal()
        {
            try
            {
                PatternGenerator.setClockToInternal();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// External-source counterpart of setClockToInternal, with the same catch-and-discard
        /// wrapping.
        /// </summary>
        public static void setClockToExternal()
        {
            try
            {
                PatternGenerator.setClockToExternal();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The clock-edge setters pair with getClockSlope and follow the same catch-and-discard
        /// wrapping as the other setters.
        /// </summary>
        public static void setClockToRisingEdge()
        {
            try
            {
                PatternGenerator.setClockToRisingEdge();
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Falling-edge counterpart of setClockToRisingEdge; exceptions are dropped the same way.
        /// </summary>
        public static void setClockToFallingEdge()
        {
            try
            {
                PatternGenerator.setClockToFallingEdge();

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The read-back getters from here on have no try/catch. Unlike the setters above, any
        /// exception from PatternGenerator propagates to the caller.
        /// </summary>
        public static double getClockFrequency()
        {
            return PatternGenerator.getClockFrequency();
        }

        /// <summary>
        /// Returns whatever string PatternGenerator reports. The set of possible values is defined
        /// there, not here, so compare against that code when matching on the result.
        /// </summary>
        public static string getRunningMode()
        {
            return PatternGenerator.getRunningMode();
        }

        public static string getClockSlope()
        {
            return PatternGenerator.getClockSlope();
        }

        public static string getTriggerSlope()
        {
            return PatternGenerator.getTriggerSlope();
        }

        /// <summary>
        /// The lower-case "clock" in this name matches the PatternGenerator method it forwards to.
        /// Keep both in step if either is renamed.
        /// </summary>
        public static string getclockSource()
        {
            return PatternGenerator.getclockSource();
        }

        /// <summary>
        /// Runs only when an instance of this class is finalized, and then requests a garbage
        /// collection of all generations. The class has no fields, so an instance has nothing of
        /// its own to release.
        /// </summary>
        ~Pattern()
        {
            System.GC.Collect();
        }
    }
}

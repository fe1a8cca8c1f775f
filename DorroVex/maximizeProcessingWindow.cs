using System.Windows;
using System.Windows.Media;

namespace DorroVex
{
    /// <summary>
    /// Called by MSOsignal when it closes: draws the plot border of the open MSO window again, in
    /// white as the other plot screens draw theirs.
    /// </summary>
    public static class maximizeProcessingWindow
    {
        public static void colorPlotBorder()
        {
            foreach (Window window in Application.Current.Windows)
            {
                MSO mso = window as MSO;
                if (mso != null)
                {
                    mso.borderScreen.BorderBrush = Brushes.White;
                }
            }
        }
    }
}

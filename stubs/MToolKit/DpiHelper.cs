// Stand-in for MToolKit's DPI helper, which no registry serves: the system's DPI, read through
// System.Drawing.
using System;
using System.Drawing;

namespace MToolKit.MVVM.Framework
{
    public static class DpiHelper
    {
        /// <summary>
        /// X is the horizontal DPI and Y the vertical, as the screen reports them.
        /// </summary>
        public static PointF GetCurrentWindowsDPI()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new PointF(graphics.DpiX, graphics.DpiY);
            }
        }
    }
}

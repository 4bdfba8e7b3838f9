/*
 * Event-argument types for a preview control. Most of them carry a device key and a window key
 * that name one preview window, plus a flag where one applies. UpdateFrameEventArg carries one raw
 * frame with its size, byte count and angle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PreViewControl.SDL2_CS;

namespace PreViewControl.EventHandlers
{
   public class AddFrameEventArg :EventArgs
    {
        public ScreenSplitType SplitType { get; set; }
        /// <summary>
        /// Pairs of integer keys. The code here does not say which side is the device and which is
        /// the window.
        /// </summary>
        public Dictionary<int, int> DevWindows { get; set; }
    }

    public class FreeZeenFrameEventArg : EventArgs
    {
        public int DevKey { get; set; }
        public int WinKey { get; set; }
        public bool IsFreeZeen { get; set; }
    }

    public class RemoveFrameEventArg:EventArgs
    {
        public int DevKey { get; set; }
        public int WinKey { get; set; }
    }
    public class UpdateFrameToDevEventArg : EventArgs
    {
        public int DevKey { get; set; }
        public int WinKey { get; set; }
    }
    public class SetEmptyViewToVideoEventArg :EventArgs
    {
        public int DevKey { get; set; }
        public int WinKey { get; set; }
    }
    public class UpdateFrameEventArg : EventArgs
    {
        public int DeviceKey { get; set; }
        /// <summary>
        /// Only a pointer to unmanaged frame memory is held. The memory must stay valid for as long
        /// as a handler reads it.
        /// </summary>
        public IntPtr Data { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Total byte count of the buffer, kept apart from Width and Height so the pixel layout can
        /// be told from their ratio.
        /// </summary>
        public int Size { get; set; }
        public double Angle { get; set; }
    }

    public class WindowResizeEventArg : EventArgs
    {
    }

    public class SetOrignalEventArg:EventArgs
    {
        public int DevKey { get; set; }
        public int WinKey { get; set; }
        public bool IsOrignal { get; set; }
    }
}

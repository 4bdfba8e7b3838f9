/*
 * Static entry points for the preview system. Calls that only affect a renderer go straight to the
 * SDL2Svc singleton by device key. Calls that change which WPF cells exist, or which key a cell
 * shows, publish an EventAggregator event with a null sender, and SDL2Grid instances act on their
 * own cells. DPIScale is shared state read when hosts are resized.
 */
using PreViewControl.EventHandlers;
using PreViewControl.SDL2_CS;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

namespace PreViewControl
{
    using MToolKit.MVVM.Framework;
    using SDL2;

    public static class SDLRenderSvc
    {
        /// <summary>
        /// Multiplier from WPF units to device pixels for SDL sizes. SDL2_SetDPI sets it, and
        /// SDL2Grid's resize handler overwrites it with the system DPI over 96, so 120 DPI gives
        /// 1.25.
        /// </summary>
        public static double DPIScale = 1.0;

        public static bool SDL2_Init()
        {
            return SDL2Svc.Instance.Init();
        }

        public static void SDL2_Destroy()
        {
            SDL2Svc.Instance.Dispose();
        }

        public static void SDL2_SetDPI(double dpiScale)
        {
            SDLRenderSvc.DPIScale = dpiScale;
        }

        /// <summary>
        /// devWindowKeys maps window slot to device key, and a negative device key leaves that slot
        /// empty. Its count must match splitType, or no grid changes.
        /// </summary>
        public static void SDL2_AddPreview(Dictionary<int, int> devWindowKeys, ScreenSplitType splitType)
        {
            EventAggregator<AddFrameEventArg>.Instance.Publish(null, new AddFrameEventArg() { DevWindows = devWindowKeys, SplitType = splitType });
        }

        /// <summary>
        /// Registers any native window handle under devKey directly, bypassing the grid layout.
        /// </summary>
        public static void SDL2_AddViewByHandle(int devKey, IntPtr handle)
        {
            SDL2Svc.Instance.AddNewHandle(devKey, handle);
        }

        /// <summary>
        /// The frame is addressed by device key only; no window key is involved.
        /// </summary>
        public static void SDL2_PreViewImage(int devKey, IntPtr buf, int width, int height, int size)
        {
            EventAggregator<UpdateFrameEventArg>.Instance.Publish(null, new UpdateFrameEventArg() { DeviceKey = devKey, Data = buf, Width = width, Height = height, Size = size });
        }

        public static void SDL2_Rotate(int devKey, int angle, SDL.SDL_RendererFlip rendererFlip)
        {
            SDL2Svc.Instance.RotateByDevKey(devKey, angle, rendererFlip);
        }

        public static void SDL2_SetMaxScale(int devKey, double maxScale)
        {
            SDL2Svc.Instance.SetMaxScaleByKey(devKey, maxScale);
        }

        public static double SDL2_Zoom(int devKey, double scaleDelta)
        {
            return SDL2Svc.Instance.ZoomByDevKey(devKey, scaleDelta);
        }

        public static double SDL2_ZoomOut(int devKey)
        {
            return SDL2Svc.Instance.ZoomOutByDevKey(devKey);
        }

        public static double SDL2_ZoomIn(int devKey)
        {
            return SDL2Svc.Instance.ZoomInByDevKey(devKey);
        }

        public static double SDL2_GetCurrentScaleByKey(int devKey)
        {
            return SDL2Svc.Instance.GetCurrentScaleByKey(devKey);
        }

        public static System.Windows.Point GetCurrentOffsetByKey(int devKey)
        {
            return SDL2Svc.Instance.GetCurrentOffsetByKey(devKey);
        }

        public static void SDL2_ResetLocaltionByKey(int devKey)
        {
            SDL2Svc.Instance.ResetLocaltionByKey(devKey);
        }

        public static void SDL2_SetDeltaScale(int devKey, double delta)
        {
            SDL2Svc.Instance.SetDeltaScale(devKey, delta);
        }


        public static void SDL2_SetMinScale(int devKey, double minScale)
        {
            SDL2Svc.Instance.SetMinScaleByKey(devKey, minScale);
        }

        /// <summary>
        /// Passed by ref, so after the call the caller holds whatever values SDL2Svc.OffsetByKey
        /// leaves in them.
        /// </summary>
        public static void SDL2_OffsetView(int devKey, bool isCheck, ref double offsetX, ref double offsetY)
        {
            SDL2Svc.Instance.OffsetByKey(devKey, isCheck, ref offsetX, ref offsetY);
        }

        /// <summary>
        /// Only the panel is disposed; the cell stays as an empty host that
        /// SDL2_SetEmptyViewToVideo can refill.
        /// </summary>
        public static void SDL2_RemoveOnePreView(int devKey, int winKey)
        {
            EventAggregator<RemoveFrameEventArg>.Instance.Publish(null, new RemoveFrameEventArg() { DevKey = devKey, WinKey = winKey });
        }

        /// <summary>
        /// Fills only a cell that has no panel yet; a cell already showing video is left as it is.
        /// </summary>
        public static void SDL2_SetEmptyViewToVideo(int devKey, int winKey)
        {
            EventAggregator<SetEmptyViewToVideoEventArg>.Instance.Publish(null, new SetEmptyViewToVideoEventArg() { DevKey = devKey, WinKey = winKey });
        }

        /// <summary>
        /// Moves an existing panel from the device key in its Tag to devKey.
        /// </summary>
        public static void SDL2_UpdateViewToDev(int devKey, int winKey)
        {
            EventAggregator<UpdateFrameToDevEventArg>.Instance.Publish(null, new UpdateFrameToDevEventArg() { DevKey = devKey, WinKey = winKey });
        }

        public static void SDL2_FreeZeenView(int devKey, int winKey, bool isFreeZeen)
        {
            EventAggregator<FreeZeenFrameEventArg>.Instance.Publish(null, new FreeZeenFrameEventArg() { DevKey = devKey, WinKey = winKey, IsFreeZeen = isFreeZeen });
        }

        /// <summary>
        /// Carries no data: the handler re-reads the system DPI and each Border's current size.
        /// </summary>
        public static void SDL2_WindowResize()
        {
            EventAggregator<WindowResizeEventArg>.Instance.Publish(null, new WindowResizeEventArg());
        }

        public static void SDL2_SetViewOrignal(int devKey, bool isOrignal)
        {
            SDL2Svc.Instance.SetOrignal(devKey, isOrignal);
        }

        public static void SDL2_SetViewOpmation(int devKey)
        {
            SDL2Svc.Instance.SetOpmation(devKey);
        }

        public static Rectangle GetFirstDstRect(int devKey, int width, int height)
        {
            return SDL2Svc.Instance.GetDstRect(devKey, width, height);
        }

        public static Rectangle GetFirstContainerRect(int devKey)
        {
            return SDL2Svc.Instance.GetContainerRect(devKey);
        }

        public static Rectangle GetRenderRect(int devKey)
        {
            return SDL2Svc.Instance.GetRenderRect(devKey);
        }

        public static double GetCurrentAngleByKey(int devKey) {
            return SDL2Svc.Instance.GetCurrentAngleByKey(devKey);
        }

        public static SDL.SDL_RendererFlip GetCurrentFlipByKey(int devKey) {
            return SDL2Svc.Instance.GetCurrentFlipByKey(devKey);
        }

        public static double SDL2_SetScaleByAnyCenter(int devKey, double centerX, double centerY, double scaleDevalue)
        {
            return SDL2Svc.Instance.SetScaleByAnyCenter(devKey, centerX, centerY, scaleDevalue);

        }

        public static void SDL2_CloseDesktopDetect(int devKey)
        { 
            SDL2Svc.Instance.CloseDesktopDetect(devKey);
        }
        public static void SDL2_OpenSetDesktopDetect(int devKey, SDL.SDL_Point[] rectangle)
        {
            SDL2Svc.Instance.SetDesktopDetect(devKey, rectangle);
        }

        public static void SDL2_SaveImage(int devKey, string path) {
            SDL2Svc.Instance.SaveImage(devKey, path);
        }
    }
}

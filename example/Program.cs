/*
 * Runs a WPF window whose whole content is an SDL2Grid, with SDL started before the grid is built.
 * Once the window has loaded, it sets up the panes and starts a 40 ms timer. Each tick paints one
 * shared BGR24 buffer per device and hands it to SDLRenderSvc. Closing stops the timer before SDL
 * is destroyed, so no later tick can send a frame.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using PreViewControl;
using PreViewControl.SDL2_CS;

namespace PreViewControl.Example
{
    /// <summary>
    /// A host window: an SDL2Grid split in three, two panes showing a made-up device each and one
    /// left empty.
    /// </summary>
    public class MainWindow : Window
    {
        private const int FrameWidth = 640;
        private const int FrameHeight = 360;
        private readonly byte[] frame = new byte[FrameWidth * FrameHeight * 3];
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(40) };
        private int tick;

        public MainWindow()
        {
            this.Title = "PreViewControl example";
            this.Width = 1280;
            this.Height = 480;
            SDLRenderSvc.SDL2_Init();
            this.Content = new SDL2Grid();
            this.Loaded += (s, e) =>
            {
                SDLRenderSvc.SDL2_AddPreview(new Dictionary<int, int> { { 0, 0 }, { 1, 1 }, { 2, -1 } }, ScreenSplitType.SameThreeSplit);
                this.timer.Start();
            };
            this.SizeChanged += (s, e) => SDLRenderSvc.SDL2_WindowResize();
            this.Closed += (s, e) =>
            {
                this.timer.Stop();
                SDLRenderSvc.SDL2_Destroy();
            };
            this.timer.Tick += this.OnTick;
        }

        /// <summary>
        /// Fills a BGR24 frame for each device, its colour moving on every tick.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            this.tick++;
            for (int devKey = 0; devKey < 2; devKey++)
            {
                // The byte cast wraps instead of failing, so the shade keeps cycling: at tick 70,
                // device 1 gives 280 + 128 = 408, which becomes 152.
                byte shade = (byte)(this.tick * 4 + devKey * 128);
                for (int i = 0; i < this.frame.Length; i += 3)
                {
                    this.frame[i] = shade;
                    this.frame[i + 1] = (byte)(255 - shade);
                    // In BGR24 the third byte is red, so red is 0 on device 0 and 255 on device 1.
                    this.frame[i + 2] = (byte)(devKey * 255);
                }
                // Pinning keeps the array from being moved while native code reads it through the
                // pointer. The handle is freed as soon as the call returns.
                GCHandle pinned = GCHandle.Alloc(this.frame, GCHandleType.Pinned);
                SDLRenderSvc.SDL2_PreViewImage(devKey, pinned.AddrOfPinnedObject(), FrameWidth, FrameHeight, this.frame.Length);
                pinned.Free();
            }
        }

        /// <summary>
        /// WPF needs its UI thread to be single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}

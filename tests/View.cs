using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MToolKit.MVVM.Framework;
using PreViewControl;
using PreViewControl.EventHandlers;
using PreViewControl.SDL2_CS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PreViewControl.Tests
{
    /// <summary>
    /// A real view: a WinForms Panel in a shown Form, registered with SDLRenderSvc under a key of
    /// its own. Frames reach it as SDL2Grid hands them on, and what it shows is read back from the
    /// BMP that SDL2_SaveImage writes.
    /// </summary>
    internal sealed class View : IDisposable
    {
        private static int nextKey = 100;
        public readonly int Key = nextKey++;
        public readonly Panel Panel = new Panel { Dock = DockStyle.Fill };
        private readonly Form form = new Form { ClientSize = new Size(320, 240) };

        static View()
        {
            // SDL2Grid.UpdateFrameEvent's hop, which WPF can't run here.
            EventAggregator<UpdateFrameEventArg>.Instance.Event += (s, e) => SDL2Svc.Instance.UpdateByDevKey(e.DeviceKey, e.Data, e.Width, e.Height, e.Size);
        }

        public View()
        {
            Assert.True(SDLRenderSvc.SDL2_Init());
            this.form.Controls.Add(this.Panel);
            this.form.Show();
            Application.DoEvents();
            SDLRenderSvc.SDL2_AddViewByHandle(this.Key, this.Panel.Handle);
        }

        public void Show(byte[] frame, int width, int height)
        {
            GCHandle pinned = GCHandle.Alloc(frame, GCHandleType.Pinned);
            SDLRenderSvc.SDL2_PreViewImage(this.Key, pinned.AddrOfPinnedObject(), width, height, frame.Length);
            pinned.Free();
        }

        public Bitmap Save()
        {
            string path = Path.Combine(Path.GetTempPath(), "view" + this.Key + ".bmp");
            File.Delete(path);
            SDLRenderSvc.SDL2_SaveImage(this.Key, path);
            return new Bitmap(new MemoryStream(File.ReadAllBytes(path)));
        }

        /// <summary>
        /// A BGR24 frame, its left half one colour and its right half another.
        /// </summary>
        public static byte[] Bgr(int width, int height, Color left, Color right)
        {
            byte[] frame = new byte[width * height * 3];
            for (int i = 0; i < width * height; i++)
            {
                Color c = i % width < width / 2 ? left : right;
                frame[3 * i] = c.B;
                frame[3 * i + 1] = c.G;
                frame[3 * i + 2] = c.R;
            }
            return frame;
        }

        public static void AssertColor(Color expected, Color actual)
        {
            Assert.True(Math.Abs(expected.R - actual.R) < 24 && Math.Abs(expected.G - actual.G) < 24 && Math.Abs(expected.B - actual.B) < 24, "expected " + expected + ", got " + actual);
        }

        public void Dispose()
        {
            SDL2Svc.Instance.RemoveOneHandle(this.Key, this.Panel.Handle);
            this.form.Dispose();
        }
    }
}

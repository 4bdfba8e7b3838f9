/*
 * Each test builds one or more Views with fresh keys, drives SDLRenderSvc or SDL2Svc through them,
 * and checks the results. Geometry is read from the service's getters, and pixels come from the
 * BMP that View.Save writes. The services are process-wide, so each View is disposed to drop its
 * handle before the next test runs. Colour checks allow a difference of up to 23 per channel,
 * which leaves room for rounding in YUV conversion.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using PreViewControl.SDL2_CS;
using Xunit;
using static SDL2.SDL;

namespace PreViewControl.Tests
{
    /// <summary>
    /// The jobs of SDLRenderSvc on a real view. A 64 x 32 frame is fitted into the 320 x 240 view
    /// at (0, 40, 320, 160), leaving black bands above and below.
    /// </summary>
    public class RenderTests
    {
        private static readonly Color Red = Color.FromArgb(255, 0, 0);
        private static readonly Color Blue = Color.FromArgb(0, 0, 255);
        private static readonly Color Green = Color.FromArgb(0, 255, 0);
        private static readonly Color Black = Color.FromArgb(0, 0, 0);
        /// <summary>
        /// Each of these frames is 64 × 32 × 3 = 6144 bytes, and that byte count is what marks a
        /// frame as BGR24.
        /// </summary>
        private static readonly byte[] RedFrame = View.Bgr(64, 32, Red, Red);
        private static readonly byte[] BlueFrame = View.Bgr(64, 32, Blue, Blue);

        // SDL's last error, to see that no freed handle reaches it again.
        [DllImport("libSDL2-2.0.so.0")]
        private static extern IntPtr SDL_GetError();
        /// <summary>
        /// Clearing the error first means any error read afterwards came from the call in between.
        /// </summary>
        [DllImport("libSDL2-2.0.so.0")]
        private static extern void SDL_ClearError();

        /// <summary>
        /// Repeats the run count times. For example, Repeat(2, 1, 2) gives {1, 2, 1, 2}.
        /// </summary>
        private static byte[] Repeat(int count, params byte[] run)
        {
            byte[] frame = new byte[count * run.Length];
            for (int i = 0; i < frame.Length; i++) frame[i] = run[i % run.Length];
            return frame;
        }

        /// <summary>
        /// SDL2_Init returns true on a second call too. Destroy forgets every view, so the key
        /// registered before it reads NaN. A new View calls SDL2_Init again and draws normally.
        /// </summary>
        [Fact]
        public void Init_is_safe_twice_and_starts_SDL_again_after_Destroy()
        {
            Assert.True(SDLRenderSvc.SDL2_Init());
            Assert.True(SDLRenderSvc.SDL2_Init());
            using (View before = new View())
            {
                SDLRenderSvc.SDL2_Destroy();
                // This passes because double.Equals treats NaN as equal to itself.
                Assert.Equal(double.NaN, SDLRenderSvc.SDL2_GetCurrentScaleByKey(before.Key));
                using (View after = new View())
                {
                    after.Show(RedFrame, 64, 32);
                    View.AssertColor(Red, after.Save().GetPixel(160, 120));
                }
            }
        }

        [Fact]
        public void Frame_format_is_told_by_its_byte_count()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                Bitmap shown = view.Save();
                View.AssertColor(Red, shown.GetPixel(160, 120));
                // Pixel (160, 20) lies above the render rect's top edge at 40, in the black band.
                View.AssertColor(Black, shown.GetPixel(160, 20));
                // The fit factor is min(320 / 64, 240 / 32) = 5, giving 320 × 160, centred at y =
                // (240 − 160) / 2 = 40.
                Assert.Equal(new Rectangle(0, 40, 320, 160), SDLRenderSvc.GetRenderRect(view.Key));

                // YUY2: Y0 U Y1 V, BT.601 red.
                view.Show(BlueFrame, 64, 32);
                // Showing the blue frame just before this one means red can only come from this
                // frame. It is 1024 runs of four bytes, 4096 bytes in all, which is two per pixel.
                view.Show(Repeat(64 * 32 / 2, 82, 90, 82, 240), 64, 32);
                View.AssertColor(Red, view.Save().GetPixel(160, 120));

                // I420: the Y plane, then U and V at a quarter of its size, BT.601 blue.
                byte[] i420 = Repeat(64 * 32 * 3 / 2, 41);
                // Y holds 41 throughout. Bytes 2048 to 2559 are U at 240, and bytes 2560 to 3071
                // are V at 110, which makes 3072 bytes, or 1.5 per pixel.
                for (int i = 64 * 32; i < i420.Length; i++) i420[i] = (byte)(i < 64 * 32 * 5 / 4 ? 240 : 110);
                view.Show(i420, 64, 32);
                View.AssertColor(Blue, view.Save().GetPixel(160, 120));

                // Four bytes a pixel fits no format: the blue picture stays.
                view.Show(Repeat(64 * 32, 0, 255, 0, 255), 64, 32);
                // The frame is 8192 bytes, four per pixel, and matches no format, so it is
                // dropped.
                View.AssertColor(Blue, view.Save().GetPixel(160, 120));
            }
        }

        [Fact]
        public void Unknown_device_key_reads_empty_and_changes_nothing()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                int unknown = view.Key + 1000;
                // A zero pointer is sent under an unregistered key. The test only needs the call
                // to return without throwing and without touching the real view.
                SDLRenderSvc.SDL2_PreViewImage(unknown, System.IntPtr.Zero, 64, 32, 64 * 32 * 3);
                SDLRenderSvc.SDL2_Rotate(unknown, 90, SDL_RendererFlip.SDL_FLIP_VERTICAL);
                Assert.Equal(double.NaN, SDLRenderSvc.SDL2_Zoom(unknown, 2));
                Assert.Equal(double.NaN, SDLRenderSvc.SDL2_GetCurrentScaleByKey(unknown));
                Assert.Equal(double.NaN, SDLRenderSvc.GetCurrentAngleByKey(unknown));
                Assert.Equal(SDL_RendererFlip.SDL_FLIP_NONE, SDLRenderSvc.GetCurrentFlipByKey(unknown));
                Assert.Equal(Rectangle.Empty, SDLRenderSvc.GetRenderRect(unknown));
                Assert.Equal(Rectangle.Empty, SDLRenderSvc.GetFirstDstRect(unknown, 64, 32));
                Assert.Equal(Rectangle.Empty, SDLRenderSvc.GetFirstContainerRect(unknown));
                // The real view's angle stays 0, so rotating the unknown key reached no other
                // view.
                Assert.Equal(0, SDLRenderSvc.GetCurrentAngleByKey(view.Key));
                View.AssertColor(Red, view.Save().GetPixel(160, 120));
            }
        }

        [Fact]
        public void Rotate_and_flip_turn_the_picture_and_read_back()
        {
            using (View view = new View())
            {
                // Turned half a circle and flipped top to bottom, the frame is mirrored left to right.
                SDLRenderSvc.SDL2_Rotate(view.Key, 180, SDL_RendererFlip.SDL_FLIP_VERTICAL);
                // Red is on the left and blue on the right. Turning 180° flips both axes, and the
                // vertical flip undoes the top-to-bottom part, so blue ends up at x = 80 on the
                // left.
                view.Show(View.Bgr(64, 32, Red, Blue), 64, 32);
                Bitmap shown = view.Save();
                View.AssertColor(Blue, shown.GetPixel(80, 120));
                View.AssertColor(Red, shown.GetPixel(240, 120));
                Assert.Equal(180, SDLRenderSvc.GetCurrentAngleByKey(view.Key));
                Assert.Equal(SDL_RendererFlip.SDL_FLIP_VERTICAL, SDLRenderSvc.GetCurrentFlipByKey(view.Key));
            }
        }

        [Fact]
        public void Zoom_clamps_at_its_limits_and_returns_the_factor_applied()
        {
            using (View view = new View())
            {
                int key = view.Key;
                // Zoom returns the factor it actually applied. From 1 to 2 the factor is 2. A
                // second ×2 would reach 4 but is clamped at 3, so the factor is 1.5. Then ×0.1
                // from 3 gives 0.3, which is clamped at the minimum of 1, so the factor is 1/3.
                Assert.Equal(2, SDLRenderSvc.SDL2_Zoom(key, 2));
                Assert.Equal(1.5, SDLRenderSvc.SDL2_Zoom(key, 2), 6);
                Assert.Equal(3, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key));
                Assert.Equal(1 / 3.0, SDLRenderSvc.SDL2_Zoom(key, 0.1), 6);
                Assert.Equal(1, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key));

                SDLRenderSvc.SDL2_SetMaxScale(key, 1.2);
                // ZoomOut multiplies by 1.1: 1 becomes 1.1. The next step would give 1.21, which
                // is capped at 1.2, so the factor returned is 1.2 / 1.1.
                Assert.Equal(1.1, SDLRenderSvc.SDL2_ZoomOut(key), 6);
                Assert.Equal(1.2 / 1.1, SDLRenderSvc.SDL2_ZoomOut(key), 6);
                Assert.Equal(1.2, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key), 6);
                // ZoomIn multiplies by 0.9: 1.2 becomes 1.08. The next step would give 0.972,
                // which is raised to 1, so the factor is 1 / 1.08.
                Assert.Equal(0.9, SDLRenderSvc.SDL2_ZoomIn(key), 6);
                Assert.Equal(1 / 1.08, SDLRenderSvc.SDL2_ZoomIn(key), 6);
                Assert.Equal(1, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key), 6);

                // The delta scale is held only at the top.
                SDLRenderSvc.SDL2_SetDeltaScale(key, 0.5);
                // A delta scale of 0.5 is kept even though the minimum is still 1.
                Assert.Equal(0.5, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key), 6);
                SDLRenderSvc.SDL2_SetDeltaScale(key, 100);
                Assert.Equal(1.2, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key), 6);

                SDLRenderSvc.SDL2_SetMinScale(key, 0.25);
                // The scale is 1.2 here, and ×0.1 gives 0.12, which is raised to the new minimum
                // of 0.25.
                SDLRenderSvc.SDL2_Zoom(key, 0.1);
                Assert.Equal(0.25, SDLRenderSvc.SDL2_GetCurrentScaleByKey(key), 6);

                // The zoomed frame is drawn at that scale, centred.
                view.Show(RedFrame, 64, 32);
                // The fitted size of 320 × 160 times 0.25 gives 80 × 40. Centred, that is x = (320
                // − 80) / 2 = 120 and y = (240 − 40) / 2 = 100.
                Assert.Equal(new Rectangle(120, 100, 80, 40), SDLRenderSvc.GetRenderRect(key));
            }
        }

        [Fact]
        public void Scale_about_a_point_keeps_that_point_in_place()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                // (80, 80) lies a quarter across and a quarter down the render rect (0, 40, 320, 160).
                Assert.Equal(2, SDLRenderSvc.SDL2_SetScaleByAnyCenter(view.Key, 80, 80, 2));
                view.Show(RedFrame, 64, 32);
                // The size doubles to 640 × 320. Then x = 80 − (80 − 0) × 640 / 320 = −80 and y =
                // 80 − (80 − 40) × 320 / 160 = 0.
                Assert.Equal(new Rectangle(-80, 0, 640, 320), SDLRenderSvc.GetRenderRect(view.Key));
                view.Show(RedFrame, 64, 32);
                // The next frame has the same size as the kept rect, so the same formula gives
                // (−80, 0) again and the position doesn't drift.
                Assert.Equal(new Rectangle(-80, 0, 640, 320), SDLRenderSvc.GetRenderRect(view.Key));
            }
        }

        [Fact]
        public void Pan_moves_the_picture_and_the_checked_pan_stays_in_bounds()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                double x = 10, y = 5;
                SDLRenderSvc.SDL2_OffsetView(view.Key, false, ref x, ref y);
                Assert.Equal(new System.Windows.Point(10, 5), SDLRenderSvc.GetCurrentOffsetByKey(view.Key));
                // The first destination rect is the render rect (0, 40) moved by the offset.
                Assert.Equal(new Rectangle(10, 45, 320, 160), SDLRenderSvc.GetFirstDstRect(view.Key, 64, 32));
                view.Show(RedFrame, 64, 32);
                // Pixel x = 5 falls left of the picture, which now starts at x = 10.
                View.AssertColor(Black, view.Save().GetPixel(5, 120));

                // Checked, the picture may go no further than the container's right and bottom edges.
                x = 1000;
                y = 1000;
                SDLRenderSvc.SDL2_OffsetView(view.Key, true, ref x, ref y);
                // The ref arguments come back as the deltas actually applied. The picture is
                // already as wide as the container, so x goes back by 10, leaving an offset of 0.
                // For y, 5 + 35 = 40 puts the picture at 80 to 240, on the container's bottom
                // edge.
                Assert.Equal(-10, x);
                Assert.Equal(35, y);
                Assert.Equal(new Rectangle(0, 80, 320, 160), SDLRenderSvc.GetFirstDstRect(view.Key, 64, 32));
                Assert.Equal(new Rectangle(0, 0, 320, 240), SDLRenderSvc.GetFirstContainerRect(view.Key));
            }
        }

        [Fact]
        public void Resets_put_back_scale_and_pan_then_rotation_and_flip()
        {
            using (View view = new View())
            {
                double x = 10, y = 10;
                SDLRenderSvc.SDL2_Zoom(view.Key, 2);
                SDLRenderSvc.SDL2_OffsetView(view.Key, false, ref x, ref y);
                SDLRenderSvc.SDL2_Rotate(view.Key, 90, SDL_RendererFlip.SDL_FLIP_HORIZONTAL);

                SDLRenderSvc.SDL2_ResetLocaltionByKey(view.Key);
                Assert.Equal(1, SDLRenderSvc.SDL2_GetCurrentScaleByKey(view.Key));
                Assert.Equal(new System.Windows.Point(0, 0), SDLRenderSvc.GetCurrentOffsetByKey(view.Key));
                // SDL2_ResetLocaltionByKey resets scale and pan but leaves the rotation alone.
                Assert.Equal(90, SDLRenderSvc.GetCurrentAngleByKey(view.Key));

                SDLRenderSvc.SDL2_Zoom(view.Key, 2);
                // SDL2_SetViewOpmation resets scale, angle and flip together.
                SDLRenderSvc.SDL2_SetViewOpmation(view.Key);
                Assert.Equal(1, SDLRenderSvc.SDL2_GetCurrentScaleByKey(view.Key));
                Assert.Equal(0, SDLRenderSvc.GetCurrentAngleByKey(view.Key));
                Assert.Equal(SDL_RendererFlip.SDL_FLIP_NONE, SDLRenderSvc.GetCurrentFlipByKey(view.Key));
            }
        }

        [Fact]
        public void Original_size_shows_the_frame_unfitted()
        {
            using (View view = new View())
            {
                SDLRenderSvc.SDL2_SetViewOrignal(view.Key, true);
                view.Show(RedFrame, 64, 32);
                // The frame keeps its own size, centred: (320 − 64) / 2 = 128 and (240 − 32) / 2 =
                // 104.
                Assert.Equal(new Rectangle(128, 104, 64, 32), SDLRenderSvc.GetRenderRect(view.Key));
                View.AssertColor(Black, view.Save().GetPixel(100, 120));

                SDLRenderSvc.SDL2_SetViewOrignal(view.Key, false);
                view.Show(RedFrame, 64, 32);
                Assert.Equal(new Rectangle(0, 40, 320, 160), SDLRenderSvc.GetRenderRect(view.Key));
            }
        }

        [Fact]
        public void Desktop_detect_outlines_the_screen_until_closed()
        {
            using (View view = new View())
            {
                // The closed rectangle repeats its first point at the end. As the asserts show,
                // the line is drawn in green.
                SDL_Point[] outline =
                {
                    new SDL_Point { x = 100, y = 60 }, new SDL_Point { x = 220, y = 60 }, new SDL_Point { x = 220, y = 160 },
                    new SDL_Point { x = 100, y = 160 }, new SDL_Point { x = 100, y = 60 }
                };
                SDLRenderSvc.SDL2_OpenSetDesktopDetect(view.Key, outline);
                view.Show(BlueFrame, 64, 32);
                Bitmap shown = view.Save();
                View.AssertColor(Green, shown.GetPixel(160, 60));
                View.AssertColor(Green, shown.GetPixel(220, 110));
                // Inside the outline the frame stays blue, because only the line is drawn, not a
                // fill.
                View.AssertColor(Blue, shown.GetPixel(160, 110));

                SDLRenderSvc.SDL2_CloseDesktopDetect(view.Key);
                view.Show(BlueFrame, 64, 32);
                View.AssertColor(Blue, view.Save().GetPixel(160, 60));
            }
        }

        [Fact]
        public void Frozen_view_keeps_its_picture_until_resumed()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                // While frozen, new frames are not drawn, so the saved picture stays red. Passing
                // false lets the next frame through.
                SDL2Svc.Instance.FreeZeen(view.Key, view.Panel.Handle, true);
                view.Show(BlueFrame, 64, 32);
                View.AssertColor(Red, view.Save().GetPixel(160, 120));

                SDL2Svc.Instance.FreeZeen(view.Key, view.Panel.Handle, false);
                view.Show(BlueFrame, 64, 32);
                View.AssertColor(Blue, view.Save().GetPixel(160, 120));
            }
        }

        [Fact]
        public void Resized_view_draws_the_next_frame_at_its_new_size()
        {
            using (View view = new View())
            {
                view.Show(RedFrame, 64, 32);
                SDL2Svc.Instance.ReSize(view.Key, view.Panel.Handle, 200, 100);
                // The container changes at once to the size passed, without waiting for a frame.
                Assert.Equal(new Rectangle(0, 0, 200, 100), SDLRenderSvc.GetFirstContainerRect(view.Key));
                SDL_ClearError();
                view.Show(BlueFrame, 64, 32);
                // An empty error string means drawing at the new size used no handle that had been
                // freed.
                Assert.Equal("", Marshal.PtrToStringAnsi(SDL_GetError()));
                // The fit factor is min(200 / 64, 100 / 32) = 3.125, giving exactly 200 × 100 at
                // (0, 0).
                Assert.Equal(new Rectangle(0, 0, 200, 100), SDLRenderSvc.GetRenderRect(view.Key));
                Bitmap shown = view.Save();
                Assert.Equal(new Size(200, 100), shown.Size);
                View.AssertColor(Blue, shown.GetPixel(100, 50));
            }
        }

        [Fact]
        public void Removing_a_device_last_view_forgets_the_device()
        {
            View view = new View();
            SDL2Svc.Instance.RemoveOneHandle(view.Key, view.Panel.Handle);
            Assert.Equal(double.NaN, SDLRenderSvc.SDL2_GetCurrentScaleByKey(view.Key));
            // Dispose removes the same key and handle a second time, so the test also requires
            // that to be harmless.
            view.Dispose();
        }
    }
}

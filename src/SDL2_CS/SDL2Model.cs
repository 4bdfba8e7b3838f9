using System;
using System.Drawing;

namespace PreViewControl.SDL2_CS
{
    /// <summary>
    /// What SDL2Svc keeps for one host window: the SDL handles over it and how its frames are
    /// placed, scaled, panned, rotated and outlined.
    /// </summary>
    public class SDL2Model
    {
        public int DeviceKey;
        public IntPtr m_hWnd = IntPtr.Zero;
        public IntPtr pWindow = IntPtr.Zero;
        public IntPtr pRender = IntPtr.Zero;
        public IntPtr pTexture = IntPtr.Zero;

        // size and format of the texture now made
        public int m_nWidth;
        public int m_nHeight;
        public uint m_nformat;

        public double m_angle;
        public SDL2.SDL.SDL_RendererFlip m_RendererFlip = SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE;

        public double m_previewPercent = 1;
        public double m_minScale = 1;
        public double m_maxScale = 3;
        public bool m_isReScaleByCenter;
        public double m_ScaleCenterX;
        public double m_ScaleCenterY;

        public double m_nOffsetX;
        public double m_nOffsetY;

        public bool m_isFreeZeen;
        public bool m_isOriginal;

        public bool m_isOpenDesktopDetect;
        public SDL2.SDL.SDL_Point[] m_crosPoints = new SDL2.SDL.SDL_Point[5];

        /// <summary>
        /// Where the frame is drawn in the container, before the pan offset is added.
        /// </summary>
        public Rectangle m_PreviewImageRect = Rectangle.Empty;
        public Rectangle m_containerRect = Rectangle.Empty;

        /// <summary>
        /// The drawing area in pixels: the SDL window's size, at (0, 0).
        /// </summary>
        public Rectangle GetContainerRect()
        {
            int width;
            int height;
            SDL2.SDL.SDL_GetWindowSize(this.pWindow, out width, out height);
            this.m_containerRect = new Rectangle(0, 0, width, height);
            return this.m_containerRect;
        }

        /// <summary>
        /// The frame fitted into the container with its aspect ratio kept, then scaled.
        /// </summary>
        public void SetAdjustRect(int width, int height)
        {
            Rectangle container = this.GetContainerRect();
            double fit = Math.Min((double)container.Width / width, (double)container.Height / height);
            this.SetScaledRect(container, width * fit, height * fit);
        }

        /// <summary>
        /// The frame at its own pixel size, then scaled.
        /// </summary>
        public void SetOriginalRect(int width, int height)
        {
            this.SetScaledRect(this.GetContainerRect(), width, height);
        }

        /// <summary>
        /// Centred in the container; when scaling about a chosen point, the old rect is scaled
        /// about that point instead, so the point stays where it is.
        /// </summary>
        private void SetScaledRect(Rectangle container, double width, double height)
        {
            double w = Math.Round(width * this.m_previewPercent);
            double h = Math.Round(height * this.m_previewPercent);
            double x = (container.Width - w) / 2;
            double y = (container.Height - h) / 2;
            if (this.m_isReScaleByCenter && this.m_PreviewImageRect.Width > 0 && this.m_PreviewImageRect.Height > 0)
            {
                x = this.m_ScaleCenterX - (this.m_ScaleCenterX - this.m_PreviewImageRect.X) * w / this.m_PreviewImageRect.Width;
                y = this.m_ScaleCenterY - (this.m_ScaleCenterY - this.m_PreviewImageRect.Y) * h / this.m_PreviewImageRect.Height;
            }
            this.m_PreviewImageRect = new Rectangle((int)Math.Round(x), (int)Math.Round(y), (int)w, (int)h);
        }
    }
}

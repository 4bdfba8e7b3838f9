/*
 * Keeps SDL windows, renderers and textures for each device key, all built on native window
 * handles, and draws every incoming frame to each window of its device. The single shared Instance
 * is used throughout, and Init must succeed before any frame is drawn. AddNewHandle and
 * RemoveOneHandle build and tear down models, and UpdateByDevKey passes a frame to PreviewImage
 * for each model. The other methods only store per-model view state, such as scale, pan, angle,
 * flip, freeze and the detection outline, which the next frame applies. DevRenders doubles as the
 * lock for list changes, drawing, resizing and snapshots. Dispose frees everything and shuts SDL
 * down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Drawing;

namespace PreViewControl.SDL2_CS
{
    public class SDL2Svc : IDisposable
    {
        /// <summary>
        /// One device can feed several windows, so each key holds a list with one model per window
        /// handle. The same object is the lock that list changes and drawing take.
        /// </summary>
        private  Dictionary<int/*devkey */, List<SDL2Model>/* 绘画参数 */> DevRenders = new Dictionary<int, List<SDL2Model>>();
        /// <summary>
        /// Built eagerly at type initialization, so Instance never returns null.
        /// </summary>
        static SDL2Svc instance = new SDL2Svc();
        /// <summary>
        /// Win32 block memory copy between two native pointers, declared for raw buffer copies.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CopyMemory", SetLastError = false)]
        public static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

        public static SDL2Svc Instance
        {
            get { return instance; }
        }

        // FIELD
        static bool isInit
        {
            get;
            set;
        }

        /// <summary>
        /// Set by ReSize while it swaps the renderer. PreviewImage returns at once while it is
        /// true, so no frame is drawn against a renderer that is being rebuilt.
        /// </summary>
        static bool isReseting
        {
            get;
            set;
        }
        /// <summary>
        /// Can be called again safely: once SDL is up it returns true without calling SDL_Init a
        /// second time. A negative SDL_Init result leaves isInit false, so a later call tries
        /// again.
        /// </summary>
        internal bool Init()
        {
            if (isInit) return true;
            if (SDL2.SDL.SDL_Init(SDL2.SDL.SDL_INIT_VIDEO) <0)
            {
                isInit = false;
                return false;
            }
            isInit = true;
            return true;
        }
       
        #region release
        /// <summary>
        /// Destroys every model's texture, renderer and window under the lock and forgets them, then
        /// shuts SDL down. After this the service cannot draw until Init sets SDL up again.
        /// </summary>
        public void Dispose() 
        {
            lock (DevRenders)
            {
                // close devkey all windows
                if (DevRenders.Count > 0)
                {
                    foreach (KeyValuePair<int, List<SDL2Model>> entry in DevRenders)
                    {
                        List<SDL2Model> Models = entry.Value;
                        // A device entry can hold a null list, which is skipped here.
                        if (Models == null) continue;
                        foreach (SDL2Model model in Models)
                        {
                            // Passes true so the SDL window is destroyed as well. RemoveOneHandle,
                            // by contrast, keeps it.
                            DestroyModel(model,true);
                        }
                    }

                }
                DevRenders.Clear();
            }
            // Runs only after every model's handles have been destroyed and the map has been
            // emptied.
            SDL2.SDL.SDL_Quit();
            isInit = false;
        }

        /// <summary>
        /// The texture is destroyed before the renderer it was created on. Each pointer is zeroed
        /// afterwards, so a second call skips the SDL destroy calls. With isDestroyWindow false,
        /// only the renderer and the texture go.
        /// </summary>
        private void DestroyModel(SDL2Model model,bool isDestroyWindow)
        {
            if(isDestroyWindow)
            {
                if (model != null && model.pWindow != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_DestroyWindow(model.pWindow);
                }
                model.pWindow = IntPtr.Zero;
            }

            if (model != null && model.pTexture != IntPtr.Zero)
            {
                SDL2.SDL.SDL_DestroyTexture(model.pTexture);
            }
            if (model != null && model.pRender != IntPtr.Zero)
            {
                SDL2.SDL.SDL_DestroyRenderer(model.pRender);
            }
            model.pRender = IntPtr.Zero;
            model.pTexture = IntPtr.Zero;
          
        }
        #endregion

        #region resize operation
        /// <summary>
        /// The renderer is rebuilt at the new window size. The freed texture is forgotten and width
        /// and height are set to 0, so the next frame builds a new texture on the new renderer.
        /// </summary>
        internal void ReSize(int devKey,IntPtr handle,int width,int height)
        {
            if (DevRenders.ContainsKey(devKey))
            {
                List<SDL2Model> Models = DevRenders[devKey];
                if (Models == null) return;

                // Models are matched by comparing the two handles' string forms, which amounts to
                // comparing their pointer values.
                SDL2Model model = Models.FirstOrDefault(o => o.m_hWnd.ToString().Equals(handle.ToString()));
                if (model == null) return;
                lock (DevRenders)
                {
                    isReseting = true;
                   
                    // The window is resized before the renderer is created again, so the new
                    // renderer starts at the new size.
                    SDL2.SDL.SDL_SetWindowSize(model.pWindow, width, height);
                    if (model != null && model.pTexture != IntPtr.Zero)
                    {
                        SDL2.SDL.SDL_DestroyTexture(model.pTexture);
                    }
                    if (model != null && model.pRender != IntPtr.Zero)
                    {
                        SDL2.SDL.SDL_DestroyRenderer(model.pRender);
                    }
                    model.pTexture = IntPtr.Zero;
                    // Zero no longer matches any real frame size. For example, a 1920x1080 frame
                    // fails the size check in PreviewImage, so a texture is created there on the
                    // new renderer.
                    model.m_nWidth = 0;
                    model.m_nHeight = 0;
                    model.pRender = SDL2.SDL.SDL_CreateRenderer(model.pWindow, 0, SDL2.SDL.SDL_RendererFlags.SDL_RENDERER_ACCELERATED);
                    isReseting = false;
                }
            }
        }
        #endregion

        #region job to add/remove from render
        /// <summary>
        /// Wraps an existing native window in place of creating one. It returns null when
        /// SDL_CreateWindowFrom fails. If renderer creation fails, pRender stays zero and
        /// PreviewImage skips the model.
        /// </summary>
        private SDL2Model CreateSDL2Model(int devKey,IntPtr pHandle)
        {
            SDL2Model Model = new SDL2Model();
            Model.m_hWnd = pHandle;
            Model.pWindow = SDL2.SDL.SDL_CreateWindowFrom(pHandle);
            if (Model.pWindow == IntPtr.Zero) return null;
            Model.pRender = SDL2.SDL.SDL_CreateRenderer(Model.pWindow, 0, SDL2.SDL.SDL_RendererFlags.SDL_RENDERER_ACCELERATED);
            Model.DeviceKey = devKey;
            return Model;
        }

        /// <summary>
        /// The SDL objects are created outside the lock, and only the list update is locked. A
        /// failed creation returns without touching the map.
        /// </summary>
        internal void AddNewHandle(int devKey, IntPtr pHandle)
        {
            if (DevRenders.ContainsKey(devKey))
            {
                List<SDL2Model> Models = DevRenders[devKey];
                // A null entry is replaced by a new list, which is stored back under the lock.
                if (Models == null) Models = new List<SDL2Model>();

                SDL2Model Model = CreateSDL2Model(devKey, pHandle);
                if (Model == null) return;
                lock (DevRenders) {
                    Models.Add(Model);
                    DevRenders[devKey] = Models;
                }

            }
            else
            {
                List<SDL2Model> Models = new List<SDL2Model>();
                SDL2Model Model = CreateSDL2Model(devKey, pHandle);
                if (Model == null) return;
                
                lock (DevRenders)
                {
                    Models.Add(Model);
                    DevRenders.Add(devKey, Models);
                }

            }

        }
        /// <summary>
        /// Removes the first model whose handle matches. A handle that is not found changes
        /// nothing.
        /// </summary>
        internal void RemoveOneHandle(int devKey,IntPtr handle)
        {
            if (DevRenders.ContainsKey(devKey))
            {
                List<SDL2Model> Models = DevRenders[devKey];
                if (Models == null) return;

                SDL2Model Model = Models.FirstOrDefault(o => o.m_hWnd.ToString().Equals(handle.ToString()));
                if (Model == null) return;
                int index = Models.IndexOf(Model);
               
                lock (DevRenders)
                {
                    Models.RemoveAt(index);
                    // Dropping the key along with its last model keeps the Count and ContainsKey
                    // guards in the other methods in line with the devices that still have
                    // windows.
                    if(Models.Count == 0)
                    {
                        DevRenders.Remove(devKey);
                    }
                    // The SDL window pointer is kept, and only the renderer and the texture are
                    // freed.
                    DestroyModel(Model,false);
                }

            }

        }
        #endregion
        #region Deal Update frame

        /// <summary>
        /// One frame is drawn to every window of the device, all under the lock, so the list cannot
        /// change and ReSize or Dispose cannot free handles partway through a draw.
        /// </summary>
        internal void UpdateByDevKey(int devKey, IntPtr buf, int width, int height, int size)
        {
            if (!(DevRenders.Count > 0)) return;

            lock (DevRenders)
            {
              
                if (DevRenders.ContainsKey(devKey))
                {
                    List<SDL2Model> Models = DevRenders[devKey];
                    if (Models == null) return;

                    foreach (SDL2Model model in Models)
                    {
                        PreviewImage(model, buf,width,height,size);
                    }

                }
            }
        }
        #endregion
        #region Deal Rotation
        /// <summary>
        /// Only stores the values. They take effect when the next frame is drawn through
        /// SDL_RenderCopyEx.
        /// </summary>
        internal void RotateByDevKey(int devKey,int angle, SDL2.SDL.SDL_RendererFlip  rendererFlip)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach(SDL2Model model in Models)
            {
                model.m_angle = angle;
                model.m_RendererFlip = rendererFlip;
            }
        }
        #endregion
        #region Deal Preview Scale
        /// <summary>
        /// Multiplies the current scale by Delta and clamps only at the top. For example, scale 1
        /// with Delta 0.5 becomes 0.5 even if that is below m_minScale.
        /// </summary>
        internal void SetDeltaScale(int devKey, double Delta)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
                double scale = model.m_previewPercent * Delta;
                if (scale >= model.m_maxScale)
                {
                    model.m_previewPercent = model.m_maxScale;
                }
                else
                {
                    model.m_previewPercent = scale;
                }
            }
        }
        /// <summary>
        /// Like the getters below, this one reads only the first model. The setters write the same
        /// value to every model of the device.
        /// </summary>
        internal SDL2.SDL.SDL_RendererFlip GetCurrentFlipByKey(int devKey)
        {
            if (!(DevRenders.Count > 0)) return SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE;
            if (!DevRenders.ContainsKey(devKey)) return SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null || !(Models.Count > 0)) return SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE;

            return Models.FirstOrDefault().m_RendererFlip;

        }
        internal double GetCurrentAngleByKey(int devKey)
        {
            // NaN, not 0, marks a missing device or an empty list, so callers can tell that case
            // apart from a real angle.
            if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null || !(Models.Count > 0)) return double.NaN;

            return Models.FirstOrDefault().m_angle;

        }
        internal double GetCurrentScaleByKey(int devKey)
        {
            if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null || !(Models.Count > 0)) return double.NaN;

            return Models.FirstOrDefault().m_previewPercent;
        }
        /// <summary>
        /// Returns (0,0) when there is no device or no model, which looks the same as an offset
        /// that really is zero.
        /// </summary>
        internal System.Windows.Point GetCurrentOffsetByKey(int devKey)
        {
            System.Windows.Point p = new System.Windows.Point();
            if (!(DevRenders.Count > 0)) return p;
            if (!DevRenders.ContainsKey(devKey)) return p;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null || !(Models.Count > 0)) return p;

            SDL2Model Model = Models.FirstOrDefault();
            p.X = Model.m_nOffsetX;
            p.Y = Model.m_nOffsetY;    
            return p;
        }
        #endregion
        #region // page reset operation
        /// <summary>
        /// Resets scale and pan but keeps angle and flip. SetOpmation clears those two as well.
        /// </summary>
        internal void ResetLocaltionByKey(int devKey)
        {
            if (!(DevRenders.Count > 0)) return ;
            if (!DevRenders.ContainsKey(devKey)) return ;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null || !(Models.Count > 0)) return ;

            foreach (SDL2Model model in Models)
            {
                model.m_previewPercent = 1;
                model.m_nOffsetX = 0;
                model.m_nOffsetY = 0;
            }
        }

        #endregion
        #region Deal zoom in/out
        /// <summary>
        /// Clamps the new scale to between m_minScale and m_maxScale and returns the factor that
        /// was actually applied. For example, scale 2 with max 3 and delta 2 gives 4, which is at
        /// or above 3, so the scale becomes 3 and 1.5 is returned. With several models, the
        /// returned value comes from the last model whose clamp fired.
        /// </summary>
        internal double ZoomByDevKey(int devKey,double scaleDelta)
        {  if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return double.NaN;

            double appliedDelta = scaleDelta;
            foreach (SDL2Model model in Models)
            {
                double scale = model.m_previewPercent * scaleDelta;
                if (scale >= model.m_maxScale)
                {
                    appliedDelta = model.m_maxScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_maxScale;
                }else if( scale<=model.m_minScale)
                {
                    appliedDelta = model.m_minScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_minScale;
                }
                else
                {
                    model.m_previewPercent = scale;
                }

                // Marks this zoom as not tied to a chosen point. SetScaleByAnyCenter sets the flag
                // instead.
                model.m_isReScaleByCenter = false;
            }
            return appliedDelta;
        }
        internal double ZoomOutByDevKey(int devKey)
        {
            if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return double.NaN;

            // A fixed factor of 1.1, so each call makes the image about 10% larger. Only the upper
            // bound is checked.
            double scaleDelta = 1.1;
            double appliedDelta = scaleDelta;
            foreach (SDL2Model model in Models)
            {
                double scale = model.m_previewPercent * scaleDelta;
                if (scale >= model.m_maxScale)
                {
                    appliedDelta = model.m_maxScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_maxScale;
                }
                else
                {
                    model.m_previewPercent = scale;
                }

                model.m_isReScaleByCenter = false;
            }
            return appliedDelta;
        }
        internal double ZoomInByDevKey(int devKey)
        {
            if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return double.NaN;

            // A factor of 0.9 shrinks the image, and only the lower bound is checked. For example,
            // scale 0.5 with min 0.5 gives 0.45, which clamps back to 0.5, so the applied factor
            // is 1.0.
            double scaleDelta = 0.9;
            double appliedDelta = scaleDelta;
            foreach (SDL2Model model in Models)
            {
                double scale = model.m_previewPercent * scaleDelta;
                if (scale <= model.m_minScale)
                {
                   
                    appliedDelta = model.m_minScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_minScale;
                }
                else
                {
                    model.m_previewPercent = scale;
                }

                model.m_isReScaleByCenter = false;
            }
            return appliedDelta;
        }

        /// <summary>
        /// Uses the same clamping as ZoomByDevKey. It also stores the given point and sets
        /// m_isReScaleByCenter, so the model can zoom about that point.
        /// </summary>
        internal double SetScaleByAnyCenter(int devKey, double centerX,double centerY,double scaleDevalue)
        {
            if (!(DevRenders.Count > 0)) return double.NaN;
            if (!DevRenders.ContainsKey(devKey)) return double.NaN;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return double.NaN;

            double appliedDelta = scaleDevalue;
            foreach (SDL2Model model in Models)
            {
                double scale = model.m_previewPercent * scaleDevalue;
                if (scale >= model.m_maxScale)
                {
                    appliedDelta = model.m_maxScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_maxScale;
                }
                else if (scale <= model.m_minScale)
                {
                    appliedDelta = model.m_minScale / model.m_previewPercent;
                    model.m_previewPercent = model.m_minScale;
                }
                else
                {
                    model.m_previewPercent = scale;
                }
                model.m_ScaleCenterX = centerX;
                model.m_ScaleCenterY = centerY;
                
                model.m_isReScaleByCenter = true;
            }
            return appliedDelta;

        }
        internal void SetMinScaleByKey(int devKey,double minScale)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;
            foreach (SDL2Model model in Models)
            {
                // The current scale is not clamped again here. A value already outside the new
                // bounds stays until the next zoom call clamps it.
                model.m_minScale = minScale;
            }
        }
        internal void SetMaxScaleByKey(int devKey, double maxScale)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;
            foreach (SDL2Model model in Models)
            {
                model.m_maxScale = maxScale;
            }
        }
        #endregion
        #region / deal the desktop detect a screen
        /// <summary>
        /// Every model gets a reference to the same array. Each frame, PreviewImage draws connected
        /// lines through these points in order, so a closed outline needs its first point repeated
        /// at the end.
        /// </summary>
        internal void SetDesktopDetect(int devKey, SDL2.SDL.SDL_Point[] rectangle)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;
            foreach (SDL2Model model in Models)
            {
                model.m_isOpenDesktopDetect = true;
                model.m_crosPoints = rectangle;
            }
        }
        internal void CloseDesktopDetect(int devKey)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
                model.m_isOpenDesktopDetect = false;
                // Five default points, all at (0,0). They are not drawn, because the flag is now
                // false.
                model.m_crosPoints = new SDL2.SDL.SDL_Point[5];
            }
        }
        #endregion

        #region // offset the video window
        /// <summary>
        /// Adds the requested delta to each model's pan. When isCheck is set, the image edges are
        /// kept within computed limits, and the delta actually applied is written back through the
        /// ref arguments. Because those arguments change inside the loop, a clamp on one model
        /// reduces the delta used for the models that follow.
        /// </summary>
        internal void OffsetByKey(int devKey , bool isCheck, ref double offsetX,ref double offsetY)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
                double x = model.m_nOffsetX + offsetX;
                double y = model.m_nOffsetY + offsetY;
                if (isCheck)
                {
                    // deal the left and the right  period
                    int left_min_value = model.m_PreviewImageRect.Left * 2;
                    // An image that starts right of the container's left edge cannot move past
                    // x=0. An image already overhanging may go as far as twice its overhang.
                    if (model.m_PreviewImageRect.Left > 0) left_min_value = 0;
                    int left_max_value = model.m_PreviewImageRect.Right + Math.Abs(model.m_PreviewImageRect.Left);
                    // An image that ends short of the container's right edge is limited by the
                    // container edge instead. For example, with Left -100, Right 900, container
                    // right 800, current offset 0 and delta -150, the left limit is -200. The
                    // clamp fires, so x becomes -100 and offsetX is rewritten to -100.
                    if (model.m_PreviewImageRect.Right < model.m_containerRect.Right) left_max_value = model.m_containerRect.Right;

                    int top_min_value = model.m_PreviewImageRect.Top * 2;
                    if (model.m_PreviewImageRect.Top > 0) top_min_value = 0;
                    int top_max_value = model.m_PreviewImageRect.Bottom + Math.Abs(model.m_PreviewImageRect.Top);
                    if (model.m_PreviewImageRect.Bottom < model.m_containerRect.Bottom) top_max_value = model.m_containerRect.Bottom;

                    if ((model.m_PreviewImageRect.Left + x) <= left_min_value)
                    {
                        x =  left_min_value - model.m_PreviewImageRect.Left;
                        offsetX = x - model.m_nOffsetX;
                    }
                    if ((model.m_PreviewImageRect.Right + x) >= left_max_value)
                    {
                        x = left_max_value - model.m_PreviewImageRect.Right;
                        offsetX =  x - model.m_nOffsetX;
                    }

                    // deal the top and the bottom period
                    if ((model.m_PreviewImageRect.Top + y) <= top_min_value)
                    {
                        y = top_min_value - model.m_PreviewImageRect.Top;
                        offsetY =  y - model.m_nOffsetY;
                    }
                    if ((model.m_PreviewImageRect.Bottom + y) >= top_max_value)
                    {
                        y = top_max_value - model.m_PreviewImageRect.Bottom;
                        offsetY = y - model.m_nOffsetY;
                    }
                }
                // Without isCheck, the offsets are applied unbounded.
                model.m_nOffsetX = x; 
                model.m_nOffsetY = y;
            }
        }
        #endregion

        #region / set video freeze each window
        internal void FreeZeen(int devKey,IntPtr handle,bool isFreeZeen)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
               // Only the window with this handle changes. PreviewImage then stops drawing frames
               // to that window until the flag is cleared.
               if(handle.ToString().Equals(model.m_hWnd.ToString()))
                {
                    model.m_isFreeZeen = isFreeZeen;
                }
            }
        }

        #endregion

        #region // set pic is orignal
        internal void SetOrignal(int devKey,bool isOrignal)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
                // Read each frame to choose between SetOriginalRect and SetAdjustRect when the
                // destination rectangle is worked out.
                model.m_isOriginal = isOrignal;
            }
        }
        #endregion

        #region / rects of the current view
        internal Rectangle GetDstRect(int devKey, int width,int height)
        {
            if (!(DevRenders.Count > 0)) return Rectangle.Empty;
            if (!DevRenders.ContainsKey(devKey)) return Rectangle.Empty;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return Rectangle.Empty;

            // Calls SetAdjustRect on the first model with the given frame size, then adds the pan
            // offset. This is how PreviewImage builds its destination rectangle when the model is
            // not in original mode.
            SDL2Model model = Models.FirstOrDefault();
            model.SetAdjustRect(width, height);
            Rectangle dst = new Rectangle()
            {
                X = (int)(model.m_PreviewImageRect.Left + model.m_nOffsetX),
                Y = (int)(model.m_PreviewImageRect.Top + model.m_nOffsetY),
                Width = model.m_PreviewImageRect.Width,
                Height = model.m_PreviewImageRect.Height
            };

            return dst;
        }
        internal Rectangle GetContainerRect(int devKey)
        {
            if (!(DevRenders.Count > 0)) return Rectangle.Empty;
            if (!DevRenders.ContainsKey(devKey)) return Rectangle.Empty;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return Rectangle.Empty;

            SDL2Model model = Models.FirstOrDefault();

            return model.GetContainerRect();
        }
        internal Rectangle GetRenderRect(int devKey)
        {
            if (!(DevRenders.Count > 0)) return Rectangle.Empty;
            if (!DevRenders.ContainsKey(devKey)) return Rectangle.Empty;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return Rectangle.Empty;

            SDL2Model model = Models.FirstOrDefault();
    
            // Returns the rectangle from the last layout pass, without the pan offset.
            return model.m_PreviewImageRect;
        }
        #endregion

        /// <summary>
        /// A full view reset: scale 1, no pan, no flip and no rotation.
        /// </summary>
        internal void SetOpmation(int devKey)
        {
            if (!(DevRenders.Count > 0)) return;
            if (!DevRenders.ContainsKey(devKey)) return;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return;

            foreach (SDL2Model model in Models)
            {
                model.m_previewPercent = 1;
                model.m_nOffsetX = 0;
                model.m_nOffsetY = 0;
                model.m_RendererFlip = SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE;
                model.m_angle = 0;
            }
        }
        #region //snapshot image current win
        internal void SaveImage(int devKey,string path)
        {
            if (!(DevRenders.Count > 0)) return ;
            if (!DevRenders.ContainsKey(devKey)) return ;

            List<SDL2Model> Models = DevRenders[devKey];
            if (Models == null) return ;

            SDL2Model model = Models.FirstOrDefault();
            Rectangle container = model.GetContainerRect();
            SDL2.SDL.SDL_Rect r = new SDL2.SDL.SDL_Rect();
            r.x = 0;
            r.y = 0;
            r.w = container.Width;
            r.h = container.Height;

            // A 32-bit surface the size of the container, with rows of w*4 bytes. For example,
            // 640x480 gives a pitch of 2560.
            int w = r.w;
            int h = r.h;
            int depth = 32;
            int pitch = w * 4;

            IntPtr new_surface = SDL2.SDL.SDL_CreateRGBSurface(0, w, h, depth, 0x00FF0000, 0x0000FF00, 0x000000FF, 0);

            SDL2.SDL.SDL_Surface surface = (SDL2.SDL.SDL_Surface)Marshal.PtrToStructure(new_surface, typeof(SDL2.SDL.SDL_Surface));
            IntPtr bufPtr = surface.pixels;
                // Reads under the lock so that no frame draw or resize runs on the renderer during
                // the read-back.
                lock (DevRenders)
                {
                    SDL2.SDL.SDL_RenderReadPixels(model.pRender, ref r, 0, bufPtr, pitch);
                }
            
            // Writes the surface to path as a BMP file, then frees the surface.
            SDL2.SDL.SDL_SaveBMP(new_surface, path);
            SDL2.SDL.SDL_FreeSurface(new_surface);

        }
        #endregion
        #region update preview frame
        private void PreviewImage(SDL2Model model, IntPtr buf,int width,int height,int size)
        {
            // Frames that arrive while ReSize is rebuilding this renderer are dropped.
            if (isReseting) return;

            if (model.m_isFreeZeen) return;

            // 255 marks that no format has been chosen. It is checked below.
            uint format = 255;
            int pitch = width * 3;
            // size / width / height is integer division. For 1920x1080, YUY2 at 4147200 bytes
            // gives 2 and BGR24 at 6220800 bytes gives 3. I420 at 3110400 bytes gives 1620 and
            // then 1, which lands in the IYUV branch. Any other ratio returns without drawing.
            double bytesPerPixel = size / width / height;
            if (bytesPerPixel == 2)
            {
                format = SDL2.SDL.SDL_PIXELFORMAT_YUY2;
                pitch = width * 2;
            }
            else if (bytesPerPixel == 3)
            {
                format = SDL2.SDL.SDL_PIXELFORMAT_BGR24;
                pitch =  width * 3;
            }
            else if (bytesPerPixel == 1.5 || bytesPerPixel == 1)
            {
                format = SDL2.SDL.SDL_PIXELFORMAT_IYUV;
                // IYUV is planar, so the pitch is just the row width of the Y plane.
                pitch = width;
            }
            else
                return ;

            if (format == 255) return ;

                if (!isInit) return ;
                if (model == null) return ;
                if (model.pWindow == IntPtr.Zero) return ;
                if (model.pRender == IntPtr.Zero) return ;

                // create texture for real-time preview
                if (model.m_nWidth != width || model.m_nHeight != height || model.m_nformat != format)
                {
                    if (model.pTexture != IntPtr.Zero)
                        SDL2.SDL.SDL_DestroyTexture(model.pTexture);

                    model.pTexture = SDL2.SDL.SDL_CreateTexture(model.pRender, format, (int)SDL2.SDL.SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, width, height);

                    // save last width
                    model.m_nWidth = width;
                    model.m_nHeight = height;
                    model.m_nformat = format;
                }

                SDL2.SDL.SDL_Rect srcRect = new SDL2.SDL.SDL_Rect();
                srcRect.x = 0;
                srcRect.y = 0;
                srcRect.w = width;
                srcRect.h = height;

                // update render area
                SDL2.SDL.SDL_UpdateTexture(model.pTexture, ref srcRect, buf, pitch);

                SDL2.SDL.SDL_RenderClear(model.pRender);

                //根据是否计算原画面区域还是调整过后的区域选择当前渲染的Rect
                if (model.m_isOriginal)
                {
                    model.SetOriginalRect(width, height);
                }
                else
                {
                     model.SetAdjustRect(width, height);
                }
        
                SDL2.SDL.SDL_Rect dstRect = new SDL2.SDL.SDL_Rect();
                SDL2.SDL.SDL_Point center = new SDL2.SDL.SDL_Point();
                dstRect.x = (int)(model.m_PreviewImageRect.Left + model.m_nOffsetX);
                dstRect.y = (int)(model.m_PreviewImageRect.Top + model.m_nOffsetY);
                dstRect.w = model.m_PreviewImageRect.Width;
                dstRect.h = model.m_PreviewImageRect.Height;
                // The centre is relative to dstRect, so the rotation by m_angle turns the image
                // about its own middle.
                center.x = dstRect.w / 2;
                center.y = dstRect.h / 2;
                 // Clears to opaque black, so areas outside the image after zoom, pan or rotation
                 // show black.
                 SDL2.SDL.SDL_SetRenderDrawColor(model.pRender, 0, 0, 0, 255);
                 SDL2.SDL.SDL_RenderClear(model.pRender);
                // IntPtr.Zero as the source rectangle means the whole texture is drawn.
                SDL2.SDL.SDL_RenderCopyEx(model.pRender, model.pTexture, IntPtr.Zero, ref dstRect, model.m_angle, ref center, model.m_RendererFlip);
                // The detected screen's outline goes over the frame, in green.
                if (model.m_isOpenDesktopDetect)
                {
                    SDL2.SDL.SDL_SetRenderDrawColor(model.pRender, 0, 255, 0, 255);
                    // The draw colour stays green afterwards, until the next frame sets it back to
                    // black before clearing.
                    SDL2.SDL.SDL_RenderDrawLines(model.pRender, model.m_crosPoints, model.m_crosPoints.Length);
                }
                // Nothing appears in the window until the frame is presented here.
                SDL2.SDL.SDL_RenderPresent(model.pRender);
        }
        #endregion
    }

}

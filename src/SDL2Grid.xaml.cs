/*
 * Hosts SDL video previews inside a WPF UniformGrid: each cell is a Border wrapping a
 * WindowsFormsHost, and the host's WinForms Panel handle is registered with SDL2Svc under a device
 * key. Events that SDLRenderSvc publishes through static EventAggregator instances drive every
 * change here. An add event rebuilds the whole layout for a split type. Remove, fill, rebind,
 * freeze and resize events find cells by window key and act on the panels in them. Each host's Tag
 * holds the device key its panel is registered under, and rebuilds, removals, rebinds and resizes
 * read it from there. A host with no Panel is an empty slot that keeps its window key, so it can
 * be filled later.
 */
namespace PreViewControl
{
    using MToolKit.MVVM.Framework;
    using PreViewControl.EventHandlers;
    using PreViewControl.SDL2_CS;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms.Integration;
    using Panel = System.Windows.Forms.Panel;
    public partial class SDL2Grid : Grid
    {
        public SDL2Grid()
        {
            // The aggregators are static singletons, so every constructed SDL2Grid subscribes and
            // each instance reacts to every publication.
            this.InitializeComponent();
            EventAggregator<UpdateFrameEventArg>.Instance.Event += this.UpdateFrameEvent;
            EventAggregator<AddFrameEventArg>.Instance.Event += this.AddFrameEvent;
            EventAggregator<RemoveFrameEventArg>.Instance.Event += this.RemoveFrameEvent;
            EventAggregator<SetEmptyViewToVideoEventArg>.Instance.Event += this.SetEmptyViewToVideoEvent;
            EventAggregator<UpdateFrameToDevEventArg>.Instance.Event += this.UpdateFrameToDevEvent;
            EventAggregator<FreeZeenFrameEventArg>.Instance.Event += this.FreeZeenFrameEvent;
            EventAggregator<WindowResizeEventArg>.Instance.Event += this.WindowResizeEvent;
        }

        /// <summary>
        /// Finds the cell that WinKey addresses and passes it to SetOrignal; an event with a
        /// negative window or device key is ignored.
        /// </summary>
        private void SetOrignalEvent(object sender, SetOrignalEventArg e)
        {
            if (e.WinKey >= 0 && e.DevKey >= 0)
            {
                // Top-level children are scanned in order, and a nested UniformGrid is searched
                // cell by cell using its own window-key rule.
                for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
                {
                    // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                    if (this.PreviewGrid.Children[i] is UniformGrid)
                    { // 上下 左右 分隔符
                        var grid = this.PreviewGrid.Children[i] as UniformGrid;
                        for (var j = 0; j < grid.Children.Count; j++)
                        {
                            // Window keys follow the layouts built below. With UnSameFourSplit the
                            // Border at index 0 is window 0, and the nested grid at index 1 holds
                            // windows 1*(0+1)=1, 1*2=2 and 1*3=3; with UnSameThreeSplit the nested
                            // cells are windows 1 and 2.
                            if (e.WinKey == (i * (j + 1)))
                            {
                                this.SetOrignal(grid, j, e.DevKey, e.IsOrignal);
                            }
                        }
                    }
                    else
                    {
                        // 第一个认为是左，当做横屏显示设备
                        if (e.WinKey == i)
                        {
                            // In a plain rows-by-columns grid every child is a Border and its
                            // index is the window key, so window 3 of SameFourSplit is the
                            // bottom-right cell.
                            this.SetOrignal(this.PreviewGrid, i, e.DevKey, e.IsOrignal);
                        }
                    }
                }
            }
        }

        private void WindowResizeEvent(object sender, WindowResizeEventArg e)
        {
            // Refreshes the shared scale from the current system DPI before sizing anything. For
            // example, 144 DPI gives 1.5, so a 400 by 300 cell is resized to 600 by 450 pixels in
            // SDL.
            SDLRenderSvc.DPIScale = DpiHelper.GetCurrentWindowsDPI().X / 96.0;
            for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
            {
                // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                if (this.PreviewGrid.Children[i] is UniformGrid)
                { // 上下 左右 分隔符
                    var grid = this.PreviewGrid.Children[i] as UniformGrid;
                    for (var j = 0; j < grid.Children.Count; j++)
                    {
                        var child = grid.Children[j] as Border;
                        if (child == null)
                        {
                            // A child that is not a Border ends the whole resize pass, not just
                            // this cell.
                            return;
                        }
                        var winform = child.Child as WindowsFormsHost;
                        // Empty slots, whose host has no Panel, are skipped because nothing is
                        // registered for them.
                        if (winform.Child is Panel panel)
                        {
                            // ReSize is addressed by the device key held in Tag together with this
                            // panel's handle.
                            var index = System.Convert.ToInt32(winform.Tag);
                            var newW = child.ActualWidth;
                            var newH = child.ActualHeight;
                            // The host takes its Border's laid-out size in WPF units; only the
                            // size handed to SDL is converted to pixels.
                            winform.Width = newW;
                            winform.Height = newH;
                            SDL2Svc.Instance.ReSize(index, panel.Handle, (int)(newW * SDLRenderSvc.DPIScale), (int)(newH * SDLRenderSvc.DPIScale));
                        }
                    }
                }
                else
                {
                    // 第一个认为是左，当做横屏显示设备
                    var child = this.PreviewGrid.Children[i] as Border;  // rowcol
                    // Same rule as in the nested case: a non-Border child stops the pass.
                    if (child == null)
                    {
                        return;
                    }
                    var winform = child.Child as WindowsFormsHost;
                    if (winform.Child is Panel panel)
                    {
                        var index = System.Convert.ToInt32(winform.Tag);

                        var newW = child.ActualWidth;
                        var newH = child.ActualHeight;
                        winform.Width = newW;
                        winform.Height = newH;
                        SDL2Svc.Instance.ReSize(index, panel.Handle, (int)(newW * SDLRenderSvc.DPIScale), (int)(newH * SDLRenderSvc.DPIScale));
                    }
                }
            }
        }

        private void FreeZeenFrameEvent(object sender, FreeZeenFrameEventArg e)
        {
            // An event with a negative window or device key is dropped without touching the
            // layout.
            if (e.WinKey >= 0 && e.DevKey >= 0)
            {
                for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
                {
                    // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                    if (this.PreviewGrid.Children[i] is UniformGrid)
                    { // 上下 左右 分隔符
                        var grid = this.PreviewGrid.Children[i] as UniformGrid;
                        for (var j = 0; j < grid.Children.Count; j++)
                        {
                            // Every matching cell is handled, because the loops do not stop at the
                            // first match.
                            if (e.WinKey == (i * (j + 1)))
                            {
                                this.FreeZeenVideo(grid, j, e.DevKey, e.IsFreeZeen);
                            }
                        }
                    }
                    else
                    {
                        // 第一个认为是左，当做横屏显示设备
                        if (e.WinKey == i)
                        {
                            this.FreeZeenVideo(this.PreviewGrid, i, e.DevKey, e.IsFreeZeen);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the addressed cell's existing panel to a new device key; the cell is located the
        /// same way as in the other handlers.
        /// </summary>
        private void UpdateFrameToDevEvent(object sender, UpdateFrameToDevEventArg e)
        {
            if (e.WinKey >= 0 && e.DevKey >= 0)
            {
                for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
                {
                    // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                    if (this.PreviewGrid.Children[i] is UniformGrid)
                    { // 上下 左右 分隔符
                        var grid = this.PreviewGrid.Children[i] as UniformGrid;
                        for (var j = 0; j < grid.Children.Count; j++)
                        {
                            if (e.WinKey == (i * (j + 1)))
                            {
                                this.UpdateFormToVideo(grid, j, e.DevKey);
                            }
                        }
                    }
                    else
                    {
                        // 第一个认为是左，当做横屏显示设备
                        if (e.WinKey == i)
                        {
                            this.UpdateFormToVideo(this.PreviewGrid, i, e.DevKey);
                        }
                    }
                }
            }
        }

        private void SetOrignal(UniformGrid uniformGrid, int index, int key, bool isOrignal)
        {
            var child = uniformGrid.Children[index] as Border;
            if (child == null)
            {
                return;
            }
            var winform = child.Child as WindowsFormsHost;
            if (winform.Child is Panel panel)
            {
            }
        }

        /// <summary>
        /// A cell without a Panel is ignored, so freezing an empty slot does nothing.
        /// </summary>
        private void FreeZeenVideo(UniformGrid uniformGrid, int index, int key, bool isFreeZeen)
        {
            var child = uniformGrid.Children[index] as Border;
            if (child == null)
            {
                return;
            }
            var winform = child.Child as WindowsFormsHost;
            if (winform.Child is Panel panel)
            {
                // Freezing uses the event's device key, not the key stored in the host's Tag.
                SDL2Svc.Instance.FreeZeen(key, panel.Handle, isFreeZeen);
            }
        }

        private void UpdateFormToVideo(UniformGrid uniformGrid, int index, int key)
        {
            var child = uniformGrid.Children[index] as Border;
            if (child == null)
            {
                return;
            }
            var winform = child.Child as WindowsFormsHost;
            if (winform.Child is Panel panel)
            {
                // The panel handle is first unregistered from the device key in Tag, then
                // registered under the new one; a negative Tag skips the unregister step.
                var oldKey = System.Convert.ToInt32(winform.Tag);
                if (oldKey >= 0)
                {
                    SDL2Svc.Instance.RemoveOneHandle(oldKey, panel.Handle);
                }
                // Tag is updated so that later resizes, rebinds and removals address the new key.
                winform.Tag = key;
                SDL2Svc.Instance.AddNewHandle(key, panel.Handle);
            }
        }

        /// <summary>
        /// Turns an empty slot into a live panel for DevKey. Such a slot is either one left by
        /// RemoveFrameEvent or one created for a negative device key.
        /// </summary>
        private void SetEmptyViewToVideoEvent(object sender, SetEmptyViewToVideoEventArg e)
        {
            if (e.WinKey >= 0 && e.DevKey >= 0)
            {
                for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
                {
                    // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                    if (this.PreviewGrid.Children[i] is UniformGrid)
                    { // 上下 左右 分隔符
                        var grid = this.PreviewGrid.Children[i] as UniformGrid;
                        for (var j = 0; j < grid.Children.Count; j++)
                        {
                            if (e.WinKey == (i * (j + 1)))
                            {
                                this.SetFormToVideo(grid, j, e.DevKey);
                            }
                        }
                    }
                    else
                    {
                        // 第一个认为是左，当做横屏显示设备
                        if (i == e.WinKey)
                        {
                            this.SetFormToVideo(this.PreviewGrid, i, e.DevKey);
                        }
                    }
                }
            }
        }

        private void SetFormToVideo(UniformGrid uniformGrid, int index, int key)
        {
            var child = uniformGrid.Children[index] as Border;
            if (child == null)
            {
                return;
            }
            var winform = child.Child as WindowsFormsHost;
            // A cell that already has a panel is left untouched, registration included; moving it
            // to another key is UpdateFrameToDevEvent's job.
            if (winform.Child is Panel panel)
            {
                return;
            }
            // Tag is set before the panel exists, so the new registration can be found by key from
            // the start.
            winform.Tag = key;
            winform.Visibility = Visibility.Hidden;
            var pan = new Panel();
            pan.BackColor = System.Drawing.Color.Black;
            pan.Dock = System.Windows.Forms.DockStyle.Fill;
            winform.Child = pan;
            // As in SetOneVideoPreview, the host stays hidden during a synchronous layout pass and
            // is shown before its panel handle is read and registered.
            this.UpdateLayout();
            winform.Visibility = Visibility.Visible;
            SDL2Svc.Instance.AddNewHandle(key, pan.Handle);
        }

        private void RemoveFrameEvent(object sender, RemoveFrameEventArg e)
        {
            // DevKey must be non-negative for the event to act, although the removal unregisters
            // the key stored in the host's Tag, not DevKey.
            if (e.DevKey >= 0 && e.WinKey >= 0)
            {
                for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
                {
                    // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0  1*1 1*2 1*3
                    if (this.PreviewGrid.Children[i] is UniformGrid)
                    { // 上下 左右 分隔符
                        var grid = this.PreviewGrid.Children[i] as UniformGrid;
                        for (var j = 0; j < grid.Children.Count; j++)
                        {
                            if (e.WinKey == (i * (j + 1)))
                            {
                                // Passing true keeps the host, so the cell survives as an empty
                                // slot with the same window key.
                                this.RemoveFormHandle(grid, j, true);
                            }
                        }
                    }
                    else
                    {
                        // 第一个认为是左，当做横屏显示设备
                        if (e.WinKey == i)
                        {
                            this.RemoveFormHandle(this.PreviewGrid, i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters the panel under the device key held in its host's Tag. With isCloseForm the
        /// panel is detached and disposed; without it a full layout rebuild clears the children
        /// next, so the host is disposed with its panel.
        /// </summary>
        private void RemoveFormHandle(UniformGrid uniformGrid, int index, bool isCloseForm = false)
        {
            var child = uniformGrid.Children[index] as Border;
            if (child == null)
            {
                return;
            }
            var winform = child.Child as WindowsFormsHost;
            if (winform.Child is Panel panel)
            {
                var key = System.Convert.ToInt32(winform.Tag);
                if (key >= 0)
                {
                    SDL2Svc.Instance.RemoveOneHandle(key, panel.Handle);
                }
                // Detaching before disposing leaves an empty host in the layout, ready for
                // SetFormToVideo to attach a new panel.
                if (isCloseForm)
                {
                    winform.Child = null;
                    panel.Dispose();
                }
            }
            if (!isCloseForm)
            {
                winform.Dispose();
            }
        }

        private void AddFrameEvent(object sender, AddFrameEventArg e)
        {
            this.AddNewHandle(e.DevWindows, e.SplitType);
        }

        private void UpdateFrameEvent(object sender, UpdateFrameEventArg e)
        {
            this.PreviewImage(e.DeviceKey, e.Data, e.Width, e.Height, e.Size);
        }

        /// <summary>
        /// Picks rows, columns and cell size from the split type. A null or empty map, or a split
        /// type the switch does not list, leaves the current layout in place.
        /// </summary>
        private void AddNewHandle(Dictionary<int, int> DevWindows, ScreenSplitType splitType)
        {
            if (DevWindows != null && DevWindows.Count > 0)
            {
                switch (splitType)
                {
                    case ScreenSplitType.Normal:
                        // For a 1200 by 800 grid: Normal gives one 1200 by 800 cell, TopBottom two
                        // 1200 by 400 cells, LeftRight two 600 by 800, SameThree three 400 by 800
                        // side by side, and SameFour four 600 by 400.
                        this.CreateVideoPreview(1, 1, DevWindows, (int)(this.PreviewGrid.ActualWidth), (int)(this.PreviewGrid.ActualHeight));
                        break;
                    case ScreenSplitType.TopBottomSplit:
                        this.CreateVideoPreview(2, 1, DevWindows, (int)(this.PreviewGrid.ActualWidth), (int)((this.PreviewGrid.ActualHeight) / 2));
                        break;
                    case ScreenSplitType.UnSameThreeSplit:
                        this.CreateUnSameThreePreview(DevWindows);
                        break;
                    case ScreenSplitType.LeftRightSplit:
                        this.CreateVideoPreview(1, 2, DevWindows, (int)((this.PreviewGrid.ActualWidth) / 2), (int)(this.PreviewGrid.ActualHeight));
                        break;
                    case ScreenSplitType.SameThreeSplit:
                        this.CreateVideoPreview(1, 3, DevWindows, (int)((this.PreviewGrid.ActualWidth) / 3), (int)(this.PreviewGrid.ActualHeight));
                        break;
                    case ScreenSplitType.SameFourSplit:
                        this.CreateVideoPreview(2, 2, DevWindows, (int)((this.PreviewGrid.ActualWidth) / 2), (int)((this.PreviewGrid.ActualHeight) / 2));
                        break;
                    case ScreenSplitType.UnSameFourSplit:
                        this.CreateUnSameFourPreview(DevWindows);
                        break;
                }
            }
        }
        /// <summary>
        /// keys is indexed by window slot rather than enumerated, so it must hold exactly the keys
        /// 0 to 3; a map of any other size leaves the layout unchanged.
        /// </summary>
        private void CreateUnSameFourPreview(Dictionary<int, int> keys)
        {
            // 非一样的四等分
            if (keys.Count == 4)
            {
                // Old panels must be unregistered and their hosts disposed while the old children
                // can still be reached. Clearing first would leave nothing for
                // ClearWinHandlePreview to walk.
                this.ClearWinHandlePreview();
                this.PreviewGrid.Children.Clear();
                // Row 0 is a single full-width cell and row 1 a nested three-column grid. For
                // example, 1200 by 800 gives one 1200 by 400 cell over three 400 by 400 cells.
                this.PreviewGrid.Rows = 2;
                this.PreviewGrid.Columns = 1;
                // 上半屏幕
                if (keys[0] >= 0)
                {
                    this.SetOneVideoPreview(this.PreviewGrid, (int)(this.PreviewGrid.ActualWidth), (int)((this.PreviewGrid.ActualHeight) / 2), keys[0]);
                }
                else
                {
                    // A negative device key still gets a Border and host, but no panel. This keeps
                    // every window key in its position and lets the slot be filled later.
                    this.PreviewGrid.Children.Add(new Border
                    {
                        Child = new WindowsFormsHost
                        {
                            Width = (int)(this.PreviewGrid.ActualWidth),
                            Height = (int)((this.PreviewGrid.ActualHeight) / 2),
                        }
                    });
                }
                var newGrid = new UniformGrid
                {
                    Rows = 1,
                    Columns = 3
                };
                // The nested grid is added as child 1 before its cells, which gives those cells
                // window keys 1, 2 and 3.
                this.PreviewGrid.Children.Add(newGrid);
                // 下半3个
                for (var i = 1; i <= 3; i++)
                {
                    if (keys[i] >= 0)
                    {
                        // Integer division floors the width, so a 1000-wide grid gives 333-wide
                        // cells.
                        this.SetOneVideoPreview(newGrid, (int)(this.PreviewGrid.ActualWidth) / 3, (int)((this.PreviewGrid.ActualHeight) / 2), keys[i]);
                    }
                    else
                    {
                        newGrid.Children.Add(new Border
                        {
                            Child = new WindowsFormsHost
                            {
                                Width = (int)(this.PreviewGrid.ActualWidth) / 3,
                                Height = (int)((this.PreviewGrid.ActualHeight) / 2),
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the four-way layout sideways: a 1200 by 800 grid gives a 600 by 800 left cell
        /// (window 0) beside a nested two-row grid of 600 by 400 cells (windows 1 and 2).
        /// </summary>
        private void CreateUnSameThreePreview(Dictionary<int, int> keys)
        {
            // 非一样的3等分
            if (keys.Count == 3)
            {
                this.ClearWinHandlePreview();
                this.PreviewGrid.Children.Clear();
                this.PreviewGrid.Rows = 1;
                this.PreviewGrid.Columns = 2;
                // 左边1/2
                if (keys[0] >= 0)
                {
                    this.SetOneVideoPreview(this.PreviewGrid, (int)(this.PreviewGrid.ActualWidth) / 2, (int)(this.PreviewGrid.ActualHeight), keys[0]);
                }
                else
                {
                    this.PreviewGrid.Children.Add(new Border
                    {
                        Child = new WindowsFormsHost
                        {
                            Width = (int)(this.PreviewGrid.ActualWidth) / 2,
                            Height = (int)(this.PreviewGrid.ActualHeight),
                        }
                    });
                }
                var newGrid = new UniformGrid
                {
                    Rows = 2,
                    Columns = 1
                };
                this.PreviewGrid.Children.Add(newGrid);
                // 右进1/2
                for (var i = 1; i <= 2; i++)
                {
                    if (keys[i] >= 0)
                    {
                        this.SetOneVideoPreview(newGrid, (int)(this.PreviewGrid.ActualWidth) / 2, (int)((this.PreviewGrid.ActualHeight) / 2), keys[i]);
                    }
                    else
                    {
                        newGrid.Children.Add(new Border
                        {
                            Child = new WindowsFormsHost
                            {
                                Width = (int)(this.PreviewGrid.ActualWidth) / 2,
                                Height = (int)((this.PreviewGrid.ActualHeight) / 2),
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The map's size must equal rows times cols or nothing changes; SameFourSplit with three
        /// entries, for example, is ignored. Cells are added in the map's enumeration order and
        /// only its values are used, so that order decides which window key each device gets.
        /// </summary>
        private void CreateVideoPreview(int rows, int cols, Dictionary<int, int> keys, int width, int height)
        {
            // 行列一样的api
            if ((rows * cols) == keys.Count)
            {
                this.ClearWinHandlePreview();
                this.PreviewGrid.Children.Clear();
                this.PreviewGrid.Rows = rows;
                this.PreviewGrid.Columns = cols;
                foreach (var kv in keys)
                {
                    if (kv.Value >= 0)
                    {
                        this.SetOneVideoPreview(this.PreviewGrid, width, height, kv.Value);
                    }
                    else
                    {
                        this.PreviewGrid.Children.Add(new Border
                        {
                            Child = new WindowsFormsHost
                            {
                                Width = width,
                                Height = height,
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters every panel from SDL and disposes every host with its panel, empty ones too.
        /// </summary>
        private void ClearWinHandlePreview()
        {
            for (var i = 0; i < this.PreviewGrid.Children.Count; i++)
            {
                // 保存的时候经过验证，第一个元素用windowkey保存，其他元素用 windowkey*序列    0 1*1 1*2 1*3
                if (this.PreviewGrid.Children[i] is UniformGrid)
                { // 上下 左右 分隔符
                    var grid = this.PreviewGrid.Children[i] as UniformGrid;
                    for (var j = 0; j < grid.Children.Count; j++)
                    {
                        this.RemoveFormHandle(grid, j);
                    }
                }
                else
                {
                    this.RemoveFormHandle(this.PreviewGrid, i);
                }
            }
        }

        /// <summary>
        /// Builds a Border, host and black Panel filling the host, then adds the cell to the given
        /// grid.
        /// </summary>
        private void SetOneVideoPreview(UniformGrid uniformGrid, int width, int height, int key)
        {
            var border = new Border();
            var child = new WindowsFormsHost();
            // Tag records the device key so that resize, rebind and removal can find this panel's
            // registration.
            child.Tag = key;
            child.Width = width;
            child.Height = height;
            var panel = new Panel();
            panel.BackColor = System.Drawing.Color.Black;
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            child.Child = panel;
            border.Child = child;
            try
            {
                // The host stays hidden while UpdateLayout forces a synchronous layout pass, so it
                // is measured and arranged before it is shown.
                child.Visibility = Visibility.Hidden;
                uniformGrid.Children.Add(border);
                this.UpdateLayout();
                child.Visibility = Visibility.Visible;
            }
            catch (Exception)
            { }
            // Registration runs even if the try block failed. Reading Handle creates the WinForms
            // window handle if it does not exist yet.
            SDL2Svc.Instance.AddNewHandle(key, panel.Handle);
        }

        /// <summary>
        /// Frames go to SDL2Svc by device key alone; the grid's layout and window keys play no
        /// part.
        /// </summary>
        private void PreviewImage(int devKey, IntPtr buf, int width, int height, int size)
        {
            SDL2Svc.Instance.UpdateByDevKey(devKey, buf, width, height, size);
        }
    }
}

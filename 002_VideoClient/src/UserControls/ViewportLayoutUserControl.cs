/*
 * Hosts nine viewport controls in a three-by-three table panel, shows a subset of them according
 * to a layout mode, tracks which one is selected, and can lift one viewport out of the grid to
 * fill the whole control and later put it back. The constructor wires every viewport's events to
 * handlers that either change selection or maximize state or re-raise the event from this control.
 * MaxmizedViewport and RestoreMaxmizedViewport share the maximized viewport and its saved cell and
 * child index, so the two calls must alternate. viewportList is a deferred query over the panel,
 * so it only ever sees viewports currently inside the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VideoClient.ViewModels;
using VideoClient.UserControls.Viewport;

namespace VideoClient.UserControls
{
    public partial class ViewportLayoutUserControl : UserControl
    {
        /// <summary>
        /// 布局中所有的视口容器
        /// </summary>
        private IEnumerable<ViewportUserControl> viewportList;
        /// <summary>
        /// 暂时放最大化视口的地址
        /// </summary>
        public ViewportUserControl maxmizedViewport;
        /// <summary>
        /// Grid column of the maximized viewport, read before it leaves the panel so
        /// RestoreMaxmizedViewport can re-add it to the same cell.
        /// </summary>
        private int maxmizedViewportColumn;
        /// <summary>
        /// Grid row saved together with the column; both are overwritten on every maximize.
        /// </summary>
        private int maxmizedViewportRow;
        /// <summary>
        /// 当前最大化的视口索引
        /// </summary>
        private int maximizedViewportIndex=-1;

        #region ViewportList
        /// <summary>
        /// 布局中的视口列表
        /// </summary>
        public IEnumerable<ViewportUserControl> ViewportList
        {
            // The query is re-run on each enumeration against the panel's current Controls, sorted
            // by Name, so while a viewport is maximized it is missing from this sequence.
            get
            {
                // For names viewportUserControl1 to viewportUserControl9 only the last digit
                // differs, so Name order is 1 through 9.
                return this.viewportList;
            }
        }
        #endregion

        /// <summary>
        /// Holds the enum's default value until SetLayoutMode is first called; nothing in this
        /// control sets it otherwise.
        /// </summary>
        private LayoutModeEnum layoutMode;
        /// <summary>
        /// 切换模式之前的layoutMode
        /// </summary>
        private LayoutModeEnum layoutOldMode;

        /// <summary>
        /// 布局的布局模式
        /// </summary>
        public LayoutModeEnum LayoutMode
        {
            // Read-only from outside; SetLayoutMode is the only writer.
            get
            {
                // Reflects the last mode passed to SetLayoutMode, not the maximized state.
                return this.layoutMode;
            }
        }

        #region 事件
        /// <summary>
        /// Raised with the viewport whose close button was clicked; this control changes no state
        /// for it and leaves the action to subscribers.
        /// </summary>
        public event Action<ViewportUserControl> ViewportButtonCloseClick;
        /// <summary>
        /// Raised after the drop target has been made the selected viewport.
        /// </summary>
        public event Action<ViewportUserControl, IPCameraViewModel> ViewportDropAction;
        /// <summary>
        /// Raised after maximize or restore has already been applied, so handlers can read the new
        /// state through GetSelectedViewport.
        /// </summary>
        public event Action<ViewportUserControl> MaxViewportDoubleClick;
        /// <summary>
        /// Carries the viewport's refresh flag through unchanged.
        /// </summary>
        public event Action<ViewportUserControl, bool> OnRefresh;
        /// <summary>
        /// Re-raised as received from the viewport, with the same viewport and camera.
        /// </summary>
        public event Action<ViewportUserControl, IPCameraViewModel> PasswordOK;
        #endregion


        /// <summary>
        /// Builds the designer layout, then collects and wires the nine viewports.
        /// </summary>
        public ViewportLayoutUserControl()
        {
            // Must run first: it creates the panel and adds the nine viewports that
            // InitializeUserControl reads.
            InitializeComponent();
            // Enumerates the panel while all nine viewports are inside it, so every one of them
            // gets handlers.
            InitializeUserControl();
        }

        /// <summary>
        /// Every panel child is cast to ViewportUserControl, so any other control type in the panel
        /// would throw InvalidCastException on enumeration. Each handler is added once; calling
        /// this again would subscribe every handler twice.
        /// </summary>
        private void InitializeUserControl()
        {
            //获取所有的视口容器
            this.viewportList = TableLayoutPanelViewportList.Controls.Cast<ViewportUserControl>().OrderBy(v => v.Name);
            //绑定容器中的所有事件
            foreach (var item in viewportList)
            {
                // Click updates selection in Viewport_MouseLeftClick.
                item.MouseLeftClick += new Action<object>(Viewport_MouseLeftClick);                             //左键单击视口
                // Double-click toggles maximize and restore.
                item.MouseLeftDoubleClick += new Action<object>(Viewport_MouseLeftDoubleClick);                 //左键双击视口
                // Close button is forwarded without local state change.
                item.ButtonCloseClick += new Action<object>(Viewport_ButtonCloseClick);                         //点击视口里的关闭按钮
                // Drop selects the target viewport before forwarding.
                item.ViewDropAction += new Action<ViewportUserControl, IPCameraViewModel>(vp_ViewDropAction);   //将摄像机拖到某个视口
                // Refresh request is forwarded as-is.
                item.OnRefresh += new Action<ViewportUserControl, bool>(vp_OnRefresh);                          //查看是否需要重新获取媒体流
                // Password success is forwarded as-is.
                item.PasswordOK += new Action<ViewportUserControl, IPCameraViewModel>(vp_PasswordOK);           //修改配置视口密码成功
            }
        }

        #region NotifyMethods
        /// <summary>
        /// 通知事件：将摄像机拖到某个视口
        /// </summary>
        private void NotifyDropAction(ViewportUserControl viewportControl, IPCameraViewModel ipCamera)
        {
            // The null check skips raising when nobody subscribed, which would otherwise throw
            // NullReferenceException.
            if (this.ViewportDropAction != null)
            {
                // Called from vp_ViewDropAction after SelectViewport, so subscribers see the
                // target already selected.
                this.ViewportDropAction(viewportControl, ipCamera);
            }
        }
        /// <summary>
        /// 通知事件：双击打开放大视口（全屏）
        /// </summary>
        /// <param name="viewport"></param>
        private void NotifyMaxViewportDoubleClick(ViewportUserControl viewport)
        {
            // Raised only when something subscribed.
            if (this.MaxViewportDoubleClick != null)
            {
                // Receives the double-clicked viewport whether it was just maximized or just
                // restored.
                this.MaxViewportDoubleClick(viewport);
            }
        }
        /// <summary>
        /// 通知事件：查看是否需要重新获取媒体流
        /// </summary>
        /// <param name="viewport"></param>
        /// <param name="isSleep"></param>
        private void NotifyOnRefresh(ViewportUserControl viewport, bool isSleep)
        {
            // No subscriber means the request is dropped silently.
            if (OnRefresh != null)
            {
                // isSleep is passed on exactly as the viewport reported it.
                OnRefresh(viewport, isSleep);
            }
        }
        /// <summary>
        /// 通知事件：视口密码验证成功
        /// </summary>
        /// <param name="selectedViewport"></param>
        /// <param name="selected"></param>
        private void NotifyPasswordOK(ViewportUserControl selectedViewport, IPCameraViewModel selected)
        {
            // Raised only when something subscribed.
            if (PasswordOK != null)
            {
                // Forwards the same viewport and camera the viewport sent.
                PasswordOK(selectedViewport, selected);
            }
        }
        #endregion


        /// <summary>
        /// 返回那个选中的视口
        /// </summary>
        /// <returns></returns>
        public ViewportUserControl GetSelectedViewport()
        {
            // A maximized viewport sits outside the panel and so outside viewportList; it is
            // returned directly, whatever its IsSelected value.
            if (this.maxmizedViewport != null)
            {
                // While maximized it is the only viewport shown, so it counts as the selected one.
                return this.maxmizedViewport;
            }
            else
            {
                // Only visible viewports are checked, first selected one in Name order; returns
                // null when none visible is selected.
                return this.viewportList.Where(v => v.IsVisible).FirstOrDefault(a => a.IsSelected);
            }
        }
        /// <summary>
        /// 获取指定的视口
        /// </summary>
        public ViewportUserControl GetSelectedNextViewport()
        {
            // A maximized viewport wins here too, even if it is already playing.
            if (this.maxmizedViewport != null)
            {
                // Returned without checking its Status.
                return this.maxmizedViewport;
            }
            else
            {
                // First visible viewport in Name order, used to test whether the layout's first
                // slot is free.
                ViewportUserControl viewport = viewportList.FirstOrDefault(v => v.IsVisible);
                // No visible viewport at all yields null.
                if (viewport == null)
                {
                    // Callers must handle null here.
                    return null;
                }
                else if (viewport.Status == ViewportStatusEnum.Closed)
                {
                    // The first visible slot is idle, so it is used.
                    return viewport;
                }
                else
                {
                   // Otherwise the first visible idle viewport in Name order, or null if every
                   // visible one is in use. Example: 1 to 4 visible, 1 and 2 open, 3 closed gives
                   // viewport 3.
                   return viewportList.FirstOrDefault(v => v.IsVisible && v.Status == ViewportStatusEnum.Closed);
                }
            }
        }

        /// <summary>
        /// 获取下一个空闲的视口
        /// </summary>
        /// <returns></returns>
        public ViewportUserControl GetNextIdleViewport()
        {
            // Ignores visibility and the maximized viewport: the first Closed viewport still in
            // the panel, in Name order, even if the current layout hides it.
            return this.viewportList.FirstOrDefault(a => a.Status == ViewportStatusEnum.Closed);
        }

        /// <summary>
        /// 选择指定的视口
        /// </summary>
        public void SelectViewport(ViewportUserControl vp)
        {
            // Finds the previous selection the same way GetSelectedViewport does, so a hidden
            // viewport's flag is not looked at.
            ViewportUserControl selected = GetSelectedViewport();
            // Skipping the clear when vp is already selected avoids switching the same viewport
            // off and back on.
            if (selected != null
                && selected != vp)
            {
                // Only the one previously selected visible viewport is cleared.
                selected.IsSelected = false;
            }
            // vp must not be null; it ends up selected in every case.
            vp.IsSelected = true;
        }
        /// <summary>
        /// 将所有视口置为未选中
        /// </summary>
        public void SetViewportListUnSelected()
        {
            // Walks viewportList, so a maximized viewport outside the panel keeps its flag.
            foreach (var item in viewportList)
            {
                // Clears hidden viewports as well as visible ones.
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// 将选择的视口放大至全屏
        /// </summary>
        /// <param name="vp"></param>
        public void MaxmizedViewport(ViewportUserControl vp)
        {
            //选择这个视口
            this.SelectViewport(vp);
            //获取选择视口的位置
            this.maxmizedViewportColumn = this.TableLayoutPanelViewportList.GetColumn(vp);
            // Row and column must be read while vp is still in the panel; after Remove they are
            // gone.
            this.maxmizedViewportRow = this.TableLayoutPanelViewportList.GetRow(vp);
            // Child index is saved so the restore can put the viewport back at the same Controls
            // position.
            this.maximizedViewportIndex = this.TableLayoutPanelViewportList.Controls.GetChildIndex(vp);
            //将这个视口的布局删除
            this.TableLayoutPanelViewportList.Controls.Remove(vp);
            //删除所有的布局，只显示这个视口，最大化
            this.Controls.Remove(TableLayoutPanelViewportList);
            // vp is docked Fill in the designer, so it fills this control inside the 6-pixel
            // padding set next; the panel keeps the other eight viewports and its styles.
            this.Controls.Add(vp);
            //设置内边距
            this.Padding = new Padding(6);
            //表示这个视口已经最大化了
            this.maxmizedViewport = vp;
        }
        /// <summary>
        /// 恢复
        /// </summary>
        public void RestoreMaxmizedViewport()
        {
            //如果没有这个视口
            if (maxmizedViewport == null)
            {
                // Nothing is maximized, so a second restore call has no effect.
                return;
            }
            else
            {
                //取消这个视口的显示
                this.Controls.Remove(maxmizedViewport);
                //加上布局，前模式布局还在，放大只是不显示而已
                this.TableLayoutPanelViewportList.Controls.Add(maxmizedViewport, maxmizedViewportColumn, maxmizedViewportRow);
                // Back at the index it had, so SetLayoutMode's indexes keep naming the same viewports.
                this.TableLayoutPanelViewportList.Controls.SetChildIndex(maxmizedViewport, maximizedViewportIndex);
                //加上布局
                this.Controls.Add(TableLayoutPanelViewportList);
                // Drops the 6-pixel padding that MaxmizedViewport added around the lone viewport.
                this.Padding = Padding.Empty;
                // Null marks no maximized viewport; GetSelectedViewport and the double-click
                // toggle both test this.
                this.maxmizedViewport = null;
            }
        }

        /// <summary>
        /// 修改布局模式，9个布局同时显示，根据不同的类型放大了不同数量的布局。
        /// 切换布局模式后，布局上面的视口多少，把未放进视口的摄像机放进去，再次放入的时候就开始起作用了。
        /// </summary>
        /// <param name="layoutMode"></param>
        public void SetLayoutMode(LayoutModeEnum layoutMode)
        {
            //切换模式之前的layoutMode
            layoutOldMode = LayoutMode;
            //切换模式
            this.layoutMode = layoutMode;
            //重置最大化的视口，不需要最大化视口
            this.maximizedViewportIndex = -1;
            /*
             * TableLayoutPanelViewportList为当前的表格容器
             * 调整布局期间挂起布局并隐藏容器，完成后再显示
             */
            TableLayoutPanelViewportList.SuspendLayout();
            // The panel stays hidden while styles and visibility change and is shown again once
            // the switch finishes.
            TableLayoutPanelViewportList.Visible = false;
            //布局上面有9个视口，
            switch (layoutMode)
            {
                // The indexes in this switch are positions in the panel's Controls collection,
                // which follow the order controls were added, not the Name order used by
                // viewportList or the grid cell. RestoreMaxmizedViewport puts a viewport back at
                // the index it had, so a maximize and restore keeps them. All nine viewports must
                // be in the panel here: while one is maximized only eight remain, and indexing
                // Controls[8] throws ArgumentOutOfRangeException.
                case LayoutModeEnum.Single:
                    //占用一个空间，有此时的控件不可视
                    TableLayoutPanelViewportList.RowStyles[0].SizeType = SizeType.Percent;
                    // Single: first row takes all the height.
                    TableLayoutPanelViewportList.RowStyles[0].Height = 100f;
                    // Rows one and two get zero percent, so their cells take no space.
                    TableLayoutPanelViewportList.RowStyles[1].SizeType = SizeType.Percent;
                    // Zero percent height for row one.
                    TableLayoutPanelViewportList.RowStyles[1].Height = 0f;
                    // Row two is collapsed the same way.
                    TableLayoutPanelViewportList.RowStyles[2].SizeType = SizeType.Percent;
                    // Zero percent height for row two.
                    TableLayoutPanelViewportList.RowStyles[2].Height = 0f;
                    //一行中占用那个空间
                    TableLayoutPanelViewportList.ColumnStyles[0].SizeType = SizeType.Percent;
                    // First column takes all the width, leaving only cell (0,0) with area.
                    TableLayoutPanelViewportList.ColumnStyles[0].Width = 100f;
                    // Column one collapsed.
                    TableLayoutPanelViewportList.ColumnStyles[1].SizeType = SizeType.Percent;
                    // Zero percent width.
                    TableLayoutPanelViewportList.ColumnStyles[1].Width = 0f;
                    // Column two collapsed.
                    TableLayoutPanelViewportList.ColumnStyles[2].SizeType = SizeType.Percent;
                    // Zero percent width.
                    TableLayoutPanelViewportList.ColumnStyles[2].Width = 0f;
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[2]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[3]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[4]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[5]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[6]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[7]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[8]).SetVisibility(false);
                    //放置位置
                    if (!((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).IsFocused())
                    {
                        // Controls[0] is selected only when it does not report IsFocused;
                        // SelectViewport clears the previous selection.
                        SelectViewport(((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]));
                    }
                    // Layout is resumed after the switch.
                    break;
                // Double: one full-height row split into two equal columns.
                case LayoutModeEnum.Double:
                    //行
                    TableLayoutPanelViewportList.RowStyles[0].SizeType = SizeType.Percent;
                    // Row zero takes all the height.
                    TableLayoutPanelViewportList.RowStyles[0].Height = 100f;
                    // Row one collapsed.
                    TableLayoutPanelViewportList.RowStyles[1].SizeType = SizeType.Percent;
                    // Zero percent height.
                    TableLayoutPanelViewportList.RowStyles[1].Height = 0f;
                    // Row two collapsed.
                    TableLayoutPanelViewportList.RowStyles[2].SizeType = SizeType.Percent;
                    // Zero percent height.
                    TableLayoutPanelViewportList.RowStyles[2].Height = 0f;
                    //列
                    TableLayoutPanelViewportList.ColumnStyles[0].SizeType = SizeType.Percent;
                    // Columns zero and one share the width 50/50.
                    TableLayoutPanelViewportList.ColumnStyles[0].Width = 50f;
                    // Second of the two shown columns.
                    TableLayoutPanelViewportList.ColumnStyles[1].SizeType = SizeType.Percent;
                    // Half the width.
                    TableLayoutPanelViewportList.ColumnStyles[1].Width = 50f;
                    // Column two collapsed.
                    TableLayoutPanelViewportList.ColumnStyles[2].SizeType = SizeType.Percent;
                    // Zero percent width.
                    TableLayoutPanelViewportList.ColumnStyles[2].Width = 0f;
                    //可视
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[2]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[3]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[4]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[5]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[6]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[7]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[8]).SetVisibility(false);
                    // Selection moves to Controls[0] only when neither of the two shown viewports
                    // reports IsFocused.
                    if (!((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).IsFocused()&&
                        !((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).IsFocused())
                    {
                        // Same selection step as in Single.
                        SelectViewport(((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]));
                    }
                    // Layout is resumed after the switch.
                    break;
                // Quad: two-by-two grid; unlike Single and Double, the selection is left as it is.
                case LayoutModeEnum.Quad:
                    //列，行，可视
                    TableLayoutPanelViewportList.ColumnStyles[0].SizeType = SizeType.Percent; ;
                    // Half the width for column zero.
                    TableLayoutPanelViewportList.ColumnStyles[0].Width = 50f;
                    // Second shown column.
                    TableLayoutPanelViewportList.ColumnStyles[1].SizeType = SizeType.Percent; ;
                    // Half the width for column one.
                    TableLayoutPanelViewportList.ColumnStyles[1].Width = 50f;
                    // Column two collapsed.
                    TableLayoutPanelViewportList.ColumnStyles[2].SizeType = SizeType.Percent;
                    // Zero percent width.
                    TableLayoutPanelViewportList.ColumnStyles[2].Width = 0f;
                    // Row zero gets half the height.
                    TableLayoutPanelViewportList.RowStyles[0].SizeType = SizeType.Percent;
                    // Half the height.
                    TableLayoutPanelViewportList.RowStyles[0].Height = 50f;
                    // Row one gets the other half.
                    TableLayoutPanelViewportList.RowStyles[1].SizeType = SizeType.Percent;
                    // Half the height.
                    TableLayoutPanelViewportList.RowStyles[1].Height = 50f;
                    // Row two collapsed.
                    TableLayoutPanelViewportList.RowStyles[2].SizeType = SizeType.Percent;
                    // Zero percent height.
                    TableLayoutPanelViewportList.RowStyles[2].Height = 0f;
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[2]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[3]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[4]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[5]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[6]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[7]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[8]).SetVisibility(false);
                    // Four of the nine are visible here.
                    break;
                // Six: three columns by two rows, selection unchanged.
                case LayoutModeEnum.Six:
                    //列，行
                    TableLayoutPanelViewportList.ColumnStyles[0].SizeType = SizeType.Percent;
                    // Percent styles share space in proportion, so 33 of a 99 total still gives
                    // each column one third.
                    TableLayoutPanelViewportList.ColumnStyles[0].Width = 33f;
                    // Second column, one third.
                    TableLayoutPanelViewportList.ColumnStyles[1].SizeType = SizeType.Percent;
                    // 33 percent.
                    TableLayoutPanelViewportList.ColumnStyles[1].Width = 33f;
                    // Third column, one third.
                    TableLayoutPanelViewportList.ColumnStyles[2].SizeType = SizeType.Percent;
                    // 33 percent.
                    TableLayoutPanelViewportList.ColumnStyles[2].Width = 33f;
                    // Two rows at 50 each.
                    TableLayoutPanelViewportList.RowStyles[0].SizeType = SizeType.Percent;
                    // Half the height.
                    TableLayoutPanelViewportList.RowStyles[0].Height = 50f;
                    // Second row.
                    TableLayoutPanelViewportList.RowStyles[1].SizeType = SizeType.Percent;
                    // Half the height.
                    TableLayoutPanelViewportList.RowStyles[1].Height = 50f;
                    // Row two collapsed.
                    TableLayoutPanelViewportList.RowStyles[2].SizeType = SizeType.Percent;
                    // Zero percent height.
                    TableLayoutPanelViewportList.RowStyles[2].Height = 0f;
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[2]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[3]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[4]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[5]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[6]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[7]).SetVisibility(false);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[8]).SetVisibility(false);
                    // Six of the nine are visible here.
                    break;
                // Nine: every row and column at 33 percent, so all nine cells get equal thirds;
                // selection unchanged.
                case LayoutModeEnum.Nine:
                    //列，行，全部可视
                    TableLayoutPanelViewportList.ColumnStyles[0].SizeType = SizeType.Percent; ;
                    // One third of the width.
                    TableLayoutPanelViewportList.ColumnStyles[0].Width = 33f;
                    // Column one.
                    TableLayoutPanelViewportList.ColumnStyles[1].SizeType = SizeType.Percent; ;
                    // One third of the width.
                    TableLayoutPanelViewportList.ColumnStyles[1].Width = 33f;
                    // Column two.
                    TableLayoutPanelViewportList.ColumnStyles[2].SizeType = SizeType.Percent; ;
                    // One third of the width.
                    TableLayoutPanelViewportList.ColumnStyles[2].Width = 33f;
                    // Rows at 33 each, equal thirds by proportion.
                    TableLayoutPanelViewportList.RowStyles[0].SizeType = SizeType.Percent;
                    // One third of the height.
                    TableLayoutPanelViewportList.RowStyles[0].Height = 33f;
                    // Row one.
                    TableLayoutPanelViewportList.RowStyles[1].SizeType = SizeType.Percent;
                    // One third of the height.
                    TableLayoutPanelViewportList.RowStyles[1].Height = 33f;
                    // Row two.
                    TableLayoutPanelViewportList.RowStyles[2].SizeType = SizeType.Percent;
                    // One third of the height.
                    TableLayoutPanelViewportList.RowStyles[2].Height = 33f;
                    //所有可视
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[0]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[1]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[2]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[3]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[4]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[5]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[6]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[7]).SetVisibility(true);
                    ((ViewportUserControl)TableLayoutPanelViewportList.Controls[8]).SetVisibility(true);
                    // All nine are visible here.
                    break;
            }
            // Shown only after every style and visibility is set, so no half-updated grid is
            // drawn.
            TableLayoutPanelViewportList.Visible = true;
            // true makes the panel run the pending layout at once.
            TableLayoutPanelViewportList.ResumeLayout(true);
        }

        /// <summary>
        /// 直接全屏某一屏幕
        /// </summary>
        /// <param name="sender"></param>
        private void Viewport_MouseLeftDoubleClick(object sender)
        {
            //如果是摄像机视口就继续
            ViewportUserControl vp = sender as ViewportUserControl;
            // A Closed viewport ignores double-clicks: neither maximize nor restore happens and no
            // event is raised.
            if (vp.Status == ViewportStatusEnum.Closed)
            {
                // Returns before SuspendLayout, so no ResumeLayout is needed.
                return;
            }
            // Groups the removal and addition of the panel and viewport into one layout pass.
            this.SuspendLayout();       //挂起布局的正常逻辑。在进行首选配置和更新布局时，挂起布局逻辑。
            // Toggle: the first double-click maximizes; the next restores. While maximized only
            // that viewport is on screen, so the restore always comes from it.
            if (maxmizedViewport == null)
            {
                //进行该方法
                MaxmizedViewport(vp);
            }
            else
            {
                // Puts the viewport back into its saved cell and index.
                RestoreMaxmizedViewport();
            }
            //触发最大化视口，播放器方法，鼠标非监听事件
            this.NotifyMaxViewportDoubleClick(vp);
            //恢复布局逻辑，包括挂起的和单页面锁定的。
            this.ResumeLayout();
        }

        /// <summary>
        /// 选择其中一个视口
        /// </summary>
        private void Viewport_MouseLeftClick(object sender)
        {
            // sender is the clicked viewport.
            ViewportUserControl current = sender as ViewportUserControl;
            // Every viewport still in the panel is cleared first, so the branches below only
            // differ when a viewport is maximized. The clicked viewport always ends up selected,
            // the maximized one included.
            SetViewportListUnSelected();
            // After the clear this is non-null only when a viewport is maximized, since
            // GetSelectedViewport then returns it directly.
            ViewportUserControl selected = GetSelectedViewport();
            // Normal grid case: nothing is selected any more.
            if (selected == null)
            {
                // The clicked viewport becomes the only selected one.
                current.IsSelected = true;
            }
            else
            {
                // Maximized case: the maximized viewport is the one clicked, so this flag is
                // switched off and straight back on.
                selected.IsSelected = false;
                // Leaves the clicked viewport selected.
                current.IsSelected = true;
            }
        }

        /// <summary>
        /// 通知事件：点击视口里的关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        private void Viewport_ButtonCloseClick(object sender)
        {
            // Raised only when something subscribed.
            if (ViewportButtonCloseClick != null)
            {
                // No selection or layout state changes here; subscribers decide what closing
                // means.
                ViewportButtonCloseClick(sender as ViewportUserControl);
            }
        }

        #region 视口的三个事件NotifyMethods中使用
        /// <summary>
        /// 将摄像机拖到某个视口
        /// </summary>
        /// <param name="viewportControl"></param>
        /// <param name="ipCamera"></param>
        private void vp_ViewDropAction(ViewportUserControl viewportControl, IPCameraViewModel ipCamera)
        {
            // Selecting first means GetSelectedViewport already returns the drop target when
            // ViewportDropAction handlers run.
            this.SelectViewport(viewportControl);
            // Hands the target and the dropped camera to subscribers.
            this.NotifyDropAction(viewportControl, ipCamera);
        }
        /// <summary>
        /// 查看是否需要重新获取媒体流
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isSleep"></param>
        private void vp_OnRefresh(ViewportUserControl value, bool isSleep)
        {
            // Straight pass-through of the viewport's refresh request.
            this.NotifyOnRefresh(value, isSleep);
        }
        /// <summary>
        /// 配置修改之前视口输入密码，修改密码成功
        /// </summary>
        /// <param name="viewport"></param>
        /// <param name="ipCamera"></param>
        private void vp_PasswordOK(ViewportUserControl viewport, IPCameraViewModel ipCamera)
        {
            // Straight pass-through of the viewport's password success.
            this.NotifyPasswordOK(viewport, ipCamera);
        }
        #endregion
    }
}

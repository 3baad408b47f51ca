/*
 * Drives an interactive curve graph on a WPF element: it turns mouse, keyboard and view-model
 * requests into edits, selection changes and view changes on a GraphCurveManager, and redraws
 * through GraphRenderer. Two event sources feed it: the GraphInputContextManager built over the
 * element, and the IGraphViewModel found in the element's DataContext at construction. Key edits
 * usually end in updateCurve, which rebuilds the curves, pushes changed curve parameters back to
 * the view model and redraws. View-only changes call updateGraphs alone. All coordinate conversion
 * goes through the shared m_ScreenInWorld transform, and Dispose detaches both event sources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
  internal class GraphOperationManager : IDisposable
  {
    #region Constructors

    public GraphOperationManager(FrameworkElement targetUI, VisualCollection children)
    {
      m_TargetFrameworkElement = targetUI;
      var graphInputManager = new GraphInputManager(targetUI);
      m_GraphInputContextManager = new GraphInputContextManager(graphInputManager);
      // initWindow reads the element stored just above. m_Children is set before initEvents
      // because initEvents ends with a redraw that passes m_Children to the renderer.
      initWindow();
      m_Children = children;
      initEvents();
    }

    #endregion

    #region Public Methods

    public void Dispose()
    {
      // Disposes the input context manager, then detaches the handlers from it and from the view
      // model that was subscribed at construction.
      if (m_GraphInputContextManager != null)
        m_GraphInputContextManager.Dispose();
      uninitEvents();
    }

    #endregion
    #region Private Methods

    private void initWindow()
    {
      // Sizes the transform from the element, then frames GraphSettings.FirstFocus after scaling
      // it about its center by FocusMarginRatio.
      m_ScreenInWorld.UpdateScreenWidthHeight(m_TargetFrameworkElement);
      var rect = new GraphRectangle(GraphSettings.FirstFocus);
      rect.ScaleCenter(GraphSettings.FocusMarginRatio);
      m_ScreenInWorld.FitScreenToRectInWorld(rect);
    }

    private void initEvents()
    {
      IGraphViewModel viewModel = getGraphViewModel();
      // The subscribed view model is remembered so that uninitEvents detaches from the same object
      // even if DataContext changes later. With no IGraphViewModel in DataContext, only input
      // events get wired.
      m_SubscribedViewModel = viewModel;
      if (viewModel != null)
      {
        viewModel.Events.GraphSelectionChanged += onGraphSelectionChanged;
        viewModel.Events.ContentSelectionChanged += onContentSelectionChanged;
        viewModel.Events.UnionTangentEvent += OnKeyUnionTangent;
        viewModel.Events.BreakTangentEvent += OnKeyBreakTangent;
        viewModel.Events.FlattenKeySlopeEvent += OnKeyFlatten;
        viewModel.Events.ChangeKeyFrame += onKeyFrameChanged;
        viewModel.Events.ChangeKeyValue += onKeyValueChanged;
        viewModel.Events.ChangeKeyInSlopeEvent += onKeyInSlopeChanged;
        viewModel.Events.ChangeKeyOutSlopeEvent += onKeyOutSlopeChanged;
        viewModel.Events.ReFreshEvent += onReFresh;
        viewModel.Events.ChangeSelectedKeyHermite += onKeyChangeSelectedHermite;
        viewModel.Events.ChangeSelectedKeyLinear += onKeyChangeSelectedLinear;
        viewModel.Events.ChangeSelectedKeyStep += onKeyChangeSelectedStep;
      }
      // The selection area must exist before updateGraphs runs, because the renderer receives it.
      m_GraphSelectionArea = new GraphSelectionArea(m_ScreenInWorld);
      updateGraphs();

      addGraphDrawingEvent();
    }

    private void onContentSelectionChanged(object v)
    {
      // The argument is ignored; every curve is dropped and the view is redrawn.
      m_GraphCurveManager.Clear();
      updateGraphs();
    }

    private void onReFresh()
    {
      m_GraphCurveManager.RefreshCurrentCurve();
      updateGraphs();
    }

    private void onGraphSelectionChanged(IGraphItem graphObject)
    {
      if (graphObject != null)
      {
        var selectedObjects = new List<IGraphItem>();
        // An item that can hold a curve is selected by itself. Otherwise only its direct children
        // that can hold curves are selected, one level deep. A null item clears the curves.
        if (graphObject.CanHaveCurve())
        {
          selectedObjects.Add(graphObject);
        }
        else
        {
          foreach (IGraphItem child in graphObject.Children)
            if (child.CanHaveCurve())
              selectedObjects.Add(child);
        }

        m_GraphCurveManager.Set(selectedObjects);
        updateGraphs();
      }
      else
      {
        m_GraphCurveManager.Clear();
        updateGraphs();
      }
    }
    private void updateCurve()
    {
      // Shared tail for key edits. Rebuilding first means the pairs pushed to the view model and
      // the redraw both reflect the edit.
      m_GraphCurveManager.Rebuild();
      updateGraphViewModel();
      updateGraphs();
    }

    private void OnKeyFlatten()
    {
      var fargs = new GraphArgsCommon(m_ScreenInWorld);
      m_GraphCurveManager.SetSlope(fargs, 0);
      updateCurve();
    }

    private void onKeyValueChanged(float y)
    {
      // Only Y carries a value and X is NaN, with the flag pair false, true. This mirrors
      // onKeyFrameChanged, which fills X and passes true, false.
      var v = new GraphVector2(float.NaN, y);
      var args = new GraphArgsMove(m_ScreenInWorld, v, false, true);
      m_GraphCurveManager.MoveSelection(args);
      updateCurve();
    }

    private void onKeyChangeSelectedStep()
    {
      // Each key-type handler passes a key class to ChangeSelectedKeyType and then commits through
      // updateCurve.
      m_GraphCurveManager.ChangeSelectedKeyType(typeof(GraphKeyStep));
      updateCurve();
    }

    private void onKeyChangeSelectedLinear()
    {
      m_GraphCurveManager.ChangeSelectedKeyType(typeof(GraphKeyLinear));
      updateCurve();
    }

    private void onKeyChangeSelectedHermite()
    {
      m_GraphCurveManager.ChangeSelectedKeyType(typeof(GraphKeyHermite));
      updateCurve();
    }

    private void onKeyFrameChanged(float x)
    {
      var v = new GraphVector2(x, float.NaN);
      var args = new GraphArgsMove(m_ScreenInWorld, v, true, false);
      m_GraphCurveManager.MoveSelection(args);
      updateCurve();
    }

    #endregion
    #region Graph Operations

    private void onGraphObjectTranslateEnd(GraphInputManager args)
    {
      GraphVector2 snapSize = getSnapSize();
      // OnEndMove gets no delta, only the snap size. The commit to the view model through
      // updateCurve happens here, not during the drag.
      var moveArgs = new GraphArgsMove(null, snapSize, m_ScreenInWorld);
      m_GraphCurveManager.OnEndMove(moveArgs);
      updateCurve();
    }

    private void onGraphObjectTranslate(GraphInputManager args)
    {
      GraphVector2 deltaScreen = args.Mouse.Drag.DeltaSize;
      // The drag delta is converted as a size, so only the scale applies and the view's
      // translation does not shift it.
      GraphVector2 deltaWorld = GraphTransformer.DoScreenToWorldOnlySize(m_ScreenInWorld, deltaScreen);
      GraphVector2 snapSize = getSnapSize();

      var moveArgs = new GraphArgsMove(deltaWorld, snapSize, m_ScreenInWorld);
      m_GraphCurveManager.MoveSelection(moveArgs);

      // During a drag the curves are rebuilt and redrawn but not pushed to the view model; that
      // waits for onGraphObjectTranslateEnd.
      m_GraphCurveManager.Rebuild();
      updateGraphs();
    }

    private void onAddKey(GraphInputManager args)
    {
      GraphVector2 p = args.Mouse.Position;
      // The click point is taken from screen to world space and snapped to the grid, and a Hermite
      // key with zero slopes is then added there.
      p = GraphTransformer.DoScreenToWorld(m_ScreenInWorld, p);
      GraphVector2 snapSize = getSnapSize();
      p.FitToGrid(snapSize);

      var keyHermite = new GraphKeyHermite(p.X, p.Y, 0, 0);
      m_GraphCurveManager.AddKey(keyHermite);

      updateCurve();
    }

    private void onRemoveSelectedKeys(GraphInputManager args)
    {
      m_GraphCurveManager.RemoveSelection();
      updateCurve();
    }

    private void onKeyInSlopeChanged(float slope)
    {
      // The in-slope travels in X and the out-slope in Y, with NaN in the other component. This
      // uses the GraphArgsMove overload without the axis flags.
      var v = new GraphVector2(slope, float.NaN);
      var args = new GraphArgsMove(v, m_ScreenInWorld);
      m_GraphCurveManager.MoveSelection(args);
      updateCurve();
    }

    private void onKeyOutSlopeChanged(float slope)
    {
      var v = new GraphVector2(float.NaN, slope);
      var args = new GraphArgsMove(v, m_ScreenInWorld);
      m_GraphCurveManager.MoveSelection(args);
      updateCurve();
    }

    private void onCopy(GraphInputManager args)
    {
      // m_CopyedKeyList is static, so keys copied in one graph view can be pasted in another.
      m_GraphCurveManager.Copy(m_CopyedKeyList);
      updateCurve();
    }

    private void onPaste(GraphInputManager args)
    {
      m_GraphCurveManager.Paste(m_CopyedKeyList);
      updateCurve();
    }

    private void onGraphObjectSelect(GraphInputManager args)
    {
      bool isIncludeInSlope = false;
      // Holding Ctrl sets isIncludeInSlope for the select arguments.
      if(args.KeyBoard.IsCtrlDown())
      {
        isIncludeInSlope = true;
      }

      GraphRectangle selectRect = args.Mouse.Drag.Rectangle;
      var worldToScreen = m_ScreenInWorld;
      // The drag rectangle is converted to world space, and the transform itself also travels in
      // the select arguments.
      selectRect = GraphTransformer.DoScreenToWorld(m_ScreenInWorld, selectRect);

      var selectArgs = new GraphArgsSelect(selectRect, worldToScreen, isIncludeInSlope);

      m_GraphCurveManager.TryToSelect(selectArgs);

      // No curve parameters are pushed to the view model here, so only updateGraphs runs, without
      // updateCurve.
      updateGraphs();
    }

    private void OnKeyBreakTangent()
    {
      // Changing the tangent union state only redraws; no curve parameters are pushed to the view
      // model.
      m_GraphCurveManager.SetHandleUnionedState(false);
      updateGraphs();
    }

    private void OnKeyUnionTangent()
    {
      m_GraphCurveManager.SetHandleUnionedState(true);
      updateGraphs();
    }

    private void updateGraphs()
    {
      IGraphViewModel viewModel = getGraphViewModel();
      // Everything stops here when DataContext is not an IGraphViewModel, including rendering.
      if (viewModel == null)
        return;

      renderGraph();

      var point = new GraphVector2();
      // After drawing, the first selected key's X and Y go to the view model as its key frame and
      // key value.
      GraphKey key = m_GraphCurveManager.FirstSelectedKey();
      point.Set(key.X, key.Y);

      viewModel.SetKeyFrame(point.X);
      viewModel.SetKeyValue(point.Y);
    }

    private void renderGraph()
    {
      // Inside the WPF designer the default of IsInDesignModeProperty is true, so nothing is
      // rendered there.
      if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
        return;

      // A GraphRenderer is built from the element, transform, curve manager, visual collection and
      // selection area; the instance is not kept after this call.
      var renderer = new GraphRenderer(m_TargetFrameworkElement, m_ScreenInWorld, m_GraphCurveManager, m_Children, m_GraphSelectionArea);
    }

    private void updateGraphViewModel()
    {
      IGraphViewModel viewModel = getGraphViewModel();
      if (viewModel == null)
        return;
      // StartUpdating and EndUpdating bracket every curve push made in the loop below.
      viewModel.UpdatingStatus.StartUpdating();

      // Each pair maps a curve parameter to its animation, and each pair is handed to the view
      // model's DoCurveParameterOperation.
      Dictionary<ICurveParameter, IPrimitiveAnimation> curvePairs = m_GraphCurveManager.GetToUpdateCurvePairs();
      foreach (ICurveParameter param in curvePairs.Keys)
      {
        IPrimitiveAnimation anim = curvePairs[param];

        getGraphViewModel().DoCurveParameterOperation(param, anim);
      }

      viewModel.UpdatingStatus.EndUpdating();
    }

    #endregion
    #region Other Events

    private void onGraphViewSizeChanged()
    {
      // After a resize the transform refits to the element's new size before the redraw.
      m_ScreenInWorld.FitScreenAfterScreenSizeChanged(m_TargetFrameworkElement);
      updateGraphs();
    }

    private void moveGraph(GraphRectangle selectedRectangle)
    {
      // ScaleCenter changes the passed rectangle itself, so the caller's object ends up scaled by
      // FocusMarginRatio before the screen is fitted to it.
      selectedRectangle.ScaleCenter(GraphSettings.FocusMarginRatio);
      m_ScreenInWorld.FitScreenToRectInWorld(selectedRectangle);
      updateGraphs();
    }

    #endregion
    #region Basic Graph Operations

    private void onGraphViewSelectionChanging(GraphInputManager args)
    {
      // The rectangle is set only for this one redraw and cleared right after, so later redraws no
      // longer show it.
      m_GraphSelectionArea.SelectionRectangle = args.Mouse.Drag.Rectangle;
      updateGraphs();
      m_GraphSelectionArea.SelectionRectangle = null;
    }

    private void onGraphViewTranslateEvent(GraphInputManager args)
    {
      GraphVector2 delta = args.Mouse.Drag.DeltaSize;
      // The screen-space drag delta is added straight to Translate, with no world conversion.
      m_ScreenInWorld.Translate += delta;
      updateGraphs();
    }

    private void onGraphViewScalingEvent(GraphInputManager args)
    {
      // The world point at the view's center is captured before scaling and refocused after it, so
      // the zoom keeps that center in place. The scale is 1 + wheelDelta / 480: a delta of 120
      // gives 1.25, and -120 gives 0.75.
      GraphVector2 fixPoint = m_ScreenInWorld.GetScreenInWorld().Center;
      int wheelDelta = args.Mouse.WheelDelta;
      float scale = 1.0f + wheelDelta / 480.0f;
      m_ScreenInWorld.ScaleScale(scale);
      m_ScreenInWorld.FocusPointInWorld(fixPoint);

      updateGraphs();
    }

    private void onFocus5(GraphInputManager args)
    {
      // Each preset frames a fixed world rectangle given as x, y, width, height. This one spans X
      // 0 to 100 and Y 0 to 360, before moveGraph scales it.
      var rect = new GraphRectangle(0, 0, 100, 360);
      moveGraph(rect);
    }

    private void onFocus4(GraphInputManager args)
    {
      var rect = new GraphRectangle(0, 0, 100, 20);
      moveGraph(rect);
    }

    private void onFocus3(GraphInputManager args)
    {
      // Unlike the other presets this one starts at X -1, covering X -1 to 1 and Y 0 to 1.
      var rect = new GraphRectangle(-1, 0, 2, 1);
      moveGraph(rect);
    }

    private void onFocus2(GraphInputManager args)
    {
      var rect = new GraphRectangle(0, 0, 100, 1);
      moveGraph(rect);
    }

    private void onFocus1(GraphInputManager args)
    {
      var rect = new GraphRectangle(0, 0, 1, 1);
      moveGraph(rect);
    }

    private void onFocusSelection(GraphInputManager args)
    {
      // Frames the rectangle from GetSelectedBoundingBox; onFocusAll does the same with
      // GetBoundingBox.
      GraphRectangle rect = m_GraphCurveManager.GetSelectedBoundingBox();
      moveGraph(rect);
    }

    private void onFocusAll(GraphInputManager args)
    {
      GraphRectangle rect = m_GraphCurveManager.GetBoundingBox();
      moveGraph(rect);
    }

    #endregion
    #region Calculation Methods

    private void updateScreenSize()
    {
      float screenWidth = (float)m_TargetFrameworkElement.ActualWidth;
      float screenHeight = (float)m_TargetFrameworkElement.ActualHeight;

      // The screen rectangle is the element's actual size, placed at origin 0, 0.
      var size = new GraphRectangle(0, 0, screenWidth, screenHeight);
      m_ScreenInWorld.Screen = size;
    }

    #endregion
    #region Graph View Methods

    private IGraphViewModel getGraphViewModel()
    {
      // Read fresh on every call; the result is null when DataContext is unset or holds another
      // type.
      var viewModel = m_TargetFrameworkElement.DataContext as IGraphViewModel;
      return viewModel;
    }

    private GraphVector2 getSnapSize()
    {
      IGraphViewModel viewModel = getGraphViewModel();
      // The view model may be null here and is passed on as it is.
      return GraphSnapModeUtility.GetSnapSize(viewModel);
    }

    #endregion

    #region Event Handling Initialize and Uninitialize

    private void addGraphDrawingEvent()
    {
      // Every input-driven handler hangs off the input context manager. Each handler here has a
      // matching removal in uninitEvents.
      m_GraphInputContextManager.GridTranslateEvent += onGraphViewTranslateEvent;
      m_GraphInputContextManager.GridScaleEvent += onGraphViewScalingEvent;
      m_GraphInputContextManager.GraphObjectSelectingEvent += onGraphViewSelectionChanging;
      m_GraphInputContextManager.GraphObjectSelectEvent += onGraphObjectSelect;
      m_GraphInputContextManager.GraphObjectTranslateEvent += onGraphObjectTranslate;
      m_GraphInputContextManager.RedrawGraphEvent += onRedrawGraph;
      m_GraphInputContextManager.AddKeyEvent += onAddKey;
      m_GraphInputContextManager.RemoveSelectedKeysEvent += onRemoveSelectedKeys;
      m_GraphInputContextManager.GraphObjectTranslateEndEvent += onGraphObjectTranslateEnd;
      m_GraphInputContextManager.SizeChangedEvent += onGraphViewSizeChanged;
      m_GraphInputContextManager.FocusAllEvent += onFocusAll;
      m_GraphInputContextManager.FocusSelectionEvent += onFocusSelection;
      m_GraphInputContextManager.Focus1Event += onFocus1;
      m_GraphInputContextManager.Focus2Event += onFocus2;
      m_GraphInputContextManager.Focus3Event += onFocus3;
      m_GraphInputContextManager.Focus4Event += onFocus4;
      m_GraphInputContextManager.Focus5Event += onFocus5;

      m_GraphInputContextManager.CopyEvent += onCopy;
      m_GraphInputContextManager.PasteEvent += onPaste;
    }

    private void uninitEvents()
    {
      // Uses the view model stored at subscribe time, not the current DataContext. Clearing it
      // afterwards makes a second call skip this block.
      IGraphViewModel viewModel = m_SubscribedViewModel;
      if (viewModel != null)
      {
        viewModel.Events.GraphSelectionChanged -= onGraphSelectionChanged;
        viewModel.Events.ContentSelectionChanged -= onContentSelectionChanged;
        viewModel.Events.UnionTangentEvent -= OnKeyUnionTangent;
        viewModel.Events.BreakTangentEvent -= OnKeyBreakTangent;
        viewModel.Events.FlattenKeySlopeEvent -= OnKeyFlatten;
        viewModel.Events.ChangeKeyFrame -= onKeyFrameChanged;
        viewModel.Events.ChangeKeyValue -= onKeyValueChanged;
        viewModel.Events.ChangeKeyInSlopeEvent -= onKeyInSlopeChanged;
        viewModel.Events.ChangeKeyOutSlopeEvent -= onKeyOutSlopeChanged;
        viewModel.Events.ReFreshEvent -= onReFresh;
        viewModel.Events.ChangeSelectedKeyHermite -= onKeyChangeSelectedHermite;
        viewModel.Events.ChangeSelectedKeyLinear -= onKeyChangeSelectedLinear;
        viewModel.Events.ChangeSelectedKeyStep -= onKeyChangeSelectedStep;
        m_SubscribedViewModel = null;
      }
      m_GraphInputContextManager.GridTranslateEvent -= onGraphViewTranslateEvent;
      m_GraphInputContextManager.GridScaleEvent -= onGraphViewScalingEvent;
      m_GraphInputContextManager.GraphObjectSelectingEvent -= onGraphViewSelectionChanging;
      m_GraphInputContextManager.GraphObjectSelectEvent -= onGraphObjectSelect;
      m_GraphInputContextManager.GraphObjectTranslateEvent -= onGraphObjectTranslate;
      m_GraphInputContextManager.RedrawGraphEvent -= onRedrawGraph;
      m_GraphInputContextManager.AddKeyEvent -= onAddKey;
      m_GraphInputContextManager.RemoveSelectedKeysEvent -= onRemoveSelectedKeys;
      m_GraphInputContextManager.GraphObjectTranslateEndEvent -= onGraphObjectTranslateEnd;
      m_GraphInputContextManager.SizeChangedEvent -= onGraphViewSizeChanged;
      m_GraphInputContextManager.FocusAllEvent -= onFocusAll;
      m_GraphInputContextManager.FocusSelectionEvent -= onFocusSelection;
      m_GraphInputContextManager.Focus1Event -= onFocus1;
      m_GraphInputContextManager.Focus2Event -= onFocus2;

      m_GraphInputContextManager.CopyEvent -= onCopy;
      m_GraphInputContextManager.PasteEvent -= onPaste;
    }

    private void onRedrawGraph()
    {
      // Redraw requests from the input layer only redraw; nothing is pushed to the view model.
      updateGraphs();
    }

    #endregion

    #region Fields
    /// <summary>
    /// The transform between screen and world coordinates, shared by every handler and handed to
    /// the renderer.
    /// </summary>
    private readonly GraphViewTransformWpf m_ScreenInWorld = new GraphViewTransformWpf();
    private readonly GraphCurveManager m_GraphCurveManager = new GraphCurveManager();
    private readonly GraphInputContextManager m_GraphInputContextManager;
    private readonly FrameworkElement m_TargetFrameworkElement;
    private readonly VisualCollection m_Children;
    /// <summary>
    /// Created in initEvents. Its SelectionRectangle is set only during selection drags.
    /// </summary>
    private GraphSelectionArea m_GraphSelectionArea;
    private IGraphViewModel m_SubscribedViewModel;

    /// <summary>
    /// Static, so a single copy buffer serves every GraphOperationManager instance.
    /// </summary>
    private static List<GraphKey> m_CopyedKeyList = new List<GraphKey>();
    #endregion
  }
}

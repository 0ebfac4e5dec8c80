using UnityEngine.EventSystems;

/// <summary>
/// Dragger must be assigned before Start runs, because Start turns on its external triggers.
/// </summary>
public class Drag3D_UI : UIBehaviour , IBeginDragHandler , IEndDragHandler {
    /// <summary>
    /// make sure the drag 3D component has UseExternalTriggers true (for this to work)
    /// </summary>
    #region local variables
    public Drag3D Dragger { get; set; }
    protected bool _dragStarted;
    #endregion

    #region Unity overrides
    protected override void Start () {
        Dragger.UseExternalTriggers = true;
        base.Start();
    }
    #endregion

    #region iEventSystem interface implementation
  
    public void OnBeginDrag (UnityEngine.EventSystems.PointerEventData eventData) {
        Dragger.DoMouseDownStuff();
    }

    public void OnEndDrag (UnityEngine.EventSystems.PointerEventData eventData) {
        // The drag is only flagged to stop here; Drag3D ends it itself.
        Dragger.StopDragging = true;
    }
    #endregion
}

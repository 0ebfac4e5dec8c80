/*
 * On each left mouse press, logs whether the pointer is over UI, checked both through the
 * EventSystem and by a raycast against one assigned GraphicRaycaster.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class IsPointerOverUI : MonoBehaviour {
  
  public GraphicRaycaster gr;
 
  /// <summary>
  /// Raycasts only against the assigned raycaster's canvas, so its answer can differ from the
  /// EventSystem check, which considers every raycaster.
  /// </summary>
  public bool IsPointerOverUiObject() {
    PointerEventData ped = new PointerEventData(null);
    ped.position = Input.mousePosition;
    List<RaycastResult> results = new List<RaycastResult>();
    gr.Raycast(ped, results);
    return results.Count > 0;
  }

  void Update() {
    if (Input.GetMouseButtonDown(0)) {

      if (EventSystem.current.IsPointerOverGameObject()) {
          Debug.Log("Mouse down over UI");
      } else {
          Debug.Log("Mouse down in general");
      }
      
      if(IsPointerOverUiObject())
        Debug.Log("Mouse down over UI object");
    }
  }
}

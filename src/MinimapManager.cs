/*
 * Shows or hides a map through the Map input or a direct call, and zooms it by scaling MapRect
 * between 0.25 and 5.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class MinimapManager : MonoBehaviour
{
    private SXSNewControls inputActions;
    public bool HasMap;
    public RectTransform MapRect;
    public GameObject MapObject;
    public float SF = 1;
    private void Awake()
    {
        inputActions = new SXSNewControls();
        inputActions.MainActionMap.Map.performed += ctx => { ToggleMap(); };
        // The input map is enabled in Awake and stays enabled until OnDestroy, so the toggle keeps
        // working while the map is hidden.
        inputActions.MainActionMap.Enable();
    }
    private void OnDestroy()
    {
        inputActions.MainActionMap.Map.performed -= ctx => { ToggleMap(); };
        inputActions.MainActionMap.Disable();
    }
    void ToggleMap()
    {
        MapObject.SetActive(!MapObject.activeSelf);
    }
    public void ToggleMap(bool show)
    {
        MapObject.SetActive(show);
    }
    public void UpscaleMap()
    {
        // Steps are 0.25 below 1 and 1 from there, so zooming up from 0.25 gives 0.5, 0.75, 1, 2,
        // 3, 4 and 5. These values are exact in floating point, so the == stop at 5 is reached.
        if(SF == 5)
        {
            return;
        }
        if(SF < 1)
        {
            SF += .25f;
        }
        else
        {
            SF += 1;
        }
        MapRect.localScale = new Vector3(SF, SF, 1);
    }
    public void DownscaleeMap()
    {
        if(SF == .25)
        {
            return;
        }
        // Below 2 the zoom steps down by 0.25, so going down from 2 gives 1, then 0.75. The lower
        // limit is 0.25.
        if (SF < 2)
        {
            SF -= .25f;
        }
        else
        {
            SF -= 1;
        }
        MapRect.localScale = new Vector3(SF, SF, 1);
    }
}

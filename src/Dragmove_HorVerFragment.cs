using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dragmove_HorVerFragment : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IPointerDownHandler
{
    [SerializeField] private CanvasGroup canvasGroup;
    public RectTransform rectTransform;

    public HackGameManager hackGameManager;

    public Collider2D myCollider2D;
    public List<Collider2D> collider2s = new();

    public Alignit AlignitIT;

    public Vector2 CurrentPosition;

    public enum Alignit
    {
        Vertical,
        Horizontal
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The manager learns which tile is moving before TakeObjects is called, and the player is
        // kept safe from combat until OnEndDrag clears isSafe.
        hackGameManager.FragmentInMove = true;
        hackGameManager.CurrentFragment = this;
        BattleSystem.instance.isSafe = true;
        hackGameManager.CurrentFragment_Trans = rectTransform;
        Debug.Log(this.gameObject.name + " OnBeginDrag");
        hackGameManager.TakeObjects(this);
        canvasGroup.alpha = .7f; //makes the object transparent so u can see where u are placing 
        // With raycasts off, the pointer reaches the tile beneath, so that tile gets OnDrop
        // instead of the dragged one.
        canvasGroup.blocksRaycasts = false; //allows the mouse to raycast so it doesnt only see the des-selected object
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Delta is in screen pixels, so dividing by the canvas scale factor keeps the tile under
        // the pointer; at scale 2, a 10 pixel move shifts the anchor by 5.
        rectTransform.anchoredPosition += eventData.delta / hackGameManager.canvas.scaleFactor; //moving the object on the screen the delta value detects each time the mouse moves on x or y after compensatinf for the picked up object difference

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log(this.gameObject.name + " OnEndDrag");
        canvasGroup.alpha = 1f; //makes object solid
        canvasGroup.blocksRaycasts = true; // prevents the mouse for raycasting in order to not effect changes to piece it has been dropped at
        hackGameManager.FragmentInMove = false;
        // This runs even when the drop hits no tile, so safety and transparency are always reset.
        BattleSystem.instance.isSafe = false;
    }
    public void OnDrop(PointerEventData eventData)
    {

        // Runs on the tile that was dropped onto; the tile being dragged is known to the manager
        // through CurrentFragment.
        hackGameManager.SwapPositionsOfFragments(this, rectTransform);
        Debug.Log(this.gameObject.name + " OnDrop");

    }
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Records the tile's anchored position once at start; dragging alone does not change this
        // value.
        CurrentPosition = rectTransform.anchoredPosition;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("Ka-boom");
    }

}

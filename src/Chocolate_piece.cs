/*
 * A draggable puzzle piece made of square sub-pieces. Starting a drag makes it the grid's current
 * piece and frees any cells it held. The grid's drop handler then places it, and pointer-down
 * records which tile of the piece was grabbed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Chocolate_piece : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IDropHandler
{
    [SerializeField]
    private RectTransform rectTransform = null;
    [SerializeField]
    private CanvasGroup canvasGroup = null;
    public int[,] TakenCellsByThis;
    public Vector3 TakenCoord;
    public Chocolate_piece_grid chocolate_Piece_Grid;
    public RectTransform[] sub_pieces;
    public bool Placed;
    private void Start()
    {
        // One row per sub-piece, holding the x and y of the grid cell it covers; TakeCells fills
        // it and OpenCells reads it back.
        TakenCellsByThis = new int[sub_pieces.Length, 2];
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.LogWarning("TakenCoord" + TakenCoord);
        chocolate_Piece_Grid.chocolate_Piece1 = this;
        chocolate_Piece_Grid.chocolate_Piece1_rect = rectTransform;
        Debug.Log("OnBeginDrag");
        canvasGroup.alpha = .7f;
        // Index PiecesCount - 1 is the board's last child when the board is the parent, so the
        // dragged piece draws over the other pieces.
        rectTransform.SetSiblingIndex(chocolate_Piece_Grid.PiecesCount - 1);
        // Raycasts must pass through the dragged piece so the drop lands on the grid below it.
        canvasGroup.blocksRaycasts = false;
        Cursor.visible = false;
        if(Placed == true)
        {
            chocolate_Piece_Grid.OpenCells(TakenCellsByThis);
        }
        Placed = false;
    }
    public void OnDrag(PointerEventData eventData)
    {
        rectTransform.anchoredPosition += eventData.delta;
    }
    public void OnDrop(PointerEventData eventData)
    {
    }
    public void Otpusti()
    {
        // Restores the same look as OnEndDrag; the grid calls this on close so a piece left
        // mid-drag does not stay faded with the cursor hidden.
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        Cursor.visible = true;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        Cursor.visible = true;
    }
    public int TakenPosX;
    public int TakenPosY;
    public Vector2 TakenPos;
    public void OnPointerDown(PointerEventData eventData)
    {
        // The offset is cast before the integer division, and the result truncates toward zero: a
        // press 100 px right of and 30 px below the pivot gives TakenPosX 2, TakenPosY 0 and
        // TakenPos (-2, 0).
        TakenPosX = (int)(eventData.position.x - rectTransform.position.x) / 48;
        TakenPosY = (int)(eventData.position.y - rectTransform.position.y) / 48;
        TakenPos = new Vector2Int(-TakenPosX, TakenPosY);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
}

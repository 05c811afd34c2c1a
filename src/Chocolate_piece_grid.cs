/*
 * Holds the occupancy map of a chocolate puzzle board and places dragged pieces on it. A piece
 * registers itself as chocolate_Piece1 when its drag begins and frees the cells it held. Rotation
 * keys and the panel buttons turn that piece. OnDrop asks TakeCells to map each sub-piece to a
 * cell and to refuse the drop if any cell is off the board or taken; otherwise it marks the cells
 * and snaps the piece into place. CheckAsolution fires EventOnSolution once every cell is taken,
 * and opening or closing the board also sets the busy flag on InteractionController.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Chocolate_piece_grid : MonoBehaviour, IPointerEnterHandler, IDropHandler, IPointerExitHandler, IPointerDownHandler
{
    public const float tileSizeWidth = 48;
    public const float tileSizeHeight = 48;
    /// <summary>
    /// Indexed [x, y] and sized gridsWidth by gridsHeight in Awake; true means a sub-piece covers
    /// the cell.
    /// </summary>
    public bool[,] taken_cells;
    /// <summary>
    /// Filled by PlacePiece; its 10 by 10 size does not follow gridsWidth and gridsHeight.
    /// </summary>
    public Chocolate_piece[,] chocolate_Pieces = new Chocolate_piece[10,10];
    public bool solved;
    public RectTransform rectTransform = null;
    /// <summary>
    /// The piece most recently picked up; rotation acts on it, and a successful drop clears it.
    /// </summary>
    public Chocolate_piece chocolate_Piece1 = null;
    public RectTransform chocolate_Piece1_rect = null;
    public BoxCollider2D FromSummoned;

    SXSNewControls inputActions;
    public UnityEvent EventOnSolution;
    /// <summary>
    /// Child count of the board at Awake, used by pieces as the sibling index that draws them on
    /// top.
    /// </summary>
    public int PiecesCount;
    public GameObject TheParent;
    public ChocolatePuzzleSystem Parents_Script;

    

    /// <summary>
    /// Scratch values reused by GetTileGridPosition; the returned Vector2Int is a struct copy, but
    /// these fields keep the last result.
    /// </summary>
    Vector2 positionOnTheGrid = new Vector2();
    Vector2Int tileGridPosition = new Vector2Int();
    public int gridsHeight;
    public int gridsWidth;
    bool ActivityAtStart;
    Chocolate_piece selected_Choco_Piece;
    /// <summary>
    /// Toggles the board and TheParent together and mirrors the result into PIsBusy, so other
    /// interactions see the player as busy while the board is open. Opening is refused while
    /// something else holds that flag.
    /// </summary>
    public void OpenClosePuzzle()
    {
        Debug.Log("aboba");
        if (InteractionController.instance.PIsBusy && !gameObject.activeSelf)
        {
            return;
        }
        ActivityAtStart = !ActivityAtStart;
        gameObject.SetActive(ActivityAtStart);
        TheParent.SetActive(ActivityAtStart);
        InteractionController.instance.PIsBusy = ActivityAtStart;
        // Resets the current piece's fade and cursor state in case the board closes during a drag.
        if (chocolate_Piece1 != null)
        {
            chocolate_Piece1.Otpusti();
        }
    }
    private void Awake()
    {
        PiecesCount = rectTransform.childCount;
        // The grid may already be open when the scene starts, so the close button's first press
        // closes it.
        ActivityAtStart = gameObject.activeSelf;
        // taken_cells is sized here, so gridsWidth and gridsHeight must be set before Awake runs.
        taken_cells = new bool[gridsWidth,gridsHeight];
        inputActions = new SXSNewControls();
        // Accept and RightMouse both rotate with 'p', SkipDialogue rotates with 'n', and interact
        // checks the solution.
        inputActions.MainActionMap.Accept.performed += ctx => { RotatePiece('p'); };
        inputActions.MainActionMap.RightMouse.performed += ctx => { RotatePiece('p'); };
        inputActions.MainActionMap.SkipDialogue.performed += ctx => { RotatePiece('n'); };
        inputActions.MainActionMap.interact.performed += ctx => { CheckAsolution(); };
    }
    public void RotatePiece(char direction)
    {
        if (chocolate_Piece1 == null)
        {
            return;
        }
        // Rotation steps by 90 degrees and wraps around, 270 to 0 with 'p' and 0 to 270 with 'n'.
        // Rounding to whole degrees keeps each step on a right angle when the angle reads back
        // slightly off, such as 89.99998.
        if (direction == 'p' && chocolate_Piece1_rect.eulerAngles.z != 270f)
        {
            // A reading of 269.99998 fails the exact 270 test and lands here; it rounds to 270 and
            // becomes 360, which is the same as 0.
            chocolate_Piece1_rect.rotation = Quaternion.Euler(0, 0, Mathf.RoundToInt(chocolate_Piece1_rect.eulerAngles.z) + 90);
        }
        else if (direction == 'n' && chocolate_Piece1_rect.eulerAngles.z != 0f)
        {
            chocolate_Piece1_rect.rotation = Quaternion.Euler(0, 0, Mathf.RoundToInt(chocolate_Piece1_rect.eulerAngles.z) - 90);
        }
        else if (direction == 'p' && chocolate_Piece1_rect.eulerAngles.z == 270f)
        {
            chocolate_Piece1_rect.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (direction == 'n' && chocolate_Piece1_rect.eulerAngles.z == 0f)
        {
            chocolate_Piece1_rect.rotation = Quaternion.Euler(0, 0, 270f);
        }
    }
    void RotatePoz()
    {
        RotatePiece('p');
    }
    void RotateNeg()
    {
        RotatePiece('n');
    }
    private void OnEnable()
    {
        // The keys act only while the grid is open.
        inputActions.MainActionMap.Enable();
        // The events are static, so every enabled board receives the panel's button presses until
        // OnDisable detaches it.
        ChocolatePuzzleSystem.RotatePoz += RotatePoz;
        ChocolatePuzzleSystem.RotateNeg += RotateNeg;
        ChocolatePuzzleSystem.Conf += CheckAsolution;
        ChocolatePuzzleSystem.CClose += OpenClosePuzzle;

        // Sizes the board to its cells; for example, 5 by 4 cells give 240 by 192.
        rectTransform.sizeDelta = new Vector2(gridsWidth * tileSizeWidth, gridsHeight * tileSizeHeight);
    }
    private void OnDisable()
    {
        inputActions.MainActionMap.Disable();
        ChocolatePuzzleSystem.RotatePoz -= RotatePoz;
        ChocolatePuzzleSystem.RotateNeg -= RotateNeg;
        ChocolatePuzzleSystem.Conf -= CheckAsolution;
        ChocolatePuzzleSystem.CClose -= OpenClosePuzzle;
    }
    public Vector2Int GetTileGridPosition(Vector2 mousePositon)
    {
        // Offsets are measured from the board's pivot with y flipped to grow downward, so cell (0,
        // 0) is top-left when the pivot sits there. The int cast truncates toward zero, so an
        // offset of -10 gives 0 here, while DivideByTileSize floors it to -1. A point 100 right
        // and 60 below gives (2, 1).
        positionOnTheGrid.x = mousePositon.x - rectTransform.position.x;
        positionOnTheGrid.y = rectTransform.position.y - mousePositon.y;

        tileGridPosition.x = (int)(positionOnTheGrid.x / tileSizeWidth);
        tileGridPosition.y = (int)(positionOnTheGrid.y / tileSizeHeight);
        return tileGridPosition;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log((eventData.position.x - rectTransform.position.x).ToString() + " " + (eventData.position.y - rectTransform.position.y).ToString());
        Vector2Int vector2Int = GetTileGridPosition(eventData.position);
        // Logs the occupancy of the cell under the pointer.
        Debug.LogWarning("boolean on " + vector2Int.ToString() + " is " + taken_cells[vector2Int.x, vector2Int.y]);
    }
    private Vector2 GetPositionOnGrid(Vector2 mousePositon)
    {
        Vector2 ToReturn;
        ToReturn.x = mousePositon.x - rectTransform.position.x;
        ToReturn.y = rectTransform.position.y - mousePositon.y;
        return ToReturn;
    }
    private Vector3 ModifyByTileSize(Vector3 vector3)
    {
        // Converts a cell count to pixels and drops z; (2, 1, 5) gives (96, 48, 0).
        vector3 = new Vector3(vector3.x * tileSizeWidth, vector3.y * tileSizeHeight, 0);
        return vector3;
    }
    public void CheckAsolution()
    {
        // Once solved, further checks return at once, so the solution event fires a single time.
        if (solved)
        {
            return;
        }
        bool EverythingIsTaken = true;
        // The outer loop condition ends the scan after the inner break, at the first free cell.
        for (int i = 0; i < taken_cells.GetLength(0) && EverythingIsTaken; i++)
        {
            for (int j = 0; j < taken_cells.GetLength(1); j++)
            {
                if (taken_cells[i,j] == false)
                {
                    EverythingIsTaken = false;
                    Debug.Log("Not solved" + i + " " + j);
                    break;
                }
            }
        }
        if (EverythingIsTaken == true)
        {
            // Turns off the FromSummoned collider before the solution event is raised.
            FromSummoned.enabled = false;
            solved = true;
            AudioManager.instance.PlaySFX("correct");
            Debug.Log("Solved");
            EventOnSolution.Invoke();
        }
    }
    Vector2Int DivideByTileSize(Vector3 vector3)
    {
        // Y is negated because screen y grows upward while rows grow downward; for example, an
        // offset of (100, -60) gives cell (2, 1).
        // Floored, so an offset just left of or above the grid gives -1 and is refused, not cell 0.
        return new Vector2Int(Mathf.FloorToInt(vector3.x / tileSizeWidth), Mathf.FloorToInt(-vector3.y / tileSizeHeight));
    }
    public bool TakeCells(Chocolate_piece chocolate_Piece, PointerEventData pointerEventData, bool ACTtype)
    {
        Debug.Log(chocolate_Piece1.TakenCoord);
        Vector3 TakenCoord = chocolate_Piece1.TakenCoord;
        // Pulls each axis of TakenCoord toward the range -48 to 48 by one tile per pass, for up to
        // four passes; an x of 130 becomes 82, then 34, then stays.
        for (int i = 0; i < 4; i++)
        {
            if (TakenCoord.x >= tileSizeWidth)
            {
                TakenCoord.x -= tileSizeWidth;
            }
            if (TakenCoord.y <= -tileSizeHeight)
            {
                TakenCoord.y += tileSizeHeight;
            }
            if (TakenCoord.x <= -tileSizeWidth)
            {
                TakenCoord.x += tileSizeWidth;
            }
            if (TakenCoord.y >= tileSizeHeight)
            {
                TakenCoord.y -= tileSizeHeight;
            }
        }
        // Every sub-piece is checked before anything is written, so a refused drop leaves
        // taken_cells unchanged.
        for (int i = 0; i < chocolate_Piece.sub_pieces.Length; i++)
        {
            // Each sub-piece's position relative to the board, shifted by TakenCoord, is floored
            // to a cell.
            Vector2Int TempVec = DivideByTileSize((chocolate_Piece1.sub_pieces[i].position - rectTransform.position) + TakenCoord);
            if (TempVec.x < 0 || TempVec.x >= gridsWidth)
            {
                return false;
            }
            if(TempVec.y < 0 || TempVec.y >= gridsHeight)
            {
                return false;
            }
            try
            {
                Debug.LogWarning(taken_cells[TempVec.x, TempVec.y] + " at " + TempVec.x + " " + TempVec.y + "==" + true + " " + ACTtype + "OR" + !ACTtype + " " + chocolate_Piece.Placed);
                // && binds tighter than ||: placing (ACTtype true) fails on a taken cell, and
                // clearing (ACTtype false) fails while the piece is Placed.
                if (taken_cells[TempVec.x, TempVec.y] == true && ACTtype == true || (ACTtype == false && chocolate_Piece.Placed == true))
                {
                    Debug.Log("place fail " + taken_cells[TempVec.x, TempVec.y] + " " + TempVec.x + " " + TempVec.y);
                    return false;
                }
            }
            catch (System.IndexOutOfRangeException)
            {
                Debug.Log("OUT OF RANGE");
                return false;
            }
        }
        int FIndex = 0;
        // Writes ACTtype to each cell and records the cells in sub-piece order, which OpenCells
        // later walks to free them.
        for (int i = 0; i < chocolate_Piece.sub_pieces.Length; i++)
        {
            Vector2Int TempVec = DivideByTileSize((chocolate_Piece1.sub_pieces[i].position - rectTransform.position) + TakenCoord);
            taken_cells[TempVec.x, TempVec.y] = ACTtype;
            chocolate_Piece1.TakenCellsByThis[FIndex, 0] = TempVec.x;
            chocolate_Piece1.TakenCellsByThis[FIndex++, 1] = TempVec.y;
            Debug.Log(TempVec.x + " | " + TempVec.y + " = " + ACTtype);
        }
        return true;
    }
    public void OpenCells(int[,] cells)
    {
        // Clears every cell a piece recorded, one (x, y) row at a time; chocolate_Pieces is left
        // as it is.
        for (int i = 0; i < cells.GetLength(0); i++)
        {
            taken_cells[cells[i, 0], cells[i, 1]] = false;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {

    }
    public void OnPointerExit(PointerEventData eventData)
    {

    }
    public void PlacePiece(Chocolate_piece chocolate_Piece, int PosX, int PosY)
    {
        // This local rectTransform is the piece's, while this.rectTransform is the board's.
        RectTransform rectTransform = chocolate_Piece.GetComponent<RectTransform>();
        rectTransform.SetParent(this.rectTransform);
        chocolate_Pieces[PosX, PosY] = chocolate_Piece;
        // Centres the piece in its cell: PosX 2, PosY 1 gives local (120, -72).
        rectTransform.localPosition = new Vector2(PosX * tileSizeWidth + tileSizeWidth / 2, -(PosY * tileSizeHeight + tileSizeHeight / 2));
    }
    public Vector2 GetPositionForPiece(Vector2 vector2)
    {
        Vector2 Pos;
        Pos.x = vector2.x * tileSizeWidth;
        // Cell to top-left offset with y pointing down: (2, 1) gives (96, -48).
        Pos.y = -vector2.y * tileSizeHeight;
        return Pos;
    }
    public void OnDrop(PointerEventData eventData)
    {
        if (eventData.pointerDrag != null)
        {
            // A refused drop returns early, leaving the piece where it was released and still
            // current, so it can be rotated and dragged again.
            if (!TakeCells(chocolate_Piece1, eventData, true))
            {
                return;
            }
            RectTransform rectTransform = eventData.pointerDrag.GetComponent<RectTransform>();
            // Snaps to the cell under the piece's pivot, then adds half a tile to centre it; cell
            // (2, 1) becomes (96, -48), then (120, -72).
            rectTransform.anchoredPosition = GetPositionForPiece(GetTileGridPosition(chocolate_Piece1_rect.position));
            rectTransform.anchoredPosition = rectTransform.anchoredPosition + new Vector2(tileSizeWidth / 2, -tileSizeHeight / 2);
            // Placed makes the next drag free these cells, and clearing the current piece stops
            // rotation input from turning it.
            chocolate_Piece1.Placed = true;
            chocolate_Piece1 = null;
            chocolate_Piece1_rect = null;
        }
    }
}

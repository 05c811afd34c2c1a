using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J16: the chocolate window (ChocolatePuzzleSystem and its buttons) holding a 2 by 2 grid of 48-unit cells,
// its pieces children of the grid, their sub-pieces one cell apart; positions are the grid's, from its top-left.
public class ChocolateTests : TestBase
{
    readonly ChocolatePuzzleSystem window;
    readonly Chocolate_piece_grid grid;
    readonly AudioManager audio;
    int solved;

    public ChocolateTests()
    {
        Make<InteractionController>("Player").detectionPoint = new GameObject("Reach").transform;
        audio = Make<AudioManager>("Audio");
        (audio.soundObject, audio.sfx_correct) = (Make<AudioSource>("Sound").gameObject, new AudioClip());
        Make<EventSystem>("EventSystem");
        window = Make<ChocolatePuzzleSystem>("Chocolate", Make<Canvas>("Canvas").transform, false);
        (window.BtnRotatePoz, window.BtnRotateNeg, window.BtnConf, window.BtnClose) = (Btn(), Btn(), Btn(), Btn());
        grid = Make<Chocolate_piece_grid>("Grid", window.transform, false);
        grid.rectTransform = grid.gameObject.AddComponent<RectTransform>();
        grid.rectTransform.anchoredPosition = new Vector2(-48, 48);
        (grid.gridsWidth, grid.gridsHeight, grid.TheParent, grid.Parents_Script) = (2, 2, window.gameObject, window);
        grid.FromSummoned = Make<BoxCollider2D>("ChocolateMachine");
        grid.EventOnSolution.AddListener(() => solved++);
    }

    Button Btn() => Make<Button>("Button", window.transform);
    static Vector2 V(float x, float y) => new(x, y);
    string Cells() => string.Concat(grid.taken_cells.Cast<bool>().Select(t => t ? 1 : 0)); // [0,0] [0,1] [1,0] [1,1]
    void Open() { grid.OpenClosePuzzle(); Host.Frame(); }

    Chocolate_piece Piece(params Vector2[] subs)
    {
        var p = Make<Chocolate_piece>("Piece", grid.transform);
        var r = p.gameObject.AddComponent<RectTransform>();
        r.anchoredPosition = V(200, -24);
        Set(p, "rectTransform", r);
        Set(p, "canvasGroup", p.gameObject.AddComponent<CanvasGroup>());
        p.chocolate_Piece_Grid = grid;
        p.sub_pieces = subs.Select(s => { var t = Make<RectTransform>("Sub", r); t.anchoredPosition = s; return t; }).ToArray();
        return p;
    }

    // Drags the piece by its first sub-piece to (x, y) and drops it there on the grid, as the event system would.
    bool Drop(Chocolate_piece p, float x, float y, bool turn = false)
    {
        var r = (RectTransform)p.transform;
        var e = new PointerEventData(EventSystem.current) { pointerDrag = p.gameObject, delta = V(x, y) - r.anchoredPosition };
        p.OnPointerDown(e);
        p.OnBeginDrag(e);
        p.OnDrag(e);
        if (turn) Host.Press("Accept");
        grid.OnDrop(e);
        p.OnEndDrag(e);
        return p.Placed;
    }

    [Fact]
    public void PiecesFillTheGridSolveItOnceAndClose()
    {
        var corner = Piece(V(0, 0), V(48, 0), V(0, -48));
        var square = Piece(V(0, 0));
        InteractionController.instance.PIsBusy = true;
        grid.OpenClosePuzzle(); // refused while the player is busy
        Assert.False(window.gameObject.activeSelf);
        InteractionController.instance.PIsBusy = false;
        Open();
        Assert.True(grid.gameObject.activeInHierarchy && InteractionController.instance.PIsBusy);

        Assert.True(Drop(corner, 30, -20)); // snaps into cell (0,0)
        Assert.Equal(V(24, -24), ((RectTransform)corner.transform).anchoredPosition);
        Assert.Equal("1110", Cells());
        Assert.False(Drop(square, 24, -72)); // taken
        Assert.False(Drop(corner, 72, -24)); // lifted, it gives its cells back; an arm would stick out
        Assert.Equal("0000", Cells());
        Assert.True(Drop(corner, 24, -72, turn: true)); // a quarter turn: (0,1), (0,0) and (1,1)
        Assert.Equal("1101", Cells());
        Host.Press("interact");
        Assert.Equal(0, solved);
        Assert.True(Drop(square, 72, -24));
        window.BtnClose.onClick.Invoke();
        Host.Press("interact"); // closed: its keys rest
        Assert.Equal(0, solved);
        Open();
        Host.Press("interact");
        window.BtnConf.onClick.Invoke();
        Assert.Equal((1, false, 1), (solved, grid.FromSummoned.enabled, audio.transform.childCount));

        window.BtnClose.onClick.Invoke();
        Assert.False(window.gameObject.activeSelf || grid.gameObject.activeSelf || InteractionController.instance.PIsBusy);
    }

    // A scene may hold the window open from the start: the first press of close closes it.
    [Fact]
    public void AWindowOpenAtStartClosesAtTheFirstPress()
    {
        window.gameObject.SetActive(true);
        grid.gameObject.SetActive(true);
        Host.Frame();
        window.BtnClose.onClick.Invoke();
        Assert.False(window.gameObject.activeSelf || grid.gameObject.activeSelf);
    }

    // A domino (two sub-pieces side by side) dropped with a sub-piece's centre just past each edge, then inside.
    [Theory]
    [InlineData(-10, -24, false)]
    [InlineData(58, -24, false)]
    [InlineData(24, 10, false)]
    [InlineData(24, -106, false)]
    [InlineData(30, -60, true)]
    public void APieceTakesCellsOnlyWhollyInsideTheGrid(float x, float y, bool placed)
    {
        var domino = Piece(V(0, 0), V(48, 0));
        Open();
        Assert.Equal(placed, Drop(domino, x, y));
        Assert.Equal(placed ? "0101" : "0000", Cells());
    }
}

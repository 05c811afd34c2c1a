/*
 * Tests of the hacking puzzle, laid out by hand on cells 36 units apart. The constructor builds a
 * Canvas holding the HackGameManager panel, a HackerController cursor at the origin and the layer
 * masks both of them read. Each test then adds its own boxes, holes, walls, keys, cores, fragments
 * or exits with Put. Open calls OpenHacks and runs a frame. The cursor is then driven with the
 * Movement, Accept and Cancel actions, and positions are read back as anchored positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// J15: the hacking panel as a scene holds it, cells 36 units apart, colliders a little smaller than a cell.
public class HackingTests : TestBase
{
    /// <summary>
    /// These are layer numbers; each mask is 1 &lt;&lt; layer, so the box layer 9 gives 512.
    /// </summary>
    const int BlockL = 8, BoxL = 9, HoleL = 10, WireL = 11, CoreL = 12;
    /// <summary>
    /// Sixteen distinct sprites let a wire's shape be checked by index with Assert.Same.
    /// </summary>
    readonly Sprite[] sprites = Enumerable.Range(0, 16).Select(_ => new Sprite()).ToArray();
    readonly HackGameManager gm;
    readonly HackerController hc;
    readonly Transform panel;

    public HackingTests()
    {
        Make<BattleSystem>("Battle").enabled = false; // only its isSafe flag is read here
        Make<InteractionController>("Player").detectionPoint = new GameObject("Reach").transform;
        // The drag events in the fragment test take EventSystem.current, which the event system
        // sets when it is enabled.
        Make<EventSystem>("EventSystem");
        gm = Make<HackGameManager>("HackPanel", Make<Canvas>("Canvas").transform, false);
        panel = gm.transform;
        gm.canvas = panel.parent.GetComponent<Canvas>();
        (gm.BlockLayer, gm.BoxesLayer, gm.WiresLayer, gm.WiresOutLayer) = (1 << BlockL, 1 << BoxL, 1 << WireL, 1 << CoreL);
        (gm.TestRadius, gm.WireSprites) = (24, sprites);
        gm.Wire = Put<Image>("Wire", null, 5000, 5000, WireL).gameObject; // the prefab, far off the panel
        // The cursor has a 30-unit trigger collider on layer 0 and starts with two wires, which is
        // why the count reads 2 after a reset.
        hc = Put<HackerController>("Hacker", panel, 0, 0, 0, 30, true);
        (hc.tag, hc.speed, hc.Wires, hc.hackGameManager) = ("Player", 360, 2, gm);
        (hc.thisRectTransform, hc.movePoint) = ((RectTransform)hc.transform, Put<RectTransform>("MovePoint", panel, 0, 0, 0, 0));
        (hc.BlockLayer, hc.HolesLayer, hc.BoxesLayer, hc.WireCount) = (1 << BlockL, 1 << HoleL, 1 << BoxL, Make<Text>("Count", panel));
    }

    /// <summary>
    /// Adds T on a new object under parent, places it at (x, y) by anchored position and adds a
    /// RectTransform if there is none. It then sets the layer and, when size is above 0, adds a
    /// square BoxCollider2D of that side. Size 0 gives no collider; the plain points MovePoint,
    /// WireIn and the reset object use it.
    /// </summary>
    T Put<T>(string name, Transform parent, float x, float y, int layer = 0, float size = 30, bool trigger = false) where T : Component
    {
        var c = Make<T>(name, parent);
        (c.transform as RectTransform ?? c.gameObject.AddComponent<RectTransform>()).anchoredPosition = new Vector2(x, y);
        c.gameObject.layer = layer;
        if (size > 0) { var b = c.gameObject.AddComponent<BoxCollider2D>(); (b.size, b.isTrigger) = (new Vector2(size, size), trigger); }
        return c;
    }
    static Vector2 At(Component c) => ((RectTransform)c.transform).anchoredPosition;
    static Vector2 V(float x, float y) => new(x, y);
    void Open() { hc.OpenHacks(); Host.Frame(); }
    /// <summary>
    /// Holds the direction for one frame, lets go, then waits 0.3 seconds, so the one-cell step and
    /// any push finish before the next check.
    /// </summary>
    void Move(float x, float y) { Host.Press("Movement", V(x, y)); Host.Frame(); Host.Release("Movement"); Host.Run(0.3f); }
    /// <summary>
    /// Puts the cursor and its move point on (x, y) directly, without movement. Accept then lays a
    /// wire there or takes one up.
    /// </summary>
    void Lay(float x, float y) { hc.thisRectTransform.anchoredPosition = hc.movePoint.anchoredPosition = V(x, y); Host.Press("Accept"); Host.Frame(); }
    /// <summary>
    /// Single throws unless exactly one placed wire stands at that world position.
    /// </summary>
    Image WireAt(float x, float y) => hc.PlacedWires.Select(w => w.GetComponent<Image>()).Single(i => (Vector2)i.transform.position == V(x, y));

    HackBox Box(float x, float y)
    {
        var b = Put<HackBox>("Box", panel, x, y, BoxL);
        (b.tag, b.speed, b.hackGameManager) = ("Box", 360, gm);
        b.MovePoint = Put<RectTransform>("BoxPoint", panel, x, y, 0, 2); // a collider, so a fragment carries it with the box
        return b;
    }
    Dragmove_HorVerFragment Fragment(float x, float y, Dragmove_HorVerFragment.Alignit align)
    {
        var f = Put<Dragmove_HorVerFragment>("Fragment", panel, x, y, 0, 72);
        (f.tag, f.rectTransform, f.hackGameManager, f.AlignitIT) = ("dragmove_fragment", (RectTransform)f.transform, gm, align);
        // At 72 units the collider spans two cells a side, so it covers what lies on the fragment.
        // canvasGroup is private and is set by reflection through Set.
        f.myCollider2D = f.GetComponent<Collider2D>();
        Set(f, "canvasGroup", f.gameObject.AddComponent<CanvasGroup>());
        return f;
    }

    [Fact]
    public void CursorPushesABoxIntoAHole_CancelCloses()
    {
        var box = Box(36, 0);
        // The box is one cell right of the cursor and the hole one cell further, so a push right
        // drops the box into the hole and both hide.
        var hole = Put<HackHole>("Hole", panel, 72, 0, HoleL, 20, true);
        hole.hackGameManager = gm;
        Open();
        // Opening makes the player busy and clears isSafe; Cancel restores both.
        Assert.True(InteractionController.instance.PIsBusy);
        Assert.False(BattleSystem.instance.isSafe);
        Move(1, 0);
        Assert.Equal(V(36, 0), At(hc));
        Assert.False(box.gameObject.activeSelf || hole.gameObject.activeSelf);

        Host.Press("Cancel");
        Assert.False(gm.gameObject.activeSelf || InteractionController.instance.PIsBusy);
        Assert.True(BattleSystem.instance.isSafe);
    }

    // A box against a wall stays, and the cursor with it; a key opens its door; reset puts back what moved or went.
    [Fact]
    public void WallsStopBoxes_KeysOpenDoors_ResetPutsAllBack()
    {
        var box = Box(36, 0);
        // This box has a wall below it, so a push down is refused and the cursor stays at the
        // origin.
        var stuck = Box(0, -36);
        Put<Image>("Wall", panel, 0, -72, BlockL);
        var key = Put<HackKey>("Key", panel, -36, 0, 0, 30, true);
        // The door sits on the block layer like a wall, one cell past the key.
        var door = Put<Image>("Door", panel, -72, 0, BlockL);
        Set(key, "DoorToOpen", door.gameObject);
        var reset = Put<HackReset>("Reset", panel, 0, 108, 0, 0);
        reset.HackerController = hc;
        reset.ObjectsToReplace = new[] { hc.thisRectTransform, hc.movePoint, (RectTransform)box.transform, box.MovePoint };
        reset.gameObjectsToSave = new[] { box.gameObject, key.gameObject };
        var resetButton = reset.gameObject.AddComponent<Button>();
        resetButton.onClick.AddListener(reset.ResetMap);
        Open();
        // A wire at the origin takes the count from 2 to 1, which the reset must give back.
        Host.Press("Accept");
        Assert.Equal("1", hc.WireCount.text);

        Move(0, -1);
        Assert.Equal((V(0, 0), V(0, -36)), (At(hc), At(stuck)));
        // Pushing right moves the box from 36 to 72. The two steps left then bring the cursor back
        // to the origin and onto the key.
        Move(1, 0);
        Move(-1, 0);
        Move(-1, 0); // the key
        Assert.False(door.gameObject.activeSelf || key.gameObject.activeSelf);
        // With the door gone the cursor can enter its cell at -72.
        Move(-1, 0);
        Assert.Equal((V(-72, 0), V(72, 0)), (At(hc), At(box)));

        // Invoking onClick takes the place of clicking the reset button, and the frame lets the
        // reset take effect.
        resetButton.onClick.Invoke();
        Host.Frame();
        Assert.Equal((V(0, 0), V(36, 0)), (At(hc), At(box)));
        Assert.True(box.gameObject.activeSelf && key.gameObject.activeSelf && door.gameObject.activeSelf);
        Assert.Empty(hc.PlacedWires);
        Assert.Equal("2", hc.WireCount.text);
    }

    [Fact]
    public void WiresLaidFromACoreOpenTheExit()
    {
        // A core output sits at the origin, and an exit sits up-right with its WireIn on the cell
        // below it, (36, 0).
        Put<Image>("Core", panel, 0, 0, CoreL, 30, true);
        var exit = Put<HackExit>("Exit", panel, 36, 36, 0, 30, true);
        (exit.HackGameManager, exit.WireIn) = (gm, Put<RectTransform>("WireIn", panel, 36, 0, 0, 0));
        Open();
        Host.Press("Accept");
        // A wire laid on a core turns blue at once, and with no neighbours it takes sprite 0.
        Assert.Equal((Color.blue, sprites[0], "1"), (WireAt(0, 0).color, WireAt(0, 0).sprite, hc.WireCount.text));
        Host.Press("Accept"); // takes it up again
        Assert.Empty(hc.PlacedWires);
        Assert.Equal("2", hc.WireCount.text);
        Host.Frame();

        Move(1, 0);
        Host.Press("Accept");
        // A wire laid away from any core stays white.
        Assert.Equal(Color.white, WireAt(36, 0).color);
        Move(0, 1); // the exit's wire is not live yet
        Assert.True(gm.gameObject.activeSelf);
        Move(0, -1);
        Move(-1, 0);
        Host.Press("Accept");
        // Laying the origin wire joins the two, and both turn blue. The left wire takes 12
        // (neighbour on its right) and the right wire takes 13 (neighbour on its left).
        Assert.Equal((Color.blue, sprites[12]), (WireAt(0, 0).color, WireAt(0, 0).sprite));
        Assert.Equal((Color.blue, sprites[13]), (WireAt(36, 0).color, WireAt(36, 0).sprite));
        Move(0, 1);
        // The count is 0, so Accept at (0, 36) lays nothing.
        Host.Press("Accept"); // no wires left
        Assert.Equal((2, "0"), (hc.PlacedWires.Count, hc.WireCount.text));
        // Stepping onto the exit, now fed through WireIn, closes the panel and frees the player.
        Move(1, 0);
        Assert.False(gm.gameObject.activeSelf || InteractionController.instance.PIsBusy);
    }

    [Fact]
    public void FragmentsSwapByDragAndDropCarryingWhatLiesOnThem()
    {
        // Fragments are 72 units, two cells a side. a spans the cells around (18, 18) and b the
        // pair 108 to the right, while c lies below a with the other alignment.
        var a = Fragment(18, 18, Dragmove_HorVerFragment.Alignit.Horizontal);
        var b = Fragment(126, 18, Dragmove_HorVerFragment.Alignit.Horizontal);
        var c = Fragment(18, -90, Dragmove_HorVerFragment.Alignit.Vertical);
        // The wall lies on a and the box on b, so each is carried by its fragment.
        var wall = Put<Image>("Wall", panel, 36, 36, BlockL);
        var box = Box(108, 0);
        Open();
        Host.Press("Accept"); // a wire on fragment a
        var drag = new PointerEventData(EventSystem.current) { pointerDrag = a.gameObject, delta = V(100, 0) };
        a.OnBeginDrag(drag);
        a.OnDrag(drag);
        // While a is held its contents follow the drag, so the wall moves by the 100-unit delta.
        Assert.Equal(V(136, 36), (Vector2)wall.transform.position);
        Host.Press("Accept"); // refused while a fragment is held
        Assert.Single(hc.PlacedWires);
        b.OnDrop(drag);
        a.OnEndDrag(drag);
        Host.Run(0.2f);
        // Dropping on b swaps the two fragments: a moves by +108 and b by −108. What lies on each
        // moves the same way: the wall goes from 36 to 144, the wire from 0 to 108 and the box
        // from 108 to 0.
        Assert.Equal((V(126, 18), V(18, 18)), (At(a), At(b)));
        Assert.Equal((V(144, 36), V(108, 0), V(0, 0)), (At(wall), At(hc.PlacedWires[0].transform), At(box)));
        // When the drag ends, the wall is back under the panel.
        Assert.Same(panel, wall.transform.parent);
        Assert.False(gm.FragmentInMove);

        foreach (IDropHandler target in new IDropHandler[] { c, gm }) // other alignment, or the background: back in place
        {
            a.OnBeginDrag(drag);
            a.OnDrag(drag);
            target.OnDrop(drag);
            a.OnEndDrag(drag);
            // Nothing moves: a keeps its place from the swap, c stays where it was, and the wall
            // stays at 144.
            Assert.Equal((V(126, 18), V(18, -90), V(144, 36)), (At(a), At(c), At(wall)));
        }
    }

    // sides: 1 up, 2 down, 4 left, 8 right; one of each shape: alone, four ways, T, corner, straight, end.
    [Theory]
    [InlineData(0, 0)] [InlineData(15, 1)] [InlineData(7, 2)] [InlineData(10, 6)] [InlineData(12, 10)] [InlineData(8, 12)]
    public void WireSpriteFollowsItsNeighbours(int sides, int sprite)
    {
        // Traced: sides 10 is 1010 in binary, so bits 1 and 3 mean wires below and to the right, a
        // corner, sprite 6. Sides 7 means up, down and left, a T, sprite 2.
        var dirs = new[] { V(0, 36), V(0, -36), V(-36, 0), V(36, 0) };
        var ends = new[] { 14, 15, 12, 13 }; // each neighbour sees the centre on its opposite side
        // around holds the indices of the set bits, in the same order as dirs and ends.
        var around = Enumerable.Range(0, 4).Where(i => (sides >> i & 1) == 1).ToList();
        // Five wires are enough for up to four neighbours plus the centre.
        hc.Wires = 5;
        Open();
        around.ForEach(i => Lay(dirs[i].x, dirs[i].y));
        Lay(0, 0);
        Assert.Same(sprites[sprite], WireAt(0, 0).sprite);
        around.ForEach(i => Assert.Same(sprites[ends[i]], WireAt(dirs[i].x, dirs[i].y).sprite));
        Lay(0, 0); // taken up: the neighbours stand alone again
        around.ForEach(i => Assert.Same(sprites[0], WireAt(dirs[i].x, dirs[i].y).sprite));
    }

    // Cells as column*10+row, 36 units apart, a core output under cell 21; a cell laid again is taken up (-).
    [Theory]
    [InlineData(new[] { 21, 22, 23 }, "21,22,23")]
    [InlineData(new[] { 23, 22, 21 }, "21,22,23")]
    [InlineData(new[] { 21, 22, 23, -22 }, "21")]
    [InlineData(new[] { 12, 32, 21, 22 }, "12,21,22,32")]
    [InlineData(new[] { 21, 22, 12, 32, -21 }, "")]
    [InlineData(new[] { 21, 22, 12, 32, -22 }, "21")]
    public void WiresAreBlueExactlyWhileJoinedToACore(int[] steps, string blue)
    {
        // The core output at (72, 36) is cell 21.
        Put<Image>("Core", panel, 72, 36, CoreL, 30, true);
        hc.Wires = 9;
        Open();
        // A step's column and row become a position, so 23 goes to (72, 108). A negative step lays
        // again on the same cell, which takes its wire up.
        foreach (var s in steps) Lay(Math.Abs(s) / 10 * 36, Math.Abs(s) % 10 * 36);
        var cells = hc.PlacedWires.Where(w => w.GetComponent<Image>().color == Color.blue)
            .Select(w => (int)w.transform.position.x / 36 * 10 + (int)w.transform.position.y / 36).OrderBy(c => c);
        // Traced: 23 laid first still turns blue once 22 and 21 join it. Taking up 22 cuts 23 off.
        // 12 and 32 flank 22 and join through it. Taking up 21, on the core, leaves none blue, and
        // taking up the hub 22 leaves only 21.
        Assert.Equal(blue, string.Join(",", cells));
    }
}

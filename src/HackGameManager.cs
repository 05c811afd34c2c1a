/*
 * Runs a grid puzzle inside a UI panel: a hacker steps between cells 36 units apart, lays and
 * lifts wires, and board fragments can be dragged and swapped. Input from the action map goes to
 * whichever HackerController is stored in HackerControllerCurrent; that controller sets itself
 * there in its OnEnable. Accept reaches TryToPlaceWire, which calls RemoveWire first and calls
 * PlaceWire only when no wire was at that spot. Wires are found only by 2D physics overlaps at the
 * four neighbour offsets, so the colliders themselves are the board state. Each wire's sprite
 * encodes which neighbours exist, and its Image colour marks whether it links to a core cell on
 * WiresOutLayer. Fragment moves pair TakeObjects, which parents overlapping pieces to a fragment,
 * with DropObjects, which hands them back to the fragment's parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class HackGameManager : MonoBehaviour, IDropHandler
{
    /// <summary>
    /// HackerController.Update sets HackerInMove while the hacker is still sliding toward its
    /// target cell, and either flag blocks wire placement; FragmentInMove also blocks opening and
    /// closing the panel.
    /// </summary>
    public bool HackerInMove, FragmentInMove;

    public Canvas canvas;//инпут. Не трогать.

    public RENRERONewControls inputActions; //инпут. Не трогать.

    public Dragmove_HorVerFragment CurrentFragment;//текущий фрагмент, с которым работает игрок.
    public RectTransform CurrentFragment_Trans;//полностью повторяет Current Fragment, но это ссылка на компонент.
    public HackerController HackerControllerCurrent; //текущий хакер, с которым работает игрок (если их несколько. В данном случае из-за возможности дропать универсальный объект, хакер тебе не принадлежит).

    public LayerMask BoxesLayer;
    public LayerMask BlockLayer;
    public LayerMask WiresLayer;
    /// <summary>
    /// Cells on this layer are core outputs: a wire sitting on one is forced blue and starts the
    /// blue flood in ChangeWireColor.
    /// </summary>
    public LayerMask  WiresOutLayer;
    public LayerMask WiresInLayer;

    /// <summary>
    /// Radius of the wire count in ChangeWireColor's dead-end test; how many neighbours that count
    /// sees depends on this value.
    /// </summary>
    public float TestRadius;
    /// <summary>
    /// Indexed by neighbour pattern in ChangeWireSprite and PlaceWire, so it needs at least 16
    /// entries.
    /// </summary>
    public Sprite[] WireSprites;
    /// <summary>
    /// Prefab cloned for each placed wire; it needs an Image for sprite and colour and a Collider2D
    /// on WiresLayer so the probes can find it.
    /// </summary>
    public GameObject Wire;

    //Подключение функции раздачи инпута в ПНазначенные ячейки (а отрезаем мы без помощи функции входа в саму функцию раздачи инпута)
    private void OnDisable()
    {
        // Paired with OnEnable: the action map is live and BattleSystem.instance.isSafe is false
        // only while this manager is active, which OpenHacks and CloseHacks toggle.
        inputActions.MainActionMap.Disable();
        BattleSystem.instance.isSafe = true;
    }

    private void OnEnable()
    {
        // On first activation Unity runs Awake before this, so inputActions already exists here.
        inputActions.MainActionMap.Enable();
        BattleSystem.instance.isSafe = false;
    }

    //Функция раздачи инпута. Каждый ивент срабатывает в двух случаях: Когда нажата кнопка (Performed) и когда кнопка отпущена (Canceled)
    private void Awake()
    {
        // The callbacks below read HackerControllerCurrent when they fire, not when they are
        // registered, so input goes to whichever controller last stored itself there.
        inputActions = new RENRERONewControls();

        // The Vector2 is widened into the Vector3 moveNew with z = 0; HackerController.Update
        // snaps x or y to ±1 once its size reaches 0.3.
        inputActions.MainActionMap.Movement.performed += ctx => HackerControllerCurrent.moveNew = ctx.ReadValue<Vector2>(); //При зажатии кнопки движения вызывается функция, которая задает направление движения. Кнопки ВСЕГДА подаются под функции в виде векторов двумерного пространства
        inputActions.MainActionMap.Movement.canceled += ctx => HackerControllerCurrent.moveNew = Vector2.zero; //Та же самая функция, но она срабатывает при отжатии кнопки, то есть "Cancel" и она задает направлению обнуления. 
        inputActions.MainActionMap.Accept.performed += ctx => HackerControllerCurrent.TryToPlaceWire(); //При зажатии кнопки вызывается функция, которая заансивает в HackerController намерение установить/удалить проводок.
        inputActions.MainActionMap.Cancel.performed += ctx => HackerControllerCurrent.CloseHacks(); //При зажатии вызывает функцию, закрывающую хакерскую панель
    }

    //Вызов функций TryToPlaceWire из HackerController
    public void TraToPlaceWireThgrManager()
    {
        // Lets a caller holding only the manager trigger the same place-or-remove step as the
        // Accept input.
        HackerControllerCurrent.TryToPlaceWire();
    }

    //Если API позволило задеть проводок после его установки, то сменить его кольва.
    public void ChangeWireSprite(Vector3 pos, Collider2D TheWire)
    {
        // Each probe is a 0.2-radius circle one cell (36 units) away, so only a wire collider
        // covering that neighbouring cell's centre counts; diagonal cells are never probed.
        bool WireUp = false, WireDown = false, WireLeft = false, WireRight = false;
        if (Physics2D.OverlapCircle(pos + new Vector3(0, 36, 0), 0.2f, WiresLayer) != null)
        {
            WireUp = true;
        }
        if (Physics2D.OverlapCircle(pos + new Vector3(0, -36, 0), 0.2f, WiresLayer) != null)
        {
            WireDown = true;
        }
        if (Physics2D.OverlapCircle(pos + new Vector3(-36, 0, 0), 0.2f, WiresLayer) != null)
        {
            WireLeft = true;
        }
        if (Physics2D.OverlapCircle(pos + new Vector3(36, 0, 0), 0.2f, WiresLayer) != null)
        {
            WireRight = true;
        }

        // Table by connected sides: 0 none, 1 all four, 2–5 three sides (missing right, left,
        // down, up), 6–9 corners (down-right, down-left, up-right, up-left), 10 left-right, 11
        // up-down, 12–15 one side (right, left, down, up). Example: neighbours above and to the
        // right only give WireSprites[8].
        if (!WireUp && !WireDown && !WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[0];
        }
        else if (WireUp && WireDown && WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[1];
        }
        else if (WireUp && WireDown && WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[2];
        }
        else if (WireUp && WireDown && !WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[3];
        }
        else if (WireUp && !WireDown && WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[4];
        }
        else if (!WireUp && WireDown && WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[5];
        }
        else if (!WireUp && WireDown && !WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[6];
        }
        else if(!WireUp && WireDown && WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[7];
        }
        else if (WireUp && !WireDown && !WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[8];
        }
        else if (WireUp && !WireDown && WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[9];
        }
        else if (!WireUp && !WireDown && WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[10];
        }
        else if (WireUp && WireDown && !WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[11];
        }
        else if (!WireUp && !WireDown && !WireLeft && WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[12];
        }
        else if (!WireUp && !WireDown && WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[13];
        }
        else if (!WireUp && WireDown && !WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[14];
        }
        else if (WireUp && !WireDown && !WireLeft && !WireRight)
        {
            TheWire.GetComponent<Image>().sprite = WireSprites[15];
        }
        else
        {
            Debug.Log("Bruh");
        }
    }

    //Если нужно смениьть цвет у проводка
    public void ChangeWireColor(Collider2D TheWire, Color color, bool FromCore = false)
    {
        Debug.Log("colored");
        Image ThisWires = TheWire.GetComponent<Image>();
        // CoreConnection tells whether this wire itself sits on a core cell.
        Collider2D CoreConnection = Physics2D.OverlapCircle(TheWire.transform.position, 0.2f, WiresOutLayer);
        
        // Three cases follow: a non-blue colour reaching a core wire becomes a blue flood from
        // that core, a differing colour is applied and spread, and a colour that already matches
        // ends the walk unless the wire is on a core.
        if (CoreConnection != null && color != Color.blue && FromCore == false)
        {
            color = Color.blue;
            ThisWires.color = color;
            // FromCore = true makes the nested call skip this branch and, since the colour already
            // matches and a core is present, fall through to spreading blue outward instead of
            // stopping.
            ChangeWireColor(TheWire.GetComponent<Collider2D>(), Color.blue, true);
            Debug.Log("Blued from Core");
            return;
        }
        else if (ThisWires.color != color)
        {
            ThisWires.color = color;
        }
        else if (CoreConnection == null)
        {
            // A wire already in the target colour serves as the visited mark that ends the
            // recursion away from cores.
            return;
        }

        Vector3 ThisCurrentWiresPos = TheWire.transform.position;
        // OverlapCircleAll also returns this wire's own collider, hence the minus one: a blue wire
        // off any core with at most one other wire inside TestRadius ends the blue walk here.
        if (Physics2D.OverlapCircleAll(ThisCurrentWiresPos, TestRadius, WiresLayer).Length - 1 <= 1 && CoreConnection == null && color == Color.blue)
        {
            return;
        }
        // Every neighbour of another colour is visited, so all branches change; a white walk stops
        // once it reached a core, whose blue flood has already recoloured this wire.
        Collider2D CurrentTestCollider = Physics2D.OverlapCircle(ThisCurrentWiresPos + new Vector3(0, 36, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null && GetWireColor(CurrentTestCollider) != color)
        {
            ChangeWireColor(CurrentTestCollider, color);
            if (ThisWires.color != color) return;
        }
        CurrentTestCollider = Physics2D.OverlapCircle(ThisCurrentWiresPos + new Vector3(0, -36, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null && GetWireColor(CurrentTestCollider) != color)
        {
            ChangeWireColor(CurrentTestCollider, color);
            if (ThisWires.color != color) return;
        }
        CurrentTestCollider = Physics2D.OverlapCircle(ThisCurrentWiresPos + new Vector3(-36, 0, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null && GetWireColor(CurrentTestCollider) != color)
        {
            ChangeWireColor(CurrentTestCollider, color);
            if (ThisWires.color != color) return;
        }
        CurrentTestCollider = Physics2D.OverlapCircle(ThisCurrentWiresPos + new Vector3(36, 0, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null && GetWireColor(CurrentTestCollider) != color)
        {
            ChangeWireColor(CurrentTestCollider, color);
            if (ThisWires.color != color) return;
        }
    }

    //Нужно для того,чтобы проверить соседние проводки на их цвет.
    public Color GetWireColor(Collider2D TheWire)
    {
        // A wire's colour state is held only in its Image colour, with no separate field, so this
        // value is what ChangeWireColor compares.
        return TheWire.GetComponent<Image>().color;
    }

    /// <summary>
    /// Диструктор. Удаляет проводок, если он, конечно, есть. 
    /// </summary>
    /// <param name="pos">Позиция к которой мы прилагаем проводок. например: transform.position</param>

    public bool RemoveWire(Vector3 pos)
    {
        // Only a wire covering pos itself counts; false tells TryToPlaceWire the cell was empty,
        // so it places a wire instead.
        Collider2D Wire = Physics2D.OverlapCircle(pos, 0.2f, WiresLayer);
        if (Wire == null)
        {
            return false;
        }

        // Taking it out of PlacedWires keeps RemoveAllWires from destroying it again and refunding
        // a second wire.
        HackerControllerCurrent.PlacedWires.Remove(Wire.gameObject);
        // Destroy is deferred to end of frame, so the collider is switched off first: the neighbour
        // probes below must not find the removed wire.
        Wire.enabled = false;
        Destroy(Wire.gameObject);

        // Each surviving neighbour loses a side, so its sprite is recomputed, then its segment is
        // flooded white; a segment still linked to a core turns blue again. Example: core wire W1,
        // then W2, W3, W4 in a row; removing W3 whitens W2, whose walk reaches W1 on the core,
        // which floods blue back into W2, while W4 stays white.
        Collider2D CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(0, 36, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null)
        {
            ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
            ChangeWireColor(CurrentTestCollider, Color.white);
        }
        CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(0, -36, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null)
        {
            ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
            ChangeWireColor(CurrentTestCollider, Color.white);
        }
        CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(-36, 0, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null)
        {
            ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
            ChangeWireColor(CurrentTestCollider, Color.white);
        }
        CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(36, 0, 0), 0.2f, WiresLayer);
        if (CurrentTestCollider != null)
        {
            ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
            ChangeWireColor(CurrentTestCollider, Color.white);
        }
        // Returns the wire to the hacker's stock; TryToPlaceWire refreshes the WireCount text
        // afterwards.
        HackerControllerCurrent.Wires++;
        return true;
    }


    /// <summary>
    /// Конструктор. Он устанавливает проводок при вводе нужных данных.
    /// </summary>
    /// <param name="pos">позиция к которой мы прилагаем проводок. например: transform.position</param>
    /// <param name="fastcheck">Определяет то, нужно ли при установке смотреть на окружающие проводки, чтобы они 
    /// автоматтически изменились на выбранный спрайт.</param>

    public bool PlaceWire(Vector3 pos, bool fastcheck)
    {
        Debug.Log(Physics2D.OverlapCircleAll(pos, TestRadius, WiresLayer).Length);
        // One wire per cell: an occupied cell returns false without spending a wire.
        if (Physics2D.OverlapCircle(pos, 0.2f, WiresLayer) != null)
        {
            return false;
        }

        Collider2D CurrentWiresCollider;

        // Parented under the hacker's parent, the same object CloseHacks deactivates, so placed
        // wires hide with the panel.
        GameObject WireCurrent = Instantiate(Wire, pos, new Quaternion(), HackerControllerCurrent.transform.parent.transform);
        HackerControllerCurrent.PlacedWires.Add(WireCurrent);
        CurrentWiresCollider = WireCurrent.GetComponent<Collider2D>();

        // A wire laid on a core cell turns blue, and the flood at once reaches wires already
        // touching it.
        if (Physics2D.OverlapCircle(pos, 0.2f, WiresOutLayer) != null)
        {
            ChangeWireColor(WireCurrent.GetComponent<Collider2D>(), Color.blue);
            Debug.Log("Blued from Core");
        }
        // UI children draw in sibling order, so index 2 fixes which siblings of the panel draw
        // over the new wire.
        WireCurrent.transform.SetSiblingIndex(2);

        bool WireUp = false, WireDown = false, WireLeft = false, WireRight = false;
        if (fastcheck)
        {
            Debug.LogError("UNUSED THING USED");
            if (Physics2D.OverlapCircle(pos + new Vector3(0, 36, 0), 0.2f, WiresLayer) != null)
            {
                WireUp = true;
            }
            if (Physics2D.OverlapCircle(pos + new Vector3(0, -36, 0), 0.2f, WiresLayer) != null)
            {
                WireDown = true;
            }
            if (Physics2D.OverlapCircle(pos + new Vector3(-36, 0, 0), 0.2f, WiresLayer) != null)
            {
                WireLeft = true;
            }
            if (Physics2D.OverlapCircle(pos + new Vector3(36, 0, 0), 0.2f, WiresLayer) != null)
            {
                WireRight = true;
            }
        }
        else
        {
            Collider2D CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(0, 36, 0), 0.2f, WiresLayer);
            // Guard so the new wire takes the blue flood at most once, from the first blue
            // neighbour in the order up, down, left, right; that flood then also turns blue any
            // white segment the new wire joins.
            bool IsSetWireBlue = true;
            if (CurrentTestCollider != null)
            {
                if (IsSetWireBlue && GetWireColor(CurrentTestCollider) == Color.blue)
                {
                    ChangeWireColor(CurrentWiresCollider, Color.blue);
                    IsSetWireBlue = false;
                }

                // This neighbour gains a side toward the new wire, so its sprite is recomputed.
                ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
                WireUp = true;
            }
            CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(0, -36, 0), 0.2f, WiresLayer);
            if (CurrentTestCollider != null)
            {
                if (IsSetWireBlue && GetWireColor(CurrentTestCollider) == Color.blue)
                {
                    ChangeWireColor(CurrentWiresCollider, Color.blue);
                    IsSetWireBlue = false;
                }
                ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
                WireDown = true;
            }
            CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(-36, 0, 0), 0.2f, WiresLayer);
            if (CurrentTestCollider != null)
            {
                if (IsSetWireBlue && GetWireColor(CurrentTestCollider) == Color.blue)
                {
                    ChangeWireColor(CurrentWiresCollider, Color.blue);
                    IsSetWireBlue = false;
                }
                ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
                WireLeft = true;
            }
            CurrentTestCollider = Physics2D.OverlapCircle(pos + new Vector3(36, 0, 0), 0.2f, WiresLayer);
            if (CurrentTestCollider != null)
            {
                if (IsSetWireBlue && GetWireColor(CurrentTestCollider) == Color.blue)
                {
                    ChangeWireColor(CurrentWiresCollider, Color.blue);
                    IsSetWireBlue = false;
                }
                ChangeWireSprite(CurrentTestCollider.transform.position, CurrentTestCollider);
                WireRight = true;
            }
        }

        // Same neighbour-to-sprite table as ChangeWireSprite, applied to the new wire from the
        // flags gathered above.
        if (!WireUp && !WireDown && !WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[0];
        }
        else if (WireUp && WireDown && WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[1];
        }
        else if (WireUp && WireDown && WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[2];
        }
        else if (WireUp && WireDown && !WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[3];
        }
        else if (WireUp && !WireDown && WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[4];
        }
        else if (!WireUp && WireDown && WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[5];
        }
        else if (!WireUp && WireDown && !WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[6];
        }
        else if (!WireUp && WireDown && WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[7];
        }
        else if (WireUp && !WireDown && !WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[8];
        }
        else if (WireUp && !WireDown && WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[9];
        }
        else if (!WireUp && !WireDown && WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[10];
        }
        else if (WireUp && WireDown && !WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[11];
        }
        else if (!WireUp && !WireDown && !WireLeft && WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[12];
        }
        else if (!WireUp && !WireDown && WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[13];
        }
        else if (!WireUp && WireDown && !WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[14];
        }
        else if (WireUp && !WireDown && !WireLeft && !WireRight)
        {
            WireCurrent.GetComponent<Image>().sprite = WireSprites[15];
        }
        else
        {
            Debug.Log("Bruh");
        }
        // Spends one wire; TryToPlaceWire calls this only while Wires is at least 1, then updates
        // the count text.
        HackerControllerCurrent.Wires--;
        return true;
    }

    //Главное! А вместе с ним апи подгоняет ивенты, связанные с дропом фрагметнов.
    public void OnDrop(PointerEventData eventData)
    {
        // A drop here never swaps: the dragged fragment returns to its stored cell and lets go of
        // what it carried.
        Debug.Log("DropMAIN");
        CurrentFragment_Trans.anchoredPosition = CurrentFragment.CurrentPosition;//Возвращает фрагмент на место, которое перед этим хранилось в Current Fragment 
        DropObjects(CurrentFragment);//Высвобождает объекты, которые до этого взяли в руки.
    }


    /// <summary>
    /// Вызывает высвоболждение объекты.
    /// </summary>
    /// <param name="dragmove_HorVerFragment">
    /// Фрагмент из которого нужно высвободить объекты
    /// </param>
    public void DropObjects(Dragmove_HorVerFragment dragmove_HorVerFragment)
    {
        // Hands every collected collider to the fragment's parent; SetParent keeps world position,
        // so carried pieces stay where they were moved but no longer follow the fragment.
        foreach (Collider2D collider in dragmove_HorVerFragment.collider2s)
        {
            collider.transform.SetParent(dragmove_HorVerFragment.transform.parent.transform);
        }
    }

    /// <summary>
    /// Переносит все объекты из собираемого корпуса в фрагмент.
    /// </summary>
    /// <param name="dragmove_HorVerFragment">Фрагмент, в котором будут храниться объекты</param>
    public void TakeObjects(Dragmove_HorVerFragment dragmove_HorVerFragment)
    {
        // Fills collider2s with everything overlapping the fragment's collider, then adopts only
        // direct siblings of the fragment that are not tagged dragmove_fragment, StickPart or
        // GameController, so pieces under another parent stay where they are.
        dragmove_HorVerFragment.myCollider2D.OverlapCollider(new ContactFilter2D(), dragmove_HorVerFragment.collider2s);

        foreach (Collider2D collider in dragmove_HorVerFragment.collider2s)
        {
            Debug.Log(collider.gameObject.name);
            if (!collider.CompareTag("dragmove_fragment") && !collider.CompareTag("StickPart") && !collider.CompareTag("GameController") && collider.transform.parent == dragmove_HorVerFragment.transform.parent.transform)
            {
                collider.transform.SetParent(dragmove_HorVerFragment.transform);
            }
        }
    }

    /// <summary>
    /// Одна из ключевых функций. И RectTransform как собственная ссылка НУЖЕН.
    /// </summary>
    /// <param name="switching_fragment">Фрагмент, которым игрок владеет</param>
    /// <param name="switching_fragment_Trans">RectTransform для switching_fragment</param>

    public void SwapPositionsOfFragments(Dragmove_HorVerFragment switching_fragment, RectTransform switching_fragment_Trans)
    {
        // Fragments trade places only when their AlignitIT values match; otherwise the dragged one
        // snaps back and lets go, as in OnDrop.
        if (CurrentFragment.AlignitIT != switching_fragment.AlignitIT)//Проверка, нужна она или нет.
        {
            CurrentFragment_Trans.anchoredPosition = CurrentFragment.CurrentPosition;
            DropObjects(CurrentFragment);
            return;
        }


        CurrentFragment_Trans.anchoredPosition = CurrentFragment.CurrentPosition;


        // Targets come from the stored CurrentPosition fields, which hold each fragment's settled
        // cell.
        Vector3 SwitchPosFirst = CurrentFragment.CurrentPosition, SwitchPosSecond = switching_fragment.CurrentPosition;


        // Must run before the move, so pieces lying on the target fragment become its children and
        // travel with it.
        TakeObjects(switching_fragment);//Взял.


        CurrentFragment_Trans.anchoredPosition3D = SwitchPosSecond;//0, переключаем их обратно
        switching_fragment_Trans.anchoredPosition = SwitchPosFirst;//1


        // The stored positions are swapped as well, so a later snap-back or swap starts from the
        // new cells.
        CurrentFragment.CurrentPosition = SwitchPosSecond;//2,переключаем переменные которые у нас хранят позицию, чтобы потом вызывать 0 и 1
        switching_fragment.CurrentPosition = SwitchPosFirst;//3


        // Releasing both last returns the carried pieces to each fragment's parent at their new
        // places; CurrentFragment lets go of whatever its collider2s holds.
        DropObjects(CurrentFragment);
        DropObjects(switching_fragment);
    }
}

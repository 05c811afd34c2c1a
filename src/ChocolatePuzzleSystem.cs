/*
 * Forwards four on-screen button presses to static events that any listener can join, and toggles
 * its own panel. Chocolate_piece_grid attaches its rotate, confirm and close handlers to these
 * events while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChocolatePuzzleSystem : MonoBehaviour
{
    public Button BtnRotatePoz;
    public Button BtnRotateNeg;
    public Button BtnConf;
    public Button BtnClose;

    private bool ActivityAtStart;

    public delegate void Chocolate_Puzzle_EventHanler();
    public static event Chocolate_Puzzle_EventHanler RotatePoz;
    public static event Chocolate_Puzzle_EventHanler RotateNeg;
    public static event Chocolate_Puzzle_EventHanler Conf;
    public static event Chocolate_Puzzle_EventHanler CClose;
    // Start is called before the first frame update
    void Start()
    {
        // Each Invoke is bound to the delegate the event holds at this moment, so handlers added
        // or removed later do not change what the buttons call.
        BtnRotatePoz.onClick.AddListener(RotatePoz.Invoke);
        BtnRotateNeg.onClick.AddListener(RotateNeg.Invoke);
        BtnConf.onClick.AddListener(Conf.Invoke);
        BtnClose.onClick.AddListener(CClose.Invoke);
    }
    public void ChangeButtons(Chocolate_piece_grid chocolate_Piece_Grid)
    {

    }
    public void OpenClosePuzzle()
    {
        if (InteractionController.instance.PIsBusy && !gameObject.activeSelf)
        {
            return;
        }
        ActivityAtStart = !ActivityAtStart;
        gameObject.SetActive(ActivityAtStart);
    }
}

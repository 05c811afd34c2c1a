/*
 * Moves a puzzle box in 36-unit steps by shifting a target point, MovePoint, after checking for
 * blocks. Update then glides the box toward that target at speed units per second.
 */
using UnityEngine;

public class HackBox : MonoBehaviour
{
    public RectTransform MovePoint;
    public RectTransform ThisRectTransform;
    public HackGameManager hackGameManager;
    public float speed;
    void Start()
    {
        ThisRectTransform = GetComponent<RectTransform>();
    }
    public bool MoveTheBox(float Xmove = 0, float Ymove = 0)
    {
        // Inputs of size 0.6 or more snap to a full step; smaller ones are used as they are, so
        // 0.3 moves the target 10.8.
        if (Xmove >= 0.6f)
        {
            Xmove = 1;
        }
        else if (Xmove <= -0.6f)
        {
            Xmove = -1;
        }
        if (Ymove >= 0.6f)
        {
            Ymove = 1;
        }
        else if(Ymove <= -0.6f)
        {
            Ymove = -1;
        }

        // A block on either axis refuses the whole move, resets the target to the box's current
        // place and returns false.
        if (Physics2D.OverlapCircle(MovePoint.position + new Vector3(0, Ymove * 36, 0), .2f, hackGameManager.BlockLayer) ||
            Physics2D.OverlapCircle(MovePoint.position + new Vector3(Xmove * 36, 0, 0), .2f, hackGameManager.BlockLayer))
        {
            MovePoint.anchoredPosition3D = ThisRectTransform.anchoredPosition3D;
            return false;
        }
        MovePoint.anchoredPosition3D = new Vector3(Xmove * 36 + MovePoint.anchoredPosition3D.x, Ymove * 36 + MovePoint.anchoredPosition3D.y, 0);
        return true;
    }
    void Update()
    {
        ThisRectTransform.anchoredPosition3D = Vector3.MoveTowards(ThisRectTransform.anchoredPosition3D, MovePoint.anchoredPosition3D, speed * Time.deltaTime);
    }
}

using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Grid cursor. movePoint is the target cell; the visible cursor glides toward it and new steps are
/// read only once it arrives.
/// </summary>
public class HackerController : MonoBehaviour
{
    [SerializeField] public float speed;

    public RectTransform movePoint, thisRectTransform;//Изначально реализовывалось через разные точки. Вообще, у API много разных полезных штук, на них не забиться. Ссылки на актуальный и точку, куда нужно перейти.
    
    public Vector3 moveNew;//Все идет через вектора трехмерного пространства, у которых реализовано дробное значение (Это нужно, чтобы определять место джойстика и руки на экране. Мы используем только клавиатуру и геймпад, поэтому считаем крестовины геймпада самостоятельно). Изменяется через функции инпута.

    public RectTransform InteractedBox; //Выбранный бокс.

    public int Wires; //Количество доступных проводков.

    public HackGameManager hackGameManager; //Собственная ссылка. 
    public Text WireCount; //Отрисовывает количество проводков каждое изменение.
    public List<GameObject> PlacedWires; // Храним в себе все проводки, чтобы обнулить их все одной строчкой из диструктора

    public LayerMask BlockLayer,HolesLayer, BoxesLayer;

    /// <summary>
    /// Enabling a controller makes it the manager's current one, so input is routed to whichever
    /// controller was enabled last.
    /// </summary>
    private void OnEnable()
    {
        WireCount.text = Wires.ToString();
        InteractionController.instance.PIsBusy = true;
        hackGameManager.HackerControllerCurrent = this; //Собственная ссылка
    }

    //Закрывает панель хакера, если у игрока не находится фрагмент в руках
    public void CloseHacks()
    {
        if (hackGameManager.FragmentInMove)
        {
            return;
        }
        transform.parent.gameObject.SetActive(false);
        hackGameManager.gameObject.SetActive(false);
        InteractionController.instance.PIsBusy = false;
    }

    //Вызывает панель хакера, если у игрока не находится фрагмент в руках.
    public void OpenHacks()
    {
        if (hackGameManager.FragmentInMove)
        {
            return;
        }
        transform.parent.gameObject.SetActive(true);
        hackGameManager.gameObject.SetActive(true);
    }

    //Диструктор всех проводков.
    public void RemoveAllWires()
    {
        foreach (GameObject wire in PlacedWires)
        {
            Destroy(wire);
            // Every destroyed wire returns one to the stock, matching the decrement in PlaceWire.
            Wires++;
        }
        PlacedWires.Clear();

        WireCount.text = Wires.ToString();
    }

    //Взаимодействует с hackGameManager
    public void TryToPlaceWire()
    {
        if (hackGameManager.FragmentInMove || hackGameManager.HackerInMove)
        {
            return;
        }
        if (hackGameManager.RemoveWire(transform.position))
        {
            WireCount.text = Wires.ToString();
        }
        else if (Wires >= 1)
        {
            if (hackGameManager.PlaceWire(transform.position, false))
            {
                WireCount.text = Wires.ToString();
            }
        }
    }

    void UpdateWireCount() { }

    private void Update()
    {
        thisRectTransform.anchoredPosition3D = Vector3.MoveTowards(thisRectTransform.anchoredPosition3D, movePoint.anchoredPosition3D, speed * Time.deltaTime);
        //Определяет направление, куда играку нужно стремиться. Какая точка, какое у тебя сейчас движение, какую скорость сгенерировало аргументом движение"

        if (Vector3.Distance(thisRectTransform.anchoredPosition3D, movePoint.anchoredPosition3D) <= .5f && !hackGameManager.FragmentInMove )
        {
            hackGameManager.HackerInMove = false;

            //Направление по оси Х
            if (Mathf.Abs(moveNew.x) >= 0.3f)
            {
                if (moveNew.x > 0) { moveNew.x = 1; } else if (moveNew.x < 0) { moveNew.x = -1; }
                Collider2D box = Physics2D.OverlapCircle(transform.position + new Vector3(moveNew.x * 36, 0, 0), 1.2f, BoxesLayer); //Слои! На2D объектах неообходимо использовать слои для проверки на объект. Проверка по координатам долбит комп. 
                if (box != null)
                {
                    if (box.CompareTag("Box"))
                    {
                        // If a box is in the way and cannot be pushed, the step is cancelled for
                        // this frame.
                        if (!box.GetComponent<HackBox>().MoveTheBox(moveNew.x, 0))
                        {
                            return;
                        }
                    }
                }

                // Holes are probed with radius 24 against 1.2 for blocks, so a hole even partly
                // over the target cell blocks the step.
                if (!Physics2D.OverlapCircle(transform.position + new Vector3(moveNew.x * 36, 0, 0), 1.2f, BlockLayer) && !Physics2D.OverlapCircle(transform.position + new Vector3(moveNew.x * 36, 0, 0), 24, HolesLayer))
                {
                    movePoint.anchoredPosition3D += new Vector3(moveNew.x * 36, 0, 0); //По сути сдвигает точку на расстояние в 1 ячейку из 4.5 по оси...

                }
            }
            //Direction Y
            else if (Mathf.Abs(moveNew.y) >= 0.3f)
            {
                if (moveNew.y > 0) { moveNew.y = 1; } else if (moveNew.y < 0) { moveNew.y = -1; }

                Collider2D box = Physics2D.OverlapCircle(transform.position + new Vector3(0, moveNew.y * 36, 0), 1.2f, BoxesLayer);
                if (box != null)
                {
                    if (box.CompareTag("Box"))
                    {
                        if (!box.GetComponent<HackBox>().MoveTheBox(0, moveNew.y))
                        {
                            return;
                        }
                    }
                }

                if (!Physics2D.OverlapCircle(transform.position + new Vector3(0, moveNew.y * 36, 0), 1.2f, BlockLayer) && !Physics2D.OverlapCircle(transform.position + new Vector3(0, moveNew.y * 36, 0), 24, HolesLayer))
                {
                    movePoint.anchoredPosition3D += new Vector3(0, moveNew.y * 36, 0);
                }
            }
        }
        else
        {
            hackGameManager.HackerInMove = true;
        }
    }
}

/*
 * Moves a UI projectile toward the player's heart every frame, turning it to face the heart, and
 * deals damage on contact. Awake stores the canvas scale factor and the starting anchored
 * position, and OnEnable puts the object back there each time it is enabled again. Speed is
 * multiplied by the scale factor so travel keeps pace with canvas scaling. A hit swaps to the
 * second sprite, applies damage and refreshes the health text, and leaving swaps back.
 */
using UnityEngine;
using UnityEngine.UI;

public class AimFollow_heart : damage_on_heart
{
    public float scaleFactor;
    public int speed;
    public Transform playerHeart; // Целевой объект
    Vector2 StartPos;
    Rigidbody2D rb;
    public Sprite paw2;
    public Sprite paw1;
    Image pawImage;
    RectTransform thisrect;

    protected override void Awake()
    {
        scaleFactor = BattleSystem.instance.GetComponent<Canvas>().scaleFactor;
        thisrect = GetComponent<RectTransform>();
        StartPos = thisrect.anchoredPosition;
    }
    protected override void OnEnable() //Открытие файрбола из пула
    {
        base.OnEnable();
        thisrect.anchoredPosition=StartPos;
    }

    private void Start()
    {
        pawImage = GetComponent<Image>();
        rb = GetComponent<Rigidbody2D>();
        // paw1 is overwritten with whatever sprite the Image shows at start, replacing any
        // inspector value.
        paw1=pawImage.sprite;
    }
    void Update()
    {
        // Вычисление направления к игроку
        Vector2 direction = playerHeart.position - transform.position;
        // Вычисление угла в градусах и установка поворота
        float angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0,0,angle);
        // Перемещение объекта в сторону цели
        transform.position = Vector2.MoveTowards(transform.position, playerHeart.position, speed*scaleFactor * Time.deltaTime);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Skipped while the heart's damageANIM flag is set, so contact in that state deals no
        // damage.
        if (collision.CompareTag("heart") && !BattleSystem.instance.heart.damageANIM)
        {
            BattleSystem.instance.heart.DamageAnimation();
            Debug.Log(name + " Triggered");
            pawImage.sprite = paw2;
            InventoryController.instance.GetDamage(damage);
            BattleSystem.instance.UpdateAttacked();
        }
    }
    /// <summary>
    /// Only the heart leaving switches back to the first paw sprite.
    /// </summary>
    void OnTriggerExit2D(Collider2D collision) { if (collision.CompareTag("heart")) pawImage.sprite = paw1; }
}

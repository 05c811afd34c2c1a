/*
 * A falling hazard for the battle box. Each time it is enabled it picks a random column and fall
 * speed, then waits until Fall is called before moving straight down. When it drops below the box
 * or touches a collider, it deactivates itself and schedules Redrop to reactivate it, which runs
 * OnEnable again with a new column. Contact handling runs through the damage_on_heart base before
 * that.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropBlob_Bullet : damage_on_heart
{
    public int fall_speed;
    private float scaleFactor;

    [SerializeField]
    private bool fall;
    public Vector2 StartPos;
    private RectTransform rectTransform;
    public float Y;

    protected override void Awake()
	{
		StartPos = GetComponent<RectTransform>().anchoredPosition;
        // This is cached in Awake because OnEnable, which runs straight after Awake on first
        // activation, writes through it.
        rectTransform = GetComponent<RectTransform>();

        base.Awake();
	}
    void Start()
    {
        scaleFactor = BattleSystem.instance.GetComponent<Canvas>().scaleFactor;
    }
    void OnDisable()
    {
        // Clearing the flag means a re-enabled blob stays at its start point until Fall is called
        // again.
        fall = false;
    }
    public void Fall()
    {
        fall = true;
    }
    protected override void OnEnable()
    {

        base.OnEnable();
        // The integer Random.Range excludes its upper bound, so x is one of nine columns from -120
        // to 120 in steps of 30, and y is always 132.
        StartPos = new(Random.Range(-4, 5) * 30, 132);
        // The speed is 14, 15, 16 or 17.
        fall_speed = Random.Range(14, 18);
        rectTransform.anchoredPosition = StartPos;
    }

    // Update is called once per frame
    void Update()
    {
        if (fall == false)
            return;
        // Multiplying by the canvas scaleFactor keeps the fall rate steady in canvas units at any
        // screen resolution.
        transform.position = Vector2.MoveTowards(transform.position, new Vector2(transform.position.x, 0), fall_speed * scaleFactor * 10 * Time.deltaTime);

        if (rectTransform.anchoredPosition.y < -170)
        {
            gameObject.SetActive(false);
            // The delay is 1, 2 or 3 whole seconds.
            Invoke("Redrop", Random.Range(1, 4));
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        gameObject.SetActive(false);
        Invoke("Redrop", Random.Range(1, 4));
    }
    void Redrop()
    {
        gameObject.SetActive(true);
    }
}

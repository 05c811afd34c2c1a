/*
 * The player-controlled heart in the battle box. Movement input is stored when performed and
 * zeroed when cancelled, and FixedUpdate moves the Rigidbody2D along that direction, scaled by the
 * canvas scaleFactor. Every enable recentres the heart, reloads the invulnerability time from the
 * first hero and turns input on; OnDisable turns input off. DamageAnimation sets the damaged state
 * and clears it after that time.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class HeartInBattleScript : MonoBehaviour
{
	public float speed;
    public float Invulnerability_time;
    public bool damageANIM;
    private Vector2 moveVelocity;
    private Rigidbody2D rbh;
    private Animator animator;
    private RectTransform rectTransform;

    private SXSNewControls inputActions;
    private Vector2 moveNew;
    private float scaleFactor;

    void Start()
    {
        scaleFactor = BattleSystem.instance.GetComponent<Canvas>().scaleFactor;
        Debug.Log("start2");
        rbh = GetComponent<Rigidbody2D>();
    }
    private void Awake()
    {
        // The input actions are created in Awake because OnEnable, which runs next, enables them.
        inputActions = new();
        inputActions.MainActionMap.Movement.performed += ctx => { moveNew = ctx.ReadValue<Vector2>(); };
        // Without zeroing, the heart would keep drifting in the last direction after the stick is
        // released.
        inputActions.MainActionMap.Movement.canceled += ctx => { moveNew = Vector2.zero; };
        inputActions.MainActionMap.Enable();
        animator = GetComponent<Animator>();
        rectTransform = GetComponent<RectTransform>(); 
    }
    public void DamageAnimation()
    {
        damageANIM = true;
        
        animator.SetBool("damaged",true);
        // A second call while the state is already active schedules another end without cancelling
        // the first.
        Invoke("DamageAnimationEnd", Invulnerability_time);
    }
    protected void DamageAnimationEnd()
    {
        damageANIM = false;
        animator.SetBool("damaged", false);
    }
    public void OnEnable()
	{
        // Reading this on each enable picks up any change to the hero's stat.
        Invulnerability_time = BattleSystem.instance.SashleyUnits[0].heroSinv;
        rectTransform.anchoredPosition = new();
        
        inputActions.MainActionMap.Enable();
	}
    private void OnDisable()
    {
        inputActions.MainActionMap.Disable();
    }
    private void FixedUpdate()
    {
        // Normalizing means a diagonal such as (1,1) moves at the same speed as a straight
        // direction.
        rbh.MovePosition(rbh.position + moveNew.normalized * speed * scaleFactor * Time.fixedDeltaTime);
    } 
}

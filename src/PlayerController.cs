/*
 * Moves the player's Rigidbody2D from the new input system's movement value and drives the walk
 * animator. Start binds callbacks that store the latest stick or key vector in moveNew and adjust
 * speed from the ChangeSpeed action. Update feeds the animator, and FixedUpdate snaps the input to
 * eight directions and moves the body. Both stop while the InteractionController on the same
 * GameObject reports PIsBusy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    public List<Follower_Script> Followers = new List<Follower_Script>();
    public float speed;

    private InteractionController interact_contrl;

    public Vector2 moveVelocity;
    public Vector2 moveNew;
    public SXSNewControls inputActions;

    private Rigidbody2D rb;

    public Animator animator;

    void Start()
    {
        Debug.Log(System.DateTime.Now);
        rb = GetComponent<Rigidbody2D>();
        // InteractionController has to be on the same GameObject, because CanMove reads its
        // PIsBusy flag every frame.
        interact_contrl = GetComponent<InteractionController>();
        inputActions = new SXSNewControls();
        inputActions.Enable();
        inputActions.MainActionMap.Enable();
        inputActions.MainActionMap.Movement.performed += ctx => moveNew = ctx.ReadValue<Vector2>();
        inputActions.MainActionMap.ChangeSpeed.started += ctx => ChangeSpeed(ctx.ReadValue<float>());
        // Releasing the speed action always restores a speed of 1.6, whatever value was set while
        // it was held.
        inputActions.MainActionMap.ChangeSpeed.canceled += ctx => ChangeSpeed(1.6f);
        inputActions.MainActionMap.Movement.canceled += ctx => moveNew = Vector2.zero;
    }

    private void OnDestroy()
    {
        inputActions.Disable();
    }

    private void Update()
    {
        if (!CanMove())
            return;
        if (moveNew != Vector2.zero)
        {
            animator.SetFloat("Horizontal", moveNew.x);
            animator.SetFloat("Vertical", moveNew.y);
        }
        moveVelocity = moveNew.normalized * speed;
        // sqrMagnitude of a normalized vector times speed, divided by speed, equals speed while
        // there is input and 0 without it, so the animator gets the current speed or 0.
        animator.SetFloat("speed", moveVelocity.sqrMagnitude / speed);
    }
    
    private void ChangeSpeed(float f)
    {
        // Any action value below 0.9 becomes 0.8; an input of 0.5, for example, gives a speed of
        // 0.8.
        if (f < 0.9f)
            f = 0.8f;
        speed = f;
    }

    public void ChangeFollowersSpeed(float f)
    {
        foreach (Follower_Script follower in Followers)
        {
            follower.speed = f;
        }
    }

    public bool CanMove()
    {
        if (interact_contrl.PIsBusy)
        {
            // Zeroing the animator speed here stops the walk animation as soon as the player
            // becomes busy, even though Update returns early.
            animator.SetFloat("speed", 0);
            return false;
        }
        return true;
    }

    void FixedUpdate()
    {
        if (!CanMove() || moveNew == Vector2.zero)
        {
            return;
        }

        Vector2 movement = Vector2.zero;

        // Both axes above 0.4 count as diagonal, and each is set to ±0.7 so the diagonal length
        // stays close to 1. Example: (0.6, −0.5) becomes (0.7, −0.7).
        if (Mathf.Abs(moveNew.x) > 0.4f && Mathf.Abs(moveNew.y) > 0.4f)
        {
            if (moveNew.x > 0)
                movement.x = 0.7f;
            else
                movement.x = -0.7f;

            if (moveNew.y > 0)
                movement.y = 0.7f;
            else
                movement.y = -0.7f;
        }
        else if (Mathf.Abs(moveNew.x) > Mathf.Abs(moveNew.y))
        {
            if (moveNew.x > 0)
                movement.x = 1;
            else
                movement.x = -1;
        }
        else if (Mathf.Abs(moveNew.y) > Mathf.Abs(moveNew.x))
        {
            if (moveNew.y > 0)
                movement.y = 1;
            else
                movement.y = -1;
        }
        rb.MovePosition(rb.position + movement * speed * Time.fixedDeltaTime);
    }
}

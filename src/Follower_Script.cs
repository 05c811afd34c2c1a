/*
 * Each physics step, moves the object toward the player's position until within 0.5 units and
 * feeds the animator the offset direction and a speed value; fuck is true only while it is moving.
 */
using UnityEngine;

public class Follower_Script : MonoBehaviour
{
    public Transform playerTransf;
    public float speed = 1.5f;
    public PlayerController playerController;
    public Animator animator;
    public bool fuck = false;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
    }

    private void FixedUpdate()
    {
        animator.SetFloat("Horizontal", playerTransf.position.x - transform.position.x);
        animator.SetFloat("Vertical", playerTransf.position.y - transform.position.y);

        if (Vector2.Distance(transform.position, playerTransf.position) > 0.5f)
        {
            fuck = true;
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so with speed 1.5 and a 0.02
            // step it moves 0.03 units.
            transform.position = Vector2.MoveTowards(transform.position, playerTransf.position, speed * Time.deltaTime);

            // The animation speed comes from the player's moveVelocity, not from how fast the
            // follower itself moves.
            animator.SetFloat("speed", playerController.moveVelocity.sqrMagnitude / speed);
        }
        else
        {
            animator.SetFloat("speed", 0);
            fuck = false;
        }
    }
}

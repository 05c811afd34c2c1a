/*
 * A goal zone inside an attack. When the heart touches it, it tells the parent Attack_grouper that
 * the attack has ended, and it skips the base contact handling.
 */
using UnityEngine;

public class FinishTrigger : damage_on_heart
{
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("heart"))
        {
            transform.parent.GetComponent<Attack_grouper>().EnemyAttackEnds();
        }
    }
}

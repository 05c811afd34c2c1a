/*
 * An overworld enemy that patrols waypoints, chases the player and starts a battle on contact.
 * Each physics step it looks for any collider on player_layer within Spot_raduis. If one is found
 * it moves toward SpotedPlayer; otherwise it moves toward points[nextID]. In both cases it flips
 * its x scale to face the target. Touching a collider tagged Player passes bandOfEnemies and
 * KronsToReward to BattleSystem and deactivates this object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyAI_Script : MonoBehaviour
{
    public List<EnemyStats> bandOfEnemies = new();
    public List<Transform> points = new();
    /// <summary>
    /// This holds +1 or -1, the current direction of the patrol through points.
    /// </summary>
    public int idChangeValue = 1;
    public int nextID;
    public float speed = 1f;
    public float Spot_raduis;
    [SerializeField]
    private GameObject SpotedPlayer;
    [SerializeField]
    private LayerMask player_layer;

    public int KronsToReward;
    private void Reset()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;

        // Wrapping the enemy in a new root makes it and its waypoints siblings, so the enemy's own
        // movement doesn't drag the points. Both points start at the enemy's position.
        GameObject root = new GameObject(name + "_Root");
        root.transform.position = transform.position;
        transform.SetParent(root.transform);
        GameObject waypoins = new GameObject("Waypoints");
        waypoins.transform.SetParent(root.transform);
        waypoins.transform.position = root.transform.position;

        GameObject p1 = new GameObject("Point1");
        p1.transform.SetParent(waypoins.transform);
        p1.transform.position = root.transform.position;

        GameObject p2 = new GameObject("Point2");
        p2.transform.SetParent(waypoins.transform);
        p2.transform.position = root.transform.position;

        points.Add(p1.transform);
        points.Add(p2.transform);
    }
    void FixedUpdate()
    {
        if (TryFindPlayer())
            MoveToThePlayer();
        else MoveToNextPoint();
    }
    private bool TryFindPlayer()
    {
        // Only the presence of a collider matters here; the collider that was found is not kept.
        if (Physics2D.OverlapCircle(transform.position, Spot_raduis, player_layer) != null)
        {
            return true;
        }
        return false;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            InteractionController.instance.BattleBegin();
            BattleSystem.instance.BattleBeggin(bandOfEnemies, KronsToReward);
            gameObject.SetActive(false);
        }
    }
    void MoveToThePlayer()
    {
        if (SpotedPlayer.transform.position.x > transform.position.x)
        {
            // A target to the right gives an x scale of -1. A target to the left or at the same x
            // gives 1.
            transform.localScale = new(-1, 1, 1);
        }
        else
        {
            transform.localScale = new(1, 1, 1);
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
        transform.position = Vector2.MoveTowards(transform.position, SpotedPlayer.transform.position, speed * Time.deltaTime);
    }
    void MoveToNextPoint()
    {
        // The points list must not be empty.
        Transform target = points[nextID];

        if(target.transform.position.x > transform.position.x)
        {
            transform.localScale = new(-1, 1, 1);
        }
        else
        {
            transform.localScale = new(1, 1, 1);
        }

        transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        // A waypoint counts as reached within 0.1 world units.
        if (Vector2.Distance(transform.position, target.position) < 0.1f)
        {
            // At either end the direction reverses, so with three points the ids run 0, 1, 2, 1,
            // 0, 1 and so on.
            if (nextID == points.Count - 1)
            {
                idChangeValue = -1;
            }
            if (nextID == 0)
            {
                idChangeValue = 1;
            }

            nextID += idChangeValue;
        }
    }
}

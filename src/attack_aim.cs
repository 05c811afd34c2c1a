/*
 * Each time it is enabled, resets this object to its starting position and moves it steadily
 * toward where the target object was at that moment.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class attack_aim : MonoBehaviour
{
    [SerializeField]
    private GameObject SpotedHeart;
    
    Vector2 pos;
    public float speed = 1f;

    [SerializeField]
    private Vector2 StartPos;

    void Awake()
    {
        StartPos = GetComponent<RectTransform>().position;
    }

    void OnEnable()
    {
        transform.position = StartPos;
        // Captured once per enable, so later movement of the target is not followed.
        pos = SpotedHeart.transform.position;
    }

    void FixedUpdate()
    {
        // Moves at most speed times ten units per second and stops exactly on the target without
        // overshooting.
        transform.position = Vector2.MoveTowards(transform.position, pos, speed * 10 * Time.deltaTime);
    }
}

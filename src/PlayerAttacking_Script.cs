using UnityEngine;

public class PlayerAttacking_Script : MonoBehaviour
{
}

using UnityEngine;

public class PlayerAttackingByJaws : MonoBehaviour
{
}

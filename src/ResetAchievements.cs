/*
 * Has no members; as a component it adds no behaviour of its own.
 */
using UnityEngine;

public class ResetAchievements : MonoBehaviour
{
}

/*
 * Holds a public plane state reference and defines no behaviour.
 */
using UnityEngine;

public class GyroControl : MonoBehaviour
{
	public PlaneState plane;
}

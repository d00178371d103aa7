/*
 * Empty component whose Start and Update do nothing; it matters only by being attached.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    public void Start()
    {
    }

    private void Update()
    {
    }
}

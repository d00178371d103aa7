/*
 * Loads scene 0 in Awake whenever no MusicManager instance exists.
 */
using UnityEngine;

public class RunFromSplash
    : MonoBehaviour
{
    void Awake()
    {
        if (MusicManager.Instance == null)
        {
            Application.LoadLevel(0);
        }
    }
}

/*
 * Plain data record for one explosion: whether the hit was direct, blast radius, position, force,
 * bomb id and whether a player shell caused it; the constructor copies all six arguments.
 */
using UnityEngine;

public class ExplosionHit
{
    public bool direct;

    public float radius;

    public Vector3 position;

    public float force;

    public int bombId;

    public bool playerShell;

    public ExplosionHit(bool direct, float radius, Vector3 position, float force, int bombId, bool playerShell)
    {
        this.direct = direct;
        this.radius = radius;
        this.position = position;
        this.force = force;
        this.bombId = bombId;
        this.playerShell = playerShell;
    }
}

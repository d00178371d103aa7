/*
 * Records an aircraft statistic when an enemy plane is shot down, after the base effect.
 */
using UnityEngine;

public class EnemyPlaneColliderLogic : PlaneColliderLogic 
{
	public override void    shootDownEffect() 
	{
        base.shootDownEffect();
        TimeWatcher.Instance.incrementStatistic(TimeWatcher.StatElements.AIRCRAFTS, true);
	}
}

/*
 * A shot fired with a speed and a direction, which reports destruction, leaving the screen and
 * fly-by through settable callbacks.
 */
using System;
using UnityEngine;

public interface IProjectile {
	Action<GameObject> onDestroyed{ set; get; }
	Action<GameObject> onLeftScreen{ set; get; }
	Action<GameObject> onFlyBy{ set; get; }
	void Shoot(float speed, Vector3 direction, float whenToFireFlyBy );
}

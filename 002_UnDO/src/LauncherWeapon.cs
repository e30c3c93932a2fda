/*
 * A ranged weapon that fires a projectile from the right-hand tracer (or the weapon itself) on a
 * ballistic arc at projectileAngle. It solves for the launch speed that lands the projectile on
 * the target and hands the projectile its owner.
 */
using UnityEngine;

public class LauncherWeapon : RangedWeapon
{
    public Transform projectileTemplate;
    
    public float projectileSpeed = 0.0f;
    public float projectileAngle = 0.0f;

    public override void DoDamage(BaseCharacter enemyAgent)
    {
        Transform tracer = FindTracerOrigin("RightHand");
        if (null == tracer)
        {
            tracer = transform;
        }

        Vector3 target = enemyAgent.transform.position - tracer.position;

        float height = target.y;
        target.y = 0.0f;
        float dist = target.magnitude;
        float a = projectileAngle * Mathf.Deg2Rad;

        float tan_a = Mathf.Tan(a);
        // The aim vector rises at the launch angle: horizontal length d and height d·tanθ, so
        // normalizing it gives the launch direction.
        target.y = dist * tan_a;
        // This converts to an equivalent flat range R = d²·tanθ / (d·tanθ − h), which lets the
        // level-ground formula below allow for the height difference h. Example: at 45°, with d =
        // 10 and h = 0, R = 10 and the speed is √(10·9.81) ≈ 9.9.
        dist = dist * dist * tan_a / (dist * tan_a - height);

        float speed = Mathf.Sqrt (dist * Physics.gravity.magnitude / Mathf.Sin(2.0f * a));

        Vector3 projectileVelocity = speed * target.normalized;

        Transform projectile = Instantiate(projectileTemplate, tracer.position, Quaternion.LookRotation(projectileVelocity)) as Transform;
        projectile.rigidbody.velocity = projectileVelocity;
        if (projectile.GetComponent<Projectile>() != null)
        {
            projectile.GetComponent<Projectile>().owner = owner;
        }
    }
}

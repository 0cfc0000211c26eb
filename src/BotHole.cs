using UnityEngine;

/// <summary>
/// Steers a bot's hole. This base is the normal Solo bot: it heads for the closest object it can
/// eat and turns on a smaller hole that comes close. The other bots derive from it and replace its
/// Update and Awake, so the shared setup runs in Start.
/// </summary>
public class BotHole : MonoBehaviour
{
    /// <summary>
    /// A smaller hole this close is chased.
    /// </summary>
    private const float CHASE_DISTANCE = 10f;

    protected Hole _hole;
    protected Transform _cachedTransform;
    /// <summary>
    /// World units per second at hole Speed 1; the battle-royale bots set their own.
    /// </summary>
    protected float _sensitivity = 8f;
    protected Transform target;
    protected FallingObject targetObject;
    protected float changeTargetTimer;

    protected void Start()
    {
        _hole = GetComponent<Hole>();
        _cachedTransform = transform;
    }

    private void Update()
    {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded || _hole.IsDead)
            return;

        if (targetObject && targetObject.IsDestroyed)
            target = null;

        if (target == null || changeTargetTimer - Time.time < 0)
        {
            target = FindClosestTarget();
            targetObject = target != null ? target.GetComponent<FallingObject>() : null;
            changeTargetTimer = Time.time + Random.Range(5, 10f);
        }

        Hole prey = FindCloseSmallerHole();
        Transform goal = prey != null ? prey.transform : target;
        if (goal == null)
            return;

        var pos = Vector3.MoveTowards(_cachedTransform.position, goal.position, Time.deltaTime * _hole.Speed * _sensitivity);
        pos.y = _cachedTransform.position.y;
        SetDirection(pos - _cachedTransform.position);
        _cachedTransform.position = pos;
    }

    protected void SetDirection(Vector3 direction)
    {
        _hole.SetDirection(direction);
    }

    /// <summary>
    /// The closest registered object this bot can eat, or null.
    /// </summary>
    protected Transform FindClosestTarget()
    {
        return FindTarget(true);
    }

    /// <summary>
    /// The furthest registered object this bot can eat, or null.
    /// </summary>
    protected Transform FindFurthestTarget()
    {
        return FindTarget(false);
    }

    private Transform FindTarget(bool closest)
    {
        FallingObject best = null;
        float bestDistance = 0f;
        foreach (FallingObject fo in GameManager.Instance.DynamicallyFallingObjects)
        {
            if (fo.IsDestroyed || fo.BotSizeRequired > _hole.Size)
                continue;

            float distance = (fo.CachedTransform.position - _cachedTransform.position).sqrMagnitude;
            if (best == null || (closest ? distance < bestDistance : distance > bestDistance))
            {
                best = fo;
                bestDistance = distance;
            }
        }
        return best != null ? best.CachedTransform : null;
    }

    private Hole FindCloseSmallerHole()
    {
        foreach (Hole hole in GameManager.Instance.Holes)
        {
            if (hole != _hole && !hole.IsDead && hole.Size < _hole.Size
                && (hole.transform.position - _cachedTransform.position).sqrMagnitude < CHASE_DISTANCE * CHASE_DISTANCE)
                return hole;
        }
        return null;
    }
}

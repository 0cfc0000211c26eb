/*
 * A battle royale bot that switches between chasing smaller holes and eating falling objects. Each
 * frame of a running game it steers toward its target hole if it has one, otherwise toward its
 * target object, otherwise it picks new targets. SetTargetHole picks a hole only after a random
 * wait, and an object is picked in the same step. The game manager's aggressivity ratio widens the
 * hole search radius and lengthens chases of the player. The static nbTargetPlayer is shared by
 * every bot of this class and counts how many are chasing the player's hole.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleRoyalBotHole : BotHole {
    /// <summary>
    /// Hole being chased; while set, it takes precedence over the object target in Update.
    /// </summary>
    public Hole targetHole;

    /// <summary>
    /// Zero means no wait is running; any other value is the time after which SetTargetHole may
    /// pick a hole.
    /// </summary>
    public float agressiveTimer;

    private bool _firstTarget = true;

    /// <summary>
    /// Raised when a bot picks the player's hole and lowered wherever such a chase ends; at 2 or
    /// more, FindClosestHole stops preferring players.
    /// </summary>
    public static int nbTargetPlayer = 0;

    private void Awake() {
        _sensitivity = 10;
    }

    private void Update() {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded) {
            return;
        }

        // A dead bot releases its hole target and gives back its slot in the counter if that
        // target was the player.
        if (_hole.IsDead) {
            if (targetHole != null && targetHole == GameManager.Instance.CurrentHole) {
                nbTargetPlayer--;
            }

            targetHole = null;
        }

        if (targetObject && targetObject.IsDestroyed) {
            target = null;
        }

        if (targetHole) {
            // A target that died or grew at least as large can no longer be eaten, so the chase
            // ends and movement waits for the next frame.
            if (targetHole.IsDead || targetHole.Size >= _hole.Size) {
                if (targetHole == GameManager.Instance.CurrentHole) {
                    nbTargetPlayer--;
                }

                targetHole = null;
                return;
            }

            // The step is deltaTime times Speed times _sensitivity, and MoveTowards never
            // overshoots: at 0.02 s, speed 2 and sensitivity 10 the bot moves 0.4 units.
            var pos = Vector3.MoveTowards(_cachedTransform.position, targetHole.transform.position,
                Time.deltaTime * _hole.Speed * _sensitivity);

            // Keeping the bot's own height limits its motion to the horizontal plane.
            pos.y = _cachedTransform.position.y;

            SetDirection(pos - _cachedTransform.position);

            _cachedTransform.position = pos;

            // The chase ends when its timer runs out or when the bot stands on the target's
            // position.
            if (changeTargetTimer - Time.time < 0 || _cachedTransform.position == targetHole.transform.position) {
                if (targetHole == GameManager.Instance.CurrentHole) {
                    nbTargetPlayer--;
                }

                targetHole = null;
            }
        }
        else if (target) {
            var pos = Vector3.MoveTowards(_cachedTransform.position, target.position,
                Time.deltaTime * _hole.Speed * _sensitivity);

            pos.y = _cachedTransform.position.y;

            SetDirection(pos - _cachedTransform.position);

            _cachedTransform.position = pos;

            if (changeTargetTimer - Time.time < 0 || _cachedTransform.position == target.position) {
                target = null;
            }
        }
        else {
            // SetTargetHole runs before the object pick, so a hole found here takes over on the
            // next frame even though an object target is also set.
            SetTargetHole();

            // Only the first pick has a 50% chance of heading for the furthest object, and that
            // pick gets a longer 10 to 15 second timer.
            if (_firstTarget && Random.Range(0f, 1f) < 0.5f) {
                target = FindFurthestTarget();

                if (target != null) {
                    targetObject = target.GetComponent<FallingObject>();
                    changeTargetTimer = Time.time + Random.Range(10, 15f);
                }
            }
            else {
                target = FindClosestTarget();

                if (target != null) {
                    targetObject = target.GetComponent<FallingObject>();
                    changeTargetTimer = Time.time + Random.Range(5, 10f);
                }
            }

            _firstTarget = false;
        }
    }

    private void SetTargetHole() {
        // Any player chase still in progress is released first so the shared counter stays in
        // step.
        if (targetHole != null && targetHole == GameManager.Instance.CurrentHole) {
            nbTargetPlayer--;
        }

        targetHole = null;

        // Compute aggressivity depending on game time
        var ratio = GameManager.Instance.GetAggressivityRatio();

        // 1st wait before choose aggressive target
        if (agressiveTimer == 0) {
            // This call returns without a hole, so the bot eats objects for 2.5 to 10 seconds
            // before its first hole pick.
            agressiveTimer = Time.time + Random.Range(2.5f, 10f);
            return;
        }

        // After first wait, wait until the agressive timer is elapsed ...
        if (agressiveTimer - Time.time > 0) {
            return;
        }

        // ... then process a hole choice !
        agressiveTimer = 0;

        // At ratio 0 the limit is drawn between 200 and 500, at ratio 1 between 20000 and 5000000,
        // and at ratio 0.5 between 10100 and 2500250.
        var minDistance = Mathf.Lerp(200, 20000, ratio);
        var maxDistance = Mathf.Lerp(500, 5000000, ratio);

        // The player-priority flag comes up true with chance 1 minus ratio, so it is almost always
        // on early in the game.
        targetHole = FindClosestHole(Random.Range(0f, 1f) > ratio, Random.Range(minDistance, maxDistance));

        // A chase of the player adds to the counter and lasts Lerp(5, 30, ratio) seconds, which is
        // 17.5 at ratio 0.5; a chase of any other hole gets 3 to 8 seconds.
        if (targetHole == GameManager.Instance.CurrentHole) {
            nbTargetPlayer++;
            changeTargetTimer = Time.time + Mathf.Lerp(5f, 30f, ratio);
        }
        else {
            changeTargetTimer = Time.time + Random.Range(3, 8f);
        }
    }

    Hole FindClosestHole(bool targetPlayersPriorty = false, float distanceMax = 0) {
        List<Hole> holes = GameManager.Instance.Holes;

        // Once two bots are chasing the player, later picks no longer prefer players.
        if (nbTargetPlayer >= 2) {
            targetPlayersPriorty = false;
        }

        Hole closestHole = null;

        foreach (var hole in holes) {
            // Only living holes other than this one that are strictly smaller are candidates.
            if (hole == null || hole == _hole || hole.Size >= _hole.Size || hole.IsDead) {
                continue;
            }

            if (distanceMax > 0) {
                // distanceMax is compared with the squared distance, so a limit of 500 admits
                // holes within about 22.4 units.
                if ((hole.transform.position - _cachedTransform.position).sqrMagnitude > distanceMax) {
                    continue;
                }
            }

            if (closestHole != null) {
                if ((hole.transform.position - _cachedTransform.position).sqrMagnitude <
                    (closestHole.transform.position - _cachedTransform.position).sqrMagnitude) {
                    closestHole = hole;
                }
            }
            else {
                closestHole = hole;
            }

            // With priority on, the scan stops as soon as the nearest hole so far belongs to a
            // player, even if a nearer hole comes later in the list.
            if (targetPlayersPriorty && !closestHole.IsBot) {
                break;
            }
        }

        if (closestHole == null) {
            return null;
        }

        return closestHole;
    }
}

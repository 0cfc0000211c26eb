/*
 * A battle royale bot with the same chase cycle as BattleRoyalBotHole, tuned through the lobby
 * manager. Its sensitivity comes from BattleRoyalBotSensibility, and its first wait gets shorter
 * as aggressivity rises. Player holes can be excluded unless the player-priority roll succeeds.
 * Each frame it steers toward a target hole, otherwise toward a target object, otherwise it picks
 * new ones. Its static nbTargetPlayer is a count separate from the other class's and tracks how
 * many of these bots chase the player's hole.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleRoyalBotHoleAlternate : BotHole {
    public Hole targetHole;

    public float agressiveTimer;

    private bool _firstTarget = true;

    public static int nbTargetPlayer = 0;

    private void Awake() {
        // The sensitivity is read once here, so later changes to the lobby value do not affect a
        // bot that already exists; the feature variants set 6.5, 8.5 or 10.
        _sensitivity = HoleLobbyManager.Instance.BattleRoyalBotSensibility;
    }

    private void Update() {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded) {
            return;
        }

        // A dead bot drops its hole target and gives back its player slot if that target was the
        // player.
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
            // The chase ends once the target dies or is no longer strictly smaller, and the bot
            // skips movement for this frame.
            if (targetHole.IsDead || targetHole.Size >= _hole.Size) {
                if (targetHole == GameManager.Instance.CurrentHole) {
                    nbTargetPlayer--;
                }

                targetHole = null;
                return;
            }

            // The bot moves deltaTime times Speed times sensitivity toward the target without
            // overshooting, and stays at its own height.
            var pos = Vector3.MoveTowards(_cachedTransform.position, targetHole.transform.position,
                Time.deltaTime * _hole.Speed * _sensitivity);

            pos.y = _cachedTransform.position.y;

            SetDirection(pos - _cachedTransform.position);

            _cachedTransform.position = pos;

            // The timer running out or reaching the target's position ends the chase and releases
            // the player slot if needed.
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
            // The hole pick runs before the object pick, so a hole chosen now takes over from the
            // object on the next frame.
            SetTargetHole();

            // Only the first pick can go for the furthest object, at 50% odds and with a 10 to 15
            // second timer.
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
        // A chase of the player that is still running is released before choosing again so the
        // counter stays accurate.
        if (targetHole != null && targetHole == GameManager.Instance.CurrentHole) {
            nbTargetPlayer--;
        }

        targetHole = null;

        // Compute aggressivity depending on game time
        var ratio = GameManager.Instance.GetAggressivityRatio();

        // 1st wait before choose aggressive target
        if (agressiveTimer == 0) {
            // The first wait runs from Lerp(20, 2, ratio) to Lerp(40, 5, ratio) seconds: 20 to 40
            // at ratio 0, 11 to 22.5 at ratio 0.5, and 2 to 5 at ratio 1.
            var minAggressive = Mathf.Lerp(20, 2, ratio);

            var maxAggressive = Mathf.Lerp(40, 5, ratio);
            agressiveTimer = Time.time + Random.Range(minAggressive, maxAggressive);
            return;
        }

        // After first wait, wait until the agressive timer is elapsed ...
        if (agressiveTimer - Time.time > 0) {
            return;
        }

        // ... then process a hole choice !
        agressiveTimer = 0;

        // The random distance limit grows with ratio, from 200 to 500 at ratio 0 up to 20000 to
        // 5000000 at ratio 1.
        var minDistance = Mathf.Lerp(200, 20000, ratio);
        var maxDistance = Mathf.Lerp(500, 5000000, ratio);

        // Player priority is on with chance 1 minus ratio.
        targetHole = FindClosestHole(Random.Range(0f, 1f) > ratio, Random.Range(minDistance, maxDistance));

        // Chasing the player lasts Lerp(5, 30, ratio) seconds, 17.5 at ratio 0.5; chasing another
        // hole lasts 3 to 8 seconds.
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

        // With two or more bots already on the player, priority is forced off, and with exclusion
        // enabled no further bot can pick the player at all.
        if (nbTargetPlayer >= 2) {
            targetPlayersPriorty = false;
        }

        Hole closestHole = null;

        foreach (var hole in holes) {
            // Only living holes other than this one that are strictly smaller qualify.
            if (hole == null || hole == _hole || hole.Size >= _hole.Size || hole.IsDead) {
                continue;
            }

            if (distanceMax > 0) {
                // The limit is compared against squared distance, so 500 means about 22.4 units.
                if ((hole.transform.position - _cachedTransform.position).sqrMagnitude > distanceMax) {
                    continue;
                }
            }

            // Without player priority and with exclusion on, non-bot holes are skipped, so the
            // player can only be chosen on a successful priority roll.
            if (!targetPlayersPriorty && HoleLobbyManager.Instance.EnablePlayerTargetExclusion && !hole.IsBot) {
                continue;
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

            // With priority on, the scan ends as soon as the nearest hole so far is a player's,
            // even if a nearer hole appears later.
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

/*
 * A bot hole that only chases falling objects. Each frame of a running game it slides toward its
 * target at Speed times _sensitivity, keeping its own height. It drops the target once the object
 * is destroyed or a random 5 to 10 second timer runs out, then picks the closest object again.
 */
using UnityEngine;

public class AlternateNormalBotHole : BotHole {
    private void Update() {
        if (!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded) {
            return;
        }

        if (targetObject && targetObject.IsDestroyed) {
            target = null;
        }

        if (target) {
            var pos = Vector3.MoveTowards(_cachedTransform.position, target.position,
                Time.deltaTime * _hole.Speed * _sensitivity);

            pos.y = _cachedTransform.position.y;

            SetDirection(pos - _cachedTransform.position);

            _cachedTransform.position = pos;

            if (changeTargetTimer - Time.time < 0) {
                target = null;
            }
        }
        else {
            var value = Random.value;

            target = FindClosestTarget();

            if (target != null) {
                targetObject = target.GetComponent<FallingObject>();
                changeTargetTimer = Time.time + Random.Range(5, 10f);
            }
        }
    }

}

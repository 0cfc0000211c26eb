/*
 * Checks each physics step while another hole's core collider stays inside this trigger, and has
 * the larger living hole swallow the smaller one once it lies within reach.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HoleCannibalTrigger : MonoBehaviour {

    void OnTriggerStay(Collider other)
    {
        if(other.CompareTag("PipeCore"))
        {
            var h = GetComponentInParent<Hole>();
            var other_hole = other.GetComponentInParent<Hole>();

            if (h == null || other_hole == null || h.IsDead || other_hole.IsDead) return;

            if (h.Size > other_hole.Size)
            {
                var dist = (h.transform.position - other_hole.transform.position).magnitude;
                // With content scales 10 and 4 this is 5 - 2 = 3, so the smaller hole is eaten
                // once the two centers are within 3 units.
                var eatDistance = (h.references.contentTransform.localScale.x / 2.0f) - (other_hole.references.contentTransform.localScale.x / 2.0f);

                if (dist <= eatDistance)
                {
                    other_hole.SetEatenBy(h);
                    h.AddKill(1, other_hole);
                }
            }
        }
    }
}

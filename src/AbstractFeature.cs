/*
 * Base component for switchable features. ApplyTesting calls the subclass hook only when the
 * cohort from GetPlayerCohort equals ABGroup. ForceApplyTesting calls it without that check.
 */
using UnityEngine;

public abstract class AbstractFeature : MonoBehaviour
{
    public string ABGroup = string.Empty;

    public State state;

    public enum State
    {
        Testing,
        Validated
    }

    public void ApplyTesting()
    {
        bool enableFeature = false;

        string cohort = VoodooSauce.GetPlayerCohort();

        if (cohort == ABGroup)
        {
            enableFeature = true;
        }

        if (enableFeature)
        {
            OnApplyTesting();
        }
    }
    
    public void ForceApplyTesting()
    {
        OnApplyTesting();
    }

    public abstract void OnApplyTesting();
}

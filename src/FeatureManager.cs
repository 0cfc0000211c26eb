/*
 * Sets the static instance in Awake. In Start it walks the active child features, applying each
 * Validated one unconditionally and then each Testing one only on a cohort match, so cohort-tested
 * settings are applied after validated ones.
 */
using UnityEngine;

public class FeatureManager : MonoBehaviour
{
    public static FeatureManager instance = null;

    public bool debugMode;

    void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        AbstractFeature[] observers = GetComponentsInChildren<AbstractFeature>(false);

        foreach (var observer in observers)
        {
            if (observer.state == AbstractFeature.State.Validated)
            {
                observer.ForceApplyTesting();
            }
        }

        foreach (var observer in observers)
        {
            if(observer.state == AbstractFeature.State.Testing)
            {
                observer.ApplyTesting();
            }
        }
    }
}

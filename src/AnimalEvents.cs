using UnityEngine;

/// <summary>
/// Helper class receiving the animation events of an animal
/// </summary>
public class AnimalEvents : MonoBehaviour {

	void AnimalSound () {
    }

    void Walking()
    {
    }
    void Eating()
    {
    }

    void Running()
    {
    }

    void Attacking()
    {
    }
    void Death()
    {
    }

    void Sleeping()
    {
    }
}

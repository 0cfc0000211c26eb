/*
 * Routes achievement data changes to the achievements listening for them. Each data key name maps
 * to a list of Achievement listeners. The Set and Increment methods store a value, either in an
 * in-memory dictionary or in PlayerPrefs under the key's enum name, then TriggerEvent makes each
 * listener re-check itself. GetData prefers the in-memory value and falls back to PlayerPrefs. The
 * static members go through the instance assigned in Awake, so that Awake must run before any
 * achievement registers.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;

public class AchievementManager : MonoBehaviour {
	public static AchievementManager instance;

    private Dictionary<string, List<Achievement>> eventDictionary;

    [SerializeField]
    public EditorReferences references = new EditorReferences();
    List<Achievement> achievements = new List<Achievement>();

    private Dictionary<string, int> temporaryDataStore = new Dictionary<string, int>();
    public Dictionary<string, int> TemporaryDataStore { get { return temporaryDataStore; } }

    private void Awake()
    {
        instance = this;
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<string, List<Achievement>>();
        }

        for(int i = 0; i < references.achievementPrefabs.Count; ++i)
        {
            achievements.Add(references.achievementPrefabs[i]);
        }
    }

    /// <summary>
    /// Returns the first achievement with a matching skin id, or null when none matches.
    /// </summary>
    public Achievement GetAchievementForSkin(int skinId)
    {
        return achievements.Find(a => a.unlockableSkinId == skinId);
    }

    /// <summary>
    /// The first listener for a key creates its list; adding the same listener twice makes it check
    /// twice per trigger.
    /// </summary>
    public static void StartListening(string key, Achievement listener)
    {
        List<Achievement> thisEvent = null;
        if (instance.eventDictionary.TryGetValue(key, out thisEvent))
        {
            thisEvent.Add(listener);
        }
        else
        {
            thisEvent = new List<Achievement>();
            thisEvent.Add(listener);
            instance.eventDictionary.Add(key, thisEvent);
        }
    }

    public static void StopListening(string key, Achievement listener)
    {
        if (key == null)
        {
            return;
        }

        List<Achievement> thisEvent = null;
        if (instance.eventDictionary.TryGetValue(key, out thisEvent))
        {
            thisEvent.Remove(listener);
        }
    }

    /// <summary>
    /// Keys with no listeners are ignored; each listener runs CheckValidation in registration
    /// order.
    /// </summary>
    public static void TriggerEvent(string key)
    {
        List<Achievement> thisEvent = null;
        if (instance.eventDictionary.TryGetValue(key, out thisEvent))
        {
            foreach (Achievement achievement in thisEvent)
            {
                achievement.CheckValidation();
            }
        }
    }

    /// <summary>
    /// A temporary value hides the PlayerPrefs value of the same key until it is deleted or the
    /// store is reset; when neither exists the result is 0.
    /// </summary>
    public int GetData(AchievementKeys key)
    {
        int returnValue = 0;
        if (instance.temporaryDataStore.TryGetValue(key.ToString(), out returnValue))
        {
            return returnValue;
        }
        else
        {
            return PlayerPrefs.GetInt(key.ToString(), 0);
        }
    }

    public void SetTemporaryData(AchievementKeys key, int newData)
    {
        instance.temporaryDataStore[key.ToString()] = newData;
        TriggerEvent(key.ToString());
    }

    /// <summary>
    /// A missing key starts from the increment: absent plus 5 stores 5, while 3 plus 5 stores 8.
    /// </summary>
    public void IncrementTemporaryData(AchievementKeys key, int increment)
    {
        int store = 0;
        if (instance.temporaryDataStore.TryGetValue(key.ToString(), out store))
        {
            store += increment;
        }
        else
        {
            store = increment;
        }
        temporaryDataStore[key.ToString()] = store;

        TriggerEvent(key.ToString());
    }

    /// <summary>
    /// Unlike the setters, deleting or resetting data triggers no event, so no achievement is
    /// re-checked.
    /// </summary>
    public void DeleteTemporaryData(AchievementKeys key)
    {
        int store = 0;
        if (instance.temporaryDataStore.TryGetValue(key.ToString(), out store))
        {
            instance.temporaryDataStore.Remove(key.ToString());
        }
    }

    public void ResetTemporaryData()
    {
        instance.temporaryDataStore.Clear();
    }

    public void SetPersistentData(AchievementKeys key, int newData)
    {
        PlayerPrefs.SetInt(key.ToString(), newData);

        TriggerEvent(key.ToString());
    }

    public void IncrementPersistentData(AchievementKeys key, int increment)
    {
        int store = PlayerPrefs.GetInt(key.ToString(), 0);
        PlayerPrefs.SetInt(key.ToString(), store + increment);

        TriggerEvent(key.ToString());
    }

    public void DeletePersistentData(AchievementKeys key)
    {
        PlayerPrefs.DeleteKey(key.ToString());
    }
    
    [Serializable]
    public class EditorReferences
    {
        public List<Achievement> achievementPrefabs;
    }
}

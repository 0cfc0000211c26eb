/*
 * Tracks one player goal against a numeric objective and records in PlayerPrefs when it is
 * reached. Awake builds a per-instance id and turns the configured AchievementKeys into strings.
 * OnEnable then registers the instance with AchievementManager under each of those strings, so a
 * data change on any of them calls CheckValidation. CheckValidation stores a best score when
 * enabled and calls Validate once the state meets the objective. Validate writes a marker key and
 * runs the OnValidation hook that subclasses override.
 */
using System.Collections.Generic;
using System;
using Lean.Localization;
using UnityEngine;

public class Achievement : MonoBehaviour {
	private const string KEY_ACHIEVEMENT_VALIDATED = "{0}_v";
	private const string KEY_ACHIEVEMENT_BEST = "{0}_b";
	private string achievementId;
    public int unlockableSkinId;

    //should contain {X} for replacement
    [LeanPhraseName]
    public string description;
	public int objective;
	public bool hasProgression;
	public bool hasBestScore;
	
	[HideInInspector] public List<string> keysString = new List<string>();
	public List<AchievementKeys> keysToUse = new List<AchievementKeys>();

    void Awake()
    {
        // Id example: type GenericHoleAchievement, objective 50 and skin 3 give
        // "GenericHoleAchievement503". Both PlayerPrefs keys are built from it, so changing any of
        // its parts stops earlier saved values from being read.
        achievementId = string.Format("{0}{1}{2}", GetType(), GetObjective(), unlockableSkinId);
        SetKeysToUse();
    }
    void OnEnable()
    {
        // Relies on Awake having filled keysString and on AchievementManager.instance already
        // being assigned.
        SetListener();
    }

    void OnDisable()
    {
        DeleteListener();
    }

    void SetKeysToUse()
    {
        foreach (AchievementKeys key in keysToUse)
        {
            keysString.Add(key.ToString());
        }
    }

    public void SetListener()
    {
        foreach(string key in keysString)
        {
            AchievementManager.StartListening(key, this);
        }
    }

    public void DeleteListener()
    {
        foreach (string key in keysString)
        {
            AchievementManager.StopListening(key, this);
        }
    }

	//returns last validated state of achievement
	public virtual int GetCurrentState()
	{
		// Once validated, the objective itself is reported, so a later drop in the underlying data
		// does not undo the achievement.
		if (IsValidated())
		{
			return GetObjective();
		}
		else
		{
			return GetRealCurrentState();
		}
	}

	//get state directly from playerprefs
	public virtual int GetRealCurrentState()
	{
		return 1;
	}

	public virtual int GetObjective()
	{
		return objective;
	}

	public virtual string GetDescription()
	{
		return description.Replace("{X}", objective.ToString());
	}

	public virtual int GetBest()
	{
		return PlayerPrefs.GetInt(string.Format(KEY_ACHIEVEMENT_BEST, achievementId), 0);
	}

	//whether achievement is unlocked
	public virtual bool IsValid()
	{
		return GetCurrentState() >= GetObjective();
	}

	//whether player was notified about unlocking
	public bool IsValidated()
	{
		return PlayerPrefs.HasKey(string.Format(KEY_ACHIEVEMENT_VALIDATED, achievementId));
	}

	//notify player and unlock achievements
	public void Validate()
	{
		if(!IsValidated())
		{
			string day = System.DateTime.UtcNow.ToShortDateString();
			PlayerPrefs.SetString(string.Format(KEY_ACHIEVEMENT_VALIDATED, achievementId), day);
			OnValidation();

			Debug.Log("Unlock " + unlockableSkinId);
		}
	}

	//save best score & validate if needed
	public void CheckValidation()
	{
		// The best score only rises: it is written when the real state exceeds the stored value,
		// which reads as 0 when absent.
		if (hasBestScore && GetBest() < GetRealCurrentState())
		{
            PlayerPrefs.SetInt(string.Format(KEY_ACHIEVEMENT_BEST, achievementId), GetRealCurrentState());
            PlayerPrefs.Save();
		}

        if (IsValid() && !IsValidated())
        {
            Validate();
        }
	}

	public virtual void OnValidation()
	{

	}

}

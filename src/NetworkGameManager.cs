/*
 * Runs the server side of a match's start and clock. Update polls until every hole reports ready.
 * SpawnPlayers then picks one spawn group, a shuffled order of its positions and a rotation in
 * 90-degree steps, sends them to each hole by RPC and starts the clock once. Modes other than
 * battle royale count down and then end the game. Battle royale may instead count up until EndGame
 * stops the count and returns the elapsed seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkGameManager : NetworkBehaviour
{
	public static NetworkGameManager Instance = null;

    public const int GAME_DURATION_IN_SECONDS = 120;

    /// <summary>
    /// Set after spawning so that Update stops polling; it is not reset here.
    /// </summary>
    private bool _hasCallStartGame;
    private Coroutine chrono;
    private int _gameDuration;

    private void Awake() {
        Instance = this;
    }

    [ServerCallback]
    private void Update() {
        if(!NetworkServer.active) return;
        
		if(_hasCallStartGame)
			return;

		if(!GameManager.Instance.HasGameStarted)
		{
			bool areAllHolesReady = true;

			foreach(Hole hole in GameManager.Instance.Holes)
			{
				// Once any hole is not ready, &= keeps the flag false; with no holes it stays
				// true.
				areAllHolesReady &= hole.IsReady;
			}

			if(areAllHolesReady)
			{
				SpawnPlayers();
			}
		}
    }

	private void SpawnPlayers()
	{
		Map currentMap = Map.Instance;

		int rand = Random.Range(0, currentMap.references.spawnPoints.Length);

		int spawnPointCount = currentMap.references.spawnPoints[rand].references.spawnPosition.Length;

		List<int> allSpawnPoints = new List<int>();
		// The shuffled indices give each hole a distinct position, which needs no more holes than
		// positions in the chosen group.
		for(int i = 0; i < spawnPointCount; i++)	{ allSpawnPoints.Add(i); }

		allSpawnPoints = FisherYatesRandom.Fisher_Yates_CardDeck_Shuffle(allSpawnPoints);

		// Gives 0, 90, 180 or 270, because the int overload of Random.Range excludes its upper
		// bound.
		int jump = 90 * Random.Range(0, 4);

		int count = 0;
		foreach(Hole hole in GameManager.Instance.Holes)
		{
			hole.RpcGameStart(jump, rand, allSpawnPoints[count]);
			count++;
		}

		GameStart();

		if(HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Solo || HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale )
		{
			// Bots get the same group, rotation and shuffled order as the players.
			GameManager.Instance.SpawnBots(jump, rand, allSpawnPoints);
		}

		_hasCallStartGame = true;
	}

    public void GameStart() 
    {
        if (HoleLobbyManager.Instance.CurrentGameMode != HoleLobbyManager.GameMode.BattleRoyale)
        {
            StartCoroutine(GameTimerCoroutine());
        }
        else if (HoleLobbyManager.Instance.EnableBattleRoyaleChrono)
        {
            chrono = StartCoroutine(GameChronoCoroutine());
        }
    }

    private IEnumerator GameTimerCoroutine()
    {
        int duration = GAME_DURATION_IN_SECONDS;
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
        {
            duration = GAME_DURATION_IN_SECONDS;
        }

        yield return new WaitForSeconds(3f);
        // Each tick sends duration + 1 after the decrement, so with 120 seconds the clients see
        // 120 down to 1, one per second, after a 3-second delay.
        while (duration > 0)
        {
            duration--;
            foreach(Hole hole in GameManager.Instance.Holes)
            {
                hole.RpcRemainingTime(duration + 1);
            }
            yield return new WaitForSeconds(1f);
        }

        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
        {
            GameManager.Instance.EndGameSpeedRun();
        }
        else
        {
            GameManager.Instance.EndGame();
        }
    }

    private IEnumerator GameChronoCoroutine()
    {
        // Reset so that EndGame returns this match's count; it first rises after the 3-second
        // delay and a further 1-second wait.
        _gameDuration = 0;
        yield return new WaitForSeconds(3f);
        while (true)
        {
            yield return new WaitForSeconds(1f);
            _gameDuration++;
            foreach(Hole hole in GameManager.Instance.Holes)
            {
                hole.RpcChronoTime(_gameDuration);
            }
        }
    }

    public int EndGame()
    {
        // Outside battle royale chrono stays null, and the returned value is whatever
        // _gameDuration holds, 0 unless a chrono has run.
        if(chrono != null)
        {
            StopCoroutine(chrono);
        }
        return _gameDuration;
    }
}

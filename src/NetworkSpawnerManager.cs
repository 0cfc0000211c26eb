/*
 * Fills the shared city with pedestrians, cars and, in some cases, an animal. The server picks
 * what to spawn and sends each pick as a ClientRpc, so every client builds the same objects from
 * pools or prefabs using the spline indices it is given. A one-time prespawn fills the splines
 * once the game has loaded. While the match runs, outside SpeedRun, one pedestrian and one car are
 * added every one or two seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkSpawnerManager : NetworkBehaviour
{
	private float _nextSpawnTime;
	/// <summary>
	/// Makes the prespawn run only on the first frame after loading.
	/// </summary>
	private bool hasPrespawn = false;

	[ServerCallback]
	private void Start() {
		if(!NetworkServer.active) return;
		_nextSpawnTime = 1f;
	}

	[ServerCallback]
	private void Update() {
		if(!NetworkServer.active) return;

		if(GameManager.Instance.HasGameLoaded && !hasPrespawn)
		{
			for(int i = 0; i < CharactersManager.Instance.references.splines.Length; i++)
			{
				// Puts 0 to 3 pedestrians on each character spline, since the int overload
				// excludes 4.
				int pedestriansNumber = Random.Range(0, 4);
				for(int j = 0; j < pedestriansNumber; j++)
				{
					var spawnInfos = CharactersManager.Instance.GetRandomCharacter();
					spawnInfos.splineIndex = i;
					RpcSpawnCharacter(spawnInfos);
				}
			}

			for(int i = 0; i < CarManager.Instance.references.splines.Length; i++)
			{
                var spawnInfos = CarManager.Instance.GetRandomCar();
				// Exactly one car goes on each car spline.
				spawnInfos.splineIndex = i;
				RpcSpawnCar(spawnInfos);
			}

			if(HoleLobbyManager.Instance.EnableAchievements && HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Solo)
			{
				var spawnInfos = AnimalsManager.Instance.GetRandomAnimal();
				RpcSpawnAnimal(spawnInfos);
			}

			hasPrespawn = true;
		}

		if(!GameManager.Instance.HasGameStarted || GameManager.Instance.HasGameEnded)
			return;

		// Spawning waits until Time.time passes _nextSpawnTime, which Start sets to 1 second.
		if(CharactersManager.Instance != null && HoleLobbyManager.Instance.CurrentGameMode != HoleLobbyManager.GameMode.SpeedRun && Time.time - _nextSpawnTime > 0f)
		{		
			var characterSpawnInfos = CharactersManager.Instance.GetRandomCharacter();
			RpcSpawnCharacter(characterSpawnInfos);

            var carSpawnInfos = CarManager.Instance.GetRandomCar();
			RpcSpawnCar(carSpawnInfos);

			// The int overload gives a gap of 1 or 2 whole seconds.
			_nextSpawnTime = Time.time + Random.Range(1, 3);
		}
	}

    [ClientRpc]
    public void RpcSpawnCharacter(CharactersManager.CharacterSpawnInfos spawnInfos)
    {
        var character = CharactersManager.Instance.GetPool().GetNext().GetComponent<WalkingCharacter>();

        // The reset comes before the settings below, so the values applied afterwards are the ones
        // that remain.
        character.ResetObject();

        // Detaching places the object at the scene root.
        character.transform.SetParent(null);

        character.SetSkinIndex(spawnInfos.skinIndex);
		character.SetWalkDirection(spawnInfos.walkDirection);
        character.SetAnimationIndex(spawnInfos.animationIndex);
        
        character.SetInitialPosition(spawnInfos.initialPosition);
        character.SetSpline(CharactersManager.Instance.references.splines[spawnInfos.splineIndex]);
		character.SetXOffset(spawnInfos.xOffset);
    }

    [ClientRpc]
    public void RpcSpawnCar(CarManager.CarSpawnInfos spawnInfos)
    {   
        var car = CarManager.Instance.GetPool().GetNext().GetComponent<MovingCar>();

        car.transform.SetParent(null);

		car.SetSkinIndex(spawnInfos.carIndex);
		car.SetSpeed(spawnInfos.speed);

        car.SetSpline(CarManager.Instance.references.splines[spawnInfos.splineIndex]);
		car.SetXOffset(spawnInfos.xOffset);

        // Unlike pedestrians, the car is reset after its skin, speed, spline and offset are set.
        car.ResetObject();
    }

	[ClientRpc]
	public void RpcSpawnAnimal(AnimalsManager.AnimalSpawnInfos spawnInfos)
	{
		// Animals are instantiated fresh instead of being taken from a pool.
		var animal = Instantiate(AnimalsManager.Instance.references.animalPrefabs[spawnInfos.animalIndex]);
		animal.SetWalkDirection(spawnInfos.direction);
		animal.SetSpline(AnimalsManager.Instance.references.splines[spawnInfos.splineIndex]);
		animal.SetInitialPosition(spawnInfos.initialPosition);
	}
}

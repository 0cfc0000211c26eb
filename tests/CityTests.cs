/*
 * Plays Solo matches through the test host to check city life: walkers and cars following their
 * splines, captures feeding the achievement counters, the zoo animal, respawns and the camera.
 * Each test starts a match with Play, which stops every bot and grows the player's hole, then
 * moves holes or objects by hand and steps frames with EngineHost, so only the test decides what
 * happens. Swallow and OnSpline are shared helpers: the first keeps the hole under a chosen object
 * until the object is destroyed, the second picks a walker or car that is still on its spline.
 */
using System;
using System.Linq;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using Xunit;
using Kind = FallingObject.FallingObjectType;

/// <summary>
/// City life during a Solo match: walkers and cars on their splines, captures counted for the
/// achievements, and the zoo's animal.
/// </summary>
public class CityTests
{
    /// <summary>A Solo match whose bots stand still, the player's hole grown to that size.</summary>
    static Hole Play(int size)
    {
        Hole player = TestScene.Play(l => l.CALLBACK_BUTTON_PlaySolo());
        // Disabling each BotHole keeps the bots where they spawned, so they neither chase the
        // player nor eat the objects a test is aiming at.
        foreach (Hole h in GameManager.Instance.Holes.Where(h => h.IsBot)) h.GetComponent<BotHole>().enabled = false;
        while (player.Size < size) player.CallCmdIncreaseSize();
        return player;
    }

    /// <summary>Keeps the hole under the object until the object has gone down its pipe.</summary>
    static void Swallow(Hole hole, FallingObject fo)
    {
        // Stops after 300 frames; the assertion below then fails instead of the test hanging.
        for (int frame = 0; frame < 300 && !fo.IsDestroyed; frame++)
        {
            Vector3 p = fo.CachedTransform.position;
            // Only x and z follow the object; the hole keeps its own height.
            hole.transform.position = new Vector3(p.x, hole.transform.position.y, p.z);
            EngineHost.Step();
        }
        Assert.True(fo.IsDestroyed);
    }

    static FallingObject OnSpline(Kind kind)
    {
        // Takes the first object that is active and whose parent has a SplineController with a
        // spline set, so objects already detached from their path are skipped; First throws when
        // no object qualifies.
        return GameManager.Instance.DynamicallyFallingObjects.First(fo => fo.objectType == kind && fo.gameObject.activeInHierarchy
            && fo.transform.parent && fo.transform.parent.GetComponent<SplineController>()?.Spline != null);
    }

    [Fact]
    public void WalkersAndCarsMoveAlongTheirSplines()
    {
        Play(1);
        foreach (Kind kind in new[] { Kind.People, Kind.Car })
        {
            // The controller moves the parent along the spline, so the parent's position is the
            // one measured.
            Transform mover = OnSpline(kind).transform.parent;
            Vector3 before = mover.position;
            EngineHost.Run(1f);
            // Moving more than one unit in one second of stepped time counts as moving.
            Assert.True(Vector3.Distance(before, mover.position) > 1f);
        }
    }

    [Fact]
    public void EatingEnoughCarsUnlocksTheirSkinWithTheBanner()
    {
        Hole player = Play(4);
        // Setting the car counter to 9 means the one car swallowed below takes it to 10, the count
        // the banner text reports.
        AchievementManager.instance.SetTemporaryData(AchievementKeys.Car, 9);
        Swallow(player, OnSpline(Kind.Car));
        EngineHost.Run(1f);

        Assert.True(PlayerData.Instance.IsSkinUnlocked(2));
        // The banner text puts a leading space before the count, so "{X}" becomes " 10".
        Assert.Contains("unlockConditionText: " + LocalizationManager.GetTranslation("TXT_ACH_CAR").Replace("{X}", " 10"), TestScene.Shown());
    }

    [Fact]
    public void CapturedAnimalIsCountedAnnouncedBeforeItsSkinAndNotDrawnAgain()
    {
        Hole player = Play(5);
        FallingObject body = GameManager.Instance.DynamicallyFallingObjects.First(fo => fo.objectType == Kind.Animal);
        // The animal's type string is also its localisation key, which is used below to find its
        // name in the shown UI.
        string type = body.transform.parent.GetComponent<Animal>().references.type;
        Swallow(player, body);
        EngineHost.Run(0.5f);

        Assert.Equal(1, AchievementManager.instance.GetData(AchievementKeys.Zoo));
        Assert.Contains(LocalizationManager.GetTranslation(type), TestScene.Shown());
        EngineHost.Run(2.5f);   // the zoo skin's unlock is queued behind the animal banner
        Assert.Contains("unlockConditionText: " + LocalizationManager.GetTranslation("TXT_ACH_ZOO").Replace("{X}", " 1"), TestScene.Shown());
        // This is the index of the captured animal's prefab; each of the ten draws from
        // GetRandomAnimal must return a different animal.
        int captured = Array.FindIndex(AnimalsManager.Instance.references.animalPrefabs, a => a.references.type == type);
        for (int i = 0; i < 10; i++)
            Assert.NotEqual(captured, AnimalsManager.Instance.GetRandomAnimal().animalIndex);
    }

    [Fact]
    public void WalkerFallsWhenFallableAndWalksOnWhenPutBack()
    {
        Play(1);
        FallingObject body = OnSpline(Kind.People);
        SplineController walk = body.transform.parent.GetComponent<SplineController>();
        Rigidbody rb = body.GetComponent<Rigidbody>();

        // Making the walker fallable is expected to detach it from its spline and hand it to
        // physics; turning fallable off again restores both.
        body.SetFallable(true);
        Assert.Null(walk.Spline);
        Assert.False(rb.isKinematic);
        body.SetFallable(false);
        Assert.NotNull(walk.Spline);
        Assert.True(rb.isKinematic);
    }

    [Fact]
    public void SwallowedWalkerComesBackFromItsPoolEatable()
    {
        Hole player = Play(1);
        FallingObject body = OnSpline(Kind.People);
        GameObject walker = body.transform.parent.gameObject;
        Swallow(player, body);
        // After 3.5 seconds the walker's root is expected to be inactive, back in its pool.
        EngineHost.Run(3.5f);
        Assert.False(walker.activeSelf);

        // Takes walkers from the pool until the pool hands out this walker again, which is
        // expected to revive its body as an eatable object.
        while (CharactersManager.Instance.GetPool().GetNext() != walker) { }
        Assert.False(body.IsDestroyed);
        Assert.Contains(body, GameManager.Instance.DynamicallyFallingObjects);
    }

    [Fact]
    public void BattleRoyalePropComesBackToItsPlaceAfterTheDelay()
    {
        Hole player = TestScene.Play(l => l.CALLBACK_BUTTON_PlayBattleRoyale());
        // Picks a size-1 prop parented straight to the map, so it is a placed prop and not a
        // walker or a car.
        FallingObject prop = GameManager.Instance.DynamicallyFallingObjects.First(fo => fo.SizeRequired == 1 && fo.transform.parent == Map.Instance.transform);
        Vector3 place = prop.transform.position;
        Swallow(player, prop);
        // Moving the hole 20 units away stops it from swallowing the prop again as soon as the
        // prop respawns.
        player.transform.position += new Vector3(20, 0, 0);
        EngineHost.Run(FallingObject.DELAY_TO_RESPAWN);

        Assert.False(prop.IsDestroyed);
        Assert.True(Vector3.Distance(place, prop.transform.position) < 0.5f);
    }

    [Fact]
    public void CapturesCountTypeAndCopTagForTheLocalPlayerOnly()
    {
        Hole player = Play(1);
        Hole bot = GameManager.Instance.Holes.First(h => h.IsBot);
        // Only the player's captures count: the bot's capture is ignored, and only the first of
        // the player's two captures has the cop tag, giving People 2 and PEOPLE_COP 1.
        bot.OnCaptureObjectWithType(Kind.People, new[] { "PEOPLE_COP" });
        player.OnCaptureObjectWithType(Kind.People, new[] { "PEOPLE_COP" });
        player.OnCaptureObjectWithType(Kind.People, new string[0]);

        Assert.Equal(2, AchievementManager.instance.GetData(AchievementKeys.People));
        Assert.Equal(1, AchievementManager.instance.GetData(AchievementKeys.PEOPLE_COP));
    }

    [Fact]
    public void CameraFollowsZoomsGraysWhenEatenAndFadesPropsInTheWay()
    {
        Hole player = Play(1);
        Transform camera = Camera.main.transform;
        EngineHost.Run(2f);
        // Picks the object with the tallest box collider and places it on the ground halfway
        // between the hole and the camera.
        FallingObject tower = GameManager.Instance.DynamicallyFallingObjects.OrderByDescending(fo => fo.GetComponent<BoxCollider>().size.y).First();
        Vector3 between = player.transform.position + (camera.position - player.transform.position) * 0.5f;
        tower.transform.position = new Vector3(between.x, tower.transform.position.y, between.z);
        EngineHost.Step();
        Assert.True(tower.IsTransparent);
        tower.transform.position += new Vector3(30, 0, 30);
        EngineHost.Step();
        Assert.False(tower.IsTransparent);

        float near = Vector3.Distance(camera.position, player.transform.position);
        // Ten size increases, then three seconds for the camera to pull back to more than twice
        // its first distance.
        for (int i = 0; i < 10; i++) player.CallCmdIncreaseSize();
        EngineHost.Run(3f);
        Assert.True(Vector3.Distance(camera.position, player.transform.position) > 2 * near);

        player.SetEatenBy(GameManager.Instance.Holes.First(h => h.IsBot));
        EngineHost.Run(0.5f);
        Assert.True(CameraManager.Instance.grayscale.enabled);
        // Half a second after the hole is eaten, grayscale must be fully applied, checked to two
        // decimal places.
        Assert.Equal(1f, CameraManager.Instance.grayscale.Amount, 2);
    }
}

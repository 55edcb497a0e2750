/*
 * Drives the game through the Play and Engine helpers and checks it two ways: through script
 * state, and through the lines the stubs record for draws, sounds, animations and logs. Every test
 * begins with Play.Start, Play.Intro or Play.Enter. Input comes from Engine.Axis, Engine.Press,
 * Play.Key and Play.Click, and time moves on through Play.Step and Play.Wait. Spawned objects are
 * counted by clone name with Play.All. An engine object's bool conversion turns false once it is
 * destroyed, which is how the tests check that something is gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Folds a yaw just under 360 down to a small negative number, so a mesh facing straight ahead
    /// matches 0 at one decimal: 359.98 becomes -0.02, which rounds to 0.0, while 90, 180 and 270
    /// pass through unchanged.
    /// </summary>
    static float Yaw(Transform t)
    {
        float yaw = t.eulerAngles.y;
        return yaw > 359.5f ? yaw - 360f : yaw;
    }

    [Fact]
    public void MenuButtonsSwapScreensAndStartTheGame()
    {
        Play.Start();
        DungeonMaster master = Play.Master;
        Play.Click("About");
        Assert.True(master.about.isActive && !master.title.isActive);
        Play.Click("Next");
        Assert.True(master.logos.isActive && !master.about.isActive);
        Play.Click("Back");
        Assert.True(master.title.isActive && !master.logos.isActive && !master.about.isActive);

        Play.Click("Start");
        // Start switches from the menu camera to the main camera, hides the title and shows the
        // health bar and dialogue box.
        Assert.True(master.mainCamera.enabled && !master.menuCamera.enabled);
        Assert.True(master.health.isActive && !master.title.isActive && master.dialogueBox.isActive);
        Assert.Contains("sound adventureTime volume 0.35", Play.Lines);
        // Quit does nothing while the title is hidden; once the title is shown again and a tenth
        // of a second has passed, the same click ends the application.
        Play.Click("Quit");
        Assert.False(Engine.HasQuit);
        master.title.isActive = true;
        Play.Wait(0.1f);
        Play.Click("Quit");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void IntroTypesEveryCharacterAndSpaceShowsTheLineThenMovesOn()
    {
        Play.Start();
        Play.Click("Start");
        Play.Wait(1f);
        // Each prefix of the first line, from "W" up to the whole "Wake up.", must appear among
        // the recorded draws of the dialogue box at (80, 420) sized 640 by 150, so the typing
        // shows every character rather than jumping ahead.
        for (int i = 1; i <= "Wake up.".Length; i++)
            Assert.Contains("gui box \"" + "Wake up.".Substring(0, i) + "\" (80, 420, 640, 150)", Play.Lines);

        // Two presses of Space reach the next line with the hero still locked; a third press
        // closes the dialogue, switches the fire off and lets the hero move and shoot.
        Play.Key(KeyCode.Space);
        Play.Key(KeyCode.Space);
        Assert.Contains("gui box \"Something burns ahead.\" (80, 420, 640, 150)", Play.Lines);
        Assert.False(Play.Hero.canMove);
        Play.Key(KeyCode.Space);
        Assert.False(Play.Master.misteryFire.activeSelf);
        Assert.False(Play.Master.dialogueBox.isActive);
        Assert.True(Play.Hero.canMove && Play.Hero.canShoot);
    }

    [Fact]
    public void RoomsOpenTheDoorOfTheClearedRoomAndMoveOn()
    {
        Play.Intro();
        GameObject first = Play.Master.rooms[0], last = Play.Master.rooms[1];
        // Standing at z 3 switches the first game room on and the starting room off.
        Play.Put(0f, 3f);
        Play.Step();
        Assert.True(first.activeSelf && !Play.Master.firstRoom.activeSelf);

        Room info = Play.Master.roomsInfo[0];
        // Zeroing the enemy count clears the room, and only the door named by doorToNextRoom
        // opens: Right opens while Up stays shut until the field is changed to Up.
        info.numberOfEnemies = 0;
        info.doorToNextRoom = DoorToNextRoom.Right;
        Play.Step();
        Assert.False(first.transform.FindChild("Right_Walls").FindChild("Right_Door").gameObject.activeSelf);
        Assert.True(first.transform.FindChild("Up_Walls").FindChild("Up_Door").gameObject.activeSelf);
        info.doorToNextRoom = DoorToNextRoom.Up;
        Play.Step();
        Assert.False(first.transform.FindChild("Up_Walls").FindChild("Up_Door").gameObject.activeSelf);

        // At z 30 the hero is beyond the first room, which switches off as the next one switches
        // on.
        Play.Put(0f, 30f);
        Play.Step();
        Assert.True(!first.activeSelf && last.activeSelf);
    }

    [Fact]
    public void HeroMovesWithTheAxesAndRunsOnlyWhileMoving()
    {
        Play.Intro();
        // With the horizontal axis at -1 for one second, the hero ends near x -5 (checked to one
        // decimal) at height 0 and the mesh's RunParameter is 1; with the axis back at 0, one
        // frame sets it to 0.
        Engine.Axis("Horizontal", -1f);
        Play.Wait(1f);
        Assert.Equal(-5f, Play.Hero.transform.position.x, 1);
        Assert.Equal(0f, Play.Hero.transform.position.y);
        Assert.Equal("anim CharMesh RunParameter 1", Play.Lines.Last(l => l.StartsWith("anim CharMesh")));
        Engine.Axis("Horizontal", 0f);
        Play.Step();
        Assert.Equal("anim CharMesh RunParameter 0", Play.Lines.Last(l => l.StartsWith("anim CharMesh")));
    }

    [Fact]
    public void ArrowsTurnTheMeshAndFireAfterATenthThenAtBulletsPerSec()
    {
        Play.Intro();
        Transform mesh = Play.Hero.transform.FindChild("CharMesh");
        // Holding the right arrow turns the mesh to yaw 90 in the same frame but fires nothing
        // yet; one bullet exists by 0.2 s, facing yaw 90, and four by the end of the first second.
        Engine.Press(KeyCode.RightArrow);
        Play.Step();
        Assert.Equal(90f, Yaw(mesh), 1);
        Assert.Empty(Play.All("Bullet(Clone)"));
        Play.Wait(0.2f);
        Assert.Single(Play.All("Bullet(Clone)"));
        Assert.Equal(90f, Yaw(Play.All("Bullet(Clone)")[0].transform), 1);
        Play.Wait(0.8f);
        Assert.Equal(4, Play.All("Bullet(Clone)").Count);
        // After release the count stays at 4 for another second, so no shot follows the release
        // and none of the four has been destroyed by then.
        Engine.Release(KeyCode.RightArrow);
        Play.Wait(1f);
        Assert.Equal(4, Play.All("Bullet(Clone)").Count);
    }

    [Fact]
    public void ATapFiresOnceButOnlyAFullIntervalAfterTheLastShot()
    {
        Play.Intro();
        Transform mesh = Play.Hero.transform.FindChild("CharMesh");
        // The first tap of Down turns the mesh and fires at once. A tap of Left straight after
        // only turns it. After 0.3 s more, a tap of Up fires the second bullet.
        Play.Key(KeyCode.DownArrow);
        Assert.Equal(180f, Yaw(mesh), 1);
        Assert.Single(Play.All("Bullet(Clone)"));
        Play.Key(KeyCode.LeftArrow);
        Assert.Equal(270f, Yaw(mesh), 1);
        Assert.Single(Play.All("Bullet(Clone)"));
        Play.Wait(0.3f);
        Play.Key(KeyCode.UpArrow);
        Assert.Equal(0f, Yaw(mesh), 1);
        Assert.Equal(2, Play.All("Bullet(Clone)").Count);
    }

    [Fact]
    public void HitsTakeHeartsASpareLifeRefillsThemAndPickupsAddOne()
    {
        Play.Enter();
        Character hero = Play.Hero;
        // One hit clears the tenth heart slot and shifts the lives counter left by 3.543 from its
        // resting x of 40.43.
        hero.TakeHit();
        Assert.False(hero.heartSlots[9].isActive);
        Assert.Equal(40.43f - 3.543f, hero.livesSlot.percentRect.x, 3);
        // Nine more hits use up the hearts; the spare life refills all ten, the counter reads x1
        // and it moves back to 40.43.
        for (int i = 0; i < 9; i++)
            hero.TakeHit();
        Assert.Equal(10, hero.life);
        Assert.Equal("x1", hero.livesSlot.content.text);
        Assert.True(hero.heartSlots.All(h => h.isActive));
        Assert.Equal(40.43f, hero.livesSlot.percentRect.x);

        // At z 22 with full hearts the Life pickup is left alone. After one hit, stepping to z 3
        // and back to 22 picks it up: hearts return to 10 and the pickup is destroyed.
        Transform pickup = Play.Room.FindChild("Life");
        Play.Put(0f, 22f);
        Play.Step();
        Assert.True(pickup.gameObject.activeSelf && pickup);
        hero.TakeHit();
        Play.Put(0f, 3f);
        Play.Step();
        Play.Put(0f, 22f);
        Play.Step();
        Assert.Equal(10, hero.life);
        Assert.True(hero.heartSlots[9].isActive);
        Assert.False(pickup);
    }

    [Fact]
    public void TheLastHeartEndsTheGameAndAnyKeyReloads()
    {
        Play.Enter("Frustration");
        Character hero = Play.Hero;
        Frustration foe = Play.Room.FindChild("Frustration").GetComponent<Frustration>();
        Assert.True(foe.IsInvoking("Fury"));
        // With no spare life and one heart, a hit ends the game. The next frame plays the death
        // sound, switches the room off, cancels Frustration's repeating Fury, shows the game-over
        // screen, locks movement and sets RunParameter to 2.
        hero.numberOfLives = 0;
        hero.life = 1;
        hero.TakeHit();
        Play.Step();
        Assert.Contains("sound death volume 1", Play.Lines);
        Assert.False(Play.Room.gameObject.activeSelf);
        Assert.False(foe.IsInvoking("Fury"));
        Assert.True(hero.gameOver.isActive && hero.gameOverSet.activeSelf && !hero.canMove);
        Assert.Equal("anim CharMesh RunParameter 2", Play.Lines.Last(l => l.StartsWith("anim CharMesh")));

        // Space reloads only after a delay: the same hero is still there at 1.8 s, while by 2.1 s
        // a new hero exists and the title is showing.
        Play.Key(KeyCode.Space);
        Play.Wait(1.8f);
        Assert.Same(hero, Play.Hero);
        Play.Wait(0.3f);
        Assert.NotSame(hero, Play.Hero);
        Assert.True(Play.Master.title.isActive);
    }

    [Fact]
    public void EscapePausesAndThePauseButtonsResumeOrReload()
    {
        Play.Intro();
        Character hero = Play.Hero;
        // Escape stops time and shows the pause screen, and Resume brings the time scale back to 1
        // and hides it.
        Play.Key(KeyCode.Escape);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(hero.pauseScreen.isActive);
        Play.Click("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hero.pauseScreen.isActive);

        // Two presses of Escape pause and then unpause. From a third pause, Main menu restores
        // time scale 1 and reloads, so the hero is a new object.
        Play.Key(KeyCode.Escape);
        Play.Key(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Play.Key(KeyCode.Escape);
        Play.Click("Main menu");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotSame(hero, Play.Hero);
    }

    [Fact]
    public void FiniteLocksTheHeroTypesTheEndingAndReloads()
    {
        Play.Enter();
        Character hero = Play.Hero;
        // Moving to z 30 and then to z 40 locks both movement and shooting and plays forTheFallen
        // at 0.35; within 1.5 s the first ending line has been drawn.
        Play.Put(0f, 30f);
        Play.Step();
        Play.Put(0f, 40f);
        Play.Step();
        Assert.False(hero.canMove || hero.canShoot);
        Assert.Contains("sound forTheFallen volume 0.35", Play.Lines);
        Play.Wait(1.5f);
        Assert.Contains("gui box \"So they were all alone.\" (80, 420, 640, 150)", Play.Lines);

        // Space moves on to the next line, and Escape pauses its typing, so the text is the same
        // after half a second. After Escape again, Space shows the whole of "Rest now." and one
        // more Space reloads.
        Play.Key(KeyCode.Space);
        Play.Key(KeyCode.Escape);
        string typed = hero.dialogueBox.content.text;
        Play.Wait(0.5f);
        Assert.Equal(typed, hero.dialogueBox.content.text);
        Play.Key(KeyCode.Escape);
        Play.Key(KeyCode.Space);
        Assert.Equal("Rest now.", hero.dialogueBox.content.text);
        Play.Key(KeyCode.Space);
        Assert.NotSame(hero, Play.Hero);
    }

    [Fact]
    public void FallingPutsTheHeroFourAbovePivotBackUp()
    {
        Play.Intro();
        // At x 5, z 0 the hero is sent back to (0, 4, 13) and "Here" is logged; the check uses the
        // stub's == with its tiny tolerance.
        Play.Put(5f, 0f);
        Play.Step();
        Assert.Contains("log Here", Play.Lines);
        Assert.True(Play.Hero.transform.position == new Vector3(0f, 4f, 13f));

        Play.Put(0f, 0f);
        Play.Step();
        // Being put at height -2 counts as a fall too, and it brings the hero back to z 13.
        Play.Hero.transform.position = new Vector3(0f, -2f, 0f);
        Play.Step();
        Assert.Equal(13f, Play.Hero.transform.position.z);
    }

    [Fact]
    public void RecordRewindsWithTheEffectsAndTheShadowReplaysShots()
    {
        Play.Intro();
        Character hero = Play.Hero;
        // After a second of walking left, R starts the rewind: glow and motion blur switch on and
        // the hero is locked. 1.5 s later the hero is back beyond x -1, the effects are off and
        // control returns.
        Engine.Axis("Horizontal", -1f);
        Play.Wait(1f);
        Engine.Axis("Horizontal", 0f);
        Play.Key(KeyCode.R);
        Assert.True(Camera.main.GetComponent<GlowEffect>().enabled && Camera.main.GetComponent<MotionBlur>().enabled);
        Assert.False(hero.canMove);
        Play.Wait(1.5f);
        Assert.True(hero.transform.position.x > -1f);
        Assert.True(!Camera.main.GetComponent<GlowEffect>().enabled && !Camera.main.GetComponent<MotionBlur>().enabled);
        Assert.True(hero.canMove);

        // Half a second walking down, a left shot, then half a second more are recorded. H spawns
        // a single shadow at pivotHadouken, and 2 s later it stands on the last recorded position,
        // with two bullets in all.
        Engine.Axis("Vertical", -1f);
        Play.Wait(0.5f);
        Play.Key(KeyCode.LeftArrow);
        Play.Wait(0.5f);
        Engine.Axis("Vertical", 0f);
        Vector3 last = hero.playerActions.Last().position;
        Play.Key(KeyCode.H);
        Transform shadow = Play.All("Shadow(Clone)").Single().transform;
        Assert.True(shadow.position == hero.pivotHadouken.position);
        Play.Wait(2f);
        Assert.True(shadow.position == last);
        Assert.Equal(2, Play.All("Bullet(Clone)").Count);
    }

    [Fact]
    public void HeroBulletBreaksPropsHitsEnemiesAndEndsOnScenery()
    {
        Play.Enter("Sleepy");
        GameObject prefab = Play.Hero.bullet;
        // Three hero bullets: one through the barrel near (-3, 16), one toward Sleepy and one
        // toward the door at z 26. The loop steps until the hit effect appears, one unit short of
        // the Sleepy bullet's z, and Sleepy's life is then 2.
        Bullet throughProp = Play.Spawn<Bullet>(prefab, -3f, 16f, 0f);
        Bullet atSleepy = Play.Spawn<Bullet>(prefab, -6f, 22f, 0f);
        Bullet atDoor = Play.Spawn<Bullet>(prefab, 0f, 26f, 0f);
        while (Play.All("EnemyHit(Clone)").Count == 0)
            Play.Step();
        Assert.Equal(atSleepy.transform.position.z - 1f, Play.All("EnemyHit(Clone)").Single().transform.position.z, 3);
        Assert.Equal(2, Play.Room.FindChild("Sleepy").GetComponent<Sleepy>().life);
        // One frame later the barrel is gone but the bullet that broke it still flies. The door
        // bullet has ended with the only explosion. The Sleepy bullet is destroyed 0.1 s after
        // that, and the barrel bullet by about 5 s.
        Play.Step();
        Assert.False(Play.Room.FindChild("Barrel"));
        Assert.True(throughProp);
        Assert.False(atDoor);
        Assert.Single(Play.All("BulletExplosion(Clone)"));
        Play.Wait(0.1f);
        Assert.False(atSleepy);
        Play.Wait(4.8f);
        Assert.False(throughProp);
    }

    [Fact]
    public void EnemyBulletTakesAHeartOrEndsOnScenery()
    {
        Play.Enter();
        GameObject prefab = Play.Room.FindChild("Sleepy").GetComponent<Sleepy>().bullet;
        // An enemy bullet at z 1 costs the hero one heart and leaves a HitPlayer effect. The one
        // at the door leaves the only explosion. The one sent at yaw 270 from x -20 is gone by 5.1
        // s.
        EnemyBullet atHero = Play.Spawn<EnemyBullet>(prefab, 0f, 1f, 0f);
        EnemyBullet atDoor = Play.Spawn<EnemyBullet>(prefab, 0f, 26f, 0f);
        EnemyBullet astray = Play.Spawn<EnemyBullet>(prefab, -20f, 0f, 270f);
        Play.Wait(0.5f);
        Assert.Equal(9, Play.Hero.life);
        Assert.Single(Play.All("HitPlayer(Clone)"));
        Assert.False(atHero || atDoor);
        Assert.Single(Play.All("BulletExplosion(Clone)"));
        Play.Wait(4.6f);
        Assert.False(astray);
    }

    [Fact]
    public void PropsLeaveParticlesAndALifeWhenTheyHaveOne()
    {
        Play.Enter();
        // A frame after the crate and barrel are hit, each has left a DestroyParticle and is gone,
        // and a single Life has dropped at (3, 0, 18).
        Play.Room.FindChild("Crate").GetComponent<Prop>().TakeHit();
        Play.Room.FindChild("Barrel").GetComponent<Prop>().TakeHit();
        Play.Step();
        Assert.Equal(2, Play.All("DestroyParticle(Clone)").Count);
        Assert.Equal(new Vector3(3f, 0f, 18f), Play.All("Life(Clone)").Single().transform.position);
        Assert.False(Play.Room.FindChild("Crate") || Play.Room.FindChild("Barrel"));
    }

    [Fact]
    public void AnEnemyAtNoLifeLowersTheCountDiesAndIsGone()
    {
        Play.Enter("Hunger");
        Hunger hunger = Play.Room.FindChild("Hunger").GetComponent<Hunger>();
        // Three hits take Hunger to no life. In the next frame the room's count reads 3, one death
        // particle and the enemyDeath sound appear, and Hunger is destroyed.
        for (int i = 0; i < 3; i++)
            hunger.TakeHit();
        Play.Step();
        Assert.Equal(3, Play.Master.roomsInfo[0].numberOfEnemies);
        Assert.Single(Play.All("DeathParticle(Clone)"));
        Assert.Contains("sound enemyDeath volume 1", Play.Lines);
        Assert.False(hunger);
    }

    [Fact]
    public void SleepyWakesToWanderAndFollowsNearOrOnceHit()
    {
        Play.Enter("Sleepy");
        Sleepy sleepy = Play.Room.FindChild("Sleepy").GetComponent<Sleepy>();
        // With the hero at z 16, Sleepy stays at (-6, 0, 25). At z 18 it wakes within a second and
        // wanders inside x -7 to 7 and z 14 to 26.
        Play.Put(-6f, 16f);
        Play.Wait(0.5f);
        Assert.Equal(new Vector3(-6f, 0f, 25f), sleepy.transform.position);
        Play.Put(-6f, 18f);
        Play.Wait(1f);
        Assert.Contains("anim SleepyMesh Awake True", Play.Lines);
        Vector3 p = sleepy.transform.position;
        Assert.True(p != new Vector3(-6f, 0f, 25f) && p.x >= -7f && p.x <= 7f && p.z >= 14f && p.z <= 26f);

        // With the hero 3 units in front of it, Sleepy fires no enemy bullet before 1.9 s but has
        // fired one by 2.1 s.
        Play.Put(p.x, p.z - 3f);
        Play.Wait(1.9f);
        Assert.Empty(Play.All("EnemyBullet(Clone)"));
        Play.Wait(0.2f);
        Assert.NotEmpty(Play.All("EnemyBullet(Clone)"));

        // A fresh Sleepy that is hit moves toward the hero without the hero coming near, reaching
        // below z 24 within a second.
        Play.Enter("Sleepy");
        sleepy = Play.Room.FindChild("Sleepy").GetComponent<Sleepy>();
        sleepy.TakeHit();
        Play.Wait(1f);
        Assert.True(sleepy.transform.position.z < 24f);
    }

    [Fact]
    public void FrustrationWandersThenSpinsFiringThenWandersAgain()
    {
        Play.Enter("Frustration");
        Frustration foe = Play.Room.FindChild("Frustration").GetComponent<Frustration>();
        // Bullets fired from beside a prop end on it at once.
        Play.Room.FindChild("Crate").gameObject.SetActive(false);
        Play.Room.FindChild("Barrel").gameObject.SetActive(false);
        // For 3.8 s Frustration only wanders. By 4.3 s it is shooting with the Attacking animation
        // on and has turned 90 degrees of yaw half a second later. By 5.8 s it wanders again with
        // the animation off.
        Play.Wait(3.8f);
        Assert.Equal(FrustrationState.Wandering, foe.state);
        Assert.Empty(Play.All("EnemyBullet(Clone)"));
        Play.Wait(0.5f);
        Assert.Contains("anim FrustrationMesh Attacking True", Play.Lines);
        Assert.Equal(FrustrationState.Shooting, foe.state);
        Assert.NotEmpty(Play.All("EnemyBullet(Clone)"));
        float yaw = foe.transform.eulerAngles.y;
        Play.Wait(0.5f);
        Assert.Equal(yaw + 90f, foe.transform.eulerAngles.y, 1);
        Play.Wait(1.5f);
        Assert.Equal(FrustrationState.Wandering, foe.state);
        Assert.Contains("anim FrustrationMesh Attacking False", Play.Lines);
    }

    [Fact]
    public void HungerChasesAndHaltsWithTheHeroJustAhead()
    {
        Play.Enter("Hunger");
        Transform hunger = Play.Room.FindChild("Hunger");
        // In one second Hunger closes 2 units on the hero.
        float before = Vector3.Distance(hunger.position, Play.Hero.transform.position);
        Play.Wait(1f);
        Assert.Equal(before - 2f, Vector3.Distance(hunger.position, Play.Hero.transform.position), 1);
        // With the hero 3 units ahead, Hunger stops once the gap is between 1.4 and 1.5.
        Play.Put(hunger.position.x, hunger.position.z - 3f);
        Play.Wait(2f);
        float gap = Vector3.Distance(hunger.position, Play.Hero.transform.position);
        Assert.True(gap > 1.4f && gap <= 1.5f);
    }

    [Fact]
    public void LonelyBlinksAndExplodesNearTheHeroOrAtDeath()
    {
        Play.Enter("Lonely");
        Lonely lonely = Play.Room.FindChild("Lonely").GetComponent<Lonely>();
        Renderer mesh = lonely.charMesh.renderer;
        // Lonely's mesh is LonelySkin at 1.9 s and Red at 2.1 s, back to LonelySkin at 2.35 s, and
        // Red again at 3.35 s.
        Play.Wait(1.9f);
        Assert.Equal("LonelySkin", mesh.material.name);
        Play.Wait(0.2f);
        Assert.Equal("Red", mesh.material.name);
        Play.Wait(0.25f);
        Assert.Equal("LonelySkin", mesh.material.name);
        Play.Wait(1f);
        Assert.Equal("Red", mesh.material.name);

        // With the hero at (-6, 14), one frame is enough for the blast: one Explosion, eight enemy
        // bullets, the count at 3 and Lonely destroyed.
        Play.Put(-6f, 14f);
        Play.Step();
        Assert.Single(Play.All("Explosion(Clone)"));
        Assert.Equal(8, Play.All("EnemyBullet(Clone)").Count);
        Assert.Equal(3, Play.Master.roomsInfo[0].numberOfEnemies);
        Assert.False(lonely);

        Play.Enter("Lonely");
        lonely = Play.Room.FindChild("Lonely").GetComponent<Lonely>();
        // Dying from three hits gives the same blast of one Explosion and eight bullets.
        for (int i = 0; i < 3; i++)
            lonely.TakeHit();
        Play.Step();
        Assert.Single(Play.All("Explosion(Clone)"));
        Assert.Equal(8, Play.All("EnemyBullet(Clone)").Count);
    }

    [Fact]
    public void ExplosionSpawnsParticlesGrowsHurtsTheHeroAndEnds()
    {
        Play.Intro();
        GameObject prefab = Play.Master.rooms[0].transform.FindChild("Lonely").GetComponent<Lonely>().explosion;
        // An explosion spawned at z 3 creates one particle set in its first frame. It leaves the
        // hero's hearts alone for 0.5 s but has taken one by 0.8 s, and it is gone by 1.5 s.
        Transform blast = Play.Spawn<Transform>(prefab, 0f, 3f, 0f);
        Play.Step();
        Assert.Single(Play.All("ExplosionParticles(Clone)"));
        Play.Wait(0.5f);
        Assert.Equal(10, Play.Hero.life);
        // Scale starts at 1 and grows 6 a second, counted over the half second waited plus the one
        // Play.Frame of the earlier step.
        Assert.Equal(1f + 6f * 0.5f + 6f * Play.Frame, blast.localScale.x, 2);
        Play.Wait(0.3f);
        Assert.Equal(9, Play.Hero.life);
        Play.Wait(0.7f);
        Assert.False(blast);
    }

    [Fact]
    public void EffectsEndWithTheirParticlesRestartThemAndTurn()
    {
        Play.Start();
        Transform room = Play.Master.rooms[0].transform;
        GameObject prefab = room.FindChild("Crate").GetComponent<Prop>().destroyParticle.gameObject;
        // Two copies of the destroy particle: emission is off until their first frame. Both live
        // at 0.9 s. By 1.5 s the plain one is destroyed, while the one with OnlyDeactivate is only
        // switched off.
        ParticleSystem ends = Play.Spawn<ParticleSystem>(prefab, 0f, 0f, 0f);
        ParticleSystem hides = Play.Spawn<ParticleSystem>(prefab, 0f, 0f, 0f);
        hides.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
        Assert.False(ends.enableEmission);
        Play.Step();
        Assert.True(ends.enableEmission);
        Play.Wait(0.9f);
        Assert.True(ends && hides.gameObject.activeSelf);
        Play.Wait(0.6f);
        Assert.False(ends);
        Assert.True(hides && !hides.gameObject.activeSelf);

        // The explosion's smoke keeps its one child and outlasts 1.4 s, but it is destroyed by 1.6
        // s.
        Transform smoke = Play.Spawn<Transform>(room.FindChild("Lonely").GetComponent<Lonely>().explosion
            .GetComponent<Explosion>().particles.gameObject, 0f, 0f, 0f);
        Play.Wait(1.4f);
        Assert.True(smoke && smoke.childCount == 1);
        Play.Wait(0.2f);
        Assert.False(smoke);

        Transform life = Play.Spawn<Transform>(room.FindChild("Crate").GetComponent<Prop>().life, 0f, 0f, 0f);
        Transform fire = Play.Master.misteryFire.transform, sign = Play.Master.firstRoom.transform.FindChild("BeginGame");
        // Over half a second the life pickup and the fire each turn 45 degrees of yaw (90 a
        // second) and the BeginGame sign turns 15 (30 a second).
        float lifeYaw = life.eulerAngles.y, fireYaw = fire.eulerAngles.y, signYaw = sign.eulerAngles.y;
        Play.Spawn<Transform>(room.FindChild("Hunger").GetComponent<Hunger>().deathSound, 0f, 0f, 0f);
        Play.Wait(0.5f);
        Assert.Equal(45f, life.eulerAngles.y - lifeYaw, 1);
        Assert.Equal(45f, fire.eulerAngles.y - fireYaw, 1);
        Assert.Equal(15f, sign.eulerAngles.y - signYaw, 1);
        Play.Wait(1.4f);
        // The death sound's object still exists at 1.9 s after it was spawned and is gone by 2.1
        // s.
        Assert.Single(Play.All("DeathSound(Clone)"));
        Play.Wait(0.2f);
        Assert.Empty(Play.All("DeathSound(Clone)"));
    }
}

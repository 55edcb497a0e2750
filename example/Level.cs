/*
 * Builds the whole scene in code with small helpers that create, parent, place, collide and wire
 * each object. Effect, bullet, pickup, shadow and explosion objects are built first and then taken
 * out of the scene as prefabs. After them come the GUI boxes and buttons, two cameras, a start
 * area, a four-enemy room, a final room and the hero. The DungeonMaster object is created before
 * the GUI because buttons must name it as their target. Its component is added last, once every
 * object it is handed exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The one level, built as the engine would load it from its scene: plain objects named, tagged
/// and wired the way the scripts look them up. Art and sound are names only.
/// </summary>
public static class Level
{
    public static void Build()
    {
        // The texture carries only a name; the same instance goes into every heart slot below.
        Texture heart = new Texture { name = "heart" };

        // Particles and their prefabs
        ParticleSystem bulletExplosion = Particles("BulletExplosion");
        ParticleSystem enemyHit = Particles("EnemyHit");
        ParticleSystem hitPlayer = Particles("HitPlayer");
        ParticleSystem destroyParticle = Particles("DestroyParticle");
        ParticleSystem deathParticle = Particles("DeathParticle");
        // This container starts with no ParticleSystem of its own; one is added later, when the
        // Explosion prefab is wired. The Smoke system becomes its child.
        GameObject explosionParticles = Obj("ExplosionParticles", null, 0f, 0f, 0f);
        explosionParticles.AddComponent<CFX_AutodestructWhenNoChildren>();
        GameObject smoke = Particles("Smoke").gameObject;
        smoke.transform.parent = explosionParticles.transform;

        GameObject heroBullet = Obj("Bullet", null, 0f, 0f, 0f);
        heroBullet.layer = 9;
        // Bullets are solid, not triggers, but enemies are triggers, so in the stub's Touch a
        // bullet meeting an enemy arrives as OnTriggerEnter; against a solid prop it arrives as
        // OnCollisionEnter.
        Solid(heroBullet, 0.2f, false);
        Bullet bullet = heroBullet.AddComponent<Bullet>();
        bullet.damage = 1;
        bullet.speed = 15f;
        bullet.destroyExplosion = bulletExplosion;
        bullet.enemyHit = enemyHit;

        GameObject enemyBullet = Obj("EnemyBullet", null, 0f, 0f, 0f);
        enemyBullet.layer = 9;
        Solid(enemyBullet, 0.2f, false);
        EnemyBullet shot = enemyBullet.AddComponent<EnemyBullet>();
        shot.damage = 1;
        shot.speed = 8f;
        shot.destroyExplosion = bulletExplosion;
        shot.hitPlayer = hitPlayer;

        GameObject deathSound = Obj("DeathSound", null, 0f, 0f, 0f);
        // A source that has a clip plays it when it enters the scene, so every copy made of this
        // prefab sounds once as it appears.
        deathSound.AddComponent<AudioSource>().clip = new AudioClip { name = "enemyDeath" };
        deathSound.AddComponent<DestroyObj>();

        // This is the prefab used by props that drop a life; a separate in-scene Life object is
        // placed in the room further down.
        GameObject lifePickup = Obj("Life", null, 0f, 0f, 0f);
        Solid(lifePickup, 0.5f, true);
        lifePickup.AddComponent<MC_AutoRotate>().rotation = new Vector3(0f, 90f, 0f);

        GameObject shadow = Obj("Shadow", null, 0f, 0f, 0f);
        // Copies only remap references that point inside the copied hierarchy, so every copied
        // shadow still points at the hero-bullet prefab itself.
        shadow.AddComponent<CharacterShadow>().bullet = heroBullet;
        Obj("CharMesh", shadow, 0f, 0f, 0f);

        GameObject explosion = Obj("Explosion", null, 0f, 0f, 0f);
        explosion.layer = 9;
        Solid(explosion, 0.5f, false);
        Explosion blast = explosion.AddComponent<Explosion>();
        blast.scaleFactor = 6f;
        // The particles live on the separate ExplosionParticles prefab, so a copy of Explosion
        // keeps this reference to the prefab's system rather than getting a copy of it.
        blast.particles = explosionParticles.AddComponent<ParticleSystem>();

        foreach (GameObject prefab in new[] { bulletExplosion.gameObject, enemyHit.gameObject, hitPlayer.gameObject,
            destroyParticle.gameObject, deathParticle.gameObject, explosionParticles, heroBullet, enemyBullet,
            deathSound, lifePickup, shadow, explosion })
        {
            // Prefab pulls each object and all its children, such as Smoke and the shadow's
            // CharMesh, out of the scene. None of them gets OnEnable, Start or Update until
            // Instantiate copies it.
            Engine.Prefab(prefab);
        }

        // GUI, in percent of the screen or of the parent
        GameObject master = new GameObject("DungeonMaster");
        // The rect is percentages: the title spans 25% to 75% of the width and 15% to 85% of the
        // height. About and Logos share exactly this rect, and only the title is set active here.
        Box title = Gui<Box>("Title", null, 25f, 15f, 50f, 70f, "Dungeon");
        title.isActive = true;
        title.setChildrenActiveState = true;
        // The buttons are stacked at 30%, 50% and 70% of the parent's height. Each one is 15%
        // tall, so the Start button covers 30% to 45%.
        Click("Start", title, 30f, master, "StartGame");
        Click("About", title, 50f, master, "About");
        Click("Quit", title, 70f, master, "QuitGame");
        Box about = Gui<Box>("AboutBox", null, 25f, 15f, 50f, 70f, "A top-down shooter in rooms");
        about.setChildrenActiveState = true;
        Click("Next", about, 70f, master, "NextScreen");
        Box logos = Gui<Box>("Logos", null, 25f, 15f, 50f, 70f, "Logos");
        logos.setChildrenActiveState = true;
        Click("Back", logos, 70f, master, "AboutBack");

        gGUI health = Gui<gGUI>("Health", null, 0f, 0f, 100f, 100f, "");
        health.setChildrenActiveState = true;
        gGUI[] hearts = new gGUI[10];
        for (int i = 0; i < hearts.Length; i++)
        {
            // Heart i starts at 5 + 3.543·i percent, so heart 9 spans 36.887% to 40.43%, ending
            // exactly where the Lives box begins. The ten slots match the hero's life of 10.
            hearts[i] = Gui<DrawTexture>("Heart" + i, health.gameObject, 5f + i * 3.543f, 2f, 3.543f, 5f, "");
            hearts[i].content.image = heart;
        }
        // The text x2 matches numberOfLives = 2 set on the hero below.
        Box lives = Gui<Box>("Lives", health.gameObject, 40.43f, 2f, 6f, 5f, "x2");
        Box dialogueBox = Gui<Box>("DialogueBox", null, 10f, 70f, 80f, 25f, "");
        Box pauseScreen = Gui<Box>("PauseScreen", null, 30f, 25f, 40f, 50f, "Paused");
        pauseScreen.setChildrenActiveState = true;
        Box gameOver = Gui<Box>("GameOver", null, 30f, 40f, 40f, 20f, "Game over");

        // Cameras
        Camera menuCamera = Obj("MenuCamera", null, 0f, 20f, -10f).AddComponent<Camera>();
        GameObject mainCameraObject = Obj("MainCamera", null, 0f, 20f, 0f);
        mainCameraObject.tag = "MainCamera";
        Camera mainCamera = mainCameraObject.AddComponent<Camera>();
        mainCamera.enabled = false;
        mainCameraObject.AddComponent<AudioSource>();
        // Both effects start switched off.
        mainCameraObject.AddComponent<GlowEffect>().enabled = false;
        mainCameraObject.AddComponent<MotionBlur>().enabled = false;

        // The first room, and the room of the four foes
        GameObject firstRoom = Obj("FirstRoom", null, 0f, 0f, 0f);
        GameObject beginGame = Obj("BeginGame", firstRoom, 0f, 0f, 4f);
        Solid(beginGame, 1f, true);
        // BeginGame is a trigger of radius 1, four units ahead of the start point, inside
        // FirstRoom.
        beginGame.AddComponent<Rotate>().speed = new Vector3(0f, 30f, 0f);
        // The fire is not parented to FirstRoom; it is handed to DungeonMaster directly.
        GameObject misteryFire = Obj("MisteryFire", null, 0f, 0f, 6f);
        misteryFire.AddComponent<ParticleSystem>();
        misteryFire.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 90f, 0f);

        GameObject room = Obj("Room1", null, 0f, 0f, 20f);
        // With the room inactive, none of its children is active in the hierarchy. Its enemies,
        // props and doors get no OnEnable, Start, Update or overlaps until the room is switched
        // on.
        room.SetActive(false);
        Obj("PivotBackUp", room, 0f, 0f, 13f);
        // The doors sit around the room centre (0, 20): Up and Down at z 28 and 12, Right and Left
        // at x 8 and -8.
        Door(room, "Up", 0f, 28f);
        Door(room, "Right", 8f, 20f);
        Door(room, "Down", 0f, 12f);
        Door(room, "Left", -8f, 20f);
        // NextRoom is a trigger two units beyond the Up door, on the side that doorToNextRoom
        // names.
        Solid(Obj("NextRoom", room, 0f, 0f, 30f), 1f, true);
        Room info = new Room();
        info.numberOfEnemies = 4;
        info.doorToNextRoom = DoorToNextRoom.Up;
        // The four bound markers make a 14 by 12 box from x -7 to 7 and z 14 to 26, one unit
        // inside every door.
        info.minX = Obj("MinX", room, -7f, 0f, 20f).transform;
        info.maxX = Obj("MaxX", room, 7f, 0f, 20f).transform;
        info.minZ = Obj("MinZ", room, 0f, 0f, 14f).transform;
        info.maxZ = Obj("MaxZ", room, 0f, 0f, 26f).transform;

        // The four foes sit at the box's corners (±6, 15 or 25); Foe gives each one life 3, speed
        // 2 and a trigger collider.
        Sleepy sleepy = Foe<Sleepy>("Sleepy", room, -6f, 25f, 0.5f, enemyBullet, deathSound);
        sleepy.shotsPerSec = 1f;
        sleepy.wakeUpDistance = 8f;
        sleepy.followDistance = 4f;
        sleepy.deathParticle = deathParticle;
        // Obj sets world positions, so each mesh child repeats its parent's coordinates to sit on
        // it.
        sleepy.animController = Obj("SleepyMesh", sleepy.gameObject, -6f, 0f, 25f).AddComponent<Animator>();
        Frustration frustration = Foe<Frustration>("Frustration", room, 6f, 25f, 0.5f, enemyBullet, deathSound);
        frustration.bulletsPerSec = 6f;
        frustration.furySpeed = 180f;
        frustration.wanderTime = 4f;
        frustration.totalFuryRotation = 360f;
        frustration.deathParticle = deathParticle;
        frustration.animController = Obj("FrustrationMesh", frustration.gameObject, 6f, 0f, 25f).AddComponent<Animator>();
        // Hunger alone has a radius of 1 and only its death particle set.
        Foe<Hunger>("Hunger", room, 6f, 15f, 1f, enemyBullet, deathSound).deathParticle = deathParticle;
        Lonely lonely = Foe<Lonely>("Lonely", room, -6f, 15f, 0.5f, enemyBullet, deathSound);
        lonely.maxBlowDistance = 2f;
        lonely.explosion = explosion;
        lonely.redMaterial = new Material { name = "Red" };
        // Lonely gets a mesh with a Renderer and material rather than an Animator, and no death
        // particle.
        lonely.charMesh = Obj("LonelyMesh", lonely.gameObject, -6f, 0f, 15f);
        lonely.charMesh.AddComponent<Renderer>().material = new Material { name = "LonelySkin" };
        lonely.numberOfBullets = 8f;

        // Props stand at z 18, x 3 and -3; only the crate has hasLife true.
        Prop(room, "Crate", 3f, true, destroyParticle, lifePickup);
        Prop(room, "Barrel", -3f, false, destroyParticle, lifePickup);
        // This Life is a live trigger in the room, apart from the Life prefab.
        GameObject life = Obj("Life", room, 0f, 0f, 22f);
        Solid(life, 0.5f, true);
        life.AddComponent<MC_AutoRotate>().rotation = new Vector3(0f, 90f, 0f);

        GameObject lastRoom = Obj("Room2", null, 0f, 0f, 40f);
        lastRoom.SetActive(false);
        // The last room holds only the Finite trigger and also starts inactive.
        Solid(Obj("Finite", lastRoom, 0f, 0f, 40f), 1f, true);

        // Fall sits one unit below the floor with radius 1.5. With the hero's 0.5 the spheres meet
        // when 1 + horizontal distance² < 4, that is within about 1.73 units of (6, 0).
        Solid(Obj("Fall", null, 6f, -1f, 0f), 1.5f, true);

        // The hero
        GameObject hero = Obj("Hero", null, 0f, 0f, 0f);
        hero.tag = "Player";
        hero.layer = 8;
        // The hero's collider is a CharacterController, which the stub keeps from moving below y =
        // 0. It is solid, so enemies (triggers) reach it as OnTriggerEnter and props as
        // OnCollisionEnter.
        Solid<CharacterController>(hero, 0.5f, false);
        Obj("CharMesh", hero, 0f, 0f, 0f).AddComponent<Animator>();
        GameObject gameOverSet = Obj("GameOverSet", null, 0f, 0f, 0f);
        gameOverSet.SetActive(false);
        Character character = hero.AddComponent<Character>();
        character.numberOfLives = 2;
        character.livesSlot = lives;
        character.life = 10;
        character.heartSlots = hearts;
        character.gameOver = gameOver;
        character.gameOverSet = gameOverSet;
        character.speed = 5f;
        character.bullet = heroBullet;
        character.bulletsPerSec = 4f;
        character.recordsPerSec = 10f;
        character.shadow = shadow;
        // The pivot is one unit ahead of the hero on z.
        character.pivotHadouken = Obj("PivotHadouken", hero, 0f, 0f, 1f).transform;
        character.death = new AudioClip { name = "death" };
        character.forTheFallen = new AudioClip { name = "forTheFallen" };
        character.dialogueBox = dialogueBox;
        character.dialogue = new[] { "So they were all alone.", "Rest now." };
        character.charsPerSec = 20f;
        character.pauseScreen = pauseScreen;
        // These pause buttons target the hero object, not the DungeonMaster.
        Click("Resume", pauseScreen, 40f, hero, "Unpause");
        Click("Main menu", pauseScreen, 70f, hero, "MainMenu");

        // The component is attached last so that every room, camera, GUI box and the hero it is
        // given already exist.
        DungeonMaster dungeonMaster = master.AddComponent<DungeonMaster>();
        dungeonMaster.rooms = new List<GameObject> { room, lastRoom };
        dungeonMaster.roomsInfo = new List<Room> { info };
        dungeonMaster.firstRoom = firstRoom;
        dungeonMaster.menuCamera = menuCamera;
        dungeonMaster.mainCamera = mainCamera;
        dungeonMaster.title = title;
        dungeonMaster.about = about;
        dungeonMaster.health = health;
        dungeonMaster.logos = logos;
        dungeonMaster.player = character;
        dungeonMaster.dialogueBox = dialogueBox;
        dungeonMaster.dialogue = new[] { "Wake up.", "Something burns ahead." };
        dungeonMaster.charsPerSec = 20f;
        dungeonMaster.misteryFire = misteryFire;
        dungeonMaster.adventureTime = new AudioClip { name = "adventureTime" };
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are always world coordinates, whatever
    /// the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x, float y, float z)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
            g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// The colliders are spheres whose radius is scaled by localScale.x. The generic form lets the
    /// hero get a CharacterController in place of a plain Collider.
    /// </summary>
    static T Solid<T>(GameObject g, float radius, bool trigger) where T : Collider
    {
        T c = g.AddComponent<T>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    static Collider Solid(GameObject g, float radius, bool trigger)
    {
        return Solid<Collider>(g, radius, trigger);
    }

    /// <summary>
    /// Each system gets its own root object, which the caller may later reparent, as is done with
    /// Smoke.
    /// </summary>
    static ParticleSystem Particles(string name)
    {
        GameObject g = Obj(name, null, 0f, 0f, 0f);
        ParticleSystem particles = g.AddComponent<ParticleSystem>();
        g.AddComponent<CFX_AutoDestructShuriken>();
        g.AddComponent<CFX_ShurikenThreadFix>();
        return particles;
    }

    static T Gui<T>(string name, GameObject parent, float x, float y, float width, float height, string text)
        where T : gGUI
    {
        // Position is irrelevant for GUI objects; the layout is held entirely in percentRect.
        T gui = Obj(name, parent, 0f, 0f, 0f).AddComponent<T>();
        gui.percentRect = new Rect(x, y, width, height);
        gui.content = new GUIContent { text = text };
        return gui;
    }

    static void Click(string text, gGUI parent, float y, GameObject target, string effect)
    {
        // The button spans 10% to 90% of its parent's width and 15% of its height from y. It
        // carries the target object and the name of the effect to run on it.
        Button button = Gui<Button>(text, parent.gameObject, 10f, y, 80f, 15f, text);
        button.target = target;
        button.effect = effect;
    }

    static void Door(GameObject room, string side, float x, float z)
    {
        GameObject walls = Obj(side + "_Walls", room, x, 0f, z);
        // The door shares its walls' position and is a solid sphere of radius 1.
        Solid(Obj(side + "_Door", walls, x, 0f, z), 1f, false);
    }

    static T Foe<T>(string name, GameObject room, float x, float z, float radius, GameObject bullet,
        GameObject deathSound) where T : Enemy
    {
        GameObject g = Obj(name, room, x, 0f, z);
        // The Enemy tag and a trigger collider are set before the script is added, and every foe
        // starts with life 3 and speed 2.
        g.tag = "Enemy";
        Solid(g, radius, true);
        T foe = g.AddComponent<T>();
        foe.life = 3;
        foe.speed = 2f;
        foe.bullet = bullet;
        foe.deathSound = deathSound;
        return foe;
    }

    static void Prop(GameObject room, string name, float x, bool hasLife, ParticleSystem particle, GameObject life)
    {
        // Every prop stands at z 18 and is tagged Prop, with a solid collider of radius 0.5.
        GameObject g = Obj(name, room, x, 0f, 18f);
        g.tag = "Prop";
        Solid(g, 0.5f, false);
        Prop prop = g.AddComponent<Prop>();
        prop.destroyParticle = particle;
        prop.hasLife = hasLife;
        prop.life = life;
    }
}

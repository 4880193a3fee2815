using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Host
{
    /// <summary>The item prefabs: the weapons (ItemsManager.InstantiateWeapon via
    /// GlobalReferences), their shells and the hit splashes (on walls, on enemies).</summary>
    public static partial class Assets
    {
        public static Dictionary<ItemType, GameObject> Weapons { get; } = new Dictionary<ItemType, GameObject>();
        public static GameObject Splash { get; private set; }
        public static GameObject BloodSplash { get; private set; }
        public static GameObject Enemy { get; private set; }
        public static GameObject FastEnemy { get; private set; }
        public static GameObject ExplosiveEnemy { get; private set; }

        /// <summary>A pickable item (carried in the hand), such as the extractors' food and
        /// medkits.</summary>
        public static GameObject Item(ItemType type)
        {
            if (Items.TryGetValue(type, out var prefab)) return prefab;
            prefab = Make.Prefab(type.ToString());
            var sprite = Make.Go("Sprite", prefab.transform);
            Make.Renderer(sprite, type.ToString(), "MiddlePlus");
            Make.Box(sprite, 0.4f, 0.4f);
            prefab.AddComponent<global::Item>().ItemType = type;
            return Items[type] = prefab;
        }

        private static readonly Dictionary<ItemType, GameObject> Items = new Dictionary<ItemType, GameObject>();

        /// <summary>A pickable item that the hero throws (the left button) and that breaks where
        /// it lands (DestroyableObstackle with its Damagable), such as a bottle.</summary>
        public static GameObject Throwable(ItemType type)
        {
            var prefab = Make.Prefab(type.ToString(), typeof(UniqueName));
            var sprite = Make.Go(type.ToString(), prefab.transform);
            Make.Renderer(sprite, type.ToString(), "MiddlePlus");
            Make.Box(sprite, 0.4f, 0.4f);
            prefab.AddComponent<global::Item>().ItemType = type;
            var obstacle = prefab.AddComponent<DestroyableObstackle>();
            obstacle.Partickles = new SpriteRenderer[0];
            obstacle.DestroySound = Sound.Wrap(AudioClip.Create(type + " Break", 0.5f));
            prefab.AddComponent<CollisionSound>().Sounds = Sound.Wrap(AudioClip.Create(type + " Thud", 0.3f));
            return prefab;
        }

        private static void CreateWeapons()
        {
            Weapons[ItemType.Pistol] = WeaponPrefab(ItemType.Pistol, ItemType.PistolAmmo, 8, 1, false);
            Weapons[ItemType.Shotgun] = WeaponPrefab(ItemType.Shotgun, ItemType.ShotgunAmmo, 2, 5, false);
            Weapons[ItemType.Rifle] = WeaponPrefab(ItemType.Rifle, ItemType.PistolAmmo, 20, 1, true);
            Mod(Weapons[ItemType.Pistol], ItemType.ModPistolLaserSight, "_laserSight");
            Mod(Weapons[ItemType.Pistol], ItemType.ModPistolReload, "_toggleReloadSpeed", "_reloadSpeedFactor", 1.5f);
            Mod(Weapons[ItemType.Pistol], ItemType.ModPistolPiercing, "_togglePiercing", "_pienceFactor", 3f);
            Mod(Weapons[ItemType.Shotgun], ItemType.ModShotgunLaserSight, "_laserSight");
            Mod(Weapons[ItemType.Shotgun], ItemType.ModShotgunReload, "_toggleReloadSpeed", "_reloadSpeedFactor", 1.5f);
            Splash = Make.Prefab("Splash");
            Make.Renderer(Splash, "Splash", "Foreground");
            Make.Animator(Splash, Make.Controller("Splash", "None", "Play"));
            BloodSplash = Make.Prefab("Blood Splash");
            Make.Renderer(BloodSplash, "Blood Splash", "Foreground");
            Make.Animator(BloodSplash, Make.Controller("Blood Splash", "None", "Play"));
        }

        private static GameObject WeaponPrefab(ItemType type, ItemType ammo, int clip, int bullets, bool automatic)
        {
            var name = type.ToString();
            var stats = ScriptableObject.CreateInstance<WeaponStatsEntry>();
            stats.name = name + " Stats";
            stats.Name = name;
            stats.AmmoType = ammo;
            stats.ClipSize = clip;
            stats.BulletsPerShoot = bullets;
            stats.Automatic = automatic;

            var shell = Make.Prefab(name + " Shell", typeof(Rigidbody2D));
            shell.GetComponent<Rigidbody2D>().drag = 2f;
            Make.Renderer(shell, name + " Shell");
            Make.Box(shell, 0.1f, 0.05f);

            var go = Make.Prefab(name, typeof(SoundCaster));
            go.GetComponent<SoundCaster>().Range = 10f;
            var rotate = Make.Go("Rotate", go.transform);
            var sprite = Make.Go("Sprite", rotate.transform);
            Make.Renderer(sprite, name);
            Make.Animator(sprite, Make.Controller(name, "Idle", "Attack", "None"));
            var weapon = go.AddComponent<Weapon>();
            weapon.ItemType = type;
            weapon.Stats = stats;
            weapon.Shell = shell;
            weapon.ShootSounds = Sound.Wrap(AudioClip.Create(name + " Shot", 0.5f));
            Sound Cue(string clip) => Sound.Wrap(AudioClip.Create(name + " " + clip, 0.4f));
            weapon.MleeKickSounds = Cue("Kick");
            weapon.EmptyKickSounds = Cue("Swoosh");
            weapon.EmptySound = Cue("Empty");
            weapon.EquipSound = Cue("Equip");
            weapon.ReloadBeforeInsertSounds = Cue("Reload Open");
            weapon.ReloadInsertSounds = Cue("Reload Insert");
            weapon.ReloadAfterInsertSounds = Cue("Reload Close");
            weapon.Set("_rotate", rotate.transform)
                .Set("_shootPoint", Point("Shoot Point", rotate.transform, 0.4f))
                .Set("_barrelPoint", Point("Barrel Point", rotate.transform, 0.8f))
                .Set("_shellSpawnPoint", Make.Go("Shell Point", rotate.transform).transform)
                .Set("_meleeStartClip", AnimationClip.Create("Melee " + name + " Start", 0.3f))
                .Set("_meleeEndClip", AnimationClip.Create("Melee " + name + " Hit", 0.3f));
            return go;
        }

        /// <summary>A modification (WeaponMod) under the weapon, kept while its item is owned:
        /// the toggle it sets and, when it has one, its factor.</summary>
        private static void Mod(GameObject weapon, ItemType item, string toggle, string factor = null, float value = 1f)
        {
            var mod = Make.Go(item.ToString(), weapon.transform).AddComponent<WeaponMod>().Set("_modificationItem", item).Set(toggle, true);
            if (factor != null) mod.Set(factor, value);
        }

        private static Transform Point(string name, Transform parent, float x)
        {
            var point = Make.Go(name, parent).transform;
            point.localPosition = new Vector3(x, 0.2f, 0f);
            return point;
        }

        /// <summary>The zombies (GlobalReferences' enemies by type, and those placed in scenes):
        /// the slow one, the fast one and the explosive one, each the zombie with a few
        /// differences.</summary>
        private static void CreateEnemies()
        {
            Enemy = Zombie();
            FastEnemy = FastZombie();
            ExplosiveEnemy = ExplosiveZombie();
        }

        /// <summary>The zombie: sight and melee ranges, the animation states (Idle and Walk
        /// switched by Speed; a hit or a kick back to Idle), the events its clips carry (CastStep
        /// while walking, DamageInflicted in the attack, ResetState after a hit) and its behaviour
        /// tree: the TaskSelector with its children in TaskType order (Return: the first that
        /// succeeds of: calm down when the hero is lost on a ladder; stand at a restrictor zone
        /// ahead, a hard one calming every enemy; the variant's own close attacks; chase the hero
        /// and attack in melee range. Idle: stand, chasing once the hero is seen; Walk: the
        /// selector's own walking; Roar).</summary>
        private static GameObject Zombie(params Task[] closeAttacks)
        {
            var Enemy = Make.Prefab("Zombie", typeof(Rigidbody2D), typeof(UniqueName));
            Enemy.tag = "Enemy";
            Enemy.layer = LayerMask.NameToLayer("CharsCollision");
            Make.Box(Enemy, 0.6f, 1.8f);
            Make.Renderer(Enemy, "Zombie", "Middleground");
            var controller = Make.Controller("Zombie", "Idle", "Dead", "Dead Headshot", "GrabHit");
            controller.AddState("Walk", 1f, true, null, new AnimationEvent(0.25f, "CastStep"), new AnimationEvent(0.75f, "CastStep"));
            controller.AddState("Attack", 0.8f, false, "Idle", new AnimationEvent(0.4f, "DamageInflicted"));
            // A hit or a kick ends the stun as its clip ends (ResetState(EnemyState.Normal), 2).
            controller.AddState("Damage", 0.3f, false, "Idle", new AnimationEvent(0.3f, "ResetState", 2));
            controller.AddState("Kick", 0.3f, false, "Idle", new AnimationEvent(0.3f, "ResetState", 2));
            controller.AddTransition("Idle", "Walk", "Speed", 0.1f, true);
            controller.AddTransition("Walk", "Idle", "Speed", 0.1f, false);
            Make.Animator(Enemy, controller);

            var sight = Make.Go("Sight Range", Enemy.transform);
            Make.Box(sight, 12f, 2f, true).offset = new Vector2(5f, 0f);
            sight.AddComponent<InRangeDetector>().Set("_trackPlayer", true).Set("_trackEnemies", true).Set("_trackObstackles", true);
            var melee = Make.Go("Melee Range", Enemy.transform);
            Make.Box(melee, 1.2f, 2f, true).offset = new Vector2(0.6f, 0f);
            melee.AddComponent<InRangeDetector>().Set("_trackPlayer", true);

            var enemy = Enemy.AddComponent<global::Enemy>();
            enemy.Type = EnemyType.SlowZombie;
            enemy.RunSpeed = 3f;
            enemy.WalkSpeed = 1f;
            enemy.RunSpeedOffset = 0.5f;
            enemy.MinDamage = 10f;
            enemy.MaxDamage = 20f;
            enemy.Set("_inSightRange", sight.GetComponent<InRangeDetector>()).Set("_inMleeRange", melee.GetComponent<InRangeDetector>());
            // A shot into the head box (a little wider than the body, so that it is hit first)
            // plays the headshot death.
            var head = Make.Go("Head", Enemy.transform);
            head.layer = Enemy.layer;
            Make.Box(head, 0.7f, 0.4f).offset = new Vector2(0f, 0.7f);
            enemy.Set("_headshotAnimation", true);

            var chaseRange = new BehaviorDesigner.Runtime.SharedFloat { Value = 0.8f };
            var tree = Enemy.AddComponent<BehaviorDesigner.Runtime.BehaviorTree>();
            tree.RootTask = new TaskSelector
            {
                Activity = 0.5f,
                RoarChance = 0.2f,
                Children =
                {
                    new Selector { Children = Return(chaseRange, closeAttacks) },
                    new ChasePlayer { AttackRange = chaseRange },
                    new Walk(),
                    new PlaySound { SoundToPlay = AudioClip.Create("Zombie Roar", 1.5f) }
                }
            };
            return Enemy;
        }

        private static List<Task> Return(SharedFloat chaseRange, Task[] closeAttacks)
        {
            var tasks = new List<Task>
            {
                new Sequence { Children = { new IsLostOnLadder(), new DropAgression() } },
                new Sequence { Children = { new IsRestricted { OnlyHardRestriction = true }, new RunCloser(), new DropEnemiesAgression() } },
                new Sequence { Children = { new IsRestricted(), new RunCloser() } }
            };
            tasks.AddRange(closeAttacks);
            tasks.Add(new Sequence { Children = { new ChasePlayer { AttackRange = chaseRange }, new IsInMleeRange(), new Attack() } });
            return tasks;
        }

        /// <summary>The fast zombie: it runs; from its jump range it jumps at the hero (Jump: the
        /// stun as it crouches, JumpForce, the stun's end) and on reaching him grabs him (Grab;
        /// GrabHit when hit), hitting him until one of them dies.</summary>
        private static GameObject FastZombie()
        {
            var range = new SharedFloat { Value = 2.5f };
            var go = Zombie(new Sequence { Children = { new IsPlayerInRange { Range = range }, new Jump() } });
            go.name = "Fast Zombie";
            var enemy = go.GetComponent<global::Enemy>().Set("_health", 30f);
            enemy.Type = EnemyType.FastZombie;
            enemy.RunSpeed = 5f;
            enemy.MinDamage = 5f;
            enemy.MaxDamage = 10f;
            // Its bites while it clings come slower than a hit stuns the hero, so he can kick.
            enemy.AttackTime = 3f;
            go.AddComponent<EnemyJumper>().Set("_jumpRange", range.Value).Set("_applyPlayerRunOffset", true).Set("_onlyInRange", true);
            go.AddComponent<EnemyGrabber>();
            var controller = go.GetComponent<Animator>().runtimeAnimatorController;
            // ResetState(EnemyState.Jumping), 1, as it crouches; (Normal), 2, as it lands.
            controller.AddState("Jump", 0.6f, false, "Idle", new AnimationEvent(0f, "ResetState", 1), new AnimationEvent(0.2f, "JumpForce"), new AnimationEvent(0.6f, "ResetState", 2));
            controller.AddState("Grab", 1f, true);
            controller.States.Find(s => s.Name == "GrabHit").Next = "Grab";
            return go;
        }

        /// <summary>The explosive zombie: it walks slowly; hit, it burns (the Damaged layer, a
        /// burning loop), runs and blows up a little later; it blows up at once when it dies,
        /// when its attack lands (ExplodeOnAttack) or when the hero comes right up to it
        /// (Explode).</summary>
        private static GameObject ExplosiveZombie()
        {
            var go = Zombie(new Sequence { Children = { new IsPlayerInRange { Range = 0.5f }, new Explode() } });
            go.name = "Explosive Zombie";
            var enemy = go.GetComponent<global::Enemy>().Set("_health", 10f);
            enemy.Type = EnemyType.ExplosiveZombie;
            enemy.RunSpeed = 1.5f;
            var controller = go.GetComponent<Animator>().runtimeAnimatorController;
            controller.Layers.Add("Damaged");
            controller.States.Find(s => s.Name == "Attack").Clip.events = new[] { new AnimationEvent(0.4f, "ExplodeOnAttack") };
            var burning = go.AddComponent<AudioSource>();
            burning.clip = AudioClip.Create("Zombie Burning", 1f);
            burning.loop = true;
            AddExplodable(go);
            go.AddComponent<EnemyExplodable>();
            return go;
        }
    }
}

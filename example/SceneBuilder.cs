/*
 * Builds in code the objects the game scripts expect to find. It registers the prefabs, then makes
 * the car with its trails, a camera that follows it, the GameManager object with Player and
 * ModelManager, and the UI object. The editor fields are set by hand right after AddComponent.
 * Roads, Grounds and NextCorner read GameManager's private lists by reflection so Program can
 * report on them.
 */
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Game.Core;
using Assets.Scripts.Game.UI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scene and prefabs as the Unity project would hold them, built in code (the host's part).
    /// The car models are blank placeholders.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Each frame the example plays lasts this long, so 60 frames make one second of game time.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;

        public static void Build()
        {
            // Prefabs come first. Resources.Register takes each one out of Host's object list, so
            // the prefabs themselves get no frames or contacts; only their pooled copies do.
            RegisterAssets();

            var car = new GameObject("Car");
            // The Rigidbody makes Host check the car's box against every other box, which is how
            // the car gets trigger and collision messages.
            car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>();
            car.AddComponent<MeshFilter>();
            car.AddComponent<MeshRenderer>();
            car.AddComponent<AudioSource>();
            // Children made after this turn keep a world rotation of identity, so their local
            // rotation holds the opposite 45° yaw.
            car.transform.rotation = Quaternion.Euler(0, 45, 0);
            var effects = Child(car, "Effects");
            var left = Child(car, "LeftTrail");
            var right = Child(car, "RightTrail");
            // Car's Awake runs inside AddComponent, before any of the fields below are set.
            var c = car.AddComponent<Car>();
            c._speed = 5;
            c._maxSpeed = 10;
            c._effectsGameObject = effects;
            c._leftTrailTransform = left.transform;
            c._rightTrailTransform = right.transform;
            c._leftTrailRenderer = left.AddComponent<TrailRenderer>();
            c._rightTrailRenderer = right.AddComponent<TrailRenderer>();

            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(-7, 10, -7);
            var follow = camera.AddComponent<CameraFollow>();
            follow._camera = camera.AddComponent<Camera>();
            follow._target = car.transform;

            var manager = new GameObject("GameManager");
            var m = manager.AddComponent<GameManager>();
            m._audio = manager.AddComponent<AudioSource>();
            m._light = new GameObject("Light").AddComponent<Light>();
            // Layers are numbered in the order they are first named. RegisterAssets named Wall (1)
            // and then Ground (2), so this mask is 1 << 2 = 4.
            m._checkGroundMoveLayerMask = 1 << LayerMask.NameToLayer("Ground");
            manager.AddComponent<Player>();
            manager.AddComponent<ModelManager>();

            var ui = new GameObject("UI");
            ui.AddComponent<MainUI>();
            ui.AddComponent<MenuUI>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        static GameObject Box(string name, Vector3 center, Vector3 size)
        {
            var go = new GameObject(name);
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return go;
        }

        static void RegisterAssets()
        {
            var line = new GameObject("Line");
            var l = line.AddComponent<Line>();
            l._oneGameObject = Child(line, "One");
            l._twoGameObject = Child(line, "Two");
            Resources.Register("Prefabs/Line", line);

            // A trigger box reaching up over the car, so the car leaving the road is seen.
            var road = Box("Road", new Vector3(0, 5, 0), new Vector3(1, 11, 1));
            // As a trigger, the road sends OnTriggerEnter and OnTriggerExit instead of collision
            // messages; its box spans y -0.5 to 10.5.
            road.GetComponent<BoxCollider>().isTrigger = true;
            road.AddComponent<Road>();
            Resources.Register("Prefabs/Road", road);

            var white = new GameObject("White");
            white.AddComponent<WhiteLine>();
            Resources.Register("Prefabs/White", white);

            // Walls are scaled along z from their origin.
            var wall = Box("Wall", new Vector3(0, 0.5f, 0.5f), Vector3.one);
            wall.tag = "Wall";
            wall.layer = LayerMask.NameToLayer("Wall");
            wall.AddComponent<Wall>();
            Resources.Register("Prefabs/Wall", wall);

            var tree = new GameObject("Tree1");
            tree.AddComponent<Tree>();
            Resources.Register("Prefabs/Tree1", tree);

            // With the object at y -1 and its centre at -0.5, the box spans y -2 to -1 and 1000
            // units each way across.
            var ground = Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000));
            ground.transform.position = new Vector3(0, -1, 0);
            ground.layer = LayerMask.NameToLayer("Ground");
            ground.AddComponent<Ground>();
            Resources.Register("Prefabs/Ground", ground);

            // Ids 0 to 34 give 35 mesh and material pairs. Each mesh's bounds size of 0.8 by 0.6
            // by 1.6 becomes the size ModelManager reports.
            for (int id = 0; id <= 34; id++)
            {
                var mesh = new Mesh { name = "Car" + id, bounds = new Bounds(new Vector3(0, 0.3f, 0), new Vector3(0.8f, 0.6f, 1.6f)) };
                Resources.Register("Models/Car" + id, mesh);
                Resources.Register("Materials/Car" + id, new Material { name = "Car" + id });
            }
        }

        public static List<Road> Roads() => Field<List<Road>>("_roadList");

        public static List<Ground> Grounds() => Field<List<Ground>>("_groundList");

        /// <summary>
        /// The name must match a non-public instance field of GameManager; the value is read from
        /// the object in GameManager.inst.
        /// </summary>
        static T Field<T>(string name) =>
            (T)typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.inst);

        // The corner the car has not left yet, the nearest on the way.
        public static Road NextCorner() => Roads().Find(r => r._lineType == LineType.Two && !r._isExit);
    }
}

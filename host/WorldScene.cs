// Host (Unity's part): the game scene's world: the fisherman with his rod, the fish, the lake, the rods,
// lures and lakes to load, the camera and (for the start-up scene) the audio. Art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using Puppet2D;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the game scene's world and the start-up audio from plain components. Like StartScene,
    /// it fills private fields by name through SceneUtil.Set. Each prefab is passed to
    /// EngineHost.MakePrefab only after all of its fields are wired.
    /// </summary>
    public static class WorldScene
    {
        #region Numbers

        // The lake spans x -20..20; the fisherman stands on the right shore, the water lies left of ShoreX.
        private const float LakeLength = 40f;
        /// <summary>
        /// The water spans y from WaterTop 0 down to WaterDepth -10. The banks, spawn bands and
        /// water trigger below are all placed inside that 10-unit column.
        /// </summary>
        private const float WaterTop = 0f;
        private const float WaterDepth = -10f;
        /// <summary>
        /// ShoreX 11.5 is the right bank's left edge. Less one unit, it is also the close spawn
        /// areas' right edge (10.5), so no fish spawns within a unit of the shore.
        /// </summary>
        private const float ShoreX = 11.5f;

        // Rod pivot (the shoulder). The rod points along the container's -x; the container starts turned
        // -20 degrees, so at joint angle 0 the rod points up-left (FishingRod.Angle() = 200). The rod is long
        // enough that a full cast lands the lure left of x = 4 (far areas), where the luring tutorial starts.
        private static readonly Vector2 Pivot = new Vector2(12.5f, 2f);
        /// <summary>
        /// Four parts of 2 units put the last part, and the tip on it, 8 units from the rod's root
        /// along its -x.
        /// </summary>
        private const float RodRestRotation = -20f;
        private const int RodParts = 4;
        private const float RodPartLength = 2f;

        // Joint angle limits: Angle() from 200 (cast) up to 330 (pulled back), 290 with the line out.
        private const float RodUpperAngle = 0f;
        /// <summary>
        /// The joint range is 130 degrees wide, so with Angle() = 200 at joint angle 0 the
        /// pulled-back limit is 200 + 130 = 330.
        /// </summary>
        private const float RodLowerAngle = 130f;

        private const float SegmentLength = 0.5f;
        /// <summary>
        /// StartLength 1 equals two SegmentLength steps of 0.5, and MaxLength 10 equals twenty.
        /// </summary>
        private const float StartLength = 1f;
        private const int MaxLength = 10;

        // Joints share their corrections by inverse mass: the rod is far heavier than the line, and a node
        // weighs half a light fish (prefabWeight): the line pulls a fish in, and one fighting a held line holds
        // against it until it is lost (FightFishState's TimeToDiscard). Drag slows the lure's cast and
        // sinking; the heavier line's drag keeps it from swinging the sunk lure back under the tip within seconds,
        // so fish can follow the lure.
        private const float RodContainerMass = 10000f;
        /// <summary>
        /// Each rod part weighs a tenth of the container and 2000 times a rope node, so the line
        /// gives way long before the rod does.
        /// </summary>
        private const float RodPartMass = 1000f;
        private const float NodeMass = 0.5f;
        private const float LureDrag = 2f;
        private const float NodeDrag = 2f;

        /// <summary>
        /// The fish's capsule is 1.2 wide, so its front end sits at x 0.6 and the mouth at 0.55
        /// lies just inside it. The mouth joint's anchor, the "joint" marker and the FishMouth
        /// object all use this one offset.
        /// </summary>
        private const float FishMouthX = 0.55f;

        // Camera as the portrait screen shows the fisherman at the start.
        private const float CameraSize = 7.68f;
        /// <summary>
        /// The camera stands at y 3. orthographicSize is the view's half-height, so 7.68 spans y
        /// -4.68 to 10.68: the top 4.68 units of water and the fisherman at y 2.
        /// </summary>
        private const float CameraY = 3f;

        #endregion

        /// <summary>
        /// The character, fish manager, location, screen effects and resource loader each land in a
        /// private field of gameData, and the camera is built last as a free object. ShopIds reads
        /// GameBalance.Instance, so the balance with its shop list must already be loaded when this
        /// runs.
        /// </summary>
        public static void Build(GameData gameData)
        {
            // ScreenEffects only gets its two colors here: white by day and a dimmed blue by
            // night.
            ScreenEffects effects = ScriptableObject.CreateInstance<ScreenEffects>();
            SceneUtil.Set(effects, "_dayColor", Color.white);
            SceneUtil.Set(effects, "_nightColor", new Color(0.35f, 0.4f, 0.65f));

            SceneUtil.Set(gameData, "_character", BuildCharacter());
            SceneUtil.Set(gameData, "_fishManager", BuildFishManager());
            SceneUtil.Set(gameData, "_location", BuildLocation());
            SceneUtil.Set(gameData, "_screenEffects", effects);
            SceneUtil.Set(gameData, "_resourceLoader", BuildResources());
            BuildCamera();
        }

        #region Character

        /// <summary>
        /// The fisherman is a static body at the pivot with a rod container hinged to it. He also
        /// gets hand targets, the animator's links, and a head with one sprite per shop head.
        /// </summary>
        private static Character BuildCharacter()
        {
            Character character = SceneUtil.Add<Character>("Character");
            GameObject root = character.gameObject;
            root.tag = "Player";
            Rigidbody2D body = root.AddComponent<Rigidbody2D>();
            // The body is static, so the fisherman never moves and the rod container's hinge turns
            // about a fixed point.
            body.bodyType = RigidbodyType2D.Static;

            // The rod container turns on the hand joint, whose motor the controller drives.
            GameObject container = SceneUtil.Go("RodContainer", root.transform);
            container.tag = "Player";
            container.transform.eulerAngles = new Vector3(0f, 0f, RodRestRotation);
            // Hinge gives the container no gravity, a motor and limits, with the character's
            // static body as the other end.
            HingeJoint2D hand = Hinge(container, RodContainerMass, body);

            GameObject handIK = SceneUtil.Go("HandIK", root.transform);
            // This offset is relative to the root, so after the move to Pivot the hand target sits
            // at (12.4, 2.7).
            handIK.transform.localPosition = new Vector3(-0.1f, 0.7f, 0f);
            // The arms' joints: the animator reads one's angle and turns the other (no bodies, so no physics).
            HingeJoint2D rightHand = SceneUtil.Add<HingeJoint2D>("RightHand", root.transform);
            HingeJoint2D leftHand = SceneUtil.Add<HingeJoint2D>("LeftHand", root.transform);

            CharacterAnimator animator = new CharacterAnimator();
            SceneUtil.Set(animator, "_character", character);
            SceneUtil.Set(animator, "_handIK", handIK);
            SceneUtil.Set(animator, "_animator", root.AddComponent<Animator>());
            SceneUtil.Set(animator, "_leftHand", leftHand);
            SceneUtil.Set(animator, "_rightHand", rightHand);

            HeadBehaviour head = SceneUtil.Add<HeadBehaviour>("Head", root.transform);
            head.transform.localPosition = new Vector3(0f, 1.2f, 0f);
            List<ItemImage> heads = new List<ItemImage>();
            // One ItemImage is made per shop item of type head, each with a blank sprite named
            // Head_ plus the item's id. An empty shop list leaves the head with no images.
            foreach (string id in ShopIds(ShopSettings.Type.head))
            {
                ItemImage item = new ItemImage();
                SceneUtil.Set(item, "_id", id);
                SceneUtil.Set(item, "_sprite", Blank<Sprite>("Head_" + id));
                heads.Add(item);
            }
            SceneUtil.Set(head, "_heads", heads);
            SceneUtil.Set(head, "_spriteRenderer", head.gameObject.AddComponent<SpriteRenderer>());

            SceneUtil.Set(character, "_characterAnimator", animator);
            SceneUtil.Set(character, "_rodContainer", container.transform);
            SceneUtil.Set(character, "_hand", hand);
            SceneUtil.Set(character, "_rigidbody2D", body);
            SceneUtil.Set(character, "_head", head);
            // The root is moved last, after every child is parented, so the whole rig lands at
            // Pivot (12.5, 2) together.
            root.transform.position = Pivot;
            return character;
        }

        #endregion

        #region Fish

        /// <summary>
        /// The manager holds a generator with a fish container, a die position, eight spawn areas
        /// (two distances times four bands) and the fish prefab.
        /// </summary>
        private static FishManager BuildFishManager()
        {
            FishManager manager = SceneUtil.Add<FishManager>("FishManager");
            Transform container = SceneUtil.Go("Fishes", manager.transform).transform;
            Transform diePosition = SceneUtil.Go("DieFishPosition", manager.transform).transform;
            // This point lies right of the right bank (x 11.5 to 12.5) and 1.2 above the water's
            // top.
            diePosition.position = new Vector3(16.5f, 1.2f, 0f);

            // Close areas lie between a short cast's reach and the shore, far ones beyond, in four depth bands;
            // each box only gives a rect (kept out of the physics). FishGenerator halves the last one's count.
            Transform areas = SceneUtil.Go("SpawnAreas", manager.transform).transform;
            List<SpawnArea> spawnAreas = new List<SpawnArea>();
            // Five band edges give four depth bands, band i running from bands[i + 1] up to
            // bands[i]. Band 0 runs from -2 to -0.5 and band 3 from -9.5 to -7, all inside the
            // water's -10..0.
            float[] bands = { -0.5f, -2f, -4.5f, -7f, -9.5f };
            foreach (SpawnArea.DistanceType distance in new[] { SpawnArea.DistanceType.Close, SpawnArea.DistanceType.Far })
            {
                // Close areas run from x 4 to 10.5 and far areas from -6 to 4, so the two meet at
                // x 4 without overlapping.
                float xMin = distance == SpawnArea.DistanceType.Close ? 4f : -6f;
                float xMax = distance == SpawnArea.DistanceType.Close ? ShoreX - 1f : 4f;
                for (int i = 0; i < 4; i++)
                {
                    // The band index is cast straight to AreaType, pairing enum values 0 to 3 with
                    // bands 0 to 3 in that order.
                    SpawnArea.AreaType type = (SpawnArea.AreaType)i;
                    // Trigger takes the rect's lower-left corner: Close with i = 0 gives Rect(4,
                    // -2, 6.5, 1.5), a box centered at (7.25, -1.25).
                    BoxCollider2D rect = Trigger("Area" + type + distance, areas, new Rect(xMin, bands[i + 1], xMax - xMin, bands[i] - bands[i + 1]));
                    rect.enabled = false;
                    SpawnArea area = new SpawnArea();
                    SceneUtil.Set(area, "_spawnRect", rect);
                    SceneUtil.Set(area, "_type", type);
                    SceneUtil.Set(area, "_distanceType", distance);
                    spawnAreas.Add(area);
                }
            }

            FishGenerator generator = new FishGenerator();
            SceneUtil.Set(generator, "_container", container);
            SceneUtil.Set(generator, "_spawnAreas", spawnAreas.ToArray());
            SceneUtil.Set(generator, "_dieFishPosition", diePosition);
            SceneUtil.Set(generator, "_fishPrefabObject", BuildFishPrefab());
            SceneUtil.Set(manager, "_fishGenerator", generator);
            return manager;
        }

        // A fish: a kinematic body (dynamic once hooked) with its mouth joint, skin, mouth, eyes, bubbles, splash, title, glow.
        private static GameObject BuildFishPrefab()
        {
            GameObject fish = SceneUtil.Go("Fish");
            // The body is kinematic with no gravity and a fixed rotation, so the prefab moves only
            // where code places it.
            Rigidbody2D body = fish.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            body.gravityScale = 0f;
            body.freezeRotation = true;
            CapsuleCollider2D collider = fish.AddComponent<CapsuleCollider2D>();
            collider.size = new Vector2(1.2f, 0.5f);
            // The mouth joint is anchored at the mouth and starts disabled. With auto-configure
            // off, its connected anchor is not recomputed from the bodies' positions.
            HingeJoint2D joint = fish.AddComponent<HingeJoint2D>();
            joint.anchor = new Vector2(FishMouthX, 0f);
            joint.autoConfigureConnectedAnchor = false;
            joint.enabled = false;
            // A child marker at the same mouth offset as the joint's anchor.
            SceneUtil.Go("joint", fish.transform).transform.localPosition = new Vector3(FishMouthX, 0f, 0f);
            Animator animator = fish.AddComponent<Animator>();
            Puppet2D_GlobalControl puppet = fish.AddComponent<Puppet2D_GlobalControl>();

            Transform root = SceneUtil.Go("Root", fish.transform).transform;
            MeshRenderer bodyRenderer = SceneUtil.Add<MeshRenderer>("Body", root);
            // The body's mesh renderer carries the InvisibleRenderer that FishRenderer later
            // receives as _renderer.
            InvisibleRenderer invisible = bodyRenderer.gameObject.AddComponent<InvisibleRenderer>();

            FishMouth mouth = SceneUtil.Add<FishMouth>("Mouth", root);
            SpriteRenderer mouthRenderer = mouth.gameObject.AddComponent<SpriteRenderer>();
            SceneUtil.Set(mouth, "_closeMouth", SceneUtil.Go("Close", mouth.transform).transform);
            SceneUtil.Set(mouth, "_openMouth", SceneUtil.Go("Open", mouth.transform).transform);
            mouth.transform.localPosition = new Vector3(FishMouthX, 0f, 0f);

            Transform eyes = SceneUtil.Go("Eyes", root).transform;
            FishEye eye = SceneUtil.Add<FishEye>("Eye", eyes);
            eyes.localPosition = new Vector3(0.35f, 0.08f, 0f);
            // The eyes group sits at (0.35, 0.08), ahead of the center toward the mouth, with an
            // eye radius of 0.03.
            SceneUtil.Set(eye, "_radius", 0.03f);
            SpriteRenderer eyeRenderer = eye.gameObject.AddComponent<SpriteRenderer>();

            // The skin gets its own renderer for the body, the tail and each of the three fins,
            // all under Root. It also takes the mouth's and the eye's sprite renderers, the blank
            // skin data and two blank shaders.
            FishSkinMesh skin = fish.AddComponent<FishSkinMesh>();
            SceneUtil.Set(skin, "_skinData", GameScene.BlankSkinData());
            SceneUtil.Set(skin, "_bodyShader", Blank<Shader>("FishBody"));
            SceneUtil.Set(skin, "_detailsShader", Blank<Shader>("FishDetails"));
            SceneUtil.Set(skin, "_bodyRenderer", bodyRenderer);
            SceneUtil.Set(skin, "_tailRenderer", SceneUtil.Add<MeshRenderer>("Tail", root));
            SceneUtil.Set(skin, "_finSideLeftRenderer", SceneUtil.Add<MeshRenderer>("FinSideLeft", root));
            SceneUtil.Set(skin, "_finSideRightRenderer", SceneUtil.Add<MeshRenderer>("FinSideRight", root));
            SceneUtil.Set(skin, "_finUpRenderer", SceneUtil.Add<MeshRenderer>("FinUp", root));
            SceneUtil.Set(skin, "_rootContainer", root);
            SceneUtil.Set(skin, "_mouthRenderer", mouthRenderer);
            SceneUtil.Set(skin, "_eyes", eyeRenderer);

            FishAnimator fishAnimator = fish.AddComponent<FishAnimator>();
            SceneUtil.Set(fishAnimator, "_animator", animator);
            SceneUtil.Set(fishAnimator, "_mouth", mouth);

            ParticleSystem bubbles = SceneUtil.Add<ParticleSystem>("Bubbles", fish.transform);
            bubbles.gameObject.AddComponent<Renderer>();
            bubbles.gameObject.AddComponent<ColorParticleObject>();
            Transform glow = SceneUtil.Add<SpriteRenderer>("Glow", fish.transform).transform;

            // Only one eye is made, so _eyes is a one-element array and _eyeSpriteRenderer is that
            // same eye's renderer.
            SimpleFishBehaviour behaviour = fish.AddComponent<SimpleFishBehaviour>();
            SceneUtil.Set(behaviour, "_particleSystem", bubbles);
            SceneUtil.Set(behaviour, "_waterSplash", SceneUtil.Add<ParticleSystem>("Splash", fish.transform));
            SceneUtil.Set(behaviour, "_fishAnimator", fishAnimator);
            SceneUtil.Set(behaviour, "_skin", skin);
            SceneUtil.Set(behaviour, "_eyes", new[] { eye });
            SceneUtil.Set(behaviour, "_titleLabel", SceneUtil.Add<TextMesh>("Title", fish.transform));
            SceneUtil.Set(behaviour, "_glow", glow);
            SceneUtil.Set(behaviour, "_dieEye", Blank<Sprite>("DieEye"));
            SceneUtil.Set(behaviour, "_eyeSpriteRenderer", eyeRenderer);

            // FishRenderer links the puppet control, the Animator, the body, the behaviour and the
            // invisible renderer, so it is added after the behaviour it points to exists.
            FishRenderer renderer = fish.AddComponent<FishRenderer>();
            SceneUtil.Set(renderer, "_puppetController", puppet);
            SceneUtil.Set(renderer, "_animator", animator);
            SceneUtil.Set(renderer, "_rigidbody", body);
            SceneUtil.Set(renderer, "_behaviour", behaviour);
            SceneUtil.Set(renderer, "_renderer", invisible);

            // The fish becomes a prefab only after every field above is set.
            EngineHost.MakePrefab(fish);
            return fish;
        }

        #endregion

        #region Location

        // The lake's numbers, its larvae and triggers: the air over the water, the banks fish turn at, the main
        // screen (the lake's half by the fisherman, around the rod's tip and the line's reach, where a hooked fish
        // fights) and the shore where a fish is caught.
        private static GameLocation BuildLocation()
        {
            // The two larva prefabs differ only in their name and the _isToxic flag.
            WaterBonusManager bonuses = new WaterBonusManager();
            SceneUtil.Set(bonuses, "_larvaPrefab", BuildLarvaPrefab("Larva", false));
            SceneUtil.Set(bonuses, "_toxicLarvaPrefab", BuildLarvaPrefab("ToxicLarva", true));

            GameLocation location = ScriptableObject.CreateInstance<GameLocation>();
            SceneUtil.Set(location, "_length", LakeLength);
            SceneUtil.Set(location, "_waterTop", WaterTop);
            SceneUtil.Set(location, "_waterDepth", WaterDepth);
            SceneUtil.Set(location, "_waterBonusManager", bonuses);

            Transform root = SceneUtil.Go("Location").transform;
            // Rect(-20, 0, 40, 20) covers the full lake width from the water's top up 20 units.
            Trigger("Air", root, new Rect(-LakeLength / 2f, WaterTop, LakeLength, 20f));
            // The banks are one unit wide and as deep as the water. The left one sits at x
            // -21..-20, just outside the lake, and the right one at 11.5..12.5, starting at
            // ShoreX.
            Trigger("LeftBank", root, new Rect(-LakeLength / 2f - 1f, WaterDepth, 1f, WaterTop - WaterDepth)).gameObject.layer = LayerMask.NameToLayer("bg");
            Trigger("RightBank", root, new Rect(ShoreX, WaterDepth, 1f, WaterTop - WaterDepth)).gameObject.layer = LayerMask.NameToLayer("bg");
            // Rect(0, -12, 20, 22) covers x 0 to 20 and y -12 to 10: the lake's right half,
            // reaching two units below its bottom.
            Trigger("MainScreen", root, new Rect(0f, WaterDepth - 2f, LakeLength / 2f, 22f)).gameObject.AddComponent<MainScreenTrigger>();
            // Rect(8, 0.5, 7, 7.5) covers x 8 to 15 and y 0.5 to 8: around the pivot and half a
            // unit above the water.
            Trigger("DieTrigger", root, new Rect(Pivot.x - 4.5f, WaterTop + 0.5f, 7f, 7.5f)).gameObject.AddComponent<DieTrigger>();
            // A 3D box collider placed at the water column's middle depth, y -5.
            SceneUtil.Add<BoxCollider>("Water3DTrigger", root).transform.position = new Vector3(0f, (WaterTop + WaterDepth) / 2f, 0f);
            return location;
        }

        /// <summary>
        /// A box collider is placed by its center, so the rect's lower-left corner is shifted by
        /// half its size. For example, Rect(8, 0.5, 7, 7.5) gives center (11.5, 4.25) and size (7,
        /// 7.5). Every box made here is a trigger.
        /// </summary>
        private static BoxCollider2D Trigger(string name, Transform parent, Rect rect)
        {
            BoxCollider2D box = SceneUtil.Add<BoxCollider2D>(name, parent);
            box.transform.position = new Vector3(rect.x + rect.width / 2f, rect.y + rect.height / 2f, 0f);
            box.size = new Vector2(rect.width, rect.height);
            box.isTrigger = true;
            return box;
        }

        private static Larva BuildLarvaPrefab(string name, bool isToxic)
        {
            // A larva is a trigger circle of radius 0.3 with a sprite renderer, and its own object
            // becomes the prefab.
            Larva larva = SceneUtil.Add<Larva>(name);
            SceneUtil.Set(larva, "_isToxic", isToxic);
            CircleCollider2D collider = larva.gameObject.AddComponent<CircleCollider2D>();
            collider.radius = 0.3f;
            collider.isTrigger = true;
            larva.gameObject.AddComponent<SpriteRenderer>();
            EngineHost.MakePrefab(larva.gameObject);
            return larva;
        }

        #endregion

        #region Resources

        /// <summary>
        /// One prefab is made per shop id for each of lures, rods and lakes. ToList runs each query
        /// at once, so all prefabs are built here, in shop-list order.
        /// </summary>
        private static ResourcesLoader BuildResources()
        {
            ResourcesLoader loader = ScriptableObject.CreateInstance<ResourcesLoader>();
            loader._lures = ShopIds(ShopSettings.Type.lure).Select(id => Resource(id, BuildLurePrefab(id))).ToList();
            loader._rods = ShopIds(ShopSettings.Type.rod).Select(id => Resource(id, BuildRodPrefab(id))).ToList();
            loader._locations = ShopIds(ShopSettings.Type.location).Select(id => Resource(id, BuildLakePrefab(id))).ToList();
            return loader;
        }

        private static GameResource Resource(string id, GameObject prefab)
        {
            // The id comes in through the constructor and the prefab through the private field.
            GameResource resource = new GameResource(id);
            SceneUtil.Set(resource, "_gameObject", prefab);
            return resource;
        }

        // A rod: the reel, flexible parts hinged one to the next (the first to the container when loaded),
        // the tip and the rope on the last part.
        private static GameObject BuildRodPrefab(string id)
        {
            GameObject rod = SceneUtil.Go("Rod_" + id);
            rod.tag = "Player";
            GameObject reel = SceneUtil.Go("Reel", rod.transform);
            reel.transform.localPosition = new Vector3(0.3f, -0.2f, 0f);

            Transform[] parts = new Transform[RodParts];
            Rigidbody2D previous = null;
            // The parts are siblings under the rod, at local x -2, -4, -6 and -8. Part0's hinge
            // gets a null body, and each later part is hinged to the part before it.
            for (int i = 0; i < parts.Length; i++)
            {
                GameObject part = SceneUtil.Go("Part" + i, rod.transform);
                part.tag = "Player";
                part.transform.localPosition = new Vector3(-RodPartLength * (i + 1), 0f, 0f);
                // After the loop, previous holds the last part's body, which becomes the rope's
                // connection point.
                previous = Hinge(part, RodPartMass, previous).GetComponent<Rigidbody2D>();
                parts[i] = part.transform;
            }
            Transform tip = SceneUtil.Go("Tip", parts[parts.Length - 1]).transform;
            // The tip sits at the last part's origin, 8 units out from the rod's root.
            tip.localPosition = Vector3.zero;

            RopeSettings ropeSettings = new RopeSettings();
            SceneUtil.Set(ropeSettings, "_segmentLength", SegmentLength);
            SceneUtil.Set(ropeSettings, "_startLength", StartLength);
            SceneUtil.Set(ropeSettings, "_maxLength", MaxLength);

            Rope rope = SceneUtil.Add<Rope>("Rope", rod.transform);
            LineRenderer ropeLine = rope.gameObject.AddComponent<LineRenderer>();
            SceneUtil.Set(rope.gameObject.AddComponent<RopeRenderer>(), "_lineRenderer", ropeLine);
            // Each rod builds its own node prefab, so every rope has a separate one.
            SceneUtil.Set(rope, "_ropeNodePrefab", BuildNodePrefab());
            SceneUtil.Set(rope, "_connectionPoint", previous);
            SceneUtil.Set(rope, "_ropeSettings", ropeSettings);

            RodSettings settings = new RodSettings();
            SceneUtil.Set(settings, "_upperAngle", RodUpperAngle);
            SceneUtil.Set(settings, "_lowerAngle", RodLowerAngle);
            SceneUtil.Set(settings, "_castSpeed", 500f);
            SceneUtil.Set(settings, "_swingSpeed", 100f);
            SceneUtil.Set(settings, "_freeSpeed", 70f);
            SceneUtil.Set(settings, "_endFreeAngle", 230f);
            SceneUtil.Set(settings, "_freeReelSpeedRatio", 3f);
            SceneUtil.Set(settings, "_reelSpeedRatio", 6f);

            FishingRod fishingRod = new FishingRod();
            SceneUtil.Set(fishingRod, "_rodSettings", settings);
            SceneUtil.Set(fishingRod, "_tip", tip);
            SceneUtil.Set(fishingRod, "_rope", rope);
            SceneUtil.Set(fishingRod, "_reel", reel);
            // The rod's root gets its own LineRenderer for the FishingRod, separate from the one
            // the rope's renderer draws with.
            SceneUtil.Set(fishingRod, "_lineRenderer", rod.AddComponent<LineRenderer>());
            SceneUtil.Set(fishingRod, "_flexibleParts", parts);
            // FishingRod is a plain object, held only through the RodBehaviour's field.
            SceneUtil.Set(rod.AddComponent<RodBehaviour>(), "_fishingRod", fishingRod);

            EngineHost.MakePrefab(rod);
            return rod;
        }

        // A body without gravity on a motor hinge to connected, as the rod container and rod parts are.
        private static HingeJoint2D Hinge(GameObject go, float mass, Rigidbody2D connected)
        {
            // With gravityScale 0, only joints, motors and contacts move the body, and its mass
            // sets its share of each joint correction.
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.gravityScale = 0f;
            body.mass = mass;
            HingeJoint2D joint = go.AddComponent<HingeJoint2D>();
            // connected may be null, as for Part0; Unity then ties a 2D joint to a fixed point in
            // the world.
            joint.connectedBody = connected;
            // Motor and limits are switched on here, but the motor speed and the limit angles are
            // not set.
            joint.useMotor = true;
            joint.useLimits = true;
            return joint;
        }

        // A body whose joint keeps it at most distance from the body it is connected to (rope nodes, lures).
        private static Rigidbody2D Roped(GameObject go, float drag, float distance)
        {
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.drag = drag;
            DistanceJoint2D joint = go.AddComponent<DistanceJoint2D>();
            joint.autoConfigureConnectedAnchor = false;
            // With maxDistanceOnly, the joint acts like a slack line: the bodies may come closer
            // than distance but never drift farther apart. No connected body is set here.
            joint.distance = distance;
            joint.maxDistanceOnly = true;
            return body;
        }

        private static Node BuildNodePrefab()
        {
            GameObject node = SceneUtil.Go("Node");
            // A node stays at most one SegmentLength, 0.5, from its connected body, and weighs
            // 0.5.
            Roped(node, NodeDrag, SegmentLength).mass = NodeMass;
            Node component = node.AddComponent<Node>();
            EngineHost.MakePrefab(node);
            return component;
        }

        private static GameObject BuildLurePrefab(string id)
        {
            GameObject lure = SceneUtil.Go("Lure_" + id);
            // The lure hangs at most half a segment, 0.25, from its connected body, with the same
            // drag of 2 as a node.
            Roped(lure, LureDrag, SegmentLength / 2f);
            lure.AddComponent<CapsuleCollider2D>();
            lure.AddComponent<SpriteRenderer>().sprite = Blank<Sprite>("Lure_" + id);
            SceneUtil.Set(lure.AddComponent<SimpleLureBehaviour>(), "_id", id);
            EngineHost.MakePrefab(lure);
            return lure;
        }

        private static GameObject BuildLakePrefab(string id)
        {
            GameObject lake = SceneUtil.Go("Lake_" + id);
            lake.AddComponent<SpriteRenderer>().sprite = Blank<Sprite>("Lake_" + id);
            EngineHost.MakePrefab(lake);
            return lake;
        }

        #endregion

        #region Camera and audio

        private static void BuildCamera()
        {
            // The MainCamera tag is the one Camera.main looks up.
            GameObject camera = SceneUtil.Go("Main Camera");
            camera.tag = "MainCamera";
            // z -10 puts the camera ten units in front of the z 0 plane that every object built
            // here uses.
            camera.transform.position = new Vector3(0f, CameraY, -10f);
            camera.AddComponent<Camera>().orthographicSize = CameraSize;
            camera.AddComponent<ScaleCamera>();
        }

        // In the start-up scene (StartScene): the audio manager keeps itself across loads and start-up waits for it.
        internal static void BuildAudio()
        {
            // The clips are fixed-length placeholders. The fish array holds four, in the order
            // small, middle, big, huge.
            AudioData data = ScriptableObject.CreateInstance<AudioData>();
            SceneUtil.Set(data, "_buttonClick", Clip("ButtonClick", 0.2f));
            SceneUtil.Set(data, "_ambient", new[] { Clip("Ambient", 30f) });
            SceneUtil.Set(data, "_ambientMusic", new[] { Clip("AmbientMusic", 60f) });
            SceneUtil.Set(data, "_catchFish", new[] { Clip("CatchFish", 1f) });
            SceneUtil.Set(data, "_fish", new[] { Clip("FishSmall", 1f), Clip("FishMiddle", 1f), Clip("FishBig", 1f), Clip("FishHuge", 1f) });
            SceneUtil.Set(data, "_reel", new[] { Clip("Reel", 0.5f) });
            SceneUtil.Set(data, "_waterSplash", new[] { Clip("WaterSplash", 0.5f) });
            SceneUtil.Set(data, "_fishFromHatch", Clip("FishFromHatch", 1f));
            SceneUtil.Set(data, "_fishToHatch", Clip("FishToHatch", 1f));
            SceneUtil.Set(data, "_coins", Clip("Coins", 0.5f));
            SceneUtil.Set(data, "_dailyBonus", Clip("DailyBonus", 1f));
            SceneUtil.Set(data, "_fishEatsLure", Clip("FishEatsLure", 0.5f));
            SceneUtil.Set(data, "_fishEscape", Clip("FishEscape", 0.5f));
            SceneUtil.Set(data, "_catchLarva", Clip("CatchLarva", 0.5f));
            // The audio data is complete before it is stored on the AudioManager.
            SceneUtil.Set(SceneUtil.Add<AudioManager>("AudioManager"), "_audioData", data);
        }

        private static AudioClip Clip(string name, float seconds)
        {
            // The sample count is seconds times 44100, for a mono 44.1 kHz clip that is not
            // streamed. For example, 0.2 s gives 8820 samples and 60 s gives 2,646,000; the int
            // cast drops any fraction.
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        #endregion

        private static IEnumerable<string> ShopIds(ShopSettings.Type type)
        {
            // Each shop item's type string is compared exactly, case included, with the enum's
            // name. Personal ids are yielded lazily, so GameBalance.Instance is read again each
            // time the result is enumerated.
            return GameBalance.Instance.Shop.List.Where(item => item.type == type.ToString()).Select(item => item.personalId);
        }

        private static T Blank<T>(string name) where T : Object, new()
        {
            // Only the name is set, giving an empty Sprite or Shader that fills a field.
            return new T { name = name };
        }
    }
}

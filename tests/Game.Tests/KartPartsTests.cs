/*
 * Tests each kart part and track effect on its own, without building a race scene. Each test
 * builds a few game objects with the GameTest helpers (Build, Make), sets the fields the inspector
 * would set, then advances simulated time with Run or EngineHost.Frame and checks transforms,
 * colours, emission values and whether objects still exist. Nothing is shared between tests except
 * static game state such as KGS.MultiPlayerLevelName and PlayerCalculations.IsRaceFinished, which
 * tests set directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

namespace Game.Tests
{
    /// <summary>The kart's parts and the track's effects, as their scene objects hold them.</summary>
    public class KartPartsTests : GameTest
    {
        /// <summary>Sets a private [SerializeField] value as the inspector does.</summary>
        static void SetInspectorField(Component component, string field, object value)
        {
            // GetField with these flags finds only non-public instance fields visible on the
            // runtime type, so a private field declared on a base class is not found; a wrong name
            // makes GetField return null and SetValue then throws NullReferenceException.
            component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Vector3 equality only tolerates tiny float differences, so positions reached by
            // simulation are compared within a distance of 0.001, and the message shows both
            // values on failure.
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);
        }

        [Fact]
        public void DashboardMudguardAndSuspensionFollowTheDrivenKart()
        {
            // Assigned inside the Build callback so the wheel and the dashboard can be pointed at
            // the same controller.
            CarControllerN car = null;
            GameObject kart = Build("Kart", go =>
            {
                go.AddComponent<Rigidbody>();
                car = go.AddComponent<CarControllerN>();
                car.MaxSpeed = 10;
            });
            Transform wheelModel = Build("WheelModel", go => go.transform.localPosition = new Vector3(1, 0, 2), kart.transform).transform;
            Wheel wheel = Build("Wheel", go => { }, kart.transform).AddComponent<Wheel>();
            wheel.wheelModel = wheelModel;
            wheel.car = car;
            GameObject mudguard = Build("Mudguard", go =>
            {
                go.transform.localPosition = new Vector3(1, 0.5f, 2.3f);
                go.AddComponent<Mudguard>().wheel = wheel;
            }, kart.transform);
            GameObject suspension = Build("Suspension", go =>
            {
                go.transform.localPosition = new Vector3(1, 0.3f, 2);
                go.AddComponent<Suspension>().wheel = wheel;
            }, kart.transform);
            GameObject dashboard = Build("CarGUI", go =>
            {
                go.AddComponent<GUIText>();
                go.AddComponent<CarGUI>().car = car;
            });

            // Spring offset of 0.1 that the suspension should add to its starting height: 0.3 +
            // 0.1 gives the 0.4 asserted below.
            wheel.suspensionSpringPos = 0.1f;
            // 100 frames of 0.02 s is two simulated seconds of full throttle with steering 0.4,
            // enough for the speed, gear and revs shown on the dashboard.
            for (int frame = 0; frame < 100; frame++)
            {
                car.Move(0.4f, 1, 0, 0);
                EngineHost.Frame(0.02f);
            }

            Assert.Equal("22 mph \nGear: 5/5\nRevs 100%\nThrottle: 100%\n", dashboard.GetComponent<GUIText>().text);
            Assert.True(kart.transform.position.magnitude > 5);
            // The mudguard keeps its local position and only turns with the steering, reaching a
            // yaw of 10 degrees.
            AssertNear(new Vector3(1, 0.5f, 2.3f), mudguard.transform.localPosition);
            Assert.Equal(Quaternion.Euler(0, 10, 0), mudguard.transform.localRotation);
            AssertNear(new Vector3(1, 0.4f, 2), suspension.transform.localPosition);
        }

        [Fact]
        public void FlippedKartIsRightedOnlyAfterThreeSlowSecondsUpsideDown()
        {
            GameObject flipped = null, upright = null;
            // Two karts at yaw 90, one rolled 180 degrees onto its back; the upright one checks
            // that righting never touches a kart on its wheels.
            foreach (bool isFlipped in new[] { true, false })
            {
                GameObject kart = Build("Kart", go =>
                {
                    go.AddComponent<Rigidbody>().isKinematic = true;
                    go.AddComponent<CarSelfRighting>();
                    go.transform.rotation = Quaternion.Euler(0, 90, isFlipped ? 180 : 0);
                });
                if (isFlipped) flipped = kart; else upright = kart;
            }
            Rigidbody body = flipped.GetComponent<Rigidbody>();

            // While moving at 5 units a second the kart stays upside down even after 4 s, so speed
            // blocks righting.
            body.velocity = new Vector3(5, 0, 0);
            Run(4);
            Assert.True(flipped.transform.up.y < 0);

            body.velocity = Vector3.zero;
            // Once still, 2.9 s is not yet enough; 0.2 s more passes the three-second mark.
            Run(2.9f);
            Assert.True(flipped.transform.up.y < 0);

            Run(0.2f);
            // Righting keeps the yaw of 90 and lifts the kart to a height of 1; four more seconds
            // leave it at 1, so the lift happens once.
            Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 90, 0), flipped.transform.rotation), 0, 0.1f);
            Assert.Equal(1f, flipped.transform.position.y, 3);
            Run(4);
            Assert.Equal(1f, flipped.transform.position.y, 3);
            Assert.Equal(Vector3.zero, upright.transform.position);
        }

        [Fact]
        public void SkidMarkIsLeftAloneWhileAttachedThenFadesAndGoesOnceDetached()
        {
            GameObject marks = Make("SkidMarks");
            GameObject skid = Build("Skid", go =>
            {
                go.AddComponent<Renderer>();
                // Reflection because these fields are private and inspector-only; the trail waits
                // 1 s, then fades over 2 s.
                SetInspectorField(go.AddComponent<SkidTrail>(), "persistTime", 1f);
                SetInspectorField(go.GetComponent<SkidTrail>(), "fadeDuration", 2f);
            }, marks.transform);
            Material mark = skid.GetComponent<Renderer>().material;

            // While still a child of SkidMarks the mark stays white, however long it waits.
            Run(3.5f);
            Assert.Equal(Color.white, mark.color);

            // Detaching from SkidMarks starts the persist-then-fade sequence; 2.5 s later the
            // alpha is about 0.5 and the object still exists, and 1.5 s more destroys it.
            skid.transform.parent = null;
            Run(2.5f);
            Assert.Equal(0.5f, mark.color.a, 1);
            Assert.False(skid == null);

            Run(1.5f);
            Assert.True(skid == null);
        }

        [Fact]
        public void MapMarkerFollowsItsTargetAndGoesWithIt()
        {
            GameObject kart = Make("Kart");
            MapScript marker = Build("Marker", go => go.transform.position = new Vector3(0, 50, 0)).AddComponent<MapScript>();
            marker.Target = kart.transform;
            marker.IsMappingStart = true;

            kart.transform.position = new Vector3(3, 1, 7);
            Run(0.1f);
            // The marker takes the target's x and z but keeps its own height of 50.
            Assert.Equal(new Vector3(3, 50, 7), marker.transform.position);

            // Destroying the target makes the marker destroy itself within a frame, so no marker
            // is left for a kart that is gone.
            Object.Destroy(kart);
            Run(0.1f);
            Assert.True(marker == null);
        }

        [Fact]
        public void PathGeneratorBuildsOffsetCopiesNumberedBackwardsWhenReversed()
        {
            GameObject center = Make("CenterPath");
            foreach (string name in new[] { "00", "01", "02", "03" })
            {
                // Centre path of four points along z at 0, 10, 20 and 30.
                Build(name, go => go.transform.position = new Vector3(0, 0, 10 * int.Parse(name)), center.transform);
            }
            PathGenerator both = Build("Reversed").AddComponent<PathGenerator>();
            both.CenterPath = center.transform;
            both.GenPathAt = GenPathSide.LeftRight;
            both.Distance = 2;
            // LeftRight with distance 2 builds BestPath_1 at x -2 and BestPath_2 at x +2; the
            // reversed flag keeps 00 first and numbers the rest backwards, so 03 sits where 01 was
            // (z 10) and faces yaw 180.
            both.GenReversedPath = true;
            PathGenerator right = Build("Forward").AddComponent<PathGenerator>();
            right.CenterPath = center.transform;
            right.GenPathAt = GenPathSide.Right;
            right.Distance = 2;
            Run(0.1f);

            Transform left = both.transform.Find("BestPath_1");
            Assert.Equal(new[] { "00", "03", "02", "01" }, left.Cast<Transform>().Select(t => t.name));
            Assert.Equal(new Vector3(-2, 0, 10), left.Find("03").position);
            Assert.Equal(new Vector3(2, 0, 10), both.transform.Find("BestPath_2/03 1").position);
            Assert.Equal(Quaternion.Euler(0, 180, 0), left.Find("03").rotation);
            // A right-only generator builds just BestPath_2, in forward order, with the " 1"
            // suffix on each name, the same suffix the track scene's second path uses.
            Assert.Null(right.transform.Find("BestPath_1"));
            Assert.Equal(new[] { "00 1", "01 1", "02 1", "03 1" }, right.transform.Find("BestPath_2").Cast<Transform>().Select(t => t.name));
        }

        [Fact]
        public void MultiplayerSceneShowsOnlyTheNamedLevelAndHidesTheMapsWhenTheRaceIsOver()
        {
            var script = Build("MultiPlayerScene").AddComponent<MultiPlayerSceneScript>();
            // Five objects named kind1 to kind5, matching the five levels.
            List<GameObject> Five(string kind) { return Enumerable.Range(1, 5).Select(i => Make(kind + i)).ToList(); }
            script.MapObjects = Five("Map");
            script.WayPointObjects = Five("WayPoints");
            script.StartPointObjects = Five("Start");
            // Level3 selects index 2 in each list, so only the third object of each stays active.
            KGS.MultiPlayerLevelName = "Level3";

            Run(0.1f);
            Assert.Equal(new[] { false, false, true, false, false }, script.MapObjects.Select(o => o.activeSelf));
            Assert.Equal(new[] { false, false, true, false, false }, script.WayPointObjects.Select(o => o.activeSelf));
            Assert.Equal(new[] { false, false, true, false, false }, script.StartPointObjects.Select(o => o.activeSelf));

            // A static flag, so it is set on the class; once the race is over the maps hide but
            // the level's waypoints stay active.
            PlayerCalculations.IsRaceFinished = true;
            Run(0.1f);
            Assert.DoesNotContain(script.MapObjects, o => o.activeSelf);
            Assert.True(script.WayPointObjects[2].activeSelf);
        }

        [Fact]
        public void SparkGoesAfterTwoSecondsAndParticlesWaitThenRampDownToNothing()
        {
            // Destroys itself two seconds after starting: still there at 1.9 s, gone at 2.1 s.
            GameObject spark = Make("Spark", typeof(destroyThisTimed));
            ParticleEmitter dust = Build("Dust", go =>
            {
                ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
                emitter.minEmission = 10;
                emitter.maxEmission = 20;
                rampDownParticle ramp = go.AddComponent<rampDownParticle>();
                // Emission stays off until the delay passes (off at 0.9 s, on at 1.3 s, at the
                // full 10 to 20 range).
                ramp.delayTime = 1;
                ramp.delayPlusTime = 0.5f;
            }).GetComponent<ParticleEmitter>();

            Run(0.9f);
            Assert.False(dust.emit);
            Assert.Equal(10f, dust.minEmission);

            Run(0.4f);
            Assert.True(dust.emit);
            Assert.Equal(20f, dust.maxEmission);

            Run(0.6f);
            Assert.False(spark == null);
            Run(0.2f);
            Assert.True(spark == null);
            // By 2.1 s both bounds have dropped by the same 60 percent, 10 to 4 and 20 to 8, and
            // by 3.1 s both reach 0.
            Assert.Equal(4f, dust.minEmission, 0);
            Assert.Equal(8f, dust.maxEmission, 0);

            Run(1);
            Assert.Equal(0f, dust.minEmission);
            Assert.Equal(0f, dust.maxEmission);
        }
    }
}

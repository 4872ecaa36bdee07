/*
 * Drives the game through host commands after a race has been started, and checks the results:
 * steering and throttle from axes and touches, swipe and Fire1 resets, how each car splits its
 * torque, braking, the speed readout, the camera's follow and the scenery. Each frame is 1/60 s of
 * game time, so frame counts here are time spans.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DrivingTests : GameTest
{
    [Fact]
    public void KeysAndTouchesSteerAndThrottle()
    {
        var engine = Race();
        Do("axis -1 1", "frames 1");
        Assert.Equal(-1, engine.CurrentSteer);
        Assert.Equal(1, engine.CurrentMotor);

        // With the axes released, a touch at x 900 is expected to give half throttle. The later
        // values are compared to four digits because they are float sums.
        Do("axis 0 0", "touch 900 500 Began");
        Assert.Equal(0.5f, engine.CurrentMotor);
        Do("touch 900 500 Stationary");
        Assert.Equal(0.51f, engine.CurrentMotor, 4);
        Do("frames 1");
        Assert.Equal(0.46f, engine.CurrentMotor, 4);

        // A drag of 83 pixels starting at x 100 is expected to steer half right.
        Do("touch 100 500 Began", "touch 183 500 Moved");
        Assert.Equal(0.5f, engine.CurrentSteer, 2);

        // The car is moved first so that a reset shows: a 1200-pixel vertical swipe must leave it
        // in place, while a 1700-pixel swipe must return it to StartPosition.
        engine.transform.position = new Vector3(50, 0, 50);
        Do("touch 900 100 Began", "touch 900 1300 Moved");
        Assert.Equal(new Vector3(50, 0, 50), engine.transform.position);
        Do("touch 900 100 Began", "touch 900 1800 Moved");
        Assert.Equal(GameObject.Find("StartPosition").transform.position, engine.transform.position);

        Do("key Escape");
        Assert.Equal("mainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void Fire1PutsTheCarAtTheRecoverPointOrTheStart()
    {
        // Before any recover point is entered, Fire1 returns the car to StartPosition.
        var car = Race().gameObject;
        car.rigidbody.velocity = new Vector3(5, 0, 0);
        car.transform.position = new Vector3(1, 2, 3);
        Do("key Fire1");
        Assert.Equal(GameObject.Find("StartPosition").transform.position, car.transform.position);
        Assert.Equal(Vector3.zero, car.rigidbody.velocity);

        // After the Recover2 trigger is entered, Fire1 returns the car there, and the reset must
        // also clear its spin.
        Do("enter Recover2");
        car.rigidbody.angularVelocity = new Vector3(0, 3, 0);
        Do("key Fire1");
        Assert.Equal(GameObject.Find("Recover2").transform.position, car.transform.position);
        Assert.Equal(Vector3.zero, car.rigidbody.angularVelocity);
    }

    [Fact]
    public void EngineSharesTorqueBrakesSteersAndShowsSpeed()
    {
        // Each tuple holds a car number and the factor of the motor value that each rear and each
        // front wheel gets. Car 1 drives only the rear wheels, car 2 only the front, and car 3
        // splits evenly. Car 3 races with sounds off, so its audio must not play.
        foreach (var (car, rear, front) in new[] { (1, 0f, 2f), (2, 2f, 0f), (3, 1f, 1f) })
        {
            var engine = Race(car, soundsOn: car != 3);
            Do("axis 0 1", "frames 2");
            var motor = engine.TorqueCurve.Evaluate(0) * 5;
            Assert.Equal(new[] { rear, rear, front, front }.Select(share => motor * share),
                new[] { engine.LBWheel, engine.RBWheel, engine.LFWheel, engine.RFWheel }.Select(w => w.motorTorque));
            Assert.Equal(car != 3, engine.GetComponent<AudioSource>().isPlaying);
        }

        // The loop leaves car 3's race running, so this is the pickup.
        var pickup = GameObject.FindWithTag("Player").GetComponent<Engine>();
        // After 22 frames with no throttle, the rear brake torque is expected to equal BrakeMax
        // squared.
        Do("axis 0 0", "frames 22");
        Assert.Equal(pickup.BrakeMax * pickup.BrakeMax, pickup.LBWheel.brakeTorque);

        foreach (var wheel in new[] { pickup.LBWheel, pickup.RBWheel, pickup.LFWheel, pickup.RFWheel })
        {
            // A wheel rpm and a 10 m/s velocity give the steering curve, the speed text and the
            // engine pitch a speed to work from.
            wheel.rpm = 100;
        }
        pickup.rigidbody.velocity = new Vector3(10, 0, 0);
        Do("axis 1 0", "frames 2");
        Assert.Equal(pickup.SteeringCurve.Evaluate(10), pickup.LFWheel.steerAngle);
        Assert.Equal("37 km/h", Find<Text>("SpeedTxt").text);
        Assert.Equal(0.77f, pickup.GetComponent<AudioSource>().pitch, 4);
    }

    [Fact]
    public void CameraEasesBehindTheCarAndLooksAhead()
    {
        var car = Race().transform;
        var camera = Camera.main.transform;
        // The follow target is 32 units behind the car and 8 up. After 30 frames (half a second)
        // the camera must be nearer to it, but it need not reach it.
        var behind = car.position - car.forward * 32 + Vector3.up * 8;
        var gap = (camera.position - behind).magnitude;
        Do("frames 30");
        Assert.True((camera.position - behind).magnitude < gap);
        // The look point is 17 units (20 × 0.85) ahead of the car. A dot product of 1 with the
        // unit vector toward it means the camera faces it.
        var ahead = car.position + car.forward * 20 * 0.85f - camera.position;
        Assert.Equal(1, Dot(camera.forward, ahead * (1 / ahead.magnitude)), 4);
    }

    [Fact]
    public void SceneryIsCombinedUnshadowedTurnedAndRippled()
    {
        Race();
        var rocks = GameObject.Find("Rocks");
        var combined = rocks.GetComponent<MeshFilter>().mesh;
        Assert.Equal(8, combined.vertices.Length);
        Assert.Contains(new Vector3(21, 0, 1), combined.vertices);
        Assert.Same(combined, rocks.GetComponent<MeshCollider>().sharedMesh);
        Assert.Null(GameObject.Find("Rock0"));
        Assert.All(GameObject.Find("Trees").GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.castShadows || r.receiveShadows));

        var windmill = GameObject.Find("Windmill").transform;
        var turned = windmill.rotation.eulerAngles.y;
        var water = GameObject.Find("Water").GetComponent<MeshFilter>().mesh;
        var still = water.vertices;
        // 60 frames make one second, in which the windmill must turn 5 degrees. The modulo keeps
        // the expected angle within 0–360, as eulerAngles is.
        Do("frames 60");
        Assert.Equal((turned + 5) % 360, windmill.rotation.eulerAngles.y, 2);
        // This is the height change of each water vertex: the first two must move in opposite
        // directions, and all must stay within 0.1.
        var rise = water.vertices.Select((v, i) => v.y - still[i].y).ToList();
        Assert.NotEqual(0, rise[0]);
        Assert.Equal(-rise[0], rise[1], 5);
        Assert.All(water.vertices, v => Assert.InRange(v.y, -0.1f, 0.1f));
    }

    private static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }
}

/*
 * Registers with the player loop a builder for the main menu and one for each track, and a
 * HiscoreContainer prefab resource holding three empty labels. Each builder creates its objects
 * through Make, which attaches a child to its parent while keeping its world position, and then
 * sets the fields that the game scripts read. Car and Wheel wire an Engine to its four
 * WheelColliders, wheel models and dust particle systems through out parameters. Positions are
 * given in world space after parenting, and the transform converts them into the parent's space.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes on blank placeholders, with the names, tags and components that the
/// scripts look up, as the engine's scene files would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// All three names map to the same BuildTrack, so every track loads an identical layout.
    /// </summary>
    public static readonly string[] Tracks = { "TrackValleyRing", "TrackRiverCrossing", "TrackHalloweenSpecial" };

    public static void Register()
    {
        PlayerLoop.RegisterScene("mainMenu", BuildMenu);
        foreach (var track in Tracks)
        {
            PlayerLoop.RegisterScene(track, BuildTrack);
        }

        // Built once at registration and handed over as a resource, so a script that loads
        // Prefabs/HiscoreContainer gets this row and its three named labels.
        var row = new GameObject("HiscoreContainer", typeof(RectTransform));
        foreach (var name in new[] { "OnlinePlayerTxt", "OnlineTimeTxt", "OnlineCarTxt" })
        {
            Label(name, row, "");
        }
        PlayerLoop.RegisterResource("Prefabs/HiscoreContainer", row);
    }

    private static void BuildMenu()
    {
        // GUIHandler is the object that Program's click command looks up first.
        Make("GUIHandler", null, typeof(GUIHandler));
        Make("MainPanel", null, typeof(RectTransform), typeof(Animator));
        var settings = Make("SettingsPanel", null, typeof(RectTransform), typeof(Animator));
        var cars = Make("CarSelectPanel", null, typeof(RectTransform), typeof(Animator));
        var tracks = Make("TrackSelectPanel", null, typeof(RectTransform), typeof(Animator));
        Buttons(settings, "LowBtn", "HighBtn", "SoundsOffBtn", "SoundsOnBtn");
        Buttons(cars, "SedanBtn", "CoupeBtn", "PickUpBtn");
        Buttons(tracks, "ValleyRingBtn", "RiverCrossingBtn", "HalloweenSpecialBtn");
        Label("CarDescriptionText", cars, "");
        Label("TrackDescriptionText", tracks, "");
        var input = Make("NameInput", cars, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
        // The field's textComponent is a child label named Text, so the field's visible text is
        // its own Text object.
        input.textComponent = Label("Text", input.gameObject, "");
    }

    private static void BuildTrack()
    {
        Make("PlayerDataManager", null, typeof(PlayerDataManager), typeof(HideAdOnLoad));
        var camera = Make("Main Camera", null, typeof(Camera));
        // The stub's Camera.main searches by the MainCamera tag, so this tag is what makes the
        // camera main.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 20, -40);

        var track = Make("Track", null, typeof(MeshRenderer), typeof(TrackHandler));
        track.tag = "Track";
        // A track material that is given a texture has a non-null mainTexture; the stub Texture2D
        // samples white at every point.
        track.renderer.material.mainTexture = new Texture2D(8, 8);
        var start = Make("StartPosition", track);
        start.transform.position = new Vector3(10, 0.5f, 5);
        // A 90 degree turn about y, set in world space like the position.
        start.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
        // The start point is both a child of Track and the handler's StartPosition reference.
        track.GetComponent<TrackHandler>().StartPosition = start;
        var recoverPoints = Make("RecoverPoints", track);
        for (var i = 1; i <= 2; i++)
        {
            // Two recover points, at world x 100 and 200, both at z 50.
            Make("Recover" + i, recoverPoints, typeof(RecoverTrigger)).transform.position = new Vector3(100 * i, 0.5f, 50);
        }

        var checkpoints = Make("Checkpoints", null, typeof(CheckpointHandler)).GetComponent<CheckpointHandler>();
        checkpoints.FinalLap = 2;
        checkpoints.Checkpoints = new List<GameObject>();
        for (var i = 1; i <= 3; i++)
        {
            var checkpoint = Make("Checkpoint" + i, checkpoints.gameObject, typeof(CheckpointTrigger));
            // Orders run 1 to 3 in list order; Finish below gets no Order, only IsFinish, and
            // stays out of the Checkpoints list.
            checkpoint.GetComponent<CheckpointTrigger>().Order = i;
            checkpoints.Checkpoints.Add(checkpoint);
        }
        Make("Finish", checkpoints.gameObject, typeof(CheckpointTrigger)).GetComponent<CheckpointTrigger>().IsFinish = true;

        // All three cars are tagged Player and active, so a tag lookup gets whichever comes first
        // among the scene's objects.
        Car("Car_Sedan", 2);
        Car("Car_Coupe", 1);
        Car("Car_Pickup", 3);

        Make("TutorialPanel", null, typeof(RectTransform), typeof(Animator));
        var readySetGo = Make("ReadySetGoPanel", null, typeof(RectTransform));
        foreach (var name in new[] { "Ready", "Set", "Go" })
        {
            var text = Make(name, readySetGo, typeof(RectTransform), typeof(Text), typeof(Animator)).GetComponent<Text>();
            text.text = name.ToUpperInvariant() + "!";
            // Only the Ready text starts enabled; Set and Go start hidden.
            text.enabled = name == "Ready";
        }
        Label("TimeTxt", null, "00:00:00");
        Label("LapTxt", null, "");
        Label("SpeedTxt", null, "0 km/h");
        var finish = Make("FinishPanel", null, typeof(RectTransform), typeof(Image), typeof(Animator));
        finish.GetComponent<Image>().enabled = false;
        // The finish panel's image and its FINISHED! label start disabled, while the time labels
        // beside them are enabled but empty.
        Label("FinishedTxt", finish, "FINISHED!").enabled = false;
        Label("CurrentTimeTxt", finish, "");
        Label("LocalBestTimeTxt", finish, "");
        // LoadingTxt sits under HiscorePanel, which sits under FinishPanel.
        Label("LoadingTxt", Make("HiscorePanel", finish, typeof(RectTransform)), "Loading...");
        Make("RaceGUIHandler", null, typeof(RaceGUIHandler));

        var rocks = Make("Rocks", null, typeof(MeshFilter), typeof(MeshCollider), typeof(MeshCombine));
        rocks.transform.position = new Vector3(0, 0, 30);
        var trees = Make("Trees", null, typeof(RemoveShadows));
        for (var i = 0; i < 2; i++)
        {
            // Set after parenting, so Rock1 at world (20, 0, 30) is stored as (20, 0, 0) relative
            // to Rocks at (0, 0, 30).
            Blank("Rock" + i, rocks).transform.position = new Vector3(20 * i, 0, 30);
            // Each tree gets a MeshRenderer beside its blank mesh, with the stub's default of
            // casting and receiving shadows.
            Blank("Tree" + i, trees).AddComponent<MeshRenderer>();
        }
        Blank("Windmill", null).AddComponent<RotatorY>();
        Blank("Water", null).AddComponent<WaterHandler>();
    }

    /// <summary>
    /// A car with its four wheels; driveType 1 drives the back wheels, 2 the front, 3 all four.
    /// </summary>
    private static void Car(string name, int driveType)
    {
        // A MeshFilter is not among the car's components, so the car has no mesh; its Rigidbody,
        // Collider and AudioSource hold only the values that scripts set.
        var car = Make(name, null, typeof(Rigidbody), typeof(Collider), typeof(AudioSource), typeof(Engine), typeof(InputHandler), typeof(CameraControl));
        car.tag = "Player";
        // The camera control follows the car it sits on.
        car.GetComponent<CameraControl>().Player = car;
        var engine = car.GetComponent<Engine>();
        engine.DriveType = driveType;
        engine.FrontFrictionSlip = 0.5f;
        engine.SideFrictionSlip = 0.5f;
        // The three curves fall linearly with the key time; the torque curve, for example, gives
        // 60 at 0, 40 at 50 and 20 at 100 and beyond.
        engine.TorqueCurve = new AnimationCurve(new Keyframe(0, 60), new Keyframe(100, 20));
        engine.StiffnessCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(100, 0.6f));
        engine.SteeringCurve = new AnimationCurve(new Keyframe(0, 30), new Keyframe(100, 10));
        // x of -1 is left and 1 right, z of 1.5 front and -1.5 back; the out arguments fill the
        // Engine's model and dust fields directly.
        engine.LFWheel = Wheel(car, "LF", -1, 1.5f, out engine.LFWheelModel, out engine.LeftFrontDirt);
        engine.RFWheel = Wheel(car, "RF", 1, 1.5f, out engine.RFWheelModel, out engine.RightFrontDirt);
        engine.LBWheel = Wheel(car, "LB", -1, -1.5f, out engine.LBWheelModel, out engine.LeftRearDirt);
        engine.RBWheel = Wheel(car, "RB", 1, -1.5f, out engine.RBWheelModel, out engine.RightRearDirt);
    }

    private static WheelCollider Wheel(GameObject car, string name, float x, float z, out Transform model, out ParticleSystem dust)
    {
        // Collider and dust share one object; the model is a separate child of the car, not of the
        // wheel, and keeps its default position.
        var wheel = Make(name + "Wheel", car, typeof(WheelCollider), typeof(ParticleSystem));
        // World space: with the car at the origin, the LF wheel sits at (-1, 0, 1.5).
        wheel.transform.position = new Vector3(x, 0, z);
        model = Make(name + "WheelModel", car).transform;
        dust = wheel.GetComponent<ParticleSystem>();
        var collider = wheel.GetComponent<WheelCollider>();
        collider.radius = 0.4f;
        collider.suspensionDistance = 0.2f;
        return collider;
    }

    private static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        // A Transform type in components, such as RectTransform, becomes the object's transform;
        // without one a plain Transform is added.
        var made = new GameObject(name, components);
        if (parent != null)
        {
            // The parent setter keeps the world position, so a new object made at the origin stays
            // at the world origin under any parent.
            made.transform.parent = parent.transform;
        }
        return made;
    }

    private static void Buttons(GameObject panel, params string[] names)
    {
        foreach (var name in names)
        {
            // Each button gets a RectTransform, a Button and an Image, and sits under its panel.
            Make(name, panel, typeof(RectTransform), typeof(Button), typeof(Image));
        }
    }

    private static Text Label(string name, GameObject parent, string text)
    {
        // Every label is a RectTransform with a Text, started with the given string.
        var label = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// An object with a blank mesh: a unit square.
    /// </summary>
    private static GameObject Blank(string name, GameObject parent)
    {
        var blank = Make(name, parent, typeof(MeshFilter));
        // Four corners of a unit square in the xz plane at y 0; only vertices are set, so the mesh
        // has no triangles.
        blank.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1) } };
        return blank;
    }
}

// The scene table's golf: the golf game scene (camera, HUD canvas, the player prefab) and the holes' plain courses.
// Units: the course runs along +z from the tee at the origin; GolfController.yardDivider = 4 units a yard.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class SceneTable
{
    // Screen pixels (1280x720) of the shot start (press within 100 px and pull down) and of the pull target.
    public static readonly Vector3 ShotStart = new Vector3(640, 500, 0), ShotTarget = new Vector3(640, 80, 0);

    // Each hole: name, par, the cup (x z), then terrain patches "TYPE x0 x1 z0 z1"; the first (rough) lies under the rest.
    static readonly string[] Courses =
    {
        "0 1420|ROUGH -160 160 -80 1560|TEE -30 30 -30 30|FAIRWAY -60 60 30 1340|GREEN -60 60 1340 1480|SAND 60 140 1340 1440|ROCK -140 -70 500 580",
        "0 640|ROUGH -120 120 -60 760|TEE -30 30 -30 30|WATER -100 100 200 480|FAIRWAY -50 50 480 560|GREEN -60 60 560 700|MUSHROOM 70 110 600 640",
        "0 1980|ROUGH -180 180 -80 2160|TEE -30 30 -30 30|FAIRWAY -60 60 30 1000|SAND -60 60 1000 1060|FAIRWAY -60 60 1060 1900|ROCK 80 160 700 800|MUSHROOM -160 -80 1300 1380|WATER 80 170 1500 1700|GREEN -70 70 1900 2060",
    };

    static void GolfGame()
    {
        Root("GameController", typeof(GameController));
        Root("GamePlayerManager", typeof(GamePlayerManager));
        Root("Fader", typeof(Fader));
        Root("FloatingText", typeof(FloatingTextController));
        Tagged(null, "LoadingCanvas", "LoadingCanvas", typeof(Image), typeof(ImageWipe));

        // The aerial rig looks down the course; its camera sits zoomControl x 2 x defaultDistance behind it.
        var rig = Root("AerialCameraRig", typeof(AerialCameraPositionController));
        rig.transform.position = new Vector3(0, 0, 700);
        rig.transform.eulerAngles = new Vector3(50, 0, 0);
        var aerialCam = Child(rig, "AerialCamera");
        aerialCam.transform.localPosition = new Vector3(0, 0, -750);
        var zoom = Child(rig, "Zoom", typeof(Slider)).GetComponent<Slider>();
        zoom.value = 0.5f;
        Set(rig.GetComponent<AerialCameraPositionController>(), "zoomControl", zoom);

        var cam = Root("Main Camera", typeof(Camera), typeof(Animator), typeof(GolfCameraBehaviour));
        cam.tag = "MainCamera";
        cam.GetComponent<Animator>().SetTrigger("TestHole3");   // the camera's controller has a fly-by clip for hole 3 only
        var golfCam = cam.GetComponent<GolfCameraBehaviour>();
        golfCam.aerialCameraPos = aerialCam;
        golfCam.cameraMovementSpeed = 2000;
        golfCam.progFlybyTime = 3;

        // The HUD canvas: the objects GamePlayer finds by tag and the controllers the HUD carries.
        var canvas = Tagged(null, "Canvas", "MainCanvas");
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        var hud = Tagged(canvas, "GolfHUD", "GolfHud", typeof(GolfHUD));
        Child(Child(hud, "AerialViewButton", typeof(Button)), "Label", typeof(Text)).GetComponent<Text>().text = "Aerial View";
        var wind = Child(hud, "WindMeter");
        Tagged(wind, "WindMeterArrow", "WindMeterArrow");
        Child(Tagged(wind, "WindMeterSpeed", "WindMeterSpeed"), "Speed", typeof(Text));
        Set(Child(hud, "Range", typeof(RangeController)).GetComponent<RangeController>(), "rangeText", Child(hud, "RangeText", typeof(Text)).GetComponent<Text>());
        var clubChange = Child(hud, "ClubChange", typeof(ClubChangeController)).GetComponent<ClubChangeController>();
        clubChange.clubCard = Child(clubChange.gameObject, "ClubCard", typeof(ClubCardController)).GetComponent<ClubCardController>();
        clubChange.clubCard.clubName = Child(clubChange.clubCard.gameObject, "Name", typeof(Text)).GetComponent<Text>();
        var terrainInfo = Child(hud, "TerrainInfo", typeof(TerrainInfoController)).GetComponent<TerrainInfoController>();
        terrainInfo.terrainTypeText = Child(terrainInfo.gameObject, "Terrain", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        terrainInfo.guidePos = Tagged(null, "GuidePos", "GuidePos").transform;
        Tagged(null, "GuideMesh", "GuideMesh", typeof(MeshFilter));
        Tagged(null, "3DTarget", "3DTarget");
        Child(Tagged(canvas, "GameTimer", "GameTimer"), "Timer", typeof(Text));
        Tagged(canvas, "StartShotLocation", "StartShotLocation").transform.position = ShotStart;
        Tagged(canvas, "Target", "Target").transform.position = ShotTarget;
        foreach (var tag in new[] { "PullBackBall", "ShotAim", "Arrow", "FlagPointer", "ClubSelection", "RunningHUD", "VictoryOverlay", "PersistentHUD", "ShotHUD", "TouchPosTarget", "BallPointer", "Waypoints" })
            Tagged(canvas, tag, tag);
        // The debug menu: its contents (the ball's position and terrain) and the club picker, both closed
        var debug = Tagged(canvas, "DebugMenu", "DebugMenu", typeof(DebugGolfMenu));
        var contents = Inactive(Child(debug, "DebugContents"));
        Child(contents, "BallPos", typeof(Text));
        Child(contents, "Terrain", typeof(Text));
        debug.GetComponent<DebugGolfMenu>().clubSelect = Inactive(Child(debug, "ClubSelect", typeof(DebugClubSelect)));
        Child(Tagged(canvas, "PowerPercent", "PowerPercent", typeof(Image)), "Percent", typeof(Text));
        Child(Tagged(canvas, "PowerMeter", "PowerMeter", typeof(Image)), "PowerMeterFill", typeof(Image));
        var power = Tagged(canvas, "UsePower", "UsePower", typeof(Button));
        Child(power, "Timer", typeof(Image));
        Child(power, "Icon", typeof(Image));
        Child(power, "Name", typeof(Text));
        Tagged(canvas, "Health", "HealthController", typeof(HealthController));
        Child(Tagged(canvas, "vStick", "vStick", typeof(Image)), "Stick", typeof(Image));

        var status = Child(canvas, "GameStatusBar", typeof(GameStatusBarController)).GetComponent<GameStatusBarController>();
        status.players = Enumerable.Range(1, 4).Select(n =>
        {
            var row = Child(status.gameObject, "Player" + n);
            Child(row, "Name", typeof(Text));
            Child(row, "Avatar", typeof(Image));
            Child(row, "StrokesNumber", typeof(Text));
            return row;
        }).ToArray();

        var spin = Child(canvas, "SpinControl", typeof(Animator), typeof(SpinControlController)).GetComponent<SpinControlController>();
        spin.transform.position = new Vector3(1080, 360, 0);
        spin.bigBall = Child(spin.gameObject, "BigBall", typeof(RectTransform), typeof(Image));
        spin.bigBall.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
        spin.littleBall = Child(spin.bigBall, "LittleBall");
        spin.littleBall.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);

        var chat = Child(canvas, "Chat", typeof(GolfChatController)).GetComponent<GolfChatController>();
        Child(chat.gameObject, "ChatButtons", typeof(Animator));
        chat.playerChat = Child(chat.gameObject, "PlayerChat");
        chat.opChat = Child(chat.gameObject, "OpChat");
        chat.chatTime = 3;
        Child(canvas, "InGameSettingPopup", typeof(InGameSettingPopupController));
    }

    // The hole scene: terrain boxes (10 deep: rough's top at y 0, the patches' 0.1 above it, out of bounds under all),
    // the cup (HoleController's renderer box), the tee's four starting spots and the aim off the tee, the hole's info.
    static void Hole(int number)
    {
        var parts = Courses[number - 1].Split('|');
        var cup = parts[0].Split(' ').Select(Number).ToArray();
        Patch(GolfTerrain.TerrainType.OB, -1500, 1500, -1500, 4000, -15);
        foreach (var patch in parts.Skip(1))
        {
            var p = patch.Split(' ');
            var v = p.Skip(1).Select(Number).ToArray();
            Patch(Enum.Parse<GolfTerrain.TerrainType>(p[0]), v[0], v[1], v[2], v[3], p[0] == "ROUGH" ? 0 : 0.1f);
        }

        var spots = Root("StartingLocations");
        var tee = Child(spots, "ShotFromTee");
        tee.transform.position = new Vector3(0, 0.1f, 300);
        var hole = Root("Hole", typeof(MeshRenderer), typeof(HoleController));
        hole.transform.position = new Vector3(cup[0], 0.1f, cup[1]);
        hole.transform.localScale = new Vector3(4, 4, 4);
        var controller = hole.GetComponent<HoleController>();
        Set(controller, "shotFromTee", tee.transform);
        controller.startingLocations = Enumerable.Range(0, 4).Select(i =>
        {
            var spot = Child(spots, "Start" + i);
            spot.transform.position = new Vector3(i * 8 - 12, 0.1f, 0);
            return spot;
        }).ToList();

        if (number == 2)
        {
            // A raft of fairway that slides over the water and back, carrying the ball, golfer or runner on it
            var raft = Patch(GolfTerrain.TerrainType.FAIRWAY, 20, 60, 200, 240, 0.6f);
            raft.name = "Raft";
            var mover = raft.AddComponent<MovingTerrainController>();
            mover.speed = 40;
            mover.travelDistance = 240;
        }

        var info = Root("HoleInfo", typeof(CourseInformationController)).GetComponent<CourseInformationController>();
        foreach (var field in new[] { "courseNameText", "parText", "distanceText" })
            Set(info, field, Child(info.gameObject, field, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Enemies(number);
    }

    static GameObject Patch(GolfTerrain.TerrainType type, float x0, float x1, float z0, float z1, float top)
    {
        var box = Root(type.ToString(), typeof(BoxCollider), typeof(GolfTerrain));
        box.transform.position = new Vector3((x0 + x1) / 2, top - 5, (z0 + z1) / 2);
        box.GetComponent<BoxCollider>().size = new Vector3(x1 - x0, 10, z1 - z0);
        box.GetComponent<GolfTerrain>().terrainType = type;
        if (type == GolfTerrain.TerrainType.MUSHROOM)
        {
            // A mushroom launches the runner along its forward, turned to point up (the box keeps its shape)
            box.AddComponent<Animator>();
            box.transform.rotation = Quaternion.Euler(-90, 0, 0);
            box.GetComponent<BoxCollider>().size = new Vector3(x1 - x0, z1 - z0, 10);
        }
        return box;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static GameObject Tagged(GameObject parent, string name, string tag, params Type[] components)
    {
        var go = parent == null ? Root(name, components) : Child(parent, name, components);
        go.tag = tag;
        return go;
    }

    // The player: ball, golfing ninja (on a parent that turns to aim, with the camera socket behind), running ninja,
    // the model both drive (the skin goes in it), and the camera sockets.
    static void GolfPrefabs()
    {
        Host.AddPrefab(typeof(GamePlayerManager), "_gamePlayerPrefab", go =>
        {
            go.name = "GamePlayer";
            go.AddComponent<TransformSync>();   // first: its Start finds the running ninja before GolfController's Start hides it
            var player = go.AddComponent<GamePlayer>();
            var golf = go.AddComponent<GolfController>();
            var input = go.AddComponent<GolfInput>();
            go.AddComponent<GolfParticleController>();
            var powerups = go.AddComponent<PowerupController>();
            var stats = go.AddComponent<GameStatsController>();
            var running = go.AddComponent<RunningController>();
            var pointers = go.AddComponent<PointerController>();
            golf.yardDivider = 4;
            golf.golfFxTriggerVelocity = 20;

            var ball = Child(go, "Ball", typeof(BallBehaviour));
            ball.transform.localPosition = new Vector3(0, 0.5f, 0);
            Child(ball, "Ball_SmallDimples_Skelmesh");
            var behaviour = ball.GetComponent<BallBehaviour>();
            behaviour.bounceDamp = 0.4f;
            behaviour.putStopThreshold = 1f;

            var aim = Child(go, "GolfNinjaParent", typeof(GolfNinjaEffectController));
            var ninja = Child(aim, "GolfNinja", typeof(GolfNinjaBehavior));
            ninja.transform.localPosition = new Vector3(-3, 0, 0);
            var socket = Child(aim, "CameraSocket");
            socket.transform.localPosition = new Vector3(0, 12, -35);
            socket.transform.localEulerAngles = new Vector3(10, 0, 0);
            var runNinja = Child(go, "RunNinja", typeof(RunningBehavior), typeof(RunNinjaEffectController));
            var model = Child(go, "NinjaModel");

            var golfNinja = ninja.GetComponent<GolfNinjaBehavior>();
            golfNinja.parent = aim;
            golfNinja.golfController = golf;
            Set(golfNinja, "ninjaModel", model.transform);
            var runner = runNinja.GetComponent<RunningBehavior>();
            runner.golfController = golf;
            runner.jumpForce = 100;   // the runner's jump and gravity, as DeactivateLunarLeaps restores them
            runner.gravity = 300;
            runner.runningController = running;
            runner.pointerController = pointers;
            Set(runner, "ninjaModel", model.transform);
            running.ninjaRef = runNinja;
            pointers.ball = ball;
            pointers.runNinja = runNinja;
            // The runner's body meets the coins' triggers; it is on Ignore Raycast, so the ground rays pass it
            runNinja.layer = 2;
            runNinja.AddComponent<Rigidbody>();
            var body = runNinja.AddComponent<BoxCollider>();
            body.center = new Vector3(0, 5, 0);
            body.size = new Vector3(4, 10, 4);
            golf.ballRef = ball;
            golf.ninjaRef = ninja;
            golf.runNinjaRef = runNinja;
            golf.mainCameraLocked = socket;
            Set(golf, "ninjaModel", model.transform);

            foreach (var (field, value) in new (string, object)[] { ("_golfController", golf), ("_golfInput", input), ("_golfNinjaBehaviour", golfNinja),
                ("_runningController", running), ("_runningBehaviour", runner), ("_ballBehaviour", behaviour), ("_powerupController", powerups),
                ("_ballTargetOffset", Child(ball, "BallTargetOffset")), ("_runCameraSocket", Child(runNinja, "RunCameraSocket")), ("_golfCameraSocket", socket),
                ("_victroyCameraSocket", Child(aim, "VictoryCameraSocket")), ("_GameStats", stats), ("_ninjaModel", model) })
                Set(player, field, value);
        });
        Host.AddPrefab(typeof(GolfInput), "shotResultsPrefab", go =>
            go.AddComponent<ShotResultsController>().textMesh = Child(go, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Host.AddPrefab(typeof(DebugClubSelect), "DebugClubPrefab", go =>
        {
            go.AddComponent<ClubDebugButtonController>();
            Child(go, "Label", typeof(Text));
        });
        // The arrow over the ball in a run: its mesh turns colour while enemies are after the runner
        Host.AddPrefab(typeof(Resources), "GolfGameObjects/ArrowToBall", go =>
        {
            go.AddComponent<ArrowToBallController>();
            Child(go, "Arrow", typeof(MeshRenderer));
        });
        Host.AddPrefab(typeof(Resources), "UI/Prefabs/ChatBubble", go =>
        {
            go.AddComponent<Animator>();
            go.AddComponent<ChatBubbleController>().emote = Child(go, "Emote", typeof(Image)).GetComponent<Image>();
        });
    }
}

// The scene table's hole-out: the reward canvas and the end-game screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The reward canvas (GameOver puts it on the ninja): four sequences the timeline shows in turn, the
    // players' rows in the third, the end-game reward screen in the last.
    static void HoleOutPrefabs()
    {
        Host.AddPrefab(typeof(GolfController), "rewardCanvasPrefab", canvas =>
        {
            canvas.AddComponent<RewardCanvas>();
            var sequences = Enumerable.Range(1, 4).Select(n => Inactive(Child(canvas, "UISequence" + n, typeof(Animator)))).ToArray();
            Set(canvas.AddComponent<RewardCanvasController>(), "Sequences", sequences);
            var overlay = Child(sequences[2], "VictoryOverlay", typeof(VictoryOverlayController));
            Set(overlay.GetComponent<VictoryOverlayController>(), "players", Rows(overlay, "Avatar", "Name", "StrokesNumber", "KilledNumber", "GoldNumber"));
            EndGameScreen(Child(sequences[3], "EndGame", typeof(EndGameController)));
        });
        Host.AddPrefab(typeof(EndGameController), "starPrefab", star => star.AddComponent<EndgameStarController>().speed = 1500);
        Host.AddPrefab(typeof(EndGameController), "enemyKillPrefab", kill => kill.AddComponent<EnemyKillController>().speed = 1500);
    }

    // Header, results (with the stars' spawn points above) and the chest the stars and kill tokens fly into.
    static void EndGameScreen(GameObject screen)
    {
        var end = screen.GetComponent<EndGameController>();
        var results = Child(screen, "Results", typeof(EndGameResults));
        var chest = Child(screen, "Chest", typeof(EndGameChest));
        chest.transform.localPosition = new Vector3(300, -100, 0);
        var spawns = Enumerable.Range(0, 4).Select(i => Child(results, "StarSpawn" + i).transform).ToArray();
        for (int i = 0; i < 4; i++)
            spawns[i].localPosition = new Vector3(-150 + 100 * i, 200, 0);
        Set(results.GetComponent<EndGameResults>(), "_starSpawn", spawns);
        foreach (var part in new MonoBehaviour[] { Child(screen, "Header", typeof(EndGameHeader)).GetComponent<EndGameHeader>(), results.GetComponent<EndGameResults>(), chest.GetComponent<EndGameChest>() })
            Set(part, "endGameController", end);
    }

    static GameObject[] Rows(GameObject parent, params string[] parts)
    {
        var rows = Enumerable.Range(1, 4).Select(n => Child(parent, "Player" + n)).ToArray();
        foreach (var row in rows)
            foreach (var part in parts)
                Child(row, part, part == "Avatar" ? typeof(Image) : typeof(Text));
        return rows;
    }
}

// Unity's side of the reward canvas: a screen-space Canvas, drawn over the screen wherever GameOver parents it (so it
// joins the screen's canvas, out of the ninja's turns), and the Timeline playing the ninja's reward timeline: the canvas
// brings the timeline asset (the tracks GameOver binds); once the director plays, each "UISequenceN Active" track shows
// its object for Step seconds, the last one stays.
public class RewardCanvas : MonoBehaviour
{
    const float Step = 1.5f;
    static readonly string[] Streams = { "Camera", "Ninja", "UISequence1 Active", "UISequence2 Active", "UISequence3 Active",
        "UISequence4 Active", "UISequence1 Anim", "UISequence2 Anim", "UISequence3 Anim", "UISequence4 Anim" };
    PlayableDirector director;
    float time;

    class Track : PlayableAsset { }

    class Timeline : PlayableAsset
    {
        readonly PlayableBinding[] tracks = Array.ConvertAll(Streams, s => new PlayableBinding { streamName = s, sourceObject = new Track { name = s } });
        public override IEnumerable<PlayableBinding> outputs => tracks;
    }

    void Awake()
    {
        director = transform.parent ? transform.parent.GetComponent<PlayableDirector>() : null;
        if (director && !director.playableAsset.outputs.Any())
            director.playableAsset = new Timeline();
        transform.SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform, false);
    }

    void Update()
    {
        if (!director || director.state != PlayState.Playing)
            return;
        time += Time.deltaTime;
        foreach (var track in director.playableAsset.outputs)
            if (track.streamName.EndsWith(" Active") && director.GetGenericBinding(track.sourceObject) is GameObject sequence)
            {
                int n = track.streamName[10] - '1';
                sequence.SetActive(time >= n * Step && (n == 3 || time < (n + 1) * Step));
            }
    }
}

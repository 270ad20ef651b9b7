// The start: does the engine's part (the scene, the frames, the contacts) and plays a stage round
// at level 1 as a player would, printing what the game's own classes computed at each step.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main drives the shared scene step by step, and each Print reads the game's state and the sounds
/// played since the previous Print.
/// </summary>
public static class Program
{
    /// <summary>
    /// Balls per round, written to mapTool._limit by Scene.Build; two throws leave one.
    /// </summary>
    const int Limit = 3;
    const int Speed = 16;

    static Scene scene;
    /// <summary>
    /// Index of the first sound not yet printed.
    /// </summary>
    static int heard;

    public static void Main()
    {
        scene = Scene.Build(Limit,
            (new Vector3(-1, 1, 8), false), (new Vector3(1, 1, 8), false), (new Vector3(0, 1, 8), true));
        Engine.Frame();

        scene.Play(GameManager.GameMode.STAGE);
        Print("the in-game screen opens for a stage round");
        scene.Run(0.5f);

        // MissionPopup.close opens the tutorial popup.
        scene.Popup<MissionPopup>().close();
        scene.Run(1f);
        Vector2 hand = Scene.Get<Image>(scene.Popup<UITutorialPopup>(), "_imgHand").rectTransform.anchoredPosition;
        Print(string.Format("the mission popup is closed; the tutorial's hand moves, at y {0:F0} after 1 s", hand.y));
        scene.Popup<UITutorialPopup>().close();
        Print("a tap dismisses the tutorial");

        Throw(scene.cans[0]);
        Print("a ball is thrown at the left can");

        Engine.PressKey(KeyCode.Escape);
        scene.Run(0.1f);
        Print("the back key pauses");
        Engine.PressKey(KeyCode.Escape);
        scene.Run(0.1f);
        Print("the back key goes on");

        Throw(scene.cans[1]);
        Print("a ball is thrown at the right can");

        scene.ingame.nextStage();
        scene.Run(0.1f);
        Print(Scene.Get<Text>(scene.ingame, "_txtLevel").text.Trim() + " after nextStage");
    }

    /// <summary>
    /// The player's aim: a lob that reaches the can at Speed, as the swipe would give.
    /// </summary>
    static void Throw(Can can)
    {
        Vector3 from = Scene.ThrowPoint;
        Vector3 to = can.transform.position;
        // Flight time to the can's depth: (8 - 0) / 16 = 0.5 s.
        float time = (to.z - from.z) / Speed;
        // Vertical speed at which gravity brings the ball back to can height: 0 / 0.5 + 0.5 × 9.81
        // × 0.5 ≈ 2.45.
        float rise = (to.y - from.y) / time + 0.5f * 9.81f * time;
        // throwBall multiplies direction by speed, so the velocity is divided by Speed here. For
        // the left can, x is (-1 - 0) / 0.5 = -2.
        scene.ballManager.throwBall(new Vector3((to.x - from.x) / time, rise, Speed) * (1f / Speed), Speed, 1);
        // The ball, flying on at z speed 16, leaves the play-area box within this time, which uses
        // it up and readies the other ball.
        scene.Run(2.5f);
    }

    static void Print(string step)
    {
        Game game = scene.game;
        // endRound sets isGameOver only when the round is not cleared.
        string round = game.isIngame ? "in play" : game.isGameOver ? "lost" : "cleared";
        List<string> sounds = new List<string>();
        // Advancing heard keeps each sound to one Print.
        for (; heard < scene.speaker.played.Count; heard++)
        {
            sounds.Add(scene.speaker.played[heard].name);
        }
        System.Console.WriteLine("{0}\n    score {1}, balls left {2}, popup {3}, time scale {4}, round {5}, sounds: {6}",
            step, game.score, game.mapTool._limit - game.ballManager.throwBallCount, scene.OpenPopups(),
            Time.timeScale, round, sounds.Count == 0 ? "none" : string.Join(" ", sounds));
    }
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene, built anew: a left and a right can with a warning can
/// between them, three balls a round, one frame run. Contacts are delivered as the engine would.
/// </summary>
public abstract class SceneTest
{
    protected Scene scene;

    protected SceneTest()
    {
        Build();
    }

    protected Game game
    {
        get { return scene.game; }
    }

    protected void Build()
    {
        Engine.Clear();
        scene = Scene.Build(3, (new Vector3(-1, 1, 8), false), (new Vector3(1, 1, 8), false), (new Vector3(0, 1, 8), true));
        Engine.Frame();
    }

    /// <summary>
    /// Opens the in-game screen in that mode and closes what popups it opened.
    /// </summary>
    protected void Open(GameManager.GameMode mode)
    {
        scene.Play(mode);
        scene.uiManager.closePopups();
    }

    protected List<string> Sounds()
    {
        return scene.speaker.played.ConvertAll(clip => clip.name);
    }

    protected static T Get<T>(object target, string field)
    {
        return Scene.Get<T>(target, field);
    }

    protected static void Hit(Component target, Component by)
    {
        target.gameObject.SendMessage("OnCollisionEnter", new Collision(by.gameObject));
    }

    protected void Leave(Component body)
    {
        body.gameObject.SendMessage("OnTriggerExit", scene.playArea);
    }

    protected static void Enter(Component trigger, Component by)
    {
        trigger.gameObject.SendMessage("OnTriggerEnter", by.GetComponent<Collider>());
    }

    /// <summary>
    /// Throws the ready ball straight ahead and returns it.
    /// </summary>
    protected Ball Throw(int power = 1)
    {
        scene.ballManager.throwBall(new Vector3(0, 0, 1), 10, power);
        return System.Array.Find(scene.balls, ball => ball.gameObject.activeSelf && !ball.GetComponent<Rigidbody>().isKinematic);
    }

    protected Ball ReadyBall()
    {
        return System.Array.Find(scene.balls, ball => ball.gameObject.activeSelf && ball.GetComponent<Rigidbody>().isKinematic);
    }

    /// <summary>
    /// A prefab found by position, through the colliders it was given.
    /// </summary>
    protected static T FindNear<T>(Vector3 position)
    {
        foreach (RaycastHit hit in Physics.SphereCastAll(position, 0.05f, Vector3.zero, 0))
        {
            T found = hit.transform.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return default(T);
    }

    protected static GameObject Prefab(string name)
    {
        GameObject prefab = Engine.MakePrefab(new GameObject(name));
        prefab.AddComponent<Collider>();
        return prefab;
    }

    /// <summary>
    /// A fireball panel worth num on a board of its own, with its rising "+N" as a prefab.
    /// </summary>
    protected T MakePanel<T>(int num, Vector3 position) where T : MonoBehaviour, new()
    {
        GameObject board = Scene.Child("Board", scene.obstacleManager.transform);
        board.transform.position = position;
        GameObject score = Prefab("PanelScore");
        Engine.Set(score.AddComponent<ChallengeScore>(), "_text", score.AddComponent<TextMesh>());
        T panel = Scene.Child("Panel", board.transform).AddComponent<T>();
        Engine.Set(panel, "_num", num);
        Engine.Set(panel, "_panelScore", score);
        Scene.Fill(panel);
        return panel;
    }

    protected Drum MakeDrum(Vector3 position)
    {
        Drum drum = Scene.Make<Drum>("Drum", scene.obstacleManager.transform);
        drum.transform.position = position;
        drum.isReady = true;
        drum._extraValue = 5;
        drum.gameObject.AddComponent<Rigidbody>().useGravity = false;
        drum.gameObject.AddComponent<Collider>();
        return drum;
    }

    /// <summary>
    /// A cannon whose fruits launch at 5 × 2 after 0.5 s: six fruit slots, or one bomb.
    /// </summary>
    protected Cannon MakeCannon(bool isBomb)
    {
        Cannon cannon = Scene.Make<Cannon>("Cannon", scene.obstacleManager.transform);
        cannon._isBomb = isBomb;
        cannon._extraValue = 5;
        cannon._extraValue2 = 2;
        cannon._extraValue3 = 0.5f;
        Fruits[] fruits = new Fruits[isBomb ? 1 : 6];
        for (int i = 0; i < fruits.Length; i++)
        {
            fruits[i] = Scene.Child("Fruit" + i, cannon.transform).AddComponent<Fruits>();
            fruits[i].isBomb = isBomb;
            fruits[i].gameObject.AddComponent<Rigidbody>().useGravity = false;
            Engine.Set(fruits[i], "_cannon", cannon);
            Engine.Set(fruits[i], "_effectFruits", Prefab("FruitEffect"));
            Scene.Fill(fruits[i]);
        }
        Engine.Set(cannon, "_fruits", fruits);
        return cannon;
    }

    /// <summary>
    /// Boards a unit high, side by side, under an HTargetManager; they stand up in the first frames.
    /// </summary>
    protected HTarget[] MakeBoards(int count)
    {
        HTargetManager manager = Scene.Make<HTargetManager>("Boards", scene.obstacleManager.transform);
        HTarget[] boards = new HTarget[count];
        for (int i = 0; i < count; i++)
        {
            boards[i] = Scene.Child("Board" + i, manager.transform).AddComponent<HTarget>();
            boards[i].transform.position = new Vector3(i * 2, 1, 10);
            boards[i].gameObject.AddComponent<Rigidbody>();
            Scene.Fill(boards[i]);
            Get<MeshCollider>(boards[i], "_meshCollider").sharedMesh.bounds = new Bounds(new Vector3(0, 0.5f, 0), Vector3.one);
        }
        Engine.Run(0.5f);
        return boards;
    }

    protected static float Angle(HTarget board)
    {
        return Get<MeshCollider>(board, "_backBoard").transform.eulerAngles.x;
    }

    /// <summary>
    /// The ball touches the board at that height above its foot.
    /// </summary>
    protected static void HitBoard(HTarget board, Ball ball, float height)
    {
        ball.transform.position = board.transform.position + new Vector3(0, height, 0);
        Hit(board, ball);
    }
}

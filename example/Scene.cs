// The host's part: builds in code the scene that Unity would load, wires the game's scripts as the
// scene file would (blank placeholders for art and sound), and stands in for physics by delivering
// the contacts between balls, cans and the play area. No game logic lives here.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    // Two objects closer than this touch.
    public const float TouchDistance = 0.5f;
    // The play area: a box from Min to Max.
    public static readonly Vector3 AreaMin = new Vector3(-5, 0, -2);
    public static readonly Vector3 AreaMax = new Vector3(5, 10, 20);
    // Where the ready ball waits.
    public static readonly Vector3 ThrowPoint = new Vector3(0, 1, 0);

    public GameManager gameManager;
    public PlayerInfo playerInfo;
    public AudioSource speaker;
    public Game game;
    public BallManager ballManager;
    public Ball[] balls;
    public ObstacleManager obstacleManager;
    public List<Can> cans = new List<Can>();
    public Collider playArea;
    public GameObject ground;
    public UIManager uiManager;
    public UIIngame ingame;
    public UIChallenge challenge;
    public UIScreen[] popups;

    private readonly HashSet<(GameObject, GameObject)> _touching = new HashSet<(GameObject, GameObject)>();
    private readonly Dictionary<GameObject, bool> _inside = new Dictionary<GameObject, bool>();

    /// <summary>
    /// The game's scene with a map of limit balls and the given cans (position, whether it is a
    /// warning can). The root stays inactive while it is wired, as a scene loads.
    /// </summary>
    public static Scene Build(int limit, params (Vector3 position, bool isWarning)[] cans)
    {
        Scene scene = new Scene();
        Transform root = new GameObject("Scene").transform;
        root.gameObject.SetActive(false);

        scene.gameManager = Make<GameManager>("GameManager", root);
        Engine.Set(scene.gameManager, "_inappPrices", new[] { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99" });
        scene.playerInfo = Make<PlayerInfo>("PlayerInfo", root);
        scene.speaker = Make<AudioSource>("SoundManager", root);
        scene.speaker.gameObject.AddComponent<SoundManager>();
        Make<ReplaySystem>("ReplaySystem", root);

        scene.game = Make<Game>("Game", root);
        scene.game.mapTool._limit = limit;
        scene.ballManager = scene.game.ballManager;
        scene.balls = new Ball[2];
        GameObject[] effects = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            scene.balls[i] = Make<Ball>("Ball" + i, scene.ballManager.transform);
            scene.balls[i].transform.position = ThrowPoint;
            scene.balls[i].gameObject.layer = LayerMask.NameToLayer("Ball");
            scene.balls[i].gameObject.AddComponent<Rigidbody>();
            scene.balls[i].gameObject.AddComponent<Collider>();
            effects[i] = Child("Fire", scene.balls[i].transform);
        }
        Engine.Set(scene.ballManager, "_balls", scene.balls);
        Engine.Set(scene.ballManager, "_fireballEffects", effects);

        scene.obstacleManager = scene.game.obstacleManager;
        Can canPrefab = MakeCan(Engine.MakePrefab(new GameObject("Can")).transform, Vector3.zero, false);
        Can warningPrefab = MakeCan(Engine.MakePrefab(new GameObject("CanWarning")).transform, Vector3.zero, true);
        Engine.Set(scene.obstacleManager, "_obstacleList", new[] { canPrefab.gameObject, warningPrefab.gameObject });
        foreach ((Vector3 position, bool isWarning) can in cans)
        {
            scene.cans.Add(MakeCan(Child("Can", scene.obstacleManager.transform).transform, can.position, can.isWarning));
        }

        scene.playArea = Make<Collider>("PlayArea", root);
        scene.playArea.gameObject.tag = "PlayArea";
        scene.ground = Child("Ground", root);
        scene.ground.tag = "Ground";

        scene.uiManager = Make<UIManager>("UIManager", root);
        GameObject ingame = Child("Ingame", scene.uiManager.transform);
        ingame.SetActive(false);
        scene.challenge = Make<UIChallenge>("ChallengeUI", ingame.transform);
        scene.ingame = ingame.AddComponent<UIIngame>();
        Engine.Set(scene.ingame, "_challengeUI", scene.challenge);
        Fill(scene.ingame);
        UIShopPopup shop = Make<UIShopPopup>("ShopPopup", scene.uiManager.transform, false);
        Text[] prices = new Text[6];
        for (int i = 0; i < prices.Length; i++)
        {
            prices[i] = Make<Text>("Price" + i, shop.transform);
        }
        Engine.Set(shop, "_txtDiaPrices", prices);
        scene.popups = new UIScreen[]
        {
            Make<UIPausePopup>("PausePopup", scene.uiManager.transform, false),
            Make<UITurnAlert>("TurnPopup", scene.uiManager.transform, false),
            Make<ChoicePopup>("ChoicePopup", scene.uiManager.transform, false),
            Make<MissionPopup>("MissionPopup", scene.uiManager.transform, false),
            Make<UITutorialPopup>("TutorialPopup", scene.uiManager.transform, false),
            shop
        };
        Engine.Set(scene.uiManager, "_screen", scene.ingame);
        Engine.Set(scene.uiManager, "_popups", scene.popups);

        root.gameObject.SetActive(true);
        return scene;
    }

    /// <summary>
    /// What the main menu does: picks the mode and opens the in-game screen.
    /// </summary>
    public void Play(GameManager.GameMode mode)
    {
        gameManager.gameMode = mode;
        ingame.gameObject.SetActive(true);
    }

    public T Popup<T>() where T : UIScreen
    {
        foreach (UIScreen popup in popups)
        {
            if (popup is T found)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The names of the open popups, or "none".
    /// </summary>
    public string OpenPopups()
    {
        List<string> open = new List<string>();
        foreach (UIScreen popup in popups)
        {
            if (popup.gameObject.activeSelf)
            {
                open.Add(popup.name);
            }
        }
        return open.Count == 0 ? "none" : string.Join(", ", open);
    }

    /// <summary>
    /// Frames for the given seconds, each followed by the contacts that physics would report.
    /// </summary>
    public void Run(float seconds)
    {
        for (float time = 0; time < seconds; time += 1f / 60f)
        {
            Engine.Frame();
            Contacts();
        }
    }

    /// <summary>
    /// A flying ball that comes within TouchDistance of a can touches it and knocks it loose; the
    /// contact ends when they part. A ball or can that leaves the play area's box exits its trigger.
    /// </summary>
    void Contacts()
    {
        foreach (Ball ball in balls)
        {
            if (!ball.gameObject.activeInHierarchy || ball.GetComponent<Rigidbody>().isKinematic)
            {
                continue;
            }
            foreach (Can can in cans)
            {
                bool near = can.gameObject.activeInHierarchy
                    && Vector3.Distance(ball.transform.position, can.transform.position) < TouchDistance;
                if (near && _touching.Add((ball.gameObject, can.gameObject)))
                {
                    can.gameObject.SendMessage("OnCollisionEnter", new Collision(ball.gameObject));
                    Rigidbody body = can.GetComponent<Rigidbody>();
                    body.isKinematic = false;
                    body.velocity = ball.GetComponent<Rigidbody>().velocity * 0.5f;
                }
                else if (!near && _touching.Remove((ball.gameObject, can.gameObject)))
                {
                    can.gameObject.SendMessage("OnCollisionExit", new Collision(ball.gameObject));
                }
            }
        }
        List<GameObject> bodies = new List<GameObject>();
        foreach (Ball ball in balls)
        {
            bodies.Add(ball.gameObject);
        }
        foreach (Can can in cans)
        {
            bodies.Add(can.gameObject);
        }
        foreach (GameObject body in bodies)
        {
            Vector3 p = body.transform.position;
            bool inside = p.x >= AreaMin.x && p.y >= AreaMin.y && p.z >= AreaMin.z
                && p.x <= AreaMax.x && p.y <= AreaMax.y && p.z <= AreaMax.z;
            bool wasInside;
            if (!_inside.TryGetValue(body, out wasInside))
            {
                wasInside = inside;
            }
            _inside[body] = inside || !body.activeInHierarchy;
            if (wasInside && !inside && body.activeInHierarchy)
            {
                body.SendMessage("OnTriggerExit", playArea);
            }
        }
    }

    static Can MakeCan(Transform transform, Vector3 position, bool isWarning)
    {
        transform.position = position;
        Can can = transform.gameObject.AddComponent<Can>();
        can._obstacleType = isWarning ? Obstacle.ObstacleType.CAN_WARNING : Obstacle.ObstacleType.CAN;
        can._extraValue = 2;
        can._extPos = Child("ExtPos", transform);
        transform.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        transform.gameObject.AddComponent<Collider>();
        Fill(can);
        return can;
    }

    /// <summary>
    /// A serialized field of a script, as the inspector shows it.
    /// </summary>
    public static T Get<T>(object target, string field)
    {
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                return (T)info.GetValue(target);
            }
        }
        throw new System.ArgumentException(field);
    }

    public static GameObject Child(string name, Transform parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// A new object under parent with the component T, its empty serialized fields filled.
    /// </summary>
    public static T Make<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        GameObject gameObject = Child(name, parent);
        gameObject.SetActive(active);
        T component = gameObject.AddComponent<T>();
        Fill(component);
        return component;
    }

    /// <summary>
    /// Fills each empty serialized field as a scene would: a component or object field with a new
    /// child named after it, a sound, sprite or mesh with a blank placeholder. Arrays are left.
    /// </summary>
    public static void Fill(Component component)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (field.GetValue(component) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                {
                    continue;
                }
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(component, Child(field.Name, component.transform));
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    GameObject child = Child(field.Name, component.transform);
                    Component added = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(child, null);
                    field.SetValue(component, added);
                    Fill(added);
                }
                else if (typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    Object asset = (Object)System.Activator.CreateInstance(field.FieldType);
                    asset.name = field.Name;
                    field.SetValue(component, asset);
                }
            }
        }
    }
}

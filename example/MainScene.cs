// The host's part: builds MainScene and plays it, a frame a key.
using System;
using System.Reflection;
using UnityEngine;

public static class MainScene
{
    /// <summary>
    /// These are public so that the tests can read the built scene; Build assigns them again on
    /// every load.
    /// </summary>
    public static Rigidbody2D player;
    public static GroundCol groundCheck;
    public static SpriteRenderer sprite;
    public static Animator anim;
    public static Collider2D idle, run, fall, floor;
    public static Transform cam, button;
    /// <summary>
    /// Whether the player was at floor height after the previous frame; together with this frame's
    /// result it picks the trigger message.
    /// </summary>
    static bool onFloor;
    /// <summary>
    /// This is never reset, so the printed frame numbers keep counting across Play calls and
    /// reloads.
    /// </summary>
    static int frame;

    static void Main(string[] args)
    {
        Load();
        // All arguments are joined into one key string, one frame per character.
        Play(string.Concat(args));
    }

    public static void Load()
    {
        // Registering Build under the scene name lets LoadLevel clear the old objects, run Build
        // and then send Start.
        Application.scenes["MainScene"] = Build;
        Application.LoadLevel("MainScene");
    }

    public static void Play(string keys)
    {
        foreach (char key in keys)
        {
            // 'a' gives -1, 'd' gives 1, and every other key gives 0, so a run lasts only as long
            // as its keys repeat.
            Input.axes["Horizontal"] = key == 'a' ? -1 : key == 'd' ? 1 : 0;
            // This replaces the whole set each frame, so a key counts as pressed for exactly one
            // frame.
            Input.keysDown = key == 'j' ? [KeyCode.Space] : key == 'f' ? [KeyCode.F] : [];
            if (key == 'c')
            {
                // The click reaches the button before the frame runs.
                button.gameObject.SendMessage("OnMouseDown");
            }
            Application.Frame();

            // The floor's top is at y = 0.
            bool landed = player.transform.position.y <= 0;
            // Ground contact is handled by the host. Any dip below 0 is snapped back up, and a
            // downward velocity is zeroed while an upward one (a jump) is kept.
            if (landed)
            {
                player.transform.localPosition.y = 0;
                player.velocity.y = Math.Max(player.velocity.y, 0);
            }
            if (landed || onFloor)
            {
                // Landing now gives Enter, staying on the floor gives Stay, and leaving it gives
                // Exit. Nothing is sent while the player stays in the air.
                groundCheck.gameObject.SendMessage(!landed ? "OnTriggerExit2D" : onFloor ? "OnTriggerStay2D" : "OnTriggerEnter2D", floor);
            }
            onFloor = landed;
            Console.WriteLine($"{++frame} {key} position {player.transform.position} velocity {(Vector3)player.velocity} flipX {sprite.flipX} jumping {anim.GetBool("IsJumping")} falling {anim.GetBool("IsFalling")} bo {anim.GetBool("IsBoEquipped")} collider {(idle.enabled ? "idle" : run.enabled ? "run" : "fall")} camera {cam.position} local {cam.localPosition} button {button.position}");
        }
    }

    // Adds a component; [SerializeField] fields: name, value, ...
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Arguments are read as name/value pairs. A name that is not a non-public instance
            // field declared on T makes GetField return null, and SetValue then throws.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static void Build()
    {
        // Build runs again on every load, so onFloor is reset here, which makes the first landing
        // an Enter.
        onFloor = false;
        // The sprite and the ground check are children of the body and follow it. The button is a
        // child of the camera, which is a child of the holder.
        GameObject body = new(), look = new(body.transform), check = new(body.transform);
        GameObject holder = new(), camera = new(holder.transform), restart = new(camera.transform);
        // The body starts 3 units above the floor, so it first falls.
        body.transform.position = new(0, 3, 0);
        holder.transform.position = new(0, 0, -10);
        player = Add<Rigidbody2D>(body);
        idle = Add<Collider2D>(body);
        run = Add<Collider2D>(body);
        fall = Add<Collider2D>(body);
        sprite = Add<SpriteRenderer>(look);
        anim = Add<Animator>(look);
        groundCheck = Add<GroundCol>(check);
        // The floor has no position; it reaches the ground check only as the argument of the
        // trigger messages in Play.
        floor = Add<Collider2D>(new GameObject { tag = "Ground" });
        cam = camera.transform;
        button = restart.transform;
        Add<Camera>(camera);
        CameraShake shake = Add<CameraShake>(camera, "shakeRadius", 0.5f, "shakeDuration", 0.1f, "shakeSmoothness", 0.05f);
        // timeForCamShake is public, so it is set on the returned component rather than through
        // reflection.
        Add<PlayerController>(body, "idleCollider", idle, "runCollider", run, "fallCollider", fall, "cam", shake, "jumpForce", 300f).timeForCamShake = 0.25f;
        Add<CameraCtrl>(holder, "target", body.transform, "camOffset", new Vector3(0, 1, -10), "followTime", 0.3f);
        Add<RestartButton>(restart, "offset", new Vector2(40, -40));
    }
}
